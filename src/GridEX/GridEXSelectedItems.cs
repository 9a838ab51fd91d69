using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
    internal class SelectedRowCollection : System.Collections.ICollection
    {
        readonly internal GridEX owner;
        private Hashtable rows;									//Contains rows selected.		

        internal SelectedRowCollection(GridEX owner)
        {
            this.owner = owner;
            this.rows = new Hashtable();
        }

        internal void MarkAll()
        {
            foreach (GridEXRow row in this.rows.Values)
                row.IsDirty = true;
        }

        internal void Add(GridEXRow row)
        {
            if (this.rows.Contains(row.LogicalRow))
                this.rows.Remove(row.LogicalRow);
            this.rows.Add(row.LogicalRow, row);
        }

        internal GridEXRow this[InternalRow data]
        {
            get
            {
                if (this.rows.ContainsKey(data))
                    return (GridEXRow)this.rows[data];
                else
                    return null;
            }
        }

        internal void ClearAll()
        {
            GridEXRow[] rows = new GridEXRow[this.rows.Values.Count];
            this.rows.Values.CopyTo(rows, 0);

            foreach (GridEXRow row in rows)
                row.Release();

            this.rows.Clear();
        }

        internal void Clear()
        {
            this.rows.Clear();
        }

        internal void RemoveMarked()
        {
            System.Collections.ArrayList removeKeys = new System.Collections.ArrayList();
            foreach (object key in this.rows.Keys)
            {
                GridEXRow row = (GridEXRow)this.rows[key];
                if (row.IsDirty)
                    removeKeys.Add(key);
            }
            foreach (object key in removeKeys)
                this.rows.Remove(key);
        }

        #region ICollection implementation

        public void CopyTo(Array array, int index)
        {
            this.rows.CopyTo(array, index);
        }
        public int Count
        {
            get { return this.rows.Count; }
        }

        public bool IsReadOnly
        {
            get { return this.rows.IsReadOnly; }
        }

        public bool IsSynchronized
        {
            get { return this.rows.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return this.rows.SyncRoot; }
        }

        public IEnumerator GetEnumerator()
        {
            return this.rows.Values.GetEnumerator();
        }
        #endregion
    }
    /// <summary>
    /// Represents a selected item in a GirdEX control.
    /// </summary>
    public class GridEXSelectedItem
    {
        private GridEX gridEX;
        internal bool isValid;
        internal InternalRow rowData;

        internal GridEXSelectedItem(GridEX gridEX, InternalRow row)
        {
            this.rowData = row;
            this.gridEX = gridEX;
            this.isValid = true;
        }

        /// <summary>
        /// Gets the GridEX control containing this instance.
        /// </summary>
        internal GridEX GridEX
        {
            get { return this.gridEX; }
            set { this.gridEX = value; }
        }

        /// <summary>
        /// Gets the type of the row.
        /// </summary>
        public RowType RowType
        {
            get
            {
                CheckValid();
                return GridUtilities.ToRowType(this.rowData.RowType);
            }
        }

        private void CheckValid()
        {
            if (!this.isValid)
                throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Gets the position of the data row in the <see cref="GridEXTable"/> in which it is contained.
        /// It gets -4 if the row has no such position.
        /// </summary>
        public int Position
        {
            get
            {
                CheckValid();
                if (this.rowData.Visible)
                    return this.rowData.Position;
                else
                    return -4;
            }
        }

        /// <summary>
        /// Gets the <see cref="GridEXTable"/> containig the row.
        /// </summary>
        public GridEXTable Table
        {
            get
            {
                CheckValid();
                return this.rowData.Table;
            }
        }

        /// <summary>
        /// Returns the GridEXRow referenced by this instance.
        /// </summary>
        public GridEXRow GetRow()
        {
            this.CheckValid();
            if (this.gridEX != null && this.rowData != null)
                return this.gridEX.g(this.rowData);
            return null;
        }
    }

    /// <summary>
    /// Represents a collection of GridEXSelectedItem objects.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class GridEXSelectedItemCollection : ICollection
    {
        private ArrayList items;
        private GridEX gridEX;

        internal GridEXSelectedItemCollection(GridEX gridEX)
        {
            this.gridEX = gridEX;
            this.items = new ArrayList();
        }

        /// <summary>
        /// Gets the GridEX object containing thhis collection.
        /// </summary>
        internal GridEX GridEX
        {
            get { return this.gridEX; }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="position">The position in the collection or in the <see cref="GridEX.UnboundRows">UnboundRows</see> collection  of the item to be added.</param>
        public GridEXSelectedItem Add(int position)
        {
            return this.gridEX.p(position);
        }

        internal void AddInternal(GridEXSelectedItem item)
        {
            this.items.Add(item);
        }

        /// <summary>
        /// Removes a specific item from the collection.
        /// </summary>
        /// <param name="item">Item to be removed.</param>
        public void Remove(GridEXSelectedItem item)
        {
            this.items.Remove(item);
            this.gridEX.RemoveSelectedItemFromSelection(item);
        }

        /// <summary>
        /// Removes all the items from the Collection.
        /// </summary>
        public void Clear()
        {
            this.gridEX.ad();
        }

        internal void ClearInternal() {
            this.items.Clear();
        }

        internal void RemoveInvalid()
        {
            for (int i = this.items.Count - 1; i >= 0; i--)
                if (!((GridEXSelectedItem)this.items[i]).isValid)
                    this.items.RemoveAt(i);
        }

        /// <summary>
        /// Gets the item at the specified index.
        /// </summary>
        public GridEXSelectedItem this[int index]
        {
            get { return (GridEXSelectedItem)items[index]; }
        }


        /// <summary>
        /// Gets the number of elements actually contained in the Collection.
        /// </summary>
        public int Count
        {
            get { return this.items.Count; }

        }

        void ICollection.CopyTo(Array array, int index)
        {
            this.items.CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return this.items.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return this.items.SyncRoot; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        public void Sort()
        {
            this.items.Sort(new SelectedItemPositionComparer());
        }
    }

    internal class SelectedItemPositionComparer : IComparer
    {
        internal SelectedItemPositionComparer()
        {
        }

        #region IComparer Members

        int IComparer.Compare(object x, object y)
        {
            GridEXSelectedItem c_x = (GridEXSelectedItem)x;
            GridEXSelectedItem c_y = (GridEXSelectedItem)y;
            return c_x.Position.CompareTo(c_y.Position);
        }

        #endregion
    }
}
