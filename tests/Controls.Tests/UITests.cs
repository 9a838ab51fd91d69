using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;
using Janus.Windows.EditControls;
using Janus.Windows.UI;
using Janus.Windows.UI.Tab;
using Xunit;

namespace Controls.Tests
{
    public class UITests
    {
        /// <summary>
        /// Calls OnPaint directly to render into an off-screen bitmap, so no window or message loop
        /// is needed.
        /// </summary>
        private class Bar : UIProgressBar
        {
            public new Bitmap Paint()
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
            /// <summary>
            /// Click sends enter, press and release at one point, as a real left click would.
            /// Release presses at (5, 5) but lets go at the given point.
            /// </summary>
            public new void Click(int x, int y)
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
                // Arrow keys come through ProcessDialogKey, so they are tested without a form
                // having focus.
                return ProcessDialogKey(key);
            }

            public new Bitmap Paint()
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Colours are compared by ARGB because Color equality also compares names, and a pixel
        /// read back never equals the named SystemColors.Highlight.
        /// </summary>
        private static bool IsHighlight(Color color)
        {
            return color.ToArgb() == SystemColors.Highlight.ToArgb();
        }

        [Fact]
        public void ProgressBarFillsFromMinimumAndShowsThePercentage()
        {
            Bar bar = Notices.Dismissing(() => new Bar());
            // A range of 100 with Value 100 is 50%, so on 208 pixels the fill ends near x = 104.
            // The pixels at x = 50 and x = 160 lie well either side of that edge.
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
            // Going from 100 to 50 must raise ValueChanged exactly once.
            bar.Value = 50;
            Assert.Equal(1, changes);
            using (Bitmap empty = bar.Paint())
            {
                // At the minimum there is no bar, only the "0%" text in the middle.
                Assert.False(IsHighlight(empty.GetPixel(50, 15)));
                // At the minimum nothing is filled at (180, 10), so that pixel serves as the
                // background. Any other colour in the band 80..129 × 3..16 counts as text.
                int background = empty.GetPixel(180, 10).ToArgb();
                bool text = false;
                for (int x = 80; x < 130; x++)
                    for (int y = 3; y < 17; y++)
                        text |= empty.GetPixel(x, y).ToArgb() != background;
                Assert.True(text);
            }
            // 151 is one past Maximum. Assert.Throws needs exactly System.Exception, not a derived
            // type.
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
            // The three buttons form one group because the panel is their common parent.
            panel.Controls.AddRange(new Control[] { first, second, third });
            first.Checked = true;
            string changes = "";
            // Handlers are attached after the first check, so only the click is recorded.
            // "1False2True" also fixes the order: the old button is unchecked before the new one
            // is checked.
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
            // AccessibleStates is a flags enum, so Checked is tested by masking.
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

            // Setting BindableValue on any button of the group checks the button whose
            // CheckedValue matches. Reading it from red then gives "blue".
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
                // The thresholds are loose, so exact gradient blending does not matter. Only the
                // left end must lean red and the right end blue.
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
            // The writer leaves the stream at its end, so it is rewound before reading.
            stream.Position = 0;
            UIFormatStyle loaded = new UIFormatStyle();
            JanusLayoutReader.FromStream(stream).DeserializeObject("Style", loaded);

            Assert.Equal(Color.Green.ToArgb(), loaded.ForeColor.ToArgb());
            Assert.Equal(8.25f, loaded.FontSize);
            Assert.Equal(TriState.True, loaded.FontBold);
            Assert.Equal(128, loaded.Alpha);
            Assert.Equal(AlphaMode.UseAlpha, loaded.BackColorAlphaMode);
            // BackColor was never set, so it must come back Empty rather than as some default.
            Assert.Equal(Color.Empty, loaded.BackColor);
        }

        [Fact]
        public void LicenceCheckGivesATrialLicenceAndItsNotice()
        {
            License license = Notices.Dismissing(() => LicenseManager.Validate(typeof(UIProgressBar), this));
            Assert.NotNull(license);
            Assert.Equal("", license.LicenseKey);
        }

