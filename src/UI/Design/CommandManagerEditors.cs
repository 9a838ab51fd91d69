using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;

namespace Janus.Windows.UI.Design
{
    using BorderStyle = System.Windows.Forms.BorderStyle;

    /// <summary>
    /// Represents a UITypeEditor for the DataSource property
    /// of UIComboBox.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataSourceFieldsEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Reference to editor service for controlling the drop down.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

        /// <summary>
        /// Initializes a new instance of the DataSourceFieldsEditor.
        /// </summary>
        public DataSourceFieldsEditor()
        {
        }

        /// <summary>
        /// Fills the list with fields available for UIComboBox.DataSource.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="selected"></param>
        /// <param name="lb"></param>
        /// <param name="useItems"></param>
        private void FillSourceFields(Janus.Windows.EditControls.UIComboBox cb, string selected,
            System.Windows.Forms.ListBox lb, bool useItems)
        {
            int idx = -1;

            if (useItems && cb.d() != null)
            {
                // Get a list of the bindings.
                PropertyDescriptorCollection pdc = cb.d().GetItemProperties();

                // Add the column names.
                foreach (PropertyDescriptor pd in pdc)
                {
                    // Do not display array members
                    if (!typeof(System.Collections.IList).IsAssignableFrom(pd.PropertyType))
                    {
                        lb.Items.Add(pd.Name);
                        if (pd.Name == selected)
                            idx = lb.Items.Count - 1;
                    }
                }
            }

            // Add the None entry.
            lb.Items.Add(bm.a("r454?s"));

            // Select
            if (idx == -1)
                lb.SelectedIndex = lb.Items.Count - 1;
            else
                lb.SelectedIndex = idx;

            // Set border.
            lb.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <param name="provider">An IServiceProvider that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                // Access this.edSvc service.
                edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)
                    provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

                if (edSvc != null)
                {
                    Janus.Windows.EditControls.UIComboBox cb = null;

                    // Check to see that the instance is a UI component.
                    if (context.Instance is Janus.Windows.EditControls.UIComboBox)
                    {
                        cb = (Janus.Windows.EditControls.UIComboBox)context.Instance;
                    }
                    else
                    {
                        // return.
                        return value;
                    }

                    // Init the list box
                    System.Windows.Forms.ListBox lb = new System.Windows.Forms.ListBox();
                    lb.MouseUp += new MouseEventHandler(OnMouseUp);

                    // Fill right list.
                    FillSourceFields(cb, (string)value, lb, !((Janus.Windows.EditControls.UIComboBase)cb).d());

                    // Display the control.
                    edSvc.DropDownControl(lb);
                    if (lb.SelectedIndex == lb.Items.Count - 1)
                        value = bm.a("");
                    else
                        value = lb.SelectedItem;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information.</param>
        /// <returns>A UITypeEditorEditStyle enumeration value. If the UITypeEditor does not support this method, then 
        /// GetEditStyle will return UITypeEditorEditStyle.None.</returns>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }

        /// <summary>
        /// Occurs when the user releases the mouse pointer over a ListBox.
        /// </summary>
        /// <param name="sender">The object that raises the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (edSvc != null)
                edSvc.CloseDropDown();
        }
    }

    /// <summary>
    /// Represents a TypeConverter for the DataSource property
    /// of UIComboBox.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
    public class DataSourceFieldsConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the DataSourceFieldsConverter.
        /// </summary>
        public DataSourceFieldsConverter()
        {
        }

        /// <summary>
        /// Returns a value indicating whether this converter can convert an object in the given 
        /// source type to the native type of the converter using the context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context, which can 
        /// be used to extract additional information about the environment from which 
        /// this converter is invoked.</param>
        /// <param name="type">A Type that represents the type to which you want to convert.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
        {
            if (type == typeof(String)) return true;

            return base.CanConvertTo(context, type);
        }

        /// <summary>
        /// Returns a string representation of the value passed.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context, which can 
        /// be used to extract additional information about the environment from which 
        /// this converter is invoked.</param>
        /// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) 
        /// is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // We hare handling the string only.
            if (value == null)
            {
                return bm.a("r454?s");
            }

            // Check if type is string
            if (value.GetType() == typeof(string))
            {
                // Cast value to string
                return (string)value;
            }

            // Pass unhandled values to base Converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
