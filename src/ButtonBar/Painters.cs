using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// A scroll button of the ButtonBar: an arrow up (or left) for direction -1, down (or right) for 1.
    /// </summary>
    [ToolboxItem(false)]
    internal class ScrollButton : Control
    {
        private ButtonBar owner;
        private int direction;
        private ButtonBarOrientation orientation;
        private GroupAppearance appearance;
        private BorderStyle borderStyle;
        private ImageList images;
        private ScrollLocation scrollLocation;
        private ButtonBarFormatStyle formatStyle;
        private bool active;
        private bool hot;
        private bool pressed;

        // The edges the button draws.
        internal BorderFlags rq = BorderFlags.All;

        // The style of the button under the mouse.
        internal ButtonBarFormatStyle rn;

        // The frame painter of the button.
        internal FramePainter ro = new FramePainter();

        internal ScrollButton(ButtonBar owner, int direction, ButtonBarOrientation orientation, GroupAppearance appearance, BorderStyle borderStyle, Color flatBorderColor, ImageList images)
        {
            this.owner = owner;
            this.direction = direction;
            this.orientation = orientation;
            this.appearance = appearance;
            this.borderStyle = borderStyle;
            this.images = images;
            ro.i(flatBorderColor);
            // Not selectable, so clicking a scroll button leaves the focus where it was.
            SetStyle(ControlStyles.Selectable, false);
            // All painting happens in OnPaint into a back buffer, avoiding flicker; ResizeRedraw
            // repaints the whole button on resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        internal void a(EventHandler handler)
        {
            Click += handler;
        }

        // Shows the button while the items can scroll its way, and hides it otherwise.
        internal void a(bool active)
        {
            this.active = active;
            Visible = active;
        }

        internal bool c()
        {
            return active;
        }

        internal ButtonBarFormatStyle FormatStyle
        {
            get { return formatStyle; }
            set
            {
                formatStyle = value;
                Invalidate();
            }
        }

        internal void a(BorderStyle borderStyle)
        {
            this.borderStyle = borderStyle;
            Invalidate();
        }

        internal void b(GroupAppearance appearance)
        {
            this.appearance = appearance;
            Invalidate();
        }

        internal void SetOrientation(ButtonBarOrientation orientation)
        {
            this.orientation = orientation;
            Invalidate();
        }

        internal ScrollLocation ScrollLocation
        {
            get { return scrollLocation; }
            set
            {
                scrollLocation = value;
                Invalidate();
            }
        }

        // Back to the resting look; with hide, also out of sight until the next layout places it.
        internal void Reset(bool hide)
        {
            hot = false;
            pressed = false;
            if (hide)
            {
                Bounds = Rectangle.Empty;
            }
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            hot = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving drops both the hot and the pressed look without hiding the button.
            Reset(false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button presses it; another button clears a left press already shown.
            pressed = e.Button == MouseButtons.Left;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            pressed = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = ClientRectangle;
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            // The hot style applies only under the mouse and when rn is set; otherwise
            // formatStyle, which may be null.
            ButtonBarFormatStyle style = (hot && rn != null) ? rn : formatStyle;
            Color back = style != null && !style.BackColor.IsEmpty ? style.BackColor : (owner != null ? owner.BackColor : SystemColors.Control);
            ro.BackColor = back;
            // hot and pressed go in as the focused and selected flags, so a pressed button gets
            // the sunken edge.
            ro.DrawBackground(g, r, hot, pressed, appearance, rq, style);
            // The arrow reaches a third of the shorter side from the centre. An 18 by 12 button
            // gives size 4 and centre (9, 6); the up arrow is (5, 8), (13, 8), (9, 4). Below 2
            // pixels no arrow is drawn.
            int size = Math.Min(r.Width, r.Height) / 3;
            if (size < 2)
            {
                return;
            }
            int cx = r.Left + r.Width / 2;
            int cy = r.Top + r.Height / 2;
            Point[] arrow;
            if (orientation == ButtonBarOrientation.Vertical)
            {
                arrow = direction < 0
                    ? new Point[] { new Point(cx - size, cy + size / 2), new Point(cx + size, cy + size / 2), new Point(cx, cy - size / 2) }
                    : new Point[] { new Point(cx - size, cy - size / 2), new Point(cx + size, cy - size / 2), new Point(cx, cy + size / 2) };
            }
            else
            {
                arrow = direction < 0
                    ? new Point[] { new Point(cx + size / 2, cy - size), new Point(cx + size / 2, cy + size), new Point(cx - size / 2, cy) }
                    : new Point[] { new Point(cx - size / 2, cy - size), new Point(cx - size / 2, cy + size), new Point(cx + size / 2, cy) };
            }
            Color fore = style != null && !style.ForeColor.IsEmpty ? style.ForeColor : SystemColors.ControlText;
            using (SolidBrush brush = new SolidBrush(fore))
            {
                g.FillPolygon(brush, arrow);
            }
        }
    }

    /// <summary>
    /// Draws the frames and backgrounds of the control, its headers and its items with the colours it holds.
    /// </summary>
    internal class FramePainter
    {
        private Color backColor = SystemColors.Control;
        private Color borderColor = SystemColors.ControlDark;

        internal Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        internal Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        internal void SetBackColor(Color color)
        {
            backColor = color;
        }

        // The colour of a flat border.
        internal void i(Color color)
        {
            borderColor = color;
        }

        // Nothing is cached between paints.
        internal void gle()
        {
        }

        /// <summary>
        /// Draws the border of the control in the given style and returns the area inside it.
        /// </summary>
        internal Rectangle Paint(Graphics g, FramePainter colors, Rectangle bounds, newBorderStyle style)
        {
            if (style == newBorderStyle.Flat)
            {
                using (Pen pen = new Pen(colors.BorderColor))
                {
                    // Width - 1 and Height - 1 because DrawRectangle covers one pixel more than
                    // its size; a flat frame on (0, 0, 100, 40) leaves (1, 1, 98, 38) inside.
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
                bounds.Inflate(-1, -1);
                return bounds;
            }
            if (style == newBorderStyle.Sunken)
            {
                // A sunken 3D border is two pixels wide, hence the inset of 2; any style other
                // than Flat and Sunken gets the one-pixel SunkenOuter.
                ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Sunken);
                bounds.Inflate(-2, -2);
                return bounds;
            }
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.SunkenOuter);
            bounds.Inflate(-1, -1);
            return bounds;
        }

        /// <summary>
        /// Draws the highlight of an item: the back colour and a frame raised under the mouse, sunken when pressed.
        /// </summary>
        internal void Paint(Graphics g, Rectangle bounds, bool up, bool down, GroupAppearance appearance, ButtonBarFormatStyle style)
        {
            // Items at rest get no highlight; only hot or pressed ones are drawn.
            if (!up && !down)
            {
                return;
            }
            // Filled only when backColor is set and there is no style or the style has its own
            // back colour.
            if (!backColor.IsEmpty && (style == null || !style.BackColor.IsEmpty))
            {
                using (SolidBrush brush = new SolidBrush(backColor))
                {
                    g.FillRectangle(brush, bounds);
                }
            }
            if (appearance == GroupAppearance.Flat)
            {
                using (Pen pen = new Pen(borderColor.IsEmpty ? SystemColors.Highlight : borderColor))
                {
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
            else
            {
                ControlPaint.DrawBorder3D(g, bounds, down ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
            }
        }

        /// <summary>
        /// Draws a header or a button: its back colour and the edges asked for, flat or 3D, raised or pressed.
        /// </summary>
        internal void DrawBackground(Graphics g, Rectangle bounds, bool focused, bool selected, GroupAppearance appearance, BorderFlags borders, ButtonBarFormatStyle style)
        {
            // The style's back colour wins over the painter's; when both are empty,
            // SystemColors.Control is used.
            Color back = style != null && !style.BackColor.IsEmpty ? style.BackColor : backColor;
            using (SolidBrush brush = new SolidBrush(back.IsEmpty ? SystemColors.Control : back))
            {
                g.FillRectangle(brush, bounds);
            }
            // With no side asked for, only the fill is drawn.
            Border3DSide sides = 0;
            if ((borders & BorderFlags.Top) != 0) sides |= Border3DSide.Top;
            if ((borders & BorderFlags.Bottom) != 0) sides |= Border3DSide.Bottom;
            if ((borders & BorderFlags.Left) != 0) sides |= Border3DSide.Left;
            if ((borders & BorderFlags.Right) != 0) sides |= Border3DSide.Right;
            if (sides == 0)
            {
                return;
            }
            if (appearance == GroupAppearance.Flat)
            {
                using (Pen pen = new Pen(borderColor))
                {
                    if ((sides & Border3DSide.Top) != 0) g.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
                    if ((sides & Border3DSide.Bottom) != 0) g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                    if ((sides & Border3DSide.Left) != 0) g.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
                    if ((sides & Border3DSide.Right) != 0) g.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
                }
            }
            else if (appearance == GroupAppearance.PopUp && !focused && !selected)
            {
                return;
            }
            else
            {
                // Selected is always sunken; otherwise Standard gets the full raised edge and the
                // rest the thinner RaisedInner.
                Border3DStyle style3D = selected ? Border3DStyle.SunkenOuter : (appearance == GroupAppearance.Standard ? Border3DStyle.Raised : Border3DStyle.RaisedInner);
                ControlPaint.DrawBorder3D(g, bounds, style3D, sides);
            }
        }
    }

    /// <summary>
    /// Helpers of the control: its art, brushes with alpha, focus and drop.
    /// </summary>
    internal class ButtonBarHelper
    {
        // The bitmap of the art under the name; a blank placeholder where the art is missing.
        internal static Image LoadImage(string name)
        {
            Assembly assembly = typeof(ButtonBarHelper).Assembly;
            // An empty name is not looked up. The stream stays open: a Bitmap built from a stream
            // needs it for the bitmap's lifetime.
            System.IO.Stream stream = name.Length == 0 ? null : assembly.GetManifestResourceStream(name);
            if (stream != null)
            {
                return new Bitmap(stream);
            }
            // A missing resource gives a 15 by 15 magenta bitmap, so callers never receive null.
            Bitmap blank = new Bitmap(15, 15);
            using (Graphics g = Graphics.FromImage(blank))
            {
                g.Clear(Color.Magenta);
            }
            return blank;
        }

        internal static Brush GetBrush(Color color, int alpha, AlphaMode mode)
        {
            // Alpha applies only in Transparent mode with alpha 0 or more; otherwise the colour
            // keeps its own alpha. Color.FromArgb throws above 255.
            if (mode == AlphaMode.Transparent && alpha >= 0)
            {
                color = Color.FromArgb(alpha, color);
            }
            return new SolidBrush(color);
        }

        internal static void SetAllowDrop(Control control, bool allowDrop)
        {
            control.AllowDrop = allowDrop;
        }

        internal static void FocusControl(Control control)
        {
            control.Focus();
        }
    }

    internal class DrawingHelper
    {
        /// <summary>
        /// Draws the icon, else the image, else the image list's image at the index, in the bounds; greyed when disabled.
        /// </summary>
        internal static void DrawImage(Graphics g, Icon icon, Image image, int imageIndex, ImageList imageList, bool enabled, Rectangle bounds, Color backColor)
        {
            // Precedence: icon, then image, then the list entry at the index. A disabled icon
            // becomes a bitmap so it can be greyed.
            if (icon != null)
            {
                if (enabled)
                {
                    g.DrawIcon(icon, bounds);
                    return;
                }
                image = icon.ToBitmap();
            }
            // An index outside the list draws nothing rather than throwing.
            if (image == null && imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
            {
                image = imageList.Images[imageIndex];
            }
            if (image == null)
            {
                return;
            }
            if (enabled)
            {
                g.DrawImage(image, bounds);
            }
            else
            {
                // The greyed image is drawn at its own size from the bounds' corner, not scaled
                // into them.
                ControlPaint.DrawImageDisabled(g, image, bounds.X, bounds.Y, backColor.IsEmpty ? SystemColors.Control : backColor);
            }
        }

        /// <summary>
        /// Draws the image of an item under the mouse with a shadow below it.
        /// </summary>
        internal static void DrawImage(Graphics g, Icon icon, Image image, Rectangle bounds)
        {
            Image drawn = icon != null ? icon.ToBitmap() : image;
            if (drawn == null)
            {
                return;
            }
            // With bounds at (10, 10), the grey shadow sits at (12, 12) and the image at (9, 9),
            // three pixels apart on each axis.
            Rectangle shadow = bounds;
            shadow.Offset(2, 2);
            ControlPaint.DrawImageDisabled(g, drawn, shadow.X, shadow.Y, Color.Transparent);
            bounds.Offset(-1, -1);
            g.DrawImage(drawn, bounds);
        }

        // Draws a one-pixel border and returns the area inside it.
        internal static Rectangle DrawBorder(Graphics g, Pen pen, Rectangle bounds)
        {
            g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            bounds.Inflate(-1, -1);
            return bounds;
        }
    }

    internal class ButtonBarServices
    {
        // Moves the focus to the control after the bar in the tab order of its form.
        internal static void DoFocusNext(Control control)
        {
            if (control == null)
            {
                return;
            }
            Control parent = control.Parent;
            if (parent != null)
            {
                // Forward, tab stops only, nested controls included, wrapping round to the first;
                // a control without a parent is left alone.
                parent.SelectNextControl(control, true, true, true, true);
            }
        }
    }
}
