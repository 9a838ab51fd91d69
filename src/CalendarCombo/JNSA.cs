using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// The purchase notice: a small window with the licence message and an OK button. It is shown
	/// without blocking, so the program goes on while it stays open until the user closes it.
	/// </summary>
	internal class JNSA : Form
	{
		private Label message;
		private Button ok;

		internal JNSA()
		{
			this.message = new Label();
			this.ok = new Button();

			this.message.Location = new Point(12, 12);
			this.message.Size = new Size(316, 60);

			this.ok.Text = bm.a("\u0015\u0011");
			this.ok.Location = new Point(253, 80);
			this.ok.DialogResult = DialogResult.OK;
			this.ok.Click += new EventHandler(this.OnOkClick);

			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ClientSize = new Size(340, 115);
			this.AcceptButton = this.ok;
			this.Controls.Add(this.message);
			this.Controls.Add(this.ok);
		}

		internal void a(string text)
		{
			this.Text = text;
			this.message.Text = text;
			this.Show();
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
