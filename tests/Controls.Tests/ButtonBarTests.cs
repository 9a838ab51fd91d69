using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.ButtonBar;
using Xunit;

namespace Controls.Tests
{
    public class ButtonBarTests
    {
        // The real control, with its protected mouse and message handlers reachable.
        private class Bar : ButtonBar
        {
            /// <summary>
            /// These helpers call the protected handlers directly, so the tests need neither a real
            /// mouse nor real focus.
            /// </summary>
            public void Down(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Up(Point p) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Click(Point p) { Down(p); Up(p); }
            public void MoveTo(Point p, MouseButtons button) { OnMouseMove(new MouseEventArgs(button, 0, p.X, p.Y, 0)); }
            /// <summary>
            /// The delta goes in the high 16 bits of wParam: 120 becomes 0x00780000, and -120 keeps
            /// its sign in that half.
            /// </summary>
            public void Wheel(int delta) { Message m = Message.Create(Handle, 522, (IntPtr)(delta << 16), IntPtr.Zero); WndProc(ref m); }
            public bool Key(Keys key) { return ProcessDialogKey(key); }
            /// <summary>
            /// The event args carry no point, so the real cursor is moved over the spot the bar
            /// should react to.
            /// </summary>
            public void DragOn(Point p) { Cursor.Position = PointToScreen(p); OnQueryContinueDrag(new QueryContinueDragEventArgs(1, false, DragAction.Continue)); }
            public void DragOverAt(Point p, object data) { OnDragOver(Drag(p, data)); }
            public void DropAt(Point p, object data) { OnDragDrop(Drag(p, data)); }
            private DragEventArgs Drag(Point p, object data)
            {
                // DragEventArgs takes screen coordinates, so the client point is converted first.
                Point s = PointToScreen(p);
                return new DragEventArgs(new DataObject(data), 0, s.X, s.Y, DragDropEffects.All, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Integer halves are used, so the point lies inside the rectangle for any size of at least
        /// 1 px.
        /// </summary>
        private static Point Center(Rectangle r) { return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2); }

        // A shown bar of the given size with groups of the given numbers of items, laid out by a paint.
        private static Bar Make(int width, int height, params int[] items)
        {
            Bar bar = Notices.Dismissing(() => new Bar());
            for (int g = 0; g < items.Length; g++)
            {
                ButtonBarGroup group = new ButtonBarGroup();
                group.Text = "Group " + g;
                for (int i = 0; i < items[g]; i++)
                {
                    ButtonBarItem item = new ButtonBarItem();
                    item.Text = "Item " + g + "." + i;
                    group.Items.Add(item);
                }
                bar.Groups.Add(group);
            }
            Form form = new Form();
            form.ClientSize = new Size(width, height);
            // The bar fills the whole client area, so the widths and heights that the tests give
            // are the bar's own.
            bar.Bounds = new Rectangle(0, 0, width, height);
            form.Controls.Add(bar);
            form.Show();
            Paint(bar);
            return bar;
        }

        private static void Paint(Control bar)
        {
            // Refresh paints synchronously. The pumps before and after it let the messages that
            // showing and painting queue be handled, so the bounds are up to date when read.
            Application.DoEvents();
            bar.Refresh();
            Application.DoEvents();
        }

        private static void Close(Control bar)
        {
            Form form = bar.FindForm();
            if (form != null) form.Close();
        }

        [Fact]
        public void ClickingHeadersAndItemsSelectsThemAndRaisesTheEvents()
        {
            Bar bar = Make(200, 300, 3, 2);
            List<string> events = new List<string>();
            bar.SelectingGroup += delegate(object s, GroupCancelEventArgs e) { events.Add("SelectingGroup " + e.Group.Text); };
            bar.GroupSelected += delegate { events.Add("GroupSelected " + bar.SelectedGroup.Text); };
            bar.GroupClick += delegate(object s, GroupEventArgs e) { events.Add("GroupClick " + e.Group.Text); };
            bar.SelectingItem += delegate(object s, ItemCancelEventArgs e) { events.Add("SelectingItem " + e.Item.Text); };
            bar.ItemSelected += delegate { events.Add("ItemSelected " + bar.SelectedItem.Text); };
            bar.ItemClick += delegate(object s, ItemEventArgs e) { events.Add("ItemClick " + e.Item.Text); };
            // The first group is selected from the start.
            Assert.Same(bar.Groups[0], bar.SelectedGroup);

            bar.Click(Center(bar.Groups[1].Bounds));
            Assert.Same(bar.Groups[1], bar.SelectedGroup);
            Assert.True(bar.Groups[1].Selected);
            Assert.False(bar.Groups[0].Selected);
            // The newly selected group's items only get their bounds after this paint.
            Paint(bar);

            ButtonBarItem item = bar.Groups[1].Items[1];
            bar.Click(Center(item.Bounds));
            Assert.Same(item, bar.SelectedItem);
            // GroupClick comes before the selection events, but ItemClick comes after them. The
            // item click raises no group events because its group is already selected.
            Assert.Equal(new[] { "GroupClick Group 1", "SelectingGroup Group 1", "GroupSelected Group 1",
                "SelectingItem Item 1.1", "ItemSelected Item 1.1", "ItemClick Item 1.1" }, events);
            Close(bar);
        }

        [Fact]
        public void TheAutomaticEffectUnfoldsTheClickedGroup()
        {
            Bar bar = Make(200, 300, 2, 2, 2);
            bar.UnfoldEffect = UnfoldEffect.Automatic;
            int selected = 0;
            bar.GroupSelected += delegate { selected++; };
            bar.Click(Center(bar.Groups[2].Bounds));
            Assert.Same(bar.Groups[2], bar.SelectedGroup);
            Paint(bar);
            bar.Click(Center(bar.Groups[0].Bounds));
            Assert.Same(bar.Groups[0], bar.SelectedGroup);
            // Two clicks give exactly two selections, even with the unfolding effect.
            Assert.Equal(2, selected);
            Close(bar);
        }

        [Fact]
        public void CancellingTheSelectionKeepsTheSelectedGroupAndItem()
        {
            Bar bar = Make(200, 300, 2, 1);
            bar.SelectingGroup += delegate(object s, GroupCancelEventArgs e) { e.Cancel = true; };
            // Every group change is refused, but only Item 0.1 is refused among the items.
            bar.SelectingItem += delegate(object s, ItemCancelEventArgs e) { e.Cancel = e.Item.Text == "Item 0.1"; };
            bar.SelectedGroup = bar.Groups[1];
            Assert.Same(bar.Groups[0], bar.SelectedGroup);
            bar.SelectedItem = bar.Groups[0].Items[0];
            bar.SelectedItem = bar.Groups[0].Items[1];
            Assert.Same(bar.Groups[0].Items[0], bar.SelectedItem);
            Close(bar);
        }

        [Fact]
        public void SelectingAnItemOfAnotherGroupSelectsItsGroupAndScrollsItIntoView()
        {
            // Group 1's twelve items do not fit into 250 px. EnsureVisible must select that group
            // and scroll until the last item can be hit.
            Bar bar = Make(200, 250, 1, 12);
            ButtonBarItem last = bar.Groups[1].Items[11];
            bar.EnsureVisible(last);
            Paint(bar);
            Assert.Same(bar.Groups[1], bar.SelectedGroup);
            Assert.Equal(HitTest.ButtonBarItem, bar.HitTest(Center(last.Bounds)));
            Assert.Same(last, bar.GetItemFromPoint(Center(last.Bounds)));
            Close(bar);
        }

        [Fact]
        public void TheScrollButtonsAndTheWheelScrollTheItems()
        {
            Bar bar = Make(200, 250, 12);
            ButtonBarItem first = bar.Groups[0].Items[0];
            int top = first.Bounds.Top;
            Control[] buttons = ScrollButtons(bar);
            // The order in Controls is not relied on: the forward button is the lower of the two.
            Control forward = buttons[0].Top > buttons[1].Top ? buttons[0] : buttons[1];
            forward.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(forward, new object[] { EventArgs.Empty });
            Paint(bar);
            int scrolled = first.Bounds.Top;
            Assert.True(scrolled < top);
            // One notch up undoes the button's step, and one notch down repeats it, so a notch and
            // a click scroll the same amount.
            bar.Wheel(120);
            Paint(bar);
            Assert.Equal(top, first.Bounds.Top);
            bar.Wheel(-120);
            Paint(bar);
            Assert.Equal(scrolled, first.Bounds.Top);
            Close(bar);
        }

        [Fact]
        public void DraggingAnItemOrAGroupReordersIt()
        {
            Bar bar = Make(200, 400, 4, 1, 1);
            ButtonBarGroup group = bar.Groups[0];
            ButtonBarItem dragged = group.Items[0];
            Point target = Center(group.Items[2].Bounds);
            // Items [0,1,2,3]: item 0 dropped on item 2 is taken out and placed before it, which
            // gives [1,0,2,3].
            bar.Down(Center(dragged.Bounds));
            bar.DragOverAt(target, dragged);
            bar.DropAt(target, dragged);
            Assert.Equal(new[] { "Item 0.1", "Item 0.0", "Item 0.2", "Item 0.3" }, Texts(group));
            Assert.Equal(1, dragged.Index);
            Paint(bar);

            ButtonBarGroup first = bar.Groups[0];
            bar.Down(Center(first.Bounds));
            // A group is dropped without a DragOver. It lands at index 2 and stays selected.
            bar.DropAt(Center(bar.Groups[2].Bounds), first);
            Assert.Same(first, bar.Groups[2]);
            Assert.Equal(2, first.Index);
            Assert.Same(first, bar.SelectedGroup);
            Close(bar);
        }

        [Fact]
        public void NoMoveDragModeLeavesTheOrder()
        {
            Bar bar = Make(200, 400, 3);
            ButtonBarGroup group = bar.Groups[0];
            ButtonBarItem dragged = group.Items[0];
            Point target = Center(group.Items[2].Bounds);
            Action drag = () => { bar.Down(Center(dragged.Bounds)); bar.DragOverAt(target, dragged); bar.DropAt(target, dragged); };
            // In this mode the drag is allowed but the order stays the same.
            bar.DragMode = DragMode.AutomaticNoMove;
            drag();
            Assert.Equal(new[] { "Item 0.0", "Item 0.1", "Item 0.2" }, Texts(group));
            // The same drag moves the item once the mode allows it.
            bar.DragMode = DragMode.Automatic;
            drag();
            Assert.Equal(new[] { "Item 0.1", "Item 0.0", "Item 0.2" }, Texts(group));
            Close(bar);
        }

        private static string[] Texts(ButtonBarGroup group)
        {
            List<string> texts = new List<string>();
            foreach (ButtonBarItem item in group.Items) texts.Add(item.Text);
            return texts.ToArray();
        }

        private static TextBox Editor(ButtonBar bar)
        {
            foreach (Control c in bar.Controls)
            {
                // The in-place editor is the bar's only TextBox child; it is gone once editing
                // ends.
                if (c is TextBox) return (TextBox)c;
            }
            return null;
        }

        [Fact]
        public void RenamingInPlaceChangesTheTextAndReportsItOnce()
        {
            Bar bar = Make(200, 300, 2, 1);
            int itemRenamed = 0, groupRenamed = 0;
            bar.ItemRenamed += delegate { itemRenamed++; };
            bar.GroupRenamed += delegate { groupRenamed++; };
            ButtonBarItem item = bar.Groups[0].Items[1];
            bar.RenameItem(item);
            Editor(bar).Text = "Renamed";
            Assert.True(bar.Key(Keys.Return));
            Assert.Null(Editor(bar));
            Assert.Equal("Renamed", item.Text);
            // The click after committing must not raise a second rename.
            bar.Click(Center(bar.Groups[0].Items[0].Bounds));
            Assert.Equal(1, itemRenamed);

            bar.RenameGroup(bar.Groups[1]);
            Editor(bar).Text = "Other";
            bar.Key(Keys.Return);
            bar.Down(Center(bar.Groups[0].Bounds));
            Assert.Equal("Other", bar.Groups[1].Text);
            Assert.Equal(1, groupRenamed);

            bar.RenameGroup(bar.Groups[1]);
            Editor(bar).Text = "Dropped";
            // Escape ends the edit and throws away the typed text.
            Assert.True(bar.Key(Keys.Escape));
            bar.Down(Center(bar.Groups[0].Bounds));
            Assert.Equal("Other", bar.Groups[1].Text);
            Close(bar);
        }

        [Fact]
        public void HitTestsFindTheHeaderTheItemOrNothing()
        {
            Bar bar = Make(200, 300, 1, 1);
            Point header = Center(bar.Groups[1].Bounds);
            Assert.Equal(HitTest.ButtonBarGroup, bar.HitTest(header));
            Assert.Same(bar.Groups[1], bar.GetGroupFromPoint(header.X, header.Y));
            Point item = Center(bar.Groups[0].Items[0].Bounds);
            Assert.Equal(HitTest.ButtonBarItem, bar.HitTest(item.X, item.Y));
            // GetGroupFromPoint only finds headers, so a point over an item gives null.
            Assert.Null(bar.GetGroupFromPoint(item));
            // Five pixels above group 1's header lies in the empty part of group 0's items area.
            Point empty = new Point(100, bar.Groups[1].Bounds.Top - 5);
            Assert.Equal(HitTest.None, bar.HitTest(empty));
            Assert.Null(bar.GetItemFromPoint(empty.X, empty.Y));
            Close(bar);
        }

        [Fact]
        public void SavedLayoutsRestoreTheGroupsItemsAndSettings()
        {
            Bar bar = Make(200, 300, 2, 1);
            bar.Groups[1].Items[0].Text = "Kept";
            bar.Groups[1].View = ButtonBarView.SmallIcons;
            bar.BorderStyle = Janus.Windows.ButtonBar.BorderStyle.Flat;
            bar.VisualStyleAreas.GroupsStyle = VisualStyle.Office2003;
            bar.SelectedGroup = bar.Groups[1];
            MemoryStream file = new MemoryStream();
            bar.SaveLayoutFile(file);
            ButtonBarLayout layout = bar.GetLayout();

            Bar other = Make(200, 300, 1);
            int loaded = 0;
            other.LayoutLoad += delegate { loaded++; };
            // The bytes are copied into a new stream because the written stream's position is at
            // its end.
            other.LoadLayoutFile(new MemoryStream(file.ToArray()));
            Assert.Equal(1, loaded);
            Assert.Equal(2, other.Groups.Count);
            Assert.Equal("Kept", other.Groups[1].Items[0].Text);
            Assert.Equal(ButtonBarView.SmallIcons, other.Groups[1].View);
            Assert.Same(other.Groups[1], other.SelectedGroup);
            Assert.Equal(Janus.Windows.ButtonBar.BorderStyle.Flat, other.BorderStyle);
            Assert.Equal(VisualStyle.Office2003, other.VisualStyleAreas.GroupsStyle);

            // With no groups left, loading the layout object alone must bring both groups back.
            other.Groups.Clear();
            other.LoadLayout(layout);
            Assert.Equal(2, other.Groups.Count);
            Close(bar);
            Close(other);
        }

        [Fact]
        public void TheCurrentLayoutIsAppliedAndCanBeRefused()
        {
            Bar bar = Make(200, 300, 2, 1);
            ButtonBarLayout saved = bar.GetLayout();
            saved.Key = "Two";
            bar.Layouts.Add(saved);
            List<string> events = new List<string>();
            // The first Changing is allowed (count 1) and Changed makes the count 2, so the second
            // Changing (count 3) is cancelled.
            bar.CurrentLayoutChanging += delegate(object s, System.ComponentModel.CancelEventArgs e) { events.Add("Changing"); e.Cancel = events.Count > 2; };
            bar.CurrentLayoutChanged += delegate { events.Add("Changed"); };
            bar.Groups.RemoveAt(1);
            // The key was set as "Two", so this lookup only works if it ignores case.
            bar.CurrentLayout = bar.FindLayout("two");
            Assert.Same(saved, bar.CurrentLayout);
            Assert.Equal(2, bar.Groups.Count);
            // The change to null is cancelled, so the earlier layout stays current.
            bar.CurrentLayout = null;
            Assert.Same(saved, bar.CurrentLayout);
            Assert.Equal(new[] { "Changing", "Changed", "Changing" }, events);
            Bar other = Make(100, 100, 1);
            // A layout from another bar's collection is refused.
            Assert.Throws<InvalidOperationException>(() => other.CurrentLayout = saved);
            Close(other);
            Close(bar);
        }

        private static Bitmap Shot(Control bar)
        {
            Bitmap bitmap = new Bitmap(bar.Width, bar.Height);
            bar.DrawToBitmap(bitmap, new Rectangle(0, 0, bar.Width, bar.Height));
            return bitmap;
        }

        [Fact]
        public void TheStylesColourTheHeadersAndTheHoveredItem()
        {
            Bar bar = Make(200, 300, 2, 1);
            bar.GroupsFormatStyle.BackColor = Color.Red;
            Paint(bar);
            Point header = Center(bar.Groups[1].Bounds);
            using (Bitmap shot = Shot(bar))
            {
                // The test point is inside the header, left of its centre.
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(header.X - 60, header.Y).ToArgb());
            }
            bar.ResetGroupsFormatStyle();
            Assert.False(bar.ShouldSerializeGroupsFormatStyle());

            bar.SetButtonBarStyle(ButtonBarStyle.Office2003);
            Assert.Equal(VisualStyle.Office2003, bar.VisualStyle);
            bar.HoverItemFormatStyle.BackColor = Color.Lime;
            ButtonBarItem item = bar.Groups[0].Items[1];
            bar.MoveTo(Center(item.Bounds), MouseButtons.None);
            Paint(bar);
            using (Bitmap shot = Shot(bar))
            {
                Rectangle r = item.Bounds;
                // The hovered item's corner is compared with a point 40 px below it in the same
                // items area; the two colours must differ.
                Assert.NotEqual(shot.GetPixel(r.Left + 3, r.Top + 3).ToArgb(), shot.GetPixel(r.Left + 3, r.Bottom + 40).ToArgb());
            }
            Close(bar);
        }

        [Fact]
        public void OwnerDrawnAreasAreLeftToTheHandler()
        {
            Bar bar = Make(200, 300, 2, 1);
            List<ButtonBarArea> drawn = new List<ButtonBarArea>();
            bar.DrawButtonBarArea += delegate(object s, DrawButtonBarAreaEventArgs e)
            {
                drawn.Add(e.Area);
                if (e.Area == ButtonBarArea.GroupHeader)
                {
                    e.Graphics.FillRectangle(Brushes.Blue, e.Bounds);
                    e.Handled = true;
                }
            };
            Paint(bar);
            // Without OwnerDrawnArea, the handler is never called.
            Assert.Empty(drawn);
            bar.OwnerDrawnArea = OwnerDrawnArea.GroupHeader | OwnerDrawnArea.Items;
            Paint(bar);
            Assert.Contains(ButtonBarArea.GroupHeader, drawn);
            Assert.Contains(ButtonBarArea.Item, drawn);
            Point header = Center(bar.Groups[1].Bounds);
            using (Bitmap shot = Shot(bar))
            {
                // Handled was set, so the bar paints nothing of its own over the blue header.
                Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(header.X, header.Y).ToArgb());
            }
            Close(bar);
        }

