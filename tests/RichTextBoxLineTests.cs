/*
 * Exercises the lined rich text box on a shown form: coloured appends and pastes with their
 * events, font-size steps, height snapping to whole rows, ruled lines that follow scrolling,
 * context-menu actions and key handling. Helpers read point sizes from the enum's Description
 * attributes, measure one text row and sample screen pixels for the line colour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dragon.Dalsanor.DefControl.DalsanorRichTextBox;
using Xunit;

namespace Dragon.Dalsanor.DefControl.Tests
{
    public class RichTextBoxLineTests
    {
        private static RichTextBoxLine NewBox()
        {
            return new RichTextBoxLine
            {
                Location = new Point(10, 10), Size = new Size(300, 200),
                ColorSingleText = Color.Black, ColorDoubleText = Color.Blue, LineColor = Color.Red
            };
        }

        [Fact]
        public void AppendTextExGivesPiecesAlternatingColoursAndEachANewline()
        {
            var box = NewBox();
            using (Host.Show(box))
            {
                box.AppendTextEx("a\r\nb\r\nc\r\nd");
                // A selection in the middle keeps its colour, and the new pieces still start with
                // the single colours.
                box.Select(2, 1);
                box.AppendTextEx("e\r\nf");
                // Each piece gets a trailing newline and the CRLF separators become single
                // newlines, so piece i starts at index i * 2, which the loop below selects.
                Assert.Equal("a\nb\nc\nd\ne\nf\n", box.Text);
                // The second append starts again with the single colour, so e is black although d
                // was blue.
                var expected = new[] { Color.Black, Color.Blue, Color.Black, Color.Blue, Color.Black, Color.Blue };
                for (var i = 0; i < expected.Length; i++)
                {
                    box.Select(i * 2, 1);
                    Assert.Equal(expected[i].ToArgb(), box.SelectionColor.ToArgb());
                }
            }
        }

        [Fact]
        public void AppendTextExWithAColourHandsItToTheEventsAroundTheAppend()
        {
            var box = NewBox();
            var calls = new List<string>();
            box.BeforeAppendText += (color, font) => calls.Add(color.Name + " " + (font == box.Font) + " [" + box.Text + "]");
            box.AfterAppendText += text => calls.Add(text + " [" + box.Text + "]");
            using (Host.Show(box))
            {
                box.AppendTextEx("hello", Color.Green);
            }
            // The before handler saw an empty box, the given colour and the box's own font; the
            // after handler saw the text already in the box.
            Assert.Equal(new[] { "Green True []", "hello [hello]" }, calls);
        }

        [Fact]
        public void PasteExHandsTheColourOnAndPastesTheClipboardAtTheCaret()
        {
            var box = NewBox();
            var colors = new List<Color>();
            box.BeforePaste += colors.Add;
            using (Host.Show(box))
            {
                Clipboard.SetText("xy");
                box.Text = "abc";
                // With the caret after the first character and nothing selected, the clipboard
                // text goes in there rather than at the end.
                box.Select(1, 0);
                box.PasteEx(Color.Green);
                Assert.Equal("axybc", box.Text);
            }
            Assert.Equal(new[] { Color.Green }, colors);
        }

        [Fact]
        public void SetFontSizeTakesEachStepsDescriptionAndFallsBackToBig()
        {
            var box = NewBox();
            using (Host.Show(box))
            {
                foreach (FontSize size in Enum.GetValues(typeof(FontSize)))
                {
                    box.SetFontSize(size);
                    Assert.Equal(PointSize(size), box.Font.Size);
                }
                // A value outside the enum falls back to the Big step's size.
                box.SetFontSize((FontSize)42);
                Assert.Equal(PointSize(FontSize.Big), box.Font.Size);
            }
            Assert.True(PointSize(FontSize.Small) < PointSize(FontSize.Middle));
            Assert.True(PointSize(FontSize.Middle) < PointSize(FontSize.Big));
            Assert.True(PointSize(FontSize.Big) < PointSize(FontSize.MoreBig));
        }

        [Fact]
        public void FixSizeFitsWholeRowsPlusFiveFromTheGivenOrRememberedHeight()
        {
            var box = NewBox();
            using (Host.Show(box))
            {
                var row = RowHeight(box);
                box.Height = 100;
                box.FixSize();
                // FixSize rounds the height down to whole rows and adds five; with a 15-pixel row,
                // 100 becomes 100 - 10 + 5 = 95.
                Assert.Equal(100 - 100 % row + 5, box.Height);
                box.FixSize(220);
                Assert.Equal(220 - 220 % row + 5, box.Height);
                // Called again without an argument, the height must stay what FixSize(220)
                // produced.
                box.FixSize();
                Assert.Equal(220 - 220 % row + 5, box.Height);
            }
        }

        [Fact]
        public void RuledLinesFollowTheScrollAndHideWithShowLineOff()
        {
            var box = NewBox();
            using (Host.Show(box))
            {
                var row = RowHeight(box);
                // Before scrolling the lines sit one, two and three rows down; a fourth at 4 * row
                // lies below the sampled 3.5 rows.
                Assert.Equal(new[] { row, 2 * row, 3 * row }, RedRows(box));

                for (var i = 0; i < 40; i++)
                {
                    box.AppendTextEx("line " + i);
                }
                // Mono's own scroll bar of the box, moved as a drag of its thumb moves it.
                var bar = (ScrollBar)typeof(TextBoxBase).GetField("vscroll", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                // Scrolling by row + 4 pixels moves every line up that much: the line at row goes
                // to -4 and out of view, the next two land at row - 4 and 2 * row - 4, and the
                // fourth enters at 3 * row - 4.
                bar.Value = row + 4;
                // Lets the repaint happen before the screen is sampled.
                Application.DoEvents();
                Assert.Equal(new[] { row - 4, 2 * row - 4, 3 * row - 4 }, RedRows(box));

                box.ShowLine = false;
                Application.DoEvents();
                Assert.Empty(RedRows(box));
            }
        }

        [Fact]
        public void ContextMenuItemsDoTheirWork()
        {
            var box = NewBox();
            using (Host.Show(box))
            {
                box.Text = "hello";
                // Each click's effect is asserted right after it: all five characters selected,
                // the text copied, cut, restored, then removed again.
                Click(box, "全选");
                Assert.Equal(5, box.SelectionLength);
                Click(box, "复制");
                Assert.Equal("hello", Clipboard.GetText());
                // Clearing first proves the cut itself refills the clipboard.
                Clipboard.Clear();
                Click(box, "剪切");
                Assert.Equal("", box.Text);
                Assert.Equal("hello", Clipboard.GetText());
                Click(box, "撤消");
                Assert.Equal("hello", box.Text);
                Click(box, "重做");
                Assert.Equal("", box.Text);

                box.Text = "abc";
                box.Select(1, 0);
                Clipboard.SetText("xy");
                Click(box, "粘贴");
                // The menu's paste ignores the caret at 1 and adds the clipboard text at the end
                // with a trailing newline.
                Assert.Equal("abcxy\n", box.Text);
            }
        }

        [Fact]
        public void EnterSwitchesTheColoursAndCtrlVIsHandled()
        {
            var box = NewBox();
            using (Host.Show(box))
            {
                box.SelectionColor = Color.Black;
                // Each Enter toggles the selection colour between the single and double colours,
                // starting from the single one set above.
                Host.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal(Color.Blue.ToArgb(), box.SelectionColor.ToArgb());
                Host.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                Assert.Equal(Color.Black.ToArgb(), box.SelectionColor.ToArgb());

                var ctrlV = new KeyEventArgs(Keys.Control | Keys.V);
                Host.Raise(box, "OnKeyDown", ctrlV);
                Assert.True(ctrlV.Handled);
            }
        }

        private static float PointSize(FontSize size)
        {
            // Parses the first Description attribute on the enum field of that name as a float.
            var description = (DescriptionAttribute)typeof(FontSize).GetField(size.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)[0];
            return Convert.ToSingle(description.Description);
        }

        private static int RowHeight(RichTextBoxLine box)
        {
            using (var graphics = box.CreateGraphics())
            {
                // One row is the rounded-up height of a single measured character in the box's
                // font.
                return (int)Math.Ceiling(graphics.MeasureString("中", box.Font).Height);
            }
        }

        /// <summary>
        /// The rows among the box's top 3.5 text rows that show LineColor on screen, in its middle
        /// column.
        /// </summary>
        private static List<int> RedRows(RichTextBoxLine box)
        {
            // 3.5 rows in integer arithmetic; a 15-pixel row gives 105 / 2 = 52 pixels, enough for
            // three lines but not a fourth at 60.
            var height = RowHeight(box) * 7 / 2;
            var rows = new List<int>();
            using (var bitmap = new Bitmap(1, height))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var origin = box.PointToScreen(new Point(box.Width / 2, 0));
                // Copies a one-pixel-wide strip straight from the screen, so the box must be
                // shown, painted and uncovered.
                graphics.CopyFromScreen(origin, Point.Empty, bitmap.Size);
                for (var y = 0; y < height; y++)
                {
                    if (bitmap.GetPixel(0, y).ToArgb() == Color.Red.ToArgb())
                    {
                        rows.Add(y);
                    }
                }
            }
            return rows;
        }

        private static void Click(RichTextBoxLine box, string text)
        {
            // Every item whose text matches is clicked, not only the first.
            foreach (ToolStripItem item in box.ContextMenuStrip.Items)
            {
                if (item.Text == text)
                {
                    item.PerformClick();
                }
            }
        }
    }
}
