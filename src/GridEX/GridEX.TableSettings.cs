using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Data;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Design;
using Janus.Windows.Common.Layouts;
using Janus.Windows.Common;

namespace Janus.Windows.GridEX
{
	public partial class GridEX
	{
		#region Public methods

		public void MoveToNewRecord()
		{
			// Nothing to do when the current row is already the table's new-record row.
			if (this.currentRow != null && this.currentRow.Table != null && this.currentRow.Table.HasAddNewOption && this.currentRow.RowType == RowType.NewRecord)
				return;

			// Pending edits must commit before moving. If UpdateData fails, the grid stays where
			// it is.
			if (this.UpdateData())
			{
				InternalRow list = this.dataManager.GetRows().NewRow;
				// The move happens only when the new row's position passes Indexable.
				if (list != null && Indexable(list.Position))
				{
					this.Row = list.Position;
				}
			}
		}

		/// <summary>
		/// Opens the field chooser control.
		/// </summary>
		/// <returns>A <see cref="GridEXFieldChooser"/> control.</returns>
		/// <remarks>
		/// Use the <see cref="IsFieldChooserVisible"/> method to determine whether the FieldChooser control is visible.
		/// You can hide the FieldChooser control either by closing it or calling <see cref="HideFieldChooser"/>.
		/// </remarks>
		/// <exception cref="InvalidOperationException"><b>FieldChooser</b> is supported only in <see cref="View.TableView"/> views.</exception>
		public GridEXFieldChooser ShowFieldChooser()
		{
			if (this.view != View.TableView)
				throw new InvalidOperationException();

			// One chooser instance is reused across calls until DestroyFieldChooser clears it.
			this.CreateFieldChooser();
			this.fieldChooser.SetGridEX(this, this.rootTable, true);
			return this.fieldChooser;
		}

		/// <summary>
		/// Opens the field chooser control for the specified form.
		/// </summary>
		/// <param name="owner">Dialog box that will own the FieldChooser control.</param>
		/// <returns>A <see cref="GridEXFieldChooser"/> control.</returns>
		/// <exception cref="InvalidOperationException"><b>FieldChooser</b> is supported only in <see cref="View.TableView"/> views.</exception>
		public GridEXFieldChooser ShowFieldChooser(Form owner)
		{
			if (this.view != View.TableView)
				throw new InvalidOperationException();

			this.CreateFieldChooser();
			this.fieldChooser.Owner = owner;
			this.fieldChooser.SetGridEX(this, this.rootTable, true);
			return this.fieldChooser;
		}

		/// <summary>
		/// Opens the field chooser control for the specified form with the specified caption.
		/// </summary>
		/// <param name="owner">Dialog box that will own the FieldChooser control.</param>
		/// <param name="caption">Text to be displayed in the title bar of the dialog box.</param>
		/// <returns>A <see cref="GridEXFieldChooser"/> control.</returns>
		/// <exception cref="InvalidOperationException"><b>FieldChooser</b> is supported only in <see cref="View.TableView"/> views.</exception>
		public GridEXFieldChooser ShowFieldChooser(Form owner, string caption)
		{
			if (this.view != View.TableView)
				throw new InvalidOperationException();

			this.CreateFieldChooser();
			this.fieldChooser.Owner = owner;
			this.fieldChooser.Text = caption;
			this.fieldChooser.SetGridEX(this, this.rootTable, true);
			return this.fieldChooser;
		}

		/// <summary>
		/// Opens the field chooser control for the specified form with the specified caption and table.
		/// </summary>
		/// <param name="owner">Dialog box that will own the FieldChooser control.</param>
		/// <param name="caption">Text to be displayed in the title bar of the dialog box.</param>
		/// <param name="table">Table based the FieldChooser columns on. Null to let GridEX pick up the best one.</param>
		/// <param name="showTableList"><b>True</b> to display a table list.</param>
		/// <returns>A <see cref="GridEXFieldChooser"/> control.</returns>
		/// <exception cref="InvalidOperationException"><b>FieldChooser</b> is supported only in <see cref="View.TableView"/> views.</exception>
		/// <exception cref="ArgumentException">The table does not belong to this GridEX.</exception>
		public GridEXFieldChooser ShowFieldChooser(Form owner, string caption, GridEXTable table, bool showTableList)
		{
			// The table check runs before the view check, so a foreign table raises
			// ArgumentException even outside DetailsView.
			if (table != null && table.GridEX != this)
				throw new ArgumentException();
			if (this.view != View.TableView)
				throw new InvalidOperationException();

			this.CreateFieldChooser();
			this.fieldChooser.Owner = owner;
			this.fieldChooser.Text = caption;
			// A null table is passed through so the chooser can pick one.
			this.fieldChooser.SetGridEX(this, table, showTableList);
			return this.fieldChooser;
		}

		/// <summary>
		/// Closes the visible FieldChooser control.
		/// </summary>
		public void HideFieldChooser()
		{
			if (this.fieldChooser != null)
			{
				fieldChooser.Close();
			}
		}

