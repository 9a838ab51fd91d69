/*
 * Translates values between the unqualified enums used in this namespace and their counterparts in
 * Janus.Windows.Common. There is one static Convert overload per direction for each enum pair, and
 * the compiler picks the overload from the argument's type. Every overload maps by member name
 * through a switch or an if, so the numeric values behind the two enums never have to match. An
 * input not named in any case goes to a fixed fallback member, which for several pairs is an Empty
 * or None member that the switch never names. The class holds no state, so calls need no setup and
 * may come in any order.
 */
using Janus.Windows.Common;
namespace Janus.Windows.GridEX.Internal
{
/// <summary>
/// Holds only static Convert overloads, where each pair of methods is the two directions of one
/// enum mapping. A change to one direction needs the matching change in the other, or a value will
/// no longer come back unchanged from a round trip.
/// </summary>
internal class CommonEnumConverter
{
	/// <summary>
	/// The private constructor keeps the class from being instantiated; every member is static and
	/// is reached through the type name.
	/// </summary>
	private CommonEnumConverter()
	{
	}

	/// <summary>
	/// Maps an aggregate function to its Common form member by member. All eight named members have
	/// a case, so only a value outside those names reaches the default.
	/// </summary>
	internal static Janus.Windows.Common.JanusAggregateFunction Convert(AggregateFunction source)
	{
		AggregateFunction value = source;
		switch (value)
		{
		case AggregateFunction.Average:
			return Janus.Windows.Common.JanusAggregateFunction.Average;
		case AggregateFunction.Count:
			return Janus.Windows.Common.JanusAggregateFunction.Count;
		case AggregateFunction.Max:
			return Janus.Windows.Common.JanusAggregateFunction.Max;
		case AggregateFunction.Min:
			return Janus.Windows.Common.JanusAggregateFunction.Min;
		case AggregateFunction.None:
			return Janus.Windows.Common.JanusAggregateFunction.None;
		case AggregateFunction.StdDeviation:
			return Janus.Windows.Common.JanusAggregateFunction.StdDeviation;
		case AggregateFunction.Sum:
			return Janus.Windows.Common.JanusAggregateFunction.Sum;
		case AggregateFunction.ValueCount:
			return Janus.Windows.Common.JanusAggregateFunction.ValueCount;
		// An undefined value, such as an integer cast to AggregateFunction that matches no member,
		// comes back as None instead of raising an exception.
		default:
			return Janus.Windows.Common.JanusAggregateFunction.None;
		}
	}

	/// <summary>
	/// Reverse of the overload above, with the same eight cases and the same None fallback, so a
	/// named member converted there and back returns unchanged.
	/// </summary>
	internal static AggregateFunction Convert(Janus.Windows.Common.JanusAggregateFunction source)
	{
		Janus.Windows.Common.JanusAggregateFunction value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusAggregateFunction.Average:
			return AggregateFunction.Average;
		case Janus.Windows.Common.JanusAggregateFunction.Count:
			return AggregateFunction.Count;
		case Janus.Windows.Common.JanusAggregateFunction.Max:
			return AggregateFunction.Max;
		case Janus.Windows.Common.JanusAggregateFunction.Min:
			return AggregateFunction.Min;
		case Janus.Windows.Common.JanusAggregateFunction.None:
			return AggregateFunction.None;
		case Janus.Windows.Common.JanusAggregateFunction.StdDeviation:
			return AggregateFunction.StdDeviation;
		case Janus.Windows.Common.JanusAggregateFunction.Sum:
			return AggregateFunction.Sum;
		case Janus.Windows.Common.JanusAggregateFunction.ValueCount:
			return AggregateFunction.ValueCount;
		// A member added to JanusAggregateFunction without a case here also lands on None, so the
		// missing case shows up as a wrong result rather than an error.
		default:
			return AggregateFunction.None;
		}
	}

	/// <summary>
	/// Value is both a real case and the fallback, so anything not named Text ends up as Value.
	/// </summary>
	internal static Janus.Windows.Common.JanusCompareTarget Convert(ColumnCompareTarget source)
	{
		ColumnCompareTarget value = source;
		switch (value)
		{
		case ColumnCompareTarget.Text:
			return Janus.Windows.Common.JanusCompareTarget.Text;
		case ColumnCompareTarget.Value:
			return Janus.Windows.Common.JanusCompareTarget.Value;
		default:
			return Janus.Windows.Common.JanusCompareTarget.Value;
		}
	}

