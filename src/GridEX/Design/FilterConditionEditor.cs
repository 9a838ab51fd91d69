using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX.EditControls;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Builds the filter condition of a table, format condition, group total or stored filter in the filter
	/// builder (FilterConditionBuilder), on a copy of the condition: OK gives the copy, or none when it names no column.
	/// </summary>
	internal class FilterConditionEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			GridEXTable table = context == null || !(context.Instance is ITableProvider) ? null : ((ITableProvider)context.Instance).Table;
			IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (table == null || editorService == null)
				return value;
			GridEXFilterCondition condition = value == null ? new GridEXFilterCondition() : (GridEXFilterCondition)((GridEXFilterCondition)value).Clone();
			FilterConditionBuilder builder = new FilterConditionBuilder();
			builder.Dock = DockStyle.Top;
			builder.Table = table;
			builder.InnerGroup = condition;
			// Adds a condition, joined with And, to the condition selected in the builder.
			Button addButton = new Button();
			addButton.Text = "Add condition";
			addButton.Dock = DockStyle.Bottom;
			addButton.Click += delegate
			{
				builder.SelectedFilterCondition.AddCondition(LogicalOperator.And, new GridEXFilterCondition());
				builder.InnerGroup = condition;
			};
			Panel content = new Panel();
			content.AutoScroll = true;
			content.Controls.Add(builder);
			content.Controls.Add(addButton);
			using (EditorForm form = new EditorForm(table.Caption, content, new Size(780, 240)))
			{
				if (editorService.ShowDialog(form) != DialogResult.OK)
					return value;
			}
			return condition.Column == null && !condition.IsComposite ? null : condition;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}
	}
}