        private class Picker : UIColorPicker
        {
            /// <summary>
            /// Move sends no button, so only the hover changes. Click moves there first and then
            /// presses and releases, as a real pointer would.
            /// </summary>
            public new void Move(Point p)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            }

            public new void Click(Point p)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }

            public new Bitmap Paint()
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The background is painted first, as a window would. The check around a cell
                    // later relies on that background colour.
                    OnPaintBackground(new PaintEventArgs(g, ClientRectangle));
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        // The centre of the cell of a colour, found on the painted palette.
        private static Point Find(Bitmap bitmap, Color color)
        {
            // The rows are scanned from the top, so the first hit is the top-left pixel of the
            // swatch. A swatch starting at (x, y) is clicked at (x + 3, y + 3). An absent colour
            // throws, which fails the test.
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                        return new Point(x + 3, y + 3);
            throw new InvalidOperationException("colour not drawn");
        }

        [Fact]
        public void ColorPickerSelectsTheClickedColour()
        {
            Picker picker = Notices.Dismissing(() => new Picker());
            Point teal;
            using (Bitmap palette = picker.Paint())
            {
                // The palette sizes itself to its eight columns of entries.
                Assert.True(picker.Width > 8 * 12);
                teal = Find(palette, Color.Teal);
            }
            Assert.Equal(Color.Black, picker.SelectedColor);
            string changes = "";
            picker.SelectedColorChanged += delegate { changes += picker.SelectedColor.Name + ";"; };

            picker.Click(teal);
            Assert.Equal(Color.Teal.ToArgb(), picker.SelectedColor.ToArgb());
            Assert.Equal("Teal;", changes);
            UIColorEntry entry = picker.GetColorEntryAt(teal);
            Assert.Equal("Teal", entry.ColorName);
            // Indexing ColorEntries by a Color must give the same entry object that hit-testing
            // returns.
            Assert.Same(entry, picker.ColorEntries[Color.Teal]);

            // The Automatic button gives back the automatic colour and unmarks the selected entry.
            Point red = Find(picker.Paint(), Color.Red);
            picker.SelectedColor = Color.Red;
            int automaticClicks = 0;
            picker.AutomaticButtonClick += delegate { automaticClicks++; };
            picker.Move(new Point(1, 1));
            // The test treats the top middle of the picker as the Automatic button. The automatic
            // colour here is Black, the same as the initial selection.
            picker.Click(new Point(picker.Width / 2, 8));
            Assert.Equal(1, automaticClicks);
            Assert.Equal(Color.Black, picker.SelectedColor);
            using (Bitmap after = picker.Paint())
            {
                // The click point is 3 pixels inside the swatch corner, so 5 pixels up and left is
                // 2 pixels outside the red swatch. That spot shows plain background once red is no
                // longer marked.
                Color around = after.GetPixel(red.X - 5, red.Y - 5);
                Assert.Equal(picker.BackColor.ToArgb(), around.ToArgb());
            }

            picker.ColorEntries.Add(Color.Coral);
            picker.Columns = 4;
            picker.Paint().Dispose();
            // 41 entries means 40 before Coral was added. At 4 columns that needs 11 rows (41 / 4
            // rounded up), so the picker ends up taller than wide.
            Assert.Equal(41, picker.ColorEntries.Count);
            Assert.True(picker.Height > picker.Width);
        }

        private class Tabs : UITab
        {
            public new void Click(UITabPage page)
            {
                // The tab's screen bounds come from its accessible child and are converted to
                // client coordinates. The click lands 8 pixels in from the right edge, at
                // mid-height.
                Rectangle bounds = RectangleToClient(AccessibilityObject.GetChild(page.Index).Bounds);
                Click(new Point(bounds.Right - 8, bounds.Y + bounds.Height / 2));
            }

            public new void Click(Point p)
            {
                // A press alone is enough for the strip to act, so no release is sent.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }

            public bool Key(Keys keys)
            {
                // ProcessCmdKey takes the keys separately, so an empty Message is enough.
                Message message = new Message();
                return ProcessCmdKey(ref message, keys);
            }
        }

        private class Page : UITabPage
        {
            public Page(string text) : base(text)
            {
            }

