using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// Draws with the theme of a window class (uxtheme), or with the Office 2003 colour scheme of
    /// the theme. There is no uxtheme under Mono: no theme data opens, the theme parts draw
    /// nothing, and the scheme colours are the classic ones made from the system colours. Callers
    /// make one only when ThemeHelper says a theme applies.
    /// </summary>
    internal partial class ThemeRenderer
    {
        private readonly string className;
        private readonly bool office2003;
        private IntPtr theme = IntPtr.Zero;
        private Pen borderPen;

        // Office 2003 scheme colours.
        internal Color u;                   // menu background
        internal Color v;                   // image area, light end
        internal Color w;                   // image area, dark end
        internal Color E;                   // separator line
        internal Color F;                   // tab background
        internal Color fut;                 // border of hot and pressed items
        internal Color fux;                 // highlighted tab, light end
        internal Color fuy;                 // highlighted tab, dark end
        internal Color pressedColor1;
        internal Color pressedColor2;
        internal Color checkedColor1;
        internal Color checkedColor2;
        internal Color enabledBackColor;
        internal Color enabledBorderColor;

        internal ThemeRenderer(string className, bool office2003)
        {
            this.className = className;
            this.office2003 = office2003;
            this.u = UIHelper.a(SystemColors.Control, SystemColors.Window, 0.15f);
            this.v = UIHelper.a(SystemColors.Control, SystemColors.Window, 0.2f);
            this.w = SystemColors.Control;
            this.E = SystemColors.ControlDark;
            this.F = SystemColors.Control;
            this.fut = SystemColors.Highlight;
            this.fux = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.15f);
            this.fuy = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.3f);
            this.pressedColor1 = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.5f);
            this.pressedColor2 = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.35f);
            this.checkedColor1 = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.3f);
            this.checkedColor2 = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.15f);
            this.enabledBackColor = SystemColors.Control;
            this.enabledBorderColor = SystemColors.ControlDark;
        }

        /// <summary>
        /// The colour of a themed tab page.
        /// </summary>
        internal static Color b()
        {
            return UIHelper.a(SystemColors.Control, SystemColors.Window, 0.5f);
        }

        /// <summary>
        /// Draws a move grip (the dotted handle) in the bounds.
        /// </summary>
        internal static void a(Graphics graphics, Rectangle bounds, bool vertical)
        {
            for (int offset = 2; offset + 2 <= (vertical ? bounds.Height : bounds.Width); offset += 4)
            {
                int x = vertical ? bounds.X + bounds.Width / 2 - 1 : bounds.X + offset;
                int y = vertical ? bounds.Y + offset : bounds.Y + bounds.Height / 2 - 1;
                graphics.FillRectangle(SystemBrushes.ControlLightLight, x + 1, y + 1, 2, 2);
                graphics.FillRectangle(SystemBrushes.ControlDark, x, y, 2, 2);
            }
        }

        /// <summary>
        /// Closes the theme data.
        /// </summary>
        internal void har()
        {
            this.theme = IntPtr.Zero;
            if (this.borderPen != null)
            {
                this.borderPen.Dispose();
                this.borderPen = null;
            }
        }

        /// <summary>
        /// The pen of the border of hot and pressed items; it stays owned by this object.
        /// </summary>
        internal Pen a()
        {
            if (this.borderPen == null)
                this.borderPen = new Pen(this.fut);
            return this.borderPen;
        }

        /// <summary>
        /// The fill of an item: hot, pressed or nothing (null) for a normal item.
        /// </summary>
        internal Brush a(bool enabled, bool pressed, bool hot)
        {
            if (!enabled)
                return null;
            if (pressed)
                return new SolidBrush(this.pressedColor1);
            if (hot)
                return new SolidBrush(this.checkedColor2);
            return null;
        }

        /// <summary>
        /// The fill of the side area (image strip) in the bounds.
        /// </summary>
        internal Brush a(Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return null;
            return new LinearGradientBrush(bounds, this.v, this.w, LinearGradientMode.Horizontal);
        }

        /// <summary>
        /// Fills the background of a popup.
        /// </summary>
        internal void a(Graphics graphics, Rectangle bounds)
        {
            using (Brush brush = new SolidBrush(this.u))
            {
                graphics.FillRectangle(brush, bounds);
            }
        }

        /// <summary>
        /// Draws a theme part in a state. Nothing is drawn without theme data.
        /// </summary>
        internal bool a(Graphics graphics, Rectangle bounds, int state, bool mirror, Rectangle clip)
        {
            return this.theme != IntPtr.Zero;
        }

        /// <summary>
        /// Draws the themed frame and bar of a progress bar. Nothing is drawn without theme data.
        /// </summary>
        internal bool a(Graphics graphics, Rectangle bounds, bool chunk, bool vertical, bool left, bool top, bool right)
        {
            return this.theme != IntPtr.Zero;
        }

        /// <summary>
        /// Draws the themed chunks of a progress bar up to the percentage. Nothing is drawn without
        /// theme data.
        /// </summary>
        internal bool haw(Graphics graphics, Rectangle bounds, int percentage)
        {
            return this.theme != IntPtr.Zero;
        }

        /// <summary>
        /// Draws a themed radio button. Nothing is drawn without theme data.
        /// </summary>
        internal bool b(Graphics graphics, Rectangle bounds, bool hot, bool pressed, bool isChecked, bool enabled)
        {
            return this.theme != IntPtr.Zero;
        }
    }
}
