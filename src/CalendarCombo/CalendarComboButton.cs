using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// One button of the CalendarCombo (drop-down, spin up, spin down or check box): its bounds,
	/// its pressed and hot states, the hit test and the classic painting. direction gives the
	/// arrow: 1 down, -1 up, 0 none.
	/// </summary>
	internal class CalendarComboButton
	{
		internal Rectangle bounds = Rectangle.Empty;

		private CalendarCombo owner;
		private int direction;
		private bool pressed;
		private bool hot;

		internal CalendarComboButton(CalendarCombo owner, int direction)
		{
			this.owner = owner;
			this.direction = direction;
		}

		internal bool IsPressed()
		{
			return this.pressed;
		}

		internal void SetPressed(bool value)
		{
			if (this.pressed != value)
			{
				this.pressed = value;
				this.owner.Invalidate(this.bounds);
			}
		}

		internal bool IsHot()
		{
			return this.hot;
		}

		internal void SetHot(bool value)
		{
			if (this.hot != value)
			{
				this.hot = value;
				this.owner.Invalidate(this.bounds);
			}
		}

		internal bool HitTest(int x, int y)
		{
			return this.bounds.Contains(x, y);
		}

		/// <summary>
		/// Paints the button. Office 2003 (or HoverMode.Highlight) gives a flat face, coloured
		/// by the hot and pressed styles when hot or pressed, blended when blendSurface holds; the
		/// classic look is a raised or pushed 3D button.
		/// </summary>
		internal void Paint(Graphics g, ControlStyle style, bool enabled, bool hot, bool pushed, bool blendSurface, Pen flatBorderPen, bool hasBorder, bool office2003)
		{
			Rectangle rect = this.bounds;
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}

			bool isHot = enabled && (this.hot || hot);
			bool isPressed = enabled && this.pressed;

			if (office2003 || this.owner.HoverMode == HoverMode.Highlight)
			{
				Color back;
				if (isPressed)
				{
					back = style.PressedFormatStyle.GetBlendedBackColor();
				}
				else if (isHot && (this.hot || office2003))
				{
					back = style.HotFormatStyle.GetBlendedBackColor();
				}
				else if (blendSurface || !office2003)
				{
					back = style.ControlColor;
				}
				else
				{
					back = Color.Empty;
				}

				if (!back.IsEmpty)
				{
					using (SolidBrush brush = new SolidBrush(back))
					{
						g.FillRectangle(brush, rect);
					}
				}

				if (isHot || isPressed)
				{
					using (Pen pen = new Pen(SystemColors.Highlight))
					{
						g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
					}
				}
				else if (!office2003 && hasBorder)
				{
					g.DrawLine(flatBorderPen, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
				}
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(style.ControlColor))
				{
					g.FillRectangle(brush, rect);
				}
				ControlPaint.DrawBorder3D(g, rect, isPressed ? Border3DStyle.SunkenOuter : Border3DStyle.Raised);
			}

			if (this.direction != 0)
			{
				using (Pen arrow = new Pen(enabled ? SystemColors.ControlText : SystemColors.GrayText))
				{
					Rectangle r = rect;
					if (isPressed && !office2003)
					{
						r.Offset(1, 1);
					}
					CalendarUtils.DrawArrow(g, r.Width, r, this.direction, arrow);
				}
			}
		}
	}
}
