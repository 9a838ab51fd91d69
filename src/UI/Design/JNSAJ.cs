using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The command manager's editor dialog: the manager's objects in a property grid, changed in place.
	/// </summary>
	internal class JNSAJ : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PropertyGrid grid;
		private System.Windows.Forms.Button closeButton;

		internal JNSAJ()
		{
			this.grid = new System.Windows.Forms.PropertyGrid();
			this.closeButton = new System.Windows.Forms.Button();
			this.grid.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			this.grid.SetBounds(8, 8, 376, 360);
			this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeButton.DialogResult = DialogResult.OK;
			this.closeButton.SetBounds(308, 376, 76, 24);
			this.closeButton.Text = "OK";
			this.AcceptButton = this.closeButton;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(392, 408);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.AddRange(new Control[] { this.closeButton, this.grid });
		}

		/// <summary>Shows the editor of <paramref name="manager"/> until the user closes it.</summary>
		internal void a(UICommandManager manager)
		{
			this.Text = manager.Site != null ? manager.Site.Name : manager.GetType().Name;
			this.grid.SelectedObject = manager;
			this.ShowDialog();
		}
	}
}
