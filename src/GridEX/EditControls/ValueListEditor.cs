/*
 * Edits a value chosen from a GridEXValueListItemCollection through a reusable ValueListDropDown,
 * keeping the selected item, the current value and the displayed text in step. Text edits run
 * SyncValueWithText to look up a matching item, and the SelectedItem setter pushes an item's value
 * and text back into the display. SetValue loads a value with settingValue raised so no change is
 * reported, while NullableValue, typing and selection mark the editor changed. Each time the list
 * opens it is reconfigured, and on a close that is not cancelled its selection is copied back.
 * Keys give autocomplete, type-ahead in DropDownList style and clearing with Delete.
 */
namespace Janus.Windows.GridEX.EditControls
{
	using Janus.Windows.GridEX.Internal;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;

	internal class ValueListEditor : DropDownEditorBase
	{
		private Container components;

		/// <summary>
		/// Created once in the constructor and reused for every drop; most members check it for
		/// null before use.
		/// </summary>
		private ValueListDropDown dropDownList;

		private GridEXValueListItemCollection valueListItems;

		private GridEXValueListItem selectedItem = null;

		private EventHandler selectedItemChanged;

		/// <summary>
		/// Value reported by NullableValue when not masked. It is the item's Value when an item is
		/// selected; otherwise it may hold the raw typed text.
		/// </summary>
		private object currentValue;

		private bool valueChanged;

		/// <summary>
		/// True only while SetValue runs, so the value changes it makes are not reported as user
		/// edits.
		/// </summary>
		private bool settingValue;

		private bool autoComplete = true;

		public ValueListEditor()
		{
			this.InitializeComponent();
			this.dropDownList = new ValueListDropDown();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.BackColor = SystemColors.Control;
		}

		public Font ListFont
		{
			get
			{
				return this.dropDownList.Font;
			}
			set
			{
				this.dropDownList.Font = value;
			}
		}

		/// <summary>
		/// Reconfigures the shared list on every drop: converts the drop-down bounds from client to
		/// screen coordinates, then pushes owner, images, current selection, direction, colours,
		/// image visibility and theming before showing it. Capture is handed to the list last.
		/// </summary>
		protected override void DropListControl(bool setCapture)
		{
			base.DropListControl(setCapture);
			Rectangle rectangle = this.GetDropDownBounds();
			rectangle.Location = base.PointToScreen(rectangle.Location);
			this.dropDownList.SetOwner(this.dropDownOwner);
			this.dropDownList.SetImageList(this.GetImageList());
			this.dropDownList.SetSelectedItem(this.SelectedItem);
			this.dropDownList.RightToLeft = this.RightToLeft;
			this.dropDownList.ForeColor = this.ForeColor;
			this.dropDownList.BackColor = this.GetColorScheme().WindowColor;
			this.dropDownList.SetShowImages(this.ShowItemImage());
			if (base.UseThemes())
			{
				this.dropDownList.ThemedAreas = ThemedArea.All;
			}
			else
			{
				this.dropDownList.ThemedAreas = ThemedArea.None;
			}
			this.dropDownList.ShowDropDown(rectangle, this);
			this.Cursor = Cursors.Arrow;
			GridUtilities.SetCapture(this.dropDownList, setCapture);
		}

		protected internal override Control GetDropControl()
		{
			Control result = this.dropDownList;
			return result;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled)
			{
				this.InternalProcessChar(e.KeyChar);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && e.KeyCode == Keys.Delete && base.DropDownStyle == EditStyle.DropDownList)
			{
				this.NullableValue = null;
			}
		}

		/// <summary>
		/// The list is closed first. Only an accepted close copies its selection into SelectedItem,
		/// then calls SetSelection with the text length and 0 and refocuses the inner box. A
		/// cancelled close keeps the previous selection. The base is notified last.
		/// </summary>
		protected override void OnDropHide(bool cancel)
		{
			this.dropDownList.CloseDropDown(cancel);
			if (!cancel)
			{
				this.SelectedItem = this.dropDownList.GetSelectedItem();
				if (this.innerEditBox != null)
				{
					this.SetSelection(this.Text.Length, 0);
					GridUtilities.FocusControl(this.innerEditBox);
				}
			}
			this.Cursor = Cursors.Default;
			base.OnDropHide(cancel);
		}

		/// <summary>
		/// Hands mouse capture back to the open list after a mouse-up on the editor.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs me)
		{
			base.OnMouseUp(me);
			if (base.DroppedDown)
			{
				GridUtilities.SetCapture(this.dropDownList, true);
			}
		}

		protected override void OnMouseMove(MouseEventArgs me)
		{
			base.OnMouseMove(me);
			if (base.DroppedDown)
			{
				// Control.MousePosition is in screen coordinates. Capture moves to the list only
				// while the pointer is inside the list's Bounds.
				Point mousePosition = Control.MousePosition;
				if (this.dropDownList.Bounds.Contains(mousePosition.X, mousePosition.Y))
				{
					GridUtilities.SetCapture(this.dropDownList, true);
				}
			}
		}

