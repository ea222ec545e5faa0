/*
 * Checks that a control added at column 1, row 1 of a two-by-two table with 50-pixel columns and
 * 30-pixel rows is laid out within that cell, and that the table sets its double-buffered painting
 * styles.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dragon.Dalsanor.DefControl.Tests
{
    public class TableLayoutPanelPxTests
    {
        [Fact]
        public void AControlLandsInItsCellAndTheTablePaintsDoubleBuffered()
        {
            var table = new TableLayoutPanelPx { Size = new Size(100, 60), ColumnCount = 2, RowCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            var label = new Label { Size = new Size(20, 10) };
            table.Controls.Add(label, 1, 1);
            // PerformLayout positions the label now, without showing the table.
            table.PerformLayout();

            Assert.Equal(new TableLayoutPanelCellPosition(1, 1), table.GetPositionFromControl(label));
            Assert.True(new Rectangle(50, 30, 50, 30).Contains(label.Bounds));
            // GetStyle with combined flags is true only when all three are set.
            Assert.True(Host.HasStyle(table, ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer));
        }
    }
}
