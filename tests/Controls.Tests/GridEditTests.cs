using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace Controls.Tests
{
    public class GridEditTests
    {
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
        public void EditBoxRunsTheGridLicenceCheckAndShowsTheTrialNotice()
        {
            Type provider = typeof(EditBase).Assembly.GetType("Janus.Windows.GridEX.GridEXLicenseProvider");
            // The notice shows once per process: let it show again for this check.
            provider.GetField("hasWarned", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Control control = new TestEditBox(true);
            Form notice = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Assembly == typeof(EditBase).Assembly);
            Assert.Contains("TestEditBox", notice.Controls.OfType<Label>().Single().Text);
            notice.Close();
            control.Dispose();
        }
    }
}
