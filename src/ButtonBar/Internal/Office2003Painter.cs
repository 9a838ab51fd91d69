/*
 * Paints the button bar's Office 2003 look from fixed colour pairs. GetBrush fills the bar's
 * background, PaintItem highlights a hot or pressed item, and DrawText draws a whole group header.
 * All three go through Gradient, which gives a vertical two-colour fill. Theme support is reported
 * as off, so callers take the classic path, and ThemedItemPainter draws nothing. Brushes and pens
 * handed out here belong to the caller, who must dispose them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar.Internal
{
    /// <summary>
    /// The painter of the Office 2003 look and of the sliced (themed) look, made from the control's four theme images.
    /// </summary>
    internal class Office2003Painter
    {
        private static readonly Color Office2003Light = Color.FromArgb(227, 239, 255);
        private static readonly Color Office2003Dark = Color.FromArgb(135, 173, 228);
        private static readonly Color Office2003Border = Color.FromArgb(0, 45, 150);
        private static readonly Color HotLight = Color.FromArgb(255, 244, 204);
        private static readonly Color HotDark = Color.FromArgb(255, 208, 145);
        private static readonly Color PressedLight = Color.FromArgb(254, 145, 78);
        private static readonly Color PressedDark = Color.FromArgb(255, 211, 142);
        private static readonly Color ItemBorder = Color.FromArgb(0, 0, 128);

        /// <summary>
        /// Set from the four constructor arguments in order, and set to null by gjz.
        /// </summary>
        private Image[] images;

        internal Office2003Painter(Image image0, Image image1, Image image2, Image image3)
        {
            images = new Image[] { image0, image1, image2, image3 };
        }

        // Whether the system draws themed parts; there is no theme service here, so the classic drawing runs.
        internal static bool GetSystemSupport(bool office2003)
        {
            // Returns false whatever office2003 is, so every caller takes the classic drawing.
            return false;
        }

        internal Color BorderColor
        {
            get { return Office2003Border; }
        }

        internal Pen GetBorderPen()
        {
            // Makes a new pen on each call; the caller disposes it.
            return new Pen(Office2003Border);
        }

        private static Brush Gradient(Rectangle bounds, Color light, Color dark, float angle)
        {
            // LinearGradientBrush throws on a rectangle with zero width or height, so an empty or
            // collapsed area gets a plain fill in the light colour instead.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return new SolidBrush(light);
            }
            return new LinearGradientBrush(bounds, light, dark, angle);
        }

        // The brush of the background of the bar; the caller disposes it.
        internal Brush GetBrush(Rectangle bounds, VisualStyle visualStyle, float angle)
        {
            if (visualStyle == VisualStyle.Office2003)
            {
                return Gradient(bounds, Office2003Light, Office2003Dark, angle);
            }
            // Any style other than Office2003 gets the plain control colour, and angle is ignored.
            return new SolidBrush(SystemColors.Control);
        }

        /// <summary>
        /// Draws the highlight of an item under the mouse (hot) or pressed.
        /// </summary>
        internal void PaintItem(Graphics g, Rectangle bounds, bool hot, bool pressed)
        {
            if (!hot && !pressed)
            {
                return;
            }
            // Hot only fades HotLight to HotDark. Pressed only fades PressedDark to PressedLight.
            // Hot and pressed together fade HotLight to PressedLight. Neither returned above.
            Color light = pressed && !hot ? PressedDark : HotLight;
            Color dark = pressed ? PressedLight : HotDark;
            using (Brush brush = Gradient(bounds, light, dark, 90f))
            {
                g.FillRectangle(brush, bounds);
            }
            using (Pen pen = new Pen(ItemBorder))
            {
                // DrawRectangle covers width+1 by height+1 pixels, so the minus one keeps the
                // outline inside bounds.
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }

        /// <summary>
        /// Draws a whole group header: its background, the edges asked for, the image and the text.
        /// </summary>
        internal void DrawText(Graphics g, Rectangle groupBounds, Rectangle imageBounds, Rectangle textBounds, Font font, string text,
            bool focused, bool selected, Image image, Icon icon, bool enabled, StringFormat format, Brush textBrush,
            float rotation, bool narrow, VisualStyle visualStyle, BorderFlags borders)
        {
            // Focus wins over selection; a header with neither keeps the plain Office 2003 fill.
            Color light = focused ? HotLight : (selected ? PressedDark : Office2003Light);
            Color dark = focused ? HotDark : (selected ? PressedLight : Office2003Dark);
            using (Brush brush = Gradient(groupBounds, light, dark, 90f))
            {
                g.FillRectangle(brush, groupBounds);
            }
            using (Pen pen = new Pen(Office2003Border))
            {
                // Each edge is drawn only when its flag is set, so neighbouring headers can share
                // one line. The minus one keeps every line inside groupBounds.
                if ((borders & BorderFlags.Top) != 0) g.DrawLine(pen, groupBounds.Left, groupBounds.Top, groupBounds.Right - 1, groupBounds.Top);
                if ((borders & BorderFlags.Bottom) != 0) g.DrawLine(pen, groupBounds.Left, groupBounds.Bottom - 1, groupBounds.Right - 1, groupBounds.Bottom - 1);
                if ((borders & BorderFlags.Left) != 0) g.DrawLine(pen, groupBounds.Left, groupBounds.Top, groupBounds.Left, groupBounds.Bottom - 1);
                if ((borders & BorderFlags.Right) != 0) g.DrawLine(pen, groupBounds.Right - 1, groupBounds.Top, groupBounds.Right - 1, groupBounds.Bottom - 1);
            }
            // An icon is drawn in preference to an image. A disabled image is greyed against the
            // header's light colour.
            if (icon != null)
            {
                g.DrawIcon(icon, imageBounds);
            }
            else if (image != null)
            {
                if (enabled)
                {
                    g.DrawImage(image, imageBounds);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, image, imageBounds.X, imageBounds.Y, light);
                }
            }
            // A narrow header shows only its image, with no text.
            if (narrow || string.IsNullOrEmpty(text))
            {
                return;
            }
            // Disabled text is always grey, whatever textBrush is. Enabled text with a null
            // textBrush is not drawn.
            if (!enabled)
            {
                using (SolidBrush grey = new SolidBrush(SystemColors.GrayText))
                {
                    g.DrawString(text, font, grey, textBounds, format);
                }
            }
            else if (textBrush != null)
            {
                g.DrawString(text, font, textBrush, textBounds, format);
            }
        }

        // Frees what the painter holds.
        internal void gjz()
        {
            // Only drops the references; the images are not disposed here.
            images = null;
        }
    }

    /// <summary>
    /// Draws an item with the system theme. There is no theme service here: it draws nothing, as with themes off.
    /// </summary>
    internal class ThemedItemPainter
    {
        /// <summary>
        /// Has an empty body, so every argument is ignored and the item stays as the caller left
        /// it.
        /// </summary>
        internal static void PaintItem(Graphics g, Rectangle bounds, bool hot, bool pressed, bool enabled, int itemWidth)
        {
        }
    }
}
