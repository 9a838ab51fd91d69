/*
 * Holds the child tables of one parent table and keeps each child's parent link in step with
 * membership: an added child is passed the parent through its a method, and removal and clearing
 * pass null. Adding, removing, clearing and layout loading tell the owning grid to reset its
 * tables collection; removal and clearing also make it refetch. Layout saving writes the children
 * under a fixed name followed by their position, and loading reads them back in that order until a
 * position is missing.
 */
using System;
using System.Collections;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX {
    public class GridEXChildTableCollection : CollectionBase, IJanusXmlLayoutsSupport {
        internal GridEXTable parentTable;

        string IJanusXmlLayoutsSupport.Identifier {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection {
            get { return true; }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info) {
            // Clearing first makes the layout replace the existing children. Positions must run
            // from 0 without gaps: for saved entries 0, 1 and 3, only 0 and 1 are loaded.
            Clear();
            int i = 0;
            PropertyValue serializeObject = info[bk.a("\u000E;86?") + i];
            while (serializeObject != null) {
                GridEXTable childTable = new GridEXTable();
                InnerList.Add(childTable);
                childTable.a(parentTable);
                i++;
                serializeObject.DeserializeObject(childTable);
                serializeObject = info[bk.a("\u000E;86?") + i];
            }
            NotifyGridEX();
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info) {
            // Numbers the children from 0 in list order, which is the sequence Deserialize
            // expects.
            int i = 0;
            foreach (GridEXTable childTable in this) {
                info.AddValue(bk.a("\u000E;86?") + i, childTable);
                i++;
            }
        }

        internal GridEXChildTableCollection(GridEXTable table) {
            if (table == null)
                throw new ArgumentNullException();
            parentTable = table;
        }

        void NotifyGridEX() {
            GridEX gridEX = GridEX;
            if (gridEX != null)
                gridEX.resetTablesCollection();
        }

        public void Add(GridEXTable table) {
            // A table that already has a parent is rejected. Unlike removal, adding only resets
            // the grid's tables and does not refetch.
            if (table.ParentTable != null)
                throw new InvalidOperationException();
            InnerList.Add(table);
            table.a(parentTable);
            NotifyGridEX();
        }

        public GridEXTable this[int index] {
            get {
                return (GridEXTable)InnerList[index];
            }
        }

        public GridEXTable this[string key] {
            get {
                foreach (GridEXTable table in this) {
                    // Keys match case-insensitively, and an unknown key throws
                    // ArgumentOutOfRangeException instead of returning null, so callers can check
                    // with Contains first.
                    if (string.Compare(key, table.Key, true) == 0)
                        return table;
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        protected override void OnClear() {
            base.OnClear();
            // Runs before the list is emptied, so the children are still present to be unlinked.
            foreach (GridEXTable childTable in this) {
                childTable.a((GridEXTable)null);
            }
        }

        protected override void OnClearComplete() {
            base.OnClearComplete();
            // Once the list is empty, the grid resets its tables and refetches.
            NotifyGridEX();
            if (GridEX != null)
                GridEX.Refetch();
        }

        public void RemoveAt(int index) {
            GridEXTable table = this[index];
            this.Remove(table);
        }

        public void Remove(GridEXTable table) {
            // Works on InnerList, so CollectionBase's remove hooks do not run; unlinking, reset
            // and refetch are done here instead.
            table.a((GridEXTable)null);
            InnerList.Remove(table);
            NotifyGridEX();
            if (GridEX != null)
                GridEX.Refetch();
        }

        public GridEXTable ParentTable {
            get {
                return parentTable;
            }
        }

        public GridEX GridEX {
            get {
                if (parentTable == null)
                    return null;
                return parentTable.GridEX;
            }
        }

        public bool Contains(string key) {
            // Uses the same case-insensitive key match as the string indexer.
            foreach (GridEXTable table in List) {
                if (string.Compare(table.Key, key, true) == 0) {
                    return true;
                }
            }
            return false;
        }
    }
}
