using System;
using System.Collections;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The panels of the manager or of a group. Each change asks the holder first and tells it
	/// after; unless the panel is being moved by the layout code (flc), its layout node follows.
	/// </summary>
	public class UIPanelCollection : IEnumerable
	{
		private IPanelOwner owner;

		private bool topLevel;

		private ArrayList items;

		internal UIPanelCollection(IPanelOwner owner, bool topLevel)
		{
			this.owner = owner;
			// topLevel is true only for the manager's own collection; a group passes false, so
			// Remove keeps PanelManager on the panel only for top-level panels.
			this.topLevel = topLevel;
			this.items = new ArrayList();
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public UIPanelBase this[int index]
		{
			get
			{
				return (UIPanelBase)this.items[index];
			}
		}

		public UIPanelBase this[string name]
		{
			get
			{
				foreach (UIPanelBase panel in this.items)
				{
					if (string.Compare(panel.Name, name, true) == 0)
					{
						return panel;
					}
				}
				return null;
			}
		}

		public bool Contains(UIPanelBase panel)
		{
			return this.items.Contains(panel);
		}

		public int IndexOf(UIPanelBase panel)
		{
			return this.items.IndexOf(panel);
		}

		public void Add(UIPanelBase panel)
		{
			this.Insert(this.items.Count, panel);
		}

		public void AddRange(UIPanelBase[] panels)
		{
			foreach (UIPanelBase panel in panels)
			{
				this.Add(panel);
			}
		}

		public void Insert(int index, UIPanelBase panel)
		{
			if (panel == null)
			{
				throw new ArgumentNullException();
			}
			// A panel already held here is only moved: the owner's add hooks never run for it.
			if (this.items.Contains(panel))
			{
				this.SetPanelIndex(panel, index);
				return;
			}
			if (!this.owner.OnPanelAdd(panel, index))
			{
				return;
			}
			IPanelOwner oldOwner = panel.al();
			if (oldOwner != null && oldOwner != this.owner)
			{
				// flc is set so the old owner's Remove leaves the panel's layout node in place;
				// the saved value is put back so an outer caller's flag survives.
				bool moving = panel.flc;
				panel.flc = true;
				oldOwner.Panels.Remove(panel);
				panel.flc = moving;
			}
			// Any out-of-range index appends, e.g. -1 or 9 with 5 panels inserts at 5.
			if (index < 0 || index > this.items.Count)
			{
				index = this.items.Count;
			}
			this.items.Insert(index, panel);
			if (!panel.flc)
			{
				PanelDockState state = panel.g();
				// Inside a group the panel takes the group's dock state before its layout node is
				// placed, so the node goes under the group's info for that state.
				if (this.owner is UIPanelBase)
				{
					state = ((UIPanelBase)this.owner).g();
					panel.flc = true;
					panel.b(state);
					panel.flc = false;
				}
				PanelLayoutInfo info = panel.an();
				PanelLayoutInfo parentInfo = this.owner.GetPanelInfo(state);
				if (info.Parent != parentInfo)
				{
					info.Parent = parentInfo;
				}
				if (parentInfo != null)
				{
					// The layout node takes the same index as the panel in this collection.
					parentInfo.Panels.Move(index, info);
				}
			}
			panel.b(this.owner);
			this.owner.OnPanelAdded(panel);
		}

		public void Remove(UIPanelBase panel)
		{
			if (!this.items.Contains(panel))
			{
				return;
			}
			if (!this.owner.OnPanelRemove(panel))
			{
				return;
			}
			this.items.Remove(panel);
			if (!panel.flc)
			{
				PanelLayoutInfo info = panel.an();
				// The node is detached only while it still hangs under this owner's info for the
				// panel's current state.
				if (info.Parent != null && info.Parent == this.owner.GetPanelInfo(panel.g()))
				{
					info.Parent = null;
				}
			}
			if (this.topLevel)
			{
				// The manager is stored on the panel before its owner is cleared below.
				panel.panelManager = this.owner.PanelManager;
			}
			panel.b((IPanelOwner)null);
			this.owner.OnPanelRemoved(panel);
		}

		public void Clear()
		{
			// Runs backwards so each removal leaves the unvisited indexes intact; a removal the
			// owner refuses leaves that panel in place.
			for (int i = this.items.Count - 1; i >= 0; i--)
			{
				this.Remove((UIPanelBase)this.items[i]);
			}
		}

		/// <summary>
		/// Moves a panel to another place in the collection.
		/// </summary>
		public void SetPanelIndex(UIPanelBase panel, int index)
		{
			int oldIndex = this.items.IndexOf(panel);
			if (oldIndex == -1)
			{
				return;
			}
			// Unlike Insert, Count is not valid here; out of range moves to the last slot, e.g. 9
			// with 4 panels gives 3.
			if (index < 0 || index >= this.items.Count)
			{
				index = this.items.Count - 1;
			}
			// No hooks run when the panel is already there.
			if (oldIndex == index || !this.owner.OnPanelMove(panel, index))
			{
				return;
			}
			this.items.RemoveAt(oldIndex);
			this.items.Insert(index, panel);
			this.owner.OnPanelMoved(panel);
		}

		/// <summary>
		/// Puts newPanel in the place of oldPanel.
		/// </summary>
		internal void a(UIPanelBase oldPanel, UIPanelBase newPanel)
		{
			int index = this.items.IndexOf(oldPanel);
			if (index == -1)
			{
				return;
			}
			IPanelOwner newOwner = newPanel.al();
			if (newOwner != null && newOwner != this.owner)
			{
				bool moving = newPanel.flc;
				newPanel.flc = true;
				newOwner.Panels.Remove(newPanel);
				newPanel.flc = moving;
			}
			// Read again because the removal above runs the other owner's hooks.
			index = this.items.IndexOf(oldPanel);
			this.items[index] = newPanel;
			newPanel.TakePlaceOf(oldPanel);
			oldPanel.b((IPanelOwner)null);
			newPanel.b(this.owner);
			this.owner.OnPanelAdded(newPanel);
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy, so callers may add or remove panels while looping.
			return ((ArrayList)this.items.Clone()).GetEnumerator();
		}
	}
}
