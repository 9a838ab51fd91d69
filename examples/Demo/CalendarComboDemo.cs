using System;
using System.Data;
using System.Windows.Forms;
using Janus.Windows.CalendarCombo;

namespace Demo
{
    public partial class MainForm
    {
        private void AddCalendarCombo()
        {
            Panel panel = new Panel();

            // One dated row and one DBNull row, so the bound picker shows both a date and the null
            // state.
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Shipped", typeof(DateTime));
            table.Rows.Add(new DateTime(2026, 3, 14));
            table.Rows.Add(DBNull.Value);

            CalendarCombo date = new CalendarCombo();
            date.EditStyle = EditStyle.Free;
            date.DateFormat = DateFormat.Long;
            date.Nullable = true;
            date.ShowNullButton = true;
            date.ShowCheckBox = true;
            date.VisualStyle = VisualStyle.Office2003;
            date.DropDownColumns = 2;
            date.SetBounds(20, 20, 260, 22);
            // Value is read as a DateTime below and so cannot carry DBNull. The nullable column is
            // bound through BindableValue instead.
            date.DataBindings.Add("BindableValue", table, "Shipped", true);

            CalendarCombo time = new CalendarCombo();
            time.DateFormat = DateFormat.Time;
            time.ShowUpDown = true;
            // The time picker edits with the spinner only and has no calendar drop-down.
            time.ShowDropDown = false;
            time.HoverMode = HoverMode.Highlight;
            time.SetBounds(20, 60, 260, 22);

            date.ValueChanged += delegate { Report("ValueChanged: " + date.Value.ToShortDateString()); };
            date.BindableValueChanged += delegate { Report("BindableValueChanged: " + date.BindableValue); };
            date.CheckedChanged += delegate { Report("CheckedChanged: " + date.Checked); };
            date.DropDown += delegate { Report("DropDown"); };
            // Checks IsNullDate before reading Value, since the user may have closed with no date
            // chosen.
            date.CloseUp += delegate { Report("CloseUp: " + (date.IsNullDate ? "none" : date.Value.ToShortDateString())); };
            date.TodayButtonClick += delegate { Report("TodayButtonClick"); };
            date.NoneButtonClick += delegate { Report("NoneButtonClick"); };
            time.ValueChanged += delegate { Report("Time ValueChanged: " + time.Value.ToLongTimeString()); };

            panel.Controls.Add(date);
            panel.Controls.Add(time);
            AddPart("CalendarCombo", panel);
        }
    }
}
