using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A table of the grid: its columns, groups, sort keys, filters and styles, and the layout of
	/// its rows. The root table shows the bound list; child tables show the lists of a relation.
	/// </summary>
	public class GridEXTable : Component, IJanusFieldOwner, IJanusXmlLayoutsSupport, ITableProvider
	{
		private const int RowHeaderWidth = 16;

		private GridEX gridEX;
		private bool isRoot;
		private GridEXTable parentTable;
		private CurrencyManager currencyManager;
		private string key = "";
		private string caption = "";
		private string dataMember = "";
		private GridEXColumnCollection columns;
		private GridEXColumnSetCollection columnSets;
		private GridEXGroupCollection groups;
		private GridEXSortKeyCollection sortKeys;
		private GridEXChildTableCollection childTables;
		private GridEXFormatConditionCollection formatConditions;
		private GridEXGroupHeaderTotalCollection groupHeaderTotals;
		private GridEXStoredFilterCollection storedFilters;
		private GridEXFilterCondition filterCondition;
		private GridEXFormatCondition groupCondition;
		private GridEXColumn previewColumn;
		private CellLayoutMode cellLayoutMode = CellLayoutMode.UseColumns;
		private NewRowPosition newRowPosition = NewRowPosition.Default;
		private GroupTotals groupTotals = GroupTotals.Default;
		private GroupTotals totalRow = GroupTotals.Default;
		private GridLines gridLines = GridLines.Default;
		private InheritableBoolean allowAddNew = InheritableBoolean.Default;
		private InheritableBoolean allowDelete = InheritableBoolean.Default;
		private InheritableBoolean allowGroup = InheritableBoolean.Default;
		private bool useGroupCondition;
		private bool showGroupConditionCount;
		private bool showChildTotals;
		private bool filterParentRows;
		private bool expandableFilterRow;
		private bool expandFilterRow;
		private bool needsToAutoResizeColumns;
		private bool filterApplied;
		private int filterChanges;
		internal int listChangedSuspended;
		private int rowHeight = -1;
		private int columnSetRowCount = 1;
		private int imageIndex = -1;
		private string newRowInfoText = "";
		private GridEXFormatStyle rowFormatStyle;
		private GridEXFormatStyle headerFormatStyle;
		private GridEXFormatStyle alternatingRowFormatStyle;
		private GridEXFormatStyle groupRowFormatStyle;
		private GridEXFormatStyle groupTotalRowFormatStyle;
		private GridEXFormatStyle totalRowFormatStyle;
		private GridEXFormatStyle newRowFormatStyle;
		private GridEXFormatStyle previewRowFormatStyle;
		private GridEXFormatStyle tableHeaderFormatStyle;

		public GridEXTable()
		{
			this.columns = new GridEXColumnCollection(this);
			this.columnSets = new GridEXColumnSetCollection(this);
			this.groups = new GridEXGroupCollection(this);
			this.sortKeys = new GridEXSortKeyCollection(this);
			this.childTables = new GridEXChildTableCollection(this);
			this.formatConditions = new GridEXFormatConditionCollection(this);
			this.groupHeaderTotals = new GridEXGroupHeaderTotalCollection(this);
			this.storedFilters = new GridEXStoredFilterCollection(this);
		}

		#region Identity and owners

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

		public int ImageIndex
		{
			get { return this.imageIndex; }
			set { this.imageIndex = value; this.Changed(); }
		}

		[Browsable(false)]
		public GridEX GridEX
		{
			get
			{
				if (this.gridEX == null && this.parentTable != null)
					return this.parentTable.GridEX;
				return this.gridEX;
			}
		}

		[Browsable(false)]
		public GridEXTable ParentTable
		{
			get { return this.parentTable; }
		}

		[Browsable(false)]
		public bool IsRootTable
		{
			get { return this.isRoot; }
		}

		internal void a(bool isRoot)
		{
			this.isRoot = isRoot;
		}

		internal void a(GridEX gridEX)
		{
			this.gridEX = gridEX;
			foreach (GridEXColumn column in this.columns)
				column.ResetPropertyDescriptor();
		}

		internal void a(GridEXTable parent)
		{
			this.parentTable = parent;
		}

		/// <summary>
		/// Binds the table to the list the grid's currency manager gives for its data member.
		/// </summary>
		internal void a(CurrencyManager currencyManager)
		{
			this.currencyManager = currencyManager;
			foreach (GridEXColumn column in this.columns)
				column.ResetPropertyDescriptor();
		}

		internal DataManager DataManager
		{
			get { return this.GridEX == null ? null : this.GridEX.dataManager; }
		}

		internal RowManager GetRowManager()
		{
			DataManager manager = this.DataManager;
			return manager == null ? null : manager.GetRows();
		}

		internal bool IsParentOf(GridEXTable table)
		{
			for (GridEXTable t = table == null ? null : table.ParentTable; t != null; t = t.ParentTable)
			{
				if (t == this)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The child table of this one on the way down to table.
		/// </summary>
		internal GridEXTable GetChildTableInPath(GridEXTable table)
		{
			for (GridEXTable t = table; t != null; t = t.ParentTable)
			{
				if (t.ParentTable == this)
					return t;
			}
			return null;
		}

		internal GridEXTable[] GetDisplayedChildTables()
		{
			GridEXTable[] tables = new GridEXTable[this.childTables.Count];
			((ICollection)this.childTables).CopyTo(tables, 0);
			return tables;
		}

		/// <summary>
		/// Whether table is this table or one of its descendants.
		/// </summary>
		private HeaderSelector headerSelector;

		/// <summary>
		/// The row a new record is being added through (null when none).
		/// </summary>
		internal object AddRowTable;

		/// <summary>
		/// Pairs the new-record row with the row it adds next to.
		/// </summary>
		internal void SetNewBuddy(GridEXRow row)
		{
			this.AddRowTable = row;
		}

		/// <summary>
		/// The check box over the table's selector column header.
		/// </summary>
		internal HeaderSelector HeaderSelector
		{
			get
			{
				if (this.headerSelector == null)
					this.headerSelector = new HeaderSelector(this.GridEX, this);
				return this.headerSelector;
			}
		}

		internal bool gva(GridEXTable table)
		{
			return table == this || this.IsParentOf(table);
		}

		#endregion

		#region Collections

		public GridEXColumnCollection Columns
		{
			get { return this.columns; }
		}

		[System.ComponentModel.Editor(typeof(Janus.Windows.GridEX.Design.ColumnSetsEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public GridEXColumnSetCollection ColumnSets
		{
			get { return this.columnSets; }
		}

		public GridEXGroupCollection Groups
		{
			get { return this.groups; }
		}

		public GridEXSortKeyCollection SortKeys
		{
			get { return this.sortKeys; }
		}

		public GridEXChildTableCollection ChildTables
		{
			get { return this.childTables; }
		}

		public GridEXFormatConditionCollection FormatConditions
		{
			get { return this.formatConditions; }
		}

		public GridEXGroupHeaderTotalCollection GroupHeaderTotals
		{
			get { return this.groupHeaderTotals; }
		}

		public GridEXStoredFilterCollection StoredFilters
		{
			get { return this.storedFilters; }
		}

		internal GridEXGroup GetGroupByColumn(GridEXColumn column)
		{
			foreach (GridEXGroup group in this.groups)
			{
				if (group.Column == column)
					return group;
			}
			return null;
		}

		/// <summary>
		/// Whether the table is grouped.
		/// </summary>
		/// <summary>
		/// Whether the table's cells may be edited.
		/// </summary>
		internal bool j()
		{
			return this.GridEX != null && this.GridEX.AllowEdit != InheritableBoolean.False;
		}

		internal bool HasCollapsibleGroups()
		{
			return this.groups.Count > 0;
		}

		/// <summary>
		/// The properties of the table's list items (of the grid's list for the root table).
		/// </summary>
		internal PropertyDescriptorCollection GetItemProperties()
		{
			// A child table's items are those of the list its data member names on its parent's items.
			if (this.parentTable != null && this.GridEX != null && this.GridEX.currencyManager != null)
				return ListBindingHelper.GetListItemProperties(this.GridEX.currencyManager.List, this.GetListAccessors());
			if (this.currencyManager != null)
				return this.currencyManager.GetItemProperties();
			if (this.GridEX != null && this.GridEX.currencyManager != null && this.isRoot)
				return this.GridEX.currencyManager.GetItemProperties();
			return null;
		}

		/// <summary>
		/// The properties that lead from an item of the grid's list to this child table's list.
		/// </summary>
		private PropertyDescriptor[] GetListAccessors()
		{
			PropertyDescriptor[] path = this.parentTable.parentTable == null ? new PropertyDescriptor[0] : this.parentTable.GetListAccessors();
			PropertyDescriptor[] accessors = new PropertyDescriptor[path.Length + 1];
			path.CopyTo(accessors, 0);
			accessors[path.Length] = ListBindingHelper.GetListItemProperties(this.GridEX.currencyManager.List, path).Find(this.dataMember, true);
			return accessors;
		}

		#endregion

		#region Options

		public CellLayoutMode CellLayoutMode
		{
			get { return this.cellLayoutMode; }
			set { this.cellLayoutMode = value; this.Changed(); }
		}

		public int ColumnSetRowCount
		{
			get { return this.columnSetRowCount; }
			set { this.columnSetRowCount = value; this.Changed(); }
		}

		public int RowHeight
		{
			get { return this.rowHeight; }
			set { this.rowHeight = value; this.Changed(); }
		}

		public NewRowPosition NewRowPosition
		{
			get { return this.GetNewRowPosition(); }
			set { this.newRowPosition = value; this.Changed(); }
		}

		/// <summary>
		/// NewRowPosition with Default resolved through the grid.
		/// </summary>
		internal NewRowPosition GetNewRowPosition()
		{
			if (this.newRowPosition != NewRowPosition.Default)
				return this.newRowPosition;
			if (this.GridEX != null && this.GridEX.NewRowPosition != NewRowPosition.Default)
				return this.GridEX.NewRowPosition;
			return NewRowPosition.TopRow;
		}

		public string NewRowInfoText
		{
			get { return this.newRowInfoText; }
			set { this.newRowInfoText = value == null ? "" : value; }
		}

		public GroupTotals GroupTotals
		{
			get { return this.groupTotals; }
			set { this.groupTotals = value; this.TotalsChanged(); }
		}

		/// <summary>
		/// GroupTotals with Default resolved through the grid.
		/// </summary>
		internal GroupTotals TotalGroups
		{
			get
			{
				if (this.groupTotals != GroupTotals.Default)
					return this.groupTotals;
				if (this.GridEX != null && this.GridEX.GroupTotals != GroupTotals.Default && this.GridEX.GroupTotals != GroupTotals.UseTableSettings)
					return this.GridEX.GroupTotals;
				return GroupTotals.Never;
			}
		}

		public GroupTotals TotalRow
		{
			get { return this.totalRow; }
			set { this.totalRow = value; this.TotalsChanged(); }
		}

		internal bool HasTotalRow
		{
			get
			{
				if (this.totalRow != GroupTotals.Default)
					return this.totalRow != GroupTotals.Never;
				return this.GridEX != null && this.GridEX.TotalRow == InheritableBoolean.True;
			}
		}

		/// <summary>
		/// Whether the grid shows this table's total row.
		/// </summary>
		internal bool m()
		{
			return this.isRoot && this.HasTotalRow;
		}

		public GridLines GridLines
		{
			get { return this.gridLines; }
			set { this.gridLines = value; this.Changed(); }
		}

		internal GridLines GetGridLines()
		{
			if (this.gridLines != GridLines.Default)
				return this.gridLines;
			if (this.GridEX != null && this.GridEX.GridLines != GridLines.Default)
				return this.GridEX.GridLines;
			return GridLines.Both;
		}

		public InheritableBoolean AllowAddNew
		{
			get { return this.allowAddNew; }
			set { this.allowAddNew = value; this.Changed(); }
		}

		internal bool HasAddNewOption
		{
			get
			{
				if (this.allowAddNew != InheritableBoolean.Default)
					return this.allowAddNew == InheritableBoolean.True;
				return this.GridEX != null && this.GridEX.AllowAddNew == InheritableBoolean.True;
			}
		}

		public InheritableBoolean AllowDelete
		{
			get { return this.allowDelete; }
			set { this.allowDelete = value; }
		}

		public InheritableBoolean AllowGroup
		{
			get { return this.allowGroup; }
			set { this.allowGroup = value; }
		}

		public bool UseGroupCondition
		{
			get { return this.useGroupCondition; }
			set { this.useGroupCondition = value; this.Changed(); }
		}

		public bool ShowGroupConditionCount
		{
			get { return this.showGroupConditionCount; }
			set { this.showGroupConditionCount = value; this.Changed(); }
		}

		public GridEXFormatCondition GroupCondition
		{
			get { return this.groupCondition; }
			set { this.groupCondition = value; this.Changed(); }
		}

		public bool ShowChildTotals
		{
			get { return this.showChildTotals; }
			set { this.showChildTotals = value; this.Changed(); }
		}

		public GridEXColumn PreviewColumn
		{
			get { return this.previewColumn; }
			set { this.previewColumn = value; this.Changed(); }
		}

		public bool FilterParentRows
		{
			get { return this.filterParentRows; }
			set { this.filterParentRows = value; }
		}

		public bool ExpandableFilterRow
		{
			get { return this.expandableFilterRow; }
			set { this.expandableFilterRow = value; }
		}

		public bool ExpandFilterRow
		{
			get { return this.expandFilterRow; }
			set { this.expandFilterRow = value; }
		}

		internal bool NeedsToAutoResizeColumns
		{
			get { return this.needsToAutoResizeColumns; }
			set { this.needsToAutoResizeColumns = value; }
		}

		internal bool IsDataRow
		{
			get { return true; }
		}

		internal bool IsCardView
		{
			get { return this.GridEX != null && this.GridEX.View != View.TableView; }
		}

		/// <summary>
		/// Whether the table has rows to show (a bound list with items).
		/// </summary>
		internal bool HasData()
		{
			CurrencyManager manager = this.currencyManager != null ? this.currencyManager : (this.GridEX == null ? null : this.GridEX.currencyManager);
			return manager != null && manager.Count > 0;
		}

		/// <summary>
		/// Whether the table shows its own header (caption band) above its column headers: child
		/// tables do.
		/// </summary>
		internal bool r()
		{
			return !this.isRoot && this.GridEX != null && this.GridEX.TableHeaders != InheritableBoolean.False;
		}

		/// <summary>
		/// Whether each block of this table's rows starts with its column headers: child tables
		/// repeat them.
		/// </summary>
		internal bool l()
		{
			return !this.isRoot && this.GridEX != null && this.GridEX.ColumnHeaders != InheritableBoolean.False;
		}

		#endregion

		#region Styles

		public GridEXFormatStyle RowFormatStyle
		{
			get { return this.rowFormatStyle; }
			set { this.rowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle HeaderFormatStyle
		{
			get
			{
				if (this.headerFormatStyle == null)
					this.headerFormatStyle = new GridEXFormatStyle();
				return this.headerFormatStyle;
			}
			set { this.headerFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle AlternatingRowFormatStyle
		{
			get { return this.alternatingRowFormatStyle; }
			set { this.alternatingRowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle GroupRowFormatStyle
		{
			get { return this.groupRowFormatStyle; }
			set { this.groupRowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle GroupTotalRowFormatStyle
		{
			get { return this.groupTotalRowFormatStyle; }
			set { this.groupTotalRowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle TotalRowFormatStyle
		{
			get { return this.totalRowFormatStyle; }
			set { this.totalRowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle NewRowFormatStyle
		{
			get { return this.newRowFormatStyle; }
			set { this.newRowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle PreviewRowFormatStyle
		{
			get { return this.previewRowFormatStyle; }
			set { this.previewRowFormatStyle = value; this.Changed(); }
		}

		public GridEXFormatStyle TableHeaderFormatStyle
		{
			get
			{
				if (this.tableHeaderFormatStyle == null)
					this.tableHeaderFormatStyle = new GridEXFormatStyle();
				return this.tableHeaderFormatStyle;
			}
			set { this.tableHeaderFormatStyle = value; this.Changed(); }
		}

		#endregion

		#region Filters

		[Editor(typeof(Janus.Windows.GridEX.Design.FilterConditionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(Janus.Windows.GridEX.Design.FilterConditionConverter))]
		public GridEXFilterCondition FilterCondition
		{
			get { return this.filterCondition; }
			set { this.ApplyFilter(value); }
		}

		internal bool FilterApplied
		{
			get { return this.filterApplied; }
		}

		/// <summary>
		/// Filters the table's rows by condition (null removes the filter).
		/// </summary>
		public void ApplyFilter(GridEXFilterCondition condition)
		{
			this.gvx();
			this.filterCondition = condition;
			this.filterApplied = condition != null;
			this.gvy();
		}

		public void RemoveFilter()
		{
			this.ApplyFilter(null);
		}

		/// <summary>
		/// Drops the table's filter condition and the stored filters' applied state.
		/// </summary>
		internal void gvt()
		{
			this.filterCondition = null;
			this.filterApplied = false;
		}

		/// <summary>
		/// Takes the filter row's values as the table's filter.
		/// </summary>
		internal void gvu()
		{
			this.filterApplied = this.filterCondition != null;
		}

		/// <summary>
		/// Opens a batch of filter changes; gvy closes it and refilters the rows once.
		/// </summary>
		internal void gvx()
		{
			this.filterChanges++;
		}

		internal void gvy()
		{
			if (this.filterChanges > 0)
				this.filterChanges--;
			if (this.filterChanges == 0)
				this.ProcessRows();
		}

		/// <summary>
		/// Reloads the grid's rows so sorting, grouping and filters apply.
		/// </summary>
		internal void ProcessRows()
		{
			GridEX grid = this.GridEX;
			if (grid != null && grid.dataManager != null && grid.dataManager.GetRows() != null)
			{
				grid.dataManager.GetRows().RedisplayUnfilteredRows();
				grid.InvalidateRecords();
			}
		}

		#endregion

		#region Changes

		internal void SuspendListChanged()
		{
			this.listChangedSuspended++;
		}

		internal void ResumeListChanged()
		{
			if (this.listChangedSuspended > 0)
				this.listChangedSuspended--;
		}

		internal void GroupsChanged()
		{
			this.ResumeListChanged();
			this.Changed();
		}

		internal void AdjustAutomaticLayout()
		{
			if (this.needsToAutoResizeColumns && this.GridEX != null)
			{
				this.needsToAutoResizeColumns = false;
				this.GridEX.AutoSizeColumns(this);
			}
		}

		/// <summary>
		/// Releases the table's styles when the grid is disposed.
		/// </summary>
		internal void gvn()
		{
			foreach (GridEXFormatStyle style in new GridEXFormatStyle[] { this.rowFormatStyle, this.headerFormatStyle, this.alternatingRowFormatStyle, this.groupRowFormatStyle, this.groupTotalRowFormatStyle, this.totalRowFormatStyle, this.newRowFormatStyle, this.previewRowFormatStyle, this.tableHeaderFormatStyle })
			{
				if (style != null)
					style.Release();
			}
			foreach (GridEXTable child in this.childTables)
				child.gvn();
		}

		/// <summary>
		/// The grid shows or hides the total rows and computes them again.
		/// </summary>
		private void TotalsChanged()
		{
			if (this.GridEX != null)
				this.GridEX.Q();
		}

		internal void Changed()
		{
			GridEX grid = this.GridEX;
			if (grid != null)
				grid.InvalidateRecords();
		}

		internal bool AppendHeaderClipString(StringBuilder builder, char columnDelimiter, char rowDelimiter)
		{
			bool first = true;
			foreach (GridEXColumn column in this.columns.GetColumnsInPosition())
			{
				if (!column.Visible)
					continue;
				if (!first)
					builder.Append(columnDelimiter);
				builder.Append(column.Caption);
				first = false;
			}
			return !first;
		}

		#endregion

		#region Layout

		/// <summary>
		/// Sets column's width (the resize of a header edge).
		/// </summary>
		internal void a(GridEXColumn column, int width)
		{
			column.Width = Math.Max(1, width);
		}

		/// <summary>
		/// The total width of the row: the row header and the visible columns.
		/// </summary>
		internal int gvd()
		{
			int width = this.GetRowHeaderWidth();
			if (this.cellLayoutMode == CellLayoutMode.UseColumnSets)
			{
				foreach (GridEXColumnSet set in this.columnSets)
				{
					if (set.Visible)
						width += set.Width;
				}
				return width;
			}
			foreach (GridEXColumn column in this.columns)
			{
				if (column.Visible)
					width += column.Width;
			}
			return width;
		}

		internal int GetPositionAfterColumnHeader(bool includeRowHeader)
		{
			return includeRowHeader ? this.GetRowHeaderWidth() : 0;
		}

		internal bool IsAdjustColumnHeaderWidth()
		{
			return this.GridEX != null && this.GridEX.ColumnAutoResize;
		}

		private int GetRowHeaderWidth()
		{
			return this.GridEX != null && this.GridEX.IsDrawingRowHeaders() ? RowHeaderWidth : 0;
		}

		private int LineHeight(Graphics graphics, GridEXFormatStyle style)
		{
			Font font = style == null ? null : style.GetFont(this.GridEX == null ? Control.DefaultFont : this.GridEX.Font);
			if (font == null)
				font = this.GridEX == null ? Control.DefaultFont : this.GridEX.Font;
			return (int)Math.Ceiling(font.GetHeight(graphics)) + 5;
		}

		/// <summary>
		/// The height of the column header row.
		/// </summary>
		internal int gvo(Graphics graphics, GridEXFormatStyle style)
		{
			if (this.GridEX != null && this.GridEX.ColumnHeaders == InheritableBoolean.False)
				return 0;
			return this.LineHeight(graphics, style);
		}

		/// <summary>
		/// The height of the table's caption band.
		/// </summary>
		internal int a(Graphics graphics)
		{
			return this.LineHeight(graphics, this.tableHeaderFormatStyle);
		}

		/// <summary>
		/// The column header row.
		/// </summary>
		internal LayoutRow a(Graphics graphics, GridEXFormatStyle style)
		{
			return this.BuildRow(graphics, null, LayoutRowType.ColumnHeader, LayoutItemType.ColumnHeader, style, this.gvo(graphics, style));
		}

		internal LayoutRow a(Graphics graphics, GridEXRow row, InternalRow previous, GridEXFormatStyle style, bool rightToLeft)
		{
			return this.a(graphics, style);
		}

		/// <summary>
		/// The layout of a record (or new-record) row.
		/// </summary>
		internal LayoutRow a(Graphics graphics, GridEXRow row, InternalRow previous, GridEXFormatStyle style, int frozenColumns)
		{
			LayoutRowType type = row != null && row.RowType == RowType.NewRecord ? LayoutRowType.NewRow : LayoutRowType.DataRow;
			return this.BuildRow(graphics, row, type, LayoutItemType.Cell, style, this.GetRowHeight(graphics, row, style));
		}

		internal LayoutRow a(Graphics graphics, GridEXRow row, InternalRow previous, GridEXFormatStyle style, int width, int frozenColumns)
		{
			return this.a(graphics, row, previous, style, frozenColumns);
		}

		/// <summary>
		/// The layout of a group header row: one item across the row after the group indent.
		/// </summary>
		internal LayoutRow e(Graphics graphics, GridEXRow row, InternalRow previous, GridEXFormatStyle style, int frozenColumns)
		{
			LayoutRow layout = new LayoutRow(this, LayoutRowType.GroupHeaderRow);
			layout.GridEXRow = row;
			layout.Height = this.LineHeight(graphics, style);
			int width = Math.Max(this.gvd(), 1);
			layout.Bounds = new Rectangle(0, 0, width, layout.Height);
			LayoutItem item = new LayoutItem(LayoutItemType.GroupHeaderRow, layout, null, layout.Bounds);
			item.Format = new LayoutFormat(this.GetGridLines());
			layout.Items.Add(item);
			return layout;
		}

		/// <summary>
		/// The layout of a group total row.
		/// </summary>
		internal LayoutRow d(Graphics graphics, GridEXRow row, InternalRow previous, GridEXFormatStyle style, int frozenColumns)
		{
			return this.BuildRow(graphics, row, LayoutRowType.GroupTotalRow, LayoutItemType.GroupTotalCell, style, this.LineHeight(graphics, style));
		}

		/// <summary>
		/// The layout of the filter row, under the column headers.
		/// </summary>
		internal LayoutRow c(Graphics graphics, GridEXRow row, GridEXFormatStyle style)
		{
			return this.BuildRow(graphics, row, LayoutRowType.FilterRow, LayoutItemType.FilterRowCell, style, this.LineHeight(graphics, style));
		}

		/// <summary>
		/// The layout of the total row.
		/// </summary>
		internal LayoutRow b(Graphics graphics, GridEXRow row, InternalRow previous, GridEXFormatStyle style, int frozenColumns)
		{
			return this.BuildRow(graphics, row, LayoutRowType.TotalRow, LayoutItemType.TotalRowCell, style, this.LineHeight(graphics, style));
		}

		private int GetRowHeight(Graphics graphics, GridEXRow row, GridEXFormatStyle style)
		{
			if (this.rowHeight > 0)
				return this.rowHeight;
			return this.LineHeight(graphics, style);
		}

		/// <summary>
		/// Lays the row out column by column in the order shown, after the row header.
		/// </summary>
		private LayoutRow BuildRow(Graphics graphics, GridEXRow row, LayoutRowType rowType, LayoutItemType cellType, GridEXFormatStyle style, int height)
		{
			LayoutRow layout = new LayoutRow(this, rowType);
			layout.GridEXRow = row;
			layout.Height = height;
			int x = 0;
			int headerWidth = this.GetRowHeaderWidth();
			if (headerWidth > 0)
			{
				LayoutItemType headerType = rowType == LayoutRowType.ColumnHeader ? LayoutItemType.EmptyHeader : LayoutItemType.RowHeader;
				layout.Items.Add(new LayoutItem(headerType, layout, null, new Rectangle(0, 0, headerWidth, height)));
				x = headerWidth;
			}
			// In a hierarchical grid a table's rows are indented by its depth, and the records of a
			// table with child tables start with the box that expands them.
			if (this.GridEX != null && this.GridEX.Hierarchical)
			{
				for (GridEXTable parent = this.parentTable; parent != null; parent = parent.parentTable)
					x += RowHeaderWidth;
				if (this.childTables.Count > 0)
				{
					if (rowType == LayoutRowType.DataRow || rowType == LayoutRowType.ColumnHeader)
					{
						LayoutItem box = new LayoutItem(rowType == LayoutRowType.DataRow ? LayoutItemType.ExpandBox : LayoutItemType.EmptyHeader, layout, null, new Rectangle(x, 0, RowHeaderWidth, height));
						box.Format = new LayoutFormat(this.GetGridLines());
						layout.Items.Add(box);
					}
					x += RowHeaderWidth;
				}
			}
			if (this.cellLayoutMode == CellLayoutMode.UseColumnSets)
			{
				this.BuildColumnSets(layout, rowType, cellType, x, height);
				// Column sets keep no frozen part (GetFrozenCellsRight): the whole row scrolls.
				foreach (LayoutItem item in layout.Items)
					item.ExtendsOverColumns = true;
				return layout;
			}
			foreach (GridEXColumn column in this.columns.GetColumnsInPosition())
			{
				if (!column.Visible)
					continue;
				LayoutItem item = new LayoutItem(cellType, layout, column, new Rectangle(x, 0, column.Width, height));
				// The columns after the frozen ones scroll with the horizontal bar.
				item.ExtendsOverColumns = this.GridEX == null || column.Position >= this.GridEX.FrozenColumns;
				item.SetMargins(column);
				item.Format = new LayoutFormat(this.GetGridLines());
				layout.Items.Add(item);
				x += column.Width;
			}
			// With no column frozen the row header scrolls too (FrozenColumns = -1 keeps just the row header).
			if (this.GridEX != null && this.GridEX.FrozenColumns == 0)
				foreach (LayoutItem item in layout.Items)
					item.ExtendsOverColumns = true;
			// A record's cells get their buttons (drop-down arrow, spinner, column button), which scroll with them.
			if (row != null && cellType == LayoutItemType.Cell)
				foreach (LayoutItem item in layout.Items)
					if (item.ItemType == LayoutItemType.Cell)
					{
						item.CreateButtons(new LayoutStyleInfo(), false, graphics, this.GridEX == null ? Control.DefaultFont : this.GridEX.Font);
						if (item.ChildItems != null)
							foreach (LayoutItem button in item.ChildItems)
								button.ExtendsOverColumns = item.ExtendsOverColumns;
					}
			layout.Bounds = new Rectangle(0, 0, x, height);
			return layout;
		}

		/// <summary>
		/// Lays the row out set by set in the order shown: the set's header on top (in the column header row,
		/// when the grid shows set headers), under it the set's rows of columns. In the column header row a
		/// place of a set that holds no column is an empty header (ColumnSetRow its row, ColumnSetColumn its column).
		/// </summary>
		private void BuildColumnSets(LayoutRow layout, LayoutRowType rowType, LayoutItemType cellType, int x, int height)
		{
			bool header = rowType == LayoutRowType.ColumnHeader;
			int setHeader = header && (this.GridEX == null || this.GridEX.AreColumnSetsVisible()) ? height : 0;
			System.Collections.Generic.List<GridEXColumnSet> sets = new System.Collections.Generic.List<GridEXColumnSet>();
			int rows = Math.Max(1, this.columnSetRowCount);
			foreach (GridEXColumnSet set in this.columnSets)
			{
				if (!set.Visible)
					continue;
				sets.Add(set);
				rows = Math.Max(rows, set.GetCells().GetLength(0));
			}
			sets.Sort(delegate(GridEXColumnSet a, GridEXColumnSet b) { return a.Position.CompareTo(b.Position); });
			foreach (GridEXColumnSet set in sets)
			{
				if (setHeader > 0)
				{
					LayoutItem setItem = new LayoutItem(LayoutItemType.ColumnSetHeader, layout, null, new Rectangle(x, 0, set.Width, setHeader));
					setItem.ColumnSet = set;
					setItem.Format = new LayoutFormat(this.GetGridLines());
					layout.Items.Add(setItem);
				}
				GridEXColumn[,] cells = set.GetCells();
				for (int col = 0; col < set.ColumnCount; col++)
				{
					for (int row = 0; row < rows; row++)
					{
						Rectangle bounds = new Rectangle(x, setHeader + row * height, set.GetColumnWidth(col), height);
						GridEXColumn column = row < cells.GetLength(0) ? cells[row, col] : null;
						LayoutItem item;
						if (column != null && column.Visible)
						{
							item = new LayoutItem(cellType, layout, column, bounds);
							item.SetMargins(column);
						}
						else if (header)
						{
							item = new LayoutItem(LayoutItemType.EmptyHeader, layout, null, bounds);
							item.ColumnSetRow = row;
							item.ColumnSetColumn = col;
						}
						else
							continue;
						item.ColumnSet = set;
						item.Format = new LayoutFormat(this.GetGridLines());
						layout.Items.Add(item);
					}
					x += set.GetColumnWidth(col);
				}
			}
			layout.Height = setHeader + rows * height;
			layout.Bounds = new Rectangle(0, 0, x, layout.Height);
		}

		#endregion

		#region Layout persistence

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		GridEXTable ITableProvider.Table
		{
			get { return this; }
		}

		/// <summary>
		/// Reads the table back: its columns (the ones of the same key are kept, in the saved
		/// order), then the sort keys, groups, filter, format conditions, stored filters and child
		/// tables, which name the columns by index.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), "");
			this.caption = (string)JanusLayoutReader.GetPropertyValue(reader, "Caption", typeof(string), "");
			this.dataMember = (string)JanusLayoutReader.GetPropertyValue(reader, "DataMember", typeof(string), "");
			ArrayList old = new ArrayList(this.columns);
			this.columns.Clear();
			int i = 0;
			PropertyValue value = reader["Column" + i];
			while (value != null)
			{
				JanusLayoutReader item = value.GetLayoutReader();
				string columnKey = (string)JanusLayoutReader.GetPropertyValue(item, "Key", typeof(string), "");
				GridEXColumn column = null;
				foreach (GridEXColumn c in old)
				{
					if (c.Key == columnKey)
						column = c;
				}
				if (column == null)
				{
					string typeName = (string)JanusLayoutReader.GetPropertyValue(item, "Type", typeof(string), "");
					Type type = typeName.Length > 0 ? Type.GetType(typeName) : null;
					column = new GridEXColumn(columnKey, columnKey, (string)JanusLayoutReader.GetPropertyValue(item, "DataMember", typeof(string), ""),
						type == null ? typeof(string) : type, (bool)JanusLayoutReader.GetPropertyValue(item, "Bound", typeof(bool), false));
				}
				this.columns.Add(column);
				value.DeserializeObject(column);
				i++;
				value = reader["Column" + i];
			}
			this.sortKeys.Clear();
			reader.DeserializeObject("SortKeys", this.sortKeys);
			this.groups.Clear();
			i = 0;
			value = reader["Group" + i];
			while (value != null)
			{
				int index = (int)value.GetValue(typeof(int));
				SortOrder order = (SortOrder)JanusLayoutReader.GetPropertyValue(reader, "GroupSortOrder" + i, typeof(SortOrder), SortOrder.Ascending);
				if (index >= 0 && index < this.columns.Count)
					this.groups.Add(new GridEXGroup(this.columns[index], order));
				i++;
				value = reader["Group" + i];
			}
			GridEXFilterCondition condition = null;
			value = reader[bk.a("\u001C36.?(\u001954>3.354")];
			if (value != null)
			{
				condition = new GridEXFilterCondition();
				condition.cwd = this;
				value.DeserializeObject(condition);
				condition.cwd = null;
			}
			this.ApplyFilter(condition);
			this.formatConditions.Clear();
			reader.DeserializeObject("FormatConditions", this.formatConditions);
			this.storedFilters.Clear();
			reader.DeserializeObject("StoredFilters", this.storedFilters);
			reader.DeserializeObject("ChildTables", this.childTables);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			if (this.key.Length > 0)
				writer.AddValue("Key", this.key);
			if (this.caption.Length > 0)
				writer.AddValue("Caption", this.caption);
			if (this.dataMember.Length > 0)
				writer.AddValue("DataMember", this.dataMember);
			for (int i = 0; i < this.columns.Count; i++)
				writer.AddValue("Column" + i, this.columns[i]);
			if (this.sortKeys.Count > 0)
				writer.AddValue("SortKeys", this.sortKeys);
			for (int i = 0; i < this.groups.Count; i++)
			{
				writer.AddValue("Group" + i, this.groups[i].Column.Index);
				if (this.groups[i].SortOrder != SortOrder.Ascending)
					writer.AddValue("GroupSortOrder" + i, this.groups[i].SortOrder);
			}
			if (this.filterCondition != null)
				writer.AddValue(bk.a("\u001C36.?(\u001954>3.354"), this.filterCondition);
			if (this.formatConditions.Count > 0)
				writer.AddValue("FormatConditions", this.formatConditions);
			if (this.storedFilters.Count > 0)
				writer.AddValue("StoredFilters", this.storedFilters);
			if (this.childTables.Count > 0)
				writer.AddValue("ChildTables", this.childTables);
		}

		#endregion
	}
}
