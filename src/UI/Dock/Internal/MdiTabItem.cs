using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal
{
	/// <summary>
	/// One item of an Mdi tab strip: a tab that stands for a child form, or one of the strip's
	/// buttons (close, scroll left, scroll right).
	/// </summary>
	internal class MdiTabItem
	{
		private TabButtonType type;

		private UIMdiChildTab tab;

		private Point location;

		private Size size;

		/// <summary>
		/// A button that cannot be used now (a scroll button at its end).
		/// </summary>
		internal bool disabled;

		/// <summary>
		/// The item under the mouse.
		/// </summary>
		internal bool hot;

		internal MdiTabItem(TabButtonType type, UIMdiChildTab tab)
		{
			this.type = type;
			this.tab = tab;
		}

		internal TabButtonType Type
		{
			get
			{
				return this.type;
			}
		}

		internal UIMdiChildTab Tab
		{
			get
			{
				return this.tab;
			}
		}

		internal Rectangle Bounds
		{
			get
			{
				return new Rectangle(this.location, this.size);
			}
		}

		/// <summary>
		/// The bounds without the padding around the image and text.
		/// </summary>
		internal Rectangle ContentBounds
		{
			get
			{
				Rectangle rect = this.Bounds;
				rect.Inflate(-4, -2);
				return rect;
			}
		}

		/// <summary>
		/// The gap after the item.
		/// </summary>
		internal int Spacing
		{
			get
			{
				return 0;
			}
		}

		internal void a(Point location)
		{
			this.location = location;
		}

		internal void a(Size size)
		{
			this.size = size;
		}

		private Size MeasureContent(Graphics g, UIFormatStyle style, Font font)
		{
			Font tabFont = font;
			if (style != null)
			{
				Font styled = style.hbi(font);
				if (styled != null)
				{
					tabFont = styled;
				}
			}
			string text = this.tab != null ? this.tab.Text : string.Empty;
			SizeF textSize = g.MeasureString(text.Length > 0 ? text : " ", tabFont);
			int width = (int)textSize.Width + 1;
			int height = Math.Max((int)textSize.Height + 1, 16);
			if (this.tab != null && this.tab.Image != null)
			{
				width += 20;
			}
			return new Size(width, height);
		}

		/// <summary>
		/// The height the item needs.
		/// </summary>
		internal int a(Graphics g, bool office2003, UIFormatStyle style, Font font, int option, ItemOrientation orientation)
		{
			return this.MeasureContent(g, style, font).Height + 6;
		}

		/// <summary>
		/// The size of the item in a strip of the given height.
		/// </summary>
		internal Size a(Graphics g, bool office2003, UIFormatStyle style, Font font, int option, ItemOrientation orientation, int height)
		{
			Size content = this.MeasureContent(g, style, font);
			int width = content.Width + 12;
			if (office2003)
			{
				width += height / 2;
			}
			return new Size(width, height);
		}

		/// <summary>
		/// Hit test of a strip button.
		/// </summary>
		internal bool a(bool includeDisabled, int x, int y)
		{
			if (this.disabled && !includeDisabled)
			{
				return false;
			}
			return this.Bounds.Contains(x, y);
		}

		/// <summary>
		/// Hit test of a tab at the bounds it shows at now.
		/// </summary>
		internal bool a(Rectangle bounds, bool office2003, int x, int y)
		{
			return !bounds.IsEmpty && bounds.Contains(x, y);
		}
	}
}
