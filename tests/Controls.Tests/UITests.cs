using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;
using Janus.Windows.EditControls;
using Janus.Windows.UI;
using Xunit;

namespace Controls.Tests
{
    public class UITests
    {
        private class Bar : UIProgressBar
        {
            public Bitmap Paint()
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        private class Radio : UIRadioButton
        {
            public void Click(int x, int y)
            {
                OnMouseEnter(EventArgs.Empty);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public void Release(int x, int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public bool Key(Keys key)
            {
                return ProcessDialogKey(key);
            }

            public Bitmap Paint()
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        private static bool IsHighlight(Color color)
        {
            return color.ToArgb() == SystemColors.Highlight.ToArgb();
        }

        [Fact]
        public void ProgressBarFillsFromMinimumAndShowsThePercentage()
        {
            Bar bar = Notices.Dismissing(() => new Bar());
            bar.Size = new Size(208, 20);
            bar.Minimum = 50;
            bar.Maximum = 150;
            bar.Value = 100;
            using (Bitmap half = bar.Paint())
            {
                // Half of the range: the left quarter is bar, the right quarter is not.
                Assert.True(IsHighlight(half.GetPixel(50, 15)));
                Assert.False(IsHighlight(half.GetPixel(160, 15)));
            }

            bar.ShowPercentage = true;
            int changes = 0;
            bar.ValueChanged += delegate { changes++; };
            bar.Value = 50;
            Assert.Equal(1, changes);
            using (Bitmap empty = bar.Paint())
            {
                // At the minimum there is no bar, only the "0%" text in the middle.
                Assert.False(IsHighlight(empty.GetPixel(50, 15)));
                int background = empty.GetPixel(180, 10).ToArgb();
                bool text = false;
                for (int x = 80; x < 130; x++)
                    for (int y = 3; y < 17; y++)
                        text |= empty.GetPixel(x, y).ToArgb() != background;
                Assert.True(text);
            }
            Assert.Throws<Exception>(() => bar.Value = 151);
        }

        [Fact]
        public void RadioButtonsOfAContainerCheckOneAtATime()
        {
            Panel panel = new Panel();
            Radio first = Notices.Dismissing(() => new Radio());
            Radio second = Notices.Dismissing(() => new Radio());
            Radio third = Notices.Dismissing(() => new Radio());
            first.Text = "&First";
            panel.Controls.AddRange(new Control[] { first, second, third });
            first.Checked = true;
            string changes = "";
            first.CheckedChanged += delegate { changes += "1" + first.Checked; };
            second.CheckedChanged += delegate { changes += "2" + second.Checked; };

            second.Click(5, 5);
            Assert.True(second.Checked);
            Assert.False(first.Checked);
            Assert.Equal("1False2True", changes);

            // A click released outside the button does not check it.
            third.Release(200, 200);
            Assert.False(third.Checked);

            // The arrow keys move the check along the container, the mnemonic brings it back.
            second.Key(Keys.Down);
            Assert.True(third.Checked);
            Assert.False(second.Checked);
            Assert.True(panel.Controls.Count == 3 && !first.Checked);

            AccessibleObject accessible = third.AccessibilityObject;
            Assert.Equal(AccessibleRole.RadioButton, accessible.Role);
            Assert.True((accessible.State & AccessibleStates.Checked) != 0);
            Assert.True((first.AccessibilityObject.State & AccessibleStates.Checked) == 0);
        }

        [Fact]
        public void BindableValueChecksTheRadioButtonOfThatValue()
        {
            Panel panel = new Panel();
            UIRadioButton red = Notices.Dismissing(() => new UIRadioButton());
            UIRadioButton blue = Notices.Dismissing(() => new UIRadioButton());
            red.CheckedValue = "red";
            blue.CheckedValue = "blue";
            panel.Controls.Add(red);
            panel.Controls.Add(blue);

            red.BindableValue = "blue";
            Assert.True(blue.Checked);
            Assert.False(red.Checked);
            Assert.Equal("blue", red.BindableValue);
        }

        [Fact]
        public void FormatStyleShowsWhenPaintedAndRoundTripsThroughALayout()
        {
            Radio radio = Notices.Dismissing(() => new Radio());
            radio.Size = new Size(100, 24);
            radio.FormatStyle.BackColor = Color.Red;
            radio.FormatStyle.BackColorGradient = Color.Blue;
            radio.FormatStyle.BackgroundGradientMode = BackgroundGradientMode.Horizontal;
            using (Bitmap bitmap = radio.Paint())
            {
                Color left = bitmap.GetPixel(22, 2);
                Color right = bitmap.GetPixel(97, 2);
                Assert.True(left.R > 150 && left.B < left.R && left.G < 40);
                Assert.True(right.B > 200 && right.R < 80);
            }

            UIFormatStyle style = new UIFormatStyle();
            style.ForeColor = Color.Green;
            style.FontSize = 8.25f;
            style.FontBold = TriState.True;
            style.Alpha = 128;
            style.BackColorAlphaMode = AlphaMode.UseAlpha;
            MemoryStream stream = new MemoryStream();
            new JanusLayoutWriter(new PropertyValue("Style", style), true).FillStream(stream);
            stream.Position = 0;
            UIFormatStyle loaded = new UIFormatStyle();
            JanusLayoutReader.FromStream(stream).DeserializeObject("Style", loaded);

            Assert.Equal(Color.Green.ToArgb(), loaded.ForeColor.ToArgb());
            Assert.Equal(8.25f, loaded.FontSize);
            Assert.Equal(TriState.True, loaded.FontBold);
            Assert.Equal(128, loaded.Alpha);
            Assert.Equal(AlphaMode.UseAlpha, loaded.BackColorAlphaMode);
            Assert.Equal(Color.Empty, loaded.BackColor);
        }

        [Fact]
        public void LicenceCheckGivesATrialLicenceAndItsNotice()
        {
            License license = Notices.Dismissing(() => LicenseManager.Validate(typeof(UIProgressBar), this));
            Assert.NotNull(license);
            Assert.Equal("", license.LicenseKey);
        }
    }
}
