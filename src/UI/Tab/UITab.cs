using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Tab
{
	/// <summary>
	/// A tab control: a strip of tabs, one for each visible page of TabPages, over the page that
	/// is selected. With more tabs than fit, scroll buttons at the end of the strip bring the others
	/// into view; the close button closes the selected page.
	/// </summary>
	[ToolboxItem(true)]
	[LicenseProvider(typeof(Janus.Windows.UI.UIBarsLicenseProvider))]
	[DefaultEvent("SelectedTabChanged")]
	[DefaultProperty("TabPages")]
	public class UITab : System.Windows.Forms.Control, IFormatStyleOwner
	{
		private static readonly object licenseKey = new object();
		private static readonly object EventSelecting = new object();
		private static readonly object EventSelectedTabChanged = new object();
		private static readonly object EventClosingTab = new object();
		/// <summary>
		/// Side of the square scroll and close buttons, in pixels.
		/// </summary>
		private const int ButtonSize = 15;
		private UIBarsLicenseProvider.db license;
		private UITabPageCollection tabPages;
		/// <summary>
		/// Null or a page of this control whose selected flag is set.
		/// </summary>
		private UITabPage selectedTab = null;
		private bool showCloseButton = false;
		private bool useThemes = true;
		private TabVisualStyle visualStyle = TabVisualStyle.Standard;
		private TabStripAlignment tabStripAlignment = TabStripAlignment.Top;
		private UIFormatStyle panelFormatStyle;
		private ImageList imageList = null;
		// The tab items, in the order of the pages, and the two scroll buttons, items with no page.
		private ItemCollection items;
		private TabItem scrollBack;
		private TabItem scrollForward;
		private Rectangle closeBounds = Rectangle.Empty;
		private Rectangle tabArea = Rectangle.Empty;
		private Rectangle pageArea = Rectangle.Empty;
		/// <summary>
		/// Index in items of the first tab laid out; earlier tabs are scrolled out of view.
		/// </summary>
		private int firstTab = 0;
		private bool scrollVisible = false;
		private bool canScrollForward = false;
		private TabItem hotItem = null;
		private bool closeHot = false;
		/// <summary>
		/// Set on each selection; the next layout scrolls the selected tab into view once and
		/// clears it, so the scroll buttons can move it out again afterwards.
		/// </summary>
		private bool showSelected = true;

		public UITab()
		{
			// Only construction from another assembly validates a license; this assembly's own
			// code creates the control without one.
			if (Assembly.GetCallingAssembly() != this.GetType().Assembly) InitLicense();
			// UserPaint with AllPaintingInWmPaint and DoubleBuffer draws in one pass without
			// flicker; Selectable lets the control take focus for the arrow keys.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, true);
			this.items = new ItemCollection(this);
			this.scrollBack = new TabItem(this);
			this.scrollForward = new TabItem(this);
			this.tabPages = new UITabPageCollection(this);
			this.panelFormatStyle = new UIFormatStyle(this);
			// Set last: resizing runs a layout, which needs the items, pages and format style made
			// above.
			this.Size = new Size(200, 100);
		}

		private void InitLicense()
		{
			if (LicenseManager.CurrentContext.UsageMode != LicenseUsageMode.Designtime)
			{
				// Serializes the swap of the process-wide CurrentContext among code that locks the
				// same object.
				lock (typeof(LicenseManager))
				{
					LicenseContext originalContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new JNSDD();
						LicenseManager.LockContext(licenseKey);
						this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UITab), this);
					}
					finally
					{
						// Unlocked before the old context is put back, since CurrentContext cannot
						// be set while it is locked; the finally restores both even when Validate
						// throws.
						LicenseManager.UnlockContext(licenseKey);
						LicenseManager.CurrentContext = originalContext;
					}
				}
			}
			else
				this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UITab), this);
		}

		#region IFormatStyleOwner Members
		void IFormatStyleOwner.PropertyChange()
		{
			// A change to PanelFormatStyle lays out and repaints the control.
			this.f();
		}

		Control IFormatStyleOwner.Owner
		{
			get { return this; }
		}
		#endregion

		#region Properties
		[Description("The collection of the tab pages of the control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(Janus.Windows.UI.Design.TabPagesEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public UITabPageCollection TabPages
		{
			get { return this.tabPages; }
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("The tab page that is shown.")]
		public UITabPage SelectedTab
		{
			get { return this.selectedTab; }
			set
			{
				// Selecting the current page again raises no events.
				if (value == this.selectedTab)
					return;
				// A page of another control cannot be selected.
				if (value != null && value.TabControl != this)
					throw new ArgumentException();
				TabCancelEventArgs e = new TabCancelEventArgs(value);
				// Raised before any state changes, so a cancel leaves the old page selected.
				this.OnSelecting(e);
				if (e.Cancel)
					return;
				UITabPage oldPage = this.selectedTab;
				// Taken before the layout hides the old page; if focus was inside it, the control
				// takes focus so it stays with the tabs.
				bool hadFocus = oldPage != null && oldPage.ContainsFocus;
				if (oldPage != null)
					oldPage.selected = false;
				this.selectedTab = value;
				if (value != null)
					value.selected = true;
				this.showSelected = true;
				this.f();
				if (hadFocus)
					this.Focus();
				// Raised after the layout, so handlers see the new page shown.
				this.OnSelectedTabChanged(new TabEventArgs(value));
			}
		}

		[DefaultValue(false),
		Description("Determines whether the strip shows a button that closes the selected page.")]
		public bool ShowCloseButton
		{
			get { return this.showCloseButton; }
			set
			{
				if (this.showCloseButton != value)
				{
					this.showCloseButton = value;
					this.f();
				}
			}
		}

		[DefaultValue(true),
		Description("Specifies whether the control will be drawn using Windows XP Visual Styles.")]
		public bool UseThemes
		{
			get { return this.useThemes; }
			set
			{
				if (this.useThemes != value)
				{
					this.useThemes = value;
					this.f();
				}
			}
		}

		[DefaultValue(TabVisualStyle.Standard),
		Description("Determines the visual style of the tabs and pages.")]
		public TabVisualStyle VisualStyle
		{
			get { return this.visualStyle; }
			set
			{
				if (this.visualStyle != value)
				{
					this.visualStyle = value;
					this.f();
				}
			}
		}

		[DefaultValue(TabStripAlignment.Top),
		Description("Determines the side of the control the tabs are on.")]
		public TabStripAlignment TabStripAlignment
		{
			get { return this.tabStripAlignment; }
			set
			{
				if (this.tabStripAlignment != value)
				{
					this.tabStripAlignment = value;
					// The scroll buttons are not in items and are updated on their own.
					foreach (TabItem item in this.items)
						item.TabAlignment = value;
					this.scrollBack.TabAlignment = value;
					this.scrollForward.TabAlignment = value;
					this.f();
				}
			}
		}

		[Description("The format style used to draw the background of the pages."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle PanelFormatStyle
		{
			get { return this.panelFormatStyle; }
		}

		[DefaultValue(null),
		Description("The image list the pages take their ImageIndex images from.")]
		public ImageList ImageList
		{
			get { return this.imageList; }
			set
			{
				if (this.imageList != value)
				{
					this.imageList = value;
					this.f();
				}
			}
		}
		#endregion

		#region Events
		[Description("Occurs before a page is selected; the selection can be cancelled.")]
		public event TabCancelEventHandler Selecting
		{
			add { Events.AddHandler(EventSelecting, value); }
			remove { Events.RemoveHandler(EventSelecting, value); }
		}

		[Description("Occurs when the selected page has changed.")]
		public event TabEventHandler SelectedTabChanged
		{
			add { Events.AddHandler(EventSelectedTabChanged, value); }
			remove { Events.RemoveHandler(EventSelectedTabChanged, value); }
		}

		[Description("Occurs before the close button closes a page; closing can be cancelled.")]
		public event TabCancelEventHandler ClosingTab
		{
			add { Events.AddHandler(EventClosingTab, value); }
			remove { Events.RemoveHandler(EventClosingTab, value); }
		}

		protected virtual void OnSelecting(TabCancelEventArgs e)
		{
			TabCancelEventHandler handler = Events[EventSelecting] as TabCancelEventHandler;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnSelectedTabChanged(TabEventArgs e)
		{
			TabEventHandler handler = Events[EventSelectedTabChanged] as TabEventHandler;
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnClosingTab(TabCancelEventArgs e)
		{
			TabCancelEventHandler handler = Events[EventClosingTab] as TabCancelEventHandler;
			if (handler != null)
				handler(this, e);
		}
		#endregion

		#region Page callbacks
		/// <summary>
		/// A page was inserted in TabPages: it gets its tab and joins the controls; the first
		/// visible page is selected.
		/// </summary>
		internal void a(UITabPage page)
		{
			// Hidden until a layout shows it as the selected page.
			page.Visible = false;
			if (!this.Controls.Contains(page))
				this.Controls.Add(page);
			TabItem item = new TabItem(page.Text, page, this.tabStripAlignment);
			// Inserted at the page's index so the tabs keep the order of the pages.
			this.items.Insert(page.Index, item);
			// Only a page with a visible tab is selected on its own.
			if (this.selectedTab == null && page.TabVisible)
				this.SelectedTab = page;
		}

		/// <summary>
		/// A page was removed from TabPages: its tab goes and, if it was the selected page,
		/// another one is selected.
		/// </summary>
		internal void c(UITabPage page)
		{
			TabItem item = this.items[page];
			if (item != null)
				this.items.Remove(item);
			// The removed tab must not stay hot, or the mouse and paint code would still use it.
			if (this.hotItem == item)
				this.hotItem = null;
			this.Controls.Remove(page);
			if (page == this.selectedTab)
			{
				page.selected = false;
				// Cleared without the setter, so no Selecting event is raised for a page already
				// gone; c then selects a neighbour through the setter.
				this.selectedTab = null;
				this.c(page.Index);
				// No visible page left, or Selecting cancelled the pick: the change to null is
				// raised here.
				if (this.selectedTab == null)
					this.OnSelectedTabChanged(new TabEventArgs(null));
			}
		}

		/// <summary>
		/// The collection changed: the tabs follow the order of the pages.
		/// </summary>
		internal void g()
		{
			for (int i = 0; i < this.tabPages.Count; i++)
			{
				TabItem item = this.items[this.tabPages[i]];
				// A tab out of place is taken out and put back at i; the tabs after i are checked
				// in later passes.
				if (item != null && this.items.IndexOf(item) != i)
				{
					this.items.Remove(item);
					this.items.Insert(i, item);
				}
			}
			this.f();
		}

		/// <summary>
		/// Lays the tabs and the selected page out again and repaints.
		/// </summary>
		internal void f()
		{
			this.LayoutTabs();
			this.Invalidate();
		}

		/// <summary>
		/// Selects the page.
		/// </summary>
		internal void b(UITabPage page)
		{
			this.SelectedTab = page;
		}

		/// <summary>
		/// Selects the visible page at the index or after it, else the nearest one before it.
		/// </summary>
		internal void c(int index)
		{
			UITabPage next = null;
			for (int i = Math.Max(0, index); i < this.tabPages.Count && next == null; i++)
			{
				// Pages with hidden tabs, and the page being left, are skipped.
				if (this.tabPages[i].TabVisible && this.tabPages[i] != this.selectedTab)
					next = this.tabPages[i];
			}
			// Math.Min lets an index past the end, as after the last page is removed, search from
			// the last page down.
			for (int i = Math.Min(index, this.tabPages.Count) - 1; i >= 0 && next == null; i--)
			{
				if (this.tabPages[i].TabVisible && this.tabPages[i] != this.selectedTab)
					next = this.tabPages[i];
			}
			if (next != null)
				this.SelectedTab = next;
		}

		/// <summary>
		/// Repaints the close button.
		/// </summary>
		internal void A()
		{
			// Only the close button's area is repainted.
			this.Invalidate(this.closeBounds);
		}
		#endregion

		#region Layout
		private bool Vertical
		{
			get { return this.tabStripAlignment == TabStripAlignment.Left || this.tabStripAlignment == TabStripAlignment.Right; }
		}

		private Size GetImageSize(UITabPage page)
		{
			// An icon is always drawn 16 by 16; an ImageIndex outside the list's range means no
			// image and no space kept for one.
			if (page.Icon != null)
				return new Size(16, 16);
			if (page.Image != null)
				return page.Image.Size;
			if (this.imageList != null && page.ImageIndex >= 0 && page.ImageIndex < this.imageList.Images.Count)
				return this.imageList.ImageSize;
			return Size.Empty;
		}

		/// <summary>
		/// Places the strip, the tabs from the first one scrolled into view, the scroll and close
		/// buttons, and the selected page in the rest of the control.
		/// </summary>
		private void LayoutTabs()
		{
			Rectangle client = this.ClientRectangle;
			int imageHeight = this.imageList != null ? this.imageList.ImageSize.Height : 0;
			foreach (UITabPage page in this.tabPages)
				imageHeight = Math.Max(imageHeight, this.GetImageSize(page).Height);
			// The strip fits the font or the tallest image of any page, hidden tabs included, plus
			// 8; Font.Height 13 with 16 pixel images gives 24.
			int stripSize = Math.Max(this.Font.Height, imageHeight) + 8;
			Rectangle strip;
			switch (this.tabStripAlignment)
			{
				case TabStripAlignment.Bottom:
					strip = new Rectangle(client.X, client.Bottom - stripSize, client.Width, stripSize);
					this.pageArea = new Rectangle(client.X, client.Y, client.Width, client.Height - stripSize);
					break;
				case TabStripAlignment.Left:
					strip = new Rectangle(client.X, client.Y, stripSize, client.Height);
					this.pageArea = new Rectangle(client.X + stripSize, client.Y, client.Width - stripSize, client.Height);
					break;
				case TabStripAlignment.Right:
					strip = new Rectangle(client.Right - stripSize, client.Y, stripSize, client.Height);
					this.pageArea = new Rectangle(client.X, client.Y, client.Width - stripSize, client.Height);
					break;
				default:
					strip = new Rectangle(client.X, client.Y, client.Width, stripSize);
					this.pageArea = new Rectangle(client.X, client.Y + stripSize, client.Width, client.Height - stripSize);
					break;
			}
			int stripLength = this.Vertical ? strip.Height : strip.Width;
			bool threeD = this.visualStyle != TabVisualStyle.Office2003;

			// The length of each visible tab along the strip.
			int[] lengths = new int[this.items.Count];
			int total = 0;
			int visibleCount = 0;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				for (int i = 0; i < this.items.Count; i++)
				{
					TabItem item = (TabItem)this.items[i];
					item.Text = item.Tab.Text;
					item.TabVisualStyle3D = threeD;
					if (!item.Tab.TabVisible)
						continue;
					Size imageSize = this.GetImageSize(item.Tab);
					int textLength = (int)Math.Ceiling(graphics.MeasureString(item.Text, this.Font).Width);
					// 6 pixels on each side of the content, the text, and the image along the
					// strip with a 3 pixel gap; text 40 wide with a 16 pixel image gives 12 + 40 +
					// 19 = 71.
					int length = 12 + textLength + (imageSize.IsEmpty ? 0 : (this.Vertical ? imageSize.Height : imageSize.Width) + 3);
					// The first visible tab also holds the slant: 22 more on a 24 pixel 3D strip,
					// 5 for Office2003.
					if (visibleCount == 0)
						length += threeD ? stripSize - 2 : 5;
					lengths[i] = length;
					total += length;
					visibleCount++;
				}
			}

			int buttons = this.showCloseButton ? ButtonSize + 2 : 0;
			// Scrolling starts when the tabs no longer fit beside the close button and a 4 pixel
			// margin; a 200 pixel strip with the close button leaves 179.
			this.scrollVisible = total > stripLength - 4 - buttons;
			if (this.scrollVisible)
				buttons += 2 * ButtonSize + 2;
			// Never negative on a control thinner than its buttons.
			int available = Math.Max(0, stripLength - 4 - buttons);
			if (!this.scrollVisible)
				this.firstTab = 0;
			// Kept in range after pages are removed; with no tabs it becomes 0.
			this.firstTab = Math.Max(0, Math.Min(this.firstTab, this.items.Count - 1));

			// A newly selected tab is scrolled into view.
			int selectedIndex = this.selectedTab == null ? -1 : this.items.IndexOf(this.items[this.selectedTab]);
			if (selectedIndex >= 0 && this.showSelected)
			{
				this.showSelected = false;
				if (selectedIndex < this.firstTab)
					this.firstTab = selectedIndex;
				// Moves the first tab on until the tabs up to the selected one fit; hidden tabs
				// count as 0. A selected tab longer than the area ends the loop once it is first.
				while (this.firstTab < selectedIndex)
				{
					int end = 0;
					for (int i = this.firstTab; i <= selectedIndex; i++)
						end += lengths[i];
					if (end <= available)
						break;
					this.firstTab++;
				}
			}

			// The tab area is the strip less the buttons at its end.
			this.tabArea = this.Vertical
				? new Rectangle(strip.X, strip.Y + 2, strip.Width, available)
				: new Rectangle(strip.X + 2, strip.Y, available, strip.Height);
			int offset = 0;
			int order = 0;
			this.canScrollForward = false;
			for (int i = 0; i < this.items.Count; i++)
			{
				TabItem item = (TabItem)this.items[i];
				item.Bounds = Rectangle.Empty;
				item.ImageRectangle = Rectangle.Empty;
				item.TextRectangle = Rectangle.Empty;
				// Tabs before firstTab get no bounds; tabs past the end still get bounds and are
				// clipped when painted.
				item.Visible = item.Tab.TabVisible && i >= this.firstTab;
				if (!item.Visible)
					continue;
				// Only the first tab laid out is left without _selected, and only it gets the
				// slant.
				item._selected = order > 0;
				item.SelectedOrder = order++;
				int slant = item._selected ? 0 : (threeD ? stripSize - 2 : 5);
				int length = lengths[i];
				Rectangle bounds;
				switch (this.tabStripAlignment)
				{
					case TabStripAlignment.Bottom:
						bounds = new Rectangle(this.tabArea.X + offset, strip.Y + 1, length, stripSize - 2);
						break;
					case TabStripAlignment.Left:
						bounds = new Rectangle(strip.X + 2, this.tabArea.Y + offset, stripSize - 2, length);
						break;
					case TabStripAlignment.Right:
						bounds = new Rectangle(strip.X + 1, this.tabArea.Y + offset, stripSize - 2, length);
						break;
					default:
						bounds = new Rectangle(this.tabArea.X + offset, strip.Y + 2, length, stripSize - 2);
						break;
				}
				item.Bounds = bounds;
				offset += length;
				// A tab ending past the available length enables scrolling forward.
				if (offset > available)
					this.canScrollForward = true;

				// The image and the text follow the slant along the tab.
				Size imageSize = this.GetImageSize(item.Tab);
				// The content begins 6 pixels past the slant and ends 6 before the tab's end.
				int start = slant + 6;
				if (this.Vertical)
				{
					Rectangle content = new Rectangle(bounds.X, bounds.Y + start, bounds.Width, bounds.Height - start - 6);
					if (!imageSize.IsEmpty)
					{
						item.ImageRectangle = new Rectangle(content.X + (content.Width - imageSize.Width) / 2, content.Y, imageSize.Width, imageSize.Height);
						// In a vertical strip the image is centred across the tab and the text
						// starts 3 pixels below it.
						content.Y += imageSize.Height + 3;
						content.Height -= imageSize.Height + 3;
					}
					item.TextRectangle = content;
				}
				else
				{
					Rectangle content = new Rectangle(bounds.X + start, bounds.Y, bounds.Width - start - 6, bounds.Height);
					if (!imageSize.IsEmpty)
					{
						item.ImageRectangle = new Rectangle(content.X, content.Y + (content.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
						content.X += imageSize.Width + 3;
						content.Width -= imageSize.Width + 3;
					}
					item.TextRectangle = content;
				}
			}

			// The buttons at the end of the strip: scroll back, scroll forward, close.
			int position = (this.Vertical ? this.tabArea.Bottom : this.tabArea.Right) + 2;
			this.scrollBack.Bounds = Rectangle.Empty;
			this.scrollForward.Bounds = Rectangle.Empty;
			if (this.scrollVisible)
			{
				this.scrollBack.Bounds = this.ButtonBounds(strip, position);
				this.scrollForward.Bounds = this.ButtonBounds(strip, position + ButtonSize);
				position += 2 * ButtonSize + 2;
			}
			// firstTab is always 0 while the scroll buttons are hidden, so this is then false.
			this.scrollBack.Enabled = this.firstTab > 0;
			this.scrollForward.Enabled = this.canScrollForward;
			this.closeBounds = this.showCloseButton ? this.ButtonBounds(strip, position) : Rectangle.Empty;

			// The selected page fills the area inside the border; the others are hidden.
			Rectangle inside = this.pageArea;
			// Inset by one pixel to leave the border that OnPaint draws round the page area.
			inside.Inflate(-1, -1);
			foreach (UITabPage page in this.tabPages)
			{
				if (page == this.selectedTab)
				{
					page.Bounds = inside;
					page.Visible = true;
					// Brought to front so it covers the other pages.
					page.BringToFront();
				}
				else
				{
					page.Visible = false;
				}
			}
		}

		private Rectangle ButtonBounds(Rectangle strip, int position)
		{
			if (this.Vertical)
				return new Rectangle(strip.X + (strip.Width - ButtonSize) / 2, position, ButtonSize, ButtonSize);
			return new Rectangle(position, strip.Y + (strip.Height - ButtonSize) / 2, ButtonSize, ButtonSize);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.f();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The strip thickness and the tab lengths depend on the font.
			this.f();
		}
		#endregion

		#region Painting
		/// <summary>
		/// The format style of a tab: the control's colours, then the page's state styles.
		/// </summary>
		private UIFormatStyle GetTabStyle(UITabPage page, bool selected, bool hot)
		{
			UIFormatStyle style = new UIFormatStyle();
			// The selected tab has the colour of its page, so the two meet.
			if (selected)
				style.BackColor = page.BackColor;
			else if (this.visualStyle == TabVisualStyle.Office2003)
				style.BackColor = UIHelper.a(SystemColors.Control, SystemColors.Window, 0.6f);
			else
				style.BackColor = this.BackColor;
			style.ForeColor = page.Enabled && this.Enabled ? this.ForeColor : SystemColors.GrayText;
			UIStateStyles states = page.StateStyles;
			style = style.a(states.FormatStyle);
			// Only one state style applies: disabled wins over selected, which wins over hot.
			if (!page.Enabled || !this.Enabled)
				style = style.a(states.DisabledFormatStyle);
			else if (selected)
				style = style.a(states.SelectedFormatStyle);
			else if (hot)
				style = style.a(states.HotFormatStyle);
			return new UIFormatStyle(style);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			ThemeRenderer theme = null;
			if (this.useThemes && ThemeHelper.b(this.visualStyle == TabVisualStyle.Office2003))
				theme = new ThemeRenderer("Tab", this.visualStyle == TabVisualStyle.Office2003);

			Rectangle border = this.pageArea;
			if (border.Width > 0 && border.Height > 0)
				UIHelper.a(graphics, SystemPens.ControlDark, border);

			Region oldClip = graphics.Clip;
			// Tabs are clipped to the tab area, widened 2 pixels across the strip, so tabs
			// scrolled past the end stop short of the buttons.
			graphics.SetClip(this.Vertical ? Rectangle.Inflate(this.tabArea, 2, 0) : Rectangle.Inflate(this.tabArea, 0, 2));
			graphics.IntersectClip(e.ClipRectangle);
			TabItem selectedItem = null;
			// The selected tab is held back and painted after all the others so it lies on top.
			for (int i = this.items.Count - 1; i >= 0; i--)
			{
				TabItem item = (TabItem)this.items[i];
				if (!item.Visible || item.Bounds.IsEmpty)
					continue;
				if (item.Tab == this.selectedTab)
				{
					selectedItem = item;
					continue;
				}
				this.PaintTab(graphics, item, false, theme);
			}
			if (selectedItem != null)
				this.PaintTab(graphics, selectedItem, true, theme);
			// Restored before the buttons, which lie outside the tab area.
			graphics.Clip = oldClip;

			if (this.scrollVisible)
			{
				this.PaintButton(graphics, this.scrollBack.Bounds, this.scrollBack == this.hotItem, this.scrollBack.Enabled);
				this.PaintButton(graphics, this.scrollForward.Bounds, this.scrollForward == this.hotItem, this.scrollForward.Enabled);
				using (Pen back = new Pen(this.scrollBack.Enabled ? SystemColors.ControlText : SystemColors.GrayText))
				using (Pen forward = new Pen(this.scrollForward.Enabled ? SystemColors.ControlText : SystemColors.GrayText))
				{
					if (this.Vertical)
					{
						UIHelper.b(graphics, ButtonSize, this.scrollBack.Bounds, -1, back);
						UIHelper.b(graphics, ButtonSize, this.scrollForward.Bounds, 1, forward);
					}
					else
					{
						UIHelper.a(graphics, ButtonSize, this.scrollBack.Bounds, -1, back);
						UIHelper.a(graphics, ButtonSize, this.scrollForward.Bounds, 1, forward);
					}
				}
			}
			if (!this.closeBounds.IsEmpty)
			{
				bool canClose = this.selectedTab != null && this.selectedTab.AllowClose;
				this.PaintButton(graphics, this.closeBounds, this.closeHot, canClose);
				using (Pen pen = new Pen(canClose ? SystemColors.ControlText : SystemColors.GrayText, 1.6f))
				{
					Rectangle cross = Rectangle.Inflate(this.closeBounds, -4, -4);
					graphics.DrawLine(pen, cross.Left, cross.Top, cross.Right, cross.Bottom);
					graphics.DrawLine(pen, cross.Left, cross.Bottom, cross.Right, cross.Top);
				}
			}
			if (theme != null)
				theme.har();
			base.OnPaint(e);
		}

		private void PaintButton(Graphics graphics, Rectangle bounds, bool hot, bool enabled)
		{
			// A button gets a background only when hot and enabled; the arrows and the cross are
			// drawn by the caller.
			if (hot && enabled)
			{
				using (Brush brush = new SolidBrush(UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.3f)))
				{
					graphics.FillRectangle(brush, bounds);
				}
				UIHelper.a(graphics, SystemPens.Highlight, bounds);
			}
		}

		private void PaintTab(Graphics graphics, TabItem item, bool selected, ThemeRenderer theme)
		{
			UITabPage page = item.Tab;
			UIFormatStyle style = this.GetTabStyle(page, selected, item == this.hotItem);
			item.PerformPaint(graphics, this.tabStripAlignment, SystemColors.ControlDark, style, this.BackColor, theme, selected, selected);

			if (!item.ImageRectangle.IsEmpty)
			{
				if (page.Icon != null)
					graphics.DrawIcon(page.Icon, item.ImageRectangle);
				else
				{
					ImageInfo image = new ImageInfo(page.Image);
					image.imageList = this.imageList;
					// -1 lets a set Image take precedence over the image list.
					image.imageIndex = page.Image != null ? -1 : page.ImageIndex;
					image.Draw(graphics, item.ImageRectangle, page.Enabled && this.Enabled);
				}
			}
			using (StringFormat format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = StringAlignment.Near;
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.FormatFlags |= StringFormatFlags.NoWrap;
				// An ampersand in the text underlines the next character instead of being shown.
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				if (this.Vertical)
				{
					// The text runs down the tab: it is drawn turned a quarter round.
					Rectangle text = item.TextRectangle;
					System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
					// The origin moves to the text's top right and turns 90 degrees, so the x axis
					// runs down the tab; width and height swap in the drawing rectangle.
					graphics.TranslateTransform(text.Right, text.Top);
					graphics.RotateTransform(90f);
					graphics.DrawString(item.Text, style.hbi(this.Font), style.ComputedForegroundBrush, new RectangleF(0, 0, text.Height, text.Width), format);
					graphics.Restore(state);
				}
				else
					graphics.DrawString(item.Text, style.hbi(this.Font), style.ComputedForegroundBrush, item.TextRectangle, format);
			}
			// The focus cue is drawn only on the selected tab.
			if (selected && this.Focused && this.ShowFocusCues)
			{
				Rectangle focus = item.TextRectangle;
				focus.Inflate(1, -2);
				ControlPaint.DrawFocusRectangle(graphics, focus);
			}
			style.hbh();
		}
		#endregion

		#region Mouse and keyboard
		/// <summary>
		/// The tab under the point: the selected tab is on top, then the later tabs over the
		/// earlier ones.
		/// </summary>
		private TabItem HitTest(int x, int y)
		{
			// Points outside the tab area, over the buttons or over clipped tabs, hit no tab.
			if (!this.tabArea.Contains(x, y))
				return null;
			TabItem selectedItem = this.selectedTab == null ? null : this.items[this.selectedTab];
			// The selected tab is tested first because it is painted on top.
			if (selectedItem != null && selectedItem.Visible && selectedItem.HitTest(x, y, true))
				return selectedItem;
			for (int i = this.items.Count - 1; i >= 0; i--)
			{
				TabItem item = (TabItem)this.items[i];
				if (item.Visible && item != selectedItem && item.HitTest(x, y, false))
					return item;
			}
			return null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			// A click on a scroll button is used up even when the button is disabled; the layout
			// keeps firstTab in range.
			if (this.scrollVisible && this.scrollBack.Bounds.Contains(e.X, e.Y))
			{
				if (this.scrollBack.Enabled)
				{
					this.firstTab--;
					this.f();
				}
				return;
			}
			if (this.scrollVisible && this.scrollForward.Bounds.Contains(e.X, e.Y))
			{
				if (this.scrollForward.Enabled)
				{
					this.firstTab++;
					this.f();
				}
				return;
			}
			// The close button acts on the selected page.
			if (this.closeBounds.Contains(e.X, e.Y))
			{
				this.CloseTab(this.selectedTab);
				return;
			}
			TabItem item = this.HitTest(e.X, e.Y);
			// Clicks on the tab of a disabled page are ignored.
			if (item != null && item.Tab.Enabled)
			{
				this.SelectedTab = item.Tab;
				if (this.CanFocus && !this.ContainsFocus)
					this.Focus();
			}
		}

		/// <summary>
		/// The close button closes the page unless the page forbids it or ClosingTab cancels.
		/// </summary>
		private void CloseTab(UITabPage page)
		{
			if (page == null || !page.AllowClose)
				return;
			TabCancelEventArgs e = new TabCancelEventArgs(page);
			this.OnClosingTab(e);
			if (e.Cancel)
				return;
			this.tabPages.Remove(page);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			TabItem hot = this.HitTest(e.X, e.Y);
			if (hot == null && this.scrollVisible)
			{
				if (this.scrollBack.Bounds.Contains(e.X, e.Y))
					hot = this.scrollBack;
				else if (this.scrollForward.Bounds.Contains(e.X, e.Y))
					hot = this.scrollForward;
			}
			bool closeHot = this.closeBounds.Contains(e.X, e.Y);
			// Repaints only when the hot tab or the close button's hot state changes.
			if (hot != this.hotItem || closeHot != this.closeHot)
			{
				this.hotItem = hot;
				this.closeHot = closeHot;
				this.Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (this.hotItem != null || this.closeHot)
			{
				this.hotItem = null;
				this.closeHot = false;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Selects the next (or previous) visible, enabled page, going round.
		/// </summary>
		private void SelectNext(bool forward)
		{
			int count = this.tabPages.Count;
			if (count == 0)
				return;
			// With no selection the walk starts just outside the range, so the first step reaches
			// page 0 or the last page.
			int start = this.selectedTab == null ? (forward ? -1 : count) : this.selectedTab.Index;
			// At most count steps; the current page comes up last, and with no visible, enabled
			// page nothing changes.
			for (int step = 1; step <= count; step++)
			{
				// The double modulo keeps backward steps in range: start 0, one step back, 3 pages
				// gives ((-1 % 3) + 3) % 3 = 2.
				int index = ((start + (forward ? step : -step)) % count + count) % count;
				UITabPage page = this.tabPages[index];
				if (page.TabVisible && page.Enabled)
				{
					this.SelectedTab = page;
					return;
				}
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+Tab goes forward and Ctrl+Shift+Tab back; as a command key it also works while
			// focus is inside a page.
			if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & Keys.Control) == Keys.Control)
			{
				this.SelectNext((keyData & Keys.Shift) != Keys.Shift);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Without this the arrow keys would move focus between controls instead of reaching
			// OnKeyDown.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
					this.SelectNext(false);
					e.Handled = true;
					break;
				case Keys.Right:
				case Keys.Down:
					this.SelectNext(true);
					e.Handled = true;
					break;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Repaints to show or hide the focus cue.
			this.Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			this.Invalidate();
		}
		#endregion

		#region Accessibility
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new UITabAccessibleObject(this);
		}

		/// <summary>
		/// The accessible object of the control: a page tab list whose children are the tabs.
		/// </summary>
		private class UITabAccessibleObject : ControlAccessibleObject
		{
			private readonly UITab tab;

			public UITabAccessibleObject(UITab tab) : base(tab)
			{
				this.tab = tab;
			}

			public override AccessibleRole Role
			{
				get { return AccessibleRole.PageTabList; }
			}

			public override int GetChildCount()
			{
				// One child per tab in items, hidden tabs included.
				return this.tab.items.Count;
			}

			public override AccessibleObject GetChild(int index)
			{
				// An index out of range gives null rather than an exception.
				if (index < 0 || index >= this.tab.items.Count)
					return null;
				return ((TabItem)this.tab.items[index]).TabAccessibilityObject;
			}
		}
		#endregion
	}
}
