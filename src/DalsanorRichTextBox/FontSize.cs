using System.ComponentModel;

namespace Dragon.Dalsanor.DefControl.DalsanorRichTextBox
{
    /// <summary>
    /// Font-size steps of <see cref="RichTextBoxLine.SetFontSize"/>; each Description is the point
    /// size.
    /// </summary>
    public enum FontSize
    {
        [Description("9")]
        Small,
        [Description("12")]
        Middle,
        [Description("15")]
        Big,
        [Description("18")]
        MoreBig
    }
}