        [Fact]
        public void AContainerGroupHostsItsControlInTheItemsArea()
        {
            Bar bar = Make(200, 300, 1, 0);
            ButtonBarGroup group = bar.Groups[1];
            // Turning Container on creates the ContainerControl, and turning it off removes it
            // again.
            group.Container = true;
            Assert.NotNull(group.ContainerControl);
            Assert.Same(bar, group.ContainerControl.ButtonBar);
            Button button = new Button();
            group.ContainerControl.Controls.Add(button);
            bar.SelectedGroup = group;
            Paint(bar);
            Assert.True(group.ContainerControl.Visible);
            // The container fills the items area below its header.
            Assert.True(group.ContainerControl.Height > 100);
            Assert.True(group.ContainerControl.Top >= group.Bounds.Bottom);
            group.Container = false;
            Assert.Null(group.ContainerControl);
            Close(bar);
        }

        [Fact]
        public void OrientationAndScrollLocationMoveTheLayout()
        {
            Bar bar = Make(300, 120, 8, 1);
            bar.Orientation = ButtonBarOrientation.Horizontal;
            Paint(bar);
            ButtonBarItem first = bar.Groups[0].Items[0], second = bar.Groups[0].Items[1];
            Assert.True(second.Bounds.Left > first.Bounds.Left);
            Assert.Equal(first.Bounds.Top, second.Bounds.Top);

            bar.Orientation = ButtonBarOrientation.Vertical;
            bar.Size = new Size(200, 250);
            bar.Groups[1].FormatStyle.BackColor = Color.Red;
            bar.ScrollLocation = ScrollLocation.GroupsLevel;
            Paint(bar);
            // With GroupsLevel, the forward button sits against the right edge of group 1's header
            // and takes its red back colour.
            Control forward = ScrollButtons(bar)[0].Top > ScrollButtons(bar)[1].Top ? ScrollButtons(bar)[0] : ScrollButtons(bar)[1];
            Assert.Equal(bar.Groups[1].Bounds.Right, forward.Left);
            using (Bitmap shot = new Bitmap(forward.Width, forward.Height))
            {
                forward.DrawToBitmap(shot, new Rectangle(0, 0, forward.Width, forward.Height));
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(2, forward.Height / 2).ToArgb());
            }
            Close(bar);
        }

