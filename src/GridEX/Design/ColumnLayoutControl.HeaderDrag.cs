namespace Janus.Windows.GridEX.Design
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Janus.Windows.GridEX.Internal;

	internal partial class ColumnLayoutControl
	{
		/// <summary>
		/// A press on a header: once the mouse leaves the drag box around the press (dragBounds, on the
		/// screen) the header is dragged, a column to an empty place of a set, a set between the sets.
		/// </summary>
		private void BeginHeaderDrag(MouseEventArgs e, LayoutItem jnsck)
		{
			if (e.Button != MouseButtons.Left)
				return;
			Size size = SystemInformation.DragSize;
			Point point = this.PointToScreen(new Point(e.X, e.Y));
			this.dragBounds = new Rectangle(point.X - size.Width / 2, point.Y - size.Height / 2, size.Width, size.Height);
			this.dragCancelled = false;
			this.restrictedDrag = true;
			this.DoDragDrop(this, DragDropEffects.None);
			this.restrictedDrag = false;
			if (!this.dragCancelled)
				return;

			// The dragged header follows just right of the pointer, so that the pointer stays over the place
			// it is dropped on.
			Rectangle shown = this.GetDisplayRectangle(jnsck.Bounds, jnsck.ExtendsOverColumns);
			Graphics graphics = this.CreateGraphics();
			this.dragHeader = this.CreateDragHeader(graphics, jnsck, jnsck.Bounds.X - 2, jnsck.Bounds.Y + e.Y - shown.Y);
			graphics.Dispose();
			this.targetEmptyHeader = null;
			this.draggingHeader = true;
			this.dragHeader.Move();
			this.DoDragDrop(this, DragDropEffects.Move);
			this.draggingHeader = false;
		}

		/// <summary>
		/// The control takes its own header and resize drags, so that letting the button go drops them.
		/// </summary>
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			if (this.draggingHeader || this.resizing)
				e.Effect = DragDropEffects.Move;
		}
	}
}
