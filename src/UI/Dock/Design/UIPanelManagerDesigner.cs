using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms.Design;
using Janus.Windows.UI.Dock;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The designer of a UIPanelManager: hands the manager's panel moves to the designer host as
	/// component changes and transactions, and can stop doing so while the manager rebuilds.
	/// </summary>
	internal class UIPanelManagerDesigner : ComponentDesigner
	{
		private UIPanelManager manager;

		private bool notify = true;

		private IComponentChangeService changeService;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.manager = (UIPanelManager)component;
			this.manager.a(this);
			this.changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.manager != null)
			{
				this.manager.a((UIPanelManagerDesigner)null);
				this.manager = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// As the command manager's designer does: verbs open the panels dialog (its auto-hide and closed
		/// lists) and the manager's editor.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				return new DesignerVerbCollection(new DesignerVerb[] { new DesignerVerb("Auto-hide Panels...", new EventHandler(this.OnAutoHidePanels)), new DesignerVerb("Closed Panels...", new EventHandler(this.OnClosedPanels)), new DesignerVerb(bm.a("\u001B85/."), new EventHandler(this.OnEdit)) });
			}
		}

		private void OnAutoHidePanels(object sender, EventArgs e)
		{
			this.RaiseComponentChanging(null);
			if (new JNSAW().ShowAutoHideDialog(this.manager) == System.Windows.Forms.DialogResult.OK)
				this.RaiseComponentChanged(null, null, null);
		}

		private void OnClosedPanels(object sender, EventArgs e)
		{
			this.RaiseComponentChanging(null);
			if (new JNSAW().ShowClosedDialog(this.manager) == System.Windows.Forms.DialogResult.OK)
				this.RaiseComponentChanged(null, null, null);
		}

		private void OnEdit(object sender, EventArgs e)
		{
			new ManagerEditorForm().a(this.manager);
		}

		/// <summary>
		/// True while changes are passed on to the host.
		/// </summary>
		internal bool a()
		{
			return this.notify;
		}

		internal void a(bool value)
		{
			this.notify = value;
		}

		/// <summary>
		/// The panels were rearranged: the selection is refreshed so the property grid follows.
		/// </summary>
		internal void b()
		{
			ISelectionService selection = (ISelectionService)this.GetService(typeof(ISelectionService));
			if (selection != null && selection.PrimarySelection is UIPanelBase)
			{
				object selected = selection.PrimarySelection;
				selection.SetSelectedComponents(new object[] { selected }, SelectionTypes.Replace);
			}
		}

		internal DesignerTransaction a(string description)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host == null)
			{
				return null;
			}
			return host.CreateTransaction(description);
		}

		internal void a(string propertyName, UIPanelBase panel)
		{
			if (this.notify && this.changeService != null)
			{
				this.changeService.OnComponentChanging(panel, this.GetProperty(panel, propertyName));
			}
		}

		internal void b(string propertyName, UIPanelBase panel)
		{
			if (this.notify && this.changeService != null)
			{
				this.changeService.OnComponentChanged(panel, this.GetProperty(panel, propertyName), null, null);
			}
		}

		private PropertyDescriptor GetProperty(UIPanelBase panel, string propertyName)
		{
			if (propertyName == null || propertyName.Length == 0)
			{
				return null;
			}
			return TypeDescriptor.GetProperties(panel)[propertyName];
		}
	}

	/// <summary>
	/// The designer of a panel's inner container: a parent that takes dropped controls.
	/// </summary>
	internal class InnerContainerDesigner : ParentControlDesigner
	{
	}
}
