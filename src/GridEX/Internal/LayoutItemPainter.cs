using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// Paints one layout item in the classic look: its background from the style, its text or
	/// check box or image, its adornments (the sort glyph of a header, the buttons of a cell) and
	/// its grid lines.
	/// </summary>
	internal class LayoutItemPainter
	{
		internal GridLineStyle LineStyle = GridLineStyle.Solid;
		private GridColorScheme scheme;

		internal LayoutItemPainter(GridColorScheme scheme)
		{
			this.scheme = scheme;
		}

		private static bool IsHeader(LayoutItem element)
		{
			switch (element.ItemType)
			{
				case LayoutItemType.ColumnHeader:
				case LayoutItemType.ColumnSetHeader:
				case LayoutItemType.EmptyHeader:
				case LayoutItemType.RowHeader:
				case LayoutItemType.GroupByBoxHeader:
				case LayoutItemType.TableHeader:
				case LayoutItemType.CardHeader:
				case LayoutItemType.CardCaption:
					return true;
			}
			return false;
		}

		internal Font GetFont(GridEXFormatStyle style)
		{
			return style.GetFont(this.scheme.Font);
		}

		/// <summary>
		/// The rectangle the content is drawn in: the item less its margins and borders.
		/// </summary>
		internal Rectangle GetForegroundRect(Rectangle rect, LayoutItem element, GridEXFormatStyle style)
		{
			Rectangle r = element.ApplyMarginsAndBorders(rect, false);
			r.Inflate(-2, 0);
			return r;
		}

		internal void PaintBackground(Graphics g, LayoutItem element, GridEXFormatStyle style, Rectangle rect, bool hot, bool pressed)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			if (IsHeader(element) || element.ItemType == LayoutItemType.GroupByBoxBackground)
			{
				Color back = style.BackColor.IsEmpty ? SystemColors.Control : style.BackColor;
				using (Brush brush = new SolidBrush(back))
					g.FillRectangle(brush, rect);
				if (element.ItemType != LayoutItemType.GroupByBoxBackground)
					ControlPaint.DrawBorder3D(g, rect, element.IsPressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
				return;
			}
			g.FillRectangle(style.GetBackBrush(rect), rect);
		}

		internal void PaintForeground(Graphics g, LayoutItem element, GridEXFormatStyle style, Rectangle rect, bool hot, bool pressed)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			if (element.ItemType == LayoutItemType.ExpandBox)
			{
				this.PaintExpandBox(g, element, rect);
				return;
			}
			if (element.Column != null && element.Column.ColumnType == ColumnType.CheckBox && element.ItemType == LayoutItemType.Cell)
			{
				element.DrawCheckBox(g, rect, false);
				return;
			}
			if (element.Column != null && element.Column.ColumnType == ColumnType.BoundImage && element.ItemType == LayoutItemType.Cell)
			{
				this.PaintBoundImage(g, element.Value, rect);
				return;
			}
			// A sorted column's header keeps its right end for the sort glyph (PaintAddornments).
			if (element.ItemType == LayoutItemType.ColumnHeader && element.Column != null && element.Column.SortOrder != SortOrder.None)
				rect.Width -= 16;
			string text = element.Text;
			Brush brush = IsHeader(element) && style.ForeColor.IsEmpty ? SystemBrushes.ControlText : style.GetForeBrush();
			// Cells of image columns and headers with a HeaderImageIndex show the image, from the grid's image list.
			if (element.Column != null && element.Owner != null && element.Owner.Table != null && element.Owner.Table.GridEX != null
				&& ((element.Column.ColumnType == ColumnType.Image || element.Column.ColumnType == ColumnType.ImageAndText) && element.ItemType == LayoutItemType.Cell
					|| element.ItemType == LayoutItemType.ColumnHeader && element.GetImageIndex() >= 0))
			{
				ImageList images = element.Owner.Table.GridEX.O();
				using (StringFormat format = element.GetStringFormat(style))
					GridUtilities.DrawImageAndText(g, brush, text, element.GetIcon(images), rect, style.ImageHorizontalAlignment, ImageVerticalAlignment.Center, format, this.GetFont(style), false, element.GetImageIndex(), images, true);
				return;
			}
			if (text == null || text.Length == 0)
				return;
			using (StringFormat format = element.GetStringFormat(style))
				g.DrawString(text, this.GetFont(style), brush, rect, format);
		}

		/// <summary>
		/// Draws a bound image cell: its value is an image or the bytes of one.
		/// </summary>
		private void PaintBoundImage(Graphics g, object value, Rectangle rect)
		{
			Image image = value as Image;
			byte[] bytes = value as byte[];
			if (image == null && bytes != null && bytes.Length > 0)
			{
				try
				{
					image = Image.FromStream(new System.IO.MemoryStream(bytes));
				}
				catch (ArgumentException)
				{
					return;
				}
			}
			if (image == null)
				return;
			Region clip = g.Clip;
			g.IntersectClip(rect);
			g.DrawImage(image, rect.Left, rect.Top + Math.Max(0, (rect.Height - image.Height) / 2), image.Width, image.Height);
			g.Clip = clip;
			if (bytes != null)
				image.Dispose();
		}

		/// <summary>
		/// Draws the plus (collapsed) or minus (expanded) box of a record that has child rows.
		/// </summary>
		private void PaintExpandBox(Graphics g, LayoutItem element, Rectangle rect)
		{
			GridEXRow row = element.Owner == null ? null : element.Owner.GridEXRow;
			if (row == null || row.LogicalRow == null || !row.LogicalRow.IsChildTableExpandable)
				return;
			Rectangle box = new Rectangle(rect.Left + (rect.Width - 9) / 2, rect.Top + (rect.Height - 9) / 2, 8, 8);
			g.FillRectangle(SystemBrushes.Window, box);
			g.DrawRectangle(SystemPens.ControlDark, box);
			g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
			if (!row.Expanded)
				g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
		}

		/// <summary>
		/// Draws the sort glyph of a sorted column's header.
		/// </summary>
		internal void PaintAddornments(Graphics g, LayoutItem element, GridEXFormatStyle style, Rectangle rect)
		{
			if (element.ChildItems != null)
				this.PaintCellButtons(g, element, style, rect);
			if (element.ItemType != LayoutItemType.ColumnHeader || element.Column == null || element.Column.SortOrder == SortOrder.None)
				return;
			int size = 4;
			int cx = rect.Right - 10;
			int cy = rect.Top + rect.Height / 2;
			if (cx - size < rect.Left)
				return;
			Point[] glyph = element.Column.SortOrder == SortOrder.Ascending
				? new Point[] { new Point(cx - size, cy + size / 2), new Point(cx + size, cy + size / 2), new Point(cx, cy - size / 2) }
				: new Point[] { new Point(cx - size, cy - size / 2), new Point(cx + size, cy - size / 2), new Point(cx, cy + size / 2) };
			g.FillPolygon(SystemBrushes.ControlDark, glyph);
		}

		/// <summary>
		/// Draws the visible buttons of a cell (rect is where the cell lies): its drop-down arrow,
		/// the arrows of its spinner and its column button (ellipsis, image or text).
		/// </summary>
		private void PaintCellButtons(Graphics g, LayoutItem element, GridEXFormatStyle style, Rectangle rect)
		{
			foreach (LayoutItem button in element.ChildItems)
			{
				if (!button.Visible || button.ItemType == LayoutItemType.CellUpDownBackground)
					continue;
				Rectangle r = button.Bounds;
				r.Offset(rect.X - element.Bounds.X, rect.Y - element.Bounds.Y);
				if (r.Width <= 0 || r.Height <= 0)
					continue;
				ButtonState state = !button.IsEnabled ? ButtonState.Inactive : (button.IsPressed ? ButtonState.Pushed : ButtonState.Normal);
				switch (button.ItemType)
				{
					case LayoutItemType.CellDropDownButton:
						ControlPaint.DrawComboButton(g, r, state);
						break;
					case LayoutItemType.CellUpButton:
						ControlPaint.DrawScrollButton(g, r, ScrollButton.Up, state);
						break;
					case LayoutItemType.CellDownButton:
						ControlPaint.DrawScrollButton(g, r, ScrollButton.Down, state);
						break;
					default:
						ControlPaint.DrawButton(g, r, state);
						Brush brush = button.IsEnabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
						Image image = button.Column == null ? null : button.Column.ButtonImage;
						if (button.ItemButtonStyle == ButtonStyle.Ellipsis)
						{
							int x = r.Left + r.Width / 2 - 4;
							for (int i = 0; i < 3; i++)
								g.FillRectangle(brush, x + i * 3, r.Bottom - 6, 2, 2);
						}
						else if (button.ItemButtonStyle == ButtonStyle.Image && image != null)
							g.DrawImage(image, r.Left + (r.Width - image.Width) / 2, r.Top + (r.Height - image.Height) / 2, image.Width, image.Height);
						else if (button.Text != null && button.Text.Length > 0)
							using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
							{
								format.Alignment = StringAlignment.Center;
								format.LineAlignment = StringAlignment.Center;
								g.DrawString(button.Text, this.GetFont(style), brush, r, format);
							}
						break;
				}
			}
		}

		/// <summary>
		/// Draws the right and bottom grid lines of a cell as the item's borders allow.
		/// </summary>
		internal void PaintGridlines(Graphics g, LayoutItem element, Rectangle rect)
		{
			if (IsHeader(element) || rect.Width <= 0 || rect.Height <= 0)
				return;
			using (Pen pen = new Pen(this.scheme.GridLineColor))
			{
				if (this.LineStyle == GridLineStyle.SmallDots)
					pen.DashStyle = DashStyle.Dot;
				if (element.HasRightBorder)
					g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
				if (element.HasBottomBorder)
					g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
			}
		}
	}

	/// <summary>
	/// The colours and painters items are drawn with (the screen's, or a print document's).
	/// </summary>
	internal class GridColorScheme
	{
		private LayoutItemPainter painter;
		internal bool UseFilterRowBackColor;
		internal GridLineStyle LineStyle = GridLineStyle.Solid;
		internal Font Font = Control.DefaultFont;
		internal Color GridLineColor = SystemColors.ControlDark;

		internal GridColorScheme()
		{
			this.painter = new LayoutItemPainter(this);
		}

		internal LayoutItemPainter GetCellPainter(LayoutItem element)
		{
			return this.painter;
		}
	}
}
