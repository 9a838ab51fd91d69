/*
 * Paints the parts of docking panels in the Office 2003 style: captions, caption buttons,
 * bar-group buttons, tabs, tab strips, resize bars, splitter backgrounds and borders. Most
 * overrides only pick the PanelColors pair that fits the element's state. They put that pair in a
 * UIFormatStyle and hand it to the matching Office2003Painter base method, which does the drawing.
 * The others draw directly with GDI+ brushes, pens and paths, or through PanelPainter and UIHelper
 * helpers. All colors come from PanelColors keys, through the VisualStyleColors assigned in the
 * constructor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
    /// <summary>
    /// Themed Office 2003 painter; each override decides colors from the element's state and passes
    /// them on to the base.
    /// </summary>
    internal class Office2003ThemedPainter : Office2003Painter
    {
        // Methods
        internal Office2003ThemedPainter(UIPanelManager manager)
            : base(manager, false)
        {
            // The base constructor runs first with false, and then the inherited colors field gets
            // a VisualStyleColors for PanelVisualStyle.Office2003 with true as its second
            // argument.
            colors = new VisualStyleColors(PanelVisualStyle.Office2003, true);
        }

        public override void DrawPanelCaptionBackground(Graphics g, PanelCaptionStyle captionStyle, UIPanelBase panel, Rectangle captionBounds, UIFormatStyle captionFormatStyle)
        {
            // The base receives this new style p in place of captionFormatStyle, so only the two
            // back colors set here reach the base draw.
            UIFormatStyle p = new UIFormatStyle();
            // A panel must both contain the focus and be active to get the ActiveCaption pair;
            // otherwise captionStyle picks Dark, Light, or the plain Caption pair for every other
            // value.
            if (panel.ContainsFocus && panel.IsActive)
            {
                p.BackColor = base.a().a(PanelColors.ActiveCaption);
                p.BackColorGradient = base.a().a(PanelColors.ActiveCaptionGradient);
            }
            else
            {
                PanelCaptionStyle style = captionStyle;
                switch (style)
                {
                    case PanelCaptionStyle.Dark:
                        p.BackColor = base.a().a(PanelColors.DarkCaption);
                        p.BackColorGradient = base.a().a(PanelColors.DarkCaptionGradient);
                        break;

                    case PanelCaptionStyle.Light:
                        p.BackColor = base.a().a(PanelColors.LightCaption);
                        p.BackColorGradient = base.a().a(PanelColors.LightCaptionGradient);
                        break;

                    default:
                        p.BackColor = base.a().a(PanelColors.Caption);
                        p.BackColorGradient = base.a().a(PanelColors.CaptionGradient);
                        break;
                }
            }
            base.DrawPanelCaptionBackground(g, captionStyle, panel, captionBounds, p);
        }

        public override void DrawPanelButton(Graphics g, PanelCaptionStyle titleStyle, UIPanelBase panel, PanelButtonType buttonType, Rectangle buttonBounds, ButtonState state, Font font, UIFormatStyle captionFormatStyle, Image buttonImage)
        {
            UIFormatStyle style = new UIFormatStyle();
            // The state is a flags value, so several bits can be set at once; the if chain below
            // gives Pressed priority over Hot, and Hot over Disabled. For example, Pressed|Hot
            // uses the pressed colors.
            bool pressed = (state & ButtonState.Pressed) == ButtonState.Pressed;
            bool hot = (state & ButtonState.Hot) == ButtonState.Hot;
            bool disabled = (state & ButtonState.Disabled) == ButtonState.Disabled;
            if (pressed)
            {
                style.ForeColor = base.a().a(PanelColors.PressedElementText);
                style.BackColor = base.a().a(PanelColors.PressedElement);
                style.BackColorGradient = base.a().a(PanelColors.PressedElementGradient);
            }
            else if (hot)
            {
                style.ForeColor = base.a().a(PanelColors.HotElementText);
                style.BackColor = base.a().a(PanelColors.HotElement);
                style.BackColorGradient = base.a().a(PanelColors.HotElementGradient);
            }
            else if (disabled)
            {
                // Disabled sets only the text color; the back colors stay unset in this style.
                style.ForeColor = base.a().a(PanelColors.DisabledText);
            }
            // The base is called with the result of captionFormatStyle.a(style), not with style
            // itself.
            style = captionFormatStyle.a(style);
            base.DrawPanelButton(g, titleStyle, panel, buttonType, buttonBounds, state, font, style, buttonImage);
        }

        public override void DrawBarGroupButtonBackground(Graphics g, UIPanelBase panel, Rectangle bounds, ButtonState state, UIFormatStyle formatStyle)
        {
            // These three flags reduce the ButtonState bits to a single look.
            bool selected = false;
            bool hot = false;
            bool pressed = false;
            UIFormatStyle style = new UIFormatStyle();
            // Selected is tested first: Selected with Hot shows the pressed colors, and Selected
            // alone shows the selected colors. Without Selected, Hot is checked before Pressed, so
            // Hot|Pressed looks hot. With none of these bits set, the OutlookButton pair is used.
            if ((state & ButtonState.Selected) != 0)
            {
                if ((state & ButtonState.Hot) != 0)
                {
                    pressed = true;
                }
                else
                {
                    selected = true;
                }
            }
            else if ((state & ButtonState.Hot) != 0)
            {
                hot = true;
            }
            else if ((state & ButtonState.Pressed) != 0)
            {
                pressed = true;
            }
            if (pressed)
            {
                style.BackColor = base.a().a(PanelColors.PressedElement);
                style.BackColorGradient = base.a().a(PanelColors.PressedElementGradient);
            }
            else if (selected)
            {
                style.BackColor = base.a().a(PanelColors.SelectedElement);
                style.BackColorGradient = base.a().a(PanelColors.SelectedElementGradient);
            }
            else if (hot)
            {
                style.BackColor = base.a().a(PanelColors.HotElement);
                style.BackColorGradient = base.a().a(PanelColors.HotElementGradient);
            }
            else
            {
                style.BackColor = base.a().a(PanelColors.OutlookButton);
                style.BackColorGradient = base.a().a(PanelColors.OutlookButtonGradient);
            }
            // The caller's formatStyle is not passed on; the base gets the style built here.
            base.DrawBarGroupButtonBackground(g, panel, bounds, state, style);
        }

        public override void DrawResizeBarBackground(Graphics g, UIPanelBase panel, Rectangle bounds)
        {
            // Resize bars reuse the DarkCaption pair and pass it, together with bounds, to this.a.
            this.a(g, bounds, base.a().a(PanelColors.DarkCaption), base.a().a(PanelColors.DarkCaptionGradient));
        }

        public override void DrawBackground(Graphics g, Rectangle rect)
        {
            // Fills the whole rect with the single Splitter color, with no gradient.
            Brush brush = new SolidBrush(base.a().a(PanelColors.Splitter));
            g.FillRectangle(brush, rect);
            brush.Dispose();
        }

        public override void DrawTabHorizontalBackground(Graphics g, UIPanelBase panel, UIFormatStyle formatStyle, ButtonState state, Rectangle bounds)
        {
            // Bounds with zero or negative width or height draw nothing.
            if ((bounds.Width > 0) && (bounds.Height > 0))
            {
                if (panel != null)
                {
                    // Only an exact Selected or Pressed state gets the filled tab. A combined
                    // value such as Selected|Hot falls through to the separator, and so does a
                    // null panel.
                    if ((state == ButtonState.Selected) || (state == ButtonState.Pressed))
                    {
                        // The path is built from bounds grown by one pixel on every side and made
                        // one pixel shorter; the next lines undo this. Example: 50x20 at (10,5)
                        // gives a 52x21 path rectangle at (9,4), and bounds returns to 50x20 at
                        // (10,5).
                        bounds.Inflate(1, 1);
                        bounds.Height--;
                        GraphicsPath path = this.a(bounds);
                        bounds.Height++;
                        bounds.Inflate(-1, -1);
                        // The brush rectangle is bounds inflated by one again, so the gradient
                        // covers the whole path; it runs top to bottom from CaptionGradient to
                        // Caption.
                        LinearGradientBrush brush = new LinearGradientBrush(Rectangle.Inflate(bounds, 1, 1), base.a().a(PanelColors.CaptionGradient), base.a().a(PanelColors.Caption), LinearGradientMode.Vertical);
                        g.FillPath(brush, path);
                        brush.Dispose();
                        Pen pen = new Pen(base.a().a(PanelColors.Border));
                        // The smoothing mode is saved and restored, so the anti-aliasing used for
                        // the outline doesn't carry over into later drawing on g.
                        SmoothingMode smoothingMode = g.SmoothingMode;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.DrawPath(pen, path);
                        g.SmoothingMode = smoothingMode;
                        pen.Dispose();
                        path.Dispose();
                        formatStyle.hbh();
                        // Returning here keeps the selected tab from also getting the separator
                        // below.
                        return;
                    }
                }
                // Tabs that aren't selected only get a separator moved down one pixel, with
                // Color.Empty passed as its color.
                bounds.Y++;
                DrawSeparator(g, Color.Empty, bounds);
            }
        }

        public override void DrawCaptionBorder(Graphics g, UIPanelBase panel, Rectangle captionBounds)
        {
            Color borderColor = base.a().a(PanelColors.Border);
            // Caption borders and panel borders both go to PanelPainter helpers with the Border
            // color; the panel argument is not used.
            PanelPainter.a(g, captionBounds, borderColor);
        }

        public override void DrawTabStrip(Graphics g, Rectangle bounds, UIFormatStyle formatStyle, Color borderColor,
                                          PanelDockStyle dockStyle)
        {
            // An empty borderColor argument falls back to the Border color.
            if (borderColor.IsEmpty)
            {
                borderColor = base.a().a(PanelColors.Border);
            }
            // The caller's formatStyle is changed in place: its gradient mode is forced to
            // Vertical, and only the back colors that are empty get filled in.
            formatStyle.BackgroundGradientMode = BackgroundGradientMode.Vertical;
            if (formatStyle.BackColor.IsEmpty)
            {
                // For Top docking the two strip colors are swapped, so the gradient runs from
                // TabStripGradient to TabStrip; every other dock style runs from TabStrip to
                // TabStripGradient.
                if (dockStyle == PanelDockStyle.Top)
                {
                    formatStyle.BackColor = base.a().a(PanelColors.TabStripGradient);
                }
                else
                {
                    formatStyle.BackColor = base.a().a(PanelColors.TabStrip);
                }
            }
            if (formatStyle.BackColorGradient.IsEmpty)
            {
                if (dockStyle == PanelDockStyle.Top)
                {
                    formatStyle.BackColorGradient = base.a().a(PanelColors.TabStrip);
                }
                else
                {
                    formatStyle.BackColorGradient = base.a().a(PanelColors.TabStripGradient);
                }
            }
            base.DrawTabStrip(g, bounds, formatStyle, borderColor, dockStyle);
        }

        public override void DrawBarGroupButtonBorder(Graphics g, UIPanelBase panel, Rectangle bounds, ButtonState state)
        {
            // The outline uses the Border color whatever the state.
            Color borderColor = base.a().a(PanelColors.Border);
            Pen pen = new Pen(borderColor);
            UIHelper.a(g, pen, bounds);
            pen.Dispose();
        }

        public override void DrawPanelBorder(Graphics g, UIPanelBase panel, Rectangle borderRect)
        {
            PanelPainter.b(g, borderRect, base.a().a(PanelColors.Border));
        }
    }

}
