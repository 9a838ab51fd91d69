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
			GridEX grid = context == null ? null : context.Instance as GridEX;
			return grid == null ? null : grid.O();
		}
	}
}
