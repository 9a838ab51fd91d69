/*
 * Stores named filter conditions for a table and saves them to and restores them from layouts.
 * GridEXStoredFilter holds a key, description, tag, applied flag and a GridEXFilterCondition that
 * it marks as owned through the condition's cwd field. GridEXStoredFilterCollection hooks the
 * CollectionBase insert, remove and clear callbacks so that each filter's Collection points at the
 * list holding it, and a filter already held elsewhere is refused. Removing or clearing an applied
 * filter whose condition is the table's current FilterCondition resets that table filter to null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{	
	/// <summary>
	/// Represents a filter condition stored in a table.
	/// </summary>
    public class GridEXStoredFilter : ITableProvider, IFilterCondition, IJanusXmlLayoutsSupport, IJanusStoredFilter
    {
        /// <summary>
        /// Serialize compares key and description against Objects.Empty and skips them when equal,
        /// so these initial values are never written to a layout.
        /// </summary>
        private string key = Objects.Empty;
        private object tag;
        private string description = Objects.Empty;
        private GridEXStoredFilterCollection collection;
        private GridEXFilterCondition filterCondition = null;
        private bool isApplied = false;

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            // The Key is used as this object's layout identifier; nothing here checks that keys
            // are unique.
            get { return this.key; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            // Each default passed here matches the field's initial value, so a property that
            // Serialize skipped because it held its default is restored to that same default.
            this.description = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u001E?)9(3*.354"), typeof(string), Objects.Empty);
            this.isApplied = (bool)JanusLayoutReader.GetPropertyValue(info, bk.a("\u0013)\u0019/((?4."), typeof(bool), false);
            this.key = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u0011?#"), typeof(string), Objects.Empty);
            // The tag is stored as text; when a type-name entry exists, the text is converted back
            // to that type, and any exception during resolving or converting keeps the raw string
            // as the tag.
            string tagString = (string)JanusLayoutReader.GetPropertyValue(info, bk.a("\u000E;="), typeof(string), null);
            if (tagString != null)
            {
                // This entry name is built the same way as the one Serialize writes for non-string
                // tags.
                string tagType = (string)JanusLayoutReader.GetPropertyValue(info, Objects.Key + "Type", typeof(string), null);
                if (tagType != null)
                {
                    try
                    {
                        Type type = Type.GetType(tagType);
                        this.tag = PropertyValue.ConvertValue(tagString, type);
                    }
                    catch
                    {
                        this.tag = tagString;
                    }
                }
                else
                    this.tag = tagString;
            }
            PropertyValue pvFilterCondition = info[bk.a("\u001C36.?(\u001954>3.354")];
            if (pvFilterCondition != null)
            {
                // The condition is created directly and its cwd set before deserializing,
                // bypassing the FilterCondition setter, which would refuse a condition that
                // already has an owner.
                this.filterCondition = new GridEXFilterCondition();
                this.filterCondition.cwd = this;
                pvFilterCondition.DeserializeObject(this.filterCondition);
            }
        }

        /// <summary>
        /// Only values that differ from their defaults are written, which keeps the layout small
        /// and matches the defaults Deserialize falls back to.
        /// </summary>
        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            if (this.description != Objects.Empty)
                info.AddValue(bk.a("\u001E?)9(3*.354"), this.description);
            if (this.filterCondition != null)
                info.AddValue(bk.a("\u001C36.?(\u001954>3.354"), this.filterCondition);
            if (this.isApplied)
                info.AddValue(bk.a("\u0013)\u0019/((?4."), this.isApplied);
            if (this.key != Objects.Empty)
                info.AddValue(bk.a("\u0011?#"), this.key);
            if (this.tag != null)
            {
                // A string tag needs no type entry; any other tag also records its full type name
                // so Deserialize can convert the text back.
                if (!(this.tag is string))
                    info.AddValue(Objects.Key + "Type", this.tag.GetType().FullName);
                info.AddValue(bk.a("\u000E;="), this.tag);
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the GridEXStoredFilter class.
        /// </summary>
        public GridEXStoredFilter()
        {
        }

        /// <summary>
        /// Represents the key used to identify an object in a colletion.
        /// </summary>
        [DefaultValue("")]
        [Description("The key used to identify an object in a colletion.")]
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Represents the description of the stored filter.
        /// </summary>
        [Description("The description of the stored filter.")]
        [DefaultValue("")]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Represents an object associated to this instance.
        /// </summary>
        [TypeConverter("System.ComponentModel.StringConverter")]
        [Description("User defined data to associate with the stored filter.")]
        [DefaultValue(null)]
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Represents the <see cref="GridEXFilterCondition"/> instance associated to this instance.
        /// </summary>
        [Editor(typeof(FilterConditionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(FilterConditionConverter))]
        [DefaultValue(null)]
        [Description("Represents the GridEXFilterCondition instance associated to this instance.")]
        public GridEXFilterCondition FilterCondition
        {
            get { return this.filterCondition; }
            set
            {
                // A condition whose cwd is already set throws. This includes assigning this
                // filter's current condition again, because its cwd already points here.
                if (value != null && value.cwd != null)
                    throw new InvalidOperationException(bk.a(""));
                if (value != this.filterCondition)
                {
                    this.filterCondition = value;
                    // Setting cwd marks the new condition as owned, so it cannot then be given to
                    // a second stored filter.
                    if (this.filterCondition != null)
                        this.filterCondition.cwd = this;
                }
            }
        }

        /// <summary>
        /// Gets the GridEXStoredFilterCollection containing this instance.
        /// </summary>
        internal GridEXStoredFilterCollection Collection
        {
            get { return this.collection; }
            set { this.collection = value; }
        }

        /// <summary>
        /// Gets the <see cref="GridEXTable"/> that owns this instance.
        /// </summary>
        [Browsable(false)]
        public GridEXTable Table
        {
            get
            {
                if (this.collection == null)
                    return null;
                return this.collection.Table;
            }
        }

        /// <summary>
        /// Gets the GridEXTable instance that owns thhis instance.
        /// </summary>
        GridEXTable ITableProvider.Table
        {
            get
            {
                return this.Table;
            }
        }

        /// <summary>
        /// The collection reads this flag when the filter is removed or cleared, to decide whether
        /// the table's active filter must be reset; it is also saved in layouts.
        /// </summary>
        internal bool IsApplied
        {
            get { return isApplied; }
            set { isApplied = value; }
        }
        #region IJanusStoredFilter Members

        IJanusFilterCondition IJanusStoredFilter.FilterCondition
        {
            get
            {
                return this.filterCondition;
            }
            set
            {
                // Only null or a GridEXFilterCondition is accepted, and the value goes through the
                // FilterCondition setter so the ownership check still applies.
                if (value != null && !(value is GridEXFilterCondition))
                    throw new ArgumentException();
                this.FilterCondition = (GridEXFilterCondition)value;
            }
        }

        IJanusFieldOwner IJanusStoredFilter.Owner
        {
            get { return this.Table; }
        }
        #endregion
    }

    /// <summary>
	/// Represents a collection of GridEXStoredFilter objects.
	/// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class GridEXStoredFilterCollection : CollectionBase, IJanusXmlLayoutsSupport
    {
        private GridEXTable table;
 
        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return true; }
        }

        /// <summary>
        /// Entries are read under a fixed prefix plus 0, 1, 2 and so on, stopping at the first
        /// missing index. Entries after a gap are never read. For example, with entries 0, 1 and 3,
        /// only two filters are created.
        /// </summary>
        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            int index = 0;
            PropertyValue pv = info[bk.a("\t.5(?>\u001C36.?(") + index];
            while (pv != null)
            {
                GridEXStoredFilter c_sortKey = new GridEXStoredFilter();
                // Adding before DeserializeObject runs the insert callbacks first, so the filter's
                // Collection and Table are already set while its properties are restored.
                List.Add(c_sortKey);
                index++;
                pv.DeserializeObject(c_sortKey);
                pv = info[bk.a("\t.5(?>\u001C36.?(") + index];
            }
        }

        /// <summary>
        /// Numbering follows enumeration order starting at 0, the same sequence Deserialize walks.
        /// </summary>
        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            int index = 0;
            foreach (GridEXStoredFilter c_sortKey in this)
            {
                info.AddValue(bk.a("\t.5(?>\u001C36.?(") + index, c_sortKey);
                index++;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the GridEXStoredFilterCollection class.
        /// </summary>
        internal GridEXStoredFilterCollection(GridEXTable table)
        {
            // No null check is made here; OnClear and OnRemoveComplete dereference Table when they
            // compare filter conditions.
            this.table = table;
        }

        /// <summary>
        /// Gets the GridEXTable object that owns this instance.
        /// </summary>
        internal GridEXTable Table
        {
            get { return this.table; }
            set { this.table = value; }
        }

        /// <summary>
        /// Returns a zero-based index of an item in the collection.
        /// </summary>
        /// <param name="storedFilter">A GridEXStoredFilter instance whose index is to be returned.</param>
        public int IndexOf(GridEXStoredFilter storedFilter)
        {
            return List.IndexOf(storedFilter);
        }

        /// <summary>
        /// Adds a GridEXStoredFilter instance to the collection.
        /// </summary>
        /// <param name="storedFilter">A GridEXStoredFilter object to be added.</param>
        public void Add(GridEXStoredFilter storedFilter)
        {
            // List.Add runs OnInsert, so a filter that is already in a collection throws
            // InvalidOperationException, and OnInsertComplete then records this collection as its
            // owner.
            List.Add(storedFilter);
        }

        /// <summary>
        /// Adds a range of stored filters to the collection.
        /// </summary>
        /// <param name="storedFilters">An array of GridEXStoredFilter objects.</param>
        public void AddRange(GridEXStoredFilter[] storedFilters)
        {
            // Items are added one at a time, so if one throws, the items before it stay in the
            // collection.
            foreach (GridEXStoredFilter item in storedFilters)
                this.List.Add(item);
        }

        /// <summary>
        /// Removes a GridEXStoredFilter from the collection.
        /// </summary>
        /// <param name="storedFilter">A GridEXStoredFilter to be removed.</param>
        public void Remove(GridEXStoredFilter storedFilter)
        {
            // OnRemoveComplete resets the table's filter if this filter was the one applied, and
            // then detaches it.
            List.Remove(storedFilter);
        }

        /// <summary>
        /// Gets the GridEXStoredFilter at the specified index.
        /// </summary>
        public GridEXStoredFilter this[int index]
        {
            get { return (GridEXStoredFilter)List[index]; }
        }

        /// <summary>
        /// Gets the GridEXStoredFilter object with the specified key.
        /// </summary>
        /// <param name="key">The key that identifies the filter object.</param>
        public GridEXStoredFilter this[string key]
        {
            get
            {
                // The key match ignores case and returns the first match; when nothing matches, an
                // exception is thrown rather than null being returned.
                foreach (GridEXStoredFilter c_filter in this)
                    if (String.Compare(c_filter.Key, key, true) == 0)
                        return c_filter;
                // The message wraps the requested key between two copies of Objects.Key.
                throw new ArgumentOutOfRangeException(Objects.Key + key + Objects.Key);
            }
        }

        #region CollectionBase overloads

        /// <summary>
        /// This runs before the item enters the list, so a throw here leaves the collection
        /// unchanged.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            if (!(value is GridEXStoredFilter))
                throw new ArgumentException();
            if (((GridEXStoredFilter)value).Collection != null)
                throw new InvalidOperationException(Objects.Key);
        }

        /// <summary>
        /// Setting Collection only after the insert succeeds means a failed insert never leaves the
        /// filter marked as owned.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            ((GridEXStoredFilter)value).Collection = this;
        }

        /// <summary>
        /// CollectionBase calls this before emptying the list, so the items can still be enumerated
        /// and each one detached.
        /// </summary>
        protected override void OnClear()
        {

            bool filterRemoved = false;
            foreach (GridEXStoredFilter item in this)
            {
                // Conditions are compared by reference; only an applied filter whose own condition
                // is the table's current one counts.
                if (item.IsApplied && this.Table.FilterCondition == item.FilterCondition)
                    filterRemoved = true;
                item.Collection = null;
            }
            // The table filter is reset at most once, after every item has been detached, even if
            // several items matched.
            if (filterRemoved)
                this.Table.FilterCondition = null;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            GridEXStoredFilter filter = (GridEXStoredFilter)value;
            // When this runs, the item has already left the list; an applied filter whose
            // condition is the active one clears the table's FilterCondition before it is
            // detached.
            if (filter.IsApplied && this.Table.FilterCondition == filter.FilterCondition)
                this.Table.FilterCondition = null;
            filter.Collection = null;
        }

        #endregion
    }    
}
