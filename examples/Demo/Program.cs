using System;
using System.Windows.Forms;

namespace Demo
{
    // The start: one form that hosts each part of the suite that is in the build, with a little sample data,
    // and shows what their events report in the status line.
    public partial class MainForm : Form
    {
        private readonly TabControl parts = new TabControl();
        private readonly StatusStrip status = new StatusStrip();
        private readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel("Ready");

        public MainForm()
        {
            Text = "Controls demo";
            Width = 900;
            Height = 650;
            parts.Dock = DockStyle.Fill;
            status.Items.Add(statusText);
            Controls.Add(parts);
            Controls.Add(status);
            AddCalendarCombo();
            AddButtonBar();
            AddExplorerBar();
            AddUI();
            AddCommandBars();
            AddDock();
            AddGrid();
            AddGridEdit();
            AddGridMore();
        }

        internal void Report(string text)
        {
            statusText.Text = text;
        }

        internal TabPage AddPart(string title, Control control)
        {
            TabPage page = new TabPage(title);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            parts.TabPages.Add(page);
            return page;
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            MainForm form = new MainForm();
            if (Array.IndexOf(args, "--smoke") >= 0)
            {
                // Starts, shows the form once and closes: used to check the start headless.
                form.Shown += delegate { form.Close(); };
            }
            Application.Run(form);
        }
    }
}
