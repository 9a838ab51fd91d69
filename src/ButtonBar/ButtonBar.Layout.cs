/*
 * Computes where the ButtonBar's group headers, content area, scroll buttons and item rectangles
 * go. Post places the headers, sets itemsArea, positions both scroll buttons and shows the
 * selected group's container control; PostHorizontal(Graphics, style) places the headers that
 * follow the selected group. PaintGroupContent then sets item Bounds, ItemTextBounds and related
 * fields for one group, choosing a branch from the group's View, selectionArea and Orientation,
 * and hands two of the cases to the PostVertical and PostHorizontal overloads that take a group.
 * These methods share clientArea, itemsArea, topItem, selectedGroup and the two scroll buttons,
 * and the item layout reads the itemsArea that Post leaves behind. Format styles are layered with
 * Combine and disposed afterwards only when Combine returned a new object.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// Represents a bar that can contain any number of Button controls.
    /// </summary>
    public partial class ButtonBar
    {
        /// <summary>
        /// The ImageList that contains the Image objects used by the ButtonBarGroup objects and ButtonBarItem objects with small icons.
        /// </summary>
        [DefaultValue((string) null)]
        [Description(
            "The ImageList that contains the Image objects used by the ButtonBarGroup objects and ButtonBarItem objects with small icons."
            )]
        public ImageList SmallImageList
        {
            get { return smallImageList; }

            set
            {
                // Assigning the same list again does nothing. A different list, null included,
                // calls RecreateScrollers(false); GetSize falls back to this list's ImageSize for
                // group headers and for items that are not in LargeIcons view.
                if (smallImageList != value)
                {
                    smallImageList = value;

                    RecreateScrollers(false);
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating the location of the scrollbuttons in the ButtonBar.
        /// </summary>
        [DefaultValue(ScrollLocation.ItemsLevel)]
        [Description("Indicates the location of the scroll buttons in the ButtonBar.")]
        public ScrollLocation ScrollLocation
        {
            get { return scrollLocation; }
            set
            {
                // A real change resets both scroll buttons, clears their bounds and passes them
                // the new location before RecreateScrollers(true). Post places the buttons
                // differently at group level and at items level, so no bounds from the old
                // placement are kept.
                if (scrollLocation != value)
                {
                    scrollLocation = value;

                    scrollForwardButton.Reset(true);
                    scrollForwardButton.Bounds = Rectangle.Empty;
                    scrollForwardButton.ScrollLocation = value;

                    scrollBackButton.Reset(true);
                    scrollBackButton.Bounds = Rectangle.Empty;
                    scrollBackButton.ScrollLocation = value;

                    RecreateScrollers(true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImageList with the icons to use on the Image object in the ButtonBar.
        /// </summary>
        [DefaultValue((string) null)]
        [Description(
            "The ImageList that contains the Image objects to use when displaying ButtonBarItems as large icons in the ButtonBar."
            )]
        public ImageList LargeImageList
        {
            get { return largeImageList; }
            set
            {
                // A change calls RecreateScrollers(false). This list feeds GetSize for LargeIcons
                // items and supplies the starting width and height in PostVertical and
                // PaintGroupContent.
                if (largeImageList != value)
                {
                    largeImageList = value;

                    RecreateScrollers(false);
                }
            }
        }


        /// <summary>
        /// Picks the image size for a group header. ka is returned when it is not Size.Empty;
        /// otherwise the group's Icon size, then its Image size, then smallImageList.ImageSize, and
        /// 16x16 when none of these is set. For example, a group with no icon or image and a 20x20
        /// small list gets 20x20, and GetHorizontalGroupHeaderHeight uses that height.
        /// </summary>
        private Size GetSize(ButtonBarGroup group)
        {
            if (ka != Size.Empty)
                return ka;
            else
            {
                if (group.Icon != null)
                    return group.Icon.Size;
                else if (group.Image != null)
                    return group.Image.Size;
                else if (smallImageList != null)
                    return smallImageList.ImageSize;
                else
                    return new Size(16, 16);
            }
        }


        /// <summary>
        /// Large icons use largeImageSize, then Icon, Image, LargeImageList, then 32x32. Other views use the
        /// small chain ending in 16x16.
        /// </summary>
        private Size GetSize(ButtonBarItem item)
        {
            // The View of the item's own group picks the chain, not a setting of the bar, so Group
            // must not be null here. In LargeIcons view the example defaults give 32x32 for an
            // item with no icon, image or list.
            if (item.Group.View == ButtonBarView.LargeIcons)
            {
                if (largeImageSize != Size.Empty)
                    return largeImageSize;
                else
                {
                    if (item.Icon != null)
                        return item.Icon.Size;
                    else if (item.Image != null)
                        return item.Image.Size;
                    else if (largeImageList != null)
                        return largeImageList.ImageSize;
                    else
                        return new Size(32, 32);
                }
            }
            else
            {
                // Every view other than LargeIcons uses the same order as the group overload. So
                // when ka is set, small items and group headers get the same size.
                if (ka != Size.Empty)
                    return ka;
                else
                {
                    if (item.Icon != null)
                        return item.Icon.Size;
                    else if (item.Image != null)
                        return item.Image.Size;
                    else if (smallImageList != null)
                        return smallImageList.ImageSize;
                    else
                        return new Size(16, 16);
                }
            }
        }


        /// <summary>
        /// Returns a header's thickness: the larger of the font height of the combined style and
        /// the header image height from GetSize(group), plus 6 px. The group's FormatStyle is
        /// layered over barStyle first. Post and the header-stacking methods use the result as a
        /// header width across a horizontal bar or a header height down a vertical one. For
        /// example, a 13 px font and a 16x16 image give 16 + 6 = 22.
        /// </summary>
        private int GetHorizontalGroupHeaderHeight(Graphics g, ButtonBarGroup group, ButtonBarFormatStyle barStyle)
        {
            ButtonBarFormatStyle style = barStyle.Combine(group.FormatStyle);
            // When the Focus flag is set in the group's state, le is combined in as well, so a
            // focused header may be measured with a different font.
            if ((group.state & ItemState.Focus) != 0)
                style = style.Combine(le);
            Font font = style.GetFont(Font);
            // GetHeight returns a float and the cast truncates, so a 13.8 px font counts as 13.
            int height = (int) font.GetHeight(g);
            Size size = GetSize(group);
            int h = size.Height;
            if (h > height)
                height = h;
            return height + 6;
        }

        /// <summary>
        /// Returns a row height for an item: the larger of the font height from barStyle and the
        /// height from GetSize(item), plus 6. Callers pass the item's own combined style as
        /// barStyle. For example, a 16x16 small icon with a 13 px font gives 22, and a 32x32 large
        /// icon with a 15 px font gives 38.
        /// </summary>
        private int GetHorizontalItemHeight(Graphics g, ButtonBarItem item, ButtonBarFormatStyle barStyle)
        {
            Font font = barStyle.GetFont(Font);
            int height = (int) font.GetHeight(g);
            Size size = GetSize(item);
            int h = size.Height;
            if (h > height)
                height = h;
            return height + 6;
        }

        /// <summary>
        /// Lays out one group's items on a horizontal bar. In LargeIcons view the items form one
        /// row running left to right, each an inflated icon with a wrapped label under it. Other
        /// views fill columns from the top down, and the columns run left to right. Items before
        /// topItem.od are then placed on the far side of topItem, so bounds exist for them when
        /// scrolling back.
        /// </summary>
        private void PostHorizontal(Graphics g, ButtonBarGroup group, ButtonBarFormatStyle barStyle)
        {
            ButtonBarFormatStyle boundaryFormatStyle = barStyle.Combine(this.itemsFormatStyle);
            ButtonBarFormatStyle groupBoundFormatStyle = boundaryFormatStyle.Combine(group.ItemsFormatStyle);
            ButtonBarFormatStyle itemFormatStyle = null;
            // This one StringFormat centers the large-icon labels for measuring. The other branch
            // adds NoWrap to the same object.
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            int top = itemsArea.Top;
            Font f = null;
            int left;
            // If topItem is null or hidden, the first visible item of selectedGroup takes its
            // place and layout starts at itemsArea.Left. Otherwise layout starts at topItem's
            // current left, so the scroll offset carries over. The large-icon branch resets left
            // to itemsArea.Left + 12, so this value matters only to the other branch.
            if (topItem == null || !topItem.Visible)
            {
                topItem = GetFirstVisibleItem(selectedGroup);
                left = itemsArea.Left;
            }
            else
            {
                Rectangle bounds = topItem.Bounds;
                left = bounds.Left;
            }
            // When no visible item is found, no bounds are set at all.
            if (topItem == null)
                return;
            if (group.View == ButtonBarView.LargeIcons)
            {
                // These 32 px defaults are used only in the centering formula on the next lines.
                // Each item then takes its own size from GetSize.
                int width = 32;
                int height = 32;
                int labelHeight = (int) groupBoundFormatStyle.GetFont(Font).GetHeight(g);
                // This centers an icon and a two-line label, with a 3 px gap between them, using a
                // fixed 32 px icon height. For example, itemsArea.Height 100 with a 13 px font gives (100
                // - (32 + 3 + 26)) / 2 = 19.
                top = (itemsArea.Height - (height + 3 + (labelHeight*2)))/2;
                // The first icon starts 12 px in from itemsArea's left edge, whatever the scroll
                // position.
                left = itemsArea.Left + 12;
                for (int i = topItem.od; i < group.Items.Count; i++)
                {
                    ButtonBarItem item = group.Items[i];
                    if (item.Visible == false)
                        continue;

                    itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);
                    f = itemFormatStyle.GetFont(Font);
                    Size size = GetSize(item);
                    width = size.Width;
                    height = size.Height;
                    // The icon rectangle grows by 2 px on every side, so a 32x32 icon at (left,
                    // top) gets 36x36 bounds at (left - 2, top - 2).
                    Rectangle r = new Rectangle(left, top, width, height);
                    r.Inflate(2, 2);
                    item.Bounds = r;
                    // The text box is 10 px wider than the inflated icon on each side. It first
                    // runs down to itemsArea.Bottom, then is cut to the measured text height plus 6.
                    int x = r.Left - 10;
                    int y = item.Bounds.Bottom;
                    int w = item.Bounds.Width + 20;
                    int h = itemsArea.Bottom - item.Bounds.Bottom;
                    r = new Rectangle(x, y, w, h);
                    // MeasureString wraps the text at the box width, so a long label takes several
                    // lines. Its height is truncated and 6 px are added.
                    r.Height = (int) g.MeasureString(item.Text, f, r.Width, sf).Height + 6;
                    item.ItemTextBounds = r;
                    // The next icon starts the inflated width plus 25 px further right; with 36 px
                    // bounds that is 61 px.
                    left += item.Bounds.Width + 25;
                }

                // Items before topItem.od are placed right to left, ending 5 px left of topItem's
                // label box. Their text bounds are not measured: they keep the full height down to
                // itemsArea.Bottom.
                if (topItem.od > 0)
                {
                    left = topItem.ItemTextBounds.Left - 5;
                    for (int i = topItem.od - 1; i >= 0; i--)
                    {
                        ButtonBarItem item = group.Items[i];
                        if (item.Visible == false)
                            continue;

                        Size size = GetSize(item);
                        width = size.Width + 4;
                        height = size.Height;
                        // Each earlier item takes a slot of icon width + 4 + 20, and its icon sits
                        // 10 px inside the slot, grown only vertically. For a 32 px icon the slot
                        // is 56 px wide, the icon bounds are 36 wide at left + 10, and the text
                        // box spans the whole 56 px slot.
                        left -= width + 20;
                        Rectangle r = new Rectangle(left + 10, top, width, height);
                        r.Inflate(0, 2);
                        item.Bounds = r;
                        int x = left;
                        int y = item.Bounds.Bottom;
                        int w = item.Bounds.Width + 20;
                        int h = itemsArea.Bottom - item.Bounds.Bottom;
                        Rectangle textBounds = new Rectangle(x, y, w, h);
                        item.ItemTextBounds = textBounds;
                        // r.Left - 15 is the slot's left minus 5, so the next slot, placed
                        // leftward, ends 5 px before this one starts.
                        left = r.Left - 15;
                    }
                }
            }
            else
            {
                // Outside LargeIcons view, labels are measured on one line, so the width of each
                // column depends only on its widest single-line item.
                sf.FormatFlags |= StringFormatFlags.NoWrap;
                int width;
                int height;
                int maxHeight = 0;
                // allitems holds the items of the column being filled, so they can all be given
                // the column's final width once it closes.
                ArrayList allitems = new ArrayList();
                for (int i = topItem.od; i < group.Items.Count; i++)
                {
                    ButtonBarItem item = group.Items[i];
                    if (item.Visible == false)
                        continue;

                    itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);
                    Size size = GetSize(item);
                    // An item's width is its image width plus 9, plus the label width plus 3 when
                    // there is text. A 16 px image with a 50 px label gives 16 + 9 + 50 + 3 = 78;
                    // an item with no text is 25 wide.
                    width = size.Width + 9;
                    if (item.Text.Length > 0)
                    {
                        Font tf = itemFormatStyle.GetFont(Font);
                        width += (int) g.MeasureString(item.Text, tf, 0, sf).Width + 3;
                    }

                    // MaxitemWidth is cleared here. In the vertical SmallIcons layout,
                    // PaintGroupContent sets it to the measured length instead.
                    item.MaxitemWidth = 0;
                    height = GetHorizontalItemHeight(g, item, itemFormatStyle);
                    if (height + top > itemsArea.Bottom)
                    {
                        // A column is closed when the next item would pass itemsArea.Bottom. The layout
                        // moves left past the column by its widest item, and every item in that
                        // column gets the same width as ItemWidth so the column lines up. Despite
                        // its name, maxHeight holds a width here. For example, a column with items
                        // 60, 84 and 72 wide moves left by 84.
                        left += maxHeight;
                        top = itemsArea.Top;
                        foreach (ButtonBarItem bitem in allitems)
                            bitem.ItemWidth = maxHeight;
                        // The item that did not fit starts the new column at itemsArea.Top, so its
                        // width starts off the new column's widest value.
                        maxHeight = width;
                        allitems.Clear();
                    }
                    if (width > maxHeight)
                        maxHeight = width;
                    item.Bounds = new Rectangle(left, top, width, height);
                    top += height;
                    allitems.Add(item);
                    // A per-item style is disposed only when Combine returned a new object. The
                    // shared group style must stay alive for the next item and is disposed at the
                    // end of the method.
                    if (itemFormatStyle != groupBoundFormatStyle)
                        itemFormatStyle.Dispose();
                    itemFormatStyle = null;
                }
                // The last column never triggers the close test, so its width is given to its
                // items here.
                foreach (ButtonBarItem it in allitems)
                    it.ItemWidth = maxHeight;
                allitems.Clear();

                // Earlier items are placed bottom-up from itemsArea.Bottom in columns. The column
                // position starts at itemsArea.Left and moves left by each closed column's widest
                // item; maxHeight is reset so that width is measured per column.
                if (topItem.od > 0)
                {
                    maxHeight = 0;
                    top = itemsArea.Bottom;
                    left = itemsArea.Left;

                    for (int i = topItem.od - 1; i >= 0; i--)
                    {
                        ButtonBarItem item = group.Items[i];
                        if (item.Visible == false)
                            continue;


                        itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);
                        Size size = GetSize(item);
                        width = size.Width + 9;
                        if (item.Text.Length > 0)
                        {
                            Font tf = itemFormatStyle.GetFont(Font);
                            width += (int) g.MeasureString(item.Text, tf, 0, sf).Width + 3;
                        }

                        if (width > maxHeight)
                            maxHeight = width;
                        item.MaxitemWidth = 0;
                        height = GetHorizontalItemHeight(g, item, itemFormatStyle);
                        top -= height;
                        item.Bounds = new Rectangle(left, top, width, height);
                        allitems.Add(item);

                        // Items before the scroll position fill columns upward from itemsArea.Bottom. A
                        // column closes when one more item of the same height would rise above
                        // itemsArea.Top, and the next column starts to its left.
                        if (top - height < itemsArea.Top)
                        {
                            left -= maxHeight;
                            // dis is the distance between the column's top item and itemsArea.Top.
                            // Its absolute value is taken from each item's VerticalImageLocation,
                            // and the column width is taken from VerticalTextLocation.
                            int dis = top - itemsArea.Top;
                            foreach (ButtonBarItem it in allitems)
                            {
                                it.ItemWidth = maxHeight;
                                it.VerticalTextLocation -= maxHeight;
                                it.VerticalImageLocation -= Math.Abs(dis);
                            }
                            top = itemsArea.Bottom;
                            maxHeight = 0;
                            allitems.Clear();
                        }

                        if (itemFormatStyle != groupBoundFormatStyle)
                            itemFormatStyle.Dispose();
                        itemFormatStyle = null;
                    }
                }
                // Whatever is left in allitems is the last backward column, which had not reached
                // itemsArea.Top; it gets the same width and location adjustments. When topItem.od
                // is 0 the list was already cleared after the forward pass, so nothing changes.
                int dis1 = top - itemsArea.Top;
                foreach (ButtonBarItem it in allitems)
                {
                    it.ItemWidth = maxHeight;
                    it.VerticalTextLocation -= maxHeight;
                    it.VerticalImageLocation -= Math.Abs(dis1);
                }
                allitems.Clear();
            }
            // The two base styles are released last because every per-item style in the loops was
            // combined from them. Each is disposed only if Combine made a new object.
            if (groupBoundFormatStyle != boundaryFormatStyle)
                groupBoundFormatStyle.Dispose();
            if (boundaryFormatStyle != barStyle)
                boundaryFormatStyle.Dispose();
        }

        /// <summary>
        /// Lays out large-icon items when the whole item is the hit target. When jw is
        /// ButtonBarOrientation.Vertical, items stack downward, each as wide as itemsArea, with the
        /// icon centered and the wrapped label under it. Otherwise items sit side by side, each the
        /// icon width plus 24 wide and as tall as itemsArea. Items before topItem.od are placed
        /// before topItem, going the opposite way.
        /// </summary>
        private void PostVertical(Graphics g, ButtonBarGroup group, ButtonBarFormatStyle barStyle)
        {
            ButtonBarFormatStyle boundaryFormatStyle = barStyle.Combine(this.itemsFormatStyle);
            ButtonBarFormatStyle groupBoundFormatStyle = boundaryFormatStyle.Combine(group.ItemsFormatStyle);
            int top = itemsArea.Top;
            int left = itemsArea.Left;
            if (topItem == null || !topItem.Visible)
                topItem = GetFirstVisibleItem(selectedGroup);
            int width;
            int height;
            // Each item overwrites these values with its own GetSize. The side-by-side branch
            // still reads this height once, before its loop, to center the icons vertically.
            if (largeImageList != null)
            {
                Size size = largeImageList.ImageSize;
                width = size.Width;
                size = largeImageList.ImageSize;
                height = size.Height;
            }
            else
            {
                width = 32;
                height = 32;
            }
            if (topItem == null)
                return;
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.FormatFlags |= StringFormatFlags.FitBlackBox;
            if (jw == ButtonBarOrientation.Vertical)
            {
                int availableWidth = itemsArea.Width;
                for (int i = topItem.od; i < group.Items.Count; i++)
                {
                    ButtonBarItem item = group.Items[i];
                    if (item.Visible == false)
                        continue;

                    ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);

                    Size size = GetSize(item);
                    width = size.Width;
                    height = size.Height;
                    // x centers the icon within the available width, for example (120 - 32) / 2 =
                    // 44.
                    int x = (availableWidth - width)/2;
                    Font tf = itemFormatStyle.GetFont(Font);
                    // The image is drawn from top + 5, so a label starting at top + height + 7
                    // leaves a 2 px gap under the icon. The label takes its measured wrapped
                    // height, gets 1 px extra width, and is centered again across availableWidth.
                    Rectangle bounds2 = new Rectangle(left, top + height + 7, availableWidth, (int) tf.GetHeight(g));
                    SizeF measure = g.MeasureString(item.Text, tf, bounds2.Width, sf);
                    bounds2.Height = (int) measure.Height;
                    bounds2.Width = bounds2.Width + 1; // OFFSET
                    bounds2.X = left + (availableWidth - bounds2.Width) / 2;
                    item.ItemTextBounds = bounds2;
                    Rectangle bounds3 = item.ItemTextBounds;
                    // The item runs from top to 5 px past the label's bottom, and the next item
                    // starts where this one ends. For example, top 0, a 32 px icon and a 15 px
                    // label put the label at 39..54 and make the item 59 tall.
                    int w = bounds3.Bottom + 5 - top;
                    item.Bounds = new Rectangle(left, top, availableWidth, w);
                    item.ItemImageBounds = new Rectangle(x, top + 5, width, height);
                    bounds3 = item.Bounds;
                    top = bounds3.Bottom;
                    if (itemFormatStyle != groupBoundFormatStyle)
                        itemFormatStyle.Dispose();
                    itemFormatStyle = null;
                }
                // Earlier items stack upward from topItem's top. Each one takes the label height, plus
                // the image height, plus 12 px.
                if (topItem.od > 0)
                {
                    Rectangle bounds3 = topItem.Bounds;
                    top = bounds3.Top;
                    for (int i = topItem.od - 1; i >= 0; i--)
                    {
                        ButtonBarItem item = group.Items[i];
                        if (item.Visible == false)
                            continue;


                        ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);

                        Size size = GetSize(item);
                        width = size.Width;
                        height = size.Height;
                        int x = (availableWidth - width)/2;
                        Font tf = itemFormatStyle.GetFont(Font);
                        // For earlier items only the label's size and X are set; its Y stays 0.
                        // VerticalTextLocation is set to 2 px below the image bounds instead.
                        Rectangle bounds2 = new Rectangle(left, 0, availableWidth, (int) tf.GetHeight(g));
                        SizeF measure = g.MeasureString(item.Text, tf, bounds2.Width, sf);
                        bounds2.Size = measure.ToSize();
                        bounds2.Width = bounds2.Width + 1; // OFFSET
                        bounds2.X = left + (availableWidth - bounds2.Width) / 2;
                        item.ItemTextBounds = bounds2;
                        bounds3 = item.ItemTextBounds;
                        int w = bounds3.Height + height + 12;
                        top -= w;
                        item.Bounds = new Rectangle(left, top, availableWidth, w);
                        item.ItemImageBounds = new Rectangle(x, top + 5, width, height);
                        ButtonBarItem bitem = item;
                        bounds3 = item.ItemImageBounds;
                        bitem.VerticalTextLocation = bounds3.Bottom + 2;
                        if (itemFormatStyle != groupBoundFormatStyle)
                            itemFormatStyle.Dispose();
                        itemFormatStyle = null;
                    }
                }
            }
            else
            {
                // In the side-by-side branch every item is as tall as itemsArea. v centers one
                // default-height icon plus two label lines vertically. For example, a 100 px area,
                // a 32 px icon and a 13 px font give labelHeight 26 and v = top + 21.
                int availableHeight = itemsArea.Bottom - itemsArea.Top;
                int labelHeight = (int) groupBoundFormatStyle.GetFont(Font).GetHeight(g)*2;
                int v = top;
                v += (availableHeight - height - labelHeight)/2;
                for (int i = topItem.od; i < group.Items.Count; i++)
                {
                    ButtonBarItem item = group.Items[i];
                    if (item.Visible == false)
                        continue;

                    ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);

                    Size size = GetSize(item);
                    width = size.Width;
                    height = size.Height;
                    // Each column is the icon width plus 24, with the icon centered in it, so a 32
                    // px icon gets a 56 px column and sits 12 px in.
                    int availableWidth = width + 24;
                    int x = (availableWidth - width)/2 + left;
                    Font tf = itemFormatStyle.GetFont(Font);
                    // The label starts 4 px below the icon and is measured wrapping at the column
                    // width; only its measured height is kept.
                    Rectangle bounds2 = new Rectangle(left, v + height + 4, availableWidth, (int) tf.GetHeight(g));
                    SizeF measure = g.MeasureString(item.Text, tf, bounds2.Width, sf);
                    bounds2.Height = (int) measure.Height;
                    item.ItemTextBounds = bounds2;
                    item.Bounds = new Rectangle(left, top, availableWidth, availableHeight);
                    item.ItemImageBounds = new Rectangle(x, v, width, height);
                    Rectangle bounds3 = item.Bounds;
                    // Columns sit edge to edge, so the next item starts at this one's right.
                    left = bounds3.Right;
                    if (itemFormatStyle != groupBoundFormatStyle)
                        itemFormatStyle.Dispose();
                    itemFormatStyle = null;
                }
                if (topItem.od > 0)
                {
                    // Earlier items all reuse v, which was computed from the default height, so
                    // every icon shares one top line whatever its own size.
                    Rectangle bounds3 = topItem.Bounds;
                    left = bounds3.Left;
                    for (int i = topItem.od - 1; i >= 0; i--)
                    {
                        ButtonBarItem item = group.Items[i];
                        if (item.Visible == false)
                            continue;

                        ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);

                        Size size = GetSize(item);
                        width = size.Width;
                        height = size.Height;
                        int availableWidth = width + 24;
                        // Items before the scroll position are placed leftward from topItem's left
                        // edge.
                        left -= availableWidth;
                        int x = (availableWidth - width)/2 + left;
                        Font tf = itemFormatStyle.GetFont(Font);
                        Rectangle bounds2 = new Rectangle(left, v + height + 4, availableWidth, (int) tf.GetHeight(g));
                        SizeF measure = g.MeasureString(item.Text, tf, bounds2.Width, sf);
                        bounds2.Height = (int) measure.Height;
                        item.ItemTextBounds = bounds2;
                        item.Bounds = new Rectangle(left, top, availableWidth, availableHeight);
                        item.ItemImageBounds = new Rectangle(x, v, width, height);
                        if (itemFormatStyle != groupBoundFormatStyle)
                            itemFormatStyle.Dispose();
                        itemFormatStyle = null;
                    }
                }
            }
            if (groupBoundFormatStyle != boundaryFormatStyle)
                groupBoundFormatStyle.Dispose();
            if (boundaryFormatStyle != barStyle)
                boundaryFormatStyle.Dispose();
        }

        /// <summary>
        /// Sets the layout rectangles for one group's items. A null or container group returns at
        /// once, and a group with no items or hidden returns after its styles are disposed.
        /// LargeIcons with FullItem selection goes to PostVertical, any other group on a horizontal
        /// bar goes to PostHorizontal, and the code below handles a vertical bar: SmallIcons as
        /// full-width rows, LargeIcons as centered icons with labels under them.
        /// </summary>
        private void PaintGroupContent(Graphics g, ButtonBarGroup group, ButtonBarFormatStyle barStyle)
        {
            if (group == null || group.Container)
                return;

            ButtonBarFormatStyle boundaryFormatStyle = barStyle.Combine(this.itemsFormatStyle);
            ButtonBarFormatStyle groupBoundFormatStyle = boundaryFormatStyle.Combine(group.ItemsFormatStyle);
            // The styles were combined before this check, so this early return disposes them too.
            if (group.Items.Count <= 0 || group.Visible == false)
            {
                if (groupBoundFormatStyle != boundaryFormatStyle)
                    groupBoundFormatStyle.Dispose();
                if (boundaryFormatStyle != barStyle)
                    boundaryFormatStyle.Dispose();
                return;
            }

            // Order matters: a LargeIcons group with FullItem selection takes PostVertical even on
            // a horizontal bar, and Orientation is checked only after that.
            if (group.View == ButtonBarView.LargeIcons &&
                selectionArea == SelectionArea.FullItem)
            {
                PostVertical(g, group, barStyle);
                return;
            }
            if (Orientation == ButtonBarOrientation.Horizontal)
            {
                PostHorizontal(g, group, barStyle);
                return;
            }
            int top;
            // When topItem is set and visible, layout restarts at its current top, so the scroll offset
            // is kept. Otherwise the top visible item of selectedGroup is used and layout starts at itemsArea.Top.
            if (topItem == null || !topItem.Visible)
            {
                topItem = GetFirstVisibleItem(selectedGroup);
                top = itemsArea.Top;
            }
            else
            {
                Rectangle bounds = topItem.Bounds;
                top = bounds.Top;
            }
            // When selectedGroup has no visible item, no item bounds are set.
            if (topItem == null)
                return;
            if (group.View == ButtonBarView.SmallIcons)
            {
                StringFormat sf = new StringFormat();
                sf.FormatFlags |= StringFormatFlags.NoWrap;
                for (int i = topItem.od; i < group.Items.Count; i++)
                {
                    ButtonBarItem item = group.Items[i];
                    if (item.Visible == false)
                        continue;

                    ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);
                    // The text is measured with the hover style combined on top. A hovered item
                    // may use another font, and MaxitemWidth is then wide enough for it.
                    ButtonBarFormatStyle selectedItemFormatStyle = itemFormatStyle.Combine(hoverItemFormatStyle);
                    Size size = GetSize(item);
                    // A 16 px image with a 60 px label gives 16 + 9 + 60 + 3 = 88 for
                    // MaxitemWidth, while Bounds still spans all of itemsArea's width.
                    int length = size.Width + 9;
                    if (item.Text.Length > 0)
                    {
                        Font font = selectedItemFormatStyle.GetFont(Font);
                        length += (int) g.MeasureString(item.Text, font, 0, sf).Width + 3;
                    }
                    item.MaxitemWidth = length;
                    // Rows stack downward with no gap. Each is as tall as the larger of font
                    // height and image height, plus 6.
                    int height = GetHorizontalItemHeight(g, item, itemFormatStyle);
                    item.Bounds = new Rectangle(itemsArea.Left, top, itemsArea.Width, height);
                    top += height;
                    if (selectedItemFormatStyle != itemFormatStyle)
                        selectedItemFormatStyle.Dispose();
                    if (itemFormatStyle != groupBoundFormatStyle)
                        itemFormatStyle.Dispose();
                    itemFormatStyle = null;
                }

                // Items before the scroll position stack upward from topItem's top, so they end up
                // above the visible area.
                if (topItem.od > 0)
                {
                    Rectangle bounds = topItem.Bounds;
                    top = bounds.Top;
                    for (int i = topItem.od - 1; i >= 0; i--)
                    {
                        ButtonBarItem item = group.Items[i];
                        if (item.Visible == false)
                            continue;

                        ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);

                        Size size = GetSize(item);
                        int width = size.Width + 9;
                        if (item.Text.Length > 0)
                        {
                            Font font = itemFormatStyle.GetFont(Font);
                            width += (int) g.MeasureString(item.Text, font, 0, sf).Width + 3;
                        }

                        item.MaxitemWidth = width;
                        int height = GetHorizontalItemHeight(g, item, itemFormatStyle);
                        top -= height;
                        item.Bounds = new Rectangle(itemsArea.Left, top, itemsArea.Width, height);
                        if (itemFormatStyle != groupBoundFormatStyle)
                            itemFormatStyle.Dispose();
                        itemFormatStyle = null;
                    }
                    sf.Dispose();
                }
            }
            else
            {
                // Any view other than SmallIcons and LargeIcons gets no item bounds on a vertical
                // bar.
                if (group.View == ButtonBarView.LargeIcons)
                {
                    int width;
                    int height;
                    if (largeImageList != null)
                    {
                        Size size = largeImageList.ImageSize;
                        width = size.Width;
                        size = largeImageList.ImageSize;
                        height = size.Height;
                    }
                    else
                    {
                        width = 32;
                        height = 32;
                    }
                    int x = (clientArea.Width - width)/2;
                    // Starting fresh at itemsArea.Top adds a 10 px margin. Resuming from topItem's
                    // top adds 2 px, which undoes the 2 px the icon rectangle was inflated by, so
                    // topItem's icon lands where it was before.
                    if (top == itemsArea.Top)
                        top += 10;
                    else
                        top += 2;
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.FormatFlags = StringFormatFlags.FitBlackBox;
                    Size size2 = Size.Empty;
                    for (int i = topItem.od; i < group.Items.Count; i++)
                    {
                        ButtonBarItem item = group.Items[i];
                        if (item.Visible == false)
                            continue;
                        ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);
                        size2 = GetSize(item);
                        width = size2.Width;
                        height = size2.Height;
                        // Icons are centered across clientArea's width, while labels are centered
                        // across itemsArea.
                        x = (clientArea.Width - width)/2;
                        Rectangle bounds2 = new Rectangle(x, top, width, height);
                        bounds2.Inflate(2, 2);
                        item.Bounds = bounds2;
                        Font tf = itemFormatStyle.GetFont(Font);
                        // The label sits 5 px under the inflated icon and is centered across itemsArea,
                        // then grows by 3 px on each side. The next item starts 10 px below it.
                        Rectangle srect = new Rectangle(0, item.Bounds.Bottom + 5, itemsArea.Width, (int) tf.GetHeight(g));
                        srect.Size = g.MeasureString(item.Text, tf, srect.Width, sf).ToSize();
                        srect.X = itemsArea.Left + (itemsArea.Width - srect.Width)/2;
                        srect.Inflate(3, 3);
                        item.ItemTextBounds = srect;
                        Rectangle bounds3 = item.ItemTextBounds;
                        // For example, an icon top of 10 and a 32 px icon give bounds 8..44. A 15
                        // px label from 49 is inflated to 46..67, and the next item starts at 77.
                        top = bounds3.Bottom + 10;
                        if (itemFormatStyle != groupBoundFormatStyle)
                            itemFormatStyle.Dispose();
                        itemFormatStyle = null;
                    }
                    // Earlier items go upward from topItem's top. Each one's Bounds and
                    // ItemTextBounds are computed at the current top. Then top moves up by label
                    // height, icon height and 10, and that value is stored in
                    // VerticalImageLocation; VerticalTextLocation gets the bottom of Bounds as
                    // placed.
                    if (topItem.od > 0)
                    {
                        Rectangle bounds3 = topItem.Bounds;
                        top = bounds3.Top;
                        for (int i = topItem.od - 1; i >= 0; i--)
                        {
                            ButtonBarItem item = group.Items[i];
                            if (item.Visible == false)
                                continue;

                            ButtonBarFormatStyle itemFormatStyle = groupBoundFormatStyle.Combine(item.FormatStyle);

                            size2 = GetSize(item);
                            width = size2.Width;
                            height = size2.Height;
                            x = (clientArea.Width - width)/2;
                            Rectangle bounds2 = new Rectangle(x, top, width, height);
                            bounds2.Inflate(2, 2);
                            item.Bounds = bounds2;
                            Font tf = itemFormatStyle.GetFont(Font);
                            Rectangle srect = new Rectangle(0, item.Bounds.Bottom + 5, itemsArea.Width,
                                                            (int) tf.GetHeight(g));
                            srect.Size = g.MeasureString(item.Text, tf, srect.Width, sf).ToSize();
                            srect.X = itemsArea.Left + (itemsArea.Width - srect.Width)/2;
                            srect.Inflate(3, 3);
                            item.ItemTextBounds = srect;
                            top -= (item.ItemTextBounds.Height + item.Bounds.Height + 10);
                            item.VerticalImageLocation = top;
                            ButtonBarItem bitem = item;
                            bounds3 = item.Bounds;
                            bitem.VerticalTextLocation = bounds3.Bottom;
                            if (itemFormatStyle != groupBoundFormatStyle)
                                itemFormatStyle.Dispose();
                            itemFormatStyle = null;
                        }
                    }
                }
            }
            if (groupBoundFormatStyle != boundaryFormatStyle)
                groupBoundFormatStyle.Dispose();
            if (boundaryFormatStyle != barStyle)
                boundaryFormatStyle.Dispose();
        }

        /// <summary>
        /// Places the headers of the groups after the selected one at the right end of clientArea
        /// and narrows itemsArea so it ends where they begin. Post calls it after placing headers
        /// up to the selected group and setting itemsArea.X, which the width calculation reads.
        /// </summary>
        private void PostHorizontal(Graphics graphics, ButtonBarFormatStyle barStyle)
        {
            int top = clientArea.Top;
            int rightlimit = clientArea.Right;
            int height = clientArea.Height;
            // This walks from the last group back to the selected one and stacks headers leftward
            // from clientArea.Right. The content area then ends where these headers begin.
            for (int i = buttonBarGroups.Count - 1; i >= 0; i--)
            {
                ButtonBarGroup group = buttonBarGroups[i];
                // The walk stops at the first selected group it meets from the end. If no group is
                // selected, every group is walked.
                if (group.Selected == true)
                    break;
                if (group.Visible)
                {
                    // The header thickness is used as a width here. For example, a 22 px header
                    // with rightlimit at 200 gets X 178.
                    int groupwidth = GetHorizontalGroupHeaderHeight(graphics, group, barStyle);
                    rightlimit -= groupwidth;
                    Rectangle bounds;
                    bounds = new Rectangle(rightlimit, top, groupwidth, height);
                    group.Bounds = bounds;
                    // A container group's control is created once and linked to this bar. It is
                    // hidden here; after layout only the selected group's control is shown, sized
                    // to itemsArea.
                    if (group.Container)
                    {
                        hx = true;
                        if (group.ContainerControl == null)
                            SetContainer(group);
                        ButtonBarContainerControl ctl = group.ContainerControl;
                        if (ctl.hostingButtonBar == null)
                        {
                            ctl.hostingButtonBar = this;
                            ctl.hostingGroup = group;
                        }
                        ctl.Visible = false;
                    }
                }
                else
                {
                    // A hidden group loses its bounds and its container control is hidden, so no
                    // header or control is left behind for it.
                    if (group.ContainerControl != null)
                        group.ContainerControl.Visible = false;

                    group.Bounds = Rectangle.Empty;
                }
            }
            // For example, itemsArea.Left 60 and two 22 px headers from a right edge of 200 give
            // rightlimit 156 and a width of 96.
            itemsArea.Width = rightlimit - itemsArea.Left;
        }

        /// <summary>
        /// Stacks the headers of the groups after the selected one upward from clientArea.Bottom,
        /// each spanning clientArea's width. It then cuts itemsArea.Height so the content ends
        /// above them, which requires itemsArea.Top to be set already.
        /// </summary>
        private void PostVertical(Graphics graphics, ButtonBarFormatStyle barStyle)
        {
            int bottom = clientArea.Bottom;
            int groupheight = 0;
            // This works like the horizontal case, but headers stack upward from clientArea.Bottom and the
            // content height shrinks to match.
            for (int i = buttonBarGroups.Count - 1; i >= 0; i--)
            {
                ButtonBarGroup group = buttonBarGroups[i];
                if (group.Selected == true)
                    break;
                if (group.Visible)
                {
                    groupheight = GetHorizontalGroupHeaderHeight(graphics, buttonBarGroups[i], barStyle);
                    bottom -= groupheight;
                    Rectangle bounds;
                    bounds = new Rectangle(clientArea.Left, bottom, clientArea.Width, groupheight);
                    buttonBarGroups[i].Bounds = bounds;
                    if (group.Container)
                    {
                        hx = true;
                        if (group.ContainerControl == null)
                            SetContainer(group);
                        ButtonBarContainerControl ctl = group.ContainerControl;
                        if (ctl.hostingButtonBar == null)
                        {
                            ctl.hostingButtonBar = this;
                            ctl.hostingGroup = group;
                        }
                        ctl.Visible = false;
                    }
                }
                else
                {
                    if (group.ContainerControl != null)
                        group.ContainerControl.Visible = false;

                    buttonBarGroups[i].Bounds = Rectangle.Empty;
                }
            }
            // For example, a clientArea.Bottom of 300, two 22 px headers and an itemsArea.Top of
            // 66 give a height of 300 - 44 - 66 = 190.
            itemsArea.Height = bottom - itemsArea.Top;
        }

        [DefaultValue(true)]
        [Description("Gets or sets a value indicating whether the header of the groups are visible.")]
        public bool HeaderGroupVisible
        {
            get { return groupHeadersVisible; }
            set
            {
                // A change calls RecreateScrollers(false). Post reads this value to choose between
                // laying out headers and giving itemsArea all of clientArea.
                if (groupHeadersVisible != value)
                {
                    groupHeadersVisible = value;

                    RecreateScrollers(false);
                }
            }
        }

        /// <summary>
        /// Places group headers, sets the content area itemsArea and the scroll buttons, and shows the
        /// selected group's container.
        /// </summary>
        private void Post(Graphics graphics, ButtonBarFormatStyle barStyle)
        {
            int left = clientArea.Left;
            int top = clientArea.Top;
            int height = clientArea.Height;
            // arrowFormatStyle is used both to measure the headers and to style the scroll
            // buttons.
            ButtonBarFormatStyle arrowFormatStyle = barStyle.Combine(this.groupsFormatStyle);
            // The scroll buttons take the system scroll bar arrow width and bar height. The
            // exception is group level with headers shown, where each button is a square as wide
            // as a header.
            int width = SystemInformation.HorizontalScrollBarArrowWidth;
            int scrollHeight = SystemInformation.HorizontalScrollBarHeight;

            if (HeaderGroupVisible && selectedGroup != null)
            {
                // Headers are placed left to right from clientArea.Left, each as tall as
                // clientArea, up to and including the selected group.
                foreach (ButtonBarGroup group in buttonBarGroups)
                {
                    if (group.Visible)
                    {
                        int groupwidth = GetHorizontalGroupHeaderHeight(graphics, group, arrowFormatStyle);
                        Rectangle bounds = new Rectangle(left, top, groupwidth, height);
                        group.Bounds = bounds;
                        if (group.Container)
                        {
                            hx = true;
                            if (group.ContainerControl == null)
                                SetContainer(group);
                            ButtonBarContainerControl ctl = group.ContainerControl;
                            if (ctl.hostingButtonBar == null)
                            {
                                ctl.hostingButtonBar = this;
                                ctl.hostingGroup = group;
                            }
                            ctl.Visible = false;
                        }
                        // When the selected group is not last, the content area starts at its
                        // right edge and PostHorizontal stacks the rest of the headers from the
                        // right, which sets itemsArea.Width. When it is last, the loop runs to the
                        // end and itemsArea is set further down.
                        if (group.Selected == true && group.Index != buttonBarGroups.Count - 1)
                        {
                            itemsArea.X = group.Bounds.Right;
                            itemsArea.Height = clientArea.Height;
                            itemsArea.Y = top;
                            PostHorizontal(graphics, arrowFormatStyle);
                            break;
                        }
                        else
                            left += groupwidth;
                    }
                    else
                    {
                        if (group.ContainerControl != null)
                            group.ContainerControl.Visible = false;

                        group.Bounds = Rectangle.Empty;
                    }
                }
            }
            else
            {
                // When headers are hidden or no group is selected, the content area takes all of
                // clientArea. All group bounds are cleared so headers take no space.
                itemsArea = clientArea;
                foreach (ButtonBarGroup group in buttonBarGroups)
                {
                    group.Bounds = Rectangle.Empty;
                }
                scrollForwardButton.FormatStyle = arrowFormatStyle;
                scrollBackButton.FormatStyle = arrowFormatStyle;

                // At group level the buttons sit in the top corners of clientArea. At items level
                // they are inset 5 px from the sides and 6 px from the top of itemsArea.
                if (ScrollLocation == ScrollLocation.GroupsLevel)
                {
                    scrollBackButton.Location = new Point(itemsArea.Left, top);
                    scrollBackButton.Size = new Size(width, scrollHeight);
                    scrollForwardButton.Location = new Point(itemsArea.Right - width, top);
                    scrollForwardButton.Size = new Size(width, scrollHeight);
                }
                else
                {
                    scrollBackButton.Location = new Point(itemsArea.Left + 5, itemsArea.Top + 6);
                    scrollBackButton.Size = new Size(width, scrollHeight);
                    scrollForwardButton.Location = new Point(itemsArea.Right - width - 5, itemsArea.Top + 6);
                    scrollForwardButton.Size = new Size(width, scrollHeight);
                }
                // A container control is shown only if the group is still marked Selected and has
                // a control; it then fills itemsArea.
                if (selectedGroup != null && selectedGroup.Selected && selectedGroup.ContainerControl != null)
                {
                    selectedGroup.ContainerControl.Bounds = itemsArea;
                    selectedGroup.ContainerControl.Visible = true;
                }

                SetScrollButtonBorders();
                return;
            }
            // At group level a square as tall as the header is wide is taken from the top of the
            // selected header and given to the back button.
            if (ScrollLocation == ScrollLocation.GroupsLevel)
            {
                // For example, a selected header 22 wide and 400 tall gets Y raised by 22 and
                // height 378, and the back button is a 22x22 square above it.
                Rectangle bounds = selectedGroup.Bounds;
                int tmpWidth = selectedGroup.Bounds.Width;
                bounds.Height -= tmpWidth;
                bounds.Y += tmpWidth;
                selectedGroup.Bounds = bounds;
                scrollBackButton.Location = new Point(selectedGroup.Bounds.Left, clientArea.Top);
                scrollBackButton.Size = new Size(tmpWidth, tmpWidth);
                scrollBackButton.FormatStyle = arrowFormatStyle.Combine(selectedGroup.FormatStyle);
                // The forward button takes the top of the next visible group's header in the same
                // way. When no visible group follows, GetGroupToCollapse returns selectedGroup, so
                // itemsArea stops tmpWidth short of clientArea.Right and the forward button fills
                // that space.
                ButtonBarGroup otherGroup = GetGroupToCollapse();

                if (selectedGroup == otherGroup)
                {
                    extendBackgroundToEdge = true;
                    itemsArea.X = selectedGroup.Bounds.Right;
                    itemsArea.Width = clientArea.Right - itemsArea.X - tmpWidth;
                    itemsArea.Y = top;
                    itemsArea.Height = clientArea.Height;

                    scrollForwardButton.Location = new Point(itemsArea.Right, scrollBackButton.Top);
                    scrollForwardButton.Size = new Size(tmpWidth, tmpWidth);
                    scrollForwardButton.FormatStyle = scrollBackButton.FormatStyle;
                }
                else
                {
                    bounds = otherGroup.Bounds;
                    tmpWidth = otherGroup.Bounds.Width;
                    bounds.Y += tmpWidth;
                    bounds.Height -= tmpWidth;
                    otherGroup.Bounds = bounds;
                    scrollForwardButton.Location = new Point(otherGroup.Bounds.Left, clientArea.Top);
                    scrollForwardButton.Size = new Size(tmpWidth, tmpWidth);
                    scrollForwardButton.FormatStyle = arrowFormatStyle.Combine(otherGroup.FormatStyle);
                }
            }
            else
            {
                // When the selected group is last, the content area spans from its header to the
                // right. In the other cases itemsArea was already set during header layout.
                if (selectedGroup.Index == buttonBarGroups.Count - 1)
                {
                    itemsArea.X = selectedGroup.Bounds.Right;
                    itemsArea.Width = clientArea.Right - itemsArea.X;
                    itemsArea.Y = clientArea.Top;
                    itemsArea.Height = clientArea.Height;

                }
                // Both buttons get the plain arrow style here, without the layered group style
                // used at group level.
                scrollBackButton.Location = new Point(itemsArea.Left + 5, itemsArea.Top + 6);
                scrollBackButton.Size = new Size(width, scrollHeight);
                scrollBackButton.FormatStyle = arrowFormatStyle;
                scrollForwardButton.Location = new Point(itemsArea.Right - width - 5, itemsArea.Top + 6);
                scrollForwardButton.Size = new Size(width, scrollHeight);
                scrollForwardButton.FormatStyle = arrowFormatStyle;
            }
            if (selectedGroup != null && selectedGroup.Selected && selectedGroup.ContainerControl != null)
            {
                selectedGroup.ContainerControl.Bounds = itemsArea;
                selectedGroup.ContainerControl.Visible = true;
            }
            // This runs on both return paths, after both buttons are in their final places.
            SetScrollButtonBorders();
            if (arrowFormatStyle != barStyle)
                arrowFormatStyle.Dispose();
        }

        /// <summary>
        /// Keeps selectedGroup in step when a group's Selected state changes. Selecting a group
        /// while none is selected makes it selectedGroup; selecting one while another is selected
        /// leaves selectedGroup as it is. RecreateScrollers(true) runs in every case.
        /// </summary>
        internal void SetSelectedGroup(ButtonBarGroup group, bool selected)
        {
            // When the selected group is deselected, the next visible group is selected, or the
            // previous one if none follows. With no other visible group, selectedGroup is selected again.
            if (!selected && group == selectedGroup)
            {
                ButtonBarGroup otherGroup = GetGroupToCollapse();
                // GetGroupToCollapse returns selectedGroup only when no visible group follows it,
                // and only then is the previous visible group tried.
                if (selectedGroup == otherGroup)
                    otherGroup = GetPreviousGroupToCollapse();
                SelectedGroup = otherGroup;
            }
            else if (selected && selectedGroup == null)
                SelectedGroup = group;
            RecreateScrollers(true);
        }

        /// <summary>
        /// Returns the first visible group after selectedGroup, or selectedGroup itself when none follows. selectedGroup.Index is
        /// read first, so selectedGroup must be set.
        /// </summary>
        private ButtonBarGroup GetGroupToCollapse()
        {
            // Hidden groups are skipped. For example, with groups 0 to 3, selectedGroup at 1 and
            // group 2 hidden, group 3 is returned.
            for (int i = selectedGroup.Index + 1; i < buttonBarGroups.Count; i++)
                if (buttonBarGroups[i].Visible)
                    return buttonBarGroups[i];

            if (selectedGroup != null)
                return selectedGroup;

            return null;
        }

        /// <summary>
        /// Returns the nearest visible group before selectedGroup, or selectedGroup itself when there is none.
        /// </summary>
        private ButtonBarGroup GetPreviousGroupToCollapse()
        {
            // For example, with selectedGroup at 2 and group 1 hidden, group 0 is returned.
            for (int i = selectedGroup.Index - 1; i >= 0; i--)
                if (buttonBarGroups[i].Visible)
                    return buttonBarGroups[i];

            return selectedGroup;
        }
    }
}
