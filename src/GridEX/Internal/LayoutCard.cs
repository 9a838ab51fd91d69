using System;
using System.Collections;
using System.Drawing;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A card of the card view: bys is the record it shows, byk its items (caption and one cell
	/// per visible column), byr its location (its items move with it), byo the card column it sits in; b() and c() give its
	/// height and width.
	/// </summary>
	internal class LayoutCard
	{
		internal InternalRow bys;
		internal ArrayList byk = new ArrayList();
		private Point location;
		internal int byo;
		internal GridEXRow GridEXRow;
		private Size size;

		/// <summary>
		/// The card's location; its items move with it (they are made at 0, 0).
		/// </summary>
		internal Point byr
		{
			get { return this.location; }
			set
			{
				foreach (LayoutItem item in this.byk)
					item.Bounds.Offset(value.X - this.location.X, value.Y - this.location.Y);
				this.location = value;
			}
		}

		internal LayoutCard(InternalRow record, Size size)
		{
			this.bys = record;
			this.size = size;
		}

		/// <summary>
		/// The record the card shows.
		/// </summary>
		internal InternalRow a()
		{
			return this.bys;
		}

		internal int b()
		{
			return this.size.Height;
		}

		internal int c()
		{
			return this.size.Width;
		}

		internal Rectangle gqm()
		{
			return new Rectangle(this.byr, this.size);
		}

		internal int GetRowIndex()
		{
			return this.bys == null ? GridEX.emptyCurrentRow : this.bys.Position;
		}
	}
}
