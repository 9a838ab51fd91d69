/*
 * Holds the buttons of one strip and lays them out in a row or a column. Measure places each
 * button after the previous one starting at Padding and sizes it through PanelButton.Measure. It
 * then stretches every button to the strip's largest height (row) or width (column) and returns
 * the strip size. After Measure, a() shrinks and moves the buttons of a row that is wider than its
 * room.
 */
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal
{
	internal class PanelButtonCollection : IEnumerable
	{
		private ArrayList buttons;
		private ItemOrientation orientation;
		private int padding;
		private Rectangle bounds;

		internal PanelButtonCollection()
		{
			// Default gap of 4 before the first button, and after the last one in a row.
			padding						= 4;
			buttons						= new ArrayList();
		}

		internal void Add(PanelButton button)
		{
			buttons.Add(button);
		}

		internal void Clear()
		{
			buttons.Clear();
		}

		internal int Count
		{
			get
			{
				return buttons.Count;
			}
		}
		internal ItemOrientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation				= value;
			}
		}

		internal Size Measure(Graphics g, Font font, int margin)
		{
			int width;
			int height;
			Size size;

			if (orientation == ItemOrientation.Horizontal)
			{
				// Location is set from the running sum of earlier widths, so the buttons abut with
				// no gap between them.
				width					= padding;
				height					= 0;
				foreach (PanelButton cell in buttons)
				{
					cell.Location = new Point(width, 0);

					Size bounds			= cell.Measure(g, cell.Panel.a(ButtonState.Normal), font, margin, orientation);
					cell.Size = bounds;

					size				= cell.Size;
					if (size.Height > height)
					{
						size			= cell.Size;
						height			= size.Height;
					}
					int left			= width;
					size				= cell.Size;
					width				= left + size.Width;
				}

				// The tallest height is only known after the first loop, so this second pass sets
				// every button to it.
				foreach (PanelButton cell in buttons)
				{
					size				= cell.Size;
					if (size.Height != height)
						cell.Size = new Size(cell.Size.Width, height);
				}

				// The row result is padding + sum of widths + padding. The column result below is
				// padding + sum of heights, with no padding at the end.
				width					+= padding;

				return new Size(width, height);
			}

			int x						= padding;
			int maxValue				= 0;

			foreach (PanelButton cell in buttons)
			{
				cell.Location = new Point(0, x);

				Size bounds				= cell.Measure(g, cell.Panel.a(ButtonState.Normal), font, margin, orientation);
				cell.Size = bounds;

				size					= cell.Size;
				if (size.Width > maxValue)
				{
					size				= cell.Size;
					maxValue			= size.Width;
				}
				int top					= x;
				size					= cell.Size;
				x						= top + size.Height;
			}

			foreach (PanelButton cell in buttons)
			{
				size					= cell.Size;
				if (size.Width != maxValue)
					cell.Size = new Size(maxValue, cell.Size.Height);
			}

			return new Size(maxValue, x);
		}

		/// <summary>
		/// Fits the measured strip into the room it has: when the buttons are wider, each one
		/// shrinks in proportion; every button is placed at its new offset.
		/// </summary>
		internal void a(Size measured, Size available)
		{
			// Nothing changes for a column, or when the row already fits.
			if (orientation != ItemOrientation.Horizontal || measured.Width <= available.Width || measured.Width <= 0)
				return;

			// Padding on both ends is taken out before scaling. Example: padding 4 and two buttons
			// of 100 give a measured width of 208; with 108 available, room 100 and total 200 make
			// each button 100*100/200 = 50 wide, at x = 4 and 54. Integer division truncates, so
			// the widths can add up to less than room.
			int room					= available.Width - 2 * padding;
			int total					= measured.Width - 2 * padding;
			if (room <= 0 || total <= 0)
				return;

			int x						= padding;
			foreach (PanelButton cell in buttons)
			{
				int width				= cell.Size.Width * room / total;
				cell.Location			= new Point(x, cell.Location.Y);
				cell.Size				= new Size(width, cell.Size.Height);
				x						+= width;
			}
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return buttons.GetEnumerator();
		}

		internal PanelButton this[int index]
		{
			get
			{
				return (PanelButton)buttons[index];
			}
		}

		internal int Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding					= value;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds					= value;
			}
		}
	}
}
