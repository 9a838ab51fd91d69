/*
 * Extends the GridEX grid control with keyboard incremental search, column totals, error and
 * update settings, frozen-column measurement, cursor hit-testing, format-style colors and
 * cell-button visibility, plus the explicit IJanusControl members. Incremental search keeps its
 * typed text in cpf and uses the cpg timer to reset that text 5000 ms after the last key. The
 * UpdateMode and InvalidValueAction setters both act on cpk, so Continue-style actions are not
 * kept while updates happen per cell. Most property setters call InvalidateRecords only when the
 * value really changes, so repeated assignments do not cause repaints.
 */
namespace Janus.Windows.GridEX
{
	#region Using directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;
	using Janus.Windows.Common;
	using Janus.Windows.Common.Layouts;
	using Janus.Windows.GridEX.Design;
	using Janus.Windows.GridEX.EditControls;
	using Janus.Windows.GridEX.Internal;
	#endregion

	public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
	{
		#region Incremental Search

		/// <summary>
		/// Returns false when the current row is the filter row, when no search column exists or
		/// when there are no rows, so the key is not consumed; otherwise it always returns true,
		/// even if nothing matched. Two modes: FirstCharacter searches for one character per key,
		/// and every other mode keeps adding characters to cpf across keystrokes.
		/// </summary>
		private bool ProcessIncrementalSearch(char character)
		{
			if (Row == filterRowPosition)
				return false;

			GridEXColumn column = GetColumnForSearch();
			if (column == null || RowCount == 0)
				return false;

			if (cpd == IncrementalSearchMode.FirstCharacter)
			{
				// The text is rebuilt from bk.a plus this character on every key, so earlier keys
				// are not kept. If the search starting at Row fails, it is repeated with a start
				// of -1.
				cpf = string.Concat(bk.a(""), character);
				if (!Find(column, ConditionOperator.BeginsWith, cpf, Row, 1))
					Find(column, ConditionOperator.BeginsWith, cpf, -1, 1);
			}
			else
			{
				// Stopping the running timer and starting it again below makes the 5000 ms window
				// count from the latest keystroke, not the first.
				if (cpg != null)
					cpg.Stop();

				if (cpg == null)
				{
					// The timer is created only on the first key of a sequence; its Tick handler
					// ends the sequence and disposes it.
					cpg = new System.Windows.Forms.Timer();
					cpg.Interval = 5000;
					cpg.Tick += new EventHandler(OnIncrementalSearchTimerTick);
				}

				cpf = string.Concat(cpf, character);

				// This is true only with no grouping and the search column as the first sort key.
				// In that case a single search from -1 is done. Example: sorted by that column,
				// typing "a" then "b" searches for "ab" from -1 each time.
				bool sortedByColumn = rootTable.Groups.Count == 0 && rootTable.SortKeys.Count > 0 && rootTable.SortKeys[0].Column == column;
				if (sortedByColumn)
				{
					// When nothing matches, cpf is replaced by the bk.a result rather than keeping
					// the text that failed.
					if (!Find(column, ConditionOperator.BeginsWith, cpf, -1, 1))
						cpf = bk.a("");
				}
				else
				{
					// A negative Row is passed as -1.
					int startRow = Row;
					if (startRow < 0)
						startRow = -1;

					// Because && stops early, the second search from -1 runs only when the search
					// from the current row finds nothing.
					if (!Find(column, ConditionOperator.BeginsWith, cpf, startRow, 1) && !Find(column, ConditionOperator.BeginsWith, cpf, -1, 1))
						cpf = bk.a("");
				}

				if (cpg != null)
				{
					// When the text has length zero after a failed search, the timer is disposed
					// and the next key creates a new one. Otherwise it is restarted so the text
					// expires 5000 ms after this key.
					if (cpf.Length == 0)
					{
						cpg.Dispose();
						cpg = null;
					}
					else
						cpg.Start();
				}
			}
			return true;
		}

		/// <summary>
		/// Runs once after 5000 ms with no key. It resets cpf, then stops, disposes and clears cpg,
		/// so the next key builds a new timer in ProcessIncrementalSearch.
		/// </summary>
		private void OnIncrementalSearchTimerTick(object sender, EventArgs e)
		{
			cpf = bk.a("");
			cpg.Stop();
			cpg.Dispose();
			cpg = null;
		}

		#endregion

		#region GetTotal Method

		public object GetTotal(GridEXColumn column, AggregateFunction aggregateFunction)
		{
			return GetTotal(column, aggregateFunction, null);
		}

		/// <summary>
		/// Only a column of the root table is accepted; null or a child-table column throws
		/// ArgumentException. The rows from the data manager and the optional filter condition go
		/// to GridUtilities.CalculateAggregate, which computes the result.
		/// </summary>
		public object GetTotal(GridEXColumn column, AggregateFunction aggregateFunction, GridEXFilterCondition filterCondition)
		{
			if (column == null || column.Table != rootTable)
				throw new ArgumentException();

			ArrayList rows = dataManager.GetRows().GetRows(true, false);
			return GridUtilities.CalculateAggregate(this, column, aggregateFunction, filterCondition, rows);
		}

		#endregion

		#region GetGridEXVersionString Method

		/// <summary>
		/// Reads the version of the assembly that holds GridEX, not of the calling assembly.
		/// </summary>
		public static string GetGridEXVersionString()
		{
			return typeof(GridEX).Assembly.GetName().Version.ToString();
		}

		#endregion

		#region UpdateMode Property

		[DefaultValue(UpdateMode.RowUpdate), Description("Determines when the control updates the data source.")]
		public UpdateMode UpdateMode
		{
			get
			{
				return updateMode;
			}
			set
			{
				// Values outside the enum throw. When the mode is leaving CellUpdate, UpdateData
				// runs while updateMode still holds the old value.
				if (!Enum.IsDefined(typeof(UpdateMode), value))
					throw new InvalidEnumArgumentException();

				if (updateMode != value)
				{
					if (updateMode == UpdateMode.CellUpdate)
						UpdateData();

					updateMode = value;
					// Entering CellUpdate changes cpk: Continue becomes DiscardChanges and
					// ContinueAndShowErrorMessage becomes DiscardChangesAndShowErrorMessage. This
					// matches the InvalidValueAction setter, which rejects those two values in
					// CellUpdate mode.
					if (updateMode == UpdateMode.CellUpdate)
					{
						if (cpk == InvalidValueAction.Continue)
						{
							cpk = InvalidValueAction.DiscardChanges;
							return;
						}
						if (cpk == InvalidValueAction.ContinueAndShowErrorMessage)
							cpk = InvalidValueAction.DiscardChangesAndShowErrorMessage;
					}
				}
			}
		}

		#endregion

		#region ShowErrors Property

		[DefaultValue(true), Description("Indicates whether the error image is show in cells with errors.")]
		public bool ShowErrors
		{
			get
			{
				return cpi;
			}
			set
			{
				if (value != cpi)
				{
					cpi = value;
					InvalidateRecords();
				}
			}
		}

		#endregion

		#region ErrorImageIndex Property

		internal Image GetErrorImage()
		{
			// With index -2, a new Bitmap is loaded from a resource next to the GridEX type on
			// every call, with magenta made transparent. The caller gets a new object each time.
			if (cpj == -2)
			{
				Bitmap image = new Bitmap(typeof(GridEX), bk.a(""));
				image.MakeTransparent(Color.Magenta);
				return image;
			}

			// With -1 there is no error image; any other index goes to h.
			if (cpj == -1)
				return null;

			return h(cpj);
		}

		[Editor(typeof(ImageIndexEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(Janus.Windows.GridEX.Design.ImageIndexConverter))]
		[DefaultValue(-2), Description("The image list index value of the image displayed in rows and cells with errors.")]
		public int ErrorImageIndex
		{
			get
			{
				return cpj;
			}
			set
			{
				// -2 and -1 are the lowest allowed values and have the special meanings handled in
				// GetErrorImage; anything lower throws ArgumentException.
				if (value < -2)
					throw new ArgumentException();

				if (cpj != value)
				{
					cpj = value;
					InvalidateRecords();
				}
			}
		}

		#endregion

		#region GetCardBounds Method

		public Rectangle GetCardBounds(int rowPosition)
		{
			// RecalcRowCount is called until layoutValid holds, so card positions are current
			// before they are searched.
			while (!layoutValid)
				RecalcRowCount();

			// In TableView there are no cards, so Rectangle.Empty is returned. Otherwise the first
			// card whose record position equals rowPosition gives the bounds through CalcBounds,
			// and Rectangle.Empty is returned if no card matches.
			if (view != View.TableView)
			{
				foreach (LayoutCard tableDrawing in cards)
				{
					if (tableDrawing.Record.Position == rowPosition)
						return CalcBounds(tableDrawing.GetBounds(), true);
				}
			}

			return Rectangle.Empty;
		}

		#endregion

		#region SelectCurrentCellText method

		/// <summary>
		/// Select the text in the current cell
		/// </summary>
		public void SelectCurrentCellText()
		{
			// Editing is started only when EditMode allows it. Without an edit control afterwards,
			// nothing is selected.
			if (this.EditMode != EditMode.EditOff)
				this.startEditing(false, '\0', false);

			if (currentEditControl != null)
				currentEditControl.SelectAll();
		}
		#endregion

		#region InvalidValueAction Property

		[DefaultValue(InvalidValueAction.DiscardChanges), Description("Determines the behavior of the control when an invalid value has been entered by the user in a cell.")]
		public InvalidValueAction InvalidValueAction
		{
			get
			{
				return cpk;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InvalidValueAction), value))
					throw new InvalidEnumArgumentException();

				// In CellUpdate mode the two Continue actions throw InvalidOperationException
				// unless cfz is set.
				if (updateMode == UpdateMode.CellUpdate && !cfz)
				{
					if (value == InvalidValueAction.Continue || value == InvalidValueAction.ContinueAndShowErrorMessage)
						throw new InvalidOperationException(bk.a(""));
				}

				// Default is stored as DiscardChanges, so reading the property back after setting
				// Default returns DiscardChanges.
				if (value == InvalidValueAction.Default)
					value = InvalidValueAction.DiscardChanges;

				cpk = value;
			}
		}

		#endregion

		#region JanusControl

		#region IsInputChar Method

		protected override bool IsInputChar(char charCode)
		{
			// Letters and digits count as input characters, so they reach the control's key
			// handling instead of being treated as dialog characters.
			if (Char.IsLetterOrDigit(charCode))
				return true;
			
			return base.IsInputChar(charCode);
		}

		#endregion

		#region Implementation of JanusControl

		Control IJanusControl.Control
		{
			get
			{
				return this;
			}
		}

		string IJanusControl.DataMember
		{
			get
			{
				return cgb;
			}
		}

		object IJanusControl.DataSource
		{
			get
			{
				return cgf;
			}
		}

		/// <summary>
		/// Matches the exact interface type and returns a new default GridEX counterpart. Any other
		/// type, including a derived one, throws NotImplementedException.
		/// </summary>
		object IJanusControl.CreateObject(Type type)
		{
			if (type == typeof(IJanusControl))
				return new GridEX();
			if (type == typeof(IJanusField))
				return new GridEXColumn();
			if (type == typeof(IJanusFieldOwner))
				return new GridEXTable();
			if (type == typeof(IJanusFilterCondition))
				return new GridEXFilterCondition();
			if (type == typeof(IJanusFormatCondition))
				return new GridEXFormatCondition();
			if (type == typeof(IJanusFormatStyle))
				return new GridEXFormatStyle();
			if (type == typeof(IJanusGroup))
				return new GridEXGroup();
			if (type == typeof(IJanusGroupHeaderTotal))
				return new GridEXGroupHeaderTotal();
			if (type == typeof(IJanusSortKey))
				return new GridEXSortKey();
			throw new NotImplementedException();
		}

		bool IJanusControl.CanHaveRootFieldOwner
		{
			get
			{
				return true;
			}
		}

		IJanusFieldOwner IJanusControl.RootFieldOwner
		{
			get
			{
				return this.rootTable;
			}
			set
			{
				// Null or a GridEXTable is accepted; it is assigned through the public RootTable
				// property rather than the field.
				if (value != null && !(value is GridEXTable))
					throw new ArgumentException();

				this.RootTable = (GridEXTable)value;
			}
		}

		int IJanusControl.FieldOwnersCount
		{
			get
			{
				return tables.Count;
			}
		}

		IJanusFieldOwner IJanusControl.GetFieldOwner(int index)
		{
			return tables[index];
		}

		IList IJanusControl.FormatStyles
		{
			get
			{
				// A new list with 18 styles in a fixed order is built on each read, so adding or
				// removing items in it does not change the grid. linkFormatStyle is not among
				// them.
				ArrayList list = new ArrayList();
				list.Add(this.AlternatingRowFormatStyle);
				list.Add(this.CardCaptionFormatStyle);
				list.Add(this.CardColumnHeaderFormatStyle);
				list.Add(this.FilterRowFormatStyle);
				list.Add(this.FocusCellFormatStyle);
				list.Add(this.GroupByBoxFormatStyle);
				list.Add(this.GroupByBoxInfoFormatStyle);
				list.Add(this.GroupRowFormatStyle);
				list.Add(this.GroupTotalRowFormatStyle);
				list.Add(this.HeaderFormatStyle);
				list.Add(this.NewRowFormatStyle);
				list.Add(this.PreviewRowFormatStyle);
				list.Add(this.RowWithErrorsFormatStyle);
				list.Add(this.RowFormatStyle);
				list.Add(this.SelectedFormatStyle);
				list.Add(this.SelectedInactiveFormatStyle);
				list.Add(this.TableHeaderFormatStyle);
				list.Add(this.TotalRowFormatStyle);
				return list;
			}
		}

		IJanusLayout IJanusControl.GetLayout()
		{
			return this.GetLayout();
		}

		string IJanusControl.GetVersionString()
		{
			return GridEX.GetGridEXVersionString();
		}

		ImageList IJanusControl.ImageList
		{
			get
			{
				return this.O();
			}
		}

		IList IJanusControl.Layouts
		{
			get
			{
				return this.layouts;
			}
		}

		void IJanusControl.LoadJanusLayout(IJanusLayout layout)
		{
			// Anything that is not a GridEXLayout, including null, throws
			// InvalidOperationException.
			if (!(layout is GridEXLayout))
				throw new InvalidOperationException();

			this.LoadLayout((GridEXLayout)layout);
		}

		void IJanusControl.LoadLayout(Stream stream)
		{
			this.LoadLayoutFile(stream);
		}

		void IJanusControl.SaveLayout(Stream stream)
		{
			this.SaveLayoutFile(stream);
		}

		IJanusWatermarkImage IJanusControl.WatermarkImage
		{
			get
			{
				return this.watermarkImage;
			}
		}

		bool IJanusControl.Supports(ControlSupportedFeature feature)
		{
			// These eight features report true; every other value of ControlSupportedFeature
			// reports false.
			switch (feature)
			{
				case ControlSupportedFeature.Layouts:
				case ControlSupportedFeature.FieldOwner:
				case ControlSupportedFeature.FormatStyles:
				case ControlSupportedFeature.LayoutPersistence:
				case ControlSupportedFeature.ImageList:
				case ControlSupportedFeature.WatermarkImage:
				case ControlSupportedFeature.DataBind:
				case ControlSupportedFeature.PredefinedStyles:
					return true;
			}
			return false;
		}

		IJanusLayout IJanusControl.CreateLayoutFromStream(Stream stream)
		{
			return GridEXLayout.FromStream(stream);
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLReader(XmlReader xmlReader)
		{
			return GridEXLayout.FromXMLReader(xmlReader);
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLString(string xmlString)
		{
			return GridEXLayout.FromXMLString(xmlString);
		}

		Type IJanusControl.PredefinedFormatStyles
		{
			get
			{
				return typeof(PredefinedStyle);
			}
		}

		ImageList IJanusControl.LargeImageList
		{
			get
			{
				return null;
			}
		}

		void IJanusControl.LoadItems(Stream stream)
		{
			throw new NotImplementedException();
		}

		void IJanusControl.LoadItems(Stream stream, bool overwriteFields)
		{
			throw new NotImplementedException();
		}

		void IJanusControl.SaveItems(Stream stream)
		{
			throw new NotImplementedException();
		}

		#endregion

		#endregion

		#region FrozenColumns Property

		/// <summary>
		/// Specifies the number of columns at the left that are fixed in the control.<br/>
		/// Setting this property to -1 will make just the row header fixed.
		/// </summary>
		[DefaultValue(0), Description("Specifies the number of columns at the left that are fixed in the control.\n\r Setting this property to -1 will make just the row header fixed.")]
		public int FrozenColumns
		{
			get
			{
				return cpl;
			}
			set
			{
				// -1 is the lowest allowed value; anything lower throws
				// ArgumentOutOfRangeException.
				if (value < -1)
					throw new ArgumentOutOfRangeException();

				if (value != cpl)
				{
					cpl = value;
					InvalidateRecords();
				}
			}
		}

		#endregion

		#region FrozenColumnsDrawingArea Property

		private int FrozenColumnsDrawingArea
		{
			get
			{
				// FrozenColumns takes effect only in TableView, and not when cio is set and there
				// is more than one table. Example: FrozenColumns 2 in TableView with one table
				// gives 2; any card view gives 0.
				if (view == View.TableView)
				{
					if (cio && tables.Count > 1)
						return 0;

					return cpl;
				}

				return 0;
			}
		}

		#endregion

		#region Frozen Cells Methods

		private bool IsContentItem(LayoutItem item)
		{
			return !item.ExtendsOverColumns && item.ItemType != LayoutItemType.PreviewRow;
		}

		private int GetFrozenCellsRight(LayoutRow column)
		{
			// Returns the largest right edge of the row's items that do not extend over columns,
			// and only in TableView with frozen columns under UseColumns layout; otherwise 0.
			// Example: items whose right edges are 80, 150 and 120 give 150.
			if (view == View.TableView && FrozenColumnsDrawingArea != 0)
			{
				if (column.Table.CellLayoutMode == CellLayoutMode.UseColumns)
				{
					int right = 0;
					foreach (LayoutItem cell in column.Items)
					{
						if (!cell.ExtendsOverColumns)
						{
							Rectangle bounds = cell.Bounds;
							if (bounds.Right > right)
								right = bounds.Right;
						}
					}
					return right;
				}
				return 0;
			}
			return 0;
		}

		#endregion

		#region CurrentCellDroppedDown Property

		[Browsable(false), DefaultValue(false)]
		public bool CurrentCellDroppedDown
		{
			get
			{
				return currentEditControl != null && currentEditControl.IsDroppedDown();
			}
			set
			{
				// Does nothing when the drop-down is already in the requested state. Otherwise it
				// makes the cell visible, starts editing and then opens or closes the drop-down.
				if (CurrentCellDroppedDown != value)
				{
					EnsureVisible();
					this.startEditing(false, '\0', false);
					if (currentEditControl != null)
					{
						currentEditControl.SetDroppedDown(value);
						// Capture goes to the drop control only when no mouse button is down and
						// the control does not already hold capture.
						if (Control.MouseButtons == MouseButtons.None)
						{
							Control editControl = currentEditControl.GetDropControl();
							if (editControl != null && !editControl.Capture)
								GridUtilities.SetCapture(editControl, true);
						}
					}
				}
			}
		}

		#endregion

		#region Cursor Property

		internal Cursor GetHitCursor()
		{
			Cursor cursor = null;
			// The current mouse position is converted to client coordinates, so this can be called
			// without a mouse event.
			Point point = PointToClient(System.Windows.Forms.Cursor.Position);

			if (view == View.TableView)
			{
				// In TableView the cached cursor from d is a fallback: a divider found by f
				// replaces it with VSplit, and otherwise a hit from e replaces it with Hand.
				if (d(point.X, point.Y))
					cursor = GridUtilities.GetCachedCursor();

				LayoutItem divider = f(point.X, point.Y);
				if (divider != null)
					cursor = Cursors.VSplit;
				else
				{
					LayoutItem link = e(point.X, point.Y);
					if (link != null)
						cursor = Cursors.Hand;
				}
			}
			else
			{
				// In card views, g returns -1 when no divider is hit. A divider wins over a hit
				// from e. Null means no special cursor.
				int cardDivider = g(point.X, point.Y);
				if (cardDivider != -1)
					cursor = Cursors.VSplit;
				else if (e(point.X, point.Y) != null)
					cursor = Cursors.Hand;
			}

			return cursor;
		}

		public override Cursor Cursor
		{
			get
			{
				// No hit test is done while layoutValid is false. The setter only sets
				// base.Cursor, so this getter can still return a hit-test cursor in its place.
				if (!layoutValid)
					return base.Cursor;

				Cursor cursor = GetHitCursor();
				if (cursor == null)
					return base.Cursor;

				return cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}

		#endregion

		#region LayoutStream Property

		/// <exclude/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue(null), Obsolete("LayoutStream property will be removed in future versions. Use DesignTimeLayout property instead."), Browsable(false)]
		public Stream LayoutStream
		{
			get
			{
				// The getter always returns null. Assigning a non-null stream loads it as a layout
				// file, and null is ignored.
				return null;
			}
			set
			{
				if (value != null)
					LoadLayoutFile(value);
			}
		}

		#endregion

		#region OnVisualStyleAreaChanged Method

		protected override void OnVisualStyleAreaChanged()
		{
			base.OnVisualStyleAreaChanged();
			// Each cached format style is released, including linkFormatStyle, and then the
			// records are repainted.
			groupByBoxInfoFormatStyle.Release();
			rowWithErrorsFormatStyle.Release();
			linkFormatStyle.Release();
			totalRowFormatStyle.Release();
			groupByBoxFormatStyle.Release();
			alternatingRowFormatStyle.Release();
			tableHeaderFormatStyle.Release();
			groupTotalRowFormatStyle.Release();
			groupRowFormatStyle.Release();
			cardCaptionFormatStyle.Release();
			cardColumnHeaderFormatStyle.Release();
			headerFormatStyle.Release();
			previewRowFormatStyle.Release();
			rowFormatStyle.Release();
			selectedFormatStyle.Release();
			selectedInactiveFormatStyle.Release();
			filterRowFormatStyle.Release();
			focusCellFormatStyle.Release();
			InvalidateRecords();
		}

		#endregion

		#region Predefined Style Colors

		internal Color GetPredefinedBackColor(PredefinedStyle style)
		{
			// Seven predefined styles take their back color from the visual style manager; the
			// rest return Color.Empty.
			switch (style)
			{
				case PredefinedStyle.GroupByBoxFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupByBox);
				case PredefinedStyle.GroupByBoxInfoFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupByBoxInfo);
				case PredefinedStyle.HeaderFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.Header);
				case PredefinedStyle.GroupRowFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupRow);
				case PredefinedStyle.AlternatingRowFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.AlternatingRow);
				case PredefinedStyle.CardCaptionFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.CardCaption);
				case PredefinedStyle.SelectedInactiveFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.SelectedInactive);
				default:
					return Color.Empty;
			}
		}

		internal Color GetPredefinedGradientColor(PredefinedStyle style)
		{
			// Only five styles have a gradient color; the rest return Color.Empty.
			switch (style)
			{
				case PredefinedStyle.GroupByBoxFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupByBoxGradient);
				case PredefinedStyle.GroupByBoxInfoFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupByBoxInfoGradient);
				case PredefinedStyle.HeaderFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.HeaderGradient);
				case PredefinedStyle.GroupRowFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupRowGradient);
				case PredefinedStyle.CardCaptionFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.CardCaptionGradient);
				default:
					return Color.Empty;
			}
		}

		internal Color GetPredefinedForeColor(PredefinedStyle style)
		{
			switch (style)
			{
				case PredefinedStyle.GroupByBoxInfoFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupByBoxInfoText);
				case PredefinedStyle.HeaderFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.HeaderText);
				case PredefinedStyle.GroupRowFormatStyle:
					// When cpn is Outlook2003, group rows use Highlight if visual styles are in
					// use and ControlDark otherwise, instead of the visual-style text color.
					if (this.cpn == GroupRowVisualStyle.Outlook2003)
					{
						if (axc.VisualStyleManager.GetVisualStyleInfo().UseVisualStyle)
							return SystemColors.Highlight;

						return SystemColors.ControlDark;
					}
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.GroupRowText);
				case PredefinedStyle.RowFormatStyle:
					// Row text follows the control's own ForeColor.
					return ForeColor;
				case PredefinedStyle.CardCaptionFormatStyle:
					return axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.CardCaptionText);
				default:
					return Color.Empty;
			}
		}

		#endregion

		#region CancelCurrentEdit Method

		public void CancelCurrentEdit()
		{
			// Edits are not accepted, and DataChanged is then cleared.
			AcceptEdit(false);
			DataChanged = false;
		}

		#endregion

		#region Selection and Cell Buttons

		private bool ShouldShowSelection()
		{
			if (ContainsFocus)
				return true;

			// Selection is drawn when focus is inside the control, or when HideSelection is set to
			// something other than HideSelection.
			return this.HideSelection != HideSelection.HideSelection;
		}

		private bool IsItemSelected(LayoutItem item)
		{
			// For these six item types the result follows the owning row's Selected flag. Other
			// types, or an item with no owner or row, give false.
			switch (item.ItemType)
			{
				case LayoutItemType.Cell:
				case LayoutItemType.GroupHeaderRow:
				case LayoutItemType.GroupTotalCell:
				case LayoutItemType.GroupExpandBox:
				case LayoutItemType.CardCaption:
				case LayoutItemType.CardExpandBox:
					if (item.Owner != null && item.Owner.GridEXRow != null)
						return item.Owner.GridEXRow.Selected;

					return false;
				default:
					return false;
			}
		}

		private void UpdateCellButtonsVisibility(LayoutItem cell)
		{
			if (cell.ChildItems != null)
			{
				foreach (LayoutItem button in cell.ChildItems)
				{
					// Buttons in filter-row cells use the CurrentCell rule. Column buttons follow
					// the column's ButtonDisplayMode, and other buttons follow
					// EditButtonDisplayMode.
					if (cell.ItemType == LayoutItemType.FilterRowCell)
						button.Visible = IsCellButtonVisible(button, CellButtonDisplayMode.CurrentCell);
					else if (button.ItemType == LayoutItemType.CellColumnButton)
						button.Visible = IsCellButtonVisible(button, button.Column.ButtonDisplayMode);
					else
						button.Visible = IsCellButtonVisible(button, button.Column.EditButtonDisplayMode);
				}
			}
		}

		private bool IsCellButtonVisible(LayoutItem item, CellButtonDisplayMode displayMode)
		{
			switch (displayMode)
			{
				case CellButtonDisplayMode.CurrentRow:
					return item.Owner.GridEXRow == currentRow;
				case CellButtonDisplayMode.Always:
					// With Always, buttons on the new-record row and the filter row appear only
					// when that row is current; every other row shows them.
					if (item.Owner.GridEXRow.RowType == RowType.NewRecord)
						return item.Owner.GridEXRow == currentRow;

					return item.Owner.GridEXRow.RowType != RowType.FilterRow || item.Owner.GridEXRow == currentRow;
				case CellButtonDisplayMode.EditingCell:
					// When an edit control is open and ciz is null, only the current cell shows
					// the button. Otherwise the current cell shows it only if its column's
					// EditType is NoEdit.
					if (currentEditControl != null && ciz == null)
						return item.Owner.GridEXRow == currentRow && item.Column == currentColumn;

					return currentColumn != null && currentColumn.EditType == EditType.NoEdit && item.Owner.GridEXRow == currentRow && item.Column == currentColumn;
				default:
					// Any other mode shows the button only on the current cell, meaning both the
					// current row and the current column.
					return item.Owner.GridEXRow == currentRow && item.Column == currentColumn;
			}
		}

		#endregion
	}
}
