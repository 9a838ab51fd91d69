using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// The purchase notice of the trial licence: the message and an OK button that closes it.
    /// It does not block: the program goes on while it stays open.
    /// </summary>
    internal class JNSA : Form
    {
        private Label message = new Label();
        private Button ok = new Button();

        internal JNSA()
        {
            message.Location = new Point(12, 12);
            message.Size = new Size(316, 60);
            ok.Text = "OK";
            ok.Location = new Point(253, 80);
            ok.Click += new EventHandler(OnOkClick);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(340, 115);
            AcceptButton = ok;
            Controls.Add(message);
            Controls.Add(ok);
        }

        internal void a(string text)
        {
            Text = text;
            message.Text = text;
            Show();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
