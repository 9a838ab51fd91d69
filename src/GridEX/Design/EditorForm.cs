using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// The dialog of the grid's modal editors: the edited control over OK and Cancel.
	/// </summary>
	internal class EditorForm : Form
	{
		/// <summary>
		/// The dialog only lays out its parts. The caller shows it, reads the DialogResult and
		/// disposes it.
		/// </summary>
		internal EditorForm(string text, Control content, Size size)
		{
			Button okButton = new Button();
			okButton.Text = bm.a("\u0015\u0011");
			okButton.DialogResult = DialogResult.OK;
			Button cancelButton = new Button();
			cancelButton.Text = bm.a("\u0019;49?6");
			cancelButton.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = okButton.Height + 8;
			// In a right-to-left flow the first control added takes the right edge, so Cancel ends
			// up to the right of OK.
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);
			content.Dock = DockStyle.Fill;

			this.Text = text;
			this.ClientSize = size;
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
			// The button panel is added last, so it is docked first and the filled content gets
			// only the space above it.
			this.Controls.Add(content);
			this.Controls.Add(buttons);
		}
	}
}
