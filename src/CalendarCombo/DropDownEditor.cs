using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.CalendarCombo
{
	/// <summary>
	/// Edits the drop-down calendar of a CalendarCombo in a PropertyGrid: a dialog with a grid of
	/// the calendar's own properties (its format styles and look).
	/// </summary>
	public class DropDownEditor : UITypeEditor
	{
		/// <summary>
		/// The editor opens a modal dialog rather than a drop-down list.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Only a Calendar value with an editor service available gets the dialog; anything else
		/// comes back unchanged. The grid edits that same instance in place, so the same object is
		/// returned however the dialog closes.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null || !(value is Calendar))
			{
				return value;
			}

			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
			{
				return value;
			}

			using (Form form = new Form())
			using (PropertyGrid grid = new PropertyGrid())
			using (Button ok = new Button())
			{
				// The title is the name of the base type of the calendar's runtime type.
				form.Text = ((Calendar) value).GetType().BaseType.Name;
				form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new Size(320, 400);

				ok.Text = bm.a("\u0015\u0011");
				ok.DialogResult = DialogResult.OK;
				ok.Dock = DockStyle.Bottom;

				grid.Dock = DockStyle.Fill;
				grid.SelectedObject = value;

				form.Controls.Add(grid);
				form.Controls.Add(ok);
				form.AcceptButton = ok;

				editorService.ShowDialog(form);
			}

			// A change is reported even when the dialog is closed without OK, because grid edits
			// have already been applied to the object.
			if (context != null)
			{
				context.OnComponentChanged();
			}

			return value;
		}
	}
}
