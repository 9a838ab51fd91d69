using System;
using System.Collections;
using System.Drawing;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// A card of the card view: bys is the record it shows, byk its items (caption and one cell
	/// per visible column), byr its location, byo the card column it sits in; b() and c() give its
	/// height and width.
	/// </summary>
	internal class JNSCH
	{
		internal JNSBF bys;
		internal ArrayList byk = new ArrayList();
		internal Point byr;
		internal int byo;
		internal int Column;
		internal GridEXRow GridEXRow;
		private Size size;

		internal JNSCH(JNSBF record, Size size)
		{
			this.bys = record;
			this.size = size;
		}

		/// <summary>
		/// The record the card shows.
		/// </summary>
		internal JNSBF a()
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
