using System;
using System.Collections;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// The groups of an ExplorerBar, in display order.
	/// </summary>
	public class ExplorerBarGroupCollection : CollectionBase, IJanusXmlLayoutsSupport
	{
		internal ExplorerBar owner;

		/// <summary>
		/// The owner must not be null: every insert, remove and clear calls back into it.
		/// </summary>
		internal ExplorerBarGroupCollection(ExplorerBar owner)
		{
			this.owner = owner;
		}

		public ExplorerBarGroup this[int index]
		{
			get { return (ExplorerBarGroup)InnerList[index]; }
		}

		/// <summary>
		/// Adds go through List so the OnInsert hooks run; adding through InnerList would skip
		/// attaching, reindexing and relayout.
		/// </summary>
		public int Add(ExplorerBarGroup group)
		{
			return List.Add(group);
		}

		public void AddRange(ExplorerBarGroup[] groups)
		{
			foreach (ExplorerBarGroup group in groups)
				List.Add(group);
		}

		public void Insert(int index, ExplorerBarGroup group)
		{
			List.Insert(index, group);
		}

		public void Remove(ExplorerBarGroup group)
		{
			List.Remove(group);
		}

		public bool Contains(ExplorerBarGroup group)
		{
			return List.Contains(group);
		}

		public int IndexOf(ExplorerBarGroup group)
		{
			return List.IndexOf(group);
		}

		/// <summary>
		/// Keeps each group's index equal to its position. Inserting C at 0 into [A, B] gives C 0,
		/// A 1, B 2.
		/// </summary>
		private void Reindex()
		{
			for (int i = 0; i < InnerList.Count; i++)
				((ExplorerBarGroup)InnerList[i]).index = i;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			ExplorerBarGroup group = (ExplorerBarGroup)value;
			// The group is attached before the owner is asked to place its container controls.
			group.groupCollection = this;
			this.Reindex();
			if (group.Container)
				owner.SetGroupContainerControl(group);
			// Items added while the group had no ExplorerBar skipped this step in the item
			// collection, so it is done here once the group joins a bar.
			foreach (ExplorerBarItem item in group.Items)
			{
				if (item.Container)
					owner.SetItemContainerControl(item);
			}
			// Runs once per group, so AddRange of n groups relays out n times.
			owner.clearListBox();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			ExplorerBarGroup group = (ExplorerBarGroup)value;
			this.Detach(group);
			this.Reindex();
			owner.clearListBox();
		}

		/// <summary>
		/// Runs before the list is emptied, so InnerList still holds every group to detach.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ExplorerBarGroup group in InnerList)
				this.Detach(group);
		}

		protected override void OnClearComplete()
		{
			owner.clearListBox();
		}

		private void Detach(ExplorerBarGroup group)
		{
			// Containers are hidden, not disposed, so they can be shown again if the group is
			// added back.
			if (group.ContainerControl != null)
				group.ContainerControl.Visible = false;
			foreach (ExplorerBarItem item in group.Items)
			{
				if (item.ContainerControl != null)
					item.ContainerControl.Visible = false;
			}
			group.groupCollection = null;
		}

		string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return true; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddList(this, "Group");
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			reader.ReadList(this, typeof(ExplorerBarGroup));
		}
	}
}
