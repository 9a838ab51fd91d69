using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The groups of a table, outermost first.
	/// </summary>
	public class GridEXGroupCollection : CollectionBase
	{
		internal GridEXTable czc;

		internal GridEXGroupCollection(GridEXTable table)
		{
			if (table == null)
				throw new ArgumentNullException();
			this.czc = table;
		}

		public GridEXGroup this[int index]
		{
			get { return (GridEXGroup)InnerList[index]; }
		}

		public int Add(GridEXGroup group)
		{
			this.a(this.Count, group);
			return group.index;
		}

		public void Insert(int index, GridEXGroup group)
		{
			this.a(index, group);
		}

		/// <summary>
		/// Puts the group at the index, taking it out of its place first when it is already here.
		/// </summary>
		internal void a(int index, GridEXGroup group)
		{
			if (group == null)
				throw new ArgumentNullException();
			// A group can belong to one collection only. To move it to another table, Remove it
			// here first.
			if (group.collection != null && group.collection != this)
				throw new InvalidOperationException();
			// The group is taken out before the insert, so the index refers to the list without
			// it. Moving the first of three groups to index 3: after removal the count is 2, so
			// the index is clamped to 2 and the group lands last.
			if (group.collection == this)
				InnerList.Remove(group);
			// An out-of-range index appends the group rather than throwing.
			if (index < 0 || index > InnerList.Count)
				index = InnerList.Count;
			InnerList.Insert(index, group);
			group.collection = this;
			// Indexes are renumbered after every change, so each group's index always matches its
			// list position. Add returns that index.
			this.UpdateIndexes();
			this.NotifyGroupsChanged();
		}

		public void Remove(GridEXGroup group)
		{
			if (group == null)
				throw new ArgumentNullException();
			InnerList.Remove(group);
			group.collection = null;
			group.index = -1;
			this.UpdateIndexes();
			this.NotifyGroupsChanged();
		}

		public int IndexOf(GridEXGroup group)
		{
			return InnerList.IndexOf(group);
		}

		public bool Contains(GridEXGroup group)
		{
			return InnerList.Contains(group);
		}

		protected override void OnClear()
		{
			// This runs while the list still holds the groups, so they can be detached here. The
			// grid is told only in OnClearComplete, once the list is empty.
			base.OnClear();
			foreach (GridEXGroup group in InnerList)
			{
				group.collection = null;
				group.index = -1;
			}
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			this.NotifyGroupsChanged();
		}

		private void UpdateIndexes()
		{
			for (int i = 0; i < InnerList.Count; i++)
				((GridEXGroup)InnerList[i]).index = i;
		}

		internal void NotifyGroupsChanged()
		{
			// A table that is not in a grid has nothing to notify.
			GridEX gridEX = this.czc.GridEX;
			if (gridEX != null)
				gridEX.l(this.czc);
		}
	}
}
