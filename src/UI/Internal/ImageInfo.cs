/*
 * Holds one image, taken from an icon, an Image or an ImageList entry. It reports whether it is
 * empty and how large it is, and draws it into a rectangle as enabled or disabled. Each member
 * checks the icon first, then the Image, then the list entry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Janus.Windows.UI.Internal
{
	internal class ImageInfo
	{
		internal ImageList imageList;
		/// <summary>
		/// An int field starts at 0, so only a negative index marks that no list entry is used;
		/// IsEmpty treats 0 as a real entry.
		/// </summary>
		internal int imageIndex;
		internal Image image;
		internal Icon icon;
		internal ImageInfo ()
		{}
		internal ImageInfo (Image img)
		{
			image=img;
		}
		internal bool IsEmpty
		{
			get
			{
				if (icon !=null) return false;
				if (image!=null) return false;
				if (imageIndex>=0) return false;
				return true;
			}
		} 
		internal Size Size
		{
			get
			{
				if (icon!=null) return icon.Size;
				if (image!=null) return image.Size;
				if (imageList!=null && imageIndex>=0) return imageList.ImageSize;
				return Size.Empty;
			}
		}
		internal void Draw(Graphics target, Rectangle clipRectangle, bool enabled)
		{
			// The icon has the priority here too, as in IsEmpty and Size.
			if (icon!=null)
			{
				// A disabled icon is first turned into a bitmap scaled to the rectangle, because
				// ControlPaint.DrawImageDisabled takes an Image; the using block frees that
				// bitmap.
				if (enabled) target.DrawIcon(icon,clipRectangle);
				else using (Bitmap bmp=new Bitmap(icon.ToBitmap(),clipRectangle.Size)) ControlPaint.DrawImageDisabled(target,bmp,clipRectangle.X,clipRectangle.Y,SystemColors.Control);
				return;
			}
			if (!enabled)
			{
				Image srcImage=null;
				if (image!=null) target.DrawImage(image,clipRectangle);
				else if (imageList!=null && imageIndex >=0 && imageIndex<imageList.Images.Count)
					srcImage=(Image) imageList.Images[imageIndex];
				if (srcImage!=null)
				{
					Bitmap bmp=new Bitmap(srcImage,clipRectangle.Width,clipRectangle.Height);
					ControlPaint.DrawImageDisabled(target,bmp,clipRectangle.X,clipRectangle.Y,SystemColors.Control);
					bmp.Dispose();
					bmp=null;                               
				}
			}
			else
			{
				if (image!=null) target.DrawImage(image,clipRectangle);
				else if (imageList!=null && imageIndex >=0 && imageIndex<imageList.Images.Count)
					imageList.Draw(target,clipRectangle.X,clipRectangle.Y,clipRectangle.Width,clipRectangle.Height,imageIndex);                               
			}
		}
		
	}
}