	/// <summary>
	/// Same two cases in the other direction: only Text yields ColumnCompareTarget.Text, and every
	/// other input, named or not, yields Value.
	/// </summary>
	internal static ColumnCompareTarget Convert(Janus.Windows.Common.JanusCompareTarget source)
	{
		Janus.Windows.Common.JanusCompareTarget value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusCompareTarget.Text:
			return ColumnCompareTarget.Text;
		case Janus.Windows.Common.JanusCompareTarget.Value:
			return ColumnCompareTarget.Value;
		default:
			return ColumnCompareTarget.Value;
		}
	}

	/// <summary>
	/// The names differ here: UseDefault pairs with JanusFormatMode.Default, while the other two
	/// members keep the same names on both sides.
	/// </summary>
	internal static Janus.Windows.Common.JanusFormatMode Convert(FormatMode source)
	{
		FormatMode value = source;
		switch (value)
		{
		case FormatMode.UseDefault:
			return Janus.Windows.Common.JanusFormatMode.Default;
		case FormatMode.UseIFormattable:
			return Janus.Windows.Common.JanusFormatMode.UseIFormattable;
		case FormatMode.UseStringFormat:
			return Janus.Windows.Common.JanusFormatMode.UseStringFormat;
		// Falls back to Default, the same result UseDefault gives, so an undefined FormatMode
		// cannot be told apart from UseDefault after conversion.
		default:
			return Janus.Windows.Common.JanusFormatMode.Default;
		}
	}

	/// <summary>
	/// Eleven named intervals map one to one; Default appears both as a case and as the fallback.
	/// </summary>
	internal static Janus.Windows.Common.JanusGroupInterval Convert(GroupInterval source)
	{
		GroupInterval value = source;
		switch (value)
		{
		case GroupInterval.Alphabetical:
			return Janus.Windows.Common.JanusGroupInterval.Alphabetical;
		case GroupInterval.Date:
			return Janus.Windows.Common.JanusGroupInterval.Date;
		case GroupInterval.Default:
			return Janus.Windows.Common.JanusGroupInterval.Default;
		case GroupInterval.Hour:
			return Janus.Windows.Common.JanusGroupInterval.Hour;
		case GroupInterval.Minute:
			return Janus.Windows.Common.JanusGroupInterval.Minute;
		case GroupInterval.Month:
			return Janus.Windows.Common.JanusGroupInterval.Month;
		case GroupInterval.Quarter:
			return Janus.Windows.Common.JanusGroupInterval.Quarter;
		case GroupInterval.Second:
			return Janus.Windows.Common.JanusGroupInterval.Second;
		case GroupInterval.Text:
			return Janus.Windows.Common.JanusGroupInterval.Text;
		case GroupInterval.Value:
			return Janus.Windows.Common.JanusGroupInterval.Value;
		case GroupInterval.Year:
			return Janus.Windows.Common.JanusGroupInterval.Year;
		// An unrecognised interval becomes Default, and converting that result back gives
		// GroupInterval.Default, not the original value.
		default:
			return Janus.Windows.Common.JanusGroupInterval.Default;
		}
	}

	/// <summary>
	/// Inverse of the GroupInterval overload, with the same eleven cases in the same order; both
	/// lists have to stay in step when an interval is added.
	/// </summary>
	internal static GroupInterval Convert(Janus.Windows.Common.JanusGroupInterval source)
	{
		Janus.Windows.Common.JanusGroupInterval value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusGroupInterval.Alphabetical:
			return GroupInterval.Alphabetical;
		case Janus.Windows.Common.JanusGroupInterval.Date:
			return GroupInterval.Date;
		case Janus.Windows.Common.JanusGroupInterval.Default:
			return GroupInterval.Default;
		case Janus.Windows.Common.JanusGroupInterval.Hour:
			return GroupInterval.Hour;
		case Janus.Windows.Common.JanusGroupInterval.Minute:
			return GroupInterval.Minute;
		case Janus.Windows.Common.JanusGroupInterval.Month:
			return GroupInterval.Month;
		case Janus.Windows.Common.JanusGroupInterval.Quarter:
			return GroupInterval.Quarter;
		case Janus.Windows.Common.JanusGroupInterval.Second:
			return GroupInterval.Second;
		case Janus.Windows.Common.JanusGroupInterval.Text:
			return GroupInterval.Text;
		case Janus.Windows.Common.JanusGroupInterval.Value:
			return GroupInterval.Value;
		case Janus.Windows.Common.JanusGroupInterval.Year:
			return GroupInterval.Year;
		default:
			return GroupInterval.Default;
		}
	}

	/// <summary>
	/// Inverse of the FormatMode overload, placed apart from its partner but undoing it exactly.
	/// Default goes back to UseDefault, and so does any unnamed value.
	/// </summary>
	internal static FormatMode Convert(Janus.Windows.Common.JanusFormatMode source)
	{
		Janus.Windows.Common.JanusFormatMode value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusFormatMode.Default:
			return FormatMode.UseDefault;
		case Janus.Windows.Common.JanusFormatMode.UseIFormattable:
			return FormatMode.UseIFormattable;
		case Janus.Windows.Common.JanusFormatMode.UseStringFormat:
			return FormatMode.UseStringFormat;
		default:
			return FormatMode.UseDefault;
		}
	}

	/// <summary>
	/// Uses a single comparison instead of a switch. Only Descending is tested, so Ascending and
	/// every other value, including any undefined one, become Ascending.
	/// </summary>
	internal static Janus.Windows.Common.JanusSortOrder Convert(SortOrder source)
	{
		SortOrder value = source;
		if (value == SortOrder.Descending)
		{
			return Janus.Windows.Common.JanusSortOrder.Descending;
		}
		return Janus.Windows.Common.JanusSortOrder.Ascending;
	}

	/// <summary>
	/// Same shape in reverse: JanusSortOrder.Ascending fails the Descending test and falls through
	/// to SortOrder.Ascending.
	/// </summary>
	internal static SortOrder Convert(Janus.Windows.Common.JanusSortOrder source)
	{
		Janus.Windows.Common.JanusSortOrder value = source;
		if (value == Janus.Windows.Common.JanusSortOrder.Descending)
		{
			return SortOrder.Descending;
		}
		return SortOrder.Ascending;
	}

	/// <summary>
	/// Maps fifteen named operators explicitly; Equal has no case of its own and is produced only
	/// through the default branch.
	/// </summary>
	internal static Janus.Windows.Common.JanusConditionOperator Convert(ConditionOperator source)
	{
		ConditionOperator value = source;
		switch (value)
		{
		case ConditionOperator.BeginsWith:
			return Janus.Windows.Common.JanusConditionOperator.BeginsWith;
		case ConditionOperator.Between:
			return Janus.Windows.Common.JanusConditionOperator.Between;
		case ConditionOperator.Contains:
			return Janus.Windows.Common.JanusConditionOperator.Contains;
		case ConditionOperator.EndsWith:
			return Janus.Windows.Common.JanusConditionOperator.EndsWith;
		case ConditionOperator.GreaterThan:
			return Janus.Windows.Common.JanusConditionOperator.GreaterThan;
		case ConditionOperator.GreaterThanOrEqualTo:
			return Janus.Windows.Common.JanusConditionOperator.GreaterThanOrEqualTo;
		case ConditionOperator.LessThan:
			return Janus.Windows.Common.JanusConditionOperator.LessThan;
		case ConditionOperator.LessThanOrEqualTo:
			return Janus.Windows.Common.JanusConditionOperator.LessThanOrEqualTo;
		case ConditionOperator.NotBetween:
			return Janus.Windows.Common.JanusConditionOperator.NotBetween;
		case ConditionOperator.NotContains:
			return Janus.Windows.Common.JanusConditionOperator.NotContains;
		case ConditionOperator.NotEqual:
			return Janus.Windows.Common.JanusConditionOperator.NotEqual;
		case ConditionOperator.IsEmpty:
			return Janus.Windows.Common.JanusConditionOperator.IsEmpty;
		case ConditionOperator.IsNull:
			return Janus.Windows.Common.JanusConditionOperator.IsNull;
		case ConditionOperator.NotIsEmpty:
			return Janus.Windows.Common.JanusConditionOperator.NotIsEmpty;
		case ConditionOperator.NotIsNull:
			return Janus.Windows.Common.JanusConditionOperator.NotIsNull;
		// ConditionOperator.Equal reaches this branch and comes out as Equal. Any value with no
		// case, such as an operator added to the enum but not to this list, also comes out as
		// Equal.
		default:
			return Janus.Windows.Common.JanusConditionOperator.Equal;
		}
	}

	/// <summary>
	/// Inverse with the same fifteen cases; Equal again relies on the default branch, so Equal
	/// survives the round trip only while this default stays Equal.
	/// </summary>
	internal static ConditionOperator Convert(Janus.Windows.Common.JanusConditionOperator source)
	{
		Janus.Windows.Common.JanusConditionOperator value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusConditionOperator.BeginsWith:
			return ConditionOperator.BeginsWith;
		case Janus.Windows.Common.JanusConditionOperator.Between:
			return ConditionOperator.Between;
		case Janus.Windows.Common.JanusConditionOperator.Contains:
			return ConditionOperator.Contains;
		case Janus.Windows.Common.JanusConditionOperator.EndsWith:
			return ConditionOperator.EndsWith;
		case Janus.Windows.Common.JanusConditionOperator.GreaterThan:
			return ConditionOperator.GreaterThan;
		case Janus.Windows.Common.JanusConditionOperator.GreaterThanOrEqualTo:
			return ConditionOperator.GreaterThanOrEqualTo;
		case Janus.Windows.Common.JanusConditionOperator.LessThan:
			return ConditionOperator.LessThan;
		case Janus.Windows.Common.JanusConditionOperator.LessThanOrEqualTo:
			return ConditionOperator.LessThanOrEqualTo;
		case Janus.Windows.Common.JanusConditionOperator.NotBetween:
			return ConditionOperator.NotBetween;
		case Janus.Windows.Common.JanusConditionOperator.NotContains:
			return ConditionOperator.NotContains;
		case Janus.Windows.Common.JanusConditionOperator.NotEqual:
			return ConditionOperator.NotEqual;
		case Janus.Windows.Common.JanusConditionOperator.IsEmpty:
			return ConditionOperator.IsEmpty;
		case Janus.Windows.Common.JanusConditionOperator.IsNull:
			return ConditionOperator.IsNull;
		case Janus.Windows.Common.JanusConditionOperator.NotIsEmpty:
			return ConditionOperator.NotIsEmpty;
		case Janus.Windows.Common.JanusConditionOperator.NotIsNull:
			return ConditionOperator.NotIsNull;
		default:
			return ConditionOperator.Equal;
		}
	}

	/// <summary>
	/// And, Or and Xor are named; None has no case and, like any unnamed value, is produced by the
	/// default.
	/// </summary>
	internal static Janus.Windows.Common.JanusLogicalOperator Convert(LogicalOperator source)
	{
		LogicalOperator value = source;
		switch (value)
		{
		case LogicalOperator.And:
			return Janus.Windows.Common.JanusLogicalOperator.And;
		case LogicalOperator.Or:
			return Janus.Windows.Common.JanusLogicalOperator.Or;
		case LogicalOperator.Xor:
			return Janus.Windows.Common.JanusLogicalOperator.Xor;
		default:
			return Janus.Windows.Common.JanusLogicalOperator.None;
		}
	}

	/// <summary>
	/// Inverse of the overload above; JanusLogicalOperator.None has no case, reaches the default
	/// and returns LogicalOperator.None.
	/// </summary>
	internal static LogicalOperator Convert(Janus.Windows.Common.JanusLogicalOperator source)
	{
		Janus.Windows.Common.JanusLogicalOperator value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusLogicalOperator.And:
			return LogicalOperator.And;
		case Janus.Windows.Common.JanusLogicalOperator.Or:
			return LogicalOperator.Or;
		case Janus.Windows.Common.JanusLogicalOperator.Xor:
			return LogicalOperator.Xor;
		default:
			return LogicalOperator.None;
		}
	}

	/// <summary>
	/// Five gradient directions are named. Empty is not, so it reaches the default, which returns
	/// JanusGradientMode.Empty.
	/// </summary>
	internal static Janus.Windows.Common.JanusGradientMode Convert(BackgroundGradientMode source)
	{
		BackgroundGradientMode value = source;
		switch (value)
		{
		case BackgroundGradientMode.Diagonal:
			return Janus.Windows.Common.JanusGradientMode.Diagonal;
		case BackgroundGradientMode.DiagonalBackwards:
			return Janus.Windows.Common.JanusGradientMode.DiagonalBackwards;
		case BackgroundGradientMode.Horizontal:
			return Janus.Windows.Common.JanusGradientMode.Horizontal;
		case BackgroundGradientMode.Solid:
			return Janus.Windows.Common.JanusGradientMode.Solid;
		case BackgroundGradientMode.Vertical:
			return Janus.Windows.Common.JanusGradientMode.Vertical;
		default:
			return Janus.Windows.Common.JanusGradientMode.Empty;
		}
	}

	/// <summary>
	/// Mirror of the gradient mapping; Empty and unnamed values both come back as
	/// BackgroundGradientMode.Empty, so the two cannot be told apart after conversion.
	/// </summary>
	internal static BackgroundGradientMode Convert(Janus.Windows.Common.JanusGradientMode source)
	{
		Janus.Windows.Common.JanusGradientMode value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusGradientMode.Diagonal:
			return BackgroundGradientMode.Diagonal;
		case Janus.Windows.Common.JanusGradientMode.DiagonalBackwards:
			return BackgroundGradientMode.DiagonalBackwards;
		case Janus.Windows.Common.JanusGradientMode.Horizontal:
			return BackgroundGradientMode.Horizontal;
		case Janus.Windows.Common.JanusGradientMode.Solid:
			return BackgroundGradientMode.Solid;
		case Janus.Windows.Common.JanusGradientMode.Vertical:
			return BackgroundGradientMode.Vertical;
		default:
			return BackgroundGradientMode.Empty;
		}
	}

	/// <summary>
	/// Opaque, Transparent and UseAlpha map by name; AlphaMode.Empty and any undefined value become
	/// JanusAlphaMode.Empty.
	/// </summary>
	internal static Janus.Windows.Common.JanusAlphaMode Convert(AlphaMode source)
	{
		AlphaMode value = source;
		switch (value)
		{
		case AlphaMode.Opaque:
			return Janus.Windows.Common.JanusAlphaMode.Opaque;
		case AlphaMode.Transparent:
			return Janus.Windows.Common.JanusAlphaMode.Transparent;
		case AlphaMode.UseAlpha:
			return Janus.Windows.Common.JanusAlphaMode.UseAlpha;
		default:
			return Janus.Windows.Common.JanusAlphaMode.Empty;
		}
	}

	/// <summary>
	/// Reverse alpha mapping, with the same three cases and the same Empty fallback.
	/// </summary>
	internal static AlphaMode Convert(Janus.Windows.Common.JanusAlphaMode source)
	{
		Janus.Windows.Common.JanusAlphaMode value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusAlphaMode.Opaque:
			return AlphaMode.Opaque;
		case Janus.Windows.Common.JanusAlphaMode.Transparent:
			return AlphaMode.Transparent;
		case Janus.Windows.Common.JanusAlphaMode.UseAlpha:
			return AlphaMode.UseAlpha;
		default:
			return AlphaMode.Empty;
		}
	}

	/// <summary>
	/// Five appearance members are named; Empty has no case and goes to JanusAppearance.Empty
	/// through the default.
	/// </summary>
	internal static Janus.Windows.Common.JanusAppearance Convert(Appearance source)
	{
		Appearance value = source;
		switch (value)
		{
		case Appearance.Flat:
			return Janus.Windows.Common.JanusAppearance.Flat;
		case Appearance.Raised:
			return Janus.Windows.Common.JanusAppearance.Raised;
		case Appearance.RaisedLight:
			return Janus.Windows.Common.JanusAppearance.RaisedLight;
		case Appearance.Sunken:
			return Janus.Windows.Common.JanusAppearance.Sunken;
		case Appearance.SunkenLight:
			return Janus.Windows.Common.JanusAppearance.SunkenLight;
		default:
			return Janus.Windows.Common.JanusAppearance.Empty;
		}
	}

	/// <summary>
	/// Inverse mapping: for example, JanusAppearance.SunkenLight returns Appearance.SunkenLight,
	/// while Empty returns Appearance.Empty from the default.
	/// </summary>
	internal static Appearance Convert(Janus.Windows.Common.JanusAppearance source)
	{
		Janus.Windows.Common.JanusAppearance value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusAppearance.Flat:
			return Appearance.Flat;
		case Janus.Windows.Common.JanusAppearance.Raised:
			return Appearance.Raised;
		case Janus.Windows.Common.JanusAppearance.RaisedLight:
			return Appearance.RaisedLight;
		case Janus.Windows.Common.JanusAppearance.Sunken:
			return Appearance.Sunken;
		case Janus.Windows.Common.JanusAppearance.SunkenLight:
			return Appearance.SunkenLight;
		default:
			return Appearance.Empty;
		}
	}

	/// <summary>
	/// AfterText, BeforeText, Center, Far and Near map by name; Empty and any undefined value fall
	/// through to the default.
	/// </summary>
	internal static Janus.Windows.Common.JanusImageHorizontalAlignment Convert(ImageHorizontalAlignment source)
	{
		ImageHorizontalAlignment value = source;
		switch (value)
		{
		case ImageHorizontalAlignment.AfterText:
			return Janus.Windows.Common.JanusImageHorizontalAlignment.AfterText;
		case ImageHorizontalAlignment.BeforeText:
			return Janus.Windows.Common.JanusImageHorizontalAlignment.BeforeText;
		case ImageHorizontalAlignment.Center:
			return Janus.Windows.Common.JanusImageHorizontalAlignment.Center;
		case ImageHorizontalAlignment.Far:
			return Janus.Windows.Common.JanusImageHorizontalAlignment.Far;
		case ImageHorizontalAlignment.Near:
			return Janus.Windows.Common.JanusImageHorizontalAlignment.Near;
		default:
			return Janus.Windows.Common.JanusImageHorizontalAlignment.Empty;
		}
	}

	/// <summary>
	/// Reverse of the horizontal mapping. Its case list must match the forward one, or a value sent
	/// out under one name would come back as Empty.
	/// </summary>
	internal static ImageHorizontalAlignment Convert(Janus.Windows.Common.JanusImageHorizontalAlignment source)
	{
		Janus.Windows.Common.JanusImageHorizontalAlignment value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusImageHorizontalAlignment.AfterText:
			return ImageHorizontalAlignment.AfterText;
		case Janus.Windows.Common.JanusImageHorizontalAlignment.BeforeText:
			return ImageHorizontalAlignment.BeforeText;
		case Janus.Windows.Common.JanusImageHorizontalAlignment.Center:
			return ImageHorizontalAlignment.Center;
		case Janus.Windows.Common.JanusImageHorizontalAlignment.Far:
			return ImageHorizontalAlignment.Far;
		case Janus.Windows.Common.JanusImageHorizontalAlignment.Near:
			return ImageHorizontalAlignment.Near;
		default:
			return ImageHorizontalAlignment.Empty;
		}
	}

	/// <summary>
	/// Vertical counterpart of the horizontal mapping, with its own five members; Empty again comes
	/// only from the default.
	/// </summary>
	internal static Janus.Windows.Common.JanusImageVerticalAlignment Convert(ImageVerticalAlignment source)
	{
		ImageVerticalAlignment value = source;
		switch (value)
		{
		case ImageVerticalAlignment.BottomOfText:
			return Janus.Windows.Common.JanusImageVerticalAlignment.BottomOfText;
		case ImageVerticalAlignment.Center:
			return Janus.Windows.Common.JanusImageVerticalAlignment.Center;
		case ImageVerticalAlignment.Far:
			return Janus.Windows.Common.JanusImageVerticalAlignment.Far;
		case ImageVerticalAlignment.Near:
			return Janus.Windows.Common.JanusImageVerticalAlignment.Near;
		case ImageVerticalAlignment.TopOfText:
			return Janus.Windows.Common.JanusImageVerticalAlignment.TopOfText;
		default:
			return Janus.Windows.Common.JanusImageVerticalAlignment.Empty;
		}
	}

	/// <summary>
	/// Inverse of the vertical mapping: for example, JanusImageVerticalAlignment.TopOfText returns
	/// ImageVerticalAlignment.TopOfText, and any unnamed value returns Empty.
	/// </summary>
	internal static ImageVerticalAlignment Convert(Janus.Windows.Common.JanusImageVerticalAlignment source)
	{
		Janus.Windows.Common.JanusImageVerticalAlignment value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusImageVerticalAlignment.BottomOfText:
			return ImageVerticalAlignment.BottomOfText;
		case Janus.Windows.Common.JanusImageVerticalAlignment.Center:
			return ImageVerticalAlignment.Center;
		case Janus.Windows.Common.JanusImageVerticalAlignment.Far:
			return ImageVerticalAlignment.Far;
		case Janus.Windows.Common.JanusImageVerticalAlignment.Near:
			return ImageVerticalAlignment.Near;
		case Janus.Windows.Common.JanusImageVerticalAlignment.TopOfText:
			return ImageVerticalAlignment.TopOfText;
		default:
			return ImageVerticalAlignment.Empty;
		}
	}

	/// <summary>
	/// Both None and Empty exist here and are kept apart. None has its own case, which stops it
	/// from collapsing into the Empty that the default branch produces.
	/// </summary>
	internal static Janus.Windows.Common.JanusBackgroundImageDrawMode Convert(BackgroundImageDrawMode source)
	{
		BackgroundImageDrawMode value = source;
		switch (value)
		{
		case BackgroundImageDrawMode.Center:
			return Janus.Windows.Common.JanusBackgroundImageDrawMode.Center;
		case BackgroundImageDrawMode.None:
			return Janus.Windows.Common.JanusBackgroundImageDrawMode.None;
		case BackgroundImageDrawMode.Stretch:
			return Janus.Windows.Common.JanusBackgroundImageDrawMode.Stretch;
		case BackgroundImageDrawMode.Tile:
			return Janus.Windows.Common.JanusBackgroundImageDrawMode.Tile;
		default:
			return Janus.Windows.Common.JanusBackgroundImageDrawMode.Empty;
		}
	}

	/// <summary>
	/// Reverse draw-mode mapping; None and Empty stay distinct in this direction too, so each
	/// survives a round trip.
	/// </summary>
	internal static BackgroundImageDrawMode Convert(Janus.Windows.Common.JanusBackgroundImageDrawMode source)
	{
		Janus.Windows.Common.JanusBackgroundImageDrawMode value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusBackgroundImageDrawMode.Center:
			return BackgroundImageDrawMode.Center;
		case Janus.Windows.Common.JanusBackgroundImageDrawMode.None:
			return BackgroundImageDrawMode.None;
		case Janus.Windows.Common.JanusBackgroundImageDrawMode.Stretch:
			return BackgroundImageDrawMode.Stretch;
		case Janus.Windows.Common.JanusBackgroundImageDrawMode.Tile:
			return BackgroundImageDrawMode.Tile;
		default:
			return BackgroundImageDrawMode.Empty;
		}
	}

	/// <summary>
	/// False and True map by name; TriState.Empty has no case and becomes JanusTriState.Empty
	/// through the default.
	/// </summary>
	internal static Janus.Windows.Common.JanusTriState Convert(TriState source)
	{
		TriState value = source;
		switch (value)
		{
		case TriState.False:
			return Janus.Windows.Common.JanusTriState.False;
		case TriState.True:
			return Janus.Windows.Common.JanusTriState.True;
		default:
			return Janus.Windows.Common.JanusTriState.Empty;
		}
	}

	/// <summary>
	/// Reverse of the tri-state mapping; JanusTriState.Empty and any undefined value both return
	/// TriState.Empty.
	/// </summary>
	internal static TriState Convert(Janus.Windows.Common.JanusTriState source)
	{
		Janus.Windows.Common.JanusTriState value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusTriState.False:
			return TriState.False;
		case Janus.Windows.Common.JanusTriState.True:
			return TriState.True;
		default:
			return TriState.Empty;
		}
	}

	/// <summary>
	/// Near, Center and Far map by name; Empty reaches the default and stays Empty.
	/// </summary>
	internal static Janus.Windows.Common.JanusTextAlignment Convert(TextAlignment source)
	{
		TextAlignment value = source;
		switch (value)
		{
		case TextAlignment.Center:
			return Janus.Windows.Common.JanusTextAlignment.Center;
		case TextAlignment.Far:
			return Janus.Windows.Common.JanusTextAlignment.Far;
		case TextAlignment.Near:
			return Janus.Windows.Common.JanusTextAlignment.Near;
		default:
			return Janus.Windows.Common.JanusTextAlignment.Empty;
		}
	}

	/// <summary>
	/// Inverse text-alignment mapping with the same three cases; JanusTextAlignment.Empty returns
	/// TextAlignment.Empty.
	/// </summary>
	internal static TextAlignment Convert(Janus.Windows.Common.JanusTextAlignment source)
	{
		Janus.Windows.Common.JanusTextAlignment value = source;
		switch (value)
		{
		case Janus.Windows.Common.JanusTextAlignment.Center:
			return TextAlignment.Center;
		case Janus.Windows.Common.JanusTextAlignment.Far:
			return TextAlignment.Far;
		case Janus.Windows.Common.JanusTextAlignment.Near:
			return TextAlignment.Near;
		default:
			return TextAlignment.Empty;
		}
	}
}
}
