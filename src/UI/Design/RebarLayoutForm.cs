using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The rebar layout dialog of the command-bar designers: lists the manager's bars, checked when shown;
	/// OK shows or hides them and arranges the bars again.
	/// </summary>
	internal class RebarLayoutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckedListBox barList;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		internal RebarLayoutForm()
		{
			this.barList = new System.Windows.Forms.CheckedListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.barList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			this.barList.CheckOnClick = true;
			this.barList.SetBounds(8, 8, 248, 176);
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.SetBounds(96, 192, 76, 24);
			this.okButton.Text = bm.a("\u0015\u0011");
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.SetBounds(180, 192, 76, 24);
			this.cancelButton.Text = bm.a("\u0019;49?6");
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(264, 224);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.AddRange(new Control[] { this.cancelButton, this.okButton, this.barList });
		}

		/// <summary>
		/// Shows the bars of <paramref name="manager"/>; on OK applies the checks. DialogResult tells how it closed.
		/// </summary>
		internal void a(UICommandManager manager)
		{
			this.Text = manager.Site != null ? manager.Site.Name : manager.GetType().Name;
			this.barList.Items.Clear();
			foreach (UICommandBar bar in manager.CommandBars)
			{
				this.barList.Items.Add(new ON(bar, bar.Key), bar.Visible);
			}
			if (this.ShowDialog() == DialogResult.OK)
			{
				for (int i = 0; i < this.barList.Items.Count; i++)
				{
					((UICommandBar)((ON)this.barList.Items[i]).Object).Visible = this.barList.GetItemChecked(i);
				}
				manager.ArrangeCommandBars();
			}
		}
	}
}
