/*
 * Keeps an ordered list of GridEXFormatCondition objects for one GridEXTable, and stamps each item
 * with its position and a link back to this collection. Changes through Add, AddRange, Remove,
 * RemoveAt, Clear or layout loading end by asking the table's GridEX, when one is reachable, to
 * reapply format conditions for that table. Layout persistence writes each item under a key made
 * of Strings.Format plus a zero-based index, and reads keys back in order until one is missing.
 */
using System;
using System.Collections;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Represents a collection of GridEXFormatCondition objects.
	/// </summary>
	public class GridEXFormatConditionCollection : CollectionBase, IJanusXmlLayoutsSupport
	{
       	internal GridEXTable table;
		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get {
				return true;
			}
		}

		/// <summary>
		/// Reading stops at the first gap in the numbering, so stored keys with indices 0, 1 and 3
		/// yield only two conditions.
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
		{
			int index = 0;
			PropertyValue prop = info[Strings.Format + index.ToString()];
			while (prop != null)
			{
				GridEXFormatCondition col = new GridEXFormatCondition();
				// The item is added and linked to this collection before DeserializeObject fills
				// in its properties.
				InnerList.Add(col);
                col.Collection = this;
				col.index = index;
				index++;
				prop.DeserializeObject(col);
				prop = info[Strings.Format + index.ToString()];
			}

            ProcessFormatConditions();
		}

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			int index = 0;
			foreach ( GridEXFormatCondition col in this)
			{
				info.AddValue(Strings.Format + index.ToString(), col);
				index ++;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Janus.Windows.GridEX.GridEXFormatConditionCollection"/> class.
		/// </summary>
        internal GridEXFormatConditionCollection(GridEXTable table)
		{
            this.table = table;
		}

        internal GridEX GridEX
        {
            get
            {
                if (this.table != null)
                    return this.table.GridEX;
                return null;
            }
        }

        public int IndexOf(GridEXFormatCondition formatCondition)
        {
            return InnerList.IndexOf(formatCondition);
        }

        public void AddRange(GridEXFormatCondition[] conditions)
		{
            // Null entries are skipped without error, and format conditions are reapplied once
            // after the whole array is processed.
            for (int i = 0; i < conditions.Length; i ++)
            {
                if (conditions[i] != null)
                {
                    InnerList.Add(conditions[i]);
                    // The index is set after the add, so Count - 1 is the new item's position.
                    conditions[i].index = Count - 1;
                    conditions[i].Collection = this;                    
                }
            }
            ProcessFormatConditions();
		}

		/// <summary>
		/// Adds a Format condition to the collection.
		/// </summary>
		public void Add(GridEXFormatCondition condition)
		{
			if (condition == null)
				throw new ArgumentNullException();
			// A condition can belong to only one collection at a time; Remove clears Collection so
			// the condition can be added again.
			if (condition.Collection != null)
				throw new InvalidOperationException();
            if (!condition.BelongsTo(table))
				throw new ArgumentException();
            
            InnerList.Add(condition);
			condition.index = Count - 1;
			condition.Collection = this;
            ProcessFormatConditions();
		}

        public void RemoveAt(int index)
        {
            GridEXFormatCondition col = this[index];
            Remove(col);
        }
        

		/// <summary>
		/// Removes a condition from the collection.
		/// </summary>
		public void Remove(GridEXFormatCondition condition)
		{
			if (condition == null)
				throw new ArgumentNullException();
			InnerList.Remove(condition);
			condition.Collection = null;
			// Removal shifts later items down, so indices are renumbered; removing item 1 of 3
			// makes the old item 2 index 1.
			_RefreshIndices();
			ProcessFormatConditions();
		}

		void _RefreshIndices()
		{
			for (int i = 0; i < Count;i ++)
				this[i].index = i;
		}

		protected  override void OnClear()
		{
			base.OnClear();
			// OnClear runs before the list is emptied, so the items can still be enumerated here
			// to detach them.
			foreach (GridEXFormatCondition col in this)
			{
				col.Collection = null;
			}		
		}

		protected  override void OnClearComplete()
		{
			base.OnClearComplete();
			// Reapplying waits until the list is empty, so the grid sees no remaining conditions.
			ProcessFormatConditions();
		}

		/// <summary>
		/// Gets the <see cref="Janus.Windows.GridEX.GridEXFormatCondition"/> at the specified index.
		/// </summary>
		public GridEXFormatCondition this[int index]
		{
			get
			{
				return (GridEXFormatCondition) InnerList[index];
			}
		}

		/// <summary>
		/// Gets the <see cref="Janus.Windows.GridEX.GridEXFormatCondition"/> with the specified key.
		/// </summary>
		public GridEXFormatCondition this[string key]
		{
			get
			{
				foreach (GridEXFormatCondition item in this)
				{
					// The key match ignores case, and the first match wins; if no item matches, an
					// exception is thrown.
					if (String.Compare(item.Key, key, true) == 0)
						return item;
				}
				throw new ArgumentOutOfRangeException();
			}
		}

		private void ProcessFormatConditions()
        {
            RefreshConditions();
        }

        internal void RefreshConditions()
        {
            // Without a table or grid, changes are stored but nothing is reapplied.
            if (GridEX != null)
            {
                GridEX.ApplyFormatConditions(table);
            }        
        }
	}
}
