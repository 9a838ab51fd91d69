using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The rows of one table under one parent row (the root row for the root table): the list of
	/// records (RecordHelper) over the data source, and the new and filter rows of that list.
	/// </summary>
	internal class ChildTableRows : IInternalRow
	{
		private InternalRow parentRow;
		private GridEXTable table;
		private IList dataSource;
		private InternalRowList recordHelper;
		private InternalRow newRow;
		private InternalRow filterRow;
		private int updating;
		internal bool ResetRecords;

		internal ChildTableRows(InternalRow parentRow, GridEXTable table, IList dataSource)
		{
			this.parentRow = parentRow;
			this.table = table;
			this.dataSource = dataSource;
		}

		public GridEXTable Table
		{
			get { return this.table; }
		}

		internal IList DataSource
		{
			get { return this.dataSource; }
		}

		/// <summary>
		/// The list of records, made from the data source the first time it is asked for.
		/// </summary>
		internal InternalRowList RecordHelper
		{
			get
			{
				if (this.recordHelper == null)
				{
					this.recordHelper = new InternalRowList(this, this.dataSource);
					if (this.table != null && this.table.SortKeys.Count > 0)
						this.recordHelper.SortRows();
					// The filter leaves records out before they are grouped.
					if (this.table != null && this.table.IsRootTable)
						this.parentRow.HideFilteredRows(this.table, -1);
					if (this.table != null && this.table.Groups.Count > 0)
						this.parentRow.AddGroupHeaders(this.table);
					if (this.dataSource is IBindingList)
						((IBindingList)this.dataSource).ListChanged += new ListChangedEventHandler(this.OnListChanged);
				}
				return this.recordHelper;
			}
		}

		/// <summary>
		/// The first row of the list.
		/// </summary>
		internal InternalRow FirstList
		{
			get { return this.GetList(0); }
		}

		internal int RecordCount
		{
			get { return this.dataSource == null ? 0 : this.dataSource.Count; }
		}

		ChildTableRows IInternalRow.RowChildrenOwner
		{
			get { return this; }
		}

		InternalRow IInternalRow.RowListOwnerParentRow
		{
			get { return this.parentRow; }
		}

		void IInternalRow.SetRowList(InternalRowList list)
		{
			this.recordHelper = list;
		}

		/// <summary>
		/// The record at index of the list.
		/// </summary>
		internal InternalRow GetList(int index)
		{
			InternalRowList list = this.RecordHelper;
			return index >= 0 && index < list.Count ? list[index] : null;
		}

		internal InternalRow GetListByCount(int count)
		{
			return this.GetList(count - 1);
		}

		/// <summary>
		/// The record whose data item is item, under group rows too.
		/// </summary>
		internal InternalRow GetListByItem(object item)
		{
			foreach (InternalRow row in this.parentRow.GetRowSet(this.table))
			{
				if (object.Equals(row.Data, item))
					return row;
			}
			return null;
		}

		/// <summary>
		/// The new-record row of list, made when the table shows one.
		/// </summary>
		internal InternalRow GetNewRow(InternalRowList list)
		{
			if (this.table == null || !this.table.HasAddNewOption)
				return null;
			if (this.newRow == null)
				this.newRow = new InternalRow(list, -1, InternalRowType.NewRecord, false, null);
			else
				this.newRow.SetOwner(list); // the list may have been made again
			return this.newRow;
		}

		/// <summary>
		/// The filter row of the root list when the grid filters.
		/// </summary>
		internal InternalRow GetFilterRow(InternalRowList list)
		{
			GridEX grid = this.table == null ? null : this.table.GridEX;
			if (grid == null || grid.FilterMode == FilterMode.None || !this.table.IsRootTable)
				return null;
			if (this.filterRow == null)
			{
				this.filterRow = new InternalRow(list, -2, InternalRowType.FilterRow, false, null);
				this.filterRow.Position = -2;
			}
			else
				this.filterRow.SetOwner(list);
			return this.filterRow;
		}

		/// <summary>
		/// Whether list is the last list of its parent (the last group or the only list).
		/// </summary>
		internal bool IsLastOwner(InternalRowList list)
		{
			return list == this.recordHelper;
		}

		/// <summary>
		/// Adds a new item to the data source and gives its record.
		/// </summary>
		internal object NewItem()
		{
			IBindingList bindingList = this.dataSource as IBindingList;
			if (bindingList == null || !bindingList.AllowNew)
				return null;
			this.BeginUpdate(); // the pending item is the new row's, not a record of the list
			try
			{
				return bindingList.AddNew();
			}
			finally
			{
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Builds the list again from the data source (after a filter change, a sort or an edit).
		/// </summary>
		internal void Update(bool filterApplied)
		{
			if (this.updating > 0)
				return;
			this.Close();
		}

		internal void SetExpandableValues()
		{
			if (this.recordHelper != null)
				this.recordHelper.Expand();
		}

		internal void PrepareForChange()
		{
			this.newRow = null;
		}

		internal void ChangeListParent(GridEXTable table)
		{
			this.table = table;
			this.Close();
		}

		internal void UpdateLimit()
		{
		}

		internal void ResetRecordsCount()
		{
			this.ResetRecords = false;
		}

		internal void OnRowRemoved()
		{
			this.ResetRecords = true;
		}

		internal void BeginUpdate()
		{
			this.updating++;
		}

		internal void EndUpdate()
		{
			if (this.updating > 0)
				this.updating--;
		}

		/// <summary>
		/// Drops the list; it is made again when asked for.
		/// </summary>
		internal void Close()
		{
			if (this.recordHelper != null)
				this.recordHelper.Clear();
			this.recordHelper = null;
			if (this.dataSource is IBindingList)
				((IBindingList)this.dataSource).ListChanged -= new ListChangedEventHandler(this.OnListChanged);
		}

		/// <summary>
		/// The data source changed by itself (not through the grid, which writes between BeginUpdate
		/// and EndUpdate or the table's SuspendListChanged): the list is made again and the grid is
		/// told of the record added, removed or changed.
		/// </summary>
		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			GridEX grid = this.table == null ? null : this.table.GridEX;
			if (grid == null || this.updating > 0 || this.table.listChangedSuspended > 0)
				return;
			// Lists the grid dropped (rows made again or bound anew) stop following.
			InternalRow root = this.parentRow;
			while (root != null && root.RowType != InternalRowType.Root)
				root = root.ParentRow;
			RowManager manager = this.table.GetRowManager();
			if (manager == null || root != manager.rootRow)
			{
				this.Close();
				return;
			}
			InternalRow record = this.FindRecord(e.NewIndex);
			GridEXRow current = grid.GetRow();
			object currentItem = current == null ? null : current.DataRow;
			// A change of the row the grid edits (its own UpdateData too) only formats that row.
			if (e.ListChangedType == ListChangedType.ItemChanged && current != null && current.LogicalRow == record && current.IsEditing)
			{
				grid.OnRecordChanged(record);
				return;
			}
			this.Remake();
			if (e.ListChangedType == ListChangedType.ItemAdded)
				grid.OnRecordAdded(this.FindRecord(e.NewIndex));
			else if (e.ListChangedType == ListChangedType.ItemDeleted)
				grid.OnRecordRemoved(record);
			else if (e.ListChangedType == ListChangedType.ItemChanged)
				grid.OnRecordChanged(this.FindRecord(e.NewIndex));
			else
				grid.NotifyReset();
			// The current record stays current at its new place.
			GridEXRow moved = currentItem == null ? null : grid.GetRow(currentItem);
			if (moved != null && current != moved)
				grid.Row = moved.Position;
		}

		/// <summary>
		/// The record of the item at index of the data source, under group rows too.
		/// </summary>
		private InternalRow FindRecord(int index)
		{
			foreach (InternalRow row in this.parentRow.GetRowSet(this.table))
			{
				if (row.BoundIndex == index)
					return row;
			}
			return null;
		}

		/// <summary>
		/// Drops the list and lays the grid's displayed rows out again, so none of them is a row of
		/// the dropped list. The records checked keep their check marks.
		/// </summary>
		internal void Remake()
		{
			ArrayList checkedItems = new ArrayList();
			foreach (InternalRow row in this.parentRow.GetRowSet(this.table))
				if (row.Checked)
					checkedItems.Add(row.Data);
			this.Close();
			RowManager manager = this.table == null ? null : this.table.GetRowManager();
			if (manager != null)
			{
				manager.MakeList();
				manager.Invalidate();
			}
			foreach (InternalRow row in this.parentRow.GetRowSet(this.table))
				if (checkedItems.Contains(row.Data))
					row.SetCheckState(true);
		}

		/// <summary>
		/// The currency manager of the list the rows show.
		/// </summary>
		internal CurrencyManager GetCurrencyManager()
		{
			DataManager manager = this.table == null ? null : this.table.DataManager;
			return manager == null ? null : manager.BindingDataSource;
		}

		/// <summary>
		/// Adds item (a new object a GetNewRow handler made) to the data source.
		/// </summary>
		internal void AddItem(object item)
		{
			if (this.dataSource != null && !this.dataSource.Contains(item))
				this.dataSource.Add(item);
			this.Remake();
		}

		/// <summary>
		/// Whether the rows can expand (the table has child tables).
		/// </summary>
		internal bool CanExpand()
		{
			return this.table != null && this.table.ChildTables.Count > 0;
		}
	}

	/// <summary>
	/// The child table rows of a record: one ChildTableRows per child table of its table, made
	/// over the record's related lists.
	/// </summary>
	internal class ChildTableRowsCollection : IEnumerable
	{
		private InternalRow row;
		private ChildTableRows[] tables;
		private GridEXChildTableCollection childTables;

		internal ChildTableRowsCollection(InternalRow row, GridEXChildTableCollection childTables)
		{
			this.row = row;
			this.childTables = childTables;
			this.tables = new ChildTableRows[childTables.Count];
		}

		internal int Count
		{
			get { return this.tables.Length; }
		}

		internal ChildTableRows GetTable(int index)
		{
			if (index < 0 || index >= this.tables.Length)
				return null;
			if (this.tables[index] == null)
			{
				GridEXTable table = this.childTables[index];
				this.tables[index] = new ChildTableRows(this.row, table, this.GetChildList(table));
			}
			return this.tables[index];
		}

		internal ChildTableRows GetTable(GridEXTable table)
		{
			for (int i = 0; i < this.tables.Length; i++)
			{
				if (this.childTables[i] == table)
					return this.GetTable(i);
			}
			return null;
		}

		internal void SetAt(int index, ChildTableRows rows)
		{
			this.tables[index] = rows;
		}

		internal void Close()
		{
			foreach (ChildTableRows rows in this.tables)
			{
				if (rows != null)
					rows.Close();
			}
		}

		/// <summary>
		/// The related list of the record for table: the property named by the table's data
		/// member on the record's data item.
		/// </summary>
		private IList GetChildList(GridEXTable table)
		{
			object data = this.row.Data;
			if (data == null || table == null)
				return null;
			PropertyDescriptor property = TypeDescriptor.GetProperties(data).Find(table.DataMember, true);
			if (property == null)
				return null;
			object value = property.GetValue(data);
			if (value is IListSource)
				return ((IListSource)value).GetList();
			return value as IList;
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < this.tables.Length; i++)
				this.GetTable(i);
			return this.tables.GetEnumerator();
		}
	}
}
