/*
 * Exercises a docking panel manager through its public events and properties and through simulated
 * mouse input on a real, shown form. Each test builds a form with NewForm or an MDI parent,
 * attaches a manager with NewManager, adds panels or groups, then shows the form and calls Pump so
 * layout runs before anything is measured. Mouse gestures go through the TestPanel and TestGroup
 * subclasses, which can reach the protected handlers, or through reflection for controls that are
 * not subclassed here. Click positions for captions, buttons, splitters and tabs come from pixel
 * arithmetic that matches the current drawing layout, so changing caption, button or splitter
 * sizes means updating these offsets.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.UI.Dock;
using Xunit;

namespace Controls.Tests
{
    /// <summary>
    /// Every test disposes its form through using, so the manager, panels and any windows owned by
    /// the form go away with it; a floating window is disposed by hand where the form does not take
    /// it along.
    /// </summary>
    public class DockTests
    {
        // A panel and a group whose mouse handlers a test can reach, as a user's mouse would.
        private class TestPanel : UIPanel
        {
            /// <summary>
            /// Uses a left button press with a click count of 1. The matching move carries a count
            /// of 0, so the handler sees a button held down while the pointer moves. Coordinates
            /// are in the panel's client space, so a screen or form point must go through
            /// PointToClient before it is passed in.
            /// </summary>
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void MoveTo(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            /// <summary>
            /// A click here is only a press and a release at the same point, with no move between
            /// them. The caption button tests depend on this, so the gesture cannot turn into a
            /// drag.
            /// </summary>
            public void Click(int x, int y) { Down(x, y); Up(x, y); }
            /// <summary>
            /// Moves 10 pixels right and down from the press before moving to the target, so the
            /// handler sees the pointer leave the press point before the drop position. For
            /// example, Drag((50,8), (400,290)) sends a press at (50,8), moves to (60,18) and then
            /// (400,290), and releases at (400,290).
            /// </summary>
            public void Drag(Point from, Point to) { Down(from.X, from.Y); MoveTo(from.X + 10, from.Y + 10); MoveTo(to.X, to.Y); Up(to.X, to.Y); }
        }

        private class TestGroup : UIPanelGroup
        {
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void MoveTo(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            // Clicks along the tabs at the bottom of the group until done says the wanted tab was hit.
            public void ClickTabs(Func<bool> done)
            {
                // Steps 4 pixels at a time and checks done before each click, so the loop stops
                // right after the first click that satisfies it. On a group 100 pixels wide it
                // tries at most x = 4, 8, …, 96, which is 24 clicks. If no click satisfies done,
                // it ends at the group's width without failing; the asserts that follow catch that
                // case.
                for (int x = 4; x < Width && !done(); x += 4)
                {
                    // Height - 6 lies inside the strip along the bottom edge, so each press falls
                    // on a tab and not on the panels above it.
                    Down(x, Height - 6);
                    Up(x, Height - 6);
                }
            }
        }

        // Shows the tabbed MDI parent with its documents One and Two.
        private static void ShowDocuments(Form form, UIPanelManager manager, out Form one, out Form two)
        {
            // TabbedMdi is switched on before the form is shown and before the children are
            // created, so each child is picked up as a tab when it appears.
            manager.TabbedMdi = true;
            form.Show();
            one = new Form { MdiParent = form, Text = "One" };
            two = new Form { MdiParent = form, Text = "Two" };
            one.Show();
            two.Show();
            // Pump runs after both children are shown, so the tabs and their group exist before
            // the caller inspects MdiTabGroups.
            Pump();
        }

        // A left press at x on a tab group's strip.
        private static void PressStrip(UIMdiTabGroup group, int x)
        {
            // The press is at half the strip's height, which keeps the y coordinate inside the
            // strip whatever height it draws at.
            MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, x, group.Height / 2, 0);
            // UIMdiTabGroup has no test subclass, so the protected OnMouseDown declared on Control
            // is looked up by reflection and invoked on the group. Only a press is sent; the tab
            // and close-button handling tested here already happen on the press.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(group, new object[] { press });
            Pump();
        }

        /// <summary>
        /// Processes pending window messages in ten rounds with a 5 ms sleep after each, about 50
        /// ms in all. Layout, activation and window creation that the framework queues rather than
        /// runs at once are then done before a test reads sizes or parents. Most state changes in
        /// the tests are followed by a call to it for this reason.
        /// </summary>
        private static void Pump()
        {
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        private static Form NewForm()
        {
            // The 800 by 600 size gives the docking arithmetic in the tests room for a free middle
            // area; drop points such as (450, 300) fall inside that area.
            Form form = new Form();
            form.Size = new Size(800, 600);
            // A multiline TextBox filling the form stands for the document area that docked panels
            // push aside. SplitterStopsBeforeTheNeighbouringPanelsAreCovered finds it again with
            // OfType<TextBox>().Single(), so the form must contain only one TextBox.
            form.Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill });
            return form;
        }

        private static UIPanelManager NewManager(Control container)
        {
            // The constructor runs inside Notices.Dismissing, the same wrapper the licence test
            // uses around its own construction and validation.
            UIPanelManager manager = Notices.Dismissing(() => new UIPanelManager());
            // ContainerControl is set before any panel is added, because the tests expect added
            // panels to end up with this container as their Parent.
            manager.ContainerControl = container;
            return manager;
        }

        private static T NewPanel<T>(string text, PanelDockStyle dock) where T : UIPanel, new()
        {
            // The new() constraint lets the same helper build plain UIPanel and TestPanel
            // instances, so the tests that simulate mouse input get the same setup as the others.
            T panel = new T();
            panel.Text = text;
            panel.DockStyle = dock;
            // The ListBox is placed in InnerContainer and not in the panel itself, so the tests
            // can tell the caption area from the hosted content.
            panel.InnerContainer.Controls.Add(new ListBox { Dock = DockStyle.Fill });
            return panel;
        }

        // The pin (auto-hide) button sits left of the close button at the right end of the caption.
        private static Point PinButton(UIPanelBase panel, int splitter)
        {
            // Measured from the right edge: the splitter strip, 2 pixels, the 16-pixel close
            // button plus a 1-pixel gap, then 8 pixels into the pin button. With a width of 200
            // and a splitter of 4 this gives x = 169; the close point in
            // ClosingAPanelHidesItAndCanBeRefused is x = 186 at the same width, 17 pixels to the
            // right. Passing 0 for splitter computes the point as if no splitter strip lay at the
            // right edge.
            return new Point(panel.Width - splitter - 2 - 16 - 1 - 8, 10);
        }

        /// <summary>
        /// Adds one panel per side and checks the DockStyle mapping, that each panel is parented to
        /// the form, the caption offset, the hosted control and that the outer panels reach the
        /// form's edges.
        /// </summary>
        [Fact]
        public void PanelsDockOnEachSideAndHostTheirControls()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                UIPanel left = NewPanel<UIPanel>("Left", PanelDockStyle.Left);
                UIPanel top = NewPanel<UIPanel>("Top", PanelDockStyle.Top);
                UIPanel right = NewPanel<UIPanel>("Right", PanelDockStyle.Right);
                UIPanel bottom = NewPanel<UIPanel>("Bottom", PanelDockStyle.Bottom);
                manager.Panels.Add(left);
                manager.Panels.Add(top);
                manager.Panels.Add(right);
                manager.Panels.Add(bottom);
                form.Show();
                Pump();

                Assert.Equal(new[] { DockStyle.Left, DockStyle.Top, DockStyle.Right, DockStyle.Bottom }, new[] { left.Dock, top.Dock, right.Dock, bottom.Dock });
                foreach (UIPanel panel in new[] { left, top, right, bottom })
                {
                    Assert.Same(form, panel.Parent);
                    // A content top of at least 20 pixels is taken as proof that a caption is
                    // drawn above the content.
                    Assert.True(panel.InnerContainer.Top >= 20, "the caption stands above the content");
                    Assert.Equal(DockStyle.Fill, panel.InnerContainer.Controls[0].Dock);
                    Assert.True(panel.ClientRectangle.Contains(panel.InnerContainer.Bounds));
                }
                Assert.Equal(0, left.Left);
                Assert.Equal(form.ClientSize.Width, right.Right);
                Assert.Equal(form.ClientSize.Height, bottom.Bottom);
                // FindPanel is looked up by the panel's Name, which the test never sets, so this
                // checks the lookup of whatever name the panel was given.
                Assert.Same(left, manager.FindPanel(left.Name));
                Assert.Equal(4, manager.DockedPanels.Length);
            }
        }

        /// <summary>
        /// Checks that GroupSelectedPanelChanging can cancel a tab switch and that, when it does
        /// not cancel, Changed follows Changing for the same panel.
        /// </summary>
        [Fact]
        public void TabGroupSelectsThePanelOfTheClickedTabAndRaisesTheGroupEvents()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestGroup group = new TestGroup { GroupStyle = PanelGroupStyle.Tab, DockStyle = PanelDockStyle.Bottom };
                UIPanel a = NewPanel<UIPanel>("Alpha", PanelDockStyle.Left);
                UIPanel b = NewPanel<UIPanel>("Beta", PanelDockStyle.Left);
                group.Panels.Add(a);
                group.Panels.Add(b);
                manager.Panels.Add(group);
                string log = "";
                bool cancel = true;
                // The handler reads cancel each time it runs, so setting the local later changes
                // the result of the next attempt without re-subscribing.
                manager.GroupSelectedPanelChanging += (s, e) => { log += "changing " + e.Panel.Text + ";"; e.Cancel = cancel; };
                manager.GroupSelectedPanelChanged += (s, e) => log += "changed " + e.Panel.Text + ";";
                form.Show();
                Pump();
                Assert.Same(a, group.SelectedPanel);

                // The tabs run along the bottom of the group: click along them until Beta's tab is hit.
                group.ClickTabs(() => log.Length > 0);
                // The log holds only Beta's entry, so the first tab the sweep hit that raised an
                // event was Beta's; a press on the tab of the already selected Alpha logged
                // nothing.
                Assert.Equal("changing Beta;", log);
                Assert.Same(a, group.SelectedPanel);

                cancel = false;
                log = "";
                group.ClickTabs(() => group.SelectedPanel == b);
                Assert.Same(b, group.SelectedPanel);
                Assert.Equal("changing Beta;changed Beta;", log);
                // Tab pages share one set of bounds, so the newly selected page sits exactly where
                // the old one sat.
                Assert.Equal(b.Bounds, a.Bounds);
                Assert.True(b.Bottom < group.Height - 10, "the tab strip stays below the panels");
            }
        }

        /// <summary>
        /// Drags the splitter between two side-by-side tiles 30 pixels to the right and checks that
        /// the first tile gains exactly what the second loses.
        /// </summary>
        [Fact]
        public void TileSplitterDragMovesTheBorderBetweenTwoTiles()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestGroup group = new TestGroup { GroupStyle = PanelGroupStyle.VerticalTiles, DockStyle = PanelDockStyle.Top };
                // A fixed height of 200 keeps the press at y = 50 inside both tiles.
                group.Height = 200;
                UIPanel a = NewPanel<UIPanel>("Alpha", PanelDockStyle.Left);
                UIPanel b = NewPanel<UIPanel>("Beta", PanelDockStyle.Left);
                group.Panels.Add(a);
                group.Panels.Add(b);
                manager.Panels.Add(group);
                form.Show();
                Pump();

                Assert.Equal(a.Top, b.Top);
                Assert.True(b.Left > a.Right, "a splitter lies between the tiles");
                int widthA = a.Width, widthB = b.Width;
                // Adding half of SplitterSize to a.Right puts the press in the middle of the
                // splitter gap. With SplitterSize 4 and a.Right 300, the press lands at x = 302
                // and the release at x = 332.
                int x = a.Right + manager.SplitterSize / 2;
                group.Down(x, 50);
                group.MoveTo(x + 30, 50);
                group.Up(x + 30, 50);
                Pump();
                Assert.Equal(widthA + 30, a.Width);
                Assert.Equal(widthB - 30, b.Width);
            }
        }

        /// <summary>
        /// Compares the minimum size of a two-tile group with that of a three-tile group in the
        /// same style; GetMinimumSize is non-public and is reached by reflection on UIPanelBase.
        /// </summary>
        [Fact]
        public void AHorizontallyTiledGroupTakesItsSplittersInItsMinimumHeight()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                UIPanelGroup two = new UIPanelGroup { GroupStyle = PanelGroupStyle.HorizontalTiles, DockStyle = PanelDockStyle.Left };
                UIPanelGroup three = new UIPanelGroup { GroupStyle = PanelGroupStyle.HorizontalTiles, DockStyle = PanelDockStyle.Right };
                // Indexes 0 and 1 go to two and indexes 2 to 4 go to three, so the groups hold two
                // and three tiles.
                for (int i = 0; i < 5; i++)
                    (i < 2 ? two : three).Panels.Add(NewPanel<UIPanel>("P" + i, PanelDockStyle.Left));
                manager.Panels.Add(two);
                manager.Panels.Add(three);
                form.Show();
                Pump();
                System.Reflection.MethodInfo minimum = typeof(UIPanelBase).GetMethod("GetMinimumSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                Size panel = (Size)minimum.Invoke(two.Panels[0], null), ofTwo = (Size)minimum.Invoke(two, null), ofThree = (Size)minimum.Invoke(three, null);
                Assert.Equal(ofTwo.Width, ofThree.Width);
                // The three-tile group must be taller than the two-tile group by more than one
                // panel's minimum height. The extra tile adds its own height plus another
                // splitter.
                Assert.True(ofThree.Height - ofTwo.Height > panel.Height);
            }
        }

        /// <summary>
        /// Pins a docked panel into auto-hide, shows it from the left strip and pins it back,
        /// checking parent, strip contents and the order of the events.
        /// </summary>
        [Fact]
        public void PinButtonAutoHidesThePanelAndShowingAndPinningBringItBack()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestPanel left = NewPanel<TestPanel>("Left", PanelDockStyle.Left);
                manager.Panels.Add(left);
                string log = "";
                manager.PanelAutoHideChanged += (s, e) => log += "autohide " + e.Panel.AutoHide + ";";
                // The handler logs whether the panel has any parent when the active state changes,
                // which tells showing apart from a panel that has no host.
                manager.PanelAutoHideActiveChanged += (s, e) => log += "shown " + (e.Panel.Parent != null) + ";";
                form.Show();
                Pump();

                left.Click(PinButton(left, manager.SplitterSize).X, 10);
                Pump();
                Assert.True(left.AutoHide);
                // Once auto-hidden, the panel no longer has the form as its parent, and its tab
                // shows up in AutoHideLeftStrip instead.
                Assert.NotSame(form, left.Parent);
                Assert.Equal(new UIPanelBase[] { left }, manager.AutoHideLeftStrip.Panels);
                Assert.True(manager.AutoHideLeftStrip.Width > 0);

                // A left click on the panel's tab in the strip shows it.
                MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, manager.AutoHideLeftStrip.Width / 2, 20, 0);
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(manager.AutoHideLeftStrip, new object[] { press });
                Pump();
                Assert.True(left.Visible && left.Parent != null && left.Parent != form, "shown in the auto-hide window");
                // The window that shows the panel starts exactly at the strip's right edge, so it
                // slides out beside the strip and not over it.
                Assert.Equal(manager.AutoHideLeftStrip.Right, left.Parent.Left);

                // The second pin click passes 0 as the splitter width, so the pin point is
                // computed for the panel as it sits in the slide-out window.
                left.Click(PinButton(left, 0).X, 10);
                Pump();
                Assert.False(left.AutoHide);
                Assert.Same(form, left.Parent);
                Assert.Empty(manager.AutoHideLeftStrip.Panels);
                Assert.Equal(0, manager.AutoHideLeftStrip.Width);
                // Only three entries appear; after the pin the panel is docked again, and
                // Assert.Empty above checks that the strip is empty and has zero width.
                Assert.Equal("autohide True;shown True;autohide False;", log);
            }
        }

        /// <summary>
        /// Drags the caption to the middle of the form to float the panel, then to the right edge
        /// to dock it there, then onto another panel to form a tab group.
        /// </summary>
        [Fact]
        public void DraggingTheCaptionFloatsThePanelAndDroppingOnAnEdgeDocksIt()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestPanel panel = NewPanel<TestPanel>("Tools", PanelDockStyle.Left);
                manager.Panels.Add(panel);
                string log = "";
                manager.DraggingPanel += (s, e) => log += "dragging " + e.DockState + ";";
                manager.PanelDrop += (s, e) => log += "drop " + e.DropAction + " " + e.DockStyle + ";";
                form.Show();
                Pump();

                // Target points are chosen in form coordinates and converted through screen space
                // into the panel's own client space, because Drag sends coordinates relative to
                // the dragged panel.
                Point middle = panel.PointToClient(form.PointToScreen(new Point(450, 300)));
                panel.Drag(new Point(50, 8), middle);
                Pump();
                Assert.Equal(PanelDockState.Floating, panel.DockState);
                Assert.NotNull(panel.FloatingWindow);
                Assert.True(panel.FloatingWindow.Visible);
                Assert.Same(panel.FloatingWindow, panel.Parent);
                Assert.Equal(new UIPanelBase[] { panel }, manager.FloatingPanels);
                // EndsWith is used because DraggingPanel can fire more than once during a drag;
                // only the last drag state and the drop entry are checked.
                Assert.EndsWith("dragging Floating;drop FloatingReposition Left;", log);

                log = "";
                // Four pixels in from the form's right client edge is taken as a drop on that
                // edge, which docks the panel on the right.
                Point rightEdge = panel.PointToClient(form.PointToScreen(new Point(form.ClientSize.Width - 4, 300)));
                panel.Drag(new Point(50, 8), rightEdge);
                Pump();
                Assert.Equal(PanelDockState.Docked, panel.DockState);
                Assert.Equal(PanelDockStyle.Right, panel.DockStyle);
                Assert.Same(form, panel.Parent);
                Assert.Equal(form.ClientSize.Width, panel.Right);
                Assert.Null(panel.FloatingWindow);
                Assert.EndsWith("drop DockedReposition Right;", log);

                // Dropped on the middle of another panel, the two form a tab group in its place.
                UIPanel other = NewPanel<UIPanel>("Other", PanelDockStyle.Left);
                manager.Panels.Add(other);
                Pump();
                log = "";
                // The centre of the other panel is converted into the dragged panel's client
                // space. Since the dragged panel is docked right by now, this point can lie
                // outside its own bounds.
                Point onOther = panel.PointToClient(other.PointToScreen(new Point(other.Width / 2, other.Height / 2)));
                panel.Drag(new Point(50, 8), onOther);
                Pump();
                Assert.NotNull(panel.ParentGroup);
                Assert.Same(panel.ParentGroup, other.ParentGroup);
                Assert.Equal(PanelGroupStyle.Tab, panel.ParentGroup.GroupStyle);
                // The new group takes the place and the Left dock style of the panel it was
                // dropped on, and the dropped panel becomes its selected tab.
                Assert.Equal(PanelDockStyle.Left, panel.ParentGroup.DockStyle);
                Assert.Same(panel, panel.ParentGroup.SelectedPanel);
                Assert.EndsWith("drop CreateGroup Left;", log);
            }
        }

        /// <summary>
        /// Clicks the caption's close button while PanelClosedChanging refuses, then again while it
        /// allows the close, and then reopens the panel through the Closed property.
        /// </summary>
        [Fact]
        public void ClosingAPanelHidesItAndCanBeRefused()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestPanel panel = NewPanel<TestPanel>("Tools", PanelDockStyle.Left);
                manager.Panels.Add(panel);
                string log = "";
                bool refuse = true;
                manager.PanelClosedChanging += (s, e) => e.Cancel = refuse;
                manager.PanelClosedChanged += (s, e) => log += "closed " + e.Panel.Closed + ";";
                form.Show();
                Pump();

                // The close point is 8 pixels into the button right of the splitter strip and a
                // 2-pixel margin; with width 200 and a splitter of 4 it is x = 186.
                Point close = new Point(panel.Width - manager.SplitterSize - 2 - 8, 10);
                panel.Click(close.X, close.Y);
                // A refused close raises no PanelClosedChanged, which is why the log holds only
                // the two later entries.
                Assert.False(panel.Closed);
                refuse = false;
                panel.Click(close.X, close.Y);
                Assert.True(panel.Closed);
                Assert.False(panel.Visible);
                // Setting Closed back to false shows the panel again and raises PanelClosedChanged
                // just as the click did.
                panel.Closed = false;
                Assert.True(panel.Visible);
                Assert.Equal("closed True;closed False;", log);
            }
        }

        /// <summary>
        /// Drags the splitter strip of a left panel and of a bottom panel and checks the new sizes
        /// against the distance moved.
        /// </summary>
        [Fact]
        public void DockedSplitterDragResizesThePanel()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestPanel left = NewPanel<TestPanel>("Left", PanelDockStyle.Left);
                TestPanel bottom = NewPanel<TestPanel>("Bottom", PanelDockStyle.Bottom);
                manager.Panels.Add(left);
                manager.Panels.Add(bottom);
                form.Show();
                Pump();

                int width = left.Width;
                // The left panel's splitter lies along its right edge, so the press at width - 2
                // lands on it. Moving from width - 2 to width + 38 is 40 pixels, which the width
                // must grow by.
                left.Down(width - 2, 100);
                left.MoveTo(width + 38, 100);
                left.Up(width + 38, 100);
                Assert.Equal(width + 40, left.Width);

                int height = bottom.Height;
                // A bottom panel's splitter lies along its top edge. Pressing at y = 1 and moving
                // to y = -29 drags it 30 pixels up, above the panel, so the height grows by 30.
                bottom.Down(50, 1);
                bottom.MoveTo(50, -29);
                bottom.Up(50, -29);
                Assert.Equal(height + 30, bottom.Height);
            }
        }

        /// <summary>
        /// Follows two MDI children through tab creation, a move into a second tab group, and
        /// closing through that group's close button, checking the group count and the event order.
        /// </summary>
        [Fact]
        public void TabbedMdiShowsChildrenAsTabsInGroups()
        {
            using (Form form = new Form { IsMdiContainer = true, Size = new Size(800, 600) })
            {
                UIPanelManager manager = NewManager(form);
                string log = "";
                manager.MdiTabCreated += (s, e) => log += "created " + e.Tab.Text + ";";
                manager.MdiTabGroupCreated += (s, e) => log += "group " + e.Tab.Text + ";";
                manager.MdiTabClosing += (s, e) => log += "closing " + e.Tab.Text + ";";
                manager.MdiTabClosed += (s, e) => log += "closed " + e.Tab.Text + ";";
                manager.MdiTabGroupDestroyed += (s, e) => log += "destroyed;";
                Form one, two;
                ShowDocuments(form, manager, out one, out two);

                Assert.Single(manager.MdiTabGroups);
                Assert.Equal(new[] { "One", "Two" }, Array.ConvertAll(manager.MdiTabGroups[0].MdiTabs, t => t.Text));
                Assert.Equal("created One;created Two;", log);

                log = "";
                // NewMdiTabGroup called with Two's tab moves that tab into a new, second group;
                // the first group keeps One.
                manager.NewMdiTabGroup(manager.FindMdiTab(two));
                Assert.Equal(2, manager.MdiTabGroups.Length);
                Assert.Same(two, manager.MdiTabGroups[1].MdiTabs[0].Form);
                Assert.Equal("group Two;", log);

                log = "";
                // Selecting the tab activates its form, so Two is the active MDI child before the
                // close button is pressed.
                manager.FindMdiTab(two).Select();
                Assert.Same(two, form.ActiveMdiChild);
                UIMdiTabGroup second = manager.MdiTabGroups[1];
                // The close button stands at the right end of the strip.
                PressStrip(second, second.Width - 3 - 8);
                Assert.True(two.IsDisposed);
                // The group is destroyed between closing and closed, because removing Two leaves
                // the second group empty.
                Assert.Equal("closing Two;destroyed;closed Two;", log);
                Assert.Single(manager.MdiTabGroups);
            }
        }

        /// <summary>
        /// Saves a layout with a resized left panel, a closed tile, a two-tile group and a floating
        /// panel, scrambles all of these, loads the saved stream and checks that every part is
        /// back.
        /// </summary>
        [Fact]
        public void SavedLayoutLoadsBackToTheSameDocking()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                UIPanel left = NewPanel<UIPanel>("Left", PanelDockStyle.Left);
                UIPanel right = NewPanel<UIPanel>("Right", PanelDockStyle.Right);
                UIPanel tile = NewPanel<UIPanel>("Tile", PanelDockStyle.Right);
                UIPanel floating = NewPanel<UIPanel>("Floating", PanelDockStyle.Left);
                UIPanelGroup group = new UIPanelGroup { GroupStyle = PanelGroupStyle.HorizontalTiles, DockStyle = PanelDockStyle.Right };
                group.Panels.Add(right);
                group.Panels.Add(tile);
                manager.Panels.Add(left);
                manager.Panels.Add(group);
                manager.Panels.Add(floating);
                form.Show();
                Pump();
                left.Width = 150;
                floating.UndockPanel();
                // Closing a tile inside the group is one of the states the saved layout must bring
                // back.
                right.Closed = true;
                Pump();
                MemoryStream stream = new MemoryStream();
                // SaveLayoutFile writes the current state into the stream; the stream stays open
                // so it can be rewound and read below.
                manager.SaveLayoutFile(stream);

                left.DockStyle = PanelDockStyle.Bottom;
                right.Closed = false;
                floating.DockPanel();
                // The tile is moved out of its group and to the top level of the manager, so the
                // load must put it back into the group.
                group.Panels.Remove(tile);
                manager.Panels.Add(tile);
                Assert.Equal(DockStyle.Bottom, left.Dock);
                Pump();
                // The stream must be rewound before loading, because saving left its position at
                // the end of the written data.
                stream.Position = 0;
                manager.LoadLayoutFile(stream);
                Pump();

                Assert.Equal(PanelDockStyle.Left, left.DockStyle);
                Assert.Equal(DockStyle.Left, left.Dock);
                Assert.Equal(150, left.Width);
                Assert.True(right.Closed);
                Assert.Same(group, tile.ParentGroup);
                Assert.Same(form, group.Parent);
                Assert.Equal(PanelDockState.Floating, floating.DockState);
                Assert.Same(floating.FloatingWindow, floating.Parent);

                // GetLayout captures the current state as a UIPanelLayout, and LoadLayout
                // re-applies it without a stream, so the Top dock set just before is undone.
                UIPanelLayout layout = manager.GetLayout();
                layout.Key = "Saved";
                manager.Layouts.Add(layout);
                left.DockStyle = PanelDockStyle.Top;
                manager.LoadLayout(layout);
                Assert.Equal(PanelDockStyle.Left, left.DockStyle);
                // A copy of the layout carries its custom properties.
                layout.CustomProperties.Add(new JanusCustomProperty("User", "Ann"));
                // CloneLayout(false) must return a layout carrying the single custom property just
                // added, with the same value.
                Assert.Equal("Ann", layout.CloneLayout(false).CustomProperties.Cast<JanusCustomProperty>().Single().Value);
                // Mono does not close owned forms with their owner: the floating window goes here.
                floating.FloatingWindow.Dispose();
            }
        }

        /// <summary>
        /// Drags the right panel's splitter 901 pixels to the left, past the far side of an
        /// 800-pixel form, and checks that the fill area between the panels keeps a positive width.
        /// </summary>
        [Fact]
        public void SplitterStopsBeforeTheNeighbouringPanelsAreCovered()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestPanel left = NewPanel<TestPanel>("Left", PanelDockStyle.Left);
                TestPanel right = NewPanel<TestPanel>("Right", PanelDockStyle.Right);
                manager.Panels.Add(left);
                manager.Panels.Add(right);
                form.Show();
                Pump();

                // Pressing at x = 1 hits the splitter along the right panel's left edge; moving to
                // -900 would cover the fill TextBox and the left panel if nothing stopped it.
                right.Down(1, 100);
                right.MoveTo(-900, 100);
                right.Up(-900, 100);
                Pump();
                TextBox fill = form.Controls.OfType<TextBox>().Single();
                Assert.True(fill.Width > 0 && fill.Right <= right.Left && fill.Left >= left.Right, "the area between the panels stays");
            }
        }

        /// <summary>
        /// Floats one panel by dragging and switches a tab group to Beta, saves, undoes both
        /// changes, loads, and checks that the floating size and the group's selection come back.
        /// </summary>
        [Fact]
        public void LayoutRestoresADraggedOutFloatingPanelAndTheGroupSelection()
        {
            using (Form form = NewForm())
            {
                UIPanelManager manager = NewManager(form);
                TestPanel tools = NewPanel<TestPanel>("Tools", PanelDockStyle.Left);
                TestGroup group = new TestGroup { GroupStyle = PanelGroupStyle.Tab, DockStyle = PanelDockStyle.Bottom };
                UIPanel a = NewPanel<UIPanel>("Alpha", PanelDockStyle.Left);
                UIPanel b = NewPanel<UIPanel>("Beta", PanelDockStyle.Left);
                group.Panels.Add(a);
                group.Panels.Add(b);
                manager.Panels.Add(tools);
                manager.Panels.Add(group);
                form.Show();
                Pump();

                tools.Drag(new Point(50, 8), tools.PointToClient(form.PointToScreen(new Point(450, 300))));
                group.ClickTabs(() => group.SelectedPanel == b);
                Pump();
                // The floating window's size is recorded after the drag so the load can be checked
                // against it exactly.
                Size size = tools.FloatingWindow.Size;
                MemoryStream stream = new MemoryStream();
                manager.SaveLayoutFile(stream);

                tools.DockPanel();
                // Selecting Alpha by property undoes the tab click, so Beta's return can only come
                // from the loaded layout.
                group.SelectedPanel = a;
                Pump();
                stream.Position = 0;
                manager.LoadLayoutFile(stream);
                Pump();
                Assert.Equal(PanelDockState.Floating, tools.DockState);
                Assert.Equal(size, tools.FloatingWindow.Size);
                Assert.Same(b, group.SelectedPanel);
                tools.FloatingWindow.Dispose();
            }
        }

        /// <summary>
        /// Splits the documents into a second group through the orientation overload of
        /// NewMdiTabGroup and checks that both documents stay in view, side by side and then one
        /// above the other.
        /// </summary>
        [Fact]
        public void NewMdiTabGroupShowsItsDocumentBesideTheFirst()
        {
            using (Form form = new Form { IsMdiContainer = true, Size = new Size(800, 600) })
            {
                UIPanelManager manager = NewManager(form);
                Form one, two;
                ShowDocuments(form, manager, out one, out two);

                // With no tab given, the test expects Two, the later document, to move into the
                // second group.
                manager.NewMdiTabGroup(MdiGroupOrientation.Vertical);
                Pump();
                UIMdiTabGroup first = manager.MdiTabGroups[0], second = manager.MdiTabGroups[1];
                // A click on the first group's tab activates its form; the second group's form stays in view beside it.
                PressStrip(first, 20);
                Assert.Same(one, form.ActiveMdiChild);
                Assert.True(one.Right <= two.Left && two.Width > 100, "the documents stand side by side");
                Assert.True(first.Right <= second.Left && first.Top == second.Top, "each strip heads its own document");

                // Changing GroupOrientation on an existing layout rearranges the groups once Pump
                // has run, without creating them again.
                manager.TabbedMdiSettings.GroupOrientation = MdiGroupOrientation.Horizontal;
                Pump();
                Assert.True(one.Bottom <= two.Top && one.Left == two.Left, "the documents stand one above the other");
            }
        }

        /// <summary>
        /// Runs the component licence validation for UIPanelManager inside Notices.Dismissing and
        /// checks that a licence object with the expected key comes back and that the manager can
        /// still be constructed.
        /// </summary>
        [Fact]
        public void ManagerLicenceCheckGivesATrialLicence()
        {
            // LicenseManager.Validate is passed the test class as the instance being licensed; it
            // is the same validation the framework runs for licensed components.
            License license = Notices.Dismissing(() => LicenseManager.Validate(typeof(UIPanelManager), this));
            Assert.NotNull(license);
            Assert.Equal("", license.LicenseKey);
            Assert.NotNull(Notices.Dismissing(() => new UIPanelManager()));
        }
    }
}
