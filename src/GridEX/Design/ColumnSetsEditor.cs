using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Opens the column-set layout of a table (ColumnSetsEditorForm) from its ColumnSets property.
	/// </summary>
	internal class ColumnSetsEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Outside a GridEXTable, or without a service provider, the value is returned
			// untouched.
			if (context != null && context.Instance is GridEXTable && provider != null)
			{
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				GridEXTable table = (GridEXTable)context.Instance;
				if (editorService != null && table.GridEX != null)
				{
					using (ColumnSetsEditorForm form = new ColumnSetsEditorForm(table.GridEX, table))
					{
						editorService.ShowDialog(form);
					}
					// The dialog edits the table in place and the same value is returned, so the
					// designer must be told the component changed.
					context.OnComponentChanged();
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Offers the modal dialog only when there is an instance to edit.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}
	}
}
