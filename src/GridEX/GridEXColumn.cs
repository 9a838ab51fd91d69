using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A column of a GridEXTable: the field it shows, how its cells look, edit and compare.
	/// </summary>
	public class GridEXColumn : Component, IJanusField, IJanusXmlLayoutsSupport
	{
		internal GridEXColumnCollection collection;
		internal int index = -1;
		internal int position = -1;
		internal GridEXColumnSet columnSet;
		internal int columnSetRow;
		internal int columnSetColumn;
		private GridEXValueListItemCollection valueList;
		private PropertyDescriptor propertyDescriptor;
		private string key = "";
		private string caption = "";
		private string dataMember = "";
		private Type type = typeof(string);
		private bool bound = false;
		private bool visible = true;
		private int width = 100;
		private ColumnType columnType = ColumnType.Text;
		private EditType editType = EditType.TextBox;
		private string formatString = "";
		private FormatMode formatMode = FormatMode.UseDefault;
		private object defaultValue = null;
		private GridEXFormatStyle cellStyle = null;
		private GridEXFormatStyle headerStyle = null;
		private GridEXFormatStyle groupRowStyle = null;
		private bool allowSort = true;
		private bool allowSize = true;
		private bool allowDrag = true;
		private bool allowGroup = true;
		private bool actAsSelector = false;
		private bool useHeaderSelector = true;
		private bool selectable = true;
		private SelectableCells selectableCells = SelectableCells.RowCells | SelectableCells.NewRowCells | SelectableCells.FilterRowCells;
		private bool wordWrap = false;
		private int minLines = 0;
		private int maxLines = 0;
		private int leftMargin = 0;
		private int topMargin = 0;
		private int rightMargin = 0;
		private int bottomMargin = 0;
		private TextAlignment textAlignment = TextAlignment.Empty;
		private TextAlignment headerAlignment = TextAlignment.Empty;
		private int imageIndex = -1;
		private Image image = null;
		private int headerImageIndex = -1;
		private Image headerImage = null;
		private Size boundImageSize = Size.Empty;
		private Color boundImageMaskColor = Color.Empty;
		private ButtonStyle buttonStyle = ButtonStyle.NoButton;
		private string buttonText = "";
		private Image buttonImage = null;
		private CellButtonDisplayMode buttonDisplayMode = CellButtonDisplayMode.Always;
		private CellButtonDisplayMode editButtonDisplayMode = CellButtonDisplayMode.CurrentCell;
		private ColumnOwnerDrawnMode ownerDrawnMode = ColumnOwnerDrawnMode.None;
		private bool hasValueList = false;
		private GridEXDropDown dropDown = null;
		private string inputMask = "";
		private bool includeLiterals = false;
		private InvalidValueAction invalidValueAction = InvalidValueAction.Default;
		private ColumnCompareTarget compareTarget = ColumnCompareTarget.Value;
		private bool compareIgnoreCase = true;
		private AggregateFunction aggregateFunction = AggregateFunction.None;
		private ColumnPrintMode printMode = ColumnPrintMode.ColumnVisibility;
		private FilterEditType filterEditType = FilterEditType.SameAsEditType;
		private EditTarget editTarget = EditTarget.Value;
		private string headerToolTip = "";
		private RightToLeft rightToLeft = RightToLeft.Inherit;
		private CharacterCasing characterCasing = CharacterCasing.Normal;
		private string groupEmptyString = "";
		private object checkBoxTrueValue = true;
		private object checkBoxFalseValue = false;
		private object checkBoxNullValue = null;
		private CellToolTip cellToolTip = CellToolTip.UseUserToolTip;

		public GridEXColumn()
		{
		}

		internal GridEXColumn(string key, string caption, string dataMember, Type type, bool bound)
		{
			this.key = key;
			this.caption = caption;
			this.dataMember = dataMember;
			this.type = type;
			this.bound = bound;
			// Only bool columns start as check boxes; every other type keeps Text and TextBox.
			if (type == typeof(bool))
			{
				this.columnType = ColumnType.CheckBox;
				this.editType = EditType.CheckBox;
			}
		}

		public string Key
		{
			get { return this.key; }
			set { this.key = value == null ? "" : value; }
		}

		public string Caption
		{
			get { return this.caption; }
			set { this.caption = value == null ? "" : value; this.Changed(); }
		}

		public string DataMember
		{
			get { return this.dataMember; }
			set { this.dataMember = value == null ? "" : value; }
		}

		public Type Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public bool Bound
		{
			get { return this.bound; }
			set { this.bound = value; }
		}

		public bool Visible
		{
			get { return this.visible; }
			set
			{
				// The grid's ColumnVisibleChanging may cancel the change; ColumnVisibleChanged follows it.
				GridEX grid = this.GridEX;
				// Setting the current value returns early and raises neither event.
				if (value == this.visible || (grid != null && !grid.OKCancelColumnVisibleChange(this)))
					return;
				this.visible = value;
				this.Changed();
				if (grid != null)
					grid.NotifyColumnVisibleChanged(this);
			}
		}

		public int Width
		{
			// Inside a column set the width belongs to the set's column at columnSetColumn and is
			// shared with every column placed there. The width field is then neither read nor
			// written.
			get { return this.columnSet == null ? this.width : this.columnSet.GetColumnWidth(this.columnSetColumn); }
			set
			{
				if (this.columnSet == null)
					this.width = value;
				else
					this.columnSet.SetColumnWidth(this.columnSetColumn, value);
				this.Changed();
			}
		}

		public ColumnType ColumnType
		{
			get { return this.columnType; }
			set { this.columnType = value; this.Changed(); }
		}

		public EditType EditType
		{
			get { return this.editType; }
			set { this.editType = value; }
		}

		public string FormatString
		{
			get { return this.formatString; }
			set { this.formatString = value == null ? "" : value; this.Changed(); }
		}

		public FormatMode FormatMode
		{
			get { return this.formatMode; }
			set { this.formatMode = value; this.Changed(); }
		}

		public object DefaultValue
		{
			get { return this.defaultValue; }
			set { this.defaultValue = value; }
		}

		public GridEXFormatStyle CellStyle
		{
			// Reading the style never yields null, and a style created here does not repaint the
			// grid.
			get { if (this.cellStyle == null) this.cellStyle = new GridEXFormatStyle(); return this.cellStyle; }
			set { this.cellStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle HeaderStyle
		{
			get { if (this.headerStyle == null) this.headerStyle = new GridEXFormatStyle(); return this.headerStyle; }
			set { this.headerStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle GroupRowStyle
		{
			get { if (this.groupRowStyle == null) this.groupRowStyle = new GridEXFormatStyle(); return this.groupRowStyle; }
			set { this.groupRowStyle = value; this.Changed(); }
		}

		/// <summary>
		/// The order of the table's sort key on the column, None when no key sorts by it.
		/// </summary>
		public SortOrder SortOrder
		{
			get
			{
				// The table's sort keys are looked up by column, and a detached column reports
				// None.
				GridEXSortKey key = this.Table == null ? null : this.Table.SortKeys[this];
				return key == null ? SortOrder.None : key.SortOrder;
			}
		}

		public bool AllowSort
		{
			get { return this.allowSort; }
			set { this.allowSort = value; }
		}

		public bool AllowSize
		{
			get { return this.allowSize; }
			set { this.allowSize = value; }
		}

		public bool AllowDrag
		{
			get { return this.allowDrag; }
			set { this.allowDrag = value; }
		}

		public bool AllowGroup
		{
			get { return this.allowGroup; }
			set { this.allowGroup = value; }
		}

		/// <summary>
		/// A selector column shows and edits the rows' check marks in check boxes.
		/// </summary>
		public bool ActAsSelector
		{
			get { return this.actAsSelector; }
			set
			{
				this.actAsSelector = value;
				// Turning the selector on forces the check box type and editor. Turning it off
				// leaves them as check boxes.
				if (value)
				{
					this.columnType = ColumnType.CheckBox;
					this.editType = EditType.CheckBox;
				}
				this.Changed();
			}
		}

		public bool UseHeaderSelector
		{
			get { return this.useHeaderSelector; }
			set { this.useHeaderSelector = value; this.Changed(); }
		}

		public bool Selectable
		{
			get { return this.selectable; }
			set { this.selectable = value; }
		}

		public SelectableCells SelectableCells
		{
			get { return this.selectableCells; }
			set { this.selectableCells = value; }
		}

		public bool WordWrap
		{
			get { return this.wordWrap; }
			set { this.wordWrap = value; this.Changed(); }
		}

		public int MinLines
		{
			get { return this.minLines; }
			set { this.minLines = value; this.Changed(); }
		}

		public int MaxLines
		{
			get { return this.maxLines; }
			set { this.maxLines = value; this.Changed(); }
		}

		public int LeftMargin
		{
			get { return this.leftMargin; }
			set { this.leftMargin = value; this.Changed(); }
		}

		public int TopMargin
		{
			get { return this.topMargin; }
			set { this.topMargin = value; this.Changed(); }
		}

		public int RightMargin
		{
			get { return this.rightMargin; }
			set { this.rightMargin = value; this.Changed(); }
		}

		public int BottomMargin
		{
			get { return this.bottomMargin; }
			set { this.bottomMargin = value; this.Changed(); }
		}

		public TextAlignment TextAlignment
		{
			get { return this.textAlignment; }
			set { this.textAlignment = value; this.Changed(); }
		}

		public TextAlignment HeaderAlignment
		{
			get { return this.headerAlignment; }
			set { this.headerAlignment = value; this.Changed(); }
		}

		public int ImageIndex
		{
			get { return this.imageIndex; }
			set { this.imageIndex = value; this.Changed(); }
		}

		public Image Image
		{
			get { return this.image; }
			set { this.image = value; this.Changed(); }
		}

		public int HeaderImageIndex
		{
			get { return this.headerImageIndex; }
			set { this.headerImageIndex = value; this.Changed(); }
		}

		public Image HeaderImage
		{
			get { return this.headerImage; }
			set { this.headerImage = value; this.Changed(); }
		}

		public Size BoundImageSize
		{
			get { return this.boundImageSize; }
			set { this.boundImageSize = value; this.Changed(); }
		}

		public Color BoundImageMaskColor
		{
			get { return this.boundImageMaskColor; }
			set { this.boundImageMaskColor = value; this.Changed(); }
		}

		public ButtonStyle ButtonStyle
		{
			get { return this.buttonStyle; }
			set { this.buttonStyle = value; this.Changed(); }
		}

		public string ButtonText
		{
			get { return this.buttonText; }
			set { this.buttonText = value == null ? "" : value; this.Changed(); }
		}

		public Image ButtonImage
		{
			get { return this.buttonImage; }
			set { this.buttonImage = value; this.Changed(); }
		}

		public CellButtonDisplayMode ButtonDisplayMode
		{
			get { return this.buttonDisplayMode; }
			set { this.buttonDisplayMode = value; this.Changed(); }
		}

		public CellButtonDisplayMode EditButtonDisplayMode
		{
			get { return this.editButtonDisplayMode; }
			set { this.editButtonDisplayMode = value; this.Changed(); }
		}

		public ColumnOwnerDrawnMode OwnerDrawnMode
		{
			get { return this.ownerDrawnMode; }
			set { this.ownerDrawnMode = value; this.Changed(); }
		}

		public bool HasValueList
		{
			get { return this.hasValueList; }
			set { this.hasValueList = value; }
		}

		public GridEXDropDown DropDown
		{
			get { return this.dropDown; }
			set { this.dropDown = value; }
		}

		public string InputMask
		{
			get { return this.inputMask; }
			set { this.inputMask = value == null ? "" : value; }
		}

		public bool IncludeLiterals
		{
			get { return this.includeLiterals; }
			set { this.includeLiterals = value; }
		}

		public InvalidValueAction InvalidValueAction
		{
			// Default defers to the grid's setting while the column is in a grid, and a detached
			// column reports Default.
			get { return this.invalidValueAction == InvalidValueAction.Default && this.Table != null && this.Table.GridEX != null ? this.Table.GridEX.InvalidValueAction : this.invalidValueAction; }
			set { this.invalidValueAction = value; }
		}

		public ColumnCompareTarget CompareTarget
		{
			get { return this.compareTarget; }
			set { this.compareTarget = value; }
		}

		public bool CompareIgnoreCase
		{
			get { return this.compareIgnoreCase; }
			set { this.compareIgnoreCase = value; }
		}

		public AggregateFunction AggregateFunction
		{
			get { return this.aggregateFunction; }
			set { this.aggregateFunction = value; if (this.GridEX != null) this.GridEX.Q(); }
		}

		public ColumnPrintMode PrintMode
		{
			get { return this.printMode; }
			set { this.printMode = value; }
		}

		public FilterEditType FilterEditType
		{
			get { return this.filterEditType; }
			set { this.filterEditType = value; }
		}

		public EditTarget EditTarget
		{
			get { return this.editTarget; }
			set { this.editTarget = value; }
		}

		public string HeaderToolTip
		{
			get { return this.headerToolTip; }
			set { this.headerToolTip = value == null ? "" : value; }
		}

		public RightToLeft RightToLeft
		{
			get { return this.rightToLeft; }
			set { this.rightToLeft = value; this.Changed(); }
		}

		public CharacterCasing CharacterCasing
		{
			get { return this.characterCasing; }
			set { this.characterCasing = value; this.Changed(); }
		}

		public string GroupEmptyString
		{
			get { return this.groupEmptyString; }
			set { this.groupEmptyString = value == null ? "" : value; this.Changed(); }
		}

		public object CheckBoxTrueValue
		{
			get { return this.checkBoxTrueValue; }
			set { this.checkBoxTrueValue = value; this.Changed(); }
		}

		public object CheckBoxFalseValue
		{
			get { return this.checkBoxFalseValue; }
			set { this.checkBoxFalseValue = value; this.Changed(); }
		}

		public object CheckBoxNullValue
		{
			get { return this.checkBoxNullValue; }
			set { this.checkBoxNullValue = value; this.Changed(); }
		}

		public CellToolTip CellToolTip
		{
			get { return this.cellToolTip; }
			set { this.cellToolTip = value; }
		}

		[Browsable(false)]
		public GridEXTable Table
		{
			get { return this.collection == null ? null : this.collection.Table; }
		}

		[Browsable(false)]
		public GridEX GridEX
		{
			get { return this.Table == null ? null : this.Table.GridEX; }
		}

		/// <summary>
		/// The index of the column's cell in a row's Cells.
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get { return this.index; }
		}

		/// <summary>
		/// The place of the column among the table's columns as shown.
		/// </summary>
		public int Position
		{
			get { return this.position; }
			set
			{
				// Inside a collection MoveTo decides the position. A detached column just stores
				// it, and Position reads -1 until one is set.
				if (this.collection != null)
					this.collection.MoveTo(this, value);
				else
					this.position = value;
			}
		}

		private bool limitToList;

		public bool LimitToList
		{
			get { return this.limitToList; }
			set { this.limitToList = value; }
		}

		public GridEXValueListItemCollection ValueList
		{
			get
			{
				if (this.valueList == null)
					this.valueList = new GridEXValueListItemCollection();
				return this.valueList;
			}
		}

		public GridEXColumnSet ColumnSet
		{
			get { return this.columnSet; }
		}

		public int ColumnSetRow
		{
			get { return this.columnSetRow; }
		}

		public int ColumnSetColumn
		{
			get { return this.columnSetColumn; }
		}

		/// <summary>
		/// The rows (m) and columns (l) of its column set the column spans: a set holds each column in one place.
		/// </summary>
		internal int m
		{
			get { return 1; }
		}

		internal int l
		{
			get { return 1; }
		}

		internal GridEXColumn[,] ColumnSetRows
		{
			get { return this.columnSet == null ? null : this.columnSet.GetCells(); }
		}

		internal bool IsRightToLeft()
		{
			// Inherit follows the grid's RightToLeft, and a detached column then counts as left to
			// right.
			if (this.rightToLeft == RightToLeft.Inherit)
				return this.GridEX != null && this.GridEX.RightToLeft == RightToLeft.Yes;
			return this.rightToLeft == RightToLeft.Yes;
		}

		/// <summary>
		/// Whether the column may be taken out of the grid by dragging its header away.
		/// </summary>
		internal bool c()
		{
			GridEXTable table = this.Table;
			if (table == null || table.GridEX == null)
				return false;
			// Any value of AllowRemoveColumns but False allows removal, and a column outside a
			// grid never may be removed.
			return table.GridEX.AllowRemoveColumns != InheritableBoolean.False;
		}

		internal ButtonStyle GetCommandButtonStyle()
		{
			// Link columns never show a command button, whatever ButtonStyle holds.
			return this.columnType == ColumnType.Link ? ButtonStyle.NoButton : this.buttonStyle;
		}

		internal PropertyDescriptor GetPropertyDescriptor()
		{
			// A found descriptor is cached until ResetPropertyDescriptor, but a failed lookup is
			// not, so it repeats on every call. Find ignores case, so DataMember "name" matches a
			// Name property.
			if (this.propertyDescriptor == null && this.bound && this.dataMember.Length > 0 && this.Table != null)
			{
				PropertyDescriptorCollection properties = this.Table.GetItemProperties();
				if (properties != null)
					this.propertyDescriptor = properties.Find(this.dataMember, true);
			}
			return this.propertyDescriptor;
		}

		internal void ResetPropertyDescriptor()
		{
			this.propertyDescriptor = null;
		}

		/// <summary>
		/// The value of the column in the row's data item; null for unbound columns and rows
		/// without data.
		/// </summary>
		internal object a(InternalRow row)
		{
			if (row == null)
				return null;
			return this.GetEditValue(row.Data);
		}

		/// <summary>
		/// Writes value into the row's data item.
		/// </summary>
		internal void a(InternalRow row, object value)
		{
			if (row != null)
				this.a(row.Data, null, value);
		}

		/// <summary>
		/// Writes value into dataRow through the column's property.
		/// </summary>
		internal void a(object dataRow, IList list, object value)
		{
			PropertyDescriptor descriptor = this.GetPropertyDescriptor();
			// The write is dropped without notice when there is no data item, no matching
			// property, or only a read-only property.
			if (dataRow == null || descriptor == null || descriptor.IsReadOnly)
				return;
			if (value == null)
				value = DBNull.Value;
			if (value != DBNull.Value && !descriptor.PropertyType.IsInstanceOfType(value))
			{
				// Nullable property types convert to their underlying type, so "42" written to an
				// int? property becomes the int 42. A null value has already become DBNull above
				// and skips conversion.
				Type target = Nullable.GetUnderlyingType(descriptor.PropertyType);
				if (target == null)
					target = descriptor.PropertyType;
				// Only InvalidCastException is swallowed, and the value then goes on unconverted.
				// A FormatException or OverflowException from ChangeType, such as "abc" into an
				// int, reaches the caller.
				try
				{
					value = Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
				}
				catch (InvalidCastException)
				{
				}
			}
			// DataRowView rows keep DBNull for an empty value, and other data objects get null
			// instead. A cleared int? property therefore reads back as null rather than failing on
			// DBNull.
			if (value == DBNull.Value && !(dataRow is System.Data.DataRowView))
				value = null;
			descriptor.SetValue(dataRow, value);
		}

		/// <summary>
		/// The type of the column's values in the data source (its property's type).
		/// </summary>
		internal Type GetTypeForDataSource(CurrencyManager currencyManager)
		{
			PropertyDescriptor descriptor = this.GetPropertyDescriptor();
			return descriptor == null ? this.type : descriptor.PropertyType;
		}

		internal object GetEditValue(object dataRow)
		{
			PropertyDescriptor descriptor = this.GetPropertyDescriptor();
			if (dataRow == null || descriptor == null)
				return null;
			return descriptor.GetValue(dataRow);
		}

		/// <summary>
		/// Compares two values of the column: nulls first, strings by CompareIgnoreCase.
		/// </summary>
		internal int a(object value1, object value2)
		{
			bool null1 = value1 == null || value1 == DBNull.Value;
			bool null2 = value2 == null || value2 == DBNull.Value;
			// Null and DBNull count as equal to each other and sort before every other value.
			if (null1 || null2)
				return null1 == null2 ? 0 : (null1 ? -1 : 1);
			if (value1 is string && value2 is string)
				return string.Compare((string)value1, (string)value2, this.compareIgnoreCase, CultureInfo.CurrentCulture);
			// Values of one IComparable type compare natively. Mixed types fall back to their
			// text, so the int 10 and the long 9 compare as "10" against "9", and 10 sorts first.
			if (value1 is IComparable && value1.GetType() == value2.GetType())
				return ((IComparable)value1).CompareTo(value2);
			return string.Compare(value1.ToString(), value2.ToString(), this.compareIgnoreCase, CultureInfo.CurrentCulture);
		}

		internal int CompareRows(InternalRow row1, InternalRow row2)
		{
			// Both rows go through the data-item lookup first, so a null row compares like a null
			// value and sorts first.
			return this.a(this.a(row1), this.a(row2));
		}

		/// <summary>
		/// Compares two group values of the column under the group's interval; text compares as
		/// the group captions do when asText is set, unless the group's interval is the value itself.
		/// </summary>
		internal int CompareCellValues(GridEXGroup group, object value1, object value2, bool asText)
		{
			// Default and Value intervals group on the value itself, so their raw values compare
			// even when asText is set.
			if (asText && group.GroupInterval != GroupInterval.Default && group.GroupInterval != GroupInterval.Value)
				return string.Compare(this.a(value1, true), this.a(value2, true), this.compareIgnoreCase, CultureInfo.CurrentCulture);
			return this.a(value1, value2);
		}

		/// <summary>
		/// The text shown for value: the format string applied when formatted is set.
		/// </summary>
		internal string a(object value, bool formatted)
		{
			if (value == null || value == DBNull.Value)
				return "";
			// Without HasValueList the list is ignored even when it has items. The first item
			// whose Value equals the value by object.Equals wins, and a boxed int 1 does not match
			// a long 1.
			if (this.valueList != null && this.hasValueList)
			{
				foreach (GridEXValueListItem item in this.valueList)
				{
					// An item's Text is returned whether or not formatted is set.
					if (object.Equals(item.Value, value))
						return item.Text;
				}
			}
			// The format string applies only to IFormattable values: "N2" turns 1234.5 into
			// 1,234.50 under an English culture. Other values use plain current-culture text.
			if (formatted && this.formatString.Length > 0 && value is IFormattable)
				return ((IFormattable)value).ToString(this.formatString, CultureInfo.CurrentCulture);
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The value that groups rows by this column under the group's interval.
		/// </summary>
		internal object GetGroupValue(object value)
		{
			return value;
		}

		internal StringFormat GetCellFormat(GridEXFormatStyle style)
		{
			return this.GetCellFormat(style, this.textAlignment);
		}

		internal StringFormat GetCellFormat(GridEXFormatStyle style, TextAlignment alignment)
		{
			StringFormat format = new StringFormat();
			// A style alignment other than Empty overrides the column's own alignment.
			if (style != null && style.TextAlignment != TextAlignment.Empty)
				alignment = style.TextAlignment;
			// With no alignment set, primitive types and decimal align Far, and that includes bool
			// and char. String, DateTime and other types align Near.
			format.Alignment = ToAlignment(alignment, this.type != null && this.type != typeof(string) && (this.type.IsPrimitive || this.type == typeof(decimal)) ? StringAlignment.Far : StringAlignment.Near);
			format.LineAlignment = style != null && style.LineAlignment != TextAlignment.Empty ? ToAlignment(style.LineAlignment, StringAlignment.Center) : StringAlignment.Center;
			// Text that does not fit ends in an ellipsis, and without WordWrap it stays on one
			// line.
			format.Trimming = StringTrimming.EllipsisCharacter;
			if (!this.wordWrap)
				format.FormatFlags |= StringFormatFlags.NoWrap;
			if (this.IsRightToLeft())
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			return format;
		}

		internal StringFormat GetHeaderFormat(GridEXFormatStyle style)
		{
			return this.GetCellFormat(style, this.headerAlignment);
		}

		private static StringAlignment ToAlignment(TextAlignment alignment, StringAlignment empty)
		{
			switch (alignment)
			{
				case TextAlignment.Near:
					return StringAlignment.Near;
				case TextAlignment.Center:
					return StringAlignment.Center;
				case TextAlignment.Far:
					return StringAlignment.Far;
			}
			return empty;
		}

		/// <summary>
		/// Sets the width to fit the header and the cells of the column.
		/// </summary>
		public void AutoSize()
		{
			GridEX grid = this.GridEX;
			if (grid != null)
				grid.AutoSizeColumn(this, true);
		}

		private void Changed()
		{
			GridEX grid = this.GridEX;
			// Detached columns change without repainting anything.
			if (grid != null)
				grid.InvalidateRecords();
		}

		#region Layout persistence

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), "");
			this.caption = (string)JanusLayoutReader.GetPropertyValue(reader, "Caption", typeof(string), "");
			this.dataMember = (string)JanusLayoutReader.GetPropertyValue(reader, "DataMember", typeof(string), "");
			this.bound = (bool)JanusLayoutReader.GetPropertyValue(reader, "Bound", typeof(bool), false);
			this.visible = (bool)JanusLayoutReader.GetPropertyValue(reader, "Visible", typeof(bool), true);
			this.width = (int)JanusLayoutReader.GetPropertyValue(reader, "Width", typeof(int), 100);
			// A layout without Position puts the column at its index. Fields are set directly and
			// Changed runs once at the end. Width goes to the field even inside a column set.
			this.position = (int)JanusLayoutReader.GetPropertyValue(reader, "Position", typeof(int), this.index);
			this.Changed();
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Key and Position are always written, and other values only when they differ from the
			// defaults Deserialize falls back on. Omitted entries therefore read back unchanged.
			writer.AddValue("Key", this.key);
			if (this.caption.Length > 0)
				writer.AddValue("Caption", this.caption);
			if (this.dataMember.Length > 0)
				writer.AddValue("DataMember", this.dataMember);
			if (this.type != null)
				writer.AddValue("Type", this.type.AssemblyQualifiedName);
			if (this.bound)
				writer.AddValue("Bound", this.bound);
			if (!this.visible)
				writer.AddValue("Visible", this.visible);
			if (this.width != 100)
				writer.AddValue("Width", this.width);
			writer.AddValue("Position", this.position);
		}

		#endregion
	}
}
