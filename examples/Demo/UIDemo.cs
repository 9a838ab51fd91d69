/*
 * Builds one tab of the demo: a UITab with three pages, each wiring its controls' change events to
 * Report so the form's status line shows the latest value. The finished UITab is handed to
 * AddPart, which docks it to fill a new page of the form's TabControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.UI.Tab;

namespace Demo
{
    public partial class MainForm
    {
        // The UI controls: a tab control whose pages hold a colour picker in a drop-down, a progress
        // bar and radio buttons.
        private void AddUI()
        {
            UITab tab = new UITab();
            tab.ShowCloseButton = true;
            // A selection change with no page reports "no page" rather than reading Text from a
            // null page.
            tab.SelectedTabChanged += delegate(object sender, TabEventArgs e) { Report("UITab: " + (e.Page == null ? "no page" : e.Page.Text)); };
            tab.ClosingTab += delegate(object sender, TabCancelEventArgs e) { Report("UITab: closing " + e.Page.Text); };

            // Colour: a button opens the palette in a drop-down; the picked colour shows on the button.
            UITabPage colourPage = new UITabPage("Colour");
            Button colourButton = new Button();
            colourButton.Text = "Colour...";
            colourButton.Location = new Point(12, 12);
            UIColorPicker picker = new UIColorPicker();
            ToolStripDropDown dropDown = new ToolStripDropDown();
            // With no padding the hosted picker fills the drop-down without a margin around it.
            dropDown.Padding = Padding.Empty;
            dropDown.Items.Add(new ToolStripControlHost(picker));
            // The point is relative to the button, so the drop-down opens just below its
            // bottom-left corner.
            colourButton.Click += delegate { dropDown.Show(colourButton, new Point(0, colourButton.Height)); };
            picker.SelectedColorChanged += delegate
            {
                colourButton.BackColor = picker.SelectedColor;
                Report("UIColorPicker: " + picker.SelectedColor.Name);
                // Closing here hides the drop-down as soon as a colour is chosen, after the button
                // and status line are updated.
                dropDown.Close();
            };
            colourPage.Controls.Add(colourButton);

            // Progress: a step button moves the bar from its minimum to its maximum.
            UITabPage progressPage = new UITabPage("Progress");
            UIProgressBar progress = new UIProgressBar();
            progress.SetBounds(12, 12, 240, 22);
            progress.Minimum = 10;
            progress.Maximum = 110;
            progress.Value = 60;
            progress.ShowPercentage = true;
            progress.ValueChanged += delegate { Report("UIProgressBar: " + progress.Value); };
            Button step = new Button();
            step.Text = "Step";
            step.Location = new Point(12, 44);
            // Steps by 10 and wraps: from the starting 60 the clicks give 70, 80, 90, 100, 110,
            // then 10 once the value has reached Maximum.
            step.Click += delegate { progress.Value = progress.Value >= progress.Maximum ? progress.Minimum : progress.Value + 10; };
            progressPage.Controls.Add(progress);
            progressPage.Controls.Add(step);

            // Size: radio buttons of one page check one at a time.
            UITabPage sizePage = new UITabPage("Size");
            UIRadioButton small = new UIRadioButton();
            small.Text = "&Small";
            small.Location = new Point(12, 12);
            // Small starts checked, so the page opens with a choice already made.
            small.Checked = true;
            UIRadioButton large = new UIRadioButton();
            large.Text = "&Large";
            large.Location = new Point(12, 40);
            large.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            small.CheckedChanged += delegate { Report("UIRadioButton Small: " + small.Checked); };
            large.CheckedChanged += delegate { Report("UIRadioButton Large: " + large.Checked); };
            sizePage.Controls.Add(small);
            sizePage.Controls.Add(large);

            // Pages appear in the tab strip in this array order.
            tab.TabPages.AddRange(new UITabPage[] { colourPage, progressPage, sizePage });
            AddPart("UI controls", tab);
        }
    }
}
