using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A list a column drops down for its values: the value member, the text shown for a value and
	/// the image column.
	/// </summary>
	public class GridEXDropDown : GridEX
	{
		internal GridEXDropDownCollection DropDownCollection;
		private string key = "";
		private bool replaceValues = true;
		private GridEXColumn imageColumn;
		private GridEXValueListItemCollection items = new GridEXValueListItemCollection();
		internal GridEXColumn cvl;

		public string Key
		{
			get { return this.key; }
			set { this.key = value == null ? "" : value; }
		}

		public bool ReplaceValues
		{
			get { return this.replaceValues; }
			set { this.replaceValues = value; }
		}

		public GridEXColumn ImageColumn
		{
			get { return this.imageColumn; }
			set { this.imageColumn = value; }
		}

		/// <summary>
		/// The image shown for value, or null.
		/// </summary>
		internal Image GetImage(object value)
		{
			GridEXValueListItem item = this.items[value];
			return item == null ? null : item.Image;
		}
	}
}
