/*
 * Holds one level of the grid's row tree: either record rows or, when groupBy is set, group header
 * rows whose inner lists hold the next level down. Add and Insert make this list the row's owner
 * and set its ListIndex, and RenumberRows keeps those indexes in step after inserts and removals.
 * Grouping is built by sorting the rows with GroupComparer and then cutting runs of equal values
 * into headers. Most rebuilding operations make a new list and hand it to the owner through
 * SetRowList rather than changing this one in place. DataManager and GetRowManager climb through
 * ParentRow.RowsOwner until they reach the RowManager.
 */
using System;
using System.Collections;using System.Text;

namespace Janus.Windows.GridEX.Internal
{
    internal class InternalRowList : ICollection, IEnumerable, InternalRowOwner
    {
        /// <summary>
        /// Rows in display order. Clear and ReleaseExtraData set this to null, and after that no
        /// other member may be used.
        /// </summary>
        private ArrayList rows;
        internal IInternalRow owner;
        /// <summary>
        /// Non-null when the list holds group header rows for this group instead of records.
        /// HasIndexedRows, Clear, ReleaseExtraData, the match searches and the display walk all
        /// branch on it.
        /// </summary>
        internal GridEXGroup groupBy;
        /// <summary>
        /// Created lazily by TotalsRow and released together with the list.
        /// </summary>
        private InternalRow totalsRow;
        /// <summary>
        /// SortRows sets this to whether the table has any sort keys. RemoveUnfilteredRows and
        /// CreateGroupHeader copy it into the new lists they make.
        /// </summary>
        internal bool isSorted;

        /// <summary>
        /// The row whose list this is: a group header for the lists of a group, or the parent
        /// record for a child table's list.
        /// </summary>
        internal InternalRow OwnerRow;

        /// <summary>
        /// Builds one Record row for each item of sourceList and uses the item's position as its
        /// bound index. For example, three items give rows with bound indexes 0, 1 and 2 and
        /// ListIndex 0, 1 and 2. Without a source list the list starts empty, and a null owner
        /// throws ArgumentNullException.
        /// </summary>
        public InternalRowList(IInternalRow owner, IList sourceList)
        {
            if (owner == null)
            {            	
                throw new ArgumentNullException();
            }
            // The owner must be set before the loop, because Table, which is read for each new
            // row, comes from it.
            this.owner = owner;
            if (sourceList != null)
            {
                int count = sourceList.Count;
                // Reserves one slot of capacity beyond the item count.
                this.rows = new ArrayList(count + 1);
                for (int i = 0; i < count; i++)
                {
                    InternalRow item = new InternalRow(this, i, InternalRowType.Record, (this.Table.ChildTables.Count > 0), sourceList[i]);
                    // The row's place in the source list is its bound index.
                    item.SetBoundIndex(i);
                    this.Add(item);
                }
            }
            else
            {
                this.rows = new ArrayList(2);
            }
        }

        public InternalRow ParentRow
        {
            get
            {
                if (this.owner == null)
                {
                    return null;
                }
                return this.owner.RowListOwnerParentRow;
            }
        }

        public GridEXTable Table
        {
            get
            {
                if (this.owner != null)
                {
                    return this.owner.Table;
                }
                return null;
            }
        }

        public ChildTableRows RowChildrenOwner
        {
            get
            {
                if (this.owner != null)
                {
                    return this.owner.RowChildrenOwner;
                }
                return null;
            }
        }

        public bool HasChildren
        {
            get
            {
                return this.Table != null && this.Table.ChildTables.Count > 0;
            }
        }

        public bool HasIndexedRows
        {
            get
            {
                return this.groupBy == null;
            }
        }

        public NewRowPosition NewRowPosition
        {
            get
            {
                if (this.Table != null)
                {
                    return this.Table.NewRowPosition;
                }
                return NewRowPosition.Default;
            }
        }

        public object GetDataRow(InternalRow row)
        {
            return row.Data;
        }

        public int Count
        {
            get
            {
                return this.rows.Count;
            }
        }

        public InternalRow this[int index]
        {
            get
            {
                return (InternalRow) this.rows[index];
            }
        }

        public void CopyTo(Array array, int index)
        {
            this.rows.CopyTo(array, index);
        }

