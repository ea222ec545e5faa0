/*
 * A TableLayoutPanel that turns on double buffering and does all of its painting in WM_PAINT, so
 * its cells are drawn off-screen before being shown.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Dragon.Dalsanor.DefControl
{
    public class TableLayoutPanelPx : TableLayoutPanel
    {
        public TableLayoutPanelPx()
            : base()
        {
            InitializeComponent();
            // These styles must be set in the constructor, before the panel first paints.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                          ControlStyles.DoubleBuffer, true);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        private IContainer components = null;
    }
}
