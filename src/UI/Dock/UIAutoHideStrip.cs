/*
 * Shows a docked strip along one container edge with a tab for each auto-hidden panel, and opens a
 * slide-out window for a panel on click or hover. Panels join and leave through AddPanel and
 * RemovePanel. SetupPotionGroups turns them into a display list and into groups of tab
 * descriptors, and painting and hit testing both read those descriptors. Hovering a tab records it
 * as activePanel and starts a 500 ms timer, whose tick calls Activate. Activate selects the panel
 * within its group and creates a UIAutoHidePanel, kept in autoHidePanel until CloseAutoHidePanel
 * clears it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock.Internal; 

namespace Janus.Windows.UI.Dock
{
	
	[ToolboxItem(false)]
	public partial class UIAutoHideStrip:Control
	{
		private UIPanelManager panelManager;
		private AutoHideStripDock autoHideDock;
		/// <summary>
		/// Panels registered through AddPanel, in order of registration; AddPanel refuses
		/// duplicates.
		/// </summary>
		private ArrayList panels;
		/// <summary>
		/// Display list built from panels by SetupPotionGroups: open, visible entries, with an
		/// active group replaced by its open children and members of one parent group made
		/// adjacent.
		/// </summary>
		private ArrayList panels2;
		private Timer timer;
		/// <summary>
		/// The slide-out window this strip has opened, or null; while it is set, Activate does not
		/// open another.
		/// </summary>
		private UIAutoHidePanel autoHidePanel;
        /// <summary>
        /// Tab under the mouse (hover), not the selected tab; the hover timer activates it.
        /// </summary>
        private UIPanelBase activePanel;
        /// <summary>
        /// Thickness enforced by OnResize: the width for Left and Right strips, the height for Top
        /// and Bottom strips.
        /// </summary>
        int m_size;
        int points;
        /// <summary>
        /// List of PotionGroup, each a run of PotionDescriptor tabs sharing a parent group;
        /// painting and hit testing walk it in this order.
        /// </summary>
        private ArrayList descriptors;
        private Rectangle rectBackground;
        private Rectangle rectCornerA;
        private Rectangle rectCornerB;

        /// <summary>
        /// Initializes a new instance of the <see cref="UIAutoHideStrip"/> class.
        /// </summary>
        /// <param name="panelManager">The panel manager.</param>
        /// <param name="autoHideDock">The auto hide dock.</param>
		internal UIAutoHideStrip(UIPanelManager panelManager, AutoHideStripDock autoHideDock)
		{            
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.Selectable, false);

			this.panelManager = panelManager;
			this.autoHideDock = autoHideDock;
			// Maps the strip edge onto the matching DockStyle, so the control docks on the same
			// side of its container.
			switch(this.autoHideDock)
			{
				case AutoHideStripDock.Bottom :
					this.Dock = DockStyle.Bottom;
					break;
				case AutoHideStripDock.Left :
					this.Dock = DockStyle.Left;
					break;
				case AutoHideStripDock.Right :
					this.Dock = DockStyle.Right;
					break;
				case AutoHideStripDock.Top :
					this.Dock = DockStyle.Top;
					break;
			}
			this.panels = new ArrayList();
			
		}

		[Localizable(false),DefaultValue(AutoHideStripDock.Left)]
		public AutoHideStripDock AutoHideDock
		{
			get 
			{
				return this.autoHideDock;
			}
		}

		private void StartMouseLeave()
		{
			// A new timer is made for each hover; SetActivePanel ends the previous one before
			// starting another.
			timer = new System.Windows.Forms.Timer();
			timer.Interval = 500;
			timer.Tick += new System.EventHandler(this.TimerTick);
			timer.Start();
		}

		private void EndMouseLeave()
		{
			try
			{
				if (timer != null)
				{
					// The field is cleared before stopping, so a call that re-enters during
					// teardown sees no timer; errors during teardown are swallowed.
					Timer t = timer;
					timer = null;
					t.Stop();
					t.Tick -= new System.EventHandler(this.TimerTick);
					if (t != null)
					{
						((System.ComponentModel.IComponent)(t)).Dispose();
					}
				}
			}
			catch{}
		}

		private void TimerTick(object sender,System.EventArgs e)
		{
			// While a tab stays hovered, each tick activates it again, passing updateSelection as
			// false.
			if (activePanel != null)
			{
				Activate(activePanel,false);
			}
		}

		internal void CloseAutoHidePanel()
		{
			// Dropping the reference lets the next Activate open a new slide-out window.
			autoHidePanel = null;
		}

		internal void AutoHidePanelActivated(UIPanelBase panel)
		{
			// The panel argument is not used; any open slide-out window is asked to deactivate.
			if (autoHidePanel != null)
			{
				autoHidePanel.InvokeDeactivate(true);
			}
		}

		internal UIPanelBase Normalize(UIPanelBase panel)
		{
			// A panel that is the selected tab of an active, static auto-hide group stands for the
			// whole group, so the group is what gets opened and compared; any other panel, or
			// null, is returned unchanged.
			if (panel != null && panel.ParentGroup != null && panel.ParentGroup.AutoHide && panel.ParentGroup.StaticGroup && panel.ParentGroup.IsActive && panel.ParentGroup.SelectedPanel == panel)
			{
				return panel.ParentGroup;
			}
			
			return panel;
		}

		internal void Activate(UIPanelBase panel, bool updateSelection)
		{
			// Inside an auto-hide group the panel always becomes the selected tab. The branches
			// differ in one case only: the group is active, the panel was not selected, the open
			// window already shows this group and the old selection had focus; then panel.Activate
			// also runs.
			if (panel != null && panel.ParentGroup != null && panel.ParentGroup.AutoHide)
			{
                if (panel.ParentGroup.SelectedPanel != panel && panel.ParentGroup.IsActive)
                {
                    if (autoHidePanel != null && autoHidePanel.AutoHidePanel == panel.ParentGroup)
                    {
                        if (panel.ParentGroup.SelectedPanel.Focused)
                        {
                            panel.ParentGroup.SelectedPanel = panel;
                            panel.Activate();
                        }
                        else
                        {
                            panel.ParentGroup.SelectedPanel = panel;
                        }
                    }
                    else
                    {
                        panel.ParentGroup.SelectedPanel = panel;
                    }
                }
                else
                {
                    panel.ParentGroup.SelectedPanel = panel;
                }
			}
			panel = Normalize(panel);
			// The manager call is skipped only when the open window already shows the normalized
			// panel.
			if (autoHidePanel == null || autoHidePanel.AutoHidePanel != panel)
			{
				panelManager.w();
			}

			// With a window already open, nothing new is opened here.
			if (autoHidePanel == null)
			{
				// Clears the tab style on every tab of the same parent group, so only the
				// activated panel is marked.
				foreach (PotionGroup group in descriptors)
				{
					foreach (PotionDescriptor descriptor in group)
					{
						if (descriptor.Panel.ParentGroup == panel.ParentGroup)
						{
							descriptor.Panel.SetTabStyle(false);
						}
					}
				}
				panel.SetTabStyle(true);
                CalculatePotionLayout();
                // If the panel is still not its active group's selection, it is selected instead
                // of a window being opened; otherwise a new slide-out window is created and kept
                // in autoHidePanel.
                if (panel.ParentGroup != null && panel.ParentGroup.AutoHide && panel.ParentGroup.SelectedPanel != panel && panel.ParentGroup.IsActive)
                {
                    panel.ParentGroup.SelectedPanel = panel;
                }
                else
                {
                    autoHidePanel = new UIAutoHidePanel(panelManager, panel, this);
                    autoHidePanel.Show(true, updateSelection);
                }
			}
		}

		internal void HideActiveWindow()
		{
			if (autoHidePanel != null)
			{
				autoHidePanel.InvokeDeactivate(false);
			}
		}

		/// <summary>
		/// Any press ends the hover state. A left click activates the panel under the cursor
		/// directly, without waiting for the timer.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			SetActivePanel(null);
			if (e.Button == MouseButtons.Left)
			{
				// The hit test uses bounds from the last layout, so a click between tabs does
				// nothing.
				PotionDescriptor d = PanelFromPointPrivate(e.X,e.Y);
				if (d != null)
				{
					d.Panel.Activate();
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Control c = ControlHelper.GetActiveControl(this);
			// Hover tracking runs only with no button held and while the control
			// ControlHelper.GetActiveControl returns for this strip contains focus; an empty spot
			// yields null, which clears the hover.
			if (e.Button == MouseButtons.None && c != null && c.ContainsFocus)
			{
				UIPanelBase panel = PanelFromPoint(e.X,e.Y);
				SetActivePanel(panel);
			}
			
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clearing the hover also stops a running hover timer.
			SetActivePanel(null);
			
			base.OnMouseLeave (e);
		}

		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged (e);
			this.Invalidate();
		}


		/// <summary>
		/// Builds panels2 and descriptors from panels in three passes: filter and expand, cluster
		/// by parent group, then split into groups and choose each group's marked tab.
		/// </summary>
		private void SetupPotionGroups()
		{
			panels2 = new ArrayList();
			foreach (UIPanelBase panel in panels)
			{
				// Closed or invisible panels get no tab. An active group contributes its open
				// children instead of itself; an inactive group is a single tab.
				if (!panel.Closed && UIPanelManager.IsPanelVisible(panel))
				{
					if (panel is UIPanelGroup)
					{
						UIPanelGroup group = (UIPanelGroup)panel;
						if (group.IsActive)
						{
							foreach (UIPanelBase panel2 in group.Panels)
							{
								if (!panel2.Closed)
								{
									panels2.Add(panel2);
								}
							}
						}
						else
						{
							panels2.Add(panel);
						}
					}
					else
					{
						panels2.Add(panel);
					}

				}
			}

			this.descriptors = new ArrayList();

			// Walking backwards, each panel is moved to just after the nearest earlier member of
			// its parent group. Example: in [A1, X, A2], where A1 and A2 share a group, at i=2 A2
			// moves to index 1, giving [A1, A2, X]; i++ makes the loop look at index 2 again,
			// which now holds X.
			for (int i = panels2.Count - 1; i >=0 ; i--)
			{
                UIPanelBase ip = (UIPanelBase)panels2[i];
				if (ip.ParentGroup != null)
				{
					for (int j = i -1; j>=0; j--)
					{
                        UIPanelBase jp = (UIPanelBase)panels2[j];
						if (ip.ParentGroup == jp.ParentGroup)
						{
							int k = j + 1;
							if (k == i)
							{
								break;
							}
							panels2.RemoveAt(i);
							panels2.Insert(k,ip);
							i++;
							break;

						}
					}
				}
			}
			

			PotionGroup pgrp = null;
			
			for (int i = 0; i < panels2.Count ; i++)
			{
                UIPanelBase panel = (UIPanelBase)panels2[i];
				// A new group starts at the first panel, at every panel without a parent group, or
				// when the parent group changes, so each ungrouped panel gets its own group.
				if (pgrp == null || panel.ParentGroup == null || pgrp[0].Panel.ParentGroup != panel.ParentGroup)
				{
					pgrp = new PotionGroup();
					this.descriptors.Add(pgrp);
				}
				PotionDescriptor descriptor = new PotionDescriptor(panel);
				// The hovered panel's new descriptor is marked hot.
				if (panel == ActivePanel)
				{
					descriptor.Hot = true;
				}
				pgrp.Add(descriptor);
			}
			
			foreach (PotionGroup pgr in descriptors)
			{
				bool found = false;
				foreach (PotionDescriptor descriptor1 in pgr)
				{
					descriptor1.Panel.SetTabStyle(false);
				}
				if (!found)
				{
					foreach (PotionDescriptor descriptor2 in pgr)
					{
						// In each group, the tab whose panel is its parent group's ActiveTab panel
						// gets the tab style; if none matches, the last tab in the group gets it.
						if (descriptor2.Panel.ParentGroup != null && descriptor2.Panel == descriptor2.Panel.ParentGroup.ActiveTab.Panel)
						{
							descriptor2.Panel.SetTabStyle(true);
							found = true;
						}
					}
					if (!found)
					{
						pgr[pgr.Count - 1].Panel.SetTabStyle(true);
					}
				}
			}
			
		}

		private UIPanelBase ActivePanel
		{
			get
			{
				return this.activePanel;
			}
		}

		private void SetActivePanel(UIPanelBase panel)
		{
			// Only a real change does work: the old hover's timer is stopped, the new hover starts
			// a fresh 500 ms timer, and each step repaints before the tabs are laid out again.
			if (activePanel != panel)
			{
				if (activePanel != null)
				{
					EndMouseLeave();
					Invalidate();
				}

				activePanel = panel;
				if (activePanel != null)
				{
					Invalidate();
					StartMouseLeave();
				}
				CalculatePotionLayout();
			}
		}

		/// <summary>
		/// Gets a value indicating if the strip is visible.
		/// </summary>
		/// <returns>true if the control is visible, false if it is hidden.</returns>
		public bool IsVisible()
		{
			// Visible here means the strip has at least one tab, not the Control.Visible state;
			// neighbouring strips call this when they paint their corners.
			if (panels2 != null && panels2.Count > 0)
			{
				return true;
			}
			return false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				PanelPainter renderer = panelManager.g();
				// With no tabs, the whole client area is plain background.
				if (panels2 == null || panels2.Count == 0)
				{
					renderer.DrawBackground(e.Graphics,ClientRectangle);
				}
				else
				{
					// A Left strip draws both corner pieces, checking the Top and Bottom strips;
					// Top and Right strips draw only rectCornerB, checking the Right and Bottom
					// strips; a Bottom strip draws none. A corner is drawn as a joint only when
					// the strip it checks has tabs, and as background otherwise.
					if (autoHideDock == AutoHideStripDock.Left)
					{
						if (panelManager.AutoHideTopStrip.IsVisible())
						{
							renderer.DrawAutoHideStripCorner(e.Graphics,rectCornerA,ContentAlignment.TopLeft);
						}
						else
						{
							renderer.DrawBackground(e.Graphics,rectCornerA);
						}
						if (panelManager.AutoHideBottomStrip.IsVisible())
						{
							renderer.DrawAutoHideStripCorner(e.Graphics,rectCornerB,ContentAlignment.BottomLeft);
						}
						else
						{
							renderer.DrawBackground(e.Graphics,rectCornerB);
						}
						
					}
					else if (autoHideDock == AutoHideStripDock.Top)
					{
						if (panelManager.AutoHideRightStrip.IsVisible())
						{
							renderer.DrawAutoHideStripCorner(e.Graphics,rectCornerB,ContentAlignment.TopRight);
						}
						else
						{
							renderer.DrawBackground(e.Graphics,rectCornerB);
						}
					}
					else if (autoHideDock == AutoHideStripDock.Right)
					{
						if (panelManager.AutoHideBottomStrip.IsVisible())
						{
							renderer.DrawAutoHideStripCorner(e.Graphics,rectCornerB,ContentAlignment.BottomRight);
						}
						else
						{
							renderer.DrawBackground(e.Graphics,rectCornerB);
						}
					}


					Rectangle rect = this.rectBackground;

					renderer.DrawAutoHideStripBackground(e.Graphics,rect,autoHideDock);
				}
				// Tabs are drawn over the background in descriptor order; any painting exception
				// is swallowed.
				if (this.descriptors != null)
				{
					foreach (PotionGroup group in this.descriptors)
					{
						foreach (PotionDescriptor descriptor in group)
						{
							DrawPotion(e.Graphics,renderer,descriptor);
						}
					}
				}
			}
			catch (Exception){}
		}

		private void DrawPotion(Graphics g, PanelPainter renderer, PotionDescriptor descriptor)
		{
			descriptor.CalculateSize();
			// Selected takes priority over hot, so a tab that is both is drawn as selected.
			ButtonState bs = ButtonState.Normal;
			if (descriptor.Selected)
			{
				bs = ButtonState.Selected;
			}
			else if (descriptor.Hot)
			{
				bs = ButtonState.Hot;
			}
			UIFormatStyle style = descriptor.Panel.GetAutoHideTabStyle(bs);
			Font font = descriptor.Panel.GetFont(style);
			
			
			// Top and Bottom strips draw horizontal tabs, Left and Right strips vertical ones; the
			// last argument is true for the Top and Left strips.
			if (autoHideDock == AutoHideStripDock.Top || autoHideDock == AutoHideStripDock.Bottom)
			{
				renderer.DrawAutoHideTabHorizontal(g,descriptor.Bounds,style,font,bs,descriptor.Panel,descriptor.TextRectangle,autoHideDock == AutoHideStripDock.Top);
			}
			else
			{
				renderer.DrawAutoHideTabVertical(g,descriptor.Bounds,style,font,bs,descriptor.Panel,descriptor.TextRectangle,autoHideDock == AutoHideStripDock.Left);
			}

		}

		public UIPanelBase[] Panels
		{
			get
			{
				// Returns a copy, so callers can't change panels2; before any build, it creates an
				// empty list and returns an empty array.
				if (panels2 == null)
				{
					panels2 = new ArrayList();
				}
				UIPanelBase[] array = new UIPanelBase[panels2.Count];
				panels2.CopyTo(array);
				return array;
			}
		}

		public UIPanelBase PanelFromPoint(int x, int y)
		{
			PotionDescriptor d = PanelFromPointPrivate(x,y);
			if (d != null)
			{
				return d.Panel;
			}
			return null;
		}

		private PotionDescriptor PanelFromPointPrivate(int x, int y)
		{
			if (descriptors != null)
			{
				// The first tab whose bounds contain the point wins; the result is null when no
				// descriptors exist yet or no tab is hit.
				foreach (PotionGroup group in this.descriptors)
				{
					foreach (PotionDescriptor descriptor in group)
					{
						Rectangle bounds = descriptor.Bounds;
						
						if (bounds.Contains(x,y))
						{
							return descriptor;
						}
					}
				}
			}
			return null;
		}


		private PotionDescriptor FindDescriptor(UIPanelBase panel)
		{
			// Searches by reference and returns null when the panel has no tab.
			if (descriptors != null)
			{
				foreach (PotionGroup group in this.descriptors)
				{
					foreach (PotionDescriptor descriptor in group)
					{
						if (descriptor.Panel == panel)
						{
							return descriptor;
						}
					}
				}
			}
			return null;
		}

		protected override void OnResize(EventArgs e)
		{
			// Keeps the strip m_size thick. When a correction is needed, the assignment raises
			// Resize again, and that nested call, finding the size right, notifies the manager and
			// the base; the outer call then returns, so that work is not done twice.
			switch (this.autoHideDock)
			{
				case AutoHideStripDock.Left:
				case AutoHideStripDock.Right:
					if (this.Width != m_size)
					{
						this.Width = m_size;
					}
					else
					{
						break;
					}
					return;

				case AutoHideStripDock.Top:
				case AutoHideStripDock.Bottom:
					if (this.Height != m_size)
					{
						this.Height = m_size;
					}
					else
					{
						break;
					}
					return;
			}
			if (this.panelManager != null)
			{
				panelManager.z();
			}
			base.OnResize (e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// A font change notifies the manager, as a resize does.
			if (this.panelManager != null)
			{
				panelManager.z();
			}
		}

		internal void RemovePanel(UIPanelBase panel)
		{
			
			// Unknown panels are ignored. Removing a panel detaches it from this strip, frees any
			// open slide-out window and stops the hover timer before the tabs are laid out again.
			if (this.panels.Contains(panel))
			{
				this.panels.Remove(panel);
				panel.SetAutoHideStrip(null);
				if (autoHidePanel != null)
				{
					autoHidePanel.InvokeFree();
				}
				EndMouseLeave();
				CalculatePotionLayout();
			}
		}

		internal void UpdatePanels()
		{
			// Iterates over a copy, because removing from an ArrayList inside its own foreach
			// throws; panels now owned by another manager are dropped.
			ArrayList container = new ArrayList();
			foreach (UIPanelBase panel in panels)
			{
				container.Add(panel);
			}
			foreach (UIPanelBase panel in container)
			{
				if (panel.PanelManager != panelManager)
				{
					panels.Remove(panel);
				}
			}
			CalculatePotionLayout();
		}

		internal void AddPanel(UIPanelBase panel)
		{
			// Duplicates are ignored; a newly added panel is told which strip holds it.
			if (!this.panels.Contains(panel))
			{
				this.panels.Add(panel);
				panel.SetAutoHideStrip(this);
				CalculatePotionLayout();
			}
		}
	}
}
