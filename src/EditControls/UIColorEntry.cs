using System.Drawing;

namespace Janus.Windows.EditControls
{
	/// <summary>
	/// A colour of the UIColorPicker palette, with the name its tooltip shows.
	/// </summary>
	public class UIColorEntry
	{
		private Color color;
		private string colorName;
		// The collection that holds the entry.
		internal UIColorEntryCollection collection;
		// The bounds of the entry in the picker, set by its layout.
		internal Rectangle bounds = Rectangle.Empty;
		// Pressed (the mouse button is down over the entry) and hot (the mouse is over it).
		internal bool pressed;
		internal bool hot;

		/// <summary>
		/// An entry named after the colour (known colours only; others have no name).
		/// </summary>
		public UIColorEntry(Color color) : this(color, color.IsNamedColor ? color.Name : string.Empty)
		{
		}

		public UIColorEntry(Color color, string colorName)
		{
			this.color = color;
			this.colorName = colorName == null ? string.Empty : colorName;
		}

		public Color Color
		{
			get { return this.color; }
			set
			{
				this.color = value;
				if (this.collection != null)
					this.collection.InvalidatePicker();
			}
		}

		public string ColorName
		{
			get { return this.colorName; }
			set { this.colorName = value == null ? string.Empty : value; }
		}
	}
}
