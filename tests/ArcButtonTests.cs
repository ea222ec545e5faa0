/*
 * Checks that choosing a colour scheme sets the button's back colour, that mouse enter and leave
 * swap it between that scheme's two colours, and that painting clips the button to a rounded
 * region.
 */
using System;
using System.Drawing;
using Xunit;

namespace Dragon.Dalsanor.DefControl.Tests
{
    public class ArcButtonTests
    {
        [Fact]
        public void BackColorExSetsTheSchemeAndTheMouseSwitchesItsColours()
        {
            var button = new ArcButton { BackColorEx = ArcButtonBackColor.Orange };
            Assert.Equal(Color.FromArgb(255, 110, 0).ToArgb(), button.BackColor.ToArgb());

            Host.Raise(button, "OnMouseEnter", EventArgs.Empty);
            Assert.Equal(Color.FromArgb(255, 90, 0).ToArgb(), button.BackColor.ToArgb());

            Host.Raise(button, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(Color.FromArgb(255, 110, 0).ToArgb(), button.BackColor.ToArgb());
        }

        [Fact]
        public void PaintingSetsTheRoundedRegion()
        {
            var button = new ArcButton();
            Assert.Null(button.Region);
            using (Host.Show(button))
            {
                // Refresh paints at once, and that paint is what sets Region; near the
                // bottom-right corner the rounding leaves the last column outside, while a point
                // four pixels further in is inside.
                button.Refresh();
                Assert.False(button.Region.IsVisible(button.Width - 1, button.Height - 2));
                Assert.True(button.Region.IsVisible(button.Width - 5, button.Height - 2));
                Assert.True(button.Region.IsVisible(button.Width / 2, button.Height / 2));
            }
        }
    }
}
