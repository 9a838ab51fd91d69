using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The window that slides out of an auto-hide strip to show an auto-hidden panel over the
	/// container; it goes away when the panel loses the focus or another tab is shown.
	/// </summary>
	[ToolboxItem(false)]
	internal class UIAutoHidePanel : Control
	{
		private UIPanelManager manager;

		private UIPanelBase panel;

		private UIAutoHideStrip strip;

		private bool closing;

		internal UIAutoHidePanel(UIPanelManager manager, UIPanelBase panel, UIAutoHideStrip strip)
		{
			this.manager = manager;
			this.panel = panel;
			this.strip = strip;
			this.SetStyle(ControlStyles.Selectable, false);
		}

		internal UIPanelBase AutoHidePanel
		{
			get
			{
				return this.panel;
			}
		}

		/// <summary>
		/// Puts the panel in the window beside the strip and shows it over the container.
		/// </summary>
		internal void Show(bool activate, bool updateSelection)
		{
			Control container = this.manager.ContainerControl;
			if (container == null)
			{
				return;
			}
			Rectangle bounds = this.manager.a(this.strip.AutoHideDock, this.panel);
			this.Bounds = bounds;
			this.panel.autoHidePanel = this;
			this.panel.Dock = DockStyle.None;
			this.panel.Parent = this;
			this.panel.Bounds = new Rectangle(0, 0, bounds.Width - 1, bounds.Height - 1);
			this.panel.Visible = true;
			container.Controls.Add(this);
			this.BringToFront();
			this.panel.S();
			this.panel.Leave += new EventHandler(this.OnPanelLeave);
			this.manager.h(this.panel);
			this.strip.CalculatePotionLayout();
			if (activate)
			{
				this.panel.Activate();
			}
		}

		private void OnPanelLeave(object sender, EventArgs e)
		{
			this.InvokeDeactivate(true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			this.manager.g().DrawBackground(e.Graphics, this.ClientRectangle);
			base.OnPaint(e);
		}

		/// <summary>
		/// Hides the window and gives the panel back to its strip.
		/// </summary>
		internal void InvokeDeactivate(bool raiseEvent)
		{
			if (this.closing)
			{
				return;
			}
			this.closing = true;
			this.panel.Leave -= new EventHandler(this.OnPanelLeave);
			if (this.panel.Parent == this)
			{
				this.panel.Parent = null;
			}
			this.panel.autoHidePanel = null;
			if (this.Parent != null)
			{
				this.Parent.Controls.Remove(this);
			}
			this.strip.CloseAutoHidePanel();
			if (raiseEvent)
			{
				this.manager.h(this.panel);
			}
			this.strip.CalculatePotionLayout();
			this.Dispose();
		}

		/// <summary>
		/// The panel left the strip (pinned, closed or removed): the window goes without the event.
		/// </summary>
		internal void InvokeFree()
		{
			this.InvokeDeactivate(false);
			this.panel.H();
		}
	}
}
