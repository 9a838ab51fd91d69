using System;
using System.Collections;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The cards laid out for the card view, in display order.
	/// </summary>
	internal class CardList : IEnumerable
	{
		private ArrayList cards = new ArrayList();
		internal int VisibleCount;

		internal void Add(LayoutCard card)
		{
			this.cards.Add(card);
		}

		/// <summary>
		/// The number of cards laid out.
		/// </summary>
		internal int GetCount()
		{
			return this.cards.Count;
		}

		internal LayoutCard GetItem(int index)
		{
			return (LayoutCard)this.cards[index];
		}

		internal void Clear()
		{
			this.cards.Clear();
			this.VisibleCount = 0;
		}

		public IEnumerator GetEnumerator()
		{
			return this.cards.GetEnumerator();
		}
	}
}
