using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;
using Janus.Windows.UI.Dock;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The command or panel manager's editor dialog: the manager's objects pane (JNSAO), its tree and the editor
	/// of the selected object, changed in place.
	/// </summary>
	internal class ManagerEditorForm : System.Windows.Forms.Form
	{
		private JNSAO objects;
		private System.Windows.Forms.Button closeButton;

		internal ManagerEditorForm()
		{
			this.objects = new JNSAO();
			this.closeButton = new System.Windows.Forms.Button();
			this.objects.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			this.objects.SetBounds(8, 8, 672, 416);
			this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeButton.DialogResult = DialogResult.OK;
			this.closeButton.SetBounds(604, 432, 76, 24);
			this.closeButton.Text = bm.a("\u0015\u0011");
			this.AcceptButton = this.closeButton;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(688, 464);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.AddRange(new Control[] { this.closeButton, this.objects });
		}

		/// <summary>Shows the editor of <paramref name="manager"/> until the user closes it.</summary>
		internal void a(IComponent manager)
		{
			this.Text = manager.Site != null ? manager.Site.Name : manager.GetType().Name;
			if (manager is UIPanelManager)
			{
				((IManagerObjectsPane)this.objects).PanelManager = (UIPanelManager)manager;
			}
			else
			{
				((IManagerObjectsPane)this.objects).CommandManager = (UICommandManager)manager;
			}
			this.ShowDialog();
			((IManagerObjectsPane)this.objects).CommitChanges();
			((IManagerObjectsPane)this.objects).Unload();
		}
	}
}
