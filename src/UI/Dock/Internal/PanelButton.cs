/*
 * Holds the state of one button that an IPanelButtonOwner draws for a panel: bounds, hot, pushed
 * and checked flags, text, image and tooltip text. Setters that change how it looks call
 * Invalidate so the owner repaints this button. They do so only on a real change, except Image,
 * which repaints on every set. State folds the three flags into one ButtonState for drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock.Internal {
    internal class PanelButton {
        private UIPanelBase panel;
        private IPanelButtonOwner owner;
        private Rectangle bounds;
        private bool isHot;
        private bool isPushed;
        private bool isChecked;
        private string text;
        private ImageInfo image;

        /// <summary>
        /// Plain fields, both true by default. Changing them does not repaint the button.
        /// </summary>
        internal bool visible;
        internal bool enabled;
        private string toolTipText;

        internal PanelButton(IPanelButtonOwner owner, UIPanelBase panel) {
            this.panel = panel;
            this.owner = owner;
            this.text = "";
            this.toolTipText = "";
            this.visible = true;
            this.enabled = true;
        }

        internal UIPanelBase Panel {
            get {
                return panel;
            }
        }

        internal Rectangle Bounds {
            get {
                return bounds;
            }
            set {
                bounds = value;
            }
        }

        /// <summary>
        /// Precedence, checked in order: hot and pushed gives Pressed, hot alone gives Hot, checked
        /// gives Pressed, and pushed but not hot gives Selected. A checked button under the pointer
        /// therefore shows Hot, not Pressed.
        /// </summary>
        internal ButtonState State {
            get {
                ButtonState state = ButtonState.Normal;
                if (this.isHot && this.isPushed) {
                    state = ButtonState.Pressed;
                } else if (this.isHot) {
                    state = ButtonState.Hot;
                } else if (this.isChecked) {
                    state = ButtonState.Pressed;
                } else if (this.isPushed) {
                    state = ButtonState.Selected;
                }
                return state;
            }
        }

        /// <summary>
        /// With no owner the state still changes but nothing repaints.
        /// </summary>
        internal void Invalidate() {
            if (this.owner != null) {
                this.owner.Invalidate(this);
            }
        }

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

        internal bool IsPushed {
            get {
                return isPushed;
            }
            set {
                if (isPushed != value) {
                    isPushed = value;
                    Invalidate();
                }
            }
        }

        internal bool IsChecked {
            get {
                return isChecked;
            }
            set {
                if (isChecked != value) {
                    isChecked = value;
                    Invalidate();
                }
            }
        }

        internal ImageInfo Image {
            get {
                return image;
            }
            set {
                image = value;
                Invalidate();
            }
        }

        internal string Text {
            get {
                return text;
            }
            set {
                // Null is stored as an empty string, so Text is never null, and setting null over
                // an empty text causes no repaint.
                if (value == null) {
                    value = "";
                }

                if (text != value) {
                    text = value;
                    Invalidate();
                }
            }
        }

        internal string ToolTipText {
            get {
                return toolTipText;
            }
            set {
                // Also normalised to an empty string, but unlike Text it does not repaint the
                // button.
                if (value == null) {
                    value = "";
                }
                toolTipText = value;
            }
        }
    }
}
