using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;

namespace Demo
{
    public partial class MainForm
    {
        // A command manager with a menu bar, a toolbar and a context menu; each reports its commands.
        private void AddCommandBars()
        {
            Panel host = new Panel();
            UICommandManager manager = new UICommandManager();
            // Each pair is a key and a text. The key is how every bar and menu below refers to the
            // command, and & marks the mnemonic letter.
            string[][] commands =
            {
                new[] { "File", "&File" }, new[] { "New", "&New" }, new[] { "Open", "&Open..." }, new[] { "Save", "&Save" },
                new[] { "Edit", "&Edit" }, new[] { "Cut", "Cu&t" }, new[] { "Copy", "&Copy" }, new[] { "Paste", "&Paste" },
            };
            foreach (string[] c in commands)
                manager.Commands.Add(new UICommand(c[0], c[1]));
            manager.Commands["New"].Shortcut = Shortcut.CtrlN;
            manager.Commands["Save"].Shortcut = Shortcut.CtrlS;
            // Submenu, toolbar and context entries are new UICommand objects built from a key
            // alone. Each key must match a command added to manager.Commands above.
            manager.Commands["File"].Commands.AddRange(new[] { new UICommand("New"), new UICommand("Open"), new UICommand("Save") });
            manager.Commands["Edit"].Commands.AddRange(new[] { new UICommand("Cut"), new UICommand("Copy"), new UICommand("Paste") });

            UICommandBar menuBar = new UICommandBar("MenuBar");
            menuBar.CommandBarType = CommandBarType.Menu;
            menuBar.Commands.AddRange(new[] { new UICommand("File"), new UICommand("Edit") });
            UICommandBar toolBar = new UICommandBar("Standard");
            toolBar.RowIndex = 1;
            toolBar.Commands.AddRange(new[] { new UICommand("New"), new UICommand("Open"), new UICommand("Save") });
            // The separator falls between the file commands and the edit commands.
            toolBar.Commands.AddSeparator();
            toolBar.Commands.AddRange(new[] { new UICommand("Cut"), new UICommand("Copy"), new UICommand("Paste") });
            manager.CommandBars.Add(menuBar);
            manager.CommandBars.Add(toolBar);

            UIContextMenu contextMenu = new UIContextMenu(manager, "Context");
            contextMenu.Commands.AddRange(new[] { new UICommand("Cut"), new UICommand("Copy"), new UICommand("Paste") });

            Label text = new Label();
            text.Text = "Right-click here for the context menu.";
            text.TextAlign = ContentAlignment.MiddleCenter;
            text.Dock = DockStyle.Fill;
            host.Controls.Add(text);
            // The label fills host, so a right-click anywhere in this part opens the context menu.
            manager.SetContextMenu(text, contextMenu);
            manager.ContainerControl = host;
            // One handler serves the menu bar, the toolbar and the context menu. The key tells
            // which command was clicked.
            manager.CommandClick += delegate(object sender, CommandEventArgs e) { Report("Command: " + e.Command.Key); };
            AddPart("Command bars", host);
        }
    }
}
