/*
 * Draws a bordered panel to a bitmap and measures each side's border width in pixels, then checks
 * that a margin string that is not four integers leaves the earlier widths in place.
 */
using System.Drawing;
using Xunit;

namespace Dragon.Dalsanor.DefControl.Tests
{
    public class PanelExTests
    {
        [Fact]
        public void BorderMarginGivesEachSideItsWidthInBorderColor()
        {
            var panel = new PanelEx { Size = new Size(40, 30), BorderColor = Color.Red, BorderMargin = "1,2,3,4" };
            Assert.Equal("1,2,3,4", panel.BorderMargin);

            using (var bitmap = new Bitmap(40, 30))
            {
                panel.DrawToBitmap(bitmap, new Rectangle(0, 0, 40, 30));
                // The four margin values map to left, top, right and bottom in that order; each
                // probe starts at a side's outermost pixel, at mid-height or mid-width, and walks
                // inwards.
                AssertBorder(bitmap, 1, x => new Point(x, 15));
                AssertBorder(bitmap, 2, y => new Point(20, y));
                AssertBorder(bitmap, 3, x => new Point(39 - x, 15));
                AssertBorder(bitmap, 4, y => new Point(20, 29 - y));
            }
        }

        [Fact]
        public void BorderMarginKeepsTheOldWidthsForInputThatIsNotFourIntegers()
        {
            var panel = new PanelEx { BorderMargin = "1,2,3,4" };
            panel.BorderMargin = "5,6,7";
            panel.BorderMargin = "5,six,7,8";
            Assert.Equal("1,2,3,4", panel.BorderMargin);
        }

        /// <summary>
        /// The first <paramref name="width"/> pixels inwards from a side are red, the next is not.
        /// </summary>
        private static void AssertBorder(Bitmap bitmap, int width, System.Func<int, Point> inwards)
        {
            // For width 3 on the right side, x = 39, 38 and 37 must be red and x = 36 must not.
            for (var i = 0; i <= width; i++)
            {
                var point = inwards(i);
                Assert.Equal(i < width, bitmap.GetPixel(point.X, point.Y).ToArgb() == Color.Red.ToArgb());
            }
        }
    }
}
