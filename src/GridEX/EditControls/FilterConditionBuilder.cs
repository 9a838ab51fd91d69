/*
 * Edits one GridEXFilterCondition as a row of controls: a column combo, an operator combo, value
 * text boxes or value-column combos, and a negation button. For a composite condition it also
 * nests one child builder per sub-condition, with a logical-operator button before each.
 * InitObjects copies the condition into the controls, and each change handler writes straight back
 * into the condition and raises FilterChanged, which each parent passes on after re-running its
 * layout. Setting Table or ColumnNameKey rebuilds the column lists and reloads, and setting
 * InnerGroup reloads and rebuilds the nested children. Selection is shared across the tree: the
 * root clears every flag before one builder sets its own, and focus entering a builder selects the
 * innermost group that holds focus.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Janus.Windows.GridEX.EditControls
{
    internal partial class FilterConditionBuilder :  System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Designer container; it is only disposed in Dispose.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Supplies the columns for all three column combos and is handed unchanged to every nested
        /// builder.
        /// </summary>
        private GridEXTable table;
        /// <summary>
        /// The condition being edited. While it is null, EnableDisableObjects disables every
        /// control and the change handlers write nothing.
        /// </summary>
        private GridEXFilterCondition filterCondition;
        /// <summary>
        /// Set by RecalculateLayout to the current width and final height. OnPaint uses its height
        /// for the bracket and its size for the selection frame.
        /// </summary>
        private Size innerGroupSize;
        /// <summary>
        /// Property of GridEXColumn that gives the text shown in the column lists. When null, the
        /// column caption from GridUtilities is shown instead.
        /// </summary>
        private PropertyDescriptor columnNameProperty = null;
        private string columnNameKey = null;
        /// <summary>
        /// While true, OnInternalFilterChanged raises FilterChanged. InitObjects holds it false
        /// while loading the controls, so the handlers fired by loading stay quiet, then restores
        /// it and raises once.
        /// </summary>
        private bool skipModifications = true;
        /// <summary>
        /// True when this builder shows its own condition row. It starts true to match the
        /// designer's visible controls, because the Topmode setter changes visibility only when the
        /// value differs.
        /// </summary>
        private bool isTopGroup = true;
        /// <summary>
        /// Whether this builder draws the highlight frame. The SelectedInnerGroup setter clears it
        /// through the whole tree before setting it here.
        /// </summary>
        private bool selectedInnerGroup = false;

        public FilterConditionBuilder()
        {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// For andButton and value2Button, index 0 shows the value text box and index 1 shows
			// the value-column combo, as their handlers show. For logicalOperator, index 1 means
			// the condition is negated.
			this.andButton.ValueList = new object[] { StringCipher.Decode("\u000C;6/?"), StringCipher.Decode("\u001956/74") };
			this.logicalOperator.ValueList = new object[] { StringCipher.Decode(""), StringCipher.Decode("\u00145.") };
			this.value2Button.ValueList = new object[] { StringCipher.Decode("\u000C;6/?"), StringCipher.Decode("\u001956/74") };
			// The operator list is loaded before InitObjects, so that setting
			// conditionOperator.Value can match an item.
			this.SetConditionOperatorComboData();
			// With no table and no condition yet, this resets every control and leaves them all
			// disabled.
			this.InitObjects();

			// OnPaint draws frames around the borderless text boxes and the bracket, so painting
			// is done here and double-buffered to avoid flicker.
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            
			// One point smaller than the control font; with the designer font of 8.25 it gives
			// 7.25.
			Font font = new Font(this.Font.Name, this.Font.Size -1.0f);
			this.andButton.Font = font;
			this.value2Button.Font = font;
			this.logicalOperator.Font = font;

            // Every designer control raises ActiveControlChanged when it gets focus. Operator
            // buttons created later hook themselves in CreateLogicalOperatorControl, and nested
            // builders pass theirs on through innerGroup_ActiveControlChanged.
            foreach (Control control in this.Controls)
            {
                control.GotFocus += new EventHandler(this.logicalOperator_GotFocus);
            }
            this.GotFocus += new EventHandler(logicalOperator_GotFocus);
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code
        /// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Janus.Windows.GridEX.GridEXLayout layout_9 = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout layout_10 = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout layout_11 = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout layout_13 = new Janus.Windows.GridEX.GridEXLayout();
            this.labColumn = new System.Windows.Forms.Label();
            this.column = new Janus.Windows.GridEX.EditControls.MultiColumnCombo();
            this.conditionOperator = new Janus.Windows.GridEX.EditControls.MultiColumnCombo();
            this.value1Column1 = new Janus.Windows.GridEX.EditControls.MultiColumnCombo();
            this.value1Column2 = new Janus.Windows.GridEX.EditControls.MultiColumnCombo();
            this.value1 = new System.Windows.Forms.TextBox();
            this.labAnd = new System.Windows.Forms.Label();
            this.value2 = new System.Windows.Forms.TextBox();
            this.andButton = new ValueListButton();
            this.value2Button = new ValueListButton();
            this.logicalOperator = new ValueListButton();
            this.SuspendLayout();
            // 
            // labColumn
            // 
            this.labColumn.AutoSize = true;
            this.labColumn.Enabled = false;
            this.labColumn.Location = new System.Drawing.Point(48, 5);
            this.labColumn.Name = StringCipher.Decode("686\u001956/74");
            this.labColumn.Size = new System.Drawing.Size(46, 14);
            this.labColumn.TabIndex = 0;
            this.labColumn.Text = StringCipher.Decode("\u001956/74`");
            this.labColumn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_MouseDown);
            // 
            // column
            // 
            this.column.AutoSize = false;
            this.column.BackColor = System.Drawing.SystemColors.Window;
            this.column.BorderStyle = Janus.Windows.GridEX.BorderStyle.Flat;
            this.column.ComboStyle = ComboStyle.DropDownList;
            this.column.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            layout_9.LayoutString = StringCipher.Decode("");
            this.column.DesignTimeLayout = layout_9;
            this.column.DisplayMember = StringCipher.Decode("\u000E?\".");
            this.column.Enabled = false;
            this.column.FlatBorderColor = System.Drawing.SystemColors.ControlDark;
            this.column.ForeColor = System.Drawing.SystemColors.WindowText;
            this.column.ImageVerticalAlignment = ImageVerticalAlignment.Center;
            this.column.Location = new System.Drawing.Point(96, 2);
            this.column.Name = StringCipher.Decode("0985\u001956/74");
            this.column.Size = new System.Drawing.Size(120, 20);
            this.column.TabIndex = 1;
            this.column.ControlThemedAreas = ControlThemedAreas.None;
            this.column.ValueMember = StringCipher.Decode("\u000C;6/?");
            this.column.DropDown += new System.EventHandler(this.column_DropDown);
            this.column.ValueChanged += new System.EventHandler(this.column_ValueChanged);
            // 
            // conditionOperator
            // 
            this.conditionOperator.AutoSize = false;
            this.conditionOperator.BackColor = System.Drawing.SystemColors.Window;
            this.conditionOperator.BorderStyle = Janus.Windows.GridEX.BorderStyle.Flat;
            this.conditionOperator.ComboStyle = ComboStyle.DropDownList;
            this.conditionOperator.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            layout_10.LayoutString = StringCipher.Decode("");
            this.conditionOperator.DesignTimeLayout = layout_10;
            this.conditionOperator.DisplayMember = StringCipher.Decode("\u000E?\".");
            this.conditionOperator.Enabled = false;
            this.conditionOperator.FlatBorderColor = System.Drawing.SystemColors.ControlDark;
            this.conditionOperator.ForeColor = System.Drawing.SystemColors.WindowText;
            this.conditionOperator.ImageVerticalAlignment = ImageVerticalAlignment.Center;
            this.conditionOperator.Location = new System.Drawing.Point(218, 2);
            this.conditionOperator.Name = StringCipher.Decode("0985\u0015*?(;.5(");
            this.conditionOperator.Size = new System.Drawing.Size(104, 20);
            this.conditionOperator.TabIndex = 2;
            this.conditionOperator.ControlThemedAreas = ControlThemedAreas.None;
            this.conditionOperator.ValueMember = StringCipher.Decode("\u000C;6/?");
            this.conditionOperator.DropDown += new System.EventHandler(this.column_DropDown);
            this.conditionOperator.ValueChanged += new System.EventHandler(this.conditionOperator_ValueChanged);
            // 
            // value1Column1
            // 
            this.value1Column1.AutoSize = false;
            this.value1Column1.BackColor = System.Drawing.SystemColors.Window;
            this.value1Column1.BorderStyle = Janus.Windows.GridEX.BorderStyle.Flat;
            this.value1Column1.ComboStyle = ComboStyle.DropDownList;
            this.value1Column1.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            layout_11.LayoutString = StringCipher.Decode("");
            this.value1Column1.DesignTimeLayout = layout_11;
            this.value1Column1.DisplayMember = StringCipher.Decode("\u000E?\".");
            this.value1Column1.Enabled = false;
            this.value1Column1.FlatBorderColor = System.Drawing.SystemColors.ControlDark;
            this.value1Column1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.value1Column1.ImageVerticalAlignment = ImageVerticalAlignment.Center;
            this.value1Column1.Location = new System.Drawing.Point(376, 2);
            this.value1Column1.Name = StringCipher.Decode("");
            this.value1Column1.Size = new System.Drawing.Size(120, 20);
            this.value1Column1.TabIndex = 16;
            this.value1Column1.ControlThemedAreas = ControlThemedAreas.None;
            this.value1Column1.ValueMember = StringCipher.Decode("\u000C;6/?");
            this.value1Column1.Visible = false;
            this.value1Column1.DropDown += new System.EventHandler(this.column_DropDown);
            this.value1Column1.ValueChanged += new System.EventHandler(this.column_ValueChanged);
            // 
            // value1Column2
            // 
            this.value1Column2.AutoSize = false;
            this.value1Column2.BackColor = System.Drawing.SystemColors.Window;
            this.value1Column2.BorderStyle = Janus.Windows.GridEX.BorderStyle.Flat;
            this.value1Column2.ComboStyle = ComboStyle.DropDownList;
            this.value1Column2.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            layout_13.LayoutString = StringCipher.Decode("");
            this.value1Column2.DesignTimeLayout = layout_13;
            this.value1Column2.DisplayMember = StringCipher.Decode("\u000E?\".");
            this.value1Column2.Enabled = false;
            this.value1Column2.FlatBorderColor = System.Drawing.SystemColors.ControlDark;
            this.value1Column2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.value1Column2.ImageVerticalAlignment = ImageVerticalAlignment.Center;
            this.value1Column2.Location = new System.Drawing.Point(570, 2);
            this.value1Column2.Name = StringCipher.Decode("");
            this.value1Column2.Size = new System.Drawing.Size(120, 20);
            this.value1Column2.TabIndex = 17;
            this.value1Column2.ControlThemedAreas = ControlThemedAreas.None;
            this.value1Column2.ValueMember = StringCipher.Decode("\u000C;6/?");
            this.value1Column2.Visible = false;
            this.value1Column2.DropDown += new System.EventHandler(this.column_DropDown);
            this.value1Column2.ValueChanged += new System.EventHandler(this.column_ValueChanged);
            // 
            // value1
            // 
            this.value1.AutoSize = false;
            this.value1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.value1.Enabled = false;
            this.value1.Location = new System.Drawing.Point(416, 2);
            this.value1.Name = StringCipher.Decode(".\".\u000C;6/?k");
            this.value1.Size = new System.Drawing.Size(108, 20);
            this.value1.TabIndex = 5;
            this.value1.Text = StringCipher.Decode("");
            this.value1.TextChanged += new System.EventHandler(this.value1_TextChanged);
            // 
            // labAnd
            // 
            this.labAnd.AutoSize = true;
            this.labAnd.Enabled = false;
            this.labAnd.Location = new System.Drawing.Point(496, 5);
            this.labAnd.Name = StringCipher.Decode("686\u001B4>");
            this.labAnd.Size = new System.Drawing.Size(24, 14);
            this.labAnd.TabIndex = 11;
            this.labAnd.Text = StringCipher.Decode("\u001B4>");
            this.labAnd.Visible = false;
            this.labAnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label_MouseDown);
            // 
            // value2
            // 
            this.value2.AutoSize = false;
            this.value2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.value2.Enabled = false;
            this.value2.Location = new System.Drawing.Point(636, 2);
            this.value2.Name = StringCipher.Decode(".\".\u000C;6/?h");
            this.value2.Size = new System.Drawing.Size(112, 20);
            this.value2.TabIndex = 14;
            this.value2.Text = StringCipher.Decode("");
            this.value2.Visible = false;
            this.value2.TextChanged += new System.EventHandler(this.value1_TextChanged);
            // 
            // andButton
            // 
            this.andButton.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            this.andButton.Enabled = false;
            this.andButton.Font = new System.Drawing.Font(StringCipher.Decode("\u000E;257;"), 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.andButton.Location = new System.Drawing.Point(324, 2);
            this.andButton.Name = StringCipher.Decode("75*.\u000C;6/?k");
            this.andButton.SelectedIndex = -1;
            this.andButton.SelectedItem = null;
            this.andButton.Size = new System.Drawing.Size(50, 20);
            this.andButton.TabIndex = 25;
            this.andButton.Text = StringCipher.Decode("");
            this.andButton.Header = false;
            this.andButton.ValueList = null;
            this.andButton.ValueChanged += new System.EventHandler(this.andButton_ValueChanged);
            // 
            // value2Button
            // 
            this.value2Button.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            this.value2Button.Enabled = false;
            this.value2Button.Font = new System.Drawing.Font(StringCipher.Decode("\u000E;257;"), 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.value2Button.Location = new System.Drawing.Point(520, 2);
            this.value2Button.Name = StringCipher.Decode("75*.\u000C;6/?h");
            this.value2Button.SelectedIndex = -1;
            this.value2Button.SelectedItem = null;
            this.value2Button.Size = new System.Drawing.Size(50, 20);
            this.value2Button.TabIndex = 26;
            this.value2Button.Text = StringCipher.Decode("");
            this.value2Button.Header = false;
            this.value2Button.ValueList = null;
            this.value2Button.Visible = false;
            this.value2Button.ValueChanged += new System.EventHandler(this.value2Button_ValueChanged);
            // 
            // logicalOperator
            // 
            this.logicalOperator.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            this.logicalOperator.Location = new System.Drawing.Point(4, 2);
            this.logicalOperator.Name = StringCipher.Decode("75*.\u00145.");
            this.logicalOperator.SelectedIndex = -1;
            this.logicalOperator.SelectedItem = null;
            this.logicalOperator.Size = new System.Drawing.Size(34, 20);
            this.logicalOperator.TabIndex = 27;
            this.logicalOperator.Text = StringCipher.Decode("");
            this.logicalOperator.Header = false;
            this.logicalOperator.ValueList = null;
            this.logicalOperator.ValueChanged += new System.EventHandler(this.Negation_ValueChanged);
            // 
            // FilterConditionBuilder
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                    this.logicalOperator,
                    this.value2Button,
                    this.andButton,
                    this.labAnd,
                    this.conditionOperator,
                    this.column,
                    this.labColumn,
                    this.value1,
                    this.value1Column1,
                    this.value2,
                    this.value1Column2});
            this.Font = new System.Drawing.Font(StringCipher.Decode("\u000E;257;"), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = StringCipher.Decode("\t37*6?\u001C36.?(");
            this.Size = new System.Drawing.Size(760, 24);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label labColumn;
        private Janus.Windows.GridEX.EditControls.MultiColumnCombo column;
        private Janus.Windows.GridEX.EditControls.MultiColumnCombo conditionOperator;
        /// <summary>
        /// Borderless text box; OnPaint draws its frame and its disabled background.
        /// </summary>
        private System.Windows.Forms.TextBox value1;
        private System.Windows.Forms.Label labAnd;
        private System.Windows.Forms.TextBox value2;
        /// <summary>
        /// Shown instead of value1 when andButton is at index 1, so the condition compares against
        /// another column.
        /// </summary>
        private Janus.Windows.GridEX.EditControls.MultiColumnCombo value1Column1;
        private Janus.Windows.GridEX.EditControls.MultiColumnCombo value1Column2;
        /// <summary>
        /// Chooses between value1 and value1Column1; value2Button makes the same choice for the
        /// second value.
        /// </summary>
        private ValueListButton andButton;
        private ValueListButton value2Button;
        /// <summary>
        /// Negation toggle: index 1 sets the condition's Negation.
        /// </summary>
        private ValueListButton logicalOperator;

        /// <summary>
        /// Draws a brace left of the group: a short diagonal at the top, a vertical run, a point
        /// jutting 3 px left at the middle, and a vertical run ending in a diagonal. With height
        /// 20, the middle gap (20-12)/2 is 4: the line runs from y+3 to y+7, the point reaches x-3
        /// at y+10, it returns at y+13, and it ends at (x+3, y+20).
        /// </summary>
        private static void DrawNotIconRectangle(Graphics graphics, int x, int y, int height, Pen pen)
        {
            graphics.DrawLine(pen, x + 3, y, x, y + 3);
            graphics.DrawLine(pen, x, y + 3, x, y + 3 + (height - 12) / 2);
            graphics.DrawLine(pen, x, y + (height - 12) / 2 + 3, x - 3, y + (height - 12) / 2 + 6);
            graphics.DrawLine(pen, x - 3, y + (height - 12) / 2 + 6, x, y + (height - 12) / 2 + 9);
            graphics.DrawLine(pen, x, y + (height - 12) / 2 + 9, x, y + height - 3);
            graphics.DrawLine(pen, x, y + height - 3, x + 3, y + height);
        }

        #region Private Part

        /// <summary>
        /// The operator is written into the condition first; the row then shows or hides the
        /// second-value controls, is laid out again, and reports the change.
        /// </summary>
        private void conditionOperator_ValueChanged(object sender, EventArgs e)
        {
            if (filterCondition != null)
            {
                filterCondition.ConditionOperator = (ConditionOperator)this.conditionOperator.Value;
            }
            bool flag = false;
            if (this.conditionOperator.Value != null)
            {
                // Only Between and NotBetween take a second value, so only they show the "and"
                // label and the second-value controls.
                if ((((ConditionOperator)this.conditionOperator.Value) == ConditionOperator.Between) ||
                    (((ConditionOperator)this.conditionOperator.Value) == ConditionOperator.NotBetween))
                {
                    flag = true;
                }
            }
            this.labAnd.Visible = flag;
            this.value2Button.Visible = flag;
            // Of the two second-value controls, value2Button's index picks which one shows; at
            // index -1 neither is shown.
            this.value2.Visible = flag && (this.value2Button.SelectedIndex == 0);
            this.value1Column2.Visible = flag && (this.value2Button.SelectedIndex == 1);
            // Visibility changes shift the positions of the controls after them, so the row is
            // laid out again before the change is reported.
            this.RecalculateLayout();
            this.OnInternalFilterChanged();
        }

        /// <summary>
        /// The layout depends on Width, because nested builders get the width left after
        /// labColumn.Left.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.RecalculateLayout();
        }

        /// <summary>
        /// Layout runs again when the control is placed into a new parent.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            this.RecalculateLayout();
        }

        /// <summary>
        /// Every edit goes through here, so edits made while InitObjects loads the controls are not
        /// reported.
        /// </summary>
        private void OnInternalFilterChanged()
        {
            if (skipModifications)
            {
                OnFilterChanged(EventArgs.Empty);
            }
        }

        public event EventHandler FilterChanged;

        protected virtual void OnFilterChanged(EventArgs e)
        {      
            if (FilterChanged != null)
            {
                FilterChanged(this, e);
            }
        }

        /// <summary>
        /// One handler serves all three column combos; the sender decides which property of the
        /// condition gets the selected column (null for the first list item).
        /// </summary>
        private void column_ValueChanged(object sender, EventArgs e)
        {
            if (filterCondition != null)
            {
                if (sender == this.column)
                {
                    filterCondition.Column = (GridEXColumn)this.column.Value;
                }
                else if (sender == this.value1Column1)
                {
                    filterCondition.ValueColumn1 = (GridEXColumn)this.value1Column1.Value;
                }
                else if (sender == this.value1Column2)
                {
                    filterCondition.ValueColumn2 = (GridEXColumn)this.value1Column2.Value;
                }
            }
            OnInternalFilterChanged();
        }

        /// <summary>
        /// Maps text to a value: empty text gives null, two double-quote characters give an empty
        /// string, and anything else is stored as typed. For example, typing "" (two quote
        /// characters) sets the value to the empty string. Any sender other than value1 writes
        /// Value2.
        /// </summary>
        private void value1_TextChanged(object sender, EventArgs e)
        {
            if (filterCondition != null)
            {                
                string text = ((TextBox)sender).Text;
                object val = null;
                if (text != "")
                {
                    if (text == "\"\"")
                    {
                        val = "";
                    }
                    else
                    {
                        val = text;
                    }
                }                
                
                if (sender == this.value1)
                {
                    filterCondition.Value1 = val;
                }
                else
                {
                    filterCondition.Value2 = val;
                }
            }
            OnInternalFilterChanged();
        }

        /// <summary>
        /// Labels cannot take focus, so a click on one focuses the builder, which runs OnEnter and
        /// its selection logic.
        /// </summary>
        private void label_MouseDown(object sender, MouseEventArgs e)
        {
            Internal.GridUtilities.FocusControl(this);
        }

        /// <summary>
        /// Column widths are fitted to the items each time a list opens.
        /// </summary>
        private void column_DropDown(object sender, EventArgs e)
        {
            ((MultiColumnCombo)sender).DropDownList.AutoSizeColumns();
        }

		#endregion
    
        #region Overriden Methods

        /// <summary>
        /// A click on the empty area focuses the builder so that it becomes the selected group.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Internal.GridUtilities.FocusControl(this);
        }
        
        /// <summary>
        /// The text boxes have no border, so a frame is drawn around each, grown by 3 by 2 pixels.
        /// For example, value1 at (416,2) with size 108x20 gets a frame at (413,0) with size
        /// 114x24, filled with the control colour when disabled.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect;
            if (value1.Visible)
            {
                rect = value1.Bounds;
                rect.Inflate(3, 2);                
                if (!value1.Enabled)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Control, rect);
                }                
                Internal.GridUtilities.DrawStyledRect(e.Graphics, SystemPens.ControlDark, rect);
            }
            if (value2.Visible)
            {
                rect = value2.Bounds;
                rect.Inflate(3, 2);
                if (!value2.Enabled)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Control, rect);
                }                
                Internal.GridUtilities.DrawStyledRect(e.Graphics, SystemPens.ControlDark, rect);
            }
            // The brace sits 8 px right of the negation button and spans the group's height less
            // 4.
            DrawNotIconRectangle(e.Graphics, this.logicalOperator.Bounds.Right + 8, this.ClientRectangle.Top + 1, this.innerGroupSize.Height - 4, SystemPens.ControlDark);
            // The highlight frame uses innerGroupSize, not the client size.
            if (this.selectedInnerGroup)
            {
                Rectangle rect2 = this.ClientRectangle;
                rect2.Size = this.innerGroupSize;
                Pen pen = SystemPens.Highlight;
                Internal.GridUtilities.DrawStyledRect(e.Graphics, pen, rect2);
            }
        }

        #endregion

        #region Public Part (Public Members with Access Methods)       

		// Table

		public GridEXTable Table
		{
			get {return this.table;}
			// Work is done only when the reference changes; setting the same table again does
			// nothing.
			set
			{
				if (this.table != value)
				{
					this.table = value;
                    this.OnTableChanged();
				}
			}
		}

		/// <summary>
		/// All three lists are emptied first, so a null table leaves them empty. Rebuilding the
		/// lists loses each combo's selection, so InitObjects reloads them from the condition.
		/// </summary>
		private void OnTableChanged()
		{
            this.column.DataSource = null;
            this.value1Column1.DataSource = null;
            this.value1Column2.DataSource = null;
            if (this.table != null)
            {
                this.SetColumnList(this.column, this.table.Columns);
                this.SetColumnList(this.value1Column1, this.table.Columns);
                this.SetColumnList(this.value1Column2, this.table.Columns);
            }
            this.InitObjects();
        }

        /// <summary>
        /// Controls are enabled only when both a table and a condition are set.
        /// </summary>
        private void EnableDisableObjects()
        {
            bool condition = this.table != null && this.filterCondition != null;

            this.EnableDisableObjects(this.Controls, condition);

            this.Invalidate();
        }

        /// <summary>
        /// Recurses into child controls, so nested builders and their controls get this builder's
        /// flag as well.
        /// </summary>
        private void EnableDisableObjects(Control.ControlCollection controls, bool enabled)
        {
            foreach (Control control in controls)
            {
                control.Enabled = enabled;
                EnableDisableObjects(control.Controls, enabled);
            }
        }

		// ColumnNameKey

		public string ColumnNameKey
		{
			get {return this.columnNameKey;}
			// A null or empty key clears the property, so the lists show captions. Otherwise the
			// property is looked up case-insensitively, and an unknown name also gives null. The
			// lists are rebuilt in both cases.
			set
			{
				if (this.columnNameKey != value)
				{
					this.columnNameKey = value;

                    if (this.columnNameKey == null || this.columnNameKey == "")
                    {
                        this.columnNameProperty = null;
                    }
                    else
                    {
                        this.columnNameProperty = TypeDescriptor.GetProperties(typeof(Janus.Windows.GridEX.GridEXColumn)).Find(this.columnNameKey, true);
                    }
                    this.OnTableChanged();
				}
			}
		}

        /// <summary>
        /// The first item carries a null value, which clears the column choice. The columns follow
        /// in collection order, each shown by the keyed property's text or else by its caption.
        /// </summary>
        private void SetColumnList(MultiColumnCombo combo, GridEXColumnCollection columns)
        {
            if (combo != null && columns != null)
            {
                ArrayList items = new ArrayList();
                items.Add(new GridEXValueListItem(null, StringCipher.Decode("r454?s")));
				foreach(GridEXColumn column in columns)
                {
                    if (columnNameProperty == null)
                    {
                        items.Add(new GridEXValueListItem(column, Internal.GridUtilities.GetColumnCaption(this.table.GridEX, column)));
                    }
                    else
                    {
                        items.Add(new GridEXValueListItem(column, Convert.ToString(columnNameProperty.GetValue(column))));
                    }
				}
				// The item list is bound before the value and display members are named.
				combo.DataSource = items;
				combo.ValueMember = StringCipher.Decode("\u000C;6/?");
				combo.DisplayMember = StringCipher.Decode("\u000E?\".");
            }
        }
        
		/// <summary>
		/// Fills the operator list with sixteen items; the order added here is the order shown in
		/// the list.
		/// </summary>
		private void SetConditionOperatorComboData()
		{
			System.Collections.ArrayList conditions = new System.Collections.ArrayList();
 			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.Equal,StringCipher.Decode("g")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.NotEqual,StringCipher.Decode("fd")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.GreaterThan,StringCipher.Decode("d")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.LessThan,StringCipher.Decode("f")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.GreaterThanOrEqualTo,StringCipher.Decode("dg")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.LessThanOrEqualTo,StringCipher.Decode("fg")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.Between,StringCipher.Decode("\u0018?.-??4")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.NotBetween,StringCipher.Decode("\u00145.z\u0018?.-??4")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.Contains,StringCipher.Decode("\u001954.;34)")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.NotContains,StringCipher.Decode("Ds")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.BeginsWith,StringCipher.Decode("Dt")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.EndsWith,StringCipher.Decode("Du")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.IsNull,StringCipher.Decode("\u0013)z\u0014/66")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.NotIsNull,StringCipher.Decode("\u0013)4}.z\u0014/66")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.IsEmpty,StringCipher.Decode("\u0013)z?7*.#")));
			conditions.Add(new GridEXValueListItem(Janus.Windows.GridEX.ConditionOperator.NotIsEmpty,StringCipher.Decode("\u0013)4}.z?7*.#")));

			this.conditionOperator.DataSource = conditions;
			this.conditionOperator.ValueMember = StringCipher.Decode("\u000C;6/?");
			this.conditionOperator.DisplayMember = StringCipher.Decode("\u000E?\".");
		}

        // InnerGroup

        public GridEXFilterCondition InnerGroup
        {
            get
            {
                return filterCondition;
            }
            // Assigning a condition reloads the controls and rebuilds the nested children. A root
            // condition, one with no ParentCondition, also becomes the selected group.
            set
            {
                this.filterCondition = value;
                InitObjects();

                if (value != null)
                {
                    if (value.ParentCondition == null)
                    {
                        this.SelectedInnerGroup = true;
                    }
                }
                else
                {
                    // A null condition clears only this builder's flag, without clearing the rest
                    // of the tree.
                    selectedInnerGroup = false;
                }
                // Raised even though InitObjects has just raised FilterChanged once, so listeners
                // see two events per assignment.
                this.OnFilterChanged(EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Loads the controls from the condition, then rebuilds the children, lays out and enables.
        /// Reporting is suppressed until the end, and a single FilterChanged is raised.
        /// </summary>
        private void InitObjects()
        {
            skipModifications = false;
            if (filterCondition != null)
            {
                // The value-source buttons are set before the values. Their handlers clear the
                // hidden field, so setting them afterwards would wipe the values just loaded.
                this.andButton.SelectedIndex = filterCondition.ValueColumn1 != null ? 1 : 0;
                this.value2Button.SelectedIndex = filterCondition.ValueColumn2 != null ? 1 : 0;
                this.column.Value = filterCondition.Column;
                this.conditionOperator.Value = filterCondition.ConditionOperator;
                this.value1Column1.Value = filterCondition.ValueColumn1;
                this.value1Column2.Value = filterCondition.ValueColumn2;
                // Appending "" turns a null value into empty text.
                this.value1.Text = filterCondition.Value1 + "";
                this.value2.Text = filterCondition.Value2 + "";
                if (filterCondition.Negation)
                {
                    this.logicalOperator.SelectedIndex = 1;
                }
                else
                {
                    this.logicalOperator.SelectedIndex = 0;
                }
            }
            else
            {
                this.andButton.SelectedIndex = 0;
                this.column.Value = null;
                this.value1Column1.Value = null;
                this.value1Column2.Value = null;
                this.value1.Text = "";
                this.value2.Text = "";
                this.conditionOperator.Value = null;
                this.logicalOperator.SelectedIndex = 0;
            }
            // Children are rebuilt before layout runs, because RecalculateLayout sizes the group
            // from the children's bottoms.
            this.SetComponentsVisibles();
            this.RecalculateLayout();
            this.EnableDisableObjects();
            skipModifications = true;
            this.OnInternalFilterChanged();
        }

        /// <summary>
        /// Designer buttons have a null Tag, so only operator buttons created for sub-conditions
        /// can match.
        /// </summary>
        private ValueListButton GetGroupLogicalOperatorControl(GridEXFilterCondition condition)
        {            
            foreach (Control control in this.Controls)
            {
                if ((control is ValueListButton) && ((ValueListButton)control).Tag == condition)
                {
                    return (ValueListButton)control;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search over nested builders; it returns this builder for its own condition
        /// and null when none matches.
        /// </summary>
        internal FilterConditionBuilder GetInnerGroupControl(GridEXFilterCondition condition)
        {
            if (condition == this.filterCondition)
            {
                return this;
            }
            foreach (Control control in this.Controls)
            {
                if (control is FilterConditionBuilder)
                {
                    FilterConditionBuilder result = ((FilterConditionBuilder)control).GetInnerGroupControl(condition);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the existing operator buttons and nested builders in the same steps
        /// SetComponentsVisibles used to create them. For example, in a top group that shows its
        /// row and has two children of height 24, with no button before the first: the first child
        /// sits at 26, the second button at 52, and the second child at 74.
        /// </summary>
        private void PositionElements()
        {
            this.SuspendLayout();
            if (filterCondition != null && filterCondition.IsComposite)
            {
                int top = 2;
                if (this.isTopGroup)
                {
                    top += 24;
                }
                foreach (GridEXFilterCondition condition in filterCondition.Conditions)
                {
                    // In a TopLevelGroup the first condition has no operator button in front of
                    // it; in other groups every condition has one.
                    if (!filterCondition.TopLevelGroup || filterCondition.Conditions.IndexOf(condition) > 0)
                    {
                        ValueListButton logicalOperatorControl = this.GetGroupLogicalOperatorControl(condition);
                        if (logicalOperatorControl != null)
                        {
                            top += 2;
                            logicalOperatorControl.Location = new Point(this.column.Left + 8, top);
                            top += 22;
                        }
                    }
                    FilterConditionBuilder innerGroup = GetInnerGroupControl(condition);
                    if (innerGroup != null)
                    {
                        innerGroup.Location = new Point(this.labColumn.Left, top);
                        top += innerGroup.Height;
                    }
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Removes the old children, then creates a button and a builder for each sub-condition. A
        /// TopLevelGroup hides its own row, while other composite and single conditions show it.
        /// </summary>
        private void SetComponentsVisibles()
		{
            this.RemoveInnerGroups();

            if (filterCondition != null && filterCondition.IsComposite)
            {            
                this.Topmode = !filterCondition.TopLevelGroup;

                int top = 2;
                if (this.isTopGroup)
                {
                    top += 24;
                }

                foreach (GridEXFilterCondition condition in filterCondition.Conditions)
                {
                    if (!filterCondition.TopLevelGroup || filterCondition.Conditions.IndexOf(condition) > 0)
                    {
                        top += 2;
                        ValueListButton control = this.CreateLogicalOperatorControl(condition);
                        control.Location = new Point(this.column.Left + 8, top);
                        this.Controls.Add(control);
                        top += 22;
                    }
                    FilterConditionBuilder innerGroup = new FilterConditionBuilder();
                    innerGroup.BackColor = this.BackColor;
                    innerGroup.Table = this.table;
                    // The condition is assigned before FilterChanged is hooked, so the child's
                    // load-time events do not reach this builder.
                    innerGroup.InnerGroup = condition;
                    innerGroup.FilterChanged +=new EventHandler(InnerGroup_InnerGroupChanged);
                    innerGroup.SelectedFilterConditionChanged +=new EventHandler(innerGroup_SelectedInnerGroupChanged);
                    innerGroup.ActiveControlChanged +=new EventHandler(innerGroup_ActiveControlChanged);
                    innerGroup.Location = new Point(this.labColumn.Left, top);
                    this.Controls.Add(innerGroup);
                    top += innerGroup.Height;
                }
            }
            else
            {
                this.Topmode = true;
            }
		}

        /// <summary>
        /// Passes on a child's selection change, so the root reports selections anywhere in the
        /// tree.
        /// </summary>
        private void innerGroup_SelectedInnerGroupChanged(object sender, EventArgs e)
        {
            OnSelectedFilterConditionChanged(e);
        }

        /// <summary>
        /// Passes on focus changes from nested builders.
        /// </summary>
        private void innerGroup_ActiveControlChanged(object sender, EventArgs e)
        {
            OnActiveControlChanged(e);
        }

        /// <summary>
        /// With no active control here, this descends to the innermost focused group and returns
        /// its active control, or returns the builder itself when no group has focus.
        /// </summary>
        public Control GetActiveControl()
        {
            if (this.ActiveControl == null)
            {
                FilterConditionBuilder child = (FilterConditionBuilder)this.GetFocusedInnerGroupControl();
                if (child == null)
                {
                    return this;
                }
                else
                {
                    return child.ActiveControl;
                }
            }
            else
            {
                return this.ActiveControl;
            }
        }

        /// <summary>
        /// Nested builders and the Tag-marked operator buttons are collected first, then removed,
        /// because Controls cannot be changed while it is being enumerated.
        /// </summary>
        private void RemoveInnerGroups()
        {
            ArrayList removeControls = new ArrayList();
            foreach (Control control in this.Controls)
            {
                if (control is FilterConditionBuilder)
                {
                    removeControls.Add(control);
                }
                if (control is ValueListButton && ((ValueListButton)control).Tag != null)
                {
                    removeControls.Add(control);
                }
            }
            foreach (Control control in removeControls)
            {
                if (control is FilterConditionBuilder)
                {
                    FilterConditionBuilder innerGroup = (FilterConditionBuilder)control;
                    innerGroup.FilterChanged -= new EventHandler(this.InnerGroup_InnerGroupChanged);
                    this.Controls.Remove(innerGroup);
                }
                else if (control is ValueListButton)
                {
                    ValueListButton logicalOperatorControl = (ValueListButton)control;
                    logicalOperatorControl.ValueChanged -= new EventHandler(LogicalOperator_ValueChanged);
                    this.Controls.Remove(logicalOperatorControl);
                }
            }
        }

        // Topmode

        internal bool Topmode
        {
            get
            {
                return this.isTopGroup;
            }
            set
            {
                if (this.isTopGroup != value)
                {
                    isTopGroup = value;

                    this.labColumn.Visible = isTopGroup;
                    this.column.Visible = isTopGroup;
                    this.conditionOperator.Visible = isTopGroup;

                    this.value1.Visible = isTopGroup && andButton.SelectedIndex == 0;
                    this.value1Column1.Visible = isTopGroup && andButton.SelectedIndex == 1;      
                    this.andButton.Visible = isTopGroup;
            
                    Janus.Windows.GridEX.ConditionOperator conditionOperator = Janus.Windows.GridEX.ConditionOperator.Equal;
                    if (this.conditionOperator.Value != null)
                    {
                        conditionOperator = (Janus.Windows.GridEX.ConditionOperator)this.conditionOperator.Value;
                    }
                    bool flag = conditionOperator == Janus.Windows.GridEX.ConditionOperator.Between || conditionOperator == Janus.Windows.GridEX.ConditionOperator.NotBetween;
                    flag &= isTopGroup;
                    this.value2Button.Visible = flag;
                    this.value2.Visible = flag;
                    this.value1Column2.Visible = flag;
                }
            }
		}
        #endregion

        /// <summary>
        /// A change inside a child can change its height, so this group is laid out again before
        /// the event goes on up; every level does the same up to the root.
        /// </summary>
        private void InnerGroup_InnerGroupChanged(object sender, System.EventArgs e)
        {
            this.RecalculateLayout();
            this.OnFilterChanged(e);
        }
        #region Selected

        /// <summary>
        /// Clears the flag here and in all nested builders, and repaints.
        /// </summary>
        private void SelectInnerGroup()
        {
            this.selectedInnerGroup = false;
            foreach (System.Windows.Forms.Control control in this.Controls)
            {
                if (control is FilterConditionBuilder)
                {
                    ((FilterConditionBuilder)control).SelectInnerGroup();
                }
            }
            Invalidate();
        }

        /// <summary>
        /// Climbs through the parents while they are builders and returns the outermost one.
        /// </summary>
        private FilterConditionBuilder GetRootControl()
        {
            if (this.Parent is FilterConditionBuilder)
            {
                return ((FilterConditionBuilder)this.Parent).GetRootControl();
            }
            else
            {
                return this;
            }
        }

        // SelectedInnerGroup

        internal bool SelectedInnerGroup
        {
            get
            {
                return selectedInnerGroup;
            }
            // Clears the whole tree from the root, then sets the flag here, so there is a single
            // highlight. The event is raised only when the group becomes selected, and
            // Invalidate(true) also repaints the children.
            set
            {
                if (selectedInnerGroup != value)
                {
                    this.GetRootControl().SelectInnerGroup();
                    selectedInnerGroup = value;
                    if (selectedInnerGroup)
                    {
                        this.OnSelectedFilterConditionChanged(EventArgs.Empty);
                    }
                    this.Invalidate(true);
                }
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Acts only when this is the innermost focused group. When focus lands inside a child,
            // the child selects itself instead.
            if (this.GetFocusedInnerGroupControl() == this)
            {
                this.SelectedInnerGroup = true;
                Control control = this.Parent;
                if (control is FilterConditionBuilder)
                {
                    ((FilterConditionBuilder)control).SelectedInnerGroupControl = this;
                }
                else
                {
                    this.SelectedInnerGroupControl = this;
                }
                this.Invalidate();
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // When focus leaves the selected group, the nearest ancestor builder still holding
            // focus runs OnEnter again, so the selection moves to it.
            if (this.SelectedInnerGroup)
            {
                Control control = this.Parent;
                while (control is FilterConditionBuilder)
                {
                    if (control.ContainsFocus)
                    {
                        ((FilterConditionBuilder)control).OnEnter(EventArgs.Empty);
                        break;
                    }
                    control = control.Parent;
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Descends through the child builder that contains focus. It returns this builder when
        /// focus is here but in no child builder, and null when nothing here has focus.
        /// </summary>
        private Control GetFocusedInnerGroupControl()
        {
            foreach (Control control in this.Controls)
            {
                if (control.ContainsFocus && (control is FilterConditionBuilder))
                {
                    return ((FilterConditionBuilder)control).GetFocusedInnerGroupControl();
                }
            }
            if (this.ContainsFocus)
            {
                return this;
            }
            return null;
        }
        #endregion Selected
        #region SelectedInnerGroup

        internal FilterConditionBuilder SelectedInnerGroupControl
        {
            // Depth-first: this builder first, then each child's subtree in order. It is null when
            // nothing is selected.
            get
            {
                if (this.SelectedInnerGroup)
                {
                    return this;
                }
                foreach (Control control in this.Controls)
                {
                    if (control is FilterConditionBuilder)
                    {
                        FilterConditionBuilder result = ((FilterConditionBuilder)control).SelectedInnerGroupControl;
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
                return null;
            }
            set
            {
                // A null value is ignored; otherwise the given builder selects itself, which
                // clears the rest of the tree.
                if (value != null)
                {
                    value.SelectedInnerGroup = true;
                }
            }
        }
        #endregion SelectedInnerGroup

        // SelectedFilterConditionChanged

        public event EventHandler SelectedFilterConditionChanged;      
        
        protected virtual void OnSelectedFilterConditionChanged(EventArgs e)
        {      
            if (SelectedFilterConditionChanged != null)
            {
                SelectedFilterConditionChanged(this, e);
            }
        }

        #region LogicalOperator_ValueChanged

        /// <summary>
        /// Each created button carries in its Tag the sub-condition it comes before; that
        /// condition's LogicalOperator gets the chosen item.
        /// </summary>
        private void LogicalOperator_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.filterCondition != null)
            {
                ValueListButton logicalOperatorControl = (ValueListButton)sender;
                GridEXFilterCondition filterCondition = (GridEXFilterCondition)logicalOperatorControl.Tag;
                filterCondition.LogicalOperator = (LogicalOperator)logicalOperatorControl.SelectedItem;
                this.OnInternalFilterChanged();
            }
        }
        #endregion

        #region LogicalOperator

        /// <summary>
        /// The Tag marks the button as one to find in layout and to drop in RemoveInnerGroups. It
        /// shares andButton's smaller font.
        /// </summary>
        private ValueListButton CreateLogicalOperatorControl(GridEXFilterCondition condition)
        {
            ValueListButton control = new ValueListButton();
			control.Header = true;
			ValueListButton comp = control;
			object[] vals = {Janus.Windows.GridEX.LogicalOperator.And, Janus.Windows.GridEX.LogicalOperator.Or, Janus.Windows.GridEX.LogicalOperator.Xor};
			comp.ValueList = vals;

            // The selection is set before ValueChanged is hooked, so the initial value is not
            // written back.
            control.SelectedItem = condition.LogicalOperator;
            control.Tag = condition;
            control.ControlStyle.ButtonAppearance = ButtonAppearance.Flat;
            control.Font = andButton.Font;
            control.Size = new System.Drawing.Size(36, 20);
            control.GotFocus += new EventHandler(logicalOperator_GotFocus);
            control.ValueChanged += new EventHandler(LogicalOperator_ValueChanged);            
            return control;
        }      
        #endregion LogicalOperator

        #region andButton_ValueChanged

        /// <summary>
        /// Index 0 shows the text box and index 1 the column combo. The hidden one is cleared, and
        /// through its own change handler this writes null into Value1 or ValueColumn1.
        /// </summary>
        private void andButton_ValueChanged(object sender, System.EventArgs e)
        {
            this.value1.Visible = this.andButton.SelectedIndex == 0;
            this.value1Column1.Visible = this.andButton.SelectedIndex == 1;
            if (this.value1Column1.Visible == false)
            {
                this.value1Column1.Value = null;
            }
            else
            {
                this.value1.Text = "";
            }
        }
        #endregion

        #region Negation_ValueChanged

        private void Negation_ValueChanged(object sender, System.EventArgs e)
        {
            // The negation is written only when a condition is being edited.
            if (this.filterCondition != null)
            {
                this.filterCondition.Negation = this.logicalOperator.SelectedIndex == 1;
                this.OnInternalFilterChanged();
            }
        }
        #endregion

        #region value2Button_ValueChanged

        /// <summary>
        /// Same switch as andButton, for the second value: clearing value2 or value1Column2 sets
        /// Value2 or ValueColumn2 to null through their handlers.
        /// </summary>
        private void value2Button_ValueChanged(object sender, System.EventArgs e)
        {
            this.value2.Visible = this.value2Button.SelectedIndex == 0;
            this.value1Column2.Visible = this.value2Button.SelectedIndex == 1;
            if (this.value1Column2.Visible == false)
            {
                this.value1Column2.Value = null;
            }
            else
            {
                this.value2.Text = "";
            }
        }
        #endregion

        // ActiveControlChanged

        public event EventHandler ActiveControlChanged;

        #region logicalOperator_GotFocus

        /// <summary>
        /// Shared focus handler for the designer controls, the builder itself and the created
        /// operator buttons.
        /// </summary>
        private void logicalOperator_GotFocus(object sender, System.EventArgs e)
        {
            this.OnActiveControlChanged(e);
        }
        #endregion

        protected virtual void OnActiveControlChanged(EventArgs e)
        {
            if (this.ActiveControlChanged != null)
            {
                this.ActiveControlChanged(this, e);
            }
        }
        #region Private Part (Methods)
        
        internal GridEXFilterCondition SelectedFilterCondition
        {
            // Returns the condition of the selected group in this subtree, or this builder's own
            // condition when nothing is selected.
            get
            {
                if (this.SelectedInnerGroupControl == null)
                {
                    return this.filterCondition;
                }
                else
                {
                    return this.SelectedInnerGroupControl.InnerGroup;
                }
            }
            set
            {
                // Selects this builder when the condition is its own. Otherwise it tries each
                // child in turn and stops at the first child that becomes selected.
                if (this.filterCondition == value)
                {
                    this.SelectedInnerGroup = true;
                }
                else
                {
                    foreach (Control control in this.Controls)
                    {
                        if (control is FilterConditionBuilder)
                        {
                            FilterConditionBuilder innerGroup = (FilterConditionBuilder)control;
                            innerGroup.SelectedFilterCondition = value;
                            if (innerGroup.SelectedInnerGroup)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
