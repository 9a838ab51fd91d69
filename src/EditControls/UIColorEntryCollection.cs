using System;
using System.Drawing;
using System.Collections;
namespace Janus.Windows.EditControls
{
	/// <summary>
	/// Provides a collection of color entries 
	/// to be used in the <see cref="UIColorPicker"/> control.
	/// </summary>
	/// <seealso cref="UIColorPicker"/>
	/// <seealso cref="UIColorEntry"/>
	public class UIColorEntryCollection : CollectionBase
	{
		private UIColorPicker colorPicker = null;
		internal UIColorEntryCollection(UIColorPicker colorPicker)
		{
			this.colorPicker = colorPicker;
		}
		internal void InvalidatePicker()
		{
			colorPicker.Invalidate();
		}
		internal void NotifyEntriesChanged()
		{
			colorPicker.RequestLayout();
		}
		///<summary>
		///Adds the specified <see cref="UIColorEntry"/> to the <see cref="UIColorPicker"/> control.
		///</summary>
		///<param name="colorEntry">The <see cref="UIColorEntry"/> to append to the end of the <see cref="UIColorPicker"/> control.</param>
		public void Add(UIColorEntry colorEntry)
		{
			if (colorEntry.collection != null)
				throw new InvalidOperationException("This UIColorEntry is already assocaited with an UIColorEntryCollection.");
			colorEntry.collection = this;
			base.List.Add(colorEntry);
			this.NotifyEntriesChanged();
		}
		///<summary>
		///Adds a new <see cref="UIColorEntry"/>.
		///</summary>
		public UIColorEntry Add(Color color)
		{
			UIColorEntry _ce = new UIColorEntry(color);
			this.Add(_ce);
			return _ce;
		}
		///<summary>
		///Removes all the values from the collection
		///</summary>
		public new void Clear()
		{
			foreach (UIColorEntry _ce in base.List)
				_ce.collection = null;
			base.Clear();
			this.NotifyEntriesChanged();
		}
		/// <summary>
		/// Called when the values are removed from the <see cref="CollectionBase">collection</see>.
		/// </summary>
		/// <param name="index">Zero-based index at which removal takes place.</param>
		/// <param name="value">Value removed from collection.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			((UIColorEntry)value).collection = null;
			this.NotifyEntriesChanged();
		}
		///<summary>
		///Determines if the specified <see cref="UIColorEntry">color entry</see> is in the collection.
		///</summary>
		public bool Contains(UIColorEntry colorEntry)
		{
			return base.List.Contains(colorEntry);
		}
		///<summary>
		///Removes a <b>UIColorEntry</b> from the collection.
		///</summary>
		///<param name="colorEntry">The color entry to remove from the collection.</param>
		public void Remove(UIColorEntry colorEntry)
		{
			if (base.List.Contains(colorEntry))
				base.List.Remove(colorEntry);
		}
		///<summary>
		///Gets the color entry in the collection at the specified index.
		///</summary>
		///<param name="index">The zero-based index of the color entry to get.</param>
		public UIColorEntry this[int index]
		{
			get
			{
				return (UIColorEntry)base.List[index];
			}
		}
		///<summary>
		///Gets the color entry in this collection corresponding to the specified color.
		///</summary>
		///<param name="color">The color searched</param>
		public UIColorEntry this[Color color]
		{
			get
			{
				foreach (UIColorEntry _ce in base.List)
					if (Janus.Windows.UI.UIHelper.a(_ce.Color, color))
						return _ce;
				return null;
			}
		}
	}
}
