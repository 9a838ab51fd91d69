/*
 * Keeps the tabs of an MDI tab group in display order, lays them out in one horizontal strip and
 * scrolls that strip by choosing which tab comes first. LayoutItems has to run before the other
 * members: it sizes and places every tab, rebuilds the close and scroll button items, and sets
 * tabsArea, the part of the strip left of those buttons. GetItemBounds, EnsureVisible,
 * MaxFirstVisibleIndex, ScrollOffset and HitTest all read the laid-out bounds and tabsArea, and
 * they shift every tab left by ScrollOffset. HitTest tests the buttons first, then the selected
 * form's tab, then the other tabs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal {
    internal class MdiTabItemCollection : IEnumerable {
        /// <summary>
        /// Copied from TabbedMdiSettings when the collection is built. It decides whether
        /// LayoutItems creates a close button, whether CloseButton returns it and whether HitTest
        /// tests it.
        /// </summary>
        internal bool showCloseButton;

        /// <summary>
        /// Replaced by a new instance on every LayoutItems call while showCloseButton is set, and
        /// null until the first layout.
        /// </summary>
        private MdiTabItem closeButton;
        private UIMdiTabGroup tabGroup;
        /// <summary>
        /// MdiTabItem objects in left-to-right display order; indexes into this list are the tab
        /// indexes used throughout.
        /// </summary>
        private ArrayList items;
        private ItemOrientation orientation;
        private bool office2003Style;

        private TabScrollButtons scrollButtons;
        /// <summary>
        /// Index of the leftmost visible tab, or -1 when there are no tabs. The getter corrects
        /// stale values lazily.
        /// </summary>
        private int firstVisibleIndex;
        /// <summary>
        /// The strip from the left of the layout area up to just before the buttons. It is set only
        /// by LayoutItems and is the width that scrolling works against.
        /// </summary>
        private Rectangle tabsArea;
        private MdiTabItem scrollLeftButton, scrollRightButton;
        private bool hasButtons;

        /// <summary>
        /// Blank space before the first tab and after the last. ScrollOffset subtracts it so that
        /// the first visible tab lands at this x.
        /// </summary>
        private int margin;

        private Rectangle bounds;
        private MdiTabItem highlightedItem;

        /// <summary>
        /// Reads the settings once, so later changes to TabbedMdiSettings do not reach an existing
        /// collection. office2003Style is true when the settings' a() returns
        /// PanelVisualStyle.Office2003.
        /// </summary>
        internal MdiTabItemCollection(UIMdiTabGroup tabControl) {
            this.showCloseButton = tabControl.PanelManager.TabbedMdiSettings.ShowCloseButton;
            this.scrollButtons = tabControl.PanelManager.TabbedMdiSettings.ScrollButtons;
            this.tabGroup = tabControl;
            this.office2003Style = (tabControl.PanelManager.TabbedMdiSettings.a() == PanelVisualStyle.Office2003);
            this.margin = 4;
            this.items = new ArrayList();
        }

        /// <summary>
        /// Returns null while showCloseButton is false, even if an earlier layout created a button
        /// object.
        /// </summary>
        internal MdiTabItem CloseButton {
            get {
                if (showCloseButton) {
                    return closeButton;
                }

                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and returns the tabsArea computed by the last LayoutItems call.
        /// </summary>
        internal Rectangle GetTabsArea(Rectangle clientRectangle) {
            return tabsArea;
        }

        /// <summary>
        /// Moves item next to target and then packs every tab again from the old first tab's x. For
        /// [A,B,C], moving A onto C removes A, finds C at index 1 and, because A was to the left of
        /// C, inserts it at 2, giving [B,C,A]. Moving C onto A gives [C,A,B]. A tab dragged right
        /// lands after the target, and one dragged left lands before it.
        /// </summary>
        internal void MoveItem(MdiTabItem item, MdiTabItem target) {
            // The start x is taken before the removal, so packing begins where the strip began. It
            // is 0 for an empty list.
            int startX = 0;
            if (this.Count > 0) {
                startX = ((MdiTabItem)items[0]).Bounds.X;
            }
            items.Remove(item);
            int i = items.IndexOf(target);
            if (item.Bounds.X < target.Bounds.X) {
                i++;
            }

            items.Insert(i, item);
            // Each item gets a point whose x is the running total of the earlier widths plus
            // Spacing and whose y is its own, so gaps left by the move close up.
            foreach (MdiTabItem handler in items) {
                handler.a(new Point(startX, handler.Bounds.Y));
                startX += handler.Bounds.Width + handler.Spacing;
            }
        }

        internal void Add(MdiTabItem item) {
            items.Add(item);
        }

        internal void Clear() {
            items.Clear();
        }

        internal int Count {
            get {
                return items.Count;
            }
        }

        internal ItemOrientation Orientation {
            get {
                return orientation;
            }
            set {
                orientation = value;
            }
        }

        /// <summary>
        /// The getter clamps lazily. An index left past the end after removals drops to Count-1,
        /// which is -1 when the list is empty. -1 becomes 0 once tabs exist.
        /// </summary>
        internal int FirstVisibleIndex {
            get {
                if (firstVisibleIndex >= this.Count) {
                    firstVisibleIndex = this.Count - 1;
                } else if (firstVisibleIndex == -1 && this.Count > 0) {
                    firstVisibleIndex = 0;
                }

                return firstVisibleIndex;
            }
            set {
                // Clamps to MaxFirstVisibleIndex, so the last tabs cannot be scrolled far enough
                // to leave empty space. Negative values become 0, or -1 when the list is empty.
                int max = MaxFirstVisibleIndex;
                if (value >= max) {
                    value = max;
                }

                if (value < 0) {
                    if (this.Count == 0) {
                        value = -1;
                    } else {
                        value = 0;
                    }
                }

                // Compares against the raw field, and refreshes the scroll buttons only when the
                // stored value changes.
                if (firstVisibleIndex != value) {
                    firstVisibleIndex = value;
                    UpdateScrollButtons();
                }
            }
        }

        /// <summary>
        /// The left button's disabled is set when the first visible tab sits at the margin. The right
        /// button's disabled is set when the last tab ends inside the tabs area, or when there are no
        /// tabs.
        /// </summary>
        private void UpdateScrollButtons() {
            if (scrollLeftButton != null) {
                scrollLeftButton.disabled = (ScrollOffset == 0);
            }

            if (scrollRightButton != null) {
                if (this.Count == 0) {
                    scrollRightButton.disabled = true;
                } else {
                    // Empty here means the last tab starts beyond the right edge of tabsArea. It
                    // is off-screen, so scrolling right stays enabled.
                    Rectangle rect = this.GetItemBounds(this.Count - 1, false);
                    if (rect.IsEmpty) {
                        scrollRightButton.disabled = false;
                    } else {
                        scrollRightButton.disabled = (rect.Right < tabsArea.Right);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the tab's Bounds or ContentBounds shifted left by ScrollOffset. With a margin of
        /// 4 and the first visible tab at X=124, the offset is 120, so a tab at X=300 comes back at
        /// X=180. Tabs before FirstVisibleIndex, and tabs starting past tabsArea.Right, give
        /// Rectangle.Empty. A tab that straddles the edge is returned whole.
        /// </summary>
        internal Rectangle GetItemBounds(int index, bool contentBounds) {
            if (index < this.FirstVisibleIndex) {
                return Rectangle.Empty;
            }

            Rectangle r;
            if (contentBounds) {
                r = this[index].ContentBounds;
            } else {
                r = this[index].Bounds;
            }
            int dx = ScrollOffset;
            r.Offset(-dx, 0);
            if (r.X > tabsArea.Right) {
                return Rectangle.Empty;
            }
            return r;
        }

        internal Rectangle GetItemBounds(MdiTabItem item, bool contentBounds) {
            // An item not in the collection gives index -1, which returns Empty whenever
            // FirstVisibleIndex is 0 or more.
            int i = items.IndexOf(item);
            return this.GetItemBounds(i, contentBounds);
        }

        /// <summary>
        /// Scrolls so the form's tab can be seen. It returns true whenever it assigns
        /// FirstVisibleIndex, even if the clamped value does not change, and false when the form
        /// has no tab or its tab already fits.
        /// </summary>
        internal bool EnsureVisible(Form form) {
            int index = IndexOf(form);
            if (index != -1) {
                if (index < this.FirstVisibleIndex) {
                    this.FirstVisibleIndex = index;
                    return true;
                }

                // 如果选项卡的右边界大于可绘制区域的右边界，那么其绘制不完整
                Rectangle rect = this.GetItemBounds(index, false);
                if (rect.IsEmpty || rect.Right > tabsArea.Right) {
                    // Walks left from the target and adds up widths, leaving out Spacing, until
                    // the sum passes tabsArea.Width. For a width of 200 and tabs 3, 4 and 5 that
                    // are 90, 80 and 70 wide, the sums are 70, 150 and 240, so tab 4 becomes
                    // first. A target wider than the area becomes first itself. If everything
                    // fits, the strip scrolls to 0.
                    int sum = 0;
                    for (int i = index; i >= 0; i--) {
                        sum += this[i].Bounds.Width;
                        if (sum > tabsArea.Width) {
                            if (i == index) {
                                this.FirstVisibleIndex = index;
                            } else {
                                this.FirstVisibleIndex = i + 1;
                            }
                            return true;
                        }
                    }
                    this.FirstVisibleIndex = 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The highest first index that still fills tabsArea, found by the same backward width sum.
        /// For three tabs 100 wide in an area 250 wide, the sum passes 250 at i=0, so the result is
        /// 1. A last tab wider than the area gives its own index. The result is 0 when all tabs
        /// fit.
        /// </summary>
        internal int MaxFirstVisibleIndex {
            get {
                int sum = 0;
                for (int i = this.Count - 1; i >= 0; i--) {
                    sum += this[i].Bounds.Width;
                    if (sum > tabsArea.Width) {
                        if (i == this.Count - 1) {
                            return i;
                        }
                        return i + 1;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// The x of the first visible tab minus margin, so after the shift that tab starts at
        /// margin. When the first tab sits at the margin this is 0, and UpdateScrollButtons then
        /// disables left scrolling. It is also 0 for an empty list.
        /// </summary>
        internal int ScrollOffset {
            get {
                if (this.FirstVisibleIndex >= 0) {
                    return this[firstVisibleIndex].Bounds.X - this.margin;
                }
                return 0;
            }
        }

        /// <summary>
        /// Tab height is fixedHeight, or, when that is -1, the largest value returned by each
        /// item's a(...) call. The second pass places each item at running x w, gives it the result
        /// of a(...) with that height, and caps its width at MaxTabSize when that is positive. The
        /// returned width includes the margin on both sides.
        /// </summary>
        internal Size LayoutItems(Graphics graphics, Font font, int option, Rectangle area, int fixedHeight) {
            int w = this.margin;
            int y = 0;
            int k = tabGroup.PanelManager.TabbedMdiSettings.MaxTabSize;
            if (fixedHeight != -1) {
                y = fixedHeight;
            } else {
                foreach (MdiTabItem item in items) {
                    int m = item.a(graphics, this.office2003Style, tabGroup.a(item.Tab, item.hot, false), font, option, this.orientation);
                    if (m > y) {
                        y = m;
                    }
                }
            }
            foreach (MdiTabItem item in items) {
                item.a(new Point(w, 0));
                item.a(item.a(graphics, this.office2003Style, tabGroup.a(item.Tab, item.hot, false), font, option, this.orientation, y));
                if ((k > 0) && (item.Bounds.Width > k)) {
                    item.a(new Size(k, item.Bounds.Height));
                }

                w += (item.Bounds.Width + item.Spacing);
            }

            w += this.margin;
            hasButtons = false;

            // Buttons are placed right to left starting 3 pixels inside area.Right. For
            // area.Right=500 the close button takes x=481, the right scroll button 470 and the
            // left scroll button 459. A 3-pixel gap then leaves tabsArea ending at 456.
            int x = area.Right - 3;

            int u = 16;
            int v = 16;
            if (showCloseButton) {
                x -= u;
                this.closeButton = new MdiTabItem(TabButtonType.Close, null);
                // Buttons are 16 high and centred on the tab height. With y=24 they sit 5 pixels
                // below area.Y.
                this.closeButton.a(new Point(x, 1 + area.Y + (y - v) / 2));
                this.closeButton.a(new Size(u, v));
                hasButtons = true;
            }

            u = 11;
            // In Automatic mode the scroll buttons appear only when the remaining x is less than
            // the total tab width w.
            if (scrollButtons == TabScrollButtons.Always || (scrollButtons == TabScrollButtons.Automatic && x < w)) {
                x -= u;
                this.scrollRightButton = new MdiTabItem(TabButtonType.ScrollRight, null);
                this.scrollRightButton.a(new Point(x, 1 + area.Y + (y - v) / 2));
                this.scrollRightButton.a(new Size(u, v));
                x -= u;
                scrollLeftButton = new MdiTabItem(TabButtonType.ScrollLeft, null);
                scrollLeftButton.a(new Point(x, 1 + area.Y + (y - v) / 2));
                scrollLeftButton.a(new Size(u, v));
                hasButtons = true;
            } else {
                scrollLeftButton = null;
                scrollRightButton = null;
            }

            // Without any buttons the tabs may use the full area width.
            if (hasButtons) {
                x -= 3;
            } else {
                x = area.Right;
            }
            tabsArea = Rectangle.FromLTRB(area.X, area.Y, x, area.Bottom);
            // The disabled flags are refreshed against the new tabsArea because the button objects
            // above are new instances.
            UpdateScrollButtons();

            return new Size(w, y);
        }

        internal bool HasButtons {
            get {
                return hasButtons;
            }
        }

        internal MdiTabItem ScrollLeftButton {
            get {
                return this.scrollLeftButton;
            }
        }

        internal MdiTabItem ScrollRightButton {
            get {
                return this.scrollRightButton;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return items.GetEnumerator();
        }

        internal MdiTabItem this[int index] {
            get {
                return (MdiTabItem)this.items[index];
            }
        }

        /// <summary>
        /// Setting this does not lay the tabs out again. It affects ScrollOffset at once and tab
        /// positions at the next LayoutItems.
        /// </summary>
        internal int Margin {
            get {
                return this.margin;
            }
            set {
                this.margin = value;
            }
        }

        internal Rectangle Bounds {
            get {
                return this.bounds;
            }
            set {
                this.bounds = value;
            }
        }

        /// <summary>
        /// Only one tab carries the hot flag at a time, because the previous one is cleared first.
        /// </summary>
        internal MdiTabItem HighlightedItem {
            get {
                return this.highlightedItem;
            }
            set {
                // Assigning the same item does nothing. Assigning null clears the hot flag on the
                // previous item.
                if (this.highlightedItem != value) {
                    if (this.highlightedItem != null) {
                        this.highlightedItem.hot = false;
                    }

                    this.highlightedItem = value;
                    if (this.highlightedItem != null) {
                        this.highlightedItem.hot = true;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search comparing each item's Tab.Form by reference. The first match wins.
        /// </summary>
        internal MdiTabItem FindItem(Form form) {
            foreach (MdiTabItem item in items) {
                if (item.Tab.Form == form) {
                    return item;
                }
            }
            return null;
        }

        internal int IndexOf(Form form) {
            for (int i = 0; i < items.Count; i++) {
                if (this[i].Tab.Form == form) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Tests in a fixed order: close, scroll left, scroll right, then the selected form's tab,
        /// then every tab from index 0. Where the selected tab and a neighbour both match the
        /// point, the selected tab is returned. Scrolled-off tabs are tested with Rectangle.Empty.
        /// With showCloseButton set, a layout must already have created closeButton.
        /// </summary>
        internal MdiTabItem HitTest(Form selectedForm, int x, int y) {
            if (showCloseButton && closeButton.a(false, x, y)) {
                return closeButton;
            }
            if (scrollLeftButton != null && scrollLeftButton.a(false, x, y)) {
                return scrollLeftButton;
            }
            if (scrollRightButton != null && scrollRightButton.a(false, x, y)) {
                return scrollRightButton;
            }

            int i = IndexOf(selectedForm);
            if (i != -1) {
                MdiTabItem item = this[i];
                if (item.a(this.GetItemBounds(i, false), office2003Style, x, y)) {
                    return item;
                }
            }

            for (int j = 0; j < this.Count; j++) {
                MdiTabItem item = this[j];
                if (item.a(this.GetItemBounds(j, false), office2003Style, x, y)) {
                    return item;
                }
            }
            return null;
        }
    }
}
