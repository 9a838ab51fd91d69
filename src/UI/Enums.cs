namespace Janus.Windows.UI
{
    /// <summary>
    /// Default is the zero value, so an unset field or a new instance reads as Default.
    /// </summary>
    public enum VisualStyle
    {
        Default,
        Standard,
        OfficeXP,
        Office2003
    }

    public enum BorderStyle
    {
        None,
        Flat,
        Raised,
        Sunken,
        RaisedLight3D,
        SunkenLight3D
    }

    /// <summary>
    /// Empty is the zero value, which keeps "not set" apart from an explicit Opaque.
    /// </summary>
    public enum AlphaMode
    {
        Empty,
        Opaque,
        Transparent,
        UseAlpha
    }

    /// <summary>
    /// Empty is the zero value and means "not set", unlike an explicit False; popups set FontBold
    /// to True for default commands.
    /// </summary>
    public enum TriState
    {
        Empty,
        False,
        True
    }

    public enum InheritableBoolean
    {
        Default,
        False,
        True
    }

    public enum BackgroundGradientMode
    {
        Empty,
        Solid,
        Horizontal,
        Vertical,
        Diagonal,
        DiagonalBackwards
    }

    public enum BackgroundImageDrawMode
    {
        Empty,
        None,
        Tile,
        Center,
        Stretch
    }

    public enum PredefinedStyle
    {
        None
    }
}
