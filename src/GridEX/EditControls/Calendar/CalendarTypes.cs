using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.EditControls.Calendar
{
	/// <summary>
	/// The first day of the week; the days have the numbers of System.DayOfWeek, Default takes the
	/// culture's first day.
	/// </summary>
	internal enum DaysOfWeekEnum
	{
		Sunday = 0,
		Monday = 1,
		Tuesday = 2,
		Wednesday = 3,
		Thursday = 4,
		Friday = 5,
		Saturday = 6,
		Default = 7
	}

	/// <summary>
	/// How day names are shortened: as the culture abbreviates them, or to their first letter.
	/// </summary>
	internal enum DayOfWeekAbbreviationEnum
	{
		Default,
		FirstLetter
	}

	/// <summary>
	/// Single: a click selects a day. Range: a drag selects days from the pressed one. Free: clicks
	/// on days select nothing.
	/// </summary>
	internal enum SelectionStyleEnum
	{
		Single,
		Range,
		Free
	}

	/// <summary>
	/// A button or header of the calendar: its bounds, and whether it is pressed, hot, visible
	/// and enabled.
	/// </summary>
	internal struct CalendarButton
	{
		internal Rectangle Bounds;

		internal bool Pressed;

		internal bool Hot;

		internal bool Visible;

		internal bool Enabled;
	}

	internal delegate void DateSelectedEventHandler(object sender, DateSelectedEventArgs e);

	/// <summary>
	/// The culture the calendar shows its months in.
	/// </summary>
	internal static class GridEXCulture
	{
		/// <summary>
		/// The format of a month title, e.g. "April 2026".
		/// </summary>
		internal static string MonthNameColumnFormat
		{
			get
			{
				return GridUtilities.GetCurrentCulture().DateTimeFormat.YearMonthPattern;
			}
		}

		internal static IFormatProvider Calendar
		{
			get
			{
				return GridUtilities.GetCurrentCulture();
			}
		}
	}

	/// <summary>
	/// Draws a themed button with its text. No theme is open here, so the button is drawn classic:
	/// raised, or sunken when pressed.
	/// </summary>
	internal static class ButtonPainter
	{
		internal static void DrawButton(Graphics graphics, Rectangle bounds, Font font, string text, bool hot, bool pressed, TextAlignment alignment, TextAlignment lineAlignment, bool wordWrap, bool rightToLeft)
		{
			ControlPaint.DrawButton(graphics, bounds, pressed ? ButtonState.Pushed : ButtonState.Normal);
			TextFormatFlags flags = TextFormatFlags.NoPrefix;
			flags |= alignment == TextAlignment.Near ? TextFormatFlags.Left : (alignment == TextAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter);
			flags |= lineAlignment == TextAlignment.Near ? TextFormatFlags.Top : (lineAlignment == TextAlignment.Far ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter);
			flags |= wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
			if (rightToLeft)
			{
				flags |= TextFormatFlags.RightToLeft;
			}
			if (pressed)
			{
				bounds.Offset(1, 1);
			}
			TextRenderer.DrawText(graphics, text, font, bounds, SystemColors.ControlText, flags);
		}
	}
}
