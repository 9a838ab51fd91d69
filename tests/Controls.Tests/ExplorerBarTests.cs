using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.ExplorerBar;
using Xunit;

namespace Controls.Tests
{
    public class ExplorerBarTests : IDisposable
    {
        // The real control, with its protected input and paint methods reached as a user's input would.
        public class TestBar : ExplorerBar
        {
            /// <summary>
            /// Paints onto a bitmap the bar's own size, which also lays out the headers and item
            /// bounds that tests read. Math.Max keeps a zero width or height from reaching the
            /// Bitmap constructor, which rejects zero sizes; one test sets Width to 0 before
            /// painting.
            /// </summary>
            public Bitmap PaintNow()
            {
                Bitmap b = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
                using (Graphics g = Graphics.FromImage(b))
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                return b;
            }
            public void MoveTo(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0)); }
            public void Press(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            /// <summary>
            /// Sends move, down and up in the order a real pointer sends them, so hover state is
            /// already set when the press arrives.
            /// </summary>
            public void ClickAt(Point p)
            {
                MoveTo(p);
                Press(p);
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
            public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
            public bool DialogKey(Keys key) { return ProcessDialogKey(key); }
            public bool Mnemonic(char c) { return ProcessMnemonic(c); }
            public void Wheel(int delta)
            {
                // 0x020A is the Win32 mouse-wheel message, and the wheel delta goes in the high
                // word of wParam. Going through WndProc needs Handle, so the bar must be created
                // first; Make shows the form for that.
                Message m = Message.Create(Handle, 0x020A, (IntPtr)(delta << 16), IntPtr.Zero);
                WndProc(ref m);
            }
        }

        private readonly Form form = new Form();
        private readonly List<string> events = new List<string>();

        public void Dispose()
        {
            // Disposing the form also disposes the bar that Make added to it.
            form.Dispose();
        }

        /// <summary>
        /// Groups are named "Group i" and items "Item i.j", and each handler logs "EventName Text".
        /// Tests assert exact event sequences against these strings, so the naming and logging must
        /// stay in step.
        /// </summary>
        private TestBar Make(int groups, int items, int width = 220, int height = 400)
        {
            TestBar bar = Notices.Dismissing(() => new TestBar());
            for (int i = 0; i < groups; i++)
            {
                ExplorerBarGroup group = new ExplorerBarGroup();
                group.Text = "Group " + i;
                for (int j = 0; j < items; j++)
                    group.Items.Add(new ExplorerBarItem("Item " + i + "." + j));
                bar.Groups.Add(group);
            }
            bar.ItemClick += (s, e) => events.Add("ItemClick " + e.Item.Text);
            bar.GroupClick += (s, e) => events.Add("GroupClick " + e.Group.Text);
            bar.GroupExpanding += (s, e) => events.Add("GroupExpanding " + e.Group.Text);
            bar.GroupExpanded += (s, e) => events.Add("GroupExpanded " + e.Group.Text);
            bar.GroupCollapsing += (s, e) => events.Add("GroupCollapsing " + e.Group.Text);
            bar.GroupCollapsed += (s, e) => events.Add("GroupCollapsed " + e.Group.Text);
            bar.GroupClosing += (s, e) => events.Add("GroupClosing " + e.Group.Text);
            bar.GroupClosed += (s, e) => events.Add("GroupClosed " + e.Group.Text);
            bar.SetBounds(0, 0, width, height);
            // The form's client area matches the bar's bounds, so the whole bar lies inside the
            // shown form.
            form.ClientSize = new Size(width, height);
            form.Controls.Add(bar);
            form.Show();
            // This first paint lays out the bar. Item.Bounds, hit tests and Header return nothing
            // useful until it has run.
            bar.PaintNow();
            return bar;
        }

        // The header of a group, found through the public hit test.
        private static Rectangle Header(ExplorerBar bar, ExplorerBarGroup group)
        {
            // Returns the smallest rectangle covering every pixel where GetGroupAt returns the
            // group. If no pixel does, such as a group scrolled or laid out off the client area,
            // it stays Rectangle.Empty. Each call costs Width * Height hit tests.
            Rectangle found = Rectangle.Empty;
            for (int y = 0; y < bar.Height; y++)
                for (int x = 0; x < bar.Width; x++)
                    if (bar.GetGroupAt(x, y) == group)
                        found = found.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(found, new Rectangle(x, y, 1, 1));
            return found;
        }

        private static Point Center(Rectangle r)
        {
            // Integer halves. For example, (10, 20, 30, 5) gives (25, 22).
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        [Fact]
        public void ClickingAnItemOrAHeaderRaisesItsEvent()
        {
            TestBar bar = Make(2, 3);
            ExplorerBarItem item = bar.Groups[1].Items[2];
            // Without KeepSelection the clicked item need not still be selected after the release,
            // and the asserts below read SelectedItem.
            bar.KeepSelection = true;
            bar.ClickAt(Center(item.Bounds));
            Assert.Same(item, bar.SelectedItem);
            Assert.True(item.Selected);
            bar.ClickAt(Center(Header(bar, bar.Groups[0])));
            // A header click raises GroupClick first, then the collapse pair, because group 0
            // starts expanded.
            Assert.Equal(new[] { "ItemClick Item 1.2", "GroupClick Group 0", "GroupCollapsing Group 0", "GroupCollapsed Group 0" }, events);
        }

        [Fact]
        public void ColumnsPutGroupsSideBySide()
        {
            TestBar bar = Make(2, 2, 400);
            bar.Columns = 2;
            bar.PaintNow();
            Rectangle first = Header(bar, bar.Groups[0]), second = Header(bar, bar.Groups[1]);
            Assert.Equal(first.Top, second.Top);
            Assert.True(second.Left >= first.Right + 10 - 2);
            // Fewer than one column is refused.
            Assert.Throws<InvalidOperationException>(() => bar.Columns = 0);
            // Scrolled down, then set to show no scroll bar: the groups come back to the top.
            int top = Header(bar, bar.Groups[0]).Top;
            // At 60 pixels high the groups overflow, so PageDown has something to scroll.
            bar.Height = 60;
            bar.PaintNow();
            bar.Key(Keys.PageDown);
            bar.PaintNow();
            Assert.True(Header(bar, bar.Groups[0]).Top < top);
            bar.VerticalScrollBar = VerticalScrollBar.Never;
            bar.PaintNow();
            bar.PaintNow(); // the paint that hiding the scroll bar asks for
            Assert.Equal(top, Header(bar, bar.Groups[0]).Top);
        }

        [Fact]
        public void HeaderClickCollapsesAndExpandsUnlessCancelled()
        {
            TestBar bar = Make(2, 3);
            ExplorerBarGroup group = bar.Groups[0];
            Point header = Center(Header(bar, group));
            bar.ClickAt(header);
            bar.PaintNow();
            Assert.False(group.Expanded);
            // Once group 0 is collapsed, the next group's items move up within the first 100
            // pixels.
            Assert.True(bar.Groups[1].Items[0].Bounds.Top < 100);
            // A cancelled GroupExpanding leaves the group collapsed, and GroupExpanded is never
            // raised.
            bar.GroupExpanding += (s, e) => e.Cancel = true;
            bar.ClickAt(header);
            Assert.False(group.Expanded);
            Assert.DoesNotContain("GroupExpanded Group 0", events);
        }

        [Fact]
        public void SlideEffectCollapsesTheGroup()
        {
            TestBar bar = Make(2, 3);
            bar.Effect = Effect.Slide;
            bar.Groups[1].Expanded = false;
            Assert.False(bar.Groups[1].Expanded);
            // Even with the slide effect, the setter completes before it returns: Expanded and the
            // last event have already changed.
            Assert.Equal("GroupCollapsed Group 1", events[events.Count - 1]);
            bar.Groups[1].Expanded = true;
            Assert.Equal("GroupExpanded Group 1", events[events.Count - 1]);
        }

        [Fact]
        public void SlideEffectOnABarWithoutWidthDoesNotThrow()
        {
            TestBar bar = Make(1, 3);
            bar.Effect = Effect.Slide;
            // A zero-width bar leaves the slide nothing to draw, yet collapsing must still finish.
            bar.Width = 0;
            bar.PaintNow();
            bar.Groups[0].Expanded = false;
            Assert.Equal("GroupCollapsed Group 0", events[events.Count - 1]);
        }

        [Fact]
        public void CloseButtonClosesTheGroup()
        {
            TestBar bar = Make(2, 1);
            ExplorerBarGroup group = bar.Groups[1];
            group.ShowCloseButton = true;
            bar.PaintNow();
            Rectangle header = Header(bar, group);
            // Aims at the centre of a square close button whose side is 17 or the header height,
            // whichever is smaller, placed 4 pixels in from the header's right edge. This must
            // match where the bar draws the button.
            int size = Math.Min(17, header.Height);
            bar.ClickAt(new Point(header.Right - 4 - size / 2, header.Top + header.Height / 2));
            Assert.False(group.Visible);
            Assert.Equal(new[] { "GroupClosing Group 1", "GroupClosed Group 1" }, events);
        }

        [Fact]
        public void ScrollBarPageDownWheelAndEnsureVisibleScroll()
        {
            // Six groups of four items overflow a 150-pixel height, so a vertical scroll bar
            // appears and x = Width - 6 falls on it.
            TestBar bar = Make(6, 4, 220, 150);
            ExplorerBarItem first = bar.Groups[0].Items[0];
            Assert.Equal(HitTest.ScrollBar, bar.HitTest(bar.Width - 6, 60));
            int top = first.Bounds.Top;
            bar.Key(Keys.PageDown);
            Assert.True(first.Bounds.Top < top);
            top = first.Bounds.Top;
            bar.Wheel(-120);
            // One notch (-120) scrolls the content up by 8 pixels.
            Assert.Equal(top - 8, first.Bounds.Top);
            ExplorerBarItem last = bar.Groups[5].Items[3];
            bar.EnsureVisible(last);
            bar.PaintNow();
            Assert.True(last.Bounds.Bottom <= bar.ClientRectangle.Bottom && last.Bounds.Top >= 0);
            // Calling it again for an item already in view, then for the first item, scrolls back
            // up to the top.
            bar.EnsureVisible(last);
            bar.EnsureVisible(first);
            bar.PaintNow();
            Assert.True(first.Bounds.Top >= 0);
        }

        [Fact]
        public void TabAndDownMoveFromAGroupThroughItsItemsToTheNextGroupAndEnterClicks()
        {
            TestBar bar = Make(2, 2);
            // Focus only takes because the form has been shown.
            bar.Focus();
            Assert.True(bar.ContainsFocus);
            // Two header clicks collapse and then re-expand group 0, leaving focus in the bar with
            // both groups expanded. The log is cleared so only the keyboard's events are checked.
            bar.ClickAt(Center(Header(bar, bar.Groups[0])));
            bar.ClickAt(Center(Header(bar, bar.Groups[0])));
            events.Clear();
            // From a group, Tab goes to its first item, and Down goes to the next item.
            Assert.True(bar.DialogKey(Keys.Tab));
            Assert.Same(bar.Groups[0].Items[0], bar.SelectedItem);
            Assert.True(bar.DialogKey(Keys.Down));
            Assert.Same(bar.Groups[0].Items[1], bar.SelectedItem);
            bar.Key(Keys.Enter);
            // Tab from the last item moves to the next group's header. Enter there toggles that
            // group without raising GroupClick, as the expected list shows.
            Assert.True(bar.DialogKey(Keys.Tab));
            bar.Key(Keys.Enter);
            Assert.Equal(new[] { "ItemClick Item 0.1", "GroupCollapsing Group 1", "GroupCollapsed Group 1" }, events);
        }

        [Fact]
        public void MnemonicsMatchInEitherCase()
        {
            TestBar bar = Make(1, 1);
            bar.Groups[0].Text = "&Places";
            bar.Groups[0].Items[0].Text = "&Documents";
            // 'P' matches "&Places" and 'd' matches "&Documents": case is ignored.
            Assert.True(bar.Mnemonic('P'));
            Assert.False(bar.Groups[0].Expanded);
            Assert.True(bar.Mnemonic('d'));
            Assert.Equal("GroupClick Group 0".Replace("Group 0", "&Places"), events[2]);
            Assert.Equal("ItemClick &Documents", events[3]);
            bar.UseMnemonic = false;
            Assert.False(bar.Mnemonic('x'));
        }

        [Fact]
        public void OwnerDrawnHeadersAndTheLookOfTheAreas()
        {
            TestBar bar = Make(3, 1);
            int standard = Header(bar, bar.Groups[0]).Height;
            bar.VisualStyle = VisualStyle.Office2003;
            bar.PaintNow();
            // Office2003 headers are 5 pixels shorter than the standard ones.
            Assert.Equal(standard - 5, Header(bar, bar.Groups[0]).Height);
            int headers = 0;
            bar.OwnerDrawnArea = OwnerDrawnArea.GroupHeader;
            // Only the headers of visible groups are drawn, so hiding one of the three leaves two
            // calls.
            bar.DrawExplorerBarArea += (s, e) => { if (e.Area == ExplorerBarArea.GroupHeader) { headers++; e.Handled = true; } };
            bar.Groups[2].Visible = false;
            bar.PaintNow();
            Assert.Equal(2, headers);
            PropertyDescriptor selected = TypeDescriptor.GetProperties(bar)["SelectedItemFormatStyle"];
            // The style serializes only once it differs from its default.
            Assert.False(selected.ShouldSerializeValue(bar));
            bar.SelectedItemFormatStyle.ForeColor = Color.Red;
            Assert.True(selected.ShouldSerializeValue(bar));
        }

        [Fact]
        public void GroupHostsAContainerBelowItsHeader()
        {
            TestBar bar = Make(2, 1);
            ExplorerBarGroup group = bar.Groups[0];
            // The container is created as a child of the bar itself, not of the group, placed
            // right under the header with a height of 100.
            group.Container = true;
            bar.PaintNow();
            ExplorerBarContainerControl container = group.ContainerControl;
            Assert.NotNull(container);
            Assert.Same(bar, container.Parent);
            Assert.Equal(Header(bar, group).Bottom, container.Top);
            Assert.Equal(100, container.Height);
            Assert.True(Header(bar, bar.Groups[1]).Top >= container.Bottom);
            // Up inside the container moves to its previous control and is handled there.
            TextBox first = new TextBox(), second = new TextBox();
            container.Controls.Add(first);
            container.Controls.Add(second);
            second.Focus();
            // Up is handled inside the container by moving focus to its previous control, and
            // returns true.
            Assert.True(bar.DialogKey(Keys.Up));
            Assert.True(first.Focused);
        }

        [Fact]
        public void HitTestsFindGroupsAndItems()
        {
            TestBar bar = Make(2, 2);
            Point header = Center(Header(bar, bar.Groups[1]));
            ExplorerBarItem item = bar.Groups[1].Items[1];
            Assert.Equal(HitTest.ExplorerBarGroup, bar.HitTest(header.X, header.Y));
            Assert.Equal(HitTest.ExplorerBarItem, bar.HitTest(Center(item.Bounds)));
            // Five pixels from the bottom-left corner is below the last group, where nothing is
            // hit.
            Assert.Equal(HitTest.None, bar.HitTest(5, bar.Height - 5));
            Assert.Same(item, bar.GetItemAt(Center(item.Bounds)));
            Assert.Same(bar.Groups[1], bar.GetGroupAt(header));
            // Only a header counts as the group, so an item's point returns null.
            Assert.Null(bar.GetGroupAt(Center(item.Bounds)));
            Assert.Null(bar.GetItemAt(header.X, header.Y));
        }

        [Fact]
        public void SavedLayoutRestoresGroupsItemsAndSettings()
        {
            TestBar bar = Make(2, 2);
            bar.Columns = 2;
            bar.Groups[1].Expanded = false;
            bar.Groups[0].Items[1].ToolTipText = "tip";
            bar.Groups[0].Items[1].Tag = 42;
            bar.Groups[0].Items[0].ItemType = ItemType.Description;
            MemoryStream stream = new MemoryStream();
            bar.SaveLayoutFile(stream);

            // The second bar is never shown and has no groups, so everything checked below comes
            // from the stream.
            TestBar other = Notices.Dismissing(() => new TestBar());
            int loads = 0;
            other.LayoutLoad += (s, e) => loads++;
            // Saving leaves the stream at its end, so it is rewound before loading.
            stream.Position = 0;
            other.LoadLayoutFile(stream);
            Assert.Equal(1, loads);
            Assert.Equal(2, other.Columns);
            Assert.Equal(2, other.Groups.Count);
            Assert.Equal("Group 1", other.Groups[1].Text);
            Assert.False(other.Groups[1].Expanded);
            Assert.Equal("Item 0.1", other.Groups[0].Items[1].Text);
            Assert.Equal("tip", other.Groups[0].Items[1].ToolTipText);
            // The Tag comes back as a boxed int equal to 42.
            Assert.Equal(42, other.Groups[0].Items[1].Tag);
            Assert.Equal(ItemType.Description, other.Groups[0].Items[0].ItemType);
        }

        [Fact]
        public void CurrentLayoutChangesCanBeCancelledAndApplyTheLayout()
        {
            TestBar bar = Make(2, 1);
            ExplorerBarLayout layout = new ExplorerBarLayout();
            bar.Layouts.Add(layout);
            // Update records the bar as it is now, with two groups. Removing a group afterwards
            // shows that applying the layout restores it.
            layout.Update();
            bar.Groups.RemoveAt(1);
            bool cancel = true;
            int changed = 0;
            bar.CurrentLayoutChanging += (s, e) => e.Cancel = cancel;
            bar.CurrentLayoutChanged += (s, e) => changed++;
            bar.CurrentLayout = layout;
            // A cancelled change leaves CurrentLayout unset and raises no CurrentLayoutChanged.
            Assert.Null(bar.CurrentLayout);
            cancel = false;
            bar.CurrentLayout = layout;
            Assert.Same(layout, bar.CurrentLayout);
            Assert.Equal(1, changed);
            Assert.Equal(2, bar.Groups.Count);
        }

        [Fact]
        public void AnItemDrawsItsImageAndItsHoverAndPressedStyles()
        {
            TestBar bar = Make(1, 2);
            Bitmap red = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(red))
                g.Clear(Color.Red);
            bar.ImageList = new ImageList();
            bar.ImageList.Images.Add(red);
            bar.HoverItemFormatStyle.BackColor = Color.Lime;
            bar.SelectedItemFormatStyle.BackColor = Color.Blue;
            // With Blend at 0 on both styles, the exact-colour checks below hold.
            bar.HoverItemFormatStyle.Blend = bar.SelectedItemFormatStyle.Blend = 0f;
            ExplorerBarItem item = bar.Groups[0].Items[0];
            item.ImageIndex = 0;
            // 12 pixels into the item lies on the image, and 4 pixels from its right edge only the
            // background shows.
            Point icon = new Point(item.Bounds.Left + 12, Center(item.Bounds).Y), blank = new Point(item.Bounds.Right - 4, icon.Y);
            Assert.Equal(Color.Red.ToArgb(), bar.PaintNow().GetPixel(icon.X, icon.Y).ToArgb());
            bar.MoveTo(blank);
            Assert.Equal(Color.Lime.ToArgb(), bar.PaintNow().GetPixel(blank.X, blank.Y).ToArgb());
            // A press without a release already shows the selected style.
            bar.Press(blank);
            Assert.Equal(Color.Blue.ToArgb(), bar.PaintNow().GetPixel(blank.X, blank.Y).ToArgb());
        }

        [Fact]
        public void LicenceCheckGivesATrialLicence()
        {
            TestBar bar = Make(0, 0);
            License licence = Notices.Dismissing(() => LicenseManager.Validate(typeof(ExplorerBar), bar));
            Assert.Equal(typeof(ExplorerBarLicenseProvider), licence.GetType().DeclaringType);
            Assert.Equal("", licence.LicenseKey);
        }
    }
}
