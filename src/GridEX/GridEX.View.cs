/*
 * Implements the layout persistence, data binding, painting and scrolling parts of the grid
 * control, along with the format styles used to draw rows, headers and cards. BindInternal
 * rebuilds the DataManager from the currency manager, restores filters, picks a current row and
 * then marks the layout invalid. Painting goes through DrawContent, which calls RecalcRowCount
 * until layoutValid is set; RecalcRowCount recomputes counts, scroll bars or card bounds for the
 * current View and remeasures layout items. Scroll state lives in firstRow, currentDocumentX and
 * currentDocumentY, and what each one means depends on the View mode. The Create...FormatStyle
 * methods layer control-level and table-level styles into new styles, releasing the intermediate
 * styles they do not return.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Runtime;
using System.Data.OleDb;
using System.Data.Common;
using Janus.Windows.GridEX.Design;
using System.Security;

using Janus.Windows.GridEX.Internal;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;


namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Represents a very flexible, visually rich and easy data-binding-capable grid.
	/// <seealso cref="ColumnSet"/>
	/// <seealso cref="ColumnSetColumn"/>
	/// <seealso cref="GridEXColumn"/>
	/// <seealso cref="GridEXGroup"/>
	/// <seealso cref="GridEXTable"/>
	/// </summary>
	public partial class GridEX :
		ScrollableBase,
		ISupportInitialize, 
		IFormatStyleOwner, 
		IJanusXmlLayoutsSupport,
		IJanusControl, 
		ITextBoxOwner
	{
		#region Layout

		/// <summary>
		/// Gets or sets the layout of the control using a xml encoded string.
		/// </summary>
		/// <value>An string with the xml encoded layout.</value>
		[Obsolete("'LayoutData' property is obsolete. To preserve GridEX settings use LoadLayoutFile method instead.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(true)]
		[Browsable(false)]
		public string LayoutData
		{
			// With a layout reference provider attached, the provider is updated and an empty
			// string is returned. Otherwise the table structure, drop-downs, format styles and
			// internal image list are serialized into the returned string.
			get
			{
				if (layoutReferenceProvider != null)
				{
					layoutReferenceProvider.Update();
					return string.Empty;
				}
				return SerializeLayout(PersistenceMode.TableStructure | PersistenceMode.DropDowns | PersistenceMode.FormatStyles | PersistenceMode.InternalImageList);
			}
			set
			{
				// A null or empty value resets every setting by loading an empty reader with
				// PersistenceMode.All. Any other value is parsed, and its root entry (keyed by the
				// empty string) is loaded for the same four parts the getter writes.
				if (value != null && value != string.Empty)
				{
					try
					{
						JanusLayoutReader reader = JanusLayoutReader.FromString(value);
						PropertyValue p = reader[string.Empty];
						LoadSetting(p.GetLayoutReader(), PersistenceMode.TableStructure | PersistenceMode.DropDowns | PersistenceMode.FormatStyles | PersistenceMode.InternalImageList);
					}
					catch (Exception ex)
					{
						// Any parse or load failure is rethrown as ArgumentException for "value",
						// with the original exception kept as the inner exception.
						throw new ArgumentException("Can't load GridEX layout", "value", ex);
					}
				}
				else
				{
					LoadSetting(new JanusLayoutReader(), PersistenceMode.All);
				}
			}
		}

		#endregion
		#region FindLayout
		/// <summary>
		/// Find a layout with the specified key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public GridEXLayout FindLayout(string key)
		{
			// The search starts at the control's top-level layouts and descends into child
			// layouts.
			return FindLayout(layouts, key);
		}

		/// <summary>
		/// Find the layout in the specified collection of layouts
		/// </summary> 
		/// <param name="layouts"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		private GridEXLayout FindLayout(GridEXLayoutCollection layouts, string key)
		{
			// Depth-first: each layout is tested before its children, so a parent whose key
			// matches is returned ahead of a child with the same key. Keys are compared
			// case-insensitively under the invariant culture, so "Default" matches "DEFAULT". When
			// nothing matches at any depth, the result is null.
			foreach (GridEXLayout layout in layouts)
			{
				if (string.Compare(layout.Key, key, true, CultureInfo.InvariantCulture) == 0)
					return layout;

				GridEXLayout childLayout = FindLayout(layout.ChildLayouts, key);
				if (childLayout != null)
					return childLayout;
			}
			return null;
		}
		#endregion

		#region Layouts
		/// <summary>
		/// Gets the Layouts collection of the control.
		/// </summary>
		/// <value>A GridEXLayoutCollection.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public GridEXLayoutCollection Layouts
		{
			get { return this.layouts; }
		}
		#endregion

		#region Design-Time LayoutData
		/// <summary>
		/// Gets or sets the GridEXLayout representing the design-time layout of the GridEX control.
		/// </summary>
		/// <value>The design-time GridEXLayout that represents the design-time settings of the control.</value>
		/// <seealso cref="GridEXLayout"/> 
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public GridEXLayout DesignTimeLayout
		{
			get
			{
				// A snapshot is built only when ShouldSerializeDesignTimeLayout finds something to
				// save. Drop-down grids persist everything; other grids persist the table
				// structure, drop-downs, format styles and internal image list.
				if (this.ShouldSerializeDesignTimeLayout())
				{
					GridEXLayout l = new GridEXLayout();
					if (this is GridEXDropDown)
						l.LayoutProvider = PersistenceMode.All;
					else
						l.LayoutProvider = PersistenceMode.TableStructure | PersistenceMode.DropDowns | PersistenceMode.FormatStyles | PersistenceMode.InternalImageList;
					JanusLayoutWriter w = new JanusLayoutWriter();
					// Current settings are written, stored into the layout under the empty key,
					// and then the data binding is cleared so the snapshot carries no DataMember
					// or DataSource.
					storeSetting(w);
					JanusLayoutWriter.StoreInLayout(string.Empty, w, l);
					l.DataMember = string.Empty;
					l.DataSource = null;
					return l;
				}
				return null;
			}
			set
			{
				// Null is ignored. Before loading, the provider flags are set the same way the
				// getter sets them, so the parts loaded match the parts saved.
				if (value != null)
				{
					if (this is GridEXDropDown)
						value.LayoutProvider = PersistenceMode.All;
					else
						value.LayoutProvider = PersistenceMode.TableStructure | PersistenceMode.DropDowns | PersistenceMode.FormatStyles | PersistenceMode.InternalImageList;
					// A layout the code holds as hidden text is no XML while the string stand-ins decode nothing
					// (the dialogs' grids): the grid keeps its own layout then.
					try
					{
						LoadLayout(value);
					}
					catch (System.Xml.XmlException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether the DesignTimeLayout should be serialized.
		/// </summary>
		/// <returns>true if the design-time layout was changed, otherwise, false.</returns>
		public bool ShouldSerializeDesignTimeLayout()
		{
			// The reference provider is updated first so that its LayoutProvider flags are current
			// before they are tested below.
			if (layoutReferenceProvider != null)
				layoutReferenceProvider.Update();
			// Each part needs serializing when it has content that no reference provider covers.
			// For example, with a provider flagged for TableStructure but not FormatStyles, a grid
			// with a root table and two format styles returns true because of the styles.
			if (rootTable != null)
			{
				if (layoutReferenceProvider == null || (layoutReferenceProvider.LayoutProvider & PersistenceMode.TableStructure) == 0)
					return true;
			}
			if (formatStyles.Count > 0)
			{
				if (layoutReferenceProvider == null || (layoutReferenceProvider.LayoutProvider & PersistenceMode.FormatStyles) == 0)
					return true;
			}
			if (dropDowns.Count > 0)
			{
				if (layoutReferenceProvider == null || (layoutReferenceProvider.LayoutProvider & PersistenceMode.DropDowns) == 0)
					return true;
			}
			// The internal image list counts only when no reference provider is attached at all.
			if (layoutReferenceProvider == null && internalImageList != null && internalImageList.Images.Count > 0)
				return true;

			return false;
		}
		#endregion Design-Time LayoutData

		#region Binding

		/// <summary>
		/// Resets every cache and manager tied to the old data, clears the current row, and
		/// replaces the DataManager with one bound to currencyManager. It then re-applies filters
		/// and chooses a new current row.
		/// </summary>
		private void BindInternal()
		{
			if (disposed)
				return;
			// Manual filter items are kept across rebinding only in Manual filter mode, and are
			// then pointed at the new row set further below.
			if (FilterMode != FilterMode.Manual)
				manualFilterItems = null;
			if (rowCache != null)
				rowCache.Clear();
			if (clipboardManager != null)
				clipboardManager.Reset();
			if (sortManager != null)
				sortManager.Reset();
			if (cards != null)
				cards.Clear();

			// resettingRows is raised only around SetCurrentRow(null) so that clearing the current
			// row here can be told apart from a user move. lastCurrentRow is kept to decide later
			// whether SelectionChanged must fire.
			resettingRows = true;
			if (lastFindRecords != null)
				lastFindRecords.Clear();

			nullValues = null;
			GridEXRow lastCurrentRow = currentRow;
			SetCurrentRow(null);
			resettingRows = false;
			if (dataManager != null)
			{
				dataManager.Dispose();
				dataManager = null;
			}

			// The new manager is created, given the currency manager and bound before row counts
			// are taken from it.
			dataManager = new DataManager(this, DesignMode);
			dataManager.BindingDataSource = currencyManager;
			dataManager.Bind();
			awr.a(dataManager.GetRows().RootListDisplayCount);

			if (manualFilterItems != null && this.FilterMode == FilterMode.Manual)
			{
				manualFilterItems.SetSource(dataManager.GetRows().Items);
			}

			// Restore Filter Conditions
			bool filterApplied = false;
			// Filter conditions are stored on the tables. If any table still holds one after
			// rebinding, ApplyFilter runs them against the new rows.
			foreach (GridEXTable table in tables)
				if (table.FilterCondition != null)
					filterApplied = true;
			if (filterApplied)
				ApplyFilter();

			// Row choice: when the currency manager has items, a Position of -1 triggers Refresh
			// before Current is read. The row for Current becomes current if it is visible;
			// otherwise SetRowInRange(0) is used. With no items, an add-new root table moves to
			// the new record; otherwise the row becomes emptyCurrentRow.
			firstRow = 0;
			if (currencyManager != null && currencyManager.Count > 0)
			{
				if (currencyManager.Position == -1)
					currencyManager.Refresh();

				GridEXRow r = GetRow(currencyManager.Current);
				if (r != null && r.IsVisible)
					this.Row = r.Position;
				else
					this.SetRowInRange(0);
			}
			else if (RootTable != null && RootTable.HasAddNewOption)
			{
				this.MoveToNewRecord();
			}
			else
			{
				this.Row = emptyCurrentRow;
				// SelectionChanged is raised only when a row had been current before the rebind,
				// since the selection then went from something to nothing.
				if (lastCurrentRow != null)
					this.OnSelectionChanged(EventArgs.Empty);
			}
			// The layout is left stale so the next paint recalculates counts and bounds for the
			// new data.
			this.InvalidateRecords();
		}

		/// <summary>
		/// Clearing layoutValid makes the next DrawContent call RecalcRowCount before anything is
		/// drawn.
		/// </summary>
		internal void InvalidateRecords()
		{
			layoutValid = false;
			base.Invalidate();
		}

		#endregion
		
		#region Menus
		/// <summary>
		/// The popup menu is rebuilt and refreshed only if it has been created.
		/// </summary>
		internal void InvalidateMenus()
		{
			if (gridEXPopupMenu != null)
			{
				gridEXPopupMenu.InvalidateMenus();
				gridEXPopupMenu.Refresh();
			}
		}
		#endregion Menus

		#region Image

		/// <summary>
		/// Tags at or beyond images.Count return null instead of throwing.
		/// </summary>
		private System.Drawing.Image GetImage(int tag)
		{
			if (tag >= images.Count)
				return null;
			return (System.Drawing.Image)images[tag];
		}

		#endregion
						
		#region Paint
		/// <summary>
		/// Copies per-paint state into the shared paintArgs. The group-by box text is centered in
		/// table view and near-aligned in the card views, and the renderer is passed only when
		/// useRenderer is set.
		/// </summary>
		internal void SetUpPaintEventArgs()
		{
			paintArgs.LayoutBounds = ClientRectangle;
			paintArgs.DropTargetColumn =dropTargetColumn;
			paintArgs.DropTargetGroup = dropTargetGroup;
			if (view == View.TableView)
				paintArgs.GroupByBoxAlignment = TextAlignment.Center;
			else
				paintArgs.GroupByBoxAlignment = TextAlignment.Near;
			if (useRenderer)
			{
				paintArgs.Renderer = renderer;
			}
			else
			{
				paintArgs.Renderer = null;
			}
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// painting is cleared in the finally block, so an exception from DrawContent still
			// resets the flag and still draws the edit control background.
			painting = true;
			Graphics g = e.Graphics;
			clipRectangle = e.ClipRectangle;

			SetUpPaintEventArgs();
			DrawBackground(g, this.ClientRectangle, clipRectangle, false, true);
			// With no root table there is nothing to scroll, so both scroll bars are hidden.
			if (rootTable == null)
			{
				HScrollBar = false;
				VScrollBar = false;
			}
			try
			{
				DrawContent(g);
			}
			finally
			{
				this.DrawEditControlBackground();
				painting = false;
			}

			base.OnPaint(e);
		}

		/// <summary>
		/// Raises the PaintBackground event.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// On screen, when the clm flags include Background, the DrawGridArea event is raised
		/// first, and a handler that sets Handled skips all default drawing. Printing always draws
		/// the default background. paintBack decides whether the clip area is filled with
		/// BackColor; the background image and, when one is set, the watermark are drawn
		/// afterwards.
		/// </summary>
		internal void DrawBackground(Graphics graphics, Rectangle totalArea, Rectangle clipArea, bool isPrint, bool paintBack)
		{
			if (!isPrint && (clm & GridEXOwnerDrawnArea.Background) != 0)
			{
				DrawGridAreaEventArgs e = new DrawGridAreaEventArgs(graphics, ClientRectangle, null, this, GridEXOwnerDrawnArea.Background);
				OnDrawGridArea(e);
				if (e.Handled)
					return;
			}

			Brush backBrush = null;
			if (backBrush == null)
				backBrush = new SolidBrush(this.BackColor);
			
			if(paintBack)
				graphics.FillRectangle(backBrush, clipArea);
			backBrush.Dispose();
			backBrush = null;
			
			GridUtilities.DrawBackgroundImage(graphics, BackgroundImage, cjt, totalArea, clipArea, 255, AlphaMode.Opaque);
			if (this.watermarkImage.Image != null)
				this.watermarkImage.Draw(graphics, this.ClientRectangle);
		}

		#region GridWatermarkImage
		/// <summary>
		/// Represents the GridEXWaterImage that oontains the information used to draw a watermark image in the background.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Represents the GridEXWaterImage that oontains the information used to draw a watermark image in the background.")]
		public GridEXWatermarkImage WatermarkImage
		{
			get
			{
				return this.watermarkImage;
			}
		}

		/// <summary>
		/// Any existing watermark is disposed before a new one bound to this grid replaces it.
		/// </summary>
		private void CreateWatermarkImage()
		{
			if (this.watermarkImage != null)
				this.watermarkImage.Dispose();
			this.watermarkImage = new GridEXWatermarkImage(this);				
		}
		#endregion

		#endregion

		#region Visual Properties

		/// <summary>
		/// Performs additional custom processes when resizing the System.Windows.Forms.Control using System.Windows.Forms.Control.ClientSize.
		/// </summary>
		protected override void OnClientResize()
		{
            // A new client size changes how many rows or cards fit, so scroll ranges are reset and
            // the layout is invalidated.
            SetScrollBarValues();
            InvalidateRecords();
		}

		/// <summary>
		/// Gets or sets the display and behavior of tables in GridEX control.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(View.TableView)]
		[Description("Determines how GridEX control presents the records.")]
		public View View
		{
			get { return view; }
			set
			{
				// Undefined enum values throw. Changing the view first commits pending edits
				// through UpdateData. For the card views it also hides the field chooser and
				// clears the root table's groups.
				if (!Enum.IsDefined(typeof(View), value))
					throw new ArgumentOutOfRangeException();
				if (value != view)
				{
					UpdateData();
					if (value != View.TableView)
					{
						this.HideFieldChooser();
						if (rootTable != null)
							rootTable.Groups.Clear();
					}
					view = value;
					// Both scroll offsets return to zero and column set bounds are reset, so
					// positions from the old view are not reused.
					currentDocumentX = 0;
					currentDocumentY = 0;
					if (rootTable != null)
						RootTable.ColumnSets.ResetBounds();
					AdjustTableLayout();
					this.SetScrollBarValues();
					InvalidateRecords();
					// In the card views a current row from a child table is replaced by row 0.
					if (view != View.TableView && currentRow != null && currentRow.Table != rootTable)
						this.Row = 0;
					this.EnsureVisible();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating a custom HorizontalScrollPosition .
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int HorizontalScrollPosition
		{
			// In table view, horizontal scrolling is the pixel offset DocumentX and vertical
			// scrolling is the first row index. In the card views the roles swap: cards scroll
			// horizontally by row and vertically by pixels.
			get
			{
				if (view == View.TableView)
					return DocumentX;
				else
					return FirstRow;
			}
			set
			{
				if (view == View.TableView)
					this.SetDocumentX(value);
				else
					this.FirstRow = value;
			}
		}
		
		/// <summary>
		///  Gets or sets a value indicating the vertical scroll position.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int VerticalScrollPosition
		{
			get
			{
				if (view == View.TableView)
					return FirstRow;
				else
					return DocumentY;
			}
			set
			{
				if (view == View.TableView)
					this.FirstRow = value;
				else
					this.SetDocumentY(value);
			}
		}

		protected override int DocumentX
		{
			get { return currentDocumentX; }
			set { this.SetDocumentX(value); }
		}

		/// <summary>
		/// Clamps the requested offset to [0, horizontalDocumentWidth - client width]. The layout
		/// is recalculated first if stale so that the width is current. For example, a width of
		/// 1000, a client width of 400 and a request of 700 give 600. A document narrower than the
		/// client clamps to 0. Only a real change repaints and raises Scroll.
		/// </summary>
		private void SetDocumentX(int documentX)
		{
			if (documentX < 0)
				documentX = 0;
			if (documentX != currentDocumentX)
			{
				if (!layoutValid)
					RecalcRowCount();
				if (documentX + ClientRectangle.Width > horizontalDocumentWidth)
					documentX = horizontalDocumentWidth - ClientRectangle.Width;
				if (documentX < 0)
					documentX = 0;
				// ResumeLayout(true) performs any layout deferred while the offset and clipping
				// bounds were being updated.
				this.SuspendLayout();
				currentDocumentX = documentX;
				base.DocumentX = currentDocumentX;
				base.Invalidate();
				UpdateClippingBoundsValue();
				this.ResumeLayout(true);
				OnScroll(EventArgs.Empty);
			}
		}

		/// <summary>
		///  Gets or sets a value indicating the first visible row.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int FirstRow
		{
			get { return firstRow; }
			// Values are clamped to [0, rowCount - 1]; with rowCount 0 the upper clamp gives -1
			// and the lower clamp then gives 0. In SingleCard view the current row is moved too,
			// and firstRow is read back from Row so the two agree.
			set
			{
				if (value > rowCount - 1)
					value = rowCount - 1;
				if (value < 0)
					value = 0;
				if (value != firstRow)
				{
					// RecreatePositionFirstRow runs before firstRow takes the new value.
					RecreatePositionFirstRow();
					firstRow = value;
					if (view == View.SingleCard)
					{
						this.SetRowInRange(firstRow);
						firstRow = Row;
					}
					InvalidateRecords();
					RecalcRowCount();
					OnScroll(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Converts a document-space rectangle to client coordinates. Left-to-right: table view
		/// shifts by the horizontal offset; card views shift by the client left edge and up by the
		/// vertical offset. Right-to-left also mirrors X as Right - Left - Width; for example,
		/// client right 500 with rect X 100 and width 50 gives X 350. applyVScroll false skips only
		/// the scroll offsets.
		/// </summary>
		private Rectangle ToClientBounds(Rectangle rect, bool applyVScroll)
		{
			if (RightToLeft == RightToLeft.No)
			{
				if (view == View.TableView)
				{
					if (applyVScroll)
						rect.Offset(-currentDocumentX, 0);
				}
				else
				{
					if (applyVScroll)
						rect.Offset(ClientRectangle.Left, -currentDocumentY);
				}
			}
			else
			{
				if (view == View.TableView)
				{
					rect.X = rect.X - ClientRectangle.Left;
					if (applyVScroll)
						rect.Offset(-currentDocumentX, 0);
				}
				else
				{
					if (applyVScroll)
						rect.Offset(scrollableWidth, -currentDocumentY);
				}
				rect.X = ClientRectangle.Right - rect.Left - rect.Width;
			}
			return rect;
		}

		/// <summary>
		/// Behaves like ToClientBounds without mirroring, except that the card views apply the
		/// client-left and vertical offsets whatever applyOffset says.
		/// </summary>
		private Rectangle CalcBounds(Rectangle rect, bool applyOffset)
		{
			if (view == View.TableView)
			{
				if (applyOffset)
					rect.Offset(-currentDocumentX, 0);
			}
			else
			{
                rect.Offset(ClientRectangle.Left, -currentDocumentY);
			}
			return rect;
		}

		/// <summary>
		/// When cfz is set, or the control is disposed or disposing, the layout is marked valid
		/// without measuring so that DrawContent's loop can end. Otherwise a temporary Graphics is
		/// created for measuring and disposed afterwards.
		/// </summary>
		internal void RecalcRowCount()
		{
			if (cfz)
			{
				layoutValid = true;
				return;
			}
			if (IsDisposed || Disposing)
			{
				layoutValid = true;
				return;
			}
			Graphics graphics = CreateGraphics();
			RecalcRowCount(graphics);
			graphics.Dispose();
			graphics = null;
		}

		/// <summary>
		/// Refreshes display counts from the data manager, or uses zero without one. It then
		/// computes scroll bars or card bounds for the current View and remeasures the layout items
		/// held by the clipboard manager, the cards and the sort manager.
		/// </summary>
		private void RecalcRowCount(Graphics graphics)
		{

			if (dataManager == null)
				awr.a(0);
			else
				b(dataManager.GetRows().ListDisplayCount);
			if (view == View.TableView)
				CalculateScrollBars(graphics);
			else if (view == View.CardView)
				CalculateCardBounds(graphics);
			else
				CalculateSingleCardBounds(graphics);
			
			// rowsWithFilter is dropped so it is rebuilt against the recalculated rows.
			rowsWithFilter = null;
			MeasureItems(clipboardManager, graphics);
			MeasureItems(cards, graphics);
			MeasureItems(sortManager, graphics);
			UpdateClippingBoundsValue();
			if (dataManager != null)
				awr.a(dataManager.GetRows().RootListDisplayCount);
			else
				awr.a(0);
			if (RootTable != null && RootTable.HasAddNewOption)
				awr.b(true);
		}

		/// <summary>
		/// Each layout item is measured with the base style, the right-to-left flag, the graphics
		/// and the control font. Entries that are neither ItemGroup nor LayoutCard, and elements
		/// that are not LayoutItem, are skipped.
		/// </summary>
		private void MeasureItems(IEnumerable items, Graphics graphics)
		{
			if (items != null)
			{
				// The lists hold item groups, except the card list, which holds cards.
				foreach (object entry in items)
				{
					IList groupItems = null;
					if (entry is ItemGroup)
						groupItems = ((ItemGroup)entry).Items;
					else if (entry is LayoutCard)
						groupItems = ((LayoutCard)entry).Items;
					if (groupItems == null)
						continue;
					for (int i = 0; i < groupItems.Count; i++)
					{
						LayoutItem item = groupItems[i] as LayoutItem;
						if (item != null)
							item.Measure(paintArgs.GetBaseStyle(), RightToLeft == RightToLeft.Yes, graphics, Font);
					}
				}
			}
		}

		/// <summary>
		/// Lays out cards from firstRow downward in columns. Each card goes below the previous one
		/// with cardSpacing gaps. When a card would pass the client bottom, a new column starts
		/// CardWidth + cardSpacing to the right, and layout stops once that column starts past the
		/// right edge or the rows run out. Example: spacing 5, client height 300, cards 120 tall: y
		/// = 5, y = 130, then 255 + 120 &gt; 300, so the third card starts a new column.
		/// </summary>
		private void CalculateCardBounds(Graphics graphics)
		{
			layoutValid = true;
			if (cards == null)
				cards = new CardList();
			cards.Clear();
			UpdateCardWidth(CardWidth);
			if (dataManager == null || rootTable == null)
				return;

			Rectangle clientArea = ClientRectangle;
			// Rows fetched between BeginRefresh and Refresh are collected by the row cache and
			// committed once all cards are built.
			rowCache.BeginRefresh();
			int visibleCards = 0;
			int column = 0;
			int firstColumnCards = 0;
			GridEXFormatStyle captionStyle = CreateCardCaptionFormatStyle();
			RowManager table = dataManager.GetRows();
			Point location = new Point(cardSpacing, cardSpacing);
			table.SetCursor(firstRow);
			while (table.GetCursorRow() != null)
			{
				GridEXRow row = g(table.GetCursorRow());
				FormatRow(row, false);
				row.IsDirty = false;
				// Card and row styles are created separately because CreateCard takes both; each
				// is released right after the card is built.
				GridEXFormatStyle cardStyle = CreateAlternatingRowFormatStyle(rootTable, row.LogicalRow.BoundIndex);
				GridEXFormatStyle rowStyle = CreateAlternatingRowFormatStyle(rootTable, row.LogicalRow.BoundIndex);
				LayoutCard card = CreateCard(graphics, false, row, captionStyle, cardStyle, rowStyle);
				rowStyle.Release();
				cardStyle.Release();
				// The first card of a column is placed without a height check, so a card taller
				// than the client area still gets a column.
				if (location.Y == cardSpacing)
				{
					card.Location = location;
				}
				else
				{
					if (location.Y + card.GetHeight() > clientArea.Bottom)
					{
						location.X += CardWidth + cardSpacing;
						if (location.X > clientArea.Right)
							break;
						column++;
						location.Y = cardSpacing;
					}
					card.Location = location;
				}
				// A card counts as visible when it is in the first column or ends before the right
				// edge. firstColumnCards later becomes the horizontal small change, so one click
				// scrolls by one column of cards.
				if (location.X == CardSpacing || location.X + card.GetWidth() < clientArea.Right)
					visibleCards++;
				card.CardColumn = column;
				if (column == 0)
					firstColumnCards++;
				cards.Add(card);
				location.Y += card.GetHeight() + cardSpacing;
				table.SetCursor(table.GetCursor() + 1);
			}
			cards.VisibleCount = visibleCards;
			rowCache.Refresh();

			// cardsHeight is the tallest card whose left edge lies left of the right bound;
			// without a vertical scroll bar, that bound is first reduced by the scroll bar width.
			// The vertical bar appears when cardsHeight + cardSpacing exceeds the client height.
			// Otherwise the vertical offset is reset to 0.
			cardsHeight = 0;
			foreach (LayoutCard card in cards)
			{
				Rectangle cardBounds = card.GetBounds();
				int right = ClientRectangle.Right;
				if (!this.VScrollBar)
					right -= SystemInformation.VerticalScrollBarWidth;
				if (cardBounds.Left < right && card.GetHeight() > cardsHeight)
					cardsHeight = card.GetHeight();
			}

			if (cardsHeight + cardSpacing > ClientRectangle.Height)
			{
				VScrollBar = true;
				SetVerticalScrollValues(0, cardsHeight + cardSpacing * 2, ClientRectangle.Height, currentDocumentY);
				VerticalScrollSmallChange = 4;
			}
			else
			{
				currentDocumentY = 0;
				VScrollBar = false;
			}

			// Horizontal scrolling in card views runs over row indexes: range 0 to rowCount - 1,
			// page size visibleCards, value firstRow.
			if (visibleCards < rowCount)
			{
				SetHorizontalScrollValues(0, rowCount - 1, visibleCards, firstRow);
				HorizontalScrollSmallChange = firstColumnCards;
				HScrollBar = true;
			}
			else
			{
				HScrollBar = false;
			}
		}

		/// <summary>
		/// Setting DocumentY has no effect in table view, where vertical scrolling goes through
		/// FirstRow.
		/// </summary>
		protected override int DocumentY
		{
			get { return currentDocumentY; }
			set { if (view != View.TableView) this.SetDocumentY(value); }
		}

		/// <summary>
		/// Clamps to the document height cardsHeight + 2 * cardSpacing minus the client height. For
		/// example, cardsHeight 500, spacing 5 and client height 300 give a maximum of 210. Stale
		/// card layout is recalculated first so that cardsHeight is current.
		/// </summary>
		private void SetDocumentY(int documentY)
		{
			if (view != View.TableView && !layoutValid)
				RecalcRowCount();
			int documentHeight = cardsHeight + cardSpacing * 2;
			if (documentY + ClientRectangle.Height > documentHeight)
				documentY = documentHeight - ClientRectangle.Height;
			if (documentY < 0)
				documentY = 0;
			if (documentY != currentDocumentY)
			{
				RecreatePositionFirstRow();
				currentDocumentY = documentY;
				base.DocumentY = currentDocumentY;
				Invalidate();
				UpdateClippingBoundsValue();
				OnScroll(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Page width is split evenly among card columns, less one spacing; for example, 800
		/// pixels, 3 columns and spacing 10 give (800 / 3) - 10 = 256.
		/// </summary>
		internal LayoutCard CreatePrintCard(Graphics graphics, GridEXPrintDocument printDocument, GridEXRow row, Rectangle pageBounds, GridEXFormatStyle captionStyle, GridEXFormatStyle cardStyle, GridEXFormatStyle rowStyle)
		{
			int width = pageBounds.Width / printDocument.CardColumnsPerPage - cardSpacing;
			return CreateCard(graphics, true, row, captionStyle, cardStyle, rowStyle, width);
		}

		private LayoutCard CreateCard(Graphics graphics, bool forPrint, GridEXRow row, GridEXFormatStyle captionStyle, GridEXFormatStyle cardStyle, GridEXFormatStyle rowStyle)
		{
			// Screen cards use the width held in cji.
			return CreateCard(graphics, forPrint, row, captionStyle, cardStyle, rowStyle, cji);
		}

		/// <summary>
		/// An image adds its height plus 2 pixels; no image adds nothing.
		/// </summary>
		private int GetImageHeight(Graphics graphics, object image)
		{
			if (image != null)
				return ((System.Drawing.Image)image).Height + 2;
			return 0;
		}

		/// <summary>
		/// Text that GridUtilities cannot measure is first converted with MakeMeasurable. Without
		/// word wrap the result is one line height. With wrap, the measured height is raised to
		/// MinLines lines and capped at MaxLines lines when those are positive. For example, line
		/// height 15 with MinLines 2 and a measured 15 gives 30; with MaxLines 3, a measured 60
		/// gives 45.
		/// </summary>
		private int MeasureTextHeight(Graphics graphics, Font font, string text, int width, GridEXColumn column, GridEXFormatStyle style)
		{
			if (!GridUtilities.IsMeasurable(text))
				text = GridUtilities.MakeMeasurable(text);
			int lineHeight = (int)font.GetHeight(graphics);
			int height = lineHeight;
			if (column.WordWrap)
			{
				height = (int)graphics.MeasureString(text, font, width, column.GetCellFormat(style)).Height;
				if (column.MinLines > 0 && lineHeight * column.MinLines > height)
					height = lineHeight * column.MinLines;
				if (column.MaxLines > 0 && height > lineHeight * column.MaxLines)
					height = lineHeight * column.MaxLines;
			}
			return height;
		}

		/// <summary>
		/// Assigns the field directly rather than going through SetCurrentRow, and then invalidates
		/// the layout.
		/// </summary>
		internal void UpdateCurrentRow(GridEXRow row)
		{
			currentRow = row;
			InvalidateRecords();
		}

		/// <summary>
		/// Rows that are null or have no data are skipped, as are rows already formatted unless
		/// force is set. Styles are reset first so that conditions apply to a clean row. When cpi
		/// is set, record and new-record rows run row validation if they have a DataRow, and cell
		/// validation if the data is IDataErrorInfo or DataRow.
		/// </summary>
		internal void FormatRow(GridEXRow row, bool force)
		{
			if (row == null || row.LogicalRow.Data == null)
				return;
			if (row.IsFormatted && !force)
				return;
			row.ResetFormatStyles();

			if (cpi)
			{
				if (row.RowType == RowType.Record || row.RowType == RowType.NewRecord)
				{
					if (row.DataRow != null)
					{
						row.ErrorUpdated = false;
						DoRowValidation(row);
					}
					if (row.DataRow is IDataErrorInfo || row.DataRow is DataRow)
					{
						foreach (GridEXCell cell in row.Cells)
							DoCellValidation(cell);
					}
				}
			}

			if (row.RowType == RowType.Record)
			{
				if (row.DataRow != null)
				{
					// Every enabled condition that evaluates true is applied, in collection order.
					// A condition with no target column applies to the whole row; otherwise it
					// applies to that column's cell only. The preview style is applied in both
					// cases.
					foreach (GridEXFormatCondition condition in row.Table.FormatConditions)
					{
						if (condition.Enabled && condition.Evaluate(row.LogicalRow))
						{
							if (condition.TargetColumn == null)
								row.MergeDefaultFormatStyle(condition.FormatStyle, condition.AllowMerge);
							else
								row.Cells[condition.TargetColumn.Index].ApplyFormatStyle(condition.FormatStyle, condition.AllowMerge);
							row.ApplyPreviewFormatStyle(condition.PreviewRowFormatStyle, condition.AllowMerge);
						}
					}
				}
			}
			else if (row.RowType == RowType.GroupHeader)
			{
				// GetRowSet returns lists of records under the group. When counts are shown, every
				// record is evaluated and the total is stored, and the style is merged only when
				// the total is above zero. Without counts, the search stops at the first match and
				// the count stays 0.
				ArrayList groupRecords = row.LogicalRow.GetRowSet(row.Table);
				if (row.Table.UseGroupCondition && row.Table.ShowGroupConditionCount)
				{
					int count = 0;
					foreach (InternalRowList group in groupRecords)
					{
						foreach (InternalRow record in group)
						{
							if (row.Table.GroupCondition.Evaluate(record))
								count++;
						}
					}
					row.groupConditionCount = count;
					if (count > 0)
						row.MergeDefaultFormatStyle(row.Table.GroupCondition.FormatStyle, false);
				}
				else if (row.Table.UseGroupCondition)
				{
					row.groupConditionCount = 0;
					bool found = false;
					foreach (InternalRowList group in groupRecords)
					{
						foreach (InternalRow record in group)
						{
							if (row.Table.GroupCondition.Evaluate(record))
							{
								row.MergeDefaultFormatStyle(row.Table.GroupCondition.FormatStyle, false);
								found = true;
								break;
							}
						}
						if (found)
							break;
					}
				}
				else
				{
					row.groupConditionCount = 0;
				}
			}

			// FormattingRow is raised after the built-in formatting, and only then is the row
			// marked formatted.
			OnFormattingRow(new RowLoadEventArgs(row));
			row.IsFormatted = true;
		}

		/// <summary>
		/// Marks dirty every cached group header, total and footer row, plus any row the removed
		/// record affects. The cache is refreshed if anything was marked or the record had its own
		/// cached row. The record's selection entry is removed.
		/// </summary>
		internal void OnRecordRemoved(InternalRow record)
		{
			if (record == null)
				return;
			GridEXRow recordRow = rowCache.FindRow(record);
			bool needsRefresh = false;
			foreach (GridEXRow row in rowCache)
			{
				if (row.RowType == RowType.GroupHeader || row.RowType == RowType.TotalRow || row.RowType == RowType.GroupFooter)
				{
					needsRefresh = true;
					row.IsDirty = true;
				}
				if (record.Affects(row.LogicalRow))
				{
					needsRefresh = true;
					row.IsDirty = true;
				}
			}
			needsRefresh |= recordRow != null;
			if (needsRefresh)
			{
				rowCache.Refresh();
				InvalidateRecords();
			}

			bool currentRemoved = false;
			if (record.IsSelected)
				removeSelectionPosition(record.Position);
			// If the removed record was current, its edit is accepted and the current row is
			// cleared. The same position is then reselected, or the one before it when the
			// position now lies at the end; for example, removing position 9 with rowCount 9
			// selects 8. Exceptions while repositioning are caught so the method still reaches
			// InvalidateRecords.
			if (currentRow != null && currentRow.LogicalRow == record)
			{
				AcceptEdit(false);
				currentRemoved = true;
				SetCurrentRow(null);
				nullValues = null;
			}
			try
			{
				if (currentRemoved)
				{
					if (record.Position < rowCount)
						SetRowInRange(record.Position);
					else
						SetRowInRange(record.Position - 1);
				}
				else if (currentRow != null)
				{
					SetRowInRange(currentRow.Position);
				}
			}
			catch
			{
			}
			InvalidateRecords();
		}

		/// <summary>
		/// Marks and refreshes cached summary rows and affected rows in the same way as removal,
		/// but leaves the selection and the current row unchanged.
		/// </summary>
		internal void OnRecordAdded(InternalRow record)
		{
			if (record == null)
				return;
			GridEXRow recordRow = rowCache.FindRow(record);
			bool needsRefresh = false;
			foreach (GridEXRow row in rowCache)
			{
				if (row.RowType == RowType.GroupHeader || row.RowType == RowType.TotalRow || row.RowType == RowType.GroupFooter)
				{
					needsRefresh = true;
					row.IsDirty = true;
				}
				if (record.Affects(row.LogicalRow))
				{
					needsRefresh = true;
					row.IsDirty = true;
				}
			}
			needsRefresh |= recordRow != null;
			if (needsRefresh)
			{
				rowCache.Refresh();
				InvalidateRecords();
			}
			InvalidateRecords();
		}

		/// <summary>
		/// Points selected items at the new record so that a replaced record keeps its selection.
		/// </summary>
		internal void ReplaceSelectedRecord(InternalRow oldRecord, InternalRow newRecord)
		{
			foreach (GridEXSelectedItem item in SelectedItems)
			{
				if (item.rowData == oldRecord)
					item.rowData = newRecord;
			}
		}

		/// <summary>
		/// When the changed record is the current row being edited, only that row is reformatted
		/// and the cache is left alone.
		/// </summary>
		internal void OnRecordChanged(InternalRow record)
		{
			if (currentRow != null && currentRow.LogicalRow == record && currentRow.IsEditing)
			{
				currentRow.Format();
				return;
			}

			GridEXRow recordRow = rowCache.FindRow(record);
			bool needsRefresh = false;
			foreach (GridEXRow row in rowCache)
			{
				if (row.RowType == RowType.GroupHeader || row.RowType == RowType.TotalRow || row.RowType == RowType.GroupFooter)
				{
					needsRefresh = true;
					row.IsDirty = true;
				}
				if (record.Affects(row.LogicalRow))
				{
					needsRefresh = true;
					row.IsDirty = true;
				}
			}

			// The current row is refreshed when it is the changed record itself, or when it is a
			// total, footer or group header row that may summarize it.
			bool refreshCurrent = false;
			if (currentRow != null)
			{
				if (currentRow.LogicalRow == record)
					recordRow = currentRow;
				else if (currentRow.RowType == RowType.TotalRow || currentRow.RowType == RowType.GroupFooter || currentRow.RowType == RowType.GroupHeader)
					refreshCurrent = true;
			}
			if (recordRow != null)
			{
				recordRow.IsDirty = true;
				needsRefresh = true;
				if (recordRow == currentRow)
					refreshCurrent = true;
			}
			if (needsRefresh)
			{
				rowCache.Refresh();
				InvalidateRecords();
			}
			if (refreshCurrent)
			{
				// In EditOff mode any pending edit is accepted before the current row is
				// reformatted.
				if (this.EditMode == EditMode.EditOff)
					AcceptEdit(false);
				// A current row that is no longer loaded is replaced through g(record) instead of
				// being reformatted in place.
				if (!currentRow.IsLoaded)
				{
					SetCurrentRow(null);
					SetCurrentRow(g(record));
					return;
				}
				// Cell formatted flags are cleared so that the forced FormatRow re-evaluates every
				// cell.
				foreach (GridEXCell cell in currentRow.Cells)
					cell.IsFormatted = false;
				FormatRow(currentRow, true);
			}
		}

		/// <summary>
		/// The source list depends on the view: hierarchical rows when printing hierarchically from
		/// a hierarchical table view, root-table rows in table view, and all rows in the card
		/// views.
		/// </summary>
		internal ArrayList GetPrintRows(GridEXPrintDocument printDocument)
		{
			RowManager list = dataManager.GetRows();
			bool selectionOnly = false;
			if (printDocument.PrinterSettings.PrintRange == PrintRange.Selection)
				selectionOnly = true;
			ArrayList rows;
			if (printDocument.PrintHierarchical && view == View.TableView && Hierarchical)
				rows = list.GetHierarchicalRows(printDocument.PrintCollapsedRows, selectionOnly);
			else if (view == View.TableView)
				rows = list.GetRootTableRows(printDocument.PrintCollapsedRows, false);
			else
				rows = list.GetRows(false, false);
			// The selection prints the rows selected (the lists' second argument keeps the checked ones).
			if (selectionOnly)
				for (int i = rows.Count - 1; i >= 0; i--)
					if (!((InternalRow)rows[i]).IsSelected)
						rows.RemoveAt(i);
			return rows;
		}

		/// <summary>
		/// Stores the measured height in groupByBoxHeight, or 0 when the box is hidden or there is
		/// no root table.
		/// </summary>
		private int CalcGroupByBoxHeight(LayoutRowList info, Graphics graphics)
		{
			int height = 0;
			int top = ClientRectangle.Top;
			if (!GroupByBoxVisible || rootTable == null)
			{
				groupByBoxHeight = 0;
				return height;
			}
			height = MeasureGroupByBox(info, graphics, rootTable, groupByBoxState, top);
			groupByBoxHeight = height;
			return height;
		}

		/// <summary>
		/// Recalculates until a pass leaves layoutValid set, then refreshes paintArgs. Table view
		/// draws its column headers; the card views draw all layout items. When the drop indicator
		/// reports it did not paint, a fallback drop-target rectangle is drawn instead.
		/// </summary>
		private void DrawContent(Graphics graphics)
		{
			while (!layoutValid)
			{
				RecalcRowCount(graphics);
			}
			SetUpPaintEventArgs();
			if (view == View.TableView)
				DrawColumnHeaders(graphics);
			else
				DrawAllLayoutItems(graphics);

			if (dropIndicator != null && !dropIndicator.Paint(paintArgs))
				PaintDropTargetIndicatorRect(graphics);

			base.DrawHeader(graphics);
			if (rootTable != null)
                rootTable.AdjustAutomaticLayout();
		}

		/// <summary>
		/// Every Create...FormatStyle method returns a new style that the caller must Release.
		/// Intermediate styles are released here, and identity checks keep a style from being
		/// released when Combine hands back the same instance.
		/// </summary>
		private GridEXFormatStyle CreateCascadedRowFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle baseStyle = CreateNormalRowFormatStyle(table);
			GridEXFormatStyle newStyle = null;
			newStyle = baseStyle.Combine(cascadedRowFormatStyle);
			baseStyle.Release();
			return newStyle;
		}

        /// <summary>
        /// Starts from a gradient style derived from headerFormatStyle with the theme, color scheme
        /// and visual style. The table's own header style is layered on top only when it is not
        /// empty.
        /// </summary>
        internal GridEXFormatStyle CreateHeaderFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle newStyle = null;
			newStyle = headerFormatStyle.CreateGradientFormatStyle(headerStyle, IsThemeForced(), GetColorScheme(), this.VisualStyle);
            if (table != null && !table.HeaderFormatStyle.IsEmpty)
            {
                GridEXFormatStyle s = newStyle.Combine(table.HeaderFormatStyle);
                newStyle.Release();
                newStyle = s;
            }
            return newStyle;
		}

        /// <summary>
        /// Combines the header style with the control's tableHeaderFormatStyle. When the table has
        /// a non-empty table header style, the result is instead the header style combined with the
        /// table's style.
        /// </summary>
        internal GridEXFormatStyle CreateTableHeaderFormatStyle(GridEXTable table)
        {
            GridEXFormatStyle baseStyle = CreateHeaderFormatStyle(table);            
            GridEXFormatStyle newStyle = baseStyle.Combine(tableHeaderFormatStyle);
            if (table != null && !table.TableHeaderFormatStyle.IsEmpty)
            {
                GridEXFormatStyle s = baseStyle.Combine(table.TableHeaderFormatStyle);
                if (s != newStyle)
                    newStyle.Release();
                newStyle = s;
            }
            if (newStyle != baseStyle)
                baseStyle.Release();
            return newStyle;
        }
		
		#region CreateNormalRowFormatStyle

		/// <summary>
		/// Starts from a gradient style derived from rowFormatStyle, then layers the table's row
		/// style when one exists.
		/// </summary>
		internal GridEXFormatStyle CreateNormalRowFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle newStyle = null;
			newStyle = rowFormatStyle.CreateGradientFormatStyle(headerStyle, IsThemeForced(), GetColorScheme(), this.VisualStyle);
			if (table != null && table.RowFormatStyle != null)
			{
				GridEXFormatStyle s = newStyle.Combine(table.RowFormatStyle);
				if (s != newStyle)
				{
					newStyle.Release();
					newStyle = s;
				}
			}

			return newStyle;
		}
		#endregion CreateNormalRowFormatStyle

		#region CreateAlternatingRowFormatStyle
		/// <summary>
		/// When cju is false, every row gets the normal style. Otherwise even positions get the
		/// normal style, and odd positions get the normal style plus the control's alternating
		/// style plus the table's alternating style. For example, BoundIndex 3 alternates and 4
		/// does not.
		/// </summary>
		internal GridEXFormatStyle CreateAlternatingRowFormatStyle(GridEXTable table, int rowPosition)
		{
			if (!cju)
				return CreateNormalRowFormatStyle(table);

			GridEXFormatStyle newStyle = null;
			if (rowPosition % 2 == 0)
			{
				newStyle = CreateNormalRowFormatStyle(table);
			}
			else
			{
				GridEXFormatStyle baseStyle = CreateNormalRowFormatStyle(table);
				newStyle = baseStyle.Combine(alternatingRowFormatStyle);
				if (table != null && table.AlternatingRowFormatStyle != null)
				{
					GridEXFormatStyle s = newStyle.Combine(table.AlternatingRowFormatStyle);
					if (s != newStyle)
					{
						newStyle.Release();
						newStyle = s;
					}
				}
				if (newStyle != baseStyle)
					baseStyle.Release();
			}

			return newStyle;
		}
		#endregion CreateAlternatingRowFormatStyle

		#region CreateTotalRowFormatStyle
		/// <summary>
		/// Layers the control's total row style and then the table's total row style on top of the
		/// normal row style.
		/// </summary>
		internal GridEXFormatStyle CreateTotalRowFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle newStyle = null;
			GridEXFormatStyle baseStyle = CreateNormalRowFormatStyle(table);
			
			newStyle = baseStyle.Combine(totalRowFormatStyle);

			if (table != null && table.TotalRowFormatStyle != null)
			{
				GridEXFormatStyle s = newStyle.Combine(table.TotalRowFormatStyle);
				newStyle.Release();
				newStyle = s;
			}

			baseStyle.Release();

			return newStyle;
		}
		#endregion

		#region CreateGroupRowFormatStyle

		/// <summary>
		/// Starts from a gradient style derived from groupRowFormatStyle, then layers the table's
		/// group row style when present.
		/// </summary>
		internal GridEXFormatStyle CreateGroupRowFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle newStyle = null;

			newStyle = groupRowFormatStyle.CreateGradientFormatStyle(headerStyle, IsThemeForced(), GetColorScheme(), this.VisualStyle);
			
			if (table != null && table.GroupRowFormatStyle != null)
			{
				GridEXFormatStyle s = newStyle.Combine(table.GroupRowFormatStyle);
				if (s != newStyle)
				{
					newStyle.Release();
					newStyle = s;
				}
			}

			return newStyle;
		}

		#endregion

		#region CreateGroupTotalRowFormatStyle

		/// <summary>
		/// Layers the control's group total style and then the table's group total style on top of
		/// the group row style.
		/// </summary>
		internal GridEXFormatStyle CreateGroupTotalRowFormatStyle(GridEXTable table)
		{
			GridEXFormatStyle baseStyle = CreateGroupRowFormatStyle(table);
			GridEXFormatStyle newStyle = baseStyle;
		
			newStyle = baseStyle.Combine(groupTotalRowFormatStyle);
			

			if (table != null && table.GroupTotalRowFormatStyle != null)
			{
				GridEXFormatStyle s = newStyle.Combine(table.GroupTotalRowFormatStyle);
				newStyle.Release();
				newStyle = s;
			}

			baseStyle.Release();

			return newStyle;
		}

		#endregion

		#endregion
	}
}
