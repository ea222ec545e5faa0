using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dragon.Dalsanor.DefControl.Tests
{
    /// <summary>
    /// Shows controls on a form at the screen's top left, and raises the events that a user's
    /// mouse and keys raise.
    /// </summary>
    internal static class Host
    {
        public static Form Show(params Control[] controls)
        {
            var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, Size = new Size(400, 300) };
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static void Raise(Control control, string onEvent, EventArgs e)
        {
            typeof(Control).GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        public static bool HasStyle(Control control, ControlStyles style)
        {
            return (bool)typeof(Control).GetMethod("GetStyle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { style });
        }
    }
}
