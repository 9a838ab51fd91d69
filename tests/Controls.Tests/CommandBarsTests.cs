using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;
using Xunit;

namespace Controls.Tests
{
    public class CommandBarsTests
    {
        // A bar whose mouse handlers the tests reach, as the mouse would.
        private class TestBar : UICommandBar
        {
            public TestBar(string key) : base(key) { }
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void MoveTo(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void ClickAt(int x, int y) { Down(x, y); Up(x, y); }
        }

        private class TestForm : Form
        {
            public void Key(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }
        }

        private static UICommandManager Manager(Form form, params string[] keys)
        {
            UICommandManager manager = Notices.Dismissing(() => new UICommandManager());
            foreach (string key in keys)
                manager.Commands.Add(new UICommand(key, key));
            form.Width = 600;
            form.Height = 400;
            manager.ContainerControl = form;
            return manager;
        }

        private static TestBar Bar(UICommandManager manager, string key, int row, params string[] commands)
        {
            TestBar bar = new TestBar(key);
            bar.RowIndex = row;
            foreach (string command in commands)
                bar.Commands.Add(new UICommand(command));
            manager.CommandBars.Add(bar);
            return bar;
        }

        // Centre of the button of a command, found by probing the bar along its length.
        private static Point ButtonOf(UICommandBar bar, string text)
        {
            using (Bitmap probe = new Bitmap(1, 1))
            {
                int x = 10;
                foreach (UICommand command in bar.Commands)
                {
                    int width = 6 + TextRenderer.MeasureText(command.Text.Replace("&", ""), bar.Font).Width;
                    if (command.Key == text)
                        return new Point(x + width / 2, bar.Height / 2);
                    x += command.CommandType == CommandType.Separator ? 6 : width;
                }
            }
            throw new ArgumentException(text);
        }

        [Fact]
        public void ManagerDocksBarsInRowsOfTheTopRebarAndWrapsBarsThatDoNotFit()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "File", "Edit", "One", "Two", "Three");
                TestBar menu = Bar(manager, "Menu", 0, "File", "Edit");
                menu.CommandBarType = CommandBarType.Menu;
                TestBar tools = Bar(manager, "Tools", 1, "One", "Two");
                TestBar more = Bar(manager, "More", 1, "Three");
                form.Show();

                Assert.IsType<UIRebar>(menu.Parent);
                Assert.Equal(DockStyle.Top, menu.Parent.Dock);
                Assert.Same(menu.Parent, tools.Parent);
                Assert.Equal(form.ClientSize.Width, menu.Width);
                Assert.True(tools.Top >= menu.Bottom);
                Assert.Equal(tools.Top, more.Top);
                Assert.True(more.Left >= tools.Right);

                // Too narrow for both toolbars: the second one wraps to a row of its own under the first.
                form.ClientSize = new Size(more.Width + 20, form.ClientSize.Height);
                Assert.True(more.Top >= tools.Bottom);
                Assert.True(menu.Parent.Height >= more.Bottom);
            }
        }

        [Fact]
        public void ClickingAButtonRaisesCommandClickOfCommandAndManagerUnlessDisabled()
        {
            using (TestForm form = new TestForm())
            {
                UICommandManager manager = Manager(form, "Save", "Print");
                TestBar bar = Bar(manager, "Tools", 0, "Save", "Print");
                form.Show();
                string managerClicks = "", commandClicks = "";
                manager.CommandClick += (s, e) => managerClicks += e.Command.Key + ";";
                manager.Commands["Save"].Click += (s, e) => commandClicks += e.Command.Key + ";";

                bar.ClickAt(ButtonOf(bar, "Save").X, ButtonOf(bar, "Save").Y);
                Assert.Equal("Save;", managerClicks);
                Assert.Equal("Save;", commandClicks);

                manager.Commands["Print"].Enabled = Janus.Windows.UI.InheritableBoolean.False;
                bar.ClickAt(ButtonOf(bar, "Print").X, ButtonOf(bar, "Print").Y);
                Assert.Equal("Save;", managerClicks);
                Assert.False(bar.Commands["Print"].IsEnabled);

                // A button shows the state of its manager's command; hidden commands leave the bar.
                manager.Commands["Save"].Checked = Janus.Windows.UI.InheritableBoolean.True;
                Assert.True(bar.Commands["Save"].IsChecked);
                int width = bar.Width;
                manager.Commands["Print"].Visible = Janus.Windows.UI.InheritableBoolean.False;
                Assert.True(bar.Width < width);

                // The shortcut invokes the command.
                manager.Commands["Print"].Enabled = Janus.Windows.UI.InheritableBoolean.True;
                manager.Commands["Print"].Visible = Janus.Windows.UI.InheritableBoolean.Default;
                manager.Commands["Print"].Shortcut = Shortcut.CtrlP;
                form.Key(Keys.Control | Keys.P);
                Assert.Equal("Save;Print;", managerClicks);
            }
        }

        [Fact]
        public void DraggingABarByItsGripMovesItAlongItsRowAndToAnotherRow()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "One", "Two");
                TestBar first = Bar(manager, "First", 0, "One");
                TestBar second = Bar(manager, "Second", 0, "Two");
                form.Show();
                int top = second.Top;

                second.Down(3, 5);
                second.MoveTo(3 + 100, 5);
                second.Up(3 + 100, 5);
                Assert.Equal(top, second.Top);
                Assert.True(second.Left >= first.Right + 90);

                second.Down(3, 5);
                second.MoveTo(3, 5 + second.Height + 4);
                second.Up(3, 5 + second.Height + 4);
                Assert.Equal(1, second.RowIndex);
                Assert.True(second.Top >= first.Bottom);
            }
        }

        [Fact]
        public void LayoutSavesTheArrangementOfTheBarsAndLoadsItBack()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "One", "Two");
                TestBar first = Bar(manager, "First", 0, "One");
                TestBar second = Bar(manager, "Second", 1, "Two");
                form.Show();
                UICommandBarsLayout saved = UICommandBarsLayout.FromXMLString(manager.GetLayout().GetXmlString());

                second.DockStyle = BarsDockStyle.Left;
                first.RowIndex = 2;
                Assert.Equal(DockStyle.Left, second.Parent.Dock);

                manager.CurrentLayout = saved;
                Assert.Equal(BarsDockStyle.Top, second.DockStyle);
                Assert.Equal(DockStyle.Top, second.Parent.Dock);
                Assert.Equal(0, first.RowIndex);
                Assert.True(second.Top >= first.Bottom);
            }
        }
    }
}
