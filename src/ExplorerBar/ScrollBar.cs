using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// The ExplorerBar's scroll bar. Its value stays between Minimum and the last value that still
	/// fills a page (Maximum - LargeChange + 1).
	/// </summary>
	[ToolboxItem(false)]
	internal class ScrollBar : VScrollBar
	{
		private ControlStyle scrollBarStyle;

		internal ScrollBar(ScrollBarType type)
		{
			this.scrollBarStyle = new ControlStyle(this);
			this.SetStyle(ControlStyles.Selectable, false);
			this.TabStop = false;
		}

		internal ControlStyle ScrollBarStyle
		{
			get { return this.scrollBarStyle; }
		}

		public new int Value
		{
			get { return base.Value; }
			set
			{
				int last = Math.Max(this.Minimum, this.Maximum - this.LargeChange + 1);
				if (value > last)
					value = last;
				if (value < this.Minimum)
					value = this.Minimum;
				base.Value = value;
			}
		}

		/// <summary>Sets LargeChange.</summary>
		internal void a(int largeChange)
		{
			this.LargeChange = largeChange;
		}

		/// <summary>Sets Minimum.</summary>
		internal void b(int minimum)
		{
			this.Minimum = minimum;
		}

		/// <summary>Sets Maximum.</summary>
		internal void c(int maximum)
		{
			this.Maximum = maximum;
		}

		/// <summary>Sets Value, kept in range.</summary>
		internal void d(int value)
		{
			this.Value = value;
		}
	}

	/// <summary>
	/// The colours used to draw the scroll bar.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ControlStyle
	{
		private Control owner;
		private Color buttonsBorderColor = SystemColors.ControlDark;
		private bool fromRenderer = true;

		internal ControlStyle(Control owner)
		{
			this.owner = owner;
		}

		public Color ButtonsBorderColor
		{
			get { return this.buttonsBorderColor; }
			set
			{
				if (this.buttonsBorderColor != value)
				{
					this.buttonsBorderColor = value;
					this.owner.Invalidate();
				}
			}
		}

		public bool ShouldSerializeButtonsBorderColor()
		{
			return this.buttonsBorderColor != SystemColors.ControlDark;
		}

		/// <summary>
		/// Whether the look comes from the theme renderer rather than from these colours.
		/// </summary>
		internal void GetValueFromRenderer(bool value)
		{
			if (this.fromRenderer != value)
			{
				this.fromRenderer = value;
				this.owner.Invalidate();
			}
		}
	}
}
