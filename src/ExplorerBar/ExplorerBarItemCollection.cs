using System;
using System.Collections;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// The items of an ExplorerBarGroup, in display order.
	/// </summary>
	public class ExplorerBarItemCollection : CollectionBase, IJanusXmlLayoutsSupport
	{
		private ExplorerBarGroup group;

		internal ExplorerBarItemCollection(ExplorerBarGroup group)
		{
			this.group = group;
		}

		internal ExplorerBarGroup getGroup()
		{
			return this.group;
		}

		public ExplorerBarItem this[int index]
		{
			get { return (ExplorerBarItem)InnerList[index]; }
		}

		public int Add(ExplorerBarItem item)
		{
			return List.Add(item);
		}

		public void AddRange(ExplorerBarItem[] items)
		{
			foreach (ExplorerBarItem item in items)
				List.Add(item);
		}

		public void Insert(int index, ExplorerBarItem item)
		{
			List.Insert(index, item);
		}

		public void Remove(ExplorerBarItem item)
		{
			List.Remove(item);
		}

		public bool Contains(ExplorerBarItem item)
		{
			return List.Contains(item);
		}

		public int IndexOf(ExplorerBarItem item)
		{
			return List.IndexOf(item);
		}

		/// <summary>Lays the control out again after an item changed.</summary>
		internal void Refresh()
		{
			if (this.group.ExplorerBar != null)
				this.group.ExplorerBar.clearListBox();
		}

		/// <summary>Lays the control out again after items changed their size or look.</summary>
		internal void InvalidateItems()
		{
			this.Refresh();
		}

		private void Reindex()
		{
			for (int i = 0; i < InnerList.Count; i++)
				((ExplorerBarItem)InnerList[i]).index = i;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			ExplorerBarItem item = (ExplorerBarItem)value;
			item.itemCollection = this;
			this.Reindex();
			// Skipped while the group has no ExplorerBar; the group collection places these
			// containers when the group is added.
			if (item.Container && item.ExplorerBar != null)
				item.ExplorerBar.SetItemContainerControl(item);
			this.InvalidateItems();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			ExplorerBarItem item = (ExplorerBarItem)value;
			// The item's index is left as it was; only the items still in the collection are
			// renumbered.
			if (item.ContainerControl != null)
				item.ContainerControl.Visible = false;
			item.itemCollection = null;
			this.Reindex();
			this.InvalidateItems();
		}

		/// <summary>
		/// Runs before the list is emptied. No reindex follows, because the list ends up empty.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ExplorerBarItem item in InnerList)
			{
				if (item.ContainerControl != null)
					item.ContainerControl.Visible = false;
				item.itemCollection = null;
			}
		}

		/// <summary>
		/// A single relayout covers the whole clear, whereas inserting or removing relays out once
		/// per item.
		/// </summary>
		protected override void OnClearComplete()
		{
			this.InvalidateItems();
		}

		string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return true; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddList(this, "Item");
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			reader.ReadList(this, typeof(ExplorerBarItem));
		}
	}
}
