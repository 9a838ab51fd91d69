/*
 * Handles what the grid does after a table's sort, grouping or totals change, and draws tree lines
 * and images from one chosen source. It also manages hover tooltips and hot tracking, resize and
 * expand-box hit tests, expanding and collapsing rows and cards, and wrapping internal rows in
 * GridEXRow objects. Wrappers come first from the current row, then from rowCache; only on a miss
 * is a new one created, announced through OnLoadingRow and formatted, while dirty group and total
 * wrappers are rebuilt. Most refresh paths and setters end in InvalidateRecords so the next paint
 * shows the change. Mouse moves go through f(MouseEventArgs), where an active resize, drag or
 * pending action takes priority over hover tracking.
 */
namespace Janus.Windows.GridEX
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using System.Drawing.Text;
	using Janus.Windows.GridEX.Internal;
	using Janus.Windows.GridEX.EditControls;
    using System.Security.Permissions;
    using Janus.Windows.Common;
    using Janus.Windows.Common.Layouts;
    using Janus.Windows.Common.Design;
    using System.ComponentModel.Design;
    using Janus.Windows.Common.Design.Editors;
	using Janus.Windows.GridEX.Design;
    
    #region Contol

    /// <summary>
	/// The UI control to display hierarchical data.
	/// </summary>
    public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport
        , IJanusControl, ITextBoxOwner
    {
        #region Internal

        /// <summary>
        /// Commits the pending cell edit and saves a changed current row before the row list hears
        /// that sort values changed, so the new order uses the committed values. It then calls
        /// Changed on the table, scrolls the current Row into view and repaints.
        /// </summary>
        internal void k(GridEXTable by)
        {
            this.AcceptEdit();
            if (this.currentRow != null && this.currentRow.DataChanged) 
                UpdateData();
            
			this.dataManager.GetRows().OnSortValueChanged();
            by.Changed();
            EnsureVisible(Row);
            this.InvalidateRecords();
        }
        /// <summary>
        /// Regroups rows for the given table while keeping the user's place. It remembers the
        /// current column and logical row, then clears the current row, the current column and the
        /// selection. After the row list regroups, it restores the column and returns to the
        /// remembered record when that record is still visible. Otherwise it moves to row 0, or to
        /// -1 when no rows remain. The finally block repaints, clears cell caches and resets the
        /// scroll bars even when regrouping throws.
        /// </summary>
        internal void l(GridEXTable by)
        {
            try
            {
                GridEXColumn hf = this.currentColumn;
                DateTime currentDateTime = DateTime.Now;
                long st1 = currentDateTime.Ticks;
                InternalRow ry = null;
                if (this.currentRow != null) 
                    ry = this.currentRow.LogicalRow;

				// Shows the wait cursor while regrouping; the saved cursor is put back at the end
				// of the try block.
				Cursor c = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				// The edit is committed and a changed row saved here, before SetCurrentRow(null)
				// drops the current row object below.
				this.AcceptEdit();

				if (this.currentRow != null && this.currentRow.DataChanged) UpdateData();

				// cih stays true while the current row is cleared and the groups are rebuilt; it
				// is reset on both the normal path and the catch path.
				cih = true;
				this.SetCurrentRow(null);
                this.currentColumn = null;
                // cix is true only for the duration of SelectedItems.Clear().
                this.cix = true;
                this.SelectedItems.Clear();
                this.cix = false;
                if (this.dataManager != null && this.dataManager.GetRows() != null) 
                    this.dataManager.GetRows().OnGroupsChanged(by);

				by.Changed();

				cih = false;
				
                // Puts back the column saved in hf, so after regrouping the user stays in the same
                // column.
                this.currentColumn = hf;
                if (this.rowCount > 0)
                {
                    // If the remembered record is not visible in the regrouped list, the first row
                    // becomes current instead.
                    if (ry != null && ry.Visible)
                    {
                        // Position is the record's index in the regrouped list, which can differ
                        // from the row index it had before.
                        this.MoveToRow(ry.Position);
                        this.af();
                    }
                    else
                        this.Row = 0;
                }
                else
                    this.SetRowInRange(-1);

				this.p(this.rootTable);

				Cursor.Current = c;
				
				currentDateTime = DateTime.Now;
                long st2 = currentDateTime.Ticks - st1;
			}
			catch (Exception ex)
			{
				// Clearing cih here keeps a failed regroup from leaving it set; the exception goes
				// to HandleError with false.
				cih = false;
				this.HandleError(ex, false);
			}
            finally
            {
                // Runs on success and on failure, so the display, cell caches and scroll range
                // match whatever row list now exists.
                this.InvalidateRecords();
                this.rowCache.ClearCellCaches();
                this.SetScrollBarValues();
            }
        }

        /// <summary>
        /// Calls aq and repaints; the table argument is not read.
        /// </summary>
        internal void m(GridEXTable by)
        {
            this.aq();
            this.InvalidateRecords();
        }

        /// <summary>
        /// Refreshes summaries after grouped data changes. It rebuilds the displayed list, marks
        /// every cached group footer and total row dirty so g(InternalRow) rebuilds them with new
        /// totals, and invalidates formatting. If the current row is itself a footer or total row,
        /// it is detached and fetched again at the same position, so it is rebuilt too.
        /// </summary>
        internal void Q()
        {
            // Without a data manager or row list nothing is bound, so there is nothing to refresh.
            if (this.dataManager == null || this.dataManager.GetRows() == null)
                return;

            this.dataManager.GetRows().MakeList();
            foreach (GridEXRow cachedRow in this.rowCache)
            {
                if (cachedRow.RowType == RowType.GroupFooter || cachedRow.RowType == RowType.TotalRow)
                    cachedRow.IsDirty = true;
            }
            this.rowCache.InvalidateFormatting();
            if (this.currentRow != null)
            {
                if (this.currentRow.RowType == RowType.GroupFooter || this.currentRow.RowType == RowType.TotalRow)
                {
                    // SetCurrentRow(null) must come before GetRow. g returns the current row
                    // object as is when its logical row matches, so without clearing it the old
                    // footer would come back unchanged.
                    int position = this.Row;
                    this.SetCurrentRow(null);
                    this.SetCurrentRow(this.GetRow(position));
                }
            }
            this.InvalidateRecords();
        }
        #endregion

		#region Selection
		/// <summary>
		/// The setter only stores the new value; it does not repaint or change the existing
		/// selection.
		/// </summary>
		[DefaultValue(SelectionMode.Default)]
		[Category("Behavior")]
		[Description("Determines how the user can select rows in the control.")]
        public SelectionMode SelectionMode
        {
            get
            {
                return this.selectionMode;
            }
            set
            {
				if (value != this.selectionMode)
				{
					this.selectionMode = value;
				}
            }
        }
        
        [DefaultValue(CellSelectionMode.HighlightOnlyCell)]
		[Category("Behavior")]
        [Description("Determines how the selected cell is highlighted.")]
        public CellSelectionMode CellSelectionMode
        {
            get
            {
                return this.cellSelectionMode;
            }
            // Every assignment repaints, even when the value is unchanged.
            set
            {
                this.cellSelectionMode = value;
                this.InvalidateRecords();
            }
        }
		#endregion

		#region Hierarchical tables
		/// <summary>
		/// Indicates whether tree lines should be drawn in hierarchical mode.
		/// </summary>
		[Category("Appearance")]
        [DefaultValue(true)]
		[Description("Indicates whether tree lines should be drawn in hierarchical mode.")]
		public bool TreeLines
		{
			get
			{
				return this.cik;
			}
			set
			{
				// Repaints only when the value actually changes.
				if (value != this.cik)
				{
					this.cik = value;
					this.InvalidateRecords();
				}
			}
		}

		/// <summary>
		/// The color of tree lines in hierarchical mode.
		/// </summary>
        [Category("Appearance")]
		[Description("The color of tree lines in hierarchical mode.")]
		public Color TreeLineColor
		{
			get
			{
				return this.cil;
			}
			set
			{
				// L and M cache pens built from cil, so they pick up a new color only after N has
				// disposed them.
				if (value != this.cil)
				{
					this.cil = value;
					this.InvalidateRecords();
				}
			}
		}
		/// <summary>
		/// ControlDark is the default color; ShouldSerializeTreeLineColor returns true only when
		/// cil differs from it, so only a changed color is written out.
		/// </summary>
		public void ResetTreeLineColor()
		{
			this.TreeLineColor = SystemColors.ControlDark;
		}
		public bool ShouldSerializeTreeLineColor()
		{
			return ! this.cil.Equals(SystemColors.ControlDark);
		}

        /// <summary>
        /// Builds a solid pen from cil on first use and returns that same instance until N disposes
        /// it.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private Pen L()
        {
            if (this.cim == null)
                this.cim = new Pen(this.cil);
            return this.cim;
        }

        /// <summary>
        /// Builds a hatch pen from cil with Color.Empty as the second color, cached the same way as
        /// the pen from L.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private Pen M()
        {
            if (this.cin == null)
                this.cin = GridUtilities.CreateHatchPen(this.cil, Color.Empty);
            return this.cin;
        }

        /// <summary>
        /// Disposes both cached pens and sets their fields to null, so the next call to L or M
        /// builds new ones from the current cil. It then calls gvn on the root table, when there is
        /// one, and gsk on axc.
        /// </summary>
        private void N()
        {
            if (this.cim != null)
            {
                this.cim.Dispose();
                this.cim = null;
            }
            if (this.cin != null)
            {
                this.cin.Dispose();
                this.cin = null;
            }
            if (this.rootTable != null)
                this.rootTable.gvn();
            this.axc.gsk();
        }

		/// <summary>
		/// Indicates whether the control should display hierarchical tables.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Indicates whether the control should display hierarchical tables.")]
		public bool Hierarchical
		{
			get
			{
				return this.cio;
			}
			set
			{
				// When data is bound, the row list is rebuilt and repainted, because switching
				// modes changes which rows are listed. An open field chooser is shown again, and
				// the scroll range is updated in every case.
				if (value != this.cio)
				{
					this.cio = value;
					if (this.dataManager != null && this.dataManager.GetRows() != null)
					{
						this.dataManager.GetRows().MakeList();
						this.InvalidateRecords();
					}
 
					if (this.fieldChooser != null) 
						this.ShowFieldChooser();

                    this.SetScrollBarValues();
				}
			}
		}
		#endregion

		#region Appearance
		/// <summary>
		/// The ImageList that contains the images used in the control.
        /// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("The ImageList that contains the images used in the control.")]
		public ImageList ExternalImageList
		{
			get
			{
				return this.cip;
			}
			set
			{
				if (value != this.cip)
				{					
					this.cip = value;
					this.InvalidateRecords();
				}
			}
		}

        /// <summary>
        /// Delegates to O, so the base class and this file read images from the same source.
        /// </summary>
        protected override ImageList GetControlImageList()
        {
            return this.O();
        }

        /// <summary>
        /// A drop-down whose cvl is set takes its images from that grid, by calling cvl.GridEX.O()
        /// in turn. Otherwise clh picks InternalImageList or the external list cip, which may be
        /// null.
        /// </summary>
        internal ImageList O()
        {
            if (this is GridEXDropDown)
            {
                GridEXDropDown dropDown = (GridEXDropDown) this;
                if (dropDown.cvl != null)
                    return dropDown.cvl.GridEX.O();
            }
            if (this.clh == ImageSource.Internal)
                return this.InternalImageList;
            return this.cip;
        }

        /// <summary>
        /// Returns null instead of throwing when no external list is set or the index is out of
        /// range. For example, with four external images, index 4 gives null. The internal list is
        /// not range-checked here, but any exception from its indexer is caught and also yields
        /// null.
        /// </summary>
        private Image h(int by)
        {
            try
            {
                if (this.clh == ImageSource.Internal)
                    return this.InternalImageList.Images[by];
                if (this.cip != null)
                {
                    if (by >= 0 && by < this.cip.Images.Count)
                        return this.cip.Images[by];
                    return null;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same clh choice as O but without the drop-down redirect, and gives Size(0, 0)
        /// when no external list is set.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal Size P()
        {
            if (this.clh == ImageSource.Internal)
                return this.InternalImageList.ImageSize;
            if (this.cip != null)
                return this.cip.ImageSize;
            return new Size(0, 0);
        }
		#endregion

        #region Mouse events
		
        /// <summary>
        /// Shows the tooltip for the item under the mouse, and does work only when that item
        /// changes. It hides the tooltip for a null item, or for the cell being edited when
        /// EditMode is OnMouseDown. Cells use non-empty text from the cell's b() first and
        /// otherwise follow the column's CellToolTip setting. Headers use their header tooltip, and
        /// row headers and card captions show the row's error message. Other item kinds keep empty
        /// text.
        /// </summary>
        private void c(LayoutItem by)
        {
            if (this.cib != by)
            {
                this.cib = by;
                if (this.cib == null || (this.cib == this.calcEditCell(this.currentRow, this.currentColumn) && this.EditMode == EditMode.OnMouseDown))
                {
                    this.J();
                    return;
                }
                this.K();
                string txt = "";
                Point point = Point.Empty;
                // Resets the tooltip to a single line with no size limit before each item, so wrap
                // settings from a word-wrapped cell do not carry over.
                toolTip.SetMultiline(false);
                toolTip.SetMaximumSize(new Size(0, 0));
                switch (by.ItemType)
                {
                    case LayoutItemType.Cell:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.CardCell:
                        // A cell item without an owning row has no cell to read, so the tooltip is
                        // hidden.
                        if (by.Owner == null || by.Owner.GridEXRow == null)
                        {
                            this.J();
                            return;
                        }
                        if (by.Owner.GridEXRow.Cells[by.Column].b().Length > 0)
                            txt = by.Owner.GridEXRow.Cells[by.Column].b();
                        else if (by.Column != null)
                        {
                            switch (by.Column.CellToolTip)
                            {
                                case CellToolTip.UseCellToolTipText:
                                    txt = by.Owner.GridEXRow.Cells[by.Column].ResolvedToolTipText;
                                    break;
                                case CellToolTip.UseHeaderToolTip:
                                    txt = by.Column.HeaderToolTip;
                                    break;
                                case CellToolTip.TruncatedText:
                                    Rectangle rectangle = by.Bounds;
                                    Size size = rectangle.Size;
                                    if ((by.Bounds.Width > size.Width || by.Bounds.Height > size.Height))
                                    {
                                        rectangle = this.CalcBounds(by.Bounds, by.ExtendsOverColumns);
                                        point = rectangle.Location;
                                        point = PointToScreen(point);
                                        txt = by.Text;
                                        if (by.Column.WordWrap)
                                        {
                                            toolTip.SetMultiline(true);
                                            toolTip.SetMaximumSize(new Size(size.Width, 0));
                                        }
                                    }
                                    break;
                            }
                        }

                        break;
                    case LayoutItemType.ColumnHeader:
                    case LayoutItemType.CardHeader:
                        txt = by.Column.HeaderToolTip;
                        break;
                    case LayoutItemType.ColumnSetHeader:
                        txt = by.ColumnSet.HeaderToolTip;
                        break;
                    case LayoutItemType.RowHeader:
                    case LayoutItemType.CardCaption:
                        if (by.Owner != null && by.Owner.GridEXRow != null)
                            txt = by.Owner.GridEXRow.GetErrorMessage();
                        break;
                    case LayoutItemType.PreviewRow:
                        break;
                    case LayoutItemType.GroupByBoxInfo:
                        break;
                    case LayoutItemType.GroupByBoxHeader:
                        break;
                    case LayoutItemType.GroupHeaderRow:
                        break;
                }
                // point stays Point.Empty unless the truncated-text branch set it. ItemBounds gets
                // the item's screen rectangle before the last Show call passes the chosen text.
                toolTip.Location = point;
                toolTip.Show(bk.a(""));
                Rectangle nonClientRectangle = this.CalcBounds(this.cib.Bounds, this.cib.ExtendsOverColumns);
                nonClientRectangle.Location = PointToScreen(nonClientRectangle.Location);
                toolTip.ItemBounds = nonClientRectangle;
                toolTip.Show(txt);
            }
        }
        /// <summary>
        /// Only hides the tooltip; the object is kept and reused by later hovers.
        /// </summary>
        private void J()
        {
            if (this.toolTip != null)
                this.toolTip.Hide();
        }
        /// <summary>
        /// Creates the tooltip the first time one is needed.
        /// </summary>
        private void K()
        {
            if (this.toolTip == null)
                this.toolTip = new Janus.Windows.GridEX.Internal.GridToolTip(this);
        }
        /// <summary>
        /// Hot tracking. When the item under the mouse changes, the old hot item loses IsHot and
        /// its row is repainted, and c updates the tooltip. The new item becomes hotItem only when
        /// it uses visual styles; otherwise hotItem is cleared. Any exception ends the update
        /// without being reported.
        /// </summary>
        private void d(LayoutItem by)
        {
            try
            {
                if (by != this.hotItem)
                {
                    if (this.hotItem != null)
                    {
                        this.hotItem.IsHot = false;
                        this.invalidateRow(this.hotItem);
                    }
                    if (by != null)
                    {
                        this.c(by);
                        if (by.UsesVisualStyle(new LayoutContext()))
                        {
                            this.hotItem = by;
                            this.hotItem.IsHot = true;
                            this.invalidateRow(this.hotItem);
                        }
                        else
                            this.hotItem = null;
                    }
                    else
                    {
                        this.c((LayoutItem)null);
                        this.hotItem = null;
                    }
                }
            }
            catch
            {}
		}

        /// <summary>
        /// Returns true when the move was used by a column or card resize, a drag movement or a
        /// pending action, and false after ordinary hover handling. While the layout is invalid,
        /// only the base handler runs.
        /// </summary>
        internal bool f(MouseEventArgs e)
        {
            if (!layoutValid)
            {
                base.OnMouseMove(e);
                return true;
            }
            if (e.Button != MouseButtons.None)
            {
                // While a button is held, the pressed element's look follows the pointer through
                // g.
                if (this.MouseDownElement != null)
                    this.g(e);

                // When chp is not -1, the move updates the drag selection. An x outside the client
                // area is pulled to ClientRectangle.X + 1: with a client range of 0 to 500, x =
                // 620 becomes 1.
                if (this.chp != -1)
                {
                    int x = e.X;
                    if ((x < this.ClientRectangle.X || x > this.ClientRectangle.Right))
                        x = this.ClientRectangle.X + 1;

                    this.UpdateDragSelection(x, e.Y);
                }
                else if (!this.cht.IsEmpty && !this.cht.Contains(e.X, e.Y))
                {

                    this.OnRowDrag(new RowDragEventArgs(cho));
                    this.cht = Rectangle.Empty;
                }
			}
			else
				this.MouseDownElement = null;

			if (chv)
			{
				this.TrackColumnResize();
				return true;
			}
            else if (chk)
            {
                this.TrackCardResize();
				return true;
            }
            else if (cia)
            {
                this.ProcessDragMovements();
                return true;
            }
			else if (chd && !che.Contains(e.X, e.Y))
			{
				chd = false;
				switch (chz)
				{
					case 1:
						this.a(new Point(e.X, e.Y));
						break;
				}

				che = Rectangle.Empty;
				chz = 0;
				return true;
			}

            // Hover tracking runs only with no button down, so a drag does not change the hot item
            // or tooltip.
            if (e.Button == MouseButtons.None)
            {
                LayoutItem jnsck = this.GetColumnAtPoint(e.X, e.Y);
                this.d(jnsck);
            }

            base.OnMouseMove(e);
			return false;
		}

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The return value of f is not used here.
            this.f(e);
        }

        /// <summary>
        /// A pressed button looks pressed only while the pointer is over it: leaving its bounds
        /// releases it and coming back presses it again. For the spin buttons of the current
        /// editor, auto-repeat resumes and suspends along with the pressed state. The row is
        /// repainted only when the state flips.
        /// </summary>
        private void g(MouseEventArgs mouseEventArgs)
        {
            if (this.MouseDownElement.IsButton)
            {
                if (this.CalcBounds(this.MouseDownElement.Bounds, this.MouseDownElement.ExtendsOverColumns).Contains(mouseEventArgs.X, mouseEventArgs.Y))
                {
                    if (!this.mouseDownElement.IsPressed)
                    {
                        this.MouseDownElement.IsPressed = true;
                        if (this.mouseDownElement.ItemType == LayoutItemType.CellDownButton || this.mouseDownElement.ItemType == LayoutItemType.CellUpButton)
                        {
                            if (this.currentEditControl != null && this.currentEditControl.GetUpDownControl() != null)
                                this.currentEditControl.GetUpDownControl().ResumeRepeat();
                        }
                        this.invalidateRow(this.mouseDownElement);
                    }
                }
                else if (this.mouseDownElement.IsPressed)
                {
                    this.MouseDownElement.IsPressed = false;
                    if (this.mouseDownElement.ItemType == LayoutItemType.CellDownButton || this.mouseDownElement.ItemType == LayoutItemType.CellUpButton)
                    {
                        if (this.currentEditControl != null && this.currentEditControl.GetUpDownControl() != null)
                            this.currentEditControl.GetUpDownControl().SuspendRepeat();
                    }
                    this.invalidateRow(this.mouseDownElement);
                }
            }
        }

        /// <summary>
        /// Returns true for row headers, group indents and connectors. For a cell it returns true
        /// only when the offset test passes and the cell's owner has a row. Expand boxes and all
        /// other kinds return false.
        /// </summary>
        private bool d(int by, int @do)
        {
            this.HitTest(by, @do);
			LayoutItem checkElement = GetColumnAtPoint(by, @do);
			
			switch (checkElement.ItemType)
            {
                case LayoutItemType.RowHeader:
                case LayoutItemType.GroupIndent:
                case LayoutItemType.Connector:
                    return true;

				case LayoutItemType.Cell:
					if (7 - (by + currentDocumentX) > 0 && checkElement.Owner.GridEXRow != null)
						return true;

					return false;

                case LayoutItemType.ExpandBox:
                case LayoutItemType.GroupExpandBox:
                default:
                    return false;
            }
        }
        
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Passing null clears the hot item and hides the tooltip when the mouse leaves the
            // control.
            this.d((LayoutItem)null);
        }
        
        /// <summary>
        /// Returns the cell under the point only when it is in a Link column and shows something:
        /// non-empty text, an image index of 0 or more, or an icon from the grid's images.
        /// Otherwise it returns null.
        /// </summary>
        private LayoutItem e(int by, int @do)
        {
            LayoutItem jnsck = this.GetColumnAtPoint(by, @do);
            if (jnsck != null)
            {
                if (jnsck.ItemType == LayoutItemType.Cell || jnsck.ItemType == LayoutItemType.CardCell)
                {
                    if (jnsck.Column != null && jnsck.Column.ColumnType == Janus.Windows.GridEX.ColumnType.Link)
                    {
                        if (jnsck.Text != null && jnsck.Text.Length > 0)
                            return jnsck;
                        if (jnsck.Owner != null && jnsck.Owner.GridEXRow != null)
                        {
                            object cell = jnsck.Owner.GridEXRow.Cells[jnsck.Column];
                            if (jnsck.GetImageIndex() >= 0 || jnsck.GetIcon(this.O()) != null)
                                return jnsck;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a resize grip. Only column header rows are searched. The grip is a 5-pixel strip
        /// around the trailing edge: the right edge in left-to-right layout and the left edge in
        /// right-to-left layout. For a right edge at 200, the strip covers x 197 to 201. When the
        /// strip is hit but AllowSize is false, the loop stops and returns null without trying
        /// later headers.
        /// </summary>
        private LayoutItem f(int by, int @do)
		{
			Point point = new Point(by, @do);
			LayoutRow jnscj = this.GetRowAtPoint(point);

			if (jnscj != null && jnscj.rowType == Janus.Windows.GridEX.Internal.LayoutRowType.ColumnHeader)
			{
				bool allowSize = false;
				foreach (LayoutItem jnsck in jnscj.Items)
				{
					Rectangle resizeRectangle = this.CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
					if (jnsck.ItemType == Janus.Windows.GridEX.Internal.LayoutItemType.ColumnHeader || jnsck.ItemType == Janus.Windows.GridEX.Internal.LayoutItemType.ColumnSetHeader)
					{
						Rectangle nonClientRectangle;
						if (RightToLeft == RightToLeft.No)
							nonClientRectangle = new Rectangle(resizeRectangle.Right - 3, resizeRectangle.Top, 5, resizeRectangle.Height);
						else
						{
							nonClientRectangle = new Rectangle(resizeRectangle.Left - 3, resizeRectangle.Top, 5, resizeRectangle.Height);
						}

						if (nonClientRectangle.Contains(point))
						{
							if (jnsck.ItemType == Janus.Windows.GridEX.Internal.LayoutItemType.ColumnHeader)
							{
								allowSize = jnsck.Column.AllowSize;
								if (allowSize)
									return jnsck;
								else
									break;
							}
							else if (jnsck.ItemType == Janus.Windows.GridEX.Internal.LayoutItemType.ColumnSetHeader)
							{
								allowSize = jnsck.ColumnSet.AllowSize;
								if (allowSize)
									return jnsck;
								else
									break;
							}
						}
					}
				}
			}

			return null;
        }
        #endregion
		
		#region Hierarchical
		/// <summary>
		/// Returns the index of the first rectangle in cjp that contains the point after
		/// CalcBounds, or -1 when none does or cjp is null.
		/// </summary>
		private int g(int by, int @do)
		{
			if (cjp != null)
			{
				for (int i = 0; i < cjp.Length; i++)
				{
					if (this.CalcBounds(cjp[i], false).Contains(by, @do))
						return i;
				}
			}

			return -1;
		}
        
		/// <summary>
		/// Scans the visible rows for an expand box or group expand box under the point and returns
		/// its row's Position, or -1.
		/// </summary>
		private int h(int by, int @do)
		{
			if (this.visibleRows == null)
				return -1;

			foreach (LayoutRow jnscj in this.visibleRows)
			{
				foreach (LayoutItem jnsck in jnscj.Items)
				{
					if (jnsck.ItemType == LayoutItemType.ExpandBox || jnsck.ItemType == LayoutItemType.GroupExpandBox)
					{
						Rectangle nonClientRectangle = this.CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
						if (nonClientRectangle.Contains(by, @do))
							return jnscj.Position;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Same search over cards for a CardExpandBox, returning the card's row index, or -1.
		/// </summary>
		private int i(int by, int @do)
		{
			if (this.cards == null)
				return -1;

			foreach (LayoutCard jnsch in this.cards)
			{
				foreach (LayoutItem jnsck in jnsch.Items)
				{
					if (jnsck.ItemType == LayoutItemType.CardExpandBox)
					{
						Rectangle nonClientRectangle = this.CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
						if (nonClientRectangle.Contains(by, @do))
							return jnsch.GetRowIndex();
					}
				}
			}
			return -1;
		}
		#endregion
		
		#region Expand / Collapse row
		internal void a(Janus.Windows.GridEX.Internal.InternalRow by, bool @do)
		{
			if (view == View.TableView)
			{
				if (by.GetExpanded() != @do)
					this.d(by);
			}
			else
			{
				if (by.GetCardExpanded() != @do)
					this.e(by);
			}
		}
        
		/// <summary>
		/// Toggles only when the row's table rows can expand or the row is a record; otherwise the
		/// state and display stay as they are.
		/// </summary>
		internal void d(InternalRow by)
		{
			if (by.GetTableRows().CanExpand() || by.RowType == InternalRowType.Record)
			{
				by.SetExpanded(! by.GetExpanded());
				this.InvalidateRecords();
			}
		}
        
        internal void e(Janus.Windows.GridEX.Internal.InternalRow by)
		{
			// cjq gates card expansion; when it is false the call changes nothing.
			if (cjq)
			{
				by.SetCardExpanded(! by.GetCardExpanded());
				this.InvalidateRecords();
			}
		}
		#endregion

        /// <summary>
        /// The text displayed in the 'Group By Box'.
        /// </summary>
        [BrowsableAttribute(false), 
        ObsoleteAttribute("'GroupByBoxInfoText' will be removed in future versions. Use GridEX.BuiltInTexts(GridEXBuiltInText.GroupByBoxInfo) instead."), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GroupByBoxInfoText
        {
            // Reads and writes the same builtInTexts entry as the BuiltInTexts API, so both always
            // show the same text.
            get
            {
                return this.builtInTexts[GridEXBuiltInText.GroupByBoxInfo];
            }
            set
            {
                this.builtInTexts[GridEXBuiltInText.GroupByBoxInfo] = value;
            }
        }

        /// <summary>
        /// Determines whether the 'Group By Box' should be drawn.
        /// </summary>
		[DefaultValue(true)]
		[Category("Table View")]
		[Description("Determines whether the 'Group By Box' should be drawn.")]
        public bool GroupByBoxVisible
        {
            get
            {
                return this.cie;
            }
            set
            {
                if (value != this.cie)
                {
                    this.cie = value;
                    this.InvalidateRecords();
                }
            }
        }
        /// <summary>
        /// The distance, in pixels, to indent each of the child tables.
        /// </summary>
		[DefaultValue(18)]
		[Category("Table View")]
		[Description("The distance, in pixels, to indent each of the child tables.")]
        public int Indent
        {
            get
            {
                return this.cif;
            }
            set
            {
                // Values below 9 throw ArgumentOutOfRangeException; an unchanged value does not
                // repaint.
                if (value < 9)
                    throw new ArgumentOutOfRangeException(bk.a(""));
                if (value != this.cif)
                {
                    this.cif = value;
                    this.InvalidateRecords();
                }
            }
        }
        /// <summary>
        /// The distance, in pixels, to indent group levels.
        /// </summary>
		[DefaultValue(16)]
		[Category("Table View")]
		[Description("The distance, in pixels, to indent group levels.")]
        public int GroupIndent
        {
            get
            {
                return this.cig;
            }
            set
            {
                // Same lower limit of 9 as Indent, but the exception carries no message.
                if (value < 9)
                    throw new ArgumentOutOfRangeException();
                if (value != this.cig)
                {
                    this.cig = value;
                    this.InvalidateRecords();
                }
            }
        }

        #region Get rows
		/// <summary>
		/// Gets a GridEXRow object that represents the current row.
		/// </summary>
		public GridEXRow GetRow()
		{
            // Returns null when Row equals emptyCurrentRow; an exception from the lookup also
            // yields null instead of propagating.
            GridEXRow rowResult;
			try
			{
                rowResult = this.Row == emptyCurrentRow ? null : GetRow(this.Row);
                return rowResult;
			}
			catch
			{
                rowResult = null;
            }
            return rowResult;
        }

		/// <summary>
		/// Gets a GridEXRow object that represents the record at the specified row position.
		/// </summary>
		/// <param name="rowPosition">An integer that identifies the zero-based index of the row position.</param>
		public GridEXRow GetRow(int rowPosition)
		{
			// rowPosition indexes the displayed list, and the wrapper is taken through g, so
			// repeated calls reuse the cached object.
			InternalRow record = this.dataManager.GetRows().GetDisplayedRow(rowPosition);
			return this.g(record);
		}

		internal GridEXRow GetRow(InternalRow record)
		{
			// The row of an internal record (not a data row to look up).
			return this.g(record);
		}

		/// <summary>
		/// Gets a GridEXRow object that represents the data row specified.
		/// </summary>
		/// <param name="dataRow">A .NET object that represents the source data row displayed in the row.</param>
		public GridEXRow GetRow(object dataRow)
		{
			// Only the root configuration is searched; a data row it does not find gives null.
			InternalRow record = this.RootConfiguration().FindRecord(dataRow);
			if (record == null)
				return null;

			return g(record);
		}

		/// <summary>
		/// Gets an array of GridEXRow objects that represents the rows displayed in the control.
		/// </summary>
		public GridEXRow[] GetRows()
		{
			// Wraps each entry of the internal list through g, so every row not yet cached is
			// created, cached and announced through LoadingRow. With no list the result is an
			// empty array.
			InternalRowList recordList = this.dataManager.GetRows().GetInternalListDataSource();
			if (recordList == null)
				return new GridEXRow[0];

			GridEXRow[] rows = new GridEXRow[recordList.Count];
			for (int i = 0; i < recordList.Count; i++)
			{
				rows[i] = g(recordList[i]);
			}

			return rows;
		}

		/// <summary>
		/// Gets the total row displayed in the control.
		/// </summary>
		public GridEXRow GetTotalRow()
		{
			// Returns null unless the root table exists and its m() returns true.
			if (this.rootTable != null && this.rootTable.m())
			{
				InternalRow record = this.dataManager.GetRows().TotalRow;
				return g(record);
			}
			return null;
		}

		internal GridEXRow b(InternalRow by, bool @do)
		{
			// When @do is true, a runs on the row before its wrapper is returned.
			if (@do)
				this.a(by);

			return g(by);
		}

		/// <summary>
		/// Marks the cached GridEXRow object as dirty and refreshes the layout.
		/// </summary>
		internal void c(GridEXRow by)
		{
			GridEXRow row = this.rowCache.FindRow(by.LogicalRow);
			if (row == by)
			{
				by.IsDirty = true;
				this.rowCache.InvalidateFormatting();
				this.InvalidateRecords();
			}
		}
        
        /// <summary>
        /// Like g, but it never reads from or adds to the cache. Except for the current row, each
        /// call builds, announces and formats a new wrapper.
        /// </summary>
        internal GridEXRow f(InternalRow by)
        {
            if (this.currentRow != null && by == this.currentRow.LogicalRow)
                return this.currentRow;
            if (by == null)
                return null;
            GridEXRow row = new GridEXRow(by, this);
            if (by.RowType != InternalRowType.NewRecord)
                OnLoadingRow(new RowLoadEventArgs(row));
            this.FormatRow(row, false);
            return row;
        }
        
        internal GridEXRow g(InternalRow by)
        {
			if (this.currentRow != null && by == this.currentRow.LogicalRow)
				return this.currentRow;
			if (by == null)
				return null;

			GridEXRow row = rowCache.FindRow(by);
			// A group or total row marked dirty (its records changed) is built again with its new totals.
			if (row != null && row.IsDirty && (row.RowType == RowType.GroupHeader || row.RowType == RowType.GroupFooter || row.RowType == RowType.TotalRow))
				row = null;
			if (row == null)
			{
				// The filter row always uses the single wrapper from R and is never stored in the
				// cache.
				if (by.RowType == InternalRowType.FilterRow)
					row = R();
				else if (this.currentRow != null && by == this.currentRow.LogicalRow)
					row = this.currentRow;
				else
				{
					row = new GridEXRow(by, this);

					// New-record rows get a wrapper without LoadingRow being raised.
					if (by.RowType != InternalRowType.NewRecord)
						OnLoadingRow(new RowLoadEventArgs(row));

                    this.rowCache.Add(row);
					this.FormatRow(row, false);
				}
			}

			return row;
        }
        
        /// <summary>
        /// Creates the filter row wrapper on first use and returns the same object afterwards.
        /// </summary>
        internal GridEXRow R()
        {
            if (this.filterRow == null)
                this.filterRow = new GridEXRow(this.dataManager.GetRows().FilterRow, this);
            return this.filterRow;
        }
        /// <summary>
        /// Gets a user interface where the End User can enter a filter condition for the control.
        /// </summary>
		[Browsable(false)]
        public GridEXRow FilterRow
        {
            get
            {
                // Stays null while filterMode is 0 and no wrapper exists; once created, the
                // wrapper is returned whatever filterMode is.
                if (this.filterRow == null && this.filterMode != 0)
                    this.filterRow = this.R();
                return this.filterRow;
            }
        }
        #endregion
        /// <summary>
        /// Page size comes from the vertical scroll bar's LargeChange and is never below 1: a
        /// LargeChange of 0 or less gives 1.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private int S()
        {
            if (base.vScrollBar.LargeChange <= 0)
                return 1;
            return base.vScrollBar.LargeChange;
		}

        #region NET Methods
        /// <summary>
        /// Reports End, Home, the arrow keys and F2 as input keys, so Windows Forms passes them to
        /// the control's key handling. Only these exact values match: with a modifier, such as
        /// Shift+Up, keyData differs and the base decides.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            Keys keys = keyData;
            switch (keys)
            {
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                case Keys.F2:
                    break;
                default:
                    return base.IsInputKey(keyData);
            }
            return true;
        }
        #endregion
    }
    #endregion
}
