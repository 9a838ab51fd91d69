using System;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Each value is explicit, so inserting a member does not renumber the others. A field left
	/// unset is 0, which is Default here.
	/// </summary>
	public enum InheritableBoolean
	{
		Default = 0,
		False = 1,
		True = 2
	}

	public enum AlphaMode
	{
		Empty = 0,
		Opaque = 1,
		Transparent = 2,
		UseAlpha = 3
	}

	public enum ConditionOperator
	{
		Equal = 0,
		NotEqual = 1,
		GreaterThan = 2,
		GreaterThanOrEqualTo = 3,
		LessThan = 4,
		LessThanOrEqualTo = 5,
		Contains = 6,
		NotContains = 7,
		BeginsWith = 8,
		EndsWith = 9,
		Between = 10,
		NotBetween = 11,
		IsEmpty = 12,
		NotIsEmpty = 13,
		IsNull = 14,
		NotIsNull = 15
	}

	public enum AggregateFunction
	{
		None = 0,
		Count = 1,
		Sum = 2,
		Average = 3,
		Min = 4,
		Max = 5,
		ValueCount = 6,
		StdDeviation = 7
	}

	public enum SortOrder
	{
		None = 0,
		Ascending = 1,
		Descending = 2
	}

	public enum ImageVerticalAlignment
	{
		Empty = 0,
		Near = 1,
		Center = 2,
		Far = 3,
		TopOfText = 4,
		BottomOfText = 5
	}

	public enum ImageHorizontalAlignment
	{
		Empty = 0,
		Near = 1,
		Center = 2,
		Far = 3,
		BeforeText = 4,
		AfterText = 5
	}

	public enum FormatMode
	{
		UseDefault = 0,
		UseIFormattable = 1,
		UseStringFormat = 2,
		UseInputMask = 3
	}

	public enum TextAlignment
	{
		Empty = 0,
		Near = 1,
		Center = 2,
		Far = 3
	}

	public enum RowType
	{
		Record = 0,
		NewRecord = 1,
		GroupHeader = 2,
		GroupFooter = 3,
		TotalRow = 4,
		FilterRow = 5
	}

	public enum BackgroundImageDrawMode
	{
		Empty = 0,
		None = 1,
		Tile = 2,
		Center = 3,
		Stretch = 4,
		TiledCenter = 5
	}

	public enum PredefinedStyle
	{
		None = 0,
		RowFormatStyle = 1,
		HeaderFormatStyle = 2,
		AlternatingRowFormatStyle = 3,
		GroupByBoxFormatStyle = 4,
		GroupByBoxInfoFormatStyle = 5,
		GroupRowFormatStyle = 6,
		GroupTotalRowFormatStyle = 7,
		TotalRowFormatStyle = 8,
		NewRowFormatStyle = 9,
		PreviewRowFormatStyle = 10,
		SelectedFormatStyle = 11,
		SelectedInactiveFormatStyle = 12,
		CardCaptionFormatStyle = 13,
		CardColumnHeaderFormatStyle = 14,
		FilterRowFormatStyle = 15,
		LinkFormatStyle = 16,
		RowWithErrorsFormatStyle = 17,
		TableHeaderFormatStyle = 18,
		FocusCellFormatStyle = 19
	}

	public enum NewRowPosition
	{
		Default = 0,
		TopRow = 1,
		BottomRow = 2
	}

	public enum LogicalOperator
	{
		None = 0,
		And = 1,
		Or = 2,
		Xor = 3
	}

	public enum GroupTotals
	{
		Default = 0,
		Never = 1,
		Always = 2,
		ExpandedGroup = 3,
		UseTableSettings = 4
	}

	public enum GridLines
	{
		Default = 0,
		None = 1,
		Horizontal = 2,
		Vertical = 3,
		Both = 4,
		RowOutline = 5
	}

	public enum ButtonStyle
	{
		NoButton = 0,
		Ellipsis = 1,
		DownArrow = 2,
		Image = 3,
		TextButton = 4,
		ButtonCell = 5
	}

	public enum BackgroundGradientMode
	{
		Empty = 0,
		Solid = 1,
		Horizontal = 2,
		Vertical = 3,
		Diagonal = 4,
		DiagonalBackwards = 5
	}

	public enum TriState
	{
		Empty = 0,
		False = 1,
		True = 2
	}

	public enum GroupMode
	{
		Expanded = 0,
		Collapsed = 1
	}

	public enum GroupInterval
	{
		Default = 0,
		Value = 1,
		Text = 2,
		Alphabetical = 3,
		Date = 4,
		Year = 5,
		Quarter = 6,
		Month = 7,
		Hour = 8,
		Minute = 9,
		Second = 10
	}

	public enum GridLineStyle
	{
		Default = 0,
		Solid = 1,
		SmallDots = 2
	}

	public enum GridArea
	{
		None = 0,
		BackGround = 1,
		CardCaption = 2,
		CardColumnHeader = 3,
		Cell = 4,
		CellButton = 5,
		ColumnHeader = 6,
		ColumnSetHeader = 7,
		ExpandBox = 8,
		FilterRow = 9,
		GroupByBox = 10,
		GroupByBoxHeader = 11,
		GroupByBoxInfoText = 12,
		GroupIndent = 13,
		GroupRow = 14,
		GroupTotalRow = 15,
		NewRowCell = 16,
		PreviewRow = 17,
		RowHeader = 18,
		TableHeader = 19,
		TotalRow = 20
	}

	public enum FocusStyle
	{
		Dotted = 0,
		Solid = 1
	}

	public enum ColumnCompareTarget
	{
		Value = 0,
		Text = 1
	}

	public enum Appearance
	{
		Empty = 0,
		Flat = 1,
		Raised = 2,
		RaisedLight = 3,
		Sunken = 4,
		SunkenLight = 5
	}

	public enum UpdateMode
	{
		RowUpdate = 0,
		CellUpdate = 1,
		ImmediateUpdate = 2,
		EditTextBox = 3
	}

	public enum TabKeyBehavior
	{
		ColumnNavigation = 0,
		ControlNavigation = 1
	}

	public enum InvalidValueAction
	{
		Default = 0,
		CancelUpdate = 1,
		CancelUpdateAndShowErrorMessage = 2,
		Continue = 3,
		ContinueAndShowErrorMessage = 4,
		DiscardChanges = 5,
		DiscardChangesAndShowErrorMessage = 6
	}

	public enum IncrementalSearchMode
	{
		None = 0,
		FirstCharacter = 1
	}

	public enum ImageSource
	{
		Internal = 0,
		ExternalImageList = 1
	}

	public enum HideSelection
	{
		HideSelection = 0,
		Highlight = 1,
		HighlightInactive = 2
	}

	public enum FilterMode
	{
		None = 0,
		Automatic = 1,
		Manual = 2
	}

	/// <summary>
	/// Zero, the value of an unset field, is NextRow.
	/// </summary>
	public enum EnterKeyBehavior
	{
		NextRow = 0,
		None = 1,
		NextCell = 2,
		FirstCell = 3
	}

	public enum EditMode
	{
		EditOn = 0,
		EditOff = 1,
		OnMouseDown = 2
	}

	public enum ColumnSetNavigation
	{
		Default = 0,
		SingleSet = 1
	}

	/// <summary>
	/// Zero, the value of an unset field, is UseUserToolTip.
	/// </summary>
	public enum CellToolTip
	{
		UseUserToolTip = 0,
		UseCellToolTipText = 1,
		UseHeaderToolTip = 2,
		TruncatedText = 3,
		Show = 4
	}

	public enum CellSelectionMode
	{
		EntireRow = 0,
		HighlightOnlyCell = 1
	}

	public enum CellButtonDisplayMode
	{
		Always = 0,
		CurrentRow = 1,
		CurrentCell = 2,
		EditingCell = 3
	}

	public enum BorderStyle
	{
		None = 0,
		Flat = 1,
		Raised = 2,
		RaisedLight3D = 3,
		Sunken = 4,
		SunkenLight3D = 5
	}

	public enum View
	{
		TableView = 0,
		CardView = 1,
		SingleCard = 2
	}

	/// <summary>
	/// Default is 1, not 0, so a field left unset is SingleSelection.
	/// </summary>
	public enum SelectionMode
	{
		SingleSelection = 0,
		Default = 1,
		MultipleSelection = 2,
		MultipleSelectionSameTable = 3
	}

	public enum ColumnType
	{
		Text = 0,
		CheckBox = 1,
		Image = 2,
		ImageAndText = 3,
		BoundImage = 4,
		Link = 5
	}

	public enum EditType
	{
		NoEdit = 0,
		TextBox = 1,
		Combo = 2,
		DropDownList = 3,
		CalendarCombo = 4,
		CalendarDropDown = 5,
		CheckBox = 6,
		IntegerUpDown = 7,
		IntegerUpDownCombo = 8,
		ValueListUpDown = 9,
		ValueListUpDownCombo = 10,
		MultiColumnCombo = 11,
		MultiColumnDropDown = 12,
		Custom = 13
	}

	public enum CellLayoutMode
	{
		Default = 0,
		UseColumns = 1,
		UseColumnSets = 2,
		AutoArrange = 3,
		OneCellMultipleColumns = 4
	}

	public enum GroupChangeAction
	{
		Add = 0,
		Remove = 1,
		Move = 2,
		SortOrderChange = 3
	}

	public enum GridEXBuiltInText
	{
		EmptyGridInfo = 0,
		GroupByBoxInfo = 1,
		RecordNavigator = 2,
		RecordNavigatorError = 3,
		CalendarNoneButton = 4,
		CalendarTodayButton = 5,
		OutlookDateEmpty = 6,
		OutlookDateToday = 7,
		OutlookDateYesterday = 8,
		OutlookDateTomorrow = 9,
		OutlookDateLastWeek = 10,
		OutlookDateNextWeek = 11,
		OutlookDateTwoWeeksAgo = 12,
		OutlookDateTwoWeeksAway = 13,
		OutlookDateThreeWeeksAgo = 14,
		OutlookDateThreeWeeksAway = 15,
		OutlookDateEarlierThisMonth = 16,
		OutlookDateLaterThisMonth = 17,
		OutlookDateLastMonth = 18,
		OutlookDateNextMonth = 19,
		OutlookDateBeyondNextMonth = 20,
		OutlookDateOlder = 21
	}

	public enum InputMaskErrorAction
	{
		ContinueUpdate = 0,
		CancelUpdate = 1,
		DiscardChanges = 2
	}

	public enum FilterEditType
	{
		SameAsEditType = 0,
		NoEdit = 1,
		TextBox = 2,
		Combo = 3,
		DropDownList = 4
	}

	public enum GroupRowVisualStyle
	{
		Standard = 0,
		Outlook2003 = 1
	}

	public enum VisualStyle
	{
		Standard = 0,
		Office2003 = 1
	}

	public enum ScrollBars
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3,
		Automatic = 4
	}

	public enum ButtonAppearance
	{
		Regular = 0,
		Flat = 1,
		FlatBorderless = 2
	}

	public enum ColumnPrintMode
	{
		ColumnVisibility = 0,
		PrintAlways = 1
	}
	/// <summary>
	/// The values are separate bits and combine with |. None is 0, so a bit test against None
	/// always fails.
	/// </summary>
	[Flags]
	public enum GridEXOwnerDrawnArea
	{
		/// <summary>
		/// DrawGridAreaEventArgs reports None for an element whose item type has no grid-wide area.
		/// </summary>
		None = 0,
		Background = 1,
		CardCaption = 2,
		GroupByBoxBackground = 4,
		GroupByBoxInfoText = 8,
		GroupByBoxTableInfo = 16,
		GroupRow = 32,
		NewAndTotalRowSeparators = 64,
		PreviewRows = 128,
		RowHeaders = 256,
		TableHeaders = 512
	}

	[Flags]
	public enum ColumnOwnerDrawnMode
	{
		/// <summary>
		/// Cells | ColumnHeader gives 3.
		/// </summary>
		None = 0,
		Cells = 1,
		ColumnHeader = 2,
		CardCell = 4,
		CardHeader = 8,
		FilterRowCell = 16,
		GroupTotalCell = 32,
		TotalRowCell = 64
	}

	[Flags]
	public enum SelectableCells
	{
		/// <summary>
		/// RowCells | NewRowCells gives 3.
		/// </summary>
		None = 0,
		RowCells = 1,
		NewRowCells = 2,
		FilterRowCells = 4,
		TotalRowCells = 8,
		GroupTotalRowCells = 16
	}

	[Flags]
	public enum PersistenceMode
	{
		None = 0,
		TableStructure = 1,
		DropDowns = 2,
		FormatStyles = 4,
		InternalImageList = 8,
		/// <summary>
		/// The union of the four bits is 15. A new bit has to be added here too, or All will not
		/// include it.
		/// </summary>
		All = TableStructure | DropDowns | FormatStyles | InternalImageList
	}

	[Flags]
	public enum ThemedArea
	{
		None = 0,
		ControlBorder = 1,
		ScrollBars = 2,
		EditControls = 4,
		/// <summary>
		/// The union of the three bits is 7. A new bit has to be added here too.
		/// </summary>
		All = ControlBorder | ScrollBars | EditControls
	}

	public enum EditTarget
	{
		Value = 0,
		Text = 1
	}
}