		/// <summary>
		/// Empty text means no item. Otherwise the collection indexer looks up the text. With no
		/// match, the selection is cleared and the raw text becomes the value, so HasUnmatchedText
		/// turns true. A different match adopts that item and its Value. Without a collection, the
		/// text itself is the value. Outside SetValue, every call marks the value changed and
		/// raises OnChange.
		/// </summary>
		internal void SyncValueWithText()
		{
			if (this.valueListItems != null)
			{
				GridEXValueListItem gridEXValueListItem;
				if (this.Text.Length == 0)
				{
					gridEXValueListItem = null;
				}
				else
				{
					gridEXValueListItem = this.valueListItems[this.Text];
				}
				if (gridEXValueListItem == null)
				{
					this.selectedItem = null;
					this.currentValue = this.Text;
					base.Invalidate();
				}
				else if (gridEXValueListItem != this.selectedItem)
				{
					this.selectedItem = gridEXValueListItem;
					this.currentValue = gridEXValueListItem.Value;
					base.Invalidate();
				}
			}
			else
			{
				this.currentValue = this.Text;
				base.Invalidate();
			}
			if (!this.settingValue)
			{
				this.valueChanged = true;
				this.OnChange(EventArgs.Empty);
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			this.SyncValueWithText();
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// While the list is open it gets the key first. If it handles the key, false is
			// returned and base processing is skipped; otherwise the base result is returned.
			return (!base.DroppedDown || this.dropDownList == null || !this.dropDownList.DropedProcessDialogKey(keyData)) && base.ProcessDialogKey(keyData);
		}

		public GridEXValueListItemCollection ValueListItems
		{
			get
			{
				return this.valueListItems;
			}
			set
			{
				// A new collection clears the selection and reloads the list's items; reassigning
				// the same collection does nothing.
				if (value != this.valueListItems)
				{
					this.valueListItems = value;
					this.selectedItem = null;
					this.dropDownList.SetItems(value);
				}
			}
		}

		public GridEXValueListItem SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
			set
			{
				// Null clears the value, the text and the item image. A non-null item requires
				// ValueListItems to be set. Without ReplaceValues the text shows the item's Value
				// as a string (a null Value gives ""); with it, the item's Text. Every assignment,
				// even the same item, syncs the list, marks the value changed and raises
				// SelectedItemChanged.
				this.selectedItem = value;
				if (value == null)
				{
					this.currentValue = null;
					this.Text = "";
					base.SetItemImage(null);
				}
				else
				{
					if (!this.valueListItems.ReplaceValues)
					{
						this.currentValue = value.Value;
						this.Text = "" + value.Value;
					}
					else
					{
						this.currentValue = value.Value;
						this.Text = value.Text;
					}
					if (this.ShowItemImage())
					{
						base.SetItemImage(value.GetImage(this.GetImageList()));
					}
				}
				this.selectedItem = value;
				if (this.dropDownList != null)
				{
					this.dropDownList.SetSelectedItem(this.selectedItem);
				}
				this.valueChanged = true;
				this.OnSelectedItemChanged(EventArgs.Empty);
				base.Invalidate();
			}
		}

