/*
 * Gives the button bar control its layout persistence, start-up wiring, predefined styles, hit
 * testing and item scrolling. SaveLayoutFile writes the whole control under one root key, and
 * LoadLayoutFile reads it back through ReadLayout and ReadLayoutProperties and then refills the
 * saved layout collection. InitializeComponent must run before InitializeButtonBar, because the
 * latter clears and fills the theme image list and hands it to the two scroll buttons.
 * SetButtonBarStyle resets every format style, applies a shared baseline with ApplyCommonStyle and
 * then one style-specific method. ScrollUp and ScrollDown are reached from the scroll buttons and
 * the drag timer; they shift every item of the selected group by one item step and track the top
 * visible item in topItem.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.ButtonBar.Design;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using ComboBox = System.Windows.Forms.ComboBox;
using Button = System.Windows.Forms.Button;
using CheckBox = System.Windows.Forms.CheckBox;
using Panel = System.Windows.Forms.Panel;
using TextBox = System.Windows.Forms.TextBox;

namespace Janus.Windows.ButtonBar
{
    public partial class ButtonBar : Control, IButtonBarOwner, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl
    {
        /// <summary>
        /// Rebuilds the control's settings from a layout reader, one keyed value per setting, and
        /// the last argument of each GetPropertyValue call is the fallback handed over for that
        /// key. Most values go straight into backing fields, which skips any property setter logic.
        /// BackColor, Font, BackgroundImage, VisualStyle and ScrollLocation go through their
        /// properties instead.
        /// </summary>
        private void ReadLayoutProperties(JanusLayoutReader reader)
        {
            BackColor = (Color)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0018;91\u0019565("), typeof(Color), SystemColors.Control);
            blendColor = (Color)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u00186?4>\u0019565("), typeof(Color), SystemColors.Window);
            dropLineColor = (Color)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E(5*\u001634?\u0019565("), typeof(Color), Color.Red);
            flatBorderColor = (Color)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001C6;.\u00185(>?(\u0019565("), typeof(Color), SystemColors.ControlDark);
            // The format styles are not replaced: the existing style objects are passed to
            // LoadLayout, so any reference held to them elsewhere still points at the same
            // objects.
            this.LoadLayout(reader, global::b.a("\u001D(5/*)\u001C5(7;.\t.#6?"), GroupsFormatStyle);
            this.LoadLayout(reader, global::b.a("\u00125,?(\u0013.?7\u001C5(7;.\t.#6?"), HoverItemFormatStyle);
            this.LoadLayout(reader, global::b.a("\u0013.?7)\u001C5(7;.\t.#6?"), ItemsFormatStyle);
            largeImageSize = (Size)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0016;(=?\u00137;=?\t3 ?"), typeof(Size), Size.Empty);
            this.LoadLayout(reader, global::b.a("\t?6?9.?>\u0013.?7\u001C5(7;.\t.#6?"), SelectedItemFormatStyle);
            this.LoadLayout(reader, global::b.a("\u001D(5/*)\u0018;91=(5/4>\u001C5(7;.\t.#6?"), groupsBackgroundFormatStyle);
            ka = (Size)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\t7;66\u00137;=?\t3 ?"), typeof(Size), Size.Empty);
            // The visual style areas object is filled in place, and this happens before
            // VisualStyle itself is assigned through its property.
            reader.DeserializeObject(global::b.a("\u000C3)/;6\t.#6?\u001B(?;)"), VisualStyleAreas);
            VisualStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u000C3)/;6\t.#6?"), typeof(VisualStyle), Janus.Windows.ButtonBar.VisualStyle.Standard);
            allowGroupDrag = (Boolean)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001B665-\u001E(;=\u001D(5/*)"), typeof(Boolean), true);
            lf = (Int32)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001B6*2;"), typeof(Int32), 255);
            alphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001B6*2;\u00175>?"), typeof(AlphaMode), AlphaMode.Opaque);
            backColorAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0018;91\u0019565(\u001B6*2;\u00175>?"), typeof(AlphaMode), AlphaMode.Empty);
            BackgroundImage = (Image)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0018;91=(5/4>\u00137;=?"), typeof(Image), null);
            backgroundImageDrawMode = (ImageDrawMode)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0018;91=(5/4>\u00137;=?\u001E(;-\u00175>?"), typeof(ImageDrawMode), ImageDrawMode.Stretched);
            borderStyle = (BorderStyle)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u00185(>?(\t.#6?"), typeof(BorderStyle), Janus.Windows.ButtonBar.BorderStyle.Light3D);
            defaultBlend = (Single)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E?<;/6.\u00186?4>"), typeof(Single), 0.0f);
            defaultGroupImageIndex = (Int32)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E?<;/6.\u001D(5/*\u00137;=?\u00134>?\""), typeof(Int32), -1);
            ia = (Int32)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E?<;/6.\u0013.?7\u0016;(=?\u00137;=?\u00134>?\""), typeof(Int32), -1);
            defaultItemSmallImageIndex = (Int32)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E?<;/6.\u0013.?7\t7;66\u00137;=?\u00134>?\""), typeof(Int32), -1);
            dragMode = (DragMode)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E(;=\u00175>?"), typeof(DragMode), DragMode.Automatic);
            dragStyle = (DragStyle)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001E(;=\t.#6?"), typeof(DragStyle), Janus.Windows.ButtonBar.DragStyle.DropLine);
            Font = (Font)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001C54."), typeof(Font), DefaultFont);
            foreColorAlphaMode = (AlphaMode)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001C5(?\u0019565(\u001B6*2;\u00175>?"), typeof(AlphaMode), AlphaMode.Empty);
            groupAppearance = (GroupAppearance)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u001D(5/*\u001B**?;(;49?"), typeof(GroupAppearance), Janus.Windows.ButtonBar.GroupAppearance.Light3D);
            // Groups are handled separately. The current collection is cleared and then replaced
            // by a new one owned by this control, so a layout with no groups entry leaves the bar
            // with no groups at all.
            PropertyValue groupsValue = reader[ global::b.a("\u001D(5/*)")];
            buttonBarGroups.Clear();
            buttonBarGroups = new ButtonBarGroupCollection(this);
            if ((groupsValue != null))
            {
                groupsValue.DeserializeObject(buttonBarGroups);
            }
            groupHeadersVisible = (Boolean)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0012?;>?(\u001D(5/*\u000C3)386?"), typeof(Boolean), true);
            itemAppearance = (ItemAppearance)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0013.?7\u001B**?;(;49?"), typeof(ItemAppearance), Janus.Windows.ButtonBar.ItemAppearance.PopUp);
            keepSelection = (Boolean)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0011??*\t?6?9.354"), typeof(Boolean), true);
            jw = (ButtonBarOrientation)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0015(3?4.;.354"), typeof(ButtonBarOrientation), ButtonBarOrientation.Vertical);
            ownerDrawnArea = (OwnerDrawnArea)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u0015-4?(\u001E(;-4\u001B(?;"), typeof(OwnerDrawnArea), OwnerDrawnArea.None);
            ScrollLocation = (ScrollLocation)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\t9(566\u001659;.354"), typeof(ScrollLocation), Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel);
            selectionArea = (SelectionArea)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\t?6?9.354\u001B(?;"), typeof(SelectionArea), Janus.Windows.ButtonBar.SelectionArea.FullItem);
            ke = (Boolean)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\t2;>5-\u00154\u00125,?("), typeof(Boolean), false);
            showToolTips = (Boolean)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\t25-\u000E556\u000E3*)"), typeof(Boolean), true);
            themedArea = (ThemedArea)JanusLayoutReader.GetPropertyValue(reader, global::b.a("\u000E2?7?>\u001B(?;)"), typeof(ThemedArea), ThemedArea.All);
            // Runs only after every setting has been read, so it works from the loaded values
            // rather than the previous ones.
            RecreateScrollers(true);
        }

        #region IJanusXmlLayoutsSupport Members

        /// <summary>
        /// Both internal layout methods only delegate: WriteLayout goes to SaveLayout and
        /// ReadLayout goes to ReadLayoutProperties.
        /// </summary>
        internal void WriteLayout(JanusLayoutWriter writer)
        {
            SaveLayout(writer);
        }

        internal void ReadLayout(JanusLayoutReader reader)
        {
            ReadLayoutProperties(reader);
        }

        /// <summary>
        /// Loads settings and saved layouts from a stream written by SaveLayoutFile. If the stream
        /// has no root entry under the expected key, the method returns without changing anything.
        /// </summary>
        public void LoadLayoutFile(Stream stream)
        {
            JanusLayoutReader reader = JanusLayoutReader.FromStream(stream);
            PropertyValue fileValue = reader[ global::b.a("\u0018/..54\u0018;(\u0016;#5/.\u001C36?")];
            if ((fileValue != null))
            {
                // The current layout is detached before the control's own properties are read from
                // the file.
                CurrentLayout = null;
                JanusLayoutReader layoutReader = fileValue.GetLayoutReader();
                this.ReadLayout(layoutReader);
                // The layout collection is emptied even when the file carries no layouts entry, so
                // such a file leaves it empty.
                layouts.Clear();
                // The nested layouts entry is looked up in the root entry's own reader, not in the
                // top-level one.
                fileValue = layoutReader[ global::b.a("\u0016;#5/.)")];
                if ((fileValue != null))
                {
                    fileValue.DeserializeObject(layouts);
                }
                // When gkw returns a layout, it becomes the current one. Otherwise the control
                // stays without a current layout, and LayoutLoad is raised here directly.
                ButtonBarLayout layout = layouts.gkw();
                if ((layout != null))
                {
                    CurrentLayout = layout;
                }
                else
                {
                    CurrentLayout = null;
                    OnLayoutLoad(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Writes the control and its layouts to a stream under the same root key that
        /// LoadLayoutFile looks for, so a written stream can be loaded back.
        /// </summary>
        public void SaveLayoutFile(Stream stream)
        {
            // Update runs on the current layout before the control is wrapped for writing, so
            // whatever it changes is part of what gets written.
            if ((currentLayout != null))
            {
                currentLayout.Update();
            }
            PropertyValue fileValue = new PropertyValue(global::b.a("\u0018/..54\u0018;(\u0016;#5/.\u001C36?"), this);
            fileValue.LayoutType = global::b.a("");
            JanusLayoutWriter writer = new JanusLayoutWriter(fileValue, true);
            writer.FillStream(stream);
        }
        #endregion

        /// <summary>
        /// Sets up the default state after InitializeComponent. It fills the theme image list,
        /// creates the owned collections, builds both scroll buttons, creates the six format styles
        /// and finally sets ScrollLocation.
        /// </summary>
        private void InitializeButtonBar()
        {
            themeImages.Images.Clear();
            Image firstImage = ButtonBarHelper.LoadImage(global::b.a(""));
            Image secondImage = ButtonBarHelper.LoadImage(global::b.a("\u000F*t87*"));
            Image thirdImage = ButtonBarHelper.LoadImage(global::b.a("\u0016?<.t87*"));
            Image fourthImage = ButtonBarHelper.LoadImage(global::b.a(""));
            // Each image is added only when loading returned one. The list can therefore hold
            // anywhere from none to four images, and each one's position depends on which earlier
            // ones loaded.
            if (((Image)firstImage) != null)
            {
                themeImages.Images.Add(firstImage);
            }
            if (((Image)secondImage) != null)
            {
                themeImages.Images.Add(secondImage);
            }
            if (((Image)thirdImage) != null)
            {
                themeImages.Images.Add(thirdImage);
            }
            if (((Image)fourthImage) != null)
            {
                themeImages.Images.Add(fourthImage);
            }
            // Each collection is created with this control as its owner.
            visualStyleAreas = new ButtonBarVisualStyleAreas(this);
            buttonBarGroups = new ButtonBarGroupCollection(this);
            borderStyle = Janus.Windows.ButtonBar.BorderStyle.Light3D;
            layouts = new ButtonBarLayoutCollection(this);
            v();
            RecreateScrollers(true);
            ht = null;
            clientArea = Rectangle.Empty;
            // The two scroll buttons differ only in their direction argument, -1 and 1. Both take
            // the current orientation, group appearance, border style, flat border colour and the
            // shared theme images. The -1 button is wired to OnScrollUpButtonClick and the 1
            // button to OnScrollDownButtonClick.
            scrollBackButton = new ScrollButton(this, -1, jw, GroupAppearance, borderStyle, flatBorderColor, themeImages);
            scrollForwardButton = new ScrollButton(this, 1, jw, GroupAppearance, borderStyle, flatBorderColor, themeImages);
            scrollBackButton.a(new EventHandler(OnScrollUpButtonClick));
            scrollForwardButton.Visible = true;
            scrollBackButton.Visible = true;
            // Bounds start empty, so both buttons are visible but occupy no area until something
            // sizes them.
            scrollForwardButton.Bounds = Rectangle.Empty;
            scrollBackButton.Bounds = Rectangle.Empty;
            scrollForwardButton.a(new EventHandler(OnScrollDownButtonClick));
            groupsBackgroundFormatStyle = new ButtonBarFormatStyle(this, PredefinedStyle.GroupBackground);
            groupsFormatStyle = new ButtonBarFormatStyle(this, PredefinedStyle.Groups);
            itemsFormatStyle = new ButtonBarFormatStyle(this, PredefinedStyle.Items);
            // le and hoverItemFormatStyle are built from the same predefined style but are
            // separate objects, so changing one does not change the other.
            le = new ButtonBarFormatStyle(this, PredefinedStyle.Hot);
            hoverItemFormatStyle = new ButtonBarFormatStyle(this, PredefinedStyle.Hot);
            selectedItemFormatStyle = new ButtonBarFormatStyle(this, PredefinedStyle.Selected);
            // Both scroll buttons receive the same style object, so restyling it affects them
            // together.
            scrollForwardButton.rn = le;
            scrollBackButton.rn = le;
            Controls.Add(scrollBackButton);
            Controls.Add(scrollForwardButton);
            // Both buttons join the control's child collection. The forward one is then brought to
            // the top of the z-order, so it is drawn over the back button where they overlap.
            scrollForwardButton.BringToFront();
            // Set through the property last, after the scroll buttons exist. This start value is
            // item level, while ReadLayoutProperties falls back to group level when a layout lacks
            // the key.
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.ItemsLevel;
        }

        /// <summary>
        /// Only managed disposal releases the component container, which owns the drag timer and
        /// the theme image list created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ((System.ComponentModel.Container)components) != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container-owned drag timer and theme image list, plus a borderless,
        /// zero-size multiline edit box, and sends the timer's Tick to OnTimerTick. The image list
        /// uses 15 by 15 pixel images at 8-bit depth, with magenta treated as transparent.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            dragTimer = new Timer(components);
            themeImages = new ImageList(components);
            editBox = new TextBox();
            dragTimer.Tick += new EventHandler(OnTimerTick);
            themeImages.ColorDepth = ColorDepth.Depth8Bit;
            themeImages.ImageSize = new Size(15, 15);
            themeImages.TransparentColor = Color.Magenta;
            editBox.AutoSize = false;
            editBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            editBox.Location = new Point(230, 17);
            editBox.Multiline = true;
            editBox.Name = global::b.a(".\".\u0008?4;7?");
            editBox.Size = new Size(0, 0);
            editBox.TabIndex = 0;
            editBox.Text = global::b.a("");
            editBox.Leave += new EventHandler(d);
        }

        /// <summary>
        /// Handles two timer jobs during drag and drop, checked in this order: auto-scrolling,
        /// which moves the items one step per tick, and a pending open of the enabled group being
        /// dragged over.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs args)
        {
            if (autoScrolling)
            {
                // While auto-scrolling, upward scrolling wins when both direction flags are set.
                // The method then returns, so the group-open branch never runs on the same tick.
                a((Graphics)null, (ButtonBarItem)null);
                if (autoScrollUp)
                {
                    ScrollUp();
                }
                else if (autoScrollDown)
                {
                    ScrollDown();
                }
                return;
            }
            else if (openGroupPending && dragOverGroup.Enabled)
            {
                dragTimer.Start();
                // The top item and the selection are cleared before switching groups, so nothing
                // from the old group stays selected or marked as top.
                topItem = null;
                SelectItem(null);
                // For example, an items area of 0 by 120 fails the size test, so the group is
                // selected directly instead of through ScrollToGroup.
                if (!hx && itemsArea.Height > 0 && itemsArea.Width > 0 && ((int)(unfoldEffect)) == 0)
                {
                    ScrollToGroup(dragOverGroup);
                }
                else
                {
                    SelectedGroup = dragOverGroup;
                }
                // Update forces any invalidated area to paint at once, before the timer is stopped
                // and the pending state is cleared.
                base.Update();
                dragTimer.Stop();
                dragTimer.Dispose();
                // Clearing the pending flag and the hovered group keeps this branch from running
                // again until a new group open is set up.
                openGroupPending = false;
                dragOverGroup = null;
                ii = -1;
                dragTimer.Stop();
                dragTimer.Dispose();
            }
        }

        #region ButtonBarStyle supporting methods
        /// <summary>
        /// Applies the styles predefined by the control
        /// </summary>
        public void SetButtonBarStyle(ButtonBarStyle style)
        {
            // An undefined value throws before any state is touched, so a bad argument leaves the
            // current look unchanged.
            if (!Enum.IsDefined(typeof(ButtonBarStyle), style))
                throw new InvalidEnumArgumentException();

            // Every format style, the fore colour, both alpha modes and the blend colour are reset
            // first, so nothing from a previously applied style carries over.
            ResetItemsFormatStyle();

            ResetGroupsFormatStyle();
            ResetHoverGroupFormatStyle();
            ResetHoverItemFormatStyle();
            ResetSelectedItemFormatStyle();
            ResetGroupsBackgroundFormatStyle();
            ForeColor = SystemColors.ControlText;
            foreColorAlphaMode = AlphaMode.Empty;
            backColorAlphaMode = AlphaMode.Empty;

            ResetBlendColor();

            buttonBarStyle = style;
            // Only one of the predefined styles selects its matching visual style; all the others
            // use the standard one.
            if (style == ButtonBarStyle.Office2003)
                kv = Janus.Windows.ButtonBar.VisualStyle.Office2003;
            else
                kv = Janus.Windows.ButtonBar.VisualStyle.Standard;

            // Each case applies the shared baseline first and the style-specific method second, so
            // the specific settings override what the baseline reset. Five cases use large icons
            // with centred group text, and one uses small icons with near alignment. A defined
            // value with no case gets only the resets above.
            switch (style)
            {
                case ButtonBarStyle.Office2000:
                    ApplyCommonStyle(ButtonBarView.LargeIcons, Alignment.Center, style);
                    ApplyOffice2000Style();
                    break;
                case ButtonBarStyle.OfficeXP:
                    ApplyCommonStyle(ButtonBarView.LargeIcons, Alignment.Center, style);
                    ApplyOfficeXPStyle();
                    break;
                case ButtonBarStyle.OutlookExpress:
                    ApplyCommonStyle(ButtonBarView.LargeIcons, Alignment.Center, style);
                    ApplyOutlookExpressStyle();
                    break;
                case ButtonBarStyle.VisualStudio:
                    ApplyCommonStyle(ButtonBarView.SmallIcons, Alignment.Near, style);
                    ApplyVisualStudioStyle();
                    break;
                case ButtonBarStyle.CommonDialog:
                    ApplyCommonStyle(ButtonBarView.LargeIcons, Alignment.Center, style);
                    ApplyCommonDialogStyle();
                    break;
                case ButtonBarStyle.Office2003:
                    ApplyCommonStyle(ButtonBarView.LargeIcons, Alignment.Center, style);
                    ApplyOffice2003Style();
                    break;
            }

            //Always reset the groups background to the ButtonBarStyle
            GroupsBackgroundFormatStyle.ApplyStyle(style);
            // Called with false here, while ReadLayoutProperties, InitializeButtonBar and one
            // style-specific method call it with true.
            RecreateScrollers(false);
        }

        /// <summary>
        /// Applies styles to build Office2003, OfficeXP, OutlookExpress, VisualStudio, CommonDialog an Office200 rendering styles for the control
        /// </summary>
        private void ApplyCommonStyle(ButtonBarView view, Alignment alignment, ButtonBarStyle rendering)
        {
            // The baseline shared by every predefined style sets light 3D group and border
            // appearance, visible group headers, drop-line dragging and reset control styles. Each
            // group then gets the given view and text alignment with near image alignment, and
            // each item gets near image and text alignment with its own styles reset.
            GroupAppearance = Janus.Windows.ButtonBar.GroupAppearance.Light3D;
            HeaderGroupVisible = true;
            BorderStyle = Janus.Windows.ButtonBar.BorderStyle.Light3D;
            //Reset Styles
            ResetGroupsFormatStyle();
            ResetHoverGroupFormatStyle();
            ResetHoverItemFormatStyle();
            ResetItemsFormatStyle();
            ResetSelectedItemFormatStyle();
            ResetBlendColor();
            lf = -1;
            ForeColor = SystemColors.ControlText;
            DragStyle = Janus.Windows.ButtonBar.DragStyle.DropLine;
            // Groups and items are changed in place, so a group added later does not receive these
            // values.
            foreach (ButtonBarGroup group in buttonBarGroups)
            {
                group.View = view;
                group.ImageAlignment = Alignment.Near;
                group.TextAlignment = alignment;
                //Reset Styles
                group.ResetFormatStyle();
                group.ResetItemsFormatStyle();
                group.ResetBackgroundFormatStyle();
                // Items always get near text alignment, whatever alignment their group received.
                foreach (ButtonBarItem item in group.Items)
                {
                    item.ImageAlignment = Alignment.Near;
                    item.TextAlignment = Alignment.Near;
                    //Reset Styles
                    item.ResetFormatStyle();
                }
            }
        }

        /// <summary>
        /// Apply Visual Studio rendering style
        /// </summary>
        private void ApplyVisualStudioStyle()
        {
            // The only style-specific method that moves scrolling to group level and shows the
            // drop target as an inverted rectangle. It recreates the scrollers itself, and
            // SetButtonBarStyle recreates them again afterwards.
            DragStyle = Janus.Windows.ButtonBar.DragStyle.InvertedRect;
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel;
            KeepSelection = true;
            // itemAppearance and selectionArea are written directly to fields, unlike
            // KeepSelection and ScrollLocation, which go through their properties.
            itemAppearance = Janus.Windows.ButtonBar.ItemAppearance.PopUp;
            selectionArea = Janus.Windows.ButtonBar.SelectionArea.FullItem;
            SelectedItemFormatStyle.ApplyStyle(ButtonBarStyle.VisualStudio);
            ke = false;
            RecreateScrollers(true);
        }

        /// <summary>
        /// Item-level scrolling with the selection kept, full-item selection and pop-up items; no
        /// format style changes beyond the resets.
        /// </summary>
        private void ApplyOutlookExpressStyle()
        {
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.ItemsLevel;
            KeepSelection = true;
            selectionArea = Janus.Windows.ButtonBar.SelectionArea.FullItem;
            itemAppearance = Janus.Windows.ButtonBar.ItemAppearance.PopUp;
            ke = false;
        }
        /// <summary>
        /// Item-level scrolling without kept selection, with image-only selection and pop-up items;
        /// no format styles change beyond the resets.
        /// </summary>
        private void ApplyOffice2000Style()
        {
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.ItemsLevel;
            KeepSelection = false;
            selectionArea = Janus.Windows.ButtonBar.SelectionArea.Image;
            itemAppearance = Janus.Windows.ButtonBar.ItemAppearance.PopUp;
            itemAppearance = Janus.Windows.ButtonBar.ItemAppearance.PopUp;
            ke = false;
        }
        /// <summary>
        /// Same settings as the previous method but with flat items, and it applies its own
        /// selected and hover item styles.
        /// </summary>
        private void ApplyOfficeXPStyle()
        {
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.ItemsLevel;
            KeepSelection = false;
            selectionArea = Janus.Windows.ButtonBar.SelectionArea.Image;
            itemAppearance = Janus.Windows.ButtonBar.ItemAppearance.Flat;
            SelectedItemFormatStyle.ApplyStyle(ButtonBarStyle.OfficeXP);
            HoverItemFormatStyle.ApplyStyle(ButtonBarStyle.OfficeXP);
            ke = true;
        }
        /// <summary>
        /// Keeps the selection, with image-only selection and flat items. It is the only style that
        /// also restyles the groups and the style object shared by the scroll buttons.
        /// </summary>
        private void ApplyOffice2003Style()
        {
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.ItemsLevel;
            KeepSelection = true;
            selectionArea = Janus.Windows.ButtonBar.SelectionArea.Image;
            ke = true;
            itemAppearance = (Janus.Windows.ButtonBar.ItemAppearance.Flat);
            SelectedItemFormatStyle.ApplyStyle(ButtonBarStyle.Office2003);
            HoverItemFormatStyle.ApplyStyle(ButtonBarStyle.Office2003);
            GroupsFormatStyle.ApplyStyle(ButtonBarStyle.Office2003);
            this.le.ApplyStyle(ButtonBarStyle.Office2003);
        }
        /// <summary>
        /// The only style that hides group headers. Otherwise it keeps the selection, with
        /// full-item selection and flat items, and applies its own selected and hover item styles.
        /// </summary>
        private void ApplyCommonDialogStyle()
        {
            HeaderGroupVisible = false;
            ScrollLocation = Janus.Windows.ButtonBar.ScrollLocation.ItemsLevel;
            KeepSelection = true;
            selectionArea = Janus.Windows.ButtonBar.SelectionArea.FullItem;
            itemAppearance = (Janus.Windows.ButtonBar.ItemAppearance.Flat);
            SelectedItemFormatStyle.ApplyStyle(ButtonBarStyle.CommonDialog);
            HoverItemFormatStyle.ApplyStyle(ButtonBarStyle.CommonDialog);
            ke = true;
        }
        #endregion



        #region ButtonBar Properties
        /// <summary>
        /// Specifies how the drop target will be represented in a drag operation.
        /// </summary>
        [DefaultValue(DragStyle.DropLine), Description("Specifies how the drop target will be represented in a drag operation.")]
        public DragStyle DragStyle
        {
            get { return dragStyle; }
            // The setter only stores a changed value; it neither repaints nor raises anything.
            set
            {
                if (dragStyle != value)
                {
                    dragStyle = value;
                }
            }
        }
        #endregion

        #region HitTest Methods
        /// <summary>
        /// Tests the current mouse position, converted from screen to client coordinates.
        /// </summary>
        public HitTest HitTest()
        {
            Point point = System.Windows.Forms.Cursor.Position;
            point = PointToClient(point);
            return HitTest(point);
        }
        public HitTest HitTest(int x, int y)
        {
            Point point = new Point(x, y);
            return HitTest(point);
        }

        /// <summary>
        /// Only the Y coordinate decides what is searched: a group outside the vertical band of the
        /// items area, an item inside it, so a point inside the band never reports a group. For
        /// example, with the items area spanning Y 40 to 200, Y 30 tests groups, while Y 40, 100
        /// and 200 test items, since both edges count as inside.
        /// </summary>
        public HitTest HitTest(System.Drawing.Point point)
        {
            if (point.Y < itemsArea.Top || point.Y > itemsArea.Bottom)
            {
                if (GroupAt(point.X, point.Y) != null)
                {
                    return Janus.Windows.ButtonBar.HitTest.ButtonBarGroup;
                }
            }
            else if (ButtonBarItemAt(point.X, point.Y) != null)
            {
                return Janus.Windows.ButtonBar.HitTest.ButtonBarItem;
            }
            return Janus.Windows.ButtonBar.HitTest.None;
        }
        /// <summary>
        /// These overloads return whatever ButtonBarItemAt finds, which can be null, as the null
        /// checks in HitTest show. The parameterless one uses the cursor position in client
        /// coordinates.
        /// </summary>
        public ButtonBarItem GetItemFromPoint()
        {
            Point point = System.Windows.Forms.Cursor.Position;
            point = PointToClient(point);
            return  ButtonBarItemAt(point.X, point.Y);
        }
        public ButtonBarItem GetItemFromPoint(int x, int y)
        {
            return  ButtonBarItemAt(x, y);
        }

        public ButtonBarItem GetItemFromPoint(Point point)
        {
            return ButtonBarItemAt(point.X, point.Y);
        }
        /// <summary>
        /// Same pattern for groups through GroupAt; the result can be null when no group lies under
        /// the point.
        /// </summary>
        public ButtonBarGroup GetGroupFromPoint()
        {
            Point point = System.Windows.Forms.Cursor.Position;
            point = PointToClient(point);
            return  GroupAt(point.X, point.Y);
        }

        public ButtonBarGroup GetGroupFromPoint(int x, int y)
        {
            return  GroupAt(x, y);
        }

        public ButtonBarGroup GetGroupFromPoint(Point point)
        {
            return  GroupAt(point.X, point.Y);
        }
        #endregion

        /// <summary>
        /// Indicates if the ButtonBarItem appears sunken while its selected.
        /// </summary>
        [DefaultValue(true), Description("Indicates if the ButtonBarItem appears sunken while its selected.")]
        public bool KeepSelection
        {
            get { return  keepSelection; }
            // A changed value also switches jo's state between Normal and Selected when jo is set,
            // then repaints the whole control. Assigning the same value does nothing.
            set
            {
                if (keepSelection != value)
                {
                    keepSelection = value;
                    if ((jo != null))
                    {
                        if (value == false)
                        {
                            jo.state = ItemState.Normal;
                        }
                        else
                        {
                            jo.state = ItemState.Selected;
                        }
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// framePainter's gle runs first, then jx and jy are disposed. gjz is called on the painter
        /// field before it is released. Each field is nulled, so a repeated call skips it.
        /// </summary>
        private void ReleaseCachedDrawing()
        {
            framePainter.gle();
            if (jx != null)
            {
                jx.Dispose();
                jx = null ;
            }

            if (jy != null)
            {
                jy.Dispose();
                jy = null;
            }
            if (officePainter != null)
            {
                officePainter.gjz();
                officePainter = null;
            }
        }

        private void OnScrollUpButtonClick(object sender, EventArgs args)
        {
            ScrollUp();
        }
        private void OnScrollDownButtonClick(object sender, EventArgs args)
        {
            ScrollDown();
        }

        /// <summary>
        /// Moves the selected group's items one step toward the start, so the item before topItem
        /// comes into view. It returns unchanged when there is no top item or no visible item
        /// before it. The step size comes from that previous item. Afterwards the forward button is
        /// re-enabled if the last item again reaches past the items area, and the back button is
        /// disabled once the first item is on top.
        /// </summary>
        internal void ScrollUp()
        {
            System.Boolean horizontal =  false ;
            if (jw == ButtonBarOrientation.Horizontal)
            {
                horizontal = true;
            }
            ButtonBarItem lastItem ;
            // The last visible item is fetched before any item moves; its bounds are checked again
            // after the shift.
            lastItem = GetLastVisibleItem(selectedGroup);
            if (topItem == null)
            {
                return ;
            }
            ButtonBarItem previousItem ;
            previousItem = GetPreviousVisibleItem(topItem.od);
            if (previousItem == null)
            {
                return ;
            }
            System.Drawing.Rectangle bounds ;
            // For small icons the step is the previous item's full height, or its width when
            // horizontal. For example, a previous item 24 pixels high moves every item by 24. The
            // added zero leaves the value unchanged.
            if (selectedGroup.View == ButtonBarView.SmallIcons)
            {
                bounds = previousItem.Bounds;
                int itemHeight ;
                itemHeight = (bounds.Height + 0);
                bounds = previousItem.Bounds;
                System.Int32 itemWidth ;
                itemWidth = bounds.Width + 0;
                foreach (ButtonBarItem item in selectedGroup.Items)
                {
                    if (horizontal == false)
                    {
                        item.h(item.i() + itemHeight);
                    }
                    else
                    {
                        item.g(item.h() + itemWidth);
                    }
                }
                // Only the items area is invalidated, and the cached drawing is released because
                // the items have moved.
                this.Invalidate(itemsArea);
                ReleaseCachedDrawing();
                // With no last visible item the forward button gets a(false). Otherwise a(true) is
                // called only when the last item's far edge lies past the items area and c()
                // reports false.
                if (lastItem == null)
                {
                    scrollForwardButton.a(false);
                }
                else if (horizontal == false)
                {
                    bounds = lastItem.Bounds;
                    if (bounds.Bottom > itemsArea.Bottom && scrollForwardButton.c() == false)
                    {
                        scrollForwardButton.a(true);
                    }
                }
                else
                {
                    bounds = lastItem.Bounds;
                    if (bounds.Right > itemsArea.Right && scrollForwardButton.c() == false)
                    {
                        scrollForwardButton.a(true);
                    }
                }
            }
            else
            {
                // For large icons the vertical step is the item height plus its text height plus a
                // 10-pixel gap, and the horizontal step is the width plus 25. For example, 32 + 14
                // + 10 = 56 down and 60 + 25 = 85 across. With full-item selection the step
                // becomes the item height alone, 32, and the plain width, 60.
                bounds = previousItem.Bounds;
                System.Int32 boundsHeight ;
                boundsHeight = (bounds.Height + 0);
                bounds = previousItem.ItemTextBounds;
                int offsetY ;
                offsetY = boundsHeight + bounds.Height + 10;
                bounds = previousItem.Bounds;
                System.Int32 offsetX ;
                offsetX = (bounds.Width + 0) + 25;
                System.Boolean fullItemSelection ;
                fullItemSelection = false;
                if (SelectionArea == SelectionArea.FullItem)
                {
                    fullItemSelection = true;
                    bounds = previousItem.Bounds;
                    offsetY = bounds.Height;
                    offsetX = offsetX - 25;
                }
                // Besides the main shift, each item gets a second coordinate adjustment that
                // depends on full-item selection and uses its bounds after the shift.
                foreach (ButtonBarItem item in selectedGroup.Items)
                {
                    if (horizontal == false)
                    {
                        item.h(item.i() + offsetY);
                        if (fullItemSelection == false)
                        {
                            item.d(item.Bounds.Bottom + 2);
                        }
                        else
                        {
                            item.b(item.Bounds.Y + 5);
                            item.d(item.ItemImageBounds.Bottom + 2);
                        }
                    }
                    else
                    {
                        item.g(item.h() + offsetX);
                        if (fullItemSelection == false)
                        {
                            item.c(item.ItemTextBounds.X);
                        }
                        else
                        {
                            item.a(item.ItemImageBounds.X);
                            item.c(item.Bounds.Left);
                        }
                    }
                }
                this.Invalidate(itemsArea);
                // Here the forward check uses the last item's text bounds rather than its full
                // bounds.
                if (horizontal == false)
                {
                    bounds = lastItem.ItemTextBounds;
                    if (bounds.Bottom > itemsArea.Bottom && scrollForwardButton.c() == false)
                    {
                        scrollForwardButton.a(true);
                    }
                }
                else
                {
                    bounds = lastItem.ItemTextBounds;
                    if (bounds.Right > itemsArea.Right && scrollForwardButton.c() == false)
                    {
                        scrollForwardButton.a(true);
                    }
                }
            }
            // In the vertical layout, and for large icons, the previous item becomes the top. For
            // horizontal small icons the top is found by hit-testing one pixel inside the top-left
            // corner of the items area.
            if (horizontal == false || selectedGroup.View == ButtonBarView.LargeIcons)
            {
                topItem = previousItem;
            }
            else
            {
                topItem = ButtonBarItemAt(itemsArea.Left + 1, itemsArea.Top + 1);
            }
            // Reaching index zero disables the back button, since no item remains before the top
            // one.
            if (topItem != null && topItem.Index == 0)
            {
                scrollBackButton.a(false);
            }
        }

        /// <summary>
        /// Mirror of ScrollUp that moves items one step toward the end, taking the step from the
        /// current top item instead of the previous one. The whole body sits in a try block whose
        /// catch discards every exception, so callers such as the button handler and the drag timer
        /// never see one.
        /// </summary>
        internal void ScrollDown()
        {
            try
            {
                System.Boolean horizontal ;
                horizontal = false;
                if (jw == ButtonBarOrientation.Horizontal)
                {
                    horizontal = true;
                }
                ButtonBarItem lastItem ;
                lastItem = GetLastVisibleItem(selectedGroup);
                if (topItem == null)
                {
                    return ;
                }
                ButtonBarItem nextItem ;
                // Unlike ScrollUp, it carries on when there is no next visible item, so nextItem
                // may be null below.
                nextItem = GetNextVisibleItem(topItem.od);
                System.Drawing.Rectangle bounds ;
                // Small icons shift every item back by the top item's height, or by its width when
                // horizontal.
                if (selectedGroup.View == ButtonBarView.SmallIcons)
                {
                    foreach (ButtonBarItem item in selectedGroup.Items)
                    {
                        if (horizontal == false)
                        {
                            item.h(item.i() - (topItem.Bounds.Height + 0));
                        }
                        else
                        {
                            item.g(item.h() - (topItem.Bounds.Width + 0));
                        }
                    }
                    this.Invalidate(itemsArea);
                    ReleaseCachedDrawing();
                    // The top item advances only while its Index is below lastItem.od. In the
                    // horizontal case the new top is found by hit-testing just inside the top-left
                    // corner of the items area.
                    if (topItem.Index < lastItem.od)
                    {
                        if (horizontal == false)
                        {
                            topItem = nextItem;
                        }
                        else
                        {
                            topItem = ButtonBarItemAt(itemsArea.Left + 1, itemsArea.Top + 1);
                        }
                    }
                    // Once the top item is past index zero, the back button is re-enabled if c()
                    // reports false.
                    if (topItem.Index > 0 && scrollBackButton.c() == false)
                    {
                        scrollBackButton.a(true);
                    }
                    // The forward button is disabled when the last item fits: vertically, its
                    // bottom is at or above the bottom of the items area; horizontally, its right
                    // edge is strictly left of the area's right edge. A missing last item disables
                    // it too.
                    if (horizontal == false)
                    {
                        if (lastItem != null)
                        {
                            bounds = lastItem.Bounds;
                            if (bounds.Bottom <= itemsArea.Bottom)
                            {
                                scrollForwardButton.a(false);
                            }
                        }
                        else
                        {
                            scrollForwardButton.a(false);
                        }
                    }
                    else
                    {
                        if (lastItem != null)
                        {
                            bounds = lastItem.Bounds;
                            if (bounds.Right < itemsArea.Right)
                            {
                                scrollForwardButton.a(false);
                            }
                        }
                        else
                        {
                            scrollForwardButton.a(false);
                        }
                    }
                }
                else
                {
                    // The large-icon step is computed as in ScrollUp but from the top item: height
                    // plus text height plus 10 down and width plus 25 across, or just the height
                    // and width with full-item selection.
                    System.Int32 boundsHeight ;
                    bounds = topItem.Bounds;
                    boundsHeight = (bounds.Height + 0);
                    bounds = topItem.ItemTextBounds;
                    int offsetY ;
                    offsetY = boundsHeight + bounds.Height + 10;
                    bounds = topItem.Bounds;
                    System.Int32 offsetX ;
                    offsetX = (bounds.Width + 0) + 25;
                    System.Boolean fullItemSelection ;
                    fullItemSelection = false;
                    if (SelectionArea == SelectionArea.FullItem)
                    {
                        fullItemSelection = true;
                        bounds = topItem.Bounds;
                        offsetY = bounds.Height;
                        offsetX = offsetX - 25;
                    }
                    foreach (ButtonBarItem item in selectedGroup.Items)
                    {
                        if (horizontal == false)
                        {
                            item.h(item.i() - offsetY);
                            if (fullItemSelection == false)
                            {
                                item.d(item.Bounds.Bottom + 2);
                            }
                            else
                            {
                                item.b(item.Bounds.Y + 5);
                                item.d(item.ItemImageBounds.Bottom + 2);
                            }
                        }
                        else
                        {
                            item.g(item.h() - offsetX);
                            if (fullItemSelection == false)
                            {
                                item.c(item.ItemTextBounds.X);
                            }
                            else
                            {
                                item.c(item.Bounds.Left);
                                item.a(item.ItemImageBounds.X);
                            }
                        }
                    }
                    this.Invalidate(itemsArea);
                    // The top item advances to nextItem only when one exists and the current Index
                    // is below nextItem.od.
                    if (nextItem != null && topItem.Index < nextItem.od)
                    {
                        topItem = nextItem;
                    }
                    if (topItem != null && topItem.Index > 0 && scrollBackButton.c() == false)
                    {
                        scrollBackButton.a(true);
                    }
                    // Vertically, the forward button is also disabled when the top item is already
                    // the last one; the horizontal test checks only the text's right edge.
                    if (horizontal == false)
                    {
                        bounds = lastItem.ItemTextBounds;
                        if (bounds.Bottom <= itemsArea.Bottom || topItem == lastItem)
                        {
                            scrollForwardButton.a(false);
                        }
                    }
                    else
                    {
                        bounds = lastItem.ItemTextBounds;
                        if (bounds.Right < itemsArea.Right)
                        {
                            scrollForwardButton.a(false);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        
    }
}
