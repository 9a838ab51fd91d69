/*
 * Wraps one internal row (InternalRow) and its grid as the public row object: its type, table,
 * position, children, cell values, edit state, group caption and image, totals and clipboard text.
 * The constructor does the row-type work up front. A record gets its preview text from the table's
 * preview column. A group header gets its caption (plus the header totals text) and its image. A
 * group footer or total row fills its cells with aggregates over its parent's rows. BeginEdit,
 * EndEdit and CancelEdit pass the edit on to the data object when it implements IEditableObject,
 * then reset cell changes and repaint through the grid. Release detaches the row from the grid and
 * drops logicalRow, so the null-checking members fall back to defaults such as false, null, -1 or
 * -3.
 */
namespace Janus.Windows.GridEX
{
    using Janus.Windows.GridEX.EditControls;
    using Janus.Windows.GridEX.Internal;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Most members read through logicalRow, and Table depends on rowType. Some members check
    /// logicalRow for null, for the state after Release; others, such as ChildrenLoaded, RowIndex
    /// for records and GetChildRows, dereference it directly and so expect a row that has not been
    /// released.
    /// </summary>
    public class GridEXRow
    {
        private GridEX grid;
        private bool disposed;
        /// <summary>
        /// Preview-row text, shown by PreviewRowVisible only when non-empty and inCellEditVisible
        /// is set; the constructor overwrites it for records of a data table that has a preview
        /// column.
        /// </summary>
        private string inCellEditText = fg.a(-517345668);
        /// <summary>
        /// Set by the constructor only for records of a data table; PreviewRowVisible's setter can
        /// change it afterwards, for records only.
        /// </summary>
        private bool inCellEditVisible = false;
        private InternalRow logicalRow;
        private GridEXCellCollection cells;
        private RowType rowType;
        internal bool headerParent;
        private bool dataChanged;
        /// <summary>
        /// Once CardCaptionText is assigned a different value this stays true, and the getter stops
        /// rebuilding the caption from the caption column.
        /// </summary>
        private bool cardCaptionTextSet;
        private string cardCaptionText = fg.a(-517345668);
        /// <summary>
        /// The flags from here to IsEditing are read and set by grid code, not by this class, apart
        /// from InCellEdit and FormattingRow gating the PreviewRowText setter and FormattingRow
        /// muting RowStyle's repaint.
        /// </summary>
        internal bool ValueChanged;
        internal bool InCellEdit;
        internal bool FormattingRow;
        private GridEXFormatStyle rowStyle;
        private GridEXFormatStyle defaultFormatStyle;
        private GridEXFormatStyle rootFormatStyle;
        /// <summary>
        /// Public read-only through GroupConditionCount; only other code in the assembly writes it.
        /// </summary>
        internal int groupConditionCount;
        private string groupCaption;
        /// <summary>
        /// -1 means no image index; the value-list branch of the constructor uses a non -1 index to
        /// override the column's Image.
        /// </summary>
        private int groupImageIndex;
        private Image groupImage;
        internal bool IsEditing;
        internal bool clientData;
        private string cellError;
        internal bool ErrorChanged;

