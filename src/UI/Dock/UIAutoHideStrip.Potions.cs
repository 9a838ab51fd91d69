using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
	public partial class UIAutoHideStrip
	{
		private const int TabSpacing = 4;

		/// <summary>
		/// Rebuilds the tabs from the auto-hidden panels, sizes the strip (no panels: no strip),
		/// places the corners and the tabs, and repaints.
		/// </summary>
		internal void CalculatePotionLayout()
		{
			// The tabs are rebuilt first because their count decides the strip's thickness.
			this.SetupPotionGroups();
			bool horizontal = this.autoHideDock == AutoHideStripDock.Top || this.autoHideDock == AutoHideStripDock.Bottom;
			int size = 0;
			if (this.panels2.Count > 0)
			{
				// The thickness is the font height plus 10, but never less than 24: a font height
				// of 13 gives 24, 16 gives 26. With no panels it is 0 and the strip collapses.
				size = Math.Max(this.Font.Height + 10, 24);
			}
			this.m_size = size;
			if (horizontal)
			{
				if (this.Height != size)
				{
					this.Height = size;
				}
			}
			else if (this.Width != size)
			{
				this.Width = size;
			}
			Rectangle client = new Rectangle(0, 0, horizontal ? this.Width : size, horizontal ? size : this.Height);
			this.rectCornerA = Rectangle.Empty;
			this.rectCornerB = Rectangle.Empty;
			int startCorner = 0;
			int endCorner = 0;
			// A left strip keeps clear the corners of the top and bottom strips. Top and right
			// strips keep clear only their end corner, and bottom keeps none. The values used are
			// the other strips' m_size from their last layout.
			switch (this.autoHideDock)
			{
			case AutoHideStripDock.Left:
				startCorner = this.panelManager.AutoHideTopStrip.m_size;
				endCorner = this.panelManager.AutoHideBottomStrip.m_size;
				this.rectCornerA = new Rectangle(0, 0, size, startCorner);
				this.rectCornerB = new Rectangle(0, client.Bottom - endCorner, size, endCorner);
				break;
			case AutoHideStripDock.Top:
				endCorner = this.panelManager.AutoHideRightStrip.m_size;
				this.rectCornerB = new Rectangle(client.Right - endCorner, 0, endCorner, size);
				break;
			case AutoHideStripDock.Right:
				endCorner = this.panelManager.AutoHideBottomStrip.m_size;
				this.rectCornerB = new Rectangle(0, client.Bottom - endCorner, size, endCorner);
				break;
			}
			if (horizontal)
			{
				this.rectBackground = Rectangle.FromLTRB(client.Left + startCorner, client.Top, client.Right - endCorner, client.Bottom);
			}
			else
			{
				this.rectBackground = Rectangle.FromLTRB(client.Left, client.Top + startCorner, client.Right, client.Bottom - endCorner);
			}
			// Tabs start 2 pixels inside the background.
			int position = (horizontal ? this.rectBackground.Left : this.rectBackground.Top) + 2;
			Graphics g = null;
			try
			{
				// Without a handle there is no Graphics, and GetLength estimates 7 pixels per
				// character.
				if (this.IsHandleCreated)
				{
					g = this.CreateGraphics();
				}
				foreach (PotionGroup group in this.descriptors)
				{
					foreach (PotionDescriptor descriptor in group)
					{
						descriptor.Vertical = !horizontal;
						descriptor.Selected = this.autoHidePanel != null && this.autoHidePanel.AutoHidePanel == descriptor.Panel;
						int length = descriptor.GetLength(g, this.Font);
						if (horizontal)
						{
							// Each tab is inset 2 pixels on both sides across the strip.
							descriptor.Bounds = new Rectangle(position, 2, length, size - 4);
						}
						else
						{
							descriptor.Bounds = new Rectangle(2, position, size - 4, length);
						}
						position += length;
					}
					// A 4-pixel gap follows every group, the last one included.
					position += TabSpacing;
				}
			}
			finally
			{
				// The Graphics is disposed even if measuring throws.
				if (g != null)
				{
					g.Dispose();
				}
			}
			this.Invalidate();
		}
	}

	/// <summary>
	/// The tabs of one group (or of one lone panel) on an auto-hide strip.
	/// </summary>
	internal class PotionGroup : IEnumerable
	{
		private ArrayList items = new ArrayList();

		internal void Add(PotionDescriptor descriptor)
		{
			this.items.Add(descriptor);
		}

		internal int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		internal PotionDescriptor this[int index]
		{
			get
			{
				return (PotionDescriptor)this.items[index];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}

	/// <summary>
	/// One tab on an auto-hide strip: the image, and the text when it is the group's shown tab.
	/// </summary>
	internal class PotionDescriptor
	{
		private UIPanelBase panel;

		internal Rectangle Bounds;

		internal Rectangle TextRectangle;

		internal bool Hot;

		internal bool Selected;

		internal bool Vertical;

		internal PotionDescriptor(UIPanelBase panel)
		{
			this.panel = panel;
		}

		internal UIPanelBase Panel
		{
			get
			{
				return this.panel;
			}
		}

		private bool ShowsText()
		{
			return this.panel.GetTabStyle() || this.panel.a();
		}

		internal int GetLength(Graphics g, Font font)
		{
			// A length is 6 pixels of padding, plus 20 for the image when panel.a() is false, plus
			// the text width, 1 and 4. Text measuring 50 with an image gives 6+20+51+4 = 81.
			int length = 6;
			if (!this.panel.a())
			{
				length += 20;
			}
			if (this.ShowsText() && this.panel.Text.Length > 0)
			{
				// Without a Graphics the text width is estimated: "Pane" gives 28.
				int textWidth = g != null ? (int)g.MeasureString(this.panel.Text, font).Width + 1 : this.panel.Text.Length * 7;
				length += textWidth + 4;
			}
			return length;
		}

		/// <summary>
		/// Places the text after the image within the bounds.
		/// </summary>
		internal void CalculateSize()
		{
			if (!this.ShowsText())
			{
				this.TextRectangle = Rectangle.Empty;
				return;
			}
			// An offset of 23 matches the 20 added for the image in GetLength. The text stops 2
			// pixels before the end of the tab.
			int offset = this.panel.a() ? 3 : 23;
			if (this.Vertical)
			{
				this.TextRectangle = Rectangle.FromLTRB(this.Bounds.Left, this.Bounds.Top + offset, this.Bounds.Right, this.Bounds.Bottom - 2);
			}
			else
			{
				this.TextRectangle = Rectangle.FromLTRB(this.Bounds.Left + offset, this.Bounds.Top, this.Bounds.Right - 2, this.Bounds.Bottom);
			}
		}
	}
}
