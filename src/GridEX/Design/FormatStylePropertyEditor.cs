using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Edits a format condition's style on a copy in a PropertyGrid: OK gives the copy.
	/// </summary>
	internal class FormatStylePropertyEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without the editor service, or for a value that is not a format style, the value
			// comes back unchanged.
			IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null || !(value is GridEXFormatStyle))
				return value;
			// The grid edits a copy, so Cancel leaves the original style untouched. Only OK
			// returns the changed copy.
			GridEXFormatStyle style = new GridEXFormatStyle((GridEXFormatStyle)value);
			PropertyGrid properties = new PropertyGrid();
			properties.SelectedObject = style;
			using (EditorForm form = new EditorForm(context == null || context.PropertyDescriptor == null ? "" : context.PropertyDescriptor.Name, properties, new Size(320, 420)))
			{
				if (editorService.ShowDialog(form) != DialogResult.OK)
					return value;
			}
			return style;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The dialog is offered only when there is an instance being edited; otherwise the
			// base style applies.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}
	}
}
