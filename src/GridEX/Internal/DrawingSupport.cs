using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// Images the grid draws with. The art is missing: each image is a blank placeholder of the
	/// glyph size.
	/// </summary>
	internal static class DrawingHelper
	{
		internal static Image GetImage(string name, Color transparentColor)
		{
			Bitmap image = new Bitmap(9, 9);
			image.MakeTransparent();
			return image;
		}
	}

	/// <summary>
	/// Draws the check boxes of check box cells and row selectors in the classic look.
	/// </summary>
	internal static class CheckBoxPainter
	{
		internal static bool Draw(Graphics graphics, Rectangle rect, bool hot, bool pressed, bool mixed, bool check)
		{
			ButtonState state = ButtonState.Normal;
			if (check)
				state |= ButtonState.Checked;
			if (pressed)
				state |= ButtonState.Pushed;
			if (mixed)
				ControlPaint.DrawMixedCheckBox(graphics, rect, state | ButtonState.Checked);
			else
				ControlPaint.DrawCheckBox(graphics, rect, state);
			return true;
		}
	}

	/// <summary>
	/// Value equality as the grid compares cell values (converting between types first).
	/// </summary>
	internal static class ValueComparer
	{
		internal static bool AreEqual(object first, object second)
		{
			return GridUtilities.CompareValuesWithConversion(first, second, null, false) == 0;
		}
	}

	/// <summary>
	/// The grid's resource texts; the name stands for its text (as the hidden-string stand-ins do).
	/// </summary>
	internal static class JRes
	{
		internal static string GetString(string name)
		{
			return name;
		}
	}

	/// <summary>
	/// How a layout item's borders are drawn: the grid lines of its table.
	/// </summary>
	internal class LayoutFormat
	{
		internal GridLines GridLines;

		internal LayoutFormat(GridLines gridLines)
		{
			this.GridLines = gridLines;
		}
	}

	/// <summary>
	/// The visual style items of a layout are drawn with.
	/// </summary>
	internal class LayoutStyleInfo
	{
		internal VisualStyle VisualStyle;
		internal bool WhiteStyle;
	}

	/// <summary>
	/// What a layout pass draws with.
	/// </summary>
	internal class LayoutContext
	{
		internal LayoutStyleInfo StyleInfo = new LayoutStyleInfo();
	}

	/// <summary>
	/// The check box over a selector column's header: checked when every row of its table is.
	/// </summary>
	internal class HeaderSelector
	{
		private GridEX gridEX;

		internal HeaderSelector(GridEX gridEX, GridEXTable table)
		{
			this.gridEX = gridEX;
		}

		internal bool IsChecked()
		{
			if (this.gridEX == null || this.gridEX.RowCount == 0)
				return false;
			GridEXRow[] rows = this.gridEX.GetCheckedRows();
			return rows != null && rows.Length == this.gridEX.RecordCount;
		}
	}

	/// <summary>
	/// The header selectors of a grid's tables.
	/// </summary>
	internal class HeaderSelectorCollection
	{
		private GridEX gridEX;
		private Hashtable selectors = new Hashtable();

		internal HeaderSelectorCollection(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		internal HeaderSelector GetSelector(GridEXTable table)
		{
			object key = table == null ? (object)this : table;
			HeaderSelector selector = (HeaderSelector)this.selectors[key];
			if (selector == null)
			{
				selector = new HeaderSelector(this.gridEX, table);
				this.selectors[key] = selector;
			}
			return selector;
		}
	}

	/// <summary>
	/// Keeps what a grid's layouts share: its header selectors.
	/// </summary>
	internal class GridEXLayoutManager
	{
		private static GridEXLayoutManager instance;
		internal HeaderSelectorCollection HeaderSelectors;

		internal GridEXLayoutManager(GridEX gridEX)
		{
			this.HeaderSelectors = new HeaderSelectorCollection(gridEX);
		}

		internal static GridEXLayoutManager GetInstance()
		{
			if (instance == null)
				instance = new GridEXLayoutManager(null);
			return instance;
		}

		/// <summary>
		/// Forgets the selectors after a layout was loaded.
		/// </summary>
		internal void Refresh()
		{
			this.HeaderSelectors = new HeaderSelectorCollection(null);
		}
	}

	/// <summary>
	/// Orders rows for deletion: the highest data index first, so removing a row leaves the
	/// indices of the rows still to remove unchanged.
	/// </summary>
	internal class InternalRowComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return ((InternalRow)y).BoundIndex.CompareTo(((InternalRow)x).BoundIndex);
		}
	}

	/// <summary>
	/// A set of the distinct values found in a column.
	/// </summary>
	internal class DistinctValueList : ArrayList
	{
		public override int Add(object value)
		{
			int index = this.IndexOf(value);
			return index >= 0 ? index : base.Add(value);
		}
	}

	/// <summary>
	/// Gives the caption of a group row for a group value.
	/// </summary>
	internal interface IGroupCaptionProvider
	{
		string GetCaption(object groupValue);
	}

	/// <summary>
	/// Whether a numeric format string is given (standard numeric letters or a custom
	/// digit pattern).
	/// </summary>
	internal static class FormatHelper
	{
		internal static bool IsNumericFormat(string format)
		{
			if (format == null || format.Length == 0)
				return false;
			if (format.Length <= 3 && "CcDdEeFfGgNnPpXx".IndexOf(format[0]) >= 0)
				return true;
			return format.IndexOfAny(new char[] { '0', '#' }) >= 0;
		}
	}
}
