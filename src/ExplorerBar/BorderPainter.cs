using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// Drawing helpers: borders, button frames, colour blends and rounded header outlines, done
	/// with GDI+.
	/// </summary>
	internal static class BorderPainter
	{
		/// <summary>
		/// Draws a one-pixel frame just inside bounds and returns the area inside it.
		/// </summary>
		internal static Rectangle a(Graphics g, Pen pen, Rectangle bounds)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return bounds;
			g.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
			bounds.Inflate(-1, -1);
			return bounds;
		}

		internal static Rectangle a(Graphics g, Color color, Rectangle bounds)
		{
			using (Pen pen = new Pen(color))
			{
				return a(g, pen, bounds);
			}
		}

		/// <summary>
		/// Draws the control's border in the given style and returns the area inside it.
		/// </summary>
		internal static Rectangle a(Graphics g, Color backColor, Color flatBorderColor, Rectangle bounds, BorderStyle style)
		{
			switch (style)
			{
				case BorderStyle.Flat:
					return a(g, flatBorderColor, bounds);
				case BorderStyle.Sunken:
					ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Sunken);
					bounds.Inflate(-2, -2);
					return bounds;
				case BorderStyle.Raised:
					ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Raised);
					bounds.Inflate(-2, -2);
					return bounds;
				case BorderStyle.SunkenLight3D:
					ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.SunkenOuter);
					bounds.Inflate(-1, -1);
					return bounds;
				default:
					return bounds;
			}
		}

		/// <summary>
		/// Mixes the given share (0 to 1) of color2 into color1.
		/// </summary>
		internal static Color a(Color color1, Color color2, float share)
		{
			if (share < 0f) share = 0f;
			if (share > 1f) share = 1f;
			return Color.FromArgb(
				(int)(color1.R + (color2.R - color1.R) * share),
				(int)(color1.G + (color2.G - color1.G) * share),
				(int)(color1.B + (color2.B - color1.B) * share));
		}

		/// <summary>
		/// The outline of a header with the given corners rounded by radius.
		/// </summary>
		internal static GraphicsPath a(Rectangle bounds, HeaderRoundCorners corners, int radius)
		{
			GraphicsPath path = new GraphicsPath();
			bool left = corners == HeaderRoundCorners.Left || corners == HeaderRoundCorners.Both;
			bool right = corners == HeaderRoundCorners.Right || corners == HeaderRoundCorners.Both;
			int r = right ? radius : 0;
			int l = left ? radius : 0;
			path.AddLine(bounds.Left + l, bounds.Top, bounds.Right - 1 - r, bounds.Top);
			if (right)
				path.AddArc(bounds.Right - 1 - 2 * r, bounds.Top, 2 * r, 2 * r, 270, 90);
			path.AddLine(bounds.Right - 1, bounds.Top + r, bounds.Right - 1, bounds.Bottom - 1);
			path.AddLine(bounds.Right - 1, bounds.Bottom - 1, bounds.Left, bounds.Bottom - 1);
			path.AddLine(bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top + l);
			if (left)
				path.AddArc(bounds.Left, bounds.Top, 2 * l, 2 * l, 180, 90);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Draws the frame of a header button, sunken while pressed.
		/// </summary>
		internal static void a(Graphics g, Rectangle bounds, bool pressed, ExplorerBarFormatStyle style, bool flat)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			if (flat)
			{
				Color color = style.ForeColor.IsEmpty ? SystemColors.ControlDark : style.ForeColor;
				a(g, color, bounds);
			}
			else
			{
				ControlPaint.DrawBorder3D(g, bounds, pressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
			}
		}

		/// <summary>
		/// A brush of the colour with the alpha the mode gives.
		/// </summary>
		internal static Brush GetGDIBrush(Color color, int alpha, AlphaMode mode)
		{
			int value = 255;
			if (mode == AlphaMode.Transparent)
				value = 0;
			else if (mode == AlphaMode.UseAlpha && alpha >= 0)
				value = alpha;
			return new SolidBrush(Color.FromArgb(value, color));
		}
	}
}