		public event EventHandler SelectedItemChanged
		{
			// Synchronized accessors lock on this instance while a handler is added or removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.selectedItemChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.selectedItemChanged -= value;
			}
		}

		protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			if (this.selectedItemChanged != null)
			{
				this.selectedItemChanged(this, e);
			}
		}

		public bool AutoComplete
		{
			get
			{
				return this.autoComplete;
			}
			set
			{
				this.autoComplete = value;
			}
		}

		protected override void OnKeyPressed(EventArgs e)
		{
			base.OnKeyPressed(e);
			this.AutoCompleteText();
		}

		/// <summary>
		/// Runs only with a collection, AutoComplete on and non-empty text. An item found by
		/// FindByStartText for the typed text becomes selected, and SetSelection then receives the
		/// item text's length and the typed length.
		/// </summary>
		private void AutoCompleteText()
		{
			if (this.valueListItems != null)
			{
				if (this.autoComplete)
				{
					if (this.Text.Length > 0)
					{
						string text = this.Text;
						GridEXValueListItem gridEXValueListItem = this.valueListItems.FindByStartText(text);
						if (gridEXValueListItem != null)
						{
							this.SelectedItem = gridEXValueListItem;
							this.SetSelection(gridEXValueListItem.Text.Length, text.Length);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only in DropDownList style, and only for letters and digits. The search starts from the
		/// selected item's index, or -1 when nothing is selected, and a match replaces the
		/// selection. Other characters are ignored.
		/// </summary>
		protected override void InternalProcessChar(char keyChar)
		{
			if (this.valueListItems != null)
			{
				if (base.DropDownStyle == EditStyle.DropDownList)
				{
					if (char.IsLetterOrDigit(keyChar))
					{
						string oldSubString = keyChar.ToString(Application.CurrentCulture);
						int startIndex = -1;
						if (this.selectedItem != null)
						{
							startIndex = this.valueListItems.IndexOf(this.selectedItem);
						}
						GridEXValueListItem gridEXValueListItem = this.valueListItems.FindByStartText(startIndex, oldSubString);
						if (gridEXValueListItem != null)
						{
							this.SelectedItem = gridEXValueListItem;
						}
					}
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object NullableValue
		{
			// In masked mode the NumericEdit's Value is returned, with null turned into "".
			// Otherwise the stored currentValue is returned.
			get
			{
				object result;
				if (this.HasMask() && this.innerEditBox != null)
				{
					object value = ((NumericEdit)this.innerEditBox).Value;
					if (value == null)
					{
						result = "";
					}
					else
					{
						result = value;
					}
				}
				else
				{
					result = this.currentValue;
				}
				return result;
			}
			set
			{
				// Skipped when the new object equals the stored one by the != operator on object.
				if (value != this.currentValue)
				{
					this.currentValue = value;
					if (this.HasMask())
					{
						// Masked mode shows null and DBNull as empty text, and the inner box's
						// resulting text is mirrored into Text.
						if (value == DBNull.Value || value == null)
						{
							value = "";
						}
						string text = "";
						text = GridUtilities.ToStringOrEmpty(value);
						((NumericEdit)this.innerEditBox).Text = text;
						this.Text = this.innerEditBox.Text;
					}
					else if (this.currentValue == null)
					{
						this.Text = "";
						this.SelectedItem = null;
					}
					else
					{
						if (this.valueListItems != null)
						{
							// ReplaceValues looks the item up by value. Otherwise the value is
							// cast to string for the lookup, and a non-string value makes the cast
							// throw, which the catch turns into no selection.
							if (this.valueListItems.ReplaceValues)
							{
								this.SelectedItem = this.valueListItems[this.currentValue];
							}
							else
							{
								try
								{
									this.SelectedItem = this.valueListItems[(string)value];
								}
								catch
								{
									this.SelectedItem = null;
								}
							}
							// An unmatched value is still shown as its string form.
							if (this.SelectedItem == null)
							{
								this.Text = GridUtilities.ToStringOrEmpty(value);
							}
						}
						else
						{
							this.Text = GridUtilities.ToStringOrEmpty(value);
						}
					}
					if (!this.settingValue)
					{
						this.valueChanged = true;
					}
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasValueChanged
		{
			get
			{
				return this.valueChanged;
			}
			set
			{
				if (value != this.valueChanged)
				{
					this.valueChanged = value;
				}
			}
		}

		/// <summary>
		/// Loads a value without reporting a change. settingValue suppresses OnChange in
		/// SyncValueWithText, and the final reset makes HasValueChanged read false even though the
		/// SelectedItem setter marked it true. With ReplaceValues the value selects its item, and
		/// an unmatched non-null value falls back to its string. Otherwise the value goes into a
		/// NumericEdit, plain base text, or the inner text box, with selection of all text where
		/// shown.
		/// </summary>
		internal void SetValue(object value)
		{
			this.settingValue = true;
			this.currentValue = value;
			if (this.valueListItems != null && this.valueListItems.ReplaceValues)
			{
				if (this.currentValue == null)
				{
					this.SelectedItem = null;
				}
				else
				{
					this.SelectedItem = this.valueListItems[this.currentValue];
				}
				if (this.selectedItem == null && value != null)
				{
					this.Text = GridUtilities.ToStringOrEmpty(value);
				}
			}
			else if (this.innerEditBox is NumericEdit)
			{
				((NumericEdit)this.innerEditBox).Value = value;
				((NumericEdit)this.innerEditBox).SelectAll();
				base.Text = this.innerEditBox.Text;
			}
			else if (this.innerEditBox == null)
			{
				if (value == null)
				{
					base.Text = "";
				}
				else
				{
					base.Text = GridUtilities.ToStringOrEmpty(this.currentValue);
				}
			}
			else
			{
				if (value == null)
				{
					this.innerEditBox.Text = "";
				}
				else
				{
					this.innerEditBox.Text = GridUtilities.ToStringOrEmpty(this.currentValue);
					((TextBoxBase)this.innerEditBox).SelectAll();
				}
				base.Text = this.innerEditBox.Text;
			}
			this.valueChanged = false;
			this.settingValue = false;
		}

		protected override void OnControlStyleChanged()
		{
			// Reapplies the current colour scheme to the shared list.
			if (this.dropDownList != null)
			{
				this.dropDownList.ApplyColorScheme(this.GetColorScheme());
			}
		}

		public bool HasUnmatchedText
		{
			get
			{
				// True when a collection exists, no item is selected and text is non-empty, for
				// example after typed text that no item matched.
				return this.valueListItems != null && this.selectedItem == null && this.Text.Length > 0;
			}
		}

		/// <summary>
		/// Wheel deltas always go to the list, whether or not it is dropped down.
		/// </summary>
		protected override void OnDoMouseWheel(int delta)
		{
			if (this.dropDownList != null)
			{
				this.dropDownList.DoMouseWheel(delta);
			}
		}
	}
}