            public new Bitmap Paint()
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    OnPaintBackground(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        private static Tabs MakeTabs(int count)
        {
            Tabs tabs = Notices.Dismissing(() => new Tabs());
            tabs.Size = new Size(300, 200);
            for (int i = 0; i < count; i++)
                tabs.TabPages.Add(new Page("Page " + i));
            return tabs;
        }

        [Fact]
        public void TabPagesShowTheirTabsAndHostControls()
        {
            Tabs tabs = MakeTabs(3);
            Button button = new Button();
            tabs.TabPages[1].Controls.Add(button);
            Assert.Equal(3, tabs.AccessibilityObject.GetChildCount());
            Assert.Same(tabs.TabPages[0], tabs.SelectedTab);
            Assert.True(tabs.TabPages[0].Visible);
            Assert.False(tabs.TabPages[1].Visible);

            tabs.SelectedTab = tabs.TabPages[1];
            Assert.True(tabs.TabPages[1].Visible);
            Assert.Same(tabs.TabPages[1], button.Parent);
            // A selected page is 2 pixels narrower than the tab control's client area.
            Assert.Equal(tabs.ClientSize.Width - 2, tabs.TabPages[1].Width);

            UITabPage removed = tabs.TabPages[1];
            tabs.TabPages.Remove(removed);
            Assert.Equal(2, tabs.AccessibilityObject.GetChildCount());
            Assert.False(tabs.Controls.Contains(removed));
            // Removing the selected page 1 selects the page that now sits at index 1, formerly
            // "Page 2".
            Assert.Same(tabs.TabPages[1], tabs.SelectedTab);
            Assert.Equal("Page 2", tabs.SelectedTab.Text);
        }

        [Fact]
        public void ClicksKeysAndHidingSelectPages()
        {
            Tabs tabs = MakeTabs(3);
            string events = "";
            // The handler refuses Page 2 only while events is shorter than 30 characters. Filling
            // events with 30 characters turns the refusal off.
            tabs.Selecting += delegate(object sender, TabCancelEventArgs e) { events += "?" + (e.Page == null ? "none" : e.Page.Text) + ";"; e.Cancel = e.Page != null && e.Page.Index == 2 && events.Length < 30; };
            tabs.SelectedTabChanged += delegate(object sender, TabEventArgs e) { events += (e.Page == null ? "none" : e.Page.Text) + ";"; };

            tabs.Click(tabs.TabPages[1]);
            Assert.Same(tabs.TabPages[1], tabs.SelectedTab);
            Assert.Equal("?Page 1;Page 1;", events);

            // Ctrl+Tab goes to the next page; the Selecting handler refuses it once.
            events = "";
            // Ctrl+Tab is reported as handled even when the Selecting handler cancels it.
            Assert.True(tabs.Key(Keys.Control | Keys.Tab));
            Assert.Same(tabs.TabPages[1], tabs.SelectedTab);
            Assert.Equal("?Page 2;", events);
            events = new string('x', 30);
            // The refusal is off here, and in any case Ctrl+Shift+Tab from page 1 goes back to
            // page 0.
            tabs.Key(Keys.Control | Keys.Shift | Keys.Tab);
            Assert.Same(tabs.TabPages[0], tabs.SelectedTab);

            // Hiding the selected page selects the next visible one, and its tab goes.
            tabs.SelectedTab = tabs.TabPages[1];
            tabs.TabPages[1].TabVisible = false;
            Assert.Same(tabs.TabPages[2], tabs.SelectedTab);
            // Hiding the last visible page wraps the selection to the first one. Once no tab is
            // visible, the selection becomes null.
            tabs.TabPages[2].TabVisible = false;
            Assert.Same(tabs.TabPages[0], tabs.SelectedTab);
            tabs.TabPages[0].TabVisible = false;
            Assert.Null(tabs.SelectedTab);
        }

        [Fact]
        public void CloseAndScrollButtonsWork()
        {
            Tabs tabs = MakeTabs(8);
            tabs.ShowCloseButton = true;
            UITabPage first = tabs.TabPages[0];
            int closing = 0;
            // Only the first close is cancelled, so the same click works the second time.
            tabs.ClosingTab += delegate(object sender, TabCancelEventArgs e) { closing++; e.Cancel = closing == 1; };

            // The close button is the last button of the strip.
            Point close = new Point(tabs.Width - 10, 10);
            tabs.Click(close);
            Assert.Same(first, tabs.SelectedTab);
            tabs.Click(close);
            Assert.Equal(7, tabs.TabPages.Count);
            Assert.Null(first.TabControl);
            first.AllowClose = true;

            // Eight tabs do not fit: the forward scroll button brings the later ones into view.
            tabs.SelectedTab.AllowClose = false;
            tabs.Click(close);
            Assert.Equal(7, tabs.TabPages.Count);
            AccessibleObject second = tabs.AccessibilityObject.GetChild(1);
            int before = second.Bounds.X;
            // On a 300-wide control the close button is at x = 290. The forward scroll button is
            // at x = 273 (15 wide, 2 apart) and the back button at x = 258.
            tabs.Click(new Point(tabs.Width - 10 - 15 - 2, 10));
            Assert.True(second.Bounds.X < before);
            tabs.Click(new Point(tabs.Width - 10 - 15 - 2 - 15, 10));
            Assert.Equal(before, second.Bounds.X);
        }

        [Fact]
        public void StripAlignmentAndFormatStylesTakeEffect()
        {
            Tabs tabs = MakeTabs(2);
            Page page = (Page)tabs.TabPages[0];
            // With the strip on top the page sits below it. On the left the page starts to its
            // right at the top. At the bottom the page starts at the top and ends above the strip.
            Assert.True(page.Top > 10);
            tabs.TabStripAlignment = TabStripAlignment.Left;
            Assert.True(page.Left > 10 && page.Top < 3);
            tabs.TabStripAlignment = TabStripAlignment.Bottom;
            Assert.True(page.Top < 3 && page.Bottom < tabs.Height - 10);

            tabs.PanelFormatStyle.BackColor = Color.Red;
            using (Bitmap red = page.Paint())
            {
                // The control's PanelFormatStyle applies to a page that has no colour of its own.
                Assert.Equal(Color.Red.ToArgb(), red.GetPixel(10, 10).ToArgb());
            }
            // The page's own PanelFormatStyle then takes over from the control's.
            page.PanelFormatStyle.BackColor = Color.Blue;
            tabs.VisualStyle = TabVisualStyle.Office2003;
            using (Bitmap office = page.Paint())
            {
                // Office 2003 pages fade from the colour toward the window colour, away from the strip.
                Color near = office.GetPixel(10, page.Height - 3);
                Color far = office.GetPixel(10, 2);
                Assert.True(near.B > 200 && near.R < 60);
                Assert.True(far.R > near.R);
            }
        }

        [Fact]
        public void TabAccessibleObjectsNameAndSelectTheirPages()
        {
            Tabs tabs = MakeTabs(2);
            tabs.TabPages[1].Text = "Second";
            AccessibleObject tab = tabs.AccessibilityObject.GetChild(1);
            Assert.Equal(AccessibleRole.PageTabList, tabs.AccessibilityObject.Role);
            Assert.Equal(AccessibleRole.PageTab, tab.Role);
            Assert.Equal("Second", tab.Name);
            tab.DoDefaultAction();
            Assert.Same(tabs.TabPages[1], tabs.SelectedTab);
        }

        [Fact]
        public void TabPageWithAToolTipRoundTripsThroughALayout()
        {
            UITabPage page = new UITabPage("Notes");
            page.ToolTipText = "Your notes";
            page.AllowClose = false;
            MemoryStream stream = new MemoryStream();
            new JanusLayoutWriter(new PropertyValue("Page", page), true).FillStream(stream);
            stream.Position = 0;
            UITabPage loaded = new UITabPage();
            JanusLayoutReader.FromStream(stream).DeserializeObject("Page", loaded);
            Assert.Equal("Notes", loaded.Text);
            Assert.Equal("Your notes", loaded.ToolTipText);
            Assert.False(loaded.AllowClose);
        }
    }
}
