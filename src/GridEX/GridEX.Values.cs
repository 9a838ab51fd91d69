namespace Janus.Windows.GridEX
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Text;
	using System.Collections;
	using System.Windows.Forms;

	using Janus.Windows.Common;
	using Janus.Windows.Common.Layouts;
	using Janus.Windows.GridEX.Design;
	using Janus.Windows.GridEX.EditControls;
	using Janus.Windows.GridEX.Internal;
	using Janus.Windows.CalendarCombo;

	#region GridEX

	/// <summary>
	/// Represents a data-bound grid control that allows hierarchical data visualization with grouping.
	/// </summary>
	public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
	{
		/// <summary>
		/// Resets the BlendColor property to its default value.
		/// </summary>
		public void ResetBlendColor()
		{
			this.BlendColor = SystemColors.Window;
		}

		/// <summary>
		/// Indicates whether the BlendColor property should be serialized.
		/// </summary>
		public bool ShouldSerializeBlendColor()
		{
			return !this.cky.Equals(SystemColors.Window);
		}

		[Description("Determines the style of the focus rectangle arouund the active row.")]
		[DefaultValue(FocusStyle.Solid)]
		[Category("Appearance")]
		public FocusStyle FocusStyle
		{
			get
			{
				return this.ckz;
			}
			set
			{
				if (!Enum.IsDefined(typeof(FocusStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.ckz)
				{
					this.ckz = value;
					this.Invalidate();
				}
			}
		}

		[Description("Determines whether borders should be drawn in flat headers.")]
		[DefaultValue(true)]
		[Category("Appearance")]
		public bool FlatBorderInHeaders
		{
			get
			{
				return this.cla;
			}
			set
			{
				if (value != this.cla)
				{
					this.cla = value;
					this.Invalidate();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridEXDropDownCollection DropDowns
		{
			get
			{
				return this.dropDowns;
			}
		}

		[DefaultValue(false)]
		[Category("Appearance")]
		[Description("Indicates whether the EditorsControlStyle should be used to draw buttons and scroll bars in cell editors.")]
		public bool HasEditorsControlStyle
		{
			get
			{
				return this.clc;
			}
			set
			{
				this.clc = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Appearance")]
		[Description("The ControlStyle object used to draw buttons and drop down in cell editors.")]
		public ControlStyle EditorsControlStyle
		{
			get
			{
				return this.editorsControlStyle;
			}
		}

		[DefaultValue(TabKeyBehavior.ControlNavigation)]
		[Description("Determines how GridEX behaves when Tab key is pressed.")]
		[Category("Behavior")]
		public TabKeyBehavior TabKeyBehavior
		{
			get
			{
				return this.cle;
			}
			set
			{
				if (!Enum.IsDefined(typeof(TabKeyBehavior), value))
				{
					throw new InvalidEnumArgumentException();
				}
				this.cle = value;
			}
		}

		[Category("Behavior")]
		[DefaultValue(EnterKeyBehavior.None)]
		[Description("Determines how GridEX acts when the enter key is pressed.")]
		public EnterKeyBehavior EnterKeyBehavior
		{
			get
			{
				return this.clf;
			}
			set
			{
				this.clf = value;
			}
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Indicates whether escape key is handled by the control to cancel edition.")]
		public bool AcceptsEscape
		{
			get
			{
				return this.clg;
			}
			set
			{
				this.clg = value;
			}
		}

		[DefaultValue(ImageSource.Internal)]
		[Category("Behavior")]
		[Description("Indicates whether an external or the internal image list should be used.")]
		public ImageSource ImageSource
		{
			get
			{
				return this.clh;
			}
			set
			{
				this.clh = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Represents the ImageList used when ImageSource is equal to InternalImageList.")]
		public ImageList InternalImageList
		{
			get
			{
				if (this.internalImageList == null)
				{
					this.internalImageList = new ImageList();
				}
				return this.internalImageList;
			}
		}

		[DefaultValue(true)]
		[Description("Indicates whether cards should be centered in single card view.")]
		[Category("Card View")]
		public bool CenterSingleCard
		{
			get
			{
				return this.clj;
			}
			set
			{
				if (value != this.clj)
				{
					this.clj = value;
					if (this.view == Janus.Windows.GridEX.View.SingleCard)
					{
						this.InvalidateRecords();
					}
				}
			}
		}

		#region Private methods

		internal Image GetImage()
		{
			if (base.UseThemes(ThemedArea.EditControls))
			{
				return this.GetImageFromList(14);
			}
			else
			{
				return this.GetImageFromList(2);
			}
		}

		private void GridEX_MouseWheel(object sender, MouseEventArgs e)
		{
			this.OnMouseWheel(e);
		}

		/// <summary>
		/// Provides a way to override the mouse behavior when the mouse scrolling needs to be handled. Do this with caution.
		/// </summary>
		/// <param name="e"> </param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (this.currentEditControl != null && this.currentEditControl.IsVisible)
			{
				this.currentEditControl.Scroll(e.Delta);
				return;
			}
			else
			{
				if (this.view == View.CardView)
				{
					if (this.VScrollBar)
					{
						if (e.Delta < 0)
						{
							this.vScrollBar.Value = Math.Min(this.vScrollBar.Value + this.vScrollBar.LargeChange, this.vScrollBar.Maximum - this.vScrollBar.LargeChange + 1);
						}
						else if (e.Delta > 0)
						{
							this.vScrollBar.Value = Math.Max(this.vScrollBar.Value - this.vScrollBar.LargeChange, this.vScrollBar.Minimum);
						}
					}
					base.OnMouseWheel(e);
					return;
				}
				base.OnMouseWheel(e);
				return;
			}
		}

		[DefaultValue("")]
		[Category("Localization")]
		[Localizable(true)]
		[Description("The text displayed in an empty filter row.")]
		public string FilterRowInfoText
		{
			get
			{
				return this.clk;
			}
			set
			{
				if (this.clk != value)
				{
					this.clk = value;
					this.InvalidateRecords();
				}
			}
		}
		
		/// <summary>
		/// Returns the item for the specified index.
		/// </summary>
		/// <param name="columnIndex">The index of the Column object in the Columns collection </param>
		/// <returns>The value for the specified column.</returns>
		public object GetValue(int columnIndex)
		{
			return this.GetValue(this.CurrentTable.Columns[columnIndex]);
		}

		/// <summary>
		/// Returns the item for the specified column.
		/// </summary>
		/// <param name="column">The Column Object </param>
		/// <returns>The value for the specified column.</returns>
		public object GetValue(GridEXColumn column)
		{
			if (this.currentRow != null)
			{
				if (this.currentColumn == column && this.EditMode == EditMode.EditOn && column != null && column.EditType != EditType.NoEdit)
				{
					return this.currentEditControl.Value;
				}

				object value = this.currentRow.Cells[column].Value;
				return value;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns the value for the specified column.
		/// </summary>
		/// <param name="columnKey">The Key of the Column in the Columns collection</param>
		/// <returns>The value for the specified column.</returns>
		public object GetValue(string columnKey)
		{
			return this.GetValue(this.CurrentTable.Columns[columnKey]);
		}
		
		/// <summary>
		/// Changes the value of the specified column in the current row.
		/// </summary>
		/// <param name="columnIndex">The index of the Column in the Columns collection </param>
		/// <param name="value">The new value to set</param>
		/// <exception cref="ArgumentOutOfRangeException">When the columnIndex is negative or greater or equal to the number of columns of the current table.</exception>
		/// <exception cref="InvalidOperationException">When the specified columnIndex cannot be set in the current row.</exception>
		public void SetValue(int columnIndex, object value)
		{
			this.SetValue(this.CurrentTable.Columns[columnIndex], value);
		}

		/// <summary>
		/// Changes the value of the specified column in the current row.
		/// </summary>
		/// <param name="column">The Column Object </param>
		/// <param name="value">The new value to set</param>
		/// <exception cref="InvalidOperationException">When the specified column cannot be set in the current row.</exception>
		public void SetValue(GridEXColumn column, object value)
		{
			if (this.currentRow != null)
			{
				if (this.currentRow.RowType == RowType.Record ||
					this.currentRow.RowType == RowType.NewRecord ||
					this.currentRow.RowType == RowType.FilterRow)
				{
					if (this.currentColumn == column && this.EditMode == EditMode.EditOn && column.EditType != EditType.NoEdit)
					{
						this.currentEditControl.Value = value;
						return;
					}
					if (value is string &&
						column.Type != typeof(string) &&
						column.Bound)
					{
						try
						{
							value = PropertyValue.ConvertValue((string) value, column.Type);
						}
						catch
						{};
					}
					bool dataChanged = this.DataChanged;
					if (this.updateMode == UpdateMode.CellUpdate)
					{
						if (!this.currentRow.IsEditing)
						{
							if (this.currentRow.RowType == RowType.Record)
							{
								this.currentRow.BeginEdit();
							}
							else if (this.currentRow.RowType == RowType.NewRecord)
							{
								this.currentRow.BeginNewRecordEdit();
							}
						}
						GridEXCell c = this.currentRow.Cells[column];
						if (c.Column.ColumnType == ColumnType.BoundImage)
						{
							if (value == null)
							{
								c.Value = null;
							}
							else if (value is Image)
							{
								MemoryStream ms = new MemoryStream();
								Image img = (Image) value;
								img = GridUtilities.SetMaskColor(img, c.Column.BoundImageMaskColor);
								img.Save(ms, ImageFormat.Bmp);
								img.Dispose();

								ms.Flush();
								ms.Position = 0;
								byte[] array = new byte[(int)ms.Length];
								ms.Read(array, 0, (int)ms.Length);				
								ms.Close();
								c.Value = array;
							}
							else
							{
								c.Value = value;
							}
						}
						else
						{
							c.Value = value;
						}
					}
					this.currentRow.Cells[column].ChangeValue((object) value);
					if (!dataChanged)
					{
						if (this.currentRow.RowType == RowType.NewRecord && this.currentRow.Table.NewRowPosition == Janus.Windows.GridEX.NewRowPosition.BottomRow)
						{
							ChildTableRows filterManager = this.currentRow.LogicalRow.GetTableRows();
							filterManager.Remake();
						}
						if (this.currentRow.RowType != RowType.FilterRow)
						{
							this.OnFirstChange(new RowActionEventArgs(this.currentRow));
						}
					}

					if (this.currentColumn == column && this.EditMode == EditMode.EditOn && this.currentColumn.EditType == EditType.NoEdit)
					{
						this.currentEditControl.Value = this.currentRow.Cells[column].Text;
					}
					
					this.Invalidate();
					return;
				}
			}
			throw new InvalidOperationException(bk.a("0噋偍戏嵑塗噆傈戜嵘"));
		}

		/// <summary>
		/// Changes the value of the specified column in the current row.
		/// </summary>
		/// <param name="columnKey">The Key of the Column in the Columns collection</param>
		/// <param name="value">The new value to set</param>
		/// <exception cref="InvalidOperationException">When the specified columnKey cannot be set in the current row.</exception>
		public void SetValue(string columnKey, object value)
		{
			this.SetValue(this.CurrentTable.Columns[columnKey], value);	
		}		
		
		internal PropertyDescriptor[] GetItemProperties(GridEXTable table, bool filtered)
		{
			if (table == null || table.GridEX != this) throw new ArgumentException();
			
			AddRowsCollectionIfNeeded();
			
			if (this.currencyManager == null)
			{
				return new PropertyDescriptor[0];
			}
			else
			{
				PropertyDescriptorCollection properties = table.GetItemProperties();
				PropertyDescriptor[] result = new PropertyDescriptor[properties == null ? 0 : properties.Count];
				if (properties != null)
					properties.CopyTo(result, 0);
				return result;
			}
		}

		/// <summary>
		/// Refreshes the data displayed in the control.
		/// </summary>
		public override void Refresh()
		{
			this.BindInternal();
		}

		/// <summary>
		/// Forces the data to be fetched again.
		/// </summary>
		public void Refetch()
		{
			this.DataChanged = false;

			// Keeps the original row.
			GridEXRow oldUnchangedRow = this.filterRow;
			// causes the rebind.
			this.a(this.cgf, this.cgb, true);
			
			try
			{
				if (oldUnchangedRow != null && this.filterMode == FilterMode.Automatic)
				{
					this.filterRow = this.R();
					foreach (GridEXCell c in this.filterRow.Cells)
					{
						c.ChangeValue(oldUnchangedRow.Cells[c.Column].Value);
					}
				}
			}
			catch {}
		}

		[DefaultValue(InheritableBoolean.Default)]
		[Category("Table View")]
		[Description("Indicates whether table headers should be displayed.")]
		public InheritableBoolean TableHeaders
		{
			get
			{
				return this.cll;
			}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (this.cll != value)
				{
					this.cll = value;
					this.InvalidateRecords();
				}
			}
		}

		internal bool ShowTableHeaders()
		{
			if (this.cll == InheritableBoolean.True)
			{
				return true;
			}
			return false;
		}

		[EditorAttribute(typeof(FlagsEnumEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(FlagsEnumConverter))]
		[DescriptionAttribute("Determines which areas of the control should be drawn by the developer.")]
		[DefaultValue(GridEXOwnerDrawnArea.None)]
		[Category("Appearance")]
		public GridEXOwnerDrawnArea OwnerDrawnAreas
		{
			get
			{
				return this.clm;
			}
			set
			{
				if (this.clm != value)
				{
					this.clm = value;
					this.InvalidateRecords();
				}
			}
		}
		
		#region auto size
		
		private int GetColumnNecessaryWidth(Graphics g, string caption, GridEXFormatStyle hStyle, StringFormat sFormat, Image headerImage, GridEXColumn column)
		{
			int width = 0;
			
			if (headerImage != null)
			{			
 				if (headerImage.Width > 8 && hStyle.ImageHorizontalAlignment == ImageHorizontalAlignment.AfterText ||
 					hStyle.ImageHorizontalAlignment == ImageHorizontalAlignment.BeforeText ||
 					hStyle.ImageHorizontalAlignment == ImageHorizontalAlignment.Near)
 				{
 					width += headerImage.Width + 2;
 				}
			}

			if (caption != null && caption.Length > 0)
			{
				if(!GridUtilities.IsDisplayableString(caption))
				{
					caption = GridUtilities.PasswordModeString(caption);
				}

				SizeF size = g.MeasureString(caption, hStyle.GetFont(this.Font), 0, sFormat);
				int w = (int) size.Width;
				width += w;
			}
			
			if (column != null)
			{
				width += column.LeftMargin + column.RightMargin;
			}
			else
			{
				width += 2;
			}
			
			if ((width < 8))
			{
				width = 8;
			}
			return width + 3;
		}

		/// <summary>
		/// Sets the current size of the specified column.
		/// </summary>
		/// <param name="column">The <see cref="GridEXColumn"/> object.</param>
		/// <param name="setValue">Indicates whether the SizingColumn event must be raised before the width is set.</param>
		internal void AutoSizeColumn(GridEXColumn column, bool setValue)
		{
			if (this.IsDisposed || this.Disposing)
			{
				return;
			}
			
			if (column == null)
			{
				return;
			}
			int MAX_ROWS = 50;
			
			int pos = this.firstRow - 10;
			int rowsCount = 0;
			int sizeW = 0, sizeWAux = 0;
			Graphics g = this.CreateGraphics();
			
			GridEXFormatStyle formatF = this.CreateHeaderFormatStyle(column.Table);
			
			GridEXFormatStyle colStyle = formatF.Combine(column.HeaderStyle);
			Image im = null;
			if (column.HeaderImageIndex != -1)
			{
				try
				{
					im = this.GetBoundImages().Images[column.HeaderImageIndex];
				}
				catch{};
			}
			else
			{
				im = column.HeaderImage;
			}
			sizeW = this.GetColumnNecessaryWidth(g, column.Caption, colStyle, column.GetHeaderFormat(colStyle), im, null) + 3;
			if (column.SortOrder != SortOrder.None)
			{
				// Si tiene el icono de ascendente/descendente suma 12.
				sizeW += 12;
			}
			colStyle.Release();
			colStyle = null;
			formatF.Release();
			formatF = null;
			
			if (this.dataManager != null)
			{
 				if (column.ColumnType == ColumnType.BoundImage && !column.BoundImageSize.IsEmpty)
 				{
 					Size size = column.BoundImageSize;
 					int imageColumnWidth = size.Width + column.LeftMargin + column.RightMargin + 2;
 					if (sizeW < imageColumnWidth)
 					{
 						sizeW = imageColumnWidth;
 					}
 				}
				else
				{
					Janus.Windows.GridEX.Internal.RowManager rows = this.dataManager.GetRows();
					if (pos + MAX_ROWS > rows.ListDisplayCount)
					{
						pos = rows.ListDisplayCount - MAX_ROWS;
					}
					if (pos < 0)
					{
						pos = 0;
					}
					if (rows != null)
					{
						for (; pos != -1 && pos < rows.ListDisplayCount; pos++)
						{
							Janus.Windows.GridEX.Internal.InternalRow irow = rows.GetDisplayedRow(pos);
							GridEXRow row = null;
							
							if (irow.Table == column.Table)
							{
								if (irow.RowType == Janus.Windows.GridEX.Internal.InternalRowType.Record ||
									irow.RowType == Janus.Windows.GridEX.Internal.InternalRowType.GroupTotalRow ||
									irow.RowType == Janus.Windows.GridEX.Internal.InternalRowType.TotalRow)
								{
									row = this.GetRow(irow);
									this.FormatRow(row, false);
									
									GridEXFormatStyle format = null;
									switch (row.RowType)
									{
										case RowType.Record :
											format = this.CreateAlternatingRowFormatStyle(row.Table, row.Position);
											sizeWAux = this.TestRowSize(g, row, format, column);
											break;
										case RowType.GroupFooter :
											format = this.CreateGroupRowFormatStyle(row.Table);
											sizeWAux = this.TestGroupRowSize(g, row, format, column);
											break;
										case RowType.TotalRow:
											format = this.CreateTotalRowFormatStyle(row.Table);
											sizeWAux = this.TestRowTotalSize(g, row, format, column);
											break;
									}								
									if (sizeWAux > sizeW)
									{
										sizeW = sizeWAux;
									}
									rowsCount++;
								}
							}
							if (rowsCount >= MAX_ROWS)
							{
								break;
							}
						}
					}
					if (column.GetCommandButtonStyle() != ButtonStyle.NoButton)
					{
						sizeW += SystemInformation.VerticalScrollBarWidth;
					}
					sizeW += 2;
				}
			}
			g.Dispose();
			sizeW += 2;
			
			if (setValue)
			{
				SizingColumnEventArgs sz = new SizingColumnEventArgs(column, sizeW, false);
				this.OnSizingColumn(sz);
				if (sz.Cancel)
				{
					return;
				}
				sizeW = sz.ProposedWidth;
			}
			column.Width = sizeW;
		}
		private int TestGroupRowSize(Graphics g, GridEXRow row, GridEXFormatStyle rowStyle, GridEXColumn column)
		{
			GridEXFormatStyle groupHeaderRowStyle = rowStyle.Combine(row.Group.Column.GroupRowStyle);
			GridEXFormatStyle rowLevelStyle = groupHeaderRowStyle.Combine(row.RowStyle);
			GridEXFormatStyle cellLevelStyle = rowLevelStyle.Combine(row.Cells[column.Index].FormatStyle);
			
			Image formValue = row.Cells[column.Index].GetImage(this.GetBoundImages());
			string caption = string.Empty;
			
			caption = row.Cells[column.Index].Text;
			
			int width1 = this.GetColumnNecessaryWidth(g, caption, cellLevelStyle, column.GetCellFormat(cellLevelStyle), formValue, column);
			
			cellLevelStyle.Release();
			rowLevelStyle.Release();
			groupHeaderRowStyle.Release();
			return width1;
		}
		
		private int TestRowTotalSize(Graphics g, GridEXRow row, GridEXFormatStyle rowStyle, GridEXColumn column)
		{
			GridEXFormatStyle rowLevelStyle = rowStyle.Combine(row.RowStyle);
			GridEXFormatStyle cellLevelStyle = rowLevelStyle.Combine(row.Cells[column.Index].FormatStyle);
			
			Image formValue = row.Cells[column.Index].GetImage(this.GetBoundImages());
			string caption = string.Empty;
			caption = row.Cells[column.Index].Text;
			
			int width1 = this.GetColumnNecessaryWidth(g, caption, cellLevelStyle, column.GetCellFormat(cellLevelStyle), formValue, column);
			
			cellLevelStyle.Release();
			rowLevelStyle.Release();

			return width1;
		}
		
		private int TestRowSize(Graphics g, GridEXRow row, GridEXFormatStyle rowStyle, GridEXColumn column)
		{
			if (column.ColumnType == ColumnType.CheckBox)
			{
				return 18;
			}
			if (column.ColumnType == ColumnType.BoundImage)
			{
				if (column.BoundImageSize.IsEmpty)
				{
					try
					{
						object value = row.Cells[column.Index].Value;
						Image formValue = value is byte[] ? Image.FromStream(new MemoryStream((byte[]) value)) : (Image) value;
						if (formValue != null)
						{
							int imageWidth = formValue.Width;
							// An image read from stored bytes is this method's own.
							if (value is byte[])
								formValue.Dispose();
							return imageWidth + column.LeftMargin + column.RightMargin + 2;
						}
						else
						{
							return 0;
						}
					}
					catch
					{
						return 0;
					}
				}
 				else
 				{
					return column.BoundImageSize.Width;
 				}
			}
			else
			{
				GridEXFormatStyle rowStyleLevel = rowStyle.Combine(row.RowStyle);
				GridEXFormatStyle altRowStyleLevel = rowStyleLevel.Combine(row.GetAlternateRowStyle());
				GridEXFormatStyle linkFormatStyleAux = null;
				
				if (column.ColumnType == ColumnType.Link)
				{
					linkFormatStyleAux = altRowStyleLevel.Combine(this.linkFormatStyle);
				}
				else
				{
					linkFormatStyleAux = altRowStyleLevel;
				}
				GridEXFormatStyle columnStyleLevel = linkFormatStyleAux.Combine(column.CellStyle);
				GridEXFormatStyle conditionStyleLevel = columnStyleLevel.Combine(row.Cells[column.Index].AppliedFormatStyle);
				GridEXFormatStyle cellLevelStyle = conditionStyleLevel.Combine(row.Cells[column.Index].FormatStyle);
				
				Image formValue = null;
				
				if (column.ColumnType == ColumnType.Image || column.ColumnType == ColumnType.ImageAndText)
				{
					formValue = row.Cells[column.Index].GetImage(this.GetBoundImages());
				}
				
				string caption = string.Empty;
				
				if (column.ColumnType == ColumnType.Text || column.ColumnType == ColumnType.ImageAndText || column.ColumnType == ColumnType.Link)
				{
					caption = row.Cells[column.Index].Text;
				}
				
				int width1 = this.GetColumnNecessaryWidth(g, caption, cellLevelStyle, column.GetCellFormat(cellLevelStyle), formValue, column);
				
				if (cellLevelStyle != conditionStyleLevel)
				{
					cellLevelStyle.Release();
				}
				if (conditionStyleLevel != columnStyleLevel)
				{
					conditionStyleLevel.Release();
				}
				if (columnStyleLevel != linkFormatStyleAux)
				{
					columnStyleLevel.Release();
				}
				if (linkFormatStyleAux != altRowStyleLevel)
				{
					linkFormatStyleAux.Release();
				}
				if (altRowStyleLevel != rowStyleLevel)
				{
					altRowStyleLevel.Release();
				}
				if (rowStyleLevel != rowStyle)
				{
					rowStyleLevel.Release();
				}
				return width1;
			}
		}

		#endregion

		#endregion
		protected override void OnDoubleClick(System.EventArgs e)
		{
			Point p = this.PointToClient(Control.MousePosition);
			
 			this.chd = false;
 			Point pClient;
			LayoutItem preHitTest;
 			GridArea hitTest;
 			if (this.cho == MouseButtons.Left)
 			{
 				pClient = this.PointToClient(Control.MousePosition);
 				preHitTest = this.GetColumnAtPoint(pClient.X, pClient.Y);
 				
 				if (preHitTest != null && preHitTest.HeaderButton != null)
 				{
 					this.HandleHeaderButtons(preHitTest.HeaderButton, true);
 					return;
 				}
				
 				if (this.currentRow != null)
 				{
 					hitTest = this.HitTest();
 					if (hitTest == GridArea.GroupRow)
 					{
 						this.ToggleGroupExpanded(this.currentRow.LogicalRow);
 					}
					else if (hitTest == GridArea.CardCaption && this.cjq)
 					{
 						this.ProcessCardCaption(this.currentRow.LogicalRow);
 					}
 				}
 			}
 
 			GridEXRow rowAux = null;
 			GridArea hitTestAux = this.HitTest(p.X, p.Y);
 			switch (hitTestAux)
 			{
				case GridArea.RowHeader:
				case GridArea.CardCaption:
				case GridArea.CardColumnHeader:
				case GridArea.Cell:
				case GridArea.GroupRow:
				case GridArea.GroupTotalRow:
				case GridArea.TotalRow:
				case GridArea.NewRowCell:
				case GridArea.FilterRow:
				case GridArea.GroupIndent:
 				case GridArea.PreviewRow:
				case GridArea.CellButton:
 					int pos = this.RowPositionFromPoint(p.X, p.Y);
 					if (pos != GridEX.emptyCurrentRow)
 					{
 						rowAux = this.GetRow(pos);
 					}
 					break;
 			}
 
 			if (rowAux != null)
 			{
 				this.OnRowDoubleClick(new RowActionEventArgs(rowAux));
 			}
 			base.OnDoubleClick(e);
		}
		
		/// <summary>
		/// Resizes the current columns to best fit.
		/// </summary>
		public void AutoSizeColumns()
		{
			this.AutoSizeColumns(this.rootTable);
		}

		/// <summary>
		/// Resizes the Columns of the specified Table to best fit.
		/// </summary>
		/// <param name="table">The Table whose Columns will be auto-sized</param>
		public void AutoSizeColumns(GridEXTable table)
		{
			if (table != null)
			{
				foreach (GridEXColumn c in table.Columns)
				{
					if (c.AllowSize)
					{
						c.AutoSize();
					}
				}
			}
		}

		/// <summary>
		/// Finds the next item that has the specified value in the specified GridEXColumn.
		/// </summary>
		/// <param name="column"><see cref="GridEXColumn"/> value in which the search will be performed.</param>
		/// <param name="conditionOperator">The value of the <see cref="Janus.Windows.GridEX.ConditionOperator"/> enumeration.</param>
		/// <param name="value">Value that should be searched.</param>
		/// <param name="start">Start index of the search. Use -1 to start searching at the beginning.</param>
		/// <param name="direction">Direction of search. 1 for next, -1 previous.</param>
		public bool Find(GridEXColumn column, ConditionOperator conditionOperator,
			object value, int start,
			int direction)
		{
			return this.Find(column, conditionOperator, value, null, start, direction);
		}

		/// <summary>
		/// Finds the next item that has the specified value in the specified GridEXColumn.
		/// </summary>
		/// <param name="column"><see cref="GridEXColumn"/> value in which the search will be performed.</param>
		/// <param name="conditionOperator">The value of the <see cref="Janus.Windows.GridEX.ConditionOperator"/> enumeration.</param>
		/// <param name="value1">Value that should be searched.</param>
		/// <param name="value2">Second value of search.</param> 
		/// <param name="start">Start index of the search. Use -1 to start searching at the beginning.</param>
		/// <param name="direction">Direction of search. 1 for next, -1 previous.</param>
		public bool Find(GridEXColumn column, ConditionOperator conditionOperator,
			object value1, object value2, int start, int direction)
		{
			if (column == null || column.GridEX != this)
			{
				throw new ArgumentException(bk.a("０哑偍戏嵑堗０嵓冒"), bk.a("956/74"));
			}
			GridEXFilterCondition condition = new GridEXFilterCondition(column, conditionOperator, value1, value2);
			return this.Find(condition, start, direction);
		}

		/// <summary>
		/// Finds the next item that complies with the specified GridEXFilterCondition.
		/// </summary>
		/// <param name="condition"><see cref="GridEXFilterCondition"/> value which must be satisfied.</param>
		/// <param name="start">Start index of the search. Use -1 to start searching at the beginning.</param>
		/// <param name="direction">Direction of search. 1 for next, -1 previous.</param>
		public bool Find(GridEXFilterCondition condition, int start, int direction)
		{
			if (direction != -1 && direction != 1)
			{
				throw new ArgumentOutOfRangeException(bk.a(">3(?9.354"), direction, bk.a("㐈兊丌䠎"));
			}
			if (start > this.RowCount || start < 0)
			{
				if (start != -1)
				throw new ArgumentException(bk.a("娈Δ㜎儜ᴞ"), bk.a(").;(."));
			}

			if (condition.GetColumn() == null || condition.GetColumn().GridEX != this)
			{
				throw new ArgumentException(bk.a("络堞䐠椢䠤夦琨横倬債䴮地嵲"), bk.a("954>3.354"));
			}

			if (this.currencyManager == null || this.dataManager == null || this.currencyManager.Count == 0)
			{
				return false;
			}

			InternalRow row = this.dataManager.GetRows().GetMatch(condition, start, direction);
			if (row != null)
			{
				if (!row.inTopGroupArea())
				{
					this.dataManager.GetRows().listUpdatesEnabled = false;
					row.ExpandParentRows();
					this.dataManager.GetRows().listUpdatesEnabled = true;
					this.dataManager.GetRows().MakeList();
				}
				this.Row = row.Position;
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Finds all the items that have the specified value in the specified GridEXColumn.
		/// </summary>
		/// <param name="column"><see cref="GridEXColumn"/> value in which the search will be performed.</param>
		/// <param name="conditionOperator">The value of the <see cref="Janus.Windows.GridEX.ConditionOperator"/> enumeration.</param>
		/// <param name="value">Value that should be searched.</param>
		public int FindAll(GridEXColumn column, ConditionOperator conditionOperator,
			object value)
		{
			return this.FindAll(column, conditionOperator, value, null);
		}

		/// <summary>
		/// Finds all the items that have the specified value in the specified GridEXColumn.
		/// </summary>
		/// <param name="column"><see cref="GridEXColumn"/> value in which the search will be performed.</param>
		/// <param name="conditionOperator">The value of the <see cref="Janus.Windows.GridEX.ConditionOperator"/> enumeration.</param>
		/// <param name="value1">Value that should be searched.</param>
		/// <param name="value2">Second value of search.</param>
		public int FindAll(GridEXColumn column, ConditionOperator conditionOperator,
			object value1, object value2)
		{
			if (column == null || column.GridEX != this)
			{
				throw new ArgumentException(bk.a("络堞偠戢䌤堦媨䴪尬倮嵰"), bk.a("956/74"));
			}
			GridEXFilterCondition condition = new GridEXFilterCondition(column, conditionOperator, value1, value2);
			return FindAll(condition);
		}

		/// <summary>
		/// Finds all the items that have the specified value in the specified GridEXColumn.
		/// </summary>
		/// <param name="condition">The filter condition.</param>
		public int FindAll(GridEXFilterCondition condition)
		{
			if (condition.GetColumn() == null || condition.GetColumn().GridEX != this)
			{
				throw new ArgumentException(bk.a("络堞偠戢琤夦嵨氪䴬圮債崰"), bk.a("954>3.354"));
			}
			ArrayList al = new ArrayList();
			
			InternalRow r = this.dataManager.GetRows().GetMatch(condition, -1 , 1);
			while (r != null)
			{
				if (!r.inTopGroupArea())
				{
					this.dataManager.GetRows().listUpdatesEnabled = false;
					r.ExpandParentRows();
					this.dataManager.GetRows().listUpdatesEnabled = true;
					this.dataManager.GetRows().MakeList();
				}
				al.Add(r);
				r = this.dataManager.GetRows().GetMatch(condition, r.Position, 1);

			}
			if (al.Count == 0)
			{
				return 0;
			}
			this.Row = ((InternalRow) al[0]).Position;
			this.refreshSelection();

			if (!this.IsSingleSelection)
			{
				for (int i=1; i < al.Count; i++)
				{//Obviamos el primer item
					InternalRow rwA = (InternalRow) al[i];
					this.selectPosition(rwA.Position);
				}
			}
			return this.SelectedItems.Count;
		}

		/// <summary>
		/// Gets the ClipString to be used in DragDrop or ClipBoard operations.
		/// </summary>
		public string GetClipString()
		{
			return this.GetClipString(true, true, '\t', '\r');
		}

		/// <summary>
		/// Gets the ClipString to be used in DragDrop or ClipBoard operations.
		/// </summary>
		/// <param name="includeParentRows">Indicates whether the parents of the selected items should be included in the clip string.</param>
		/// <param name="includeHeaders">Indicates whether the column headers are included in the clip string.</param>
		/// <param name="columnDelimeter">Char that will be used to delimit the columns.</param>
		/// <param name="rowDelimeter">Char that will be used to delimit the rows.</param>
		public string GetClipString(bool includeParentRows, bool includeHeaders, char columnDelimeter, char rowDelimeter)
		{
			if (this.dataManager == null)
			{
				return string.Empty;
			}
			
			ArrayList selectedRowsMan = new ArrayList();
			RowManager man = this.dataManager.GetRows();
			if (this.selectedItems.Count == 0)
			{
				return string.Empty;
			}
			
			this.selectedItems.Sort();
			foreach (GridEXSelectedItem selItem in this.SelectedItems)
			{
				InternalRow irController = man.GetDisplayedRow(selItem.Position);
				if (irController.RowType != InternalRowType.FilterRow && 
					irController.RowType != InternalRowType.NewRecord)
				{
					if (includeParentRows)
					{
						InternalRow parent;
						for (parent = irController.ParentRow; parent.RowType != InternalRowType.Root; parent = parent.ParentRow)
						{
							if (!parent.inNoneGroupArea() && !selectedRowsMan.Contains(parent))
							{
								selectedRowsMan.Add(parent);
							}
						}
					}
  					selectedRowsMan.Add(irController);
				}
			}
			
			StringBuilder sb = new StringBuilder();
			GridEXTable lastTable = null;
			bool isFirstRow = true;
			foreach (InternalRow irController in selectedRowsMan)
			{
				if (!isFirstRow)
				{
					sb.Append(rowDelimeter);
				}
				else
				{
					isFirstRow = false;
				}
				if (includeHeaders)
				{
					if (irController.Table != lastTable)
					{
						lastTable = irController.Table;
						if (irController.Table.AppendHeaderClipString(sb, columnDelimeter, rowDelimeter))
						{
							sb.Append(rowDelimeter);
						}
					}
				}
 				GridEXRow tRow = this.GetRow(irController);
				this.FormatRow(tRow, false);
 				tRow.AppendClipString(sb, columnDelimeter, rowDelimeter);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Processes the rows, adjusts the automatic layout and invalidates the column scroll information.
		/// </summary>
		private void UpdateRowsAndLayout()
		{
			this.ProcessRows();
			this.AdjustAutomaticLayout();
			this.InvalColScrollInfo();
		}

		/// <summary>
		/// Assumes that any change to rows has been made already. 
		/// </summary>
		internal void ProcessRows()
		{
		    if (!this.cfz && this.rootTable != null)
		    {
                this.rootTable.ProcessRows();
			}
		}

		/// <summary>
		/// Assumes that any change to functions has been made already.
		/// </summary>
		internal void AdjustAutomaticLayout()
		{
			if (!this.cfz && this.rootTable != null)
			{
				this.rootTable.AdjustAutomaticLayout();
			}
		}
		
		internal bool OKCancelColumnVisibleChange(GridEXColumn column)
		{
			ColumnActionCancelEventArgs e = new ColumnActionCancelEventArgs(column, false);
			this.OnColumnVisibleChanging(e);
			return !e.Cancel;
		}
		
		internal void NotifyColumnVisibleChanged(GridEXColumn column)
		{
			ColumnActionEventArgs e = new ColumnActionEventArgs(column);
			this.OnColumnVisibleChanged(e);
		}
		
		internal void InvalColScrollInfo()
		{
			if (!this.cfz && this.rootTable != null)
			{
				this.rootTable.Changed();
			}
		}
	}
	#endregion
}
