/*
 * Computes where each group, item and container control of the explorer bar sits, sets the
 * vertical scroll range from the resulting content height, and paints group headers, item areas
 * and borders from the stored rectangles. LayoutGroups is the entry point: it places the overlay
 * panel and scroll bar, works out the usable width, and then either stacks groups in one column
 * itself or hands off to LayoutGroupsInColumns. Both layout paths walk the groups in order with a
 * running top coordinate shifted up by the scroll position. Each path may run LayoutGroups once
 * more when showing or hiding the scroll bar changes the width. PaintGroups lays out only while xu
 * is false and then calls DrawGroups, and the image helpers pick a group's image from its enabled
 * and focus state.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Reflection;
using System.Drawing.Design;
using Janus.Windows.ExplorerBar.Design;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
namespace Janus.Windows.ExplorerBar
{
	#region ExplorerBar control

	/// <summary>
	/// Represents a control offering a graphical user interface similar to the one used by the Windows XP Explorer.
	/// </summary>
	public partial class ExplorerBar : Control, IProvideExplorerBarLayoutXml, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl
	{
        /// <summary>
        /// Lays out groups in a grid of up to yw columns and is reached from LayoutGroups whenever
        /// Columns is not 1. Each column keeps its own bottom in columnBottoms. A group starts at
        /// the lowest bottom among the columns it spans and then raises all of them to its own
        /// bottom. Placement runs left to right and wraps to column 1 once a row is full. The
        /// scroll range and bar visibility are then settled the same way as in the single-column
        /// path.
        /// </summary>
        private void LayoutGroupsInColumns(System.Drawing.Graphics graphics, ExplorerBarFormatStyle baseStyle, int availableWidth)
        {
            int columns = this.yw;
            // Sums ColumnSpan over the visible groups, and the grid never uses more columns than
            // this sum: two visible one-span groups with Columns set to 4 give 2 columns. Spans of
            // 0 add nothing, so if every visible group has span 0, or none is visible, the count
            // falls to 0 and is raised to 1 below.
            int totalSpan = 0;
            foreach (ExplorerBarGroup group in this.xp)
            {
                if (group.Visible)
                {
                    totalSpan += group.ColumnSpan;
                }
            }
            if (totalSpan < columns)
            {
                columns = totalSpan;
            }
            if (columns == 0)
            {
                columns = 1;
            }
            // Splits the width left after the yo gaps between columns, using integer division: 300
            // pixels, 3 columns and yo of 10 give (300 - 20) / 3 = 93. A negative result on a very
            // narrow control is clamped to 0.
            int columnWidth = (availableWidth - (columns - 1) * this.yo) / columns;
            if (columnWidth < 0)
            {
                columnWidth = 0;
            }
            ExplorerBarFormatStyle groupsStyle = baseStyle.Merge(this.groupsFormatStyle);
            ExplorerBarFormatStyle itemsStyle = groupsStyle.Merge(this.itemsFormatStyle);
            this.yt = false;
            // columnBottoms[i] holds the next free y for column i + 1. Columns are counted from 1
            // below, which is why every index subtracts 1.
            int[] columnBottoms = new int[columns];
            // scrollPosition is the value handed to SetScrollRange, counted in 8-pixel rows, so every group is
            // shifted up by scrollPosition*8 pixels. Lines 342 and 660 add this back to get an unscrolled
            // content height.
            int top = this.clientRectangle.Top + this.ys - this.scrollPosition * 8;
            for (int i = 0; i < columns; i++)
            {
                columnBottoms[i] = top;
            }
            int rowTop = top;
            int firstTop = top;
            int column = 1;
            int left = this.clientRectangle.Left + this.yq;
            // These are the pixels lost to the integer division above. With the example numbers
            // this is 300 - 20 - 93 * 3 = 1.
            int remainingWidth = availableWidth - (columns - 1) * this.yo - columnWidth * columns;
            // span keeps the previous visible group's span into the next iteration, where it
            // decides how far left moves.
            int span = 1;
            int singleColumnWidth = columnWidth;
            foreach (ExplorerBarGroup group in this.xp)
            {
                // Rebuilds columnWidth from the single-column width for each group, because the
                // previous group widened it to cover its own span.
                columnWidth = singleColumnWidth;
                if (group.Visible)
                {
                    bool hasContent = false;
                    int itemOffsetY = 0;
                    int itemOffsetX = 0;
                    int itemWidthReduction = 0;
                    int bottomPadding = 0;
                    // Once column passes the last column the row is full, and placement wraps back
                    // to column 1 at the left margin.
                    if (column > columns)
                    {
                        column = 1;
                        columnWidth -= remainingWidth;
                    }
                    else if (column == columns)
                    {
                        columnWidth += remainingWidth;
                    }
                    if (column == 1)
                    {
                        left = this.clientRectangle.Left + this.yq;
                    }
                    else
                    {
                        // Moves left past the previous group, using span as that group left it. A
                        // one-column group of width 93 with yo of 10 moves left by (93 + 10) * 1 -
                        // 1 = 102 pixels.
                        left += (columnWidth + this.yo) * span - span;
                    }
                    ExplorerBarFormatStyle groupStyle = groupsStyle.Merge(group.FormatStyle);
                    // A ColumnSpan of 0 takes every column left in the row, and a span larger than
                    // what the row has left is cut to fit. With 3 columns and the group starting
                    // in column 2, both cases give span 2.
                    if (group.ColumnSpan == 0)
                    {
                        span = columns - (column - 1);
                    }
                    else if (group.ColumnSpan > columns - (column - 1))
                    {
                        span = columns - (column - 1);
                    }
                    else
                    {
                        span = group.ColumnSpan;
                    }
                    // zc is set as soon as any group spans more than one column. LayoutGroups
                    // clears it before each layout.
                    if (span > 1)
                    {
                        this.zc = true;
                    }
                    // Starts the group at the lowest bottom among the columns it covers, so a
                    // spanning group never overlaps a taller group above any of those columns.
                    rowTop = firstTop;
                    for (int j = 0; j < span; j++)
                    {
                        top = columnBottoms[column + j - 1];
                        if (top > rowTop)
                        {
                            rowTop = top;
                        }
                    }
                    // group.k receives the group's 1-based starting column.
                    group.k = column;
                    top = rowTop;
                    // The spanned width includes the gaps it covers: span 2 with the example
                    // numbers gives 93 * 2 + 10 = 196.
                    columnWidth = singleColumnWidth * span;
                    if (span > 1)
                    {
                        columnWidth += (span - 1) * this.yo;
                    }
                    // A hidden caption forces a header height of 0. A negative HeaderHeight means
                    // the height is measured by groupHeight from the merged group style.
                    int headerHeight = group.HeaderHeight;
                    if (!group.ShowGroupCaption)
                    {
                        headerHeight = 0;
                    }
                    if (headerHeight < 0)
                    {
                        headerHeight = this.groupHeight(graphics, group, groupStyle);
                    }
                    // Disposes the per-group merged style once it has been measured. The
                    // ReferenceEquals check stops groupsStyle, which later groups still need, from
                    // being disposed when Merge handed back that same object.
                    if (!ReferenceEquals(groupStyle, groupsStyle))
                    {
                        groupStyle.Dispose();
                    }
                    System.Drawing.Rectangle headerBounds = new System.Drawing.Rectangle(left, top, columnWidth, headerHeight);
                    group.c(headerBounds);
                    top += headerHeight;
                    // A container group shows one control in its item area instead of items. The
                    // control is created on the first layout, and this bar claims it as owner only
                    // if it has none yet.
                    if (group.Container)
                    {
                        this.yt = true;
                        hasContent = true;
                        if (group.ContainerControl == null)
                        {
                            this.SetGroupContainerControl(group);
                        }
                        ExplorerBarContainerControl containerControl = group.ContainerControl;
                        if (containerControl.owner == null)
                        {
                            containerControl.owner = this;
                            containerControl.ownerGroup = group;
                        }
                        // An expanded container group with a negative ContainerHeight gets a
                        // default of 100, written back to the group so later layouts reuse it. A
                        // collapsed one hides its control and gets an empty item area.
                        if (group.Expanded)
                        {
                            int containerHeight = group.ContainerHeight;
                            containerControl.Visible = true;
                            if (containerHeight < 0)
                            {
                                containerHeight = 100;
                                group.ContainerHeight = 100;
                            }
                            System.Drawing.Rectangle containerBounds = new System.Drawing.Rectangle(left, top, columnWidth, containerHeight);
                            group.d(containerBounds);
                            containerControl.Visible = true;
                            containerControl.Enabled = group.Enabled;
                            top += containerHeight;
                        }
                        else
                        {
                            containerControl.Visible = false;
                            group.d(System.Drawing.Rectangle.Empty);
                        }
                        // Item containers inside a container group are never shown, so their
                        // rectangles are emptied and their controls hidden.
                        foreach (ExplorerBarItem item in group.Items)
                        {
                            if (item.Container)
                            {
                                item.Rectangle = (System.Drawing.Rectangle.Empty);
                                if (item.ContainerControl != null)
                                {
                                    item.ContainerControl.Visible = false;
                                }
                            }
                        }
                        // The yp gap follows the group, and the new bottom is written to every
                        // column the group spans.
                        top += this.yp;
                        for (int k = 0; k < span; k++)
                        {
                            columnBottoms[column + k - 1] = top;
                        }
                    }
                    else
                    {
                        // With a group border, items are inset to leave room for it. Office2003
                        // moves them 1 pixel right and 1 down, makes them 2 narrower and adds 2
                        // pixels below. Other styles move them 1 right only, make them 2 narrower
                        // and add 1 pixel below.
                        if (this.IsGroupBorderVisible(group))
                        {
                            VisualStyle visualStyle = this.GetVisualStyleByArea(ExplorerArea.Items);
                            if (visualStyle == VisualStyle.Office2003)
                            {
                                itemOffsetY = 1;
                                itemOffsetX = 1;
                                itemWidthReduction = 2;
                                bottomPadding = 2;
                            }
                            else
                            {
                                itemOffsetY = 0;
                                itemOffsetX = 1;
                                itemWidthReduction = 2;
                                bottomPadding = 1;
                            }
                        }
                        foreach (ExplorerBarItem item in group.Items)
                        {
                            // Items are placed only while the group is expanded and the item is
                            // visible. Each placed item sets hasContent, so a group showing
                            // nothing ends up with an empty item area.
                            if (group.Expanded && item.Visible)
                            {
                                hasContent = true;
                                if (item.Container)
                                {
                                    this.yt = true;
                                    if (item.ContainerControl == null)
                                    {
                                        this.SetItemContainerControl(item);
                                    }
                                    ExplorerBarContainerControl itemContainer = item.ContainerControl;
                                    if (itemContainer.owner == null)
                                    {
                                        itemContainer.owner = this;
                                        itemContainer.ownerItem = item;
                                    }
                                    int containerHeight = item.ContainerHeight;
                                    itemContainer.Visible = true;
                                    // An item container with a negative height defaults to 24
                                    // pixels, which is stored back on the item.
                                    if (containerHeight < 0)
                                    {
                                        containerHeight = 24;
                                        item.ContainerHeight = 24;
                                    }
                                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(left + itemOffsetX, top + itemOffsetY, columnWidth - itemWidthReduction, containerHeight);
                                    item.Rectangle = (bounds);
                                    if (!itemContainer.Visible)
                                    {
                                        itemContainer.Visible = true;
                                    }
                                    itemContainer.Enabled = item.Enabled;
                                    top += containerHeight;
                                }
                                else
                                {
                                    // A plain item's style is built from the items style, then the
                                    // group's FormatStyle, then the item's own. A negative Height
                                    // is measured by getItemHeight at the full column width,
                                    // taking the group border into account.
                                    ExplorerBarFormatStyle groupItemsStyle = itemsStyle.Merge(group.FormatStyle);
                                    ExplorerBarFormatStyle itemStyle = groupItemsStyle.Merge(item.FormatStyle);
                                    int itemHeight = item.Height;
                                    if (itemHeight < 0)
                                    {
                                        itemHeight = this.getItemHeight(graphics, item, itemStyle, columnWidth, this.IsGroupBorderVisible(group));
                                    }
                                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(left + itemOffsetX, top + itemOffsetY, columnWidth - itemWidthReduction, itemHeight);
                                    item.Rectangle = (bounds);
                                    top += itemHeight;
                                    groupItemsStyle.Dispose();
                                }
                            }
                            else
                            {
                                // A hidden item, or any item of a collapsed group, gets an empty
                                // rectangle. A container control it owns is hidden and yt is set.
                                item.Rectangle = (System.Drawing.Rectangle.Empty);
                                if (item.ContainerControl != null)
                                {
                                    item.ContainerControl.Visible = false;
                                    this.yt = true;
                                }
                            }
                        }
                        top += bottomPadding;
                        // The item area runs from the header bottom down to the current top,
                        // bottom padding included.
                        int headerBottom = group.c().Bottom;
                        group.d(new System.Drawing.Rectangle(left, headerBottom, columnWidth, top - group.c().Bottom));
                        // The yp gap is skipped when the group has no header and an item area no
                        // more than 1 pixel high. For example, a captionless collapsed group with
                        // 1 pixel of border padding adds only that pixel.
                        if (group.d().Height > 1 || group.c().Height != 0)
                        {
                            top += this.yp;
                        }
                        // This empty check runs after the gap is decided, so a captioned group
                        // with no visible items still keeps its gap while its item area is
                        // emptied.
                        if (!hasContent)
                        {
                            group.d(System.Drawing.Rectangle.Empty);
                        }
                        for (int k = 0; k < span; k++)
                        {
                            columnBottoms[column + k - 1] = top;
                        }
                    }
                    column += span;
                }
                else
                {
                    // Invisible groups lose their header and item rectangles, and every container
                    // control they own is hidden.
                    group.c(System.Drawing.Rectangle.Empty);
                    group.d(System.Drawing.Rectangle.Empty);
                    if (group.ContainerControl != null)
                    {
                        group.ContainerControl.Visible = false;
                    }
                    foreach (ExplorerBarItem item in group.Items)
                    {
                        item.Rectangle = (System.Drawing.Rectangle.Empty);
                        if (item.ContainerControl != null)
                        {
                            item.ContainerControl.Visible = false;
                        }
                    }
                }
            }
            // The lowest column bottom becomes the content bottom used for scrolling.
            int bottom = 0;
            for (int i = 0; i < columns; i++)
            {
                if (columnBottoms[i] > bottom)
                {
                    bottom = columnBottoms[i];
                }
            }
            this.xv = 30;
            groupsStyle.Dispose();
            this.xu = true;
            // A yp gap follows every group, so the one after the last group is removed. The scrollPosition*8
            // scroll shift is then added back, so yv does not depend on the current scroll
            // position.
            bottom -= this.yp;
            bottom += this.scrollPosition * 8;
            this.yv = bottom;
            // Content shorter than the client area is treated as exactly filling it, so the range
            // shrinks to the visible rows and the bar ends up disabled.
            if (bottom < this.clientRectangle.Bottom)
            {
                bottom = this.clientRectangle.Bottom;
            }
            // Both values are in 8-pixel rows. With the client area spanning 0 to 200 and a
            // content bottom of 450, visibleRows is 25 and lastRow is 450 / 8 - 1 = 55, so the bar
            // is enabled.
            int visibleRows = this.clientRectangle.Height / 8;
            int lastRow = bottom / 8 - 1;
            // Content ending a little past the client bottom could round to lastRow equal to
            // visibleRows and a disabled bar, so one row is added. With the client area at 0 to
            // 200, a bottom of 208 gives lastRow 25, which becomes 26.
            if (lastRow == visibleRows && bottom > this.clientRectangle.Bottom)
            {
                lastRow++;
            }
            this.SetScrollRange(0, lastRow, visibleRows, this.scrollPosition);
            if (visibleRows >= lastRow)
            {
                this.verticalScrollBar.Enabled = false;
            }
            else
            {
                this.verticalScrollBar.Enabled = true;
            }
            // Never hides the bar and resets the scroll position whatever the content height.
            // clearListBox runs only when the bar was showing.
            if (this.yy == VerticalScrollBar.Never)
            {
                this.scrollPosition = 0;
                if (this.verticalScrollBar.Visible)
                {
                    this.verticalScrollBar.Visible = false;
                    this.clearListBox();
                }
                else
                {
                    this.verticalScrollBar.Visible = false;
                }
            }
            else if (!this.verticalScrollBar.Enabled && this.yy == VerticalScrollBar.Auto)
            {
                this.scrollPosition = 0;
                if (this.verticalScrollBar.Visible)
                {
                    this.verticalScrollBar.Visible = false;
                    if (!this.zd && !this.verticalScrollBar.Visible)
                    {
                        if (this.xw)
                        {
                            this.xv = 30 + this.verticalScrollBar.Width + 1;
                        }
                        this.LayoutGroups(graphics, baseStyle);
                    }
                }
                else
                {
                    this.verticalScrollBar.Visible = false;
                }
            }
            else if (!this.verticalScrollBar.Visible)
            {
                this.verticalScrollBar.Visible = true;
                if (!this.zd && this.verticalScrollBar.Visible)
                {
                    if (this.xw)
                    {
                        this.xv = 30;
                    }
                    this.LayoutGroups(graphics, baseStyle);
                }
            }
            else
            {
                this.verticalScrollBar.Visible = true;
            }
        }
        [Browsable(false)]
        [DefaultValue(0)]
        public int InnerHeight
        {
            // Returns the content bottom stored by the last layout with the scroll shift taken
            // out, so the value does not change while scrolling. It still includes the client top
            // and the ys offset, and it reads 0 in design mode.
            get
            {
                if (DesignMode)
                {
                    return 0;
                }
                return this.yv;
            }
        }
        /// <summary>
        /// Entry point of layout. It resets the xw, zc and yt flags, refreshes the client
        /// rectangle, and places the overlay panel and scroll bar. Then it either delegates to
        /// LayoutGroupsInColumns or stacks every visible group in one column, each below the
        /// previous one. It may call itself once more when the scroll bar's visibility flips.
        /// </summary>
        private void LayoutGroups(System.Drawing.Graphics graphics, ExplorerBarFormatStyle baseStyle)
        {
            this.xw = false;
            this.zc = false;
            this.yt = false;
            this.updateClientRectangle();
            // The overlay panel is created once but re-added to Controls on every layout. It is
            // sized to the whole client area and shown only while xb is nonzero.
            if (this.xa == null)
            {
                this.xa = new OverlayPanel(this);
            }
            base.Controls.Add(this.xa);
            this.xa.vk = this.xb;
            this.xa.Bounds = base.ClientRectangle;
            this.xa.Visible = this.xb != 0;
            // The bar's width is taken from the system arrow height. The bar sits on the right
            // edge, or on the left edge for right-to-left layouts.
            int scrollBarWidth = SystemInformation.VerticalScrollBarArrowHeight;
            if (this.RightToLeft == RightToLeft.No)
            {
                this.verticalScrollBar.SetBounds(this.clientRectangle.Right - scrollBarWidth, this.clientRectangle.Top, scrollBarWidth, this.clientRectangle.Height);
            }
            else
            {
                this.verticalScrollBar.SetBounds(this.clientRectangle.Left, this.clientRectangle.Top, scrollBarWidth, this.clientRectangle.Height);
            }
            // scrollPosition is the scroll value in 8-pixel rows, so layout starts scrollPosition*8 pixels above the top
            // and scrolled-off groups get negative coordinates.
            int top = this.clientRectangle.Top + this.ys - this.scrollPosition * 8;
            int left = this.clientRectangle.Left + this.yq;
            int width = 0;
            // Usable width is the client width minus the yq and yr margins and, while the bar
            // shows, the bar's width. In right-to-left layouts the content also starts past the
            // bar.
            if (this.verticalScrollBar.Visible)
            {
                width = this.clientRectangle.Width - this.yq - this.yr - scrollBarWidth;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    left += scrollBarWidth;
                }
            }
            else
            {
                width = this.clientRectangle.Width - this.yq - this.yr;
            }
            // Any Columns value other than 1 uses the grid layout as long as there is at least one
            // group. An empty group list always takes this single-column path.
            if (this.yw != 1 && this.xp.Count > 0)
            {
                this.LayoutGroupsInColumns(graphics, baseStyle, width);
                return;
            }
            ExplorerBarFormatStyle groupsStyle = baseStyle.Merge(this.groupsFormatStyle);
            ExplorerBarFormatStyle itemsStyle = groupsStyle.Merge(this.itemsFormatStyle);
            bool hasContent = false;
            foreach (ExplorerBarGroup group in this.xp)
            {
                if (group.Visible)
                {
                    hasContent = false;
                    ExplorerBarFormatStyle groupStyle = groupsStyle.Merge(group.FormatStyle);
                    int headerHeight = group.HeaderHeight;
                    if (!group.ShowGroupCaption)
                    {
                        headerHeight = 0;
                    }
                    if (headerHeight < 0)
                    {
                        headerHeight = this.groupHeight(graphics, group, groupStyle);
                    }
                    if (!ReferenceEquals(groupStyle, groupsStyle))
                    {
                        groupStyle.Dispose();
                    }
                    System.Drawing.Rectangle headerBounds = new System.Drawing.Rectangle(left, top, width, headerHeight);
                    group.c(headerBounds);
                    top += headerHeight;
                    int itemOffsetY = 0;
                    int itemOffsetX = 0;
                    int bottomPadding = 0;
                    int itemWidthReduction = 0;
                    // Container groups are handled as in the grid layout but over the full usable
                    // width. The yp gap follows every visible container group, collapsed or not.
                    if (group.Container)
                    {
                        this.yt = true;
                        hasContent = true;
                        if (group.ContainerControl == null)
                        {
                            this.SetGroupContainerControl(group);
                        }
                        ExplorerBarContainerControl containerControl = group.ContainerControl;
                        if (containerControl.owner == null)
                        {
                            containerControl.owner = this;
                            containerControl.ownerGroup = group;
                        }
                        if (group.Expanded)
                        {
                            int containerHeight = group.ContainerHeight;
                            containerControl.Visible = true;
                            if (containerHeight < 0)
                            {
                                containerHeight = 100;
                                group.ContainerHeight = 100;
                            }
                            System.Drawing.Rectangle containerBounds = new System.Drawing.Rectangle(left, top, width, containerHeight);
                            group.d(containerBounds);
                            if (!containerControl.Visible)
                            {
                                containerControl.Visible = true;
                            }
                            containerControl.Enabled = group.Enabled;
                            top += containerHeight;
                        }
                        else
                        {
                            containerControl.Visible = false;
                            group.d(System.Drawing.Rectangle.Empty);
                        }
                        foreach (ExplorerBarItem item in group.Items)
                        {
                            if (item.Container)
                            {
                                item.Rectangle = (System.Drawing.Rectangle.Empty);
                                if (item.ContainerControl != null)
                                {
                                    item.ContainerControl.Visible = false;
                                }
                            }
                        }
                        top += this.yp;
                    }
                    else
                    {
                        // Uses the same border insets per visual style as the grid layout.
                        if (this.IsGroupBorderVisible(group))
                        {
                            VisualStyle visualStyle = this.GetVisualStyleByArea(ExplorerArea.Items);
                            if (visualStyle == VisualStyle.Office2003)
                            {
                                itemOffsetY = 1;
                                itemOffsetX = 1;
                                bottomPadding = 2;
                                itemWidthReduction = 2;
                            }
                            else
                            {
                                itemOffsetY = 0;
                                itemOffsetX = 1;
                                bottomPadding = 1;
                                itemWidthReduction = 2;
                            }
                        }
                        foreach (ExplorerBarItem item in group.Items)
                        {
                            if (group.Expanded && item.Visible)
                            {
                                hasContent = true;
                                if (item.Container)
                                {
                                    this.yt = true;
                                    if (item.ContainerControl == null)
                                    {
                                        this.SetItemContainerControl(item);
                                    }
                                    ExplorerBarContainerControl itemContainer = item.ContainerControl;
                                    if (itemContainer.owner == null)
                                    {
                                        itemContainer.owner = this;
                                        itemContainer.ownerItem = item;
                                    }
                                    int containerHeight = item.ContainerHeight;
                                    itemContainer.Visible = true;
                                    if (containerHeight < 0)
                                    {
                                        containerHeight = 24;
                                        item.ContainerHeight = 24;
                                    }
                                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(left + itemOffsetX, top + itemOffsetY, width - itemWidthReduction, containerHeight);
                                    item.Rectangle = (bounds);
                                    if (!itemContainer.Visible)
                                    {
                                        itemContainer.Visible = true;
                                    }
                                    itemContainer.Enabled = item.Enabled;
                                    top += containerHeight;
                                }
                                else
                                {
                                    ExplorerBarFormatStyle groupItemsStyle = itemsStyle.Merge(group.FormatStyle);
                                    ExplorerBarFormatStyle itemStyle = groupItemsStyle.Merge(item.FormatStyle);
                                    int itemHeight = item.Height;
                                    if (itemHeight < 0)
                                    {
                                        itemHeight = this.getItemHeight(graphics, item, itemStyle, width, this.IsGroupBorderVisible(group));
                                    }
                                    System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(left + itemOffsetX, top + itemOffsetY, width - itemWidthReduction, itemHeight);
                                    item.Rectangle = (bounds);
                                    top += itemHeight;
                                    groupItemsStyle.Dispose();
                                }
                            }
                            else
                            {
                                item.Rectangle = (System.Drawing.Rectangle.Empty);
                                if (item.ContainerControl != null)
                                {
                                    item.ContainerControl.Visible = false;
                                    this.yt = true;
                                }
                            }
                        }
                        // The group's item area is closed off the same way as in the grid layout.
                        // Its bottom becomes the top for the next group.
                        top += bottomPadding;
                        int headerBottom = group.c().Bottom;
                        group.d(new System.Drawing.Rectangle(left, headerBottom, width, top - group.c().Bottom));
                        if (group.d().Height > 1 || group.c().Height != 0)
                        {
                            top += this.yp;
                        }
                        if (!hasContent)
                        {
                            group.d(System.Drawing.Rectangle.Empty);
                        }
                    }
                }
                else
                {
                    // Invisible groups lose their rectangles, and every container control attached
                    // to them or their items is hidden.
                    group.c(System.Drawing.Rectangle.Empty);
                    group.d(System.Drawing.Rectangle.Empty);
                    foreach (ExplorerBarItem item in group.Items)
                    {
                        item.Rectangle = (System.Drawing.Rectangle.Empty);
                        if (item.ContainerControl != null)
                        {
                            item.ContainerControl.Visible = false;
                        }
                    }
                    if (group.ContainerControl != null)
                    {
                        group.ContainerControl.Visible = false;
                    }
                }
            }
            this.xv = 30;
            groupsStyle.Dispose();
            this.xu = true;
            // Uses the same scroll-range arithmetic as the grid layout. The trailing gap is
            // removed and the scroll shift is added back before the bottom is stored in yv.
            top -= this.yp;
            top += this.scrollPosition * 8;
            this.yv = top;
            if (top < this.clientRectangle.Bottom)
            {
                top = this.clientRectangle.Bottom;
            }
            int visibleRows = this.clientRectangle.Height / 8;
            int lastRow = top / 8 - 1;
            if (lastRow == visibleRows && top > this.clientRectangle.Bottom)
            {
                lastRow++;
            }
            this.SetScrollRange(0, lastRow, visibleRows, this.scrollPosition);
            if (visibleRows >= lastRow)
            {
                this.verticalScrollBar.Enabled = false;
            }
            else
            {
                this.verticalScrollBar.Enabled = true;
            }
            if (this.yy == VerticalScrollBar.Never)
            {
                this.scrollPosition = 0;
                if (this.verticalScrollBar.Visible)
                {
                    this.verticalScrollBar.Visible = false;
                    this.clearListBox();
                }
                else
                {
                    this.verticalScrollBar.Visible = false;
                }
            }
            else if (!this.verticalScrollBar.Enabled && this.yy == VerticalScrollBar.Auto)
            {
                this.scrollPosition = 0;
                if (this.verticalScrollBar.Visible)
                {
                    this.verticalScrollBar.Visible = false;
                    if (!this.verticalScrollBar.Visible)
                    {
                        if (this.xw)
                        {
                            this.xv = 30 + this.verticalScrollBar.Width;
                        }
                        this.LayoutGroups(graphics, baseStyle);
                    }
                }
                else
                {
                    this.verticalScrollBar.Visible = false;
                }
            }
            else if (!this.verticalScrollBar.Visible)
            {
                this.verticalScrollBar.Visible = true;
                if (this.verticalScrollBar.Visible)
                {
                    if (this.xw)
                    {
                        this.xv = 30;
                    }
                    this.LayoutGroups(graphics, baseStyle);
                }
            }
            else
            {
                this.verticalScrollBar.Visible = true;
            }
            // Brought to the front last so the overlay stays above any container controls shown
            // during this layout. The grid path returns before it reaches this call.
            this.xa.BringToFront();
        }

        /// <summary>
        /// Indicates the number of groups displayed horizontally across the ExplorerBar control.
        /// </summary>

        [Description("Indicates the number of groups displayed horizontally across the ExplorerBar control.")]
        [DefaultValue(1)]
        public int Columns
        {
            get
            {
                return this.yw;
            }
            // A value below 1 throws InvalidOperationException. clearListBox runs only when the
            // value actually changes.
            set
            {
                if (this.yw != value)
                {
                    if (value < 1)
                    {
                        throw new InvalidOperationException();
                    }
                    this.yw = value;
                    this.clearListBox();
                }
            }
        }

        internal bool PreserveDisabledImages
        {
            get { return this.yx; }
            set
            {
                if (this.yx != value)
                {
                    this.yx = value;
                }
            }
        }

        [Description("Specifies when the vertical scroll bar will be visible.")]
        [DefaultValue(VerticalScrollBar.Auto)]
        public VerticalScrollBar VerticalScrollBar
        {
            get
            {
                return this.yy;
            }
            set
            {
                // Undefined enum values throw before anything changes. A valid value calls
                // clearListBox only when it differs from the current one.
                if (!Enum.IsDefined(typeof(VerticalScrollBar), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (this.yy != value)
                {
                    this.yy = value;
                    this.clearListBox();
                }
            }
        }

        /// <summary>
        /// Hands range, page size and position to the bar in that order. A page size of zero or
        /// less, as from a client area under 8 pixels high, is sent as 1. Any exception thrown by
        /// the bar's calls is swallowed so layout carries on.
        /// </summary>
        internal void SetScrollRange(int minimum, int maximum, int largeChange, int value)
        {
            try
            {
                this.verticalScrollBar.b(minimum);
                this.verticalScrollBar.c(maximum);
                if (largeChange > 0)
                {
                    this.verticalScrollBar.a(largeChange);
                }
                else
                {
                    this.verticalScrollBar.a(1);
                }
                this.verticalScrollBar.d(value);
            }
            catch
            {
            }
        }
		/// <summary>
		/// Builds a new base style from the control's colors and alpha modes. Each caller owns the
		/// result; PaintGroups disposes it after drawing.
		/// </summary>
		private ExplorerBarFormatStyle CreateControlFormatStyle()
		{
			ExplorerBarFormatStyle style = new ExplorerBarFormatStyle();
            style.a(zz, GetBackColorAlphaMode(), GetForeColorAlphaMode());
			style.BackColor=BackColor;
			style.ForeColor=ForeColor;
			return style;
		}		
		#region Control events overrides
		/// <summary>
		/// Raises the Resize event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			// Size, font and visibility changes each call clearListBox after the base handler has
			// raised the event.
			base.OnResize (e);
			this.clearListBox();
		}

		/// <summary>
		/// Raises the FontChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			this.clearListBox();
		}

		/// <summary>
		/// Raises the VisibleChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			this.clearListBox();
		}

		/// <summary>
		/// Raises the SystemColorsChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged (e);
            // A system color change passes the current VisualStyle on to all six format styles
            // through UpdateVisualStyles.
            this.UpdateVisualStyles();
		}
        private void UpdateVisualStyles()
        {
            this.backgroundFormatStyle.a(VisualStyle);
            this.groupsFormatStyle.a(VisualStyle);
            this.itemsFormatStyle.a(VisualStyle);
            this.specialGroupsFormatStyle.a(VisualStyle);
            this.hoverItemFormatStyle.a(VisualStyle);
            this.selectedItemFormatStyle.a(VisualStyle);            
        }
		#endregion		
		/// <summary>
		/// Lays out only while xu is false; both layout paths set xu once they finish. Drawing then
		/// uses the rectangles stored on the groups and items.
		/// </summary>
		private void PaintGroups(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRectangle)
		{
			ExplorerBarFormatStyle baseStyle = this.CreateControlFormatStyle();
			if(!this.xu)
			{
				this.LayoutGroups(graphics,baseStyle);
			}
			this.DrawGroups(graphics, clipRectangle, baseStyle);
			baseStyle.Dispose();		
		}
		/// <summary>
		/// The style chain is control, then items style, then the group's items style, then the
		/// item's style when an item is given. The background helper is built lazily from the first
		/// three images of imageList, which must hold at least three.
		/// </summary>
		internal void ApplyContainerFormatStyle(ExplorerBarContainerControl container, ExplorerBarGroup group, ExplorerBarItem item)
		{
			// Theme functions are worked out before isThemedArea is asked whether the items area
			// is themed. The merged style is handed to the container whether or not the area is
			// themed.
			this.FigureRelatedThemeFunctions();			
			bool themed = this.isThemedArea(ThemedArea.Items); 
			ExplorerBarFormatStyle fs = this.CreateControlFormatStyle();			
			ExplorerBarFormatStyle fs2 = fs.Merge(this.itemsFormatStyle);
			fs2=fs2.Merge(group.ItemsFormatStyle);			
			if(item!=null)
			{
				fs2=fs2.Merge(item.FormatStyle);
			}
			container.ActualStyle_Set(fs2);
			if(themed)
			{
				if(fs2.BackgroundThemeStyle != BackgroundThemeStyle.None)
				{
					if(this.vStyle==null)
					{
						this.vStyle=new VisualStyleClasses(this.imageList.Images[0],this.imageList.Images[1],this.imageList.Images[2]);
					}
				}
			}					
		}
		/// <summary>
		/// TriState.Empty falls back to the bar-wide zf setting. True shows the border, and any
		/// other value hides it.
		/// </summary>
		internal bool IsGroupBorderVisible(ExplorerBarGroup group)
		{
			if(group.ShowGroupBorder == TriState.Empty)
			{
				return this.zf;
			}
			if(group.ShowGroupBorder == TriState.True)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Paints each visible group in list order. The header is drawn when it meets the clip
		/// rectangle, and the item area when the group is expanded, has items and abw is false.
		/// Owner drawing can take over either part through the DrawExplorerBarArea event.
		/// </summary>
		private void DrawGroups(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRectangle, ExplorerBarFormatStyle baseStyle)
		{
			ExplorerBarFormatStyle groupBaseStyle = null;
			bool themed = this.isThemedArea(ThemedArea.Items);			
			System.Drawing.Color borderColor = System.Drawing.Color.Empty;
			bool ownerDrawn = this.isOwnerDrawnArea(OwnerDrawnArea.GroupHeader);
			bool handled = false;			
			// The background helper is built here from the first three images when zo is set and
			// it does not exist yet.
			if(vStyle==null)
			{
				if(zo)
				{
					this.vStyle=new VisualStyleClasses(this.imageList.Images[0],this.imageList.Images[1],this.imageList.Images[2]);
				}
			}
			foreach(ExplorerBarGroup group in this.xp)
			{
				if(group.Visible)
				{
					// Special groups start from specialGroupsFormatStyle instead of the ordinary
					// groups style.
					if(group.SpecialGroup)
					{
						groupBaseStyle = baseStyle.Merge(this.specialGroupsFormatStyle);
					}
					else
					{
						groupBaseStyle = baseStyle.Merge(this.groupsFormatStyle);
					}
					System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Intersect(clipRectangle, group.c());										
					ExplorerBarFormatStyle groupStyle = groupBaseStyle.Merge(group.FormatStyle);
					borderColor = groupStyle.BackColor;
					// The border color is the group's back color. When the computed alpha is below
					// 255 it is applied to that color, so the border blends like the background.
					int alpha = groupStyle.a(groupStyle.Alpha, groupStyle.BackColorAlphaMode);
					if(alpha!=255)
					{
						borderColor = System.Drawing.Color.FromArgb(alpha,borderColor);
					}
					if(!rectangle.IsEmpty)
					{
						// When the group header area is owner drawn, the event runs first. The
						// built-in header is drawn only if no handler set Handled.
						if(ownerDrawn)
						{
							DrawExplorerBarAreaEventArgs headerArgs = new DrawExplorerBarAreaEventArgs(graphics, this, ExplorerBarArea.GroupHeader, group.c(), group);
							this.OnDrawExplorerBarArea(headerArgs);
							handled = headerArgs.Handled;
						}
						if(!handled)
						{
							this.DrawGroup(graphics, group, group.c(), groupStyle, true);
						}
						groupStyle.Dispose();
					}
					if(group.Expanded && group.Items.Count > 0 && !group.abw)
					{
						rectangle = System.Drawing.Rectangle.Intersect(clipRectangle, group.d());
						if(!rectangle.IsEmpty)
						{
							ExplorerBarFormatStyle itemsStyle = baseStyle.Merge(this.itemsFormatStyle);
							itemsStyle=itemsStyle.Merge(group.ItemsFormatStyle);
							if(ownerDrawn)
							{
								DrawExplorerBarAreaEventArgs itemsArgs = new DrawExplorerBarAreaEventArgs(graphics, this, ExplorerBarArea.Items, group.d(), group);
								this.OnDrawExplorerBarArea(itemsArgs);
								handled = itemsArgs.Handled;
							}
							if(!handled)
							{
								// Unthemed areas, or areas whose style names no theme background,
								// are filled with the style's brush. Otherwise the themed
								// background is drawn across the item area.
								if(!themed || itemsStyle.BackgroundThemeStyle == BackgroundThemeStyle.None)
								{
									this.drawItemsBackground(graphics, group, group.d(), itemsStyle.BackBrush(group.d()), clipRectangle);
								}
								else
								{
									this.DrawBackground(graphics, itemsStyle.BackgroundThemeStyle, group.d(), group.d(), ExplorerArea.Items, false, false, group.Enabled, false);
								}
							}
							// In themed mode the border color passed on is forced to white.
							if(themed)
							{
								borderColor = System.Drawing.Color.White;
							}
							this.DrawBackground(graphics, group, clipRectangle, itemsStyle,borderColor);
							group.WatermarkImage.Draw(graphics, group.d());
						}
					}
					// The border is drawn for any expanded group with a non-empty item area, even
					// when that area lies outside the clip rectangle.
					if(group.Expanded)
					{
						if(group.d() != System.Drawing.Rectangle.Empty)
						{
							this.DrawGroupBorder(graphics, group, group.d(), borderColor);
						}
					}
				}
			}
			if(groupBaseStyle != null)
			{
                if (!ReferenceEquals(groupBaseStyle, baseStyle))
                {
					groupBaseStyle.Dispose();
				}
			}
		}
		/// <summary>
		/// Draws nothing when the group's border is hidden or adf is false. Themed and Office2003
		/// borders are white. Other styles keep the given color and widen the bounds by 1 pixel.
		/// </summary>
		internal void DrawGroupBorder(System.Drawing.Graphics graphics, ExplorerBarGroup group, System.Drawing.Rectangle bounds, System.Drawing.Color color)
		{
			if(!this.IsGroupBorderVisible(group) || !group.adf)
			{
				return;
			}
			bool themed = this.isThemedArea(ThemedArea.Items);
			VisualStyle visualStyle = this.GetVisualStyleByArea(ExplorerArea.Items);
			if(themed || visualStyle == VisualStyle.Office2003)
			{
				color = System.Drawing.Color.White;
			}
			else
			{
				bounds.Width+=1;
			}
			System.Drawing.Pen pen = new System.Drawing.Pen(color);
			// Groups without a visible header get a full border from BorderPainter. A container
			// group's bounds are first moved up 1 pixel and made 1 taller so the border meets the
			// control's top edge.
			if(!group.ShowGroupCaption || group.HeaderHeight==0)
			{
				if(group.Container)
				{
					bounds.Y-=1;
					bounds.Height+=1;
				}
				BorderPainter.a(graphics, pen, bounds);
			}
			else if(visualStyle == VisualStyle.Office2003)
			{
				if(group.Container)
				{
					bounds.Y-=1;
					bounds.Height+=1;
				}
				graphics.DrawRectangle(pen,bounds.Left,bounds.Top,bounds.Width-1,bounds.Height-1);
			}
			else
			{
				// Draws three sides, left, right and bottom, leaving the top open against the
				// header. Bounds (10, 50, 100, 40) widened to 101 give lines at x = 10 and x = 110
				// and a bottom line at y = 89.
				graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Top + bounds.Height - 1);
				graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Top + bounds.Height - 1);
				graphics.DrawLine(pen, bounds.Left, bounds.Top + bounds.Height - 1, bounds.Right - 1, bounds.Top + bounds.Height - 1);
			}
			pen.Dispose();
			pen=null;
		}		
        /// <summary>
        /// Returns an index into ya only when the group has neither Image nor Icon. Otherwise, or
        /// when no index qualifies, it returns -1. Any exception during lookup also gives -1.
        /// </summary>
        private int GetGroupImageIndex(ExplorerBarGroup group)
        {
            if (group.Image == null && group.Icon == null)
            {
                try
                {
                    if (ya != null)
                    {
                        // A disabled group, or a group on a disabled control, uses
                        // DisabledImageIndex if it is in range. Otherwise it falls through to
                        // ImageIndex: a DisabledImageIndex of 5 with only 3 images in ya falls
                        // through.
                        if (!group.Enabled || !base.Enabled)
                        {
                            if (group.DisabledImageIndex >= 0 && group.DisabledImageIndex < ya.Images.Count)
                            {
                                return group.DisabledImageIndex;
                            }
                        }
                        else if (group.State == ItemState.Focus || group.State == ItemState.SelectedFocus)
                        {
                            if (group.FocusImageIndex >= 0 && group.FocusImageIndex < ya.Images.Count)
                            {
                                return group.FocusImageIndex;
                            }
                        }
                        if (group.ImageIndex >= 0 && group.ImageIndex < ya.Images.Count)
                        {
                            return group.ImageIndex;
                        }
                        // zi is the last fallback, used only when the group's own indexes are all
                        // out of range.
                        if (zi >= 0 && zi < ya.Images.Count)
                        {
                            return zi;
                        }
                    }
                }
                catch
                {
                    return -1;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the group's Image first. Otherwise it follows the same disabled, focus,
        /// ImageIndex and zi order as GetGroupImageIndex, returning the image from ya, or null when
        /// nothing qualifies or the lookup throws. Unlike the index lookup, it does not check Icon.
        /// </summary>
        private Image GetGroupImage(ExplorerBarGroup group)
        {
            if(group.Image != null )
            {
                return group.Image;
            }
            try
            {
                if (ya != null)
                {
                    if (!group.Enabled || !base.Enabled)
                    {
                        if (group.DisabledImageIndex >= 0 && group.DisabledImageIndex < ya.Images.Count)
                        {
                            return ya.Images[group.DisabledImageIndex];
                        }
                    }
                    else if (group.State == ItemState.Focus || group.State == ItemState.SelectedFocus)
                    {
                        if (group.FocusImageIndex >= 0 && group.FocusImageIndex < ya.Images.Count)
                        {
                            return ya.Images[group.FocusImageIndex];
                        }
                    }
                    if (group.ImageIndex >= 0 && group.ImageIndex < ya.Images.Count)
                    {
                        return ya.Images[group.ImageIndex];
                    }
                    if (zi >= 0 && zi < ya.Images.Count)
                    {
                        return ya.Images[zi];
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
	}
	#endregion
}
