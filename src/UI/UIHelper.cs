using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI
{
    /// <summary>
    /// Colour, drawing and control helpers shared by the UI controls.
    /// </summary>
    internal static partial class UIHelper
    {
        #region Colours and brushes

        /// <summary>
        /// Mixes two colours; factor is the share of the first one. An empty colour on either side
        /// gives the other one.
        /// </summary>
        internal static Color a(Color color1, Color color2, float factor)
        {
            if (color1.IsEmpty)
                return color2;
            if (color2.IsEmpty)
                return color1;
            int r = (int)Math.Round(color1.R * factor + color2.R * (1 - factor));
            int g = (int)Math.Round(color1.G * factor + color2.G * (1 - factor));
            int b = (int)Math.Round(color1.B * factor + color2.B * (1 - factor));
            return Color.FromArgb(Math.Max(0, Math.Min(255, r)), Math.Max(0, Math.Min(255, g)), Math.Max(0, Math.Min(255, b)));
        }

        /// <summary>
        /// Whether two colours have the same components, whatever their names.
        /// </summary>
        internal static bool a(Color color1, Color color2)
        {
            return color1.ToArgb() == color2.ToArgb() && color1.IsEmpty == color2.IsEmpty;
        }

        /// <summary>
        /// The colour as the alpha settings of a format style give it.
        /// </summary>
        private static Color a(Color color, int alpha, AlphaMode alphaMode, bool unused)
        {
            if (color.IsEmpty)
                return color;
            switch (alphaMode)
            {
                case AlphaMode.Transparent:
                    return Color.Transparent;
                case AlphaMode.Opaque:
                    return Color.FromArgb(255, color);
                case AlphaMode.UseAlpha:
                    if (alpha != -1)
                        return Color.FromArgb(alpha, color);
                    break;
            }
            return color;
        }

        /// <summary>
        /// A solid brush of the colour with the alpha settings of a format style applied.
        /// </summary>
        internal static SolidBrush a(Color color, int alpha, AlphaMode alphaMode)
        {
            return new SolidBrush(a(color, alpha, alphaMode, false));
        }

        /// <summary>
        /// A gradient brush over the bounds in the direction of the mode, with the alpha settings
        /// applied to both colours.
        /// </summary>
        internal static Brush a(Color color1, Color color2, Rectangle bounds, BackgroundGradientMode mode, int alpha, AlphaMode alphaMode)
        {
            LinearGradientMode direction = LinearGradientMode.Vertical;
            switch (mode)
            {
                case BackgroundGradientMode.Horizontal:
                    direction = LinearGradientMode.Horizontal;
                    break;
                case BackgroundGradientMode.Diagonal:
                    direction = LinearGradientMode.ForwardDiagonal;
                    break;
                case BackgroundGradientMode.DiagonalBackwards:
                    direction = LinearGradientMode.BackwardDiagonal;
                    break;
            }
            return new LinearGradientBrush(bounds, a(color1, alpha, alphaMode, false), a(color2, alpha, alphaMode, false), direction);
        }

        /// <summary>
        /// A solid brush of the colour, or null for an empty colour.
        /// </summary>
        internal static Brush a(Color color)
        {
            if (color.IsEmpty)
                return null;
            return new SolidBrush(color);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Fills the bounds, within the clip, with the background of a format style: its colour or
        /// gradient, then its background image.
        /// </summary>
        internal static void a(Graphics graphics, UIFormatStyle style, Rectangle clip, Rectangle bounds)
        {
            Rectangle area = Rectangle.Intersect(clip, bounds);
            if (area.Width <= 0 || area.Height <= 0)
                return;
            Brush brush = style.a(bounds);
            if (brush != null)
                graphics.FillRectangle(brush, area);
            Image image = style.BackgroundImage;
            if (image == null)
                return;
            Region oldClip = graphics.Clip;
            graphics.SetClip(area);
            switch (style.BackgroundImageDrawMode)
            {
                case BackgroundImageDrawMode.Stretch:
                    graphics.DrawImage(image, bounds);
                    break;
                case BackgroundImageDrawMode.Center:
                    graphics.DrawImage(image, new Rectangle(bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height));
                    break;
                case BackgroundImageDrawMode.Tile:
                    using (TextureBrush texture = new TextureBrush(image, WrapMode.Tile))
                    {
                        texture.TranslateTransform(bounds.X, bounds.Y);
                        graphics.FillRectangle(texture, area);
                    }
                    break;
                default:
                    graphics.DrawImage(image, new Rectangle(bounds.Location, image.Size));
                    break;
            }
            graphics.Clip = oldClip;
        }

        /// <summary>
        /// Draws a border of the style just inside the bounds: Flat in the border colour, the 3D
        /// ones in light and dark shades of the back colour. Returns the area inside the border.
        /// </summary>
        internal static Rectangle a(Graphics graphics, Color backColor, Color borderColor, Rectangle bounds, BorderStyle borderStyle)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return bounds;
            Color back = backColor.IsEmpty || backColor.A < 255 ? SystemColors.Control : backColor;
            switch (borderStyle)
            {
                case BorderStyle.Flat:
                    using (Pen pen = new Pen(borderColor.IsEmpty ? SystemColors.ControlDark : borderColor))
                    {
                        a(graphics, pen, bounds);
                    }
                    bounds.Inflate(-1, -1);
                    break;
                case BorderStyle.Raised:
                    ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.Raised);
                    bounds.Inflate(-2, -2);
                    break;
                case BorderStyle.Sunken:
                    ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.Sunken);
                    bounds.Inflate(-2, -2);
                    break;
                case BorderStyle.RaisedLight3D:
                    a(graphics, bounds, ControlPaint.LightLight(back), ControlPaint.Dark(back));
                    bounds.Inflate(-1, -1);
                    break;
                case BorderStyle.SunkenLight3D:
                    a(graphics, bounds, ControlPaint.Dark(back), ControlPaint.LightLight(back));
                    bounds.Inflate(-1, -1);
                    break;
            }
            return bounds;
        }

        private static void a(Graphics graphics, Rectangle bounds, Color topLeft, Color bottomRight)
        {
            using (Pen light = new Pen(topLeft))
            using (Pen dark = new Pen(bottomRight))
            {
                graphics.DrawLine(light, bounds.X, bounds.Y, bounds.Right - 1, bounds.Y);
                graphics.DrawLine(light, bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
                graphics.DrawLine(dark, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                graphics.DrawLine(dark, bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
            }
        }

        /// <summary>
        /// Draws the outline of the bounds with the pen, inside the bounds.
        /// </summary>
        internal static void a(Graphics graphics, Pen pen, Rectangle bounds)
        {
            graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        /// <summary>
        /// Draws a one-colour glyph (check mark, arrow) centred in the bounds, its black taking the
        /// fore colour.
        /// </summary>
        internal static void a(Graphics graphics, Image image, Rectangle bounds, Color foreColor)
        {
            if (image == null)
                return;
            Rectangle target = new Rectangle(bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height);
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMap map = new ColorMap();
                map.OldColor = Color.Black;
                map.NewColor = foreColor;
                attributes.SetRemapTable(new ColorMap[] { map });
                graphics.DrawImage(image, target, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Draws the frame behind the check mark or image of a checked item.
        /// </summary>
        internal static void a(Graphics graphics, Rectangle bounds, UIFormatStyle style, bool office2003, bool hot, bool enabled)
        {
            a(graphics, style, bounds, bounds);
            using (Pen pen = new Pen(enabled ? SystemColors.Highlight : SystemColors.ControlDark))
            {
                a(graphics, pen, bounds);
            }
        }

        /// <summary>
        /// Draws the arrow pointing right (direction 1) or left, centred in the bounds.
        /// </summary>
        internal static void a(Graphics graphics, int width, Rectangle bounds, int direction, Pen pen)
        {
            int x = bounds.X + (bounds.Width - 4) / 2;
            int y = bounds.Y + bounds.Height / 2;
            for (int i = 0; i < 4; i++)
            {
                int column = direction == 1 ? x + i : x + 3 - i;
                graphics.DrawLine(pen, column, y - 3 + i, column, y + 3 - i);
            }
        }

        /// <summary>
        /// Draws the right (or left) arrow embossed, as disabled, over the back colour.
        /// </summary>
        internal static void a(Graphics graphics, int width, Rectangle bounds, int direction, Color backColor)
        {
            using (Pen light = new Pen(ControlPaint.LightLight(backColor)))
            using (Pen dark = new Pen(ControlPaint.Dark(backColor)))
            {
                bounds.Offset(1, 1);
                a(graphics, width, bounds, direction, light);
                bounds.Offset(-1, -1);
                a(graphics, width, bounds, direction, dark);
            }
        }

        /// <summary>
        /// Draws the arrow pointing down (direction 1) or up, centred in the bounds.
        /// </summary>
        internal static void b(Graphics graphics, int width, Rectangle bounds, int direction, Pen pen)
        {
            int x = bounds.X + bounds.Width / 2;
            int y = bounds.Y + (bounds.Height - 3) / 2;
            for (int i = 0; i < 3; i++)
            {
                int row = direction == 1 ? y + i : y + 2 - i;
                graphics.DrawLine(pen, x - 2 + i, row, x + 2 - i, row);
            }
        }

        /// <summary>
        /// Draws the down (or up) arrow embossed, as disabled, over the back colour.
        /// </summary>
        internal static void b(Graphics graphics, int width, Rectangle bounds, int direction, Color backColor)
        {
            using (Pen light = new Pen(ControlPaint.LightLight(backColor)))
            using (Pen dark = new Pen(ControlPaint.Dark(backColor)))
            {
                bounds.Offset(1, 1);
                b(graphics, width, bounds, direction, light);
                bounds.Offset(-1, -1);
                b(graphics, width, bounds, direction, dark);
            }
        }

        /// <summary>
        /// Draws the themed body of a tab page: a gradient that fades from the tab strip side over
        /// the page, kept in the cache bitmap until the page size changes.
        /// </summary>
        internal static void a(Graphics graphics, ref Bitmap cache, Rectangle bounds, Rectangle clip, TabStripAlignment alignment, int fade)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (cache == null || cache.Size != bounds.Size)
            {
                if (cache != null)
                    cache.Dispose();
                cache = new Bitmap(bounds.Width, bounds.Height);
                using (Graphics cacheGraphics = Graphics.FromImage(cache))
                {
                    Color page = Janus.Windows.UI.Internal.ThemeRenderer.b();
                    Color light = a(page, SystemColors.Window, 0.35f);
                    bool horizontal = alignment == TabStripAlignment.Left || alignment == TabStripAlignment.Right;
                    Rectangle all = new Rectangle(Point.Empty, bounds.Size);
                    using (LinearGradientBrush brush = new LinearGradientBrush(all,
                        alignment == TabStripAlignment.Top || alignment == TabStripAlignment.Left ? page : light,
                        alignment == TabStripAlignment.Top || alignment == TabStripAlignment.Left ? light : page,
                        horizontal ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
                    {
                        cacheGraphics.FillRectangle(brush, all);
                    }
                }
            }
            Rectangle area = Rectangle.Intersect(clip, bounds);
            graphics.DrawImage(cache, area, new Rectangle(area.X - bounds.X, area.Y - bounds.Y, area.Width, area.Height), GraphicsUnit.Pixel);
        }

        #endregion

        #region Themes

        /// <summary>
        /// The theme state of a button part: 1 normal, 2 hot, 3 pressed, 4 disabled.
        /// </summary>
        internal static int b(bool enabled, bool hot, bool pressed)
        {
            if (!enabled)
                return 4;
            if (pressed)
                return 3;
            if (hot)
                return 2;
            return 1;
        }

        #endregion

        #region Controls

        /// <summary>
        /// The form that holds the control.
        /// </summary>
        internal static Form a(Control control)
        {
            if (control == null)
                return null;
            return control.FindForm();
        }

        /// <summary>
        /// The container that holds the control.
        /// </summary>
        internal static Control b(Control control)
        {
            if (control == null)
                return null;
            return control.Parent;
        }

        /// <summary>
        /// Gives the focus to the control.
        /// </summary>
        internal static void gzu(Control control)
        {
            if (control != null)
                control.Focus();
        }

        /// <summary>
        /// Takes or releases the mouse capture for the control.
        /// </summary>
        internal static void a(Control control, bool capture)
        {
            if (control != null)
                control.Capture = capture;
        }

        /// <summary>
        /// The mouse event of one control in the coordinates of another.
        /// </summary>
        internal static MouseEventArgs a(Control source, Control target, MouseEventArgs e)
        {
            Point point = target.PointToClient(source.PointToScreen(new Point(e.X, e.Y)));
            return new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
        }

        /// <summary>
        /// An image among the resources of this library; missing art (or no name) is a blank placeholder.
        /// </summary>
        internal static Image a(string resourceName)
        {
            Stream stream = resourceName.Length == 0 ? null : typeof(UIHelper).Assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
                return new Bitmap(16, 16);
            return new Bitmap(stream);
        }

        #endregion
    }
}
