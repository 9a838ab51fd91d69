using System;

namespace Janus.Windows.CalendarCombo
{
	public enum DateFormat
	{
		Short,
		Long,
		Time,
		DateTime,
		Custom
	}

	public enum HoverMode
	{
		None,
		Highlight
	}

	public enum BorderStyle
	{
		None,
		Standard,
		Flat,
		SunkenLight3D
	}

	public enum VisualStyle
	{
		Default,
		Standard,
		Office2003
	}

	public enum EditStyle
	{
		Masked,
		Free
	}

	/// <summary>
	/// Empty is 0, so a field left at its default holds Empty, not False.
	/// </summary>
	public enum TriState
	{
		Empty,
		False,
		True
	}

	/// <summary>
	/// Each member is its own bit, so areas combine with |; All is 1|2|4|8|16 = 31.
	/// </summary>
	[Flags]
	public enum ThemedArea
	{
		None = 0,
		Border = 1,
		DropDownButton = 2,
		SpinButtons = 4,
		DropDownCalendar = 8,
		NavigationButtons = 16,
		All = Border | DropDownButton | SpinButtons | DropDownCalendar | NavigationButtons
	}

	public enum PredefinedStyle
	{
		None,
		Header,
		Button,
		Hot,
		Selected,
		Pressed,
		Trailing
	}

	public enum BackgroundGradientMode
	{
		Empty,
		Solid,
		Diagonal,
		DiagonalBackward,
		Horizontal,
		Vertical
	}

	internal enum PortionType
	{
		Literal,
		MonthName,
		MonthAbbreviated,
		Month,
		DayOfWeek,
		Day,
		Year,
		Hour12,
		Hour24,
		Minute,
		Second,
		AMPM,
		DateSeparator,
		TimeSeparator
	}
}
