/*
 * Turns the row tree under an invisible root row into the flat list of rows the grid displays, and
 * answers lookups by display index. MakeList rebuilds that list from scratch. NumerateRows walks
 * the tree in display order, adding new rows, expanded children, group totals and totals rows, and
 * UpdateIndices then writes each row's Position. Operations that change the tree in several steps
 * turn listUpdatesEnabled off, change the tree through the root row, turn it back on and call
 * MakeList once. GetRows flattens the tree in the same way for whole-tree work such as checking
 * rows and expanding groups.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;


namespace Janus.Windows.GridEX.Internal
{
    internal class RowManager : InternalRowOwner
    {
        /// <summary>
        /// Rows in display order, rebuilt by MakeList. A row's Position is its index here.
        /// </summary>
        private ArrayList displayRows;
        private DataManager dataManager;
        /// <summary>
        /// Root of the tree, whose list 0 holds the top-level rows. Position -2 and Visible false
        /// keep it out of the display.
        /// </summary>
        internal InternalRow rootRow;
        private InternalRow currentRow;
        /// <summary>
        /// While this is false MakeList does nothing, so a batch of changes rebuilds the display
        /// list only once, at the end.
        /// </summary>
        internal bool listUpdatesEnabled = true;

        internal RowManager(DataManager owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException();
            }
            this.dataManager = owner;
            this.rootRow = new InternalRow(this, -1, InternalRowType.Root, true, null);
            this.rootRow.Position = -2;
            this.rootRow.Visible = false;
            this.displayRows = new ArrayList();
        }

        /// <summary>
        /// These null answers end the walk up the tree that InternalRowList makes through ParentRow
        /// and RowsOwner.
        /// </summary>
        public InternalRow ParentRow
        {
            get
            {
                return null;
            }
        }

        public InternalRowList ParentList
        {
            get
            {
                return null;
            }
        }

        public ChildTableRows RowChildrenOwner
        {
            get
            {
                return null;
            }
        }

        public GridEXTable Table
        {
            get
            {
                return null;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool HasIndexedRows
        {
            get
            {
                return false;
            }
        }

        public NewRowPosition NewRowPosition
        {
            get
            {
                return NewRowPosition.Default;
            }
        }

        public object GetDataRow(InternalRow row)
        {
            return null;
        }

        public DataManager DataManager
        {
            get
            {
                return this.dataManager;
            }
        }
        
        /// <summary>
        /// InternalRowList.GetRowManager climbs to here and receives this manager.
        /// </summary>
        public RowManager GetRowManager()
        {
            return this;
        }

        public DataManager OwnerDataManager
        {
            get
            {
                return this.dataManager;
            }
        }

        /// <summary>
        /// The added row is not used; the whole display list is rebuilt.
        /// </summary>
        public void OnAdd(InternalRow row)
        {
            this.MakeList();
        }

        public void OnDirectoryChanged()
        {
            this.MakeList();
            this.GridEX.NotifyReset();
        }

        public GridEX GridEX
        {
            get
            {
                return this.dataManager.GridEXInternal;
            }
        }

        /// <summary>
        /// The list is rebuilt rather than patched, so each call takes time in proportion to all
        /// displayed rows. Positions are assigned before formatting, which receives the new count.
        /// </summary>
        public void MakeList()
        {
            if (this.listUpdatesEnabled)
            {
                this.displayRows.Clear();
                this.displayRows = null;
                this.displayRows = new ArrayList();                
                // Only the root's first list is walked here; child lists are reached through
                // expanded rows.
                this.NumerateRows(this.rootRow.GetInnerList(0));
                this.UpdateIndices();
                this.GridEX.FormatAllRowsFast(this.ListDisplayCount);
            }
        }
        
        /// <summary>
        /// Rebuilds the list, then lets the grid align its current row with the currency manager.
        /// </summary>
        internal void MakeList(CurrencyManager currencyManager)
        {
            this.MakeList();
            this.GridEX.UpdateCurrentRow(currencyManager);
        }

        public int RootListDisplayCount
        {
            get
            {
                return this.rootRow.GetDisplayedChildRowCount();
            }
        }

        public InternalRow NewRow
        {
            get
            {
                InternalRowList ownerList = this.rootRow.GetInnerList(0);
                if (ownerList != null)
                {
                    return ownerList.NewRow;
                }
                return null;
            }
        }

        public InternalRow LastRow
        {
            get
            {
                return this.rootRow.LastRow;
            }
        }

        public InternalRow FilterRow
        {
            get
            {
                InternalRowList ownerList = this.rootRow.GetInnerList(0);
                if (ownerList != null)
                {
                    return ownerList.FilterRow;
                }
                return null;
            }
        }

        public InternalRow TotalRow
        {
            get
            {
                InternalRowList ownerList = this.rootRow.GetInnerList(0);
                return ownerList.TotalsRow;
            }
        }

        /// <summary>
        /// Appends the rows of list and its displayed descendants to displayRows and returns how
        /// many it added, nested rows included. Example: a root list of two collapsed records, with
        /// the new row at the top and a total row, adds the new row, record 1, record 2 and the
        /// totals row, and returns 4.
        /// </summary>
        private int NumerateRows(InternalRowList list)
        {
            int count = 0;
            int newRowPlacement = 0;
            if (list == null)
            {
                return 0;
            }
            GridEXTable table = list.Table;
            bool addGroupTotals = false;
            // A new row is placed only in lists not under a group header, only when the table is
            // not in card view or uses BottomRow, and only with the add-new option. TopRow puts it
            // first; any other position puts it last, but only when the table has no groups. Card
            // view with TopRow gets no new row.
            if ((table != null) && (list.ParentRow.RowType != InternalRowType.GroupHeaderRow))
            {
                if (!table.IsCardView || (table.NewRowPosition == NewRowPosition.BottomRow))
                {
                    if (table.HasAddNewOption)
                    {
                        if (table.NewRowPosition == NewRowPosition.TopRow)
                        {
                            newRowPlacement = -1;
                        }
                        else if (table.Groups.Count == 0)
                        {
                            newRowPlacement = 1;
                        }
                    }
                }
            }
            if (newRowPlacement == -1)
            {
                this.displayRows.Add(list.NewRow);
                count++;
            }
            if (list.groupBy != null)
            {
                // With Always, each header is followed by its group's totals row, after the
                // header's whole subtree.
                addGroupTotals = list.Table.TotalGroups == GroupTotals.Always;
            }
            foreach (InternalRow row in list)
            {
                this.displayRows.Add(row);
                count++;
                // Children are walked only for expanded rows in table view, and only in
                // hierarchical mode or for group headers.
                if (row.Expanded && (this.GridEX.View == View.TableView))
                {
                    if (this.GridEX.Hierarchical || (row.RowType == InternalRowType.GroupHeaderRow))
                    {
                        int listCount = row.RowTablesCount;
                        for (int i = 0; i < listCount; i++)
                        {
                            count += this.NumerateRows(row.GetInnerList(i));
                        }
                    }
                }
                if (addGroupTotals)
                {
                    this.displayRows.Add(row.GetInnerList(0).TotalsRow);
                    count++;
                }
            }
            if (newRowPlacement == 1)
            {
                InternalRow row2 = list.NewRow;
                this.displayRows.Add(row2);
                count++;
                // A bottom new row has its own children walked only once it has a last row.
                if (row2.LastRow != null)
                {
                    if (row2.Expanded && (this.GridEX.View == View.TableView))
                    {
                        if (this.GridEX.Hierarchical)
                        {
                            int listCount = row2.RowTablesCount;
                            for (int j = 0; j < listCount; j++)
                            {
                                count += this.NumerateRows(row2.GetInnerList(j));
                            }
                        }
                    }
                    if (addGroupTotals)
                    {
                        this.displayRows.Add(row2.GetInnerList(0).TotalsRow);
                        count++;
                    }
                }
            }
            addGroupTotals = false;
            // Under ExpandedGroup, a group's own list ends with its totals. Lists under headers
            // return here, so they never get the table's totals row.
            if (list.ParentRow.RowType == InternalRowType.GroupHeaderRow)
            {
                addGroupTotals = list.ParentRow.Expanded && (list.Table.TotalGroups == GroupTotals.ExpandedGroup);
                if (addGroupTotals)
                {
                    this.displayRows.Add(list.TotalsRow);
                    count++;
                }
                return count;
            }
            // The table's totals row follows a non-empty list, in table view only.
            if (((list.Table != null) && list.Table.HasTotalRow) && ((list.ParentRow.RowType != InternalRowType.GroupHeaderRow) && (list.Count > 0)))
            {
                if (this.GridEX.View == View.TableView)
                {
                    this.displayRows.Add(list.TotalsRow);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The new row first gets Position -1. If it is in the display list, the loop then
        /// overwrites that with its real index.
        /// </summary>
        private void UpdateIndices()
        {
            int index = 0;
            if (this.NewRow != null)
            {
                this.NewRow.Position = -1;
            }
            foreach (InternalRow row in this.displayRows)
            {
                row.Position = index;
                index++;
            }
        }

        /// <summary>
        /// -2 and -1 stand for the filter row and the new row, which may lie outside displayRows.
        /// Any other index goes straight to the list and throws when out of range.
        /// </summary>
        public InternalRow this[int index]
        {
            get
            {
                if (index == -2)
                {
                    return this.FilterRow;
                }
                if (index == -1)
                {
                    return this.NewRow;
                }
                return (InternalRow) this.displayRows[index];
            }
        }

        public int ListDisplayCount
        {
            get
            {
                return this.displayRows.Count;
            }
        }
        
        /// <summary>
        /// Lays the displayed rows out again after row changed (expanded or collapsed).
        /// </summary>
        internal void Refresh(InternalRow row)
        {
            this.MakeList();
        }

        internal void Invalidate()
        {
            this.GridEX.InvalidateRecords();
        }

        /// <summary>
        /// Checks (or unchecks) every record.
        /// </summary>
        internal void CheckAll(bool check)
        {
            // GetRows(true, ...) expands every row it walks, so checking also leaves every row
            // expanded. Only Record rows change their check state.
            foreach (InternalRow row in this.GetRows(true, false))
            {
                if (row.RowType == InternalRowType.Record)
                {
                    row.SetCheckState(check);
                }
            }
        }

        /// <summary>
        /// The root list of records.
        /// </summary>
        internal ArrayList GetCheckedRows()
        {
            // Returns every row whose Checked is true, of any row type, after expanding all rows
            // through GetRows.
            return this.GetRows(true, true);
        }

        internal ArrayList GetUncheckedRows()
        {
            ArrayList rows = new ArrayList();
            foreach (InternalRow row in this.GetRows(true, false))
            {
                if (row.RowType == InternalRowType.Record && !row.Checked)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        internal ArrayList GetHierarchicalRows(bool includeCollapsed, bool selectionOnly)
        {
            return this.GetRows(includeCollapsed, false);
        }

        /// <summary>
        /// Expands the group rows of group.
        /// </summary>
        internal void ExpandGroup(GridEXGroup group)
        {
            this.SetGroupExpanded(group, true);
        }

        /// <summary>
        /// Collapses the group rows of group.
        /// </summary>
        internal void CollapseGroup(GridEXGroup group)
        {
            this.SetGroupExpanded(group, false);
        }

        /// <summary>
        /// A null group matches every group header. GetRows(true, ...) first expands every row, and
        /// then the matching headers are set. The display list is rebuilt and repainted afterwards.
        /// </summary>
        private void SetGroupExpanded(GridEXGroup group, bool expanded)
        {
            foreach (InternalRow row in this.GetRows(true, false))
            {
                if (row.RowType == InternalRowType.GroupHeaderRow && (group == null || row.Group == group))
                {
                    row.Expanded = expanded;
                }
            }
            this.MakeList();
            this.GridEX.InvalidateRecords();
        }

        /// <summary>
        /// The records shown.
        /// </summary>
        internal IList Items
        {
            // Only rows reachable through expanded rows are included, and nothing is expanded.
            get { return this.GetRows(false, false); }
        }

        internal void ExpandAllGroups()
        {
            this.SetGroupExpanded(null, true);
        }

        internal void CollapseAllGroups()
        {
            this.SetGroupExpanded(null, false);
        }

        #region Row cursor
        // The layout passes walk the displayed rows with a cursor: SetCursor places it, GetCursorRow() gives
        // the row under it (null past the end), GetCursor() its index and ListDisplayCount the number of rows.
        private int cursor;

        internal void SetCursor(int index)
        {
            this.cursor = index;
        }

        internal int GetCursor()
        {
            return this.cursor;
        }

        internal InternalRow GetCursorRow()
        {
            if (this.cursor < 0 || this.cursor >= this.displayRows.Count)
            {
                return null;
            }
            return (InternalRow) this.displayRows[this.cursor];
        }

        /// <summary>
        /// Works like the indexer, but returns null instead of throwing for indexes outside -2 up
        /// to the last display row.
        /// </summary>
        internal InternalRow GetDisplayedRow(int index)
        {
            if (index < -2 || index >= this.displayRows.Count)
            {
                return null;
            }
            return this[index];
        }
        #endregion

        /// <summary>
        /// Only real display indexes select a row; -1, -2 and anything out of range clear the
        /// current row.
        /// </summary>
        public void VerifyCurrentItemIndex(int newCurrent)
        {
            if ((newCurrent < 0) || (newCurrent >= this.displayRows.Count))
            {
                this.currentRow = null;
            }
            else
            {
                this.currentRow = this[newCurrent];
            }
        }

        public InternalRow CurrentRow
        {
            get
            {
                return this.currentRow;
            }
        }

        /// <summary>
        /// Reads back the current row's Position, which MakeList may have changed since the row was
        /// chosen.
        /// </summary>
        public int CurrentItemIndex
        {
            get
            {
                if (this.currentRow == null)
                {
                    return -1;
                }
                return this.currentRow.Position;
            }
            set
            {
                this.VerifyCurrentItemIndex(value);
            }
        }

        /// <summary>
        /// List change notifications are suspended while the root rebuilds its headers and the
        /// display list, and GroupsChanged follows. A null table skips both steps.
        /// </summary>
        public void OnGroupsChanged(GridEXTable table)
        {
            if (table != null)
            {
                table.SuspendListChanged();
            }
            this.rootRow.AddGroupHeaders(table);
            this.MakeList();
            if (table != null)
            {
                table.GroupsChanged();
            }
        }

        /// <summary>
        /// Groups are refreshed before the root removes empty lists.
        /// </summary>
        public void OnTableColumnsChanged(GridEXTable table)
        {
            if (table != null)
            {
                foreach (GridEXGroup group in table.Groups)
                {
                    group.Refresh();
                }
                table.SuspendListChanged();
            }
            this.rootRow.RemoveEmptyLists(table);
            this.MakeList();
            if (table != null)
            {
                table.GroupsChanged();
            }
        }

        /// <summary>
        /// The manager cannot be used afterwards, because MakeList would fail on the null display
        /// list.
        /// </summary>
        public void Release()
        {
            this.displayRows.Clear();
            this.displayRows = null;
            if (this.rootRow != null)
            {
                this.rootRow.ReleaseExtraData();
                this.rootRow = null;
            }
            this.currentRow = null;
            this.dataManager = null;
        }

        /// <summary>
        /// This and the batch methods below share one pattern: updates are off while the root
        /// changes the tree, then there is a single rebuild.
        /// </summary>
        public void OnAfterPruneParentsWithoutChildrenOfSpecifiedTable(GridEXTable table)
        {
            this.listUpdatesEnabled = false;
            this.rootRow.PruneParentsWithoutChildrenOfThisTable(table);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        public void RedisplayUnfilteredRows()
        {
            this.listUpdatesEnabled = false;
            this.rootRow.RedisplayUnfilteredRows(null, -1);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        public void HideFilteredRows()
        {
            this.listUpdatesEnabled = false;
            this.rootRow.HideFilteredRows(null, -1);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        /// <summary>
        /// Filtered rows are removed from the group's table first, and then rows at the group's
        /// index are redisplayed.
        /// </summary>
        public void OnGroupCollscale(GridEXGroup group)
        {
            this.listUpdatesEnabled = false;
            this.rootRow.RemoveUnfilteredRows(group.Table);
            this.rootRow.RedisplayUnfilteredRows(group.Table, group.Index);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        public void OnGroupCollscalm(GridEXGroup group)
        {
            this.listUpdatesEnabled = false;
            this.rootRow.HideFilteredRows(group.Table, group.Index);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        public void OnExpandAllRows(GridEXTable table)
        {
            this.listUpdatesEnabled = false;
            this.rootRow.ExpandRows(table);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        public void OnCollscaleAllRows(GridEXTable table)
        {
            this.listUpdatesEnabled = false;
            // With FilterParentRows set, rows are removed through RemoveUnfilteredRows before
            // collapsing.
            if (table != null && table.FilterParentRows)
            {
                this.rootRow.RemoveUnfilteredRows(table);
            }
            this.rootRow.CollapseRows(table);
            this.listUpdatesEnabled = true;
            this.MakeList();
        }        
        
        /// <summary>
        /// A fromIndex of -1 searches from the start. Otherwise the search begins one step past
        /// fromIndex in the given direction, because the list searches include their start row.
        /// Stepping past the end makes the indexer throw, which ends the search with null. Example:
        /// with 10 display rows, fromIndex 9 and direction 1 read index 10 and return null.
        /// </summary>
        public InternalRow GetMatch(GridEXFilterCondition condition, int fromIndex, int direction)
        {
            InternalRow fromRow = null;
            if (fromIndex != -1)
            {
                try
                {
                    fromRow = this[fromIndex + direction];
                }
                catch
                {
                    return null;
                }
            }
            return this.rootRow.FindNextRow(condition, direction, fromRow);
        }

        public void OnChildTablesChanged(GridEXTable childTable, GridEXTable parentTable)
        {
            this.rootRow.OnChildTablesChanged(childTable, parentTable);
        }

        public void OnSortValueChanged()
        {
            this.listUpdatesEnabled = false;
            this.rootRow.OnSortValueChanged();
            this.listUpdatesEnabled = true;
            this.MakeList();
        }

        public InternalRow GetRow(int parentIndex)
        {
            return this.rootRow.SearchRow(parentIndex);
        }        
        
        public InternalRow GetSharedListDataSource(object view)
        {
            return this.rootRow.GetRowChildList(view);
        }

        /// <summary>
        /// Flattens the tree in display order. With expandRows, every row is walked and expanded
        /// along the way.
        /// </summary>
        public ArrayList GetRows(bool expandRows, bool checkedOnly)
        {
            ArrayList rows = new ArrayList();
            this.AddRows(rows, this.rootRow.GetInnerList(0), expandRows, null, checkedOnly);
            return rows;
        }

        public ArrayList GetRootTableRows(bool expandRows, bool checkedOnly)
        {
            ArrayList rows = new ArrayList();
            this.AddRows(rows, this.rootRow.GetInnerList(0), expandRows, this.GridEX.RootTable, checkedOnly);
            return rows;
        }

        /// <summary>
        /// Follows NumerateRows, but adds no new row, adds totals rows regardless of view, and goes
        /// into collapsed rows when expandRows is set. checkedOnly filters what is added but not
        /// where the walk goes, so children of unchecked rows are still visited. A non-null table
        /// limits the descent to child lists of that table.
        /// </summary>
        private int AddRows(ArrayList rows, InternalRowList list, bool expandRows, GridEXTable table, bool checkedOnly)
        {
            int count = 0;
            if (list == null)
            {
                return 0;
            }
            bool addGroupTotals = false;
            if (list.groupBy != null)
            {
                addGroupTotals = list.Table.TotalGroups == GroupTotals.Always;
            }
            foreach (InternalRow row in list)
            {
                if (!checkedOnly || row.Checked)
                {
                    rows.Add(row);
                    count++;
                }
                if (row.Expanded || expandRows)
                {
                    if (expandRows)
                    {
                        row.Expand();
                    }
                    int listCount = row.RowTablesCount;
                    for (int i = 0; i < listCount; i++)
                    {
                        InternalRowList childList = row.GetInnerList(i);
                        if ((table == null) || (childList.Table == table))
                        {
                            count += this.AddRows(rows, childList, expandRows, table, checkedOnly);
                        }
                    }
                }
                if (addGroupTotals)
                {
                    if (!checkedOnly || row.GetInnerList(0).TotalsRow.Checked)
                    {
                        rows.Add(row.GetInnerList(0).TotalsRow);
                        count++;
                    }
                }
            }
            addGroupTotals = false;
            if (list.ParentRow.RowType == InternalRowType.GroupHeaderRow)
            {
                addGroupTotals = (list.ParentRow.Expanded || expandRows) && (list.Table.TotalGroups == GroupTotals.ExpandedGroup);
                if (addGroupTotals && (!checkedOnly || list.TotalsRow.Checked))
                {
                    rows.Add(list.TotalsRow);
                    count++;
                }
            }
            else if (list.Table.HasTotalRow && (list.ParentRow.RowType != InternalRowType.GroupHeaderRow) && (list.Count > 0))
            {
                if (!checkedOnly || list.TotalsRow.Checked)
                {
                    rows.Add(list.TotalsRow);
                    count++;
                }
            }
            return count;
        }
        
        /// <summary>
        /// Gathers values of column from every list of table into a DistinctValueList, then turns
        /// each non-null value into a value list item. With the Text compare target, cell texts are
        /// gathered and the items sorted. Bound columns are read through column.a, and unbound
        /// columns through each cell's Value on its GridEXRow.
        /// </summary>
        internal GridEXValueListItemCollection GetValueList(GridEXTable table, GridEXColumn column)
        {
            DistinctValueList items = new DistinctValueList();
            ArrayList displayedChildListsForView = this.rootRow.GetAllOwnerLists(table);
            if (column.CompareTarget == ColumnCompareTarget.Text)
            {
                GridEX gridEXInternal = this.GridEX;
                foreach (InternalRowList list in displayedChildListsForView)
                {
                    foreach (InternalRow row in list)
                    {
                        GridEXRow row2 = gridEXInternal.GetRow(row);
                        items.Add(row2.Cells[column.Index].Text);
                    }
                }
                GridEXValueListItemCollection gridExValueListItems = new GridEXValueListItemCollection();
                foreach (object textValue in items)
                {
                    if (textValue != null)
                    {
                        gridExValueListItems.Add(new GridEXValueListItem(textValue, "" + textValue, -1));
                    }
                }
                gridExValueListItems.Sort();
                return gridExValueListItems;
            }
            if (column.Bound)
            {
                foreach (InternalRowList list2 in displayedChildListsForView)
                {
                    foreach (InternalRow row3 in list2)
                    {
                        items.Add(column.a(row3));
                    }
                }
            }
            else
            {
                GridEX gridEX = this.GridEX;
                foreach (InternalRowList list3 in displayedChildListsForView)
                {
                    foreach (InternalRow row4 in list3)
                    {
                        GridEXRow row5 = gridEX.GetRow(row4);
                        items.Add(row5.Cells[column.Index].Value);
                    }
                }
            }
            GridEXValueListItemCollection valueListItems = new GridEXValueListItemCollection();
            foreach (object cellValue in items)
            {
                if (cellValue != null)
                {
                    valueListItems.Add(new GridEXValueListItem(cellValue, column.a(cellValue, true), -1));
                }
            }
            if (column.CompareTarget == ColumnCompareTarget.Text)
            {
                valueListItems.Sort();
            }
            return valueListItems;
        }

        
        internal InternalRowList GetInternalListDataSource()
        {
            return this.rootRow.GetInnerList(0);
        }

        internal InternalRow GetRowAtParentIndex(int parentIndex)
        {
            return this.rootRow.SearchRow(parentIndex);
        }

        internal ArrayList GetHierarchicalItems()
        {
            ArrayList arrayList = new ArrayList();
            this.rootRow.PopulateHierarchicalArrayList(arrayList);
            return arrayList;
        }

        internal ArrayList GetExpandedItems()
        {
            ArrayList arrayList = new ArrayList();
            this.rootRow.PopulateExpandedItems(arrayList);
            return arrayList;
        }
        
        internal bool IsBindingSuspended
        {
            get
            {
                return this.rootRow.GetBindingManager(null).IsBindingSuspended;
            }
        }
    }
}
