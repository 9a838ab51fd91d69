using System;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The type of the Value of a NumericEdit; each value equals its TypeCode.
	/// </summary>
	public enum NumericEditValueType
	{
		SByte = 5,
		Byte = 6,
		Int16 = 7,
		UInt16 = 8,
		Int32 = 9,
		UInt32 = 10,
		Int64 = 11,
		UInt64 = 12,
		Single = 13,
		Double = 14,
		Decimal = 15
	}

	public enum NumericEditMode
	{
		Value,
		FormattedText
	}

	public enum NumericEditNullBehavior
	{
		NoNulls,
		AllowNull,
		AllowDBNull
	}

	public enum NumericEditFormatMask
	{
		General,
		Number,
		Currency,
		Percent
	}

	public enum EditButtonType
	{
		NoButton,
		SingleButton
	}

	public enum EditButtonStyle
	{
		Ellipsis,
		DownArrow
	}

	public enum ComboStyle
	{
		Combo,
		DropDownList
	}

	public enum HoverMode
	{
		None,
		Highlight
	}

	[Flags]
	public enum ControlThemedAreas
	{
		None = 0,
		Border = 1,
		Button = 2,
		/// <summary>
		/// All is Border | Button, so a flag test with &amp; also holds for All.
		/// </summary>
		All = 3
	}

	public enum ComboThemedArea
	{
		/// <summary>
		/// Unlike ControlThemedAreas this is not a flag set: All is its own value, not a
		/// combination.
		/// </summary>
		None,
		Border,
		DropDownButton,
		All
	}

	public enum FlatBorderHoverBehavior
	{
		None,
		HighLight
	}
}
