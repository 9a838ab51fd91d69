/*
 * Drives the command bars through their own mouse handlers, posted window messages and real
 * pointer moves, then checks docking, wrapping, chevrons, clicks, dragging, floating, layouts,
 * menus, context menus and MDI merging. Each test builds a form, a manager with commands and bars
 * through Manager and Bar, shows the form, then acts. Modal menu loops block the call that opens
 * them, so input is scheduled beforehand with After, whose UI timer fires inside that loop. Posted
 * messages go through Post, and the Button helper routes them to the window that holds the
 * capture. The static pending list holds the timers still waiting, and Dispose clears it after
 * each test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.UI.CommandBars;
using Xunit;

namespace Controls.Tests
{
    public class CommandBarsTests : IDisposable
    {
        // A bar whose mouse handlers the tests reach, as the mouse would.
        private class TestBar : UICommandBar
        {
            /// <summary>
            /// Only passes the key on; the tests reach the protected mouse handlers through the
            /// methods below, in the bar's client coordinates.
            /// </summary>
            public TestBar(string key) : base(key) { }
            /// <summary>
            /// The left button with one click; MoveTo sends zero clicks, as a drag does.
            /// </summary>
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void MoveTo(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            /// <summary>
            /// A click is a press and a release at the same point, with no move between.
            /// </summary>
            public void ClickAt(int x, int y) { Down(x, y); Up(x, y); }
        }

        private class TestForm : Form
        {
            /// <summary>
            /// Raises the form's own key-down handler; the shortcut test shows the manager reacts
            /// to it.
            /// </summary>
            public void Key(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }
        }

        // Posts a real window message to the thread's queue, as the keyboard or mouse would (Mono's XplatUI
        // stands for user32 PostMessage here); the menu loop of an open popup takes it from there.
        private static void Post(Control target, int msg, int wParam, int lParam = 0)
        {
            // The type is looked up by name. If this runtime has no such type, GetType returns
            // null and the next line throws a NullReferenceException.
            Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            foreach (MethodInfo method in xplat.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                // The first static PostMessage with four parameters is taken. If none matches, the
                // loop ends and nothing is posted.
                if (method.Name == "PostMessage" && method.GetParameters().Length == 4)
                {
                    // The message number is turned into that runtime's message enum, so any
                    // integer code passes through unchanged.
                    Type msgType = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
                    method.Invoke(null, new object[] { target.Handle, Enum.ToObject(msgType, msg), (IntPtr)wParam, (IntPtr)lParam });
                    return;
                }
            }
        }

        /// <summary>
        /// Window message codes for a key press and for left and right button presses and releases,
        /// as Post expects them.
        /// </summary>
        private const int KeyDown = 256, LeftButtonDown = 513, LeftButtonUp = 514, RightButtonDown = 516, RightButtonUp = 517;
        /// <summary>
        /// Virtual-key codes, sent as the wParam of a KeyDown message.
        /// </summary>
        private const int Up = 38, Right = 39, Down = 40, Enter = 13, Escape = 27;

        // Runs an action once after a delay, while a menu loop waits for input.
        private static void After(int milliseconds, Action action)
        {
            // A Windows Forms timer ticks on the UI thread, and only while some message loop runs,
            // such as an open menu's loop or a DoEvents.
            Timer timer = new Timer();
            timer.Interval = milliseconds;
            // The timer stops and disposes itself before the action, so the action runs once even
            // if it opens a loop of its own. It also leaves pending, so Dispose skips it.
            timer.Tick += delegate { timer.Stop(); timer.Dispose(); pending.Remove(timer); action(); };
            pending.Add(timer);
            timer.Start();
        }

        // A test that fails leaves no timer of its own to act in the tests after it.
        private static readonly System.Collections.Generic.List<Timer> pending = new System.Collections.Generic.List<Timer>();

        /// <summary>
        /// xUnit calls this after each test, so a timer whose test failed before its tick cannot
        /// post input into a later test.
        /// </summary>
        public void Dispose()
        {
            foreach (Timer timer in pending)
                timer.Dispose();
            pending.Clear();
        }

        private static UICommandManager Manager(Form form, params string[] keys)
        {
            // The tests only use the manager after this call has returned it.
            UICommandManager manager = Notices.Dismissing(() => new UICommandManager());
            foreach (string key in keys)
                manager.Commands.Add(new UICommand(key, key));
            // A 600 by 400 form gives the rebar a known width before the manager is attached.
            form.Width = 600;
            form.Height = 400;
            // Once this is set, bars added to the manager are placed in this form.
            manager.ContainerControl = form;
            return manager;
        }

        private static TestBar Bar(UICommandManager manager, string key, int row, params string[] commands)
        {
            // RowIndex is set before the bar joins the manager, so the bar starts in that row.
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
                // Buttons are assumed to start 10 pixels in, each as wide as its text plus 6, with
                // separators 6 wide. For example, a first button whose text measures 30 has width
                // 36 and centre x 28.
                int x = 10;
                foreach (UICommand command in bar.Commands)
                {
                    // Ampersands are removed first, since they mark mnemonics and are not drawn.
                    int width = 6 + TextRenderer.MeasureText(command.Text.Replace("&", ""), bar.Font).Width;
                    if (command.Key == text)
                        return new Point(x + width / 2, bar.Height / 2);
                    x += command.CommandType == CommandType.Separator ? 6 : width;
                }
            }
            // Thrown when no item has the key, so a typo fails the test at once.
            throw new ArgumentException(text);
        }

        [Fact]
        public void ManagerDocksBarsInRowsOfTheTopRebarAndWrapsBarsThatDoNotFit()
        {
            using (Form form = new Form())
            {
                // Commands are shared by key: the bars below refer to them by key.
                UICommandManager manager = Manager(form, "File", "Edit", "One", "Two", "Three");
                TestBar menu = Bar(manager, "Menu", 0, "File", "Edit");
                // The menu bar is expected to fill the full client width, which the assertions
                // check.
                menu.CommandBarType = CommandBarType.Menu;
                TestBar tools = Bar(manager, "Tools", 1, "One", "Two");
                TestBar more = Bar(manager, "More", 1, "Three");
                form.Show();

                Assert.IsType<UIRebar>(menu.Parent);
                Assert.Equal(DockStyle.Top, menu.Parent.Dock);
                Assert.Same(menu.Parent, tools.Parent);
                // The menu bar stretches to the client width, and toolbars of a later row sit
                // below it.
                Assert.Equal(form.ClientSize.Width, menu.Width);
                Assert.True(tools.Top >= menu.Bottom);
                Assert.Equal(tools.Top, more.Top);
                Assert.True(more.Left >= tools.Right);

                // Too narrow for both toolbars: the second one wraps to a row of its own under the first.
                form.ClientSize = new Size(more.Width + 20, form.ClientSize.Height);
                // After the form is narrowed, More takes a row of its own, and the rebar grows to
                // hold it.
                Assert.True(more.Top >= tools.Bottom);
                Assert.True(menu.Parent.Height >= more.Bottom);
            }
        }

        [Fact]
        public void ButtonsThatDoNotFitTheRowShowInThePopupOfTheBarsChevron()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "One", "Two", "Three", "Four");
                // A 100-pixel client area is too narrow for four buttons, so some go to the
                // chevron.
                form.ClientSize = new Size(100, 200);
                TestBar bar = Bar(manager, "Tools", 0, "One", "Two", "Three", "Four");
                form.Show();
                string clicks = "";
                manager.CommandClick += (s, e) => clicks += e.Command.Key + ";";
                // The bar fits the form, allowing 2 pixels of slack.
                Assert.True(bar.Right <= form.ClientSize.Width + 2);

                // The chevron at the end of the bar opens the hidden buttons; Down, Enter clicks the first of them
                // (with the pointer away from the popup, which would otherwise make the item under it the current one).
                Cursor.Position = new Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
                // Posted 300 ms ahead, because bar.Down below opens the chevron popup and returns
                // only when it closes.
                After(300, () => { Post(form, KeyDown, Down); Post(form, KeyDown, Enter); });
                // Five pixels from the bar's right end is where the chevron is expected.
                bar.Down(bar.Width - 5, bar.Height / 2);
                // Three is the first hidden button, so one Down and Enter click it.
                Assert.Equal("Three;", clicks);

                // A hidden button wider than the popup widens it, and the buttons before it show once: Down, Down clicks it.
                manager.Commands["Four"].Text = "Four, with a text wider than the popup";
                clicks = "";
                After(300, () => { Post(form, KeyDown, Down); Post(form, KeyDown, Down); Post(form, KeyDown, Enter); });
                bar.Down(bar.Width - 5, bar.Height / 2);
                // The second Down passes Three to reach Four, so each hidden button appears once
                // in the popup.
                Assert.Equal("Four;", clicks);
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

                // Both the command's Click and the manager's CommandClick fire for one button
                // click.
                bar.ClickAt(ButtonOf(bar, "Save").X, ButtonOf(bar, "Save").Y);
                Assert.Equal("Save;", managerClicks);
                Assert.Equal("Save;", commandClicks);

                manager.Commands["Print"].Enabled = Janus.Windows.UI.InheritableBoolean.False;
                // A disabled command raises no click, and the bar's item reports the state.
                bar.ClickAt(ButtonOf(bar, "Print").X, ButtonOf(bar, "Print").Y);
                Assert.Equal("Save;", managerClicks);
                Assert.False(bar.Commands["Print"].IsEnabled);

                // A button shows the state of its manager's command; hidden commands leave the bar.
                manager.Commands["Save"].Checked = Janus.Windows.UI.InheritableBoolean.True;
                Assert.True(bar.Commands["Save"].IsChecked);
                // The width is taken before Print is hidden, to show that the bar shrinks without
                // it.
                int width = bar.Width;
                manager.Commands["Print"].Visible = Janus.Windows.UI.InheritableBoolean.False;
                Assert.True(bar.Width < width);

                // The shortcut invokes the command.
                manager.Commands["Print"].Enabled = Janus.Windows.UI.InheritableBoolean.True;
                // Default puts the command back to its inherited visibility before the shortcut is
                // tried.
                manager.Commands["Print"].Visible = Janus.Windows.UI.InheritableBoolean.Default;
                manager.Commands["Print"].Shortcut = Shortcut.CtrlP;
                // The key goes to the form, not the bar. The manager answers it with a
                // CommandClick for Print.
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
                // The row's top is kept, so a drag along the row can be told apart from a move to
                // another row.
                int top = second.Top;

                // The grip is near (3, 5) at the bar's left end.
                second.Down(3, 5);
                second.MoveTo(3 + 100, 5);
                second.Up(3 + 100, 5);
                // A 100-pixel sideways drag keeps the row and moves the bar at least 90 pixels
                // past First.
                Assert.Equal(top, second.Top);
                Assert.True(second.Left >= first.Right + 90);

                second.Down(3, 5);
                // Dragging down by more than the bar's height, plus 4, moves it to row 1 below
                // First.
                second.MoveTo(3, 5 + second.Height + 4);
                second.Up(3, 5 + second.Height + 4);
                Assert.Equal(1, second.RowIndex);
                Assert.True(second.Top >= first.Bottom);

                // Dragged out of the rebar it floats in a window of its own, and docks again.
                second.Down(3, 5);
                // No Up follows: the drag out of the rebar alone is enough to float the bar in a
                // window of its own.
                second.MoveTo(3, 200);
                Assert.Equal(BarsDockStyle.Floating, second.DockStyle);
                Assert.NotSame(form, second.FindForm());
                Assert.True(second.FindForm().Visible);
                // Setting the dock style docks the bar back into the form's top rebar.
                second.DockStyle = BarsDockStyle.Top;
                Assert.IsType<UIRebar>(second.Parent);
                Assert.Same(form, second.FindForm());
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
                // The layout goes through XML and back, so saved is a separate copy that the
                // changes below leave untouched.
                UICommandBarsLayout saved = UICommandBarsLayout.FromXMLString(manager.GetLayout().GetXmlString());

                // Docking left puts the bar in a rebar docked to the left.
                second.DockStyle = BarsDockStyle.Left;
                first.RowIndex = 2;
                Assert.Equal(DockStyle.Left, second.Parent.Dock);

                // Loading the copy undoes both the dock change and the row change.
                manager.CurrentLayout = saved;
                Assert.Equal(BarsDockStyle.Top, second.DockStyle);
                Assert.Equal(DockStyle.Top, second.Parent.Dock);
                Assert.Equal(0, first.RowIndex);
                Assert.True(second.Top >= first.Bottom);

                // A copy of a layout keeps its custom properties.
                saved.CustomProperties.Add(new JanusCustomProperty("User", "Ann"));
                // CloneLayout(false) is expected to keep the custom property, with its value
                // matching by Equals.
                Assert.Contains(saved.CloneLayout(false).CustomProperties.Cast<JanusCustomProperty>(), p => p.Name == "User" && "Ann".Equals(p.Value));
            }
        }

        [Fact]
        public void MenusDropDownFromTheMenuBarCloseOnEscapeOrAClickElsewhereAndFollowTheKeyboard()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "File", "New", "Open", "Recent", "One", "Two");
                // Recent gets a submenu of One and Two, and File gets three items, the last of
                // which is Recent.
                manager.Commands["Recent"].Commands.AddRange(new[] { new UICommand("One"), new UICommand("Two") });
                manager.Commands["File"].Commands.AddRange(new[] { new UICommand("New"), new UICommand("Open"), new UICommand("Recent") });
                TestBar menu = Bar(manager, "Menu", 0, "File");
                menu.CommandBarType = CommandBarType.Menu;
                // A label filling the client area is a control outside the menu for the mouse
                // click below.
                Label elsewhere = new Label();
                elsewhere.Dock = DockStyle.Fill;
                form.Controls.Add(elsewhere);
                // Brought to the front so that it takes the area the rebar leaves, and the click
                // lands on it.
                elsewhere.BringToFront();
                form.Show();
                string log = "";
                manager.CommandClick += (s, e) => log += e.Command.Key + ";";
                manager.Commands["File"].Popup += (s, e) => log += "open;";
                manager.Commands["File"].CloseUp += (s, e) => log += "closed;";
                Point file = ButtonOf(menu, "File");

                // Each Down below returns when its menu has closed.
                After(300, () => Post(form, KeyDown, Escape));
                // Escape closes the dropdown, and Down returns once it has closed.
                menu.Down(file.X, file.Y);
                // A press and release on the label, with the left-button flag set on the press,
                // close the menu as a click elsewhere.
                After(300, () => { Post(elsewhere, LeftButtonDown, 1); Post(elsewhere, LeftButtonUp, 0); });
                menu.Down(file.X, file.Y);
                Assert.Equal("open;closed;open;closed;", log);

                // Down, Down, Enter clicks the second item; Up from the top selects the last one, whose submenu
                // Right opens with its first item selected.
                log = "";
                After(300, () => { Post(form, KeyDown, Down); Post(form, KeyDown, Down); Post(form, KeyDown, Enter); });
                menu.Down(file.X, file.Y);
                After(300, () => { Post(form, KeyDown, Up); Post(form, KeyDown, Right); });
                // Posted at 700 ms, after the 300 ms input has given the submenu time to open, so
                // Down moves from its first item One to Two.
                After(700, () => { Post(form, KeyDown, Down); Post(form, KeyDown, Enter); });
                menu.Down(file.X, file.Y);
                // The log shows CloseUp ("closed") before the chosen item's click: Open is clicked
                // second, and Two comes from the submenu.
                Assert.Equal("open;closed;Open;open;closed;Two;", log);
            }
        }

        [Fact]
        public void ContextMenuOfAControlOpensOnRightClickAndRaisesTheClickOfItsCommands()
        {
            using (Form form = new Form())
            {
                Label target;
                UICommandManager manager;
                // The helper shows the form, so the menu can open at once.
                UIContextMenu menu = ContextMenu(form, out target, out manager);
                string log = "";
                menu.CommandClick += (s, e) => log += "menu " + e.Command.Key + ";";
                manager.CommandClick += (s, e) => log += "manager " + e.Command.Key + ";";
                menu.Popup += (s, e) => log += "popup;";

                // Right button messages on the label, with wParam 2 on the press, open its context
                // menu.
                After(100, () => { Post(target, RightButtonDown, 2); Post(target, RightButtonUp, 0); });
                // The menu's visibility is logged first, then Down, Down, Enter moves from Cut to
                // Copy and clicks it.
                After(500, () => { log += menu.IsVisible ? "open;" : "shut;"; Post(form, KeyDown, Down); Post(form, KeyDown, Down); Post(form, KeyDown, Enter); });
                // Nothing here blocks in a menu loop, so this pumps messages for the timers, up to
                // three seconds.
                WaitFor(() => log.Contains("manager"));
                // The menu's own CommandClick comes before the manager's for the same item.
                Assert.Equal("popup;open;menu Copy;manager Copy;", log);
                Assert.False(menu.IsVisible);
                Assert.Same(target, menu.SourceControl);
            }
        }

        [Fact]
        public void ActiveMdiChildMergesItsBarsIntoTheParentsUntilItCloses()
        {
            using (Form parent = new Form())
            {
                // The MDI container has to be set before the child below can take it as its
                // parent.
                parent.IsMdiContainer = true;
                UICommandManager parentManager = Manager(parent, "File");
                TestBar parentMenu = Bar(parentManager, "Menu", 0, "File");
                parent.Show();
                Form child = new Form();
                child.MdiParent = parent;
                // The child gets its own manager, with its own Edit command and a Menu bar.
                UICommandManager childManager = Notices.Dismissing(() => new UICommandManager());
                childManager.Commands.Add(new UICommand("Edit", "Edit"));
                childManager.ContainerControl = child;
                Bar(childManager, "Menu", 0, "Edit");
                string clicks = "";
                childManager.CommandClick += (s, e) => clicks += e.Command.Key + ";";

                child.Show();
                // DoEvents lets the activation and the menu merge happen before the keys are
                // checked.
                Application.DoEvents();
                Assert.Equal(new[] { "File", "Edit" }, KeysOf(parentMenu));
                // The merged Edit button in the parent's menu raises the click on the child's
                // manager.
                parentMenu.ClickAt(ButtonOf(parentMenu, "Edit").X, ButtonOf(parentMenu, "Edit").Y);
                Assert.Equal("Edit;", clicks);

                child.Close();
                Application.DoEvents();
                // Once the child closes, its items leave the parent's menu.
                Assert.Equal(new[] { "File" }, KeysOf(parentMenu));
            }
        }

        // Moves the pointer to a screen point (the X server sends the motion where the pointer's go) and lets it arrive.
        private static void MoveTo(Point screen)
        {
            // A real pointer move, unlike the TestBar methods. The loop below pumps for about 50
            // ms so the motion is handled.
            Cursor.Position = screen;
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        // Posts a button message at a screen point where the pointer's go: to the window that holds the mouse
        // capture, else to the window under the pointer.
        private static void Button(int msg, Point screen, Control under)
        {
            // GrabInfo fills this array through out parameters: the first entry is the handle of
            // the window holding the capture, or zero.
            object[] grab = { IntPtr.Zero, false, Rectangle.Empty };
            typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("GrabInfo", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, grab);
            // A window holding the capture gets the message, as a real press would send it, else
            // the given control.
            Control to = (IntPtr)grab[0] != IntPtr.Zero ? Control.FromHandle((IntPtr)grab[0]) : under;
            Point point = to.PointToClient(screen);
            // Client coordinates are packed y high and x low. The point (30, 40) gives 40 << 16 |
            // 30 = 2621470. The left-button flag is set only on a press.
            Post(to, msg, msg == LeftButtonDown ? 1 : 0, point.Y << 16 | point.X);
            Application.DoEvents();
        }

        private static void ClickAt(Point screen, Control under)
        {
            MoveTo(screen);
            Button(LeftButtonDown, screen, under);
            Button(LeftButtonUp, screen, under);
        }

        // A shown form whose label opens a context menu of Cut and Copy when it is right-clicked.
        private static UIContextMenu ContextMenu(Form form, out Label target, out UICommandManager manager)
        {
            // The manager holds Cut and Copy, and the menu's items take them by key.
            manager = Manager(form, "Cut", "Copy");
            target = new Label();
            target.Dock = DockStyle.Fill;
            form.Controls.Add(target);
            UIContextMenu menu = new UIContextMenu(manager, "Context");
            menu.Commands.AddRange(new[] { new UICommand("Cut"), new UICommand("Copy") });
            // Binding the menu to the label is what makes a right click on the label open it.
            manager.SetContextMenu(target, menu);
            form.Show();
            return menu;
        }

        private static void WaitFor(Func<bool> done)
        {
            // Capped at three seconds. On a timeout it returns quietly, and the asserts after it
            // fail instead.
            DateTime end = DateTime.Now.AddSeconds(3);
            while (DateTime.Now < end && !done())
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void ContextMenuItemIsClickedWithTheMouse()
        {
            using (Form form = new Form())
            {
                Label target;
                UICommandManager manager;
                UIContextMenu menu = ContextMenu(form, out target, out manager);
                string log = "";
                manager.CommandClick += (s, e) => log += e.Command.Key + ";";

                // The menu opens at the corner of the label; its second item lies about 40 pixels down.
                After(100, () => { Post(target, RightButtonDown, 2); Post(target, RightButtonUp, 0); });
                // Runs 400 ms after the right click. The private GetMenu returns the popup window,
                // which gets the button messages unless some window holds the capture.
                After(500, () => ClickAt(target.PointToScreen(new Point(30, 40)), (Control)typeof(UIContextMenu).GetMethod("GetMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null)));
                // Waits for both the click and the menu to close, so the log is final.
                WaitFor(() => log.Length > 0 && !menu.IsVisible);
                Assert.Equal("Copy;", log);
            }
        }

        [Fact]
        public void ContextMenuShownAtAPointOfAControlOpensThere()
        {
            // A manual location puts the form away from the screen origin, so client and screen
            // coordinates differ.
            using (Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(120, 90) })
            {
                Label target;
                UICommandManager manager;
                UIContextMenu menu = ContextMenu(form, out target, out manager);
                Point at = Point.Empty;
                // The popup's location is read while it is shown, then the menu is closed, so Show
                // and WaitFor end.
                After(300, () => { at = ((Control)typeof(UIContextMenu).GetMethod("GetMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null)).Location; menu.Close(); });
                menu.Show(target, 30, 40);
                WaitFor(() => at != Point.Empty && !menu.IsVisible);
                // The menu's top-left lands on the given client point, converted to screen
                // coordinates.
                Assert.Equal(target.PointToScreen(new Point(30, 40)), at);
            }
        }

        [Fact]
        public void BarsOfARowShrinkToAFormNarrowerThanThemAndGrowBackWhenItWidens()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "New", "Open", "Save", "Cut", "Copy", "Paste", "Undo", "Redo");
                // A 200-pixel client area is narrower than the two four-button bars together.
                form.ClientSize = new Size(200, 300);
                TestBar one = Bar(manager, "One", 0, "New", "Open", "Save", "Cut");
                TestBar two = Bar(manager, "Two", 0, "Copy", "Paste", "Undo", "Redo");
                form.Show();
                string clicks = "";
                manager.CommandClick += (s, e) => clicks += e.Command.Key + ";";
                Action click = delegate
                {
                    // ButtonOf assumes every button is visible, so only the buttons still shown
                    // react to these clicks.
                    one.ClickAt(ButtonOf(one, "New").X, ButtonOf(one, "New").Y);
                    one.ClickAt(ButtonOf(one, "Cut").X, ButtonOf(one, "Cut").Y);
                    two.ClickAt(ButtonOf(two, "Redo").X, ButtonOf(two, "Redo").Y);
                };

                // The bars fit the narrow form side by side; the shrunk one keeps its first button, the rest go to chevrons.
                Assert.True(one.Right <= two.Left && two.Right <= 200);
                click();
                // Only New is clicked, because Cut and Redo are in chevrons at this width.
                Assert.Equal("New;", clicks);

                // Wider, the bars show whole again; wrapped to two rows and unwrapped, they stand side by side whole.
                foreach (int width in new[] { 800, 102, 800 })
                    form.ClientSize = new Size(width, 300);
                Assert.Equal(one.Top, two.Top);
                Assert.True(one.Right <= two.Left);
                clicks = "";
                click();
                Assert.Equal("New;Cut;Redo;", clicks);

                // Dragged into the other's row of the narrow form, a bar keeps its place as the other wraps; widened, they stand side by side.
                one.Down(3, 5);
                // One is first dragged down to a row of its own. The form is then narrowed, and
                // One is dragged back up into Two's row.
                one.MoveTo(3, 5 + one.Height + 4);
                one.Up(3, 5 + one.Height + 4);
                form.ClientSize = new Size(102, 300);
                one.Down(3, 5);
                one.MoveTo(3, 5 - one.Height - 2);
                one.Up(3, 5 - one.Height - 2);
                // The dragged bar keeps its place, and Two wraps beneath it.
                Assert.True(two.Top >= one.Bottom);
                form.ClientSize = new Size(800, 300);
                Assert.Equal(one.Top, two.Top);
                Assert.True(one.Right <= two.Left);
            }
        }

        [Fact]
        public void LayoutWithAFloatingBarLoadsIntoANewFormWithEachBarInItsPlace()
        {
            using (Form form = new Form())
            using (Form other = new Form())
            {
                UICommandManager manager = Manager(form, "One", "Two", "Three");
                TestBar one = Bar(manager, "One", 0, "One");
                TestBar two = Bar(manager, "Two", 0, "Two");
                TestBar three = Bar(manager, "Three", 0, "Three");
                form.Show();
                // Three is first dragged sideways along the row, then down to 200, where it
                // floats. Its window is then moved to a known point.
                three.Down(3, 5);
                three.MoveTo(3 + 100, 5);
                three.Up(3 + 100, 5);
                three.Down(3, 5);
                three.MoveTo(3, 200);
                three.FindForm().Location = new Point(400, 300);
                Assert.Equal(BarsDockStyle.Floating, three.DockStyle);
                string layout = manager.GetLayout().GetXmlString();

                UICommandManager otherManager = Manager(other, "One", "Two", "Three");
                TestBar[] bars = { Bar(otherManager, "One", 0, "One"), Bar(otherManager, "Two", 0, "Two"), Bar(otherManager, "Three", 0, "Three") };
                other.Show();
                // Loaded into a second form with bars of the same keys, the layout reproduces the
                // docked bounds and the floating window's place and size.
                otherManager.CurrentLayout = UICommandBarsLayout.FromXMLString(layout);
                Assert.Equal(one.Bounds, bars[0].Bounds);
                Assert.Equal(two.Bounds, bars[1].Bounds);
                Assert.Equal(BarsDockStyle.Floating, bars[2].DockStyle);
                Assert.Equal(new Point(400, 300), bars[2].FindForm().Location);
                Assert.Equal(three.Size, bars[2].Size);
                // Both managers are disposed before the using blocks dispose their forms.
                manager.Dispose();
                otherManager.Dispose();
            }
        }

        [Fact]
        public void OnlyBarIsDraggedOutOfItsRebarAndAFloatingBarMovesByItsGrip()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Manager(form, "One");
                TestBar bar = Bar(manager, "Bar", 0, "One");
                form.Show();
                // Screen coordinates of the grip, because this test moves the real pointer.
                Point grip = bar.PointToScreen(new Point(3, 5));

                // Pressed on the grip and dragged down and away, the bar floats under the pointer.
                MoveTo(grip);
                Button(LeftButtonDown, grip, bar);
                // The pointer moves in steps, away and down, until the bar floats. The release
                // goes to its new window.
                foreach (int down in new[] { 10, 30, 50, 80, 150 })
                    MoveTo(new Point(grip.X + 100, grip.Y + down));
                Assert.Equal(BarsDockStyle.Floating, bar.DockStyle);
                Button(LeftButtonUp, new Point(grip.X + 100, grip.Y + 150), bar.FindForm());

                // The grip of the floating bar moves its window with the pointer.
                Form window = bar.FindForm();
                Point start = window.Location;
                grip = bar.PointToScreen(new Point(3, 5));
                MoveTo(grip);
                Button(LeftButtonDown, grip, bar);
                MoveTo(new Point(grip.X + 40, grip.Y + 20));
                MoveTo(new Point(grip.X + 80, grip.Y + 40));
                Button(LeftButtonUp, new Point(grip.X + 80, grip.Y + 40), window);
                // The window moves by the same 80 by 40 pixels as the pointer.
                Assert.Equal(new Point(start.X + 80, start.Y + 40), window.Location);
                Assert.Equal(BarsDockStyle.Floating, bar.DockStyle);

                // Dropped by its grip on the top edge of the form, the bar docks there again.
                Point edge = form.PointToScreen(new Point(20, 0));
                grip = bar.PointToScreen(new Point(3, 5));
                // The drop point keeps the grip's offset from the window's top-left. For example,
                // a grip 3 pixels right of the window's left edge is dropped 3 pixels right of the
                // form edge point's x.
                Point drop = new Point(grip.X + edge.X - window.Left, grip.Y + edge.Y - window.Top);
                MoveTo(grip);
                Button(LeftButtonDown, grip, bar);
                // A small move first, which starts the drag, before the jump to the drop point.
                MoveTo(new Point(grip.X + 10, grip.Y - 10));
                MoveTo(drop);
                Button(LeftButtonUp, drop, window);
                Assert.Equal(BarsDockStyle.Top, bar.DockStyle);
                manager.Dispose();
            }
        }

        [Fact]
        public void ToolbarOfTheActiveMdiChildShowsInTheParentAndTheNextActiveChildMergesAfterAClose()
        {
            using (Form parent = new Form())
            {
                parent.IsMdiContainer = true;
                UICommandManager parentManager = Manager(parent, "File");
                TestBar parentMenu = Bar(parentManager, "Menu", 0, "File");
                parent.Show();
                string clicks = "";
                TestBar[] tools = new TestBar[2];
                Form[] children = new Form[2];
                // Two children, each with a menu of Edit i and a toolbar Tools i in row 1. The
                // second one shown is the active child.
                for (int i = 0; i < 2; i++)
                {
                    children[i] = new Form();
                    children[i].MdiParent = parent;
                    UICommandManager childManager = Notices.Dismissing(() => new UICommandManager());
                    childManager.Commands.Add(new UICommand("Edit" + i, "Edit" + i));
                    childManager.Commands.Add(new UICommand("Tool" + i, "Tool" + i));
                    childManager.ContainerControl = children[i];
                    Bar(childManager, "Menu", 0, "Edit" + i);
                    tools[i] = Bar(childManager, "Tools" + i, 1, "Tool" + i);
                    childManager.CommandClick += (s, e) => clicks += e.Command.Key + ";";
                    children[i].Show();
                    // Each child is activated and merged before the next one is made.
                    Application.DoEvents();
                }

                // The toolbar of the active child stands in the parent's rebar, under the merged menu.
                Assert.Same(parentMenu.Parent, tools[1].Parent);
                // Only the active child's toolbar is in the parent's rebar.
                Assert.NotSame(parentMenu.Parent, tools[0].Parent);
                tools[1].ClickAt(ButtonOf(tools[1], "Tool1").X, ButtonOf(tools[1], "Tool1").Y);
                Assert.Equal("Tool1;", clicks);

                // Closed, it leaves; the child active now merges its menu and toolbar.
                children[1].Close();
                Application.DoEvents();
                // After the close, the first child's menu and toolbar merge into the parent.
                Assert.Equal(new[] { "File", "Edit0" }, KeysOf(parentMenu));
                Assert.Same(parentMenu.Parent, tools[0].Parent);
                tools[0].ClickAt(ButtonOf(tools[0], "Tool0").X, ButtonOf(tools[0], "Tool0").Y);
                Assert.Equal("Tool1;Tool0;", clicks);
                Assert.NotSame(parentMenu.Parent, tools[1].Parent);
            }
        }

        private static string[] KeysOf(UICommandBar bar)
        {
            // The keys come out in the order of the bar's items, so merged items come after the
            // parent's own.
            string[] keys = new string[bar.Commands.Count];
            for (int i = 0; i < keys.Length; i++)
                keys[i] = bar.Commands[i].Key;
            return keys;
        }
    }
}
