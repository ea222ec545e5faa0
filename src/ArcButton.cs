/*
 * Draws a flat, borderless Windows Forms button clipped to a rounded rectangle, whose background
 * switches between two preset colours as the mouse enters and leaves. A palette dictionary built
 * in the constructor maps each colour choice to a hover colour and a resting colour. BackColorEx
 * selects the palette entry, and the mouse handlers read it back. Each paint rebuilds the rounded
 * path from the current size and assigns it as the control's Region.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dragon.Dalsanor.DefControl
{
    /// <summary>
    /// 附带圆角效果的按钮
    /// </summary>
    public sealed class ArcButton : Button
    {
        /// <summary>
        /// Each instance gets its own fixed palette. Lookups use the indexer, so a BackColorEx
        /// value with no entry here throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ArcButtonBackColor, ColorInfo> _colorDictionary;
        /// <summary>
        /// Starts as Blue to match the resting colour the constructor applies.
        /// </summary>
        private ArcButtonBackColor _backColorEx = ArcButtonBackColor.Blue;

        /// <summary>
        /// 默认构造器
        /// </summary>
        public ArcButton()
        {
            // Gray and Transparent use one colour for both states, so buttons with those choices
            // show no hover change.
            _colorDictionary = new Dictionary<ArcButtonBackColor, ColorInfo>
            {
                {
                    ArcButtonBackColor.Blue, new ColorInfo()
                    {
                        MouseEnterColor = Color.FromArgb(0, 110, 255),
                        MouseLeaveColor = Color.FromArgb(0, 150, 255)
                    }
                },
                {
                    ArcButtonBackColor.Orange, new ColorInfo()
                        {MouseEnterColor = Color.FromArgb(255, 90, 0),
                        MouseLeaveColor = Color.FromArgb(255, 110, 0)}
                },
                {
                    ArcButtonBackColor.Green, new ColorInfo()
                        {MouseEnterColor = Color.FromArgb(122, 200, 60),
                        MouseLeaveColor = Color.FromArgb(122, 200, 100)}
                },
                {
                    ArcButtonBackColor.Gray, new ColorInfo()
                        {MouseEnterColor = Color.DarkGray,
                        MouseLeaveColor = Color.DarkGray}
                },
                {
                    ArcButtonBackColor.Transparent, new ColorInfo()
                        {MouseEnterColor = Color.Transparent,
                        MouseLeaveColor = Color.Transparent}
                },
                
            };


            // With a flat style and no border, only the back colour is drawn, so the palette
            // colours fill the rounded shape.
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Cursor = System.Windows.Forms.Cursors.Hand;
            BackColor = _colorDictionary[ArcButtonBackColor.Blue].MouseLeaveColor;
            ForeColor = Color.White;
            Size = new Size(63, 27);
        }

        /// <summary>
        /// 在按钮绘制过程中，设置绘制外轮廓
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // The region is rebuilt after base painting from the current Width and Height, so a
            // resized button gets new corners on its next paint.
            SetWindowRegion();
        }

        /// <summary>
        /// 窗体区域
        /// </summary>
        private void SetWindowRegion()
        {
            // The rectangle starts one pixel above and left of the client area. For a 63×27
            // button, Right is -1+64=63 and Bottom is -1+27=26.
            Rectangle rect = new Rectangle(-1, -1, Width + 1, Height);
            using (GraphicsPath path = GetRoundedRectPath(rect, 8))//设置半圆弧形
            {
                Region = new Region(path);
            }
        }

        /// <summary>
        /// 获取圆角矩形区域路径
        /// </summary>
        private GraphicsPath GetRoundedRectPath(Rectangle rect, int diameter)
        {
            // The diameter is the arc box size, so 8 gives 8×8 arc boxes, which is a 4-pixel
            // corner radius.
            Rectangle arcRect = new Rectangle(rect.Location, new Size(diameter, diameter));
            GraphicsPath path = new GraphicsPath();
            // Arcs are added clockwise: top-left from 180°, top-right from 270°, bottom-right from
            // 0°, and bottom-left from 90°. Consecutive arcs in one figure are joined by straight
            // edges, and CloseFigure adds the final left edge.
            path.AddArc(arcRect, 180, 90);
            // Each move changes one coordinate, so the box visits the corners in order. For 63×27,
            // it goes to x 55, then down to y 18, then back to x -1.
            arcRect.X = rect.Right - diameter;
            path.AddArc(arcRect, 270, 90);
            arcRect.Y = rect.Bottom - diameter;
            path.AddArc(arcRect, 0, 90);
            arcRect.X = rect.Left;
            path.AddArc(arcRect, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// 鼠标移动到按钮上事件
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // The hover colour stays until OnMouseLeave restores the resting colour of the same
            // palette entry.
            BackColor = _colorDictionary[BackColorEx].MouseEnterColor;
        }

        /// <summary>
        /// 鼠标离开按钮事件
        /// </summary>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            BackColor = _colorDictionary[BackColorEx].MouseLeaveColor;
        }

        private class ColorInfo
        {
            public Color MouseLeaveColor { get; set; }

            public Color MouseEnterColor { get; set; }
        }

        /// <summary>
        /// 设置按钮背景颜色
        /// </summary>
        [Browsable(true)]
        [Description("设置按钮背景颜色")]

        public ArcButtonBackColor BackColorEx
        {
            get
            {
                return _backColorEx;
            }
            set
            {
                // The resting colour is applied immediately, replacing any BackColor assigned
                // directly.
                _backColorEx = value;

                BackColor =
                _colorDictionary[value].MouseLeaveColor;
            }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public override Color BackColor
        {
            get
            {
                // Only the getter is overridden, so assignments still go to the base setter.
                return base.BackColor;
            }
        }
    }
}
