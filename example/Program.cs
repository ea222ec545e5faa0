/*
 * Builds one window whose two-by-two table holds an orange button and a red-bordered panel in a
 * 60-pixel top row, with a rich text box spanning both columns below. Each click on the button
 * appends the same three lines to the box. Application.Run shows the form and runs the message
 * loop until the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dragon.Dalsanor.DefControl;
using Dragon.Dalsanor.DefControl.DalsanorRichTextBox;

namespace Example
{
    /// <summary>
    /// Opens one form with the four controls; the button appends lines to the box.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var table = new TableLayoutPanelPx { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 60));
            // The percent row takes whatever height is left after the fixed 60-pixel row.
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            var button = new ArcButton { Text = "Append", BackColorEx = ArcButtonBackColor.Orange };
            var panel = new PanelEx { BorderColor = Color.Red, BorderMargin = "1,2,3,4", Dock = DockStyle.Fill };
            var box = new RichTextBoxLine { Dock = DockStyle.Fill, ColorDoubleText = Color.Blue };
            button.Click += (sender, e) => box.AppendTextEx("First line\r\nSecond line\r\nThird line");
            table.Controls.Add(button, 0, 0);
            table.Controls.Add(panel, 1, 0);
            table.Controls.Add(box, 0, 1);
            table.SetColumnSpan(box, 2);
            var form = new Form { Text = "DefControl example", Size = new Size(480, 360) };
            form.Controls.Add(table);
            Application.Run(form);
        }
    }
}
