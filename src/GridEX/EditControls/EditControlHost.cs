using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls.Calendar;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The editor of the grid's current cell. It is placed over the cell and holds the edit
	/// control that fits the column's edit type: a MaskEdit for text (with the column's input
	/// mask), the value list drop-down for combos, the calendar drop-down for dates, a check box,
	/// an IntegerUpDown, or the control a custom edit supplies. It reports the edited value,
	/// whether the user changed it, and the keys, mouse, drop-downs and changes of its control to
	/// the grid. An edit control placed in the host leaves the selection and the navigation keys
	/// to it. Multi-column drop-downs are edited as text.
	/// </summary>
	internal class EditControlHost : Control
	{
		private GridEX grid;

		internal GridEXColumn column;

		private EditType editType;

		private FilterMode filterMode;

		private Control editControl;

		private MaskEdit textEditor;

		private CheckBox checkEditor;

		private IntegerUpDown upDownEditor;

		private ValueListEditor listEditor;

		private CalendarEditor calendarEditor;

		private ControlStyle controlStyle;

		private bool useThemes = true;

		private int cellWidth;

		// Set by the first change the user makes; loading a value does not count.
		private bool changed;

		private bool loading;

		// While true, changes are recorded but reported only when the delay ends.
		private bool changeDelayed;

		private bool changePending;

		private EventHandler onKeyDown;

		private ValidateStringEventHandler onValidateString;

		private EventHandler valueListSelectedValueChanged;

		private EventHandler valueChanged;

		internal event EventHandler DropDown;

		internal event EventHandler<EditorDropDownHideEventArgs> DropDownHide;

		internal EditControlHost()
		{
			base.SetStyle(ControlStyles.Selectable, false);
			base.Visible = false;
		}

		internal GridEXColumn Column
		{
			get
			{
				return this.column;
			}
		}

		internal EditType EditType
		{
			get
			{
				return this.editType;
			}
		}

		/// <summary>
		/// The control that edits the cell: the host's own editor or a custom edit's control.
		/// </summary>
		internal Control EditControl
		{
			get
			{
				return this.editControl;
			}
		}

		/// <summary>
		/// The control placed inside the host.
		/// </summary>
		internal Control EmbeddedControl
		{
			get
			{
				return this.editControl;
			}
		}

		internal MaskEdit InputMaskEditControl
		{
			get
			{
				return this.editControl as MaskEdit;
			}
		}

		internal UpDownBase UpDownControl
		{
			get
			{
				return this.editControl as UpDownBase;
			}
		}

		internal UpDownBase GetUpDownControl()
		{
			return this.UpDownControl;
		}

		internal bool IsVisible
		{
			get
			{
				return base.Visible && this.editControl != null && this.editControl.Visible;
			}
		}

		/// <summary>
		/// The value of the editor: the text of a text editor, true/false (or the column's check
		/// box values) of a check box, the number of an up-down box.
		/// </summary>
		internal object ConvertedValue
		{
			get
			{
				if (this.editControl == null)
				{
					return null;
				}
				if (this.editControl == this.checkEditor)
				{
					if (this.column == null || this.column.ActAsSelector)
					{
						return this.checkEditor.Checked;
					}
					if (this.checkEditor.Checked)
					{
						return this.column.CheckBoxTrueValue != null ? this.column.CheckBoxTrueValue : (object)true;
					}
					return this.column.CheckBoxFalseValue != null ? this.column.CheckBoxFalseValue : (object)false;
				}
				if (this.editControl == this.upDownEditor)
				{
					return this.upDownEditor.Value;
				}
				if (this.editControl == this.textEditor)
				{
					return this.textEditor.Text;
				}
				if (this.editControl == this.listEditor)
				{
					return this.listEditor.NullableValue;
				}
				if (this.editControl == this.calendarEditor)
				{
					return this.calendarEditor.SelectedDate;
				}
				return null;
			}
		}

		/// <summary>
		/// Setting a value from code loads it into the editor and counts as a change.
		/// </summary>
		internal object Value
		{
			get
			{
				return this.ConvertedValue;
			}
			set
			{
				this.SetDataSource(value);
				this.OnEditorChanged(this, EventArgs.Empty);
			}
		}

		internal bool AtLeastOneEventUsed()
		{
			return this.changed;
		}

		/// <summary>
		/// True when the typed text is missing from the column's value list.
		/// </summary>
		internal bool NotInListEventUsed()
		{
			return this.editControl == this.listEditor && this.listEditor != null && this.listEditor.HasUnmatchedText;
		}

		private DropDownEditorBase DropDownEditor
		{
			get
			{
				return this.editControl as DropDownEditorBase;
			}
		}

		/// <summary>
		/// Puts back the position of a bound list; the hosted editors are bound to none.
		/// </summary>
		internal void RestoreCurrencyManager()
		{
		}

		/// <summary>
		/// Loads a value into the editor without counting it as a change.
		/// </summary>
		internal void SetDataSource(object value)
		{
			this.loading = true;
			try
			{
				if (this.editControl == this.checkEditor && this.checkEditor != null)
				{
					bool check;
					if (this.column != null && this.column.CheckBoxTrueValue != null)
					{
						check = this.column.CheckBoxTrueValue.Equals(value);
					}
					else
					{
						check = value is bool && (bool)value;
					}
					this.checkEditor.Checked = check;
				}
				else if (this.editControl == this.upDownEditor && this.upDownEditor != null)
				{
					int number = 0;
					try
					{
						if (value != null && value != DBNull.Value)
						{
							number = Convert.ToInt32(value, CultureInfo.CurrentCulture);
						}
					}
					catch
					{
					}
					this.upDownEditor.Value = number;
				}
				else if (this.editControl == this.listEditor && this.listEditor != null)
				{
					this.listEditor.SetValue(value == DBNull.Value ? null : value);
				}
				else if (this.editControl == this.calendarEditor && this.calendarEditor != null)
				{
					this.calendarEditor.LoadValue(value == DBNull.Value ? null : value);
				}
				else if (this.editControl == this.textEditor && this.textEditor != null)
				{
					this.textEditor.Text = value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
				}
			}
			finally
			{
				this.loading = false;
			}
		}

		/// <summary>
		/// Sets the check of a selector column's check box.
		/// </summary>
		internal void SetValue(bool check)
		{
			if (this.checkEditor != null && this.editControl == this.checkEditor)
			{
				this.loading = true;
				this.checkEditor.Checked = check;
				this.loading = false;
			}
		}

		internal void SetControlStyle(ControlStyle style)
		{
			this.controlStyle = style;
			if (this.DropDownEditor != null)
			{
				this.DropDownEditor.SetColorScheme(style);
			}
		}

		/// <summary>
		/// Starts editing a cell of the column with the value, in the column's edit type. A custom
		/// edit hosts the control the InitCustomEdit handler gave.
		/// </summary>
		internal void StartEdit(GridEX grid, GridEXColumn column, GridEXFormatStyle style, object value, Image image, bool displayImmediately, Control customControl)
		{
			this.Start(grid, column, column.EditType, style, value, customControl);
		}

		/// <summary>
		/// Starts editing the filter row's cell of the column. Its edit type is the column's filter
		/// edit type, or the column's edit type when it is SameAsEditType.
		/// </summary>
		internal void StartFilterEdit(GridEX grid, GridEXColumn column, GridEXFormatStyle style, object value, FilterMode filterMode, bool displayImmediately, Control customControl)
		{
			this.filterMode = filterMode;
			EditType type;
			switch (column.FilterEditType)
			{
			case FilterEditType.TextBox:
				type = EditType.TextBox;
				break;
			case FilterEditType.Combo:
				type = EditType.Combo;
				break;
			case FilterEditType.DropDownList:
				type = EditType.DropDownList;
				break;
			case FilterEditType.NoEdit:
				type = EditType.NoEdit;
				break;
			default:
				type = column.EditType;
				break;
			}
			this.Start(grid, column, type, style, value, customControl);
		}

		private void Start(GridEX grid, GridEXColumn column, EditType type, GridEXFormatStyle style, object value, Control customControl)
		{
			this.grid = grid;
			this.column = column;
			this.editType = type;
			Control editor;
			switch (type)
			{
			case EditType.Custom:
				editor = customControl;
				break;
			case EditType.CheckBox:
				if (this.checkEditor == null)
				{
					this.checkEditor = new CheckBox();
					this.checkEditor.CheckAlign = ContentAlignment.MiddleCenter;
					this.checkEditor.CheckedChanged += new EventHandler(this.OnEditorChanged);
				}
				editor = this.checkEditor;
				break;
			case EditType.Combo:
			case EditType.DropDownList:
			case EditType.ValueListUpDown:
			case EditType.ValueListUpDownCombo:
				if (this.listEditor == null)
				{
					this.listEditor = new ValueListEditor();
					this.listEditor.Change += new EventHandler(this.OnEditorChanged);
					this.listEditor.SelectedItemChanged += new EventHandler(this.ListEditor_SelectedItemChanged);
					this.HookDropDown(this.listEditor);
				}
				this.listEditor.DropDownStyle = type == EditType.Combo || type == EditType.ValueListUpDownCombo ? EditStyle.Combo : EditStyle.DropDownList;
				this.listEditor.ValueListItems = column.ValueList;
				this.listEditor.SetColorScheme(this.controlStyle);
				this.listEditor.SetUseThemes(this.useThemes);
				editor = this.listEditor;
				break;
			case EditType.CalendarCombo:
			case EditType.CalendarDropDown:
				if (this.calendarEditor == null)
				{
					this.calendarEditor = new CalendarEditor();
					this.calendarEditor.Change += new EventHandler(this.OnEditorChanged);
					this.HookDropDown(this.calendarEditor);
				}
				this.calendarEditor.DropDownStyle = type == EditType.CalendarCombo ? EditStyle.Combo : EditStyle.DropDownList;
				this.calendarEditor.FormatString = column.FormatString;
				this.calendarEditor.ShortDayOfWeekFormat = grid.builtInTexts[GridEXBuiltInText.CalendarTodayButton];
				this.calendarEditor.BigNavigationFormat = grid.builtInTexts[GridEXBuiltInText.CalendarNoneButton];
				this.calendarEditor.SetColorScheme(this.controlStyle);
				this.calendarEditor.SetUseThemes(this.useThemes);
				editor = this.calendarEditor;
				break;
			case EditType.IntegerUpDown:
			case EditType.IntegerUpDownCombo:
				if (this.upDownEditor == null)
				{
					this.upDownEditor = new IntegerUpDown();
					this.upDownEditor.BorderStyle = BorderStyle.None;
					// The cell shows the spinner (the grid's up and down buttons), not the box.
					this.upDownEditor.ButtonType = EditButtonType.NoButton;
					this.upDownEditor.Minimum = int.MinValue;
					this.upDownEditor.Maximum = int.MaxValue;
					this.upDownEditor.ValueChanged += new EventHandler(this.OnEditorChanged);
				}
				this.upDownEditor.TextAlignment = (TextAlignment)((int)column.GetCellFormat(style).Alignment + 1); // the cell's alignment (Near, Center, Far follow Empty)
				editor = this.upDownEditor;
				break;
			default:
				if (this.textEditor == null)
				{
					this.textEditor = new MaskEdit(false);
					this.textEditor.BorderStyle = System.Windows.Forms.BorderStyle.None;
					this.textEditor.TextChanged += new EventHandler(this.OnEditorChanged);
					this.textEditor.Validating += new System.ComponentModel.CancelEventHandler(this.TextEditor_Validating);
				}
				this.textEditor.Mask = column.InputMask;
				this.textEditor.IncludeLiterals = column.IncludeLiterals;
				this.textEditor.CharacterCasing = column.CharacterCasing;
				this.textEditor.ReadOnly = type == EditType.NoEdit;
				switch (column.GetCellFormat(style).Alignment) // the cell's alignment: its style's, its column's or its type's
				{
				case StringAlignment.Center:
					this.textEditor.TextAlign = HorizontalAlignment.Center;
					break;
				case StringAlignment.Far:
					this.textEditor.TextAlign = HorizontalAlignment.Right;
					break;
				default:
					this.textEditor.TextAlign = HorizontalAlignment.Left;
					break;
				}
				editor = this.textEditor;
				break;
			}
			this.SetEditor(editor);
			if (editor != null && type != EditType.Custom)
			{
				if (style != null)
				{
					editor.Font = style.GetFont(grid != null ? grid.Font : this.Font);
					if (!style.BackColor.IsEmpty)
					{
						editor.BackColor = style.BackColor;
					}
					if (!style.ForeColor.IsEmpty)
					{
						editor.ForeColor = style.ForeColor;
					}
				}
				this.SetDataSource(value);
			}
			this.changed = false;
			this.changePending = false;
		}

		private void SetEditor(Control editor)
		{
			if (this.editControl == editor)
			{
				return;
			}
			if (this.editControl != null)
			{
				this.Unhook(this.editControl);
				base.Controls.Remove(this.editControl);
			}
			this.editControl = editor;
			if (editor != null)
			{
				editor.Dock = DockStyle.Fill;
				this.Hook(editor);
				base.Controls.Add(editor);
				editor.Visible = true;
			}
		}

		private void HookDropDown(DropDownEditorBase editor)
		{
			editor.DropDown += new EventHandler(this.Editor_DropDown);
			editor.DropDownHide += new EventHandler<EditorDropDownHideEventArgs>(this.Editor_DropDownHide);
		}

		private void Editor_DropDown(object sender, EventArgs e)
		{
			if (this.DropDown != null)
			{
				this.DropDown(this, e);
			}
		}

		private void Editor_DropDownHide(object sender, EditorDropDownHideEventArgs e)
		{
			if (this.DropDownHide != null)
			{
				this.DropDownHide(this, e);
			}
		}

		private void ListEditor_SelectedItemChanged(object sender, EventArgs e)
		{
			if (!this.loading && this.valueListSelectedValueChanged != null)
			{
				this.valueListSelectedValueChanged(this, e);
			}
		}

		private void Hook(Control editor)
		{
			editor.KeyDown += new KeyEventHandler(this.Editor_KeyDown);
			editor.KeyPress += new KeyPressEventHandler(this.Editor_KeyPress);
			editor.KeyUp += new KeyEventHandler(this.Editor_KeyUp);
			editor.MouseDown += new MouseEventHandler(this.Editor_MouseDown);
			editor.MouseUp += new MouseEventHandler(this.Editor_MouseUp);
			editor.MouseMove += new MouseEventHandler(this.Editor_MouseMove);
			editor.MouseWheel += new MouseEventHandler(this.Editor_MouseWheel);
			editor.Click += new EventHandler(this.Editor_Click);
			editor.DoubleClick += new EventHandler(this.Editor_DoubleClick);
		}

		private void Unhook(Control editor)
		{
			editor.KeyDown -= new KeyEventHandler(this.Editor_KeyDown);
			editor.KeyPress -= new KeyPressEventHandler(this.Editor_KeyPress);
			editor.KeyUp -= new KeyEventHandler(this.Editor_KeyUp);
			editor.MouseDown -= new MouseEventHandler(this.Editor_MouseDown);
			editor.MouseUp -= new MouseEventHandler(this.Editor_MouseUp);
			editor.MouseMove -= new MouseEventHandler(this.Editor_MouseMove);
			editor.MouseWheel -= new MouseEventHandler(this.Editor_MouseWheel);
			editor.Click -= new EventHandler(this.Editor_Click);
			editor.DoubleClick -= new EventHandler(this.Editor_DoubleClick);
		}

		/// <summary>
		/// Places the host over the cell. Only the part inside the clip shows, so an editor under
		/// frozen columns or past the grid's edge is cut.
		/// </summary>
		internal void PlaceOverCell(Rectangle bounds, Rectangle clip)
		{
			base.Bounds = bounds;
			Rectangle visible = Rectangle.Intersect(bounds, clip);
			if (visible == bounds)
			{
				base.Region = null;
			}
			else
			{
				visible.Offset(-bounds.X, -bounds.Y);
				base.Region = new Region(visible);
			}
		}

		/// <summary>
		/// The width of the cell, which a drop-down list takes as its least width.
		/// </summary>
		internal void SetCellWidth(int width)
		{
			this.cellWidth = width;
		}

		/// <summary>
		/// Called when the edit starts at once (a click on the cell): a check box turns, a
		/// drop-down opens.
		/// </summary>
		internal void StartAtOnce()
		{
			if (this.editControl == this.checkEditor && this.checkEditor != null)
			{
				this.checkEditor.Checked = !this.checkEditor.Checked;
			}
			else
			{
				this.ShowDropDown();
			}
		}

		/// <summary>
		/// Moves the focus to the editor.
		/// </summary>
		internal void FocusEditor()
		{
			if (this.editControl != null)
			{
				this.editControl.Focus();
			}
		}

		/// <summary>
		/// Makes the host ready for a new edit.
		/// </summary>
		internal void PrepareForEdit()
		{
			if (this.editType == EditType.Custom)
			{
				this.SetEditor(null);
			}
			this.column = null;
			this.grid = null;
			this.changed = false;
			this.changePending = false;
			this.changeDelayed = false;
			this.filterMode = FilterMode.None;
		}

		/// <summary>
		/// Whether the drop-down of the editor is open.
		/// </summary>
		internal bool IsDroppedDown()
		{
			return this.DropDownEditor != null && this.DropDownEditor.DroppedDown;
		}

		internal void SetDroppedDown(bool droppedDown)
		{
			if (this.DropDownEditor != null)
			{
				this.DropDownEditor.DroppedDown = droppedDown;
			}
		}

		/// <summary>
		/// The open drop-down control, or null.
		/// </summary>
		internal Control GetDropControl()
		{
			return this.IsDroppedDown() ? this.DropDownEditor.GetDropControl() : null;
		}

		/// <summary>
		/// Selects the whole text of a text editor.
		/// </summary>
		internal void SelectAll()
		{
			if (this.editControl is TextBoxBase)
			{
				((TextBoxBase)this.editControl).SelectAll();
			}
			else if (this.DropDownEditor != null)
			{
				this.DropDownEditor.SetSelection(0, this.DropDownEditor.Text.Length);
			}
		}

		/// <summary>
		/// Opens the drop-down of the editor, if it has one.
		/// </summary>
		internal void ShowDropDown()
		{
			this.SetDroppedDown(true);
		}

		/// <summary>
		/// The cell's button was pressed: it opens or closes the drop-down.
		/// </summary>
		internal void ButtonPressed()
		{
			this.SetDroppedDown(!this.IsDroppedDown());
		}

		internal void ChangeDelayed(bool delayed)
		{
			this.changeDelayed = delayed;
			if (!delayed && this.changePending)
			{
				this.changePending = false;
				this.RaiseValueChanged();
			}
		}

		/// <summary>
		/// The mouse wheel steps an up-down box.
		/// </summary>
		internal void Scroll(int delta)
		{
			if (this.editControl == this.upDownEditor && this.upDownEditor != null && !this.upDownEditor.ReadOnly)
			{
				this.upDownEditor.Value += delta > 0 ? 1 : (delta < 0 ? -1 : 0);
			}
		}

		/// <summary>
		/// The key that started the edit goes to the editor as if typed: it replaces the text.
		/// </summary>
		internal void SetSearchText(char keyChar)
		{
			if (this.editControl == this.textEditor && this.textEditor != null && !this.textEditor.ReadOnly)
			{
				this.textEditor.SelectAll();
				if (this.textEditor.Mask.Length > 0)
				{
					this.textEditor.Text = "";
					this.textEditor.Select(0, 0);
					this.textEditor.ProcessChar(keyChar);
				}
				else
				{
					this.textEditor.SelectedText = keyChar.ToString();
				}
			}
			else if (this.DropDownEditor != null && this.DropDownEditor.DropDownStyle == EditStyle.Combo)
			{
				this.DropDownEditor.Text = keyChar.ToString();
				this.DropDownEditor.SetSelection(1, 1);
			}
			else if (this.editControl == this.upDownEditor && this.upDownEditor != null && !this.upDownEditor.ReadOnly && char.IsDigit(keyChar))
			{
				// The up-down box's text box is its only child control.
				TextBoxBase box = (TextBoxBase)this.upDownEditor.Controls[0];
				box.SelectAll();
				box.SelectedText = keyChar.ToString();
			}
			else if (this.editControl == this.checkEditor && this.checkEditor != null && keyChar == ' ')
			{
				this.checkEditor.Checked = !this.checkEditor.Checked;
			}
		}

		/// <summary>
		/// With themes the editors draw their areas themed, else classic.
		/// </summary>
		internal void setWindowsStyle(bool useThemes)
		{
			this.useThemes = useThemes;
			if (this.upDownEditor != null)
			{
				this.upDownEditor.ControlThemedAreas = useThemes ? ControlThemedAreas.All : ControlThemedAreas.None;
			}
			if (this.listEditor != null)
			{
				this.listEditor.SetUseThemes(useThemes);
			}
			if (this.calendarEditor != null)
			{
				this.calendarEditor.SetUseThemes(useThemes);
			}
		}

		/// <summary>
		/// A custom edit ended: its control leaves the host.
		/// </summary>
		internal void RaiseCloseEditing()
		{
			if (this.editType == EditType.Custom)
			{
				this.SetEditor(null);
			}
		}

		internal void AddOnKeyDown(EventHandler handler)
		{
			this.onKeyDown += handler;
		}

		internal void RemoveOnKeyDown(EventHandler handler)
		{
			this.onKeyDown -= handler;
		}

		internal void AddOnValidateString(ValidateStringEventHandler handler)
		{
			this.onValidateString += handler;
		}

		internal void RemoveOnValidateString(ValidateStringEventHandler handler)
		{
			this.onValidateString -= handler;
		}

		internal void AddValueListSelectedValueChanged(EventHandler handler)
		{
			this.valueListSelectedValueChanged += handler;
		}

		internal void RemoveValueListSelectedValueChanged(EventHandler handler)
		{
			this.valueListSelectedValueChanged -= handler;
		}

		internal void AddValueChanged(EventHandler handler)
		{
			this.valueChanged += handler;
		}

		internal void RemoveValueChanged(EventHandler handler)
		{
			this.valueChanged -= handler;
		}

		private void OnEditorChanged(object sender, EventArgs e)
		{
			if (this.loading)
			{
				return;
			}
			this.changed = true;
			if (this.changeDelayed)
			{
				this.changePending = true;
				return;
			}
			this.RaiseValueChanged();
		}

		private void RaiseValueChanged()
		{
			if (this.valueChanged != null)
			{
				this.valueChanged(this, EventArgs.Empty);
			}
		}

		private void TextEditor_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.onValidateString != null)
			{
				ValidateStringEventArgs args = new ValidateStringEventArgs(this.textEditor.Text);
				this.onValidateString(this, args);
				e.Cancel = args.Cancel;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			this.FocusEditor();
		}

		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (this.onKeyDown != null)
			{
				this.onKeyDown(this, EventArgs.Empty);
			}
			this.OnKeyDown(e);
		}

		private void Editor_KeyPress(object sender, KeyPressEventArgs e)
		{
			this.OnKeyPress(e);
		}

		private void Editor_KeyUp(object sender, KeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		private MouseEventArgs ToHost(object sender, MouseEventArgs e)
		{
			Control editor = (Control)sender;
			return new MouseEventArgs(e.Button, e.Clicks, e.X + editor.Left, e.Y + editor.Top, e.Delta);
		}

		private void Editor_MouseDown(object sender, MouseEventArgs e)
		{
			this.OnMouseDown(this.ToHost(sender, e));
		}

		private void Editor_MouseUp(object sender, MouseEventArgs e)
		{
			this.OnMouseUp(this.ToHost(sender, e));
		}

		private void Editor_MouseMove(object sender, MouseEventArgs e)
		{
			this.OnMouseMove(this.ToHost(sender, e));
		}

		private void Editor_MouseWheel(object sender, MouseEventArgs e)
		{
			this.OnMouseWheel(this.ToHost(sender, e));
		}

		private void Editor_Click(object sender, EventArgs e)
		{
			this.OnClick(e);
		}

		private void Editor_DoubleClick(object sender, EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		/// <summary>
		/// The check box editor. A Space key-up whose key-down it did not get (the key that
		/// started the edit in the grid and ticked the box) does not click it again, as Mono's
		/// check box would.
		/// </summary>
		private class CheckBox : System.Windows.Forms.CheckBox
		{
			private bool spaceDown;

			protected override void OnKeyDown(KeyEventArgs e)
			{
				this.spaceDown = e.KeyData == Keys.Space;
				base.OnKeyDown(e);
			}

			protected override void OnKeyUp(KeyEventArgs e)
			{
				if (e.KeyData == Keys.Space && !this.spaceDown)
				{
					return;
				}
				this.spaceDown = false;
				base.OnKeyUp(e);
			}
		}
	}
}
