/*
 * A Panel that paints its own solid border, with one colour and a separate width for each side.
 * Panel_Paint calls ControlPaint.DrawBorder with the widths kept in _borderMargin under keys 1 to
 * 4 for left, top, right and bottom. BorderMargin exposes these widths as a comma-separated
 * string, and both property setters re-hook the paint handler and invalidate the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dragon.Dalsanor.DefControl
{
    public class PanelEx : Panel
    {
        private Color _borderColor = Color.Transparent;
        /// <summary>
        /// Keys 1 to 4 hold the left, top, right and bottom widths, each starting at 1; Panel_Paint
        /// reads all four keys, so they must always be present.
        /// </summary>
        private readonly Dictionary<int, int> _borderMargin = new Dictionary<int, int>{{1,1},{2,1},{3,1},{4,1}}; 

        public PanelEx()
            : base()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();
            this.Paint += Panel_Paint;
        }

        private void Panel_Paint(object sender, PaintEventArgs e)
        {
            // The border is drawn inside the panel's full bounds, starting at its top-left corner.
            Rectangle rb = new Rectangle(0, 0, Width, Height);
            ControlPaint.DrawBorder(e.Graphics, rb,
            BorderColor, _borderMargin[1], ButtonBorderStyle.Solid,
            BorderColor, _borderMargin[2], ButtonBorderStyle.Solid,
            BorderColor, _borderMargin[3], ButtonBorderStyle.Solid,
            BorderColor, _borderMargin[4], ButtonBorderStyle.Solid);
            DoubleBuffered = true;
        }

        [DefaultValue(typeof(Color), "Transparent")]
        [Description("获得或设置控件的边框颜色")]
        [System.ComponentModel.Category("外观")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                // Removing a handler that is not attached does nothing, so removing before adding
                // leaves exactly one subscription.
                Paint -= Panel_Paint;
                this.Paint += Panel_Paint;
                _borderColor = value;
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(int), "0")]
        [Description("获得或设置控件的边框大小")]
        [System.ComponentModel.Category("外观")]
        public string BorderMargin
        {
            // With the default widths this reads "1,1,1,1".
            get { return string.Format("{0},{1},{2},{3}", _borderMargin[1], _borderMargin[2], _borderMargin[3], _borderMargin[4]); }
            set
            {
                // Example: "2,0,2,0" sets left 2, top 0, right 2, bottom 0. A string without
                // exactly four parts leaves the widths unchanged but still repaints. A non-integer
                // part returns before anything is cleared, with no repaint.
                var array = value.Split(',');
                if (array.Length == 4)
                {
                    int left, top, right, bottom;
                    if (!int.TryParse(array[0], out left))
                    {
                        return;
                    }
                    if (!int.TryParse(array[1], out top))
                    {
                        return;
                    }
                    if (!int.TryParse(array[2], out right))
                    {
                        return;
                    }
                    if (!int.TryParse(array[3], out bottom))
                    {
                        return;
                    }
                    // All four parts are parsed before the dictionary is cleared, so Panel_Paint
                    // never finds a missing key.
                    _borderMargin.Clear();
                    _borderMargin.Add(1,left);
                    _borderMargin.Add(2, top);
                    _borderMargin.Add(3, right);
                    _borderMargin.Add(4, bottom);
                }
                Paint -= Panel_Paint;
                this.Paint += Panel_Paint;
                this.Invalidate();
            }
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
