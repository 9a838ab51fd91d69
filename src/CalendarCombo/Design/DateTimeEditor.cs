using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.CalendarCombo.Design
{
	/// <summary>
	/// Edits a date in a PropertyGrid with a calendar dropped under the property: picking a day
	/// (or Today) closes it with that day, keeping the time of day of the old value.
	/// </summary>
	public class DateTimeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null)
			{
				return value;
			}

			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
			{
				return value;
			}

			DateTime date = value is DateTime ? (DateTime) value : DateTime.Today;
			using (EditorCalendar calendar = new EditorCalendar(editorService))
			{
				calendar.SetSelectedDate(date);
				calendar.FirstMonth = date;
				editorService.DropDownControl(calendar);

				if (calendar.picked)
				{
					return calendar.GetSelectedDate().Date + date.TimeOfDay;
				}
			}

			return value;
		}

		private class EditorCalendar : Calendar
		{
			internal bool picked = false;
			private IWindowsFormsEditorService editorService;

			internal EditorCalendar(IWindowsFormsEditorService editorService)
			{
				this.editorService = editorService;
			}

			internal override void Close(bool cancel)
			{
				this.picked = !cancel && !this.GetNoneSelected();
				this.editorService.CloseDropDown();
			}
		}
	}
}
