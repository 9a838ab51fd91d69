using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.Internal;
using System.ComponentModel;

namespace Janus.Windows.GridEX
{
    /// <summary>
    /// Represents the ordering of sorting.
    /// </summary>
    public class GridEXSortKey : IJanusXmlLayoutsSupport, IJanusSortKey
    {
        private static readonly int InvalidIndex = -1;
        private GridEXSortKeyCollection collection;
        internal int index = InvalidIndex;
        private SortOrder sortOrder;
        private GridEXColumn column;

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return bk.a("\t5(.\u0011?#") + this.index; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            if (this.Table != null)
            {
                int columnIndex = (int)JanusLayoutReader.GetPropertyValue(info, bk.a("\u001956\u00134>?\""), typeof(int), -1);
                if (columnIndex >= 0 && columnIndex < this.Table.Columns.Count)
                    this.column = this.Table.Columns[columnIndex];
            }
            this.sortOrder = (SortOrder)JanusLayoutReader.GetPropertyValue(info,
                bk.a("\t5(.\u0015(>?("), typeof(SortOrder), SortOrder.Ascending);
            this.NotifySortChanged();
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            if (this.column != null)
                info.AddValue(bk.a("\u001956\u00134>?\""), this.column.Index);
            if (this.sortOrder != SortOrder.Ascending)
                info.AddValue(bk.a("\t5(.\u0015(>?("), this.sortOrder);
        }


        #endregion
        /// <summary>
        /// Initialize a new instance of the GridEXSortKey class.
        /// </summary>
        public GridEXSortKey() : this(null)
        {
        }

        /// <summary>
        /// Initialize a new instance of the GridEXSortKey class.
        /// </summary>
        /// <param name="column">The <see cref="GridEXColumn"/> in which the sorting occurs.</param>
        public GridEXSortKey(GridEXColumn column) : this(column, Janus.Windows.GridEX.SortOrder.Ascending)
        {
        }

        /// <summary>
        /// Initialize a new instance of the GridEXSortKey class.
        /// </summary>
        /// <param name="column">The <see cref="GridEXColumn"/> in which the sorting occurs.</param>
        /// <param name="sortOrder">One of the <see cref="SortOrder"/> values.</param>
        public GridEXSortKey(GridEXColumn column, SortOrder sortOrder)
        {
            if (!this.IsValidFor(this.Table))
                throw new ArgumentException();
            this.column = column;
            this.sortOrder = sortOrder;
            this.index = InvalidIndex;
        }

        /// <summary>
        /// Gets the GridEXSortKeyCollection containing this instance.
        /// </summary>
        internal GridEXSortKeyCollection Collection
        {
            get { return collection; }
            set
            {
                if (value != collection)
                {
                    collection = value;
                    if (collection == null)
                        this.index = InvalidIndex;
                }
            }
        }

        /// <summary>
        /// Gets the GridEX control associated to this instance.
        /// </summary>
        internal GridEX GridEX
        {
            get
            {
                if (collection == null)
                    return null;
                else
                    return collection.GridEX;
            }
        }