        /// <summary>
        /// The order of steps matters: grid, logicalRow and cells are set before Table is read,
        /// because Table goes through logicalRow (or the grid's root table for a filter row). A
        /// null Table skips all the type-specific set-up, leaving the defaults above.
        /// </summary>
        internal GridEXRow(InternalRow logicalRow, GridEX grid)
        {
            this.cardCaptionTextSet = false;
            this.rowStyle = null;
            this.groupConditionCount = 0;
            this.groupImageIndex = -1;
            this.groupImage = null;
            this.IsEditing = false;
            this.clientData = false;
            this.cellError = null;
            this.grid = grid;
            this.logicalRow = logicalRow;
            this.cells = new GridEXCellCollection(this);
            // Maps the internal row type onto the public RowType once; rowType never changes for
            // the life of the object.
            this.rowType = GridUtilities.ToRowType(logicalRow.RowType);
            if (this.Table != null)
            {
                // Preview text is taken only for a record of a data table whose table has a
                // preview column and whose data object is loaded; other rows keep the field's
                // initial value.
                if (this.Table.IsDataRow && (this.rowType == RowType.Record) && ((logicalRow.Table.PreviewColumn != null) && (logicalRow.Data != null)))
                {
                    object obj = null;
                    // Any exception from the preview column is swallowed and treated as no value,
                    // so a failing preview never stops the row from being built; the text then
                    // becomes empty.
                    try
                    {
                        obj = logicalRow.Table.PreviewColumn.a(logicalRow);
                    }
                    catch
                    {
                    }
                    if (obj == null)
                    {
                        this.inCellEditText = string.Empty;
                    }
                    else
                    {
                        this.inCellEditText = GridUtilities.ToStringOrEmpty(obj);
                    }
                }
                if (this.rowType == RowType.Record)
                {
                    this.inCellEditVisible = this.Table.IsDataRow;
                }
                // Group headers take the long caption path below; footers and total rows compute
                // their aggregates; records and other types do neither.
                if (this.rowType != RowType.GroupHeader)
                {
                    if ((this.rowType == RowType.GroupFooter) || (this.rowType == RowType.TotalRow))
                    {
                        this.CalculateTotalsForRow();
                    }
                }
                else
                {
                    GridEXColumn column = logicalRow.Group.Column;
                    object obj3 = null;
                    // With the Value interval the column turns the raw group value into the value
                    // to show; for other intervals (such as Quarter) the raw group value is used
                    // as it is.
                    if (logicalRow.Group.GroupInterval == GroupInterval.Value)
                    {
                        obj3 = column.GetGroupValue(logicalRow.GroupValue);
                    }
                    else
                    {
                        obj3 = logicalRow.GroupValue;
                    }
                    // A caption provider wins over every format mode, and it is given the raw
                    // group value, not the converted one.
                    if (this.Group.CaptionProvider != null)
                    {
                        IGroupCaptionProvider captionProvider = (IGroupCaptionProvider) this.Group.CaptionProvider;
                        this.groupCaption = captionProvider.GetCaption(logicalRow.GroupValue);
                    }
                    else if (!GridUtilities.IsNullOrDBNull(obj3))
                    {
                        // IFormattable formatting applies only when the mode asks for it, the
                        // value implements IFormattable and a format string is set; the current
                        // culture from GridUtilities is used.
                        if ((logicalRow.Group.GroupFormatMode == FormatMode.UseIFormattable) && (typeof(IFormattable).IsAssignableFrom(obj3.GetType()) && (logicalRow.Group.GroupFormatString.Length > 0)))
                        {
                            this.groupCaption = ((IFormattable) obj3).ToString(logicalRow.Group.GroupFormatString, GridUtilities.GetCurrentCulture());
                        }
                        else if (logicalRow.Group.GroupInterval == GroupInterval.Quarter)
                        {
                            int month = 0;
                            int year = 0;
                            // A value that is not a DateTime makes the cast throw, leaving month
                            // or year at 0; then no caption is set and the group falls back to
                            // GroupEmptyString below.
                            try
                            {
                                month = ((((DateTime) obj3).Month - 1) / 3) + 1;
                            }
                            catch
                            {
                            }
                            try
                            {
                                year = ((DateTime) obj3).Year;
                            }
                            catch
                            {
                            }
                            if ((year != 0) && (month != 0))
                            {
                                if (logicalRow.Group.GroupFormatMode == FormatMode.UseStringFormat)
                                {
                                    // In the format string {0} is the quarter number and {1} the
                                    // year.
                                    this.groupCaption = string.Format(logicalRow.Group.GroupFormatString, month, year);
                                }
                                else
                                {
                                    this.groupCaption = string.Format(fg.a(-517345957), month, year);
                                }
                            }
                        }
                        else if ((logicalRow.Group.GroupFormatMode == FormatMode.UseStringFormat) && (logicalRow.Group.GroupFormatString.Length > 0))
                        {
                            // A non-empty format string in UseStringFormat mode gets the value as
                            // {0}.
                            this.groupCaption = string.Format(logicalRow.Group.GroupFormatString, obj3);
                        }
                        else
                        {
                            if (logicalRow.Group.GroupFormatMode == FormatMode.UseInputMask)
                            {
                                // UseInputMask formats the value with the column's input mask,
                                // then applies the column's CharacterCasing; Normal leaves the
                                // text unchanged.
                                this.groupCaption = MaskEdit.FormatValue(obj3, logicalRow.Group.Column.InputMask);
                                switch (this.logicalRow.Group.Column.CharacterCasing)
                                {
                                    case CharacterCasing.Normal:
                                        break;

                                    case CharacterCasing.Upper:
                                        this.groupCaption = this.groupCaption.ToUpper();
                                        break;

                                    case CharacterCasing.Lower:
                                        this.groupCaption = this.groupCaption.ToLower();
                                        break;
                                }
                            }
                            else
                            {
                                this.groupCaption = GridUtilities.ToStringOrEmpty(obj3);
                            }
                        }
                    }
                    // Null or empty captions from any of the branches, including a caption
                    // provider's, use the column's GroupEmptyString.
                    if ((this.groupCaption == null) || (this.groupCaption.Length == 0))
                    {
                        this.groupCaption = column.GroupEmptyString;
                    }
                    // The header totals text is appended to whichever caption was chosen,
                    // including GroupEmptyString.
                    this.GroupCaption = this.groupCaption + this.GetGroupTotalsText();
                    // Group images are set only for Image or ImageAndText columns: the column's
                    // Image when it has one, else its ImageIndex.
                    if ((column.ColumnType == ColumnType.Image) || (column.ColumnType == ColumnType.ImageAndText))
                    {
                        if (column.Image != null)
                        {
                            this.groupImage = column.Image;
                        }
                        else
                        {
                            this.groupImageIndex = column.ImageIndex;
                        }
                        // A value list that replaces values overrides the column image with the
                        // item's: its Image if set; otherwise its ImageIndex, and a real index
                        // (not -1) also clears the column Image so the index is used. A group
                        // value with no item keeps the column image.
                        if ((column.ValueList != null) && column.ValueList.ReplaceValues)
                        {
                            GridEXValueListItem item = column.ValueList[logicalRow.GroupValue];
                            if (item != null)
                            {
                                if (item.Image != null)
                                {
                                    this.groupImage = item.Image;
                                }
                                else
                                {
                                    this.groupImageIndex = item.ImageIndex;
                                    if (this.groupImageIndex != -1)
                                    {
                                        this.groupImage = null;
                                    }
                                }
                            }
                        }
                        else if ((column.DropDown != null) && column.DropDown.ReplaceValues)
                        {
                            this.groupImage = column.DropDown.GetImage(logicalRow.GroupValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the header totals suffix for a group caption. Each group header total that
        /// IsValidFor this table is computed with GetSubTotal over this row's records (with the
        /// total's filter), formatted by its mode and string, wrapped in TotalPrefix and
        /// TotalSuffix and appended after a separator. A total with no column uses the table's
        /// first column; a table with no columns skips it.
        /// </summary>
        private string GetGroupTotalsText()
        {
            string str = fg.a(-517346501);
            if (this.Table.GroupHeaderTotals.Count > 0)
            {
                foreach (GridEXGroupHeaderTotal headertotal in this.Table.GroupHeaderTotals)
                {
                    if (headertotal.IsValidFor(this.Table))
                    {
                        GridEXColumn column = headertotal.Column;
                        if ((column == null) && (this.Table.Columns.Count > 0))
                        {
                            column = this.Table.Columns[0];
                        }
                        if (column != null)
                        {
                            string str2;
                            object obj2 = this.GetSubTotal(column, headertotal.AggregateFunction, headertotal.FilterCondition);
                            if (!GridUtilities.IsNullOrDBNull(obj2))
                            {
                                // UseIFormattable needs both an IFormattable value and a format
                                // string; otherwise plain ToStringOrEmpty is used. Any other mode
                                // uses string.Format when a format string is set.
                                if (headertotal.TotalFormatMode == FormatMode.UseIFormattable)
                                {
                                    if ((obj2 is IFormattable) && (headertotal.TotalFormatString.Length > 0))
                                    {
                                        str2 = ((IFormattable) obj2).ToString(headertotal.TotalFormatString, GridUtilities.GetCurrentCulture());
                                    }
                                    else
                                    {
                                        str2 = GridUtilities.ToStringOrEmpty(obj2);
                                    }
                                }
                                else if (headertotal.TotalFormatString.Length > 0)
                                {
                                    str2 = string.Format(headertotal.TotalFormatString, obj2);
                                }
                                else
                                {
                                    str2 = GridUtilities.ToStringOrEmpty(obj2);
                                }
                            }
                            else
                            {
                                str2 = fg.a(-517345655);
                            }
                            // A total whose text is empty adds nothing, not even its prefix,
                            // suffix or separator.
                            if (str2.Length > 0)
                            {
                                str2 = headertotal.TotalPrefix + str2;
                                str2 = str2 + headertotal.TotalSuffix;
                                str = str + fg.a(-517345982) + str2;
                            }
                        }
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Runs once: disposed guards a second call. The grid is told first, while logicalRow is
        /// still set. After that logicalRow is null, so Table, Group, Selected, IsVisible and
        /// similar members return their null or false defaults.
        /// </summary>
        internal void Release()
        {
            if (!this.disposed)
            {
                this.ReleaseFromGrid();
                this.disposed = true;
                this.defaultFormatStyle = null;
                this.groupCaption = fg.a(-517345668);
                this.LogicalRow = null;
                this.cells.Release();
                this.rowStyle = null;
            }
        }

        private void ReleaseFromGrid()
        {
            if (this.grid != null)
            {
                this.grid.ReleaseRow(this);
            }
        }

        public bool Selected
        {
            get
            {
                return ((this.logicalRow != null) && this.logicalRow.IsSelected);
            }
        }

        public bool ChildrenLoaded
        {
            get
            {
                return this.logicalRow.ChildrenLoaded;
            }
        }

        /// <summary>
        /// A row directly under the root has no parent row here: the internal root row is never
        /// exposed. Otherwise the grid supplies the public row for the parent.
        /// </summary>
        public GridEXRow Parent
        {
            get
            {
                if (this.logicalRow != null)
                {
                    InternalRow parentRow = this.logicalRow.ParentRow;
                    if ((parentRow == null) || (parentRow.RowType == InternalRowType.Root))
                    {
                        return null;
                    }
                    return this.GridEX.GetRow(parentRow);
                }
                return null;
            }
        }

        public bool IsVisible
        {
            get
            {
                if (this.logicalRow == null)
                {
                    return false;
                }
                return this.logicalRow.Visible;
            }
        }

        /// <summary>
        /// Sums the row counts of every child-table list after EnsureRecordHelper has set the lists
        /// up. Every row in a list is counted, including a new-record row, unlike GetChildRows,
        /// which leaves it out and may add total rows.
        /// </summary>
        public int Children
        {
            get
            {
                if (this.logicalRow == null)
                {
                    return 0;
                }
                this.logicalRow.EnsureRecordHelper();
                int num = 0;
                for (int i = 0; i < this.logicalRow.RowTablesCount; i++)
                {
                    InternalRowList jnsct = this.logicalRow.GetInnerList(i);
                    if (jnsct != null)
                    {
                        num += jnsct.Count;
                    }
                }
                return num;
            }
        }

        /// <summary>
        /// Only records and new records expose a data object; group, total and filter rows return
        /// null even when their internal row holds data.
        /// </summary>
        public object DataRow
        {
            get
            {
                if (((this.rowType == RowType.Record) || (this.rowType == RowType.NewRecord)) && (this.logicalRow != null))
                {
                    return this.logicalRow.Data;
                }
                return null;
            }
        }

        internal bool HasParentRow()
        {
            if ((this.logicalRow == null) || (this.logicalRow.ParentRow == null))
            {
                return false;
            }
            return true;
        }

        public int GetRecordCount()
        {
            return this.logicalRow.GetChildRecordCount();
        }

        public int GetRecordCount(GridEXTable table)
        {
            return this.logicalRow.GetRecordCount(table);
        }

        /// <summary>
        /// Returns the records of this row's row set. A trailing new-record placeholder is left
        /// out: with 4 rows whose last is the new record, 3 are returned.
        /// </summary>
        public GridEXRow[] GetChildRecords()
        {
            ArrayList childRecords = this.logicalRow.GetRowSet();
            int count = childRecords.Count;
            if ((count > 0) && (((InternalRow) childRecords[count - 1]).RowType == InternalRowType.NewRecord))
            {
                count--;
            }
            GridEXRow[] rowArray = new GridEXRow[count];
            for (int i = 0; i < count; i++)
            {
                rowArray[i] = this.GridEX.GetRow((InternalRow) childRecords[i]);
            }
            return rowArray;
        }

        /// <summary>
        /// Unlike the overload above, no new-record row is dropped; every row of that table's set
        /// is returned.
        /// </summary>
        public GridEXRow[] GetChildRecords(GridEXTable table)
        {
            ArrayList childRecordsForTable = this.logicalRow.GetRowSet(table);
            GridEXRow[] rowArray = new GridEXRow[childRecordsForTable.Count];
            for (int i = 0; i < childRecordsForTable.Count; i++)
            {
                rowArray[i] = this.GridEX.GetRow((InternalRow) childRecordsForTable[i]);
            }
            return rowArray;
        }

        /// <summary>
        /// Builds the list in two passes over every child-table list: the first sizes the array,
        /// the second fills it. Each list gives its rows except new-record rows, followed by the
        /// list's OwnerRow as a total row when this is a group header and the table's TotalRow is
        /// not Never, or this is a record and the child table has ShowChildTotals. For example, a
        /// group header list of 5 rows ending in the new record, with totals shown, gives 5 - 1 + 1
        /// = 5 entries.
        /// </summary>
        public GridEXRow[] GetChildRows()
        {
            this.logicalRow.EnsureRecordHelper();
            InternalRowList[] jnsctArray = new InternalRowList[this.logicalRow.RowTablesCount];
            for (int i = 0; i < this.logicalRow.RowTablesCount; i++)
            {
                jnsctArray[i] = this.logicalRow.GetInnerList(i);
            }
            int num3 = 0;
            foreach (InternalRowList jnsct in jnsctArray)
            {
                if (jnsct == null)
                {
                    continue;
                }
                int count = jnsct.Count;
                if ((count > 0) && (jnsct[count - 1].RowType == InternalRowType.NewRecord))
                {
                    count--;
                }
                if (jnsct.OwnerRow != null)
                {
                    if (this.RowType == RowType.GroupHeader)
                    {
                        if (this.Table.TotalRow != GroupTotals.Never)
                        {
                            count++;
                        }
                    }
                    else if ((this.rowType == RowType.Record) && jnsct.Table.ShowChildTotals)
                    {
                        count++;
                    }
                }
                num3 += count;
            }
            GridEXRow[] rowArray = new GridEXRow[num3];
            int index = 0;
            foreach (InternalRowList jnsct2 in jnsctArray)
            {
                if (jnsct2 == null)
                {
                    continue;
                }
                foreach (InternalRow jnsbf in jnsct2)
                {
                    if (jnsbf.RowType != InternalRowType.NewRecord)
                    {
                        rowArray[index] = this.GridEX.GetRow(jnsbf);
                        index++;
                    }
                }
                if (jnsct2.OwnerRow != null)
                {
                    if (this.RowType == RowType.GroupHeader)
                    {
                        if (this.Table.TotalRow != GroupTotals.Never)
                        {
                            rowArray[index] = this.GridEX.GetRow(jnsct2.OwnerRow);
                            index++;
                        }
                    }
                    else if ((this.rowType == RowType.Record) && jnsct2.Table.ShowChildTotals)
                    {
                        rowArray[index] = this.GridEX.GetRow(jnsct2.OwnerRow);
                        index++;
                    }
                }
            }
            return rowArray;
        }

        /// <summary>
        /// Returns every row of that one table's list as it stands, including any new-record row
        /// and without a total row; a table with no list gives an empty array.
        /// </summary>
        public GridEXRow[] GetChildRows(GridEXTable table)
        {
            this.logicalRow.EnsureRecordHelpers(table);
            InternalRowList jsnct = this.logicalRow.GetInnerList(table);
            if (jsnct == null)
            {
                return new GridEXRow[0];
            }
            GridEXRow[] rowArray = new GridEXRow[jsnct.Count];
            int index = 0;
            foreach (InternalRow jnsbf in jsnct)
            {
                rowArray[index] = this.GridEX.GetRow(jnsbf);
                index++;
            }
            return rowArray;
        }

        public object GetSubTotal(GridEXColumn column, AggregateFunction aggregateFunction)
        {
            return this.GetSubTotal(column, aggregateFunction, null);
        }

        /// <summary>
        /// Aggregates the column over the rows of the column's table under this row, through
        /// GridUtilities.CalculateAggregate, optionally limited by filterCondition (null means no
        /// filter).
        /// </summary>
        public object GetSubTotal(GridEXColumn column, AggregateFunction aggregateFunction, GridEXFilterCondition filterCondition)
        {
            ArrayList childRecordsForTable = this.logicalRow.GetRowSet(column.Table);
            return GridUtilities.CalculateAggregate(this.GridEX, column, aggregateFunction, filterCondition, childRecordsForTable);
        }

        /// <summary>
        /// Fills a group footer's or total row's cells with aggregates over the parent row's row
        /// set, one column at a time by the column's AggregateFunction. Count counts all rows,
        /// ValueCount only non-null ones. Average, Sum and StdDeviation use only numeric values;
        /// Min skips null and DBNull. Columns with other functions keep their cell values, and
        /// every column is marked bound.
        /// </summary>
        internal void CalculateTotalsForRow()
        {
            ArrayList childRecordsForTable = this.logicalRow.ParentRow.GetRowSet();
            foreach (GridEXColumn column in this.Table.Columns)
            {
                switch (column.AggregateFunction)
                {
                    case AggregateFunction.Count:
                        this.cells[column.Index].InitValue(childRecordsForTable.Count);
                        break;

                    case AggregateFunction.Max:
                    {
                        // Max works on whole rows: CompareRows below zero means the later row is
                        // greater, so it replaces the current one, and the cell is given the
                        // result of column.a for the kept row.
                        InternalRow jsnbf = null;
                        foreach (InternalRow jsnbf2 in childRecordsForTable)
                        {
                            if (jsnbf == null)
                            {
                                jsnbf = jsnbf2;
                            }
                            else if (column.CompareRows(jsnbf, jsnbf2) < 0)
                            {
                                jsnbf = jsnbf2;
                            }
                            if (jsnbf != null)
                            {
                                this.cells[column.Index].InitValue(column.a(jsnbf));
                            }
                        }
                        break;
                    }
                    case AggregateFunction.Min:
                    {
                        // Min keeps the first non-null value and replaces it when
                        // column.a(current, candidate) is positive; an all-null set leaves the
                        // cell with null.
                        object obj3 = null;
                        foreach (InternalRow jsnbf3 in childRecordsForTable)
                        {
                            object obj4 = column.a(jsnbf3);
                            if (!GridUtilities.IsNullOrDBNull(obj4))
                            {
                                if (obj3 == null)
                                {
                                    obj3 = obj4;
                                }
                                else if (column.a(obj3, obj4) > 0)
                                {
                                    obj3 = obj4;
                                }
                            }
                            this.cells[column.Index].InitValue(obj3);
                        }
                        break;
                    }
                    // Only numeric values count toward the mean: 2, null and 4 give 6 / 2 = 3.
                    // With no numeric value the cell is not set at all.
                    case AggregateFunction.Average:
                    {
                        double num = 0.0;
                        int num2 = 0;
                        foreach (InternalRow jsnbf4 in childRecordsForTable)
                        {
                            object obj5 = column.a(jsnbf4);
                            if (GridUtilities.IsNumeric(obj5))
                            {
                                num += Convert.ToDouble(obj5);
                                num2++;
                            }
                        }
                        if (num2 > 0)
                        {
                            this.cells[column.Index].InitValue(num / ((double) num2));
                        }
                        break;
                    }
                    // The sum is always a double; with no numeric value the cell is left unset
                    // rather than set to 0.
                    case AggregateFunction.Sum:
                    {
                        double num3 = 0.0;
                        int num4 = 0;
                        foreach (InternalRow jsnbf5 in childRecordsForTable)
                        {
                            object obj6 = column.a(jsnbf5);
                            if (GridUtilities.IsNumeric(obj6))
                            {
                                num3 += Convert.ToDouble(obj6);
                                num4++;
                            }
                        }
                        if (num4 > 0)
                        {
                            this.cells[column.Index].InitValue(num3);
                        }
                        break;
                    }
                    case AggregateFunction.ValueCount:
                    {
                        int num5 = 0;
                        foreach (InternalRow jsnbf6 in childRecordsForTable)
                        {
                            object obj7 = column.a(jsnbf6);
                            if (!GridUtilities.IsNullOrDBNull(obj7))
                            {
                                num5++;
                            }
                        }
                        this.cells[column.Index].InitValue(num5);
                        break;
                    }
                    // Sample standard deviation, sqrt((n*sum(x^2) - (sum x)^2) / (n*(n-1))). For
                    // 2, 4 and 6: n = 3, sum = 12, squares = 56, (168 - 144) / 6 = 4, result 2. It
                    // needs at least two numeric values; otherwise the cell stays unset.
                    case AggregateFunction.StdDeviation:
                    {
                        double num6 = 0.0;
                        double sumOfSquares = 0.0;
                        int num7 = 0;
                        foreach (InternalRow jsnbf7 in childRecordsForTable)
                        {
                            object obj9 = column.a(jsnbf7);
                            if (GridUtilities.IsNumeric(obj9))
                            {
                                double num8 = Convert.ToDouble(obj9);
                                num6 += num8;
                                sumOfSquares += num8 * num8;
                                num7++;
                            }
                        }
                        if (num7 > 1)
                        {
                            this.cells[column.Index].InitValue(Math.Sqrt(((num7 * sumOfSquares) - (num6 * num6)) / (num7 * (num7 - 1))));
                        }
                        break;
                    }
                }
                this.cells[column.Index].Unbound = false;
            }
            // The aggregate caches on the rows just read are cleared after the pass.
            foreach (InternalRow jsnbf8 in childRecordsForTable)
            {
                jsnbf8.AggregateCache = null;
            }
            // Filling the cells must not leave the row marked as changed by the user.
            this.dataChanged = false;
        }

        /// <summary>
        /// May only be set during in-cell editing or while the row is being formatted; at any other
        /// time the setter throws InvalidOperationException.
        /// </summary>
        public string PreviewRowText
        {
            get
            {
                return this.inCellEditText;
            }
            set
            {
                if (!this.InCellEdit && !this.FormattingRow)
                {
                    throw new InvalidOperationException();
                }
                this.inCellEditText = value;
            }
        }

        /// <summary>
        /// True only when there is preview text and the preview is switched on. The setter is for
        /// records only, throws for other types, and repaints the grid's records only when the flag
        /// changes.
        /// </summary>
        public bool PreviewRowVisible
        {
            get
            {
                if (((this.inCellEditText != null) && (this.inCellEditText.Length > 0)) && this.inCellEditVisible)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (this.rowType != RowType.Record)
                {
                    throw new InvalidOperationException();
                }
                if (value != this.inCellEditVisible)
                {
                    this.inCellEditVisible = value;
                    if (this.GridEX != null)
                    {
                        this.GridEX.InvalidateRecords();
                    }
                }
            }
        }

        internal InternalRow LogicalRow
        {
            get
            {
                return this.logicalRow;
            }
            set
            {
                if (value != this.logicalRow)
                {
                    this.logicalRow = value;
                }
            }
        }

        /// <summary>
        /// Clears the logical row when it reports disposal, leaving this row in the same released
        /// state that Release leaves.
        /// </summary>
        private void OnLogicalRowDisposed(object sender, EventArgs e)
        {
            this.LogicalRow = null;
        }

        /// <summary>
        /// A filter row always belongs to the grid's root table, whatever its logical row is; other
        /// rows take their logical row's table, or null once released.
        /// </summary>
        public GridEXTable Table
        {
            get
            {
                if (this.rowType == RowType.FilterRow)
                {
                    return this.grid.RootTable;
                }
                if (this.logicalRow != null)
                {
                    return this.logicalRow.Table;
                }
                return null;
            }
        }

        /// <summary>
        /// Only records have an index; every other type, new record included, gives -1.
        /// </summary>
        public int RowIndex
        {
            get
            {
                if (this.rowType == RowType.Record)
                {
                    return this.logicalRow.Index;
                }
                return -1;
            }
        }

        /// <summary>
        /// One-based: a record at list index 0 reports 1. Non-records give -1.
        /// </summary>
        public int AbsolutePosition
        {
            get
            {
                if (this.rowType == RowType.Record)
                {
                    return (this.logicalRow.ListIndex + 1);
                }
                return -1;
            }
        }

        /// <summary>
        /// -3 means the row is released and has no logical row; -1 means it exists but is not
        /// visible; otherwise it is the logical row's position.
        /// </summary>
        public int Position
        {
            get
            {
                if (this.logicalRow != null)
                {
                    if (this.IsVisible)
                    {
                        return this.logicalRow.Position;
                    }
                    return -1;
                }
                return -3;
            }
        }

        public GridEXCellCollection Cells
        {
            get
            {
                return this.cells;
            }
        }

        public RowType RowType
        {
            get
            {
                return this.rowType;
            }
        }

        public bool Expanded
        {
            get
            {
                if ((this.GridEX != null) && (this.GridEX.View != View.TableView))
                {
                    return this.logicalRow.Expanded;
                }
                return this.logicalRow.Expanded;
            }
            // Expanding or collapsing goes through the grid so that it can update the internal row
            // and its display.
            set
            {
                this.GridEX.SetExpanded(this.logicalRow, value);
            }
        }

        public Janus.Windows.GridEX.GridEX GridEX
        {
            get
            {
                return this.grid;
            }
        }

        /// <summary>
        /// Returns the value a cell shows. A selector column gives the check state. A new record
        /// gives the column's default while there is no data object, or while its cell is unchanged
        /// and the column has a default; in every other case it is the result of column.a for the
        /// logical row. A record with no data object, or a null column, gives null.
        /// </summary>
        internal object GetCellValue(GridEXColumn column)
        {
            if (column.ActAsSelector)
            {
                return this.IsChecked;
            }
            if (this.rowType != RowType.NewRecord)
            {
                if ((this.logicalRow.Data == null) || (column == null))
                {
                    return null;
                }
                return column.a(this.logicalRow);
            }
            if (this.DataRow == null)
            {
                return column.DefaultValue;
            }
            GridEXCell cell = this.Cells[column];
            if (((cell != null) && (!this.Cells[column].DataChanged)) && (column.DefaultValue != null))
            {
                return column.DefaultValue;
            }
            return column.a(this.logicalRow);
        }

        /// <summary>
        /// Sets the flag without touching the cells, unlike DataChanged's setter.
        /// </summary>
        internal void SetDataChanged(bool value)
        {
            this.dataChanged = value;
        }

        /// <summary>
        /// Clearing the flag clears every cell's DataChanged too; setting it leaves the cells
        /// alone. Assigning the current value does nothing.
        /// </summary>
        internal bool DataChanged
        {
            get
            {
                return this.dataChanged;
            }
            set
            {
                if (value != this.dataChanged)
                {
                    this.dataChanged = value;
                    if (!this.dataChanged && (this.cells != null))
                    {
                        foreach (GridEXCell cell in this.cells)
                        {
                            cell.DataChanged = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raw access to the same flag as DataChanged, but without the cell reset.
        /// </summary>
        internal bool IsDirty
        {
            get
            {
                return this.dataChanged;
            }
            set
            {
                this.dataChanged = value;
            }
        }

        /// <summary>
        /// The row counts as changed when at least one cell has changed; no cells means unchanged.
        /// </summary>
        internal void UpdateDataChanged()
        {
            bool flag = false;
            foreach (GridEXCell cell in this.cells)
            {
                if (cell.DataChanged)
                {
                    flag = true;
                    break;
                }
            }
            this.dataChanged = flag;
        }

        /// <summary>
        /// Until a caption is assigned, it is rebuilt on every read: the grid's CardCaptionPrefix,
        /// a separator and the caption column's cell text; only the cell text when there is no
        /// prefix; only the prefix when the table has no caption column.
        /// </summary>
        public string CardCaptionText
        {
            get
            {
                if (!this.cardCaptionTextSet)
                {
                    GridEXColumn column = this.Table.Columns.CardCaptionColumn;
                    if (column != null)
                    {
                        if (this.GridEX.CardCaptionPrefix.Length > 0)
                        {
                            this.cardCaptionText = this.GridEX.CardCaptionPrefix + fg.a(-517345982) + this.cells[column.Index].Text;
                        }
                        else
                        {
                            this.cardCaptionText = this.cells[column.Index].Text;
                        }
                    }
                    else if (this.GridEX.CardCaptionPrefix.Length == 0)
                    {
                        this.cardCaptionText = fg.a(-517345668);
                    }
                    else
                    {
                        this.cardCaptionText = this.GridEX.CardCaptionPrefix;
                    }
                }
                return this.cardCaptionText;
            }
            set
            {
                // Assigning the current value does nothing and does not stop the automatic
                // caption.
                if (value != this.cardCaptionText)
                {
                    this.cardCaptionText = value;
                    this.cardCaptionTextSet = true;
                }
            }
        }

        /// <summary>
        /// Changes made while the row is being formatted do not repaint the records; at other times
        /// any change repaints them.
        /// </summary>
        public GridEXFormatStyle RowStyle
        {
            get
            {
                return this.rowStyle;
            }
            set
            {
                if (this.rowStyle != value)
                {
                    this.rowStyle = value;
                    if (!this.FormattingRow && (this.GridEX != null))
                    {
                        this.GridEX.InvalidateRecords();
                    }
                }
            }
        }

        internal GridEXFormatStyle DefaultFormatStyle
        {
            get
            {
                return this.defaultFormatStyle;
            }
        }

        internal GridEXFormatStyle RootFormatStyle
        {
            get
            {
                return this.rootFormatStyle;
            }
        }

        /// <summary>
        /// Drops both merged styles and every cell's applied style, so the next formatting pass
        /// starts from nothing.
        /// </summary>
        internal void ResetFormatStyles()
        {
            this.rootFormatStyle = null;
            this.defaultFormatStyle = null;
            foreach (GridEXCell cell in this.cells)
            {
                cell.ClearAppliedFormatStyle();
            }
        }

        /// <summary>
        /// Without merge, or with no style yet, the row takes its own copy of formatStyle. With
        /// merge, the combined style replaces the old one, which is then released, so the row only
        /// ever holds styles it created.
        /// </summary>
        internal void MergeDefaultFormatStyle(GridEXFormatStyle formatStyle, bool merge)
        {
            if ((this.defaultFormatStyle == null) || !merge)
            {
                this.defaultFormatStyle = new GridEXFormatStyle(formatStyle);
            }
            else
            {
                GridEXFormatStyle defaultFormatStyle = this.defaultFormatStyle;
                this.defaultFormatStyle = this.defaultFormatStyle.Combine(formatStyle);
                defaultFormatStyle.Release();
            }
        }

        /// <summary>
        /// Follows the same copy-or-combine rule and ownership as the default style above.
        /// </summary>
        internal void MergeRootFormatStyle(GridEXFormatStyle formatStyle, bool merge)
        {
            if ((this.rootFormatStyle == null) || !merge)
            {
                this.rootFormatStyle = new GridEXFormatStyle(formatStyle);
            }
            else
            {
                GridEXFormatStyle rootFormatStyle = this.rootFormatStyle;
                this.rootFormatStyle = this.rootFormatStyle.Combine(formatStyle);
                rootFormatStyle.Release();
            }
        }

        public int GroupConditionCount
        {
            get
            {
                return this.groupConditionCount;
            }
        }

        public GridEXGroup Group
        {
            get
            {
                if (this.logicalRow != null)
                {
                    return this.logicalRow.Group;
                }
                return null;
            }
        }

        public string GroupCaption
        {
            get
            {
                if (this.groupCaption == null)
                {
                    return string.Empty;
                }
                return this.groupCaption;
            }
            set
            {
                this.groupCaption = value;
            }
        }

        /// <summary>
        /// Only group headers (and group footers, through their parent) have a value; every other
        /// type gives null.
        /// </summary>
        public object GroupValue
        {
            get
            {
                if ((this.rowType == RowType.GroupHeader) && (this.logicalRow != null))
                {
                    return this.logicalRow.GroupValue;
                }
                // A group total row has the value of its group's header (its row is drawn only with one).
                if ((this.rowType == RowType.GroupFooter) && (this.logicalRow != null) && (this.logicalRow.ParentRow != null))
                    return this.logicalRow.ParentRow.GroupValue;
                return null;
            }
        }

        public int GroupImageIndex
        {
            get
            {
                return this.groupImageIndex;
            }
            set
            {
                this.groupImageIndex = value;
            }
        }

        public Image GroupImage
        {
            get
            {
                return this.groupImage;
            }
            set
            {
                this.groupImage = value;
            }
        }

        /// <summary>
        /// Uses tab between columns and carriage return between lines, with headers.
        /// </summary>
        public string GetClipString()
        {
            return this.GetClipString(true);
        }

        public string GetClipString(bool includeHeaders)
        {
            return this.GetClipString(includeHeaders, '\t', '\r');
        }

        /// <summary>
        /// The table's header line comes first when requested, followed by the row delimiter only
        /// if the table actually appended headers; then the row's own text.
        /// </summary>
        public string GetClipString(bool includeHeaders, char columnDelimeter, char rowDelimeter)
        {
            StringBuilder builder = new StringBuilder();
            if (includeHeaders && this.Table.AppendHeaderClipString(builder, columnDelimeter, rowDelimeter))
            {
                builder.Append(rowDelimeter);
            }
            this.AppendClipString(builder, columnDelimeter, rowDelimeter);
            return builder.ToString();
        }

        /// <summary>
        /// Records, group footers and total rows give their cell texts; group headers give their
        /// quoted prefix and caption; any other type, such as a new record or filter row, appends
        /// nothing.
        /// </summary>
        internal void AppendClipString(StringBuilder builder, char columnDelimeter, char rowDelimeter)
        {
            switch (this.rowType)
            {
                case RowType.Record:
                case RowType.GroupFooter:
                case RowType.TotalRow:
                    this.AppendRowClipString(builder, columnDelimeter, rowDelimeter);
                    return;

                case RowType.GroupHeader:
                    this.AppendGroupHeaderClipString(builder);
                    return;
            }
        }

        /// <summary>
        /// Each double quote in the text is replaced by the text fg.a gives, so that the result can
        /// be put inside quotes; text with no quote is returned as it is.
        /// </summary>
        private string EscapeQuotes(string text)
        {
            if (text.Length > 0)
            {
                if (text.IndexOf('"') != -1)
                {
                    string str = text.Replace("\"", fg.a(-517346034));
                    return str;
                }
                return text;
            }
            return text;
        }

        /// <summary>
        /// The whole group header goes out as one quoted field: the group's prefix, a separator and
        /// the caption (which already contains any header totals).
        /// </summary>
        private void AppendGroupHeaderClipString(StringBuilder builder)
        {
            builder.Append('"');
            builder.Append(this.EscapeQuotes(this.Group.GroupPrefix));
            builder.Append(fg.a(-517346747));
            builder.Append(this.EscapeQuotes(this.GroupCaption));
            builder.Append('"');
        }

        private void AppendRowClipString(StringBuilder builder, char columnDelimeter, char rowDelimeter)
        {
            if (this.Table.CellLayoutMode == CellLayoutMode.UseColumns)
            {
                this.AppendColumnsClipString(builder, columnDelimeter, rowDelimeter);
            }
            else
            {
                this.AppendColumnSetsClipString(builder, columnDelimeter, rowDelimeter);
            }
        }

        /// <summary>
        /// Writes the visible columns in display order. The array is indexed by Position, so
        /// positions must run 0 to Count - 1 without repeats. String columns are quoted and
        /// escaped, other columns are not, and the delimiter goes only between fields.
        /// </summary>
        private void AppendColumnsClipString(StringBuilder builder, char columnDelimeter, char rowDelimeter)
        {
            GridEXColumn[] columnArray = new GridEXColumn[this.Table.Columns.Count];
            foreach (GridEXColumn column in this.Table.Columns)
            {
                columnArray[column.Position] = column;
            }
            bool flag = true;
            for (int i = 0; i < columnArray.Length; i++)
            {
                GridEXColumn column2 = columnArray[i];
                if (column2.Visible)
                {
                    if (!flag)
                    {
                        builder.Append(columnDelimeter);
                    }
                    else
                    {
                        flag = false;
                    }
                    if (column2.Type == typeof(string))
                    {
                        builder.Append('"');
                        builder.Append(this.EscapeQuotes(this.cells[column2.Index].Text));
                        builder.Append('"');
                    }
                    else
                    {
                        builder.Append(this.cells[column2.Index].Text);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one line per column-set row, joined by the row delimiter. Each visible set adds
        /// ColumnCount fields to every line, empty where no visible column starts at that place, so
        /// all lines have the same number of fields. For example, sets of widths 2 and 1 with two
        /// rows give two lines of three fields each.
        /// </summary>
        private void AppendColumnSetsClipString(StringBuilder builder, char columnDelimeter, char rowDelimeter)
        {
            GridEXColumnSet[] setArray = new GridEXColumnSet[this.Table.ColumnSets.Count];
            foreach (GridEXColumnSet set in this.Table.ColumnSets)
            {
                setArray[set.Index] = set;
            }
            bool flag = true;
            for (int i = 0; i < this.Table.ColumnSetRowCount; i++)
            {
                if (!flag)
                {
                    builder.Append(rowDelimeter);
                }
                else
                {
                    flag = false;
                }
                bool flag2 = true;
                for (int j = 0; j < setArray.Length; j++)
                {
                    if (setArray[j].Visible)
                    {
                        for (int k = 0; k < setArray[j].ColumnCount; k++)
                        {
                            if (!flag2)
                            {
                                builder.Append(columnDelimeter);
                            }
                            else
                            {
                                flag2 = false;
                            }
                            GridEXColumn column = setArray[j][i, k];
                            // A column spanning several places is written only at its own starting
                            // row and column; the other places it covers stay empty.
                            if ((((column != null) && column.Visible) && (column.ColumnSetRow == i)) && (column.ColumnSetColumn == k))
                            {
                                if (column.Type == typeof(string))
                                {
                                    builder.Append('"');
                                    builder.Append(this.EscapeQuotes(this.cells[column.Index].Text));
                                    builder.Append('"');
                                }
                                else
                                {
                                    builder.Append(this.cells[column.Index].Text);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only records and new records can be checked; for any other type, or a released row, the
        /// setter throws. The row is repainted only when the state really changes.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return ((this.logicalRow != null) && this.logicalRow.Checked);
            }
            set
            {
                if ((this.logicalRow != null) && ((this.rowType == RowType.Record) || (this.RowType == RowType.NewRecord)))
                {
                    if (value != this.logicalRow.Checked)
                    {
                        this.logicalRow.SetCheckState(value);
                        this.GridEX.invalidateRow(this, false);
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        private void ResetCellChanges()
        {
            if (this.cells != null)
            {
                foreach (GridEXCell cell in this.cells)
                {
                    cell.ResetChanges();
                }
            }
        }

        /// <summary>
        /// Does nothing while already editing. Only records may start an edit here; the data
        /// object, if it implements IEditableObject, is told first, then the row is marked as
        /// editing.
        /// </summary>
        public void BeginEdit()
        {
            if (!this.IsEditing)
            {
                if (this.rowType != RowType.Record)
                {
                    throw new InvalidOperationException(fg.a(-517346324));
                }
                object dataRow = this.DataRow;
                if (dataRow is IEditableObject)
                {
                    ((IEditableObject) dataRow).BeginEdit();
                }
                this.IsEditing = true;
                if (this.rowType == RowType.NewRecord)
                {
                    this.ResetCellChanges();
                    foreach (GridEXCell cell in this.cells)
                    {
                        if (cell.Column.DefaultValue != null)
                        {
                            cell.Value = cell.Column.DefaultValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts editing the new-record row or another row. For a new record, the grid first
        /// creates its data object, so that DataRow is set before IEditableObject.BeginEdit. Then
        /// every cell's changes are reset, and each column default is written into its cell as a
        /// change. In CellUpdate mode each default is also passed to column.a with the logical row.
        /// </summary>
        internal void BeginNewRecordEdit()
        {
            if (!this.IsEditing)
            {
                if (this.RowType == RowType.NewRecord)
                {
                    this.GridEX.BeginNewRecord(this, false);
                    object dataRow = this.DataRow;
                    if (dataRow is IEditableObject)
                    {
                        ((IEditableObject) dataRow).BeginEdit();
                    }
                }
                this.IsEditing = true;
                this.ResetCellChanges();
                foreach (GridEXCell cell in this.cells)
                {
                    if (cell.Column.DefaultValue != null)
                    {
                        if (this.GridEX.UpdateMode == UpdateMode.CellUpdate)
                        {
                            cell.Column.a(this.logicalRow, cell.Column.DefaultValue);
                        }
                        cell.ChangeValue(cell.Column.DefaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// Commits through IEditableObject when the data object has it. For a new record,
        /// list-change notifications are suspended around the commit and resumed in finally, even
        /// if EndEdit throws. If it throws, IsEditing stays true and the cell changes remain. Only
        /// records reset their cell changes and repaint here.
        /// </summary>
        public void EndEdit()
        {
            if (this.IsEditing)
            {
                object dataRow = this.DataRow;
                if (dataRow is IEditableObject)
                {
                    if (this.rowType == RowType.NewRecord)
                    {
                        this.logicalRow.Table.SuspendListChanged();
                    }
                    try
                    {
                        ((IEditableObject) dataRow).EndEdit();
                    }
                    finally
                    {
                        if (this.rowType == RowType.NewRecord)
                        {
                            this.logicalRow.Table.ResumeListChanged();
                        }
                    }
                }
                if (this.rowType == RowType.Record)
                {
                    this.ResetCellChanges();
                    if (this.GridEX != null)
                    {
                        this.GridEX.invalidateRow(this, true);
                    }
                }
                this.IsEditing = false;
            }
        }

        /// <summary>
        /// Follows the same steps as EndEdit, passing on any exception from the data object.
        /// </summary>
        internal void EndEditInternal()
        {
            if (this.IsEditing)
            {
                object dataRow = this.DataRow;
                if (dataRow is IEditableObject)
                {
                    if (this.rowType == RowType.NewRecord)
                    {
                        this.logicalRow.Table.SuspendListChanged();
                    }
                    try
                    {
                        ((IEditableObject) dataRow).EndEdit();
                    }
                    catch (Exception exception)
                    {
                        throw exception;
                    }
                    finally
                    {
                        if (this.rowType == RowType.NewRecord)
                        {
                            this.logicalRow.Table.ResumeListChanged();
                        }
                    }
                }
                if (this.rowType == RowType.Record)
                {
                    this.ResetCellChanges();
                    if (this.GridEX != null)
                    {
                        this.GridEX.invalidateRow(this, true);
                    }
                }
                this.IsEditing = false;
            }
        }

        /// <summary>
        /// Rolls back through IEditableObject as EndEdit commits, then detaches a new record's data
        /// object so that the row is empty again. Every row type resets its cell changes and
        /// repaints, and editing ends.
        /// </summary>
        public void CancelEdit()
        {
            if (this.IsEditing)
            {
                object dataRow = this.DataRow;
                if (dataRow is IEditableObject)
                {
                    if (this.rowType == RowType.NewRecord)
                    {
                        this.logicalRow.Table.SuspendListChanged();
                    }
                    try
                    {
                        ((IEditableObject) dataRow).CancelEdit();
                    }
                    catch (Exception exception)
                    {
                        throw exception;
                    }
                    finally
                    {
                        if (this.rowType == RowType.NewRecord)
                        {
                            this.logicalRow.Table.ResumeListChanged();
                        }
                    }
                }
                if ((this.rowType == RowType.NewRecord) && (this.logicalRow != null))
                {
                    this.logicalRow.SetDataRow(null);
                }
                this.ResetCellChanges();
                if (this.GridEX != null)
                {
                    this.GridEX.invalidateRow(this, true);
                }
                this.IsEditing = false;
            }
        }

        internal string CellError
        {
            get
            {
                if (this.cellError == null)
                {
                    return fg.a(-517345668);
                }
                return this.cellError;
            }
            // Any assignment, even of the same text, marks the error as changed.
            set
            {
                this.cellError = value;
                this.ErrorChanged = true;
            }
        }

        /// <summary>
        /// Asks the grid to repaint the row and its records; a row without a grid throws
        /// InvalidOperationException.
        /// </summary>
        public void Format()
        {
            if (this.GridEX != null)
            {
                this.GridEX.invalidateRow(this, true);
                this.GridEX.InvalidateRecords();
            }
            else
            {
                throw new InvalidOperationException(fg.a(-517346357));
            }
        }

        internal void ClearCellCaches()
        {
            foreach (GridEXCell cell in this.cells)
            {
                cell.InvalidateCache();
            }
        }

        /// <summary>
        /// True for a group header whose first child list has an owner row, which is the total row
        /// GetChildRows appends for such a header.
        /// </summary>
        internal bool HasGroupTotalRow
        {
            get
            {
                return ((this.rowType == RowType.GroupHeader) && (this.logicalRow.GetInnerList(0).OwnerRow != null));
            }
        }
    
        #region State the grid keeps on its rows

        /// <summary>
        /// The fields below hold error, preview-style and formatting state that grid code sets and
        /// reads.
        /// </summary>
        private string errorMessage = string.Empty;
        private GridEXFormatStyle previewFormatStyle;
        internal bool _errorCheckCompleted;
        internal bool ErrorUpdated;
        internal bool HasChanged;
        internal bool IsFormatted;
        internal bool ExpandGroupRow;
        internal bool _needRawRow;
        internal bool hasErrors;

        /// <summary>
        /// j is set when the data object of a new row came from a GetNewRow handler.
        /// </summary>
        internal bool j;

        /// <summary>
        /// A row counts as loaded when its logical row exists and holds a data object.
        /// </summary>
        internal bool IsLoaded
        {
            get { return this.logicalRow != null && this.logicalRow.Data != null; }
        }

        /// <summary>
        /// Goes through DataRow, so only records and new records with a data object count as bound.
        /// </summary>
        internal bool IsBoundInternal
        {
            get { return this.DataRow != null; }
        }

        /// <summary>
        /// Null is stored as an empty message, so GetErrorMessage never returns null.
        /// </summary>
        internal void SetErrorMessage(string message)
        {
            this.errorMessage = message == null ? string.Empty : message;
        }

        internal string GetErrorMessage()
        {
            return this.errorMessage;
        }

        /// <summary>
        /// Marks the row as failing (or passing) the update of its data.
        /// </summary>
        internal void a(bool hasErrors)
        {
            this.hasErrors = hasErrors;
        }

        /// <summary>
        /// The index of the row among the records of its list, for alternating colours.
        /// </summary>
        internal int GetDataRowIndex()
        {
            // Released rows give -1; otherwise the list index, which drives the even/odd choice in
            // GetAlternateRowStyle.
            return this.logicalRow == null ? -1 : this.logicalRow.ListIndex;
        }

        /// <summary>
        /// Gives the default style built up by MergeDefaultFormatStyle, or null before any merge or
        /// after ResetFormatStyles.
        /// </summary>
        internal GridEXFormatStyle GetFormatStyle()
        {
            return this.DefaultFormatStyle;
        }

        /// <summary>
        /// Uses the same copy-or-combine rule as MergeDefaultFormatStyle, and the row owns the
        /// preview style it keeps.
        /// </summary>
        internal void ApplyPreviewFormatStyle(GridEXFormatStyle formatStyle, bool merge)
        {
            if (this.previewFormatStyle == null || !merge)
            {
                this.previewFormatStyle = new GridEXFormatStyle(formatStyle);
            }
            else
            {
                GridEXFormatStyle old = this.previewFormatStyle;
                this.previewFormatStyle = old.Combine(formatStyle);
                old.Release();
            }
        }

        internal GridEXFormatStyle GetPreviewFormatStyle()
        {
            return this.previewFormatStyle;
        }

        /// <summary>
        /// The table's alternating row style for odd rows, null otherwise.
        /// </summary>
        internal GridEXFormatStyle GetAlternateRowStyle()
        {
            // Only odd data-row indexes take the alternating style: indexes 1 and 3 do, 0 and 2
            // give null. So does every row without a table or grid, or with alternating colours
            // off.
            if (this.Table == null || this.grid == null || !this.grid.AlternatingColors || this.GetDataRowIndex() % 2 == 0)
                return null;
            return this.Table.AlternatingRowFormatStyle;
        }

        /// <summary>
        /// Ends the edit (an unchanged new record's is cancelled: it adds no empty record); false
        /// when the data source refused it.
        /// </summary>
        internal bool TryEndEdit()
        {
            // Any exception from the commit or rollback, including one from the data object, gives
            // false. Since EndEdit clears IsEditing only after success, a refused row is still
            // editing afterwards.
            try
            {
                if (this.rowType == RowType.NewRecord && !this.dataChanged)
                    this.CancelEdit();
                else
                    this.EndEdit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
