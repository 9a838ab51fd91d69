using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// A tab group of tabbed Mdi: a strip over the Mdi area with one tab per child form, a close
	/// button and scroll buttons; selecting a tab activates its form.
	/// </summary>
	[ToolboxItem(false)]
	public class UIMdiTabGroup : Control
	{
		private UIPanelManager manager;

		private MdiManager mdiManager;

		private ArrayList tabs;

		private MdiTabItemCollection items;

		private string key = string.Empty;

		private UIMdiChildTab selectedTab;

		internal UIMdiTabGroup(UIPanelManager manager, MdiManager mdiManager)
		{
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// Not selectable, so the strip never takes focus; a click on a tab activates the child
			// form instead.
			this.SetStyle(ControlStyles.Selectable, false);
			this.manager = manager;
			this.mdiManager = mdiManager;
			this.tabs = new ArrayList();
			this.Dock = DockStyle.Top;
			// At least 24 pixels high: a 13-pixel font gives 13 + 10 = 23, raised to 24; a
			// 20-pixel font gives 30. The manager is set above, so resizes caused here already lay
			// out the tabs.
			this.Height = Math.Max(this.Font.Height + 10, 24);
		}

		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				// A null key is stored as empty, so Key never returns null.
				this.key = value == null ? string.Empty : value;
			}
		}

		public UIPanelManager PanelManager
		{
			get
			{
				return this.manager;
			}
		}

		public UIMdiChildTab[] MdiTabs
		{
			get
			{
				// A copy: changing the returned array leaves the group's tabs as they are.
				UIMdiChildTab[] array = new UIMdiChildTab[this.tabs.Count];
				this.tabs.CopyTo(array);
				return array;
			}
		}

		public UIMdiChildTab SelectedTab
		{
			get
			{
				return this.selectedTab;
			}
		}

		/// <summary>
		/// The style of a tab: selected, highlighted or pressed.
		/// </summary>
		internal UIFormatStyle a(UIMdiChildTab tab, bool hot, bool pressed)
		{
			// Pressed wins over selected, and selected over hot. A null tab is never treated as
			// selected.
			ButtonState state = ButtonState.Normal;
			if (pressed)
			{
				state = ButtonState.Pressed;
			}
			else if (tab != null && tab == this.selectedTab)
			{
				state = ButtonState.Selected;
			}
			else if (hot)
			{
				state = ButtonState.Hot;
			}
			return this.manager.b(state);
		}

		internal void Add(UIMdiChildTab tab)
		{
			// A tab already in the group is ignored, so it is never listed twice.
			if (!this.tabs.Contains(tab))
			{
				this.tabs.Add(tab);
				tab.SetGroup(this);
				this.RefreshTabs();
			}
		}

		internal void Remove(UIMdiChildTab tab)
		{
			if (this.tabs.Contains(tab))
			{
				this.tabs.Remove(tab);
				// The selection is cleared, not moved to another tab, so SelectedTab never names a
				// tab outside the group.
				if (this.selectedTab == tab)
				{
					this.selectedTab = null;
				}
				this.RefreshTabs();
			}
		}

		internal bool Contains(UIMdiChildTab tab)
		{
			return this.tabs.Contains(tab);
		}

		internal UIMdiChildTab FindTab(Form form)
		{
			foreach (UIMdiChildTab tab in this.tabs)
			{
				if (tab.Form == form)
				{
					return tab;
				}
			}
			return null;
		}

		internal void SelectTab(UIMdiChildTab tab)
		{
			this.SetSelectedTab(tab);
			// A tab with no form, or with a disposed form, is only marked selected.
			if (tab != null && tab.Form != null && !tab.Form.IsDisposed)
			{
				tab.Form.Activate();
			}
		}

		internal void SetSelectedTab(UIMdiChildTab tab)
		{
			// Selecting the selected tab again does nothing, not even a repaint.
			if (this.selectedTab != tab)
			{
				this.selectedTab = tab;
				this.RefreshTabs();
				// This runs after RefreshTabs because RefreshTabs replaces the item collection,
				// and scrolling the old one would be lost.
				if (this.items != null && tab != null && tab.Form != null)
				{
					this.items.EnsureVisible(tab.Form);
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// Rebuilds and lays out the tab items.
		/// </summary>
		internal void RefreshTabs()
		{
			// Every call starts from a new collection, so the first visible index and highlighted
			// item of the old one are not carried over.
			this.items = new MdiTabItemCollection(this);
			foreach (UIMdiChildTab tab in this.tabs)
			{
				this.items.Add(new MdiTabItem(TabButtonType.Tab, tab));
			}
			Graphics g = this.CreateGraphics();
			try
			{
				Size size = this.items.LayoutItems(g, this.Font, 0, this.ClientRectangle, this.Height - 2);
				this.items.Bounds = new Rectangle(0, 0, size.Width, size.Height);
			}
			finally
			{
				// The measuring Graphics is disposed even when layout throws.
				g.Dispose();
			}
			this.Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (this.manager != null)
			{
				this.RefreshTabs();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The strip background is drawn even before any tabs are laid out.
			PanelPainter painter = this.manager.h();
			painter.DrawTabStrip(e.Graphics, this.ClientRectangle, this.manager.j(), Color.Empty, PanelDockStyle.Top);
			if (this.items == null)
			{
				return;
			}
			for (int i = 0; i < this.items.Count; i++)
			{
				MdiTabItem item = this.items[i];
				Rectangle bounds = this.items.GetItemBounds(i, false);
				if (bounds.IsEmpty)
				{
					continue;
				}
				bool selected = item.Tab == this.selectedTab;
				ButtonState state = selected ? ButtonState.Selected : (item.hot ? ButtonState.Hot : ButtonState.Normal);
				UIFormatStyle style = this.a(item.Tab, item.hot, false);
				// When the style has no back colour, only the selected tab is filled, with the
				// window colour; the strip shows through the others.
				Color back = style.BackColor.IsEmpty ? (selected ? SystemColors.Window : Color.Empty) : style.BackColor;
				if (!back.IsEmpty)
				{
					using (Brush brush = new SolidBrush(back))
					{
						e.Graphics.FillRectangle(brush, bounds);
					}
				}
				using (Pen pen = new Pen(SystemColors.ControlDark))
				{
					// One pixel less each way, because DrawRectangle covers width + 1 by height +
					// 1 pixels and would push the right and bottom edges outside the tab.
					e.Graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
				}
				Rectangle content = bounds;
				// Text keeps 6 pixels off each side of the tab.
				content.Inflate(-6, 0);
				Color fore = style.ForeColor.IsEmpty ? SystemColors.ControlText : style.ForeColor;
				using (StringFormat format = new StringFormat())
				using (Brush brush = new SolidBrush(fore))
				{
					format.LineAlignment = StringAlignment.Center;
					format.FormatFlags = StringFormatFlags.NoWrap;
					format.Trimming = this.manager.TabbedMdiSettings.TabCaptionTrimming;
					e.Graphics.DrawString(item.Tab.Text, selected ? new Font(this.Font, FontStyle.Bold) : this.Font, brush, content, format);
				}
			}
			if (this.items.CloseButton != null)
			{
				Rectangle close = this.items.CloseButton.Bounds;
				using (Pen pen = new Pen(SystemColors.ControlText, 2))
				{
					// A 2-pixel-wide cross, inset 4 pixels from each corner of the close button.
					e.Graphics.DrawLine(pen, close.Left + 4, close.Top + 4, close.Right - 4, close.Bottom - 4);
					e.Graphics.DrawLine(pen, close.Left + 4, close.Bottom - 4, close.Right - 4, close.Top + 4);
				}
			}
			this.DrawScrollButton(e.Graphics, this.items.ScrollLeftButton, true);
			this.DrawScrollButton(e.Graphics, this.items.ScrollRightButton, false);
		}

		private void DrawScrollButton(Graphics g, MdiTabItem button, bool left)
		{
			if (button == null)
			{
				return;
			}
			Rectangle r = button.Bounds;
			int cy = r.Top + r.Height / 2;
			// A triangle 8 pixels tall, centred on the button, with its tip toward the scroll
			// direction.
			Point[] arrow = left ? new Point[] { new Point(r.Right - 3, cy - 4), new Point(r.Right - 3, cy + 4), new Point(r.Left + 2, cy) } : new Point[] { new Point(r.Left + 3, cy - 4), new Point(r.Left + 3, cy + 4), new Point(r.Right - 2, cy) };
			using (Brush brush = new SolidBrush(button.disabled ? SystemColors.GrayText : SystemColors.ControlText))
			{
				g.FillPolygon(brush, arrow);
			}
		}

		private MdiTabItem HitTest(int x, int y)
		{
			if (this.items == null)
			{
				return null;
			}
			Form selectedForm = this.selectedTab != null ? this.selectedTab.Form : null;
			return this.items.HitTest(selectedForm, x, y);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			MdiTabItem item = this.HitTest(e.X, e.Y);
			if (item == null)
			{
				return;
			}
			switch (item.Type)
			{
			case TabButtonType.Tab:
				// Only the left button selects, but every button is still passed to the manager.
				if (e.Button == MouseButtons.Left)
				{
					this.SelectTab(item.Tab);
				}
				this.manager.a(item.Tab, e);
				break;
			case TabButtonType.ScrollLeft:
				// The collection is not rebuilt here, so only a repaint is needed.
				this.items.FirstVisibleIndex--;
				this.Invalidate();
				break;
			case TabButtonType.ScrollRight:
				this.items.FirstVisibleIndex++;
				this.Invalidate();
				break;
			case TabButtonType.Close:
				// The close button always acts on the selected tab.
				if (this.selectedTab != null)
				{
					this.CloseTab(this.selectedTab);
				}
				break;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			MdiTabItem item = this.HitTest(e.X, e.Y);
			if (item != null && item.Type == TabButtonType.Tab)
			{
				this.manager.b(item.Tab, e);
				if (e.Button == MouseButtons.Left)
				{
					// A double click goes to one manager call and a single click to another.
					if (e.Clicks > 1)
					{
						this.manager.e(item.Tab);
					}
					else
					{
						this.manager.d(item.Tab);
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this.items != null)
			{
				MdiTabItem item = this.HitTest(e.X, e.Y);
				// Repaint only when the hovered item changes, not on every move.
				if (this.items.HighlightedItem != item)
				{
					this.items.HighlightedItem = item;
					this.Invalidate();
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (this.items != null && this.items.HighlightedItem != null)
			{
				this.items.HighlightedItem = null;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Closes the tab's form when MdiTabClosing lets it, then raises MdiTabClosed.
		/// </summary>
		internal void CloseTab(UIMdiChildTab tab)
		{
			// When the manager refuses the close, nothing changes.
			if (!this.manager.b(tab))
			{
				return;
			}
			Form form = tab.Form;
			if (form != null && !form.IsDisposed)
			{
				form.Close();
				// A form that is still open and visible after Close had its close cancelled, so
				// its tab stays. A tab whose form is missing or disposed is removed at once.
				if (!form.IsDisposed && form.Visible)
				{
					return;
				}
			}
			this.mdiManager.RemoveTab(tab);
			this.manager.c(tab);
		}
	}
}
