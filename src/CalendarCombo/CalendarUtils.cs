using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// Shared helpers: value comparison, colour blending and the small drawing steps.
	/// </summary>
	internal class CalendarUtils
	{
		/// <summary>
		/// Compares two values without throwing: null and DBNull come first and equal each other,
		/// values of other types are converted to the first one's type, and what cannot be converted
		/// is compared as text.
		/// </summary>
		internal static int SafeCompare(object x, object y, IComparer comparer, CultureInfo culture)
		{
			bool xNull = x == null || x == DBNull.Value;
			bool yNull = y == null || y == DBNull.Value;

			if (xNull || yNull)
			{
				if (xNull && yNull)
				{
					return 0;
				}
				return xNull ? -1 : 1;
			}

			if (comparer != null)
			{
				return comparer.Compare(x, y);
			}

			if (x.GetType() != y.GetType())
			{
				try
				{
					y = Convert.ChangeType(y, x.GetType(), culture);
				}
				catch
				{
					return string.Compare(Convert.ToString(x, culture), Convert.ToString(y, culture), false, culture);
				}
			}

			IComparable c = x as IComparable;
			if (c != null)
			{
				return c.CompareTo(y);
			}

			return x.Equals(y) ? 0 : string.Compare(Convert.ToString(x, culture), Convert.ToString(y, culture), false, culture);
		}

		/// <summary>
		/// The share amount of the first colour mixed with the rest of the second.
		/// </summary>
		internal static Color BlendColors(Color first, Color second, float amount)
		{
			int r = (int) (first.R * amount + second.R * (1f - amount));
			int g = (int) (first.G * amount + second.G * (1f - amount));
			int b = (int) (first.B * amount + second.B * (1f - amount));
			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Draws a one pixel frame inside rect and returns the area inside it.
		/// </summary>
		internal static Rectangle DrawFrame(Graphics g, Pen pen, Rectangle rect)
		{
			g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			rect.Inflate(-1, -1);
			return rect;
		}

		/// <summary>
		/// Draws the small triangle of a button centred in rect: direction 1 points down, -1 up.
		/// </summary>
		internal static void DrawArrow(Graphics g, int width, Rectangle rect, int direction, Pen pen)
		{
			int size = Math.Max(2, Math.Min(width, rect.Height) / 4);
			int cx = rect.Left + rect.Width / 2;
			int cy = rect.Top + rect.Height / 2;

			if (direction >= 0)
			{
				cy -= size / 2;
				for (int i = 0; i < size; i++)
				{
					g.DrawLine(pen, cx - size + 1 + i, cy + i, cx + size - 1 - i, cy + i);
				}
			}
			else
			{
				cy += size / 2;
				for (int i = 0; i < size; i++)
				{
					g.DrawLine(pen, cx - size + 1 + i, cy - i, cx + size - 1 - i, cy - i);
				}
			}
		}

		/// <summary>
		/// Draws the border of the edit box in the given style.
		/// </summary>
		internal static void DrawBorder(Graphics g, ControlStyle style, Rectangle rect, BorderStyle borderStyle)
		{
			switch (borderStyle)
			{
				case BorderStyle.SunkenLight3D:
					ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
					break;
				case BorderStyle.Flat:
					rect = CalendarUtils.DrawFrame(g, style.owner.FlatBorderPen, rect);
					using (Pen inner = new Pen(style.ControlColor))
					{
						CalendarUtils.DrawFrame(g, inner, rect);
					}
					break;
				case BorderStyle.Standard:
					ControlPaint.DrawBorder3D(g, rect, Border3DStyle.SunkenOuter);
					break;
			}
		}

		/// <summary>
		/// Moves the keyboard focus to the control.
		/// </summary>
		internal static void FocusControl(Control control)
		{
			if (control.CanFocus)
			{
				control.Focus();
			}
		}

		/// <summary>
		/// Captures (or releases) the mouse on the calendar, so a click outside it reaches it.
		/// </summary>
		internal static void CaptureMouse(Calendar calendar, bool capture)
		{
			calendar.Capture = capture;
		}
	}
}