        /// <summary>
        /// Gets the position of this instance in a collection.
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get { return this.index; }
        }

        /// <summary>
        /// Gets or sets a value indicating the order of sorting.
        /// </summary>
        /// <exception cref="InvalidEnumArgumentException">Specified value is not from <see cref="SortOrder"/> enumeration.</exception>
        [DefaultValue(SortOrder.Ascending)]
        [Description("Represents the order in which values will be sorted.")]
        public SortOrder SortOrder
        {
            get { return sortOrder; }
            set
            {
                if (!Enum.IsDefined(typeof(SortOrder), value))
                    throw new InvalidEnumArgumentException();
                if (value == SortOrder.None)
                    throw new InvalidOperationException();
                if (value != sortOrder)
                {
                    sortOrder = value;
                    this.NotifySortChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="GridEXColumn"/> instance representing the column in which the sorting occurs.
        /// </summary>
        /// <exception cref="InvalidOperationException">Specified column is null or belongs to another table.</exception>
        [TypeConverter(typeof(ColumnConverter))]
        [DefaultValue(null)]
        [Editor(typeof(ColumnEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Represents the GridEXColumn in which the sorting occurs.")]
        public GridEXColumn Column
        {
            get { return column; }
            set
            {
                if (this.Table != null && (value == null || this.Table != value.Table))
                    throw new InvalidOperationException();
                if (column != value)
                {
                    column = value;
                    this.NotifySortChanged();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="GridEXTable"/> to which this instance belongs to.
        /// </summary>
        [Browsable(false)]
        public GridEXTable Table
        {
            get
            {
                if (collection == null)
                    return null;
                return collection.table;
            }
        }

        internal bool IsValidFor(GridEXTable table)
        {
            if (table == null)
                return true;
            if (this.column == null || column.Table != table)
                return false;
            else
                return true;
        }

        private void NotifySortChanged()
        {
            if (this.collection != null)
            {
                GridEX gridEX = this.GridEX;
                if (gridEX != null)
                    gridEX.k(Table);
            }
        }

        #region IJanusSortKey Members

        IJanusField IJanusSortKey.Field
        {
            get { return this.Column; }
            set
            {
                if (value != null && !(value is GridEXColumn))
                    throw new ArgumentException();
                this.Column = (GridEXColumn)value;
            }
        }

        JanusSortOrder IJanusSortKey.SortOrder
        {
            get { return CommonEnumConverter.Convert(sortOrder); }
            set { this.SortOrder = CommonEnumConverter.Convert(value); }
        }

        IJanusFieldOwner IJanusSortKey.Owner
        {
            get { return Table; }
        }

        #endregion
    }

    /// <summary>
    /// Represents a collection of GridEXSortKey objects.
    /// </summary>
    /// <example lang="C#">
    /// <code>
    /// GridEXTable mainTable = new GridEXTable(dataTable, "book", grid.RootTable);
    /// // Set the resulting table as the main table of the GridEX control.
    /// grid.RootTable = mainTable;
    /// grid.RootTable.Columns.Add("Author", "author");
    /// grid.RootTable.Columns.Add("Title", "title");
    /// // Sort the table by author name.
    /// grid.RootTable.SortKeys.Add(new GridEXSortKey(grid.RootTable.Columns["Author"]));
    /// // Bind the grid.
    /// grid.DataSource = ds;
    /// </code>
    /// </example>		
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class GridEXSortKeyCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        internal GridEXTable table;

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            int index = 0;
            PropertyValue pv = info[bk.a("\t5(.\u0011?#") + index];
            while (pv != null)
            {
                GridEXSortKey c_sortKey = new GridEXSortKey();
                this.InnerList.Add(c_sortKey);
                c_sortKey.Collection = this;
                c_sortKey.index = index;
                index++;
                pv.DeserializeObject(c_sortKey);
                pv = info[bk.a("\t5(.\u0011?#") + index];
            }
            this.NotifySortChanged();
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            int index = 0;
            foreach (GridEXSortKey c_sortKey in this)
            {
                info.AddValue(bk.a("\t5(.\u0011?#") + index, c_sortKey);
                index++;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the GridEXSortKeyCollection class.
        /// </summary>
        internal GridEXSortKeyCollection(GridEXTable table)
        {
            if (table == null)
                throw new ArgumentNullException();
            this.table = table;
        }

        internal GridEX GridEX
        {
            get
            {
                if (table == null)
                    return null;
                return table.GridEX;
            }
        }

        /// <summary>
        /// Adds a sort key.
        /// </summary>
        /// <param name="sortKey">A GridEXSortKey object containing the data concerning the sorting.</param>
        public void Add(GridEXSortKey sortKey)
        {
            if (sortKey == null)
                throw new ArgumentNullException();
            if (sortKey.Collection != null)
                throw new InvalidOperationException();
            if (!sortKey.IsValidFor(table))
                throw new ArgumentException();
            InnerList.Add(sortKey);
            sortKey.index = this.Count - 1;
            sortKey.Collection = this;
            this.NotifySortChanged();
        }

        /// <summary>
        /// Adds a range of sort keys.
        /// </summary>
        /// <param name="sortKeys">An array of GridEXSortKey objects.</param>
        public void AddRange(GridEXSortKey[] sortKeys)
        {
            foreach (GridEXSortKey c_key in sortKeys)
            {
                if (c_key == null)
                    throw new ArgumentNullException();
                if (c_key.Collection != null)
                    throw new InvalidOperationException();
                if (!c_key.IsValidFor(table))
                    throw new ArgumentException();
                this.InnerList.Add(c_key);
                c_key.index = this.Count - 1;
                c_key.Collection = this;
            }
            this.NotifySortChanged();
        }

        private void NotifySortChanged()
        {
            GridEX gridEX = this.GridEX;
            if (gridEX != null)
                gridEX.k(this.table);
        }

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="index">The element index.</param>
        public void RemoveAt(int index)
        {
            GridEXSortKey key = (GridEXSortKey)InnerList[index];
            this.Remove(key);
        }

        /// <summary>
        /// Removes a sortkey.
        /// </summary>
        /// <param name="sortKey">A GridEXSortKey object.</param>
        public void Remove(GridEXSortKey sortKey)
        {
            if (sortKey == null)
                throw new ArgumentNullException();

            this.InnerList.Remove(sortKey);
            sortKey.Collection = null;
            this.UpdateIndexes();
            this.NotifySortChanged();
        }

        private void UpdateIndexes()
        {
            for (int i = 0; i < this.Count; i++)
                ((GridEXSortKey)InnerList[i]).index = i;
        }

        #region CollectionBase overloads

        protected override void OnClear()
        {
            base.OnClear();
            foreach (GridEXSortKey sk in this)
                sk.Collection = null;
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this.NotifySortChanged();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the GridEXSortKey at the specified index.
        /// </summary>
        public GridEXSortKey this[int index]
        {
            get { return (GridEXSortKey)InnerList[index]; }
        }

        /// <summary>
        /// Gets the sort key associated with the specified column.
        /// </summary>
        /// <param name="column">The <see cref="GridEXColumn"/> containig sorted data.</param>
        public GridEXSortKey this[GridEXColumn column]
        {
            get
            {
                foreach (GridEXSortKey c_key in this)
                    if (c_key.Column == column)
                        return c_key;
                return null;
            }
        }

        /// <summary>
        /// Gets the sort key associated with the specified column key.
        /// </summary>
        /// <param name="columnKey">The key of the <see cref="GridEXColumn"/> containig sorted data.</param>
        public GridEXSortKey this[string columnKey]
        {
            get
            {
                foreach (GridEXSortKey c_key in this)
                    if (c_key.Column != null && String.Compare(c_key.Column.Key, columnKey, true) == 0)
                        return c_key;
                return null;
            }
        }

        #endregion
    }
}
