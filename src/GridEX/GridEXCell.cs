/*
 * Holds the state of one cell of a grid row and column: a value the cell may own in place of the
 * row's bound data, cached display text and image, tool tip, format styles, edit tracking and
 * error state. Value reads fall back to the row for bound columns until the cell gets its own
 * value through InitValue, ChangeValue or the Value setter. The hasOwnValue, isTextCached and
 * isImageCached flags are shared by these members and cleared together on a value change, so Text
 * and Image rebuild lazily. DataChanged passes a change up to the row, and clearing it either
 * drops or restores the cell's own value, depending on whether the column is bound.
 */
using System;
using System.Windows.Forms.Design;
using System.Data;
using Janus.Windows.GridEX.Internal;
using System.Drawing;
using Janus.Windows.GridEX;
using System.Windows.Forms;

namespace Janus.Windows.GridEX {
    public class GridEXCell {
        GridEXRow row;
        GridEXColumn column;
        string toolTipText = null;
        /// <summary>
        /// When true, Value returns cellValue for a bound column instead of asking the row; an
        /// unbound column reads cellValue whatever this flag says.
        /// </summary>
        bool hasOwnValue;
        /// <summary>
        /// Set once Text has filled cellText, or when Text is assigned; any value change clears it
        /// so the next read recomputes.
        /// </summary>
        internal bool isTextCached;
        internal bool isImageCached;
        object cellValue = null;
        string cellText = bk.a("");
        GridEXFormatStyle appliedFormatStyle;
        GridEXFormatStyle formatStyle;
        /// <summary>
        /// The value held before the first ChangeValue since the last reset; setting DataChanged to
        /// false on an unbound column restores it, and ResetChanges and CommitData forget it.
        /// </summary>
        bool originalValueSaved;
        object originalValue;
        bool dataChanged;
        /// <summary>
        /// -1 means no explicit index, so ImageIndex falls back to the value list or the column.
        /// </summary>
        int imageIndex = -1;
        System.Drawing.Image image;
        System.Drawing.Image cachedImage;
        bool isMarked = false;
        string extraText = bk.a("");
        /// <summary>
        /// Once Text has been assigned, InvalidateCache leaves both caches alone, so the assigned
        /// text survives.
        /// </summary>
        bool textSetByUser = false;
        System.Drawing.Size imageSize = System.Drawing.Size.Empty;

        internal GridEXCell(GridEXRow row, GridEXColumn column) {
            this.row = row;
            this.column = column;
        }

        public GridEXRow Row {
            get {
                return this.row;
            }
        }

        public string ToolTipText {
            get {
                return this.toolTipText;
            }
            set {
                this.toolTipText = value;
            }
        }

        /// <summary>
        /// Only a null tool tip falls through to the column's header tool tip, so a tool tip set to
        /// an empty string still takes precedence.
        /// </summary>
        internal string ResolvedToolTipText {
            get {
                if (toolTipText != null) {
                    return toolTipText;
                }
                if (Column != null) {
                    return column.HeaderToolTip;
                }
                return bk.a("");
            }
        }

        public GridEXColumn Column {
            get {
                return this.column;
            }
        }

        /// <summary>
        /// After this the cell must not be read, since Value and Text dereference row and column.
        /// </summary>
        internal void Release() {
            this.row = null;

            this.column = null;

            this.cellValue = null;

            this.cellText = bk.a("");

            this.formatStyle = null;

            this.appliedFormatStyle = null;

            this.image = null;
        }

        /// <summary>
        /// Gives the cell its own value without saving an original or marking data changed, unlike
        /// ChangeValue; the caches are cleared only if Text was never assigned.
        /// </summary>
        internal void InitValue(object value) {
            this.cellValue = value;

            this.hasOwnValue = true;

            this.InvalidateCache();
        }

        public object Value {
            get {
                // Read order: a selector column on a record row reports the row's check state,
                // then the cell's own value (or cellValue for an unbound column), then the row's
                // bound value.
                if (this.column.ActAsSelector && this.row.RowType == RowType.Record) {
                    return this.row.IsChecked;
                }

                if (this.hasOwnValue || !this.column.Bound) {

                    return this.cellValue;

                } else {

                    return this.row.GetCellValue(this.column);
                }
            }
            set {
                // When the grid edits through a text box and this row is current but not in edit
                // mode, the value goes to the grid's SetValue and this cell is left untouched.
                if (!this.row.IsEditing && this.row.GridEX != null && this.row.GridEX.UpdateMode == UpdateMode.EditTextBox && this.row.GridEX.GetRow() == this.row) {
                    this.row.GridEX.SetValue(this.column, value);
                    return;
                }

                // Outside formatting or editing the value cannot be set; bound record and
                // new-record cells also need editing, and group header cells never accept a value.
                if (!(this.row.FormattingRow | this.row.IsEditing)) {
                    throw new System.InvalidOperationException(bk.a(""));
                }
                if (this.row.RowType == RowType.Record || this.row.RowType == RowType.NewRecord) {
                    if (this.column.Bound && !this.row.IsEditing) {
                        throw new System.InvalidOperationException();
                    }
                } else if (this.row.RowType == RowType.GroupHeader) {
                    throw new System.InvalidOperationException();
                }

                // For a bound column being edited, the value is passed through the column and then
                // read back from the row, so the cell stores what the row reports rather than the
                // raw argument.
                if (this.row.IsEditing && this.column.Bound && this.row.DataRow != null) {
                    this.column.a(this.row.LogicalRow, value);
                    value = this.row.GetCellValue(this.column);
                }

                cellValue = value;
                hasOwnValue = true;
                isTextCached = false;
                isImageCached = false;
                DataChanged = true;
            }
        }

