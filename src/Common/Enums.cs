namespace Janus.Windows.Common
{
    /// <summary>
    /// These are the values that IJanusControl.Supports is asked about.
    /// </summary>
    public enum ControlSupportedFeature
    {
        Layouts,
        FieldOwner,
        FormatStyles,
        LayoutPersistence,
        ImageList,
        LargeImageList,
        WatermarkImage,
        DataBind,
        PredefinedStyles
    }

    /// <summary>
    /// These are the values that IJanusFormatStyle.Supports is asked about.
    /// </summary>
    public enum FormatStyleSupportedFeature
    {
        Font,
        FontName,
        FontSize,
        FontStyles,
        TextAlignment,
        LineAlignment,
        BackgroundImage
    }

    public enum JanusConditionOperator
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo,
        Between,
        NotBetween,
        Contains,
        NotContains,
        BeginsWith,
        EndsWith,
        IsEmpty,
        NotIsEmpty,
        IsNull,
        NotIsNull
    }

    /// <summary>
    /// The order differs from CalendarCombo.BackgroundGradientMode, where Diagonal is 2 rather than
    /// 4. Converting between the two must go by name, not by casting the number.
    /// </summary>
    public enum JanusGradientMode
    {
        Empty,
        Solid,
        Horizontal,
        Vertical,
        Diagonal,
        DiagonalBackwards
    }

    public enum JanusGroupInterval
    {
        Default,
        Value,
        Text,
        Alphabetical,
        Date,
        Year,
        Quarter,
        Month,
        Hour,
        Minute,
        Second
    }

    /// <summary>
    /// As in the other Janus enums that start with Empty, a default-initialized value is Empty (0).
    /// </summary>
    public enum JanusBackgroundImageDrawMode
    {
        Empty,
        None,
        Tile,
        Center,
        Stretch
    }

    public enum JanusAlphaMode
    {
        Empty,
        Opaque,
        Transparent,
        UseAlpha
    }

    public enum JanusAggregateFunction
    {
        None,
        Count,
        ValueCount,
        Sum,
        Average,
        Min,
        Max,
        StdDeviation
    }

    /// <summary>
    /// Numbered like CalendarCombo.TriState: Empty 0, False 1, True 2.
    /// </summary>
    public enum JanusTriState
    {
        Empty,
        False,
        True
    }

    public enum JanusImageVerticalAlignment
    {
        Empty,
        Near,
        Center,
        Far,
        TopOfText,
        BottomOfText
    }

    public enum JanusImageHorizontalAlignment
    {
        Empty,
        Near,
        Center,
        Far,
        BeforeText,
        AfterText
    }

    public enum JanusAppearance
    {
        Empty,
        Flat,
        Raised,
        RaisedLight,
        Sunken,
        SunkenLight
    }

    public enum JanusTextAlignment
    {
        Empty,
        Near,
        Center,
        Far
    }

    public enum JanusFormatMode
    {
        Default,
        UseIFormattable,
        UseStringFormat
    }

    public enum JanusLogicalOperator
    {
        None,
        And,
        Or,
        Xor
    }

    public enum JanusCompareTarget
    {
        Value,
        Text
    }

    public enum JanusSortOrder
    {
        Ascending,
        Descending
    }
}
