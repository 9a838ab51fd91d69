/*
 * Models one node of the grid's row tree: the root, a record, a new-record row, a group header, or
 * a group or table total row. One int packs the row type into its low eight bits together with
 * expand, visibility and child flags. A single helper field holds whatever sits beneath the row,
 * and the row type decides its kind. Most operations recurse: expanding, collapsing, counting,
 * collecting and updating walk down through the helper lists, while index, parent and
 * expansion-path queries walk up through RowsOwner.ParentRow. Children load lazily through
 * EnsureRecordHelper when a row is first expanded or counted. Sort and group values are cached
 * only between the Set and Clear calls that bracket a sort or grouping.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Janus;
namespace Janus.Windows.GridEX.Internal
{
	internal class InternalRow : IInternalRow
	{
		/// <summary>
		/// SetSortKeyValues fills SortKeyValues with one entry per sort key of the table, and
		/// SetGroupValues fills GroupValues with one entry per group. Both stay null outside a sort
		/// or grouping pass, because ClearSortValues, ClearGroupValues and the Unlock and Release
		/// methods null them again.
		/// </summary>
		internal Object[]   SortKeyValues, GroupValues;
		/// <summary>
		/// Cached grid row used to read cell values and text. GetGroupValue and
		/// GetGroupDisplayValue reuse it only while its LogicalRow is this row, and Close releases
		/// it.
		/// </summary>
		internal GridEXRow  FormattingRow;
		
		private			  Object				   dataRow;
		/// <summary>
		/// Raw list index. The ListIndex getter reports it only for records of indexed owners;
		/// other rows report a value taken from a first record or from the parent.
		/// </summary>
		private			  int                       listIndex;
		/// <summary>
		/// Display position of the row, or -1 when it is not displayed. NextSetRow uses it to find
		/// the following displayed row.
		/// </summary>
		internal		  int                       Position;
		private			  InternalRowOwner			rowsOwner;
		/// <summary>
		/// What sits beneath the row depends on its type. A GroupHeaderRow holds an
		/// InternalRowList, a Record holds a ChildTableRowsCollection, and the Root holds a
		/// ChildTableRows. The casts throughout this class rely on that pairing. The field is null
		/// until children are created.
		/// </summary>
		private			  Object					recordHelper;
		/// <summary>
		/// For group headers, the value the header stands for. GetGroupCaption shows it, and
		/// MatchesGroup compares a record's display value against it.
		/// </summary>
		internal		  object					GroupValue;
		internal		  object					Tag;
		/// <summary>
		/// Bits 0 to 7 hold the row type (RowTypeMask), bit 8 marks child tables, and bits 10 to 13
		/// hold the expanded, expand-button, has-expanded and visible flags.
		/// </summary>
		private			  int						flags;
		/// <summary>
		/// ChildrenLoaded is set when the children have been requested, so that EnsureRecordHelper
		/// does not load them twice. SetDataRow clears it when the row gets different data.
		/// </summary>
		internal		  bool						ChildrenLoaded, Marked;

		private static readonly int ChildrenFlag = (1 << 8);
		private static readonly int ExpandedFlag = 1 << 10;
		private static readonly int ExpandButtonFlag = (1 << 11);
		private static readonly int HasExpandedFlag = (1 << 12);
		private static readonly int VisibleFlag = (1 << 13);
		/// <summary>
		/// DefaultFlags is (1 &lt;&lt; 11) | (1 &lt;&lt; 13) = 0x2800: a new row shows an expand
		/// button and is visible, with no type bits set.
		/// </summary>
		private static readonly int DefaultFlags = ExpandButtonFlag | VisibleFlag;
		/// <summary>
		/// The mask covers bits 0 through 7, so it equals 0xFF and row type values must fit in one
		/// byte below ChildrenFlag.
		/// </summary>
		private static readonly int RowTypeMask = (((1 << 0) | (1 << 1)) | (1 << 2)) | (1 << 3) | (1 << 4) | (1 << 5) | (1 << 6) | (1 << 7);
		/// <summary>
		/// Index of the item in the bound list. It stays -1 until SetBoundIndex assigns one, and
		/// BoundIndex returns it only for records of owners with indexed rows.
		/// </summary>
		internal		  int						BoundRowIndex	   = -1;
	    /// <summary>
	    /// Position of this row inside its sorted list. InsertSortRow reads its neighbours at
	    /// SortIndex - 1 and SortIndex + 1, so the value must match the row's current place.
	    /// </summary>
	    public int SortIndex = -1;

        /// <summary>
        /// Whether the record falls inside the start limit of its table's rows. Changing it through
        /// RecordInLimit makes the table's rows update.
        /// </summary>
        bool recordInLimit = false;

		/// <summary>
		/// Flags start from the defaults, and ChildrenFlag is added only when the row may own child
		/// tables. RowType is assigned afterwards, so its bits are ORed onto those defaults.
		/// Position -1 marks the row as not displayed yet.
		/// </summary>
		public InternalRow(InternalRowOwner rowOwner, int index, InternalRowType type, bool canHaveChildren, Object dataRow)
		{
			flags = DefaultFlags;
            listIndex = index;
            flags = DefaultFlags;
            if (canHaveChildren)
                flags |= ChildrenFlag;
			RowType = type;
			Position = -1;
			RowsOwner = rowOwner;
			this.dataRow = dataRow;
		}
        /// <summary>
        /// Only a Root row holds a ChildTableRows in recordHelper. For every other type the type
        /// test fails and the count is 0.
        /// </summary>
        public int GetFixedRecordsCount()
        {
            if (recordHelper is ChildTableRows)
                return ((ChildTableRows)recordHelper).RecordCount;
            return 0;
        }

		/// <summary>
		/// Fills one SortKeyValues entry per sort key of the table. Image columns get DBNull.
		/// Value-compared bound columns read col.a(this). Value-compared unbound columns read the
		/// cell Value, and text-compared columns read the cell Text. The grid row from GridEX.g is
		/// fetched at most once and shared across keys. If it is null, the entry stays null. A null
		/// table leaves the previous array in place.
		/// </summary>
		internal void SetSortKeyValues(GridEXTable table)
		{
			GridEXRow	row = null;

			if (table != null)
			{
				SortKeyValues = new Object[table.SortKeys.Count];
				if (table.SortKeys.Count > 0)
				{
					for (int i = 0; i < table.SortKeys.Count; i++)
					{
						GridEXSortKey sp = table.SortKeys[i];
						GridEXColumn  col = sp.Column;
						
						if (col.ColumnType == ColumnType.BoundImage)
						{
							// can't
							SortKeyValues[i] = System.DBNull.Value;
						}
						else if (col.CompareTarget == ColumnCompareTarget.Value)
						{
							// Unbound columns have no value of their own in the data item, so
							// their value comes from the grid row's cell.
							if (!col.Bound)
							{
								if (row == null)
								{
									row = table.GridEX.g(this);
								}
								if (row != null)
								{
                                    SortKeyValues[i] = row.Cells[col.Index].Value;
								}
							}
							else
								SortKeyValues[i] = col.a(this);
						}
						else
						{
							if (row == null)
							{
								row = table.GridEX.g(this);
							}
							if (row != null)
							{
                                SortKeyValues[i] = row.Cells[col.Index].Text;
							}
						}					
					}
				}
			}
		}

		/// <summary>
		/// Fills one GroupValues entry per group. Text and Alphabetical intervals group on the cell
		/// Text; every other interval groups on the value, taken from col.a(this) for bound columns
		/// or from the cell Value for unbound ones. As in SetSortKeyValues, the grid row is fetched
		/// lazily and reused, and image columns get DBNull.
		/// </summary>
		internal void SetGroupValues(GridEXTable table)
		{
			GridEXRow	row = null;
			
			if (table != null)
			{
				GroupValues = new Object[table.Groups.Count];
				if (table.Groups.Count > 0)
				{
					for (int i = 0; i < table.Groups.Count; i++)
					{
						GridEXGroup gp = table.Groups[i];
						GridEXColumn  col = gp.Column;

						if (col.ColumnType == ColumnType.BoundImage)
						{
							// can't
							GroupValues[i] = System.DBNull.Value;
						}
						else if (gp.GroupInterval == GroupInterval.Text ||
							gp.GroupInterval == GroupInterval.Alphabetical)
						{
							if (row == null)
							{
								row = table.GridEX.g(this);
							}
							// This line reads the row returned by GridEX.g without a null test,
							// unlike the same step in SetSortKeyValues.
							GroupValues[i] = row.Cells[col.Index].Text;
						}
						else 
						{
							if (col.Bound)
								GroupValues[i] = col.a(this);
							else
							{
								if (row == null)
								{
									row = table.GridEX.g(this);
								}
								GroupValues[i] = row.Cells[col.Index].Value;
							}
						}					
					}
				}
			}
		}

		internal void ClearGroupValues()
		{
			GroupValues = null;
		}

		internal void ClearSortValues()
		{
			SortKeyValues = null;
		}

		#region BoundIndex
		/// <summary>
		/// Data row index as in the underlying list
		/// </summary>
		public int BoundIndex
		{
			// Indexed owners give records their BoundRowIndex and give every other row -1.
			// Otherwise the lookup climbs to the parent, so a row inherits its parent's index, and
			// the Root, having no parent, gives -1.
			get
			{
				if (RowsOwner.HasIndexedRows)
				{
					if (RowType == InternalRowType.Record)
						return BoundRowIndex;
					return -1;
				}
				if (ParentRow != null)
					return ParentRow.BoundIndex;
				return -1;
			}
		} 
		#endregion
		#region FirstRecord
		/// <summary>
		/// Finds the first record under a group header. A list whose groupBy is null holds records
		/// directly. Otherwise its first entry is a nested header, so the lookup recurses into it.
		/// A group total row asks its parent header. An empty list, or any other row type, gives
		/// null.
		/// </summary>
		private InternalRow FirstRecord
		{
			get 
			{
				if (RowType == InternalRowType.GroupHeaderRow)
				{
                    InternalRowList list = (InternalRowList)recordHelper;
					if (list.groupBy == null)
					{
						if (list.Count > 0)
							return list[0];
						return null;
					}
					else
					{
						if (list.Count > 0)
							return list[0].FirstRecord;
						return null;
					}
				}
				else if (RowType == InternalRowType.GroupTotalRow)
					return ParentRow.FirstRecord;
				return null;
			}
		}
		#endregion
		#region ListIndex
		/// <summary>
		/// Current row list index.
		/// </summary>
		public int ListIndex
		{
			// In indexed owners, a record reports its own index, and a group header or group total
			// reports the index of its first record, or -1 when the group is empty. In other
			// owners every non-root row climbs to its parent, and the Root gives -1.
			get
			{
				if (RowsOwner.HasIndexedRows)
				{
					if (RowType == InternalRowType.Record)
						return listIndex;
					else if (RowType == InternalRowType.GroupHeaderRow || RowType == InternalRowType.GroupTotalRow)
					{
						InternalRow first = FirstRecord;
						if (first != null)
							return first.listIndex;
						return -1;
					}
					return -1;
				}
				if (RowType != InternalRowType.Root)
					return ParentRow.ListIndex;
				return -1;
			}
			// The setter only stores the value. Unlike Index, it does not refresh the data row.
			set
			{
				listIndex = value;
			}
		} 
		#endregion
		#region GetRowChildList
		/// <summary>
		/// Returns child row list at specified index if the row is the root row.
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <returns></returns>
		public InternalRow GetRowChildList(int rowIndex)
		{
			// Only the Root keeps a ChildTableRows, so every other row type gives null.
			if (RowType == InternalRowType.Root && (recordHelper != null))
			{
                ChildTableRows owner = (ChildTableRows)recordHelper;
				return owner.GetList(rowIndex);
			}
			return null;
		}
		/// <summary>
		/// Returns child row list where the specified count is specified..
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		public InternalRow GetRowChildListByCount(int child)
		{
			if (RowType == InternalRowType.Root && (recordHelper != null))
			{
				return ((ChildTableRows)recordHelper).GetListByCount(child);
			}
			return null;
		} 
		#endregion
		#region GetRowChildList
		/// <summary>
		/// Return child row list at specified index with specified item.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public InternalRow GetRowChildList(object item)
		{
			// Same Root-only rule as the integer overload, with the child list found by data item.
			if ((recordHelper != null) && RowType == InternalRowType.Root)
			{
				return ((ChildTableRows)recordHelper).GetListByItem(item);
			}
			return null;
		} 
		#endregion
		#region FirstChildRowList
		/// <summary>
		/// Returns first child row list which is also the first root child..
		/// </summary>
		public InternalRow FirstChildRowList
		{
			// Any exception from the cast or the access, such as a null helper, yields null rather
			// than propagating.
			get
			{ 
				InternalRow list;
				if (RowType == InternalRowType.Root)
				{
					try
					{
						list = ((ChildTableRows)recordHelper).FirstList;
					}
					catch
					{
						list = null;
					}
				}
				else return null;
				return list;
			}
		} 
		#endregion
		#region FindFirstRow
        /// <summary>
        /// Descends through nested group headers by their first entries until it reaches a record.
        /// Other row types give null. The first entry is read without a count test, so it expects a
        /// non-empty list.
        /// </summary>
        private InternalRow FindFirstRow()
        {
            if (RowType == InternalRowType.GroupHeaderRow)
            {
				return ((InternalRowList)recordHelper)[0].FindFirstRow();
            }
            else if (RowType == InternalRowType.Record)
            {
                return this;
            }
            return null;
            
		} 
        #endregion
        #region FindRowAfterGroup
        /// <summary>
        /// Used for group total rows. The parent header's last record is found, and the row bound
        /// after it is the row that follows the whole group.
        /// </summary>
        private InternalRow FindRowAfterGroup()
        {
            InternalRow group = ParentRow.FindLastGroupRow();
            if (group != null)
            {
            	return group.GetNextRow();
            }
            return null;
		} 
        #endregion
        #region FindLastGroupRow
        /// <summary>
        /// Mirror of FindFirstRow: descends through nested headers by their last entries, computed
        /// as list.Count - 1.
        /// </summary>
        private InternalRow FindLastGroupRow()
        {
            if (RowType == InternalRowType.GroupHeaderRow)
            {
                InternalRowList list = (InternalRowList)recordHelper;
            	return list[list.Count - 1].FindLastGroupRow();
			}
			else if (RowType == InternalRowType.Record)
			{       
				return this;
			}
			return null;
		} 
        #endregion
		#region GetNextRow
		/// <summary>
		/// Rows with a bound index step to index + 1 in the data manager's rows. A group header
		/// moves to its first record. A group total moves past the group's last record. A
		/// top-position new-record row moves to bound row 0. Anything else gives null.
		/// </summary>
		public InternalRow GetNextRow()
		{
			int rowIndex = BoundIndex;
			if (rowIndex == -1)
			{
				if (RowType == InternalRowType.GroupHeaderRow)
					return FindFirstRow();
				if (RowType == InternalRowType.GroupTotalRow)
					return FindRowAfterGroup();
				if (RowType == InternalRowType.NewRecord && Table.NewRowPosition == NewRowPosition.TopRow)
					return Table.DataManager.GetRows().GetRow(0);
				return null;
			}
			return Table.DataManager.GetRows().GetRow(rowIndex + 1);
		} 
		#endregion
		#region GetPreviousRow
		/// <summary>
		/// A group header or group total has no index of its own, so it steps back from its first
		/// record or from the row after the group. Other unindexed rows give null.
		/// </summary>
		public InternalRow GetPreviousRow()
		{
			int rowIndex = BoundIndex;
			if (rowIndex == -1)
			{
				if (RowType == InternalRowType.GroupHeaderRow)
					return FindFirstRow().GetPreviousRow();
				if (RowType == InternalRowType.GroupTotalRow)
					return FindRowAfterGroup().GetPreviousRow();
				return null;
			}
			return Table.DataManager.GetRows().GetRow(rowIndex - 1);
		} 
		#endregion
        #region ExpandParentRows
        /// <summary>
        /// Expands every ancestor but leaves this row's own state unchanged.
        /// </summary>
        public void ExpandParentRows()
        {
            ParentRow.ExpandWithParents();
        }
        #endregion

        #region ExpandWithParents
        /// <summary>
        /// Recurses to the root before touching this row, so ancestors expand from the top down.
        /// Each level fires its own expanding and expanded notifications through the Expanded
        /// setter. Rows that cannot expand, or are already expanded, are left alone.
        /// </summary>
        public void ExpandWithParents()
        {
            if (RowType != InternalRowType.Root)
            {
				ParentRow.ExpandWithParents();
            }
            if (IsExpandableRow && !Expanded)
                Expanded = true;
        }
        #endregion
		#region Index
		internal int Index
		{
			get
			{
				return listIndex;
			}
			set
			{
				// The data row is fetched again only when the index really changes. A row detached
				// from its owner loses its data.
				if (listIndex != value)
				{
					listIndex = value;
					if (RowsOwner != null)
					{
						dataRow = RowsOwner.GetDataRow(this);
					}
					else
						dataRow = null;
				}
			}
		} 
		#endregion
		#region RowsOwner
		/// <summary>
		/// Also set directly by SetOwner, and nulled by Close and CloseInnerList, which cuts the
		/// row off from ParentRow, Table and GridEX.
		/// </summary>
		internal InternalRowOwner RowsOwner
		{
			get
			{
				return rowsOwner;
			}
			set
			{
				rowsOwner = value;
			}
		} 
		#endregion
		#region GetGroupCaption
		/// <summary>
		/// Returns a string that represents the group value.
		/// </summary>
		/// <returns></returns>
		public string GetGroupCaption()
		{
			// A null or DBNull group value gets a resource caption. Strings are shown as they are,
			// and other values go through GridUtilities formatting.
			if (GridUtilities.IsNullOrDBNull(GroupValue))
			{   
				// A null or DBNull group value shows the resource caption instead of an empty
				// cell.
				return JRes.GetString("");
			}
			else if (GroupValue is String)
			{
				return (String)GroupValue;
			}
			else
				return GridUtilities.ToStringOrEmpty(GroupValue);
		} 
		#endregion
		#region GetNewRow
		/// <summary>
		/// Only a new-record row creates a data item, asking its table's rows for a new one. Every
		/// other type gives null.
		/// </summary>
		public object GetNewRow()
		{
			if (RowType == InternalRowType.NewRecord)
			{
				return RowChildrenOwner.NewItem();
			}
			return null;
		} 
		#endregion
		#region GetChildTable
		/// <summary>
		/// Returns child table if owner object is set else returns null.
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public ChildTableRows GetChildTable(GridEXTable table)
		{
			// Any failure, such as a Record helper without this table or a wrong helper type, is
			// caught and returns null. Group headers and other types also give null.
			try
			{
				if (recordHelper == null)
					return null;

				switch (RowType)
				{
					case InternalRowType.Record:
						return ((ChildTableRowsCollection)recordHelper).GetTable(table);

					case InternalRowType.Root:
						return (ChildTableRows)recordHelper;
				}
				return null;
			}
			catch
			{
				return null;
			}
		} 
		#endregion
		#region GetInnerList
		/// <summary>
		/// Returns child row list if owner object is set else null.
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public InternalRowList GetInnerList(GridEXTable table)
		{
			// A group header answers only for its own table. A Record goes through its child table
			// collection to that table's list. The Root returns its single list whatever table is
			// passed. Exceptions, such as a missing child table, turn into null.
			try
			{
				switch (RowType)
				{
					case InternalRowType.GroupHeaderRow:
						if (Table == table)
							return (InternalRowList)recordHelper;
						return null;
					
					case InternalRowType.Record:
						return ((ChildTableRowsCollection)recordHelper).GetTable(table).RecordHelper;
					
					case InternalRowType.Root:
						return ((ChildTableRows)recordHelper).RecordHelper;
				}
				return null;
			}
			catch
			{
				return null;
			}
		} 
		#endregion
		#region GetInnerList
		/// <summary>
		/// The index form used when iterating 0 to RowTablesCount - 1. Group headers and the Root
		/// have exactly one list, so they ignore child. A Record returns null when no child table
		/// sits at that index.
		/// </summary>
		public InternalRowList GetInnerList(int child)
		{
			try
			{
				if (recordHelper == null)
					return null;
				switch (RowType)
				{
					case InternalRowType.GroupHeaderRow:
						return (InternalRowList)recordHelper;

					case InternalRowType.Record:
						if (((ChildTableRowsCollection)recordHelper).GetTable(child) == null)
							return null;
						return ((ChildTableRowsCollection)recordHelper).GetTable(child).RecordHelper;

					case InternalRowType.Root:
						return ((ChildTableRows)recordHelper).RecordHelper;
				}
				return null;
			}
			catch
			{
				return null;
			}
		} 
		#endregion
		#region RowTablesCount
		/// <summary>
		/// Returns the child tables count of the row.
		/// </summary>
		public int RowTablesCount
		{
			// Gives the upper bound for the index loops over GetInnerList(int): 1 for group
			// headers and the root, the number of child tables for a record that has a helper, and
			// 0 for a record without one or any other type.
			get
			{
				switch (RowType)
				{
					case InternalRowType.GroupHeaderRow:
						return 1;
					
					case InternalRowType.Record:
						if (recordHelper != null)
							return ((ChildTableRowsCollection)recordHelper).Count;
						return 0;
					
					case InternalRowType.Root:
						return 1;
				}
				return 0;
			}
		} 
		#endregion
		#region ListOwner
        /// <summary>
        /// Gives the rows of the table whose list contains this row, reached through the parent
        /// list's owner row. It is null when the row has no owner or no parent list.
        /// </summary>
        public ChildTableRows ListOwner
		{
			get
			{
				if (RowsOwner != null)
				{
					InternalRowList list = RowsOwner.ParentList;
					if (list != null)
						return list.OwnerRow.RowChildrenOwner;
					return null;
				}
				return null;
			}
		} 
		#endregion

        #region SetRowList
        /// <summary>
        /// Explicit interface forwarding, so the list code can hand over rows through IInternalRow.
        /// </summary>
        void IInternalRow.SetRowList(InternalRowList list)
        {
            this.SetRowList(list);
        }

        /// <summary>
        /// Only group headers accept a list. The list's OwnerRow is pointed back at this row, and
        /// ChildrenLoaded is set, so EnsureRecordHelper will not try to load the header's rows from
        /// the data manager.
        /// </summary>
        internal void SetRowList(InternalRowList list)
        {
            if (RowType == InternalRowType.GroupHeaderRow)
            {
                list.OwnerRow = this;
                recordHelper = list;
                ChildrenLoaded = true;
            }
        }
        #endregion

        #region RowType
        public InternalRowType RowType
        {
            get
            {
                // Masking keeps only bits 0 to 7. For example, flags 0x2803 give row type 3.
                int type = flags & RowTypeMask;
                return (InternalRowType)type;
            }
            set
            {
                // XOR removes the old type bits, which are known to be set, and OR then adds the
                // new ones. For example, with flags 0x2802, XOR with 2 gives 0x2800, and OR with 1
                // gives 0x2801. Plain OR without the XOR would mix the two types.
                if (value != RowType)
                {
                    flags ^= (int)RowType;
                    flags |= (int)value;
                }
            }
        }
        #endregion

        #region Table
        internal GridEXTable Table
        {
            get
            {
                if (RowsOwner == null)
                    return null;
                return RowsOwner.Table;
            }
        }
        #endregion

        #region IInternalRow implementation.

        /// <summary>
        /// These explicit members expose the row to list code through IInternalRow. A row acts as
        /// its own list-owner parent row.
        /// </summary>
        GridEXTable IInternalRow.Table
        {
            get { return this.Table; }
        }

        ChildTableRows IInternalRow.RowChildrenOwner
        {
            get { return this.RowChildrenOwner; }
        }

        InternalRow IInternalRow.RowListOwnerParentRow
        {
            get { return this; }
        }

        #endregion

        #region RowChildrenOwner
        /// <summary>
        /// Gives the ChildTableRows that owns this row's list, or null for a detached row.
        /// </summary>
        internal ChildTableRows RowChildrenOwner
        {
            get
            {
                if (RowsOwner != null)
                    return RowsOwner.RowChildrenOwner;
                return null;
            }
        }
        #endregion

		#region IsExpandableRow
		/// <summary>
		/// Root and group headers can always expand. A record can expand only when its owner
		/// reports children. New-record and total rows cannot.
		/// </summary>
		public bool IsExpandableRow
		{
			get
			{
				switch (RowType)
				{
					case InternalRowType.Root:
                    case InternalRowType.GroupHeaderRow:
                        return true;
					case InternalRowType.Record:
						if (RowsOwner == null)
							return false;
						return RowsOwner.HasChildren;
				}
				return false;
			}
		} 
		#endregion
		#region IsChildTableExpandable
		/// <summary>
		/// Returns true if this row has any expandable child table.
		/// </summary>
		public bool IsChildTableExpandable
		{
			// Before the children are loaded, the row is assumed to have something to show. Once
			// loaded, it counts only when some child list has rows or a new-record row. Rows that
			// cannot expand give false.
			get
			{
				if (IsExpandableRow)
				{
					if (IsChildListLoaded)
					{
						for (int i = 0; i < RowTablesCount; i++)
						{
							InternalRowList list = GetInnerList(i);
							if (list.Count != 0 || list.NewRow != null)
								return true;
						}
						return false;
					}
					return true;
				}
				return false;
			}
		} 
		#endregion
		#region Expanded
		/// <summary>
		/// Gets or sets Expanded flag.
		/// </summary>
		public bool Expanded
		{
			get
			{
				// The stored bit counts only while the row can expand, so a record whose owner has
				// lost its children reads as collapsed even if the bit is still set.
				return (flags & ExpandedFlag) != 0 && IsExpandableRow;
			}
			// The change can be cancelled: the expanding or collapsing handler returning false
			// stops it before any flag changes. Expanding then ensures the children exist, the row
			// manager refreshes the row, and the expanded or collapsed notification fires last.
			// Setting the current value does nothing and raises no events.
			set
			{
				if (!IsExpandableRow)
					return;
				if (value != Expanded)
				{
					if (GridEX != null)
					{
						if (value)
						{
							if (!GridEX.OnRowExpanding(this))
								return;
						}
						else if (!GridEX.OnRowCollapsing(this))
							return;
					}
					if (value)
					{
						flags |= ExpandedFlag;
						EnsureRecordHelper();
					}
					else
						flags = flags ^ ExpandedFlag;

					if (Table != null)
						Table.GetRowManager().Refresh(this);
                    if (GridEX != null)
					{
						if (Expanded)
						{
                            GridEX.OnRowExpanded(this);
							return;
						}
                        GridEX.OnRowCollapsed(this);
					}
				}
			}
		} 
		#endregion
		#region GridEX
		/// <summary>
		/// Reaches the grid through the table's data manager. It is null for a detached row, or
		/// when the table has no manager.
		/// </summary>
		private GridEX GridEX
		{
			get
			{
				if (Table != null)
				{
					if (Table.DataManager != null)
						return Table.DataManager.GridEXInternal;
					return null;
				}
				return null;
			}
		}
		#endregion
		#region Visible
		/// <summary>
		/// Gets or sets Visible flag.
		/// </summary>
		public bool Visible
		{
			get
			{
				return !(((flags & VisibleFlag)) == 0);
			}
			// Changing visibility goes through the same cancellable expanding and collapsing
			// notifications as Expanded, then the matching expanded or collapsed notification. A
			// cancelled change leaves the flag as it was.
			set
			{
				if (value != Visible)
				{
					if (GridEX != null)
					{
						if (value)
						{
							if (!GridEX.OnRowExpanding(this))
								return;
						}
						else if (!GridEX.OnRowCollapsing(this))
							return;
					}

					if (value)
						flags |= (VisibleFlag);
					else
						flags = flags ^ (VisibleFlag);

					if (GridEX != null)
					{
						if (Visible)
						{
                            GridEX.OnRowExpanded(this);
							return;
						}
                        GridEX.OnRowCollapsed(this);
					}
				}
			}
		} 
		#endregion

		#region HasChildTables

		public bool HasChildTables
		{
			get
			{
				// For a record the answer comes from its owner, and ChildrenFlag is ignored. The
				// flag decides only for other row types.
				if (RowType == InternalRowType.Record)
					return RowsOwner.HasChildren;
				return ((flags & ChildrenFlag) != 0);
			}
			set
			{
				if (value != HasChildTables)
				{
					if (value)
						flags |= ChildrenFlag;
					else
						flags = flags ^ ChildrenFlag;
				}
			}
		}

		#endregion

		#region HasExpandButton
		public bool HasExpandButton
		{
			get
			{
				return !(((flags & ExpandButtonFlag)) == 0);
			}
			// Removing the button also clears HasExpanded, keeping the rule that HasExpanded can
			// be set only while the row shows an expand button.
			set
			{
				if (value != HasExpandButton)
				{
					if (value)
						flags |= (ExpandButtonFlag);
					else
					{
						flags = flags ^ (ExpandButtonFlag);
						HasExpanded = false;
					}
				}
			}
		} 
		#endregion
		#region HasExpanded
		public bool HasExpanded
		{
			get
			{
				return !(((flags & HasExpandedFlag)) == 0);
			}
			// Setting it to true without an expand button is ignored, so the flag never stands
			// alone.
			set
			{
				if (value != HasExpanded)
				{
					if (value)
					{
						if (HasExpandButton)
							flags |= (HasExpandedFlag);
						else
							return ;
					}
					else
						flags = flags ^ (HasExpandedFlag);
				}
			}
		} 
		#endregion

		#region CreateInnerListForTable
        /// <summary>
        /// Creates the holder for the row's children, once per row and only when it has a table. A
        /// group header gets an empty row list, and a record gets one slot per child table of its
        /// table. The Root is left alone because it gets its helper from SetParentRowOwner.
        /// </summary>
        public void CreateInnerListForTable()
		{
			if (recordHelper != null || Table == null)
				return;
            if (RowType == InternalRowType.GroupHeaderRow)
            {
                recordHelper = new InternalRowList(this, null);
                return;
            }
            if (RowType == InternalRowType.Record)
			{
				GridEXChildTableCollection childGridEXs = Table.ChildTables;
				recordHelper = new ChildTableRowsCollection(this, childGridEXs);
			}
		} 
		#endregion
		#region SetParentRowOwner
		/// <summary>
		/// Only the Root accepts a ChildTableRows. For other types the call does nothing.
		/// </summary>
		public void SetParentRowOwner(ChildTableRows table)
		{
			if (RowType == InternalRowType.Root)
			{
				recordHelper = table;
			}
		} 
		#endregion
		#region SetChildTable
		/// <summary>
		/// Expects a Record row whose helper is a ChildTableRowsCollection, because the cast below
		/// depends on it.
		/// </summary>
		public void SetChildTable(int child, ChildTableRows table)
		{
			ChildTableRowsCollection childTable = (ChildTableRowsCollection)recordHelper;
			childTable.SetAt(child, table);
		} 
		#endregion
		#region CollapseRows
		/// <summary>
		/// A null table collapses the whole subtree: each child list is collapsed depth first, then
		/// this row. Repeated sets inside the loop do nothing once the row is already collapsed.
		/// With a table, rows of that table collapse while the root and rows of ancestor tables
		/// only pass the call down the table path. Rows of unrelated tables stop the walk.
		/// </summary>
		public void CollapseRows(GridEXTable table)
		{
			if (table == null)
			{
				for (int i = 0; i < RowTablesCount; i++)
				{
					InternalRowList list = GetInnerList(i);
					foreach (InternalRow row in list)
					{
                        row.CollapseRows(table);
					}
					Expanded = false;
				}
				return;
			}
			if (RowType == InternalRowType.Root)
			{
				InternalRowList list = GetInnerList(0);
                foreach (InternalRow row in list)
				{
					row.CollapseRows(table);
				}
			}
			else
			{
				if (table == Table)
				{
					Expanded = false;
					return;
				}
				else
				{
					if (Table.IsParentOf(table))
					{
						GridEXTable nextInnerTable = Table.GetChildTableInPath(table);
						if (nextInnerTable != null)
						{
							InternalRowList nextlist = GetInnerList(nextInnerTable);
							if (nextlist != null)
							{
								foreach (InternalRow row in nextlist)
								{
                                    row.CollapseRows(table);
								}
							}
						}
					}
				}
			}
		} 
		#endregion
		#region ExpandRows
		/// <summary>
		/// Expanding comes before the descent because the Expanded setter loads the children
		/// through EnsureRecordHelper, so GetInnerList can then find them. A null table expands
		/// everything. With a table, only the root and rows of ancestor tables expand, down to the
		/// lists on the path toward that table.
		/// </summary>
		public void ExpandRows(GridEXTable table)
		{
			if (table == null)
			{
				Expanded = true;
				for (int i = 0; i < RowTablesCount; i++)
				{
					InternalRowList list = GetInnerList(i);
					foreach (InternalRow row in list)
					{
						row.ExpandRows(table);
					}
				}
				return;
			}
			if (RowType == InternalRowType.Root)
			{
				Expanded = true;
				InternalRowList list = GetInnerList(0);
				foreach (InternalRow row in list)
				{
					row.ExpandRows(table);
				}
			}
			else if (Table.IsParentOf(table))
			{
				Expanded = true;
				GridEXTable nextInnerTable = Table.GetChildTableInPath(table);
				// Stops the descent when the next table on the path is this row's own table, so
				// the call does not loop on the same level.
				if (nextInnerTable != null && nextInnerTable != Table)
				{
					InternalRowList nextlist = GetInnerList(nextInnerTable);
					if (nextlist != null)
					{
						foreach (InternalRow row in nextlist)
						{
							row.ExpandRows(table);
						}
					}
				}
			}
		}
		#endregion
		#region ExpandGroupRows
		/// <summary>
		/// A level of -1 expands headers of every group. Otherwise headers whose group index is at
		/// most the level expand. For example, level 1 opens the headers of groups 0 and 1 and
		/// leaves deeper groups as they are. The walk continues through all child lists, so nested
		/// headers further down are reached too.
		/// </summary>
		public void ExpandGroupRows(GridEXTable table, int level)
		{
			if (table == null || Table == table)
			{
				if (RowType == InternalRowType.GroupHeaderRow)
				{
					if (level == -1 || Group.Index <= level)
						Expanded = true;
					InternalRowList list = GetInnerList(0);
					foreach (InternalRow row in list)
					{
                        row.ExpandGroupRows(table, level);
					}
				}
				else
				{
					for (int i = 0; i < RowTablesCount; i++)
					{
						InternalRowList list = GetInnerList(i);
						foreach (InternalRow row in list)
						{
                            row.ExpandGroupRows(table, level);
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < RowTablesCount; i++)
				{
					InternalRowList list = GetInnerList(i);
					foreach (InternalRow row in list)
					{
                        row.ExpandGroupRows(table, level);
					}
				}
			}
		}
		#endregion
		#region CollapseGroupRows
		/// <summary>
		/// Unlike ExpandGroupRows, only headers whose group index equals the level collapse. Level
		/// 1 closes group 1 headers and leaves group 0 headers open. Level -1 collapses every
		/// header.
		/// </summary>
		public void CollapseGroupRows(GridEXTable table, int level)
		{
			if (table == null || Table == table)
			{
				if (RowType == InternalRowType.GroupHeaderRow)
				{
					if (level == -1 || Group.Index == level)
						Expanded = false;
					InternalRowList list = GetInnerList(0);
					foreach (InternalRow row in list)
					{
                        row.CollapseGroupRows(table, level);
					}
				}
				else
				{
					for (int i = 0; i < RowTablesCount; i++)
					{
						InternalRowList list = GetInnerList(i);
						foreach (InternalRow row in list)
						{
                            row.CollapseGroupRows(table, level);
						}
					}
					return;
				}
			}
			else
			{
				for (int i = 0; i < RowTablesCount; i++)
				{
					InternalRowList list = GetInnerList(i);
					foreach (InternalRow row in list)
					{
                        row.CollapseGroupRows(table, level);
					}
				}
			}
		} 
		#endregion
		#region ResetChildRecords
		/// <summary>
		/// Acts only on rows whose children are loaded. When this row's table is the parent of the
		/// given table, the child rows owner for that table is reset. A grouped table only resets
		/// its count. A sorted table also re-expands its list and recomputes the expandable values.
		/// Otherwise the call goes down through the first child list whose table is the target or
		/// one of its ancestors.
		/// </summary>
		public void ResetChildRecords(GridEXTable table)
		{
			if (!ChildrenLoaded)
				return;
			if (table.ParentTable == Table)
			{
				if (RowType == InternalRowType.Record || RowType == InternalRowType.Root)
				{
					ChildTableRows owner;
					if (RowType == InternalRowType.Root)
					{
						owner = (ChildTableRows)recordHelper;
					}
					else
					{
						owner = ((ChildTableRowsCollection)recordHelper).GetTable(table);
					}
					if (owner == null)
						return;
					if (owner.ResetRecords)
						owner.ResetRecordsCount();
					if (table.Groups.Count > 0)
					{
						owner.ResetRecordsCount();
						return;
					}
					if (table.SortKeys.Count > 0)
					{
						InternalRowList r = GetInnerList(table);
						r.Expand();
						owner.SetExpandableValues();
					}
					return;
				}
			}
			for (int i = 0; i < RowTablesCount; i++)
			{
				InternalRowList list = GetInnerList(i);
				if (list != null)
				{
					if (list.Table == table || list.Table.IsParentOf(table))
					{
						foreach (InternalRow row in list)
						{
                            row.ResetChildRecords(table);
						}
						// Only the first matching list is followed, because at most one child
						// table lies on the path to the target.
						break;
					}
				}
			}
		}
		#endregion
		#region ExpandChildLists
		/// <summary>
		/// Re-expands every list of the given table under this row, then lets that table's rows
		/// owner recompute its expandable values. Rows below the parent table pass the call down
		/// the one child list on the path. Rows without a helper, or with children not loaded, are
		/// skipped.
		/// </summary>
		public void ExpandChildLists(GridEXTable table)
		{
			if (recordHelper == null || !ChildrenLoaded)
				return;
			if (table.ParentTable == Table)
			{
				ArrayList lists = GetParentRows(table);
				foreach (InternalRowList list in lists)
				{
					list.Expand();
				}
				switch (RowType)
				{
					case InternalRowType.Record:
						((ChildTableRowsCollection)recordHelper).GetTable(table).SetExpandableValues();
						return;
					case InternalRowType.Root:
						((ChildTableRows)recordHelper).SetExpandableValues();
						return;
					default:
						return;
				}
			}
			for (int i = 0; i < RowTablesCount; i++)
			{
                InternalRowList list = GetInnerList(i);
				if (list.Table.IsParentOf(table))
				{
					foreach (InternalRow row in list)
					{
                        row.ExpandChildLists(table);
					}
					break;
				}
			}
		}
		#endregion
		#region Close
		/// <summary>
		/// Tears down what sits beneath the row according to its type, releases the cached grid row
		/// and detaches the row. Afterwards ParentRow, Table and GridEX all give null, and Data is
		/// null.
		/// </summary>
		public void Close()
		{
			if (recordHelper != null)
			{
				switch (RowType)
				{
					case InternalRowType.GroupHeaderRow:
                        ((InternalRowList)recordHelper).Clear();
						break;
					case InternalRowType.Record:
                        ((ChildTableRowsCollection)recordHelper).Close();
						break;
					case InternalRowType.Root:
                        ((ChildTableRows)recordHelper).Close();
						break;
				}
				recordHelper = null;
			}
			if (FormattingRow != null)
			{
				FormattingRow.Release();
				FormattingRow = null;
			}
			GroupValue = null;
			RowsOwner = null;
			dataRow = null;
		} 
		#endregion
		#region CloseInnerList
        /// <summary>
        /// Used on group headers being dissolved. Nested groups first clear their extra properties,
        /// then the list is cleared, and the header drops its list, grid row, owner and group
        /// value. Other row types are left untouched.
        /// </summary>
        public void CloseInnerList()
        {
            if (RowType == InternalRowType.GroupHeaderRow)
            {
                InternalRowList list = GetInnerList(0);
                if (list.groupBy != null)
                {
                    list.ClearNoReleaseProperties();
                }
                list.ClearSimple();
                
                    recordHelper = null;
                    FormattingRow = null;
                    RowsOwner = null;
                    GroupValue = null;
                
            }      
        } 
		#endregion
		#region Data
		/// <summary>
		/// Returns the data row.
		/// </summary>
		internal object Data
		{
			get
			{
				return dataRow;
			}
		} 
		#endregion
		#region SetDataRow
		/// <summary>
		/// Setting the same object does nothing. A new DataRowView over the same DataRow keeps the
		/// loaded children, because the underlying record is unchanged. Any other change clears
		/// ChildrenLoaded, so the children are reloaded the next time they are needed.
		/// </summary>
		internal void SetDataRow(object value)
		{
			if (dataRow != value)
			{
				object oldValue = dataRow;
				dataRow = value;
				if (oldValue is DataRowView && value is DataRowView)
				{
					if (((DataRowView)oldValue).Row != ((DataRowView)value).Row)
					{
						ChildrenLoaded = false;
						return;
					}
				}
				else
					ChildrenLoaded = false;
			}
		}
		#endregion
		#region EnsureRecordHelper
		internal void EnsureRecordHelper()
		{
			if (HasChildTables == false)
				return;
			if (recordHelper == null)
			{
				CreateInnerListForTable();
			}
			// ChildrenLoaded is set before InsertListItem is called, so if that call reaches this
			// method again it will not load the children twice. Group headers get their rows
			// through SetRowList instead, the root through SetParentRowOwner.
			if (ChildrenLoaded == false)
			{
				ChildrenLoaded = true;
				if (RowType != InternalRowType.GroupHeaderRow && RowType != InternalRowType.Root)
					Table.DataManager.InsertListItem(this);
			}
		} 
		#endregion
		#region IsChildListLoaded
		/// <summary>
		/// True only when the row has child tables, its helper exists, and loading has been
		/// requested.
		/// </summary>
		public bool IsChildListLoaded
		{
			get
			{
				if (!HasChildTables)
					return false;
				if (recordHelper == null)
					return false;
				return ChildrenLoaded;
			}
		}
		#endregion
		#region EnsureRecordHelpers
		/// <summary>
		/// Makes sure every row on the path from this row down to the given table has its children.
		/// tbn climbs from the target until its parent is this row's table, which gives the next
		/// child table on the path. For example, with tables A over B over C and a row of A asked
		/// for C, tbn becomes B, so the B rows are ensured next. In those rows tbn is C itself, so
		/// the recursion stops there. Group headers descend into their own table's list.
		/// </summary>
		public void EnsureRecordHelpers(GridEXTable table)
		{
			if (Table == null ||
				Table.IsParentOf(table))
			{
				EnsureRecordHelper();
				GridEXTable tbn = table;
				if (RowType == InternalRowType.GroupHeaderRow)
					tbn = Table;
				else
				{
					while (tbn != null && tbn.ParentTable != Table)
						tbn = tbn.ParentTable;
				}

				if (tbn != table)
				{
					InternalRowList cl = GetInnerList(tbn);
					foreach (InternalRow row in cl)
					{
						row.EnsureRecordHelpers(table);
					}
				}
			}
		}
		#endregion

		#region ParentRow
		/// <summary>
		/// Gets the parent row for this Row.
		/// </summary>
		public InternalRow ParentRow
		{
			get
			{
				if (RowsOwner == null)
					return null;
				return RowsOwner.ParentRow;
			}
		} 
		#endregion

		#region GetParentRows
		/// <summary>
		/// Returns an arraylist containing all parent rows(parents from a leaf row upto the root row).
		/// </summary>
		/// <returns></returns>
		public ArrayList GetParentRows()
		{
			// Builds the chain from the root down to this row. The root adds nothing. A row under
			// a group header is left out when it cannot expand, so plain records in a group do not
			// appear as parents.
			ArrayList parents;
			if (RowType == InternalRowType.Root)
				parents = new ArrayList();
			else
			{
				InternalRow prow = ParentRow;
				parents = prow.GetParentRows();
				if (prow.RowType != InternalRowType.GroupHeaderRow || IsExpandableRow)
				{
					parents.Add(this);
				}
			}
			return parents;
		} 
		#endregion

        #region GetParentRowsMatchingWithFilter
        /// <summary>
        /// Flattens every row of every list of the given table under this row into one list,
        /// keeping list order.
        /// </summary>
        public ArrayList GetParentRowsMatchingWithFilter(GridEXTable table)
        {
            ArrayList parents = GetParentRows(table);

            ArrayList parentRows = new ArrayList();

            foreach (InternalRowList list in parents)
            {
                foreach (InternalRow row in list)
                {
                    parentRows.Add(row);
                }
            }
            return parentRows;
        } 
        #endregion
		#region GetParentRows
		/// <summary>
		/// Returns an arraylist containing the row lists of the specified table under this row.
		/// </summary>
		/// <returns></returns>
		public ArrayList GetParentRows(GridEXTable table)
		{
			ArrayList parents = new ArrayList();
			GetParentRows(parents, table);
			return parents;
		}

        /// <summary>
        /// Skips rows whose children are not loaded, so only lists already in memory are collected.
        /// If this row holds a list of the table, an ungrouped list is added as a whole, while a
        /// grouped one recurses into its headers down to the record lists. Otherwise the search
        /// descends: through the single list of the root or a header, or through the child table on
        /// the path for a record.
        /// </summary>
        public void GetParentRows(ArrayList list, GridEXTable table)
        {
			if (ChildrenLoaded == false)
				return;

			InternalRowList result = GetInnerList(table);

			if (result != null)
			{
				if (result.groupBy == null)
				{
					list.Add(result);
					return;
				}
				foreach (InternalRow row in result)
				{
					row.GetParentRows(list, table);
				}
			}
			else
			{
                InternalRowList r;
                
				if (RowType == InternalRowType.Root)
				{
                    r = GetInnerList(0);
				}
                else if (RowType == InternalRowType.GroupHeaderRow)
                {
                    r = GetInnerList(0);
                }
                else
                {
                    GridEXTable parentTable = Table.GetChildTableInPath(table);
                    r = GetInnerList(parentTable);
                }
                if (r != null)
                {
                    foreach (InternalRow row in r)
                    {
                        row.GetParentRows(list, table);
                    }
                }
            }

		}

		#endregion

		#region Group
		/// <summary>
		/// Returns the group of the row list that holds this row.
		/// </summary>
		public GridEXGroup Group
		{
			get
			{
				// A group total reports its header's group. Other rows report the grouping of the
				// list that holds them, which is null in an ungrouped list. Rows whose owner is
				// not an InternalRowList have no group.
				if (RowsOwner is InternalRowList)
				{
					if (RowType == InternalRowType.GroupTotalRow)
					{
						return ParentRow.Group;
					}
					return ((InternalRowList)RowsOwner).groupBy;
				}
				return null;
			}
		} 
		#endregion
		#region IsFirstRow
		public bool IsFirstRow
		{
			get
			{
                // Rows not held by an InternalRowList count as first.
                return !(RowsOwner is InternalRowList) || (((InternalRowList)RowsOwner).FirstRow == this);
			}
		} 
		#endregion
		#region IsLastRow
		public bool IsLastRow
		{
			get
			{
                // In a list, a new-record row is last when it sits at the bottom or the list is
                // empty. A total row is always last. The list's last row is last unless a
                // new-record row sits below it: with the new row at the bottom and adding allowed,
                // the row is last only when the list has no new row, or when the table is grouped.
                // Rows outside such a list are last unless they are a top new-record row in front
                // of records.
                if (RowsOwner is InternalRowList)
				{
					if (RowType == InternalRowType.NewRecord)
					{
						return RowsOwner.NewRowPosition == NewRowPosition.BottomRow ||
							((InternalRowList)RowsOwner).Count == 0;
					}
					else if (RowType == InternalRowType.TotalRow)
					{
						return true;
					}
					else if (((InternalRowList)RowsOwner).LastRow == this)
					{
						InternalRowList list = (InternalRowList)RowsOwner;
						if (list.Table.NewRowPosition == NewRowPosition.BottomRow)
						{
							bool b;
							if (list.Table.HasAddNewOption)
								b = list.NewRow == null;
							else
								b = true;
							
							if (b == false)
							{
								if (list.Table.Groups.Count > 0)
									b = true;
							}
							return b;
						}
						else
							return true;
					}
					return false;
				}
				else if (RowType == InternalRowType.NewRecord)
				{
					return RowsOwner.NewRowPosition == NewRowPosition.BottomRow ||
						ParentRow.GetInnerList(Table).Count == 0;
				}
				return true;
			}
		} 
		#endregion

		#region NextSetRow
		public InternalRow NextSetRow
		{
			get
			{
				// A row that is not displayed, or that is displayed last (index ListDisplayCount -
				// 1), has no next displayed row.
				int rowIndex = Position;
				if (rowIndex == -1)
					return null;
				RowManager helper = Table.GetRowManager();
				if (rowIndex >= helper.ListDisplayCount - 1)
					return null;
				return helper.GetDisplayedRow(rowIndex + 1);
			}
		} 
		#endregion

		#region GetNextChild
		/// <summary>
		/// Scans the child lists in order and returns the row that follows child, which may be the
		/// first row of the next table's list. It gives null when child is the last row or is not
		/// found.
		/// </summary>
		internal InternalRow GetNextChild(InternalRow child)
		{
			bool gotIt = false;
			for (int i = 0; i < RowTablesCount; i++)
			{
				InternalRowList innerList = GetInnerList(i);
				foreach (InternalRow row in innerList)
				{
					if (gotIt)
						return row;
					if (row == child)
						gotIt = true;
				}
			}
			return null;
		} 
		#endregion

		#region NextSiblingRow
		public InternalRow NextSiblingRow
		{
			get
			{
				return ParentRow.GetNextChild(this);
			}
		} 
		#endregion

		#region IsChildrenOf
		/// <summary>
		/// Walks up the parent chain, so the result is true when leaf is any ancestor of this row,
		/// not only the direct parent. A row is never a child of itself.
		/// </summary>
		public bool IsChildrenOf(InternalRow leaf)
		{
			if (ParentRow == null)
			{
				return false;
			}
			if (ParentRow == leaf)
			{
				return true;
			}
			return ParentRow.IsChildrenOf(leaf);
		} 
		#endregion

		#region ToDateTime
		/// <summary>
		/// A DateTime passes through as it is. Null and DBNull give null, and so does any value
		/// Convert.ToDateTime cannot convert, because its exception is swallowed.
		/// </summary>
		internal object ToDateTime(object value)
		{
			if (value is DateTime)
			{
				return value;
			}
			Object result = null;
			if (!GridUtilities.IsNullOrDBNull(value) && !(value is DateTime))
			{
				try
				{
                    result = Convert.ToDateTime(value);
				}
				catch
				{
				}
			}
			else
				result = null;
			return result;
		}
		#endregion
		#region GetGroupValue
		/// <summary>
		/// The grid row is cached and reused while it still belongs to this row, so repeated group
		/// comparisons do not fetch it again.
		/// </summary>
		internal Object GetGroupValue(GridEXGroup	gridEXGroup)
		{
			if (FormattingRow == null || FormattingRow.LogicalRow != this)
			{
				FormattingRow = Table.DataManager.GetRows().GridEX.g(this);
			}
			return FormattingRow.Cells[gridEXGroup.Column.Index].Value;
		}
		#endregion
		#region GetGroupDisplayValue
		/// <summary>
		/// Computes the key a row is grouped under for the group's interval. Bound columns grouped
		/// by value skip the grid row and take col.a(this). The other cases read the grid row. The
		/// date intervals truncate the value to the interval's start. For example, 14 Aug 10:35
		/// grouped by Hour gives 14 Aug 10:00. A value that is not a date gives null for the date
		/// intervals. Unknown intervals return the raw value.
		/// </summary>
		internal Object GetGroupDisplayValue(GridEXGroup gridEXGroup)
		{
			if (FormattingRow == null || FormattingRow.LogicalRow != this)
			{
				if (!gridEXGroup.Column.Bound ||
					gridEXGroup.GroupInterval == GroupInterval.Text ||
					gridEXGroup.GroupInterval == GroupInterval.Alphabetical)
				{
					FormattingRow = Table.DataManager.GetRows().GridEX.g(this);
				}
			}
			Object result = null;
			if (FormattingRow != null)
				result = FormattingRow.Cells[gridEXGroup.Column.Index].Value;
			else
				result = gridEXGroup.Column.a(this);
			switch (gridEXGroup.GroupInterval)
			{
				case GroupInterval.Text:
					return FormattingRow.Cells[gridEXGroup.Column.Index].Text;
                    
				case GroupInterval.Alphabetical:
					// Alphabetical grouping keys on the first character of the cell text. For
					// example, "Berlin" gives "B". Empty text falls back to a resource string.
					if (FormattingRow.Cells[gridEXGroup.Column.Index].Text.Length > 0)
					{
						string stR = FormattingRow.Cells[gridEXGroup.Column.Index].Text;
                        if (stR.Length > 1)
                            stR = stR.Substring(0, 1);
						return stR;
					}
					return JRes.GetString("/");
                    
				case GroupInterval.Date:
					Object value = ToDateTime(result);
					if (value != null)
					{
						DateTime dt = (DateTime)value;
						return dt.Date;
					}
					return null;
                    
				case GroupInterval.Month:
					value = ToDateTime(result);
					if (value != null)
					{
						DateTime dt = (DateTime)value;
						return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, 0);
					}
					return null;
					
				case GroupInterval.Quarter:
					value = ToDateTime(result);
					if (value != null)
					{
						DateTime dt = (DateTime)value;
						// Quarter start month is ((month - 1) / 3) * 3 + 1 with integer division.
						// For example, August (8) gives 7 / 3 = 2, then 2 * 3 + 1 = 7, so July 1.
						return new DateTime(dt.Year, ((dt.Month - 1) / 3) * 3 + 1, 1, 0, 0, 0, 0);
					}
					return null;

				case GroupInterval.Year:
					value = ToDateTime(result);
					if (value != null)
					{
						return new DateTime(((DateTime)value).Year, 1, 1, 0, 0, 0, 0);
					}
					return null;

				case GroupInterval.Hour:
					value = ToDateTime(result);
					if (value != null)
					{
						DateTime dt = (DateTime)value;
						return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0, 0);
					}
					return null;

				case GroupInterval.Minute:
					value = ToDateTime(result);
					if (value != null)
					{
						DateTime dt = (DateTime)value;
						return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0, 0);
					}
					return null;

				case GroupInterval.Second:
					value = ToDateTime(result);
					if (value != null)
					{
						DateTime dt = (DateTime)value;
						return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0);
					}
					return null;
				default:
					return result;
			}
		}

		#endregion
		#region RemoveRow
		/// <summary>
		/// Rows under a group header are removed through the header, so an emptied header goes too.
		/// Other rows leave their list directly and, when removeData is set, are closed. Rows whose
		/// owner is not an InternalRowList are left alone.
		/// </summary>
		public void RemoveRow(bool removeData)
		{
			if (RowsOwner is InternalRowList)
			{
				if (ParentRow.RowType == InternalRowType.GroupHeaderRow)
				{
					ParentRow.RemoveRow(this, removeData);
				}
				else
				{
                    InternalRowList list = (InternalRowList)RowsOwner;
					list.Remove(this);
					if (removeData)
					{
						Close();
					}
				}
			}
		} 
		#endregion
		#region RemoveRow
		/// <summary>
		/// If childRow is the header's only row, the header removes itself from its own parent
		/// instead. This can cascade up through nested headers, leaving no empty groups behind.
		/// Otherwise only the child leaves the list.
		/// </summary>
		public void RemoveRow(InternalRow childRow, bool removeData)
		{
			InternalRowList list = GetInnerList(0);
			if (list.Count == 1 && list[0] == childRow)
			{
				RemoveRow(removeData);
			}
			else
			{
				list.Remove(childRow);
				if (removeData)
				{
					childRow.Close();
				}
			}
		} 
		#endregion

        #region UpdateIndex
        /// <summary>
        /// A group header whose list index equals this row's is tracking this record as its first,
        /// so it moves with the record. The data row is fetched again even when the index is
        /// unchanged, because the Index setter refreshes it only on a change.
        /// </summary>
        public void UpdateIndex(int newIndex)
        {
            if (ParentRow.RowType == InternalRowType.GroupHeaderRow && ParentRow.listIndex == listIndex)
            {
                ParentRow.UpdateIndex(newIndex);
            }
            Index = newIndex;
            dataRow = RowsOwner.GetDataRow(this);
        }
        #endregion

        #region MatchesGroups
        /// <summary>
        /// A row directly under a non-header parent needs no group check. Otherwise every enclosing
        /// group header must accept the row's group display value.
        /// </summary>
        public bool MatchesGroups()
        {
            if (ParentRow.RowType != InternalRowType.GroupHeaderRow)
                return true;
            return ParentRow.MatchesGroup(this);
        }

        public bool MatchesGroup(InternalRow row)
        {
            if (RowType == InternalRowType.GroupHeaderRow)
            {
                // Non-short-circuit & keeps checking the outer header levels even after a
                // mismatch. The chain ends at the first non-header parent, which returns true.
                bool matches = Group.Column.CompareCellValues(Group, row.GetGroupDisplayValue(Group), GroupValue, true) == 0;
                return matches & ParentRow.MatchesGroup(row);
            }
            return true;
        }
        #endregion

        #region InsertSortRow
        /// <summary>
        /// Rechecks the row's place after its values changed. The row is compared only with its two
        /// neighbours, SortIndex - 1 and SortIndex + 1. If either is out of order, the row is
        /// removed and reinserted by InsertSorted. Sort values are computed just for the comparison
        /// and cleared afterwards. An unsorted list, or a list where the row has no neighbours,
        /// returns false.
        /// </summary>
        public bool InsertSortRow()
        {
            InternalRowList rowList = (InternalRowList)RowsOwner;

            if (rowList.isSorted)
			{
                IComparer comparer = new SortKeyComparer(Table);

                InternalRow prevRow = null, nextRow = null;

                if (SortIndex > 0)
				{
                    prevRow = rowList[SortIndex - 1];
				}

				if (SortIndex < rowList.Count - 1)
				{
                    nextRow = rowList[SortIndex + 1];
				}
                if (prevRow == null && nextRow == null)
                {
                    return false;
                }
                
                SetSortKeyValues(Table);

                bool moved = false;
                if (prevRow != null)
                {
                    prevRow.SetSortKeyValues(Table);
                    if (comparer.Compare(prevRow, this) > 0)
                        moved = true;
                }
                
                if (!moved && nextRow != null)
                {
                    nextRow.SetSortKeyValues(Table);
                    if (comparer.Compare(this, nextRow) > 0)
                        moved = true;
                }

                if (moved)
                {
                    rowList.Remove(this);
                    rowList.InsertSorted(this);
                }

                ClearSortValues();
                if (prevRow != null)
                {
                    prevRow.ClearSortValues();
                }
                if (nextRow != null)
                {
                    nextRow.ClearSortValues();
                }
                
                return moved;             
            }
            return false;
        }
        #endregion

		#region RemoveFromParentList
		/// <summary>
		/// Tells the owning table rows that a row is gone, then leaves the parent list. A list left
		/// empty makes its owner row remove itself in turn, so empty parents disappear up the tree.
		/// </summary>
		public void RemoveFromParentList()
		{
			RowChildrenOwner.OnRowRemoved();
            InternalRowList rowList = RowsOwner.ParentList;
			if (rowList != null)
			{
				rowList.Remove(this);
				if (rowList.Count == 0)
				{
					rowList.ParentRow.RemoveFromParentList();
				}
			}
		}
		#endregion

		#region Update
        /// <summary>
        /// Finds the rows of updateTable beneath this row and updates them with the table's
        /// FilterApplied state. Records check each child table; the root checks its single table;
        /// group headers pass the call on. Rows whose children are not loaded are skipped, since
        /// nothing under them is built yet.
        /// </summary>
        public void UpdateRow(GridEXTable updateTable)
        {
            if (!ChildrenLoaded)
                return;

            InternalRowType type = RowType;
            switch (type)
            {
                case InternalRowType.Record:
                    ChildTableRowsCollection arrayRecordHelper = (ChildTableRowsCollection)recordHelper;
                    foreach (ChildTableRows childRows in arrayRecordHelper)
                    {
                        if (childRows.Table == updateTable)
                        {
                            childRows.Update(updateTable.FilterApplied);
                        }
                        else
                        {
                            InternalRowList tRecordHelper = childRows.RecordHelper;
                            foreach (InternalRow row in tRecordHelper)
                            {
                                row.UpdateRow(updateTable);
                            }
                        }
                    }
                    break;
                case InternalRowType.Root:
                    ChildTableRows owner1 = (ChildTableRows)recordHelper;
                    if ((owner1 == null) || (owner1.Table == null))
                    {
                        break;
                    }
                    if ((owner1.Table == updateTable))
                    {
                        owner1.Update(updateTable.FilterApplied);
                        break;
                    }
                    InternalRowList rootRecordHelper = owner1.RecordHelper;
                    
                    foreach (InternalRow row1 in rootRecordHelper)
                    {
                        row1.UpdateRow(updateTable);
                    }
                    break;
                case InternalRowType.GroupHeaderRow:
                    InternalRowList grpList = (InternalRowList)recordHelper;
                    foreach (InternalRow row in grpList)
                    {
                        row.UpdateRow(updateTable);
                    }
                    break;
            }
		}
		#endregion

		#region ChangeTable
        /// <summary>
        /// Moves the child lists of oldTable under tableNew, searching down through loaded rows the
        /// same way UpdateRow does. A group header of oldTable whose list ends up empty is removed
        /// from its parent list.
        /// </summary>
        public void ChangeTable(GridEXTable oldTable, GridEXTable tableNew)
        {
            if (!ChildrenLoaded)
                return;

            InternalRowType type = RowType;
            switch (type)
            {
                case InternalRowType.Record:
                    ChildTableRowsCollection arrayRecordHelper = (ChildTableRowsCollection)recordHelper;
                    foreach (ChildTableRows childRows in arrayRecordHelper)
                    {
                        if (childRows.Table == oldTable)
                        {
                            childRows.ChangeListParent(tableNew);
                            continue;
                        }
                        InternalRowList tRecordHelper = childRows.RecordHelper;
                        foreach (InternalRow row in tRecordHelper)
                        {
                            row.ChangeTable(oldTable, tableNew);
                        }
                    }
                    return;
                case InternalRowType.Root:
                    ChildTableRows owner1 = (ChildTableRows)recordHelper;
                    if (owner1.Table == oldTable)
                    {
                        owner1.ChangeListParent(tableNew);
                        return;
                    }
                    InternalRowList rootRecordHelper = owner1.RecordHelper;
                    foreach (InternalRow row1 in rootRecordHelper)
                    {
                        row1.ChangeTable(oldTable, tableNew);
                    }
                    return;
                case InternalRowType.GroupHeaderRow:
                    InternalRowList grpList = (InternalRowList)recordHelper;
                    foreach (InternalRow row in grpList)
                    {
                        row.ChangeTable(oldTable, tableNew);
                    }
                    if ((oldTable != this.Table) || (grpList.Count != 0))
                    {
                        break;
                    }
                    RowsOwner.ParentList.Remove(this);
                    return;
            }
		} 
		#endregion
		#region PrepareForChange
        /// <summary>
        /// Passes the preparation down to every loaded child rows owner, through group headers and
        /// child tables. Rows with unloaded children are skipped.
        /// </summary>
        public void PrepareForChange()
        {
            if (!IsChildListLoaded)
                return;
            switch (RowType)
            {
                case InternalRowType.Record:
                    ChildTableRowsCollection tables = (ChildTableRowsCollection)recordHelper;
                    foreach (ChildTableRows childRows in tables)
                    {
                        childRows.PrepareForChange();
                    }
                    break;
                case InternalRowType.Root:
                    ((ChildTableRows)recordHelper).PrepareForChange();
                    break;
                case InternalRowType.GroupHeaderRow:
                    InternalRowList grpList = (InternalRowList)recordHelper;
                    foreach (InternalRow row in grpList)
                    {
                        row.PrepareForChange();
                    }
                    break;
            }

        } 
		#endregion

        #region IsInExpandedPath
        public bool IsInExpandedPath
        {
            get
            {
                // Root rows are always on an expanded path. A group total can still show under a
                // collapsed header when the table's GroupTotals is Always. Every other row needs
                // its parent expanded, and its parent on an expanded path, checked recursively up
                // to the root.
                if (ParentRow == null)
                    return false;
                if (ParentRow.RowType == InternalRowType.Root)
                    return true;
                if (RowType == InternalRowType.GroupTotalRow)
                {
                    if (ParentRow.IsInExpandedPath)
                    {
                        if (ParentRow.Expanded)
                            return true;
                        if (Table.GroupTotals == GroupTotals.Always)
                            return true;
                        return false;
                    }
                    return false;
                }
                return ParentRow.Expanded & ParentRow.IsInExpandedPath;
            }
        }
        #endregion

        #region GetChildRecordCount
        /// <summary>
        /// Counts records beneath the row. A header sums its rows' counts for its table, a group
        /// total asks its header, a record ensures its children and sums its child tables'
        /// RecordCount, the root uses its fixed count, and a total row counts its parent's records.
        /// Other types give 0. For records this can load children.
        /// </summary>
        public int GetChildRecordCount()
        {
            int rowCount = 0;
            switch (RowType)
            {
                case InternalRowType.GroupHeaderRow:
                    foreach (InternalRow row in (InternalRowList)recordHelper)
                    {
                        rowCount += row.GetRecordCount(Table);
                    }
                    return rowCount;
            
                case InternalRowType.GroupTotalRow:
                    return ParentRow.GetChildRecordCount();
            
                case InternalRowType.Record:
                    EnsureRecordHelper();
                    foreach (ChildTableRows childRows in (ChildTableRowsCollection)recordHelper)
                    {
                        rowCount += childRows.RecordCount;
                    }
                    return rowCount;
            
                case InternalRowType.Root:
                    return GetFixedRecordsCount();
            
                case InternalRowType.TotalRow:
                    return ParentRow.GetRecordCount(Table);
            
                default:
                    return 0;
            }
        }
        #endregion
        #region GetRecordCount
        /// <summary>
        /// Counts the records of a given table under this row. A record of that table counts 1. A
        /// record of the parent table loads and counts its child list. A record higher up loads and
        /// descends along the table path. Rows of unrelated tables give 0. Loading happens as a
        /// side effect.
        /// </summary>
        public int GetRecordCount(GridEXTable table)
        {
            int rowCount = 0;
            InternalRowList innerList;
            switch (RowType)
            {
                case InternalRowType.GroupHeaderRow:
                    foreach (InternalRow row in ((InternalRowList)recordHelper))
                    {
                        rowCount += row.GetRecordCount(table);
                    }
                    return rowCount;
                case InternalRowType.TotalRow:
                case InternalRowType.GroupTotalRow:
                    return ParentRow.GetRecordCount(table);
                case InternalRowType.Root:
                    innerList = GetInnerList(0);
                    foreach (InternalRow row in innerList)
                    {
                        rowCount += row.GetRecordCount(table);
                    }
                    return rowCount;
                
                case InternalRowType.Record:
                    if (Table == table)
                        return 1;
                    if (Table == table.ParentTable)
                    {
                        EnsureRecordHelpers(table);
                        innerList = GetInnerList(table);
                        foreach (InternalRow row in innerList)
                        {
                            rowCount += row.GetRecordCount(table);
                        }
                        return rowCount;
                    }
                    else if (Table.IsParentOf(table))
                    {
                        EnsureRecordHelpers(Table.GetChildTableInPath(table));
                        GridEXTable parentTable = Table.GetChildTableInPath(table);
                        innerList = GetInnerList(parentTable);
                        foreach (InternalRow row in innerList)
                        {
                            rowCount += row.GetRecordCount(table);
                        }
                        return rowCount;
                    }
                    else
                        return 0;
                default:
                    return 0;
            }
        }
        #endregion

        #region GetResultRows

        /// <summary>
        /// Collects records beneath this row. A header collects its records of its own table, the
        /// root and records collect every child list's rows by each row's own table, and total rows
        /// defer to their parent.
        /// </summary>
        public ArrayList GetRowSet()
        {
            ArrayList rows = new ArrayList();
            GetResult(rows);
            return rows;
        }

        private void GetResult(ArrayList list)
        {
            InternalRowType type = RowType;
            switch (type)
            {
                case InternalRowType.GroupHeaderRow:
                    foreach (InternalRow row in (InternalRowList)recordHelper)
                    {
                        row.AddToRowSet(list, Table);
                    }
                    break;
                case InternalRowType.GroupTotalRow:
                    ParentRow.GetResult(list);
                    break;
                case InternalRowType.Record:
                case InternalRowType.Root:
                    EnsureRecordHelper();
                    for (int i = 0; i < RowTablesCount; i++)
					{
                        InternalRowList rowList  = GetInnerList(i);
                        foreach (InternalRow row in rowList)
                        {
                            row.AddToRowSet(list, row.Table);
                        }
                    }
                    return;
                case InternalRowType.TotalRow:
                    ParentRow.AddToRowSet(list, Table);
                    break;
            }
		} 
		#endregion

        #region GetResultRows

        /// <summary>
        /// Like GetRowSet(), but limited to records of the given table. Ancestor-table records load
        /// their children along the path.
        /// </summary>
        public ArrayList GetRowSet(GridEXTable table)
        {
            ArrayList rows = new ArrayList();
            AddToRowSet(rows, table);
            return rows;
        }

        private void AddToRowSet(ArrayList list, GridEXTable table)
        {
            InternalRowType type = RowType;
            InternalRowList rowList;
            switch (type)
            {
                case InternalRowType.GroupTotalRow:
                case InternalRowType.TotalRow:
                    ParentRow.AddToRowSet(list, table);
                    break;
                case InternalRowType.GroupHeaderRow:
                    foreach (InternalRow row in (InternalRowList)recordHelper)
                    {
                        row.AddToRowSet(list, table);
                    }
                    break;
                case InternalRowType.Root:
                    rowList = GetInnerList(0);
                    foreach (InternalRow row in rowList)
                    {
                        row.AddToRowSet(list, table);
                    }
                    break;
                case InternalRowType.Record:
                    if (Table == table)
                        list.Add(this);
                    else if (Table == table.ParentTable)
                    {
                        EnsureRecordHelpers(table);
                        rowList = GetInnerList(table);
                        foreach (InternalRow row in rowList)
                        {
                            row.AddToRowSet(list, table);
                        }
                    }
                    else if (Table.IsParentOf(table))
                    {
                        EnsureRecordHelpers(Table.GetChildTableInPath(table));
                        GridEXTable innerTable = Table.GetChildTableInPath(table);
                        rowList = GetInnerList(innerTable);
                        foreach (InternalRow row in rowList)
                        {
                            row.AddToRowSet(list, table);
                        }
                    }
                    return;
            }
		} 
		#endregion

        #region Find First and Last HelperRows
        /// <summary>
        /// Gives the new-record row shown above the rows of the table, but only when the table
        /// allows adding with the new row on top. Only the root of that table, or a record of its
        /// parent table, holds one.
        /// </summary>
        internal InternalRow GetNewRowAtTop(GridEXTable table)
        {
			if (table.HasAddNewOption == false || table.NewRowPosition != NewRowPosition.TopRow)
				return null;

			if (RowType == InternalRowType.Root)
            {
                if (((ChildTableRows)recordHelper).Table == table)
                    return GetInnerList(0).NewRow;
            }
            else if (RowType == InternalRowType.Record)
            {
                if (Table == table.ParentTable)
                    return GetInnerList(0).NewRow;
            }
            return null;
        }

        /// <summary>
        /// Same as GetNewRowAtTop but for the bottom position. A record of the parent table gives
        /// none when the child table is grouped.
        /// </summary>
        internal InternalRow GetNewRowAtBottom(GridEXTable table)
        {
            if (table.HasAddNewOption == false || table.NewRowPosition != NewRowPosition.BottomRow)
                return null;
            if (RowType == InternalRowType.Root)
            {
                if (((ChildTableRows)recordHelper).Table == table)
                    return GetInnerList(0).NewRow;
            }
            else if (RowType == InternalRowType.Record)
            {
                if ((Table == table.ParentTable) && table.Groups.Count == 0)
                    return this.GetInnerList(0).NewRow;
            }
            return null;
        }

        /// <summary>
        /// Only a group header of the given table gives a row, and none when the table's
        /// GroupTotals is Never.
        /// </summary>
        internal InternalRow GetGroupTotal(GridEXTable table)
        {
            if (RowType != InternalRowType.GroupHeaderRow)
                return null;
            if (Table != table)
                return null;
            if (table.GroupTotals == GroupTotals.Never)
                return null;
            return GetInnerList(0).TotalsRow;
        }

        /// <summary>
        /// Nothing is returned unless the table has an expandable filter row. The root answers only
        /// while ExpandFilterRow is on, and a record answers for its direct child table.
        /// </summary>
        internal InternalRow GetFilterHeaderRow(GridEXTable table)
        {
            if (table.ExpandableFilterRow == false)
                return null;
            if (RowType == InternalRowType.Root)
            {
                if (table.ExpandFilterRow)
                    return GetInnerList(0).TotalsRow;
            }
            else if (RowType == InternalRowType.Record)
            {
                if (Table == table.ParentTable)
                    return GetInnerList(table).TotalsRow;
            }
            return null;
        }
        #endregion

        #region FindNext
        /// <summary>
        /// Picks the list to search: the single list of the root or a header, or for a record the
        /// list of the condition's table or of the next table on the path, loading it first.
        /// direction 1 searches forward from rowStart; any other value searches backward.
        /// </summary>
        public InternalRow FindNextRow(GridEXFilterCondition condition, int direction, InternalRow rowStart)
        {
            InternalRowList rowList = null;

            if (RowType == InternalRowType.Root || RowType == InternalRowType.GroupHeaderRow)
            {
                rowList = GetInnerList(0);
            }
            else if (RowType == InternalRowType.Record)
            {
                if (Table == condition.Table.ParentTable)
                {
                    EnsureRecordHelpers(condition.Table);
                    rowList = GetInnerList(condition.Table);
                }
                else
                {
                    GridEXTable childTable = Table.GetChildTableInPath(condition.Table);
                    EnsureRecordHelpers(childTable);
                    rowList = GetInnerList(childTable);
                }
            }
            if (rowList == null)
                return null;
            if (direction == 1)
            {
                return rowList.GetNextMatch(condition, rowStart);
            }
            return rowList.GetPreviousMatch(condition, rowStart);
        }

        #endregion

        #region ChildRowsWithinStartLimit

        internal bool RecordInLimit
        {
            get { return recordInLimit; }
            // The owning table rows are updated only when the value actually changes.
            set 
            {
                if (value != recordInLimit)
                {
                    recordInLimit = value;
                    LimitRows();
                }
            }
        }

        /// <summary>
        /// Only records react. Leaving the limit triggers a full Update(false) of the table rows,
        /// and entering it triggers UpdateLimit.
        /// </summary>
        private void LimitRows()
        {
            if (RowType == InternalRowType.Record)
            {
				if (recordInLimit == false)
				{
					RowsOwner.RowChildrenOwner.Update(false);
					return;
				}
                RowsOwner.RowChildrenOwner.UpdateLimit();
            }
        }

        /// <summary>
        /// BeginChildTableUpdate and EndChildTableUpdate should be called in pairs for the same
        /// table. Both do nothing when the row has no child rows owner for it.
        /// </summary>
        internal void BeginChildTableUpdate(GridEXTable table)
        {
            ChildTableRows owner = GetChildTable(table);
            if (owner != null)
                owner.BeginUpdate();
        }

        internal void EndChildTableUpdate(GridEXTable table)
        {
            ChildTableRows owner = GetChildTable(table);
            if (owner != null)
                owner.EndUpdate();
        }

        /// <summary>
        /// Depth-first collection of the rows inside the limit, visiting this row before its
        /// children.
        /// </summary>
        internal void GetRecordsInLimit(ArrayList list)
        {
            if (recordInLimit)
                list.Add(this);
            if (recordHelper != null)
            {
                for (int i = 0; i < RowTablesCount; i++)
                {
					InternalRowList innerList = GetInnerList(i);
					
                    foreach (InternalRow row in innerList)
                    {
                        row.GetRecordsInLimit(list);
                    }
                }
            }
        }

        internal void GetRecordsNotInLimit(ArrayList list)
        {
            // The root is never listed as outside the limit.
            if (recordInLimit == false && RowType != InternalRowType.Root)
                list.Add(this);
            if (recordHelper != null)
            {
                for (int i = 0; i < RowTablesCount; i++)
                {
					InternalRowList innerList = GetInnerList(i);
					
                    foreach (InternalRow row in innerList)
                    {
                        row.GetRecordsNotInLimit(list);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Non-record rows always count as valid. A record needs an owner with a data source and an
        /// index from 0 to Count - 1; with 5 items, indexes 0 to 4 pass and 5 fails.
        /// </summary>
        internal bool IsIndexValid()
        {
            ChildTableRows owner = ListOwner;
            return RowType != InternalRowType.Record || owner != null && owner.DataSource != null && (listIndex >= 0 && listIndex < owner.DataSource.Count);
        }

        /// <summary>
        /// Acts only when the children are loaded. If every child table is empty, the child
        /// collection is closed and the row is marked unloaded. If any table still has data, the
        /// collection is kept. Either way EnsureRecordHelper then reloads what is missing, and the
        /// row manager is invalidated so the display is rebuilt.
        /// </summary>
        internal void RemoveRecords()
        {
            bool removeData = true;
            if (IsChildListLoaded)
            {
                ChildTableRowsCollection avRecordHelper = (ChildTableRowsCollection)recordHelper;
                foreach (ChildTableRows table in avRecordHelper)
                {
                    if (table.DataSource != null && (table.DataSource).Count > 0)
                    {
                        removeData = false;
						break;
                    }

                }
                if (removeData)
                {
                    avRecordHelper.Close();
                    recordHelper = null;
                    ChildrenLoaded = false;
                }
                EnsureRecordHelper();
                Table.GetRowManager().Invalidate();
            }
        }
	
        #region Members the row lists and the grid call

        private bool isChecked;

        /// <summary>
        /// The rows of the table the row is in (the owner of its list).
        /// </summary>
        internal ChildTableRows GetTableRows()
        {
            // Same result as RowChildrenOwner, reading the field directly.
            return rowsOwner == null ? null : rowsOwner.RowChildrenOwner;
        }

        /// <summary>
        /// Sets the index of the row's item in the data source (a new record once added).
        /// </summary>
        internal void SetBoundIndex(int boundIndex)
        {
            BoundRowIndex = boundIndex;
        }

        /// <summary>
        /// Starts true, so cards show their fields until collapsed. It is independent of the
        /// Expanded flag.
        /// </summary>
        private bool cardExpanded = true;

        /// <summary>
        /// Whether the row's children show (table view).
        /// </summary>
        internal bool GetExpanded()
        {
            return Expanded;
        }

        internal void SetExpanded(bool expanded)
        {
            Expanded = expanded;
        }

        /// <summary>
        /// Whether the row's card shows its fields (card view).
        /// </summary>
        internal bool GetCardExpanded()
        {
            return cardExpanded;
        }

        internal void SetCardExpanded(bool expanded)
        {
            cardExpanded = expanded;
        }

        /// <summary>
        /// Whether the row is still in a list.
        /// </summary>
        internal bool IsInList()
        {
            return rowsOwner != null;
        }

        #region Tree operations the row manager runs from the root

        internal bool IsSelected;
        internal object AggregateCache;
        private GridEXTable[] displayedTables;

        /// <summary>
        /// Groups the rows of table's lists under this row by the table's groups.
        /// </summary>
        internal void AddGroupHeaders(GridEXTable table)
        {
            InternalRowList list = GetInnerList(table);
            bool grouped = list != null && list.groupBy != null;
            if (grouped)
                list = UngroupRows(list);
            if (list != null && (grouped || table.Groups.Count > 0))
                list.SortRowsByParent();
        }

        /// <summary>
        /// Puts the records under the group headers of list back into one list in its place, so
        /// the rows are grouped anew from the records.
        /// </summary>
        private static InternalRowList UngroupRows(InternalRowList list)
        {
            // Builds a fresh list with the same owner and no grouping, fills it with every record
            // found under the old headers, and installs it through the owner's SetRowList. Group
            // totals and other helper rows are not copied.
            InternalRowList records = new InternalRowList(list.owner, null);
            AddRecords(records, list);
            list.owner.SetRowList(records);
            return records;
        }

        /// <summary>
        /// Recurses through nested headers, so records come out in their display order across all
        /// group levels.
        /// </summary>
        private static void AddRecords(InternalRowList records, InternalRowList list)
        {
            foreach (InternalRow row in list)
            {
                if (row.RowType == InternalRowType.GroupHeaderRow)
                    AddRecords(records, row.GetInnerList(0));
                else if (row.RowType == InternalRowType.Record)
                    records.Add(row);
            }
        }

        internal void RemoveUnfilteredRows(GridEXTable table)
        {
            InternalRowList list = GetInnerList(table);
            if (list != null)
                list.RemoveUnfilteredRows();
        }

        /// <summary>
        /// Takes out of the lists under this row the records the table's filter leaves out.
        /// </summary>
        internal void HideFilteredRows(GridEXTable table, int level)
        {
            InternalRowList list = GetInnerList(0);
            if (list == null || list.Table == null)
                return;
            GridEXFilterCondition condition = list.Table.FilterCondition;
            if (condition == null)
                return;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                InternalRow row = list[i];
                if (row.RowType == InternalRowType.Record && !condition.a(row))
                    list.RemoveAt(i);
            }
        }

        /// <summary>
        /// Builds the lists under this row again from their data and filters them anew.
        /// </summary>
        internal void RedisplayUnfilteredRows(GridEXTable table, int level)
        {
            // Only a Root holds a ChildTableRows here, so the close applies only to the root's
            // rows. Filtering then runs on the first list.
            ChildTableRows owner = recordHelper as ChildTableRows;
            if (owner != null)
                owner.Close();
            HideFilteredRows(table, level);
        }

        internal void RemoveEmptyLists(GridEXTable table)
        {
            InternalRowList list = GetInnerList(0);
            if (list != null)
                list.RemoveEmptyLists();
        }

        internal void PruneParentsWithoutChildrenOfThisTable(GridEXTable table)
        {
            InternalRowList list = GetInnerList(0);
            if (list != null)
                list.PruneParentsWithoutChildrenOfThisTable(table);
        }

        internal InternalRow SearchRow(int parentIndex)
        {
            InternalRowList list = GetInnerList(0);
            return list == null ? null : list.SearchRow(parentIndex);
        }

        /// <summary>
        /// The number of rows in the root list.
        /// </summary>
        internal int GetDisplayedChildRowCount()
        {
            InternalRowList list = GetInnerList(0);
            return list == null ? 0 : list.Count;
        }

        internal void OnSortValueChanged()
        {
            InternalRowList list = GetInnerList(0);
            if (list != null)
            {
                if (list.Table != null && list.Table.Groups.Count > 0)
                    AddGroupHeaders(list.Table);
                else
                    list.SortRows();
            }
        }

        internal void OnChildTablesChanged(GridEXTable childTable, GridEXTable parentTable)
        {
            ChildTableRows owner = recordHelper as ChildTableRows;
            if (owner != null)
                owner.Close();
        }

        /// <summary>
        /// Adds the rows under this row, depth first, with their children.
        /// </summary>
        internal void PopulateHierarchicalArrayList(ArrayList list)
        {
            // Pre-order, depth first: each row comes right before its own descendants, whatever
            // their expansion state.
            InternalRowList rows = GetInnerList(0);
            if (rows == null)
                return;
            foreach (InternalRow row in rows)
            {
                list.Add(row);
                if (row.RowType == InternalRowType.GroupHeaderRow || row.HasChildTables)
                    row.PopulateHierarchicalArrayList(list);
            }
        }

        /// <summary>
        /// Adds the rows shown: the rows under this row, and under each expanded row its rows.
        /// </summary>
        internal void PopulateExpandedItems(ArrayList list)
        {
            // Like PopulateHierarchicalArrayList, but only descends into expanded rows, giving the
            // rows a user would see in order.
            InternalRowList rows = GetInnerList(0);
            if (rows == null)
                return;
            foreach (InternalRow row in rows)
            {
                list.Add(row);
                if (row.Expanded && (row.RowType == InternalRowType.GroupHeaderRow || row.HasChildTables))
                    row.PopulateExpandedItems(list);
            }
        }

        internal CurrencyManager GetBindingManager(GridEXTable table)
        {
            return CurrencyManager;
        }

        internal CurrencyManager CurrencyManager
        {
            get
            {
                // Null when the row is detached or its table has no data manager.
                DataManager manager = Table == null ? null : Table.DataManager;
                return manager == null ? null : manager.BindingDataSource;
            }
        }

        internal InternalRow LastRow
        {
            get
            {
                InternalRowList list = GetInnerList(0);
                // Null when the row has no list or the list is empty.
                return list == null || list.Count == 0 ? null : list[list.Count - 1];
            }
        }

        internal void Expand()
        {
            Expanded = true;
        }

        internal void SetTables(GridEXTable[] tables)
        {
            displayedTables = tables;
        }

        internal void ReleaseGroupData()
        {
            GroupValue = null;
            GroupValues = null;
        }

        /// <summary>
        /// Whether the row is shown: no collapsed row above it.
        /// </summary>
        internal bool inTopGroupArea()
        {
            // Climbs to the root and stops at the first collapsed ancestor. The root itself does
            // not need to be expanded.
            for (InternalRow parent = ParentRow; parent != null && parent.RowType != InternalRowType.Root; parent = parent.ParentRow)
            {
                if (!parent.Expanded)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the row is not a group row (so it is selected with its records).
        /// </summary>
        internal bool inNoneGroupArea()
        {
            return RowType != InternalRowType.GroupHeaderRow && RowType != InternalRowType.GroupTotalRow;
        }

        /// <summary>
        /// Whether the record's grid row holds edits not yet written to the data source.
        /// </summary>
        internal bool HasChanges
        {
            get { return FormattingRow != null && FormattingRow.DataChanged; }
        }

        /// <summary>
        /// Whether the row starts its list (the first row after its list's header).
        /// </summary>
        internal bool IsFirstInList()
        {
            // Depends on ListIndex, so for group rows it tests the index of their first record.
            return ListIndex == 0;
        }

        /// <summary>
        /// Marks the row selected or not.
        /// </summary>
        internal void SetSelected(bool selected)
        {
            IsSelected = selected;
        }

        /// <summary>
        /// The new-record row of the list at a tree level; the lists keep their own (InternalRowList.NewRow).
        /// </summary>
        internal InternalRow GetNewRow(int level)
        {
            return null;
        }

        internal bool IsDataBoundRow
        {
            get { return Data != null; }
        }

        internal InternalRow GetRecordInternal()
        {
            return RowType == InternalRowType.Record || RowType == InternalRowType.NewRecord ? this : null;
        }

        internal void InvalidateExpansionInfo()
        {
        }

        internal void InvalidateRowInternal(bool all)
        {
            GridEX grid = Table == null ? null : Table.GridEX;
            if (grid != null)
                grid.InvalidateRecords();
        }

        /// <summary>
        /// The rows under this row for each tree level are found in its lists; these per-level
        /// rows are not kept, so there is none.
        /// </summary>
        internal InternalRow GetTotalRow(int level)
        {
            return null;
        }

        internal InternalRow GetGroupTotalsRow(int level)
        {
            return null;
        }

        internal InternalRow GetGroupHeaderRow(int level)
        {
            return null;
        }

        /// <summary>
        /// All lists of table under this row.
        /// </summary>
        internal ArrayList GetAllOwnerLists(GridEXTable table)
        {
            // Returns the lists of records of the table. When the table's list holds group
            // headers, their own lists are gathered recursively instead of the list itself.
            ArrayList lists = new ArrayList();
            InternalRowList list = GetInnerList(table);
            if (list != null)
            {
                // Only the lists of records count: a list of group headers gives its headers' lists.
                bool grouped = false;
                foreach (InternalRow row in list)
                {
                    if (row.RowType == InternalRowType.GroupHeaderRow)
                    {
                        grouped = true;
                        lists.AddRange(row.GetAllOwnerLists(table));
                    }
                }
                if (!grouped)
                    lists.Add(list);
            }
            return lists;
        }

        /// <summary>
        /// Whether a change of row concerns this row: it is the row or one of its parents.
        /// </summary>
        internal bool Affects(InternalRow row)
        {
            // True for this row itself or for any row below it in the tree.
            return row == this || (row != null && row.IsChildrenOf(this));
        }

        internal bool IsEmpty()
        {
            return Data == null;
        }

        #endregion

        internal RowConfiguration ConfigurationInternal
        {
            get
            {
                DataManager manager = Table == null ? null : Table.DataManager;
                return manager == null ? null : manager.ConfigurationInternal;
            }
        }

        internal void SetOwner(InternalRowOwner owner)
        {
            rowsOwner = owner;
        }

        /// <summary>
        /// How deep the row sits under the root (0 for rows of the root list).
        /// </summary>
        internal int TreeLevel
        {
            // Counts the ancestors between this row and the root. For example, a record under a
            // group header under the root is at level 1.
            get
            {
                int level = 0;
                for (InternalRow parent = ParentRow; parent != null && parent.RowType != InternalRowType.Root; parent = parent.ParentRow)
                    level++;
                return level;
            }
        }

        /// <summary>
        /// Drops the values and the grid row cached for sorting, grouping and formatting. A group
        /// header of a list torn down leaves it with its rows, so no grid row keeps them.
        /// </summary>
        internal void ReleaseExtraData()
        {
            // Group headers are also closed, which clears their lists and detaches them.
            SortKeyValues = null;
            GroupValues = null;
            FormattingRow = null;
            if (RowType == InternalRowType.GroupHeaderRow)
                Close();
        }

        /// <summary>
        /// Fixes the sort and group values of the row while a list is sorted or grouped.
        /// </summary>
        internal void LockSortValues(GridEXTable table)
        {
            // Call this before a list is sorted or grouped, and call UnlockSortValues afterwards
            // to drop the cached values.
            SetSortKeyValues(table);
            SetGroupValues(table);
        }

        internal void UnlockSortValues()
        {
            ClearSortValues();
            ClearGroupValues();
        }

        internal bool Checked
        {
            get { return isChecked; }
        }

        internal void SetCheckState(bool value)
        {
            isChecked = value;
        }

        #endregion
    }
}
