using System;

namespace Janus.Windows.ButtonBar
{
    public enum ButtonBarView
    {
        LargeIcons,
        SmallIcons
    }

    // The layout is saved when it differs from default(ScrollLocation) and read back with GroupsLevel.
    public enum ScrollLocation
    {
        GroupsLevel,
        ItemsLevel
    }

    // The layout is saved when it differs from default(BorderStyle) and read back with Light3D.
    public enum BorderStyle
    {
        Light3D,
        None,
        Flat,
        Standard
    }

    public enum DragStyle
    {
        DropLine,
        InvertedRect
    }

    public enum DragMode
    {
        Automatic,
        AutomaticNoMove
    }

    public enum GroupAppearance
    {
        Light3D,
        Flat,
        PopUp,
        Standard,
        DependsOnVisualStyle
    }

    public enum ItemAppearance
    {
        Flat,
        PopUp
    }

    public enum ImageDrawMode
    {
        Stretched,
        Centered,
        Tiled,
        FontAligned
    }

    public enum SelectionArea
    {
        Image,
        FullItem
    }

    /// <summary>
    /// Default is what each area of ButtonBarVisualStyleAreas holds until set; any other value
    /// counts as an override there.
    /// </summary>
    public enum VisualStyle
    {
        Default,
        Standard,
        Office2003
    }

    /// <summary>
    /// Members combine: AnyHeader is 12 and All is 31, so test one area with a bitwise AND, not
    /// with equality.
    /// </summary>
    [Flags]
    public enum ThemedArea
    {
        None = 0,
        Background = 1,
        Border = 2,
        Groups = 4,
        Items = 8,
        ScrollButton = 16,
        AnyHeader = Groups | Items,
        All = Background | Border | Groups | Items | ScrollButton
    }

    [Flags]
    public enum OwnerDrawnArea
    {
        None = 0,
        GroupHeader = 1,
        GroupBackground = 2,
        Items = 4
    }

    /// <summary>
    /// All is 15. DrawBackground maps each flag to Border3DSide one by one, as the two enums use
    /// different values.
    /// </summary>
    [Flags]
    public enum BorderFlags
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        All = Top | Bottom | Left | Right
    }

    /// <summary>
    /// SelectedFocus is 3; Normal is 0, so it cannot be tested with a bitwise AND.
    /// </summary>
    [Flags]
    public enum ItemState
    {
        Normal = 0,
        Selected = 1,
        Focus = 2,
        SelectedFocus = Selected | Focus
    }

    public enum HitTest
    {
        None,
        ButtonBarGroup,
        ButtonBarItem
    }

    public enum ButtonBarStyle
    {
        Office2000,
        OfficeXP,
        OutlookExpress,
        VisualStudio,
        Office2003,
        CommonDialog
    }

    public enum PredefinedStyle
    {
        GroupBackground,
        Groups,
        Items,
        Hot,
        Selected
    }

    public enum ButtonBarArea
    {
        Group,
        GroupHeader,
        GroupBackground,
        Item
    }

    // The timer and the mouse animate the unfolding of a group when the effect is 0.
    public enum UnfoldEffect
    {
        Automatic,
        Slide
    }

    public enum ButtonBarOrientation
    {
        Vertical,
        Horizontal
    }

    public enum Alignment
    {
        Near,
        Center,
        Far
    }

    public enum AlphaMode
    {
        Opaque,
        Transparent,
        Empty
    }

    public enum newBorderStyle
    {
        Flat,
        Sunken,
        SunkenLight3D
    }
}
