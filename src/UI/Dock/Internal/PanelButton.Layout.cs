/*
 * Measures a button that stands for one UIPanelBase: it keeps the panel's text, image info,
 * spacings and show flags, and Measure turns them into a size for a horizontal or vertical strip.
 * Measure returns the size without storing it. The caller assigns Size and Location, and Bounds
 * combines the two.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock.Internal;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock.Internal
{
	internal class PanelButton
	{
		private UIPanelBase panel;
		private ItemOrientation orientation;
		private int textSpacing;
		private int imageSpacing;
		private ImageInfo itemInfo;
		private Point location;
		private string text;
		internal bool hot;
		internal bool pressed;
		private bool showImage;
		private bool showText;
		private Size size;

		/// <summary>
		/// Both spacings start at 4 and both image and text are shown, so a new button leaves a
		/// 4-pixel gap after each part it has.
		/// </summary>
		internal PanelButton(UIPanelBase panel)
		{
			this.panel							= panel;
			text								= panel.Text;
			

			this.ItemInfo						= panel.aj();

			orientation							= ItemOrientation.Horizontal;
			location							= Point.Empty;
			textSpacing							= 4;
			imageSpacing						= 4;
			showImage							= true;
			showText							= true;
		}
		internal UIPanelBase Panel
		{
			get
			{
				return panel;
			}
		}

		internal Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location						= value;
			}
		}
		internal string Text
		{
			get
			{
				return text;
			}
			set
			{
				// Assigning null falls back to the panel's own text instead of clearing it.
				if (value == null)
					text						= panel.Text;
				else
					text						= value;
			}
		}
		internal ImageInfo ItemInfo
		{
			get
			{
				return itemInfo;
			}
			set
			{
				itemInfo						= value;
			}
		}
		internal int ImageSpacing
		{
			get
			{
				return imageSpacing;
			}
			set
			{
				imageSpacing					= value;
			}
		}
		internal int TextSpacing
		{
			get
			{
				return textSpacing;
			}
			set
			{
				textSpacing						= value;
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
				orientation						= value;
			}
		}

		internal bool ShowImage
		{
			get
			{
				return showImage;
			}
			set
			{
				showImage						= value;
			}
		}

		internal bool ShowText
		{
			get
			{
				return showText;
			}
			set
			{
				showText						= value;
			}
		}

		internal Size Measure(Graphics g, UIFormatStyle style, Font font, int margin, ItemOrientation orientation)
		{
			// The orientation passed in replaces the stored one, so Orientation afterwards reports
			// the layout that was last measured.
			this.orientation					= orientation;

			Font fontVisual						= style.hbi(font);

			// Text counts only when shown and non-empty; an empty string measures as zero, so no
			// text spacing is added for it.
			bool hasText						= showText && text != null && text.Length != 0;

			Size textSize						= Size.Empty;

			if (hasText)
			{
				StringFormat stringFormat		= new StringFormat();
				stringFormat.LineAlignment		= StringAlignment.Center;
				stringFormat.FormatFlags		= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
				if (orientation == ItemOrientation.Vertical)
					stringFormat.FormatFlags   |= StringFormatFlags.DirectionVertical;

				// A layout width of 0 sets no width limit. With NoWrap and MeasureTrailingSpaces
				// the text is measured on one line including trailing blanks, and in vertical mode
				// the height is the length of the run.
				SizeF textSizeF						= g.MeasureString(text, fontVisual, 0, stringFormat);

				// Truncating to int and adding 1 keeps the pixel size at least as large as the
				// fractional measure.
				textSize							= new Size((int)textSizeF.Width + 1, (int)textSizeF.Height + 1);
			}

			Size imageSize						= Size.Empty;
			if (showImage && this.Panel.PanelManager != null)
			{
				// Which manager size is used depends on Panel.a(); when that is true, the image
				// takes room only on a button without text.
				if (!this.Panel.a())
					imageSize					= panel.PanelManager.a(this.Panel.aj());
				else if (!hasText)
					imageSize					= panel.PanelManager.G();
			}


			int width;
			int height;
			int rectangleWidth;
			int rectangleHeight;
			Size imageBounds;

			if (this.orientation == ItemOrientation.Horizontal)
			{
				width							= 0;
				height							= 0;

				// Each part that is present adds its own spacing, and height is reused as one
				// trailing gap: textSpacing when there is text, imageSpacing when there is only an
				// image, otherwise none. Example: a 16x16 image and 40x13 text with both spacings
				// 4 give 16+4+40+4+4 = 68 wide and max(13,16)+4 = 20 high.
				width							+= imageSize.Width;
				if (imageSize.Width > 0)
				{
					width						+= imageSpacing;
					if (textSize.Width == 0)
						height					= imageSpacing;
				}
				width							+= textSize.Width;
				if (textSize.Width > 0)
				{
					width						+= textSpacing;
					height						= textSpacing;
				}
				width							+= height;

				rectangleHeight					= textSize.Height;
				if (rectangleHeight < imageSize.Height)
					rectangleHeight				= imageSize.Height;
				rectangleHeight					+= 4;

				imageBounds						= new Size(width, rectangleHeight);
			}
			else
			{
				rectangleWidth					= 0;
				height							= 0;

				// Vertical mode runs the same sum along the height, using the image and text
				// heights. The cross size is the wider of the two plus 4, and the result is (cross
				// width, stacked length).
				rectangleWidth					+= imageSize.Height;
				if (imageSize.Height > 0)
				{
					rectangleWidth				+= imageSpacing;
					if (textSize.Height == 0)
						height					= imageSpacing;
				}
				rectangleWidth					+= textSize.Height;
				if (textSize.Height > 0)
				{
					rectangleWidth				+= textSpacing;
					height						= textSpacing;
				}
				rectangleWidth					+= height;

				width							= textSize.Width;
				if (width < imageSize.Width)
					width						= imageSize.Width;
				width							+= 4;

				imageBounds						= new Size(width, rectangleWidth);
			}

			return imageBounds;
		}

		internal Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}
		internal Rectangle Bounds
		{
			get
			{
				return new Rectangle(location, size);
			}
		}
	}
}