		private void CreateFieldChooser()
		{
			if (this.fieldChooser == null)
			{
				this.fieldChooser = new Janus.Windows.GridEX.GridEXFieldChooser();
				// The chooser is a separate form, so it is kept off the taskbar.
				this.fieldChooser.ShowInTaskbar = false;
			}
		}

		/// <summary>
		/// Indicates whether the field chooser control is visible.
		/// </summary>
		/// <returns>True if the FieldChooser is visible.</returns>
		/// <remarks>The <see cref="ShowFieldChooser()"/> method can be used to show the FieldChooser.</remarks>
		public bool IsFieldChooserVisible()
		{
			if (this.fieldChooser != null && fieldChooser.Visible)
				return true;
			else
				return false;
		}

		internal void DestroyFieldChooser()
		{
			// FieldChooserClosed is raised while the chooser still exists. Clearing fieldChooser makes the
			// next Show create a new one.
			this.OnFieldChooserClosed(EventArgs.Empty);

			if (this.fieldChooser != null)
				fieldChooser.Dispose();

			this.fieldChooser = null;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Indicates whether columns are automatically sized to fit on the client width.
		/// </summary>
		[DefaultValue(false), Category("Table View"), Description("Indicates whether columns are automatically sized to fit on the client width.")]
		public bool ColumnAutoResize
		{
			get
			{
				return this.ckb;
			}
			set
			{
				if (this.ckb != value)
				{
					this.ckb = value;

					this.ApplyColumnAutoResize();
				}
			}
		}

		private void ApplyColumnAutoResize()
		{
			// Auto-sizing acts only in DetailsView with ColumnAutoResize on. Turning the option
			// off leaves column widths as they are.
			if (this.view == View.TableView && this.ckb)
			{
				foreach (GridEXTable table in this.tables)
				{
					table.NeedsToAutoResizeColumns = true;
				}
				this.InvalidateRecords();
			}
		}

		/// <summary>
		/// This member is not included in the documentation of this class.
		/// </summary>
		/// <remarks>
		/// Hidden.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		/// <summary>
		/// This member is not included in the documentation of this class.
		/// </summary>
		/// <remarks>
		/// Hidden.
		/// </remarks>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Never)]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion

		private void EditBox_DropDown(object sender, EventArgs e)
		{
			// Only the grid's own editor is handled. The cell is scrolled into view first, and
			// filter-row editors raise no DropDown event.
			if (sender == this.currentEditControl)
			{
				this.EnsureVisible();
				if (this.currentRow.RowType != RowType.FilterRow)
					this.OnDropDown(new ColumnActionEventArgs(this.currentEditControl.column));
			}
		}

		#region Public methods

		/// <summary>
		/// Determines whether the cell in the specified position is displayed completely.
		/// </summary>
		/// <param name="rowPosition">Integer specifying the row position. Use -1 for the filter row.</param>
		/// <param name="colPosition">Position of a column in <b>GridEX.RootTable.Columns</b>.</param>
		/// <returns>True if the cell is displayed completely, false otherwise.</returns>
		public bool IsCellVisible(int rowPosition, int colPosition)
		{
			// The column is resolved in rootTable's columns, whatever table the row belongs to.
			GridEXColumn col = this.rootTable.Columns.GetColumnInPosition(colPosition);

			return IsCellVisible(rowPosition, col);
		}

		/// <summary>
		/// Determines whether the cell in the specified position is displayed completely.
		/// </summary>
		/// <param name="rowPosition">Integer specifying the row position.</param>
		/// <param name="column">A column in <b>GridEX.RootTable.Columns</b>.</param>
		/// <returns>True if the cell is displayed completely, false otherwise.</returns>
		public bool IsCellVisible(int rowPosition, GridEXColumn column)
		{
			// Rows are built before any cell lookup, and this loops until layoutValid is set.
			while (!this.layoutValid)
				this.RecalcRowCount();

			GridEXRow currRow = this.GetRow(rowPosition);
			LayoutItem cell = this.calcEditCell(currRow, column);
			if (cell != null && cell.ItemType != LayoutItemType.EmptyItem)
			{
				Rectangle bounds = cell.Bounds;
				bounds = this.CalcBounds(bounds, cell.ExtendsOverColumns);
				Rectangle rc = this.ClientRectangle;
				// Only the horizontal extent is compared with the client area. A cell that
				// overlaps it on the left or right counts as visible.
				if (bounds.Left > rc.Right || bounds.Right < rc.Left)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the bounding rectangle, in pixels, of the specified cell within the grid.
		/// </summary>
		/// <param name="rowPosition">Row position. Use -1 for the filter row.</param>
		/// <param name="colPosition">Column index in <b>Table.Columns</b> collection. Use -1 for the selector column.</param>
		/// <returns>A Rectangle that fully encloses the specified cell within the grid, or Rectangle.Empty if the cell does not exist.</returns>
		public Rectangle GetCellBounds(int rowPosition, int colPosition)
		{
			GridEXRow row = this.GetRow(rowPosition);
			// Here the column is resolved in the row's own table. GetRow must succeed, because
			// row.Table is read without a null check.
			GridEXColumn column = row.Table.Columns.GetColumnInPosition(colPosition);

			return this.GetCellBounds(rowPosition, column);
		}

		/// <summary>
		/// Gets the bounding rectangle, in pixels, of the specified cell within the grid.
		/// </summary>
		/// <param name="rowPosition">Row position. Use -1 for the filter row.</param>
		/// <param name="column">Column instace. Use null for the selector column.</param>
		/// <returns>A Rectangle that fully encloses the specified cell within the grid, or <b>Rectangle.Empty</b> if the cell is not contained in the control's client rectangle.</returns>
		public Rectangle GetCellBounds(int rowPosition, GridEXColumn column)
		{
			while (!this.layoutValid)
				this.RecalcRowCount();

			GridEXRow row = this.GetRow(rowPosition);

			// A null column means the row selector. Its bounds come from the row's layout entry,
			// or Empty if the row has no entry.
			if (column == null)
			{
				LayoutRow selectorCell = null;

				foreach (LayoutRow rowElements in this.visibleRows)
				{
					if (rowElements.GridEXRow == row)
					{
						selectorCell = rowElements;
						break;
					}
				}

				if (selectorCell == null)
				{
					return Rectangle.Empty;
				}

				Rectangle cellRect = selectorCell.GetCellsRect();
				cellRect = this.CalcBounds(cellRect, true);
				return cellRect;
			}

			LayoutItem cell = this.calcEditCell(row, column);

			if (cell != null && cell.ItemType != LayoutItemType.EmptyItem)
			{
				Rectangle bounds = cell.Bounds;
				bounds = this.CalcBounds(bounds, cell.ExtendsOverColumns);
				Rectangle rc = this.ClientRectangle;
				if (bounds.Left > rc.Right || bounds.Right < rc.Left)
				{
					return Rectangle.Empty;
				}
				return bounds;
			}

			return Rectangle.Empty;
		}
		#endregion

		private bool InternalSortKeyIsConvertible(int key, GridEXColumn column)
		{
			return false;
		}

		private bool InternalEnsureVisible(int rowPosition, GridEXColumn column)
		{
			// Returns false when the control is disposed, the column is hidden, or the row
			// position is invalid. -1, the filter row, passes the position check.
			if (this.IsDisposed || Disposing)
				return false;

			if (column == null || !column.Visible)
				return false;

			if (rowPosition != -1 && !IsValidPosition(rowPosition))
				return false;

			// A column from another grid is an error, not a false result.
			if (column.Table.GridEX != this)
				throw new InvalidOperationException();

			GridEXFormatStyle headerStyle = CreateHeaderFormatStyle(column.Table);

			// The Graphics is needed only to build the column's layout and is released right
			// after.
			Graphics g = CreateGraphics();

			LayoutRow layout = column.Table.a(g, null, null, headerStyle, this.IsRightToLeft());

			g.Dispose();
			g = null;

			// Returns false only if the column's cell is found and does not fit entirely in the
			// client area. If no cell matches, the method returns true.
			foreach (LayoutItem cell in layout.Items)
			{
				if (cell.Column == column)
				{
					Rectangle r = this.CalcBounds(cell.Bounds, cell.ExtendsOverColumns);
					if (this.ClientRectangle.Contains(r))
						break;
					else
						return false;
				}
			}

			headerStyle.Release();

			return true;
		}

		#region Properties

		/// <summary>
		/// Indicates whether columns are hidden when grouping by them.
		/// </summary>
		[DefaultValue(InheritableBoolean.False),
		Category("Behavior"),
		Description("Indicates whether columns are hidden when grouping by them.")]
		public InheritableBoolean HideColumnsWhenGrouped
		{
			get
			{
				return this.ckc;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				// Default is stored as False. The layout is always recalculated, even if the value
				// did not change.
				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.False;

				this.ckc = value;

				this.InvalidateRecords();
			}
		}

		internal bool IsHidingColumnsWhenGrouped()
		{
			InheritableBoolean hideColumnsWhenGrouped = this.ckc;

			if (hideColumnsWhenGrouped == InheritableBoolean.True)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Indicates whether columns are hidden when the user drops them outside the control.
		/// </summary>
		[DefaultValue(InheritableBoolean.False),
		Category("Behavior"),
		Description("Indicates whether columns are hidden when the user drops them outside the control.")]
		public InheritableBoolean AllowRemoveColumns
		{
			get
			{
				return this.ckd;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.False;

				this.ckd = value;
			}
		}

		internal bool IsAllowingRemoveColumns()
		{
			InheritableBoolean allowRemoveColumns = this.ckd;

			if (allowRemoveColumns == InheritableBoolean.True)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Indicates whether the user can add rows.
		/// </summary>
		[DefaultValue(InheritableBoolean.False),
		Category("Edit"),
		Description("Indicates whether the user can add rows.")]
		public InheritableBoolean AllowAddNew
		{
			get
			{
				return this.cke;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.False;

				if (this.cke != value)
				{
					InheritableBoolean oldAllowAddNew = this.cke;
					this.cke = value;
					// If the new-row state cannot change, the old value is put back before
					// throwing, so the property never keeps a rejected value.
					if (!this.OnAllowNewChanged(null))
					{
						this.cke = oldAllowAddNew;

						throw new InvalidOperationException();
					}

					this.RefreshRows();
				}
			}
		}

		/// <summary>
		/// Makes sure that we are allowed to change the state of new rows.
		/// </summary>
		/// <param name="table"></param>
		/// <returns>True if we are good to change the state.</returns>
		internal bool OnAllowNewChanged(GridEXTable table)
		{
			// A pending new record on a table with no data has to be committed before new-row
			// settings change. If the commit fails, the change is vetoed. A null table means the
			// change is grid-wide.
			if (this.currentRow != null && this.currentRow.RowType == RowType.NewRecord && !this.CurrentTable.HasData())
				if (table == null || table == this.CurrentTable)
				{
					if (this.UpdateData())
					{
						this.MoveToRow(0);
						return true;
					}
					return false;
				}
			return true;
		}

		internal bool IsAllowingAddNewRows()
		{
			InheritableBoolean allowAddNew = this.cke;

			if (allowAddNew == InheritableBoolean.True)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Determines whether row headers are shown.
		/// </summary>
		[DefaultValue(InheritableBoolean.False),
		Category("Table View"),
		Description("Determines whether row headers are shown.")]
		public InheritableBoolean RowHeaders
		{
			get
			{
				return this.ckf;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				// Unlike the other options, Default is stored as given here. IsDrawingRowHeaders
				// treats anything but True as off.
				if (this.ckf != value)
				{
					this.ckf = value;

					// Something changed the column sizes.
					if (this.ckb && this.tables != null)
					{
						foreach (GridEXTable table in this.tables)
						{
							// Should do a recalc.
							table.NeedsToAutoResizeColumns = true;
						}
					}

					this.InvalidateRecords();
				}
			}
		}

		internal bool IsDrawingRowHeaders()
		{
			InheritableBoolean useRowHeaders = this.ckf;

			if (useRowHeaders == InheritableBoolean.True)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Indicates whether the user can delete rows.
		/// </summary>
		[DefaultValue(InheritableBoolean.False),
		Category("Edit"),
		Description("Indicates whether the user can delete rows.")]
		public InheritableBoolean AllowDelete
		{
			get
			{
				return this.ckg;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.False;

				if (this.ckg != value)
				{
					this.ckg = value;
				}
			}
		}

		internal bool IsAllowingDeleteRows()
		{
			InheritableBoolean allowDelete = this.ckg;

			if (allowDelete == InheritableBoolean.True)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Indicates whether the user can edit rows.
		/// </summary>
		[DefaultValue(InheritableBoolean.True), 
		Category("Edit"), 
		Description("Indicates whether the user can edit rows.")]
		public InheritableBoolean AllowEdit
		{
			get
			{
				return this.ckh;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.True;

				if (this.ckh != value)
				{
					// Turning editing off first commits pending edits. If the commit fails, this
					// throws and AllowEdit keeps its old value.
					if (value == InheritableBoolean.False && !this.UpdateData())
						throw new InvalidOperationException();

					this.ckh = value;
					this.Invalidate();
				}
			}
		}

		internal bool IsAllowingEditRows()
		{
			InheritableBoolean allowEdit = this.ckh;

			// Anything but False allows editing. The add-new, delete and remove-column checks
			// allow only True.
			if (allowEdit == InheritableBoolean.False)
				return false;

			return true;
		}

		/// <summary>
		/// Indicates whether column headers are visible or hidden.
		/// </summary>
		[DefaultValue(InheritableBoolean.True),
		Category("Table View"),
		Description("Indicates whether column headers are visible or hidden.")]
		public InheritableBoolean ColumnHeaders
		{
			get
			{
				return this.cki;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.True;

				if (this.cki != value)
				{
					this.cki = value;
					this.InvalidateRecords();
				}
			}
		}

		internal bool AreColumnHeadersVisible()
		{
			InheritableBoolean showColumnHeaders = this.cki;

			if (showColumnHeaders == InheritableBoolean.False)
				return false;

			return true;
		}

		/// <summary>
		/// Indicates whether column set headers are visible or hiddden.
		/// </summary>
		[DefaultValue(InheritableBoolean.True),
		Category("Table View"),
		Description("Indicates whether column set headers are visible or hiddden.")]
		public InheritableBoolean ColumnSetHeaders
		{
			get
			{
				return this.ckj;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.True;

				if (this.ckj != value)
				{
					this.ckj = value;
					this.InvalidateRecords();
				}
			}
		}

		internal bool AreColumnSetsVisible()
		{
			InheritableBoolean showColumnSetHeaders = this.ckj;

			if (showColumnSetHeaders == InheritableBoolean.False)
				return false;

			return true;
		}

		/// <summary>
		/// Determines the navigation mode in tables using column sets.
		/// </summary>
		[Category("Table View"),
		DefaultValue(ColumnSetNavigation.SingleSet),
		Description("Determines the navigation mode in tables using column sets.")]
		public ColumnSetNavigation ColumnSetNavigation
		{
			get
			{
				return this.columnSetNavigation;
			}
			set
			{
				if (!Enum.IsDefined(typeof(ColumnSetNavigation), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value != this.columnSetNavigation)
				{
					this.columnSetNavigation = value;

					// Column-set navigation affects which sets are shown, so every table updates
					// its sets. No layout recalculation happens here.
					foreach (GridEXTable table in this.tables)
					{
						table.ColumnSets.UpdateColumnSetsVisibility();
					}
				}
			}
		}

		internal Color GetGridLineColor()
		{
			// When the active visual style supplies colors, its grid-line color overrides
			// GridLineColor.
			if (this.axc.VisualStyleManager.GetVisualStyleInfo().UseVisualStyle)
			{
				return this.axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.Gridline);
			}

			return this.ckl;
		}

		/// <summary>
		/// The color used to draw grid lines.
		/// </summary>
		[Category("Appearance"), Description("The color used to draw grid lines.")]
		public System.Drawing.Color GridLineColor
		{
			get
			{
				return this.ckl;
			}
			set
			{
				// Only fully opaque colors are accepted.
				if (value.A != 255)
					throw new System.ArgumentException();

				if (!this.ckl.Equals(value))
				{
					this.ckl = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// ResetGridLineColor and ShouldSerializeGridLineColor treat ControlDark as the default, so
		/// that color is not written out.
		/// </summary>
		public void ResetGridLineColor()
		{
			this.GridLineColor = System.Drawing.SystemColors.ControlDark;
		}

		public bool ShouldSerializeGridLineColor()
		{
			return !this.ckl.Equals(System.Drawing.SystemColors.ControlDark);
		}

		/// <summary>
		/// Indicates how lines lines between cells are drawn.
		/// </summary>
		[DefaultValue(Janus.Windows.GridEX.GridLines.Both), Category("Appearance"), Description("Indicates how lines lines between cells are drawn.")]
		public Janus.Windows.GridEX.GridLines GridLines
		{
			get
			{
				return this.ckm;
			}
			set
			{
				if (!Enum.IsDefined(typeof(Janus.Windows.GridEX.GridLines), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (this.ckm != value)
				{
					this.ckm = value;

					this.InvalidateRecords();
				}
			}
		}

		internal Janus.Windows.GridEX.GridLines GetGridLines()
		{
			// Default is kept in the field and read as Both.
			if (this.ckm == Janus.Windows.GridEX.GridLines.Default)
				return Janus.Windows.GridEX.GridLines.Both;
			else
				return this.ckm;
		}

		/// <summary>
		/// Determines how grid lines are drawn.
		/// </summary>
		[DefaultValue(Janus.Windows.GridEX.GridLineStyle.SmallDots), Category("Appearance"), Description("Determines how grid lines are drawn.")]
		public Janus.Windows.GridEX.GridLineStyle GridLineStyle
		{
			get
			{
				return this.ckn;
			}
			set
			{
				if (!Enum.IsDefined(typeof(Janus.Windows.GridEX.GridLineStyle), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == Janus.Windows.GridEX.GridLineStyle.Default)
					value = Janus.Windows.GridEX.GridLineStyle.SmallDots;

				if (this.ckn != value)
				{
					this.ckn = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines when group total rows should be shown.
		/// </summary>
		[DefaultValue(Janus.Windows.GridEX.GroupTotals.UseTableSettings), Category("Table View"), Description("Determines when group total rows should be shown.")]
		public Janus.Windows.GridEX.GroupTotals GroupTotals
		{
			get
			{
				return this.cko;
			}
			set
			{
				if (!Enum.IsDefined(typeof(GroupTotals), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (this.cko != value)
				{
					this.cko = value;

					// A change in totals mode requires the group caption rows to be rebuilt.
					this.EnsureGroupsHaveCaptions();
					this.Q();
				}
			}
		}

		internal Janus.Windows.GridEX.GroupTotals GetGroupTotals()
		{
			if (this.cko == Janus.Windows.GridEX.GroupTotals.Default)
				return Janus.Windows.GridEX.GroupTotals.Default;
			else
				return this.cko;
		}

		/// <summary>
		/// Indicates whether the new row should appear as the last row or in top of rows.
		/// </summary>
		[DefaultValue(Janus.Windows.GridEX.NewRowPosition.TopRow), Category("Appearance"), Description("Indicates whether the new row should appear as the last row or in top of rows.")]
		public Janus.Windows.GridEX.NewRowPosition NewRowPosition
		{
			get
			{
				return this.ckp;
			}
			set
			{
				if (!Enum.IsDefined(typeof(NewRowPosition), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == Janus.Windows.GridEX.NewRowPosition.Default)
					value = Janus.Windows.GridEX.NewRowPosition.TopRow;

				if (this.ckp != value)
				{
					// Rows are rebuilt before layout, so the layout is computed with the new row
					// already in its new place.
					this.ckp = value;
					this.RefreshRows();
					this.InvalidateRecords();
				}
			}
		}

		internal Janus.Windows.GridEX.NewRowPosition GetNewRowPosition()
		{
			if (this.ckp == Janus.Windows.GridEX.NewRowPosition.Default)
				return Janus.Windows.GridEX.NewRowPosition.TopRow;
			else
				return this.ckp;
		}

		/// <summary>
		/// Indicates whether column headers should be drawn again in a table when the previous record is from another table.
		/// </summary>
		[DefaultValue(InheritableBoolean.True), Category("Table View"), Description("Indicates whether column headers should be drawn again in a table when the previous record is from another table.")]
		public InheritableBoolean RepeatHeaders
		{
			get
			{
				return this.ckq;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (value == InheritableBoolean.Default)
					value = InheritableBoolean.True;

				if (this.ckq != value)
				{
					this.ckq = value;
					this.InvalidateRecords();
				}
			}
		}

		internal bool IsRepeatHeadersAllowed()
		{
			if (this.ckq == InheritableBoolean.False)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Indicates whether a total row should be displayed at the end of the list.
		/// </summary>
		[DefaultValue(InheritableBoolean.False),
		Category("Table View"),
		Description("Indicates whether a total row should be displayed at the end of the list.")]
		public InheritableBoolean TotalRow
		{
			get
			{
				return this.ckr;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				// Default is stored as given. IsUsingTotalRow shows the total row only for True.
				if (this.ckr != value)
				{
					this.ckr = value;
					this.RefreshRows();
				}
			}
		}

		internal bool IsUsingTotalRow()
		{
			if (this.ckr == InheritableBoolean.True)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Restore group caption and total rows of the specified table, or of all tables when null.
		/// </summary>
		internal void RestoreGroupHeaders(GridEXTable table)
		{
			foreach (GridEXRow row in this.rowCache)
			{
				// A null table restores rows of every table.
				if (table == null || row.Table == table)
				{
					row.ClearCellCaches();
					row._needRawRow = false;
				}
			}
			this.InvalidateRecords();
		}

		internal void RestoreGroupRows()
		{
			bool recalc = false;
			// The rows are copied to an array first because RemoveRow takes rows out while they
			// are being walked.
			GridEXRow[] rows = new GridEXRow[this.rowCache.Count];
			int index = 0;
			foreach(GridEXRow groupRow in this.rowCache)
			{
				rows[index] = groupRow;
				index++;
			}
			foreach (GridEXRow currRow in rows)
			{
				// Footer and total rows are turned back into caption rows and removed. Group
				// headers are forced expanded. RecalcLayout runs only if one of these happened.
				if (currRow.RowType == RowType.GroupFooter || currRow.RowType == RowType.TotalRow)
				{
					currRow.ResetFormatStyles();
					this.RemoveRow(currRow, true);
					recalc = true;
				}
				if (currRow.RowType == RowType.GroupHeader)
				{
					currRow.ExpandGroupRow = true;
					recalc = true;
				}
			}
			this.rowCache.Refresh();
			if (recalc)
				this.InvalidateRecords();
		}

		/// <summary>
		/// Indicates whether the user modified the editable component of a cell in a new or existing row. 
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataChanged
		{
			get
			{
				return this.currentRow != null && this.currentRow.RowType != RowType.FilterRow && this.currentRow.DataChanged;
			}
			set
			{
				if (this.currentRow != null && value != this.currentRow.DataChanged)
				{
					if (this.currentEditControl != null)
						this.currentEditControl.ChangeDelayed(false);

					if (!this.OnWatchForUpdateData(value) && !value)
						return;

					// Clearing the flag can be vetoed by OnWatchForUpdateData and then nothing
					// changes, but setting it to true always goes ahead. The editor's delayed
					// change is settled first so it cannot re-raise the flag afterwards.
					this.currentRow.DataChanged = value;

					if (!value)
					{
						// Discarding an uncommitted new record runs with cjg off and ignorePositionChanged on. Both
						// are put back afterwards, so code that checks them sees the cancel as
						// internal.
						bool oldBinding = this.cjg;
						this.cjg = false;
						if (this.currentRow.RowType == RowType.NewRecord)
						{
							// A bottom-row new record only cancels its data item. A top-row new
							// record also cancels the row's own edit and clears its buddy with
							// SetNewBuddy(null).
							if (this.currentRow.Table.GetNewRowPosition() == Janus.Windows.GridEX.NewRowPosition.BottomRow)
							{
								this.ignorePositionChanged = true;
								this.currentRow.SetDataChanged(false);
								if (this.currentRow.DataRow is IEditableObject)
									((IEditableObject)this.currentRow.DataRow).CancelEdit();
								this.currentRow.LogicalRow.SetDataRow(null);
								if (this.currencyManager.Count > 0)
									this.currencyManager.Position = 0;

								// The position is read before currentRow is cleared, so the grid returns
								// to the same row index once the new-record row is gone.
								int position = this.Row;
								this.currentRow.Table.AddRowTable = null;
								this.currentRow = null;
								this.MoveToRow(position);
								this.InvalidateRecords();
								this.ignorePositionChanged = false;
							}
							else
							{
								this.ignorePositionChanged = true;
								this.currentRow.SetDataChanged(false);
								this.currentRow.CancelEdit();
								if (this.currentRow.DataRow is IEditableObject)
									((IEditableObject)this.currentRow.DataRow).CancelEdit();
								if (this.currencyManager.Count > 0)
									this.currencyManager.Position = 0;
								this.currentRow.Table.SetNewBuddy(null);
								int position = this.Row;
								this.currentRow.Table.AddRowTable = null;
								this.currentRow = null;
								this.MoveToRow(position);
								this.InvalidateRecords();
								this.ignorePositionChanged = false;
							}

						}
						this.cjg = oldBinding;
					}

					this.SetCurrentRow(this.currentRow);

					this.RestoreGroupRows();
				}
			}
		}

		/// <summary>
		/// This member is not included in the documentation of this class.
		/// </summary>
		/// <remarks>
		/// Gets or sets the text to be shown for the CalendarNone button.
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false), Obsolete("'CalendarNoneText' will be removed in future versions. Use GridEX.BuiltInTexts(GridEXBuiltInText.CalendarNoneButton) instead.")]
		public string CalendarNoneText
		{
			get { return this.builtInTexts[GridEXBuiltInText.CalendarNoneButton]; }
			set { this.builtInTexts[GridEXBuiltInText.CalendarNoneButton] = value; }
		}

		/// <summary>
		/// This member is not included in the documentation of this class.
		/// </summary>
		/// <remarks>
		/// Gets or sets the text to be shown for the CalendarToday button.
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false), Obsolete("'CalendarTodayText' will be removed in future versions. Use GridEX.BuiltInTexts(GridEXBuiltInText.CalendarTodayButton) instead.")]
		public string CalendarTodayText
		{
			get { return this.builtInTexts[GridEXBuiltInText.CalendarTodayButton]; }
			set { this.builtInTexts[GridEXBuiltInText.CalendarTodayButton] = value; }
		}

		/// <summary>
		/// Determines whether groups are collapsed or expanded by default.
		/// </summary>
		[DefaultValue(Janus.Windows.GridEX.GroupMode.Expanded),
		Category("Table View"), 
		Description("Determines whether groups are collapsed or expanded by default.")]
		public Janus.Windows.GridEX.GroupMode GroupMode
		{
			get
			{
				return this.cks;
			}
			set
			{
				// The value is not validated. Only Collapsed counts as collapsed.
				this.cks = value;
			}
		}

		internal bool IsGroupModeExpanded()
		{
			if (this.cks == Janus.Windows.GridEX.GroupMode.Collapsed)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Gets the number of records that can be managed by the data source object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RecordCount
		{
			get
			{
				// Without a binding manager the count is 0.
				if (this.currencyManager != null)
					return this.currencyManager.Count;

				return 0;
			}
		}

		/// <summary>
		/// Gets the number of rows displayed in the grid.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowCount
		{
			get
			{
				// A layout left invalid (by a group or sort change) is worked out again first.
				if (!this.layoutValid && !this.cfz && this.dataManager != null && !this.IsDisposed)
					this.RecalcRowCount();
				return this.rowCount;
			}
		}

		/// <summary>
		/// This member is not included in the documentation of this class.
		/// </summary>
		/// <remarks>
		/// Hidden.
		/// </remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false), Obsolete("'RecordNavigatorText' will be removed in future versions. Use GridEX.BuiltInTexts(GridEXBuiltInText.RecordNavigator) instead.")]
		public string RecordNavigatorText
		{
			get
			{
				return this.GetRecordNavigatorText();
			}
			set
			{
				this.SetRecordNavigatorText(value);
			}
		}

		private string GetRecordNavigatorText()
		{
			if (this.awr != null)
				return this.awr.RecordText + Janus.Windows.GridEX.GridEXLocalize.Text("&") + this.awr.RecordSetText;
			return string.Empty;
		}

		private void SetRecordNavigatorText(string value)
		{
			if (value == null)
				throw new ArgumentNullException();

			int pos = value.IndexOf(Janus.Windows.GridEX.GridEXLocalize.Text("&"));
			if (pos == -1)
				pos = value.Length;

			// Text before the first separator becomes RecordText and the rest becomes
			// RecordSetText. The separator is skipped with pos + 1, so one character is assumed.
			// For a one-character separator at index 6 of a 10-character value, text1 is
			// characters 0 to 5 and text2 is characters 7 to 9. With no separator, the whole value
			// is RecordText.
			string text1 = value.Substring(0, pos);
			string text2 = Janus.Windows.GridEX.GridEXLocalize.Text("");
			if (pos < value.Length)
				text2 = value.Substring(pos + 1);

			// Without a record navigator the value is still checked and split, then dropped.
			if (this.awr != null)
			{
				this.awr.RecordText = text1;
				this.awr.RecordSetText = text2;
			}
		}

		internal void UpdateDefaultLocalizedTexts()
		{
			// The record navigator text is applied again from the current built-in texts, then the
			// layout is refreshed.
			if (this.builtInTexts != null)
				this.SetRecordNavigatorText(this.builtInTexts[GridEXBuiltInText.RecordNavigator]);

			this.InvalidateRecords();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Janus.Windows.GridEX.EditMode EditMode
		{
			get
			{
				// The edit mode follows whether an editor exists. Setting EditOff ends the edit
				// through EndEdit, and setting EditOn calls BeginEditMode. Setting the current
				// mode does nothing.
				if (this.currentEditControl != null)
					return Janus.Windows.GridEX.EditMode.EditOn;

				return Janus.Windows.GridEX.EditMode.EditOff;
			}
			set
			{
				if (!Enum.IsDefined(typeof(EditMode), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				if (this.EditMode != value)
				{
					if (value == Janus.Windows.GridEX.EditMode.EditOff)
					{
						this.AcceptEdit();
						return;
					}
					this.BeginEditMode();
				}
			}
		}

		/// <summary>
		/// Determines whether the control should scroll its contents while the user drags the scroll thumb along the vertical scroll bar.
		/// </summary>
		[DefaultValue(true), 
		Category("Behavior"),
		Description("Determines whether the control should scroll its contents while the user drags the scroll thumb along the vertical scroll bar.")]
		public bool ContinuousScroll
		{
			get
			{
				return this.ckt;
			}
			set
			{
				this.ckt = value;
			}
		}

		/// <summary>
		/// Indicates whether the control displays empty rows below the last row.
		/// </summary>
		[DefaultValue(false), Category("Appearance"), Description("Indicates whether the control displays empty rows below the last row.")]
		public bool EmptyRows
		{
			get
			{
				return this.cku;
			}
			set
			{
				if (this.cku != value)
				{
					this.cku = value;

					this.InvalidateRecords();
				}
			}
		}

		/// <summary>
		/// Indicates whether the user can drag columns.
		/// </summary>
		[DefaultValue(true), Category("Behavior"), Description("Indicates whether the user can drag columns.")]
		public bool AllowColumnDrag
		{
			get
			{
				return this.ckv;
			}
			set
			{
				this.ckv = value;
			}
		}

		/// <summary>
		/// Indicates whether groups can be expanded and collapsed.
		/// </summary>
		[DefaultValue(InheritableBoolean.True), Category("Table View"), Description("Indicates whether groups can be expanded and collapsed.")]
		public InheritableBoolean ExpandableGroups
		{
			get
			{
				return this.ckw;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
					throw new System.ComponentModel.InvalidEnumArgumentException();

				// Default is stored as given. AreGroupsExpandable treats anything but False as
				// expandable.
				if (this.ckw != value)
				{
					this.ckw = value;
					this.InvalidateRecords();
				}
			}
		}

		internal bool AreGroupsExpandable()
		{
			if (this.ckw == InheritableBoolean.False)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Gets the blending percentage when the Blend property is Empty.
		/// </summary>
		[DefaultValue(0.0f)]
		[Category("Predefined Styles")]
		[Description("The default percentage used in format styles with Blend empty. Valid values are from 0 to 1")]
		public float DefaultBlend
		{
			get
			{
				return this.ckx;
			}
			set
			{
				// Both limits are allowed: 0 and 1 are accepted, and -0.1 or 1.1 throws.
				if (value < 0.0f || value > 1.0f)
					throw new ArgumentOutOfRangeException();

				if (this.ckx != value)
				{
					this.ckx = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The color that blends with the BackColor of format styles with Blend greater than 0.
		/// </summary>
		[Category("Appearance")]
		[Description("The color that blends with the BackColor of format styles with Blend greater than 0")]
		public System.Drawing.Color BlendColor
		{
			get
			{
				return this.cky;
			}
			set
			{
				// Color.Empty is rejected, so blending always has a real color.
				if (value.IsEmpty)
					throw new System.ArgumentException();

				if (!this.cky.Equals(value))
				{
					this.cky = value;
					this.Invalidate();
				}
			}
		}

		#endregion
	}
}
