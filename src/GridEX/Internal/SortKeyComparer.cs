/*
 * Orders rows by the table's sort keys, using values cached in each row's SortKeyValues, which
 * SortRows and InsertSorted fill before comparing and clear afterwards. The first key that differs
 * decides, negated for descending keys. Without sort keys, rows keep bound-index order.
 */
using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
    internal class SortKeyComparer : IComparer
    {
        internal GridEXTable table;

        internal SortKeyComparer(GridEXTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException();
            }
            this.table = table;
        }

        int IComparer.Compare(object x, object y)
        {
            try
            {
                // The same row gives 0, and so does any exception during the comparison.
                if (x == y)
                {
                    return 0;
                }
                if (this.table.SortKeys.Count == 0)
                {
                    IComparable value = ((InternalRow) x).BoundIndex;
                    IComparable other = ((InternalRow) y).BoundIndex;
                    return value.CompareTo(other);
                }
                InternalRow row = (InternalRow) x;
                InternalRow row2 = (InternalRow) y;
                int comparison = 0;
                for (int i = 0; i < this.table.SortKeys.Count; i++)
                {
                    GridEXSortKey key = this.table.SortKeys[i];
                    GridEXColumn column = key.Column;
                    comparison = column.a(row.SortKeyValues[i], row2.SortKeyValues[i]);
                    if (comparison != 0)
                    {
                        if (key.SortOrder == SortOrder.Descending)
                        {
                            return -comparison;
                        }
                        return comparison;
                    }
                }
                // Rows equal on every key give 0 with no bound-index fallback, so ArrayList.Sort,
                // which is not stable, may reorder them.
                return comparison;
            }
            catch
            {
                return 0;
            }
        }
    }

    
}
