/*
 * A RichTextBox that draws horizontal separator lines under each text row and can colour appended
 * lines in two alternating colour pairs. After every WM_PAINT and vertical scroll, DrawLine
 * measures the height of a sample character in the current font and draws lines spaced by that
 * height onto a bitmap, shifted by the vertical scroll position, then copies the bitmap onto the
 * control. AppendTextEx splits text on CRLF and alternates the single and double colour pairs, and
 * pressing Enter switches the pair for the next line. SetFontSize reads a point size from an enum
 * member's Description, and FixSize trims the height to whole rows. Keyboard Ctrl+V is swallowed,
 * so pasting goes through the context menu or PasteEx.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Dragon.Dalsanor.DefControl.DalsanorRichTextBox
{
    public class RichTextBoxLine :RichTextBox
    {
        /// <summary>
        /// Sample character whose measured height in the current font is taken as one row's height
        /// by FixSize and DrawLine.
        /// </summary>
        private const string Standard = "中";
        /// <summary>
        /// WndProc reacts to this message to draw the lines after the base control has painted its
        /// text.
        /// </summary>
        private const int WM_PAINT = 0x000F;
        public delegate void RbHandler(string inserString);
        [Description("添加文本后事件")]
        public event RbHandler AfterAppendText;
        public delegate void RbcHandler(Color textColor, Font font);
        [Description("添加文本前事件")]
        public event RbcHandler BeforeAppendText;
        private Color _linecolor = Color.Silver;
        /// <summary>
        /// Target height for FixSize; the SizeChanged handler overwrites it with the current
        /// Height, so FixSize(0) trims from the height the control last had.
        /// </summary>
        private int _standardHeight;
        [Description("双行背景颜色")]
        public Color ColorDoubleBack
        {
            get { return _doubleBackColor; }
            set { _doubleBackColor = value; }
        }

        [Description("双行文本颜色")]
        public Color ColorDoubleText
        {
            get { return _doubleTextColor; }
            set { _doubleTextColor = value; }
        }

        [Description("单行背景颜色")]
        public Color ColorSingleBack
        {
            get { return _singleBackColor; }
            set { _singleBackColor = value; }
        }

        [Description("单行文本颜色")]
        public Color ColorSingleText
        {
            get { return _singleTextColor; }
            set { _singleTextColor = value; }
        }

        [Description("分隔线颜色")]
        public Color LineColor
        {
            get { return _linecolor; }
            set
            {
                _linecolor = value;
                // DrawLine always draws with _pen, so the old pen is disposed only once a
                // replacement is assigned on the next line.
                _pen.Dispose();
                _pen = new Pen(_linecolor);
                // Invalidate leads to WM_PAINT, where WndProc redraws the lines in the new colour.
                this.Invalidate();
            }
        }

        [Description("是否显示分隔线")]
        public bool ShowLine
        {
            get { return this._showline; }
            set
            {
                this._showline = value;
                // The repaint shows or drops the lines, because WndProc and the VScroll handler
                // only draw them while _showline is true.
                this.Invalidate();
            }
        }

        public RichTextBoxLine()
            : base()
        {
            InitializeComponent();
            this.BorderStyle = BorderStyle.FixedSingle;
            LanguageOption = RichTextBoxLanguageOptions.DualFont;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Created here because the field has no initializer; the LineColor setter and Dispose
            // both expect a live pen.
            _pen = new Pen(_linecolor);
            AutoWordSelection = false;
            // The vertical scroll bar is always present; DrawLine reads its position to shift the
            // lines with the text.
            ScrollBars = RichTextBoxScrollBars.ForcedVertical;
        }

        /// <summary>
        /// Win32 call; DrawLine passes 1, the vertical bar, to offset the line grid by the scroll
        /// position.
        /// </summary>
        [DllImport("user32")]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar); 

        public void AppendTextEx(string str, Color newColor)
        {
            if (BeforeAppendText != null)
            {
                BeforeAppendText(newColor, this.Font);
            }
            this.AppendText(str);
            if (AfterAppendText != null)
            {
                AfterAppendText(str);
            }
        }

        /// <summary>
        /// Every piece, including the last, is followed by a newline. For example, "a\r\nb" appends
        /// "a" in the single colours and "b" in the double colours, giving "a\r\nb\r\n". An empty
        /// string yields one empty piece and so adds just a newline.
        /// </summary>
        public void AppendTextEx(string str)
        {
            var pieces = str.Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (var i = 0; i < pieces.Length; i++)
            {
                // Counting restarts at each call, not from the existing text: the 1st, 3rd, 5th
                // piece use the single colours and the 2nd, 4th use the double colours. The caret
                // goes to the end first, so the colours apply there and not to a selection.
                this.Select(this.TextLength, 0);
                if ((i + 1) % 2 == 0)
                {
                    SelectionColor = ColorDoubleText;
                    SelectionBackColor = ColorDoubleBack;
                }
                else
                {
                    SelectionColor = ColorSingleText;
                    SelectionBackColor = ColorSingleBack;
                }
                this.AppendText(pieces[i]);
                this.AppendText(Environment.NewLine);
            }
        }

        public delegate void EventStr(Color color);
        [Description("粘贴文本前事件")]
        public event EventStr BeforePaste;
        /// <summary>
        /// BeforePaste handlers get the colour first. Paste here is the base call, which is not
        /// blocked by the Ctrl+V check in KeyDown. Refresh repaints at once, so the lines are
        /// redrawn over the pasted text.
        /// </summary>
        public void PasteEx(Color color)
        {
            if (BeforePaste != null)
            {
                BeforePaste(color);
            }
            Paste();
            ScrollToCaret();
            this.Focus();
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                _pen.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 调整适合当前控件高度的大小
        /// </summary>
        public void FixSize(int standardHeight=0)
        {
            if (standardHeight > 0)
            {
                _standardHeight = standardHeight;
            }
            using (Graphics graphics = this.CreateGraphics())
            {
                double everyRowHeight = Math.Ceiling(graphics.MeasureString(Standard, this.Font).Height);
                var mod = _standardHeight % everyRowHeight;
                // The handler is detached so this resize does not store the trimmed height as the
                // new target; otherwise each call would shrink the control further.
                this.SizeChanged -= RichTextBoxLine_SizeChanged;
                this.Height = _standardHeight - (int)mod + 5;
                this.SizeChanged += RichTextBoxLine_SizeChanged;
            }
        }

        /// <summary>
        /// Caches each enum value's Description text, found by reflection on the member named by
        /// ToString(). The second lookup inside the lock keeps two callers that both missed from
        /// adding the same key twice. When there is no member or no attribute, null is cached and
        /// returned.
        /// </summary>
        private string GetDescription(Enum en)
        {
            string text;
            if (!_descriptionDictionary.TryGetValue(en, out text))
            {
                lock (_descriptionLock)
                {
                    if (!_descriptionDictionary.TryGetValue(en, out text))
                    {
                        var type = en.GetType();
                        var members = type.GetMember(en.ToString());
                        if (members.Length > 0)
                        {
                            var descriptionAttributes = members[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                            if (descriptionAttributes.Length > 0)
                                text = ((DescriptionAttribute)descriptionAttributes[0]).Description;
                        }
                        _descriptionDictionary.Add(en, text);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Each case parses the Description text of its member with Convert.ToSingle; values
        /// outside the four named cases fall back to Big's description.
        /// </summary>
        public void SetFontSize(FontSize size)
        {
            float fontSize;
            switch (size)
            {
                case FontSize.Small:
                    fontSize = Convert.ToSingle(GetDescription(FontSize.Small));
                    break;
                case FontSize.Middle:
                    fontSize = Convert.ToSingle(GetDescription(FontSize.Middle));
                    break;
                case FontSize.Big:
                    fontSize = Convert.ToSingle(GetDescription(FontSize.Big));
                    break;
                case FontSize.MoreBig:
                    fontSize = Convert.ToSingle(GetDescription(FontSize.MoreBig));
                    break;
                default:
                    fontSize = Convert.ToSingle(GetDescription(FontSize.Big));
                    break;
            }
            // Moves the caret to the start and scrolls there, so after the font change the view
            // begins at the first line.
            Select(0, 0);
            ScrollToCaret();
            // Only the family and size carry over; this Font constructor uses the regular style.
            Font = new Font(Font.FontFamily, fontSize);
            if (_showline)
            {
                // Passing 0 keeps the stored target height, so the control is trimmed to whole
                // rows of the new font before the lines are redrawn.
                FixSize(0);
                DrawLine();
                this.Focus();
                this.Refresh();
            }
        }

        /// <summary>
        /// count rounds Height / row height, and the loop draws count + 1 lines so a partly visible
        /// bottom row is still covered. Example: Height 294 with a row height of 16.5 gives count
        /// 18 and spacing 17; with scroll position 40 the offset is 40 % 17 = 6, so the lines fall
        /// at 11, 28, 45 and so on. The new bitmap starts out transparent, so copying it onto the
        /// control covers only the pixels under the lines.
        /// </summary>
        private void DrawLine()
        {
            using (Bitmap bitmap = new Bitmap(this.Width, this.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    var sizef = graphics.MeasureString(Standard, this.Font);
                    var count = Convert.ToInt32(this.Height / sizef.Height);
                    var everyHeight = Math.Ceiling(sizef.Height);
                    var scrollPosition = GetScrollPos(this.Handle, 1);
                    for (int i = 1; i < count + 2; i++)
                    {
                        var py = (float)(i * everyHeight - scrollPosition % everyHeight);
                        graphics.DrawLine(_pen, 0, py, Width, py);
                    }
                    using (Graphics controlGraphics = this.CreateGraphics())
                    {
                        controlGraphics.DrawImage(bitmap, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Plain Enter switches to the other colour pair when the current selection colour equals
        /// the single text colour; otherwise it switches to the single pair. With the default
        /// colours both pairs are black on white, so no change is visible.
        /// </summary>
        private void RichTextBoxLine_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                if (SelectionColor == ColorSingleText)
                {
                    SelectionColor = ColorDoubleText;
                    SelectionBackColor = ColorDoubleBack;
                }
                else
                {
                    SelectionColor = ColorSingleText;
                    SelectionBackColor = ColorSingleBack;
                }
            }
            if (e.Control && e.KeyCode == Keys.V)
            {
                // Swallows keyboard paste; pasting goes through the menu item or PasteEx.
                e.Handled = true;
            }
        }

        private void RichTextBoxLine_VScroll(object sender, EventArgs e)
        {
            if (_showline)
            {
                this.DrawLine();
                // Refresh also triggers WM_PAINT, where WndProc draws the lines again.
                this.Refresh();
            }
        }

        private void RichTextBoxLine_SizeChanged(object sender, EventArgs e)
        {
            // Any resize outside FixSize becomes the new target height.
            _standardHeight = Height;
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Appends the clipboard text at the end in alternating colours rather than inserting
            // it at the caret.
            AppendTextEx(Clipboard.GetText());
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {
            Undo();
        }

        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            Redo();
        }

        /// <summary>
        /// Both colour pairs start as black on white, so the alternation has no visible effect
        /// until these are set.
        /// </summary>
        private Color _doubleBackColor = Color.White;
        private Color _doubleTextColor = Color.Black;
        private Color _singleBackColor = Color.White;
        private Color _singleTextColor = Color.Black;
        private bool _showline = true;
        /// <summary>
        /// Shared by GetDescription; writes happen only under _descriptionLock.
        /// </summary>
        private readonly Dictionary<Enum, string> _descriptionDictionary = new Dictionary<Enum, string>();
        private readonly object _descriptionLock = new object();

        protected override void WndProc(ref Message m)
        {
            // The base paints the text first; drawing the lines after it keeps them from being
            // painted over.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                if (_showline)
                {
                    this.DrawLine();
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!AutoWordSelection)
            {
                // Going through true makes the setter run with a changed value after the native
                // control exists, so false is applied again there.
                AutoWordSelection = true;
                AutoWordSelection = false;
            }
        }

        #region UI

        private IContainer components = null;
        /// <summary>
        /// Owned by this control: replaced by the LineColor setter and disposed in Dispose.
        /// </summary>
        private Pen _pen;

        /// <summary>
        /// Builds the six-item context menu and wires the KeyDown, VScroll and SizeChanged handlers
        /// that the line drawing and height tracking rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rtExCMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.rtExCMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtExCMenu
            // 
            this.rtExCMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripSeparator1,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6});
            this.rtExCMenu.Name = "rtExCMenu";
            this.rtExCMenu.Size = new System.Drawing.Size(95, 142);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItem1.Text = "复制";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItem2.Text = "粘贴";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItem3.Text = "剪切";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem3_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItem4.Text = "全选";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(91, 6);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItem5.Text = "撤消";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItem6.Text = "重做";
            this.toolStripMenuItem6.Click += new System.EventHandler(this.toolStripMenuItem6_Click);
            // 
            // RichTextBoxLine
            // 
            this.ContextMenuStrip = this.rtExCMenu;
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(427, 298);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RichTextBoxLine_KeyDown);
            this.VScroll += new System.EventHandler(this.RichTextBoxLine_VScroll);
            this.SizeChanged += new System.EventHandler(this.RichTextBoxLine_SizeChanged);
            this.rtExCMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private ContextMenuStrip rtExCMenu;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripSeparator toolStripSeparator1; 
        #endregion 
    }
}
