using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// Draws the themed parts of the ExplorerBar (headers, buttons, item backgrounds) from the
	/// three glyphs (collapsed, expanded, close) with the system colours. Under Mono no visual
	/// styles are available, so VisualStylesAvailable answers false and the control takes its
	/// classic drawing paths.
	/// </summary>
	internal class VisualStyleClasses : IDisposable
	{
		private Image collapsedGlyph;
		private Image expandedGlyph;
		private Image closeGlyph;

		/// <summary>
		/// These two gradient ends are internal fields, so the control can change them. Header and
		/// group fills use them unless special is set.
		/// </summary>
		internal Color highLightColor = SystemColors.ControlLightLight;
		internal Color lightColor = SystemColors.InactiveCaption;

		internal VisualStyleClasses(Image collapsed, Image expanded, Image close)
		{
			this.collapsedGlyph = collapsed;
			this.expandedGlyph = expanded;
			this.closeGlyph = close;
		}

		/// <summary>
		/// Whether the platform draws visual styles: never under Mono.
		/// </summary>
		internal static bool VisualStylesAvailable(bool office2003)
		{
			return false;
		}

		internal Color Office2003ItemForeColor
		{
			get { return SystemColors.ControlText; }
		}

		internal Color Office2003_Border_Light
		{
			get { return SystemColors.ControlDark; }
		}

		internal Color GetThemeColor()
		{
			return SystemColors.InactiveCaption;
		}

		/// <summary>
		/// Returns a new brush on each call, which the caller must dispose.
		/// </summary>
		internal Brush GetItemForeColorBrush(bool focus)
		{
			return new SolidBrush(focus ? SystemColors.Highlight : SystemColors.HotTrack);
		}

		internal Brush GetItemsBackBrush()
		{
			return new SolidBrush(GetThemeColor());
		}

		private static void Fill(Graphics g, Rectangle total, Rectangle layout, Color c1, Color c2, int alpha, LinearGradientMode mode)
		{
			// LinearGradientBrush throws on a zero-sized rectangle, so empty areas are skipped.
			// The gradient spans total, and only layout is filled.
			if (total.Width <= 0 || total.Height <= 0 || layout.Width <= 0 || layout.Height <= 0)
				return;
			using (Brush brush = new LinearGradientBrush(total, Color.FromArgb(alpha, c1), Color.FromArgb(alpha, c2), mode))
			{
				g.FillRectangle(brush, layout);
			}
		}

		internal void drawGroupBG(Graphics g, Rectangle total, Rectangle layout, bool special, int alpha)
		{
			if (special)
				Fill(g, total, layout, SystemColors.ActiveCaption, SystemColors.Highlight, alpha, LinearGradientMode.Horizontal);
			else
				Fill(g, total, layout, highLightColor, lightColor, alpha, LinearGradientMode.Horizontal);
		}

		/// <summary>
		/// Same as drawGroupBG with the gradient ends swapped.
		/// </summary>
		internal void drawInvertedGroupBG(Graphics g, Rectangle total, Rectangle layout, bool special, int alpha)
		{
			if (special)
				Fill(g, total, layout, SystemColors.Highlight, SystemColors.ActiveCaption, alpha, LinearGradientMode.Horizontal);
			else
				Fill(g, total, layout, lightColor, highLightColor, alpha, LinearGradientMode.Horizontal);
		}

		internal void DrawBackground(Graphics g, Rectangle total, Rectangle layout, VisualStyle visualStyle)
		{
			Fill(g, total, layout, highLightColor, lightColor, 255, LinearGradientMode.Vertical);
		}

		internal void DrawBackground(Graphics g, Rectangle total, Rectangle layout, VisualStyle visualStyle, bool hot, bool selected)
		{
			// Selected wins over hot, and hot wins over the theme colour.
			Color color = selected ? SystemColors.Highlight : (hot ? SystemColors.ControlLight : GetThemeColor());
			using (Brush brush = new SolidBrush(color))
			{
				// The fill is clipped to total, so it never paints outside the area.
				g.FillRectangle(brush, Rectangle.Intersect(total, layout));
			}
		}

		internal void DrawHeader(Graphics g, Rectangle bounds, bool special, VisualStyle visualStyle, HeaderRoundCorners corners)
		{
			// This guard keeps LinearGradientBrush from getting an empty rectangle.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			// Office2003 headers get a rounder corner radius (4) than the other styles (2).
			int radius = visualStyle == VisualStyle.Office2003 ? 4 : 2;
			using (GraphicsPath path = BorderPainter.a(bounds, corners, radius))
			using (Brush brush = new LinearGradientBrush(bounds,
				special ? SystemColors.ActiveCaption : highLightColor,
				special ? SystemColors.Highlight : lightColor, LinearGradientMode.Horizontal))
			{
				g.FillPath(brush, path);
			}
		}

		internal void DrawHeader(Graphics g, Rectangle bounds, bool special, bool focused, bool hot, bool enabled)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			// Disabled wins over hot; focused and special do not change this fill.
			Color color = !enabled ? SystemColors.Control : (hot ? SystemColors.ControlLight : lightColor);
			using (Brush brush = new SolidBrush(color))
			{
				g.FillRectangle(brush, bounds);
			}
		}

		internal void DrawButtonBackground(Graphics g, Rectangle bounds, bool pressed, bool enabled)
		{
			// An unpressed or disabled button gets no background, only its glyph.
			if (pressed && enabled)
			{
				g.FillRectangle(SystemBrushes.ControlLight, bounds);
				BorderPainter.a(g, SystemPens.Highlight, bounds);
			}
		}

		private void DrawGlyph(Graphics g, Image glyph, Rectangle bounds, bool enabled)
		{
			// A missing glyph draws nothing, and the button background still shows.
			if (glyph == null)
				return;
			// Centred in the bounds, and negative offsets are possible when the glyph is larger.
			Rectangle r = new Rectangle(bounds.Left + (bounds.Width - glyph.Width) / 2, bounds.Top + (bounds.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
			if (enabled)
				g.DrawImage(glyph, r);
			else
				ControlPaint.DrawImageDisabled(g, glyph, r.X, r.Y, SystemColors.Control);
		}

		internal void DrawExpandButton(Graphics g, Rectangle bounds, bool special, bool expanded, bool pressed, bool enabled)
		{
			DrawButtonBackground(g, bounds, pressed, enabled);
			DrawGlyph(g, expanded ? expandedGlyph : collapsedGlyph, bounds, enabled);
		}

		internal void DrawCloseButton(Graphics g, Rectangle bounds, bool special, bool pressed, bool enabled)
		{
			DrawButtonBackground(g, bounds, pressed, enabled);
			DrawGlyph(g, closeGlyph, bounds, enabled);
		}

		internal void DrawStringCore(Graphics g, Font font, string text, VisualStyle visualStyle, bool special, Rectangle layout, StringFormat format, bool focus, bool enabled)
		{
			// Precedence is disabled, then special, then focus, then plain text colour.
			Color color = !enabled ? SystemColors.GrayText : (special ? SystemColors.ActiveCaptionText : (focus ? SystemColors.Highlight : SystemColors.ControlText));
			using (Brush brush = new SolidBrush(color))
			{
				g.DrawString(text, font, brush, layout, format);
			}
		}

		public void Dispose()
		{
		}
	}
}
