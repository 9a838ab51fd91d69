using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Members the other GridEX parts call and none of them defines: moving between rows and
	/// cells, the images and texts the grid draws with.
	/// </summary>
	public partial class GridEX
	{
		/// <summary>
		/// Whether position can become the current row: -3 (none), the filter row (-2) when
		/// filtering is on, the new row (-1) when it is shown, or a row in the list.
		/// </summary>
		private bool CanMoveToRow(int position)
		{
			if (position == emptyCurrentRow)
				return true;
			if (position == filterRowPosition)
				return this.filterMode != FilterMode.None && this.rootTable != null;
			if (position == newTopRowPosition)
				return this.rootTable != null && this.rootTable.HasAddNewOption;
			int count = this.dataManager != null && this.dataManager.GetRows() != null ? this.dataManager.GetRows().ListDisplayCount : this.rowCount;
			return position >= 0 && position < count;
		}

		/// <summary>
		/// Makes the row at position current (-3 clears the current row). False when the row
		/// could not be reached or the move was refused.
		/// </summary>
		internal bool MoveToRow(int position)
		{
			if (!this.CanMoveToRow(position))
				return false;
			// Leaving a row ends its edit and commits it first (not while the grid moves itself);
			// a refused commit keeps the grid where it is.
			if (!this.ciu && this.currentRow != null && position != this.Row && !this.UpdateData())
				return false;
			// A commit that filtered the rows (the filter row's) can leave position past the
			// shorter list: the last row is taken then, as MoveToColumn does.
			if (position >= 0 && !this.CanMoveToRow(position))
				position = this.RowCount - 1;
			if (position == emptyCurrentRow || this.dataManager == null || this.dataManager.GetRows() == null)
			{
				this.SetCurrentRow(null);
				return position == emptyCurrentRow;
			}
			InternalRow record = this.dataManager.GetRows()[position];
			if (record == null)
				return false;
			GridEXRow row = this.g(record);
			bool moved = this.currentRow != row;
			// The old and the new current row are drawn again (their focus frames).
			this.invalidateRow(this.currentRow);
			this.invalidateRow(row);
			this.SetCurrentRow(row);
			if (this.currentRow != row)
				return false;
			// The record navigator shows the new current record, as a move through MoveToColumn does.
			if (this.awr != null)
				this.awr.b(record.BoundIndex);
			if (moved)
			{
				// A move with no Shift or Ctrl held takes the selection to the new row (those keys
				// leave it to the caller, a commit putting its row back keeps it); the binding position follows the row, as MoveToColumn
				// makes it do, and the row is scrolled into view.
				if (this.selectedItems.Count > 0 && !this.ciu && Control.ModifierKeys == Keys.None)
					this.refreshSelection();
				if (this.currencyManager != null && this.confirmSelection && row.Table == this.rootTable && record.BoundIndex >= 0 && this.currencyManager.Position != record.BoundIndex)
				{
					this.ignorePositionChanged = true;
					try { this.currencyManager.Position = record.BoundIndex; }
					finally { this.ignorePositionChanged = false; }
				}
				this.EnsureVisible(position);
				this.OnCurrentCellChanged(EventArgs.Empty);
			}
			return true;
		}

		/// <summary>
		/// Makes the first visible selectable column of the current row's table current.
		/// </summary>
		private void af()
		{
			if (this.currentRow == null || this.currentRow.Table == null)
			{
				this.currentColumn = null;
				return;
			}
			if (this.currentColumn != null && this.currentColumn.Table == this.currentRow.Table && this.currentColumn.Visible)
				return;
			foreach (GridEXColumn column in this.currentRow.Table.Columns.GetColumnsInPosition())
			{
				if (column.Visible && column.Selectable && !column.ActAsSelector)
				{
					this.currentColumn = column;
					return;
				}
			}
			this.currentColumn = null;
		}

		/// <summary>
		/// Whether item is the cell of a selector (check box) column.
		/// </summary>
		private bool IsRowSelector(LayoutItem item)
		{
			return item != null && item.Column != null && item.Column.ActAsSelector;
		}

		/// <summary>
		/// The last visible column of row's table as shown.
		/// </summary>
		private GridEXColumn GetLastVisibleColumn(GridEXRow row)
		{
			if (row == null || row.Table == null)
				return null;
			GridEXColumn last = null;
			foreach (GridEXColumn column in row.Table.Columns.GetColumnsInPosition())
			{
				if (column.Visible && column.Selectable)
					last = column;
			}
			return last;
		}

		/// <summary>
		/// The image list that cells, headers and bound images take their images from.
		/// </summary>
		private ImageList GetBoundImages()
		{
			if (this.clh == ImageSource.ExternalImageList)
				return this.cip;
			return this.internalImageList;
		}

		/// <summary>
		/// Marks the current row changed when one of its cells holds an edit, so a row that
		/// becomes current untouched (after a delete) stays unchanged.
		/// </summary>
		private void SetDataChanged()
		{
			if (this.currentRow == null)
				return;
			foreach (GridEXCell cell in this.currentRow.Cells)
			{
				if (cell.DataChanged)
				{
					this.DataChanged = true;
					return;
				}
			}
		}

		/// <summary>
		/// Repaints row, whose data-changed state may have changed (its cells set that state).
		/// </summary>
		private void SetDataChangedInternal(GridEXRow row)
		{
			if (row != null)
				this.invalidateRow(row);
		}

		/// <summary>
		/// Expands a collapsed group row and collapses an expanded one.
		/// </summary>
		private void ToggleGroupExpanded(InternalRow row)
		{
			if (row == null)
				return;
			GridEXRow gridRow = this.g(row);
			gridRow.Expanded = !gridRow.Expanded;
			this.InvalidateRecords();
		}
	
		/// <summary>
		/// Moves to row and to its first selectable cell from column on (through Col); false when
		/// the row cannot be reached.
		/// </summary>
		private bool FindNextVisibleCell(int row, int column)
		{
			if (!this.CanMoveToRow(row) || !this.MoveToRow(row))
				return false;
			this.Col = column;
			return this.currentColumn != null;
		}

		private void EnsureCurrentColumn(GridEXColumn column)
		{
			if (column != null && this.currentRow != null && column.Table == this.currentRow.Table && column.Visible)
				this.CurrentColumn = column;
			else
				this.af();
		}

		private void EnsureCurrentColumn(int row, GridEXColumn column)
		{
			if (this.CanMoveToRow(row) && this.MoveToRow(row))
				this.EnsureCurrentColumn(column);
		}

		/// <summary>
		/// Keeps the painted area in step with the scroll position.
		/// </summary>
		private void UpdateClippingBoundsValue()
		{
			this.clipRectangle = this.ClientRectangle;
		}

		/// <summary>
		/// Whether a theme is forced on the styles: no theme is open, so never.
		/// </summary>
		private bool IsThemeForced()
		{
			return false;
		}

		/// <summary>
		/// The name of the theme colour scheme: empty, as no theme is open.
		/// </summary>
		private string GetColorScheme()
		{
			return "";
		}

		private Appearance GetGroupByBoxAppearance()
		{
			return Appearance.Flat;
		}

		private Appearance GetGroupByBoxBorderAppearance()
		{
			return Appearance.Flat;
		}

		/// <summary>
		/// The width of the rows' fixed head: the row headers, and the check boxes of a selector
		/// column, which are drawn after the cells.
		/// </summary>
		private int GetRowHeaderWidth()
		{
			return this.IsDrawingRowHeaders() || this.ShowCheckBoxes() ? 16 : 0;
		}

		/// <summary>
		/// Whether rows show check boxes: a column of the current table acts as row selector.
		/// </summary>
		private bool ShowCheckBoxes()
		{
			GridEXTable table = this.rootTable;
			if (table == null)
				return false;
			foreach (GridEXColumn column in table.Columns)
			{
				if (column.ActAsSelector && column.Visible)
					return true;
			}
			return false;
		}

		private bool IsNewRowVisible()
		{
			return this.rootTable != null && this.rootTable.HasAddNewOption;
		}

		/// <summary>
		/// The number of filter rows shown (one when filtering is on).
		/// </summary>
		private int FilterRowCount
		{
			get { return this.filterMode != FilterMode.None && this.rootTable != null ? 1 : 0; }
		}

		/// <summary>
		/// Saves the grid's settings (options and filter row values) into writer.
		/// </summary>
		private void storeSetting(JanusLayoutWriter writer)
		{
			this.h(writer);
			for (int i = 0; i < this.formatStyles.Count; i++)
				writer.AddValue("FormatStyle" + i, this.formatStyles[i]);
			if (this.rootTable != null)
				writer.AddValue("RootTable", this.rootTable);
			this.g(writer);
		}

		/// <summary>
		/// Reads the grid's settings back (options, predefined styles, filter row values).
		/// </summary>
		private void LoadSetting(JanusLayoutReader reader, PersistenceMode mode)
		{
			this.d(reader);
			this.b(reader);
			if ((mode & PersistenceMode.FormatStyles) != 0)
			{
				this.formatStyles.Clear();
				for (PropertyValue style = reader["FormatStyle0"]; style != null; style = reader["FormatStyle" + this.formatStyles.Count])
					this.formatStyles.Add((GridEXFormatStyle)style.GetValue(typeof(GridEXFormatStyle)));
			}
			PropertyValue table = reader["RootTable"];
			if ((mode & PersistenceMode.TableStructure) != 0 && table != null && this.rootTable != null)
				table.DeserializeObject(this.rootTable);
			this.c(reader);
		}
	
		/// <summary>
		/// The built-in texts as layout XML, the form the designer saves them in.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string BuiltInTextsData
		{
			get
			{
				JanusLayoutWriter writer = new JanusLayoutWriter();
				((IJanusXmlLayoutsSupport)this.builtInTexts).Serialize(writer);
				return writer.ToString();
			}
			set
			{
				this.builtInTexts.Reset();
				if (value != null && value.Length > 0)
					((IJanusXmlLayoutsSupport)this.builtInTexts).Deserialize(JanusLayoutReader.FromString("<BuiltInTexts>" + value + "</BuiltInTexts>"));
			}
		}
	
		/// <summary>
		/// Attaches the handler that follows the currency manager's position.
		/// </summary>
		private void SetUpdateFocusDataBinding()
		{
			if (this.currencyManager != null)
			{
				this.currencyManager.PositionChanged -= new EventHandler(a);
				this.currencyManager.PositionChanged += new EventHandler(a);
			}
		}

		/// <summary>
		/// Rebuilds the displayed rows from the row lists.
		/// </summary>
		private void RefreshRows()
		{
			if (this.dataManager != null && this.dataManager.GetRows() != null)
				this.dataManager.GetRows().MakeList();
			this.InvalidateRecords();
		}

		private void RefreshFocusRect()
		{
			if (this.currentRow != null)
				this.invalidateRow(this.currentRow);
		}

		private void InvalidateRowInternal(bool all)
		{
			if (all || this.currentRow == null)
				this.Invalidate();
			else
				this.invalidateRow(this.currentRow);
		}

		/// <summary>
		/// Keeps the first row shown within the rows.
		/// </summary>
		private void RecreatePositionFirstRow()
		{
			if (this.firstRow >= this.rowCount)
				this.firstRow = this.rowCount - 1;
			if (this.firstRow < 0)
				this.firstRow = 0;
		}

		private void ScrollToRow(int row)
		{
			this.FirstRow = row;
		}

		/// <summary>
		/// Sets the scroll bars from the layout.
		/// </summary>
		private void SetScrollBarValues()
		{
			if (!this.IsHandleCreated || this.rootTable == null)
				return;
			using (Graphics graphics = this.CreateGraphics())
				this.CalculateScrollBars(graphics);
		}

		/// <summary>
		/// How many rows fit below the headers.
		/// </summary>
		private int ComputeAvailableVisibleRows()
		{
			using (Graphics graphics = this.CreateGraphics())
			{
				int rowHeight = Math.Max(1, this.GetRowHeight(graphics));
				return Math.Max(1, (this.ClientRectangle.Bottom - this.rowsTop) / rowHeight);
			}
		}

		/// <summary>
		/// Whether element belongs to a row its table's filter leaves out.
		/// </summary>
		private bool IsFilteredOut(LayoutItem element)
		{
			if (element == null || element.Owner == null || element.Owner.GridEXRow == null)
				return false;
			GridEXRow row = element.Owner.GridEXRow;
			if (row.RowType != RowType.Record || row.Table == null || row.Table.FilterCondition == null)
				return false;
			return !row.Table.FilterCondition.a(row.LogicalRow);
		}

		/// <summary>
		/// Images of the grid's glyph strip (expand boxes, filter button...). Missing art: a blank
		/// placeholder of the glyph size.
		/// </summary>
		private Image GetImageFromList(int index)
		{
			return new Bitmap(16, 16);
		}

		private GridEXFormatStyle CalcGroupByBoxInfoFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle header = this.CreateHeaderFormatStyle(table);
			GridEXFormatStyle style = header.Combine(this.groupByBoxInfoFormatStyle);
			header.Release();
			return style;
		}

		/// <summary>
		/// Asks the ExpandingRow handlers whether row may expand.
		/// </summary>
		internal bool OnRowExpanding(InternalRow row)
		{
			RowActionCancelEventArgs e = new RowActionCancelEventArgs(this.g(row));
			this.OnExpandingRow(e);
			return !e.Cancel;
		}

		internal bool OnRowCollapsing(InternalRow row)
		{
			RowActionCancelEventArgs e = new RowActionCancelEventArgs(this.g(row));
			this.OnCollapsingRow(e);
			return !e.Cancel;
		}

		/// <summary>
		/// Clears the selection.
		/// </summary>
		/// <summary>
		/// SelectionMode.Default selects one row at a time, like SingleSelection.
		/// </summary>
		private bool IsSingleSelection
		{
			get { return this.selectionMode == SelectionMode.Default || this.selectionMode == SelectionMode.SingleSelection; }
		}

		internal void ad()
		{
			foreach (GridEXSelectedItem item in this.selectedItems)
				if (item.rowData != null)
					item.rowData.SetSelected(false);
			this.selectedItems.ClearInternal();
			this.invalidateAllSelection();
			if (!this.cix)
				this.OnSelectionChanged(EventArgs.Empty);
		}
	
		private RowConfiguration RootConfiguration()
		{
			return this.dataManager == null ? null : this.dataManager.ConfigurationInternal;
		}
	
		/// <summary>
		/// The wheel over an editor scrolls the grid.
		/// </summary>
		private void EditControl_MouseWheel(object sender, MouseEventArgs e)
		{
			this.OnMouseWheel(GridUtilities.TranslateMouseEventArgs((Control)sender, this, e));
		}

		/// <summary>
		/// A key in the editor hides the cell tool tip.
		/// </summary>
		private void EditControl_OnKeyDown(object sender, EventArgs e)
		{
			this.J();
		}

		/// <summary>
		/// Refuses a text that is not in the current column's value list when the column is
		/// limited to it.
		/// </summary>
		private void EditControl_ValidateString(object sender, Janus.Windows.GridEX.EditControls.ValidateStringEventArgs e)
		{
			GridEXColumn column = this.currentColumn;
			if (column == null || !column.HasValueList || !column.LimitToList || e.Text == null || e.Text.Length == 0)
				return;
			foreach (GridEXValueListItem item in column.ValueList)
			{
				if (string.Compare(item.Text, e.Text, true) == 0)
					return;
			}
			e.Cancel = true;
		}
	
		private GridEXLayoutManager layoutManager;

		internal GridEXLayoutManager GetLayoutManager()
		{
			if (this.layoutManager == null)
				this.layoutManager = new GridEXLayoutManager(this);
			return this.layoutManager;
		}
	
		private GridColorScheme screenColors;

		/// <summary>
		/// The colours items are painted with on screen: the grid's font, grid line colour and
		/// line style.
		/// </summary>
		private GridColorScheme GetScreenColorScheme()
		{
			if (this.screenColors == null)
				this.screenColors = new GridColorScheme();
			this.screenColors.Font = this.Font;
			this.screenColors.GridLineColor = this.ckl.IsEmpty ? SystemColors.ControlDark : this.ckl;
			this.screenColors.LineStyle = this.ckn == GridLineStyle.Default ? GridLineStyle.Solid : this.ckn;
			return this.screenColors;
		}
	
		internal void OnRowExpanded(InternalRow row)
		{
			this.OnRowExpanded(new RowActionEventArgs(this.g(row)));
		}

		internal void OnRowCollapsed(InternalRow row)
		{
			this.OnRowCollapsed(new RowActionEventArgs(this.g(row)));
		}
	
		private void MoveToFirstRecord(int position)
		{
			if (this.MoveToRow(position))
				this.af();
		}

		/// <summary>
		/// Expands the group row so its records show.
		/// </summary>
		private void ExpandInternalGroup(InternalRow row)
		{
			if (row == null)
				return;
			row.Expanded = true;
			this.InvalidateRecords();
		}

		/// <summary>
		/// The column to move to on row: the first visible selectable column of its table.
		/// </summary>
		private GridEXColumn GetDefaultColumnForRow(GridEXRow row)
		{
			if (row == null || row.Table == null)
				return null;
			foreach (GridEXColumn column in row.Table.Columns.GetColumnsInPosition())
			{
				if (column.Visible && column.Selectable)
					return column;
			}
			return null;
		}

		/// <summary>
		/// The current column when it belongs to row's table, else the row's default column.
		/// </summary>
		private GridEXColumn GetCurrentColumnForRow(GridEXRow row)
		{
			if (this.currentColumn != null && row != null && this.currentColumn.Table == row.Table)
				return this.currentColumn;
			return this.GetDefaultColumnForRow(row);
		}

		/// <summary>
		/// A row that is not current shows the values its data source now holds.
		/// </summary>
		private void SetNonCurrentDataBound(GridEXRow row)
		{
			if (row != null && row != this.currentRow)
				row.ClearCellCaches();
		}
	
		/// <summary>
		/// Makes item's row and column current (the row selected when select is set). False when
		/// the row could not become current. A Ctrl-click in a multiple selection leaves the
		/// selection to the caller, which adds the row to it or takes it out.
		/// </summary>
		private bool a(LayoutItem item, bool select)
		{
			if (item == null || item.Owner == null)
				return false;
			int position = item.Owner.Position;
			if (position == emptyCurrentRow || !this.CanMoveToRow(position) || !this.AcceptEdit() || !this.MoveToRow(position))
				return false;
			if (item.Column != null)
				this.MoveToColumn(position, item.Column);
			if (select && position >= 0 && (this.IsSingleSelection || Control.ModifierKeys != Keys.Control))
			{
				this.cix = true;
				this.ad();
				this.cix = false;
				this.selectPosition(position);
			}
			return true;
		}

		/// <summary>
		/// Places the gaps between the card columns (cjp) for cards of width: filled when painted,
		/// hit to size the cards and drawn as lines while sizing. cji stays as it is.
		/// </summary>
		private void UpdateCardWidth(int width)
		{
			ArrayList gaps = new ArrayList();
			for (int x = width + this.cardSpacing; x < this.ClientRectangle.Width; x += width + this.cardSpacing)
				gaps.Add(new Rectangle(x, 0, this.cardSpacing, Math.Max(this.ClientRectangle.Height, this.cardsHeight + this.cardSpacing * 2)));
			this.cjp = (Rectangle[])gaps.ToArray(typeof(Rectangle));
		}
	
		/// <summary>
		/// Reads the predefined style kept under key into style.
		/// </summary>
		private void a(JanusLayoutReader reader, string key, GridEXFormatStyle style)
		{
			PropertyValue value = reader[key];
			if (value != null && style != null)
				value.DeserializeObject(style);
		}
	
		/// <summary>
		/// The rows were rebuilt from the data source: the layout is made again.
		/// </summary>
		internal void NotifyReset()
		{
			this.layoutValid = false;
			this.InvalidateRecords();
		}

		/// <summary>
		/// The rows were made again: their formatting is redone when they are next shown, and a
		/// selected item whose row left the lists takes its record's new row.
		/// </summary>
		internal void FormatAllRowsFast(int count)
		{
			if (this.rowCache != null)
				this.rowCache.InvalidateFormatting();
			foreach (GridEXSelectedItem item in this.selectedItems)
			{
				InternalRow row = item.rowData != null && item.rowData.RowsOwner == null ? this.RootConfiguration().FindRecord(item.rowData.Data) : null;
				if (row != null)
				{
					item.rowData = row;
					row.SetSelected(true);
				}
			}
		}

		/// <summary>
		/// Makes the row at the currency manager's position current.
		/// </summary>
		internal void UpdateCurrentRow(CurrencyManager currencyManager)
		{
			if (currencyManager != null && currencyManager == this.currencyManager)
				this.a(currencyManager, EventArgs.Empty);
		}
	
		/// <summary>
		/// Whether the current row's changed flag may change to value: it always may.
		/// </summary>
		private bool OnWatchForUpdateData(bool value)
		{
			return true;
		}

		private void BeginEditMode()
		{
			if (this.currentRow != null && this.currentColumn != null)
				this.startEditing(false, '\0', false);
		}

		/// <summary>
		/// Whether position is a row of the list (so the list can be rebound to it).
		/// </summary>
		private bool Indexable(int position)
		{
			return position >= 0 && this.CanMoveToRow(position);
		}

		/// <summary>
		/// Takes row out of the grid's rows.
		/// </summary>
		private void RemoveRow(GridEXRow row, bool release)
		{
			if (row != null && release && row != this.currentRow)
				row.Release();
		}

		internal bool IsRightToLeft()
		{
			return this.RightToLeft == RightToLeft.Yes;
		}

		/// <summary>
		/// Gives each group without a header caption its column's caption.
		/// </summary>
		private void EnsureGroupsHaveCaptions()
		{
			foreach (GridEXTable table in this.tables)
			{
				foreach (GridEXGroup group in table.Groups)
				{
					if (group.HeaderCaption.Length == 0 && group.Column != null)
						group.HeaderCaption = group.Column.Caption;
				}
			}
		}

		private void AddRowsCollectionIfNeeded()
		{
			if (this.rowCache == null)
				this.rowCache = new RowCache(this);
		}

		private void OnCurrentEditRowChanged(GridEXRow row, bool refresh)
		{
			if (refresh && row != null)
				this.invalidateRow(row);
		}

		/// <summary>
		/// The text box of the cell editor, when it shows one.
		/// </summary>
		private Control EditTextBox
		{
			get { return this.currentEditControl == null ? null : this.currentEditControl.EditControl; }
		}

		/// <summary>
		/// Saves the grid's structure and settings for a layout.
		/// </summary>
		private void store(JanusLayoutWriter writer, GridEXLayout layout)
		{
			layout.LayoutProvider = PersistenceMode.All;
		}

		/// <summary>
		/// Applies the settings of a loaded layout.
		/// </summary>
		private void FillLayout(JanusLayoutReader reader)
		{
			this.LoadSetting(reader, PersistenceMode.All);
			this.InvalidateRecords();
		}
	
		/// <summary>
		/// The conditions of table changed: its rows are formatted again.
		/// </summary>
		internal void ApplyFormatConditions(GridEXTable table)
		{
			if (this.rowCache != null)
				this.rowCache.InvalidateFormatting();
			this.InvalidateRecords();
		}

		/// <summary>
		/// Starts a new record on the new-record row: its list makes the object it will add.
		/// </summary>
		internal void BeginNewRecord(GridEXRow row, bool fromCode)
		{
			if (row == null || row.LogicalRow == null || row.LogicalRow.Data != null)
				return;
			ChildTableRows rows = row.LogicalRow.GetTableRows();
			if (rows != null)
				row.LogicalRow.SetDataRow(rows.NewItem());
		}

		/// <summary>
		/// Takes a released row out of the row cache.
		/// </summary>
		internal void ReleaseRow(GridEXRow row)
		{
			if (this.rowCache != null)
				this.rowCache.Remove(row);
		}

		/// <summary>
		/// Whether a typed character is taken by the incremental search (IncrementalSearchMode set).
		/// </summary>
		private bool IsSearchKey(char key)
		{
			return this.cpd != IncrementalSearchMode.None && this.ProcessIncrementalSearch(key);
		}

		private void ScrollDownToRow(int row)
		{
			this.FirstRow = row - this.ComputeAvailableVisibleRows() + 1;
		}

		/// <summary>
		/// Whether cell belongs to a frozen column.
		/// </summary>
		private bool IsFrozenCell(LayoutItem cell)
		{
			return cell != null && cell.Column != null && cell.Column.Position < this.FrozenColumnsDrawingArea;
		}

		/// <summary>
		/// Filters the rows again with the tables' conditions.
		/// </summary>
		private void ApplyFilter()
		{
			if (this.rootTable != null)
				this.rootTable.ApplyFilter(this.rootTable.FilterCondition);
		}

		private void AdjustTableLayout()
		{
			if (this.rootTable != null)
				this.rootTable.AdjustAutomaticLayout();
		}

		/// <summary>
		/// The grid's settings as layout XML.
		/// </summary>
		private string SerializeLayout(PersistenceMode mode)
		{
			JanusLayoutWriter writer = new JanusLayoutWriter();
			this.storeSetting(writer);
			// Under the empty key, as LayoutData's setter reads it back.
			GridEXLayout layout = new GridEXLayout();
			JanusLayoutWriter.StoreInLayout(string.Empty, writer, layout);
			return layout.LayoutString;
		}

		/// <summary>
		/// Lays out the one card of the single card view: the first row's (the current row's),
		/// CardWidth wide; the vertical bar scrolls a card taller than the client area and the
		/// horizontal bar moves through the records.
		/// </summary>
		private void CalculateSingleCardBounds(Graphics graphics)
		{
			this.layoutValid = true;
			if (this.cards == null)
				this.cards = new CardList();
			this.cards.Clear();
			this.cjp = new Rectangle[0];
			this.cardsHeight = 0;
			if (this.dataManager == null || this.rootTable == null)
				return;
			RowManager list = this.dataManager.GetRows();
			list.SetCursor(this.firstRow);
			if (list.GetCursorRow() != null)
			{
				GridEXRow row = this.g(list.GetCursorRow());
				this.FormatRow(row, false);
				GridEXFormatStyle captionStyle = this.CreateCardCaptionFormatStyle();
				GridEXFormatStyle cardStyle = this.CreateAlternatingRowFormatStyle(this.rootTable, row.LogicalRow.BoundIndex);
				GridEXFormatStyle rowStyle = this.CreateAlternatingRowFormatStyle(this.rootTable, row.LogicalRow.BoundIndex);
				LayoutCard card = this.CreateCard(graphics, false, row, captionStyle, cardStyle, rowStyle, this.CardWidth);
				rowStyle.Release();
				cardStyle.Release();
				card.Location = new Point(this.cardSpacing, this.cardSpacing);
				this.cards.Add(card);
				this.cards.VisibleCount = 1;
				this.cardsHeight = card.GetHeight();
			}
			this.VScrollBar = this.cardsHeight + this.cardSpacing * 2 > this.ClientRectangle.Height;
			if (this.VScrollBar)
				this.SetVerticalScrollValues(0, this.cardsHeight + this.cardSpacing * 2, this.ClientRectangle.Height, this.currentDocumentY);
			else
				this.currentDocumentY = 0;
			this.HScrollBar = this.rowCount > 1;
			if (this.HScrollBar)
				this.SetHorizontalScrollValues(0, this.rowCount - 1, 1, this.firstRow);
		}

		private GridEXFormatStyle CreateCardCaptionFormatStyle()
		{
			GridEXFormatStyle header = this.CreateHeaderFormatStyle(this.rootTable);
			GridEXFormatStyle style = header.Combine(this.cardCaptionFormatStyle);
			header.Release();
			return style;
		}

		/// <summary>
		/// A card of row: its caption and a cell per visible column, one under the other.
		/// </summary>
		private LayoutCard CreateCard(Graphics graphics, bool forPrint, GridEXRow row, GridEXFormatStyle captionStyle, GridEXFormatStyle cardStyle, GridEXFormatStyle rowStyle, int width)
		{
			GridEXTable table = row.Table != null ? row.Table : this.rootTable;
			int lineHeight = (int)Math.Ceiling(rowStyle.GetFont(this.Font).GetHeight(graphics)) + 5;
			int captionWidth = Math.Max(1, width / 3);
			LayoutRow owner = new LayoutRow(table, LayoutRowType.DataRow);
			owner.GridEXRow = row;
			owner.Position = row.Position;
			int y = 0;
			LayoutItem caption = new LayoutItem(LayoutItemType.CardCaption, owner, null, new Rectangle(0, y, width, lineHeight));
			owner.Items.Add(caption);
			y += lineHeight;
			foreach (GridEXColumn column in table.Columns.GetColumnsInPosition())
			{
				if (!column.Visible)
					continue;
				owner.Items.Add(new LayoutItem(LayoutItemType.CardHeader, owner, column, new Rectangle(0, y, captionWidth, lineHeight)));
				owner.Items.Add(new LayoutItem(LayoutItemType.CardCell, owner, column, new Rectangle(captionWidth, y, width - captionWidth, lineHeight)));
				y += lineHeight;
			}
			owner.Height = y;
			owner.Bounds = new Rectangle(0, 0, width, y);
			LayoutCard card = new LayoutCard(row.LogicalRow, new Size(width, y));
			card.GridEXRow = row;
			foreach (LayoutItem item in owner.Items)
				card.Items.Add(item);
			return card;
		}
	
		/// <summary>
		/// Selects the row at position and gives its selected item.
		/// </summary>
		internal GridEXSelectedItem p(int position)
		{
			GridEXSelectedItem added = this.addItemToSelection(position);
			if (added != null)
				return added;
			foreach (GridEXSelectedItem item in this.selectedItems)
			{
				if (item.rowData != null && item.rowData.Position == position)
					return item;
			}
			return null;
		}
	
		/// <summary>
		/// The mouse went down: a card edge or header starts a resize or a header press (sort,
		/// drag); a cell selects its row and becomes current.
		/// </summary>
		private void c(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!this.Focused)
				this.Focus();
			this.cho = e.Button;
			if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
				return;
			if (this.TryBeginCardResize(e))
				return;
			if (this.TryBeginHeaderMouseDown(e))
				return;
			int expandRow = this.h(e.X, e.Y);
			if (expandRow >= 0)
			{
				GridEXRow row = this.GetRow(expandRow);
				row.Expanded = !row.Expanded;
				return;
			}
			LayoutItem item = this.GetColumnAtPoint(e.X, e.Y);
			if (item == null || item.ItemType == LayoutItemType.None || item.Owner == null)
				return;
			// A cell's button makes its cell current and is pressed: a drop-down arrow or a spinner
			// arrow acts on the cell's editor, a column button clicks when released over it.
			if (e.Button == MouseButtons.Left && (item.ItemType == LayoutItemType.CellColumnButton || item.ItemType == LayoutItemType.CellDropDownButton || item.ItemType == LayoutItemType.CellUpButton || item.ItemType == LayoutItemType.CellDownButton))
			{
				if (this.currentEditControl == null || this.currentRow != item.Owner.GridEXRow || this.currentColumn != item.Column)
				{
					if (!this.a(item, true))
						return;
					// The edit starts without the click's own opening: the arrow's press below opens the drop-down.
					if (item.ItemType != LayoutItemType.CellColumnButton)
						this.startEditing(false, '\0', false);
				}
				this.MouseDownElement = item;
				return;
			}
			this.SelectItem(item, e.Button, false);
		}

		/// <summary>
		/// A header press that may become a drag: the drag starts once the mouse leaves the
		/// drag box around (x, y).
		/// </summary>
		private void a(int x, int y)
		{
			Size size = SystemInformation.DragSize;
			this.chd = true;
			this.che = new Rectangle(x - size.Width / 2, y - size.Height / 2, size.Width, size.Height);
		}

		/// <summary>
		/// Starts dragging the pressed header once the mouse left the drag box.
		/// </summary>
		private void a(Point point)
		{
			if (this.pressedHeader == null || this.che.Contains(point))
				return;
			using (Graphics graphics = this.CreateGraphics())
				this.dragHeader = this.CreateDragHeader(graphics, this.pressedHeader, point.X, point.Y);
			this.cia = true;
			this.dragHeader.Move();
		}

		/// <summary>
		/// Formats the record's row before it is handed out.
		/// </summary>
		private void a(InternalRow record)
		{
			GridEXRow row = this.g(record);
			if (row != null)
				this.FormatRow(row, false);
		}

		/// <summary>
		/// Presses or releases a header button (header buttons are not laid out here).
		/// </summary>
		private void HandleHeaderButtons(LayoutItem button, bool pressed)
		{
			if (button != null)
			{
				button.IsPressed = pressed;
				this.invalidateRow(button);
			}
		}

		/// <summary>
		/// A double click on a card caption expands or collapses the card.
		/// </summary>
		private void ProcessCardCaption(InternalRow row)
		{
			if (row != null && this.cjq)
			{
				row.SetCardExpanded(!row.GetCardExpanded());
				this.InvalidateRecords();
			}
		}
	
		internal void invalidateRow(GridEXRow row, bool all)
		{
			if (all)
				this.InvalidateRecords();
			else
				this.invalidateRow(row);
		}

		internal void SetExpanded(InternalRow row, bool expanded)
		{
			if (row == null)
				return;
			row.Expanded = expanded;
			this.InvalidateRecords();
		}

		/// <summary>
		/// The control the grid's default font comes from (its parent).
		/// </summary>
		private Control c()
		{
			return this.Parent;
		}

		private GridEXPopupMenu gridEXPopupMenu;
		private ManualFilterItems manualFilterItems;
	}
}
