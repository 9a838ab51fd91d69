using System;

namespace Janus.Windows.ExplorerBar
{
	public enum ExplorerArea { Background, GroupHeader, Items, Border, HoverItem, SelectedItem }

	/// <summary>
	/// These values match the first three ExplorerArea values, so DrawExplorerBarAreaEventArgs can
	/// cast between them.
	/// </summary>
	public enum ExplorerBarArea { Background, GroupHeader, Items }

	public enum VisualStyle { Default, Standard, Office2003 }

	public enum BorderStyle { Default, None, Flat, Sunken, Raised, SunkenLight3D }

	public enum BackgroundThemeStyle { None, Default, Inherit, Plain, ControlBackground, Items, GroupHeader, GroupHeaderInverted, SpecialGroupHeader }

	public enum ForegroundThemeStyle { None, Default, Item, GroupHeader, SpecialGroupHeader }

	/// <summary>
	/// All (31) is the union of the five areas.
	/// </summary>
	[Flags]
	public enum ThemedArea { None = 0, Background = 1, Border = 2, GroupHeader = 4, Items = 8, ScrollBar = 16, All = 31 }

	[Flags]
	public enum OwnerDrawnArea { None = 0, Background = 1, GroupHeader = 2, Item = 4 }

	/// <summary>
	/// SelectedFocus is Focus combined with Selected (1 | 2 = 3).
	/// </summary>
	[Flags]
	public enum ItemState { Normal = 0, Focus = 1, Selected = 2, SelectedFocus = 3 }

	/// <summary>
	/// Item is another name for LinkButton (both 0); Separator is 1 and Description is 2.
	/// </summary>
	public enum ItemType { LinkButton, Item = LinkButton, Separator, Description }

	public enum Alignment { Near, Center, Far }

	public enum AlphaMode { Opaque, Transparent, UseAlpha, Inherit }

	public enum TriState { Empty, True, False }

	public enum HeaderRoundCorners { None, Left, Right, Both, Default }

	public enum Effect { None, Slide }

	public enum VerticalScrollBar { Auto, Always, Never }

	public enum HitTest { None, ScrollBar, ExplorerBarGroup, ExplorerBarItem }

	public enum ImageDrawMode { Centered, Stretched, Tiled }

	public enum Position { Left, Right }

	public enum ScrollBarType { Vertical }

	public enum PredefinedStyle { None, ControlBackground, Group, GroupBackground, Hot, Selected, SpecialGroup }
}
