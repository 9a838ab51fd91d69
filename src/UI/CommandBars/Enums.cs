namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Specifies which image list and image size the commands are drawn with.
	/// </summary>
	public enum View
	{
		Default = 0,
		SmallIcons = 1,
		LargeIcons = 2
	}

	/// <summary>
	/// Specifies the kind of a UICommand.
	/// </summary>
	public enum CommandType
	{
		Command = 0,
		Separator = 1,
		ControlPopup = 2,
		ControlContainer = 3,
		ColorPickerCommand = 4,
		MdiList = 5
	}

	/// <summary>
	/// Specifies how a command of an MDI child merges into the parent's collection.
	/// </summary>
	public enum CommandMergeType
	{
		Default = 0,
		Add = 1,
		Hide = 2,
		MergeItems = 3
	}

	/// <summary>
	/// Specifies whether a command bar is a menu bar or a toolbar.
	/// </summary>
	public enum CommandBarType
	{
		ToolBar = 0,
		Menu = 1
	}

	/// <summary>
	/// Specifies the animation used to show popup menus.
	/// </summary>
	public enum DropDownAnimation
	{
		Default = 0,
		System = 1
	}

	/// <summary>
	/// Specifies where a command bar is docked.
	/// </summary>
	public enum BarsDockStyle
	{
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
		Floating = 4
	}

	/// <summary>
	/// Specifies how a bar is being resized.
	/// </summary>
	public enum ResizeMode
	{
		None = 0,
		Floating = 1
	}

	/// <summary>
	/// Specifies the alignment of a row of buttons.
	/// </summary>
	public enum TextAlign
	{
		Left = 0,
		Right = 1
	}

	/// <summary>
	/// Identifies the built-in texts of the command bars.
	/// </summary>
	public enum CommandsBuiltInText
	{
		ExpandToolTipText = 0
	}
}
