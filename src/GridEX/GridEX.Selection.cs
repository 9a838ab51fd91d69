/*
 * Part of the grid control that brings rows and cells into view, works out which row should be
 * drawn first, keeps the selection list in step with row flags and repaint regions, and starts
 * in-place editing of record cells and filter-row cells. Scrolling and editing read the laid-out
 * rows (visibleRows, headerRows) in table view or the laid-out cards in card view. Many methods
 * therefore call RecalcRowCount until layoutValid is true before reading those lists. Selection
 * changes raise SelectionChanged unless cix is set, which refreshSelection uses to send a single
 * event for a batch of changes. Editing reuses one cached EditControlHost, which becomes
 * currentEditControl and is added to Controls.
 */
namespace Janus.Windows.GridEX
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Janus.Windows.GridEX.EditControls;
	using Janus.Windows.GridEX.Internal;
    using Janus.Windows.Common;
    using Janus.Windows.Common.Layouts;

#pragma warning disable 0618
    public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
    {
		#region Internal
            /// <summary>
            /// Scrolls so that the row at rowIndex is on screen and, in card view, so that the card
            /// cell for column is fully visible. An index outside 0 to rowCount-1 does nothing.
            /// </summary>
            private void ensureCellVisible(int rowIndex, GridEXColumn column) {
                if (rowIndex < 0 || rowIndex >= rowCount) {
                    return;
                }
                // Row and card lists are only read once the layout is valid, so layout is
                // recalculated until it is.
                while (!layoutValid) {
                    RecalcRowCount();
                }
                // A target above the first shown row becomes the new first row. A target below it
                // goes through moveVertical, which in card view works out a first row that keeps
                // the target on screen.
                if (!IsRowVisible_CardView(rowIndex)) {
                    if (rowIndex < firstRow) {
                        FirstRow = rowIndex;
                    }
                    else {
                        moveVertical(rowIndex);
                    }
                }
                // Moving to the row's first editable column also resets the vertical document
                // offset to 0, so the leftmost, topmost part is shown.
                if (column != null && column.Visible) {
                    if (column == getFirstEditableColumn(currentRow) && DocumentY != 0)
                        SetDocumentY(0);
                    // Columns that belong to another grid are only used to find the row; no cell
                    // scrolling happens for them.
                    if (column.Table.GridEX != this)
                        return;
                    // Only the card showing rowIndex is checked, and only its card cell for this
                    // column, so at most one cell adjusts DocumentY.
                    foreach (LayoutCard headerSpace in cards){
                        if (headerSpace.GetRowIndex() == rowIndex){
                            foreach (LayoutItem cell in headerSpace.Items){
                                if (cell.ItemType == LayoutItemType.CardCell && cell.Column == column) {
                                    // CalcBounds maps the cell into client coordinates for the
                                    // visibility test. The tests below then use the cell's raw
                                    // Bounds together with DocumentY.
                                    Rectangle cellBounds = CalcBounds(cell.Bounds, cell.ExtendsOverColumns);
                                    // already fully visible
                                    if (!(System.Drawing.Rectangle.Intersect(ClientRectangle, cellBounds) != cellBounds)){
                                        // The cell's client bounds already lie inside the client
                                        // rectangle, so no scrolling is needed.
                                        break;
                                    }
                                    cellBounds = cell.Bounds;
                                    //cell is above the upper border
                                    if (cellBounds.Top - DocumentY < 0){
                                        // The cell's top is 4 pixels below the new offset.
                                        // Example: a cell with Top 10 and DocumentY 30 gives 10 -
                                        // 30 < 0, so DocumentY becomes 6.
                                        SetDocumentY(cellBounds.Top - 4);
                                        break;
                                    }
                                    // When the bottom already fits inside the client area, the
                                    // offset stays unchanged.
                                    if (cellBounds.Bottom <= ClientRectangle.Bottom){
                                        break;
                                    }
                                    // Scrolls down just enough to show the bottom plus a 4-pixel
                                    // margin. Example: Bottom 500 and client Bottom 400 set
                                    // DocumentY to 104.
                                    SetDocumentY(cellBounds.Bottom + 4 - ClientRectangle.Bottom);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Finds the column with the highest position that MoveToColumn accepts for the row, or
            /// null if there is none. A null row falls back to CurrentTable.
            /// </summary>
            internal GridEXColumn getLastEditableColumn(GridEXRow row) {
                // Return last editable column
                GridEXTable t = CurrentTable;
                if (row != null)
                {
                    t = row.Table;
                }
                if (t == null)
                {
                    return null;
                }

                // In UseColumns mode the column count gives the number of positions; in other
                // layout modes ColumnSets.a() gives it.
                int count;
                if (t.CellLayoutMode == CellLayoutMode.UseColumns)
                {
                    count = t.Columns.Count;
                }
                else
                {
                    count = t.ColumnSets.a();
                }
                // Positions are walked from the end. Example: with 3 positions,
                // GetColumnInPosition is tried for 2, then 1, then 0.
                for (int c = count - 1; c >= 0; c--) {
                    GridEXColumn column = t.Columns.GetColumnInPosition(c);
                    if (this.MoveToColumn(row, column)) {
                        return column;
                    }
                }
                return null;
            }
            /// <summary>
            /// Mirrors getLastEditableColumn from the front. It requires a row with a table and
            /// does not fall back to CurrentTable.
            /// </summary>
            internal GridEXColumn getFirstEditableColumn(GridEXRow row) {// find the first column in tab order which can be edited
                if (row == null || row.Table == null) {
                    return null;
                }
                GridEXColumn[] columns;
                if (row.Table.CellLayoutMode == CellLayoutMode.UseColumns)
                {
                    // The array is indexed by column position, so the first match in array order
                    // is the column that comes earliest in position order.
                    columns = new GridEXColumn[row.Table.Columns.Count];
                }
                else
                {
                    columns = new GridEXColumn[row.Table.ColumnSets.a()];
                }
                foreach (GridEXColumn c in row.Table.Columns) {
                    // Columns with Position -1 are left out. Slots that no column fills stay null
                    // and are passed to MoveToColumn as they are.
                    if (c.Position != -1) {
                        columns[c.Position] = c;
                    }
                }
                foreach (GridEXColumn c in columns) {
                    if (this.MoveToColumn(row, c)) {
                        return c;
                    }
                }
                return null; // row does not have editable columns
            }
            /// <summary>
            /// Rebuilds what is shown after the rows of one table change. It commits any pending
            /// edit, drops the filter row, marks that table's cached rows dirty, and reselects the
            /// current row from its logical row.
            /// </summary>
            internal void resetTableRows(GridEXTable table) {
                if (fieldChooser != null) {
                    fieldChooser.b();
                }
                // Pending edits are accepted before cached rows are touched, so an open editor
                // does not keep a stale row.
                AcceptEdit();
                filterRow = null;
                // Without a row cache there is nothing to mark dirty or reselect.
                if (rowCache == null) {
                    return;
                }
                aq();
                foreach (GridEXRow row in rowCache) {
                    // Only cached rows of the given table are flagged dirty; rows of other tables
                    // keep their state.
                    if (row.Table == table) {
                        row.IsDirty = true;
                    }
                }
                rowCache.InvalidateFormatting();
                // The logical row is saved before clearing the current row, then passed through g,
                // and the result becomes current again. This way the current row survives the
                // rebuild.
                if (currentRow != null) {
                    InternalRow currentData = currentRow.LogicalRow;
                    SetCurrentRow(null);
                    SetCurrentRow(g(currentData));
                }
                InvalidateRecords();
                g();
            }
            /// <summary>
            /// Commits any pending edit and repaints the records. The table argument is not read
            /// here.
            /// </summary>
            internal void refreshTable(GridEXTable table) {
                if (fieldChooser != null) {
                    fieldChooser.b();
                }
                AcceptEdit();
                InvalidateRecords();
            }
            /// <summary>
            /// If rows already exist, the row list is rebuilt. At design time with no rows, the
            /// grid binds instead. In both cases awr is updated with whether the root table offers
            /// adding new rows.
            /// </summary>
            internal void refreshData() {
                if (dataManager.GetRows() != null) {
                    dataManager.GetRows().MakeList();
                }
                else if (DesignMode) {
                    BindInternal();
                }
                if (rootTable != null && awr != null) {
                    awr.b(rootTable.HasAddNewOption);
                }
                InvalidateRecords();
            }
		#endregion
		#region Private
            #region Display
                #region Card View

                    /// <summary>
                    /// Measures with a temporary Graphics to find the first row that keeps rowIndex
                    /// at the bottom with no empty space below, then scrolls there. A disposed or
                    /// disposing control does nothing.
                    /// </summary>
                    private void scrollToRowTableView(int rowIndex) {
                        if (IsDisposed || Disposing) {
                            return;
                        }
                        Graphics g = CreateGraphics();
                        int i = setupForDisplayFromRowTableView(g, rowIndex);
                        // The Graphics is only used for measuring inside the call and is disposed
                        // straight after.
                        g.Dispose();
                        g = null;
                        FirstRow = i;
                    }
                    /// <summary>
                    /// Card view needs card measurement to choose a first row. Table view simply
                    /// makes rowIndex the first row.
                    /// </summary>
                    private void moveVertical(int rowIndex) {
                        if (IsDisposed || Disposing) {
                            return;
                        }
                        if (view == View.CardView) {
                            Graphics g = CreateGraphics();
                            int i = setupForDisplayFromRowCardView(g, rowIndex);
                            g.Dispose();
                            g = null;
                            FirstRow = i;
                        }
                        else {
                            FirstRow = rowIndex;
                        }
                    }
                    /// <summary>
                    /// Returns the first row index for card view so that rowIndex is shown. It
                    /// reuses the current cards when possible and otherwise lays out cards again
                    /// from rowIndex. Returns 0 without a data manager.
                    /// </summary>
                    private int setupForDisplayFromRowCardView(Graphics paintGraphics, int rowIndex) {
                        if (dataManager == null) {
                            return  0;
                        }
                        while (!layoutValid) {
                            RecalcRowCount();
                        }
                        #region check if rowIndex is already visible
                        {
                            // Looks for a card already laid out for rowIndex.
                            LayoutCard headerSpace = null;
                            foreach (LayoutCard hs in cards) {
                                if (hs.GetRowIndex() == rowIndex) {
                                    headerSpace = hs;
                                    break;
                                }
                            }
                            if (headerSpace != null) {
                                // A target already in the first card column needs no scrolling, so
                                // the current first row is returned.
                                if (headerSpace.CardColumn == 0) {
                                    return firstRow;
                                }
                                else {
                                    // A target in a later column scrolls by one card column: the
                                    // row of the top card in column 1 (Y equal to cardSpacing)
                                    // becomes first. If no such card exists, the cards are laid
                                    // out again below.
                                    foreach (LayoutCard hs in cards) {
                                        if (hs.CardColumn == 1 && hs.Location.Y == cardSpacing) {
                                            return hs.GetRowIndex();
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region re-calculate displayElements
                        if (cards == null) {
                            cards = new CardList();
                        }
                        // The existing cards are discarded and rebuilt, and the cached row format
                        // styles are reset before formatting again.
                        cards.Clear();
                        Rectangle viewableConstraints = ClientRectangle;
                        rowCache.ResetFormatStyles();
                        int headerSpacesCount = 0;
                        GridEXFormatStyle emptyRowFormatting = CreateCardCaptionFormatStyle();

                        RowManager rowLister = dataManager.GetRows();
                        // Placement starts at the top-left margin. The cursor starts at rowIndex
                        // and steps down by one per card, so each later card shows a row with a
                        // lower index.
                        Point xy = new Point(cardSpacing, cardSpacing);
                        rowLister.SetCursor(rowIndex);
                        while (rowLister.GetCursorRow() != null) {
                            GridEXRow row = g(rowLister.GetCursorRow());
                            FormatRow(row, false);
                            // The row has just been formatted, so its dirty flag is cleared to
                            // avoid formatting it again when drawn.
                            row.IsDirty = false;
                            GridEXFormatStyle rowStyle = CreateAlternatingRowFormatStyle(rootTable, row.LogicalRow.ListIndex);
                            GridEXFormatStyle cellsInheritBaseStyle = CreateAlternatingRowFormatStyle(rootTable, row.LogicalRow.ListIndex);
                            LayoutCard currentHeaderSpace = CreateCard(paintGraphics, false, row, emptyRowFormatting, rowStyle, rowStyle);
                            cellsInheritBaseStyle.Release();
                            rowStyle.Release();
                            #region new header space placement
                            // The first card of a column is always placed, even if it is taller
                            // than the client area, so a column is never empty.
                            if (xy.Y == cardSpacing) { // first on the current column
                                currentHeaderSpace.Location = xy; // relative to client
                            }
                            else {
                                // A card that would cross the bottom edge starts a new column,
                                // moved right by cji plus cardSpacing. Example: cardSpacing 5,
                                // client Bottom 300, cards 100 high: cards go at Y 5 and 110, and
                                // the next one (215 + 100 > 300) opens a new column.
                                if (xy.Y + currentHeaderSpace.GetHeight() > viewableConstraints.Bottom) { // no space below, try first position on the next column
                                    xy.X += cji + cardSpacing;
                                    if (xy.X + currentHeaderSpace.GetWidth() > viewableConstraints.Right) { // no space for next card
                                        // When the new column would cross the right edge, layout
                                        // stops. The index of the last row that was placed is
                                        // returned.
                                        return  rowLister.GetCursor() + 1;
                                    }
                                    headerSpacesCount++;
                                    xy.Y = cardSpacing;
                                }
                                currentHeaderSpace.Location = xy;
                            }
                            #endregion
                            // CardColumn is the 0-based column number; the early-return check
                            // above reads it to tell the first column from later ones.
                            currentHeaderSpace.CardColumn = headerSpacesCount;
                            cards.Add(currentHeaderSpace);
                            xy.Y = xy.Y + currentHeaderSpace.GetHeight() + cardSpacing;
                            rowLister.SetCursor(rowLister.GetCursor() - 1);
                        }
                        // The loop ends when the cursor has no row. The cursor position at that
                        // point is returned.
                        return rowLister.GetCursor();
                        #endregion
                    }
                #endregion

                #region Table View
                    /// <summary>
                    /// Returns the lowest start row from which the rows up to rowIndex fit in the
                    /// height below rowsTop, so rowIndex is shown at the bottom with no empty space
                    /// after it. It grows the range upward one row at a time.
                    /// </summary>
                    private int setupForDisplayFromRowTableView(Graphics paintGraphics, int rowIndex) {
                        if (dataManager == null) {
                            return  0;
                        }
                        #region find first row to display so we won't have empty rows at the end
                        {
                            Rectangle viewableConstraints = ClientRectangle;

                            int viewableHeight = viewableConstraints.Bottom - rowsTop;
                            // With no room for rows at all, the target itself is returned as the
                            // first row.
                            if (viewableHeight <= 0) {
                                return rowIndex;
                            }

                            RowManager lister = dataManager.GetRows();
                            // Row heights are cached per display index for the whole search; -1
                            // marks a height not yet measured, so each row is measured at most
                            // once.
                            int[] heights = new int[lister.ListDisplayCount];
                            for (int i = 0; i < lister.ListDisplayCount; i++) {
                                heights[i] = -1;
                            }
                            // droppedRows is the start being tried. initialDroppedRows is the last
                            // start whose rows still fit, and it is the value returned.
                            int droppedRows = rowIndex;
                            int initialDroppedRows = rowIndex;

                            // Example: viewable height 100 and rows 30 high, rowIndex 10. Starts
                            // 10, 9 and 8 sum to 30, 60 and 90. Start 7 reaches 120, so 8 is
                            // returned. If rows were 25 high, start 7 sums to exactly 100 and
                            // start 8 is still returned.
                            do {
                                GridEXTable lastTable = rootTable;
                                int maxHeightForRowOnEachTable = 0;
                                int tableTotalHeight = rowsTop;
                                lister.SetCursor(droppedRows);
                                InternalRow lastRow = null;
                                // Sums heights from the trial start up to and including rowIndex.
                                // It stops early at the end of the list or once the running total
                                // passes the client bottom.
                                while (lister.GetCursorRow() != null && tableTotalHeight < ClientRectangle.Bottom && lister.GetCursor() <= rowIndex) {
                                    GridEXTable currentTable = lister.GetCursorRow().Table;
                                    int headerHeight = 0;
                                    // lastTable starts at rootTable, so root rows at the start add
                                    // no table header height. Each change of table adds cjv when
                                    // it is positive, and may add the table header.
                                    if (lastTable != currentTable) {
                                        // When switching to a child table add the header height to 
                                        // initial height.
                                        if (cjv > 0) {
                                            maxHeightForRowOnEachTable += cjv;
                                            tableTotalHeight += cjv;
                                        }
                                        // The header is counted only when currentTable.l() holds,
                                        // the row is first in its list, or no row has been summed
                                        // yet in this pass.
                                        if (currentTable.l() || lister.GetCursorRow().IsFirstInList() || lastRow == null) {
                                            // calculate table Header Height
                                            GridEXFormatStyle tableEmptyRowFormatting = CreateHeaderFormatStyle(currentTable);
                                            headerHeight = currentTable.gvo(paintGraphics, tableEmptyRowFormatting);
                                            // When currentTable.r() holds, the extra height from
                                            // currentTable.a is added to the header height.
                                            if (currentTable.r())
                                            {
                                                headerHeight += currentTable.a(paintGraphics);
                                            }
                                            tableEmptyRowFormatting.Release();

                                            maxHeightForRowOnEachTable += headerHeight;
                                            tableTotalHeight += headerHeight;
                                        }
                                        lastTable = currentTable;
                                    }
                                    // Heights already measured in an earlier pass are reused. Only
                                    // new rows are formatted and laid out.
                                    if (heights[lister.GetCursor()] == -1) {// use the row height if already calculated
                                        GridEXRow rowMore = g(lister.GetCursorRow());

                                        FormatRow(rowMore, false);
                                        rowMore.IsDirty = false;

                                        RowType type = rowMore.RowType;
                                        GridEXFormatStyle formatting;
                                        LayoutRow rowBounds;

                                        // Each row type is measured with the format style it is
                                        // drawn with. Each style is released right after
                                        // measuring, since only the height is kept.
                                        switch (type) {
                                            case RowType.GroupHeader:
                                                formatting = CreateGroupRowFormatStyle(currentTable);
                                                rowBounds = currentTable.e(paintGraphics, rowMore, lastRow,
                                                    formatting, FrozenColumnsDrawingArea);
                                                formatting.Release();
                                                break;

                                            case RowType.NewRecord:
                                                // A new-record row at the top uses the new-record
                                                // style. Elsewhere it is measured like an ordinary
                                                // row with the alternating style for its list index.
                                                if (currentTable.NewRowPosition == NewRowPosition.TopRow) {
                                                    formatting = GetCurrentNewRecordStyle(currentTable);
                                                    rowBounds = currentTable.a(paintGraphics, rowMore,
                                                        lastRow, formatting, FrozenColumnsDrawingArea);
                                                }
                                                else {
                                                    formatting = CreateAlternatingRowFormatStyle(currentTable, lister.GetCursorRow().ListIndex);
                                                    rowBounds = currentTable.a(paintGraphics, rowMore,
                                                        lastRow, formatting, ClientRectangle.Width, FrozenColumnsDrawingArea);
                                                }
                                                formatting.Release();
                                                break;

                                            case RowType.GroupFooter:
                                                formatting = CreateGroupTotalRowFormatStyle(currentTable);
                                                rowBounds = currentTable.d(paintGraphics,
                                                    rowMore, lastRow, formatting, FrozenColumnsDrawingArea);

                                                formatting.Release();
                                                break;

                                            case RowType.TotalRow:
                                                formatting = CreateTotalRowFormatStyle(currentTable);
                                                // A total row of the root table is measured with no
                                                // previous row. A child table's total row uses the
                                                // row before it.
                                                if (currentTable.IsRootTable)
                                                {
                                                    rowBounds = currentTable.b(paintGraphics, rowMore, (InternalRow)null,
                                                        formatting, FrozenColumnsDrawingArea);
                                                }
                                                else
                                                {
                                                    rowBounds = currentTable.b(paintGraphics, rowMore, lastRow,
                                                        formatting, FrozenColumnsDrawingArea);
                                                }
                                                formatting.Release();
                                                break;

                                            default:
                                                formatting = CreateAlternatingRowFormatStyle(currentTable, lister.GetCursorRow().ListIndex);
                                                rowBounds = currentTable.a(paintGraphics, rowMore,
                                                    lastRow, formatting, ClientRectangle.Width, FrozenColumnsDrawingArea);
                                                formatting.Release();
                                                break;
                                        }
                                        rowBounds.GridEXRow = rowMore;
                                        headerHeight = rowBounds.Height;
                                        heights[lister.GetCursor()] = headerHeight;
                                        // Only the height is kept, so the layout row's references
                                        // are released at once.
                                        rowBounds.ReleaseReferences();
                                    }
                                    else {
                                        headerHeight = heights[lister.GetCursor()];
                                    }
                                    maxHeightForRowOnEachTable = maxHeightForRowOnEachTable + headerHeight;
                                    // Once the sum passes the viewable height, this start shows
                                    // too much and no more rows are added.
                                    if (maxHeightForRowOnEachTable > viewableHeight) {
                                        break;
                                    }
                                    lastRow = lister.GetCursorRow();
                                    lister.SetCursor(lister.GetCursor() + 1);
                                }
                                // A sum that reaches the viewable height ends the search. The
                                // previous start, which still fitted, is kept in
                                // initialDroppedRows.
                                if (maxHeightForRowOnEachTable >= viewableHeight){
                                    break;
                                }
                                initialDroppedRows = droppedRows;
                                // Row 0 fits without filling the area, so 0 is returned.
                                if (droppedRows <= 0){
                                    break;
                                }
                                droppedRows--;
                            } while (true);

                            return initialDroppedRows;
                        }
                        #endregion
                    }
                #endregion
                    /// <summary>
                    /// Treats rowIndex as visible when it falls within the cards counted from
                    /// firstRow. Example: firstRow 4 and 6 cards cover rows 4 to 9. With no card
                    /// list, every row counts as visible.
                    /// </summary>
                    private bool IsRowVisible_CardView(int rowIndex) {
                        if (cards == null) {
                            return  true;
                        }
                        while (!layoutValid) {
                            RecalcRowCount();
                        }
                        if (rowIndex >= firstRow && rowIndex < firstRow + cards.GetCount()) {
                            return  true;
                        }
                        return  false;
                    }
                    /// <summary>
                    /// Same range test against the laid-out table rows. With no visibleRows, no row
                    /// counts as visible.
                    /// </summary>
                    private bool IsRowVisible_TableView(int rowIndex) {
                        while (!layoutValid) {
                            RecalcRowCount();
                        }
                        if (visibleRows != null && rowIndex >= firstRow && rowIndex < firstRow + visibleRows.Count) {
                            return true;
                        }
                        return false;
                    }
            #endregion

		#region Custom
            [Browsable(false)]
            public GridEXTableCollection Tables {
                get {
                    return tables;
                }
            }
            /// <summary>
            /// Replaces the tables collection with one holding only the root table, if there is
            /// one. Then it calls g and repaints the records.
            /// </summary>
            internal void resetTablesCollection() {
                tables = new GridEXTableCollection();
                if (rootTable != null) {
                    tables.a(rootTable);
                }
                g();
                InvalidateRecords();
            }
            #region · Selection ·
            /// <summary>
            /// Selects the displayed row at position and returns the new selection item. If the row
            /// is already selected, null is returned and nothing is added, but SelectionChanged is
            /// still raised unless cix is set.
            /// </summary>
            internal GridEXSelectedItem addItemToSelection(int position) {
                // In single-selection mode, adding to a selection that already has an item throws.
                if (IsSingleSelection &&
                    selectedItems.Count > 0) {
                    throw new System.InvalidOperationException();
                }
                // Positions rejected by IsValidPosition throw before any row is looked up.
                if (IsValidPosition(position) == false) {
                    throw new System.ArgumentNullException();
                }

                InternalRow row = dataManager.GetRows().GetDisplayedRow(position);
                // In MultipleSelectionSameTable mode, a row from a table other than CurrentTable
                // throws.
                if (selectionMode == SelectionMode.MultipleSelectionSameTable && CurrentTable != null &&
                    row.Table != CurrentTable) {
                    throw new System.InvalidOperationException();
                }

                GridEXSelectedItem item = null;

                // The row's selected flag is set before the item is added, so the flag and the
                // collection change together. The row's area is repainted.
                if (row.IsSelected == false) {
                    item = new GridEXSelectedItem(this, row);
                    row.SetSelected(true);

                    invalidateRow(row);
                    selectedItems.AddInternal(item);
                }

                // cix is true while refreshSelection rebuilds the selection, so per-item events
                // are skipped and a single event is raised at the end.
                if (cix == false) {
                    OnSelectionChanged(EventArgs.Empty);
                }
                return item;
            }
            public void ExpandGroups() {
                dataManager.GetRows().ExpandAllGroups();
            }
            /// <summary>
            /// Groups must belong to a table of this grid; otherwise it throws before the row
            /// manager is called.
            /// </summary>
            internal void expandGroup(GridEXGroup group) {
                if (group.Table == null || group.Table.GridEX != this) {
                    throw new System.InvalidOperationException();
                }
                dataManager.GetRows().ExpandGroup(group);

            }
            internal void collapseGroup(GridEXGroup group) {
                if (group.Table == null || group.Table.GridEX != this) {
                    throw new System.InvalidOperationException();
                }
                dataManager.GetRows().CollapseGroup(group);
            }
            public void CollapseGroups() {
                dataManager.GetRows().CollapseAllGroups();
            }
            public void ExpandRecords() {
                // Passes a null table to OnExpandAllRows, then repaints the records.
                dataManager.GetRows().OnExpandAllRows((GridEXTable)null);
                InvalidateRecords();
            }

            /// <summary>
            /// A table from another grid throws. A null table is allowed and acts the same as the
            /// overload without a parameter.
            /// </summary>
            public void ExpandRecords(GridEXTable table) {
                if (table != null && table.GridEX != this) {
                    throw new System.InvalidOperationException(bk.a("\x0\x10ac\x80"));
                }
                dataManager.GetRows().OnExpandAllRows(table);
                InvalidateRecords();
            }

            /// <summary>
            /// Passes a null table to OnCollscaleAllRows, then repaints the records.
            /// </summary>
            public void CollapseRecords() {
                dataManager.GetRows().OnCollscaleAllRows((GridEXTable)null);
                InvalidateRecords();
            }
            /// <summary>
            /// Same ownership check as ExpandRecords(table), with null allowed.
            /// </summary>
            public void CollapseRecords(GridEXTable table)
            {
                if (table != null && table.GridEX != this)
                {
                    throw new System.InvalidOperationException(bk.a("\x0\x10ac\x80"));
                }
                dataManager.GetRows().OnCollscaleAllRows(table);
                InvalidateRecords();
            }

            /// <summary>
            /// Clears the row's selected flag, marks the item invalid and repaints the row. The
            /// item is not removed from the collection here.
            /// </summary>
            internal void RemoveSelectedItemFromSelection(GridEXSelectedItem item) {
                item.rowData.SetSelected(false);
                item.isValid = false;
                invalidateRow(item.rowData);

                if (cix == false) {
                    OnSelectionChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// Deselects every item. With no selection, no SelectionChanged event is raised.
            /// </summary>
            internal void cancelSelection() {
                if (selectedItems.Count == 0) {
                    return;
                }
                // Items are only marked invalid in the loop. RemoveInvalid drops them after the
                // loop, so the collection is not changed while it is being enumerated.
                foreach (GridEXSelectedItem item in selectedItems) {
                    item.rowData.SetSelected(false);
                    invalidateRow(item.rowData);
                    item.isValid = false;
                }
                selectedItems.RemoveInvalid();
                if (cix == false) {
                    OnSelectionChanged(EventArgs.Empty);
                }
            }
            #region Properties
                [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
                [Browsable(false)]
                public GridEXSelectedItemCollection SelectedItems {
                    get {
                        return selectedItems;
                    }
                }

            #endregion
            #endregion
            #region · Some Invalidate Methods ·
            /// <summary>
            /// Repaints the area of a logical row if it is laid out. Rows off screen cause no
            /// repaint.
            /// </summary>
            internal void invalidateRow(InternalRow row) {
                if (row == null) {
                    return;
                }
                // In table view the row is looked up among the scrolled rows first, then among the
                // header rows. The whole client width of its band is repainted, grown by 1 pixel
                // on each side.
                if (view == View.TableView) {
                    LayoutRow matchingRow = null;
                    if (visibleRows != null) {
                        foreach (LayoutRow tempLine in visibleRows) {
                            if (tempLine.GridEXRow != null && tempLine.GridEXRow.LogicalRow == row) {
                                matchingRow = tempLine;
                                break;
                            }
                        }
                    }
                    if (matchingRow == null && headerRows != null) {
                        foreach (LayoutRow tempLine in headerRows) {
                            if (tempLine.GridEXRow != null && tempLine.GridEXRow.LogicalRow == row) {
                                matchingRow = tempLine;
                                break;
                            }
                        }
                    }
                    if (matchingRow != null) {
                        Rectangle rectangle2 = new Rectangle(ClientRectangle.Left, matchingRow.Bounds.Y,
                            ClientRectangle.Width, matchingRow.Height);
                        rectangle2.Inflate(1, 1);
                        Invalidate(rectangle2);
                    }
                }
                else {
                    // In card view the card showing the row is repainted, grown by 2 pixels so its
                    // edges are included.
                    LayoutCard matchingHeaderSpace = null;
                    if (cards != null) {
                        foreach (LayoutCard headerSpace in cards) {
                            if (headerSpace.Record != null && headerSpace.Record == row) {
                                matchingHeaderSpace = headerSpace;
                                break;
                            }
                        }
                    }
                    if (matchingHeaderSpace != null) {
                        Rectangle rectangle = new Rectangle(matchingHeaderSpace.Location,
                            new Size(matchingHeaderSpace.GetWidth(), matchingHeaderSpace.GetHeight()));
                        rectangle.Inflate(2, 2);
                        Invalidate(rectangle);
                    }
                }
            }
            /// <summary>
            /// Repaints one layout item, mapped to client coordinates by CalcBounds and grown by 1
            /// pixel.
            /// </summary>
            private void invalidateRow(LayoutItem line) {
                if (line == null) {
                    return;
                }
                Rectangle rectangle = CalcBounds(line.Bounds, line.ExtendsOverColumns);
                rectangle.Inflate(1, 1);
                Invalidate(rectangle);
            }
            /// <summary>
            /// Like the InternalRow overload, but it matches the GridEXRow object itself rather
            /// than its logical row. In card view the whole control is repainted.
            /// </summary>
            private void invalidateRow(GridEXRow row) {
                if (row == null) {
                    return;
                }
                if (view == View.TableView) { // table-view version
                    LayoutRow matchingRow = null;
                    if (visibleRows != null) {
                        foreach (LayoutRow tempLine in visibleRows) {
                            if (tempLine.GridEXRow != null && tempLine.GridEXRow == row) {
                                matchingRow = tempLine;
                                break;
                            }
                        }
                    }
                    if (matchingRow == null && headerRows != null) {
                        foreach (LayoutRow tempLine in headerRows) {
                            if (tempLine.GridEXRow != null && tempLine.GridEXRow == row) {
                                matchingRow = tempLine;
                                break;
                            }
                        }
                    }
                    if (matchingRow != null) {
                        Rectangle rectangle = new Rectangle(ClientRectangle.Left, matchingRow.Bounds.Y,
                            ClientRectangle.Width, matchingRow.Height);
                        rectangle.Inflate(1, 1);
                        Invalidate(rectangle);
                    }
                }
                else {// card-view version
                    Invalidate();
                }
            }
            /// <summary>
            /// Repaints the full-width band of every laid-out table row marked Selected. It does
            /// nothing while the layout is invalid.
            /// </summary>
            private void invalidateAllSelection() {
                if (!layoutValid) {
                    return;
                }
                if (visibleRows != null) {
                    foreach (LayoutRow line in visibleRows) {
                        if (line.GridEXRow != null && line.GridEXRow.Selected) {
                            Rectangle rectangle = new Rectangle(ClientRectangle.Left, line.Bounds.Y,
                                ClientRectangle.Width, line.Height);
                            Invalidate(rectangle);
                        }
                    }
                }
                if (headerRows != null) {
                    foreach (LayoutRow line in headerRows) {
                        if (line.GridEXRow != null && line.GridEXRow.Selected) {
                            Rectangle rectangle2 = new Rectangle(ClientRectangle.Left, line.Bounds.Y,
                                ClientRectangle.Width, line.Height);
                            Invalidate(rectangle2);
                        }
                    }
                }
            }
            #endregion
            /// <summary>
            /// Position -2 is the filter row and -1 is the top new-record row. Indexes from 0 to
            /// RowCount-1 are data rows.
            /// </summary>
            private bool IsValidPosition(int position) {
                if (position == -2) { // is filter row?
                    return  !(filterMode == FilterMode.None);
                }
                else if (position == -1) { // is new record row ?
                    // The top new-record position is valid only when the root table allows adding
                    // rows at the top and the grid is in table view.
                    if (rootTable != null && rootTable.HasAddNewOption && rootTable.NewRowPosition == NewRowPosition.TopRow) {
                        if (view == View.TableView) {
                            return true;
                        }
                        else {
                            return false;
                        }
                    }
                    return false;
                }
                else if (position < -1 || position >= RowCount) {// out of range (RowCount lays out again if needed)
                    return false;
                }
                else {
                    return true;
                }
            }
            /// <summary>
            /// Invalid positions are ignored rather than passed to the collection.
            /// </summary>
            private void selectPosition(int position) {
                if (IsValidPosition(position)) {
                    selectedItems.Add(position);
                }
            }
            /// <summary>
            /// Only the first item at the position is removed. Stopping there also ends the loop
            /// right after the collection changes.
            /// </summary>
            private void removeSelectionPosition(int position) {
                foreach (GridEXSelectedItem item in selectedItems) {
                    if (item.Position == position) {
                        selectedItems.Remove(item);
                        break;
                    }
                }
            }
            /// <summary>
            /// Makes the selection consist of only the current row and sets anchorRow to match,
            /// raising one SelectionChanged.
            /// </summary>
            private void refreshSelection() {
                // Nothing changes when there is no current row and nothing is selected, or when
                // the only selected item is already the current row.
                if (Row == emptyCurrentRow && selectedItems.Count == 0) {
                    return;
                }
                if (selectedItems.Count == 1 && selectedItems[0].Position == Row) {
                    return;
                }
                // cix holds back events from Clear and the add. Example: with rows 3 and 5
                // selected and Row 7, the selection becomes only row 7, anchorRow becomes 7, and a
                // single event is raised.
                cix = true;
                selectedItems.Clear();
                selectPosition(Row);
                // The filter row cannot serve as the anchor, so range selection from it starts at
                // row 0.
                if (Row == -2) { // filter row, start from 0
                    anchorRow = 0;
                }
                else {
                    anchorRow = Row;
                }
                OnSelectionChanged(EventArgs.Empty);
                cix = false;
            }
            #endregion
            #region · Edit · 
                /// <summary>
                /// Finds the laid-out item that edits column in row, matched by logical row.
                /// Returns null if the row is not laid out in the current view.
                /// </summary>
                private LayoutItem calcEditCell(GridEXRow row, GridEXColumn column) {
                    if (row == null || column == null) {
                        return null;
                    }

                    if (view == View.TableView) {
                        // Header rows are searched before the scrolled rows, and only items of
                        // type Cell count.
                        if (headerRows != null) {
                            foreach (LayoutRow line in headerRows) {
                                if (line.GridEXRow != null && line.GridEXRow.LogicalRow == row.LogicalRow) {
                                    foreach (LayoutItem cell in line.Items) {
                                        if (cell.Column == column && cell.ItemType == LayoutItemType.Cell) {
                                            return cell;
                                        }
                                    }
                                }
                            }
                        }

                        if (visibleRows != null) {
                            foreach (LayoutRow line in visibleRows) {
                                if (line.GridEXRow != null && line.GridEXRow.LogicalRow == row.LogicalRow) {
                                    foreach (LayoutItem cell in line.Items) {
                                        if (cell.Column == column && cell.ItemType == LayoutItemType.Cell) {
                                            return cell;
                                        }
                                    }
                                }
                            }
                        }
                    } 

                    else {
                        // In card view only CardCell items of the card showing the logical row
                        // count.
                        if (cards != null) {
                            foreach (LayoutCard headerSpace in cards) {
                                if (headerSpace.Record == row.LogicalRow) {
                                    foreach (LayoutItem header in headerSpace.Items) {
                                        if (header.Column == column && header.ItemType == LayoutItemType.CardCell) {
                                            return header;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }
                /// <summary>
                /// Finds the filter-row cell for column among the table-view header rows, matched
                /// by the GridEXRow object itself. Card view always gives null.
                /// </summary>
                private LayoutItem calcEditFilterCell(GridEXRow row, GridEXColumn column) {
                    if (row == null || column == null) {
                        return null;
                    }

                    if (view == View.TableView && headerRows != null) {
                        foreach (LayoutRow line in headerRows) {
                            if (line.GridEXRow == row) {
                                foreach (LayoutItem cell in line.Items) {
                                    if (cell.Column == column && cell.ItemType == LayoutItemType.FilterRowCell) {
                                        return cell;
                                    }
                                }
                            }
                        }
                    }

                    return null;
                }

                /// <summary>
                /// Builds the editor's format style by layering styles on top of a row base style.
                /// Later layers override earlier ones, and the result is returned to the caller.
                /// </summary>
                private GridEXFormatStyle calcEditCellStyle(LayoutItem editCell) {
                    GridEXRow row = editCell.Owner.GridEXRow;
                    GridEXFormatStyle inheritableRowCellBaseStyle;
                    // new row is handled separately
                    if (editCell.Table.NewRowPosition == NewRowPosition.TopRow && row.RowType == RowType.NewRecord) {
                        inheritableRowCellBaseStyle = GetCurrentNewRecordStyle(editCell.Table);
                    }
                    else {
                        inheritableRowCellBaseStyle = CreateAlternatingRowFormatStyle(editCell.Table, row.LogicalRow.ListIndex);
                    }
                    // Order is: row style, the row's own format style, column cell style, then the
                    // cell's format style.
                    GridEXFormatStyle style = inheritableRowCellBaseStyle.Combine(row.RowStyle);
                    GridEXFormatStyle style2 = style.Combine(row.GetFormatStyle());

                    GridEXFormatStyle style3 = style2.Combine(editCell.Column.CellStyle);
                    GridEXFormatStyle style4 = style3.Combine(row.Cells[editCell.Column.Index].FormatStyle);
                    GridEXFormatStyle style5 = style4.Combine(row.Cells[editCell.Column.Index].FormatStyle);

                    GridEXFormatStyle style6;
                    // A selected row adds rowWithErrorsFormatStyle on top.
                    if (editCell.Owner.GridEXRow != null && editCell.Owner.GridEXRow.Selected) {
                        style6 = style5.Combine(rowWithErrorsFormatStyle);
                    }
                    else {
                        style6 = style5;
                    }
                    GridEXFormatStyle style7;
                    // When the grid or a child has focus, focusCellFormatStyle is layered last.
                    if (ContainsFocus) {
                        style7 = style6.Combine(focusCellFormatStyle);
                    }
                    else {
                        style7 = style6;
                    }

                    // An intermediate style is released only when the next step gave a different
                    // object, so a style passed through unchanged is not released while still in
                    // use.
                    if (inheritableRowCellBaseStyle != style) {
                        inheritableRowCellBaseStyle.Release();
                    }
                    if (style2 != style) {
                        style.Release();
                    }
                    if (style3 != style2) {
                        style2.Release();
                    }
                    if (style4 != style3) {
                        style3.Release();
                    }
                    if (style5 != style4) {
                        style4.Release();
                    }
                    if (style6 != style7) {
                        style6.Release();
                    }

                    return style7;
                }            
            /// <summary>
            /// Replaces any running drop-down timer with a new one that fires after the system
            /// double-click time. Its handler calls ao once.
            /// </summary>
            private void createDropDownTimer() {
                if (ciz != null) {
                    // The old timer is unhooked and disposed first, so only one timer can ever
                    // call ao.
                    ciz.Tick -= new EventHandler(dropDownTimer_Tick);
                    ciz.Dispose();
                    ciz = null;
                }
                ciz = new System.Windows.Forms.Timer();
                ciz.Enabled = true;
                ciz.Tick += new EventHandler(dropDownTimer_Tick);
                ciz.Interval = SystemInformation.DoubleClickTime;
            }

            /// <summary>
            /// The timer is one-shot: it is stopped, unhooked and disposed on its first tick,
            /// before ao runs.
            /// </summary>
            private void dropDownTimer_Tick(object sender, EventArgs e) {
                ciz.Stop();
                ciz.Tick -= new EventHandler(dropDownTimer_Tick);
                ciz.Dispose();
                ciz = null;
                ao();
            }
            // Make sure that this is a record row or an editable filter row.
            private bool canStartEditing2(LayoutItem cell) {
                // No cell, a cell without a row, link columns and button cells can never be
                // edited.
                if (cell != null) {
                    if (cell.Owner == null || cell.Owner.GridEXRow == null) {
                        return false;
                    }
                    if (cell.Column.ColumnType == ColumnType.Link || cell.Column.ButtonStyle == ButtonStyle.ButtonCell) {
                        return false;
                    }
                    // New-record rows can be edited only when the table allows adding rows. Other
                    // rows depend on cell.Table.j().
                    if (cell.Owner.GridEXRow.RowType == RowType.NewRecord) {
                        return cell.Column.EditType != EditType.NoEdit && cell.Table.HasAddNewOption;
                    }
                    return cell.Column.EditType != EditType.NoEdit && cell.Table.j();
                }
                return false;
            }

            /// <summary>
            /// Opens the cached editor over the current cell, or over its filter cell when the
            /// record cell cannot be edited. It returns at once while an editor is open or with no
            /// currency manager.
            /// </summary>
            private void startEditing(bool displayImmediately, char keyChar, bool startTimer) {
                if (currentEditControl != null || currencyManager == null){ // do not start edit
                    return;
                }

                // The cell is scrolled into view and the layout refreshed first, because the cell
                // is looked up in the laid-out rows. Errors from the refresh are ignored.
                EnsureVisible(); // bring it into view
                if (!layoutValid) {
                    try {
                        RecalcRowCount();
                    }
                    catch { }
                }

                LayoutItem editCell = calcEditCell(currentRow, currentColumn);

                if (canStartEditing2(editCell)) {
                    // cjh stores whether the cell's data had changed before editing began.
                    cjh = editCell.Owner.GridEXRow.Cells[editCell.Column].DataChanged;
                    activateCurrentCell();
                    bool cancel = false;
                    object val = editCell.Value;
                    // The editor gets the display text instead of the value only for text targets
                    // that do not use a value-replacing value list or drop-down and are not check
                    // boxes.
                    if (editCell.Column.EditTarget == EditTarget.Text &&
                        (editCell.Column.HasValueList == false || editCell.Column.ValueList.ReplaceValues == false) &&
                         (editCell.Column.DropDown == null || editCell.Column.DropDown.ReplaceValues == false) &&
                         (editCell.Column.EditType != EditType.CheckBox))
                        val = editCell.Text;
                    // Handlers of EditingCell can cancel the edit or replace the starting value.
                    if(currentColumn != null)
                    {
                        EditingCellEventArgs e = new EditingCellEventArgs(currentColumn, val);
                        OnEditingCell(e);
                        cancel = e.Cancel;
                        val = e.Value;
                    }
                    if (cancel == false) {
                        J();
                        // The cached editor is made the first time a cell is edited.
                        if (cachedEditControl == null)
                            cachedEditControl = new EditControls.EditControlHost();
                        cachedEditControl.PrepareForEdit();
                        currentEditControl = cachedEditControl;
                        currentEditControl.RightToLeft = editCell.Column.RightToLeft;

                        // clc chooses between EditorsControlStyle and axc for the editor style.
                        if (clc)
                            currentEditControl.SetControlStyle(EditorsControlStyle);
                        else
                            currentEditControl.SetControlStyle(axc);
                        // The editor is added to Controls only if it is not already there.
                        if (Controls.Contains((Control)currentEditControl) == false) {
                            Controls.Add((Control)currentEditControl);
                        }
                        h(false);
                        // Custom columns get their editor from the InitCustomEdit handler. All
                        // other columns use the host's own editor, with the computed style and an
                        // icon.
                        if (editCell.Column.EditType == EditType.Custom) {
                            beginCustomEditEvent(editCell, val, keyChar);                            
                        }
                        else {
                            GridEXFormatStyle style2 = calcEditCellStyle(editCell);
                            Image img = editCell.GetIcon(O());
                            // Without an icon, the cell's image index is used, but only when it
                            // lies within O().Images.
                            if (img == null) {
                                int imgIndex = editCell.GetImageIndex();
                                if (imgIndex >= 0 && O() != null && imgIndex < O().Images.Count) {
                                    img = O().Images[imgIndex];
                                }
                            }
                            currentEditControl.StartEdit(this, editCell.Column, style2, val, img, displayImmediately, (Control)null);
                            // The editor width is the cell width without borders, which respects
                            // right-to-left layout.
                            currentEditControl.SetCellWidth(editCell.RemoveBorders(editCell.Bounds, RightToLeft == System.Windows.Forms.RightToLeft.Yes).Width);
                        }
                        BindEditControl();

                        // Displaying immediately with the timer defers ao by one double-click
                        // time. Otherwise ao runs now.
                        if (displayImmediately && startTimer) {
                            createDropDownTimer();
                        }
                        else {
                            ao();
                        }
                    }
                }
                else {
                    editCell = calcEditFilterCell(currentRow, currentColumn);
                    // A filter cell is edited unless its FilterEditType is NoEdit, or it is
                    // SameAsEditType and the column's EditType is NoEdit. Example: SameAsEditType
                    // with EditType TextBox gets an editor.
                    if (editCell != null && editCell.Column.FilterEditType != FilterEditType.NoEdit) {
                        if (editCell.Column.FilterEditType != FilterEditType.SameAsEditType ||
                            editCell.Column.EditType != EditType.NoEdit) {
                            filterEdit(editCell, keyChar, displayImmediately, startTimer);
                            if (currentEditControl != null) {
                                currentEditControl.SetCellWidth(editCell.RemoveBorders(editCell.Bounds, RightToLeft == System.Windows.Forms.RightToLeft.Yes).Width);
                            }
                        }
                    }
                }
                
                // These run only when an editor actually opened. filterEdit does not open one for
                // selector columns.
                if (displayImmediately && currentEditControl != null) {
                    currentEditControl.StartAtOnce();
                }

                if (currentEditControl != null) {
                    OnEditModeChanged(EventArgs.Empty);
                }
            }
            /// <summary>
            /// In CellUpdate mode only, begins editing the current row when a cell editor opens.
            /// Record rows begin an edit unless one is already open. A new-record row starts its
            /// new-record edit and is repainted.
            /// </summary>
            private void activateCurrentCell() {
                if (this.UpdateMode == UpdateMode.CellUpdate && currentRow != null) {
                    if (currentRow.RowType == RowType.Record) {
                        if (currentRow.IsEditing == false) {
                            currentRow.BeginEdit();
                        }
                    }
                    else if (currentRow.RowType == RowType.NewRecord) {
                        currentRow.BeginNewRecordEdit();
                        invalidateRow(currentRow);
                    }
                }
            }
            /// <summary>
            /// Raises InitCustomEdit so the handler can supply the editor control, then starts the
            /// host with that control and does not display it immediately.
            /// </summary>
            private void beginCustomEditEvent(LayoutItem cell, object initialValue, char keyChar) {
                GridEXFormatStyle style2 = calcEditCellStyle(cell);
                // A style without a font gets a clone of the resolved font, so the handler always
                // sees a concrete Font.
                if (style2.Font == null) {
                    style2.Font = (Font)style2.GetFont(Font).Clone();
                }
                InitCustomEditEventArgs e = new InitCustomEditEventArgs(currentRow, cell.Column, style2, initialValue, keyChar);
                OnInitCustomEdit(e);
                currentEditControl.StartEdit(this, cell.Column, style2, initialValue, cell.GetIcon(O()), false, e.EditControl);
            }
            /// <summary>
            /// Opens the cached editor on a filter-row cell. Selector columns get no editor.
            /// </summary>
            private void filterEdit(LayoutItem cell, char keyChar, bool displayImmediately, bool startTimer) {
                if (cell.Column.ActAsSelector) {
                    return;
                }
                if (cachedEditControl == null)
                    cachedEditControl = new EditControls.EditControlHost();
                currentEditControl = cachedEditControl;
                if (HasEditorsControlStyle)
                    currentEditControl.SetControlStyle(EditorsControlStyle);
                else
                    currentEditControl.SetControlStyle(axc);
                Controls.Add((Control)currentEditControl);
                // The filter editor style is the filter bar style with the column's cell style
                // layered on top.
                GridEXFormatStyle style = GetFilterBarStyle((GridEXTable)null);
                GridEXFormatStyle style2 = style.Combine(cell.Column.CellStyle);
                object val = cell.Value;
                if (cell.Column.EditTarget == EditTarget.Text) {
                    val = cell.Text;
                }
                // Custom columns that filter with their normal edit type get their editor from
                // InitCustomEdit, styled like a record cell.
                if (cell.Column.FilterEditType == FilterEditType.SameAsEditType && cell.Column.EditType == EditType.Custom) {
                    GridEXFormatStyle style3 = calcEditCellStyle(cell);
                    if (style3.Font == null) {
                        style3.Font = (Font)style3.GetFont(Font).Clone();
                    }
                    InitCustomEditEventArgs e = new InitCustomEditEventArgs(currentRow, cell.Column, style3, val, keyChar);
                    OnInitCustomEdit(e);
                    currentEditControl.StartFilterEdit(this, cell.Column, style3, val, filterMode, false, e.EditControl);
                }
                else {
                    currentEditControl.StartFilterEdit(this, cell.Column, style2, val, filterMode, displayImmediately, (Control)null);
                }
                currentEditControl.SetCellWidth(cell.RemoveBorders(cell.Bounds, RightToLeft == System.Windows.Forms.RightToLeft.Yes).Width);
                BindEditControl();
                // The same deferred or immediate ao call as in startEditing.
                if (displayImmediately && startTimer) {
                    createDropDownTimer();
                }
                else {
                    ao();
                }
            }
            /// <summary>
            /// Value lists are only provided for root table columns; columns of other tables get
            /// null.
            /// </summary>
            internal GridEXValueListItemCollection getRootTableColumnValueList(GridEXColumn column) {
                if (column.Table != rootTable) {
                    return null;
                }
                return dataManager.GetRows().GetValueList(column.Table, column);
            }
            #region Delegates
            /// <summary>
            /// Handles the editor's drop-down closing. Events from any other sender are ignored.
            /// </summary>
            private void editControlDropDownHide(object sender, EditControls.EditorDropDownHideEventArgs e) {
                if (sender == currentEditControl) {
                    MouseDownElement = null;
                    // For record rows the close is reported through DropDownHide with its cancel
                    // state. In the filter row the value is accepted and editing is reopened on
                    // the current cell, not displayed at once, with no key and no timer.
                    if (currentRow.RowType != RowType.FilterRow) {
                        OnDropDownHide(new DropDownHideEventArgs(currentEditControl.column, e.IsCancelled()));
                    }
                    else {
                        AcceptEdit();
                        @as();
                        startEditing(false, '\0', false);
                    }
                }
            }
            #region Events Adapters
            /// <summary>
            /// The mouse handlers raise the grid's own mouse events for a child control's mouse
            /// events. The args are first passed through GridUtilities.TranslateMouseEventArgs with
            /// the sender and this control.
            /// </summary>
            private void onMouseDown(object sender, MouseEventArgs e) {
                base.OnMouseDown(GridUtilities.TranslateMouseEventArgs((Control)sender, this, e));
            }
            private void onMouseUp(object sender, MouseEventArgs e) {
                base.OnMouseUp(GridUtilities.TranslateMouseEventArgs((Control)sender, this, e));
            }
            private void onMouseMove(object sender, MouseEventArgs e) {
                base.OnMouseMove(GridUtilities.TranslateMouseEventArgs((Control)sender, this, e));
            }
            /// <summary>
            /// Click carries no coordinates, so it is passed on unchanged.
            /// </summary>
            private void onClick(object sender, EventArgs e) {
                base.OnClick(e);
            }
            #endregion
            #endregion
            #endregion
		#endregion
    }
}
