using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
	public partial class CalendarCombo
	{
		/// <summary>
		/// The layout pass, run on the first paint after InvalidateLayout: the border width, the
		/// AutoSize height, the check box at the start of the text, the drop-down button at its end
		/// with the spin buttons beside it, the text box and the bounds of each segment. Right to
		/// left mirrors it.
		/// </summary>
		private void LayoutParts(Graphics g)
		{
			this.UpdateBorderWidth();

			if (this.autoSize)
			{
				int height = this.Font.Height + 3 + 2 * this.borderWidth;
				if (this.Height != height)
				{
					this.Height = height;
				}
			}

			Rectangle inner = this.ClientRectangle;
			inner.Inflate(-this.borderWidth, -this.borderWidth);

			bool rtl = this.RightToLeft == RightToLeft.Yes;
			int buttonWidth = Math.Min(SystemInformation.VerticalScrollBarWidth, Math.Max(0, inner.Width / 3));
			int start = rtl ? inner.Right : inner.Left;
			int end = rtl ? inner.Left : inner.Right;

			this.checkBoxButton.bounds = Rectangle.Empty;
			if (this.showCheckBox)
			{
				this.checkBoxButton.bounds = new Rectangle(rtl ? start - 16 : start, inner.Top, 16, inner.Height);
				start = rtl ? start - 16 : start + 16;
			}

			this.dropDownButton.bounds = Rectangle.Empty;
			if (this.showDropDown)
			{
				this.dropDownButton.bounds = new Rectangle(rtl ? end : end - buttonWidth, inner.Top, buttonWidth, inner.Height);
				end = rtl ? end + buttonWidth : end - buttonWidth;
			}

			this.upButton.bounds = Rectangle.Empty;
			this.downButton.bounds = Rectangle.Empty;
			if (this.showUpDown)
			{
				int x = rtl ? end : end - buttonWidth;
				int half = inner.Height / 2;
				this.upButton.bounds = new Rectangle(x, inner.Top, buttonWidth, half);
				this.downButton.bounds = new Rectangle(x, inner.Top + half, buttonWidth, inner.Height - half);
				end = rtl ? end + buttonWidth : end - buttonWidth;
			}

			Rectangle text = rtl ? Rectangle.FromLTRB(end + 1, inner.Top, start - 1, inner.Bottom) : Rectangle.FromLTRB(start + 1, inner.Top, end - 1, inner.Bottom);

			if (this.textBox != null)
			{
				this.textBox.Bounds = new Rectangle(text.X, text.Top + (text.Height - this.textBox.Height) / 2, Math.Max(0, text.Width), this.textBox.Height);
			}

			if (this.segments != null)
			{
				int x = rtl ? text.Right : text.Left;
				foreach (DateSegment seg in this.segments)
				{
					seg.bounds.Y = text.Top;
					if (rtl)
					{
						seg.Draw(g, this.Font, x - text.Left, text.Height, x, this.currentValue);
						x = seg.bounds.X;
					}
					else
					{
						seg.DrawString(g, this.Font, text.Right - x, text.Height, x, this.currentValue);
						x = seg.bounds.Right;
					}
				}
			}
		}
	}
}
