using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using Janus.Windows.Common;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// An image drawn faintly behind the grid's rows.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GridEXWatermarkImage : IJanusWatermarkImage, IDisposable
	{
		private GridEX gridEX;
		private Image image;
		private int alpha = 64;

		internal GridEXWatermarkImage(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		public Image Image
		{
			get { return this.image; }
			set
			{
				this.image = value;
				if (this.gridEX != null)
					this.gridEX.Invalidate();
			}
		}

		[DefaultValue(64)]
		public int Alpha
		{
			get { return this.alpha; }
			set { this.alpha = Math.Max(0, Math.Min(255, value)); }
		}

		/// <summary>
		/// Draws the image centred in bounds with its alpha.
		/// </summary>
		internal void Draw(Graphics graphics, Rectangle bounds)
		{
			if (this.image == null)
				return;
			Rectangle r = new Rectangle(bounds.X + (bounds.Width - this.image.Width) / 2, bounds.Y + (bounds.Height - this.image.Height) / 2, this.image.Width, this.image.Height);
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix33 = this.alpha / 255f;
			using (ImageAttributes attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(matrix);
				graphics.DrawImage(this.image, r, 0, 0, this.image.Width, this.image.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		/// <summary>
		/// Lets go of the grid when it is disposed.
		/// </summary>
		internal void a()
		{
			this.gridEX = null;
		}

		public void Dispose()
		{
			this.a();
		}
	}
}
