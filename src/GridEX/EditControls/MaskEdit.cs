/*
 * Implements a TextBox that enforces an input mask. ParseMask turns the mask string into an array
 * of MaskPosition slots, each a literal or an editable slot with allowed character kinds. Typed,
 * pasted and assigned text goes into those slots through ProcessChar, Paste and TrySetValue, and
 * in masked mode the box text is rebuilt from the slots by GetDisplayText, with PromptChar in
 * empty slots while focused and spaces otherwise. SetBaseText and OnTextChanged share several
 * flags that decide which writes raise TextChanged, and pendingKeyChanges raises KeyPressed once a
 * typed character's text change arrives. When assigned text cannot fit the mask, the control drops
 * to unmasked mode and acts as a plain TextBox.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Internal;
namespace Janus.Windows.GridEX.EditControls
{
	[ToolboxItem(false), LicenseProvider(typeof(GridEXLicenseProvider))]
	public class MaskEdit : TextBox
	{
		/// <summary>
		/// One slot of the parsed mask. A literal slot holds its fixed text in Value. An editable
		/// slot holds one typed character in Value, and its flags, which can combine, say which
		/// characters IsCharAllowed accepts.
		/// </summary>
		private struct MaskPosition
		{
			internal bool Required;

			internal string Value;

			internal bool Letter;

			internal bool Digit;

			internal bool Space;

			internal bool Sign;

			internal bool AnyChar;

			internal bool Literal;
		}

		/// <summary>
		/// Shared instance reused by every FormatValue call, so those calls share its mask and text
		/// state.
		/// </summary>
		internal static MaskEdit formatter;

		/// <summary>
		/// Lazily built, shared map from a one-character mask string to a kind number 0–13 that
		/// ParseMask switches on; characters not in the map become literals.
		/// </summary>
		private static Hashtable maskCharacterKinds;

		/// <summary>
		/// Only consulted when the control is not masked: ProcessChar then rejects characters that
		/// are not digits.
		/// </summary>
		private bool numeric = false;

		private string mask = bk.a("");

		internal bool raiseDialogKeyEvents = false;

		private GridEXLicenseProvider.ci license;

		private static readonly object licenseContextLock = new object();

		/// <summary>
		/// True while the text is held in positions. It is set by ParseMask for a non-empty mask,
		/// and cleared by the Text setter when a value does not fit the mask, so a non-empty Mask
		/// does not by itself mean masked mode.
		/// </summary>
		private bool isMasked;

		/// <summary>
		/// When false, both SetBaseText overloads and OnTextChanged skip raising TextChanged; it is
		/// switched off around internal redisplays.
		/// </summary>
		private bool raiseTextChanged = true;

		/// <summary>
		/// Set false by the mask kind that takes no slot (kind 0); the TrySetValue methods then
		/// fill slots from the right end of the value backwards.
		/// </summary>
		private bool fillFromLeft = true;

		/// <summary>
		/// While true, text writes reach OnTextChanged without raising the public TextChanged
		/// event; the Text setter raises it once at the end instead.
		/// </summary>
		private bool settingText;

		private bool passNavigationKeys;

		internal bool suppressNavigationKeys;

		/// <summary>
		/// Set during SetBaseText so OnTextChanged does not rebuild or reassign the text it is
		/// already writing.
		/// </summary>
		private bool updatingText = false;

		/// <summary>
		/// Makes OnTextChanged return at once while SetBaseText(text, caret) writes base.Text, so
		/// the change is handled only after the caret is placed.
		/// </summary>
		private bool suppressTextChanged;

		internal bool textChangedByKeyPress = false;

		internal bool lastKeyWasBackspace = false;

		private MaskPosition[] positions = new MaskPosition[0];

		/// <summary>
		/// Counts the TextChanged calls expected from the current keystroke. ProcessChar sets it to
		/// 1 for a normal character and -1 for Return or backspace, and OnTextChanged counts it
		/// down and raises KeyPressed when it reaches 0.
		/// </summary>
		private int pendingKeyChanges = 0;

		private char promptChar = '_';

		private bool includeLiterals = true;

		internal event EventHandler KeyPressed;

		internal event EventHandler ReturnKey;

		internal event EventHandler EscapeKey;

		public string SelectedText
		{
			get
			{
				// A negative length means the selection runs backwards; it is turned into a start
				// and a positive length.
				int num = base.SelectionStart;
				int num2 = base.SelectionLength;
				if (num2 < 0)
				{
					num += num2;
					num2 *= -1;
				}
				if (num2 == 0)
				{
					return bk.a("");
				}
				if (num >= this.Text.Length)
				{
					return bk.a("");
				}
				return this.Text.Substring(num, num2);
			}
			set
			{
				base.SelectedText = value;
			}
		}

		[DefaultValue(false)]
		public bool Numeric
		{
			get
			{
				return this.numeric;
			}
			set
			{
				if (this.numeric != value)
				{
					this.numeric = value;
				}
			}
		}

		[Editor(typeof(InputMaskTypeEditor), typeof(UITypeEditor)), DefaultValue(""), Localizable(true)]
		public string Mask
		{
			get
			{
				return this.mask;
			}
			set
			{
				// The current text is read before the mask changes, then refitted to the new slots
				// with allowSeparatorEnd false; if it does not fit, every slot is cleared and only
				// prompts or spaces are shown.
				if (value != this.mask)
				{
					string input;
					if (this.isMasked)
					{
						input = this.Text;
					}
					else
					{
						input = base.Text;
					}
					this.mask = value;
					this.ParseMask();
					if (this.isMasked)
					{
						if (!this.TrySetValue(input, false))
						{
							this.ClearPositions(0, this.positions.Length);
						}
						this.SetBaseText(this.GetDisplayText(this.Focused));
						return;
					}
					this.Text = input;
				}
			}
		}

		[DefaultValue('_')]
		public char PromptChar
		{
			get
			{
				return this.promptChar;
			}
			set
			{
				if (value != this.promptChar)
				{
					this.promptChar = value;
				}
			}
		}

		[DefaultValue(true)]
		public bool IncludeLiterals
		{
			get
			{
				return this.includeLiterals;
			}
			set
			{
				if (value != this.includeLiterals)
				{
					this.includeLiterals = value;
				}
			}
		}

		[Browsable(false)]
		public string UnmaskedText
		{
			get
			{
				// Joins the values of editable slots only; literals are left out, and
				// IncludeLiterals and CharacterCasing are not applied here.
				if (this.isMasked)
				{
					StringBuilder stringBuilder = new StringBuilder(this.positions.Length);
					for (int i = 0; i < this.positions.Length; i++)
					{
						if (this.positions[i].Value != null && this.positions[i].Value.Length != 0 && !this.positions[i].Literal)
						{
							stringBuilder.Append(this.positions[i].Value);
						}
					}
					return stringBuilder.ToString();
				}
				return base.Text;
			}
		}

		public override string Text
		{
			set
			{
				// Compared before any slot changes, so TextChanged is raised once at the end only
				// when the visible value really differs.
				bool flag = value != this.GetValueText();
				this.settingText = true;
				// A parsed mask is reinstated here, which brings the control back to masked mode
				// after an earlier value forced it out.
				if (this.positions != null && this.positions.Length > 0)
				{
					this.ClearPositions(0, this.positions.Length);
					this.isMasked = true;
				}
				if (this.isMasked)
				{
					if (value == null || value.Length == 0)
					{
						this.ClearPositions(0, this.positions.Length);
						this.SetBaseText(this.GetDisplayText(this.Focused));
					}
					else
					{
						if (this.TrySetValue(value, true))
						{
							this.SetBaseText(this.GetDisplayText(this.Focused));
						}
						else
						{
							// The value does not fit the mask in either form, so it is shown raw
							// and the control acts unmasked until the next assignment.
							this.isMasked = false;
							this.SetBaseText(value);
						}
					}
				}
				else
				{
					if (value == null || value.Length == 0)
					{
						// An empty value with a mask set brings masked mode back and shows an
						// empty mask.
						if (this.mask != null && this.mask.Length > 0)
						{
							this.ClearPositions(0, this.positions.Length);
							this.isMasked = true;
							this.SetBaseText(this.GetDisplayText(this.Focused));
						}
						else
						{
							this.SetBaseText(value);
						}
					}
					else
					{
						this.SetBaseText(value);
					}
				}
				this.settingText = false;
				// Assigning Text is not a user edit, so Modified is cleared.
				base.Modified = false;
				if (flag)
				{
					base.OnTextChanged(EventArgs.Empty);
				}
			}
		}

		internal bool PassNavigationKeys
		{
			get
			{
				return this.passNavigationKeys;
			}
			set
			{
				this.passNavigationKeys = value;
			}
		}

		private bool IsInsideEditorHost
		{
			get
			{
				// Walks every ancestor; inside an EditControlHost the grid handles selection,
				// focus redisplay and navigation keys itself.
				for (Control control = GridUtilities.GetParent(this); control != null; control = GridUtilities.GetParent(control))
				{
					if (control is EditControlHost)
					{
						return true;
					}
				}
				return false;
			}
		}

		private int CaretPosition
		{
			get
			{
				return base.SelectionStart;
			}
			set
			{
				this.MoveCaret(value);
			}
		}

		/// <summary>
		/// Formats a value for display without a visible control. Empty slots come out as spaces,
		/// because GetDisplayText is called with showPrompt false. With no mask the value's string
		/// form is returned unchanged.
		/// </summary>
		internal static string FormatValue(object value, string mask)
		{
			if (mask == null || mask.Length == 0)
			{
				return bk.a("") + value;
			}
			if (MaskEdit.formatter == null)
			{
				// Built without the license check, since it is never shown.
				MaskEdit.formatter = new MaskEdit(false);
			}
			// Clearing the text before changing the mask stops the Mask setter from refitting the
			// previous value into the new mask.
			MaskEdit.formatter.Text = bk.a("");
			MaskEdit.formatter.Mask = mask;
			MaskEdit.formatter.Text = bk.a("") + value;
			return MaskEdit.formatter.GetDisplayText(false);
		}

		internal void RecreateControlHandle()
		{
			base.RecreateHandle();
		}

		public MaskEdit()
		{
			base.SetStyle(ControlStyles.CacheText, true);
			this.ValidateLicense();
			this.AcceptsTab = false;
		}

		internal MaskEdit(bool checkLicense)
		{
			if (checkLicense)
			{
				this.ValidateLicense();
			}
		}

		private void ValidateLicense()
		{
			// At run time the license manager's current context is swapped for a JNSDD context and
			// locked with licenseContextLock during validation; the finally block unlocks and
			// restores the caller's context even when Validate throws.
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
			{
				lock (typeof(LicenseManager))
				{
					LicenseContext currentContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new Janus.Windows.UI.JNSDD();
						LicenseManager.LockContext(MaskEdit.licenseContextLock);
						this.license = (GridEXLicenseProvider.ci)LicenseManager.Validate(typeof(MaskEdit), this);
					}
					finally
					{
						LicenseManager.UnlockContext(MaskEdit.licenseContextLock);
						LicenseManager.CurrentContext = currentContext;
					}
				}
			}
			else
			{
				this.license = (GridEXLicenseProvider.ci)LicenseManager.Validate(typeof(MaskEdit), this);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.license != null)
			{
				this.license.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnEnter(EventArgs e)
		{
			if (!this.IsInsideEditorHost)
			{
				base.SelectAll();
			}
			base.OnEnter(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Redisplays with prompt characters on focus while keeping the user's selection;
			// raiseTextChanged and settingText stay off so the swap raises no TextChanged event.
			if (this.isMasked && !this.IsInsideEditorHost)
			{
				this.raiseTextChanged = false;
				this.settingText = true;
				int selectionStart = this.SelectionStart;
				int selectionLength = this.SelectionLength;
				this.SetBaseText(this.GetDisplayText(true));
				// The old selection is restored only when it still lies inside the new text.
				if (selectionStart >= 0 && selectionLength <= this.Text.Length - selectionStart)
				{
					this.SetSelection(selectionStart, selectionStart + selectionLength);
				}
				this.settingText = false;
				this.raiseTextChanged = true;
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (this.isMasked && !this.IsInsideEditorHost)
			{
				this.raiseTextChanged = false;
				// Out of focus, empty slots show as spaces instead of prompts.
				this.SetBaseText(this.GetDisplayText(false));
				this.raiseTextChanged = true;
			}
		}

		private bool TrySetValue(string value, bool allowSeparatorEnd)
		{
			// The value is first matched against the mask with its literals written out (for
			// example a value containing the mask's separators). If that fails, it is matched as
			// raw characters for the editable slots only.
			return this.TrySetValueWithLiterals(value, allowSeparatorEnd) || this.TrySetValueWithoutLiterals(value, allowSeparatorEnd);
		}

		private bool TrySetValueWithLiterals(string value, bool allowSeparatorEnd)
		{
			// A value longer than the whole mask cannot contain its literals.
			if (value.Length > this.positions.Length)
			{
				return false;
			}
			this.ClearPositions(0, this.positions.Length);
			int num = 0;
			if (this.fillFromLeft)
			{
				for (int i = 0; i < this.positions.Length; i++)
				{
					if (value.Length <= num)
					{
						break;
					}
					// Example with slots required digit, literal "-", required digit and value
					// "1-2": the digit slot takes '1', the literal must equal "-" and consumes it,
					// and the last slot takes '2'.
					if (this.positions[i].Literal)
					{
						if (value.Substring(num, 1) != this.positions[i].Value)
						{
							return false;
						}
						num++;
					}
					else
					{
						// A character an optional slot rejects is not consumed; the same character
						// is tried against the next slot.
						if (!this.IsCharAllowed(i, value[num], allowSeparatorEnd))
						{
							if (this.positions[i].Required)
							{
								// With allowSeparatorEnd, a separator character where a required
								// slot expects input ends the value early and counts as success;
								// the remaining slots stay cleared and ArePositionsValid is not
								// run.
								if (allowSeparatorEnd && char.IsSeparator(value[num]))
								{
									return true;
								}
								return false;
							}
						}
						else
						{
							this.positions[i].Value = value.Substring(num, 1);
							num++;
						}
					}
				}
			}
			else
			{
				// Right-fill mirrors the loop above, walking value and slots from their last index
				// down.
				num = value.Length - 1;
				for (int j = this.positions.Length - 1; j >= 0; j--)
				{
					if (num < 0)
					{
						break;
					}
					if (this.positions[j].Literal)
					{
						if (value.Substring(num, 1) != this.positions[j].Value)
						{
							return false;
						}
						num--;
					}
					else
					{
						if (!this.IsCharAllowed(j, value[num], allowSeparatorEnd))
						{
							if (this.positions[j].Required)
							{
								if (allowSeparatorEnd && char.IsSeparator(value[num]))
								{
									return true;
								}
								return false;
							}
						}
						else
						{
							this.positions[j].Value = value.Substring(num, 1);
							num--;
						}
					}
				}
			}
			return this.ArePositionsValid(allowSeparatorEnd);
		}

		private bool ArePositionsValid(bool allowSeparatorEnd)
		{
			if (this.isMasked)
			{
				for (int i = 0; i < this.positions.Length; i++)
				{
					if (!this.positions[i].Literal)
					{
						// A required slot fails only when its Value is a zero-length string; a
						// null Value is not rejected by this test.
						if (this.positions[i].Required && this.positions[i].Value != null && this.positions[i].Value.Length == 0)
						{
							return false;
						}
						// Each stored character is checked again against its slot's allowed kinds.
						if (this.positions[i].Value != null && this.positions[i].Value.Length > 0 && !this.IsCharAllowed(i, this.positions[i].Value[0], allowSeparatorEnd))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		public bool IsTextValid()
		{
			if (this.mask.Length > 0)
			{
				if (!this.isMasked)
				{
					return false;
				}
				// IncludeLiterals is put back after the text is read. An empty field counts as
				// valid even if the mask has required slots.
				bool includeLiterals = this.IncludeLiterals;
				this.IncludeLiterals = false;
				string unmaskedText = this.UnmaskedText;
				this.IncludeLiterals = includeLiterals;
				if (unmaskedText.Length == 0)
				{
					return true;
				}
				return this.ArePositionsValid(true);
			}
			else
			{
				return true;
			}
		}

		private bool TrySetValueWithoutLiterals(string value, bool allowSeparatorEnd)
		{
			this.ClearPositions(0, this.positions.Length);
			if (this.fillFromLeft)
			{
				int num = 0;
				// Each editable slot takes the next value character in turn, so "12" with slots
				// digit, literal, digit yields 1, literal, 2; every character must be accepted by
				// its slot.
				for (int i = 0; i < this.positions.Length; i++)
				{
					if (value.Length > num && !this.positions[i].Literal)
					{
						if (!this.IsCharAllowed(i, value[num], allowSeparatorEnd))
						{
							return false;
						}
						this.positions[i].Value = value.Substring(num, 1);
						num++;
					}
				}
				// Characters left over after the last editable slot mean the value is too long for
				// the mask.
				if (num < value.Length)
				{
					return false;
				}
			}
			else
			{
				int j = value.Length - 1;
				for (int k = this.positions.Length - 1; k >= 0; k--)
				{
					if (j >= 0 && !this.positions[k].Literal)
					{
						if (!this.IsCharAllowed(k, value[j], allowSeparatorEnd))
						{
							return false;
						}
						this.positions[k].Value = value.Substring(j, 1);
						j--;
					}
				}
				// In right-fill mode, unconsumed leading characters leave j above -1.
				if (j != -1)
				{
					return false;
				}
			}
			return this.ArePositionsValid(allowSeparatorEnd);
		}

		private string GetDisplayText(bool showPrompt)
		{
			if (this.isMasked)
			{
				// Empty slots show the prompt char while editing and a space otherwise; literals
				// always show their own text.
				char c = this.promptChar;
				if (!showPrompt)
				{
					c = ' ';
				}
				StringBuilder stringBuilder = new StringBuilder(this.positions.Length);
				for (int i = 0; i < this.positions.Length; i++)
				{
					if (this.positions[i].Value == null || this.positions[i].Value.Length == 0)
					{
						stringBuilder.Append(c);
					}
					else
					{
						stringBuilder.Append(this.positions[i].Value);
					}
				}
				return stringBuilder.ToString();
			}
			return base.Text;
		}

		private bool IsOldWindowsNT()
		{
			return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major <= 4;
		}

		private void ParseMask()
		{
			if (MaskEdit.maskCharacterKinds == null)
			{
				// The map is built on the first ParseMask call and then shared by all instances.
				Hashtable hashtable = new Hashtable(30, 0.5f);
				hashtable.Add(bk.a("{"), 0);
				hashtable.Add(bk.a("j"), 1);
				hashtable.Add(bk.a("c"), 2);
				hashtable.Add(bk.a("y"), 3);
				hashtable.Add(bk.a("\u0016"), 4);
				hashtable.Add(bk.a("e"), 5);
				hashtable.Add(bk.a("\u001B"), 6);
				hashtable.Add(bk.a(";"), 7);
				hashtable.Add(bk.a("|"), 8);
				hashtable.Add(bk.a("\u0019"), 9);
				hashtable.Add(bk.a("t"), 10);
				hashtable.Add(bk.a("v"), 11);
				hashtable.Add(bk.a("`"), 12);
				hashtable.Add(bk.a("u"), 13);
				MaskEdit.maskCharacterKinds = hashtable;
			}
			if (this.mask.Length > 0)
			{
				// First pass counts slots. A marker character makes the next character a literal;
				// the two together take one slot, while the marker alone takes none. The kind-0
				// character takes no slot, and every other character takes one.
				bool flag = false;
				this.fillFromLeft = true;
				this.isMasked = true;
				int num = 0;
				for (int i = 0; i < this.mask.Length; i++)
				{
					string value = this.mask.Substring(i, 1);
					if (!flag)
					{
						if (value == bk.a("\u0006"))
						{
							flag = true;
						}
						else
						{
							if (value != bk.a("{"))
							{
								num++;
							}
						}
					}
					else
					{
						num++;
						flag = false;
					}
				}
				flag = false;
				this.positions = new MaskPosition[num];
				int num2 = 0;
				for (int j = 0; j < this.mask.Length; j++)
				{
					string text = this.mask.Substring(j, 1);
					if (!flag)
					{
						// Second pass fills the slots using the same marker rule, so the slot
						// index num2 ends at the count from the first pass.
						if (text != bk.a("\u0006"))
						{
							bool isLiteral = true;
							object kind = MaskEdit.maskCharacterKinds[text];
							if (kind != null)
							{
								isLiteral = false;
								switch ((int)kind)
								{
								// Kind 0 only switches to right-to-left filling; continue skips
								// the num2 increment because it owns no slot.
								case 0:
									this.fillFromLeft = false;
									continue;
								case 1:
									this.positions[num2].Required = true;
									this.positions[num2].Digit = true;
									break;
								case 2:
									this.positions[num2].Digit = true;
									this.positions[num2].Sign = true;
									this.positions[num2].Space = true;
									break;
								case 3:
									this.positions[num2].Digit = true;
									this.positions[num2].Sign = true;
									this.positions[num2].Space = true;
									break;
								case 4:
									this.positions[num2].Required = true;
									this.positions[num2].Letter = true;
									break;
								case 5:
									this.positions[num2].Letter = true;
									break;
								case 6:
									this.positions[num2].Required = true;
									this.positions[num2].Digit = true;
									this.positions[num2].Letter = true;
									break;
								case 7:
									this.positions[num2].Digit = true;
									this.positions[num2].Letter = true;
									break;
								case 8:
									this.positions[num2].Required = true;
									this.positions[num2].AnyChar = true;
									break;
								case 9:
									this.positions[num2].AnyChar = true;
									break;
								case 10:
									this.positions[num2].Literal = true;
									// Kinds 10 to 13 are literals whose text comes from the
									// current culture's number and date formats, so the shown
									// separators follow that culture.
									this.positions[num2].Value = GridUtilities.GetCurrentCulture().NumberFormat.NumberDecimalSeparator;
									break;
								case 11:
									this.positions[num2].Literal = true;
									this.positions[num2].Value = GridUtilities.GetCurrentCulture().NumberFormat.NumberGroupSeparator;
									break;
								case 12:
									this.positions[num2].Literal = true;
									this.positions[num2].Value = GridUtilities.GetCurrentCulture().DateTimeFormat.TimeSeparator;
									break;
								case 13:
									this.positions[num2].Literal = true;
									this.positions[num2].Value = GridUtilities.GetCurrentCulture().DateTimeFormat.DateSeparator;
									break;
								default:
									isLiteral = true;
									break;
								}
							}
							if (isLiteral)
							{
								this.positions[num2].Literal = true;
								this.positions[num2].Value = text;
							}
							num2++;
						}
						else
						{
							flag = true;
						}
					}
					else
					{
						this.positions[num2].Literal = true;
						this.positions[num2].Value = text;
						num2++;
						flag = false;
					}
				}
				return;
			}
			this.isMasked = false;
			this.positions = new MaskPosition[0];
		}

		internal string GetValueText()
		{
			if (this.isMasked)
			{
				// Stays true while only literals have been added, so a mask with no typed
				// characters gives the empty value even when IncludeLiterals is on.
				bool flag = true;
				StringBuilder stringBuilder = new StringBuilder(this.positions.Length);
				for (int i = 0; i < this.positions.Length; i++)
				{
					if (this.positions[i].Value != null && this.positions[i].Value.Length != 0)
					{
						if (this.includeLiterals || !this.positions[i].Literal)
						{
							stringBuilder.Append(this.positions[i].Value);
							if (!this.positions[i].Literal)
							{
								flag = false;
							}
						}
					}
				}
				if (flag)
				{
					return bk.a("");
				}
				// CharacterCasing is applied here because slot values may have been stored before
				// the casing changed.
				switch (base.CharacterCasing)
				{
				case CharacterCasing.Upper:
					return stringBuilder.ToString().ToUpper();
				case CharacterCasing.Lower:
					return stringBuilder.ToString().ToLower();
				default:
					return stringBuilder.ToString();
				}
			}
			else
			{
				return base.Text;
			}
		}

		private int NextEditablePosition(int position)
		{
			// Returns positions.Length when no editable slot follows, which callers treat as past
			// the end.
			position++;
			while (position < this.positions.Length && this.positions[position].Literal)
			{
				position++;
			}
			return position;
		}

		private bool SetCharAt(int position, char character)
		{
			if (this.isMasked)
			{
				if (position >= 0 && position < this.positions.Length)
				{
					// Typing onto a literal moves on to the next editable slot.
					if (this.positions[position].Literal)
					{
						return this.SetCharAt(this.NextEditablePosition(position), character);
					}
					if (this.IsCharAllowed(position, character, false))
					{
						string text = character.ToString(GridUtilities.GetCurrentCulture());
						switch (base.CharacterCasing)
						{
						case CharacterCasing.Upper:
							text = text.ToUpper(GridUtilities.GetCurrentCulture());
							break;
						case CharacterCasing.Lower:
							text = text.ToLower(GridUtilities.GetCurrentCulture());
							break;
						}
						this.positions[position].Value = text;
						return true;
					}
					return false;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		private void ClearPosition(int position)
		{
			if (this.isMasked && position >= 0 && position < this.positions.Length && !this.positions[position].Literal)
			{
				this.positions[position].Value = bk.a("");
			}
		}

		private void ClearPositions(int start, int length)
		{
			// A zero or negative length clears the single slot at start, so Delete with no
			// selection clears the character after the caret.
			if (length <= 0)
			{
				length = 1;
			}
			for (int i = start; i < start + length; i++)
			{
				this.ClearPosition(i);
			}
		}

		private bool IsCharAllowed(int position, char character, bool allowSeparatorEnd)
		{
			// Digits are any Unicode decimal digit, letters only upper- or lowercase letters, and
			// spaces only space separators. AnyChar accepts everything, and the Sign check
			// compares the character with two fixed strings.
			return this.positions[position].AnyChar || (this.positions[position].Digit && char.GetUnicodeCategory(character) == UnicodeCategory.DecimalDigitNumber) || (this.positions[position].Letter && (char.GetUnicodeCategory(character) == UnicodeCategory.LowercaseLetter || char.GetUnicodeCategory(character) == UnicodeCategory.UppercaseLetter)) || (this.positions[position].Space && char.GetUnicodeCategory(character) == UnicodeCategory.SpaceSeparator) || (this.positions[position].Sign && (character.ToString(GridUtilities.GetCurrentCulture()) == bk.a("q") || character.ToString(GridUtilities.GetCurrentCulture()) == bk.a("w")));
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
			// Outside an editor host these keys keep normal TextBox handling; inside one, the
			// second switch decides which keys the host receives.
			case Keys.Left:
			case Keys.Right:
				if (!this.IsInsideEditorHost)
				{
					return base.IsInputKey(keyData);
				}
				break;
			case Keys.Prior:
			case Keys.Next:
			case Keys.End:
			case Keys.Home:
			case Keys.Up:
			case Keys.Down:
				if (!this.IsInsideEditorHost && !this.suppressNavigationKeys)
				{
					return base.IsInputKey(keyData);
				}
				break;
			}
			switch (keyData)
			{
			// Return and Escape are never input keys, so they reach ProcessDialogKey and its
			// events.
			case Keys.Return:
			case Keys.Escape:
				return false;
			case Keys.Right:
				if (this.passNavigationKeys)
				{
					return false;
				}
				// In right-to-left layout the mirror case applies: Right at the text's start with
				// no selection goes to the host.
				if (this.RightToLeft == RightToLeft.Yes)
				{
					if (base.SelectionStart == 0 && base.SelectionLength == 0)
					{
						return false;
					}
				}
				else if (base.SelectionStart == this.Text.Length && base.SelectionLength == 0)
				{
					return false;
				}
				return base.IsInputKey(keyData);
			case Keys.Up:
			case Keys.Down:
				if (this.passNavigationKeys || !this.Multiline)
				{
					return false;
				}
				return base.IsInputKey(keyData);
			case Keys.Left:
				if (this.passNavigationKeys)
				{
					return false;
				}
				if (this.RightToLeft == RightToLeft.Yes)
				{
					if (base.SelectionStart == this.Text.Length && base.SelectionLength == 0)
					{
						return false;
					}
				}
				else if (base.SelectionStart == 0 && base.SelectionLength == 0)
				{
					return false;
				}
				return base.IsInputKey(keyData);
			case Keys.Prior:
			case Keys.Next:
				return false;
			case Keys.End:
			case Keys.Home:
				return !this.passNavigationKeys;
			}
			return base.IsInputKey(keyData);
		}

		private void SetBaseText(string text)
		{
			this.updatingText = true;
			// Modified is saved and written back after the text write, so internal redisplays do
			// not count as user edits.
			bool modified = base.Modified;
			if (!this.settingText)
			{
				// Setting settingText here keeps the write's own TextChanged from reaching the
				// public event; it is then raised once below, if raiseTextChanged allows.
				this.settingText = true;
				base.Text = text;
				this.settingText = false;
				base.Modified = modified;
				if (this.raiseTextChanged)
				{
					base.OnTextChanged(EventArgs.Empty);
				}
			}
			else
			{
				base.Text = text;
				base.Modified = modified;
			}
			this.updatingText = false;
		}

		private void SetBaseText(string text, int caretPosition)
		{
			this.updatingText = true;
			bool modified = base.Modified;
			// The write's TextChanged is suppressed here and raised below by calling OnTextChanged
			// after the caret is placed, so key-press accounting sees the final caret.
			this.suppressTextChanged = true;
			base.Text = text;
			this.suppressTextChanged = false;
			base.Modified = modified;
			if (caretPosition >= 0)
			{
				this.CaretPosition = caretPosition;
				base.SelectionLength = 0;
			}
			if (this.raiseTextChanged)
			{
				this.OnTextChanged(EventArgs.Empty);
			}
			this.updatingText = false;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (this.suppressTextChanged)
			{
				return;
			}
			if (this.raiseTextChanged)
			{
				// Records whether this change came from a keystroke counted in ProcessChar, before
				// the count is updated.
				this.textChangedByKeyPress = (this.pendingKeyChanges > 0);
				if (!this.settingText)
				{
					base.OnTextChanged(e);
				}
				if (this.pendingKeyChanges > 0)
				{
					// Example: typing a character sets the count to 1; this change brings it to 0
					// and raises KeyPressed. Backspace sets -1, so it never raises KeyPressed.
					this.pendingKeyChanges--;
					if (this.pendingKeyChanges == 0)
					{
						this.OnKeyPressed(e);
						return;
					}
				}
				else
				{
					// A change the code did not make itself, such as a native edit, is undone in
					// masked mode by rebuilding the text from the slots; unmasked text goes back
					// through the Text setter.
					if (!this.updatingText)
					{
						if (this.isMasked)
						{
							this.SetBaseText(this.GetDisplayText(this.Focused));
							return;
						}
						this.Text = base.Text;
					}
				}
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			// Control characters other than backspace are left to the base TextBox; a true result
			// from ProcessChar stops the native box from inserting the character.
			if (!e.Handled && !base.ReadOnly && (!char.IsControl(e.KeyChar) || e.KeyChar == '\b'))
			{
				e.Handled = this.ProcessChar(e.KeyChar);
			}
		}

		internal bool ProcessChar(char character)
		{
			bool result = false;
			this.lastKeyWasBackspace = (character == '\b');
			if (character != '\r' && character != '\b')
			{
				this.pendingKeyChanges = 1;
			}
			else
			{
				this.pendingKeyChanges = -1;
			}
			if (this.isMasked)
			{
				if (character == '\b')
				{
					// With no selection, backspace clears the slot left of the caret and moves the
					// caret back over any literals before it.
					if (this.SelectionLength == 0)
					{
						int num = base.SelectionStart - 1;
						if (num >= 0)
						{
							this.ClearPosition(num);
							base.Modified = true;
							if (num > 0 && this.positions != null && this.positions.Length > num)
							{
								// Example with slots digit, literal, digit and caret 3: slot 2 is
								// cleared, slot 1 is a literal so num2 becomes 1, slot 0 is not a
								// literal so the loop stops, and the caret lands at 1.
								int num2 = num;
								while (this.positions[num2 - 1].Literal)
								{
									num2--;
									if (num2 < 1)
									{
										break;
									}
								}
								num = num2;
							}
							this.SetBaseText(this.GetDisplayText(true), num);
						}
					}
					else
					{
						base.Modified = true;
						int selectionStart = base.SelectionStart;
						this.ClearPositions(base.SelectionStart, this.SelectionLength);
						this.SetBaseText(this.GetDisplayText(this.Focused), selectionStart);
					}
					result = true;
				}
				else
				{
					int num3 = base.SelectionStart;
					// A caret outside the mask ignores the character but still reports it handled,
					// so the native box adds nothing.
					if (num3 >= 0 && num3 < this.positions.Length)
					{
						if (this.SelectionLength > 0)
						{
							base.Modified = true;
							// The selection is cleared first with TextChanged off, so only the
							// insertion below raises it.
							this.raiseTextChanged = false;
							this.ClearPositions(base.SelectionStart, this.SelectionLength);
							this.SetBaseText(this.GetDisplayText(this.Focused), num3);
							this.raiseTextChanged = true;
						}
						if (this.positions[num3].Literal)
						{
							num3 = this.NextEditablePosition(num3);
						}
						// A character the slot rejects is dropped with no change; an accepted one
						// moves the caret to the next editable slot.
						if (this.SetCharAt(num3, character))
						{
							base.Modified = true;
							this.SetBaseText(this.GetDisplayText(true), this.NextEditablePosition(num3));
						}
					}
					result = true;
				}
			}
			else
			{
				// Unmasked numeric mode rejects non-digits; returning false lets the TextBox
				// insert the character itself.
				if (this.numeric && !char.IsDigit(character) && character != '\b')
				{
					result = true;
				}
			}
			// In left-aligned text, a selection still present means one more TextChanged is
			// expected before KeyPressed fires.
			if (this.TextAlign == HorizontalAlignment.Left && this.SelectedText.Length > 0)
			{
				this.pendingKeyChanges++;
			}
			return result;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Delete is handled here because the native delete would shift the slots; the
			// selection, or the single slot at the caret, is cleared and the caret stays put.
			if (this.isMasked && e.KeyCode == Keys.Delete && !base.ReadOnly && !e.Handled)
			{
				int selectionStart = base.SelectionStart;
				this.ClearPositions(base.SelectionStart, this.SelectionLength);
				this.SetBaseText(this.GetDisplayText(this.Focused));
				this.CaretPosition = selectionStart;
				base.SelectionLength = 0;
				e.Handled = true;
			}
		}

		protected internal virtual void OnKeyPressed(EventArgs e)
		{
			if (this.KeyPressed != null)
			{
				this.KeyPressed(this, e);
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (this.raiseDialogKeyEvents)
			{
				// When the host asked for dialog-key events, Return and Escape become ReturnKey
				// and EscapeKey and are consumed.
				if (keyData == Keys.Return)
				{
					this.OnReturnKey(EventArgs.Empty);
					return true;
				}
				if (keyData == Keys.Escape)
				{
					this.OnEscapeKey(EventArgs.Empty);
					return true;
				}
			}
			// Ctrl+Tab commits the edit of the nearest GridEX ancestor; without one it falls
			// through to normal handling.
			if (keyData == (Keys.Control | Keys.Tab))
			{
				GridEX gridEX = this.FindParentGrid();
				if (gridEX != null)
				{
					gridEX.AcceptEdit();
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Ctrl+V and Shift+Insert paste through the mask: Mono's text box pastes them itself and
		/// sends no WM_PASTE.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))
			{
				// The keys never reach the native box, so Paste decides how the text is fitted.
				this.Paste();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private GridEX FindParentGrid()
		{
			Control control = GridUtilities.GetParent(this);
			while (control != null && !(control is GridEX))
			{
				control = GridUtilities.GetParent(control);
			}
			return (GridEX)control;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void OnReturnKey(EventArgs e)
		{
			if (this.ReturnKey != null)
			{
				this.ReturnKey(this, e);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void OnEscapeKey(EventArgs e)
		{
			if (this.EscapeKey != null)
			{
				this.EscapeKey(this, e);
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
			// This message goes to CutSelection; when it does not handle the message (unmasked or
			// no selection), the native box handles it.
			case 768:
				if (!this.CutSelection())
				{
					base.WndProc(ref m);
				}
				break;
			case 770:
				// This message is never passed to the native box; Paste always fits the text
				// itself.
				this.Paste();
				return;
			case 769:
				if (this.CopySelection())
				{
					return;
				}
				// With nothing selected in masked mode, the whole value is copied: the display
				// text with spaces when IncludeLiterals is on, else only the typed characters.
				if (this.isMasked)
				{
					if (this.includeLiterals)
					{
						Clipboard.SetDataObject(this.GetDisplayText(false));
						return;
					}
					Clipboard.SetDataObject(this.UnmaskedText);
					return;
				}
				base.WndProc(ref m);
				return;
			default:
				base.WndProc(ref m);
				return;
			}
		}

		private bool CopySelection()
		{
			try
			{
				if (this.SelectionLength > 0 && this.isMasked)
				{
					string text = bk.a("");
					int num = this.SelectionStart;
					while (num < this.SelectionStart + this.SelectionLength)
					{
						if (num < this.positions.Length)
						{
							// Copies each selected slot's value, literals included; empty slots
							// add nothing, and the selection is cut off at the end of the slots.
							text += this.positions[num].Value;
						}
						num++;
					}
					Clipboard.SetDataObject(text);
					return true;
				}
				return false;
			}
			catch
			{
				// A clipboard exception is treated as handled, so the message is not passed to the
				// native box.
				return true;
			}
		}

		private bool CutSelection()
		{
			try
			{
				if (this.SelectionLength > 0 && this.isMasked)
				{
					int selectionStart = this.SelectionStart;
					string text = bk.a("");
					int num = this.SelectionStart;
					while (num < this.SelectionStart + this.SelectionLength)
					{
						if (num < this.positions.Length)
						{
							if (this.positions[num].Value == null || this.positions[num].Value.Length == 0)
							{
								// Empty slots are written out as the prompt char, so the cut text
								// keeps one character per slot.
								text += this.promptChar;
							}
							else
							{
								text += this.positions[num].Value;
							}
							this.ClearPosition(num);
						}
						num++;
					}
					Clipboard.SetDataObject(text);
					this.SetBaseText(this.GetDisplayText(true));
					this.CaretPosition = selectionStart;
					base.SelectionLength = 0;
					return true;
				}
				return false;
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// Pastes the clipboard text through the mask.
		/// </summary>
		public new void Paste()
		{
			if (this.ReadOnly)
			{
				return;
			}
			try
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				if (dataObject != null && dataObject.GetDataPresent(typeof(string)))
				{
					string text = (string)dataObject.GetData(typeof(string));
					if (!this.Multiline)
					{
						text = text.Replace(bk.a("P"), bk.a("z"));
					}
					if (this.isMasked)
					{
						// Each character is fed to ProcessChar as if typed, so characters a slot
						// rejects are dropped and literals in the mask are skipped.
						int i = 0;
						while (i < text.Length)
						{
							this.ProcessChar(text[i]);
							i++;
						}
					}
					else
					{
						if (this.numeric)
						{
							string text2 = bk.a("");
							for (int i = 0; i < text.Length; i++)
							{
								// ProcessChar returns true for characters numeric mode rejects, so
								// only accepted characters are kept.
								if (!this.ProcessChar(text[i]))
								{
									text2 += text[i];
								}
							}
							text = text2;
						}
						string text3 = this.Text;
						int num = 0;
						if (this.SelectionLength > 0)
						{
							text3 = text3.Substring(0, base.SelectionStart) + text + text3.Substring(base.SelectionStart + this.SelectionLength);
						}
						else
						{
							text3 = text3.Insert(base.SelectionStart, text);
						}
						// The joined text is cut to MaxLength before assignment; the caret is
						// still placed by the full pasted length.
						if (this.MaxLength > 0 && text3.Length > this.MaxLength)
						{
							text3 = text3.Substring(0, this.MaxLength);
						}
						num = base.SelectionStart + text.Length;
						this.Text = text3;
						this.CaretPosition = num;
						base.SelectionLength = 0;
						base.ScrollToCaret();
					}
				}
			}
			catch
			{
			}
		}

		private void MoveCaret(int position)
		{
			// The length is cleared before the start moves, so the result is a bare caret with no
			// selection.
			base.SelectionLength = 0;
			base.SelectionStart = position;
		}

		internal void SetSelection(int start, int length)
		{
			// Sends a message to the native window with start and length as its arguments, then
			// scrolls the caret into view.
			NativeMethods.SendMessage(this.Handle, 177, (IntPtr)start, (IntPtr)length);
			this.ScrollToCaret();
		}

		protected override void OnTextAlignChanged(EventArgs e)
		{
			// Rebuilds the native window before the event is raised, so handlers see the new
			// handle.
			this.RecreateHandle();
			base.OnTextAlignChanged(e);
		}
	}
}