        [Fact]
        public void AHeaderImageIsDrawnInItsOwnHeader()
        {
            Bar bar = Make(300, 150, 1, 1, 1);
            bar.Orientation = ButtonBarOrientation.Horizontal;
            Bitmap red = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
            bar.Groups[2].Image = red;
            Paint(bar);
            Rectangle header = bar.Groups[2].Bounds;
            using (Bitmap shot = Shot(bar))
            {
                Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(header.Left + header.Width / 2, header.Top + 12).ToArgb());
            }
            Close(bar);
        }

        [Fact]
        public void TheRunTimeLicenceCheckShowsThePurchaseNotice()
        {
            // The notice is armed again so that this construction shows it. It is found as an open
            // form from the control's assembly.
            Notices.Rearm(typeof(ButtonBarLicenseProvider));
            ButtonBar bar = new ButtonBar();
            Form notice = null;
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType().Assembly == typeof(ButtonBar).Assembly) notice = form;
            }
            Assert.NotNull(notice);
            Assert.Contains("Purchase Notice: ButtonBar", notice.Text);
            notice.Close();
            bar.Dispose();
        }

        [Fact]
        public void RemovingOrHidingTheSelectedGroupSelectsAnotherAndBadValuesAreRefused()
        {
            Bar bar = Make(200, 300, 1, 1, 1);
            bar.SelectedGroup = bar.Groups[1];
            bar.Groups[1].Visible = false;
            // Hiding the selected group moves the selection to the next visible group. Removing
            // that group then moves it to group 0.
            Assert.Same(bar.Groups[2], bar.SelectedGroup);
            bar.Groups.Remove(bar.Groups[2]);
            Assert.Same(bar.Groups[0], bar.SelectedGroup);
            Assert.Equal(1, bar.Groups[1].Index);
            Assert.Throws<ArgumentNullException>(() => bar.SelectedGroup = null);
            Assert.Throws<ArgumentOutOfRangeException>(() => bar.Alpha = 256);
            Assert.Throws<System.ComponentModel.InvalidEnumArgumentException>(() => bar.VisualStyle = (VisualStyle)9);
            Assert.Throws<ArgumentException>(() => bar.AlphaMode = AlphaMode.Empty);
            Close(bar);
        }

        [Fact]
        public void DraggingOverAnItemShowsTheDropLine()
        {
            Bar bar = Make(200, 400, 4);
            ButtonBarItem dragged = bar.Groups[0].Items[0];
            ButtonBarItem target = bar.Groups[0].Items[2];
            bar.Down(Center(dragged.Bounds));
            bar.DragOn(Center(target.Bounds));
            Point origin = bar.PointToScreen(Point.Empty);
            using (Bitmap screen = new Bitmap(bar.Width, bar.Height))
            {
                // The drop line is read from the screen, so the form must be shown and not
                // covered.
                using (Graphics g = Graphics.FromImage(screen)) g.CopyFromScreen(origin, Point.Empty, screen.Size);
                int red = 0;
                for (int x = 0; x < bar.Width; x++)
                {
                    if (screen.GetPixel(x, target.Bounds.Top).ToArgb() == Color.Red.ToArgb()) red++;
                }
                // The line is expected along the target item's top edge, so that pixel row is
                // scanned.
                Assert.True(red > 20, "drop line pixels: " + red);
            }
            Close(bar);
        }

        [Fact]
        public void TheScrollButtonsShowOnlyWhenTheItemsScroll()
        {
            Bar few = Make(200, 300, 3);
            // Three items fit into 300 px, so no scroll button shows.
            Assert.DoesNotContain(ScrollButtons(few), b => b.Visible);
            Close(few);
            Bar bar = Make(200, 250, 12);
            Control[] buttons = ScrollButtons(bar);
            Control back = buttons[0].Top < buttons[1].Top ? buttons[0] : buttons[1], forward = back == buttons[0] ? buttons[1] : buttons[0];
            // At the top, only the forward button shows.
            Assert.False(back.Visible);
            Assert.True(forward.Visible);
            bar.Wheel(-120);
            Paint(bar);
            Assert.True(back.Visible);
            Close(bar);
        }

        // At 222 px (large icons) and 208 px (small icons) the last label or row can end exactly at
        // the items area's bottom; at 70 px a large item is taller than the area.
        [Theory]
        [InlineData(ButtonBarView.LargeIcons, 222)]
        [InlineData(ButtonBarView.SmallIcons, 208)]
        [InlineData(ButtonBarView.LargeIcons, 70)]
        public void TheScrollButtonsStepOneItemAClickToTheLastItemAndBack(ButtonBarView view, int height)
        {
            Bar bar = Make(200, height, 12);
            bar.Groups[0].View = view;
            Paint(bar);
            ButtonBarItemCollection items = bar.Groups[0].Items;
            Control[] buttons = ScrollButtons(bar);
            Control back = buttons[0].Top < buttons[1].Top ? buttons[0] : buttons[1], forward = back == buttons[0] ? buttons[1] : buttons[0];
            // Each forward click must bring the next item to the place where item 0 started.
            int top = items[0].Bounds.Top, clicks = 0;
            while (forward.Visible)
            {
                ClickOn(forward);
                Assert.Equal(top, items[++clicks].Bounds.Top);
                Assert.True(back.Visible);
            }
            // In the large-icon view, the label under the icon decides whether the last item is
            // fully shown. The forward button must hide as soon as that label ends inside the bar,
            // with no extra click.
            Rectangle last = view == ButtonBarView.LargeIcons ? (Rectangle)typeof(ButtonBarItem).GetProperty("ItemTextBounds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(items[11], null) : items[11].Bounds;
            Assert.True(last.Bottom < height || clicks == 11);
            while (back.Visible)
            {
                ClickOn(back);
                Assert.Equal(top, items[--clicks].Bounds.Top);
                Assert.True(forward.Visible);
            }
            Assert.Equal(0, clicks);
            Close(bar);
        }

        // A left click on a control, as its window gets the mouse messages.
        private static void ClickOn(Control control)
        {
            // On the down message only, wParam flags the left button. lParam packs y in the high
            // word and x in the low word, so (5 << 16) | 5 is the point (5, 5) on the button.
            foreach (int msg in new[] { 0x201, 0x202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP
            {
                Message m = Message.Create(control.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((5 << 16) | 5));
                // The button's own WndProc is called, so its mouse handling runs just as for real
                // input.
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { m });
            }
            // The bar is repainted so that the item bounds reflect the scroll.
            Paint(control.Parent);
        }

        private static Control[] ScrollButtons(ButtonBar bar)
        {
            List<Control> list = new List<Control>();
            foreach (Control c in bar.Controls)
            {
                // Buttons are matched by type name, so renaming that type would leave this list
                // empty.
                if (c.GetType().Name == "ScrollButton") list.Add(c);
            }
            return list.ToArray();
        }
    }
}
