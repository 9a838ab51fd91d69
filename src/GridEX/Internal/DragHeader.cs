/*
 * Shows a translucent picture of a dragged header item that follows the mouse, with two red
 * triangle windows marking the drop place. DragHeader holds the dragged item, the target row, the
 * insertion index and the drop flag. WindowDragHeader draws the item's bounds as a button with its
 * text into a bitmap, which becomes the background of a borderless, topmost, disabled form. Move
 * places that form at the mouse, keeping the grab offset. DrawArrows pins the arrows to the edges
 * of a screen rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A header being dragged: Item is the dragged item, TargetRow the row under the mouse and InsertIndex the
	/// insertion index there (-1 for none); SetCanDrop says whether a drop is accepted.
	/// </summary>
	internal abstract class DragHeader : IDisposable
	{
		internal LayoutItem Item;
		internal LayoutRow TargetRow;
		internal int InsertIndex = -1;
		private bool canDrop;

		protected DragHeader(LayoutItem item)
		{
			this.Item = item;
		}

		internal bool CanDrop()
		{
			return this.canDrop;
		}

		internal void SetCanDrop(bool canDrop)
		{
			this.canDrop = canDrop;
		}

		internal abstract void Move();

		internal abstract void EraseHeader();

		internal abstract void DrawArrows(Rectangle screenRect);

		internal abstract void EraseArrows();

		public abstract void Dispose();
	}

	/// <summary>
	/// The drag header drawn as a small borderless window that follows the mouse, with two arrow
	/// windows marking the drop place.
	/// </summary>
	internal class WindowDragHeader : DragHeader
	{
		private Form header;
		private Form topArrow;
		private Form bottomArrow;
		private Point offset;

		internal WindowDragHeader(Graphics graphics, LayoutItem item, int x, int y) : base(item)
		{
			Rectangle bounds = item.Bounds;
			// The grab point inside the item: an item at (100,20) pressed at (130,28) gives
			// (30,8), so Move keeps the cursor 30 px right and 8 px down from the window's corner.
			this.offset = new Point(x - bounds.X, y - bounds.Y);
			// Bitmap rejects a zero width or height, so a collapsed item still gets a 1x1 image.
			Bitmap image = new Bitmap(Math.Max(1, bounds.Width), Math.Max(1, bounds.Height));
			using (Graphics g = Graphics.FromImage(image))
			{
				Rectangle r = new Rectangle(0, 0, image.Width, image.Height);
				ControlPaint.DrawButton(g, r, ButtonState.Normal);
				string text = item.Text;
				if (text != null)
				{
					using (StringFormat format = new StringFormat())
					{
						format.LineAlignment = StringAlignment.Center;
						format.Trimming = StringTrimming.EllipsisCharacter;
						format.FormatFlags = StringFormatFlags.NoWrap;
						g.DrawString(text, Control.DefaultFont, SystemBrushes.ControlText, r, format);
					}
				}
			}
			this.header = CreateWindow(image.Size);
			this.header.BackgroundImage = image;
			this.header.Opacity = 0.7;
			this.topArrow = CreateArrow(true);
			this.bottomArrow = CreateArrow(false);
		}

		private static Form CreateWindow(Size size)
		{
			Form form = new Form();
			form.FormBorderStyle = FormBorderStyle.None;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.Manual;
			form.TopMost = true;
			// A disabled window takes no focus when shown: the grid losing it would end the drag.
			form.Enabled = false;
			form.Size = size;
			return form;
		}

		private static Form CreateArrow(bool pointingDown)
		{
			// The region set below clips this 9x9 red window to a triangle.
			Form form = CreateWindow(new Size(9, 9));
			form.BackColor = Color.Red;
			GraphicsPath path = new GraphicsPath();
			// The downward arrow has its tip at (4,9) and is the top arrow, sitting above the
			// rectangle and pointing at it.
			if (pointingDown)
				path.AddPolygon(new Point[] { new Point(0, 0), new Point(9, 0), new Point(4, 9) });
			else
				path.AddPolygon(new Point[] { new Point(0, 9), new Point(9, 9), new Point(4, 0) });
			form.Region = new Region(path);
			return form;
		}

		internal override void Move()
		{
			Point p = Control.MousePosition;
			this.header.Location = new Point(p.X - this.offset.X, p.Y - this.offset.Y);
			// Shown on the first Move and again after EraseHeader hid it.
			if (!this.header.Visible)
				this.header.Show();
		}

		internal override void EraseHeader()
		{
			this.header.Hide();
		}

		internal override void DrawArrows(Rectangle screenRect)
		{
			// Left - 4 puts the tips' x of 4 on the rectangle's left edge. Top - 9 lands the top
			// arrow's tip on the top edge, and the bottom arrow's tip starts at Bottom.
			this.topArrow.Location = new Point(screenRect.Left - 4, screenRect.Top - 9);
			this.bottomArrow.Location = new Point(screenRect.Left - 4, screenRect.Bottom);
			if (!this.topArrow.Visible)
				this.topArrow.Show();
			if (!this.bottomArrow.Visible)
				this.bottomArrow.Show();
		}

		internal override void EraseArrows()
		{
			this.topArrow.Hide();
			this.bottomArrow.Hide();
		}

		public override void Dispose()
		{
			this.header.Dispose();
			this.topArrow.Dispose();
			this.bottomArrow.Dispose();
		}
	}
}
