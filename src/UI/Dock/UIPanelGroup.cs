using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// A group of panels shown as tiles or tabs; its layout (PanelGroupLayout) follows GroupStyle.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class UIPanelGroup : UIPanelBase, IPanelOwner
	{
		private UIPanelCollection panels;

		private bool staticGroup;

		private PanelGroupStyle groupStyle = PanelGroupStyle.HorizontalTiles;

		private PanelGroupLayout layout;

		private int layoutSuspendCount;

		private Guid loadedSelectedId;

		public UIPanelGroup()
		{
			// false: a group's removals leave the panel's PanelManager as it is.
			this.panels = new UIPanelCollection(this, false);
			this.layout = this.CreateLayout();
			this.Size = new Size(200, 200);
		}

		public UIPanelGroup(Guid id) : this()
		{
			this.Id = id;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelCollection Panels
		{
			get
			{
				return this.panels;
			}
		}

		[DefaultValue(false)]
		public bool StaticGroup
		{
			get
			{
				return this.staticGroup;
			}
			set
			{
				this.staticGroup = value;
				// Kept on both the docked and floating layout nodes, so the flag holds in either
				// state.
				this.dockedInfo.StaticGroup = value;
				this.floatingInfo.StaticGroup = value;
			}
		}

		[DefaultValue(PanelGroupStyle.HorizontalTiles)]
		public PanelGroupStyle GroupStyle
		{
			get
			{
				return this.groupStyle;
			}
			set
			{
				if (!Enum.IsDefined(typeof(PanelGroupStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				// Both nodes are updated even when the style is unchanged; the layout is rebuilt
				// only on a change.
				this.dockedInfo.GroupStyle = value;
				this.floatingInfo.GroupStyle = value;
				if (this.groupStyle != value)
				{
					// Read from the old layout before it is replaced, then handed to the new one.
					UIPanelBase selected = this.SelectedPanel;
					this.groupStyle = value;
					this.layout = this.CreateLayout();
					if (selected != null)
					{
						this.layout.a(selected);
					}
					this.S();
				}
			}
		}

		private PanelGroupLayout CreateLayout()
		{
			switch (this.groupStyle)
			{
			case PanelGroupStyle.HorizontalTiles:
				return new TileGroupLayout(this, TileGroupLayout.TileOrientation.Horizontal);
			case PanelGroupStyle.VerticalTiles:
				return new TileGroupLayout(this, TileGroupLayout.TileOrientation.Vertical);
			case PanelGroupStyle.ToolWindow:
				return new ToolWindowGroupLayout(this);
			}
			// Any other style falls back to the tabbed document layout.
			return new TabbedDocumentGroupLayout(this);
		}

		internal PanelGroupLayout ah()
		{
			return this.layout;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelBase SelectedPanel
		{
			get
			{
				return this.layout.a();
			}
			set
			{
				// null clears the selection; any other panel must belong to this group.
				if (value != null && !this.panels.Contains(value))
				{
					throw new ArgumentException();
				}
				this.layout.a(value);
				this.S();
			}
		}

		/// <summary>
		/// The tab of the selected panel (the first one when none is selected).
		/// </summary>
		internal PanelButton ActiveTab
		{
			get
			{
				UIPanelBase panel = this.SelectedPanel;
				if (panel == null && this.panels.Count > 0)
				{
					panel = this.panels[0];
				}
				if (panel == null)
				{
					return null;
				}
				return new PanelButton(panel);
			}
		}

		public void SuspendGroupLayout()
		{
			this.layoutSuspendCount++;
		}

		public void ResumeGroupLayout()
		{
			// Extra resumes stop at zero; layout is reapplied on every call that leaves the count
			// at zero.
			if (this.layoutSuspendCount > 0)
			{
				this.layoutSuspendCount--;
			}
			if (this.layoutSuspendCount == 0)
			{
				// A loaded layout's selected panel is selected again once the group holds its panels.
				foreach (UIPanelBase panel in this.panels)
				{
					if (panel.Id == this.loadedSelectedId)
					{
						this.layout.a(panel);
					}
				}
				// Cleared so later resumes do not reselect it.
				this.loadedSelectedId = Guid.Empty;
				this.S();
			}
		}

		internal override string CaptionText
		{
			get
			{
				if (this.layout.IsTab && this.SelectedPanel != null)
				{
					return this.SelectedPanel.Text;
				}
				return this.Text;
			}
		}

		internal override bool D()
		{
			return this.CaptionVisible && this.layout != null && this.layout.IsTab && !this.layout.TreatChildPanelTextAsButton();
		}

		internal override bool HasOwnCaption()
		{
			return this.layout != null && this.layout.HasCaption;
		}

		internal override Size GetMinimumSize()
		{
			Size size = this.layout.MinimumSize;
			int extra = this.HasOwnCaption() ? this.d() : 0;
			// Clamped to 20x20 before the caption is added, e.g. layout 10x50 with caption 18
			// gives 20x68.
			return new Size(Math.Max(size.Width, 20), Math.Max(size.Height, 20) + extra);
		}

		internal override Size GetMaximumSize()
		{
			return this.layout.MaximumSize;
		}

		internal override void LayoutContent()
		{
			if (this.layoutSuspendCount == 0 && this.layout != null)
			{
				this.layout.c();
				// finally makes b() run after c() even if the refresh throws.
				try
				{
					this.layout.RefreshGroupLayout();
				}
				finally
				{
					this.layout.b();
				}
			}
		}

		internal override void PaintContent(PaintEventArgs e, PanelPainter painter)
		{
			this.layout.ProcessPaint(e);
		}

		internal override void OnContentMouseDown(MouseEventArgs e)
		{
			this.layout.ProcessMouseDown(e);
		}

		internal override void OnContentMouseMove(MouseEventArgs e)
		{
			this.layout.ProcessMouseMove(e);
		}

		internal override void OnContentMouseUp(MouseEventArgs e)
		{
			this.layout.ProcessMouseUp(e);
		}

		internal override Cursor GetContentCursor(Point pt)
		{
			return this.layout.GetCursor(pt);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			// The base event is raised only when the layout reports the double click as unhandled
			// by it.
			if (this.layout.ProcessDoubleClick())
			{
				base.OnDoubleClick(e);
			}
		}

		internal override PanelDropInfo GetDropInfo(UIPanelBase panel, Point screenPoint)
		{
			PanelDropInfo dropInfo = this.layout.GetDropInfo(panel, screenPoint);
			if (dropInfo != null)
			{
				return dropInfo;
			}
			// When the layout claims no drop, the visible child under the point decides.
			foreach (UIPanelBase child in this.layout.ff())
			{
				Rectangle bounds = child.ClientRectangle;
				bounds.Location = child.PointToScreen(bounds.Location);
				if (bounds.Contains(screenPoint) && child.Visible)
				{
					return child.GetDropInfo(panel, screenPoint);
				}
			}
			return base.GetDropInfo(panel, screenPoint);
		}

		internal override void SerializeMore(JanusLayoutWriter writer)
		{
			writer.AddValue(bm.a("\u001D(5/*\t.#6?"), this.groupStyle);
			// StaticGroup is written only when true; reading defaults it to false.
			if (this.staticGroup)
			{
				writer.AddValue("StaticGroup", this.staticGroup);
			}
			if (this.SelectedPanel != null)
			{
				writer.AddValue("SelectedPanel", this.SelectedPanel.Id);
			}
		}

		internal override void DeserializeMore(JanusLayoutReader reader)
		{
			this.GroupStyle = (PanelGroupStyle)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u001D(5/*\t.#6?"), typeof(PanelGroupStyle), PanelGroupStyle.HorizontalTiles);
			this.StaticGroup = (bool)JanusLayoutReader.GetPropertyValue(reader, "StaticGroup", typeof(bool), false);
			// Only stored here; ResumeGroupLayout applies it once the panels are present.
			this.loadedSelectedId = (Guid)JanusLayoutReader.GetPropertyValue(reader, "SelectedPanel", typeof(Guid), Guid.Empty);
		}

		#region IPanelOwner

		PanelLayoutInfo IPanelOwner.GetPanelInfo(PanelDockState dockState)
		{
			// Floating uses the floating node; every other state shares the docked node.
			if (dockState == PanelDockState.Floating)
			{
				return this.floatingInfo;
			}
			return this.dockedInfo;
		}

		bool IPanelOwner.OnPanelAdd(UIPanelBase panel, int index)
		{
			// A group can never be added to itself.
			return panel != this;
		}

		void IPanelOwner.OnPanelAdded(UIPanelBase panel)
		{
			bool moving = panel.flc;
			panel.flc = true;
			// The panel takes the group's dock state under flc so its layout node is not moved
			// again.
			panel.b(this.g());
			panel.flc = moving;
			// A child may auto-hide only while the group does.
			if (panel.AutoHide && !this.AutoHide)
			{
				panel.flc = true;
				panel.AutoHide = false;
				panel.flc = moving;
			}
			// The first panel added to an empty selection becomes selected.
			if (this.SelectedPanel == null)
			{
				this.layout.a(panel);
			}
			if (panel.am() <= 0)
			{
				// A new tile gets the average of the tiles in ff(), e.g. sizes 100, 150, 50 over 3
				// give 100; at least 1, or 100 when ff() is empty.
				panel.a(this.layout.ff().Count > 0 ? Math.Max(1, this.GetTileTotal() / this.layout.ff().Count) : 100);
			}
			if (this.PanelManager != null)
			{
				this.PanelManager.z();
			}
			this.S();
		}

		private int GetTileTotal()
		{
			int total = 0;
			foreach (UIPanelBase panel in this.layout.ff())
			{
				if (panel.am() > 0)
				{
					total += panel.am();
				}
			}
			// With no sized tiles the total is taken as 100.
			if (total == 0)
			{
				total = 100;
			}
			return total;
		}

		bool IPanelOwner.OnPanelMove(UIPanelBase panel, int index)
		{
			return true;
		}

		void IPanelOwner.OnPanelMoved(UIPanelBase panel)
		{
			this.S();
		}

		bool IPanelOwner.OnPanelRemove(UIPanelBase panel)
		{
			return true;
		}

		void IPanelOwner.OnPanelRemoved(UIPanelBase panel)
		{
			// Removing the selected panel selects the first panel in ff(), or none when it is
			// empty.
			if (this.SelectedPanel == panel)
			{
				this.layout.a(this.layout.ff().Count > 0 ? (UIPanelBase)this.layout.ff()[0] : null);
			}
			if (this.PanelManager != null)
			{
				this.PanelManager.z();
			}
			this.S();
		}

		UIPanelManager IPanelOwner.PanelManager
		{
			get
			{
				return this.PanelManager;
			}
		}

		UIPanelCollection IPanelOwner.Panels
		{
			get
			{
				return this.panels;
			}
		}

		Guid IPanelOwner.Id
		{
			get
			{
				return this.Id;
			}
		}

		void IPanelOwner.InvalidateLayout()
		{
			this.S();
		}

		#endregion
	}
}
