using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.ButtonBar.Design
{
    /// <summary>
    /// The designer of the ButtonBar.
    /// </summary>
    internal class ButtonBarDesigner : ControlDesigner
    {
    }

    /// <summary>
    /// The designer of the control a group hosts: other controls are dropped into it.
    /// </summary>
    internal class ContainerDesigner : ParentControlDesigner
    {
    }

    /// <summary>
    /// Edits a flags enumeration in a drop-down list of check boxes.
    /// </summary>
    internal class FlagsEnumEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without an editor service, as outside a designer, or with no value, the value comes
            // back unchanged.
            if (service == null || value == null)
            {
                return value;
            }
            Type type = value.GetType();
            int current = Convert.ToInt32(value);
            CheckedListBox list = new CheckedListBox();
            list.CheckOnClick = true;
            list.BorderStyle = System.Windows.Forms.BorderStyle.None;
            foreach (object member in Enum.GetValues(type))
            {
                int bits = Convert.ToInt32(member);
                // A zero member is checked only when the value is zero; others only when all their
                // bits are set. For ThemedArea 12, Groups, Items and AnyHeader are checked; All
                // (31) is not.
                list.Items.Add(member, bits == 0 ? current == 0 : (current & bits) == bits);
            }
            service.DropDownControl(list);
            // The result is the OR of the checked members, so checking a composite sets all its
            // bits and unchecking everything gives 0.
            int result = 0;
            foreach (object member in list.CheckedItems)
            {
                result |= Convert.ToInt32(member);
            }
            return Enum.ToObject(type, result);
        }
    }

    /// <summary>
    /// Shows the image of an index of the ButtonBar's small images.
    /// </summary>
    internal class SmallImageIndexEditor : UITypeEditor
    {
        protected virtual ImageList GetImageList(ButtonBar bar)
        {
            return bar.SmallImageList;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Draws only when the edited object is the ButtonBar itself and the index lies within
            // its list.
            ButtonBar bar = e.Context == null ? null : e.Context.Instance as ButtonBar;
            ImageList images = bar == null ? null : GetImageList(bar);
            if (images != null && e.Value is int && (int)e.Value >= 0 && (int)e.Value < images.Images.Count)
            {
                e.Graphics.DrawImage(images.Images[(int)e.Value], e.Bounds);
            }
        }
    }

    /// <summary>
    /// Shows the image of an index of the ButtonBar's large images.
    /// </summary>
    internal class LargeImageIndexEditor : SmallImageIndexEditor
    {
        protected override ImageList GetImageList(ButtonBar bar)
        {
            return bar.LargeImageList;
        }
    }

    /// <summary>
    /// Offers -1 (none) and the indexes of the images.
    /// </summary>
    internal class ImageIndexConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList values = new ArrayList();
            values.Add(-1);
            ButtonBar bar = context == null ? null : context.Instance as ButtonBar;
            // The larger count is used, so an index valid in either list can be picked; -1 always
            // comes first.
            int count = 0;
            if (bar != null && bar.SmallImageList != null)
            {
                count = bar.SmallImageList.Images.Count;
            }
            if (bar != null && bar.LargeImageList != null)
            {
                count = Math.Max(count, bar.LargeImageList.Images.Count);
            }
            for (int i = 0; i < count; i++)
            {
                values.Add(i);
            }
            return new StandardValuesCollection(values);
        }
    }
}
