using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.Common.Design
{
    /// <summary>
    /// The PropertyGrid editor of a property typed object (Tag, CheckedValue...): a drop-down where
    /// the value is typed in and the type it is kept as is chosen, or (none) for null.
    /// </summary>
    public class ObjectTypeEditor : UITypeEditor
    {
        /// <summary>
        /// The combo box lists these in this order, so its selected index is an index into this
        /// array; index 0, null, stands for no value.
        /// </summary>
        private static readonly Type[] types = new Type[]
        {
            null, typeof(string), typeof(int), typeof(long), typeof(decimal), typeof(double),
            typeof(bool), typeof(DateTime), typeof(char)
        };

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null :
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
                return value;

            Panel panel = new Panel();
            panel.Size = new System.Drawing.Size(200, 52);
            ComboBox typeBox = new ComboBox();
            typeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            typeBox.SetBounds(2, 2, 196, 21);
            foreach (Type type in types)
                typeBox.Items.Add(type == null ? bm.a("r454?s") : type.Name);
            TextBox valueBox = new TextBox();
            valueBox.SetBounds(2, 27, 196, 21);
            int index = value == null ? 0 : Array.IndexOf(types, value.GetType());
            // A value whose type is not in the list is shown as a string, index 1.
            typeBox.SelectedIndex = index < 0 ? 1 : index;
            valueBox.Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
            bool accepted = false;
            valueBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    accepted = true;
                    service.CloseDropDown();
                }
            };
            panel.Controls.Add(typeBox);
            panel.Controls.Add(valueBox);
            service.DropDownControl(panel);

            // Math.Max guards a box with nothing selected, which then reads as the null entry.
            Type chosen = types[Math.Max(0, typeBox.SelectedIndex)];
            string text = valueBox.Text;
            // Disposed only after the values of its controls have been read.
            panel.Dispose();
            // Closed without Enter and nothing changed: the same instance goes back, so the grid
            // sees no edit.
            if (!accepted && value != null && chosen == value.GetType() && text == Convert.ToString(value, CultureInfo.CurrentCulture))
                return value;
            if (chosen == null)
                return null;
            try
            {
                return TypeDescriptor.GetConverter(chosen).ConvertFromString(context, CultureInfo.CurrentCulture, text);
            }
            catch (Exception)
            {
                // Text that the chosen type's converter cannot parse keeps the old value.
                return value;
            }
        }
    }
}
