using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.ExplorerBar.Design
{
	/// <summary>
	/// Edits the Groups of an ExplorerBar in the collection editor.
	/// </summary>
	public class GroupEditor : CollectionEditor
	{
		public GroupEditor() : base(typeof(ExplorerBarGroupCollection))
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(ExplorerBarGroup);
		}
	}

	/// <summary>
	/// Picks the image of an item or group from a file.
	/// </summary>
	public class ImageEditor : System.Drawing.Design.ImageEditor
	{
	}

	/// <summary>
	/// The ImageList of the ExplorerBar that owns the edited group or item.
	/// </summary>
	internal static class ImageListOf
	{
		internal static ImageList Get(ITypeDescriptorContext context)
		{
			if (context == null || context.Instance == null)
				return null;
			ExplorerBar bar = null;
			if (context.Instance is ExplorerBarItem)
				bar = ((ExplorerBarItem)context.Instance).ExplorerBar;
			else if (context.Instance is ExplorerBarGroup)
				bar = ((ExplorerBarGroup)context.Instance).ExplorerBar;
			return bar == null ? null : bar.ImageList;
		}
	}

	/// <summary>
	/// Offers the indexes of the ExplorerBar's ImageList (or of the list GetImageList gives), and -1 for none.
	/// </summary>
	public class ImageIndexConverter : Int32Converter
	{
		protected virtual ImageList GetImageList(ITypeDescriptorContext context)
		{
			return ImageListOf.Get(context);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList values = new ArrayList();
			values.Add(-1);
			ImageList list = this.GetImageList(context);
			if (list != null)
			{
				for (int i = 0; i < list.Images.Count; i++)
					values.Add(i);
			}
			return new StandardValuesCollection(values);
		}
	}

	/// <summary>
	/// Shows the image of an index of the ExplorerBar's ImageList (or of the list GetImageList gives) beside its value.
	/// </summary>
	public class ImageIndexEditor : UITypeEditor
	{
		protected virtual ImageList GetImageList(ITypeDescriptorContext context)
		{
			return ImageListOf.Get(context);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			ImageList list = this.GetImageList(e.Context);
			if (list != null && e.Value is int)
			{
				int index = (int)e.Value;
				if (index >= 0 && index < list.Images.Count)
					e.Graphics.DrawImage(list.Images[index], e.Bounds);
			}
		}
	}

	/// <summary>
	/// The designer of an ExplorerBarContainerControl: other controls can be dropped on it.
	/// </summary>
	public class ContainerDesigner : ScrollableControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			DrawGrid = true;
		}
	}
}
