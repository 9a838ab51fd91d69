using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI.Design
{
    /// <summary>
    /// The designer of a tab page: the page fills its tab control, so it is neither moved nor
    /// resized by itself, and controls are dropped on it.
    /// </summary>
    internal class JanusTabPageDesigner : ScrollableControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get { return SelectionRules.Visible; }
        }
    }

    /// <summary>
    /// The PropertyGrid editor of an image index: it shows the image of the index, taken from the
    /// image list of the tab control of the page.
    /// </summary>
    internal class SmallImageIndexEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            UITabPage page = e.Context == null ? null : e.Context.Instance as UITabPage;
            ImageList imageList = page == null || page.TabControl == null ? null : page.TabControl.ImageList;
            if (imageList == null || !(e.Value is int))
                return;
            int index = (int)e.Value;
            if (index >= 0 && index < imageList.Images.Count)
                e.Graphics.DrawImage(imageList.Images[index], e.Bounds);
        }
    }

    /// <summary>
    /// The type converter of an image index: the standard values are the indexes of the image
    /// list, with -1 for none.
    /// </summary>
    internal class ImageIndexConverter : System.Windows.Forms.ImageIndexConverter
    {
    }
}