        /// <summary>
        /// Only the first change since the last reset records the original: with cellValue 5,
        /// ChangeValue(7) saves 5, and a later ChangeValue(9) keeps 5. The test compares object
        /// references, so a separately boxed equal value still counts as a change.
        /// </summary>
        internal void ChangeValue(object value) {
            if (cellValue != value || !hasOwnValue) {

                if (!originalValueSaved) {
                    originalValue = cellValue;

                    originalValueSaved = true;
                }

                cellValue = value;

                this.hasOwnValue = true;

                isTextCached = false;

                isImageCached = false;

                this.DataChanged = true;
            }
        }

        /// <summary>
        /// Only a real transition acts. Turning it on marks the row changed; turning it off lets a
        /// bound cell read from its row again, or returns an unbound cell that has its own value to
        /// the value saved by its first ChangeValue. The row is not told when it turns off.
        /// </summary>
        public bool DataChanged {
            get {
                return this.dataChanged;
            }
            set {
                if (dataChanged != value) {
                    dataChanged = value;

                    if (row != null) {
                        if (dataChanged) {
                            row.SetDataChanged(true);
                        } else if (column.Bound) {
                            this.hasOwnValue = false;

                            this.isTextCached = false;

                            this.isImageCached = false;
                        } else {
                            if (originalValueSaved && hasOwnValue) {

                                cellValue = originalValue;
                                isTextCached = false;
                                isImageCached = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the fields directly, so the row is not notified and no original is restored; an
        /// unbound column keeps its current cellValue because Value reads it regardless of
        /// hasOwnValue.
        /// </summary>
        internal void ResetChanges() {
            hasOwnValue = false;

            isTextCached = false;

            isImageCached = false;

            this.originalValue = null;

            this.originalValueSaved = false;

            this.dataChanged = false;
        }

        /// <summary>
        /// Clears only the own-value flag and caches, leaving dataChanged and the saved original as
        /// they were.
        /// </summary>
        internal void ResetValue() {
            this.hasOwnValue = false;

            this.isTextCached = false;

            this.isImageCached = false;
        }

        internal void InvalidateCache() {
            if (!textSetByUser) {

                this.isTextCached = false;

                this.isImageCached = false;
            }
        }

        internal string ExtraText {
            get {
                return (bk.a("") + extraText);
            }
            set {
                extraText = value;
            }
        }

        /// <summary>
        /// Writes the flag without the row notification and value reset that DataChanged performs.
        /// </summary>
        internal bool RawDataChanged {
            get {
                return dataChanged;
            }
            set {
                dataChanged = value;
            }
        }

        public string Text {
            get {
                // Computed once and cached until a value change clears isTextCached; a filter-row
                // cell whose Value is null gets its text from bk.a, other cells from the column
                // given the current Value.
                if (!isTextCached) {
                    if (row.RowType == RowType.FilterRow && this.Value == null) {
                        cellText = (bk.a(""));
                    } else if (row != null && row.RowType == RowType.TotalRow || row.RowType == RowType.GroupFooter) {

                        cellText = column.a(Value, true);
                    } else {
                        cellText = column.a(Value, true);
                    }
                    isTextCached = true;
                }
                return cellText;
            }
            set {
                // An assigned text is cached and flagged as user-set, so it is kept until a value
                // change clears isTextCached.
                if (value != cellText || isTextCached != true) {
                    cellText = value;

                    isTextCached = true;

                    textSetByUser = true;
                }
            }
        }

        /// <summary>
        /// An explicit index wins. With a value list that replaces values, the value's list item
        /// supplies the index, falling back to the column's when the value is null or not listed.
        /// Otherwise total-row and group-footer cells get -1 and other rows the column's index.
        /// </summary>
        public int ImageIndex {
            get {
                if (imageIndex != -1) {
                    return imageIndex;
                }
                if (column.ValueList != null && column.ValueList.ReplaceValues) {
                    object val = this.Value;
                    if (val != null) {
                        GridEXValueListItem item = column.ValueList[val];
                        if (item == null)
                            return column.ImageIndex;
                        return item.ImageIndex;
                    } else
                        return column.ImageIndex;
                } else if (row.RowType != RowType.GroupFooter && row.RowType != RowType.TotalRow) {
                    return column.ImageIndex;
                } else {
                    return -1;
                }
            }
            set {
                if (value != imageIndex) {
                    imageIndex = value;
                }
            }
        }

        internal bool IsMarked {
            get {
                return isMarked;
            }
            set {
                isMarked = value;
            }
        }

        public System.Drawing.Image Image {
            get {
                System.Drawing.Image im = image;
                // A record row without a data row has no image. Otherwise the assigned image comes
                // first, then the value-list or drop-down image for the current value, then the
                // column image.
                if (row.RowType != RowType.Record || row.DataRow != null) {
                    if (!isImageCached && !isImageCached) {
                        cachedImage = null;
                        if (column.ValueList != null && column.ValueList.ReplaceValues) {
                            object val = Value;
                            if (!GridUtilities.IsNullOrDBNull(val)) {
                                GridEXValueListItem item = column.ValueList[val];
                                if (item == null) {
                                    cachedImage = column.Image;
                                } else {
                                    cachedImage = item.Image;
                                }
                            }
                        } else if (column.DropDown != null && column.DropDown.ReplaceValues && column.DropDown.ImageColumn != null) {
                            object val = Value;
                            cachedImage = column.DropDown.GetImage(val);
                        }
                        // A lookup that finds no image leaves the cache unset, so it is retried on
                        // every read.
                        if (cachedImage != null) {
                            isImageCached = true;
                        }
                    }
                    if (im == null) {
                        im = cachedImage;
                    }
                    if (im == null) {
                        im = column.Image;
                    }
                    return im;
                } else {
                    return null;
                }
            }
            set {
                if (value != image) {
                    image = value;

                    // Marking the cache valid stops lookups until the value changes; the assigned
                    // image takes precedence in the getter anyway.
                    isImageCached = true;
                }
            }
        }

        /// <summary>
        /// The image list is consulted only when no image was assigned to the cell. An in-range
        /// ImageIndex then replaces whatever Image produced, including a value-list or column
        /// image; with index 3 and a list of 2 images the Image result is kept. Any exception while
        /// reading the list is swallowed.
        /// </summary>
        internal System.Drawing.Image GetImage(System.Windows.Forms.ImageList imageList) {
            System.Drawing.Image im = null;
            im = this.Image;
            try {
                if (image == null && imageList != null) {
                    int x = this.ImageIndex;
                    if (x >= 0 && x < imageList.Images.Count) {
                        im = imageList.Images[x];
                    }
                }
            } catch {
            }
            return im;
        }

        public System.Drawing.Size ImageSize {
            get {
                return imageSize;
            }
            set {
                if (value != imageSize) {
                    imageSize = value;
                }
            }
        }

        internal GridEXFormatStyle AppliedFormatStyle {
            get {
                return appliedFormatStyle;
            }
        }

        internal void ClearAppliedFormatStyle() {
            this.appliedFormatStyle = null;
        }

        /// <summary>
        /// On the first call, or without merge, the applied style becomes a new GridEXFormatStyle
        /// built from style. With merge, the previous applied style is combined with style and
        /// released only after the combination has replaced it.
        /// </summary>
        internal void ApplyFormatStyle(GridEXFormatStyle style, bool merge) {
            if (appliedFormatStyle == null || !merge) {
                appliedFormatStyle = new GridEXFormatStyle(style);
            } else {

                GridEXFormatStyle temp = appliedFormatStyle;
                appliedFormatStyle = appliedFormatStyle.Combine(style);
                temp.Release();
            }
        }

        public GridEXFormatStyle FormatStyle {
            get {
                return formatStyle;
            }
            set {
                if (formatStyle != value) {
                    formatStyle = value;
                }
            }
        }
    
        // Validation state of the cell (ShowErrors, IDataErrorInfo).
        bool hasError;
        string errorMessage = "";
        internal bool _cellContentChanged;
        internal bool Unbound;
        internal bool IsFormatted;

        /// <summary>
        /// The tool tip text set for the cell, empty when none was set.
        /// </summary>
        internal string b() {
            return this.toolTipText == null ? "" : this.toolTipText;
        }

        internal void SetHasError(bool value) {
            this.hasError = value;
        }

        internal bool HasError() {
            return this.hasError;
        }

        /// <summary>
        /// The error flag follows the message: null or empty clears it, any other text sets it.
        /// </summary>
        internal void SetErrorMessage(string message) {
            this.errorMessage = message == null ? "" : message;
            this.hasError = this.errorMessage.Length > 0;
        }

        /// <summary>
        /// The edited value is now the data source's: the cell keeps no value of its own.
        /// </summary>
        internal void CommitData() {
            // Unlike ResetChanges, dataChanged is left unchanged, and an unbound column keeps its
            // own value.
            this.originalValueSaved = false;
            this.originalValue = null;
            if (this.column != null && this.column.Bound) {
                this.hasOwnValue = false;
            }
            this.isTextCached = false;
            this.isImageCached = false;
        }
    }
}
