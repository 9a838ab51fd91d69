using System.Collections;
using System.Drawing;

namespace Janus.Windows.UI.CommandBars
{
    internal partial class SubRow
    {
        /// <summary>
        /// Gets the rebar of the row.
        /// </summary>
        internal UIRebar a()
        {
            return ownerRebar;
        }

        /// <summary>
        /// Moves the last bars of the row, in their sorted order, to the partner row until the minimum sizes of the
        /// bars left fit the row; a partner (child) row is made when there is none.
        /// </summary>
        private void SplitOverflowingBars()
        {
            int length = horizontal ? RowBounds.Width : RowBounds.Height;
            bool moved = false;
            while (bars.Count > 1 && GetBarsMinSize() > length)
            {
                ArrayList all = bars.SortedHorzVert(horizontal, false);
                UICommandBar last = (UICommandBar)all[all.Count - 1];
                if (nextRow == null)
                {
                    nextRow = new SubRow(ownerRebar, currentRowIndex, this);
                    Rectangle partnerBounds = RowBounds;
                    if (horizontal)
                        partnerBounds.Y += RowBounds.Height;
                    else
                        partnerBounds.X += RowBounds.Width;
                    nextRow.RowBounds = partnerBounds;
                }
                suppressBarEvents = true;
                bars.Remove(last);
                suppressBarEvents = false;
                last.Location = horizontal ? new Point(0, nextRow.RowBounds.Top) : new Point(nextRow.RowBounds.Left, 0);
                nextRow.BarsCollection.Add(last);
                moved = true;
            }
            if (moved)
            {
                CalculateBarsSize();
                ownerRebar.RecalculateLayout();
            }
        }
    }
}
