using System;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms.Design;

using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Design;
using Janus.Windows.CalendarCombo;

using Convert = System.Convert;

namespace Janus.Windows.GridEX
{
    /// <summary>
    /// Control inspired in the well known ListView control.
    /// It can display data from either a bound data source 
    /// or an enumeration of items in memory.
    /// </summary>
    public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
    {
        #region Predefined Styles

        private void InitPredefinedStyles()
        {
            this.rowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.RowFormatStyle);
            this.headerFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.HeaderFormatStyle);
            this.alternatingRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.AlternatingRowFormatStyle);

            this.groupByBoxFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.GroupByBoxFormatStyle);
            this.groupByBoxInfoFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.GroupByBoxInfoFormatStyle);
            this.groupRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.GroupRowFormatStyle);
            this.groupTotalRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.GroupTotalRowFormatStyle);
            this.totalRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.TotalRowFormatStyle);

            this.newRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.NewRowFormatStyle);
            this.previewRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.PreviewRowFormatStyle);
            this.selectedFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.SelectedFormatStyle);
            this.selectedInactiveFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.SelectedInactiveFormatStyle);

            this.cardCaptionFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.CardCaptionFormatStyle);
            this.cardColumnHeaderFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.CardColumnHeaderFormatStyle);
            this.filterRowFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.FilterRowFormatStyle);

            this.linkFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.LinkFormatStyle);
            this.rowWithErrorsFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.RowWithErrorsFormatStyle);
            this.tableHeaderFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.TableHeaderFormatStyle);
            this.focusCellFormatStyle = new GridEXFormatStyle(this, PredefinedStyle.FocusCellFormatStyle);
        }

        /// <summary>
        /// Determines the default alpha level used in format styles with Alpha property empty.
        /// </summary>
        [Category("Predefined Styles"), DefaultValue(-1)]
        [Description("Determines the default alpha level used in format styles with Alpha property empty.")]
        public int DefaultAlphaLevel
        {
            get
            {
                return this.defaultAlphaLevel;
            }
            set
            {
                if ((value < -1) || (value > 255)) throw new ArgumentOutOfRangeException();
                if (value != this.defaultAlphaLevel)
                {
                    this.defaultAlphaLevel = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines the default AlphaMode used in format styles with AlphaMode empty.
        /// </summary>
        [Category("Predefined Styles"), DefaultValue(AlphaMode.Opaque)]
        [Description("Determines the default AlphaMode used in format styles with AlphaMode empty.")]
        public AlphaMode DefaultAlphaMode
        {
            get
            {
                return this.defaultAlphaMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                    throw new InvalidEnumArgumentException();

                if (value == AlphaMode.Empty)
                    throw new InvalidOperationException("AlphaMode.Inherit is not a valid value for Grid.DefaultAlphaMode");

                if (value != this.defaultAlphaMode)
                {
                    this.defaultAlphaMode = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines the default BackColorAlphaMode used in format styles with BackColorAlphaMode empty.
        /// </summary>
        [Category("Predefined Styles"), DefaultValue(AlphaMode.Empty)]
        [Description("Determines the default BackColorAlphaMode used in format styles with BackColorAlphaMode empty.")]
        public AlphaMode DefaultBackColorAlphaMode
        {
            get
            {
                return this.defaultBackColorAlphaMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                    throw new InvalidEnumArgumentException();

                if (value != this.defaultBackColorAlphaMode)
                {
                    this.defaultBackColorAlphaMode = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Determines the default ForeColorAlphaMode used in format styles with ForeColorAlphaMode empty.
        /// </summary>
        [Category("Predefined Styles"), DefaultValue(AlphaMode.Empty)]
        [Description("Determines the default ForeColorAlphaMode used in format styles with ForeColorAlphaMode empty.")]
        public AlphaMode DefaultForeColorAlphaMode
        {
            get
            {
                return this.defaultForeColorAlphaMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                    throw new InvalidEnumArgumentException();

                if (value != this.defaultForeColorAlphaMode)
                {
                    this.defaultForeColorAlphaMode = value;
                    this.Invalidate();
                }
            }
        }

        internal AlphaMode GetEffectiveBackColorAlphaMode()
        {
            if (this.defaultBackColorAlphaMode == AlphaMode.Empty)
                return this.defaultAlphaMode;
            return this.defaultBackColorAlphaMode;
        }

        internal AlphaMode GetEffectiveForeColorAlphaMode()
        {
            if (this.defaultForeColorAlphaMode == AlphaMode.Empty)
                return this.defaultAlphaMode;
            return this.defaultForeColorAlphaMode;
        }

        /// <summary>
        /// Format settings used to draw rows with errors.
        /// </summary>
        [Description("Format settings used to draw rows with errors."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle RowWithErrorsFormatStyle
        {
            get { return this.rowWithErrorsFormatStyle; }
        }

        /// <summary>
        /// Format setting used to draw link columns.
        /// </summary>
        [Description("Format setting used to draw link columns."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle LinkFormatStyle
        {
            get { return this.linkFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw the selected cell in a GridEX control.
        /// </summary>
        [Description("Format settings used to draw the selected cell in a GridEX control."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle FocusCellFormatStyle
        {
            get { return this.focusCellFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw cells in grid rows.
        /// </summary>
        [Description("Format settings used to draw cells in grid rows."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle RowFormatStyle
        {
            get { return this.rowFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw column and row headers.
        /// </summary>
        [Description("Format settings used to draw column and row headers."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle HeaderFormatStyle
        {
            get { return this.headerFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw table headers.
        /// </summary>
        [Description("Format settings used to draw table headers."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle TableHeaderFormatStyle
        {
            get { return this.tableHeaderFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw every other row when AlternatingRows property is true.
        /// </summary>
        [Description("Format settings used to draw every other row when AlternatingRows property is true."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle AlternatingRowFormatStyle
        {
            get { return this.alternatingRowFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw every the 'Group By Box'.
        /// </summary>
        [Description("Format settings used to draw every the 'Group By Box'."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle GroupByBoxFormatStyle
        {
            get { return this.groupByBoxFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw the box with the info text in the 'Group By Box'.
        /// </summary>
        [Description("Format settings used to draw the box with the info text in the 'Group By Box'."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle GroupByBoxInfoFormatStyle
        {
            get { return this.groupByBoxInfoFormatStyle; }
        }

        /// <summary>
        /// Format setting used to draw group header rows.
        /// </summary>
        [Description("Format setting used to draw group header rows."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle GroupRowFormatStyle
        {
            get { return this.groupRowFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw group total rows.
        /// </summary>
        [Description("Format settings used to draw group total rows."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle GroupTotalRowFormatStyle
        {
            get { return this.groupTotalRowFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw cells in total rows.
        /// </summary>
        [Description("Format settings used to draw cells in total rows."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle TotalRowFormatStyle
        {
            get { return this.totalRowFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw cells in the new row at the top of the control.
        /// </summary>
        [Description("Format settings used to draw cells in the new row at the top of the control."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle NewRowFormatStyle
        {
            get { return this.newRowFormatStyle; }
        }

        /// <summary>
        /// format settings used to draw preview rows.
        /// </summary>
        [Description("format settings used to draw preview rows."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle PreviewRowFormatStyle
        {
            get { return this.previewRowFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw selected rows.
        /// </summary>
        [Description("Format settings used to draw selected rows."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle SelectedFormatStyle
        {
            get { return this.selectedFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw selected rows when GridEX control is not focused.
        /// </summary>
        [Description("Format settings used to draw selected rows when GridEX control is not focused."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle SelectedInactiveFormatStyle
        {
            get { return this.selectedInactiveFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw captions in cards.
        /// </summary>
        [Description("Format settings used to draw captions in cards."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle CardCaptionFormatStyle
        {
            get { return this.cardCaptionFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw column headers in cards.
        /// </summary>
        [Description("Format settings used to draw column headers in cards."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle CardColumnHeaderFormatStyle
        {
            get { return this.cardColumnHeaderFormatStyle; }
        }

        /// <summary>
        /// Format settings used to draw cells in the filter row.
        /// </summary>
        [Description("Format settings used to draw cells in the filter row."),
        Category("Predefined Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridEXFormatStyle FilterRowFormatStyle
        {
            get { return this.filterRowFormatStyle; }
        }

        #endregion

        #region Events

        #region DeletingRecord

        private static readonly object EventDeletingRecord = new object();

        public event RowActionCancelEventHandler DeletingRecord
        {
            add { this.Events.AddHandler(EventDeletingRecord, value); }
            remove { this.Events.RemoveHandler(EventDeletingRecord, value); }
        }

        /// <summary>
        /// Raises the DeletingRecord event.
        /// </summary>
        protected virtual void OnDeletingRecord(RowActionCancelEventArgs e)
        {
            RowActionCancelEventHandler eh = (RowActionCancelEventHandler)this.Events[EventDeletingRecord];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        #endregion

        #region ParseEditValue

        private static readonly object EventParseEditValue = new object();

        /// <summary>
        /// Event fired to check the value typed in a cell before committing the changes.
        /// It allows to process the text typed by user and return a converted value.
        /// </summary>
        public event ParseEditValueEventHandler ParseEditValue
        {
            add { this.Events.AddHandler(EventParseEditValue, value); }
            remove { this.Events.RemoveHandler(EventParseEditValue, value); }
        }

        /// <summary>
        /// Raises the ParseEditValue event.
        /// </summary>
        /// <param name="e">An ParseEditValueEventArgs that contains the event data.</param>
        protected virtual void OnParseEditValue(ParseEditValueEventArgs e)
        {
            ParseEditValueEventHandler eh = (ParseEditValueEventHandler)this.Events[EventParseEditValue];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region ColumnVisbleChanging

        private static readonly object EventColumnVisibleChanging = new object();

        /// <summary>
        /// Event fired before a column is shown or hidden.
        /// </summary>
        public event ColumnActionCancelEventHandler ColumnVisibleChanging
        {
            add { this.Events.AddHandler(EventColumnVisibleChanging, value); }
            remove { this.Events.RemoveHandler(EventColumnVisibleChanging, value); }
        }

        /// <summary>
        /// Raises the ColumnVisibleChanging event.
        /// </summary>
        protected virtual void OnColumnVisibleChanging(ColumnActionCancelEventArgs e)
        {
            ColumnActionCancelEventHandler eh = (ColumnActionCancelEventHandler)this.Events[EventColumnVisibleChanging];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region ColumnVisibleChanged

        private static readonly object EventColumnVisibleChanged = new object();

        /// <summary>
        /// Event fired after a column was shown or hidden.
        /// </summary>
        public event ColumnActionEventHandler ColumnVisibleChanged
        {
            add { this.Events.AddHandler(EventColumnVisibleChanged, value); }
            remove { this.Events.RemoveHandler(EventColumnVisibleChanged, value); }
        }

        /// <summary>
        /// Raises the ColumnVisibleChanged event.
        /// </summary>
        protected virtual void OnColumnVisibleChanged(ColumnActionEventArgs e)
        {
            ColumnActionEventHandler eh = (ColumnActionEventHandler)this.Events[EventColumnVisibleChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region FieldChooserClosed

        private static readonly object EventFieldChooserClosed = new object();

        /// <summary>
        /// Event fired when the field chooser is closed.
        /// </summary>
        public event EventHandler FieldChooserClosed
        {
            add { this.Events.AddHandler(EventFieldChooserClosed, value); }
            remove { this.Events.RemoveHandler(EventFieldChooserClosed, value); }
        }

        /// <summary>
        /// Raises the FieldChooserClosed event.
        /// </summary>
        protected virtual void OnFieldChooserClosed(EventArgs e)
        {
            EventHandler eh = (EventHandler)this.Events[EventFieldChooserClosed];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region RowDoubleClick

        private static readonly object EventRowDoubleClick = new object();

        /// <summary>
        /// Event fired after a row was double clicked.
        /// </summary>
        public event RowActionEventHandler RowDoubleClick
        {
            add { this.Events.AddHandler(EventRowDoubleClick, value); }
            remove { this.Events.RemoveHandler(EventRowDoubleClick, value); }
        }

        /// <summary>
        /// Raises the RowDoubleClick event.
        /// </summary>
        protected virtual void OnRowDoubleClick(RowActionEventArgs e)
        {
            RowActionEventHandler eh = (RowActionEventHandler)this.Events[EventRowDoubleClick];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region EditModeChanged

        private static readonly object EventEditModeChanged = new object();

        /// <summary>
        /// Event fired when the edit mode in a cell changed.
        /// </summary>
        public event EventHandler EditModeChanged
        {
            add { this.Events.AddHandler(EventEditModeChanged, value); }
            remove { this.Events.RemoveHandler(EventEditModeChanged, value); }
        }

        /// <summary>
        /// Raises the EditModeChanged event.
        /// </summary>
        protected virtual void OnEditModeChanged(EventArgs e)
        {
            if (!supportsCustomContextMenus)
            {
                // Disable context menus in embedded edit controls, since they could mess with
                // the editing process.
                Control editTextBox = this.EditTextBox;
                if (editTextBox != null) editTextBox.ContextMenu = new ContextMenu();
            }

            EventHandler eh = (EventHandler)this.Events[EventEditModeChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region GetChildList

        private static readonly object EventGetChildList = new object();

        /// <summary>
        /// Event fired when a row is loading the list of one of its child tables
        /// </summary>
        [Description("Event fired when a row is loading the list of one of its child tables")]
        public event GetChildListEventHandler GetChildList
        {
            add { this.Events.AddHandler(EventGetChildList, value); }
            remove { this.Events.RemoveHandler(EventGetChildList, value); }
        }

        /// <summary>
        /// Raises the GetChildList event.
        /// </summary>
        /// <param name="e">An GetChildListEventArgs that contains the event data.</param>
        protected virtual void OnGetChildList(GetChildListEventArgs e)
        {
            GetChildListEventHandler eh = (GetChildListEventHandler)this.Events[EventGetChildList];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        internal IList ExecuteGetChildList(InternalRow rowBuilder, GridEXTable table)
        {
            GridEXRow currentRow = this.GetRow(rowBuilder);
            GetChildListEventArgs args = new GetChildListEventArgs(currentRow, table);
            this.OnGetChildList(args);
            if (args.ChildList is DataTable)
                return new DataView((DataTable)args.ChildList);
            else
                return (IList)args.ChildList;
        }
        #endregion

        #region RowDrag

        private static readonly object EventRowDrag = new object();

        /// <summary>
        /// Event fired when a row is dragged in the control
        /// </summary>
        [Description("Event fired when a row is dragged in the control")]
        public event RowDragEventHandler RowDrag
        {
            add { this.Events.AddHandler(EventRowDrag, value); }
            remove { this.Events.RemoveHandler(EventRowDrag, value); }
        }

        /// <summary>
        /// Raises the RowDrag event.
        /// </summary>
        /// <param name="e">An RowDragEventArgs that contains the event data.</param>
        protected virtual void OnRowDrag(RowDragEventArgs e)
        {
            RowDragEventHandler eh = (RowDragEventHandler)this.Events[EventRowDrag];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region InputMaskError

        private static readonly object EventInputMaskError = new object();

        /// <summary>
        /// Event fired when the control can not commit changes in a cell because the 
        /// text entered by the user does not match the input mask defined for the cell.
        /// </summary>
        [Description("Event fired when the control can not commit changes in a cell because the text entered by the user does not match the input mask defined for the cell.")]
        public event InputMaskErrorEventHandler InputMaskError
        {
            add { this.Events.AddHandler(EventInputMaskError, value); }
            remove { this.Events.RemoveHandler(EventInputMaskError, value); }
        }

        /// <summary>
        /// Raises the InputMaskError event.
        /// </summary>
        /// <param name="e">An InputMaskErrorEventArgs that contains the event data.</param>
        protected virtual void OnInputMaskError(InputMaskErrorEventArgs e)
        {
            InputMaskErrorEventHandler eh = (InputMaskErrorEventHandler)this.Events[EventInputMaskError];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region CellValueChanged

        private static readonly object EventCellValueChanged = new object();

        /// <summary>
        /// Event fired when the value in the current cell has changed.
        /// </summary>
        [Description("Event fired when the value in the current cell has changed.")]
        public event ColumnActionEventHandler CellValueChanged
        {
            add { this.Events.AddHandler(EventCellValueChanged, value); }
            remove { this.Events.RemoveHandler(EventCellValueChanged, value); }
        }

        /// <summary>
        /// Raises the CellValueChanged event.
        /// </summary>
        protected virtual void OnCellValueChanged(ColumnActionEventArgs e)
        {
            ColumnActionEventHandler eh = (ColumnActionEventHandler)this.Events[EventCellValueChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region CancelingCellEdit

        private static readonly object EventCancelingCellEdit = new object();

        /// <summary>
        /// Event fired when the changes in a cell are about to be canceled by the user.
        /// </summary>
        [Description("Event fired when the changes in a cell are about to be canceled by the user.")]
        public event ColumnActionCancelEventHandler CancelingCellEdit
        {
            add { this.Events.AddHandler(EventCancelingCellEdit, value); }
            remove { this.Events.RemoveHandler(EventCancelingCellEdit, value); }
        }

        /// <summary>
        /// Raises the CancelingCellEdit event.
        /// </summary>
        protected virtual void OnCancelingCellEdit(ColumnActionCancelEventArgs e)
        {
            ColumnActionCancelEventHandler eh = (ColumnActionCancelEventHandler)this.Events[EventCancelingCellEdit];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region CellEditCanceled

        private static readonly object EventCellEditCanceled = new object();

        /// <summary>
        /// Event fired when the changes in a cell are canceled by the user.
        /// </summary>
        [Description("Event fired when the changes in a cell are canceled by the user.")]
        public event ColumnActionEventHandler CellEditCanceled
        {
            add { this.Events.AddHandler(EventCellEditCanceled, value); }
            remove { this.Events.RemoveHandler(EventCellEditCanceled, value); }
        }

        /// <summary>
        /// Raises the CellEditCanceled event.
        /// </summary>
        protected virtual void OnCellEditCanceled(ColumnActionEventArgs e)
        {
            ColumnActionEventHandler eh = (ColumnActionEventHandler)this.Events[EventCellEditCanceled];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region CancelingRowEdit

        private static readonly object EventCancelingRowEdit = new object();

        /// <summary>
        /// Event fired when the changes in a row are about to be canceled by the user.
        /// </summary>
        [Description("Event fired when the changes in a row are about to be canceled by the user.")]
        public event RowActionCancelEventHandler CancelingRowEdit
        {
            add { this.Events.AddHandler(EventCancelingRowEdit, value); }
            remove { this.Events.RemoveHandler(EventCancelingRowEdit, value); }
        }

        /// <summary>
        /// Raises the CancelingRowEdit event.
        /// </summary>
        protected virtual void OnCancelingRowEdit(RowActionCancelEventArgs e)
        {
            RowActionCancelEventHandler eh = (RowActionCancelEventHandler)this.Events[EventCancelingRowEdit];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region RowEditCanceled

        private static readonly object EventRowEditCanceled = new object();

        /// <summary>
        /// Event fired when the changes in a row are canceled by the user.
        /// </summary>
        [Description("Event fired when the changes in a row are canceled by the user.")]
        public event RowActionEventHandler RowEditCanceled
        {
            add { this.Events.AddHandler(EventRowEditCanceled, value); }
            remove { this.Events.RemoveHandler(EventRowEditCanceled, value); }
        }

        /// <summary>
        /// Raises the RowEditCanceled event.
        /// </summary>
        protected virtual void OnRowEditCanceled(RowActionEventArgs e)
        {
            RowActionEventHandler eh = (RowActionEventHandler)this.Events[EventRowEditCanceled];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region GetNewRow

        private static readonly object EventGetNewRow = new object();

        /// <summary>
        /// Event fired when the GridEX control is about to add a new row.
        /// </summary>
        [Description("Event fired when the GridEX control is about to add a new row.")]
        public event GetNewRowEventHandler GetNewRow
        {
            add { this.Events.AddHandler(EventGetNewRow, value); }
            remove { this.Events.RemoveHandler(EventGetNewRow, value); }
        }

        /// <summary>
        /// Raises the GetNewRow event.
        /// </summary>
        /// <param name="e">An GetNewRowEventArgs that contains the event data.</param>
        protected virtual void OnGetNewRow(GetNewRowEventArgs e)
        {
            GetNewRowEventHandler eh = (GetNewRowEventHandler)this.Events[EventGetNewRow];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region FirstChange

        private static readonly object EventFirstChange = new object();

        /// <summary>
        /// Occurs when the GridEX control is about to add a new row.
        /// </summary>
        [Description("Occurs when the GridEX control is about to add a new row.")]
        public event RowActionEventHandler FirstChange
        {
            add { this.Events.AddHandler(EventFirstChange, value); }
            remove { this.Events.RemoveHandler(EventFirstChange, value); }
        }

        /// <summary>
        /// Raises the FirstChange event.
        /// </summary>
        /// <param name="e">An RowActionEventArgs that contains the event data.</param>
        protected virtual void OnFirstChange(RowActionEventArgs e)
        {
            RowActionEventHandler eh = (RowActionEventHandler)this.Events[EventFirstChange];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region RowCountChanged

        private static readonly object EventRowCountChanged = new object();

        /// <summary>
        /// Occurs when the RowCount property changes.
        /// </summary>
        [Description("Occurs when the RowCount property changes.")]
        public event EventHandler RowCountChanged
        {
            add { this.Events.AddHandler(EventRowCountChanged, value); }
            remove { this.Events.RemoveHandler(EventRowCountChanged, value); }
        }

        /// <summary>
        /// Raises the RowCountChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnRowCountChanged(EventArgs e)
        {
            EventHandler eh = (EventHandler)this.Events[EventRowCountChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region FormattingRow

        private static readonly object EventFormattingRow = new object();

        /// <summary>
        /// Occurs each time a GridEXRow is loaded for display
        /// </summary>
        [Description("Occurs each time a GridEXRow is loaded for display")]
        public event RowLoadEventHandler FormattingRow
        {
            add { this.Events.AddHandler(EventFormattingRow, value); }
            remove { this.Events.RemoveHandler(EventFormattingRow, value); }
        }

        /// <summary>
        /// Raises the FormattingRow event.
        /// </summary>
        /// <param name="e">An RowLoadEventHandler that contains the event data.</param>
        protected virtual void OnFormattingRow(RowLoadEventArgs e)
        {
            RowLoadEventHandler eh = (RowLoadEventHandler)this.Events[EventFormattingRow];
            if (eh != null)
            {
                try
                {
                    e.Row.FormattingRow = true;
                    eh(this, e);
                }
                catch
                {
                }
                finally
                { 
                    e.Row.FormattingRow = false;
                }
            }
        }
        #endregion

        #region LoadingRow

        private static readonly object EventLoadingRow = new object();

        /// <summary>
        /// Occurs each time a GridEXRow is loaded.
        /// </summary>
        [Description("Occurs each time a GridEXRow is loaded.")]
        public event RowLoadEventHandler LoadingRow
        {
            add { this.Events.AddHandler(EventLoadingRow, value); }
            remove { this.Events.RemoveHandler(EventLoadingRow, value); }
        }

        /// <summary>
        /// Raises the LoadingRow event.
        /// </summary>
        protected virtual void OnLoadingRow(RowLoadEventArgs e)
        {
            RowLoadEventHandler eh = (RowLoadEventHandler)this.Events[EventLoadingRow];
            if (eh != null)
            {
                try
                {
                    e.Row.FormattingRow = true;
                    eh(this, e);
                }
                catch
                {
                }
                finally
                {
                    foreach (GridEXCell cell in e.Row.Cells)
                    {
                        if (cell.DataChanged)
                        {
                            cell._cellContentChanged = false;
                        }
                    }
                    e.Row.HasChanged = false;
                    e.Row.FormattingRow = false;
                }
            }
        }
        #endregion

        #region CellEdited

        private static readonly object EventCellEdited = new object();

        /// <summary>
        /// Occurs after cell edition ends.
        /// </summary>
        [Description("Occurs after cell edition ends.")]
        public event ColumnActionEventHandler CellEdited
        {
            add { this.Events.AddHandler(EventCellEdited, value); }
            remove { this.Events.RemoveHandler(EventCellEdited, value); }
        }

        /// <summary>
        /// Raises the CellEdited event.
        /// </summary>
        protected virtual void OnCellEdited(ColumnActionEventArgs e)
        {
            ColumnActionEventHandler eh = (ColumnActionEventHandler)this.Events[EventCellEdited];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region EditingCell

        private static readonly object EventEditingCell = new object();

        /// <summary>
        /// Occurs before the user enters edit mode by typing a character or clicking in a cell.
        /// </summary>
        [Description("Occurs before the user enters edit mode by typing a character or clicking in a cell.")]
        public event EditingCellEventHandler EditingCell
        {
            add { this.Events.AddHandler(EventEditingCell, value); }
            remove { this.Events.RemoveHandler(EventEditingCell, value); }
        }

        /// <summary>
        /// Raises the EditingCell event.
        /// </summary>
        protected virtual void OnEditingCell(EditingCellEventArgs e)
        {
            EditingCellEventHandler eh = (EditingCellEventHandler)this.Events[EventEditingCell];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region MovingColumn

        private static readonly object EventMovingColumn = new object();

        /// <summary>
        /// Occurs before a column is moved by the user.
        /// </summary>
        [Description("Occurs before a column is moved by the user.")]
        public event MovingColumnEventHandler MovingColumn
        {
            add { this.Events.AddHandler(EventMovingColumn, value); }
            remove { this.Events.RemoveHandler(EventMovingColumn, value); }
        }

        /// <summary>
        /// Raises the MovingColumn event.
        /// </summary>
        protected virtual void OnMovingColumn(MovingColumnEventArgs e)
        {
            MovingColumnEventHandler eh = (MovingColumnEventHandler)this.Events[EventMovingColumn];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region ColumnMoved

        private static readonly object EventColumnMoved = new object();

        /// <summary>
        /// Occurs after a column has been moved by the user.
        /// </summary>
        [Description("Occurs after a column has been moved by the user.")]
        public event ColumnActionEventHandler ColumnMoved
        {
            add { this.Events.AddHandler(EventColumnMoved, value); }
            remove { this.Events.RemoveHandler(EventColumnMoved, value); }
        }

        /// <summary>
        /// Raises the ColumnMoved event.
        /// </summary>
        protected virtual void OnColumnMoved(ColumnActionEventArgs e)
        {
            ColumnActionEventHandler eh = (ColumnActionEventHandler)this.Events[EventColumnMoved];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region CellUpdated

        private static readonly object EventCellUpdated = new object();

        /// <summary>
        /// Occurs after changes in a cell are copied into the row's buffer.
        /// </summary>
        [Description("Occurs after changes in a cell are copied into the row's buffer.")]
        public event ColumnActionEventHandler CellUpdated
        {
            add { this.Events.AddHandler(EventCellUpdated, value); }
            remove { this.Events.RemoveHandler(EventCellUpdated, value); }
        }

        /// <summary>
        /// Raises the CellUpdated event.
        /// </summary>
        protected virtual void OnCellUpdated(ColumnActionEventArgs e)
        {
            ColumnActionEventHandler eh = (ColumnActionEventHandler)this.Events[EventCellUpdated];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region UpdatingCell

        private static readonly object EventUpdatingCell = new object();

        /// <summary>
        /// Occurs before updating the changes in a cell to the row's buffer
        /// </summary>
        [Description("Occurs before updating the changes in a cell to the row's buffer")]
        public event UpdatingCellEventHandler UpdatingCell
        {
            add { this.Events.AddHandler(EventUpdatingCell, value); }
            remove { this.Events.RemoveHandler(EventUpdatingCell, value); }
        }

        /// <summary>
        /// Raises the UpdatingCell event.
        /// </summary>
        protected virtual void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            UpdatingCellEventHandler eh = (UpdatingCellEventHandler)this.Events[EventUpdatingCell];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region Error

        private static readonly object EventError = new object();

        /// <summary>
        /// Occurs as the result of an error when updating a row.
        /// </summary>
        [Description("Occurs as the result of an error when updating a row.")]
        public event ErrorEventHandler Error
        {
            add { this.Events.AddHandler(EventError, value); }
            remove { this.Events.RemoveHandler(EventError, value); }
        }

        /// <summary>
        /// Raises the Error event.
        /// </summary>
        protected virtual void OnError(ErrorEventArgs e)
        {
            ErrorEventHandler eh = (ErrorEventHandler)this.Events[EventError];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region DeletingRecords

        private static readonly object EventDeletingRecords = new object();

        /// <summary>
        /// Occurs before one or more rows are about to be deleted.
        /// </summary>
        [Description("Occurs before one or more rows are about to be deleted.")]
        public event CancelEventHandler DeletingRecords
        {
            add { this.Events.AddHandler(EventDeletingRecords, value); }
            remove { this.Events.RemoveHandler(EventDeletingRecords, value); }
        }

        /// <summary>
        /// Raises the DeletingRecords event.
        /// </summary>
        protected virtual void OnDeletingRecords(CancelEventArgs e)
        {
            CancelEventHandler eh = (CancelEventHandler)this.Events[EventDeletingRecords];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region RecordsDeleted

        private static readonly object EventRecordsDeleted = new object();

        /// <summary>
        /// Occurs after one or more records have been deleted
        /// </summary>
        [Description("Occurs after one or more records have been deleted")]
        public event EventHandler RecordsDeleted
        {
            add { this.Events.AddHandler(EventRecordsDeleted, value); }
            remove { this.Events.RemoveHandler(EventRecordsDeleted, value); }
        }

        /// <summary>
        /// Raises the RecordsDeleted event.
        /// </summary>
        protected virtual void OnRecordsDeleted(EventArgs e)
        {
            EventHandler eh = (EventHandler)this.Events[EventRecordsDeleted];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #region GroupsChanging

        private static readonly object EventGroupsChanging = new object();

        /// <summary>
        /// Occurs before changes in the groups collection are applied.
        /// </summary>
        [Description("Occurs before changes in the groups collection are applied.")]
        public event GroupsChangingEventHandler GroupsChanging
        {
            add { this.Events.AddHandler(EventGroupsChanging, value); }
            remove { this.Events.RemoveHandler(EventGroupsChanging, value); }
        }

        /// <summary>
        /// Raises the GroupsChanging event.
        /// </summary>
        protected virtual void OnGroupsChanging(GroupsChangingEventArgs e)
        {
            GroupsChangingEventHandler eh = (GroupsChangingEventHandler)this.Events[EventGroupsChanging];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion

        #endregion
    }
}
