using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Janus.Windows.UI.Dock.Internal;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The colours of one visual style (Standard or Office2003), taken from the system colours so
	/// they follow the desktop scheme.
	/// </summary>
	internal class VisualStyleColors
	{
		private PanelVisualStyle visualStyle;

		private bool themed;

		internal VisualStyleColors(PanelVisualStyle visualStyle, bool themed)
		{
			this.visualStyle = visualStyle;
			this.themed = themed;
		}

		private static Color Blend(Color color1, Color color2, float amount)
		{
			// Linear mix per channel: amount 0 gives color1, 1 gives color2. A red channel from 0
			// to 255 at 0.6 gives 153. The result is always opaque.
			return Color.FromArgb((int)(color1.R + (color2.R - color1.R) * amount), (int)(color1.G + (color2.G - color1.G) * amount), (int)(color1.B + (color2.B - color1.B) * amount));
		}

		internal Color a(PanelColors color)
		{
			// Only Office2003 changes colours here. Every other style, UseDefault included, gets
			// the Standard colours.
			bool office = this.visualStyle == PanelVisualStyle.Office2003;
			switch (color)
			{
			case PanelColors.ActiveCaption:
				return office ? Blend(SystemColors.Highlight, Color.White, 0.6f) : SystemColors.ActiveCaption;
			case PanelColors.ActiveCaptionGradient:
				return office ? Blend(SystemColors.Highlight, Color.White, 0.3f) : SystemColors.ActiveCaption;
			case PanelColors.ActiveCaptionText:
				return office ? SystemColors.ControlText : SystemColors.ActiveCaptionText;
			case PanelColors.AutoHideStrip:
				return office ? Blend(SystemColors.Control, Color.White, 0.5f) : SystemColors.Control;
			case PanelColors.AutoHideStripGradient:
				return SystemColors.Control;
			case PanelColors.AutoHideTabText:
				return SystemColors.ControlDarkDark;
			case PanelColors.Border:
				return SystemColors.ControlDark;
			case PanelColors.Caption:
				return office ? Blend(SystemColors.Control, Color.White, 0.6f) : SystemColors.Control;
			case PanelColors.CaptionGradient:
				return office ? SystemColors.Control : SystemColors.Control;
			case PanelColors.CaptionText:
				return SystemColors.ControlText;
			case PanelColors.DarkCaption:
				return SystemColors.ControlDark;
			case PanelColors.DarkCaptionGradient:
				return Blend(SystemColors.ControlDark, SystemColors.ControlDarkDark, 0.5f);
			case PanelColors.DarkCaptionText:
				return SystemColors.HighlightText;
			case PanelColors.DisabledText:
				return SystemColors.GrayText;
			case PanelColors.HotElement:
				return Blend(SystemColors.Highlight, Color.White, 0.7f);
			case PanelColors.HotElementGradient:
				// Under Office2003 the gradient ends darker than it starts. Under Standard both
				// ends are equal, so the fill is solid.
				return Blend(SystemColors.Highlight, Color.White, office ? 0.5f : 0.7f);
			case PanelColors.HotElementText:
				return SystemColors.ControlText;
			case PanelColors.LightCaption:
				return SystemColors.ControlLightLight;
			case PanelColors.LightCaptionGradient:
				return SystemColors.ControlLight;
			case PanelColors.LightCaptionText:
				return SystemColors.ControlText;
			case PanelColors.OutlookButton:
				return office ? Blend(SystemColors.Control, Color.White, 0.5f) : SystemColors.Control;
			case PanelColors.OutlookButtonGradient:
				return SystemColors.Control;
			case PanelColors.OutlookButtonText:
				return SystemColors.ControlText;
			case PanelColors.PressedElement:
				return Blend(SystemColors.Highlight, Color.White, 0.4f);
			case PanelColors.PressedElementGradient:
				return Blend(SystemColors.Highlight, Color.White, office ? 0.2f : 0.4f);
			case PanelColors.PressedElementText:
				return SystemColors.HighlightText;
			case PanelColors.SelectedElement:
				return Blend(SystemColors.Highlight, Color.White, 0.55f);
			case PanelColors.SelectedElementGradient:
				return Blend(SystemColors.Highlight, Color.White, office ? 0.35f : 0.55f);
			case PanelColors.SelectedElementText:
				return SystemColors.ControlText;
			case PanelColors.SelectedTab:
				return office ? SystemColors.Window : SystemColors.Control;
			case PanelColors.SelectedTabText:
				return SystemColors.ControlText;
			case PanelColors.Splitter:
				return SystemColors.Control;
			case PanelColors.TabStrip:
				return office ? Blend(SystemColors.Control, Color.White, 0.5f) : SystemColors.ControlLight;
			case PanelColors.TabStripGradient:
				return SystemColors.Control;
			case PanelColors.TabText:
				return SystemColors.ControlDarkDark;
			}
			// Colours not listed return Color.Empty. FillStyle then paints nothing unless a style
			// gives a back colour.
			return Color.Empty;
		}
	}

	/// <summary>
	/// The classic (unthemed) painter of panels, captions, tabs, auto-hide strips and floating
	/// borders. Office2003Painter, Office2003ThemedPainter and StandardThemedPainter change the colours or single parts.
	/// </summary>
	internal class PanelPainter
	{
		protected UIPanelManager manager;

		internal VisualStyleColors colors;

		internal PanelPainter(UIPanelManager manager) : this(manager, true)
		{
		}

		/// <summary>
		/// Pass false when a subclass sets its own colours. Until it does, colors is null.
		/// </summary>
		internal PanelPainter(UIPanelManager manager, bool createColors)
		{
			this.manager = manager;
			if (createColors)
			{
				this.colors = new VisualStyleColors(PanelVisualStyle.Standard, false);
			}
		}

		internal VisualStyleColors a()
		{
			return this.colors;
		}

		internal static void a(Graphics g, Rectangle rect, Color color)
		{
			// An empty or negative rectangle draws nothing. Width and height are reduced by one
			// because a one-pixel pen covers one pixel more than the given size. A 10×10 rectangle
			// is drawn as 9×9 and so fills exactly 10×10 pixels.
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			using (Pen pen = new Pen(color))
			{
				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
		}

		internal static void b(Graphics g, Rectangle rect, Color color)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			using (Pen pen = new Pen(color))
			{
				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			}
		}

		internal void a(Graphics g, Rectangle rect, Color color1, Color color2)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			// With no second colour, or two equal colours, the fill is solid and no gradient brush
			// is made.
			if (color2.IsEmpty || color1 == color2)
			{
				using (Brush brush = new SolidBrush(color1))
				{
					g.FillRectangle(brush, rect);
				}
				return;
			}
			// The brush rectangle is one pixel taller at each end. This keeps the first and last
			// rows from picking up the wrapped colour of the tiled gradient.
			using (LinearGradientBrush brush = new LinearGradientBrush(Rectangle.Inflate(rect, 0, 1), color1, color2, LinearGradientMode.Vertical))
			{
				g.FillRectangle(brush, rect);
			}
		}

		/// <summary>
		/// The outline of a tab with rounded bottom corners.
		/// </summary>
		internal GraphicsPath a(Rectangle bounds)
		{
			GraphicsPath path = new GraphicsPath();
			// The corners are cut by 3-pixel diagonals, not arcs, and the path is open at the top.
			// Bounds (0,0,20,10) give (0,0)-(0,7)-(3,10)-(17,10)-(20,7)-(20,0).
			int r = 3;
			path.AddLine(bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - r);
			path.AddLine(bounds.Left, bounds.Bottom - r, bounds.Left + r, bounds.Bottom);
			path.AddLine(bounds.Left + r, bounds.Bottom, bounds.Right - r, bounds.Bottom);
			path.AddLine(bounds.Right - r, bounds.Bottom, bounds.Right, bounds.Bottom - r);
			path.AddLine(bounds.Right, bounds.Bottom - r, bounds.Right, bounds.Top);
			return path;
		}

		protected void FillStyle(Graphics g, Rectangle rect, UIFormatStyle style, Color defaultColor)
		{
			// The style's back colour wins unless it is empty. The gradient comes only from the
			// style. If both the style and the default are empty, nothing is painted.
			Color back = style != null && !style.BackColor.IsEmpty ? style.BackColor : defaultColor;
			Color gradient = style != null ? style.BackColorGradient : Color.Empty;
			if (!back.IsEmpty)
			{
				this.a(g, rect, back, gradient);
			}
		}

		protected static Color ForeColorOf(UIFormatStyle style, Color defaultColor)
		{
			if (style != null && !style.ForeColor.IsEmpty)
			{
				return style.ForeColor;
			}
			return defaultColor;
		}

		protected static void DrawImage(Graphics g, Image image, Rectangle bounds)
		{
			if (image == null)
			{
				return;
			}
			// Images are drawn at 16×16, centred in the bounds. A 20×24 area places the image 2
			// pixels in from the left and 4 from the top.
			Rectangle rect = new Rectangle(bounds.X + (bounds.Width - 16) / 2, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
			g.DrawImage(image, rect);
		}

		protected static void DrawText(Graphics g, string text, Font font, Color color, Rectangle rect, bool vertical)
		{
			// Null or empty text, or an empty rectangle, draws nothing.
			if (text == null || text.Length == 0 || rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			using (StringFormat format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.FormatFlags = StringFormatFlags.NoWrap;
				using (Brush brush = new SolidBrush(color))
				{
					if (vertical)
					{
						// Vertical text reads top to bottom: the text is drawn turned by 90 degrees.
						System.Drawing.Drawing2D.GraphicsState saved = g.Save();
						// Moving to the top-right corner and then turning 90° clockwise makes the
						// text run down the height. The layout box therefore swaps width and
						// height: a 20×100 area becomes 100×20.
						g.TranslateTransform(rect.Right, rect.Top);
						g.RotateTransform(90f);
						g.DrawString(text, font, brush, new RectangleF(0, 0, rect.Height, rect.Width), format);
						// The saved state is restored so later drawing on this Graphics is not
						// rotated.
						g.Restore(saved);
					}
					else
					{
						g.DrawString(text, font, brush, rect, format);
					}
				}
			}
		}

		public virtual void DrawBackground(Graphics g, Rectangle rect)
		{
			using (Brush brush = new SolidBrush(this.manager.BackColorSplitter))
			{
				g.FillRectangle(brush, rect);
			}
		}

		public virtual void DrawSeparator(Graphics g, Color color, Rectangle bounds)
		{
			if (color.IsEmpty)
			{
				color = this.colors.a(PanelColors.Border);
			}
			using (Pen pen = new Pen(color))
			{
				g.DrawLine(pen, bounds.Right - 1, bounds.Top + 3, bounds.Right - 1, bounds.Bottom - 3);
			}
		}

		public virtual void DrawPanelCaptionBackground(Graphics g, PanelCaptionStyle captionStyle, UIPanelBase panel, Rectangle captionBounds, UIFormatStyle captionFormatStyle)
		{
			this.FillStyle(g, captionBounds, captionFormatStyle, this.colors.a(PanelColors.Caption));
		}

		public virtual void DrawPanelCaptionForeground(Graphics g, PanelCaptionStyle captionStyle, UIPanelBase panel, Rectangle textBounds, Font font, UIFormatStyle captionFormatStyle, UIFormatStyle infoTextFormatStyle)
		{
			Rectangle rect = textBounds;
			ImageInfo image = panel.aj();
			if (image != null && !image.IsEmpty)
			{
				Rectangle imageRect = new Rectangle(rect.X, rect.Y + (rect.Height - 16) / 2, 16, 16);
				image.Draw(g, imageRect, panel.Enabled);
				// 16 pixels of image plus a 4-pixel gap.
				rect.X += 20;
				rect.Width -= 20;
			}
			string text = panel.CaptionText;
			DrawText(g, text, font, ForeColorOf(captionFormatStyle, this.colors.a(PanelColors.CaptionText)), rect, false);
			// InfoText must not be null. It is placed after the measured caption text plus a
			// 4-pixel gap.
			if (infoTextFormatStyle != null && panel.InfoText.Length > 0)
			{
				int width = (int)g.MeasureString(text, font).Width + 4;
				rect.X += width;
				rect.Width -= width;
				DrawText(g, panel.InfoText, font, ForeColorOf(infoTextFormatStyle, this.colors.a(PanelColors.DisabledText)), rect, false);
			}
		}

		public virtual void DrawPanelButton(Graphics g, PanelCaptionStyle titleStyle, UIPanelBase panel, PanelButtonType buttonType, Rectangle buttonBounds, ButtonState state, Font font, UIFormatStyle captionFormatStyle, Image buttonImage)
		{
			// A hot or pressed button gets a background and border only when the caption style has
			// its own back colour.
			if ((state & (ButtonState.Hot | ButtonState.Pressed)) != 0 && captionFormatStyle != null && !captionFormatStyle.BackColor.IsEmpty)
			{
				this.FillStyle(g, buttonBounds, captionFormatStyle, Color.Empty);
				a(g, buttonBounds, this.colors.a(PanelColors.Border));
			}
			if (buttonType == PanelButtonType.CaptionButton)
			{
				// The panel menu button: the caption text, then the arrow image at its right end.
				Rectangle textRect = Rectangle.FromLTRB(buttonBounds.Left + 2, buttonBounds.Top - 2, buttonBounds.Right - 18, buttonBounds.Bottom + 2);
				DrawText(g, panel.CaptionText, font, ForeColorOf(captionFormatStyle, this.colors.a(PanelColors.CaptionText)), textRect, false);
				DrawImage(g, buttonImage, Rectangle.FromLTRB(buttonBounds.Right - 16, buttonBounds.Top, buttonBounds.Right, buttonBounds.Bottom));
				return;
			}
			DrawImage(g, buttonImage, buttonBounds);
		}

		public virtual void DrawCaptionBorder(Graphics g, UIPanelBase panel, Rectangle captionBounds)
		{
			a(g, captionBounds, this.colors.a(PanelColors.Border));
		}

		public virtual void DrawGrabItem(Graphics g, Rectangle bounds)
		{
			using (Pen light = new Pen(SystemColors.ControlLightLight))
			using (Pen dark = new Pen(SystemColors.ControlDark))
			{
				// A dark line with a light line just under it, repeated every 3 pixels, 2 pixels
				// in from the top and bottom. A 12-pixel-high area gets lines at 2, 5 and 8.
				for (int y = bounds.Top + 2; y < bounds.Bottom - 2; y += 3)
				{
					g.DrawLine(dark, bounds.Left + 1, y, bounds.Right - 2, y);
					g.DrawLine(light, bounds.Left + 1, y + 1, bounds.Right - 2, y + 1);
				}
			}
		}

		public virtual void DrawPanelBorder(Graphics g, UIPanelBase panel, Rectangle borderRect)
		{
			b(g, borderRect, this.colors.a(PanelColors.Border));
		}

		public virtual void DrawInnerAreaBackground(Graphics g, Rectangle bounds, PanelInnerAreaStyle style)
		{
			// Any inner area style other than Window or AppWorkspace uses the control colour.
			Color color = SystemColors.Control;
			if (style == PanelInnerAreaStyle.Window)
			{
				color = SystemColors.Window;
			}
			else if (style == PanelInnerAreaStyle.AppWorkspace)
			{
				color = SystemColors.AppWorkspace;
			}
			using (Brush brush = new SolidBrush(color))
			{
				g.FillRectangle(brush, bounds);
			}
		}

		public virtual void DrawResizeBarBackground(Graphics g, UIPanelBase panel, Rectangle bounds)
		{
			this.DrawBackground(g, bounds);
		}

		public virtual void DrawBarGroupButtonBackground(Graphics g, UIPanelBase panel, Rectangle bounds, ButtonState state, UIFormatStyle formatStyle)
		{
			this.FillStyle(g, bounds, formatStyle, this.colors.a(PanelColors.OutlookButton));
		}

		public virtual void DrawBarGroupButtonBorder(Graphics g, UIPanelBase panel, Rectangle bounds, ButtonState state)
		{
			a(g, bounds, this.colors.a(PanelColors.Border));
		}

		public virtual void DrawTabStrip(Graphics g, Rectangle bounds, UIFormatStyle formatStyle, Color borderColor, PanelDockStyle dockStyle)
		{
			this.FillStyle(g, bounds, formatStyle, this.colors.a(PanelColors.TabStrip));
			if (borderColor.IsEmpty)
			{
				borderColor = this.colors.a(PanelColors.Border);
			}
			using (Pen pen = new Pen(borderColor))
			{
				// A strip docked at the bottom has its border on its top edge. Every other strip
				// has it on its last row.
				if (dockStyle == PanelDockStyle.Bottom)
				{
					g.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
				}
				else
				{
					g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
				}
			}
		}

		public virtual void DrawTabHorizontalBackground(Graphics g, UIPanelBase panel, UIFormatStyle formatStyle, ButtonState state, Rectangle bounds)
		{
			// Selected and pressed tabs get a fill and an outline that is open at the top. All
			// other tabs only get a separator at their right edge.
			if (state == ButtonState.Selected || state == ButtonState.Pressed)
			{
				this.FillStyle(g, bounds, formatStyle, this.colors.a(PanelColors.SelectedTab));
				using (Pen pen = new Pen(this.colors.a(PanelColors.Border)))
				{
					g.DrawLines(pen, new Point[] { new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom - 1), new Point(bounds.Right - 1, bounds.Bottom - 1), new Point(bounds.Right - 1, bounds.Top) });
				}
			}
			else
			{
				this.DrawSeparator(g, Color.Empty, bounds);
			}
		}

		public virtual void DrawTabHorizontal(Graphics g, UIPanelBase panel, UIFormatStyle formatStyle, ButtonState state, Rectangle bounds)
		{
			this.DrawTabHorizontalBackground(g, panel, formatStyle, state, bounds);
			Rectangle rect = bounds;
			// The content is inset 4 pixels on each side.
			rect.Inflate(-4, 0);
			ImageInfo image = panel.aj();
			if (image != null && !image.IsEmpty)
			{
				image.Draw(g, new Rectangle(rect.X, rect.Y + (rect.Height - 16) / 2, 16, 16), panel.Enabled);
				rect.X += 20;
				rect.Width -= 20;
			}
			Font font = panel.GetFont(formatStyle);
			DrawText(g, panel.Text, font, ForeColorOf(formatStyle, this.colors.a(PanelColors.TabText)), rect, false);
		}

		public virtual void DrawAutoHideStripCorner(Graphics g, Rectangle bounds, ContentAlignment corner)
		{
			this.DrawBackground(g, bounds);
		}

		public virtual void DrawAutoHideStripBackground(Graphics g, Rectangle bounds, AutoHideStripDock stripDock)
		{
			Color back = this.manager.BackColorAutoHideStrip;
			Color gradient = this.manager.BackColorGradientAutoHideStrip;
			// An empty strip is left unpainted. Left and right strips shade across their width,
			// top and bottom strips shade downward.
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}
			LinearGradientMode mode = (stripDock == AutoHideStripDock.Left || stripDock == AutoHideStripDock.Right) ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
			using (LinearGradientBrush brush = new LinearGradientBrush(Rectangle.Inflate(bounds, 1, 1), back, gradient, mode))
			{
				g.FillRectangle(brush, bounds);
			}
		}

		private void DrawAutoHideTab(Graphics g, Rectangle bounds, UIFormatStyle style, Font font, ButtonState state, UIPanelBase panel, Rectangle textBounds, bool vertical)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}
			this.FillStyle(g, bounds, style, this.colors.a(PanelColors.Caption));
			a(g, bounds, this.colors.a(PanelColors.Border));
			ImageInfo image = panel.aj();
			if (image != null && !image.IsEmpty)
			{
				// The image sits 3 pixels from the tab's leading edge and is centred across it.
				Rectangle imageRect = vertical ? new Rectangle(bounds.X + (bounds.Width - 16) / 2, bounds.Y + 3, 16, 16) : new Rectangle(bounds.X + 3, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
				image.Draw(g, imageRect, panel.Enabled);
			}
			if (!textBounds.IsEmpty)
			{
				DrawText(g, panel.Text, font, ForeColorOf(style, this.colors.a(PanelColors.AutoHideTabText)), textBounds, vertical);
			}
		}

		public virtual void DrawAutoHideTabHorizontal(Graphics g, Rectangle bounds, UIFormatStyle style, Font font, ButtonState state, UIPanelBase panel, Rectangle textBounds, bool top)
		{
			// The base ignores state and the top/left flag. Only the text direction differs
			// between the two calls.
			this.DrawAutoHideTab(g, bounds, style, font, state, panel, textBounds, false);
		}

		public virtual void DrawAutoHideTabVertical(Graphics g, Rectangle bounds, UIFormatStyle style, Font font, ButtonState state, UIPanelBase panel, Rectangle textBounds, bool left)
		{
			this.DrawAutoHideTab(g, bounds, style, font, state, panel, textBounds, true);
		}

		public virtual void DrawFloatingBorder(Graphics g, UIPanelBase panel, Rectangle bounds)
		{
			using (Brush brush = new SolidBrush(this.colors.a(PanelColors.Caption)))
			{
				g.FillRectangle(brush, bounds);
			}
			a(g, bounds, this.colors.a(PanelColors.Border));
		}
	}

	/// <summary>
	/// The Office2003 painter with themes off.
	/// </summary>
	internal class Office2003Painter : PanelPainter
	{
		internal Office2003Painter(UIPanelManager manager) : this(manager, true)
		{
		}

		/// <summary>
		/// The base is built without colours, so the Standard set is never created only to be
		/// replaced.
		/// </summary>
		internal Office2003Painter(UIPanelManager manager, bool createColors) : base(manager, false)
		{
			if (createColors)
			{
				this.colors = new VisualStyleColors(PanelVisualStyle.Office2003, false);
			}
		}
	}
}
