namespace Dragon.Dalsanor.DefControl
{
    /// <summary>
    /// Colour schemes of <see cref="ArcButton"/>, each with its own enter and leave colours.
    /// </summary>
    public enum ArcButtonBackColor
    {
        Blue,
        Orange,
        Green,
        Gray,
        Transparent
    }
}
