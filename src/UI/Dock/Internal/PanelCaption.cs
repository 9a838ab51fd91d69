/*
 * Draws a panel's caption bar and tracks the mouse over its caption buttons: close, auto-hide,
 * selector and grab. OnMouseMove without a held button hit-tests to pick the hot button.
 * OnMouseDown with the left button on any button but grab tells the panel and records the pressed
 * button. OnMouseUp fires a click only when the pointer is released inside that button, then
 * clears the pressed and hot buttons. Draw fits the caption text to the left of the buttons and
 * leaves the painting to the manager's painter. Each CaptionButton repaints only its own bounds on
 * its owner control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal {
    internal partial class PanelCaption {
        private UIPanelBase panel;
        private Rectangle bounds;

        private CaptionButton grabButton;
        private CaptionButton closeButton;
        private CaptionButton autoHideButton;
        private CaptionButton selectorButton;

        private CaptionButton pressedButton;
        private CaptionButton hotButton;
        internal PanelCaptionStyle captionStyle;

        internal PanelCaption(UIPanelBase panel) {
            this.panel = panel;
            this.Initialize();
        }

        internal CaptionButton PressedButton {
            get {
                return pressedButton;
            }
            set {
                // The selector can never be held as pressed. Assigning it stores null, which
                // clears any pressed button. A selector press therefore reaches the panel through
                // NotifyButtonDown but never produces a click on mouse up.
                if (value == this.selectorButton) {
                    value = null;
                }
                if (pressedButton != value) {
                    if (pressedButton != null) {
                        pressedButton.IsPressed = false;
                    }
                    pressedButton = value;
                    if (pressedButton != null) {
                        pressedButton.IsPressed = true;
                    }
                }
            }
        }

        internal CaptionButton HotButton {
            get {
                return hotButton;
            }
            set {
                if (hotButton != value) {
                    if (hotButton != null) {
                        hotButton.IsHot = false;
                    }

                    hotButton = value;
                    if (hotButton != null) {
                        // Close, auto-hide and caption buttons pass their built-in tooltip text to
                        // the panel's a(string). Other button types leave the last text unchanged.
                        // Clearing the hot button passes an empty string.
                        switch (hotButton.buttonType) {
                        case PanelButtonType.CloseButton :
                            this.panel.a(this.panel.PanelManager.BuiltInTexts[PanelsBuiltInText.ClosePanelToolTip]);
                            break;
                        case PanelButtonType.AutoHideButton :
                            this.panel.a(this.panel.PanelManager.BuiltInTexts[PanelsBuiltInText.AutoHidePanelToolTip]);
                            break;
                        case PanelButtonType.CaptionButton :
                            this.panel.a(this.panel.PanelManager.BuiltInTexts[PanelsBuiltInText.TaskPaneSelectorToolTip]);
                            break;
                        }
                        hotButton.IsHot = true;
                    } else {
                        this.panel.a("");
                    }
                }
            }
        }

        /// <summary>
        /// Tests close, auto-hide, selector, then grab; the first button containing the point wins,
        /// and absent buttons are skipped.
        /// </summary>
        private CaptionButton HitTest(int x, int y) {
            if ((closeButton != null && closeButton.Contains(x, y))) {
                return closeButton;
            }

            if (autoHideButton != null && autoHideButton.Contains(x, y)) {
                return autoHideButton;
            }

            if (selectorButton != null && selectorButton.Contains(x, y)) {
                return selectorButton;
            }

            if (grabButton != null && grabButton.Contains(x, y)) {
                return grabButton;
            }

            return null;
        }

        /// <summary>
        /// A disabled panel shows Disabled whatever the button flags are, and pressed wins over
        /// hot. States other than Normal use the manager's Standard caption style passed through
        /// panel.a(o, state). Normal uses the caption's own style. Nothing is drawn without a
        /// PanelManager.
        /// </summary>
        private void DrawButton(Graphics g, UIFormatStyle style, Font font, CaptionButton button, Image image) {
            if (panel.PanelManager != null) {
                ButtonState state = ButtonState.Normal;
                if (!panel.Enabled) {
                    state = ButtonState.Disabled;
                } else if (button.IsPressed) {
                    state = ButtonState.Pressed;
                } else if (button.IsHot) {
                    state = ButtonState.Hot;
                }

                UIFormatStyle o;
                if (state != ButtonState.Normal) {
                    o = panel.PanelManager.a(PanelCaptionStyle.Standard, false);
                    o = panel.a(o, state);
                } else {
                    o = style;
                }
                panel.PanelManager.g().DrawPanelButton(g, captionStyle, panel, button.buttonType, button.bounds, state, font, o, image);
            }
        }

        /// <summary>
        /// Without a held mouse button it only tracks hover and returns false. While a button is
        /// held, the pressed look follows whether the pointer is inside, and it returns true. The
        /// pressed button itself stays assigned, so dragging back inside still allows a click.
        /// </summary>
        internal bool OnMouseMove(MouseEventArgs e) {
            if (e.Button == MouseButtons.None) {
                HotButton = HitTest(e.X, e.Y);
            } else if (this.PressedButton != null) {
                PressedButton.IsPressed = PressedButton.Contains(e.X, e.Y);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when nothing was pressed, so the caller treats the release as not handled.
        /// </summary>
        internal bool OnMouseUp(MouseEventArgs e) {
            if (this.PressedButton != null) {
                if (this.PressedButton.Contains(e.X, e.Y)) {
                    NotifyButtonClick(PressedButton);
                }

                PressedButton = null;
                HotButton = null;

                return true;
            }
            return false;
        }

        internal void OnMouseLeave() {
            HotButton = null;
        }

        /// <summary>
        /// Returns false for empty space, for the grab button and for buttons other than the left
        /// one, leaving those events to the caller.
        /// </summary>
        internal bool OnMouseDown(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                CaptionButton button = HitTest(e.X, e.Y);
                if (button != null && button != this.grabButton) {
                    NotifyButtonDown(button);
                    this.PressedButton = button;
                    return true;
                }
            }
            return false;
        }

        private void NotifyButtonClick(CaptionButton button) {
            if (panel != null) {
                panel.a(button.buttonType);
            }
        }

        private void NotifyButtonDown(CaptionButton button) {
            if (panel != null) {
                panel.a(button.bounds, button.buttonType);
            }
        }

        private void Initialize() {
            CreateButtons();
        }

        internal Rectangle Bounds {
            get {
                return bounds;
            }
            set {
                this.bounds = value;
            }
        }

        internal void Draw(Graphics g, bool drawSelectorBorder) {
            // The caption style is read again on every draw, so changes on the panel show up
            // without further calls.
            this.captionStyle = this.panel.e();

            UIFormatStyle infoStyle = panel.a(panel.ContainsFocus, panel.D(), panel.Enabled);
            Font font = panel.GetFont(infoStyle);

            PanelPainter pm = this.panel.PanelManager.g();

            if (selectorButton == null) {
                int maxX = bounds.Right;
                // The text stops 2 pixels before the buttons. When both buttons exist, the
                // auto-hide button's left edge is used because it is assigned last.
                if (closeButton != null) {
                    maxX = closeButton.bounds.X - 2;
                }

                if (autoHideButton != null) {
                    maxX = autoHideButton.bounds.X - 2;
                }

                Rectangle textRect = Rectangle.FromLTRB(bounds.X + 4, bounds.Y, maxX, bounds.Bottom);

                pm.DrawPanelCaptionBackground(g, this.captionStyle, panel, bounds, infoStyle);

                UIFormatStyle infoTextStyle = null;
                // A style for the info text is built only when the panel has info text. Otherwise
                // null is passed.
                if (this.panel.InfoText.Length > 0) {
                    infoTextStyle = this.panel.a(this.panel.ContainsFocus, this.panel.D());
                }
                pm.DrawPanelCaptionForeground(g, this.captionStyle, this.panel, textRect, font, infoStyle, infoTextStyle);
            } else {
                pm.DrawPanelCaptionBackground(g, this.captionStyle, panel, bounds, infoStyle);
            }
            if (panel.m()) {
                pm.DrawCaptionBorder(g, this.panel, bounds);
            }

            if (closeButton != null) {
                this.DrawButton(g, infoStyle, font, closeButton, UIPanelManager.a(0, this.panel.PanelManager.DefaultPanelSettings));
            }

            if (autoHideButton != null) {
                int i;
                // The auto-hide image index comes from panel.p() or panel.q(), depending on
                // panel.o().
                if (panel.o()) {
                    i = panel.p();
                } else {
                    i = panel.q();
                }
                this.DrawButton(g, infoStyle, font, autoHideButton, UIPanelManager.a(i, this.panel.PanelManager.DefaultPanelSettings));
            }

            if (selectorButton != null) {
                this.DrawButton(g, infoStyle, font, selectorButton, UIPanelManager.a(5, this.panel.PanelManager.DefaultPanelSettings));
                if (drawSelectorBorder) {
                    Rectangle menuRect = selectorButton.bounds;
                    pm.DrawCaptionBorder(g, this.panel, menuRect);
                }
            }
            if (grabButton != null) {
                pm.DrawGrabItem(g, grabButton.bounds);
            }
        }

        internal CaptionButton GrabButton {
            get {
                return this.grabButton;
            }
        }

        #region 内部类

        /// <summary>
        /// One caption button. buttonType, bounds and owner are assigned from outside. Hot and
        /// pressed changes repaint only bounds on owner, and nothing repaints when owner is null.
        /// </summary>
        internal class CaptionButton {
            internal PanelButtonType buttonType;
            internal Rectangle bounds;
            internal Control owner;
            private bool isHot;
            private bool isPressed;

            internal bool IsHot {
                get {
                    return isHot;
                }
                set {
                    if (isHot != value) {
                        isHot = value;
                        Invalidate();
                    }
                }
            }

            internal bool IsPressed {
                get {
                    return isPressed;
                }
                set {
                    if (isPressed != value) {
                        isPressed = value;
                        Invalidate();
                    }
                }
            }

            internal bool Contains(int x, int y) {
                return bounds.Contains(x, y);
            }

            private void Invalidate() {
                if (owner != null) {
                    owner.Invalidate(bounds);
                }
            }
        }

        #endregion
    }
}
