using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The drop-down list of a value list editor: at most eight rows of item texts (with their
	/// images when asked), under its owner and at least as wide. The mouse picks an item and
	/// closes the list; the arrow and page keys move the selection, Enter closes it taking the
	/// selection and Escape closes it cancelled, as does a press outside the list.
	/// </summary>
	internal class ValueListDropDown : Control
	{
		private const int VisibleRows = 8;

		private GridEXValueListItemCollection items;

		private GridEXValueListItem selectedItem;

		private ImageList imageList;

		private bool showImages;

		private Control owner;

		private IDropDownOwner dropOwner;

		private ThemedArea themedAreas;

		private int topIndex;

		private IntPtr previousParent;

		private bool shown;

		internal ValueListDropDown()
		{
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			base.Visible = false;
			this.BackColor = SystemColors.Window;
		}

		internal ThemedArea ThemedAreas
		{
			get
			{
				return this.themedAreas;
			}
			set
			{
				this.themedAreas = value;
			}
		}

		internal void SetOwner(Control owner)
		{
			this.owner = owner;
		}

		internal void SetImageList(ImageList images)
		{
			this.imageList = images;
		}

		internal void SetShowImages(bool show)
		{
			this.showImages = show;
		}

		internal void SetItems(GridEXValueListItemCollection items)
		{
			this.items = items;
			// New items drop the selection and scroll back to the first row.
			this.selectedItem = null;
			this.topIndex = 0;
		}

		internal void SetSelectedItem(GridEXValueListItem item)
		{
			this.selectedItem = item;
			this.EnsureVisible(this.SelectedIndex);
			base.Invalidate();
		}

		internal GridEXValueListItem GetSelectedItem()
		{
			return this.selectedItem;
		}

		internal void ApplyColorScheme(ControlStyle style)
		{
			base.Invalidate();
		}

		private int Count
		{
			get
			{
				return this.items == null ? 0 : this.items.Count;
			}
		}

		/// <summary>
		/// Found by reference in a linear scan; -1 when the item is null or not in the list.
		/// </summary>
		private int SelectedIndex
		{
			get
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this.items[i] == this.selectedItem)
					{
						return i;
					}
				}
				return -1;
			}
		}

		private int RowHeight
		{
			get
			{
				// Two pixels taller than the font, or than the images when they are taller: font
				// 13 and images 16 give 18.
				int height = this.Font.Height + 2;
				if (this.showImages && this.imageList != null)
				{
					height = Math.Max(height, this.imageList.ImageSize.Height + 2);
				}
				return height;
			}
		}

		private int Rows
		{
			get
			{
				// At least one row, so an empty list still has a height. 20 items give 8 rows; 3
				// items give 3.
				return Math.Max(1, Math.Min(VisibleRows, this.Count));
			}
		}

		/// <summary>
		/// Shows the list under the owner's screen bounds, flipped above them when there is no room
		/// below.
		/// </summary>
		internal void ShowDropDown(Rectangle ownerBounds, IDropDownOwner owner)
		{
			this.dropOwner = owner;
			int width = ownerBounds.Width;
			for (int i = 0; i < this.Count; i++)
			{
				// As wide as the owner or the widest text, whichever is more. The width is the
				// text width plus 8 and the image column.
				width = Math.Max(width, TextRenderer.MeasureText(this.items[i].Text ?? "", this.Font).Width + 8 + this.ImageWidth);
			}
			// The extra 2 leaves a one-pixel border above and below the rows, which start at y 1.
			Size size = new Size(width, this.Rows * this.RowHeight + 2);
			Point location = new Point(ownerBounds.Left, ownerBounds.Bottom);
			Rectangle screen = SystemInformation.VirtualScreen;
			// Flipped above only when the list does not fit below and does fit above; otherwise it
			// stays below, even if it is clipped.
			if (location.Y + size.Height > screen.Bottom && ownerBounds.Top - size.Height >= screen.Top)
			{
				location.Y = ownerBounds.Top - size.Height;
			}
			if (location.X + size.Width > screen.Right)
			{
				// Moved left to meet the right edge, but never past the left edge of the virtual
				// screen.
				location.X = Math.Max(screen.Left, screen.Right - size.Width);
			}
			this.EnsureVisible(this.SelectedIndex);
			// Parentless, so the list can reach past the owner's form. The old parent is kept for
			// CloseDropDown to restore.
			this.previousParent = NativeMethods.SetParent(base.Handle, IntPtr.Zero);
			base.Bounds = new Rectangle(location, size);
			// HWND_TOPMOST (-1) with SWP_NOSIZE | SWP_NOMOVE (3) puts the list above other windows
			// without changing the bounds set above.
			NativeMethods.SetWindowPos(base.Handle, new IntPtr(-1), 0, 0, 0, 0, 3);
			base.Visible = true;
			this.shown = true;
			base.Update();
		}

		internal void CloseDropDown(bool cancel)
		{
			// A second close does nothing, so the parent is never restored twice.
			if (!this.shown)
			{
				return;
			}
			this.shown = false;
			base.Visible = false;
			GridUtilities.SetCapture(this, false);
			NativeMethods.SetParent(base.Handle, this.previousParent);
			this.previousParent = IntPtr.Zero;
		}

		private void Close(bool cancel)
		{
			// Cleared before the call, so the owner is told only once. A Close reached again goes
			// straight to CloseDropDown.
			IDropDownOwner owner = this.dropOwner;
			this.dropOwner = null;
			if (owner != null)
			{
				owner.OnDropListHide(cancel);
			}
			else
			{
				this.CloseDropDown(cancel);
			}
		}

		/// <summary>
		/// Keys that reach the owner while the list is open. Returns true for the keys the list
		/// takes.
		/// </summary>
		internal bool DropedProcessDialogKey(Keys keyData)
		{
			// With no selection the index is -1: Up and Down both select item 0.
			int index = this.SelectedIndex;
			switch (keyData)
			{
			case Keys.Up:
				this.Select(Math.Max(0, index - 1));
				return true;
			case Keys.Down:
				// On an empty list Count - 1 is -1, which Select ignores.
				this.Select(Math.Min(this.Count - 1, index + 1));
				return true;
			case Keys.PageUp:
				this.Select(Math.Max(0, index - this.Rows));
				return true;
			case Keys.PageDown:
				this.Select(Math.Min(this.Count - 1, index + this.Rows));
				return true;
			case Keys.Home:
				this.Select(0);
				return true;
			case Keys.End:
				this.Select(this.Count - 1);
				return true;
			case Keys.Return:
				this.Close(false);
				return true;
			case Keys.Escape:
				this.Close(true);
				return true;
			}
			return false;
		}

		internal void DoMouseWheel(int delta)
		{
			// Each wheel event scrolls three rows, whatever the size of delta. A positive delta
			// scrolls up.
			int rows = delta > 0 ? -3 : 3;
			// topIndex stays within 0 to Count - Rows: 20 items in 8 rows give 0 to 12. With fewer
			// items than rows, the bound is 0.
			this.topIndex = Math.Max(0, Math.Min(this.Count - this.Rows, this.topIndex + rows));
			base.Invalidate();
		}

		private void Select(int index)
		{
			if (index >= 0 && index < this.Count)
			{
				this.selectedItem = this.items[index];
				this.EnsureVisible(index);
				base.Invalidate();
			}
		}

		private void EnsureVisible(int index)
		{
			if (index < 0)
			{
				return;
			}
			if (index < this.topIndex)
			{
				this.topIndex = index;
			}
			else if (index >= this.topIndex + this.Rows)
			{
				// Scrolls just far enough to make index the last visible row: with top 0 and 8
				// rows, index 10 gives top 3.
				this.topIndex = index - this.Rows + 1;
			}
		}

		private int IndexAt(int y)
		{
			// Rows start below the one-pixel border. With row height 18, top 2 and y 40, the row
			// is 2 + 39 / 18 = 4. Because integer division rounds toward zero, y 0 would give row
			// 0 without the y >= 1 test.
			int index = this.topIndex + (y - 1) / this.RowHeight;
			return index >= 0 && index < this.Count && y >= 1 ? index : -1;
		}

		private int ImageWidth
		{
			get
			{
				return this.showImages && this.imageList != null ? this.imageList.ImageSize.Width + 2 : 0;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (base.ClientRectangle.Contains(e.X, e.Y))
			{
				int index = this.IndexAt(e.Y);
				// Hovering moves the selection to the row under the mouse.
				if (index >= 0 && this.items[index] != this.selectedItem)
				{
					this.Select(index);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A press outside the list closes it cancelled.
			if (!base.ClientRectangle.Contains(e.X, e.Y))
			{
				this.Close(true);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (base.ClientRectangle.Contains(e.X, e.Y))
			{
				int index = this.IndexAt(e.Y);
				if (index >= 0)
				{
					this.Select(index);
					this.Close(false);
				}
			}
			else if (this.shown)
			{
				// A release outside (the click that opened the list) takes the capture back a moment
				// later: Mono lets the capture go on every release.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 20;
				// The timer fires once and disposes itself. Capture is taken back only if the list
				// is still shown.
				timer.Tick += delegate { timer.Dispose(); if (this.shown) GridUtilities.SetCapture(this, true); };
				timer.Start();
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			this.DoMouseWheel(e.Delta);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			using (Brush brush = new SolidBrush(this.BackColor))
			{
				graphics.FillRectangle(brush, base.ClientRectangle);
			}
			int rowHeight = this.RowHeight;
			// Stops at the end of the items when fewer than Rows remain below topIndex.
			for (int row = 0; row < this.Rows && this.topIndex + row < this.Count; row++)
			{
				GridEXValueListItem item = this.items[this.topIndex + row];
				// Inset one pixel on each side for the border drawn last.
				Rectangle bounds = new Rectangle(1, 1 + row * rowHeight, base.Width - 2, rowHeight);
				bool selected = item == this.selectedItem;
				if (selected)
				{
					graphics.FillRectangle(SystemBrushes.Highlight, bounds);
				}
				int left = bounds.Left + 2;
				if (this.showImages && this.imageList != null)
				{
					Image image = item.GetImage(this.imageList);
					if (image != null)
					{
						graphics.DrawImage(image, left, bounds.Top + (rowHeight - image.Height) / 2, image.Width, image.Height);
					}
					// The text starts after the image column even when the item has no image, so
					// the texts line up.
					left += this.ImageWidth;
				}
				// The width never goes below zero on a very narrow list.
				Rectangle textBounds = new Rectangle(left, bounds.Top, Math.Max(0, bounds.Right - left), rowHeight);
				TextRenderer.DrawText(graphics, item.Text ?? "", this.Font, textBounds, selected ? SystemColors.HighlightText : this.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
			}
			ControlPaint.DrawBorder(graphics, base.ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// 128 is WS_EX_TOOLWINDOW, which keeps the drop-down off the taskbar.
				createParams.ExStyle |= 128;
				// A window of its own (WS_POPUP, not WS_CHILD): Mono keeps a parentless child window hidden.
				createParams.Style = (createParams.Style & ~0x40000000) | unchecked((int)0x80000000);
				return createParams;
			}
		}
	}
}
