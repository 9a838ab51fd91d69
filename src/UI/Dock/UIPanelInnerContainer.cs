/*
 * Hosts a dock panel's inner area as a double-buffered container that remembers which descendant
 * last got focus and passes focus changes to the owning panel. HookControl attaches focus and
 * add/remove handlers to the container and, recursively, to every child. Those add/remove handlers
 * keep newly added subtrees hooked and unhook removed ones. Painting and mouse clicks read the
 * Panel property, so they expect it to be assigned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Design;
namespace Janus.Windows.UI.Dock {

	[Designer(typeof(InnerContainerDesigner)), ToolboxItem(false)]
	public class UIPanelInnerContainer : ContainerControl {

		private UIPanel panel;
		private Control focusedControl;

		public UIPanelInnerContainer()
		{
			// Full custom painting with double buffering avoids flicker, and ResizeRedraw repaints
			// the area after every resize.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			// Hooking the container itself also covers every control added to it later, at any
			// depth.
			this.HookControl(this);
		}

		internal void SetSelectable(bool value) {
			this.SetStyle(ControlStyles.Selectable, value);
		}

		[BrowsableAttribute(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public new Control ActiveControl {
			get {
				if (this.focusedControl != null && this.focusedControl.Focused) {
					return focusedControl;
				}

				return null;
			}

			set {
				if (Controls.Contains(value)) {
					focusedControl = value;
					focusedControl.Select();
				}
			}
		}


		protected override void OnMouseDown(MouseEventArgs e) {
			this.panel.Activate();
			base.OnMouseDown(e);
		}

		protected override void OnSystemColorsChanged(EventArgs e) {
			base.OnSystemColorsChanged(e);
			Invalidate();
		}

		private void HookControl(Control target) {
			target.GotFocus += new EventHandler(this.OnChildGotFocus);
			target.LostFocus += new EventHandler(this.OnChildLostFocus);
			target.ControlAdded += new ControlEventHandler(this.OnChildControlAdded);
			target.ControlRemoved += new ControlEventHandler(this.OnChildControlRemoved);
			foreach (Control control in target.Controls) {
				this.HookControl(control);
			}
		}

		private void UnhookControl(Control target) {
			// Children are unhooked before the target, mirroring HookControl's recursion. Handlers
			// are removed by delegate equality, so these new delegates match the ones added
			// earlier.
			foreach (Control control in target.Controls) {
				this.UnhookControl(control);
			}
			target.GotFocus -= new EventHandler(this.OnChildGotFocus);
			target.LostFocus -= new EventHandler(this.OnChildLostFocus);
			target.ControlAdded -= new ControlEventHandler(this.OnChildControlAdded);
			target.ControlRemoved -= new ControlEventHandler(this.OnChildControlRemoved);
		}

		private void OnChildControlAdded(object sender, ControlEventArgs e) {
			this.HookControl(e.Control);
		}

		private void OnChildControlRemoved(object sender, ControlEventArgs e) {
			this.UnhookControl(e.Control);
		}

		private void OnChildGotFocus(object sender, EventArgs e) {
			// sender can be a nested descendant, since every level of the tree is hooked, and true
			// is passed to the panel's b.
			this.focusedControl = sender as Control;
			if (this.panel != null) {
				this.panel.b(true);
			}
		}

		private void OnChildLostFocus(object sender, EventArgs e) {
			if (this.panel != null) {
				// Passing ContainsFocus keeps the value true when focus only moves between two
				// controls inside the container.
				this.panel.b(this.ContainsFocus);
			}
		}

		internal UIPanel Panel {
			get {
				return this.panel;
			}
			set {
				this.panel = value;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);
			PanelInnerAreaStyle panelInnerAreaStyle = this.panel.b();
			// ContainerPanel, Window and AppWorkspace are drawn by the manager's painter through
			// DrawInnerArea. Any other style fills the client rectangle from the format style
			// returned by the panel's c and then calls hbh on it.
			switch (panelInnerAreaStyle) {
				case PanelInnerAreaStyle.ContainerPanel:
				case PanelInnerAreaStyle.Window:
				case PanelInnerAreaStyle.AppWorkspace:
					this.DrawInnerArea(e.Graphics, this.panel.b());
					break;
				default:
					UIFormatStyle uiFormatStyle = this.panel.c();
					UIHelper.a(e.Graphics, uiFormatStyle, base.ClientRectangle, base.ClientRectangle);
					uiFormatStyle.hbh();
					break;
			}

			// At design time, a panel without a PanelManager also gets text drawn over its area.
			if (this.panel != null && this.panel.PanelManager == null && base.DesignMode) {
				e.Graphics.DrawString(bm.a(""), this.Font, SystemBrushes.ControlText, base.ClientRectangle);
			}
		}

		private void DrawInnerArea(Graphics graphics, PanelInnerAreaStyle style) {
			if (this.panel.PanelManager != null) {
				PanelPainter controlPainter = this.panel.PanelManager.g();
				controlPainter.DrawInnerAreaBackground(graphics, base.ClientRectangle, style);
			}
		}
	}
}
