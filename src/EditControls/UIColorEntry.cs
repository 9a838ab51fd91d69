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
		internal UIColorEntryCollection dmd;
		// The bounds of the entry in the picker, set by its layout.
		internal Rectangle dmf = Rectangle.Empty;
		// Pressed (the mouse button is down over the entry) and hot (the mouse is over it).
		internal bool b;
		internal bool c;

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
				if (this.dmd != null)
					this.dmd.InvalidatePicker();
			}
		}

		public string ColorName
		{
			get { return this.colorName; }
			set { this.colorName = value == null ? string.Empty : value; }
		}
	}
}
