using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;

namespace Demo
{
    public partial class MainForm
    {
        // The UI edit controls: a progress bar, two radio buttons and a progress step button.
        private void AddUI()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;

            UIProgressBar progress = new UIProgressBar();
            progress.Width = 240;
            progress.Minimum = 10;
            progress.Maximum = 110;
            progress.Value = 60;
            progress.ShowPercentage = true;
            progress.ValueChanged += delegate { Report("UIProgressBar: " + progress.Value); };

            Panel group = new Panel();
            group.Size = new Size(240, 56);
            UIRadioButton small = new UIRadioButton();
            small.Text = "&Small";
            small.Location = new Point(0, 0);
            small.Checked = true;
            UIRadioButton large = new UIRadioButton();
            large.Text = "&Large";
            large.Location = new Point(0, 28);
            large.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            small.CheckedChanged += delegate { Report("UIRadioButton Small: " + small.Checked); };
            large.CheckedChanged += delegate { Report("UIRadioButton Large: " + large.Checked); };
            group.Controls.Add(small);
            group.Controls.Add(large);

            Button step = new Button();
            step.Text = "Step";
            step.Click += delegate { progress.Value = progress.Value >= progress.Maximum ? progress.Minimum : progress.Value + 10; };

            panel.Controls.Add(progress);
            panel.Controls.Add(group);
            panel.Controls.Add(step);
            AddPart("UI controls", panel);
        }
    }
}
