/*
 * Keeps a lazily filled array of cells for one row, one slot per column of the row's table, and
 * creates each GridEXCell the first time it is reached. When the table gains columns after the row
 * was made, the array grows during indexing, Count and enumeration. While the row is attached,
 * enumeration first creates every missing cell, so its items are not null.
 */
using System;
using System.Collections;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX;
using System.Windows.Forms;

namespace Janus.Windows.GridEX {
    public class GridEXCellCollection : ICollection {
        GridEXCell[] cells;
        GridEXRow row;

        internal GridEXCellCollection(GridEXRow row) {
            if (row == null)
                throw new ArgumentNullException();
            this.row = row;
            // Sized to the column count at creation; Grow extends it later.
            cells = new GridEXCell[row.Table.Columns.Count];
        }

        /// <summary>
        /// Releases only the cells already created. After the row is cleared, the key indexer
        /// throws InvalidOperationException.
        /// </summary>
        internal void Release() {
            row = null;
            foreach (GridEXCell cell in cells) {
                if (cell != null)
                    cell.Release();
            }
        }

        public GridEXRow Row {
            get {
                return row;
            }
        }

        // A column added after the row was made gets its place among the cells.
        private void Grow() {
            // Only grows: if the table has fewer columns than the array, the array keeps its
            // length.
            if (row != null && cells.Length < row.Table.Columns.Count)
                Array.Resize(ref cells, row.Table.Columns.Count);
        }

        public GridEXCell this[int index] {
            get {
                Grow();
                if (cells[index] == null)
                    cells[index] = new GridEXCell(row, row.Table.Columns[index]);
                return cells[index];
            }
        }

        public GridEXCell this[string columnKey] {
            get {
                if (row != null) {
                    GridEXColumn column = row.Table.Columns[columnKey];
                    return this[column.Index];
                } else
                    throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// A column from another table gives null instead of a cell.
        /// </summary>
        public GridEXCell this[GridEXColumn column] {
            get {
                if (row.Table == column.Table)
                    return this[column.Index];
                else
                    return null;
            }
        }

        void System.Collections.ICollection.CopyTo(System.Array array, int index) {
            // Copies the raw array without growing or filling it, so cells not yet created arrive
            // as null.
            this.cells.CopyTo(array, index);
        }

        public int Count {
            get {
                Grow();
                return this.cells.Length;
            }
        }

        bool System.Collections.ICollection.IsSynchronized {
            get {
                return this.cells.IsSynchronized;
            }
        }

        object System.Collections.ICollection.SyncRoot {
            get {
                return cells.SyncRoot;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            if (row != null && row.Table != null) {
                Grow();
                foreach (GridEXColumn column in row.Table.Columns) {
                    if (cells[column.Index] == null)
                        cells[column.Index] = new GridEXCell(row, column);
                }
            }
            return cells.GetEnumerator();
        }
    }
}
