using System;
using System.Collections;
using System.Drawing;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A card of the card view: Record is the record it shows, Items its items (caption and one cell
	/// per visible column), Location its location (its items move with it), CardColumn the card column it sits in; GetHeight() and GetWidth() give its
	/// height and width.
	/// </summary>
	internal class LayoutCard
	{
		internal InternalRow Record;
		internal ArrayList Items = new ArrayList();
		private Point location;
		internal int CardColumn;
		internal GridEXRow GridEXRow;
		private Size size;

		/// <summary>
		/// The card's location; its items move with it (they are made at 0, 0).
		/// </summary>
		internal Point Location
		{
			get { return this.location; }
			set
			{
				foreach (LayoutItem item in this.Items)
					item.Bounds.Offset(value.X - this.location.X, value.Y - this.location.Y);
				this.location = value;
			}
		}

		internal LayoutCard(InternalRow record, Size size)
		{
			this.Record = record;
			this.size = size;
		}

		/// <summary>
		/// The record the card shows.
		/// </summary>
		internal InternalRow GetRecord()
		{
			return this.Record;
		}

		internal int GetHeight()
		{
			return this.size.Height;
		}

		internal int GetWidth()
		{
			return this.size.Width;
		}

		internal Rectangle GetBounds()
		{
			return new Rectangle(this.Location, this.size);
		}

		internal int GetRowIndex()
		{
			return this.Record == null ? GridEX.emptyCurrentRow : this.Record.Position;
		}
	}
}
