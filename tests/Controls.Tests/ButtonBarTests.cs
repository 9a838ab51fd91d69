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
            public void Down(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Up(Point p) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Click(Point p) { Down(p); Up(p); }
            public void Move(Point p, MouseButtons button) { OnMouseMove(new MouseEventArgs(button, 0, p.X, p.Y, 0)); }
            public void Wheel(int delta) { Message m = Message.Create(Handle, 522, (IntPtr)(delta << 16), IntPtr.Zero); WndProc(ref m); }
            public bool Key(Keys key) { return ProcessDialogKey(key); }
            public void DragOverAt(Point p, object data) { OnDragOver(Drag(p, data)); }
            public void DropAt(Point p, object data) { OnDragDrop(Drag(p, data)); }
            private DragEventArgs Drag(Point p, object data)
            {
                Point s = PointToScreen(p);
                return new DragEventArgs(new DataObject(data), 0, s.X, s.Y, DragDropEffects.All, DragDropEffects.Move);
            }
        }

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
            bar.Bounds = new Rectangle(0, 0, width, height);
            form.Controls.Add(bar);
            form.Show();
            Paint(bar);
            return bar;
        }

        private static void Paint(Control bar)
        {
            Application.DoEvents();
            bar.Refresh();
            Application.DoEvents();
        }

        private static void Close(Control bar)
        {
            bar.FindForm().Close();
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
            Assert.Same(bar.Groups[0], bar.SelectedGroup);

            bar.Click(Center(bar.Groups[1].Bounds));
            Assert.Same(bar.Groups[1], bar.SelectedGroup);
            Assert.True(bar.Groups[1].Selected);
            Assert.False(bar.Groups[0].Selected);
            Paint(bar);

            ButtonBarItem item = bar.Groups[1].Items[1];
            bar.Click(Center(item.Bounds));
            Assert.Same(item, bar.SelectedItem);
            Assert.Equal(new[] { "GroupClick Group 1", "SelectingGroup Group 1", "GroupSelected Group 1",
                "SelectingItem Item 1.1", "ItemSelected Item 1.1", "ItemClick Item 1.1" }, events);
            Close(bar);
        }

        [Fact]
        public void CancellingTheSelectionKeepsTheSelectedGroupAndItem()
        {
            Bar bar = Make(200, 300, 2, 1);
            bar.SelectingGroup += delegate(object s, GroupCancelEventArgs e) { e.Cancel = true; };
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
            Control forward = buttons[0].Top > buttons[1].Top ? buttons[0] : buttons[1];
            forward.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(forward, new object[] { EventArgs.Empty });
            Paint(bar);
            int scrolled = first.Bounds.Top;
            Assert.True(scrolled < top);
            bar.Wheel(120);
            Paint(bar);
            Assert.Equal(top, first.Bounds.Top);
            bar.Wheel(-120);
            Paint(bar);
            Assert.Equal(scrolled, first.Bounds.Top);
            Close(bar);
        }

        private static Control[] ScrollButtons(ButtonBar bar)
        {
            List<Control> list = new List<Control>();
            foreach (Control c in bar.Controls)
            {
                if (c.GetType().Name == "JNSP") list.Add(c);
            }
            return list.ToArray();
        }
    }
}
