using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.CalendarCombo;
using Janus.Windows.Common;
using Xunit;

namespace Controls.Tests
{
    /// <summary>
    /// Each test owns its form in a using block, so the controls it adds are disposed with that
    /// form when the test ends.
    /// </summary>
    public class CalendarComboTests
    {
        // Day, month and year segments, and hours and minutes (24 and 12 hours), in the characters the
        // control's own segment class takes for each portion.
        private static readonly string DayMonthYear = Format("Day", "Day", "DateSeparator", "Month", "Month", "DateSeparator", "Year", "Year", "Year", "Year");
        private static readonly string HoursMinutes = Format("Hour24", "Hour24", "TimeSeparator", "Minute", "Minute");
        private static readonly string HoursMinutes12 = Format("Hour12", "Hour12", "TimeSeparator", "Minute", "Minute");

        /// <summary>
        /// Builds a custom format string by asking the control's segment type which character it
        /// reads as each portion name, so no mask character is written here. A portion that no
        /// character matches adds nothing and leaves a shorter format. The segment type, its
        /// nonpublic constructor and its "type" field are all reached by name. If any of them is
        /// renamed, the static fields above throw while initialising and every test in the class
        /// fails.
        /// </summary>
        private static string Format(params string[] portions)
        {
            Type segment = typeof(CalendarCombo).Assembly.GetType("Janus.Windows.CalendarCombo.DateSegment");
            FieldInfo type = segment.GetField("type", BindingFlags.NonPublic | BindingFlags.Instance);
            string format = "";
            foreach (string portion in portions)
            {
                // Starts at 1 to skip the NUL character and stops below 128, so only ASCII
                // characters are tried. The first match wins.
                for (char c = (char)1; c < (char)128; c++)
                {
                    // Built through the nonpublic instance constructor that takes a bool and the
                    // one-character text.
                    object s = Activator.CreateInstance(segment, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { false, c.ToString() }, null);
                    // Compares enum member names, so each portion must be spelled exactly as the
                    // member, e.g. "Hour24".
                    if (type.GetValue(s).ToString() == portion)
                    {
                        format += c;
                        break;
                    }
                }
            }
            return format;
        }

