using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The Office 2003 colours of the buttons and borders, worked out from the system colours
	/// (or from a base colour), and the painting of an Office 2003 button face.
	/// </summary>
	internal class Office2003ButtonColors
	{
		// Border.
		internal Color border;
		// Hot face, top and bottom.
		internal Color hotTop;
		internal Color hotBottom;
		// Pressed face, top and bottom.
		internal Color pressedTop;
		internal Color pressedBottom;
		// Light end of the plain face.
		internal Color faceLight;

		private Color baseColor;

		internal Office2003ButtonColors(Color baseColor)
		{
			this.baseColor = baseColor.IsEmpty ? SystemColors.Control : baseColor;

			this.border = SystemColors.Highlight;
			this.hotTop = CalendarUtils.BlendColors(SystemColors.Highlight, SystemColors.Window, 0.15f);
			this.hotBottom = CalendarUtils.BlendColors(SystemColors.Highlight, SystemColors.Window, 0.3f);
			this.pressedTop = CalendarUtils.BlendColors(SystemColors.Highlight, SystemColors.Window, 0.45f);
			this.pressedBottom = CalendarUtils.BlendColors(SystemColors.Highlight, SystemColors.Window, 0.3f);
			this.faceLight = CalendarUtils.BlendColors(this.baseColor, SystemColors.Window, 0.5f);
		}

		/// <summary>
		/// Whether the system theme is active for the style (the Office 2003 scheme or the standard
		/// one). There is no theme library here, so it answers "no theme", as Windows does with
		/// themes off, and the classic drawing paths run.
		/// </summary>
		internal static bool IsThemeActive(bool office2003)
		{
			return false;
		}

		/// <summary>
		/// Paints a button face in bounds (the whole button strip) for the button rect: pressed,
		/// hot or plain (plain only when the surface is blended), and the separator line at its
		/// left when drawSeparator holds and the box has a border.
		/// </summary>
		internal void PaintButton(Graphics gfx, Rectangle bounds, Rectangle rect, bool hot, bool pressed, bool enabled, bool drawSeparator, bool blendSurface, bool hasBorder)
		{
			Color top = Color.Empty;
			Color bottom = Color.Empty;

			if (enabled && pressed)
			{
				top = this.pressedTop;
				bottom = this.pressedBottom;
			}
			else if (enabled && hot)
			{
				top = this.hotTop;
				bottom = this.hotBottom;
			}
			else if (blendSurface)
			{
				top = this.faceLight;
				bottom = this.baseColor;
			}

			if (!top.IsEmpty && rect.Width > 0 && rect.Height > 0)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(rect, top, bottom, LinearGradientMode.Vertical))
				{
					gfx.FillRectangle(brush, rect);
				}
			}

			if (drawSeparator && hasBorder && enabled && (hot || pressed))
			{
				using (Pen pen = new Pen(this.border))
				{
					gfx.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
				}
			}
		}

		internal void DisposeResources()
		{
		}
	}
}
