/*
 * Keeps the ordered list of group header totals for one GridEX table and keeps each item's
 * Collection back-reference in step with membership. CollectionBase hooks do this bookkeeping: an
 * insert attaches the item and refreshes the owning grid, and a removal or Clear detaches items
 * and refreshes afterwards. Only AddRange checks ownership and IsValidFor; Add does not. Layout
 * serialization stores the items under one name followed by a zero-based counter, and
 * deserialization reads that numbering back.
 */
using System;
using System.Collections;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
namespace Janus.Windows.GridEX
{
	public class GridEXGroupHeaderTotalCollection : System.Collections.CollectionBase, IJanusXmlLayoutsSupport
	{
		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}
		
		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return true;
			}
		}
		
		void IJanusXmlLayoutsSupport.Deserialize(Janus.Windows.Common.Layouts.JanusLayoutReader info)
		{
			int num = 0;
			// Entries are read from index 0 until the first missing index, so a gap ends the load.
			// Loaded totals are appended after any items already present.
			PropertyValue propertyValue = info[bk.a("\u001D(5/*\u0012?;>?(\u000E5.;6") + num];
			while (propertyValue != null)
			{
				GridEXGroupHeaderTotal groupHeaderTotal;
				groupHeaderTotal = new GridEXGroupHeaderTotal();
				// Adding fires OnInsertComplete, which attaches the item and refreshes the grid
				// before its values are read. Collection must be set before DeserializeObject
				// because the column index is resolved through Table.
				base.List.Add(groupHeaderTotal);
				groupHeaderTotal.Collection = this;
				propertyValue.DeserializeObject(groupHeaderTotal);
				num++;
				propertyValue = info[bk.a("\u001D(5/*\u0012?;>?(\u000E5.;6") + num];
			}
		}
		
		void IJanusXmlLayoutsSupport.Serialize(Janus.Windows.Common.Layouts.JanusLayoutWriter info)
		{
			int num = 0;
			System.Collections.IEnumerator enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					GridEXGroupHeaderTotal groupHeaderTotal;
					groupHeaderTotal = (GridEXGroupHeaderTotal)enumerator.Current;
					// The counter gives each entry a distinct name, in the same order that
					// Deserialize reads them back.
					info.AddValue(bk.a("\u001D(5/*\u0012?;>?(\u000E5.;6") + num, groupHeaderTotal);
					num++;
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		
		internal GridEXGroupHeaderTotalCollection(GridEXTable table)
		{
			// Table returns this reference, and OwnerGridEX reaches the grid through it.
			this.table = table;
		}
		
		public GridEXTable Table
		{
			get
			{
				return this.table;
			}
		}
		
		public void Add(GridEXGroupHeaderTotal groupHeaderTotal)
		{
			base.List.Add(groupHeaderTotal);
		}
		
		public void AddRange(GridEXGroupHeaderTotal[] groupHeaderTotals)
		{
			// Items are checked and added one at a time, so a failure partway through leaves the
			// earlier items in the collection. A null item, an item already owned by any
			// collection, or an item that IsValidFor rejects for this table throws.
			for (int i = 0; i < groupHeaderTotals.Length; i++)
			{
				GridEXGroupHeaderTotal groupHeaderTotal = groupHeaderTotals[i];
				if (groupHeaderTotal == null)
				{
					throw new System.ArgumentNullException();
				}
				if (groupHeaderTotal.Collection != null)
				{
					throw new System.InvalidOperationException();
				}
				if (!groupHeaderTotal.IsValidFor(this.table))
				{
					throw new System.ArgumentException();
				}
				base.List.Add(groupHeaderTotal);
			}
		}
		
		protected override void OnRemove(int index, object value)
		{
			((GridEXGroupHeaderTotal)value).Collection = null;
		}
		
		protected override void OnClear()
		{
			// Detaches every item while the list still holds them, before CollectionBase empties
			// it.
			System.Collections.IEnumerator enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					GridEXGroupHeaderTotal groupHeaderTotal;
					groupHeaderTotal = (GridEXGroupHeaderTotal)enumerator.Current;
					groupHeaderTotal.Collection = null;
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		
		protected override void OnInsertComplete(int index, object value)
		{
			((GridEXGroupHeaderTotal)value).Collection = this;
			this.RefreshGridEX();
		}
		
		public void Remove(GridEXGroupHeaderTotal groupTotal)
		{
			base.List.Remove(groupTotal);
		}
		
		public GridEXGroupHeaderTotal this[int index]
		{
			get
			{
				return (GridEXGroupHeaderTotal)base.List[index];
			}
		}
		
		public GridEXGroupHeaderTotal this[string key]
		{
			get
			{
				// A case-insensitive linear search returns the first match, so with duplicate keys
				// the later items cannot be reached here. When nothing matches it throws
				// ArgumentOutOfRangeException instead of returning null.
				System.Collections.IEnumerator enumerator = this.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						GridEXGroupHeaderTotal groupHeaderTotal;
						groupHeaderTotal = (GridEXGroupHeaderTotal)enumerator.Current;
						if (string.Compare(groupHeaderTotal.Key, key, true) == 0)
						{
							return groupHeaderTotal;
						}
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				throw new System.ArgumentOutOfRangeException(bk.a("Ь") + key + bk.a("Ь"));
			}
		}
		
		public int IndexOf(GridEXGroupHeaderTotal groupHeaderTotal)
		{
			// Reads InnerList directly, so no hooks run; the result is -1 when the item is absent.
			return base.InnerList.IndexOf(groupHeaderTotal);
		}
		
		internal GridEX OwnerGridEX
		{
			get
			{
				if (this.table != null)
				{
					return this.table.GridEX;
				}
				return null;
			}
		}
		
		private void RefreshGridEX()
		{
			if (this.OwnerGridEX != null)
			{
				this.OwnerGridEX.aq();
			}
		}
		
		protected override void OnRemoveComplete(int index, object value)
		{
			// Refreshes only after the item has left the list, so the grid sees the updated
			// contents.
			this.RefreshGridEX();
		}
		
		protected override void OnClearComplete()
		{
			this.RefreshGridEX();
		}
		internal GridEXTable table;
	}
}
