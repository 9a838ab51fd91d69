using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Shows the image of an index of the grid's image list beside its value.
	/// </summary>
	internal class ImageIndexEditor : Janus.Windows.ExplorerBar.Design.ImageIndexEditor
	{
		protected override ImageList GetImageList(ITypeDescriptorContext context)
		{
			return ImageIndexConverter.ImageListOf(context);
		}
	}

	/// <summary>
	/// Offers the indexes of the grid's image list, and -1 for none.
	/// </summary>
	internal class ImageIndexConverter : Janus.Windows.ExplorerBar.Design.ImageIndexConverter
	{
		internal static ImageList ImageListOf(ITypeDescriptorContext context)
		{
			GridEX grid = context == null ? null : context.Instance as GridEX;
			return grid == null ? null : grid.O();
		}

		protected override ImageList GetImageList(ITypeDescriptorContext context)
		{
			return ImageListOf(context);
		}
	}
}
