using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;

namespace Demo
{
    public partial class MainForm
    {
        // Docking panels: a UIPanelManager docks a few panels around a main area and reports their events.
        private void AddDock()
        {
            // area is the container the manager docks panels around. The TextBox fills whatever
            // space the panels leave.
            Panel area = new Panel();
            TextBox document = new TextBox();
            document.Multiline = true;
            document.Dock = DockStyle.Fill;
            document.Text = "Main area: drag a panel caption to float or re-dock it; the pin auto-hides a panel.";
            area.Controls.Add(document);

            UIPanelManager manager = new UIPanelManager();
            manager.ContainerControl = area;

            UIPanel solution = NewPanel("Solution", new string[] { "Project", "  Forms", "  Controls" });
            solution.DockStyle = PanelDockStyle.Left;
            solution.Width = 180;

            UIPanel properties = NewPanel("Properties", new string[] { "Name: area", "Dock: Fill" });
            UIPanel toolbox = NewPanel("Toolbox", new string[] { "Button", "TextBox", "Label" });
            // Properties and Toolbox are tiled together in one group docked on the right.
            UIPanelGroup tools = new UIPanelGroup();
            tools.GroupStyle = PanelGroupStyle.HorizontalTiles;
            tools.DockStyle = PanelDockStyle.Right;
            tools.Width = 200;
            tools.Panels.Add(properties);
            tools.Panels.Add(toolbox);

            UIPanel output = NewPanel("Output", new string[] { "Build started", "Build succeeded" });
            UIPanel tasks = NewPanel("Tasks", new string[] { "Review the layout" });
            // Output and Tasks share the bottom dock as tabs of a single group.
            UIPanelGroup bottom = new UIPanelGroup();
            bottom.GroupStyle = PanelGroupStyle.Tab;
            bottom.DockStyle = PanelDockStyle.Bottom;
            bottom.Height = 130;
            bottom.Panels.Add(output);
            bottom.Panels.Add(tasks);

            // Only the top-level panel and the two groups go to the manager. The four grouped
            // panels come in through their groups.
            manager.Panels.Add(solution);
            manager.Panels.Add(tools);
            manager.Panels.Add(bottom);

            // The handlers show a drag as it happens, where it ended, and later close, pin,
            // activation and tab changes.
            manager.PanelDrop += delegate(object sender, PanelDragDropEventArgs e) { Report("PanelDrop: " + e.Panel.Text + " " + e.DropAction); };
            manager.DraggingPanel += delegate(object sender, PanelDragDropEventArgs e) { Report("DraggingPanel: " + e.Panel.Text + " " + e.DockState + " " + e.DockStyle); };
            manager.PanelClosedChanged += delegate(object sender, PanelActionEventArgs e) { Report("PanelClosedChanged: " + e.Panel.Text + " " + e.Panel.Closed); };
            manager.PanelAutoHideChanged += delegate(object sender, PanelActionEventArgs e) { Report("PanelAutoHideChanged: " + e.Panel.Text + " " + e.Panel.AutoHide); };
            manager.PanelActivated += delegate(object sender, PanelActionEventArgs e) { Report("PanelActivated: " + e.Panel.Text); };
            manager.GroupSelectedPanelChanged += delegate(object sender, GroupSelectedPanelChangedEventArgs e) { Report("GroupSelectedPanelChanged: " + e.Panel.Text); };
            manager.PanelDockStateChanged += delegate(object sender, PanelActionEventArgs e) { Report("PanelDockStateChanged: " + e.Panel.Text + " " + e.Panel.DockState); };

            AddPart("Docking", area);
        }

        /// <summary>
        /// Makes a panel holding a ListBox of the given lines. The list goes into InnerContainer
        /// rather than into the panel itself.
        /// </summary>
        private static UIPanel NewPanel(string text, string[] items)
        {
            UIPanel panel = new UIPanel();
            panel.Text = text;
            ListBox list = new ListBox();
            list.Dock = DockStyle.Fill;
            list.Items.AddRange(items);
            panel.InnerContainer.Controls.Add(list);
            return panel;
        }
    }
}
