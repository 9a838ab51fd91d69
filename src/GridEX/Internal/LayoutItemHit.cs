using System;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// What a click landed on: the layout item, its column and its kind.
	/// </summary>
	internal class LayoutItemHit
	{
		internal LayoutItem Item;

		internal LayoutItemHit(LayoutItem item)
		{
			this.Item = item;
		}

		internal GridEXColumn Column
		{
			get { return this.Item == null ? null : this.Item.Column; }
		}

		internal LayoutItemType ItemType
		{
			get { return this.Item == null ? LayoutItemType.None : this.Item.ItemType; }
		}
	}
}
