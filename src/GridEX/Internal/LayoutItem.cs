/*
 * Models one rectangular piece of a laid-out grid row, such as a cell, header, selector,
 * separator, expand box or in-cell button, and answers sizing, text, image, border and hit
 * questions about it. It answers from its item type, its column or column set, and its owning
 * LayoutRow. Text, Value, ItemImage and GetImageIndex read current data through Owner.GridEXRow
 * and Column.Index, so they reflect the row at the time of the call. The border properties combine
 * AllowedBorders, AllowBottomBorder and Format.GridLines, and ApplyMarginsAndBorders subtracts
 * those borders, the margins and the width of child buttons to get the content rectangle.
 * CreateButtons needs Bounds set first, because it cuts button rectangles from the right edge of
 * Bounds and stores them in ChildItems. ReleaseReferences drops the links to the grid objects.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.GridEX.EditControls;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// Utility class to maintain information about GridEX Layout items
	/// </summary>
	internal class LayoutItem
    {
        #region Internal fields

        /// <summary>
        /// Slot for caller data; nothing in this class reads or writes it.
        /// </summary>
        internal object Tag = null;

        /// <summary>
        /// Backing value for ItemButtonStyle. It is returned only when the item is not a
        /// CellColumnButton tied to a column.
        /// </summary>
        private ButtonStyle buttonStyle;

        /// <summary>
        /// Becomes true the first time CustomSize is assigned and is never reset here, so
        /// HasCustomSize stays true even if Size.Empty is assigned.
        /// </summary>
        private bool hasCustomSize = false;

        /// <summary>
        /// Buttons built by CreateButtons. The array is filled from the last slot backward in
        /// creation order, so the column or clear button, which is the rightmost, is last and the
        /// spinner parts come first.
        /// </summary>
        internal LayoutItem[] ChildItems = null;
        /// <summary>
        /// Set only for ButtonCell buttons, by CreateButton. Text, GetImageIndex and GetIcon defer
        /// to this item, so such a button shows its cell's content.
        /// </summary>
        internal LayoutItem ParentItem = null;
        private Size customSize;
        /// <summary>
        /// Hover and pressed state, passed to CheckBoxPainter by DrawCheckBox.
        /// </summary>
        internal bool IsHot;
        internal bool IsPressed;
        internal GridEXGroup Group;
        /// <summary>
        /// The layout row holding the item. Value for cell types, Text, GetImageIndex's fallback
        /// and Table dereference it without a null check, so those need an owner.
        /// </summary>
        internal LayoutRow Owner;
        internal int ItemIndex = 0;
        internal GridEXColumn Column;
        /// <summary>
        /// Position relative to the owner row, which GetScreenRect maps to screen coordinates. A
        /// zero size means the item has not been sized yet, and Measure relies on that.
        /// </summary>
        internal Rectangle Bounds;
        /// <summary>
        /// Inner padding that ApplyMarginsAndBorders removes. For a Connector item, a MarginRight
        /// of -1 set by the constructor marks it as drawing no line.
        /// </summary>
        internal int MarginLeft;
        internal int MarginTop;
        internal int MarginRight;
        internal int MarginBottom;
        internal bool IsActive;
        internal bool IsEnabled = true;
        /// <summary>
        /// Gates the right border of group-total, indent and empty cells and the bottom border of
        /// header-like items. The default None keeps those borders off until a caller adds flags.
        /// </summary>
        internal BorderFlags AllowedBorders = BorderFlags.None;
        /// <summary>
        /// Set per item type by the constructor. The border properties in this class compute from
        /// grid lines and do not read it.
        /// </summary>
        internal BorderFlags Borders = BorderFlags.None;
        internal LayoutItemType ItemType = LayoutItemType.Cell;
        /// <summary>
        /// Lets a caller turn off the bottom border of cell-like items whatever the grid lines are.
        /// </summary>
        internal bool AllowBottomBorder = true;
        internal bool Visible = true;
        /// <summary>
        /// Returned by ItemImage only for CardCaption items.
        /// </summary>
        internal Image CaptionImage = null;
        /// <summary>
        /// Source of GridLines for the border properties. Those properties dereference it for the
        /// types they check, so it must be set before they are queried.
        /// </summary>
        private LayoutFormat format;
        internal bool IsEditable = true;
        internal GridEXColumnSet ColumnSet;
        internal bool ExtendsOverColumns;

        /// <summary>
        /// The row (ColumnSetRow) and column (ColumnSetColumn) of the column set that an empty header stands for.
        /// </summary>
        internal int ColumnSetRow;
        internal int ColumnSetColumn;

        /// <summary>
        /// The header button of a column header (none is laid out) and the space between the
        /// lines of a multi-line item.
        /// </summary>
        internal LayoutItem HeaderButton;
        internal int LineSeparation;

        /// <summary>
        /// Inverse of HasRightBorder, so it follows the same grid-line and row-edge rules.
        /// </summary>
        internal bool NoRightGridLine()
        {
            return !this.HasRightBorder;
        }

        /// <summary>
        /// True unless HasTopBorder holds, which needs the item at Y 0 of a row whose DrawTopBorder
        /// is set.
        /// </summary>
        internal bool DontPaintTopLine()
        {
            return !this.HasTopBorder;
        }

        /// <summary>
        /// Sizes the item to its text in font; an item laid out already (a card's) keeps its size.
        /// </summary>
        internal void Measure(GridEXFormatStyle style, bool rightToLeft, Graphics graphics, Font font)
        {
            // Size.IsEmpty is true only when width and height are both zero, so an item with
            // either dimension already set keeps its bounds unchanged.
            if (!this.Bounds.Size.IsEmpty)
                return;
            // With no style the given font is used as is; otherwise the style derives the font
            // from it.
            Font f = style == null ? font : style.GetFont(font);
            string text = this.Text;
            // Measuring a single space for null or empty text gives the item one line of height
            // instead of a zero-height box.
            SizeF size = graphics.MeasureString(text == null || text.Length == 0 ? " " : text, f);
            // Adds 16 px of width and 6 px of height as padding. For example, text measured at
            // 40.2 x 13.1 gives a width of 41 + 16 = 57 and a height of 14 + 6 = 20. X and Y are
            // left as they were.
            this.Bounds.Width = (int)Math.Ceiling(size.Width) + 16;
            this.Bounds.Height = (int)Math.Ceiling(size.Height) + 6;
        }

        /// <summary>
        /// The grid row the item belongs to (its layout row's row).
        /// </summary>
        /// <summary>
        /// Whether the item is a check box cell (a click toggles it instead of starting an edit
        /// later).
        /// </summary>
        internal bool IsCheckBoxCell()
        {
            return this.Column != null && this.Column.ColumnType == ColumnType.CheckBox;
        }

        /// <summary>
        /// Whether the item is a row selector cell (a click on it always changes the selection).
        /// </summary>
        internal bool IsSelectorCell()
        {
            return this.Column != null && this.Column.ActAsSelector;
        }

        /// <summary>
        /// Null when there is no owner; otherwise the owner's row, which can itself be null, for
        /// example on an empty layout row.
        /// </summary>
        internal GridEXRow GridEXRow
        {
            get { return this.Owner == null ? null : this.Owner.GridEXRow; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Bounds start empty, so Measure will size this item on its first call.
        /// </summary>
        internal LayoutItem(LayoutItemType type, LayoutRow owner, GridEXColumn column)
            : this(type, owner, column, Rectangle.Empty)
		{
		}

        /// <summary>
        /// Sets per-type border defaults. Types not handled in the switch, and the empty cases,
        /// keep the field defaults: no borders and zero margins.
        /// </summary>
        internal LayoutItem(LayoutItemType type, LayoutRow owner, GridEXColumn column, Rectangle rect)
		{
            this.Column = column;
            this.Owner = owner;
            this.Bounds = rect;
            this.ItemType = type;

			switch (type)
			{
                case LayoutItemType.EmptyItem:
					break;

				case LayoutItemType.ColumnHeader:
					this.Borders = BorderFlags.Bottom | BorderFlags.ConnectorRight;
					break;

				case LayoutItemType.EmptyHeader:
					this.Borders = BorderFlags.Bottom | BorderFlags.ConnectorRight;
					break;

				case LayoutItemType.RowHeader:
					this.Borders = BorderFlags.Right | BorderFlags.Bottom;
					break;

				case LayoutItemType.TableHeader:
					this.Borders = BorderFlags.Right | BorderFlags.Bottom;
					break;

				case LayoutItemType.Cell:
					break;

				case LayoutItemType.EmptyCell:
					break;

				case LayoutItemType.SpaceRow:
					break;
				case LayoutItemType.ExpandBox:
					break;

				case LayoutItemType.Connector:
					// The -1 acts as a flag. HasRightBorder returns false for a Connector while
					// MarginRight is -1, so giving it a real margin switches its line on under the
					// vertical grid-line modes.
					this.MarginRight = -1;
					break;

				case LayoutItemType.ColumnSetHeader:
					this.Borders = BorderFlags.Bottom | BorderFlags.ConnectorRight;
					break;

				case LayoutItemType.NewRowSeparator:
					this.Borders = BorderFlags.Right | BorderFlags.Bottom | BorderFlags.ConnectorTop;
					break;

				case LayoutItemType.TotalRowSeparator:
					this.Borders = BorderFlags.Right | BorderFlags.Bottom | BorderFlags.ConnectorTop;
					break;
			}
		}
        #endregion


        #region Internal methods

        /// <summary>
        /// A CellColumnButton with a column follows its column's ButtonStyle live, so a value set
        /// here is ignored for it. Other items return whatever was last set.
        /// </summary>
        internal ButtonStyle ItemButtonStyle
        {
            get
            {
                if (this.Column != null && this.ItemType == LayoutItemType.CellColumnButton)
                    return this.Column.ButtonStyle;
                return this.buttonStyle;
            }
            set
            {
                this.buttonStyle = value;
            }
        }

        /// <summary>
        /// Returns the first CellDropDownButton child, or null when there are no children.
        /// CreateButtons makes at most one per item.
        /// </summary>
        internal LayoutItem GetDropDownButton()
        {
            if (ChildItems != null)
                foreach (LayoutItem item in ChildItems)
                {
                    if (item.ItemType == LayoutItemType.CellDropDownButton)
                        return item;
                }
            return null;
        }

        /// <summary>
        /// Works in four steps: decide which buttons the cell needs, count them, allocate
        /// ChildItems at exactly that size, then cut the buttons from the right edge of Bounds. The
        /// order is column or clear button, then drop-down arrow to its left, then spinner. Only
        /// Cell, CardCell and FilterRowCell items get buttons, and they must have a Column. When no
        /// button is needed the method returns early and leaves any earlier ChildItems as they
        /// were.
        /// </summary>
        internal void CreateButtons(LayoutStyleInfo layoutStyle, bool rightTolEft, Graphics g, Font font)
        {
            ButtonStyle buttonStyle = ButtonStyle.Ellipsis;
            Image image = null; ;
            string text = "";
            bool hasButtonBase = false, hasDropDownButton = false, isSpinner = false;

            if (this.ItemType == LayoutItemType.Cell || this.ItemType == LayoutItemType.CardCell)
            {
                // A cell item
                hasButtonBase = this.Column.ButtonStyle != ButtonStyle.NoButton;
                image = this.Column.ButtonImage;
                text = this.Column.ButtonText;
                buttonStyle = this.Column.ButtonStyle;
                // Edit types that open a list or calendar get a drop-down arrow, and up-down edit
                // types get a spinner. Other edit types get neither.
                switch (this.Column.EditType)
                {
                    case EditType.CalendarDropDown:
                    case EditType.CalendarCombo:
                    case EditType.Combo:
                    case EditType.DropDownList:
                    case EditType.MultiColumnCombo:
                    case EditType.MultiColumnDropDown:
                        hasDropDownButton = true;
                        break;
                    case EditType.IntegerUpDown:
                    case EditType.IntegerUpDownCombo:
                    case EditType.ValueListUpDown:
                    case EditType.ValueListUpDownCombo:
                        isSpinner = true;
                        break;
                }
                // A ButtonCell turns the whole cell into one button. Drop-down and spinner parts
                // are dropped, and CreateButton sizes the column button to almost the full width.
                if (this.Column.ButtonStyle == ButtonStyle.ButtonCell)
                {
                    hasDropDownButton = false;
                    isSpinner = false;
                }
            }
            else if (this.ItemType == LayoutItemType.FilterRowCell)
            {
                // Maps the filter edit type to an edit type. Values not handled in the switch
                // leave NoEdit, which gives no drop-down arrow and no spinner.
                FilterEditType fet = this.Column.FilterEditType;
                EditType editType = EditType.NoEdit;
                switch (fet)
                {
                    case FilterEditType.SameAsEditType: editType = this.Column.EditType; break;
                    case FilterEditType.TextBox: editType = EditType.TextBox; break;
                    case FilterEditType.Combo: editType = EditType.Combo; break;
                    case FilterEditType.DropDownList: editType = EditType.DropDownList; break;
                }
                // Every filter cell gets a clear button except selector columns. Those also have
                // their edit type reset, so they get no buttons at all.
                hasButtonBase = true;
                if (this.Column.ActAsSelector)
                {
                    hasButtonBase = false;
                    editType = EditType.NoEdit;
                }
                // The clear button is an image button whose image comes from
                // DrawingHelper.GetImage. Its width is the image width plus 4 when the image
                // loads.
                buttonStyle = ButtonStyle.Image;
                image = DrawingHelper.GetImage(EncodedText.Decode("CCODGFG@NQ"), Color.Magenta);
                // Same mapping as for normal cells. Here it can only be reached through
                // SameAsEditType, Combo or DropDownList.
                switch (editType)
                {
                    case EditType.CalendarDropDown:
                    case EditType.CalendarCombo:
                    case EditType.Combo:
                    case EditType.DropDownList:
                    case EditType.MultiColumnCombo:
                    case EditType.MultiColumnDropDown:
                        hasDropDownButton = true;
                        break;
                    case EditType.IntegerUpDown:
                        isSpinner = true;
                        break;
                    case EditType.IntegerUpDownCombo:
                        isSpinner = true;
                        break;
                    case EditType.ValueListUpDown:
                        isSpinner = true;
                        break;
                    case EditType.ValueListUpDownCombo:
                        isSpinner = true;
                        break;
                }
            }

            // A spinner takes three slots: a background plus up and down halves laid over it. For
            // example, a Combo cell with a column button needs 1 + 1 = 2 slots, and an
            // IntegerUpDown filter cell needs 1 + 3 = 4.
            int count = 0;
            if (hasButtonBase) count++;
            if (hasDropDownButton) count++;
            if (isSpinner) count += 3;

            if (count == 0) return;

            this.ChildItems = new LayoutItem[count];
            // Turns the count into the last index; slots are then filled backward.
            count--;

            // Working copy that each CreateButton call narrows by the button's width, so every
            // later button lands to the left of the one before. The right border pixel is removed
            // first so buttons stay clear of the grid line.
            Rectangle rect = this.Bounds;
            if (this.HasRightBorder)
                rect.Width -= 1;

            LayoutItem temp;
            if (hasButtonBase)
            {
                // CreateButton always types its result as CellColumnButton; the type is corrected
                // here for filter rows.
                temp = CreateButton(ref rect, layoutStyle, buttonStyle, image, text, font, g);
                if (this.ItemType == LayoutItemType.FilterRowCell)
                    temp.ItemType = LayoutItemType.FilterClearButton;
                else
                    temp.ItemType = LayoutItemType.CellColumnButton;
                this.ChildItems[count] = temp;
                count--;
            }

            if (hasDropDownButton)
            {
                // The drop-down uses the DownArrow style, so CreateButton gives it the default
                // width (scroll bar width, or 13 under the Office2003 visual style).
                temp = CreateButton(ref rect, layoutStyle, ButtonStyle.DownArrow, null, EncodedText.Decode(""), font, g);
                temp.ItemType = LayoutItemType.CellDropDownButton;
                this.ChildItems[count] = temp;
                count--;
            }

            if (isSpinner)
            {
                // The background is created through CreateButton only to reserve default width
                // from rect, and it is then retyped. The Ellipsis style given here has no width
                // rule of its own.
                LayoutItem spinnerBackButton = CreateButton(ref rect, layoutStyle, ButtonStyle.Ellipsis, null, EncodedText.Decode(""), font, g);
                spinnerBackButton.ItemType = LayoutItemType.CellUpDownBackground;
                this.ChildItems[count] = spinnerBackButton;
                count--;

                // The up button takes the top half, using integer division, and the down button
                // takes the rest. For example, a background 17 px high at Y 1 gives an up button 8
                // high and a down button from Y 9 to 18, which is 9 high.
                Rectangle tempRect = spinnerBackButton.Bounds;
                tempRect.Height = tempRect.Height / 2;
                // Built directly, not through CreateButton. The up and down parts take no width
                // from rect and start with IsEnabled at its default of true.
                temp = new LayoutItem(LayoutItemType.CellUpButton, this.Owner, this.Column, tempRect);
                this.ChildItems[count] = temp;
                count--;

                tempRect = Rectangle.FromLTRB(spinnerBackButton.Bounds.X, tempRect.Bottom, spinnerBackButton.Bounds.Right, spinnerBackButton.Bounds.Bottom);
                temp = new LayoutItem(LayoutItemType.CellDownButton, this.Owner, this.Column, tempRect);
                this.ChildItems[count] = temp;
                count--;
            }
        }

        /// <summary>
        /// Picks the width in this order: ButtonCell uses rect width minus 2, Image uses image
        /// width plus 4, TextButton uses the measured text plus 6, the Office2003 visual style uses
        /// 13, and everything else uses the system scroll bar width. The button is then inset 1 px
        /// from the right, top and bottom of rect. For example, with rect (0,0,100,20) and a 17 px
        /// default, the button is (82,1,17,18) and rect narrows to width 83, so the next button
        /// starts at 83 - 17 - 1 = 65.
        /// </summary>
        private LayoutItem CreateButton(ref Rectangle rect, LayoutStyleInfo layoutStyle, ButtonStyle buttonStyle, Image image, string text, Font font, Graphics graphics)
        {
            int width = SystemInformation.VerticalScrollBarWidth;
            if (buttonStyle == ButtonStyle.ButtonCell)
                width = rect.Width - 2;
            else if (buttonStyle == ButtonStyle.Image && image != null)
                width = image.Width + 4;
            else if (buttonStyle == ButtonStyle.TextButton &&
                     text.Length > 0 &&
                     graphics != null && font != null)
            {
                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                // A layout width of 0 places no width limit, and together with NoWrap the text is
                // measured on one line. A TextButton with empty text, or with no graphics or font,
                // falls through to the default widths.
                SizeF size = graphics.MeasureString(text, font, 0, stringFormat);
                width = (int)Math.Ceiling(size.Width);
                width += 6;
            }
            else if (layoutStyle.VisualStyle == VisualStyle.Office2003)
            {
                width = 13;
            }

            // Clamps the width so a button is never wider than what is left of rect. This matters
            // when several buttons share a narrow cell.
            int buttonWidth = rect.Width;
            if (width > buttonWidth)
                width = buttonWidth;

            Rectangle buttonRect = new Rectangle(rect.Right - width - 1, rect.Y + 1, width, rect.Height - 2);
            // Keeps the button off the bottom grid line, the same way CreateButtons keeps it off
            // the right one.
            if (this.HasBottomBorder)
                buttonRect.Height -= 1;

            rect.Width -= width;

            LayoutItem temp = new LayoutItem(LayoutItemType.CellColumnButton, this.Owner, this.Column, buttonRect);
            // Copies the cell's enabled state at creation time; later changes to the cell are not
            // passed on.
            temp.IsEnabled = this.IsEnabled;
            // Only ButtonCell buttons point back to their cell, so they show the cell's text and
            // icon.
            if (buttonStyle == ButtonStyle.ButtonCell)
                temp.ParentItem = this;

            return temp;
        }


        internal bool HasCustomSize
        {
            get { return this.hasCustomSize; }
        }



        internal System.Drawing.Size CustomSize
        {
            get { return this.customSize; }
            set
            {
                this.customSize = value;
                this.hasCustomSize = true;
            }
        }

        /// <summary>
        /// Returns a new instance on every access, so a caller can change the result without
        /// affecting other callers.
        /// </summary>
        internal static LayoutItem EmptyItem
        {
            get { return new LayoutItem(LayoutItemType.EmptyItem, null, null); }
        }

        /// <summary>
        /// Counts group-by box headers along with column and column set headers, but not empty, row
        /// or table headers.
        /// </summary>
        internal bool IsColumnHeaderItem
        {
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.GroupByBoxHeader:
                    case LayoutItemType.ColumnHeader:
                    case LayoutItemType.ColumnSetHeader:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The check state comes from comparing Value with the column's true value first and then
        /// its null value. When both match, checked wins. Any other value draws unchecked. Column
        /// must be set.
        /// </summary>
        internal bool DrawCheckBox(Graphics graphics, Rectangle rect, bool rightToLeft)
        {
            bool check = false;
            bool mixed = false;

            if (ValueComparer.AreEqual(this.Column.CheckBoxTrueValue, this.Value))
                check = true;
            else if (ValueComparer.AreEqual(this.Column.CheckBoxNullValue, this.Value))
                mixed = true;

            // In left-to-right layout the box is 13 x 13, 1 px in from the left and centred
            // vertically. For example, rect (10,0,80,21) becomes (11,4,13,13). In right-to-left
            // layout the rect is passed to the painter unchanged.
            if (!rightToLeft)
            {
                //Get the right rectangle
                int buttonSize = 13;
                int buttonTop = 13;
                rect = new Rectangle(rect.Left + 1, rect.Top + (rect.Height - buttonTop) / 2, buttonSize, buttonTop);
            }

            return CheckBoxPainter.Draw(graphics, rect, this.IsHot, this.IsPressed, mixed, check);
        }

        /// <summary>
        /// Buttons always use the visual style. Cells and card headers use it only for check box or
        /// link columns under the white style or the Office2003 visual style. Headers and group
        /// expand boxes use it under either of those styles. Card selectors use it only under the
        /// white style, and card expand boxes always do.
        /// </summary>
        internal bool UsesVisualStyle(LayoutContext layoutStyle)
        {
            if(this.IsButton)
                return true;
            switch (this.ItemType)
            {
                case LayoutItemType.Cell:
                case LayoutItemType.CardCell:
                    if (layoutStyle.StyleInfo.WhiteStyle || layoutStyle.StyleInfo.VisualStyle == VisualStyle.Office2003)
                    {
                        if (this.Column != null)
                            if (this.Column.ColumnType == ColumnType.CheckBox || this.Column.ColumnType == ColumnType.Link)
                                return true;
                        return false;
                    }
                    return false;
                case LayoutItemType.GroupByBoxHeader:
                case LayoutItemType.ColumnHeader:
                case LayoutItemType.ColumnSetHeader:
                case LayoutItemType.GroupExpandBox:
                    if (layoutStyle.StyleInfo.WhiteStyle)
                        return true;
                    else
                        return layoutStyle.StyleInfo.VisualStyle == VisualStyle.Office2003;
                case LayoutItemType.CardHeader:
                    if (layoutStyle.StyleInfo.WhiteStyle || layoutStyle.StyleInfo.VisualStyle == VisualStyle.Office2003)
                    {
                        if (this.Column != null)
                            if (this.Column.ColumnType == ColumnType.CheckBox || this.Column.ColumnType == ColumnType.Link)
                                return true;
                        return false;
                    }
                    return false;
                case LayoutItemType.CardSelector:
                    return layoutStyle.StyleInfo.WhiteStyle;
                case LayoutItemType.CardExpandBox:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Supplies GridLines to the border properties; ReleaseReferences sets it to null.
        /// </summary>
        public LayoutFormat Format
        {
            get
            {
                return this.format;
            }
            set
            {
                if (this.format != value)
                    this.format = value;
            }
        }

        internal void SetMargins(int left, int top, int right, int bottom)
        {
            this.MarginLeft = left;
            this.MarginTop = top;
            this.MarginRight = right;
            this.MarginBottom = bottom;
        }

        /// <summary>
        /// Copies the column's four margins; the column must not be null.
        /// </summary>
        internal void SetMargins(GridEXColumn col)
        {
            this.MarginLeft = col.LeftMargin;
            this.MarginTop = col.TopMargin;
            this.MarginRight = col.RightMargin;
            this.MarginBottom = col.BottomMargin;
        }

        /// <summary>
        /// Excludes the column button, the spinner background and the filter clear button, which
        /// IsButton does include.
        /// </summary>
        internal bool IsDropDownOrSpinButton
        {
            get
            {
                switch (ItemType)
                {
                    case LayoutItemType.CellDropDownButton:
                    case LayoutItemType.CellUpButton:
                    case LayoutItemType.CellDownButton:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True for every item type that CreateButtons produces.
        /// </summary>
        internal bool IsButton
        {
            get
            {
                switch (ItemType)
                {
                    case LayoutItemType.CellColumnButton:
                    case LayoutItemType.CellDropDownButton:
                    case LayoutItemType.CellUpButton:
                    case LayoutItemType.CellDownButton:
                    case LayoutItemType.CellUpDownBackground:
                    case LayoutItemType.FilterClearButton:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Cell-like items ask their column for the cell format and headers ask for the header
        /// format. Column set headers ask their column set. Any item whose column or column set is
        /// null falls through to a format built from the appearance alone. CardHeader dereferences
        /// Column without a check.
        /// </summary>
        internal StringFormat GetStringFormat(GridEXFormatStyle appearance)
        {
            switch (this.ItemType)
            {
                case LayoutItemType.Cell:
                case LayoutItemType.TotalRowCell:
                case LayoutItemType.GroupTotalCell:
                case LayoutItemType.CardCell:
                case LayoutItemType.FilterRowCell:
                    if (this.Column != null)
                        return this.Column.GetCellFormat(appearance);
                    break;
                case LayoutItemType.GroupByBoxHeader:
                case LayoutItemType.ColumnHeader:
                    if (this.Column != null)
                        return this.Column.GetHeaderFormat(appearance);
                    break;
                case LayoutItemType.CardHeader:
                    StringFormat sf = this.Column.GetCellFormat(appearance, this.Column.HeaderAlignment);
                    // Wrapped or image card headers are moved to the top when the appearance asks
                    // for near line alignment; otherwise the alignment from the column is kept.
                    if (this.Column.WordWrap || this.Column.ColumnType == ColumnType.BoundImage)
                    {
                        if (appearance.LineAlignment == TextAlignment.Near)
                            sf.LineAlignment = StringAlignment.Near;
                    }
                    return sf;
                case LayoutItemType.ColumnSetHeader:
                    if (this.ColumnSet != null)
                        return this.ColumnSet.GetHeaderFormat(appearance);
                    break;
                case LayoutItemType.GroupByBoxTableHeader:
                    StringFormat sf1 = GridUtilities.CreateStringFormat(appearance);
                    // Removes NoWrap so the table caption in the group-by box can wrap. The XOR
                    // runs only after testing that the bit is set, so it always clears the bit.
                    if ((sf1.FormatFlags & StringFormatFlags.NoWrap) == StringFormatFlags.NoWrap)
                        sf1.FormatFlags ^= StringFormatFlags.NoWrap;
                    sf1.Alignment = StringAlignment.Near;
                    sf1.LineAlignment = StringAlignment.Center;
                    return sf1;
                case LayoutItemType.PreviewRow:
                    StringFormat sf2 = GridUtilities.CreateStringFormat(appearance);
                    // Preview text is not clipped, sits at the top, and is allowed to wrap. The
                    // same test-then-XOR pattern clears NoWrap.
                    sf2.FormatFlags |= StringFormatFlags.NoClip;
                    sf2.LineAlignment = StringAlignment.Near;
                    if ((sf2.FormatFlags & StringFormatFlags.NoWrap) !=0)
                        sf2.FormatFlags ^= StringFormatFlags.NoWrap;
                    return sf2;
                case LayoutItemType.TableHeader:
                    StringFormat sf3 = GridUtilities.CreateStringFormat(appearance);
                    return sf3;
            }
            return GridUtilities.CreateStringFormat(appearance);
        }

        /// <summary>
        /// Get the item's rectangle as placed by its owner
        /// </summary>
        /// <returns>Returns the layout item rectangle as viewed on the screen</returns>
        internal Rectangle GetScreenRect()
        {
            // An empty Bounds or a missing owner returns Bounds unchanged, without mapping.
            if (!this.Bounds.IsEmpty && this.Owner != null)
                return this.Owner.GetItemRect(this.Bounds);
            return this.Bounds;
        }

        /// <summary>
        /// Same result as ApplyMarginsAndBorders; it is kept as a separate entry point.
        /// </summary>
        internal Rectangle GetDisplayRect(Rectangle rect, bool rightToLeft)
        {
            return this.ApplyMarginsAndBorders(rect, rightToLeft);
        }

        /// <summary>
        /// Removes one pixel for each right or bottom border. In right-to-left layout the right
        /// border line sits on the left, so X also moves by one.
        /// </summary>
        internal Rectangle RemoveBorders(Rectangle rect, bool rightToLeft)
        {
            if (this.HasRightBorder)
            {
                if (rightToLeft)
                    rect.X += 1;
                rect.Width -= 1;
            }

            if (this.HasBottomBorder)
                rect.Height -= 1;

            return rect;
        }

        /// <summary>
        /// Get the item's rectangle with the margins and borders applied
        /// </summary>
        /// <param name="rect">Rectangle without margins and borders</param>
        /// <param name="rightToLeft">Indicates if the layout is right to left</param>
        /// <returns>Returns the layout item rectangle as viewed on the screen</returns>
        internal Rectangle ApplyMarginsAndBorders(Rectangle rect, bool rightToLeft)
        {
            Rectangle result;

            // A group header row is inset 1 px on every side, and its margins and borders are
            // ignored.
            if (this.ItemType == LayoutItemType.GroupHeaderRow)
                result = Rectangle.Inflate(rect, -1, -1);
            else
            {
                int adjustmentLeft = this.MarginLeft,
                    adjustmentTop = this.MarginTop,
                    adjustmentRight = this.MarginRight,
                    adjustmentBottom = this.MarginBottom;

                // For cell types the border pixels are removed, then a 1 px inset is applied, and
                // each non-zero margin is reduced by 1 because the inset already covers one pixel.
                // For example, rect (0,0,100,20) with right and bottom borders and margins of 2
                // goes to (0,0,99,19), then (1,1,97,17), then (2,2,95,15).
                if (this.ItemType == LayoutItemType.Cell ||
                    this.ItemType == LayoutItemType.CardCell ||
                    this.ItemType == LayoutItemType.FilterRowCell)
                {
                    if (this.HasRightBorder)
                    {
                        if (rightToLeft)
                            rect.X += 1;
                        rect.Width -= 1;
                    }

                    if (this.HasBottomBorder)
                        rect.Height -= 1;

                    rect.Inflate(-1, -1);

                    if (adjustmentLeft != 0)
                        adjustmentLeft -= 1;
                    if (adjustmentTop != 0)
                        adjustmentTop -= 1;
                    if (adjustmentRight != 0)
                        adjustmentRight -= 1;
                    if (adjustmentBottom != 0)
                        adjustmentBottom -= 1;

                    // Visible child buttons widen the right adjustment so the text does not run
                    // under them. Up and down buttons are skipped because they lie inside the
                    // spinner background, which is already counted. A drop-down of 17 plus a
                    // column button of 17 adds 34.
                    if (this.ChildItems != null)
                    {
                        int extraWidth = 0;
                        foreach (LayoutItem temp in this.ChildItems)
                        {
                            if (temp.Visible == true && temp.ItemType != LayoutItemType.CellUpButton && temp.ItemType != LayoutItemType.CellDownButton)
                                extraWidth += temp.Bounds.Width;
                        }
                        adjustmentRight += extraWidth;
                    }
                }

                // In right-to-left layout the right adjustment, including button width, is taken
                // from the left edge. The two horizontal margins effectively swap sides.
                if (rightToLeft)
                    result = new Rectangle(rect.X + adjustmentRight,
                                           rect.Y + adjustmentTop,
                                           rect.Width - (adjustmentLeft + adjustmentRight),
                                           rect.Height - (adjustmentTop + adjustmentBottom));
                else
                    result = new Rectangle(rect.X + adjustmentLeft,
                                           rect.Y + adjustmentTop,
                                           rect.Width - (adjustmentLeft + adjustmentRight),
                                           rect.Height - (adjustmentTop + adjustmentBottom));
            }

            // Large margins or buttons can push the size below zero, so both dimensions are
            // clamped to 0.
            if (result.Width < 0) result.Width = 0;
            if (result.Height < 0) result.Height = 0;

            return result;
        }

        /// <summary>
        /// The object of this item
        /// </summary>
        internal object Value
        {
            // Cell-like items and card selectors read the cell value at the column's index in the
            // owner's row, and preview rows return the preview text. A selector column header that
            // uses a header selector returns the checked state of its table's selector, or of the
            // layout manager's selector when the item has no table. These paths dereference Owner.
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.Cell:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.CardCell:
                    case LayoutItemType.FilterRowCell:
                    case LayoutItemType.CardSelector:
                        if (this.Owner.GridEXRow != null && this.Column != null)
                            return this.Owner.GridEXRow.Cells[this.Column.Index].Value;
                        return null;
                    case LayoutItemType.PreviewRow:
                        if (this.Owner.GridEXRow != null)
                            return this.Owner.GridEXRow.PreviewRowText;
                        return null;
                    case LayoutItemType.ColumnHeader:
                        // Returns false rather than null when the owner, table or grid is missing,
                        // so callers still get a boolean for selector headers. Other column
                        // headers return null.
                        if (this.Column != null && this.Column.ActAsSelector && this.Column.UseHeaderSelector)
                        {
                            if (this.Owner != null && this.Owner.Table != null && this.Owner.Table.GridEX != null)
                            {
                                GridEX gridEX = this.Owner.Table.GridEX;
                                if (this.Table == null)
                                    return gridEX.GetLayoutManager().HeaderSelectors.GetSelector(null).IsChecked();
                                return this.Table.HeaderSelector.IsChecked();
                            }
                            return false;
                        }
                        return null;

                }
                return null;
            }
        }

        /// <summary>
        /// Returns the icon's image index to use
        /// </summary>
        public int GetImageIndex()
        {
            // A ParentItem supplies the index first. Header types use the image index of their
            // column, column set or table. Any other item uses its cell's index, except on a
            // new-record row that has no data row yet, which returns -1. With no row or no column
            // the result is also -1.
            if (this.ParentItem != null)
                return this.ParentItem.GetImageIndex();
            if (this.ItemType == LayoutItemType.ColumnHeader || 
                this.ItemType == LayoutItemType.CardHeader || 
                this.ItemType == LayoutItemType.GroupByBoxHeader)
                return this.Column.HeaderImageIndex;
            else if (this.ItemType == LayoutItemType.ColumnSetHeader)
                return this.ColumnSet.HeaderImageIndex;
            else if (this.ItemType == LayoutItemType.TableHeader || this.ItemType == LayoutItemType.GroupByBoxTableHeader)
                return this.Table.ImageIndex;
            else
                if (this.Owner.GridEXRow != null)
                {
                    if (this.Owner.GridEXRow.RowType == RowType.NewRecord && this.Owner.GridEXRow.DataRow == null)
                        return -1;
                    if(this.Column != null)
                        return this.Owner.GridEXRow.Cells[this.Column.Index].ImageIndex;
                }
            return -1;
        }

        /// <summary>
        /// This item's caption
        /// </summary>
        internal string Text
        {
            // Checks run in order. A ButtonCell button with non-empty ButtonText returns that text
            // before ParentItem is consulted; otherwise a linked button shows its cell's text.
            get
            {
                // Nested buttons support
                if (this.ItemType == LayoutItemType.CellColumnButton && this.Column != null && this.Column.ButtonStyle == ButtonStyle.ButtonCell && this.Column.ButtonText.Length > 0)
                {
                    return this.Column.ButtonText;
                }
                if (this.ParentItem != null)
                {
                    return this.ParentItem.Text;
                }


                switch (this.ItemType)
                {
                    case LayoutItemType.CellColumnButton:
                        if (this.Column != null)
                            return this.Column.ButtonText;
                        return EncodedText.Decode("");
                    case LayoutItemType.GroupHeaderRow:
                        return this.Owner.GridEXRow.GroupCaption;
                    case LayoutItemType.TableHeader:
                    case LayoutItemType.GroupByBoxTableHeader:
                        return this.Table.Caption;
                    case LayoutItemType.CardCaption:
                        if (this.Owner.GridEXRow != null)
                            return this.Owner.GridEXRow.CardCaptionText;
                        break;
                    case LayoutItemType.Cell:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.CardCell:
                    case LayoutItemType.FilterRowCell:
                        // An empty layout row shows no cell text even if a grid row is attached.
                        if (this.Owner is LayoutRow)
                        {
                            LayoutRow owner = (LayoutRow)this.Owner;
                            if (owner.RowType == LayoutRowType.EmptyRow)
                                return EncodedText.Decode("");
                        }
                        
                        // Image columns return no text, since their content comes through
                        // ItemImage. The path then falls through to the empty-text return at the
                        // end.
                        if (this.Owner.GridEXRow != null && this.Column != null && this.Column.ColumnType != ColumnType.Image)
                            return this.Owner.GridEXRow.Cells[this.Column.Index].Text;
                        break;
                    case LayoutItemType.PreviewRow:
                        if (this.Owner.GridEXRow != null)
                            return this.Owner.GridEXRow.PreviewRowText;
                        break;
                    case LayoutItemType.GroupByBoxHeader:
                        if (this.Group != null)
                            return this.Group.HeaderCaption;
                        break;
                    case LayoutItemType.ColumnHeader:
                    case LayoutItemType.CardHeader:
                        if (this.Column != null)
                        {
                            // Columns with a header selector show an empty caption; Value supplies
                            // the selector's checked state for them.
                            if (this.Column.ActAsSelector && this.Column.UseHeaderSelector)
                                return EncodedText.Decode("");
                            return this.Column.Caption;
                        }
                        break;
                    case LayoutItemType.ColumnSetHeader:
                        if (this.ColumnSet != null)
                            return this.ColumnSet.Caption;
                        break;
                    case LayoutItemType.GroupByBoxInfo:
                        if (this.Owner != null)
                            return this.Owner.Table.GridEX.builtInTexts[GridEXBuiltInText.GroupByBoxInfo];
                        else 
                            break;
                }
                return EncodedText.Decode("");
            }
        }

        /// <summary>
        /// This item's image
        /// </summary>
        private Image ItemImage
        {
            // Cell-like items return the cell's image for the column's index. Column headers and
            // group-by box headers return the header image of their column, or of their group's
            // column. Those two cases dereference Column and Group without a check.
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.Cell:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.CardCell:
                    case LayoutItemType.FilterRowCell:
                        if (this.Owner.GridEXRow != null && this.Column != null)
                            return this.Owner.GridEXRow.Cells[this.Column.Index].Image;
                        break;
                    case LayoutItemType.CardCaption:
                        return this.CaptionImage;
                    case LayoutItemType.ColumnHeader:
                        return this.Column.HeaderImage;
                    case LayoutItemType.GroupByBoxHeader:
                        return this.Group.Column.HeaderImage;
                }
                return null;
            }
        }

        /// <summary>
        /// Indicates if this item has a top border
        /// </summary>
        internal bool HasTopBorder
        {
            // Only items at Y 0 of a row whose DrawTopBorder is set can have a top border. Within
            // that, some types never do, group parts follow horizontal grid lines, cells mirror
            // HasBottomBorder, and header types always do.
            get
            {
                if (this.Owner is LayoutRow)
                {
                    LayoutRow owner = (LayoutRow)this.Owner;
                    if (owner.DrawTopBorder == true && this.Bounds.Y == 0)
                    {
                        switch (this.ItemType)
                        {
                            #region Not allowed
                            case LayoutItemType.PreviewRow:
                            case LayoutItemType.GroupByBoxInfo:
                            case LayoutItemType.GroupByBoxHeader:
                            case LayoutItemType.TotalRowCell:
                            case LayoutItemType.ExpandBox:
                            case LayoutItemType.FilterRowCell:
                                break;
                            #endregion

                            case LayoutItemType.GroupHeaderRow:
                            case LayoutItemType.GroupTotalCell:
                            case LayoutItemType.GroupExpandBox:
                                // Only allowed if is set for horizontal
                                return (this.Format.GridLines == GridLines.Both ||
                                        this.Format.GridLines == GridLines.Horizontal);

                            case LayoutItemType.Cell:
                            case LayoutItemType.EmptyCell:
                                // Check if is possible
                                return this.HasBottomBorder;
                                
                            case LayoutItemType.RowHeader:
                            case LayoutItemType.ColumnHeader:
                            case LayoutItemType.TotalRowSeparator:
                            case LayoutItemType.ColumnSetHeader:
                            case LayoutItemType.EmptyHeader:
                            case LayoutItemType.TableHeader:
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates if this item has a right border
        /// </summary>
        internal bool HasRightBorder
        {
            // Under RowOutline, cell-like items get a right line only when their screen rectangle
            // ends where the row's does, which outlines the whole row. For example, a cell ending
            // at X 300 in a row ending at 300 gets the line, and one ending at 150 does not. Under
            // other modes the line follows the vertical grid lines.
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.GroupIndent:
                    case LayoutItemType.EmptyCell:
                        // For group-total, indent and empty cells, the Right flag in
                        // AllowedBorders must be set before grid lines are considered.
                        if ((this.AllowedBorders & BorderFlags.Right) == 0)
                            // Border not allowed
                            return false;

                        if (this.Format.GridLines == GridLines.RowOutline)
                        {
                            // If in lower row, allow it
                            if (this.Owner is LayoutRow)
                            {
                                LayoutRow rowObj = (LayoutRow)this.Owner;
                                if (this.GetScreenRect().Right == rowObj.GetRowRect().Right)
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                        else
                            return (this.Format.GridLines == GridLines.Both ||
                                    this.Format.GridLines == GridLines.Vertical);

                    case LayoutItemType.Cell:
                    case LayoutItemType.PreviewRow:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupHeaderRow:
                    case LayoutItemType.ExpandBox:
                    case LayoutItemType.FilterRowCell:
                        if (this.Format.GridLines == GridLines.RowOutline)
                        {
                            // Preview rows and expand boxes keep their right line under RowOutline
                            // whatever their position.
                            if (this.ItemType == LayoutItemType.PreviewRow || this.ItemType == LayoutItemType.ExpandBox)
                                return true;

                            // If in lower row, allow it
                            if (this.Owner is LayoutRow)
                            {
                                LayoutRow rowObj = (LayoutRow)this.Owner;
                                if (this.GetScreenRect().Right == rowObj.GetRowRect().Right)
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                        else
                            return (this.Format.GridLines == GridLines.Both || 
                                    this.Format.GridLines == GridLines.Vertical);

                    case LayoutItemType.Connector:
                        // Unlike cells, a connector with a real margin draws under RowOutline as
                        // well as the vertical modes.
                        if (this.MarginRight == -1)
                            // Item doesn't have a connector
                            return false;
                        else
                            return (this.Format.GridLines == GridLines.Both ||
                                    this.Format.GridLines == GridLines.Vertical || 
                                    this.Format.GridLines == GridLines.RowOutline);
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates if the item has a bottom border
        /// </summary>
        internal bool HasBottomBorder
        {
            // Cell-like items follow horizontal grid lines. Under RowOutline they draw only when
            // their bottom meets the row's bottom. AllowBottomBorder can turn the border off
            // first.
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.ExpandBox:
                    case LayoutItemType.GroupIndent:
                    case LayoutItemType.Cell:
                    case LayoutItemType.PreviewRow:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupHeaderRow:
                    case LayoutItemType.EmptyCell:
                    case LayoutItemType.FilterRowCell:

                        // Possible restriction
                        if (!this.AllowBottomBorder)
                            return false;

                        if (this.Format.GridLines == GridLines.RowOutline)
                        {

                            // If in lower row, allow it
                            if (this.Owner is LayoutRow)
                            {
                                LayoutRow rowObj = (LayoutRow)this.Owner;
                                if (this.GetScreenRect().Bottom == rowObj.GetRowRect().Bottom)
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                        else
                            return (this.Format.GridLines == GridLines.Both || 
                                    this.Format.GridLines == GridLines.Horizontal);

                    // Group expand boxes draw the bottom line only while their row is collapsed,
                    // under any horizontal or outline mode. This dereferences Owner.GridEXRow.
                    case LayoutItemType.GroupExpandBox:
                        // Nodes boxes only draw a bottom border if it's not expanded
                        return (!this.Owner.GridEXRow.Expanded && 
                                (this.Format.GridLines == GridLines.Both ||
                                 this.Format.GridLines == GridLines.Horizontal ||
                                 this.Format.GridLines == GridLines.RowOutline));

                    case LayoutItemType.GroupByBoxInfo:
                    case LayoutItemType.GroupByBoxHeader:
                    case LayoutItemType.ColumnHeader:
                    case LayoutItemType.RowHeader:
                    case LayoutItemType.SpaceRow:
                        // Header-like items also need the Bottom flag in AllowedBorders; the
                        // constructor's Borders value does not count here.
                        if ((this.AllowedBorders & BorderFlags.Bottom) == 0)
                            // Border not allowed
                            return false;

                        if (this.Format.GridLines == GridLines.RowOutline)
                        {
                            // If in lower row, allow it
                            if (this.Owner is LayoutRow)
                            {
                                LayoutRow rowObj = (LayoutRow)this.Owner;
                                if (this.GetScreenRect().Bottom == rowObj.GetRowRect().Bottom)
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                        else
                            return (this.Format.GridLines == GridLines.Both ||
                               this.Format.GridLines == GridLines.Horizontal);
                }
                return false;
            }
        }

        /// <summary>
        /// Return the icon to show
        /// </summary>
        internal Image GetIcon(ImageList parentImages)
        {
            // A linked button takes its icon from its cell, following ParentItem until an item has
            // no parent.
            if (this.ParentItem != null)
                return this.ParentItem.GetIcon(parentImages);

            Image img = this.ItemImage;
            return img;
        }

        /// <summary>
        /// The table for this layout item, if any
        /// </summary>
        internal GridEXTable Table
        {
            // Reads the owner's table, so it throws when Owner is null.
            get { return this.Owner.Table; }
        }

        /// <summary>
        /// Adjust right to left
        /// </summary>
        internal bool GetRightToLeft(bool defaultValue)
        {
            // Only a column or group column with an explicit RightToLeft setting overrides the
            // value passed in; Inherit and other item types return defaultValue.
            switch (this.ItemType)
            {
                case LayoutItemType.Cell:
                case LayoutItemType.TotalRowCell:
                case LayoutItemType.GroupTotalCell:
                case LayoutItemType.CardCell:
                case LayoutItemType.FilterRowCell:
                    if (this.Column != null)
                        if (this.Column.RightToLeft != RightToLeft.Inherit)
                            return this.Column.IsRightToLeft();
                    break;
                case LayoutItemType.GroupHeaderRow:
                    if (this.Group != null)
                        if (this.Group.Column != null && this.Group.Column.RightToLeft != RightToLeft.Inherit)
                            return this.Group.Column.IsRightToLeft();
                    break;
            }
            return defaultValue;
        }

        /// <summary>
        /// Indicates if this item acts as a selector for its parent table
        /// </summary>
        internal bool IsSelectable
        {
            get
            {
                switch (this.ItemType)
                {
                    // A row header selects its row except on empty rows and on the column header
                    // row.
                    case LayoutItemType.RowHeader:
                        if (this.Owner is LayoutRow)
                            if (((LayoutRow)this.Owner).RowType == LayoutRowType.EmptyRow || ((LayoutRow)this.Owner).RowType == LayoutRowType.ColumnHeader)
                                return false;
                        return true;
                    case LayoutItemType.Cell:
                    case LayoutItemType.EmptyCell:
                        if (this.Owner is LayoutRow && ((LayoutRow)this.Owner).RowType == LayoutRowType.EmptyRow)
                            return false;
                        return true;
                    case LayoutItemType.PreviewRow:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupHeaderRow:
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.ExpandBox:
                    case LayoutItemType.GroupExpandBox:
                    case LayoutItemType.CardCaption:
                    case LayoutItemType.CardHeader:
                    case LayoutItemType.CardCell:
                    case LayoutItemType.CardExpandBox:
                    case LayoutItemType.FilterRowCell:
                    case LayoutItemType.CellColumnButton:
                    case LayoutItemType.CellDropDownButton:
                    case LayoutItemType.CellUpButton:
                    case LayoutItemType.CellDownButton:
                        return true;
                    // A group indent selects only when its group belongs to the same table as this
                    // item.
                    case LayoutItemType.GroupIndent:
                        if (this.Group != null && this.Group.Table == this.Table)
                        {
                            return true;
                        }
                        return false ;           
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates if the item acts as a header
        /// </summary>
        internal bool IsHeader
        {
            // Includes row headers, empty headers, table headers and the two separators, which
            // IsColumnHeaderItem leaves out.
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.GroupByBoxHeader:
                    case LayoutItemType.ColumnHeader:
                    case LayoutItemType.RowHeader:
                    case LayoutItemType.ColumnSetHeader:
                    case LayoutItemType.EmptyHeader:
                    case LayoutItemType.TableHeader:
                    case LayoutItemType.NewRowSeparator:
                    case LayoutItemType.TotalRowSeparator:
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates if this item is a cell
        /// </summary>
        internal bool IsCell
        {
            // Card headers count as cells here, unlike in IsHeader; filter-row cells and card
            // selectors count too.
            get
            {
                switch (this.ItemType)
                {
                    case LayoutItemType.Cell:
                    case LayoutItemType.TotalRowCell:
                    case LayoutItemType.GroupTotalCell:
                    case LayoutItemType.CardHeader:
                    case LayoutItemType.CardCell:
                    case LayoutItemType.FilterRowCell:
                    case LayoutItemType.CardSelector:
                        return true;
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Drops the links to the group, column, column set, format and owner. After this, members
        /// that read Owner, Column or Format return defaults or throw. ChildItems, ParentItem and
        /// Tag are left in place.
        /// </summary>
        public void ReleaseReferences()
        {
            this.Group = null;
            this.Column = null;
            this.ColumnSet = null;
            this.Format = null;
            this.Owner = null; 
        }
    }
}
