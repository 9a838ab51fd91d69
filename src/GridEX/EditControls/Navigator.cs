/*
 * Implements a row navigator strip made of five owner-drawn buttons and a read-only numeric box
 * that shows the 1-based current position, painted with the control style given through
 * SetControlStyle. Setting RowCount, CurrentPosition, DisableMoveTo or Enabled runs UpdateButtons,
 * which recomputes each button's enabled state from the row count and position. Mouse handlers
 * track one hot and one pressed button index, raise the button-click handlers on press, and start
 * a timer that repeats the click while the left button is held. Pressing Return commits the box's
 * text to CurrentPosition and raises the move-to-row handlers. Properties that affect layout call
 * CalculateRectangles.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX.EditControls;

namespace Janus.Windows.GridEX.EditControls
{
    #region Navigator button event args

    /// <summary>
    /// Contains information about a navigator button clicked
    /// </summary>
    internal class NavigatorButtonEventArgs : EventArgs
    {
        /// <summary>
        /// The cast accepts any int; the navigator only passes indexes of buttons found under the
        /// mouse, which are 0 to 4.
        /// </summary>
        private readonly NavigatorButton button;

        internal NavigatorButtonEventArgs(int buttonIndex)
        {
            button = (NavigatorButton) buttonIndex;
        }

        public NavigatorButton Button
        {
            get { return button; }
        }
    }

    #endregion

    #region Navigator control implementation

    internal partial class NavigatorCtrl : Control
    {
        /// <summary>
        /// Fires the repeated click while a button is held: the first tick comes after 300 ms,
        /// later ticks every 150 ms, and StopAutoRepeat restores 300 ms for the next press.
        /// </summary>
        private Timer autoRepeatTimer = null;
        /// <summary>
        /// Shows CurrentPosition plus one, or nothing when the position is negative; it is
        /// read-only and is read back only when Return is pressed.
        /// </summary>
        private NumericEdit currentPositionBox = null;
        private EventHandler moveToRowHandler = null;
        private NavigatorButtonEventHandler buttonClickHandler = null;
        private bool enableMoveTo = false;
        private int rowCount = 0;
        /// <summary>
        /// Zero-based row position; -1 means no position, which leaves the box empty.
        /// </summary>
        private int currentPosition = -1;
        /// <summary>
        /// Index into buttons of the button under a left-button press, or -1; only one button can
        /// be pressed at a time.
        /// </summary>
        private int pressedButton = -1;
        /// <summary>
        /// Index of the button drawn as hot while hovering with no mouse button held, or -1.
        /// </summary>
        private int hotButton = -1;
        /// <summary>
        /// When true, button 4 is disabled and button 1 needs a position above zero to be enabled;
        /// see UpdateButtons.
        /// </summary>
        private bool disableMoveTo = false;
        private bool useArrowsToMove = true;
        /// <summary>
        /// Captions drawn in firstButtonRectangle and lastButtonRectangle when non-empty; changing
        /// either one recomputes the layout.
        /// </summary>
        private string firstText = Transformer.Decode("\u0008?95(>`");
        private string lastText = Transformer.Decode("5<");
        
        private Rectangle firstButtonRectangle;
        private Rectangle lastButtonRectangle;
        private Rectangle currentPositionRectangle;
        private ControlStyle controlStyle;

        /// <summary>
        /// Per-button state (Visible, Enabled, Hot, Pressed, ButtonRectangle) for the five buttons,
        /// indexed 0 to 4 by every method here.
        /// </summary>
        private BaseExpression[] buttons = new BaseExpression[5];

        public NavigatorCtrl()
        {
            autoRepeatTimer = new Timer();
            // Initial delay before the first repeat; AutoRepeatTimer_Tick shortens it after the
            // first tick.
            autoRepeatTimer.Interval = 300;
            autoRepeatTimer.Tick += new EventHandler(AutoRepeatTimer_Tick);

            this.BackColor = System.Drawing.SystemColors.Control;

            currentPositionBox = new NumericEdit(false);

            currentPositionBox.SetReadOnly(true);
            currentPositionBox.SetAllowEmptyValue(true);
            currentPositionBox.SetAutoSelect(false);
            currentPositionBox.TabStop = false;
            currentPositionBox.AutoSize = false;
            if (controlStyle != null)
            {
                currentPositionBox.BackColor = controlStyle.WindowColor;
                currentPositionBox.ForeColor = controlStyle.WindowTextColor;
            }
            currentPositionBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            currentPositionBox.ValueType = NumericEditValueType.Int32;
            currentPositionBox.FormatMask = NumericEditFormatMask.Number;
            currentPositionBox.TextAlign = HorizontalAlignment.Right;
            currentPositionBox.Multiline = false;
            // Sized from the system scroll bar height rather than the control font size; see
            // CreateCurrentBoxFont.
            currentPositionBox.Font = CreateCurrentBoxFont();
            Controls.Add(currentPositionBox);

            // Fixed width and height keep automatic scaling from resizing the control; double
            // buffering with user paint avoids flicker when single button rectangles are
            // invalidated.
            this.SetStyle(ControlStyles.FixedWidth, true);
            this.SetStyle(ControlStyles.FixedHeight, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            for (int i = 0; i < 5; i++)
            {
                buttons[i].Visible = true;
            }

            // Lays out the buttons once so they have rectangles before the first paint.
            CalculateRectangles();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return commits the typed position; returning true marks the key as handled so the
            // dialog does not process it further.
            if (keyData == Keys.Return)
            {
                OnCurrentPositionChanged();

                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        private void OnCurrentPositionChanged()
        {
            // An empty box restores the old position: the field is set to -1 first so the setter
            // sees a change and rewrites the text. Example: position 4, box cleared, then the
            // field becomes -1, CurrentPosition becomes 4 and the box shows 5 again.
            if (((TextBoxBase) currentPositionBox).Text == "")
            {
                int oldPosition = currentPosition;
                currentPosition = -1;
                CurrentPosition = oldPosition;
            }
            else
            {
                // Converts the 1-based typed number to a zero-based position, for example 7
                // becomes 6; the value is not clamped to RowCount here.
                try
                {
                    // 1 based version, gives 0 at error
                    CurrentPosition = ((int) currentPositionBox.Value) - 1;
                }
                catch
                {
                    // If the typed position was not valid, set position to 0.
                    CurrentPosition = 0;
                }
            }
            // Raised after every Return, even when the position did not change.
            OnMoveToRow(EventArgs.Empty);
        }

        internal void AddMoveToRowHandler(EventHandler handler)
        {
            // Delegates are combined, so adding the same handler twice makes it run twice.
            moveToRowHandler += handler;
        }

        internal void RemoveMoveToRowHandler(EventHandler handler)
        {
            moveToRowHandler -= handler;
        }

        internal virtual void OnMoveToRow(EventArgs e)
        {
            if (moveToRowHandler != null)
            {
                moveToRowHandler(this, e);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Rebuilds the box font so it follows the new font family; the size still comes from
            // the scroll bar height.
            if (((TextBoxBase)currentPositionBox).Font != null)
            {
                ((TextBoxBase)currentPositionBox).Font = CreateCurrentBoxFont();
            }
            // Text measurements depend on the font, so the layout is recomputed after the box font
            // is replaced.
            CalculateRectangles();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (autoRepeatTimer != null)
                {
                    // Unsubscribing with a new delegate works because delegate removal compares
                    // target and method, not instance.
                    autoRepeatTimer.Tick -= new EventHandler(AutoRepeatTimer_Tick);
                    autoRepeatTimer.Dispose();
                    autoRepeatTimer = null;
                }
                if (currentPositionBox != null)
                {
                    currentPositionBox.Dispose();
                    currentPositionBox = null;
                }
                // The style is only cleared, not disposed; this control does not dispose it.
                this.controlStyle = null;
            }
            base.Dispose(disposing);
        }

        public bool EnableMoveTo
        {
            get { return enableMoveTo; }
            set
            {
                if (value != enableMoveTo)
                {
                    enableMoveTo = value;
                    CalculateRectangles();
                }
            }
        }

        public int RowCount
        {
            get { return rowCount; }
            set
            {
                // Enabled states are recomputed before layout and repaint so the new row count is
                // reflected in both.
                if (value != rowCount)
                {
                    rowCount = value;
                    UpdateButtons();
                    CalculateRectangles();
                    Invalidate();
                }
            }
        }

        public int CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                // The box shows the 1-based value in the current culture, and a negative position
                // clears the box. UpdateButtons may set CurrentPosition back to -1 when there are
                // no rows; that nested call stops at the equality check on its second pass.
                if (currentPosition != value)
                {
                    currentPosition = value;
                    if (currentPosition >= 0)
                    {
                        ((TextBoxBase) currentPositionBox).Text = (value + 1).ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        currentPositionBox.Value = null;
                    }
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Returns the first button in index order that is visible, enabled and contains the point,
        /// or -1; disabled buttons never become hot or pressed.
        /// </summary>
        private int GetButtonMouseUnder(int x, int y)
        {
            for (int i = 0; i < 5; i++)
            {
                if (buttons[i].Visible && buttons[i].Enabled && buttons[i].ButtonRectangle.Contains(x, y))
                {
                    return i;
                }
            }
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // Hover highlight is cleared on press; the pressed button is tracked separately in
                // pressedButton.
                CheckHot(hotButton, false);
                hotButton = -1;
                pressedButton = GetButtonMouseUnder(e.X, e.Y);
                if (pressedButton != -1)
                {
                    SetPressed(pressedButton, true);
                    // The first click is raised on press rather than on release, and the timer
                    // then repeats it while the button stays held.
                    OnButtonClick(new NavigatorButtonEventArgs(pressedButton));
                    autoRepeatTimer.Enabled = true;
                }
            }
        }

        private void CalculateHotButton(bool doHotReset, int mousex, int mousey)
        {
            if (doHotReset)
            {
                CheckHot(hotButton, false);
                hotButton = -1;
                return;
            }
            int hot = GetButtonMouseUnder(mousex, mousey);
            if (hot != hotButton)
            {
                CheckHot(hotButton, false);
                hotButton = hot;
                CheckHot(hotButton, true);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Hot tracking runs only when no mouse button is down. While dragging with the left
            // button, the pressed look follows whether the pointer is still inside the pressed
            // button, and the hot flag is kept on that button.
            if (e.Button == MouseButtons.None)
            {
                CalculateHotButton(false, e.X, e.Y);
            }
            else if (e.Button == MouseButtons.Left && pressedButton != -1)
            {
                bool pressedButtonUnderMouse = buttons
                    [pressedButton].ButtonRectangle.Contains(e.X, e.Y);
                SetPressed(pressedButton, pressedButtonUnderMouse);
                CheckHot(pressedButton, true);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control cancels the press and stops repeating, so a later mouse-up finds
            // pressedButton at -1 and does nothing.
            if (pressedButton != -1)
            {
                SetPressed(pressedButton, false);
                pressedButton = -1;
                StopAutoRepeat();
            }
            CalculateHotButton(true, 0, 0);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (pressedButton != -1)
            {
                StopAutoRepeat();
                // Hot is cleared before pressed; both calls only repaint when the state actually
                // changes.
                CheckHot(pressedButton, false);
                SetPressed(pressedButton, false);
                pressedButton = -1;
            }
        }

        public bool DisableMoveTo
        {
            get { return disableMoveTo; }
            set
            {
                // Changing this only affects enabled states, not the layout.
                if (value != disableMoveTo)
                {
                    disableMoveTo = value;
                    UpdateButtons();
                }
            }
        }

        internal bool UseArrowsToMove
        {
            get { return useArrowsToMove;}
            set
            {
                if (useArrowsToMove != value)
                {
                    useArrowsToMove = value;
                    // Only a repaint is needed; the layout does not depend on this flag.
                    this.Invalidate();
                }
            }
        }

        private bool AllowFlatImages()
        {
            return useArrowsToMove && Janus.Windows.GridEX.Internal.GridEXImageCollection.AllowFlatImages();
        }

        /// <summary>
        /// Enables buttons from the row count and position. Example: 10 rows at position 0 enables
        /// buttons 0, 2 and 3 and disables 1; at position 9, button 2 is disabled. With
        /// DisableMoveTo false, button 1 is also enabled at position -1 because only position 0
        /// disables it. No rows disables the box and resets the position to -1.
        /// </summary>
        private void UpdateButtons()
        {
            if (this.Enabled)
            {
                SetEnabled(0, rowCount > 0);
                if (disableMoveTo)
                {
                    SetEnabled(1, currentPosition > 0 && rowCount > 0);
                }
                else
                {
                    SetEnabled(1, currentPosition != 0 && rowCount > 0);
                }
                SetEnabled(2, currentPosition != rowCount - 1 && rowCount > 0);
                SetEnabled(3, rowCount > 0);
                // Button 4 depends only on DisableMoveTo, not on the row count.
                SetEnabled(4, !disableMoveTo);
                currentPositionBox.Enabled = rowCount != 0;
                if (!currentPositionBox.Enabled)
                {
                    CurrentPosition = -1;
                }
            }
            else
            {
                // A disabled control disables all five buttons but leaves the box and position
                // unchanged.
                for (int i = 0; i < 5; i++)
                {
                    SetEnabled(i, false);
                }
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateButtons();
        }

        public string FirstText
        {
            get { return firstText; }
            set
            {
                if (firstText != value)
                {
                    firstText = value;
                    CalculateRectangles();
                }
            }
        }

        public string LastText
        {
            get { return lastText; }
            set
            {
                if (value != lastText)
                {
                    lastText = value;
                    CalculateRectangles();
                }
            }
        }

        /// <summary>
        /// Gets the default string format.
        /// </summary>
        private StringFormat StringFormatInstance()
        {
            // Prevents '&' from being read as a hotkey prefix, keeps text on one line and centers
            // it vertically in each rectangle.
            StringFormat format = new StringFormat();
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            return format;
        }

        /// <summary>
        /// Creates a font for the CurrentPositionBox.
        /// </summary>
        private Font CreateCurrentBoxFont()
        {
            try
            {
                // Font height in pixels is the scroll bar height minus 6, with a floor of 4: a
                // 17-pixel scroll bar gives an 11-pixel font. If the font cannot be created, a
                // clone of the control font is returned.
                float FONTSIZE = SystemInformation.HorizontalScrollBarHeight - 6;
                if (FONTSIZE < 4f)
                {
                    FONTSIZE = 4f;
                }
                return new Font(Font.FontFamily, FONTSIZE, GraphicsUnit.Pixel);
            }
            catch
            {
                return (Font)Font.Clone();
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            CalculateRectangles();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            CalculateRectangles();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Paint(e.Graphics);
        }

        /// <summary>
        /// Chooses the background by style: an Office2003 color fill, the themed toolbar background
        /// when visual styles are in use, or the style's background brush.
        /// </summary>
        internal static void PaintBackground(Graphics g, Rectangle r, ControlStyle style)
        {
            VisualStyleInfo vsi = style.VisualStyleManager.GetVisualStyleInfo();
            if (vsi.VisualStyle == VisualStyle.Office2003)
            {
                Color backcolor = vsi.VSM.GetColor(GridColors.Control);
                Brush brush = new SolidBrush(backcolor);
                g.FillRectangle(brush, r);
                brush.Dispose();
            }
            else if (vsi.UseVisualStyle)
            {
                PaintBackground(g, r);
            }
            else
            {
                g.FillRectangle(style.Background, r);
            }
        }

        private static void PaintBackground(Graphics g, Rectangle r)
        {
            // The theme calls are unmanaged, so the permission is asserted here and reverted in
            // the finally block even if drawing throws.
            SecurityPermission perm = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
            perm.Assert();
            try
            {
                IntPtr hTheme = UnsafeNativeMethods.OpenThemeData(IntPtr.Zero, "TOOLBAR");
                // The device context must be released before the Graphics object is used again.
                IntPtr hdc = g.GetHdc();
                UnsafeNativeMethods.RECT rect = UnsafeNativeMethods.RECT.FromRectangle(r);
                UnsafeNativeMethods.DrawThemeBackground(hTheme, hdc, 4, 1, rect, rect);
                g.ReleaseHdc(hdc);
                UnsafeNativeMethods.CloseThemeData(ref hTheme);
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Paints in order: background, captions, the row count text, the five buttons, then a
        /// border around the position box. A font is created for each paint and disposed after the
        /// text is drawn.
        /// </summary>
        private void Paint(Graphics g)
        {
            PaintBackground(g, this.ClientRectangle, controlStyle);
            StringFormat format = StringFormatInstance();
            Font font = CreateCurrentBoxFont();

            if (firstText.Length > 0)
            {
                g.DrawString(firstText, font, controlStyle.ForeBrush, firstButtonRectangle, format);
            }

            if (lastText.Length > 0)
            {
                g.DrawString(lastText, font, controlStyle.ForeBrush, lastButtonRectangle, format);
            }

            int count = RowCount;
            string rowCountText = count.ToString(CultureInfo.CurrentCulture);

           	// The total RowCount is drawn in currentPositionRectangle as text; the current
           	// position itself is shown by the box.
           	g.DrawString(rowCountText, font, controlStyle.ForeBrush, currentPositionRectangle, format);
            font.Dispose();

            VisualStyleInfo vsi = controlStyle.VisualStyleManager.GetVisualStyleInfo();
            for (int i = 0; i < 5; i++)
            {
                PaintButton(g, i, vsi);
            }

            if (this.currentPositionBox != null)
            {
                Rectangle borderrect = currentPositionBox.Bounds;
                // The border is drawn one pixel outside the box bounds so it surrounds the
                // borderless box.
                borderrect.Inflate(1, 1);

                // The classic look maps the button appearance to a border style; every other style
                // draws a flat border in the style's border color.
                if (vsi.VisualStyle == VisualStyle.Standard && !vsi.UseVisualStyle)
                {
                    ButtonAppearance app = controlStyle.ButtonAppearance;
                    BorderStyle border;
                    switch (app)
                    {
                        case ButtonAppearance.Flat:
                            border = BorderStyle.Flat;
                            break;
                        case ButtonAppearance.FlatBorderless:
                            border = BorderStyle.None;
                            break;
                        default:
                            border = BorderStyle.SunkenLight3D;
                            break;
                    }
                    GridUtilities.DrawBorder(g, controlStyle, borderrect, border);
                }
                else
                {
                    Pen pen = new Pen(vsi.VSM.GetColor(GridColors.ControlBorder));
                    GridUtilities.DrawFlatBorder(g, pen, borderrect);
                    pen.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets the enabled state of a button.
        /// </summary>
        /// <param name="button">Navigator button.</param>
        /// <param name="enabled">New enabled state of the button.</param>
        private void SetEnabled(int button, bool enabled)
        {
            // Hot and pressed are cleared while the button is still in its old enabled state,
            // because CheckHot and SetPressed ignore disabled buttons; reversing the order would
            // leave a disabled button drawn as pressed or hot.
            if (buttons[button].Enabled != enabled)
            {
                if (button == this.pressedButton)
                {
                    this.pressedButton = -1;
                }
                if (button == this.hotButton)
                {
                    this.hotButton = -1;
                }
                CheckHot(button, false);
                SetPressed(button, false);
                buttons[button].Enabled = enabled;
                Invalidate(button);
            }
        }

       private void SetPressed(int button, bool pressed)
        {
            // -1 means no button and is ignored; disabled buttons keep their current pressed
            // state.
            if (button < 0) return;
            if (buttons[button].Pressed != pressed && buttons[button].Enabled)
            {
                buttons[button].Pressed = pressed;
                Invalidate(button);
            }
        }

        private void CheckHot(int button, bool check)
        {
            // Same guards as SetPressed: -1 is ignored and disabled buttons are left unchanged.
            if (button < 0) return;
            if (buttons[button].Hot != check && buttons[button].Enabled)
            {
                buttons[button].Hot = check;
                Invalidate(button);
            }
        }

        /// <summary>
        /// Repaints only that button's rectangle, and only when it is visible.
        /// </summary>
        private void Invalidate(int button)
        {
            if (buttons[button].Visible)
            {
                Invalidate(buttons[button].ButtonRectangle);
            }
        }

        /// <summary>
        /// Draws one button in one of three ways. Office2003 draws a free-button background only
        /// when the button is hot or pressed. Visual styles draw a themed scroll bar button with a
        /// glyph image. Otherwise the control style draws the button and an arrow mark.
        /// </summary>
        private void PaintButton(Graphics g, int button, VisualStyleInfo vsi)
        {
            if (!buttons[button].Visible)
            {
                return;
            }
            if (vsi.VisualStyle == VisualStyle.Office2003)
            {
                if (buttons[button].Enabled && (buttons[button].Hot || buttons[button].Pressed))
                {
                    LayoutItem style = new LayoutItem(LayoutItemType.FreeButton, null, null);
                    style.IsHot = buttons[button].Hot;
                    style.IsPressed = buttons[button].Pressed;
                    LayoutItemPainter painter = controlStyle.VisualStyleManager.CreatePainter(style);

                    painter.PaintBackground(g, style, null,
                                            buttons[button].ButtonRectangle, false, false);
                    painter.PaintAddornments(g, style, null,
                                             buttons[button].ButtonRectangle);
                }
                PaintButtonGlyph(g, buttons[button].ButtonRectangle, button, vsi, buttons[button].Enabled);
                return;
            }
            Rectangle r = buttons[button].ButtonRectangle;

            if (vsi.UseVisualStyle)
            {
                // The rectangle is shrunk by one pixel at top, bottom and right;
                // PaintButtonBackground inflates it again before drawing the theme part.
                r.Y += 1;
                r.Height -= 2;
                r.Width -= 1;

                PaintButtonBackground(g, r, buttons[button].Hot, buttons[button].Pressed,
                                      buttons[button].Enabled);
                PaintButtonGlyph(g, r, button, vsi, buttons[button].Enabled);
            }
            else
            {
                controlStyle.PaintButton(g, r, buttons[button].Hot, buttons[button].Pressed);
                PaintButtonArrow(g, button);
            }
        }

        private void PaintButtonBackground(Graphics g, Rectangle r, bool hot, bool pressed, bool enabled)
        {
            SecurityPermission perm = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
            perm.Assert();
            try
            {
                r.Inflate(1, 1);
                IntPtr hTheme = UnsafeNativeMethods.OpenThemeData(IntPtr.Zero, "SCROLLBAR");
                IntPtr hdc = g.GetHdc();
                UnsafeNativeMethods.RECT rect = UnsafeNativeMethods.RECT.FromRectangle(r);
                // State precedence is disabled, then pressed, then hot, then normal.
                int state = 1;
                if (!enabled)
                {
                    state = 4;
                }
                else if (pressed)
                {
                    state = 3;
                }
                else if (hot)
                {
                    state = 2;
                }
                UnsafeNativeMethods.DrawThemeBackground(hTheme, hdc,
                    1, state, rect, rect);
                g.ReleaseHdc(hdc);
                UnsafeNativeMethods.CloseThemeData(ref hTheme);
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Picks an image resource name from the button index, with buttons 0 and 3, and 1 and 2,
        /// swapping names when RightToLeft is on; button 4 uses one name in both directions. A
        /// suffix chosen from the visual style and color scheme is appended before loading.
        /// </summary>
        private void PaintButtonGlyph(Graphics g, Rectangle r, int button, VisualStyleInfo vsi, bool enabled)
        {
            string name = "";
            switch (button)
            {
                case 0:
                    if (RightToLeft == RightToLeft.No)
                    {
                        name = Transformer.Decode("\u00137;=?\u001C3().");
                    }
                    else
                    {
                        name = Transformer.Decode("\u00137;=?\u0016;).");
                    }
                    break;
                case 1:
                    if (RightToLeft == RightToLeft.No)
                    {
                        name = Transformer.Decode("\u00137;=?\n(?,35/)");
                    }
                    else
                    {
                        name = Transformer.Decode("\u00137;=?\u0014?\".");
                    }
                    break;
                case 2:
                    if (RightToLeft == RightToLeft.No)
                    {
                        name = Transformer.Decode("\u00137;=?\u0014?\".");
                    }
                    else
                    {
                        name = Transformer.Decode("\u00137;=?\n(?,35/)");
                    }
                    break;
                case 3:
                    if (RightToLeft == RightToLeft.No)
                    {
                        name = Transformer.Decode("\u00137;=?\u0016;).");
                    }
                    else
                    {
                        name = Transformer.Decode("\u00137;=?\u001C3().");
                    }
                    break;
                case 4:
                    name = Transformer.Decode("\u00137;=?\u0014?-\u0008?95(>");
                    break;
            }

            if (vsi.VisualStyle == VisualStyle.Standard)
            {
                name += Transformer.Decode("\u00186/?t87*");
            }
            else
            {
                string schemeName = vsi.VSM.GetColorSchemeName();
                if (schemeName == Transformer.Decode(""))
                {
                    name += Transformer.Decode("\u00186/?t87*");
                }
                else if (schemeName == Transformer.Decode(""))
                {
                    name += Transformer.Decode("\u001D(??4t87*");
                }
                else
                {
                    name += Transformer.Decode("");
                }
            }
            // Magenta pixels in the resource image become transparent.
            Image image = GridUtilities.GetTransparentResourceImage(name, Color.Magenta);

            // The glyph gets a 2-pixel inset inside the button.
            r.Inflate(-2, -2);
            Rectangle imagerect;
            // When the inset rectangle is shorter than the image, the image is stretched to that
            // height, centered horizontally and top-aligned; otherwise it is centered both ways at
            // its own size.
            if (r.Height < image.Height)
            {
				// Control is very small. Resize image.
                int newHeight = r.Height;
                if ((newHeight & 2) != 0)
                {
                    newHeight--;
                }
                imagerect = new Rectangle(r.X + (r.Width - image.Width) / 2, r.Y, image.Width,
                                          newHeight);
                Bitmap resized = new Bitmap(image, image.Width, newHeight);
                image.Dispose();
                image = resized;
            }
            else
            {
                imagerect = new Rectangle(r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2,
                                          image.Width, image.Height);
            }

            if (enabled)
            {
                g.DrawImage(image, imagerect, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            }
            else
            {
                // The disabled image is drawn at its own size, using only the position of
                // imagerect.
                ControlPaint.DrawImageDisabled(g, image, imagerect.X, imagerect.Y, Color.White);
            }
            // The image is loaded and disposed on every paint.
            image.Dispose();
        }

        /// <summary>
        /// Paints the arrow in the provided button.
        /// </summary>
        /// <param name="g">Graphics object to paint to.</param>
        /// <param name="button">Button to paint in.</param>
        private void PaintButtonArrow(Graphics g, int button)
        {
            // Direction values are flipped under RightToLeft so buttons 0 and 1 point one way and
            // 2 and 3 the other; button 4 draws an ellipsis either way.
            Rectangle r = buttons[button].ButtonRectangle;
            if (RightToLeft == RightToLeft.Yes)
            {
                switch (button)
                {
                    case 0:
                        this.controlStyle.DrawButtonMark(g, r, 1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 1:
                        this.controlStyle.DrawButtonSingleLineMark(g, r, 1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 2:
                        this.controlStyle.DrawButtonSingleLineMark(g, r, -1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 3:
                        this.controlStyle.DrawButtonMark(g, r, -1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 4:
                        this.controlStyle.DrawButtonEllipsis(g, r, buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (button)
                {
                    case 0:
                        this.controlStyle.DrawButtonMark(g, r, -1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 1:
                        this.controlStyle.DrawButtonSingleLineMark(g, r, -1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 2:
                        this.controlStyle.DrawButtonSingleLineMark(g, r, 1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 3:
                        this.controlStyle.DrawButtonMark(g, r, 1,
                                                         buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    case 4:
                        this.controlStyle.DrawButtonEllipsis(g, r, buttons[button].Pressed, buttons[button].Hot, buttons[button].Enabled);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds a handler for the button click event.
        /// </summary>
        /// <param name="handler">Handler to be added.</param>
        internal void AddButtonClickHandler(NavigatorButtonEventHandler handler)
        {
            // Handlers are combined, so adding the same handler twice makes it run twice per
            // click.
            buttonClickHandler += handler;
        }

        /// <summary>
        /// Removes a handler for the button click event.
        /// </summary>
        /// <param name="handler">Handler to be removed.</param>
        internal void RemoveButtonClickHandler(NavigatorButtonEventHandler handler)
        {
            buttonClickHandler -= handler;
        }

        private void OnButtonClick(NavigatorButtonEventArgs e)
        {
            if (buttonClickHandler != null)
            {
                buttonClickHandler(this, e);
            }
        }

        /// <summary>
        /// Keeps running while the button is held, but repeats the click only while the pointer is
        /// inside the pressed button, so moving back over it resumes repeating.
        /// </summary>
        private void AutoRepeatTimer_Tick(Object myObject, EventArgs myEventArgs)
        {
            //check if the mouse is still over the pressed button, if not disable auto-repeat
            if (pressedButton == -1)
            {
                StopAutoRepeat();
                return;
            }
            Point p = Control.MousePosition;
            p = PointToClient(p);
            if (buttons[pressedButton].ButtonRectangle.Contains(p.X, p.Y))
            {
                OnButtonClick(new NavigatorButtonEventArgs(pressedButton));
            }

            // After the first tick the repeat speeds up to every 150 ms.
            autoRepeatTimer.Interval = 150;
        }

        private void StopAutoRepeat()
        {
            autoRepeatTimer.Enabled = false;
            // Resets the delay so the next press waits 300 ms again before repeating.
            autoRepeatTimer.Interval = 300;
        }

        internal ControlStyle GetControlStyle()
        {
            return this.controlStyle;
        }

        internal void SetControlStyle(ControlStyle value)
        {
            // The style is stored without copying, and its window colors are applied to the
            // position box when both exist.
            controlStyle = value;
            if (controlStyle != null && currentPositionBox != null)
            {
                currentPositionBox.BackColor = controlStyle.WindowColor;
                currentPositionBox.ForeColor = controlStyle.WindowTextColor;
            }
        }
    }
    #endregion
}
