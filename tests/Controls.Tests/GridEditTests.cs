using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace Controls.Tests
{
    public class GridEditTests
    {
        // Masks use the mask characters as the hidden-string stand-ins give them: 'j' is a required digit.
        private const string Phone = "(jjj) jjj-jjjj";

        private class TypingMaskEdit : MaskEdit
        {
            public void Type(string keys)
            {
                foreach (char key in keys)
                {
                    OnKeyPress(new KeyPressEventArgs(key));
                }
            }

            public void Enter() { OnGotFocus(EventArgs.Empty); }

            public void Send(int msg)
            {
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
                    if (!e.Handled)
                    {
                        SelectedText = key.ToString();
                    }
                }
            }
        }

        private class ClickableBox : NumericEditBox
        {
            public void Click(int x, int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        private class TestCombo : ComboBase
        {
            public TextBox Editor { get { return EditControl; } }
            public bool Key(Keys keys) { return ProcessDialogKey(keys); }
            public void PressButton() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, Width - 3, Height / 2, 0)); }
        }

        private static void InCulture(string name, Action action)
        {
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
            edit.Type("55x5");
            Assert.Equal("(555) ___-____", edit.Text);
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
            edit.Select(1, 3);
            edit.Enter();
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
            edit.PromptChar = '*';
            edit.Text = "5551234567";
            Assert.Equal("(555) 123-4567", edit.Text);
            Assert.Equal("5551234567", edit.UnmaskedText);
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
                edit.Select(6, 3);
                edit.Send(769); // WM_COPY
                Assert.Equal("123", Clipboard.GetText());

                edit.IncludeLiterals = false;
                edit.Select(0, 0);
                edit.Send(769);
                Assert.Equal("5551234567", Clipboard.GetText());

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
                edit.Value = 1234.5m;
                Assert.Equal(1, changes);
                Assert.Equal("1,234.50", edit.Text);
                edit.FormatMask = NumericEditFormatMask.Currency;
                Assert.Equal("$1,234.50", edit.Text);
                edit.DecimalDigits = 0;
                edit.FormatMask = NumericEditFormatMask.Number;
                Assert.Equal("1,235", edit.Text);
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
            Assert.Throws<ArgumentNullException>(() => edit.Value = null);
            edit.NullBehavior = NumericEditNullBehavior.AllowNull;
            edit.Value = null;
            Assert.Null(edit.Value);
            Assert.Equal("", edit.Text);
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
                box.ValueChanged += delegate { reported = box.Value; };
                box.ButtonClick += delegate { clicks++; };
                box.Value = 5000;
                Assert.Equal(5000, reported);
                Assert.Equal("5,000", box.Text);

                box.Click(box.Width - 3, box.Height / 2);
                Assert.Equal(0, clicks); // no button yet
                box.ButtonType = EditButtonType.SingleButton;
                box.Click(box.Width - 3, box.Height / 2);
                box.Click(3, box.Height / 2);
                Assert.Equal(1, clicks);
                box.Dispose();
            });
        }

        [LicenseProvider(typeof(Janus.Windows.GridEX.GridEXLicenseProvider))]
        private class TestEditBox : EditBase
        {
            public TestEditBox(bool checkLicense) { if (checkLicense) ValidateLicense(); }
            public TextBox Editor { get { return EditControl; } }
            public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Release(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        }

        [Fact]
        public void EditBoxHostsItsTextBoxAndClicksOnlyAReleasedButton()
        {
            TestEditBox box = new TestEditBox(false);
            box.Text = "abc";
            Assert.Equal("abc", box.Editor.Text);
            box.Editor.Text = "typed";
            Assert.Equal("typed", box.Text);
            box.ReadOnly = true;
            Assert.True(box.Editor.ReadOnly);

            int clicks = 0;
            box.ButtonClick += delegate { clicks++; };
            int right = box.Width - 3, middle = box.Height / 2;
            box.Press(right, middle);
            box.Release(right, middle);
            Assert.Equal(0, clicks); // NoButton
            box.ButtonType = EditButtonType.SingleButton;
            Assert.True(box.Editor.Right < box.Width - SystemInformation.VerticalScrollBarWidth);
            box.Press(right, middle);
            box.Release(right, middle);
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
            Assert.True(combo.Key(Keys.F4));
            Assert.True(combo.DroppedDown);
            combo.DroppedDown = false;
            Assert.False(combo.DroppedDown);
            combo.PressButton();
            Assert.True(combo.DroppedDown);
            combo.DroppedDown = false;

            combo.ReadOnly = true;
            combo.DroppedDown = true;
            combo.PressButton();
            Assert.False(combo.DroppedDown);
            Assert.False(combo.Key(Keys.F4));
            combo.ReadOnly = false;

            Assert.NotNull(combo.Editor);
            combo.ComboStyle = ComboStyle.DropDownList;
            Assert.Null(combo.Editor);
            combo.PressButton();
            Assert.True(combo.DroppedDown);
            Assert.Throws<InvalidEnumArgumentException>(() => combo.ComboStyle = (ComboStyle)7);
            combo.Dispose();
        }

        [Fact]
        public void EachEditControlRunsTheLicenceCheckAndShowsTheTrialNotice()
        {
            Type provider = typeof(MaskEdit).Assembly.GetType("Janus.Windows.GridEX.GridEXLicenseProvider");
            Func<Control>[] makers = { () => new MaskEdit(), () => new NumericEdit(), () => new NumericEditBox(), () => new TestEditBox(true) };
            foreach (Func<Control> make in makers)
            {
                // The notice shows once per process: let it show again for each control.
                provider.GetField("hasWarned", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                Control control = make();
                Form notice = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Assembly == typeof(MaskEdit).Assembly);
                Assert.Contains(control.GetType().Name, notice.Controls.OfType<Label>().Single().Text);
                notice.Close();
                control.Dispose();
            }
        }
    }
}
