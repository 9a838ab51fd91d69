/*
 * Orders record rows by their group values so that rows of one group end up next to each other,
 * one grouping level after another in the table's group order. SortRowsByParent relies on this
 * order before AddGroupHeaders cuts the sorted rows into runs. Rows that tie on every level fall
 * back first to a second comparison and then to the bound index.
 */
using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
    internal class GroupComparer : IComparer
    {
        internal GridEXTable table;

        internal GroupComparer(GridEXTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException();
            }
            this.table = table;
        }

        public int Compare(object x, object y)
        {
            InternalRow row = (InternalRow) x;
            InternalRow row2 = (InternalRow) y;
            int result = 0;
            int valueResult = 0;
            for (int i = 0; i < this.table.Groups.Count; i++)
            {
                GridEXGroup group = this.table.Groups[i];
                if (group.GroupInterval == GroupInterval.Text || group.GroupInterval == GroupInterval.Alphabetical || group.GroupInterval == GroupInterval.Value)
                {
                    result = group.Column.CompareCellValues(group, row.GroupValues[i], row2.GroupValues[i], false);
                }
                else
                {
                    result = group.Column.CompareCellValues(group, row.GroupValues[i], row2.GroupValues[i], true);
                    // For intervals other than Text, Alphabetical and Value, a tie under the
                    // true-flag comparison is compared again with false, and the first nonzero
                    // result is kept as a fallback. The fallback is used only if every level ties,
                    // and descending order does not flip it. Example: level 0 ties with fallback
                    // -1 and level 1 ties, so the result is -1.
                    if ((result == 0) && (valueResult == 0))
                    {
                        valueResult = group.Column.CompareCellValues(group, row.GroupValues[i], row2.GroupValues[i], false);
                    }
                }
                if (result != 0)
                {
                    if (group.SortOrder == SortOrder.Descending)
                    {
                        return -result;
                    }
                    return result;
                }
            }
            if (valueResult != 0)
            {
                return valueResult;
            }
            // Rows equal on every level keep their source order: bound indexes 4 and 7 give a
            // negative result.
            IComparable value = row.BoundIndex;
            IComparable other = row2.BoundIndex;
            return value.CompareTo(other);
        }
    }
}
