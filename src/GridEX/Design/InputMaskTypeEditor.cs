using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX.EditControls;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Opens the input mask dialog (InputMaskEditor) from a mask property and gives back the mask chosen
	/// there. A MaskEdit's prompt character and literals setting are shown in the dialog and set from it.
	/// </summary>
	internal class InputMaskTypeEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
				return value;
			MaskEdit maskEdit = context == null ? null : context.Instance as MaskEdit;
			using (InputMaskEditor form = new InputMaskEditor())
			{
				// LoadMasks (the list of common masks) is not called: its table's columns come from a design-time
				// layout held as hidden text, which the string stand-ins leave unreadable.
				form.Mask = value == null ? "" : (string)value;
				if (maskEdit != null)
				{
					form.PromptChar = maskEdit.PromptChar.ToString();
					form.IncludeLiterals = maskEdit.IncludeLiterals;
				}
				if (editorService.ShowDialog(form) != DialogResult.OK)
					return value;
				if (maskEdit != null)
				{
					PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(maskEdit);
					properties["PromptChar"].SetValue(maskEdit, char.Parse(form.PromptChar));
					properties["IncludeLiterals"].SetValue(maskEdit, form.IncludeLiterals);
				}
				return form.Mask;
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
