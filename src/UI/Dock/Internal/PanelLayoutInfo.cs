/*
 * Builds a tree of saved panel layout entries, each keyed by a panel Guid, and reads and writes it
 * through IJanusXmlLayoutsSupport. PanelLayoutInfo holds one entry's placement and its children.
 * PanelLayoutInfoCollection holds the children and keeps each child's parent field in step with
 * its membership through CanAdopt, Adopt and Release. Visible changes climb to the parent, and
 * Normalize collapses non-static groups that have zero or one child. Serialize writes only values
 * that differ from the defaults Deserialize falls back to.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.UI;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock.Internal
{
	internal partial class PanelLayoutInfo : IJanusXmlLayoutsSupport
	{
		/// <summary>
		/// Read through DockState, which takes the value from the top of the parent chain, so only
		/// the topmost node's own field has effect.
		/// </summary>
		internal PanelDockState dockState;
		private bool visible;
		private Guid id;
		private bool isGroup;
		private bool staticGroup;
		private PanelDockStyle dockStyle;
		private Point location;
		private Size size;
		private int relativeSize;

		internal PanelLayoutInfo parent;
		private PanelLayoutInfoCollection panels;
		private PanelGroupStyle groupStyle;

		private PanelDockState DockState
		{
			get
			{
				if (parent != null)
					return parent.DockState;
				return dockState;
			}
		}

		/// <summary>
		/// Copies placement and group fields only; id, visibility, the static flag, parent and
		/// children stay as they are on the target.
		/// </summary>
		internal void CopyTo(PanelLayoutInfo other)
		{
			other.dockStyle						= dockStyle;
			other.location						= location;
			other.groupStyle					= groupStyle;
			other.isGroup						= isGroup;
			other.size							= size;
			other.relativeSize					= relativeSize;
		}

		internal PanelLayoutInfo(Guid id)
		{
			Initialize();
			this.id				= id;
		}

		internal PanelLayoutInfo(UIPanelBase panel)
		{
			Initialize();
			if (panel != null)
			{
				id = panel.Id;
				if (panel is UIPanelGroup)
				{
					isGroup = true;
					staticGroup = ((UIPanelGroup)panel).StaticGroup;
				}
			}
		}
		internal int RelativeSize
		{
			get
			{
				return relativeSize;
			}
			set
			{
				relativeSize					= value;
			}
		}

		internal bool StaticGroup
		{
			get
			{
				return staticGroup;
			}
			set
			{
				staticGroup						= value;
			}
		}
		internal Guid Id
		{
			get
			{
				return id;
			}
			set
			{
				id								= value;
			}
		}
		internal Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size							= value;
			}
		}
		internal PanelLayoutInfo Root
		{
			get
			{
				PanelLayoutInfo panel			= this;
				// The climb stops below a parent whose id is Guid.Empty, so that parent is never
				// returned as the root.
				while (panel.Parent != null && panel.Parent.id != Guid.Empty)
					panel						= panel.Parent;
				return panel;
			}
		}

		/// <summary>
		/// Returns the node on this chain (possibly this) whose parent is parentPanel; if
		/// parentPanel is not on the chain, the top of the chain is returned.
		/// </summary>
		internal PanelLayoutInfo GetAncestorBelow(PanelLayoutInfo parentPanel)
		{
			PanelLayoutInfo panel				= this;
			while (panel.Parent != null && panel.Parent != parentPanel)
				panel							= panel.Parent;
			return panel;
		}

		internal void NormalizeChildren()
		{
			// Runs backwards because a child's Normalize can remove or replace that child in this
			// list.
			for (int i = panels.Count - 1; i >= 0; i--)
				panels[i].Normalize();
		}

		internal bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				// Only a real change propagates, and only to a parent with a non-empty id; that
				// parent recomputes its own flag and may pass the change further up.
				if (visible != value)
				{
					visible						= value;
					if (parent != null && parent.id != Guid.Empty)
						parent.UpdateVisibility();
				}
			}
		}

		internal void UpdateVisibility()
		{
			// A node with no children keeps its flag. Otherwise it is visible when at least one
			// child is, and setting it through Visible carries the change upward.
			if (panels.Count <= 0)
				return;
			foreach (PanelLayoutInfo panel in panels)
				if (panel.Visible)
				{
					this.Visible = true;
					return;
				}
			this.Visible = false;
		}

		internal int GetVisibleCount()
		{
			int count							= 0;
			// Reads the field directly, so it counts the stored flags without side effects.
			foreach (PanelLayoutInfo panel in panels)
				if (panel.visible)
					count++;
			return count;
		}

		internal void Normalize() 
		{
			// Static groups and plain panels are left unchanged. Children are normalized first, so
			// a group left empty after its children collapse is caught here.
			if (isGroup && !staticGroup)
			{
				for (int i = panels.Count - 1; i >= 0; i--)
					panels[i].Normalize();

				if (panels.Count == 0)
				{
					// An empty group removes itself from its parent.
					this.Parent = null;
					return;
				}
				if (panels.Count == 1)
				{
					// A one-child group hands its own placement to the child and puts that child
					// at its own index in the parent's list, which releases the group.
					panels[0].dockStyle		= dockStyle;
					panels[0].location		= location;
					panels[0].size			= size;
					panels[0].relativeSize	= relativeSize;
					this.Parent.panels.Replace(this, panels[0]);
				}
			}
		}

		internal bool IsGroup
		{
			get
			{
				return isGroup;
			}
			set
			{
				isGroup							= value;
			}
		}
		internal PanelDockStyle DockStyle
		{
			get
			{
				return dockStyle;
			}
			set
			{
				dockStyle						= value;
			}
		}
		internal Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location						= value;
			}
		}
		internal PanelGroupStyle GroupStyle
		{
			get
			{
				return groupStyle;
			}
			set
			{
				groupStyle						= value;
			}
		}

		internal PanelLayoutInfo Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// The removal releases this node and the add adopts it, so the parent field is set
				// through the collections rather than here.
				if (value != parent)
				{
					if (parent != null)
						parent.panels.Remove(this);
					if (value != null)
						value.panels.Add(this);
				}
			}
		}
		internal PanelLayoutInfoCollection Panels
		{
			get
			{
				return panels;
			}
		}

		internal bool IsParentOf(PanelLayoutInfo child)
		{
			if (child.parent == this)
				return true;
			return false;
		}

		/// <summary>
		/// Detaches the panel from any current parent first, so adopting moves it instead of
		/// sharing it; returns false only when this is already its parent.
		/// </summary>
		internal bool CanAdopt(PanelLayoutInfo panel)
		{
			if (panel.parent == this)
				return false;
			if (panel.Parent != null)
				panel.Parent = null;
			return panel.Parent == null;
		}

		internal void Adopt(PanelLayoutInfo panel)
		{
			panel.parent						= this;
		}

		internal void Release(PanelLayoutInfo panel)
		{
			panel.parent						= null;
			// -1 marks the relative size as unset, and Serialize skips it.
			panel.relativeSize					= -1;
		}

		internal PanelLayoutInfo Find(Guid guid)
		{
			if (guid == id)
				return this;
			// Searches the whole subtree depth-first and returns null when nothing matches.
			return panels[guid];
		}

		#region IJanusXmlLayoutsSupport Members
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
				return false;
			}
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// Each default matches what Serialize leaves out: empty id, Left dock, (-1,-1)
			// location and size, HorizontalTiles, -1 relative size, visible true, and not a group.
			id									= (Guid)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0013>"), typeof(Guid), Guid.Empty);
			dockStyle							= (PanelDockStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001E591\t.#6?"), typeof(PanelDockStyle), PanelDockStyle.Left);
			location							= (Point)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001659;.354"), typeof(Point), new Point(-1, -1));
			groupStyle							= (PanelGroupStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001D(5/*\t.#6?"), typeof(PanelGroupStyle), PanelGroupStyle.HorizontalTiles);
			isGroup								= (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0013)\u001D(5/*"), typeof(bool), false);
			size								= (Size)JanusLayoutReader.GetPropertyValue(reader, bm.a("\t3 ?"), typeof(Size), new Size(-1, -1));
			relativeSize						= (int)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u000E36?\t3 ?"), typeof(int), -1);
			// The child list is rebuilt here, so children held before reading are dropped.
			panels = new PanelLayoutInfoCollection(this);

			visible								= (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0013)\u0019/((?4."), typeof(bool), true);
			staticGroup							= (bool)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0013)\t.;.39"), typeof(bool), false);

			PropertyValue arrayValue	= reader[bm.a("\n;4?6)")];
			if (arrayValue != null)
				arrayValue.DeserializeObject(panels);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			info.AddValue(bm.a("\u0013>"), id);
			if (isGroup)
			{
				info.AddValue(bm.a("\u0013)\u001D(5/*"), isGroup);
		
				if (groupStyle != PanelGroupStyle.HorizontalTiles)
					info.AddValue(bm.a("\u001D(5/*\t.#6?"), groupStyle);
			}

			if (staticGroup)
				info.AddValue(bm.a("\u0013)\t.;.39"), staticGroup);

			// Only a root writes absolute placement: its dock style when docked, its location
			// otherwise, and always its size. A child writes just its relative size. Values that
			// are skipped fall back to Deserialize's defaults.
			if (this.Root == this)
			{
				if (this.DockState == PanelDockState.Docked)
				{
					if (dockStyle != PanelDockStyle.Left)
						info.AddValue(bm.a("\u001E591\t.#6?"), dockStyle);
				}
				else
				{
					if (location != new Point(-1, -1))
						info.AddValue(bm.a("\u001659;.354"), location);
				}
				info.AddValue(bm.a("\t3 ?"), size);
			}
			else if (relativeSize != -1)
				info.AddValue(bm.a("\u000E36?\t3 ?"), relativeSize);

			if (panels.Count > 0)
				info.AddValue(bm.a("\n;4?6)"), panels);

			if (!visible)
				info.AddValue(bm.a("\u0013)\u0019/((?4."), visible);
		}
		#endregion
	}

	internal class PanelLayoutInfoCollection : IEnumerable, IJanusXmlLayoutsSupport
	{
		private PanelLayoutInfo owner;
		private ArrayList items;

		internal PanelLayoutInfoCollection(PanelLayoutInfo owner)
		{
			this.owner							= owner;
			items								= new ArrayList();
		}
		/// <summary>
		/// Does nothing when oldValue is absent. Otherwise oldValue is released (relative size -1),
		/// and value takes its index unless value is already in this list.
		/// </summary>
		internal void Replace(PanelLayoutInfo oldValue, PanelLayoutInfo value)
		{
			int index							= items.IndexOf(oldValue);
			if (index >= 0)
			{
				this.Remove(oldValue);

				if (!items.Contains(value))
				{
					items.Insert(index, value);
					owner.Adopt(value);
				}
			}
		}

		internal void Add(PanelLayoutInfo panel)
		{
			// A panel already in the list is only adopted again; a new one is detached from its
			// old parent before it is added.
			if (!items.Contains(panel))
			{
				if (!owner.CanAdopt(panel))
					return;
				items.Add(panel);
			}
			owner.Adopt(panel);
		}

		internal void Insert(int index, PanelLayoutInfo panel)
		{
			if (!items.Contains(panel))
			{
				if (!owner.CanAdopt(panel))
					return;
				items.Insert(index, panel);
			}
			owner.Adopt(panel);
		}

		internal void Move(int index, PanelLayoutInfo panel)
		{
			// index is checked against the count after the removal, and -1 or any larger index
			// appends. The parent link is not touched.
			items.Remove(panel);
			if ((index > this.Count) || (index == -1))
				index = this.Count;

			items.Insert(index, panel);
		}

		internal void Remove(PanelLayoutInfo panel)
		{
			// Removes a panel only when its parent field points at the owner.
			if (!owner.IsParentOf(panel))
				return;
			items.Remove(panel);
			owner.Release(panel);
		}
		internal int Count
		{
			get
			{
				return items.Count;
			}
		}

		internal PanelLayoutInfo this[Guid guid]
		{
			get
			{
				foreach (PanelLayoutInfo panel in items)
				{
					PanelLayoutInfo childPanel	= panel.Find(guid);
					if (childPanel != null)
						return childPanel;
				}
				return null;
			}
		}

		internal PanelLayoutInfo this[int index]
		{
			get
			{
				return (PanelLayoutInfo)items[index];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		internal int GetVisibleIndex(Guid guid)
		{
			int dockedPositionIndex				= 0;
			for (int i = 0; i < items.Count; i++)
			{
				PanelLayoutInfo childPanel		= this[i];
				if (childPanel.Visible)
				{
					if (childPanel.Id == guid)
						return dockedPositionIndex;
					dockedPositionIndex++;
				}
			}
			return -1;
		}

		internal void SetVisibleIndex(Guid guid, int dockedPositionIndex)
		{
			int oldIndex						= this.GetVisibleIndex(guid);
			// Hidden or absent panels, and moves to the slot the panel already holds, are ignored.
			if (oldIndex == -1 || oldIndex == dockedPositionIndex)
				return;
			
			PanelLayoutInfo panel				= this[guid];
			this.items.Remove(panel);

			if (dockedPositionIndex == 0)
			{
				this.items.Insert(0, panel);
				return;
			}

			// The panel goes in front of the visible item now at the target position, so hidden
			// items before that item stay before it. Example: for [A, B hidden, C, D], moving D to
			// 1 removes D, skips B, finds C as visible 1 at index 2, and gives [A, B, D, C]. A
			// target past the last visible item appends the panel.
			int newIndex						= 0;
			for (int i = 0; i < items.Count; i++)
			{
				PanelLayoutInfo childPanel		= this[i];
				if (childPanel.Visible)
				{
					if (dockedPositionIndex == newIndex)
					{
						this.items.Insert(i, panel);
						return;
					}
					newIndex++;
				}
			}
			this.items.Add(panel);
		}

		#region IJanusXmlLayoutsSupport Members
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

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			int i								= 0;
			// Children are stored under a fixed prefix followed by 0, 1, 2 and so on. Reading
			// stops at the first missing index, so a gap ends the list.
			PropertyValue j						= reader[bm.a("\u0013.?7") + i];
			while (j != null)
			{
				PanelLayoutInfo panel			= new PanelLayoutInfo(Guid.Empty);
				// The parent field is set directly rather than through Add, so no CanAdopt
				// detaching runs while loading.
				panel.parent					= this.owner;
				this.items.Add(panel);
				i++;

				j.DeserializeObject(panel);
				j								= reader[bm.a("\u0013.?7") + i];
			}
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			for (int i = 0; i < items.Count; i++)
				info.AddValue(bm.a("\u0013.?7") + i, items[i]);
		}
		#endregion
	}
}
