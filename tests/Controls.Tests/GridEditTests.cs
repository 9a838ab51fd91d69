/*
 * Drives the edit controls and the grid from the Janus GridEX assembly through small subclasses
 * that expose protected handlers, such as key presses, mouse down and up, WndProc and dialog keys,
 * so tests reach the same code paths that real input takes. Inner parts that have no public entry,
 * the record navigator and the calendar drop-down, are reached by reflection through Call and
 * Field, which look members up by name on the runtime type. Culture-dependent text is pinned with
 * InCulture, which swaps Application.CurrentCulture and restores it afterwards. Controls are built
 * through Notices.Dismissing, while the last test rearms the licence notice so that it can be
 * checked for each control type.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace Controls.Tests
{
    public class GridEditTests
    {
        // Masks use the mask characters as the hidden-string stand-ins give them: 'j' is a required digit.
        private const string Phone = "(jjj) jjj-jjjj";

        /// <summary>
        /// Exposes MaskEdit's protected key, focus and message handlers so that a test can feed
        /// keystrokes and window messages straight to the control.
        /// </summary>
        private class TypingMaskEdit : MaskEdit
        {
            public void Type(string keys)
            {
                // Each character goes through OnKeyPress only, so whether it lands is decided
                // entirely by MaskEdit's key handling, and nothing inserts it afterwards, unlike
                // TypingNumericEdit.Type.
                foreach (char key in keys)
                {
                    OnKeyPress(new KeyPressEventArgs(key));
                }
            }

            public void EnterBox() { OnGotFocus(EventArgs.Empty); }

            public void Send(int msg)
            {
                // Reading Handle creates the native window if it does not exist yet; wParam and
                // lParam are zero because copy and paste take no arguments.
                Message m = Message.Create(Handle, msg, IntPtr.Zero, IntPtr.Zero);
                WndProc(ref m);
            }
        }

        private class TypingNumericEdit : NumericEdit
        {
            public void Type(string keys)
            {
                foreach (char key in keys)
                {
                    KeyPressEventArgs e = new KeyPressEventArgs(key);
                    OnKeyPress(e);
                    // OnKeyPress only filters here: a key left unhandled is treated as accepted
                    // and replaces the selection, standing in for the native text box; for
                    // "12a.5x", 'a' and 'x' come back handled and are dropped.
                    if (!e.Handled)
                    {
                        SelectedText = key.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Sends a down and an up at the same point, which is what the box's button counts as one
        /// click.
        /// </summary>
        private class ClickableBox : NumericEditBox
        {
            public void ClickAt(int x, int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        private class TestCombo : ComboBase
        {
            public TextBox Editor { get { return EditControl; } }
            public bool Key(Keys keys) { return ProcessDialogKey(keys); }
            /// <summary>
            /// The point is 3 pixels in from the right edge at half height, where the drop-down
            /// button is pressed.
            /// </summary>
            public void PressButton() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, Width - 3, Height / 2, 0)); }
        }

        private static void InCulture(string name, Action action)
        {
            // The finally block restores the saved culture even when the action throws, so a
            // failing assertion cannot leave en-US in place for later tests.
            CultureInfo saved = Application.CurrentCulture;
            Application.CurrentCulture = new CultureInfo(name);
            try { action(); }
            finally { Application.CurrentCulture = saved; }
        }

        [Fact]
        public void MaskShapesTypingAndRejectsWhatItForbids()
        {
            TypingMaskEdit edit = Notices.Dismissing(() => new TypingMaskEdit());
            edit.Mask = Phone;
            // With 'j' as a digit slot, 'x' is rejected, so only three digits fill the area code
            // and the rest still shows the '_' prompt.
            edit.Type("55x5");
            Assert.Equal("(555) ___-____", edit.Text);
            // The seven further digits fill the remaining slots and skip over the literals ") "
            // and "-".
            edit.Type("1234567");
            Assert.Equal("(555) 123-4567", edit.Text);
            Assert.Equal("5551234567", edit.UnmaskedText);
            Assert.True(edit.IsTextValid());
            edit.Dispose();
        }

        [Fact]
        public void FocusKeepsTheSelection()
        {
            TypingMaskEdit edit = Notices.Dismissing(() => new TypingMaskEdit());
            edit.Mask = Phone;
            edit.Type("555");
            // Selects the three area-code digits; entering the box must not move the caret or
            // reset this selection.
            edit.Select(1, 3);
            edit.EnterBox();
            Assert.Equal("(555) ___-____", edit.Text);
            Assert.Equal(1, edit.SelectionStart);
            Assert.Equal(3, edit.SelectionLength);
            edit.Dispose();
        }

        [Fact]
        public void MaskTextFitsTheMaskOrFallsBackToPlainText()
        {
            MaskEdit edit = Notices.Dismissing(() => new MaskEdit());
            edit.Mask = Phone;
            // The text assigned below fills every slot, so the '*' prompt never appears in the
            // result.
            edit.PromptChar = '*';
            edit.Text = "5551234567";
            Assert.Equal("(555) 123-4567", edit.Text);
            Assert.Equal("5551234567", edit.UnmaskedText);
            // Text that cannot fit the mask is kept as it was given rather than cleared or partly
            // masked.
            edit.Text = "not a phone";
            Assert.Equal("not a phone", edit.Text);
            edit.Dispose();
        }

        [Fact]
        public void CopyTakesTheSelectionAndPasteIsTypedThroughTheMask()
        {
            using (Form form = new Form())
            {
                TypingMaskEdit edit = Notices.Dismissing(() => new TypingMaskEdit());
                form.Controls.Add(edit);
                edit.Mask = Phone;
                edit.Text = "5551234567";
                // Index 6 of "(555) 123-4567" is the '1', so this selects "123".
                edit.Select(6, 3);
                edit.Send(769); // WM_COPY
                Assert.Equal("123", Clipboard.GetText());

                // Checking the text leaves the literals in what is copied.
                Assert.True(edit.IsTextValid());
                // An empty selection copies the whole text, and with the default IncludeLiterals
                // the brackets, space and dash stay in it.
                edit.Select(0, 0);
                edit.Send(769);
                Assert.Equal("(555) 123-4567", Clipboard.GetText());

                // With IncludeLiterals off, a whole-text copy gives only the digits.
                edit.IncludeLiterals = false;
                edit.Select(0, 0);
                edit.Send(769);
                Assert.Equal("5551234567", Clipboard.GetText());

                // A paste is run through the mask like typing: in "98a7" the 'a' is rejected, so
                // 9, 8 and 7 fill the first three digit slots.
                Clipboard.SetText("98a7");
                edit.Text = "";
                edit.Select(0, 0);
                edit.Send(770); // WM_PASTE
                Assert.Equal("987", edit.UnmaskedText);
            }
        }

        [Fact]
        public void NumericValueIsFormattedConvertedAndReported()
        {
            InCulture("en-US", () =>
            {
                NumericEdit edit = Notices.Dismissing(() => new NumericEdit());
                int changes = 0;
                edit.ValueChanged += delegate { changes++; };
                edit.Value = 1234.5m;
                // Assigning the same value again raises no second ValueChanged.
                edit.Value = 1234.5m;
                Assert.Equal(1, changes);
                // The default format groups thousands and shows two decimals in en-US.
                Assert.Equal("1,234.50", edit.Text);
                edit.FormatMask = NumericEditFormatMask.Currency;
                Assert.Equal("$1,234.50", edit.Text);
                // With zero decimal digits, 1234.5 is shown rounded to 1,235 once the Number
                // format is applied again.
                edit.DecimalDigits = 0;
                edit.FormatMask = NumericEditFormatMask.Number;
                Assert.Equal("1,235", edit.Text);
                // Changing ValueType converts the stored value, so 1234.5 becomes an int.
                edit.ValueType = NumericEditValueType.Int32;
                Assert.IsType<int>(edit.Value);
                edit.ValueType = NumericEditValueType.Byte; // too big for a byte: back to 0
                Assert.Equal((byte)0, edit.Value);
                edit.Dispose();
            });
        }

        [Fact]
        public void NumericTypingKeepsOnlyNumbers()
        {
            InCulture("en-US", () =>
            {
                TypingNumericEdit edit = Notices.Dismissing(() => new TypingNumericEdit());
                // SelectAll makes the typed characters replace whatever the control shows at
                // first.
                edit.SelectAll();
                edit.Type("12a.5x");
                Assert.Equal("12.5", edit.Text);
                Assert.Equal(12.5m, edit.Value);
                edit.Dispose();
            });
        }

        [Fact]
        public void NullBehaviorDecidesWhatAnEmptyValueIs()
        {
            NumericEdit edit = Notices.Dismissing(() => new NumericEdit());
            // Under the default NullBehavior a null Value is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => edit.Value = null);
            edit.NullBehavior = NumericEditNullBehavior.AllowNull;
            edit.Value = null;
            Assert.Null(edit.Value);
            Assert.Equal("", edit.Text);
            // Changing NullBehavior while the value is empty reports the empty value in the new
            // form: DBNull.Value here, then 0 under NoNulls.
            edit.NullBehavior = NumericEditNullBehavior.AllowDBNull;
            Assert.Equal(DBNull.Value, edit.Value);
            edit.NullBehavior = NumericEditNullBehavior.NoNulls;
            Assert.Equal(0m, edit.Value);
            edit.Dispose();
        }

        [Fact]
        public void NumericEditBoxForwardsItsValueAndButton()
        {
            InCulture("en-US", () =>
            {
                ClickableBox box = Notices.Dismissing(() => new ClickableBox());
                box.ValueType = NumericEditValueType.Int32;
                object reported = null;
                int clicks = 0;
                // The handler reads Value back, which is boxed as an int because ValueType is
                // Int32.
                box.ValueChanged += delegate { reported = box.Value; };
                box.ButtonClick += delegate { clicks++; };
                box.Value = 5000;
                Assert.Equal(5000, reported);
                Assert.Equal("5,000", box.Text);

                // Before ButtonType is set, a click where the button would be raises no
                // ButtonClick.
                box.ClickAt(box.Width - 3, box.Height / 2);
                Assert.Equal(0, clicks); // no button yet
                box.ButtonType = EditButtonType.SingleButton;
                box.ClickAt(box.Width - 3, box.Height / 2);
                // x = 3 is on the text side, so only the click on the button counts.
                box.ClickAt(3, box.Height / 2);
                Assert.Equal(1, clicks);
                box.Dispose();
            });
        }

        /// <summary>
        /// Press and Release are separate so that a test can end a click away from where it began.
        /// </summary>
        private class TestEditBox : NumericEditBox
        {
            public TextBox Editor { get { return EditControl; } }
            public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        [Fact]
        public void EditBoxHostsItsTextBoxAndClicksOnlyAReleasedButton()
        {
            TestEditBox box = Notices.Dismissing(() => new TestEditBox());
            box.ValueType = NumericEditValueType.Int32;
            // The box's Text and its inner TextBox's Text mirror each other in both directions.
            box.Text = "12";
            Assert.Equal("12", box.Editor.Text);
            box.Editor.Text = "34";
            Assert.Equal("34", box.Text);
            box.ReadOnly = true;
            Assert.True(box.Editor.ReadOnly);

            int clicks = 0;
            box.ButtonClick += delegate { clicks++; };
            int right = box.Width - 3, middle = box.Height / 2;
            box.Press(right, middle);
            box.Release(right, middle);
            Assert.Equal(0, clicks); // NoButton
            box.ButtonType = EditButtonType.SingleButton;
            // Once there is a button, the inner text box is narrowed so that its right edge falls
            // left of a scroll-bar-wide strip at the right.
            Assert.True(box.Editor.Right < box.Width - SystemInformation.VerticalScrollBarWidth);
            box.Press(right, middle);
            box.Release(right, middle);
            // Of the three presses, only the one that is both pressed and released on the button
            // raises ButtonClick.
            box.Press(right, middle);
            box.Release(3, middle); // released away from the button
            box.Press(3, middle);
            box.Release(right, middle); // pressed away from the button
            Assert.Equal(1, clicks);
            box.Dispose();
        }

        [Fact]
        public void ComboDropsDownAndClosesByKeyPropertyAndButton()
        {
            TestCombo combo = new TestCombo();
            // F4 is handled, so ProcessDialogKey returns true, and the list opens.
            Assert.True(combo.Key(Keys.F4));
            Assert.True(combo.DroppedDown);
            combo.DroppedDown = false;
            Assert.False(combo.DroppedDown);
            combo.PressButton();
            Assert.True(combo.DroppedDown);
            combo.DroppedDown = false;

            // While ReadOnly, the list stays closed after DroppedDown is set and the button is
            // pressed, and F4 is not handled.
            combo.ReadOnly = true;
            combo.DroppedDown = true;
            combo.PressButton();
            Assert.False(combo.DroppedDown);
            Assert.False(combo.Key(Keys.F4));
            combo.ReadOnly = false;

            Assert.NotNull(combo.Editor);
            // DropDownList has no text editor, so EditControl turns null, yet the button still
            // opens the list.
            combo.ComboStyle = ComboStyle.DropDownList;
            Assert.Null(combo.Editor);
            combo.PressButton();
            Assert.True(combo.DroppedDown);
            // A ComboStyle value outside the enum is refused with InvalidEnumArgumentException.
            Assert.Throws<InvalidEnumArgumentException>(() => combo.ComboStyle = (ComboStyle)7);
            combo.Dispose();
        }

        // Internal parts of the grid reached the way the grid reaches them: by their real mouse and key handlers.
        private static object Call(object target, string method, params object[] args)
        {
            // Scans the public and non-public instance methods of the runtime type and takes the
            // first one whose name and parameter count match and whose every non-null argument is
            // an instance of its parameter type; a null argument matches any parameter, and
            // overloads are picked in GetMethods order, not by best fit.
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (m.Name == method && m.GetParameters().Length == args.Length
                    && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                {
                    // Value-type arguments travel boxed, and a void method gives back null.
                    return m.Invoke(target, args);
                }
            }
            // No matching method throws MissingMethodException carrying the method name.
            throw new MissingMethodException(method);
        }

        private static object Field(object target, string name)
        {
            // Looks only at non-public instance fields visible on the runtime type itself.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Press(Control control, Rectangle r)
        {
            // The point lies 2 pixels inside the rectangle's top-left corner, and the same event
            // args serve for both down and up.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, r.X + 2, r.Y + 2, 0);
            Call(control, "OnMouseDown", e);
            Call(control, "OnMouseUp", e);
        }

        [Fact]
        public void RecordNavigatorButtonsMoveTheGrid()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            for (int i = 0; i < 6; i++)
                table.Rows.Add("R" + i);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(480, 300);
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.RecordNavigator = true;
            // The grid and then its navigator are drawn once before the buttons array is read, so
            // the rectangles come from a drawn layout.
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            Control navigator = grid.Controls.Cast<Control>().Single(c => c.GetType().Name == "NavigatorCtrl");
            using (Bitmap bitmap = new Bitmap(navigator.Width, navigator.Height))
                navigator.DrawToBitmap(bitmap, new Rectangle(0, 0, navigator.Width, navigator.Height));
            Array buttons = (Array)Field(navigator, "buttons");
            // Reads the public ButtonRectangle field of button i.
            Func<int, Rectangle> bounds = i => (Rectangle)buttons.GetValue(i).GetType().GetField("ButtonRectangle").GetValue(buttons.GetValue(i));
            // Traced over six rows: button 3 goes to the last row (5), button 1 goes back one (4),
            // button 0 goes to the first (0), and button 2 goes on one (1).
            Press(navigator, bounds(3));
            Assert.Equal(5, grid.Row);
            Press(navigator, bounds(1));
            Assert.Equal(4, grid.Row);
            Press(navigator, bounds(0));
            Assert.Equal(0, grid.Row);
            Press(navigator, bounds(2));
            Assert.Equal(1, grid.Row);
            grid.Dispose();
        }

        // A shown grid over eight products with the navigator on from the start, and its navigator.
        private static Control ShownNavigator(out GridEX grid)
        {
            // Unlike the test above, RecordNavigator is turned on before binding; the form is left
            // open and each caller closes it through FindForm.
            grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(600, 300);
            grid.RecordNavigator = true;
            grid.SetDataBinding(GridData.Products(8), "");
            grid.RetrieveStructure();
            Form form = new Form();
            form.Controls.Add(grid);
            form.Show();
            // DoEvents lets the shown form handle its pending messages before the navigator is
            // looked up.
            Application.DoEvents();
            return grid.Controls.Cast<Control>().Single(c => c.GetType().Name == "NavigatorCtrl");
        }

        [Fact]
        public void TheNavigatorHoldsItsButtonsOnFirstShowAndItsLastButtonMoves()
        {
            Control navigator = ShownNavigator(out GridEX grid);
            // After the first show, the current-position box lies wholly inside the navigator's
            // client area.
            Assert.True(navigator.ClientRectangle.Contains((Rectangle)Field(navigator, "currentPositionRectangle")));
            // A click where Last shows goes to the window under it there.
            object last = ((Array)Field(navigator, "buttons")).GetValue(3);
            Rectangle r = (Rectangle)last.GetType().GetField("ButtonRectangle").GetValue(last);
            // The centre of the Last button is turned into grid coordinates by adding the
            // navigator's location.
            Point p = new Point(navigator.Left + r.X + r.Width / 2, navigator.Top + r.Y + r.Height / 2);
            // The click goes to the child under that point, or to the grid itself when none is
            // there.
            Control under = grid.GetChildAtPoint(p) ?? grid;
            // Grid coordinates are mapped through the screen into the client coordinates of that
            // window.
            p = under.PointToClient(grid.PointToScreen(p));
            foreach (int message in new[] { 0x201, 0x202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP
                Call(under, "WndProc", Message.Create(under.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)(p.Y << 16 | p.X)));
            Assert.Equal(7, grid.Row);
            grid.FindForm().Close();
        }

        [Fact]
        public void TheNavigatorMovesToATypedPositionAndReportsABadOne()
        {
            // The navigator's only TextBox is where a position is typed.
            TextBox box = ShownNavigator(out GridEX grid).Controls.OfType<TextBox>().Single();
            int errors = 0;
            // Each reported error is counted, and the message box is turned off.
            grid.Error += (s, e) => { errors++; e.DisplayErrorMessage = false; };
            // The typed position counts from 1, so "5" selects row 4; "99" is past the eight rows,
            // so it raises one Error and leaves row 4 current.
            foreach (string typed in new[] { "5", "99" })
            {
                box.Focus();
                box.SelectAll();
                foreach (char c in typed)
                    GridData.Send(box, 0x102, (Keys)c); // WM_CHAR
                GridData.Press(box, Keys.Return);
            }
            Assert.Equal(4, grid.Row);
            Assert.Equal(1, errors);
            grid.FindForm().Close();
        }

        [Fact]
        public void CalendarDropDownPicksDaysMonthsAndToday()
        {
            InCulture("en-US", () =>
            {
                Type comboType = typeof(EditBase).Assembly.GetType("Janus.Windows.GridEX.EditControls.Calendar.CalendarEditor");
                // The editor type is found by name, and CreateInstance with true allows a
                // non-public constructor.
                Control combo = (Control)Activator.CreateInstance(comboType, true);
                using (Form form = new Form())
                {
                    form.Controls.Add(combo);
                    Call(combo, "SetColorScheme", new ControlStyle());
                    comboType.GetProperty("FormatString").SetValue(combo, "d", null);
                    Call(combo, "LoadValue", new DateTime(2026, 4, 15));
                    comboType.GetProperty("ShortDayOfWeekFormat").SetValue(combo, "Today", null);
                    // DroppedDown is non-public here, so it is set through reflection.
                    comboType.GetProperty("DroppedDown", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(combo, true, null);
                    Control calendar = (Control)Call(combo, "GetDropControl");
                    Assert.True(calendar.Visible);

                    // The first panel shows April 2026 from the Sunday before the 1st; a click picks the 20th.
                    object month = ((Array)Field(calendar, "months")).GetValue(0, 0);
                    Assert.Equal(new DateTime(2026, 3, 29), Call(Call(month, "GetDay", 0, 0), "get_Date"));
                    object day = Call(month, "GetDay", new DateTime(2026, 4, 20));
                    // The click lands 2 pixels inside the bounds of the 20th.
                    Call(calendar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, ((Rectangle)Call(day, "get_Bounds")).X + 2, ((Rectangle)Call(day, "get_Bounds")).Y + 2, 0));
                    Call(calendar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, ((Rectangle)Call(day, "get_Bounds")).X + 2, ((Rectangle)Call(day, "get_Bounds")).Y + 2, 0));
                    Assert.Equal(new DateTime(2026, 4, 20), comboType.GetProperty("SelectedDate").GetValue(combo, null));
                    // Picking a day closes the drop-down and shows the date with format "d", which
                    // is month/day/year in en-US.
                    Assert.Equal("4/20/2026", combo.Text);
                    Assert.False(calendar.Visible);

                    // Keys move the day and the month; the scroll arrow turns the month; Today picks today.
                    comboType.GetProperty("DroppedDown", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(combo, true, null);
                    // Right moves one day and PageDown one month, so the 20th becomes the 21st of
                    // the next month.
                    Call(calendar, "ProcessDialogKey", Keys.Right);
                    Call(calendar, "ProcessDialogKey", Keys.PageDown);
                    Assert.Equal(new DateTime(2026, 5, 21), Call(calendar, "GetValue"));
                    Rectangle[] arrows = (Rectangle[])Field(calendar, "scrollButtons");
                    // The second scroll arrow moves the first shown month forward by one.
                    Press(calendar, arrows[1]);
                    Assert.Equal(new DateTime(2026, 6, 1), Call(calendar, "GetFirstMonth"));
                    object today = Field(calendar, "todayButton");
                    // Today's button keeps its rectangle in a non-public Bounds field.
                    Press(calendar, (Rectangle)today.GetType().GetField("Bounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(today));
                    Assert.Equal(DateTime.Today, comboType.GetProperty("SelectedDate").GetValue(combo, null));
                }
            });
        }

        [Fact]
        public void TheGridAndEachEditControlRunTheLicenceCheckAndShowTheTrialNotice()
        {
            // The provider type is found by name and handed to Notices.Rearm.
            Type provider = typeof(MaskEdit).Assembly.GetType("Janus.Windows.GridEX.GridEXLicenseProvider");
            Func<Control>[] makers = { () => new Janus.Windows.GridEX.GridEX(), () => new MaskEdit(), () => new NumericEdit(), () => new NumericEditBox() };
            foreach (Func<Control> make in makers)
            {
                // The notice shows once per process: let it show again for each control.
                Notices.Rearm(provider);
                Control control = make();
                // Exactly one open form must come from the controls' assembly, and its one Label
                // must name the control type.
                Form notice = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Assembly == typeof(MaskEdit).Assembly);
                Assert.Contains(control.GetType().Name, notice.Controls.OfType<Label>().Single().Text);
                notice.Close();
                control.Dispose();
            }
        }
    }
}
