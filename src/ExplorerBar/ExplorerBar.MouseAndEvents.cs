/*
 * Handles mouse input for the ExplorerBar. OnMouseDown records which group or link item was
 * pressed, OnMouseMove keeps hover state, cursor and tooltip current, and OnMouseUp turns a press
 * and release on the same target into a click, a close or an expand toggle. The hover, press and
 * focus fields (mouseOverGroup, focusedItem, focusedGroup, mouseOverItem) are changed through the
 * _Set helpers, which reset the old element's state and invalidate its area before marking the new
 * one. Public HitTest, GetItemAt and GetGroupAt overloads map client or cursor points to groups
 * and items. The rest of the file holds the alpha-mode properties and the events, which are stored
 * in the control's Events list and raised by protected virtual On methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
    /// <summary>
    /// Represents an Explorer bar control.
    /// </summary>
    public partial class ExplorerBar : Control, IStyleManagerSupport, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl
    {
        private static readonly object EventClickID = new object();

        /// <summary>
        /// Completes a press begun in OnMouseDown. The group branch runs only when the hovering
        /// group is enabled and Selected or SelectedFocus, which OnMouseDown sets on the pressed
        /// group. Otherwise a link item counts as clicked only when the item under the release
        /// point is the one that was pressed. Press state is cleared at the end of every path, so
        /// the next release starts fresh.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.HoveringGroup != null &&
                (this.HoveringGroup.State == ItemState.Selected || this.HoveringGroup.State == ItemState.SelectedFocus) &&
                this.HoveringGroup.Enabled)
            {
                // Clears the pressed look of the close button before deciding what the release
                // means.
                this.HoveringGroup.MouseDown = false;

                // zp was set in OnMouseDown when the press landed inside the group's close button
                // bounds, so this branch handles close-button releases.
                if (this.zp)
                {
                    Rectangle closeRect = this.mouseOverGroup.CloseButtonBounds;

                    // A press inside the close button followed by a release outside it does
                    // nothing, so the user can back out by dragging away.
                    if (closeRect.Contains(e.X, e.Y))
                    {
                        ExplorerBarGroup group = this.mouseOverGroup;

                        GroupCancelEventArgs e2 = new GroupCancelEventArgs(group);
                        // GroupClosing handlers may set Cancel. The group is hidden and
                        // GroupClosed raised only if none of them did.
                        OnGroupClosing(e2);

                        if (e2.Cancel == false)
                        {
                            // Closing only hides the group and does not remove it from the
                            // collection.
                            group.Visible = false;
                            GroupEventArgs e3 = new GroupEventArgs(group);
                            OnGroupClosed(e3);
                        }
                    }
                }
                else
                {
                    // OnMouseUp will be called even if there was no prior MouseDown event.
                    if (this.PressingGroup == this.HoveringGroup)
                    {
                        // Kept in a local so that selection and expansion act on this group after
                        // the GroupClick handlers have run.
                        ExplorerBarGroup hoveringGroup = this.HoveringGroup;

                        GroupEventArgs eClick = new GroupEventArgs(this.HoveringGroup);
                        OnGroupClick(eClick);

                        // This has no effect when selectable is false (see SelectedGroupField_Set).
                        // Expanding still happens.
                        this.SelectedGroupField_Set(hoveringGroup);

                        if (hoveringGroup.Expandable)
                        {
                            // Toggles expansion and repaints the rectangle returned by c() for
                            // this group.
                            hoveringGroup.Expanded = !hoveringGroup.Expanded;
                            this.Invalidate(hoveringGroup.c());
                        }

                        // After the click, a group that is still hovered drops from SelectedFocus
                        // back to Focus, the hover look.
                        if (this.mouseOverGroup != null)
                        {
                            HoveringGroup.State = ItemState.Focus;
                        }
                    }
                }
            }
            else if (this.PressingItem != null && this.PressingItem == GetItemAt(e.X, e.Y))
            {
                // Order: SelectedItem is set, then HoveringItem_Set assigns it again and may take
                // keyboard focus, and only then is ItemClick raised, so handlers see the new
                // selection.
                ItemEventArgs e4 = new ItemEventArgs(this.PressingItem);
                this.SelectedItem = this.PressingItem;
                this.HoveringItem_Set(this.PressingItem);
                OnItemClick(e4);                
            }

            // Resets the close-button flag so a later OnMouseMove or OnMouseUp does not treat the
            // next press as a close-button press.
            this.zp = false;

            this.PressingGroup_Set(null);
            this.PressingItem_Set(null);
        }

        /// <summary>
        /// Reacts to the left button only. A selectable control takes focus first. A hit on a group
        /// caption takes precedence: it records the press, marks the group SelectedFocus and
        /// returns. Otherwise only a visible, enabled LinkButton item in an enabled group that is
        /// not a container becomes the pressed item. For any other item OnMouseUp finds no
        /// PressingItem and raises no ItemClick.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                if (this.selectable == true)
                {
                    TabStops.SelectControl(this);
                }

                ExplorerBarGroup group = this.GroupFromPoint(e.X, e.Y);

                if (group != null && group.Enabled && base.Enabled)
                {
                    // zp records whether the press is on the close button. OnMouseMove and
                    // OnMouseUp both read it.
                    this.zp = group.CloseButtonBounds.Contains(e.X, e.Y);

                    group.State = ItemState.SelectedFocus;

                    // A close-button press only shows the button as pressed and leaves the hover
                    // group unchanged. A caption press makes the group the hovering group, which
                    // OnMouseUp requires to equal PressingGroup.
                    if (this.zp)
                        group.MouseDown = true;
                    else
                        this.HoveringGroup_Set(group);

                    this.PressingGroup_Set(group);

                    return;
                }

                ExplorerBarItem item = GetItemAt(e.X, e.Y);

                if (item != null && item.Visible == true &&
                    item.ItemType == ItemType.LinkButton &&
                    item.Enabled == true &&
                    base.Enabled &&
                    item.Group.Enabled &&
                    item.Container == false)
                {
                    this.PressingItem_Set(item);
                }
            }
        }

        /// <summary>
        /// Layers the control style, then groupsFormatStyle, then the group's FormatStyle, each through Inherit.
        /// Intermediate styles are released unless they are the same object as the result. The
        /// returned style is not released here.
        /// </summary>
        private ExplorerBarFormatStyle GetStyle(ExplorerBarGroup expander)
        {
            ExplorerBarFormatStyle stye1 = this.CreateControlFormatStyle();
            ExplorerBarFormatStyle style = stye1.Merge(this.groupsFormatStyle);
            ExplorerBarFormatStyle style2 = style.Merge(expander.FormatStyle);

            if (style != style2)
                style.Dispose();

            if (stye1 != style2)
                stye1.Dispose();

            return style2;
        }
        
        #region Focus and Selection management

        /// <summary>
        /// Read-only alias for mouseOverGroup. Writes go through HoveringGroup_Set.
        /// </summary>
        private ExplorerBarGroup HoveringGroup
        {
            get { return mouseOverGroup; }
        }

        /// <summary>
        /// When the group changes, the old group has MouseDown and MouseOver cleared, is reset to
        /// Normal and is repainted, and the new group gets Focus. When OnMouseMove passes the same
        /// group again on each move, the state switches between Normal, while over the close button
        /// or during a close press, and Focus. A group in SelectedFocus is left untouched, so
        /// dragging over a pressed caption keeps its pressed look.
        /// </summary>
        private void HoveringGroup_Set(ExplorerBarGroup group)
        {
            if (this.mouseOverGroup != group)
            {
                if (this.mouseOverGroup != null)
                {
                    this.HoveringGroup.MouseDown = false;
                    this.mouseOverGroup.MouseOver = false;
                    this.mouseOverGroup.State = ItemState.Normal;

                    this.Invalidate(this.mouseOverGroup.c());
                }

                this.mouseOverGroup = group;

                if (this.mouseOverGroup != null)
                {
                    // Selected groups keep their state, and a group whose close button is under
                    // the mouse is not focused, so Focus shows only while the mouse is over the
                    // caption.
                    if (this.mouseOverGroup.State != ItemState.Selected && 
                        this.mouseOverGroup.State != ItemState.SelectedFocus &&
                        this.mouseOverGroup.MouseOver == false)
                    {
                        this.mouseOverGroup.State = ItemState.Focus;
                    }

                    this.Invalidate(this.mouseOverGroup.c());
                }
            }
            else if (this.mouseOverGroup != null && this.mouseOverGroup.State != ItemState.SelectedFocus)
            {
                // group is the same object as mouseOverGroup here, so this tests whether the mouse is over the
                // current group's close button.
                if (group.MouseOver ||
                    this.zp)
                    this.mouseOverGroup.State = ItemState.Normal;
                else
                {
                    // Repainting happens only on this path. The Normal branch above changes state
                    // without invalidating.
                    this.mouseOverGroup.State = ItemState.Focus;
                    this.Invalidate(this.mouseOverGroup.c());
                }
            }
        }

        /// <summary>
        /// Alias for focusedItem, the selected and focused item. The item under the mouse is
        /// tracked separately in mouseOverItem.
        /// </summary>
        private ExplorerBarItem HoveringItem
        {
            get { return focusedItem; }
        }

        /// <summary>
        /// When selectable is false, only clearing to null is accepted. A non-null item takes keyboard
        /// focus for the control unless it is a container. It also clears focusedGroup, so SelectedGroup
        /// falls back to the item's group.
        /// </summary>
        private void HoveringItem_Set(ExplorerBarItem item)
        {
            if (this.focusedItem != item)
            {
                if (this.selectable == false && item != null)
                    return;

                focusedItem = item;

                if (this.focusedItem != null)
                {
                    if (this.HoveringItem.Container == false && this.Focused == false)
                    {
                        TabStops.SelectControl(this);
                    }

                    this.focusedGroup = null;
                }

                // Assigned even when item is null, so clearing focus also clears the selection.
                SelectedItem = item;
                // Repaints the whole control, not just the old and new item rectangles.
                Invalidate();
            }
        }

        /// <summary>
        /// focusedGroup takes precedence. Otherwise the group of focusedItem is returned, or null when neither is set.
        /// </summary>
        private ExplorerBarGroup SelectedGroup
        {
            get
            {
                if (this.focusedGroup != null)
                {
                    return this.focusedGroup;
                }
                else if (this.focusedItem != null)
                {
                    return this.focusedItem.Group;
                }

                return null;
            }
        }

        /// <summary>
        /// Counterpart of HoveringItem_Set. Selecting a group clears focusedItem so that SelectedGroup
        /// reports this group. When selectable is false, only null is accepted.
        /// </summary>
        private void SelectedGroupField_Set(ExplorerBarGroup group)
        {
            if (this.focusedGroup != group)
            {
                if (this.selectable == false && group != null)
                    return;

                focusedGroup = group;

                if (this.focusedGroup != null)
                {
                    this.focusedItem = null;
                }
                Invalidate();
            }
        }
        
        /// <summary>
        /// Alias for mouseOverItem, the item currently under the mouse, which OnMouseMove
        /// maintains.
        /// </summary>
        private ExplorerBarItem HoveringExplorerBarItem
        {
            get { return mouseOverItem; }
        }

        /// <summary>
        /// Swaps the hover item. The previous item is reset to Normal without checking its current
        /// state. The new item gets Focus unless it is SelectedFocus, and the bounds of both are
        /// invalidated. Passing null only clears the hover item.
        /// </summary>
        private void HoveringExplorerBarItemField_Set(ExplorerBarItem item)
        {
            if (item != this.mouseOverItem)
            {
                if (mouseOverItem != null)
                {
                    mouseOverItem.itemState = ItemState.Normal;
                    Invalidate(mouseOverItem.Bounds);
                }

                mouseOverItem = item;

                if (mouseOverItem != null)
                {
                    if (mouseOverItem.itemState != ItemState.SelectedFocus)
                        mouseOverItem.itemState = ItemState.Focus;
                    
                    Invalidate(mouseOverItem.Bounds);
                }
            }
        }
        
        #endregion

        /// <summary>
        /// A non-null cursor replaces the control's cursor. The original is saved in zu only on the
        /// first change, so moving between elements with different cursors still restores the first
        /// saved one. Example: Default, then Hand (zu = Default), then IBeam (zu stays Default),
        /// then null restores Default and clears zu. Null does nothing when nothing was saved.
        /// </summary>
        private void ChangeCursor(Cursor cursor)
        {
            if (cursor == null)
            {
                if (this.zu != null)
                {
                    base.Cursor = this.zu;
                    this.zu = null;
                }
            }
            else
            {
                if (cursor != this.Cursor)
                {
                    if (this.zu == null)
                    {
                        this.zu = this.Cursor;
                    }

                    base.Cursor = cursor;
                }
            }
        }

        /// <summary>
        /// Groups are tested before items. A group hit updates the cursor, tooltip, pressed look
        /// and hover state, clears the item hover and returns. With no group under the mouse the
        /// group hover is cleared and items are tested. When there is neither, the cursor is
        /// restored, the tooltip is disposed and the item hover is cleared.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Gets the group in the next position.
            ExplorerBarGroup group = this.GroupFromPoint(e.X, e.Y);

            // Goes through the ToolTip procedures.
            if (group != null)
            {
                // Change Cursor           
                this.ChangeCursor(group.Cursor);

                if (group.ToolTipText != String.Empty)
                {
                    // zy holds the Id of the group whose tooltip is showing, so the tooltip is
                    // recreated only when the mouse moves to a different group. zx is reset to -1
                    // so that returning to an item sets its tooltip again.
                    if (this.zy != group.Id)
                    {
                        this.zy = group.Id;
                        this.zx = -1;
                        this.SetToolTip(group.ToolTipText);
                    }
                }
                else
                {
                    // A group without tooltip text disposes any existing ToolTip and resets both
                    // Ids.
                    if (this.zw != null)
                    {
                        this.zw.Dispose();
                        this.zw = null;
                        this.zx = -1;
                        this.zy = -1;
                    }
                }

                // While dragging with the left button during a close press, the close button looks
                // pressed only while the pointer is inside it. Otherwise the group is kept
                // SelectedFocus.
                if (e.Button == MouseButtons.Left)
                {
                    if (this.zp)
                        group.MouseDown = group.CloseButtonBounds.Contains(e.X, e.Y);
                    else
                        group.State = ItemState.SelectedFocus;
                }                

                this.HoveringExplorerBarItemField_Set(null);
                // MouseOver is true only over the close button. HoveringGroup_Set reads it to
                // choose between Normal and Focus.
                group.MouseOver = group.CloseButtonBounds.Contains(e.X, e.Y);

                this.HoveringGroup_Set(group);
                
                return;
            }
            else
            {
                this.HoveringGroup_Set(null);
            }

            // When the mouse is not over an ExplorerBarGroup
            ExplorerBarItem item = GetItemAt(e.X, e.Y);

            if (item != null)
            {
                // Change Cursor           
                this.ChangeCursor(item.Cursor);

                // Unlike the group case, an item with empty tooltip text leaves the existing
                // ToolTip in place. It is removed only when the mouse is over neither a group nor
                // an item.
                if (item.ToolTipText != String.Empty && this.zx != item.Id)
                {
                    this.zx = item.Id;
                    this.zy = -1;
                    this.SetToolTip(item.ToolTipText);
                }

                this.HoveringExplorerBarItemField_Set(item);
                
                return;
            }
            else
            {
                // Restores the cursor saved by ChangeCursor, if any.
                this.ChangeCursor(null);

                // Remove ToolTip.
                if (zw != null)
                {
                    zw.Dispose();
                    zw = null;
                    this.zx = -1;
                    this.zy = -1;
                }
            }

            this.HoveringExplorerBarItemField_Set(null);
        }

        /// <summary>
        /// Indicates whether a ToolTip is shown when the mouse passes over a group or item.
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether a ToolTip is shown when the mouse passes over a group or item.")]
        public bool ShowToolTips
        {
            get { return this.zv; }
            set { this.zv = value; }
        }

        /// <summary>
        /// Acts only when the control has no parent form or the parent form contains focus, and zv
        /// (ShowToolTips) is true. Each call disposes the previous ToolTip and creates a new one
        /// with the text, so at most one exists at a time. When the call is skipped, zw is left as
        /// it was.
        /// </summary>
        private void SetToolTip(string toolTip)
        {
            if ((this.ParentForm == null) || (this.ParentForm.ContainsFocus))
            {
                if (zv)
                {
                    if (this.zw != null)
                    {
                        this.zw.Dispose();
                        this.zw = null;
                    }

                    this.zw = new ToolTip();
                    this.zw.SetToolTip(this, toolTip);
                }
            }
        }

        /// <summary>
        /// Converts the current screen cursor position to client coordinates.
        /// </summary>
        public HitTest HitTest()
        {
            Point p = Cursor.Position;
            p = base.PointToClient(p);

            return this.HitTest(p);
        }

        public HitTest HitTest(int x, int y)
        {
            Point p = new Point(x, y);
            return this.HitTest(p);
        }

        /// <summary>
        /// A visible scroll bar is tested first. The groups in xp are then tested in collection
        /// order, and for the first group whose c() rectangle contains the point the result is
        /// ExplorerBarGroup, or ExplorerBarItem if its d() rectangle contains the point.
        /// </summary>
        public HitTest HitTest(Point pt)
        {
            // Checks the ScrollBar.
            if (verticalScrollBar.Bounds.Contains(pt) && verticalScrollBar.Visible)
            {
                return Janus.Windows.ExplorerBar.HitTest.ScrollBar;
            }

            // Goes through the explorer bar groups if the ScrollBar wasn't hit.
            foreach (ExplorerBarGroup group in this.xp)
            {
                // If the current's group caption was hit return the result.
                if (group.c().Contains(pt))
                {
                    return Janus.Windows.ExplorerBar.HitTest.ExplorerBarGroup;
                }
                // If the current's group inner items were hit return the result.
                else if (group.d().Contains(pt))
                {
                    return Janus.Windows.ExplorerBar.HitTest.ExplorerBarItem;
                }
            }

            return Janus.Windows.ExplorerBar.HitTest.None;
        }

        /// <summary>
        /// Raises ItemClick without changing selection or hover, unlike the mouse-up path.
        /// </summary>
        internal void FireClickEvent(ExplorerBarItem item)
        {
            ItemEventArgs e = new ItemEventArgs(item);
            OnItemClick(e);
        }

        /// <summary>
        /// Uses the current screen cursor position, converted to client coordinates.
        /// </summary>
        public ExplorerBarItem GetItemAt()
        {
            Point p = Cursor.Position;
            p = base.PointToClient(p);

            return this.ItemFromPoint(p.X, p.Y);
        }

        public ExplorerBarItem GetItemAt(int x, int y)
        {
            return this.ItemFromPoint(x, y);
        }

        public ExplorerBarItem GetItemAt(Point point)
        {
            return this.ItemFromPoint(point.X, point.Y);
        }

        public ExplorerBarGroup GetGroupAt()
        {
            Point p = Cursor.Position;
            p = base.PointToClient(p);

            return this.GroupFromPoint(p.X, p.Y);
        }

        public ExplorerBarGroup GetGroupAt(int x, int y)
        {
            return this.GroupFromPoint(x, y);
        }

        public ExplorerBarGroup GetGroupAt(Point point)
        {
            return this.GroupFromPoint(point.X, point.Y);
        }

        /// <summary>
        /// Returns the first visible group in xp whose c() rectangle contains the point, or null.
        /// Item areas are not considered.
        /// </summary>
        private ExplorerBarGroup GroupFromPoint(int x, int y)
        {
            foreach (ExplorerBarGroup group in xp)
            {
                // Gets only the groups that are visible.
                if (group.Visible == false)
                {
                    continue;
                }

                if (group.c().Contains(x, y))
                {
                    return group;
                }
            }

            return null;
        }

        #region ExplorerBarArea Alpha stuff

        /// <summary>
        /// Accepts -1 through 255 and throws for anything else. A change invalidates the control
        /// and its children through Invalidate(true).
        /// </summary>
        [DefaultValue(-1), Description("Gets or sets a value specifying the level of alpha (transparency) used to draw the objects in the ExplorerBar control.")]
        public int Alpha
        {
            get { return this.zz; }
            set
            {
                if (value < -1 || value > 255)
                    throw new ArgumentOutOfRangeException();

                if (value != this.zz)
                {
                    this.zz = value;
                    this.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Undefined enum values throw InvalidEnumArgumentException. Inherit is rejected because
        /// this value is the fallback that the back and fore modes resolve to.
        /// </summary>
        [DefaultValue(AlphaMode.Opaque), Description("Specifies the level of alpha to use in the ExplorerBar control.")]
        public AlphaMode AlphaMode
        {
            get { return this.aaa; }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                    throw new InvalidEnumArgumentException();

                if (value == AlphaMode.Inherit)
                    throw new ArgumentException();

                if (this.aaa != value)
                {
                    this.aaa = value;
                    this.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Inherit is allowed here and makes GetBackColorAlphaMode fall back to AlphaMode.
        /// </summary>
        [DefaultValue(AlphaMode.Inherit), Description("Specifies the level of alpha (transparency) to use in the background.")]
        public AlphaMode BackColorAlphaMode
        {
            get { return this.aab; }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                    throw new InvalidEnumArgumentException();

                if (value != this.BackColorAlphaMode)
                {
                    this.aab = value;
                    this.Invalidate(true);
                }
            }
        }

        [DefaultValue(AlphaMode.Inherit), Description("Specifyies the level of alpha (transparency) to use in the foreground.")]
        public AlphaMode ForeColorAlphaMode
        {
            get { return this.aac; }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                    throw new InvalidEnumArgumentException();

                if (this.aac != value)
                {
                    this.aac = value;
                    this.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Returns the back color mode unless it is Inherit, and otherwise the control's AlphaMode
        /// (aaa). Example: back mode Inherit with AlphaMode Opaque resolves to Opaque.
        /// </summary>
        private AlphaMode GetBackColorAlphaMode()
        {
            if (this.BackColorAlphaMode != AlphaMode.Inherit)
                return this.BackColorAlphaMode;

            return this.aaa;
        }

        /// <summary>
        /// Same resolution for the fore color: aac unless it is Inherit, and otherwise aaa.
        /// </summary>
        private AlphaMode GetForeColorAlphaMode()
        {
            if (this.aac != AlphaMode.Inherit)
                return this.aac;

            return this.aaa;
        }
        #endregion

        #region Events

        /// <summary>
        /// Each event below uses a static key object into the control's Events list, so handler
        /// storage exists only for events that have subscribers. Each On method fetches the
        /// combined delegate and calls it only when it is non-null.
        /// </summary>
        private static readonly object EventGroupExpandingID = new object();
        [Description("Event fired when an ExplorerBarGroup is about to be expanded by either a programmatic modification or user interaction.")]
        public event GroupCancelEventHandler GroupExpanding
        {
            add { base.Events.AddHandler(EventGroupExpandingID, value); }
            remove { base.Events.RemoveHandler(EventGroupExpandingID, value); }
        }

        protected virtual void OnGroupExpanding(GroupCancelEventArgs e)
        {
            GroupCancelEventHandler handler = base.Events[EventGroupExpandingID] as GroupCancelEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventGroupClosingID = new object();
        [Description("Event fired when an ExplorerBarGroup is about to be closed by user interaction.")]
        public event GroupCancelEventHandler GroupClosing
        {
            add { base.Events.AddHandler(EventGroupClosingID, value); }
            remove { base.Events.RemoveHandler(EventGroupClosingID, value); }
        }

        /// <summary>
        /// OnMouseUp reads the Cancel flag after this returns to decide whether to hide the group.
        /// </summary>
        protected virtual void OnGroupClosing(GroupCancelEventArgs e)
        {
            GroupCancelEventHandler handler = base.Events[EventGroupClosingID] as GroupCancelEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventGroupClosedID = new object();
        [Description("Event fired when an ExplorerBarGroup is closed by user interaction.")]
        public event GroupEventHandler GroupClosed
        {
            add { base.Events.AddHandler(EventGroupClosedID, value); }
            remove { base.Events.RemoveHandler(EventGroupClosedID, value); }
        }

        protected virtual void OnGroupClosed(GroupEventArgs e)
        {
            GroupEventHandler handler = base.Events[EventGroupClosedID] as GroupEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventGroupCollapsingID = new object();
        [Description("Event fired when an ExplorerBarGroup is about to be collapsed by either a programmatic modification or user interaction.")]
        public event GroupCancelEventHandler GroupCollapsing
        {
            add { base.Events.AddHandler(EventGroupCollapsingID, value); }
            remove { base.Events.RemoveHandler(EventGroupCollapsingID, value); }
        }

        protected virtual void OnGroupCollapsing(GroupCancelEventArgs e)
        {
            GroupCancelEventHandler handler = base.Events[EventGroupCollapsingID] as GroupCancelEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventGroupExpandedID = new object();
        [Description("Event fired when an ExplorerBarGroup was expanded by either a programmatic modification or user interaction.")]
        public event GroupEventHandler GroupExpanded
        {
            add { base.Events.AddHandler(EventGroupExpandedID, value); }
            remove { base.Events.RemoveHandler(EventGroupExpandedID, value); }
        }

        protected virtual void OnGroupExpanded(GroupEventArgs e)
        {
            GroupEventHandler handler = base.Events[EventGroupExpandedID] as GroupEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventGroupCollapsedID = new object();
        [Description("Event fired when an ExplorerBarGroup was collapsed by either a programmatic modification or user interaction.")]
        public event GroupEventHandler GroupCollapsed
        {
            add { base.Events.AddHandler(EventGroupCollapsedID, value); }
            remove { base.Events.RemoveHandler(EventGroupCollapsedID, value); }
        }

        protected virtual void OnGroupCollapsed(GroupEventArgs e)
        {
            GroupEventHandler handler = base.Events[EventGroupCollapsedID] as GroupEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        
        private static readonly object EventLayoutLoadID = new object();
        [Description("Occurs after a layout is loaded.")]
        public event EventHandler LayoutLoad
        {
            add { base.Events.AddHandler(EventLayoutLoadID, value); }
            remove { base.Events.RemoveHandler(EventLayoutLoadID, value); }
        }

        protected virtual void OnLayoutLoad(EventArgs e)
        {
            EventHandler handler = base.Events[EventLayoutLoadID] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventCurrentLayoutChangedID = new object();
        [Description("Occurs after the CurrentLayout property has changed.")]
        public event EventHandler CurrentLayoutChanged
        {
            add { base.Events.AddHandler(EventCurrentLayoutChangedID, value); }
            remove { base.Events.RemoveHandler(EventCurrentLayoutChangedID, value); }
        }

        protected virtual void OnCurrentLayoutChanged(EventArgs e)
        {
            EventHandler handler = base.Events[EventCurrentLayoutChangedID] as EventHandler;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventCurrentLayoutChangingID = new object();
        [Description("Occurs before the CurrentLayout property changes")]
        public event System.ComponentModel.CancelEventHandler CurrentLayoutChanging
        {
            add { base.Events.AddHandler(EventCurrentLayoutChangingID, value); }
            remove { base.Events.RemoveHandler(EventCurrentLayoutChangingID, value); }
        }

        protected virtual void OnCurrentLayoutChanging(CancelEventArgs e)
        {
            CancelEventHandler handler = base.Events[EventCurrentLayoutChangingID] as CancelEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventItemClickID = new object();
        [Description("Event fired when the user clicks on an ExplorerBarItem.")]
        public event ItemEventHandler ItemClick
        {
            add { base.Events.AddHandler(EventItemClickID, value); }
            remove { base.Events.RemoveHandler(EventItemClickID, value); }
        }

        /// <summary>
        /// Raised by OnMouseUp after the selection changes, and by FireClickEvent.
        /// </summary>
        protected virtual void OnItemClick(ItemEventArgs e)
        {
            ItemEventHandler handler = base.Events[EventItemClickID] as ItemEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventDrawExplorerBarAreaID = new object();
        public event DrawExplorerBarAreaEventHandler DrawExplorerBarArea
        {
            add { base.Events.AddHandler(EventDrawExplorerBarAreaID, value); }
            remove { base.Events.RemoveHandler(EventDrawExplorerBarAreaID, value); }
        }

        /// <summary>
        /// ExplorerBarContainerControl.OnPaint skips its default background when the event args
        /// come back with Handled set.
        /// </summary>
        protected virtual void OnDrawExplorerBarArea(DrawExplorerBarAreaEventArgs e)
        {
            DrawExplorerBarAreaEventHandler handler = base.Events[EventDrawExplorerBarAreaID] as DrawExplorerBarAreaEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static readonly object EventGroupClickID = new object();
        [Description("Event fired when the user clicks on a ExplorerBarGroup.")]
        public event GroupEventHandler GroupClick
        {
            add { base.Events.AddHandler(EventGroupClickID, value); }
            remove { base.Events.RemoveHandler(EventGroupClickID, value); }
        }

        /// <summary>
        /// Raised by OnMouseUp before the group is selected and its expansion toggled.
        /// </summary>
        protected virtual void OnGroupClick(GroupEventArgs e)
        {
            GroupEventHandler handler = base.Events[EventGroupClickID] as GroupEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
