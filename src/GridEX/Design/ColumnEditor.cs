using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.UI;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Picks a column of the edited object's table from a drop-down list of their keys, or (none).
	/// </summary>
	internal class ColumnEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// The table whose columns the object names: a format condition's, group total's, stored filter's or
		/// sort key's, or the grid's root table.
		/// </summary>
		private static GridEXTable TableOf(object instance)
		{
			if (instance is ITableProvider)
				return ((ITableProvider)instance).Table;
			if (instance is GridEXSortKey)
				return ((GridEXSortKey)instance).Table;
			if (instance is GridEX)
				return ((GridEX)instance).RootTable;
			return null;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			GridEXTable table = context == null ? null : TableOf(context.Instance);
			edSvc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (table == null || edSvc == null)
				return value;
			ListBox lb = new ListBox();
			lb.BorderStyle = System.Windows.Forms.BorderStyle.None;
			lb.MouseUp += new MouseEventHandler(OnMouseUp);
			lb.Items.Add(new ON(null, bm.a("r454?s")));
			lb.SelectedIndex = 0;
			foreach (GridEXColumn column in table.Columns)
			{
				lb.Items.Add(new ON(column, column.Key));
				if (column == value)
					lb.SelectedIndex = lb.Items.Count - 1;
			}
			edSvc.DropDownControl(lb);
			return ((ON)lb.SelectedItem).Object;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (edSvc != null)
				edSvc.CloseDropDown();
		}
	}
}
