namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// Names of the UIFormatStyle properties in a layout: each is the property's own name.
    /// </summary>
    internal static class Key
    {
        /// <summary>
        /// Each value must equal a UIFormatStyle property name as it appears in a layout; renaming
        /// a property without its key breaks layouts that store it.
        /// </summary>
        internal const string _Alpha4 = "Alpha";
        internal const string _BackColor = "BackColor";
        internal const string _BackColorAlphaMode = "BackColorAlphaMode";
        internal const string _BackColorGradient = "BackColorGradient";
        internal const string _BackgroundGradientMode = "BackgroundGradientMode";
        internal const string _BackgroundImage = "BackgroundImage";
        internal const string _BackgroundImageDrawMode = "BackgroundImageDrawMode";
        internal const string _Blend = "Blend";
        internal const string _BlendGradient = "BlendGradient";
        internal const string _Font = "Font";
        internal const string _FontBold = "FontBold";
        internal const string _FontItalic = "FontItalic";
        internal const string _FontName = "FontName";
        internal const string _FontSize = "FontSize";
        internal const string _FontStrikeout = "FontStrikeout";
        internal const string _FontUnderline = "FontUnderline";
        internal const string _ForeColor = "ForeColor";
        internal const string _ForeColorAlphaMode = "ForeColorAlphaMode";
    }
}