        public bool HasFilter
        {
            get
            {
                return false;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return this.rows.IsSynchronized;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this.rows.SyncRoot;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.rows.GetEnumerator();
        }

        /// <summary>
        /// ListIndex is taken as the count before adding, so it equals the new row's index without
        /// a renumbering pass.
        /// </summary>
        public void Add(InternalRow row)
        {
            row.ListIndex = this.rows.Count;
            this.rows.Add(row);
            row.SetOwner(this);            
        }

        public void Insert(int index, InternalRow row)
        {            
            // Every later row shifts by one, so the whole list is renumbered. Each insert
            // therefore costs time in proportion to the list length.
            this.rows.Insert(index, row);
            row.SetOwner(this);
            this.RenumberRows();
        }

        public void RemoveAt(int index)
        {
            InternalRow item = this[index];
            // Goes through Remove, so the first entry equal to this row is dropped and ListIndex
            // values are renumbered.
            this.Remove(item);
        }

        public void Remove(InternalRow row)
        {
            // ArrayList.Remove drops only the first occurrence and does nothing when the row is
            // absent.
            this.rows.Remove(row);            
            this.RenumberRows();
        }

        /// <summary>
        /// Tears the list down. In a grouped list each header row releases its extra data. In a
        /// record list a row is detached only if this list still owns it, so records already moved
        /// into another list keep their owner.
        /// </summary>
        internal void Clear()
        {
            if (this.groupBy != null)
            {
                foreach (InternalRow item in this.rows)
                {
                    item.ReleaseExtraData();
                }
            }
            else
            {
                foreach (InternalRow item in this.rows)
                {
                    if (item.RowsOwner == this)
                    {
                        item.SetOwner(null);
                    }
                }
            }
            // rows becomes null, so the list cannot be reused after Clear.
            this.rows.Clear();
            this.rows.TrimToSize();
            this.rows = null;
            this.groupBy = null;
            this.owner = null;
            if (this.totalsRow != null)
            {
                this.totalsRow.ReleaseExtraData();
                this.totalsRow = null;
            }
        }

        /// <summary>
        /// Does nothing for record lists. For grouped lists it releases each header's group data
        /// and tears the list down as Clear does.
        /// </summary>
        internal void ReleaseExtraData()
        {
            if (this.groupBy == null)
            {
                return;
            }
            foreach (InternalRow item in this.rows)
            {
                item.ReleaseGroupData();
            }
            this.rows.Clear();
            this.rows = null;
            this.groupBy = null;
            this.owner = null;
            if (this.totalsRow != null)
            {
                this.totalsRow.ReleaseExtraData();
                this.totalsRow = null;
            }
        }

        /// <summary>
        /// Detaches every row no matter which list owns it, but unlike Clear it keeps the list
        /// usable.
        /// </summary>
        public void ClearNoReleaseProperties()
        {
            foreach (InternalRow item in this.rows)
            {
                item.SetOwner(null);
            }
            this.rows.Clear();
        }

        /// <summary>
        /// Empties the list without touching row owners or ListIndex values.
        /// </summary>
        public void ClearSimple()
        {
            this.rows.Clear();
        }    
            
        /// <summary>
        /// The kind of totals row follows the parent: a Root or Record parent gets a TotalRow, a
        /// group header gets a GroupTotalRow, and any other parent gets none. Without a parent row
        /// nothing is made, so TotalsRow returns null and tries again on the next read.
        /// </summary>
        private void CreateTotalRows()
        {
            if (this.ParentRow != null)
            {
                InternalRowType parentType = this.ParentRow.RowType;
                InternalRowType totalType;
                switch (parentType)
                {
                    case InternalRowType.Root:
                    case InternalRowType.Record:
                    {
                        totalType = InternalRowType.TotalRow;
                        break;
                    }
                    case InternalRowType.GroupHeaderRow:
                    {
                        totalType = InternalRowType.GroupTotalRow;
                        break;
                    }
                    default:
                    {
                        return;
                    }
                }
                // Index -1 and no data keep the totals row out of record numbering.
                this.totalsRow = new InternalRow(this, -1, totalType, false, null);
            }
        }

        public InternalRow TotalsRow
        {
            get
            {
                if (this.totalsRow == null)
                {
                    this.CreateTotalRows();
                }
                return this.totalsRow;
            }
        }

        public InternalRow NewRow
        {
            get
            {
                // The ChildTableRows owner keeps the new row and the filter row, keyed by this
                // list. A list with no such owner has neither.
                ChildTableRows childrenOwner = this.RowChildrenOwner;
                if (childrenOwner != null)
                {
                    return childrenOwner.GetNewRow(this);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Walks forward from fromRow and returns the first accepted row. When the list belongs to
        /// a table other than the condition's, or holds group headers, it descends through
        /// FindNextRow. The start row itself is tested, which is why RowManager.GetMatch passes the
        /// row one step past the current one. A null fromRow, or the parent's new row, starts the
        /// walk at the first row; any other fromRow needs a non-null ParentRow.
        /// </summary>
        public InternalRow GetNextMatch(GridEXFilterCondition condition, InternalRow fromRow)
        {
            bool started = false;
            bool fromOtherParent = false;
            InternalRow parentRow = this.ParentRow;
            if (fromRow == null)
            {
                started = true;
            }
            else
            {
                // When fromRow has another parent, the walk starts at the row for which
                // fromRow.IsChildrenOf is true. fromRow is kept so that the nested search
                // continues from it.
                if (fromRow.ParentRow != parentRow)
                {
                    fromOtherParent = true;
                }
                if (fromRow == parentRow.GetNewRow(fromRow.TreeLevel))
                {
                    started = true;
                    fromRow = null;
                }
            }
            foreach (InternalRow row in this)
            {
                if (!started)
                {
                    if (!fromOtherParent)
                    {
                        if (fromRow == row)
                        {
                            started = true;
                            fromRow = null;
                        }
                    }
                    else
                    {
                        started = fromRow.IsChildrenOf(row);
                    }
                }
                if (started)
                {
                    if ((this.Table != condition.Table) || (this.groupBy != null))
                    {
                        InternalRow match = row.FindNextRow(condition, 1, fromRow);
                        if (match != null)
                        {
                            return match;
                        }
                        // After the first nested search fromRow is cleared, so each later row is
                        // searched from its own start.
                        fromRow = null;
                    }
                    else if (condition.a(row))
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors GetNextMatch: it walks from the last row to the first and passes direction -1 to
        /// FindNextRow.
        /// </summary>
        public InternalRow GetPreviousMatch(GridEXFilterCondition condition, InternalRow fromRow)
        {
            bool started = false;
            bool fromOtherParent = false;
            InternalRow parentRow = this.ParentRow;
            if (fromRow == null)
            {
                started = true;
            }
            else
            {
                if (fromRow.ParentRow != parentRow)
                {
                    fromOtherParent = true;
                }
                // If fromRow is the parent's group totals row, group header row or totals row at
                // its level, the walk covers the whole list from its end.
                if (fromRow == parentRow.GetGroupTotalsRow(fromRow.TreeLevel))
                {
                    started = true;
                }
                if (parentRow.RowType == InternalRowType.GroupHeaderRow)
                {
                    if (fromRow == parentRow.GetGroupHeaderRow(fromRow.TreeLevel))
                    {
                        started = true;
                    }
                }
                else if (fromRow == parentRow.GetTotalRow(fromRow.TreeLevel))
                {
                    started = true;
                }
                if (started)
                {
                    fromRow = null;
                }
            }
            for (int i = this.Count - 1; i >= 0; i--)
            {
                InternalRow row = this[i];
                if (!started)
                {
                    if (!fromOtherParent)
                    {
                        started = fromRow == row;
                    }
                    else
                    {
                        started = fromRow.IsChildrenOf(row);
                    }
                }
                if (started)
                {
                    if ((this.Table != condition.Table) || (this.groupBy != null))
                    {
                        InternalRow match = row.FindNextRow(condition, -1, fromRow);
                        if (match != null)
                        {
                            return match;
                        }
                        fromRow = null;
                    }
                    else if (condition.a(row))
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        public InternalRow FilterRow
        {
            get
            {
                ChildTableRows childrenOwner = this.RowChildrenOwner;
                if (childrenOwner != null)
                {
                    return childrenOwner.GetFilterRow(this);
                }
                return null;
            }
        }

        public bool IsLastInParentGroup
        {
            get
            {
                ChildTableRows childrenOwner = this.RowChildrenOwner;
                return ((childrenOwner != null) && childrenOwner.IsLastOwner(this));
            }
        }

        /// <summary>
        /// Climbs parent rows until a RowsOwner answers; the RowManager at the top returns its own
        /// DataManager. A list without a parent row returns null.
        /// </summary>
        public DataManager DataManager
        {
            get
            {
                if (this.ParentRow != null)
                {
                    return this.ParentRow.RowsOwner.DataManager;
                }
                return null;
            }
        }

        /// <summary>
        /// A list is its own parent list; rows reach it through their RowsOwner.
        /// </summary>
        public InternalRowList ParentList
        {
            get
            {
                return this;
            }
        }

        public RowManager GetRowManager()
        {
            if (this.ParentRow != null)
            {
                return this.ParentRow.RowsOwner.GetRowManager();
            }
            return null;
        }
        
        public InternalRow FirstRow
        {
            get
            {
                if (this.rows.Count > 0)
                {
                    return (InternalRow) this.rows[0];
                }
                return null;
            }
        }

        public InternalRow LastRow
        {
            get
            {
                if (this.rows.Count > 0)
                {
                    return (InternalRow) this.rows[this.rows.Count - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// SortKeyComparer reads cached SortKeyValues, so each row's values are filled before the
        /// sort. They are cleared afterwards, together with FormattingRow. Lists of zero or one row
        /// are not sorted, but isSorted is still updated.
        /// </summary>
        public void SortRows()
        {
            if (this.Count > 1)
            {
                SortKeyComparer comparer = new SortKeyComparer(this.Table);
                this.DataManager.PrepareSort();
                GridEXTable table = this.Table;
                foreach (InternalRow row in this.rows)
                {
                    row.SetSortKeyValues(table);
                }
                this.rows.Sort(comparer);
                // Sorting moves rows, so their ListIndex values must be reassigned.
                this.RenumberRows();
                foreach (InternalRow row2 in this.rows)
                {
                    row2.FormattingRow = null;
                    row2.ClearSortValues();
                }
            }
            this.isSorted = this.Table.SortKeys.Count > 0;
        }
        
        /// <summary>
        /// Linear insertion in which each existing row gets its sort values cached only for its own
        /// comparison. The new row goes before the first row it compares less than or equal to, so
        /// it precedes equal rows. Example: with keys 1, 3, 3, 5 a new 3 lands at index 1 and a new
        /// 6 is appended.
        /// </summary>
        public void InsertSorted(InternalRow newRow)
        {
            newRow.SetOwner(this);
            IComparer comparer = new SortKeyComparer(this.Table);
            newRow.SetSortKeyValues(this.Table);
            for (int i = 0; i < this.rows.Count; i++)
            {
                InternalRow existingRow = (InternalRow) this.rows[i];
                existingRow.SetSortKeyValues(this.Table);
                if (comparer.Compare(newRow, existingRow) <= 0)
                {
                    this.Insert(i, newRow);
                    newRow.ClearSortValues();
                    existingRow.ClearSortValues();
                    return;
                }
                existingRow.ClearSortValues();
            }
            newRow.ClearSortValues();
            this.Add(newRow);
        }
        
        /// <summary>
        /// Appends the row without setting its ListIndex or owner, unlike Add.
        /// </summary>
        public void InternalAdd(InternalRow row)
        {
            this.rows.Add(row);
        }             
        
        /// <summary>
        /// Places a new record in the tree. An ungrouped list takes it in sort order. Otherwise the
        /// record goes into the list of the header with a matching value; if there is none, a new
        /// header is made and inserted in group order first. Each recursive call goes down one
        /// group level.
        /// </summary>
        public void AddSortedGroup(InternalRow record)
        {
            InternalRow groupRow;
            // Only the first call notifies, because the recursive calls run on lists whose parent
            // is a group header.
            if ((this.DataManager != null) && (this.DataManager.GetRows() != null) && (this.ParentRow.RowType != InternalRowType.GroupHeaderRow))
            {
                this.DataManager.GetRows().OnAdd(record);
                record.FormattingRow = null;
            }
            if (this.groupBy == null)
            {
                this.InsertSorted(record);                
            }
            else
            {
                bool found = false;
                foreach (InternalRow row in this.rows)
                {
                    // found keeps only the last comparison. That is enough because the loop breaks
                    // on the first match.
                    found = this.groupBy.Column.CompareCellValues(this.groupBy, record.GetGroupDisplayValue(this.groupBy), row.GroupValue, true) == 0;
                    if (found)
                    {
                        InternalRowList ownerList = row.GetInnerList(0);
                        ownerList.AddSortedGroup(record);
                        break;
                    }
                }
                if (!found)
                {
                    groupRow = this.CreateGroupHeader(record, this.groupBy);
                    // Unless this is the last group level, the new header's inner list gets the
                    // next group as its groupBy. The recursive call at the end then creates the
                    // next level of headers.
                    if (this.groupBy.Index < (this.Table.Groups.Count - 1))
                    {
                        groupRow.GetInnerList(0).groupBy = this.Table.Groups[this.groupBy.Index + 1];
                    }
                    int comparison = 0;
                    bool inserted = false;
                    int count = this.rows.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Compares the record's group value with each header. In ascending order
                        // the header goes before the first header the record is at most; in
                        // descending order, before the first header the record is at least.
                        // Example: with ascending headers A and C, a new B sorts after A and
                        // before C, so its header lands at index 1.
                        comparison = this.groupBy.Column.CompareCellValues(this.groupBy, record.GetGroupDisplayValue(this.groupBy), this[i].GroupValue, true);
                        if (this.groupBy.SortOrder == SortOrder.Ascending)
                        {
                            if (comparison <= 0)
                            {
                                this.Insert(i, groupRow);
                                inserted = true;
                                break;
                            }
                            continue;
                        }
                        if (this.groupBy.SortOrder == SortOrder.Descending)
                        {
                            if (comparison >= 0)
                            {
                                this.Insert(i, groupRow);
                                inserted = true;
                                break;
                            }
                            continue;
                        }
                        // Any other sort order appends the header at once.
                        this.Add(groupRow);
                        inserted = true;
                        break;
                    }
                    if (!inserted)
                    {
                        this.Add(groupRow);
                    }
                    groupRow.GetInnerList(0).AddSortedGroup(record);
                }
            }
            return;
        }
        
        /// <summary>
        /// Linear search of this list only, not of nested lists. Returns the first row with that
        /// bound index, or null.
        /// </summary>
        public InternalRow SearchRow(int parentIndex)
        {
            foreach (InternalRow row in this.rows)
            {
                if (row.BoundIndex == parentIndex)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike RenumberRows, this also makes this list the owner of every row.
        /// </summary>
        public void UpdateIndices()
        {
            int index = 0;
            foreach (InternalRow row in this.rows)
            {
                row.ListIndex = index;
                row.SetOwner(this);
                index++;
            }
        }
        
        /// <summary>
        /// Builds the grouped tree in three steps. First the records are sorted by all group values
        /// at once. Then each group level splits the current lists into headers. Finally, if there
        /// are sort keys, the leaf lists are sorted by them. The order matters because
        /// AddGroupHeaders needs equal group values to be consecutive.
        /// </summary>
        public void SortRowsByParent()
        {
            System.Collections.IComparer comparer = new GroupComparer(this.Table);
            this.DataManager.PrepareSort();
            foreach (InternalRow row in this.rows)
            {
                // LockSortValues caches the values that GroupComparer reads, and UnlockSortValues
                // at the end releases them.
                row.LockSortValues(this.Table);
            }
            this.rows.Sort(comparer);
            InternalRow parentRow = this.ParentRow;
            foreach (GridEXGroup group in this.Table.Groups)
            {
                // The lists are fetched anew for each group, after the previous group's
                // AddGroupHeaders calls have run.
                ArrayList list = parentRow.GetAllOwnerLists(this.Table);
                foreach (InternalRowList olist in list)
                {
                    olist.AddGroupHeaders(group);
                }
                list.Clear();
            }
            if (this.Table.SortKeys.Count > 0)
            {
                ArrayList list2 = this.ParentRow.GetAllOwnerLists(this.Table);
                foreach (InternalRowList olist2 in list2)
                {
                    olist2.SortRows();
                }
                list2.Clear();
            }
            // AddGroupHeaders never empties the list it splits, so this.rows still holds every
            // record here and each one gets its sort values unlocked.
            foreach (InternalRow row2 in this.rows)
            {
                row2.FormattingRow = null;
                row2.UnlockSortValues();
            }
        }
        
        
        /// <summary>
        /// Makes one pass over the sorted rows and starts a new header whenever a row's group
        /// display value differs from the current header's GroupValue. Example: values A, A, B give
        /// header A with two rows and header B with one, while unsorted A, B, A would give three
        /// headers. The new list of headers replaces this one in the owner, and Add moves each
        /// record's ownership into its header's list.
        /// </summary>
        internal void AddGroupHeaders(GridEXGroup group)
        {
            InternalRowList currentList = null;
            InternalRow header = null;
            bool newGroup = true;
            InternalRowList ctbl = new InternalRowList(this.owner, null);
            
            foreach ( InternalRow row2 in this.rows)
            {
                if (header != null)
                {
                    newGroup = !(group.Column.CompareCellValues(group, row2.GetGroupDisplayValue(group), header.GroupValue, true) == 0);
                }
                if (newGroup)
                {
                    if (currentList != null)
                    {
                        // Each finished inner list is trimmed; the last one is not.
                        currentList.TrimExcess();
                    }
                    header = this.CreateGroupHeader(row2, group);
                    ctbl.Add(header);
                    currentList = header.GetInnerList(0);
                }
                if (currentList != null)
                {
                    currentList.Add(row2);
                }
            }
            ctbl.groupBy = group;
            this.owner.SetRowList(ctbl);
        }
        
        /// <summary>
        /// Rebuilds the list with only the rows for which fac.a is true and clears their Marked
        /// flag. The other rows are left out with Marked set. The new list replaces this one in the
        /// owner.
        /// </summary>
        internal void RemoveUnfilteredRows()
        {
            InternalRowList ctbl = new InternalRowList(this.owner, null);
            ctbl.isSorted = this.isSorted;
            GridEXFilterCondition fac = this.Table.FilterCondition;
            foreach (InternalRow r in this.rows)
            {
                if (fac.a(r))
                {
                    r.Marked = false;
                    ctbl.Add(r);
                }
                else
                {
                    r.Marked = true;
                }
            }
            this.owner.SetRowList(ctbl);
        }

        /// <summary>
        /// The header starts without an owner list, and the caller adds it. It starts expanded when
        /// the table has no grid; otherwise IsGroupModeExpanded decides. It gets an empty inner
        /// list and the table's displayed child tables.
        /// </summary>
        private InternalRow CreateGroupHeader(InternalRow referenceRecord, GridEXGroup group)
        {
            InternalRow row = new InternalRow(null, -1, InternalRowType.GroupHeaderRow, true, null);
            row.Expanded = this.Table.GridEX == null || this.Table.GridEX.IsGroupModeExpanded();
            row.GroupValue = referenceRecord.GetGroupDisplayValue(group);
            row.GroupValue = referenceRecord.GetGroupValue(group);
            InternalRowList ctbl = new InternalRowList(row, null);
            ctbl.isSorted = (this.Table.SortKeys.Count > 0);
            row.SetRowList(ctbl);
            row.SetTables(this.Table.GetDisplayedChildTables());
            return row;
        }

        /// <summary>
        /// Expands every row of the list.
        /// </summary>
        internal void Expand()
        {
            foreach (InternalRow row in this.rows)
            {
                row.Expanded = true;
            }
        }

        public void TrimExcess()
        {
            this.rows.TrimToSize();
        }

        /// <summary>
        /// Rows owned by another list are skipped, so their ListIndex, which refers to that list,
        /// stays as it is.
        /// </summary>
        private void RenumberRows()
        {
            for (int i = 0; i < this.rows.Count; i++)
            {
                InternalRow row = (InternalRow) this.rows[i];
                if (row.RowsOwner == this)
                {
                    row.ListIndex = i;
                }
            }
        }

        /// <summary>
        /// Works depth-first: nested header lists are pruned first, so a header whose whole subtree
        /// has become empty is dropped too. Record lists are left unchanged.
        /// </summary>
        internal void RemoveEmptyLists()
        {
            if (this.groupBy != null)
            {
                InternalRowList ctbl = new InternalRowList(this.owner, null);
                ctbl.groupBy = this.groupBy;
                foreach (InternalRow row in this.rows)
                {
                    InternalRowList ownerList = row.GetInnerList(0);
                    ownerList.RemoveEmptyLists();
                    // The inner list is fetched again because the recursive call has replaced it
                    // in the header.
                    if (row.GetInnerList(0).Count > 0)
                    {
                        ctbl.Add(row);
                    }
                }
                this.owner.SetRowList(ctbl);
            }
        }

        /// <summary>
        /// Keeps a row that has no list for table at all, or a non-empty one. Rows whose list for
        /// table is empty are dropped, and the new list replaces this one in the owner.
        /// </summary>
        internal void PruneParentsWithoutChildrenOfThisTable(GridEXTable table)
        {
            InternalRowList ctbl = new InternalRowList(this.owner, null);
            foreach (InternalRow bf in this.rows)
            {
                InternalRowList ownerList = bf.GetInnerList(table);
                if ((ownerList == null) || (ownerList.Count > 0))
                {
                    ctbl.Add(bf);
                }
            }
            this.owner.SetRowList(ctbl);
        }
    }
}