        // Reaches the control's own key, mouse and message handling as Windows Forms does.
        public class Combo : CalendarCombo
        {
            /// <summary>
            /// Goes through ProcessDialogKey, the path F4, Alt+Down and Ctrl+C/V/X take before
            /// KeyDown. It returns true when the control handled the key.
            /// </summary>
            public bool Key(Keys keys) { return ProcessDialogKey(keys); }
            /// <summary>
            /// Raises KeyDown directly, without dialog-key processing first.
            /// </summary>
            public void Down(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }
            /// <summary>
            /// One KeyPress per character, in order, as typing would send them.
            /// </summary>
            public void Type(string text) { foreach (char c in text) OnKeyPress(new KeyPressEventArgs(c)); }
            public void Enters() { OnEnter(EventArgs.Empty); }
            public void Hover() { OnMouseEnter(EventArgs.Empty); }
            /// <summary>
            /// The message goes through WndProc, so the control's own message handling sees it with
            /// the wParam given, with lParam zero. Reading Handle creates the window handle if
            /// there is none yet.
            /// </summary>
            public void Wheel(int wParam)
            {
                Message m = Message.Create(Handle, 0x20a, (IntPtr)wParam, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        /// <summary>
        /// Added to a shown form so the control has a handle and its real 200 x 22 size before a
        /// test paints, clicks or focuses it.
        /// </summary>
        private static Combo Make(Form form)
        {
            Combo combo = Notices.Dismissing(() => new Combo());
            combo.SetBounds(10, 10, 200, 22);
            form.Controls.Add(combo);
            form.Show();
            return combo;
        }

        /// <summary>
        /// Sets a custom mask and a value, then raises Enter as focus arriving would, before any
        /// test key is sent.
        /// </summary>
        private static Combo Masked(Form form, string format, DateTime value)
        {
            Combo combo = Make(form);
            combo.DateFormat = DateFormat.Custom;
            combo.CustomFormat = format;
            combo.Value = value;
            combo.Enters();
            return combo;
        }

        /// <summary>
        /// The handler is looked up on Control but invoked on the instance, so overrides in the
        /// control's own class run. It sends a single left-button event with click count 1 and a
        /// wheel delta of 0. A wrong name leaves the method null and the call throws.
        /// </summary>
        private static void Mouse(Control control, string name, int x, int y)
        {
            MethodInfo m = typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            m.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// Down then up at the same point; no Click event is raised here.
        /// </summary>
        private static void Click(Control control, int x, int y)
        {
            Mouse(control, "OnMouseDown", x, y);
            Mouse(control, "OnMouseUp", x, y);
        }

        /// <summary>
        /// Draws the control at its own size into a new bitmap that the caller receives.
        /// </summary>
        private static Bitmap Paint(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        /// <summary>
        /// Needs an exact ARGB match, so a colour counts only where it is drawn unmixed. It returns
        /// at the first match found.
        /// </summary>
        private static bool Contains(Bitmap bitmap, Color color)
        {
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()) return true;
            return false;
        }

        [Fact]
        public void Typing_keys_and_spin_steps_edit_the_segments()
        {
            using (Form form = new Form())
            {
                // 14 March 2026 under a day/month/year mask.
                Combo combo = Masked(form, DayMonthYear, new DateTime(2026, 3, 14));
                int changes = 0;
                combo.ValueChanged += delegate { changes++; };

                combo.Type("25");                 // the day, then on to the month
                combo.Down(Keys.Up);               // month + MonthIncrement
                // "25" makes the day 25 March, then Up on the month gives 25 April.
                Assert.Equal(new DateTime(2026, 4, 25), combo.Value);
                // At least two changes, one from the typed day and one from the month step; more
                // per keystroke are allowed.
                Assert.True(changes >= 2);

                combo.Type("/");                   // a separator moves on to the year
                // -120 << 16 puts -120 in the high word and 0x8 in the low word; one notch takes
                // the year from 2026 to 2025.
                combo.Wheel((-120 << 16) | 0x8);   // one notch toward the user, Ctrl held
                Assert.Equal(2025, combo.Value.Year);

                // A MaxDate below the current value of 25 April 2025 pulls the value down to the
                // bound, and stepping up from there stays put.
                combo.MaxDate = new DateTime(2025, 2, 1);
                Assert.Equal(new DateTime(2025, 2, 1), combo.Value);
                combo.Down(Keys.Up);
                Assert.Equal(new DateTime(2025, 2, 1), combo.Value);

                // The bound is raised again so that only ReadOnly can hold the value below:
                // neither a spin key nor typed digits change it.
                combo.MaxDate = new DateTime(2030, 1, 1);
                combo.ReadOnly = true;
                combo.Down(Keys.Up);
                combo.Type("2029");
                Assert.Equal(new DateTime(2025, 2, 1), combo.Value);
            }
        }

        [Fact]
        public void Time_segments_step_by_their_increments_and_twelve_am_is_midnight()
        {
            using (Form form = new Form())
            {
                Combo combo = Masked(form, HoursMinutes, new DateTime(2026, 3, 14, 10, 0, 0));
                // "09" fills the hour and moves on to the minutes, and Up adds MinuteIncrement:
                // 10:00 becomes 9:00, then 9:15.
                combo.MinuteIncrement = 15;
                combo.Type("09");
                combo.Down(Keys.Up);
                Assert.Equal(new DateTime(2026, 3, 14, 9, 15, 0), combo.Value);

                Combo spin = Masked(form, HoursMinutes, new DateTime(2026, 3, 14, 10, 0, 0));
                spin.ShowUpDown = true;
                spin.HourIncrement = 2;
                // Painted once before the clicks, with ShowUpDown on.
                Paint(spin);
                // x is the centre of a button-wide column that ends one button width plus 2 pixels
                // left of the right client edge, where the spin buttons stand. For example, a
                // client width of 196 and a button width of 17 give 196 - 2 - 17 - 8 = 169.
                int button = SystemInformation.VerticalScrollBarWidth, x = spin.ClientSize.Width - 2 - button - button / 2;
                // y = 5 hits the upper (up) half. HourIncrement 2 gives 10 + 2 = 12; two clicks in
                // the lower half then give 12 - 4 = 8.
                Click(spin, x, 5);
                Assert.Equal(12, spin.Value.Hour);
                Click(spin, x, spin.ClientSize.Height - 5);
                Click(spin, x, spin.ClientSize.Height - 5);
                Assert.Equal(8, spin.Value.Hour);

                // Under the 12-hour mask with no AM/PM portion, "12" typed over 10 o'clock is read
                // as 12 AM, i.e. hour 0.
                Combo twelve = Masked(form, HoursMinutes12, new DateTime(2026, 3, 14, 10, 0, 0));
                twelve.Type("12");
                Assert.Equal(0, twelve.Value.Hour);
            }
        }

        [Fact]
        public void Free_text_parses_each_date_format_and_a_parse_handler_can_change_the_value()
        {
            using (Form form = new Form())
            {
                Combo combo = Make(form);
                combo.EditStyle = EditStyle.Free;
                DateTime when = new DateTime(2026, 3, 14, 10, 30, 0);
                // Each case writes the same moment in the standard pattern that goes with the
                // DateFormat, and expects back only what that format carries. Short and Long give
                // the date alone, DateTime gives the whole moment, and Time gives today at 10:30
                // (AddHours(10.5)).
                var cases = new[] {
                    Tuple.Create(DateFormat.Short, "d", when.Date), Tuple.Create(DateFormat.Long, "D", when.Date),
                    Tuple.Create(DateFormat.DateTime, "G", when), Tuple.Create(DateFormat.Time, "T", DateTime.Today.AddHours(10.5)) };
                foreach (var c in cases)
                {
                    combo.DateFormat = c.Item1;
                    // The round trip relies on the control parsing in Application.CurrentCulture,
                    // the culture the text is written in.
                    combo.TextBox.Text = when.ToString(c.Item2, Application.CurrentCulture);
                    combo.EndEdit();
                    Assert.Equal(c.Item3, combo.Value);
                }

                DateTime chosen = new DateTime(2030, 1, 2);
                // Both handlers are attached before EndEdit and run in the order added. The first
                // supplies the value the text cannot; the second clears IsNullDate so the result
                // is a date and not the null state.
                combo.Parse += (s, e) => e.Value = chosen;
                combo.TextBox.Text = "not a date but a handler";
                combo.Parse += (s, e) => e.IsNullDate = false;
                combo.EndEdit();
                Assert.Equal(chosen, combo.Value);
            }
        }

        [Fact]
        public void Clipboard_keys_copy_cut_and_paste_the_date()
        {
            using (Form form = new Form())
            {
                Combo source = Make(form);
                source.Value = new DateTime(2026, 3, 14);
                Combo target = Make(form);

                // Copy from one control and paste into another, both through ProcessDialogKey;
                // true means the key was handled.
                Assert.True(source.Key(Keys.Control | Keys.C));
                Assert.True(target.Key(Keys.Control | Keys.V));
                Assert.Equal(new DateTime(2026, 3, 14), target.Value);

                // Cut leaves the source in its null state.
                Assert.True(source.Key(Keys.Control | Keys.X));
                Assert.True(source.IsNullDate);
            }
        }

        [Fact]
        public void Null_state_check_box_and_binding_to_a_table_column()
        {
            using (Form form = new Form())
            {
                DataTable table = new DataTable();
                table.Columns.Add("Shipped", typeof(DateTime));
                table.Rows.Add(new DateTime(2026, 3, 14));
                table.Rows.Add(DBNull.Value);

                Combo combo = Masked(form, DayMonthYear, DateTime.Today);
                // With OnPropertyChanged, every change of BindableValue is written to the current
                // row at once, not on validation.
                combo.DataBindings.Add("BindableValue", table, "Shipped", true, DataSourceUpdateMode.OnPropertyChanged);
                // Attached after binding, so the first row's initial value is not counted.
                int bindable = 0;
                combo.BindableValueChanged += delegate { bindable++; };
                Assert.Equal(new DateTime(2026, 3, 14), combo.Value);

                // Row 1 holds DBNull. Moving to it puts the control in its null state, and
                // BindableValue then reports DBNull rather than a DateTime.
                form.BindingContext[table].Position = 1;
                Assert.True(combo.IsNullDate);
                Assert.Equal(DBNull.Value, combo.BindableValue);

                combo.Value = new DateTime(2026, 5, 1);
                Assert.Equal(new DateTime(2026, 5, 1), table.Rows[1]["Shipped"]);
                // Both the move to the null row and the new date raise the event, so at least two.
                Assert.True(bindable >= 2);

                combo.Enters();
                // Delete clears the date only when Nullable is set; the cleared date reaches the
                // row as DBNull.
                combo.Down(Keys.Delete);           // not Nullable: kept
                Assert.False(combo.IsNullDate);
                combo.Nullable = true;
                combo.Down(Keys.Delete);
                Assert.True(combo.IsNullDate);
                Assert.Equal(DBNull.Value, table.Rows[1]["Shipped"]);

                combo.ShowCheckBox = true;
                bool checkedChanged = false;
                combo.CheckedChanged += delegate { checkedChanged = true; };
                // A typed space clears the check box and raises CheckedChanged.
                combo.Type(" ");
                Assert.False(combo.Checked);
                Assert.True(checkedChanged);
            }
        }

        [Fact]
        public void Drop_down_calendar_opens_navigates_and_picks()
        {
            using (Form form = new Form())
            {
                Combo combo = Make(form);
                combo.Value = new DateTime(2026, 3, 14, 8, 30, 0);
                // The events are recorded as a string so their order can be asserted.
                string events = "";
                combo.DroppingDown += delegate { events += "dropping "; };
                combo.DropDown += delegate { events += "drop "; };
                combo.CloseUp += delegate { events += "close "; };
                combo.TodayButtonClick += delegate { events += "today "; };
                combo.NoneButtonClick += delegate { events += "none "; };

                Assert.True(combo.Key(Keys.F4));
                Assert.True(combo.DroppedDown);
                Assert.True(combo.DropDownCalendar.Visible);
                // Right moves to 15 March and PageDown a month on to 15 April. Enter picks that
                // day and closes the calendar, keeping the 8:30 time of day.
                combo.Key(Keys.Right);
                combo.Key(Keys.PageDown);
                combo.Key(Keys.Enter);
                Assert.False(combo.DroppedDown);
                Assert.False(combo.DropDownCalendar.Visible);
                Assert.Equal(new DateTime(2026, 4, 15, 8, 30, 0), combo.Value);
                // DroppingDown comes before DropDown, and CloseUp comes last.
                Assert.Equal("dropping drop close ", events);

                Calendar calendar = combo.DropDownCalendar;
                // Alt+Down opens the calendar as F4 does.
                combo.Key(Keys.Alt | Keys.Down);
                Click(calendar, calendar.Width / 2, calendar.Height - 12);    // Today, alone in the footer
                // Today takes today's date but keeps the 8:30 time of the value.
                Assert.Equal(DateTime.Today.Add(new TimeSpan(8, 30, 0)), combo.Value);

                combo.Nullable = true;
                // With Today hidden and None shown, the same footer point hits None; Nullable lets
                // None clear the value.
                combo.ShowTodayButton = false;
                combo.ShowNullButton = true;
                combo.Key(Keys.F4);
                Click(calendar, calendar.Width / 2, calendar.Height - 12);    // None
                Assert.True(combo.IsNullDate);
                // Each footer button is followed by a close.
                Assert.Contains("today close", events);
                Assert.EndsWith("none close ", events);

                // Added last, so this handler runs after the one that logs "dropping" and cancels
                // the open.
                combo.DroppingDown += (s, e) => e.Cancel = true;
                combo.Key(Keys.F4);
                Assert.False(combo.DropDownCalendar.Visible);
            }
        }

        [Fact]
        public void Click_outside_or_focus_loss_closes_the_calendar_unpicked()
        {
            using (Form form = new Form())
            {
                Combo combo = Make(form);
                combo.Value = new DateTime(2026, 3, 14);
                combo.Key(Keys.F4);
                combo.Key(Keys.Right);
                // A point above and to the left of the calendar. The calendar closes without
                // taking the day Right moved to, so the value stays 14 March.
                Click(combo.DropDownCalendar, -5, -5);
                Assert.False(combo.DroppedDown);
                Assert.Equal(new DateTime(2026, 3, 14), combo.Value);

                TextBox other = new TextBox();
                form.Controls.Add(other);
                combo.Focus();
                combo.Key(Keys.F4);
                int closed = 0;
                // Attached after opening, so only the close caused by the focus loss is counted,
                // and it must happen exactly once.
                combo.CloseUp += delegate { closed++; };
                other.Focus();
                Assert.False(combo.DroppedDown);
                Assert.False(combo.DropDownCalendar.Visible);
                Assert.Equal(1, closed);
            }
        }

        [Fact]
        public void Styles_take_effect_when_painted()
        {
            using (Form form = new Form())
            {
                Combo combo = Make(form);
                combo.FlatBorderColor = Color.Lime;
                // The corner pixel shows the border style: not the flat colour under the default
                // 3D border, the flat colour under Flat.
                Assert.NotEqual(Color.Lime.ToArgb(), Paint(combo).GetPixel(0, 0).ToArgb());    // sunken 3D
                combo.BorderStyle = Janus.Windows.CalendarCombo.BorderStyle.Flat;
                Assert.Equal(Color.Lime.ToArgb(), Paint(combo).GetPixel(0, 0).ToArgb());

                combo.BorderStyle = Janus.Windows.CalendarCombo.BorderStyle.SunkenLight3D;
                combo.VisualStyle = VisualStyle.Office2003;                                   // drawn flat
                Assert.Equal(Color.Lime.ToArgb(), Paint(combo).GetPixel(0, 0).ToArgb());

                combo.VisualStyle = VisualStyle.Standard;
                combo.BorderStyle = Janus.Windows.CalendarCombo.BorderStyle.Standard;
                combo.HoverMode = HoverMode.Highlight;
                // With the standard border and HoverMode.Highlight, the corner shows the window
                // colour until the mouse enters, then something else.
                Assert.Equal(SystemColors.Window.ToArgb(), Paint(combo).GetPixel(0, 0).ToArgb());
                combo.Hover();
                Assert.NotEqual(SystemColors.Window.ToArgb(), Paint(combo).GetPixel(0, 0).ToArgb());

                combo.ButtonsStyle.HotFormatStyle.BackColor = Color.Red;
                // Contains needs an exact match, so the hot red must reach the pixels unmixed.
                combo.ButtonsStyle.HotFormatStyle.Blend = 0f;
                combo.DropDownCalendar.SelectedFormatStyle.BackColor = Color.Blue;
                combo.DropDownCalendar.HeaderFormatStyle.BackColor = Color.Yellow;
                combo.Key(Keys.F4);
                Calendar calendar = combo.DropDownCalendar;
                // Hovers the footer button at the point the Today clicks use, so it is drawn with
                // the hot style.
                Mouse(calendar, "OnMouseMove", calendar.Width / 2, calendar.Height - 12);
                Bitmap painted = Paint(calendar);
                Assert.True(Contains(painted, Color.Blue));
                Assert.True(Contains(painted, Color.Yellow));
                Assert.True(Contains(painted, Color.Red));
            }
        }

        [Fact]
        public void The_licence_check_runs_and_shows_the_purchase_notice()
        {
            Notices.Rearm(typeof(CalendarLicenseProvider));
            using (CalendarCombo combo = new CalendarCombo())
            {
                // The notice is found among the open forms by its title prefix while the control
                // still exists. It is closed so it does not stay open into later tests.
                Form notice = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text != null && f.Text.StartsWith("Purchase Notice: CalendarCombo"));
                Assert.NotNull(notice);
                notice.Close();
            }
        }

        /// <summary>
        /// Serves as service provider, editor service and descriptor context in one object.
        /// Drop-downs and dialogs are handed to the callbacks instead of being shown, so EditValue
        /// returns once a callback is done. A callback must be set before an editor asks for it.
        /// GetService answers only for IWindowsFormsEditorService and returns null for anything
        /// else.
        /// </summary>
        private class EditorService : IWindowsFormsEditorService, IServiceProvider, ITypeDescriptorContext
        {
            public Action<Control> OnDropDown;
            public Func<Form, DialogResult> OnDialog;
            public object Instance { get; set; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { OnDropDown(control); }
            public DialogResult ShowDialog(Form dialog) { return OnDialog(dialog); }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
        }

        [Fact]
        public void Design_time_editors_edit_themed_areas_dates_and_the_drop_down()
        {
            using (Form form = new Form())
            {
                Combo combo = Make(form);
                PropertyDescriptor areas = TypeDescriptor.GetProperties(combo)["ThemedAreas"];
                UITypeEditor editor = (UITypeEditor)areas.GetEditor(typeof(UITypeEditor));
                // The flags converter goes with the checked-list drop-down editor.
                Assert.IsType<FlagsEnumConverter>(areas.Converter);
                EditorService service = new EditorService { Instance = combo };

                // Starting from None, checking Border and SpinButtons yields their union.
                service.OnDropDown = c =>
                {
                    CheckedListBox list = (CheckedListBox)c;
                    list.SetItemChecked(list.Items.IndexOf(ThemedArea.Border), true);
                    list.SetItemChecked(list.Items.IndexOf(ThemedArea.SpinButtons), true);
                };
                Assert.Equal(ThemedArea.Border | ThemedArea.SpinButtons, editor.EditValue(service, service, ThemedArea.None));

                // Item 0 is None. Starting from All, checking it alone yields None.
                service.OnDropDown = c => ((CheckedListBox)c).SetItemChecked(0, true);    // None clears the rest
                Assert.Equal(ThemedArea.None, editor.EditValue(service, service, ThemedArea.All));

                UITypeEditor dates = (UITypeEditor)TypeDescriptor.GetProperties(combo)["Value"].GetEditor(typeof(UITypeEditor));
                // The footer point is Today. The date becomes today while the 9:00 of the old
                // value is kept.
                service.OnDropDown = c => Click(c, c.Width / 2, c.Height - 12);
                Assert.Equal(DateTime.Today.AddHours(9), dates.EditValue(service, service, new DateTime(2020, 1, 1, 9, 0, 0)));

                UITypeEditor dropDown = (UITypeEditor)TypeDescriptor.GetProperties(combo)["DropDownCalendar"].GetEditor(typeof(UITypeEditor));
                object shown = null;
                // The DropDownCalendar editor shows a dialog with a PropertyGrid. The callback
                // records the grid's object and returns OK without showing anything.
                service.OnDialog = f => { shown = f.Controls.OfType<PropertyGrid>().Single().SelectedObject; return DialogResult.OK; };
                // The editor returns the same calendar instance it was given.
                Assert.Same(combo.DropDownCalendar, dropDown.EditValue(service, service, combo.DropDownCalendar));
                Assert.Same(combo.DropDownCalendar, shown);
            }
        }
    }
}
