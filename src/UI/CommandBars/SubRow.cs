/*
 * Lays out the command bars docked in one row segment of a UIRebar along the row's main axis: X
 * when horizontal, Y when vertical. The row owns a UICommandBarCollection, gets OnBarAdded,
 * OnBarRemoved and Invalidate through ICommandBarOwner, and hooks each bar's Resize and
 * VisibleChanged events. From these it recomputes the cached barsSize and then moves, shrinks or
 * grows bars. Rows are chained through NextRow: a row too short for its bars passes the overflow
 * on through SplitOverflowingBars, and ProcessWidthAndHeight pulls the next row's last bar back
 * while room allows. Refresh takes new bounds from the rebar, passes shifted bounds down the
 * chain, and, like most paths, ends in ProcessWidthAndHeight.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
 

namespace Janus.Windows.UI.CommandBars
{
    internal partial class SubRow : Janus.Windows.UI.CommandBars.ICommandBarOwner
    {
        /// <summary>
        /// The following row in the chain. Height sums thicknesses along it, PullBarFromNextRow
        /// takes bars from its end, and Refresh passes it bounds offset by this row's thickness.
        /// </summary>
        private SubRow nextRow;
        /// <summary>
        /// Set on the next row only while PullBarFromNextRow removes a bar from it, so that row's
        /// OnBarResize and OnBarRemoved skip their own relayout; the pulling row renews positions
        /// itself right after.
        /// </summary>
        private bool suppressBarEvents;
        /// <summary>
        /// Non-null makes this a child row. A child row never runs FullDown, and when it becomes
        /// empty it asks this owner row to re-process rather than removing itself from the rebar's
        /// sub-row list.
        /// </summary>
        private SubRow ownerRow = null;
        private UIRebar ownerRebar = null;
        /// <summary>
        /// Created with this row as its owner; the members in the BarCollection.Owner region below
        /// are the owner callbacks it uses.
        /// </summary>
        private UICommandBarCollection bars = null;
        /// <summary>
        /// Cached sum of GetFullSize over visible bars, refreshed only by CalculateBarsSize.
        /// IsFull, Refresh and GetBarSize read this cached value, so it has to be recalculated
        /// after bars are added, removed, shown or hidden.
        /// </summary>
        private int barsSize = 0;
        private int currentRowIndex = 0;
        /// <summary>
        /// -1 until OnBarRemoved first runs while the collection still holds bars; it then keeps
        /// the removed bar's RowIndex and is not overwritten by later removals.
        /// </summary>
        private int newRowIndex = -1;
        private bool horizontal = true;
        /// <summary>
        /// This row's rectangle in rebar coordinates. Its Width (horizontal) or Height (vertical)
        /// is the length the bars share, and a zero Width or Height makes ProcessWidthAndHeight and
        /// RenewPositions skip positioning.
        /// </summary>
        public Rectangle RowBounds = Rectangle.Empty;
        internal bool layoutLocked = false;
        /// <summary>
        /// Cleared by the row around moves and resizes it makes itself. While it is false,
        /// UpdateBarSize returns at once and IsRowFilled reports true, which is what lets
        /// RenewPositions pack bars during ResizeBarsWidth and ResizeBarsHeight.
        /// </summary>
        private bool layoutEnabled = true;
        /// <summary>
        /// The orientation is copied from the rebar once here; later changes go only through the
        /// Horizontal setter.
        /// </summary>
        internal SubRow(UIRebar rebar, int rowIndex, SubRow rowOwner)
        {

            
            ownerRebar = rebar;
            horizontal = rebar.isHorizontal;
            bars = new UICommandBarCollection( this);
            currentRowIndex = rowIndex;
            ownerRow = rowOwner;
        }
        internal bool IsChildRow { get { return (null != ownerRow); } }

        public UICommandBarCollection BarsCollection
        {
            get { return bars; }
        }

        /// <summary>
        /// Returns the smallest X the bar m may take. In a row that is not full it sums the full
        /// sizes of visible bars ordered before m: those with a smaller dock X, or an equal dock X
        /// and a Location.X left of m, or the same Location.X and a lower GetOrder. Example: bars
        /// of full size 120 and 80 before m give 200.
        /// </summary>
        internal int GetMinLeft(UICommandBar m)
        {
            int result = 0;
            if (!IsFull)
            {
                foreach (UICommandBar com in bars)
                {
                    if ((com.Visible) && (com != m))
                    {
                        if ((com.GetDockLocation().X <= m.GetDockLocation().X))
                        {
                            // A bar sharing m's dock X that sits at or right of m is skipped,
                            // unless both sit at the same X and the bar's order is lower than m's.
                            if ((com.GetDockLocation().X >= m.GetDockLocation().X) && (com.Location.X >= m.Location.X))
                                if ((com.Location.X != m.Location.X) || (com.GetOrder() >= m.GetOrder()))
                                    continue;

                            result += com.GetFullSize();
                        }
                    }
                }
            }
            else
            {
                // In a full row a stretched bar always starts at 0. Otherwise bars before m count
                // only at their minimum size, and bars after m count at full size in spaceArround.
                if (m.IsStretched())
                    return 0;

                result = 0;
                int spaceArround = 0;
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && com != m)
                    {
                        bool before = com.GetDockLocation().X <= m.GetDockLocation().X;
                        if (before && com.GetDockLocation().X >= m.GetDockLocation().X && com.Location.X >= m.Location.X)
                            before = com.Location.X == m.Location.X && com.GetOrder() < m.GetOrder();

                        if (before)
                        {
                            result += com.GetMinSize();
                        }
                        else
                            spaceArround += com.GetFullSize();
                    }
                }

                // The latest left that still leaves room for m and every bar after it. Example:
                // Right 500, bars after m totalling 250, m full size 150 gives 100; if the bars
                // before m need only 60, 100 is returned.
                int lastLeft = RowBounds.Right - spaceArround - m.GetFullSize();
                if (lastLeft > result)
                    return lastLeft;
            }
            return result;
        }

        /// <summary>
        /// Vertical counterpart of GetMinLeft: the same ordering test and the same two cases, with
        /// Y, Location.Y and RowBounds.Bottom in place of X and Right.
        /// </summary>
        internal int GetMinTop(UICommandBar m)
        {
            int result = 0;
            if (!IsFull)
            {
                foreach (UICommandBar com in bars)
                {
                    if ((com.Visible) && (com != m))
                    {
                        if ((com.GetDockLocation().Y <= m.GetDockLocation().Y))
                        {
                            if ((com.GetDockLocation().Y >= m.GetDockLocation().Y) && (com.Location.Y >= m.Location.Y))
                                if ((com.Location.Y != m.Location.Y) || (com.GetOrder() >= m.GetOrder()))
                                    continue;

                            result += com.GetFullSize();
                        }
                    }
                }
            }
            else
            {
                if (m.IsStretched())
                    return 0;

                result = 0;
                int spaceArround = 0;
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && com != m)
                    {
                        bool before = com.GetDockLocation().Y <= m.GetDockLocation().Y;
                        if (before && com.GetDockLocation().Y >= m.GetDockLocation().Y && com.Location.Y >= m.Location.Y)
                            before = com.Location.Y == m.Location.Y && com.GetOrder() < m.GetOrder();

                        if (before)
                        {
                            result += com.GetMinSize();
                        }
                        else
                            spaceArround += com.GetFullSize();
                    }
                }

                // Example: Bottom 400, bars after m totalling 200 and m full size 100 give 100.
                // That is returned only when it exceeds the minimum sizes of the bars before m.
                int lastTop = RowBounds.Bottom - spaceArround - m.GetFullSize();
                if (lastTop > result)
                    return lastTop;
            }
            return result;
        }

        /// <summary>
        /// Hidden bars are checked too. The first bar that reports NeedsLayout ends the loop with
        /// true.
        /// </summary>
        internal bool HasPendingLayout()
        {
            foreach (UICommandBar com in this.BarsCollection)
            {
                if (com.NeedsLayout())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Acts only on a full row, and returns true after changing one bar. First, a non-stretched
        /// bar whose full size exceeds the whole row length is made wrappable and has its bounds
        /// recalculated.
        /// </summary>
        internal bool WrapOverflowingBar()
        {
            if (IsFull)
            {
                int fullWith = RowBounds.Width;
                if (!horizontal)
                    fullWith = RowBounds.Height;

                foreach (UICommandBar c in this.BarsCollection)
                {
                    if (!c.IsStretched() && c.GetFullSize() > fullWith)
                    {
                        c.ResetFullShown();
                        c.Wrappable = InheritableBoolean.True;
                        c.RecalcBounds();
                        return true;
                    }
                }

                // Second, in a row with more than one bar, the first bar not fully shown wins:
                // every bar's full-shown state is reset, then that bar alone is forced to show
                // full.
                if (bars.Count > 1)
                {
                    foreach (UICommandBar c in bars)
                    {
                        if (!c.IsFullShown)
                        {
                            foreach (UICommandBar c1 in bars)
                            {
                                c1.ResetFullShown();
                            }

                            c.forceFullShown = true;
                            c.RowIndex = c.RowIndex;
                            c.ShowFull(true);
                            return true;
                        }
                    }
                }
            }

            return false;
        }	

        public SubRow NextRow
        {
            get { return nextRow; }
            set { nextRow = value; }
        }

        /// <summary>
        /// Full when the first bar is stretched or when the cached barsSize reaches the row length.
        /// Example: width 400 and barsSize 400 is full, 399 is not. A stale barsSize gives a stale
        /// answer.
        /// </summary>
        internal bool IsFull { get { return (bars.Count > 0 && bars[0].IsStretched()) || (horizontal ? (barsSize >= RowBounds.Width) : (barsSize >= RowBounds.Height)); } }

        /// <summary>
        /// Hidden bars add nothing. Stretched bars add their full size like any other bar.
        /// </summary>
        internal void CalculateBarsSize()
        {
            barsSize = 0;

            foreach (UICommandBar c in bars)
            {
                if (c.Visible)
                    barsSize += c.GetFullSize();
            }
        }

        /// <summary>
        /// Returns the largest top the bar may take. In a row that is not full it starts from
        /// Bottom minus the bar's full size and subtracts the full size of each bar that is at or
        /// after it by dock Y and lies lower than it.
        /// </summary>
        internal int GetMaxTop(UICommandBar bar)
        {
            int result = 0;
            if (!IsFull)
            {
                result = RowBounds.Bottom - bar.GetFullSize();
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && com != bar)
                    {
                        if (com.GetDockLocation().Y >= bar.GetDockLocation().Y)
                        {
                            if (com.GetDockLocation().Y >= bar.GetDockLocation().Y)
                                if (com.Location.Y <= bar.Location.Y) continue;

                            result -= com.GetFullSize();
                        }
                    }
                }
            }
            else
            {
                // In a full row, result sums the full sizes of the bars before the bar, and
                // lastHeight is the bar's own minimum plus the minimum sizes of the bars after it;
                // the result is pulled back so that both fit above Bottom.
                int lastHeight = bar.GetMinSize();

                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && com != bar)
                    {
                        bool before = com.GetDockLocation().Y <= bar.GetDockLocation().Y;
                        if (before && com.GetDockLocation().Y >= bar.GetDockLocation().Y)
                            before = com.Location.Y > bar.Location.Y;

                        if (before)
                            result += com.GetFullSize();
                        else
                            lastHeight += com.GetMinSize();
                    }
                }

                // Example: Bottom 300, bars before totalling 250, lastHeight 50 + 80 = 130; 380
                // exceeds 300, so the result becomes 300 − 130 = 170.
                if (result + lastHeight > RowBounds.Bottom)
                    result = RowBounds.Bottom - lastHeight;
            }

            return result;
        }

        /// <summary>
        /// Horizontal counterpart of GetMaxTop. Example for a row that is not full: Right 600, bar
        /// full size 150 and one bar to its right of full size 120 give 600 − 150 − 120 = 330.
        /// </summary>
        internal int GetMaxLeft(UICommandBar bar)
        {
            int result = 0;
            if (!IsFull)
            {
                result = RowBounds.Right - bar.GetFullSize();
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && com != bar)
                    {
                        if (com.GetDockLocation().X >= bar.GetDockLocation().X)
                            if (com.Location.X > bar.Location.X)
                                result -= com.GetFullSize();
                    }
                }
            }
            else
            {
                int lastWidth = bar.GetMinSize();

                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && com != bar)
                    {
                        // In the full case a bar counts as before when its dock X is smaller, or
                        // equal with a Location.X further right, or at the same Location.X with a
                        // lower order.
                        bool before = com.GetDockLocation().X <= bar.GetDockLocation().X;
                        if (before && com.GetDockLocation().X >= bar.GetDockLocation().X && com.Location.X <= bar.Location.X)
                            before = com.Location.X == bar.Location.X && com.GetOrder() < bar.GetOrder();

                        if (before)
                            result += com.GetFullSize();
                        else
                            lastWidth += com.GetMinSize();
                    }
                }

                if (result + lastWidth > RowBounds.Right)
                    result = RowBounds.Right - lastWidth;
            }

            // A negative result, from bars longer than the row, is clamped to 0.
            if (result < 0)
                return 0;
            return result;
        }

        #region Properties

        /// <summary>
        /// Gets the row index.
        /// </summary>
        /// <value>The row index.</value>
        public int RowIndex
        {

            get { return currentRowIndex; }

            set { currentRowIndex = value; }
        }

        /// <summary>
        /// Gets the new row index.
        /// </summary>
        /// <value>The new row index.</value>
        public int NewRowIndex
        {

            get { return newRowIndex; }

            set { newRowIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Rebar line is horizontal.
        /// </summary>
        /// <value><c>true</c> if horizontal; otherwise, <c>false</c>.</value>
        public bool Horizontal
        {

            get { return horizontal; }

            set { horizontal = value; }
        }

        /// <summary>
        /// Determines if any item has RowBreak
        /// </summary>
        public bool HasRowBreakItem
        {

            // Only the surrogateRowBreakItem reference is tested, so the bar's visibility does not
            // matter.
            get
            {
                foreach (UICommandBar item in bars)
                {
                    if (item.surrogateRowBreakItem != null)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets calculated Height regarding the whole row in which this subrow is located.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {

            // Recursive along NextRow, so it gives the thickness of this segment plus every later
            // one. A vertical row stacks sideways, so widths are summed there. Example: three
            // horizontal segments 26 high give 78.
            get
            {
                if (horizontal)
                {
                    if (nextRow != null)
                        return RowBounds.Height + nextRow.Height;
                    else
                        return RowBounds.Height;
                }
                else
                {
                    if (nextRow != null)
                        return RowBounds.Width + nextRow.Height;
                    else
                        return RowBounds.Width;
                }
            }
        }

        /// <summary>
        /// Gets the larger height of all command bars in this subrow. 
        /// </summary>
        /// <value>The height of the larger.</value>
        public int LargerHeight
        {

            // Hidden bars and bars with a floating form are ignored; an empty row gives 0.
            get
            {
                int result = 0;
                foreach (UICommandBar c in this.BarsCollection)
                {
                    if (c.Visible && c.GetFloatingForm() == null && c.rowHeight > result)
                        result = c.rowHeight;
                }

                return result;
            }
        }
        #endregion

        #region ProcessWidthAndHeight

        /// <summary>
        /// The least length the visible bars need when each is at its minimum size.
        /// </summary>
        private int GetBarsMinSize()
        {
            int result = 0;

            foreach (UICommandBar c in bars)
            {
                if (c.Visible)
                    result += c.GetMinSize();
            }

            return result;

        }

        /// <summary>
        /// Adds the minimum size of the next row's last bar, which is the bar PullBarFromNextRow
        /// would take. That bar counts whether or not it is visible.
        /// </summary>
        private int GetBarsMinSizeWithNext()
        {
            int result = 0;

            foreach (UICommandBar c in bars)
            {
                if (c.Visible)
                    result += c.GetMinSize();
            }

            if (nextRow != null && nextRow.BarsCollection.Count > 0)
                result += nextRow.BarsCollection[nextRow.BarsCollection.Count - 1].GetMinSize();

            return result;
        }

        /// <summary>
        /// Moves the next row's last bar to this row, restores its location to its dock location,
        /// packs the bars and processes the row again. Through ProcessWidthAndHeight this repeats
        /// until no further bar fits.
        /// </summary>
        private void PullBarFromNextRow()
        {
            if (nextRow != null)
            {
                if (nextRow.BarsCollection.Count > 0)
                {
                    UICommandBar child = nextRow.BarsCollection[nextRow.BarsCollection.Count - 1];

                    // Suppression stops the next row from running its own relayout while the bar
                    // leaves it; this row re-lays the bar out at once.
                    nextRow.suppressBarEvents = true;
                    nextRow.BarsCollection.Remove(child);
                    nextRow.suppressBarEvents = false;
                    child.Location = child.GetDockLocation();

                    this.BarsCollection.Add(child);
                    RenewPositions();
                    ProcessWidthAndHeight();
                }
                else
                {
                    // An empty next row is unlinked: past a child row the chain continues with its
                    // successor, otherwise it ends here. The rebar then lays all rows out again.
                    if (nextRow.IsChildRow)
                        nextRow = nextRow.nextRow;
                    else
                        nextRow = null;

                    ownerRebar.RecalculateLayout();
                }
            }
        }

        /// <summary>
        /// Processes the width and height of the command bars in this subrow.
        /// </summary>
        public void ProcessWidthAndHeight()
        {
            // With an empty rectangle only the final loop runs, so each bar still gets
            // OnGetMinWidthAndHeight.
            if (RowBounds.Width > 0 && RowBounds.Height > 0)
            {
                // Check if this subRow and the next partnerrow share their bars.
                int wideWidth = GetBarsMinSizeWithNext();
                int controlWidth = GetBarsMinSize();
                if (horizontal)
                {
                    // Room for this row's minimum sizes plus the next row's last bar means a bar
                    // can come back. Example: width 500, own minimum sizes 300, next row's last
                    // bar 150: 450 < 500, so it is pulled and the row processed again.
                    if (RowBounds.Width > wideWidth)
                    {
                        if (nextRow != null)
                        {
                            PullBarFromNextRow();
                            ProcessWidthAndHeight();
                        }
                    }
                    else if (RowBounds.Width < controlWidth)
                    {
                        // The row cannot hold even the minimum sizes, for example width 250
                        // against 300, so overflowing bars are split off.
                        SplitOverflowingBars();
                    }
                }
                else
                {
                    if (RowBounds.Height > wideWidth)
                        PullBarFromNextRow();
                    else if (RowBounds.Height < wideWidth)
                        SplitOverflowingBars();
                }

                // The bars left in the row share its length: they shrink to fit it, or grow back while it has room.
                int spare = horizontal ? RowBounds.Width : RowBounds.Height;
                // spare is the row length minus the current lengths of the visible bars. Example:
                // width 500 and bars of 200 and 250 leave 50, which lets not-fully-shown bars grow
                // by up to 50 in total; a negative value shrinks bars instead.
                foreach (UICommandBar c in bars)
                {
                    if (c.Visible)
                        spare -= horizontal ? c.Width : c.Height;
                }
                if (spare != 0)
                {
                    if (horizontal)
                        ResizeBarsWidth(spare);
                    else
                        ResizeBarsHeight(spare);
                    // A row that has space left lets bars move back toward their dock positions.
                    if (!IsFull)
                        FullDown(true);
                }
            }

            foreach (UICommandBar c in this.BarsCollection)
            {
                c.OnGetMinWidthAndHeight();
            }
        }

        /// <summary>
        /// Spreads a length change over the bars in the order SortedHorzVert returns, touching only
        /// visible bars that belong to this row. Layout is disabled meanwhile, so the bars' Resize
        /// handlers return early.
        /// </summary>
        private void ResizeBarsWidth(int overlap)
        {
            layoutEnabled = false;

            int barLastXY = 0;
            ArrayList all = bars.SortedHorzVert(horizontal, false);

            // A shortfall is taken from the first bars onward: each shrinks no further than its
            // minimum size, and the rest carries on to the next bar. Example: −60, first bar 120
            // with minimum 90 becomes 90 with −30 left; next bar 200 becomes 170 and the loop
            // stops.
            if (overlap < 0)
            {
                foreach (UICommandBar c in all)
                {
                    if (c.Visible && c.GetSubRow() == this)
                    {
                        barLastXY = c.Width + overlap;
                        if (barLastXY < c.GetMinSize())
                        {
                            overlap += c.Width - c.GetMinSize();

                            c.Width = c.GetMinSize();
                        }
                        else
                        {
                            c.Width = barLastXY;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Surplus goes to the last bars first, and only to bars not fully shown, each up
                // to its full size. Example: +50, last bar 100 of 130 takes 30; the one before, 80
                // of 200, becomes 100.
                for (int i = all.Count - 1; i >= 0; i--)
                {
                    UICommandBar c = (UICommandBar)all[i];
                    if (c.Visible && c.GetSubRow() == this && !c.IsFullShown)
                    {
                        barLastXY = c.Width + overlap;
                        if (barLastXY > c.GetFullSize())
                        {
                            overlap -= c.GetFullSize() - c.Width;

                            c.Width = c.GetFullSize();
                        }
                        else
                        {
                            c.Width = barLastXY;
                            break;
                        }
                    }
                }
            }

            // Lengths changed, so a full row is packed again. This works because IsRowFilled
            // reports true while layout is disabled.
            if (IsFull)
                RenewPositions();

            layoutEnabled = true;
        }

        /// <summary>
        /// Vertical counterpart of ResizeBarsWidth: shrinks from the first bars or grows from the
        /// last, on Height instead of Width.
        /// </summary>
        private void ResizeBarsHeight(int overlap)
        {
            layoutEnabled = false;

            int barLastXY = 0;
            ArrayList all = bars.SortedHorzVert(horizontal, false);

            if (overlap < 0)
            {
                foreach (UICommandBar c in all)
                {
                    if (c.Visible && c.GetSubRow() == this)
                    {
                        barLastXY = c.Height + overlap;
                        if (barLastXY < c.GetMinSize())
                        {
                            overlap += c.Height - c.GetMinSize();

                            c.Height = c.GetMinSize();
                        }
                        else
                        {
                            c.Height = barLastXY;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = all.Count - 1; i >= 0; i--)
                {
                    UICommandBar c = (UICommandBar)all[i];
                    if (c.Visible && c.GetSubRow() == this && !c.IsFullShown)
                    {
                        barLastXY = c.Height + overlap;
                        if (barLastXY > c.GetFullSize())
                        {
                            overlap -= c.GetFullSize() - c.Height;

                            c.Height = c.GetFullSize();
                        }
                        else
                        {
                            c.Height = barLastXY;
                            break;
                        }
                    }
                }
            }

            if (IsFull)
                RenewPositions();

            layoutEnabled = true;
        }

        /// <summary>
        /// Renews the left/top positions of all command bars in this subrow.
        /// </summary>
        public void RenewPositions()
        {
            // Nothing is packed while the bars leave part of the row empty, unless layout is
            // disabled, and nothing is packed when the rectangle is empty.
            if (!IsRowFilled())
                return;

            ArrayList all = bars.SortedHorzVert(horizontal, false);
            int xy = 0;

            if (RowBounds.Width == 0 || RowBounds.Height == 0)
                return;

            // Places visible bars end to end from 0 in sorted order. Each bar starts where the
            // previous one ends, and SetLeft or SetTop is called only for a bar that is not
            // already there. Example: widths 120 and 200 give lefts 0 and 120.
            foreach (UICommandBar c in all)
            {
                if (c.Visible)
                {
                    if (horizontal)
                    {
                        if (c.Left != xy)
                            c.SetLeft(xy);

                        xy = c.Right;
                    }
                    else
                    {
                        if (c.Top != xy)
                            c.SetTop(xy);

                        xy = c.Bottom;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Takes the row's new rectangle from the rebar. Nothing happens without an outer control,
        /// while its MDI parent is minimized, or when the rectangle has not changed.
        /// </summary>
        public void Refresh(Rectangle r)
        {
            if (ownerRebar.outerControl == null)
                return;

            if (ownerRebar.outerControl.GetMdiParent() != null
				&& ownerRebar.outerControl.GetMdiParent().WindowState == FormWindowState.Minimized)
				return;

            if (r != RowBounds)
            {
                Rectangle oldR = RowBounds;

                RowBounds = r;

                if (nextRow != null)
                {

                    // The next segment gets the same rectangle, moved by this row's thickness:
                    // down for a horizontal row, right for a vertical one.
                    Rectangle nextRec = r;
                    if (horizontal)
                        nextRec.Y += RowBounds.Height;
                    else
                        nextRec.X += RowBounds.Width;

                    nextRow.Refresh(nextRec);
                }


                // overlap is how much of the length change affects the bars. Example: old width
                // 600, barsSize 450, new width 400 gives −50, because only the shrink below 450
                // eats into bars. Old 400 to new 350 gives −50, and growing from 400 to 500 gives
                // +100.
                int overlap = 0;
                if (horizontal)
                {
                    if (r.Width < oldR.Width)
                    {
                        if (oldR.Width > barsSize)
                            overlap = r.Width - barsSize;
                        else
                            overlap = r.Width - oldR.Width;
                    }
                    else
                        overlap = r.Width - oldR.Width;
                }
                else
                {
                    if (r.Height < oldR.Height)
                    {
                        if (oldR.Height > barsSize)
                            overlap = r.Height - barsSize;
                        else
                            overlap = r.Height - oldR.Height;
                    }
                    else
                        overlap = r.Height - oldR.Height;
                }


                // Stretched bars take the whole rectangle; the others are aligned to the row's top
                // (horizontal) or left edge.
                foreach (UICommandBar c in bars)
                {
                    if (c.IsStretched())
                        c.Bounds = r;
                    else if (horizontal)
                        c.Top = RowBounds.Top;
                    else
                        c.Left = RowBounds.Left;
                }


                // A full row absorbs the change by resizing bars. A row with space lets bars
                // return toward their dock positions, probing ahead only when the row grew.
                if (overlap != 0)
                {
                    CalculateBarsSize();
                    if (IsFull)
                    {
                        if (horizontal)
                            ResizeBarsWidth(overlap);
                        else
                            ResizeBarsHeight(overlap);
                    }
                    else
                        FullDown(overlap > 0);
                }

                ProcessWidthAndHeight();
            }
        }

        /// <summary>
        /// Unlike GetBarsMinSize, this counts hidden bars as well.
        /// </summary>
        private int GetTotalMinSize()
        {
            int result = 0;

            foreach (UICommandBar c in bars)
            {
                result += c.GetMinSize();
            }

            return result;
        }

        /// <summary>
        /// A bar just shown has its bounds recalculated first. barsSize is then refreshed before
        /// FullDown, the rebar layout, and the arrange step that pushes bars away from the shown
        /// bar.
        /// </summary>
        private void OnBarVisibleChanged(object sender, EventArgs e)
        {
            UICommandBar c = (UICommandBar)sender;
            if (c.Visible)
                c.RecalcBounds();

            CalculateBarsSize();
            FullDown(true);

            ownerRebar.RecalculateLayout();

            if (c.Visible)
            {
                if (Horizontal)
                    ArrangeHorizontal(c, 0);
                else
                    ArrangeVertical(c, 0);
            }

            if (IsFull)
                RenewPositions();

            ProcessWidthAndHeight();
        }

        /// <summary>
        /// The command manager's lock overrides the row's own layoutLocked flag.
        /// </summary>
        internal bool IsLayoutLocked { get { if (null != ownerRebar && null != ownerRebar.CommandManager && ownerRebar.CommandManager.isLayoutLocked) { return true; } return layoutLocked; } }


        internal bool LayoutEnabled
        {
            // Layout needs both the row's flag and, when a rebar exists, the rebar's
            // IsLayoutEnabled.
            get { return (true == layoutEnabled && (null == ownerRebar || ownerRebar.IsLayoutEnabled())); }
            set { layoutEnabled = value; }
        }

        /// <summary>
        /// Skipped while suppressBarEvents is set by a row pulling a bar out of this one.
        /// </summary>
        private void OnBarResize(object sender, EventArgs e)
        {
            if (this.suppressBarEvents == false)
                UpdateBarSize(sender as UICommandBar);
        }

        /// <summary>
        /// Reacts to a bar's size change. It returns at once while layout is disabled or the row
        /// has no bars.
        /// </summary>
        internal void UpdateBarSize(UICommandBar c)
        {
            if (!LayoutEnabled || bars.Count == 0)
                return;

            CalculateBarsSize();

            if (horizontal)
            {
                // A single bar or a thicker bar sets the row's thickness, and the rebar is told so
                // it can size this row.
                if (bars.Count == 1 || RowBounds.Height < c.Height)
                {
                    RowBounds.Height = c.Height;
                    ownerRebar.UpdateSubRowSize(this);
                }
                // GetBarSize can give the bar more than its current length, for example the room
                // left by fully shown neighbours; if so only the length is set, and the
                // positioning below is skipped.
                int tmpwidth = GetBarSize(c);
                if (tmpwidth > c.Width)
                {
                    c.Width = tmpwidth;
                    return;
                }
                else if (!IsLayoutLocked && RowBounds.Width > 0)
                {
                    // In a full row a bar sticking out past the right edge is pulled back inside,
                    // otherwise the row is packed; in a row with space the bar's current left is
                    // passed through SetLeft again.
                    if (IsFull)
                    {
                        if (c.Left + c.Width > RowBounds.Right)
                            c.SetLeft(RowBounds.Right - c.Width);
                        else
                            RenewPositions();
                    }
                    else
                        c.SetLeft(c.Left);
                }
            }
            else
            {
                if (bars.Count == 1 || RowBounds.Width < c.Width)
                {
                    RowBounds.Width = c.Width;
                    ownerRebar.UpdateSubRowSize(this);
                }
                // Same steps for a vertical row. The bottom limit here is RowBounds.Bottom − 1.
                int tmpHeight = GetBarSize(c);
                if (tmpHeight > c.Height)
                {
                    c.Height = tmpHeight;
                    return;
                }
                else if (!IsLayoutLocked && RowBounds.Height > 0)
                {
                    if (IsFull)
                    {
                        if (c.Top + c.Height > RowBounds.Bottom - 1)
                            c.SetTop(RowBounds.Bottom - 1 - c.Height);
                        else
                            RenewPositions();
                    }
                    else
                        c.SetTop(c.Top);
                }
            }

            ProcessWidthAndHeight();
        }

        /// <summary>
        /// Compares the total current length of the visible bars with the row length. While layout
        /// is disabled it reports true, so callers go on positioning.
        /// </summary>
        private bool IsRowFilled()
        {
            if (LayoutEnabled == false)
                return true;


            if (horizontal)
            {
                int totalWidth = 0;
                foreach (UICommandBar c in bars)
                {
                    if (c.Visible)
                        totalWidth += c.Width;
                }
                return totalWidth >= RowBounds.Width;

            }
            else
            {
                int totalHeight = 0;
                foreach (UICommandBar c in bars)
                {
                    if (c.Visible)
                        totalHeight += c.Height;
                }
                return totalHeight >= RowBounds.Height;
            }

        }

        /// <summary>
        /// In a row that is not full the whole length is available. In a full row, bars with a dock
        /// X at or after c's give two values: the nearest Left among those starting right of c, and
        /// the row length minus their total width. The larger one is returned.
        /// </summary>
        internal int GetAvailableSize(UICommandBar c)
        {
            if (horizontal)
            {
                int result = RowBounds.Width;
                if (!IsFull)
                    return result;

                int lastSize = 0;
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && c != com)
                    {
                        if (com.GetDockLocation().X >= c.GetDockLocation().X)
                        {
                            if (com.Left < result && c.Left < com.Left)
                                result = com.Left;

                            lastSize += com.Width;
                        }
                    }
                }

                // Example: width 600, later bars of 100 and 150 give 350; if the nearest such bar
                // starts at 400, 400 is returned.
                if (RowBounds.Width - lastSize > result)
                    return RowBounds.Width - lastSize;

                return result;
            }
            else
            {
                int result = RowBounds.Height;
                if (!IsFull)
                    return result;

                int lastSize = 0;
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && c != com)
                    {
                        if (com.GetDockLocation().Y >= c.GetDockLocation().Y)
                        {
                            if (com.Top < result && c.Top < com.Top)
                                result = com.Top;

                            lastSize += com.Height;
                        }
                    }
                }

                if (RowBounds.Height - lastSize > result)
                    return RowBounds.Height - lastSize;

                return result;
            }
        }

        /// <summary>
        /// Returns the length c should get, never less than its minimum size. r is the row length
        /// minus the lengths of the other fully shown bars, and t is the total full size of the
        /// other visible bars.
        /// </summary>
        internal int GetBarSize(UICommandBar c)
        {
            int fullSize = c.GetMinSize();

            if (horizontal)
            {
                int r = RowBounds.Width;
                bool bFirstBar = true;
                int t = 0;
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && c != com)
                    {
                        // bFirstBar stays true only if every other visible bar is fully shown.
                        if (!com.IsFullShown)
                            bFirstBar = false;
                        else
                            r -= com.Width;

                        t += com.GetFullSize();
                    }
                }

                // Only a row whose barsSize reaches its length gives more than the minimum.
                // Example: width 500, barsSize 500, others fully shown at 150 and 100 give r =
                // 250, returned when c's minimum is below it.
                if (barsSize >= RowBounds.Width)
                {
                    if (bFirstBar && barsSize == RowBounds.Width)
                    {
                        if (r > fullSize)
                            return r;
                    }
                    else
                    {
                        if (RowBounds.Width - t > fullSize)
                            return RowBounds.Width - t;
                    }
                }
            }
            else
            {
                int r = RowBounds.Height;
                bool bFirstBar = true;
                int t = 0;
                foreach (UICommandBar com in bars)
                {
                    if (com.Visible && c != com)
                    {
                        if (!com.IsFullShown)
                            bFirstBar = false;
                        else
                            r -= com.Height;

                        t += com.GetFullSize();
                    }
                }

                if (barsSize >= RowBounds.Height)
                {
                    if (bFirstBar && barsSize == RowBounds.Height)
                    {
                        if (r > fullSize)
                            return r;
                    }
                    else
                    {
                        if (RowBounds.Height - t > fullSize)
                            return RowBounds.Height - t;
                    }
                }
            }

            // A row with room, or no larger candidate, leaves c at its minimum size.
            return fullSize;
        }

        /// <summary>
        /// Neither a stretched bar nor any bar in a row whose first bar is stretched can be
        /// resized.
        /// </summary>
        internal bool CanResize(UICommandBar c)
        {
            if (c.IsStretched())
                return false;

            if (bars.Count > 0 && bars[0].IsStretched())
                return false;

            return true;
        }


        /// <summary>
        /// Moves the row's other visible bars around singleBar after it changed by offset. A bar
        /// overlapping singleBar is pushed to the side its dock X gives, and the method returns
        /// after that one bar.
        /// </summary>
        internal void ArrangeHorizontal(UICommandBar singleBar, int offset)
        {
            ArrayList all = bars.SortedHorzVert(horizontal, false);
            foreach (UICommandBar com in all)
            {
                if (com.Visible && com.GetSubRow() == this && com != singleBar)
                {
                    if (offset < 0)
                    {
                        // 1. OK
                        Rectangle barRec = Rectangle.Intersect(com.Bounds, singleBar.Bounds);
                        if (barRec.Width > 0 && barRec.Height > 0)
                        {
                            layoutEnabled = false;
                            if (com.GetDockLocation().X <= singleBar.GetDockLocation().X)
                                com.SetLeft(singleBar.Left - com.Width);
                            else
                                com.SetLeft(singleBar.Right);
                            layoutEnabled = true;

                            if (IsFull)
                                RenewPositions();

                            return;
                        }

                        // 2. Process the collided bar
                        if (!IsRowFilled())
                        {
                            // With a negative offset, a bar pushed right of its dock X moves back
                            // by the offset, but not left of its dock X. Example: X 200, dock 150,
                            // offset −30 gives 170. If singleBar docks earlier, the bar also stays
                            // at or right of singleBar's right edge.
                            if (com.GetDockLocation().X < com.Location.X)
                            {
                                int newLeft = com.Location.X + offset;
                                if (newLeft < com.GetDockLocation().X)
                                    newLeft = com.GetDockLocation().X;

                                if (newLeft < singleBar.Right)
                                {
                                    if (singleBar.GetDockLocation().X < com.GetDockLocation().X)
                                        newLeft = singleBar.Right;
                                }

                                layoutEnabled = false;
                                com.SetLeft(newLeft);
                                layoutEnabled = true;

                            }
                            else if (!com.IsFullShown)
                            {
                                // A bar at or left of its dock X that is not fully shown grows
                                // instead, by −offset up to its full size. Its neighbours are
                                // arranged around it recursively, and the gain is added to offset
                                // so later bars get less.
                                int newWidth = com.Width - offset;
                                if (newWidth > com.GetFullSize())
                                    newWidth = com.GetFullSize();

                                if (com.Width < newWidth)
                                {
                                    int extraWidth = newWidth - com.Width;
                                    com.Width = newWidth;
                                    ArrangeHorizontal(com, extraWidth);
                                    offset += extraWidth;
                                }
                            }
                        }
                    }
                    else
                    {
                        // 1. OK
                        Rectangle barRec = Rectangle.Intersect(com.Bounds, singleBar.Bounds);
                        if (barRec.Width > 0 && barRec.Height > 0)
                        {
                            layoutEnabled = false;
                            // For a non-negative offset a bar docked before singleBar is placed in
                            // front of it only if singleBar is not at the left edge; otherwise it
                            // goes after singleBar.
                            if (com.GetDockLocation().X <= singleBar.GetDockLocation().X && singleBar.Left > 0)
                                com.SetLeft(singleBar.Left - com.Width);
                            else
                                com.SetLeft(singleBar.Right);
                            layoutEnabled = true;
                            return;
                        }

                        // 2. Process the collided bar
                        if (!IsRowFilled() && offset > 0)
                        {
                            // A bar left of its dock X moves right toward it when fully shown,
                            // capped at the dock X; when not fully shown it grows instead. Each
                            // gain is taken off offset, so the total given out never exceeds the
                            // original offset.
                            if (com.GetDockLocation().X > com.Location.X)
                            {
                                if (com.IsFullShown)
                                {
                                    int newLeft = com.Location.X + offset;
                                    if (newLeft > com.GetDockLocation().X)
                                        newLeft = com.GetDockLocation().X;

                                    layoutEnabled = false;
                                    com.SetLeft(newLeft);
                                    layoutEnabled = true;
                                }
                                else
                                {
                                    int newWidth = com.Width + offset;
                                    if (newWidth > com.GetFullSize())
                                        newWidth = com.GetFullSize();

                                    if (com.Width < newWidth)
                                    {
                                        int extraWidth = newWidth - com.Width;
                                        com.Width = newWidth;
                                        ArrangeHorizontal(com, extraWidth);
                                        offset -= extraWidth;
                                    }
                                }
                            }
                            else if (!com.IsFullShown)
                            {
                                int newWidth = com.Width + offset;
                                if (newWidth > com.GetFullSize())
                                    newWidth = com.GetFullSize();

                                if (com.Width < newWidth)
                                {
                                    int extraWidth = newWidth - com.Width;
                                    com.Width = newWidth;
                                    ArrangeHorizontal(com, extraWidth);
                                    offset -= extraWidth;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Vertical counterpart of ArrangeHorizontal, with Top, Bottom, Height and dock Y in place
        /// of Left, Right, Width and dock X.
        /// </summary>
        internal void ArrangeVertical(UICommandBar singleBar, int offset)
        {
            ArrayList all = bars.SortedHorzVert(horizontal, false);
            foreach (UICommandBar com in all)
            {
                if (com.Visible && com.GetSubRow() == this && com != singleBar)
                {
                    if (offset < 0)
                    {
                        // 1. OK
                        Rectangle barRec = Rectangle.Intersect(com.Bounds, singleBar.Bounds);
                        if (barRec.Width > 0 && barRec.Height > 0)
                        {
                            layoutEnabled = false;
                            if (com.GetDockLocation().Y <= singleBar.GetDockLocation().Y)
                                com.SetTop(singleBar.Top - com.Height);
                            else
                                com.SetTop(singleBar.Bottom);

                            layoutEnabled = true;

                            if (IsFull)
                                RenewPositions();

                            return;
                        }

                        // 2. Process the collided bar
                        if (!IsRowFilled())
                        {
                            if (com.GetDockLocation().Y < com.Location.Y)
                            {
                                int newTop = com.Location.Y + offset;
                                if (newTop < com.GetDockLocation().Y)
                                    newTop = com.GetDockLocation().Y;

                                if (newTop < singleBar.Bottom)
                                {
                                    if (singleBar.GetDockLocation().Y < com.GetDockLocation().Y)
                                        newTop = singleBar.Bottom;
                                }

                                layoutEnabled = false;
                                com.SetTop(newTop);
                                layoutEnabled = true;
                            }
                            else if (!com.IsFullShown)
                            {
                                int newHeight = com.Height - offset;
                                if (newHeight > com.GetFullSize())
                                    newHeight = com.GetFullSize();

                                if (com.Height < newHeight)
                                {
                                    int extraHeight = newHeight - com.Height;
                                    com.Height = newHeight;
                                    ArrangeVertical(com, extraHeight);
                                    offset += extraHeight;
                                }
                            }
                        }
                    }
                    else
                    {
                        // 1. OK
                        Rectangle barRec = Rectangle.Intersect(com.Bounds, singleBar.Bounds);
                        if (barRec.Width > 0 && barRec.Height > 0)
                        {
                            layoutEnabled = false;
                            if (com.GetDockLocation().Y <= singleBar.GetDockLocation().Y && singleBar.Top > 0)
                                com.SetTop(singleBar.Top - com.Height);
                            else
                                com.SetTop(singleBar.Bottom);

                            layoutEnabled = true;
                            return;
                        }

                        // 2. Process the collided bar
                        if (!IsRowFilled() && offset > 0)
                        {
                            if (com.GetDockLocation().Y > com.Location.Y)
                            {
                                if (com.IsFullShown)
                                {
                                    int newTop = com.Location.Y + offset;
                                    if (newTop > com.GetDockLocation().Y)
                                        newTop = com.GetDockLocation().Y;

                                    layoutEnabled = false;
                                    com.SetTop(newTop);
                                    layoutEnabled = true;
                                }
                                else
                                {
                                    int newHeight = com.Height + offset;
                                    if (newHeight > com.GetFullSize())
                                        newHeight = com.GetFullSize();

                                    if (com.Height < newHeight)
                                    {
                                        int extraHeight = newHeight - com.Height;
                                        com.Height = newHeight;
                                        ArrangeVertical(com, extraHeight);
                                        offset -= extraHeight;
                                    }
                                }
                            }
                            else if (!com.IsFullShown)
                            {
                                int newHeight = com.Height + offset;
                                if (newHeight > com.GetFullSize())
                                    newHeight = com.GetFullSize();

                                if (com.Height < newHeight)
                                {
                                    int extraHeight = newHeight - com.Height;
                                    com.Height = newHeight;
                                    ArrangeVertical(com, extraHeight);
                                    offset -= extraHeight;
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starting from p, moves past each other bar that sits exactly at p.X and has RowIndex
        /// equal to cb's initialRowIndex, flushing its pending ShowFull first so its Right is
        /// final. Each match restarts the scan from that bar's right edge; p.Y is kept.
        /// </summary>
        private Point FindFreeLocation(UICommandBar cb, Point p) // i.e. p==cb.Location
        {
            foreach (UICommandBar com in this.BarsCollection)
            {
                if (com != cb)
                {
                    if ((com.Location.X == p.X) && (com.RowIndex == cb.initialRowIndex))
                    {
                        // Process IsFullShown
                        if (com.pendingShowFull)
                            com.ShowFull(true);

                        p = new Point(com.Right, p.Y);
                        return FindFreeLocation(cb, p);
                    }
                }
            } // foreach (UICommandBar com in this.BarsCollection)

            return p;
        }

        #region BarCollection.Owner members

        /// <summary>
        /// Also true when the row has no rebar.
        /// </summary>
        bool Janus.Windows.UI.CommandBars.ICommandBarOwner.IsInitializing
        {
            get
            {
                return (ownerRebar == null || ownerRebar.isInitializing);
            }
        }

        /// <summary>
        /// Sets up a bar the collection has just taken in: placement, event handlers, dock location
        /// and bounds. isAddingToRow stays set while this runs.
        /// </summary>
        void Janus.Windows.UI.CommandBars.ICommandBarOwner.OnBarAdded(UICommandBar commandBar)
        {
            // Deactive handler
            commandBar.isAddingToRow = true;
            // The bar is given this row before ShowFull, so the full-size display is computed with
            // this row as its owner.
            if (commandBar.pendingShowFull)
            {
                commandBar.SetSubRow(this);
                commandBar.ShowFull(true);
            }

            if (horizontal)
            {
                // Process overflow
                int fullSize = GetBarsMinSize();
                // If the row cannot hold even the minimum sizes, overflowing bars are moved to the
                // partner row. When the new bar itself was moved, only this row's remaining bars
                // are re-packed and the rest of the setup is skipped; a bar that stays is set up
                // here as usual.
                if (RowBounds.Width > 0 && RowBounds.Width < fullSize)
                {
                    SplitOverflowingBars();

                    if (!this.BarsCollection.Contains(commandBar))
                    {
                        CalculateBarsSize();
                        if (IsFull)
                            RenewPositions();
                        return;
                    }
                }

                // The bar is aligned to the row's top edge. The first bar, or a bar thicker than
                // the row, makes the rebar lay all rows out again.
                commandBar.Top = RowBounds.Top;
                if (bars.Count == 1 || RowBounds.Height < commandBar.Height)
                    ownerRebar.RecalculateLayout();
            }
            else
            {
                commandBar.Left = RowBounds.Left;
                if (bars.Count == 1 || RowBounds.Width < commandBar.Width)
                    ownerRebar.RecalculateLayout();
            }

            // Set parent
            commandBar.SetSubRow(this);

            // Install handlers
            commandBar.Resize += new EventHandler(this.OnBarResize);
            // Each added bar gets both handlers; OnBarRemoved detaches them.
            commandBar.VisibleChanged += new EventHandler(this.OnBarVisibleChanged);

            // Set margins for all
            CalculateBarsSize();

            // Fix Mouse hole
            if (bars.Count > 1)
            {
                // A bar arriving at X 0 while other bars take room before it gets a dock X and
                // left one past the dock X of the last bar in sorted order, skipping itself.
                // Example: last dock X 240 gives 241.
                if (horizontal)
                {
                    int availWidth = GetMinLeft(commandBar);
                    if (0 == commandBar.Location.X && availWidth > 0)
                    {
                        ArrayList all = bars.SortedHorzVert(horizontal, false);
                        if (all.Count > 0)
                        {
                            UICommandBar last = (UICommandBar)all[all.Count - 1];
                            if (last == commandBar && all.Count > 1)
                                last = (UICommandBar)all[all.Count - 2];

                            int newX = last.GetDockLocation().X + 1;
                            commandBar.SetDockLocation(new Point(newX, commandBar.GetDockLocation().Y));
                            commandBar.SetLeft(newX);
                        }
                    }
                }
                else
                {
                    int availHeight = GetMinTop(commandBar);
                    if (0 == commandBar.Location.Y && availHeight > 0)
                    {

                        ArrayList all = bars.SortedHorzVert(horizontal, false);
                        if (all.Count > 0)
                        {
                            UICommandBar last = (UICommandBar)all[all.Count - 1];
                            if (last == commandBar && all.Count > 1)
                                last = (UICommandBar)all[all.Count - 2];

                            int newY = last.GetDockLocation().Y + 1;
                            commandBar.SetDockLocation(new Point(commandBar.GetDockLocation().X, newY));
                            commandBar.SetTop(newY);
                        }
                    }
                }
            }

            // Runs only when the outer control has no division layout, and only for a bar left at
            // X 0 (horizontal) or Y 0 (vertical).
            if (ownerRebar != null && ownerRebar.outerControl != null && ownerRebar.outerControl.GetDivisionLayout() == null)
            {
                if (horizontal)
                {
                    // Calc location of the new bar.
                    if (0 == commandBar.Location.X)
                    {
                        // One pass in collection order: each bar at the current X from the bar's
                        // initial row pushes the location to that bar's right edge.
                        Point fullLocation = commandBar.Location;
                        foreach (UICommandBar com in this.BarsCollection)
                        {
                            if (com != commandBar)
                            {
                                if ((com.Location.X == fullLocation.X) && (com.RowIndex == commandBar.initialRowIndex))
                                {
                                    // Process IsFullShown
                                    if (com.pendingShowFull)
                                        com.ShowFull(true);

                                    fullLocation = new Point(com.Right, fullLocation.Y);
                                }
                            }
                        } // foreach (UICommandBar com in this.BarsCollection)

                        commandBar.Location = fullLocation;
                    }

                }
                else
                {
                    // Calc location of the new bar.
                    if (0 == commandBar.Location.Y)
                    {
                        // The vertical branch checks no position or row index: the location ends
                        // at the bottom of the last other bar in collection order.
                        Point fullLocation = commandBar.Location;
                        foreach (UICommandBar com in this.BarsCollection)
                        {
                            if (com != commandBar)
                            {
                                // Process IsFullShown
                                if (com.pendingShowFull)
                                    com.ShowFull(true);

                                fullLocation = new Point(fullLocation.X, com.Bottom);
                            }
                        } // foreach (UICommandBar com in this.BarsCollection)

                        commandBar.Location = fullLocation;
                    }
                }

                // Validates bar location
                commandBar.SetDockLocation(commandBar.Location);
            }

            // If bar is larger than row.
            if (this.IsFull)
                RenewPositions();


            // Recalc command's bounds on new row
            commandBar.RecalcBounds();

            // Restore Initialization flag.
            commandBar.isAddingToRow = false;

            // Last step: the row is checked for bars to pull from or split to the next row.
            ProcessWidthAndHeight();
        }

        /// <summary>
        /// Cleans up after a bar leaves: clears its row, detaches the handlers and refreshes
        /// barsSize.
        /// </summary>
        void Janus.Windows.UI.CommandBars.ICommandBarOwner.OnBarRemoved(UICommandBar commandBar)
        {
            if (newRowIndex == -1 && bars.Count > 0)
                this.NewRowIndex = commandBar.RowIndex;

            // Set parent
            commandBar.SetSubRow(null);


            // Remove Handlers
            commandBar.Resize -= new EventHandler(this.OnBarResize);
            commandBar.VisibleChanged -= new EventHandler(this.OnBarVisibleChanged);

            CalculateBarsSize();

            // An empty top-level row removes itself from the rebar's sub-rows. An empty child row
            // instead asks its owner row to re-process, unless a pull is under way.
            if (bars.Count == 0)
            {
                if (this.IsChildRow == false)
                    // If empty then remove SubRow
                    ownerRebar.GetSubRows().Remove(this);
                else
                {
                    if (this.suppressBarEvents == false)
                    {
                        ownerRow.ProcessWidthAndHeight();
                    }
                }
            }
            else
                FullDown(true);	// Jump step and check all the row for full


            // Update XY position
            if (this.suppressBarEvents == false)
            {
                // Skipped during a pull, because PullBarFromNextRow renews and re-processes the
                // receiving row itself.
                ownerRebar.RecalculateLayout();
                ProcessWidthAndHeight();
            }
        }

        /// <summary>
        /// barsSize is refreshed first because the rebar layout and ProcessWidthAndHeight both go
        /// through IsFull.
        /// </summary>
        void Janus.Windows.UI.CommandBars.ICommandBarOwner.Invalidate()
        {
            CalculateBarsSize();
            ownerRebar.RecalculateLayout();
            ProcessWidthAndHeight();
        }

        #endregion

        /// <summary>
        /// Moves bars back to their dock positions where the spot next to them is free; child rows
        /// never do this. Only visible bars of this row that CanReturnToDock are considered.
        /// </summary>
        internal void FullDown(bool decideXY)	// Full Down
        {
            if (this.IsChildRow == true)
                return;

            ArrayList all = bars.SortedHorzVert(horizontal, false);
            foreach (UICommandBar com in all)
            {
                if (com.Visible && com.GetSubRow() == this && com.CanReturnToDock())
                {
                    if (horizontal)
                    {
                        // With decideXY, a bar left of its dock X probes just past its right edge,
                        // the direction it will move; otherwise it probes just left of its left
                        // edge.
                        if (true == this.IsPositionFree(com, decideXY && com.GetDockLocation().X > com.Location.X))
                            com.SetLeft(com.GetDockLocation().X);

                    }
                    else
                    {
                        if (true == this.IsPositionFree(com, decideXY && com.GetDockLocation().Y > com.Location.Y))
                            com.SetTop(com.GetDockLocation().Y);

                    }
                }
            }
        }

        /// <summary>
        /// Builds one probe point one pixel outside c: left of it, or right of it when decideXY is
        /// set (above or below when vertical). Rectangle.Contains excludes the right and bottom
        /// edges, so c itself never matches.
        /// </summary>
        private bool IsPositionFree(UICommandBar c, bool decideXY)
        {
            int scanningY, scanningX;
            if (horizontal)
            {
                // Example: bounds X 100 to 220 with decideXY probes (221, Y); without it, (99, Y).
                scanningY = c.Bounds.Y;
                scanningX = c.Bounds.X - 1;
                if (decideXY)
                    scanningX = c.Bounds.Right + 1;
            }
            else
            {
                scanningY = c.Bounds.Y - 1;
                scanningX = c.Bounds.X;
                if (decideXY)
                    scanningY = c.Bounds.Bottom + 1;
            }

            // The spot is taken when any visible bar's bounds contain the probe point.
            foreach (UICommandBar com in bars)
            {
                if (com.Visible)
                {
                    if (com.Bounds.Contains(scanningX, scanningY))
                        return false;

                }
            }
            return true;
        }

        UICommandManager Janus.Windows.UI.CommandBars.ICommandBarOwner.GetCommandManagerOwner()
        {
            // Dereferences ownerRebar without a null check, so it needs a row created with a
            // rebar.
            return ownerRebar.CommandManager;
        }
    }
}
