using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The layout of a panel group: places the group's child panels, answers the hit tests and
	/// the button clicks the group hands on. TileGroupLayout, TabbedDocumentGroupLayout and
	/// ToolWindowGroupLayout override it.
	/// </summary>
	internal class PanelGroupLayout
	{
		internal UIPanelGroup panelGroup;

		private UIPanelBase activePanel;

		private int suspendCount;

		internal PanelGroupLayout(UIPanelGroup group)
		{
			this.panelGroup = group;
		}

		/// <summary>
		/// The group's panels that are not closed, in their order.
		/// </summary>
		internal ArrayList ff()
		{
			ArrayList list = new ArrayList();
			foreach (UIPanelBase panel in this.panelGroup.Panels)
			{
				if (!panel.Closed)
				{
					list.Add(panel);
				}
			}
			return list;
		}

		internal UIPanelBase a()
		{
			return this.activePanel;
		}

		/// <summary>
		/// Setting the panel that is already active does nothing, so no events fire. The changing
		/// event can cancel before the field changes. The events are raised only for a non-null
		/// panel, with a manager and with flc false, so clearing to null never raises them.
		/// </summary>
		internal void a(UIPanelBase panel)
		{
			if (this.activePanel != panel)
			{
				if (panel != null && this.panelGroup.PanelManager != null && !this.panelGroup.flc)
				{
					GroupSelectedPanelChangingEventArgs changing = new GroupSelectedPanelChangingEventArgs(this.panelGroup, panel);
					this.panelGroup.PanelManager.a(changing);
					if (changing.Cancel)
					{
						return;
					}
				}
				this.activePanel = panel;
				// The base OnSelectedPanelChanged activates only when passed true, so this only
				// refreshes. Overrides run before the changed event is raised.
				this.OnSelectedPanelChanged(false);
				if (panel != null && this.panelGroup.PanelManager != null && !this.panelGroup.flc)
				{
					this.panelGroup.PanelManager.a(new GroupSelectedPanelChangedEventArgs(this.panelGroup, panel));
				}
			}
		}

		/// <summary>
		/// While suspended, a child's resize does not rebalance the tiles.
		/// </summary>
		internal void c()
		{
			// Calls nest: each c() needs a matching b() before IsSuspended turns false.
			this.suspendCount++;
		}

		internal void b()
		{
			// Extra b() calls are ignored, so the count never goes below zero.
			if (this.suspendCount > 0)
			{
				this.suspendCount--;
			}
		}

		internal bool IsSuspended
		{
			get
			{
				return this.suspendCount > 0;
			}
		}

		internal Rectangle DisplayRectangle
		{
			get
			{
				return this.panelGroup.GetInnerRectangle();
			}
		}

		internal virtual void RefreshGroupLayout()
		{
			// The base layout gives every open panel the whole inner rectangle. Closed panels keep
			// whatever bounds they had.
			Rectangle rect = this.DisplayRectangle;
			foreach (UIPanelBase panel in this.ff())
			{
				panel.Bounds = rect;
			}
		}

		internal virtual void OnPanelResize(UIPanelBase panel)
		{
		}

		internal virtual void OnSelectedPanelChanged(bool activate)
		{
			if (activate && this.activePanel != null)
			{
				this.activePanel.Activate();
			}
		}

		internal virtual BorderEdges GetChildPanelEdges(UIPanelBase panel)
		{
			return BorderEdges.None;
		}

		internal virtual Size MinimumSize
		{
			get
			{
				return new Size(-1, -1);
			}
		}

		internal virtual Size MaximumSize
		{
			get
			{
				return Size.Empty;
			}
		}

		internal virtual bool AcceptsGroups
		{
			get
			{
				return false;
			}
		}

		internal virtual bool IsTab
		{
			get
			{
				return true;
			}
		}

		internal virtual bool HasCaption
		{
			get
			{
				return this.panelGroup.D();
			}
		}

		internal virtual Cursor GetCursor(Point pt)
		{
			return Cursors.Default;
		}

		internal virtual PanelDropInfo GetDropInfo(UIPanelBase panel, Point screenPoint)
		{
			return null;
		}

		internal virtual void ProcessChildDropInfo(PanelDropInfo dropInfo)
		{
		}

		internal virtual Rectangle GetNewTabBounds()
		{
			return Rectangle.Empty;
		}

		internal virtual bool ShouldDragGroup()
		{
			return false;
		}

		internal virtual bool ProcessMouseDown(MouseEventArgs e)
		{
			return true;
		}

		internal virtual bool ProcessMouseMove(MouseEventArgs e)
		{
			return true;
		}

		internal virtual bool ProcessMouseUp(MouseEventArgs e)
		{
			return true;
		}

		internal virtual bool ProcessDoubleClick()
		{
			return true;
		}

		internal virtual void ProcessPaint(PaintEventArgs e)
		{
		}

		internal virtual bool ProcessCaptionDoubleClick(UIPanelBase panel)
		{
			return false;
		}

		internal virtual bool ProcessCloseButtonClick(UIPanelBase panel)
		{
			return false;
		}

		internal virtual bool ProcessAutoHideButtonClick(UIPanelBase panel)
		{
			return false;
		}

		internal virtual bool ProcessCaptionButtonDown(UIPanelBase panel, Rectangle buttonBounds)
		{
			return false;
		}

		internal virtual bool PaintChildCaptionBar(Graphics g, PanelCaption captionBar)
		{
			return false;
		}

		internal virtual bool TreatChildPanelTextAsButton()
		{
			return false;
		}
	}
}
