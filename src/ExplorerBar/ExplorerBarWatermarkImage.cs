using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// An image drawn over an area (the control's background or a group's items), faded by Alpha.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ExplorerBarWatermarkImage : Janus.Windows.Common.IJanusWatermarkImage
	{
		private ExplorerBar owner;
		private Image image = null;
		private int alpha = 255;
		private ImageDrawMode imageDrawMode = ImageDrawMode.Centered;

		internal ExplorerBarWatermarkImage(ExplorerBar owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// There is no repaint while no owner is set. Invalidate(true) also repaints child
		/// controls, such as containers drawn over the watermark.
		/// </summary>
		private void Repaint()
		{
			if (this.owner != null)
				this.owner.Invalidate(true);
		}

		[DefaultValue(null)]
		public Image Image
		{
			get { return image; }
			set { if (image != value) { image = value; Repaint(); } }
		}

		[DefaultValue(255)]
		public int Alpha
		{
			get { return alpha; }
			set
			{
				// The range is 0 (invisible) to 255 (opaque). Out-of-range values throw, and the
				// stored value is kept.
				if (value < 0 || value > 255)
					throw new ArgumentOutOfRangeException();
				if (alpha != value) { alpha = value; Repaint(); }
			}
		}

		[DefaultValue(ImageDrawMode.Centered)]
		public ImageDrawMode ImageDrawMode
		{
			get { return imageDrawMode; }
			set { if (imageDrawMode != value) { imageDrawMode = value; Repaint(); } }
		}

		/// <summary>
		/// True when anything differs from the defaults that Reset restores.
		/// </summary>
		internal bool ShouldSerialize()
		{
			return image != null || alpha != 255 || imageDrawMode != ImageDrawMode.Centered;
		}

		internal void Reset()
		{
			image = null;
			alpha = 255;
			imageDrawMode = ImageDrawMode.Centered;
			// Repaints even when nothing changed, unlike the setters.
			Repaint();
		}

		/// <summary>
		/// Draws the image in the bounds in the way ImageDrawMode sets.
		/// </summary>
		internal void Draw(Graphics g, Rectangle bounds)
		{
			// Nothing is drawn for a missing image, fully transparent alpha or empty bounds.
			if (image == null || alpha == 0 || bounds.Width <= 0 || bounds.Height <= 0)
				return;
			ImageAttributes attributes = new ImageAttributes();
			ColorMatrix matrix = new ColorMatrix();
			// Scales only the alpha channel. For example, Alpha 128 gives 128 / 255, about 0.5
			// opacity.
			matrix.Matrix33 = alpha / 255f;
			attributes.SetColorMatrix(matrix);
			switch (imageDrawMode)
			{
				case ImageDrawMode.Stretched:
					g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					break;
				case ImageDrawMode.Tiled:
					// Tiles start at the top-left of the bounds. The last row and column may run
					// past Right and Bottom.
					for (int y = bounds.Top; y < bounds.Bottom; y += image.Height)
						for (int x = bounds.Left; x < bounds.Right; x += image.Width)
							g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					break;
				default:
					// The offset is negative when the image is larger than the bounds. A 140-wide
					// image in 100-wide bounds starts 20 pixels left of them.
					Rectangle r = new Rectangle(bounds.Left + (bounds.Width - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
					g.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					break;
			}
			attributes.Dispose();
		}
	}
}
