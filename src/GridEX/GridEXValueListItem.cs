using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A value of a column's value list with the text (and image) shown for it.
	/// </summary>
	public class GridEXValueListItem : IComparable
	{
		private object value;
		private string text;
		private int imageIndex;
		private Image image;

		public GridEXValueListItem(object value, string text, int imageIndex)
		{
			this.value = value;
			this.text = text;
			this.imageIndex = imageIndex;
		}

		public GridEXValueListItem(object value, string text) : this(value, text, -1)
		{
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		public int ImageIndex
		{
			get { return this.imageIndex; }
			set { this.imageIndex = value; }
		}

		public Image Image
		{
			get { return this.image; }
			set { this.image = value; }
		}

		/// <summary>
		/// The item's image: its own, else the one at ImageIndex of imageList.
		/// </summary>
		internal Image GetImage(ImageList imageList)
		{
			if (this.image != null)
				return this.image;
			if (imageList != null && this.imageIndex >= 0 && this.imageIndex < imageList.Images.Count)
				return imageList.Images[this.imageIndex];
			return null;
		}

		int IComparable.CompareTo(object obj)
		{
			GridEXValueListItem other = obj as GridEXValueListItem;
			return string.Compare(this.text, other == null ? null : other.text, true);
		}
	}
}
