/*
 * A Windows Forms control that draws a grid of color swatches with optional Automatic and More
 * Colors buttons, tracks which swatch is under the mouse and which is chosen, and reports choices
 * through events. Setters that change sizes, texts, columns or borders call RequestLayout, which
 * sets layoutPending and invalidates. OnPaint then calls LayoutPalette before reading any bounds.
 * The mouse handlers move hot and pressed flags between swatches and the two button items.
 * OnMouseUp commits a click by assigning SelectedColor or by marking the automatic color as
 * chosen, and either path can raise SelectedColorChanged. Painting uses a per-paint ThemeRenderer
 * when UseThemes is on and a ThemeHelper check passes; otherwise it merges format styles from
 * StateStyles over back colors from officeColors.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.EditControls
{
[LicenseProvider(typeof(Janus.Windows.UI.UIBarsLicenseProvider))]
[DefaultEvent("SelectedColorChanged")]
[Designer(typeof(Janus.Windows.EditControls.Design.UIColorPickerDesigner))]
public
partial class UIColorPicker : System.Windows.Forms.Control, IFormatStyleOwner
{
	/// <summary>
	/// Holds hot, selected and pressed back colors for the current VisualStyle. It is refreshed by
	/// the VisualStyle setter and on system color changes, and GetStateStyles reads it on every
	/// paint.
	/// </summary>
	private ButtonStateColors officeColors;
	private System.ComponentModel.Container components;
	/// <summary>
	/// Item for the Automatic button. Every mouse and paint path checks it for null before use.
	/// </summary>
	private ItemBase automaticButton;
	private ItemBase moreColorsButton;
	private UIBarsLicenseProvider.db license;
	/// <summary>
	/// Set by RequestLayout. While it is true, OnPaint calls LayoutPalette before drawing.
	/// </summary>
	private bool layoutPending;
	private System.Drawing.Size colorItemSize;
	private string automaticButtonText;
	private bool showMoreColorsButton;
	private bool showAutomaticButton;
	private string moreColorsButtonText;
	private UIColorEntryCollection colorEntries;
	private int columns;
	/// <summary>
	/// Derived from borderStyle by UpdateBorderWidth and only ever 0, 1 or 2.
	/// </summary>
	private int borderWidth;
	private UIStateStyles stateStyles;
	private System.Drawing.Color automaticColor;
	private System.Drawing.Color selectedColor;
	/// <summary>
	/// The swatch that marks the current selection. It changes only through SetSelectedEntry, which
	/// moves the pressed flag from the old entry to the new one.
	/// </summary>
	private UIColorEntry selectedEntry;
	private ThemedToolTip themedToolTip;
	private System.Windows.Forms.ToolTip toolTip;
	/// <summary>
	/// The swatch currently under the mouse, changed through SetHotEntry.
	/// </summary>
	private UIColorEntry hotEntry;
	private bool showToolTips;
	private System.Drawing.Color flatBorderColor;
	private Janus.Windows.UI.VisualStyle visualStyle;
	private bool useThemes;
	private Janus.Windows.UI.BorderStyle borderStyle;
	/// <summary>
	/// Created at the start of each themed OnPaint and released at its end, so the draw helpers see
	/// it non-null only during a themed paint.
	/// </summary>
	private ThemeRenderer theme;
	/// <summary>
	/// True while the automatic color is the chosen value. A release over the Automatic button sets
	/// it. Assigning a new SelectedColor or hiding the Automatic button clears it.
	/// </summary>
	private bool automaticSelected;
	private Janus.Windows.UI.UIFormatStyle automaticButtonFormatStyle;
	private Janus.Windows.UI.UIFormatStyle moreColorsButtonFormatStyle;

	/// <summary>
	/// Calls into the license object, which stays null until ValidateLicense has assigned it.
	/// </summary>
	internal UIBarsLicenseProvider.dc GetLicense()
	{
		return this.license.a();
	}
	private
	void ValidateLicense()
	{
		// At run time, validation runs inside a lock on the LicenseManager type with a replacement
		// LicenseContext installed and locked. The finally blocks restore the original context and
		// release the lock even if Validate throws.
		if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
		{
			Type lockType;
			// Every caller that locks the same type object is serialized here, so two controls
			// cannot swap the shared context at the same time.
			System.Threading.Monitor.Enter((lockType = typeof(System.ComponentModel.LicenseManager)));
			try
			{
				System.ComponentModel.LicenseContext context = LicenseManager.CurrentContext;
				try
				{
					LicenseManager.CurrentContext = new Janus.Windows.UI.JNSDD();
					// Locking with licenseLock stops other code from changing CurrentContext while
					// Validate runs.
					LicenseManager.LockContext(UIColorPicker.licenseLock);
					this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UIColorPicker), this);
				}
				finally
				{
					// The context must be unlocked with the same key before it can be restored;
					// assigning CurrentContext while it is locked throws.
					LicenseManager.UnlockContext(UIColorPicker.licenseLock);
					LicenseManager.CurrentContext = context;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(lockType);
			}
			return;
		}
		else
		{
			// At design time the current context is used unchanged.
			this.license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UIColorPicker), this);
		}
	}
	protected override void Dispose(bool disposing)
	{
		// The tooltip is hidden on every call, whether or not disposing is true.
		this.HideToolTip();
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
	/// <summary>
	/// Format styles owned by this control call back here when they change. It only repaints and
	/// does not request a layout.
	/// </summary>
	void Janus.Windows.UI.Internal.IFormatStyleOwner.PropertyChange()
	{
		this.Invalidate();
	}
	Control Janus.Windows.UI.Internal.IFormatStyleOwner.Owner
	{
		get
		{
			return this;
		}
	}
	/// <summary>
	/// The color collection is created before AddDefaultColors fills it. officeColors is given the
	/// current visualStyle so GetStateStyles has colors before the first paint.
	/// </summary>
	private
	void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.BackColor = System.Drawing.SystemColors.Menu;
		this.selectedColor = this.automaticColor;
		this.Size = new System.Drawing.Size(100, 100);
		this.colorEntries = new Janus.Windows.EditControls.UIColorEntryCollection(this);
		this.AddDefaultColors();
		this.officeColors = new ButtonStateColors();
		this.officeColors.SetVisualStyle(this.visualStyle);
	}
	/// <summary>
	/// Defers layout to the next paint. Several property changes in a row therefore cost one
	/// layout, because WinForms merges the invalidations. LayoutItems is the immediate alternative.
	/// </summary>
	internal
	void RequestLayout()
	{
		this.layoutPending = true;
		this.Invalidate();
	}
	[Description("Represents the size of the items in pixels")]
	[Localizable(true)]
	public
	System.Drawing.Size ColorItemSize
	{
		get
		{
			return this.colorItemSize;
		}
		set
		{
			// Equal sizes are ignored, so reassigning the current value does not trigger a layout.
			if (this.colorItemSize != value)
			{
				this.colorItemSize = value;
				this.RequestLayout();
			}
		}
	}
	/// <summary>
	/// The default is 12 by 12. Any other width or height is serialized; for example, 16 by 12
	/// returns true.
	/// </summary>
	public
	bool ShouldSerializeColorItemSize()
	{
		if (this.colorItemSize.Width != 12 || this.colorItemSize.Height != 12)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	public
	void ResetColorItemSize()
	{
		this.ColorItemSize = new System.Drawing.Size(12, 12);
	}
	[DefaultValue("Automatic")]
	[Description("Represents the Text displayed in the Automatic button.")]
	[Localizable(true)]
	public
	string AutomaticButtonText
	{
		get
		{
			return this.automaticButtonText;
		}
		set
		{
			// Changing the button text requests a layout.
			if (this.automaticButtonText != value)
			{
				this.automaticButtonText = value;
				this.RequestLayout();
			}
		}
	}
	[Description("Indicates whether the morecolors button is shown.")]
	[Localizable(true)]
	[DefaultValue(true)]
	public
	bool ShowMoreColorsButton
	{
		get
		{
			return this.showMoreColorsButton;
		}
		set
		{
			if (this.showMoreColorsButton != value)
			{
				this.showMoreColorsButton = value;
				this.RequestLayout();
			}
		}
	}
	[Description("Indicates whether the automatic button is shown.")]
	[DefaultValue(true)]
	[Localizable(true)]
	public
	bool ShowAutomaticButton
	{
		get
		{
			return this.showAutomaticButton;
		}
		set
		{
			if (this.showAutomaticButton != value)
			{
				this.showAutomaticButton = value;
				// Hiding the Automatic button also drops the automatic choice, so that state
				// cannot persist with no button to show it. SelectedColor itself is left
				// unchanged.
				if (!value)
				{
					this.automaticSelected = false;
				}
				this.RequestLayout();
			}
		}
	}
	[Description("Represents the Text displayed in the MoreColors button.")]
	[DefaultValue("More Colors...")]
	[Localizable(true)]
	public
	string MoreColorsButtonText
	{
		get
		{
			return this.moreColorsButtonText;
		}
		set
		{
			if (this.moreColorsButtonText != value)
			{
				this.moreColorsButtonText = value;
				this.RequestLayout();
			}
		}
	}
	/// <summary>
	/// Read-only reference: callers change the palette by editing the collection, which was created
	/// with this control as its owner.
	/// </summary>
	[Browsable(false)]
	public
	UIColorEntryCollection ColorEntries
	{
		get
		{
			return this.colorEntries;
		}
	}
	[Description("Represents the number of columns displayed in the UIColorPicker control.")]
	[DefaultValue(8)]
	[Localizable(true)]
	public
	int Columns
	{
		get
		{
			return this.columns;
		}
		set
		{
			// Zero or negative counts throw before any state changes, so columns is always at
			// least 1.
			if (value <= 0)
			{
				throw new ArgumentException();
			}
			if (this.columns != value)
			{
				this.columns = value;
				this.RequestLayout();
			}
		}
	}
	/// <summary>
	/// Flat and the two light 3D styles give 1 pixel, Raised and Sunken give 2, and every other
	/// style gives 0.
	/// </summary>
	private
	void UpdateBorderWidth()
	{
		switch (this.borderStyle)
		{
		case Janus.Windows.UI.BorderStyle.Flat:
		case Janus.Windows.UI.BorderStyle.RaisedLight3D:
		case Janus.Windows.UI.BorderStyle.SunkenLight3D:
			this.borderWidth = 1;
			return ;
		case Janus.Windows.UI.BorderStyle.Raised:
		case Janus.Windows.UI.BorderStyle.Sunken:
			this.borderWidth = 2;
			return ;
		default:
			this.borderWidth = 0;
			return ;
		}
	}
	/// <summary>
	/// Lays out immediately with a temporary Graphics from CreateGraphics. It uses the same
	/// centered, non-wrapping, ellipsis-trimmed StringFormat that OnPaint builds, and disposes both
	/// objects afterwards.
	/// </summary>
	internal
	void LayoutItems()
	{
		System.Drawing.StringFormat stringFormat;
		(stringFormat = new System.Drawing.StringFormat()).Alignment = System.Drawing.StringAlignment.Center;
		stringFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
		stringFormat.FormatFlags = (stringFormat.FormatFlags | System.Drawing.StringFormatFlags.NoWrap);
		stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
		System.Drawing.Graphics graphics = this.CreateGraphics();
		this.LayoutPalette(graphics, stringFormat);
		stringFormat.Dispose();
		stringFormat = null;
		graphics.Dispose();
		graphics = null;
	}
	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		// Any size change invalidates the current layout.
		this.RequestLayout();
	}
	[Description("Represents the object that holds the format styles used to draw the items in its different states.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public
	UIStateStyles StateStyles
	{
		get
		{
			// Created on first access with this control as owner, so the getter never returns
			// null.
			if (this.stateStyles == null)
			{
				this.stateStyles = new UIStateStyles(this);
			}
			return this.stateStyles;
		}
	}
	[Localizable(true)]
	[Description("Represents the Color that will be used as the automatic color")]
	public
	System.Drawing.Color AutomaticColor
	{
		get
		{
			return this.automaticColor;
		}
		set
		{
			this.automaticColor = value;
			// Applies only when the automatic color is the current choice and the new value
			// differs from SelectedColor. The swatch selection is then cleared, and selectedColor
			// is written directly so automaticSelected stays true. Example: automatic is chosen as
			// black and this is set to red. No swatch is then marked, SelectedColor reads red, and
			// SelectedColorChanged fires once.
			if (value != this.SelectedColor && this.automaticSelected)
			{
				this.SetSelectedEntry(null);
				this.selectedColor = value;
				this.OnSelectedColorChanged(EventArgs.Empty);
			}
			// Repaints in every case, because the Automatic button shows a sample of this color.
			this.Invalidate();
		}
	}
	public
	void ResetAutomaticColor()
	{
		this.AutomaticColor = System.Drawing.Color.Black;
	}
	public
	bool ShouldSerializeAutomaticColor()
	{
		// Black is the default. Color.Equals also compares the color name, so Color.FromArgb(0, 0,
		// 0) is not equal to Color.Black and would be serialized.
		return !this.automaticColor.Equals(System.Drawing.Color.Black);
	}
	[Description("Represents the selected color")]
	public
	System.Drawing.Color SelectedColor
	{
		get
		{
			return this.selectedColor;
		}
		set
		{
			// When the helper returns true for the old and new values, the setter returns with no
			// state change and no event.
			if (Janus.Windows.UI.UIHelper.a(this.selectedColor, value))
			{
				return ;
			}
			this.selectedColor = value;
			// An explicit color ends the automatic choice. The entry the collection indexer
			// returns for this color goes to SetSelectedEntry, which accepts null and then clears
			// the selection mark.
			this.automaticSelected = false;
			this.SetSelectedEntry(this.colorEntries[this.selectedColor]);
			this.OnSelectedColorChanged(EventArgs.Empty);
		}
	}
	public
	bool ShouldSerializeSelectedColor()
	{
		return !Janus.Windows.UI.UIHelper.a(this.selectedColor, this.automaticColor);
	}
	/// <summary>
	/// Goes through the SelectedColor setter, so automaticSelected becomes false and
	/// SelectedColorChanged can fire.
	/// </summary>
	public
	void ResetSelectedColor()
	{
		this.SelectedColor = this.automaticColor;
	}
	private
	UIColorEntry GetSelectedEntry()
	{
		return this.selectedEntry;
	}
	/// <summary>
	/// Moves the pressed flag from the old entry to the new one; passing null just clears it.
	/// Passing the current entry does nothing and avoids a repaint.
	/// </summary>
	private
	void SetSelectedEntry(UIColorEntry entry)
	{
		if (this.selectedEntry != entry)
		{
			if (this.selectedEntry != null)
			{
				this.selectedEntry.pressed = false;
			}
			this.selectedEntry = entry;
			if (this.selectedEntry != null)
			{
				this.selectedEntry.pressed = true;
			}
			this.Invalidate();
		}
	}
	/// <summary>
	/// Releases whichever kind of tooltip exists and nulls its field, so the next ShowToolTip
	/// builds a fresh one.
	/// </summary>
	internal
	void HideToolTip()
	{
		if (this.themedToolTip != null)
		{
			this.themedToolTip.o();
			this.themedToolTip = null;
		}
		if (this.toolTip != null)
		{
			this.toolTip.Dispose();
			this.toolTip = null;
		}
	}
	internal
	void ShowToolTip(UIColorEntry entry)
	{
		// An entry without a name hides any open tip even when ShowToolTips is false, so a tip
		// from the previous swatch does not linger.
		if (entry == null || entry.ColorName.Length == 0)
		{
			this.HideToolTip();
			return ;
		}
		// With tooltips turned off, an open tip is left as it is.
		if (!this.ShowToolTips)
		{
			return ;
		}
		// When the ThemeHelper check passes, a themed tooltip is created once with the control
		// font and then reused by passing only the new text.
		if (Janus.Windows.UI.Internal.ThemeHelper.c())
		{
			if (this.themedToolTip == null)
			{
				this.themedToolTip = new Janus.Windows.UI.Internal.ThemedToolTip(this.Font);
				this.themedToolTip.a(entry.ColorName, this);
				return ;
			}
			else
			{
				this.themedToolTip.a(entry.ColorName);
				return ;
			}
		}
		// Otherwise a standard ToolTip is created once and its text for this control is replaced
		// on each call.
		if (this.toolTip == null)
		{
			this.toolTip = new System.Windows.Forms.ToolTip();
		}
		this.toolTip.SetToolTip(this, entry.ColorName);
	}
	/// <summary>
	/// Clearing the old hot entry also clears its pressed flag, even when that entry is
	/// selectedEntry. Painting still draws it as selected because it also checks for selectedEntry.
	/// The new entry gets pressed only when e.Button is exactly Left. A call with the same entry
	/// does nothing, so moving within one swatch does not refresh the tooltip.
	/// </summary>
	private
	void SetHotEntry(UIColorEntry entry, MouseButtons mouseButtons)
	{
		if (this.hotEntry != entry)
		{
			if (this.hotEntry != null)
			{
				this.hotEntry.hot = false;
				this.hotEntry.pressed = false;
			}
			this.hotEntry = entry;
			if (this.hotEntry != null)
			{
				this.hotEntry.hot = true;
				if (mouseButtons == MouseButtons.Left)
				{
					this.hotEntry.pressed = true;
				}
			}
			this.ShowToolTip(this.hotEntry);
			this.Invalidate();
		}
	}
	/// <summary>
	/// Takes effect on the next ShowToolTip call; an open tip is not hidden.
	/// </summary>
	[Description("Indicates whether a ToolTip is shown when the mouse passes over a color.")]
	[DefaultValue(true)]
	[Localizable(true)]
	public
	bool ShowToolTips
	{
		get
		{
			return this.showToolTips;
		}
		set
		{
			this.showToolTips = value;
		}
	}
	[Description("The color of the border of the control when it´s border is Flat.")]
	public
	System.Drawing.Color FlatBorderColor
	{
		get
		{
			return this.flatBorderColor;
		}
		set
		{
			// Only a change repaints; the value is used for the flat control border and the
			// Standard-style item frames.
			if (!this.flatBorderColor.Equals(value))
			{
				this.flatBorderColor = value;
				this.Invalidate();
			}
		}
	}
	public
	void ResetFlatBorderColor()
	{
		// ControlDark is the default, matched by ShouldSerializeFlatBorderColor.
		this.FlatBorderColor = System.Drawing.SystemColors.ControlDark;
	}
	public
	bool ShouldSerializeFlatBorderColor()
	{
		return !this.flatBorderColor.Equals(System.Drawing.SystemColors.ControlDark);
	}
	/// <summary>
	/// Re-declared so the designer pairs it with the ShouldSerialize and Reset methods below, which
	/// use Menu as the default.
	/// </summary>
	public new
	System.Drawing.Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			base.BackColor = value;
		}
	}
	public
	bool ShouldSerializeBackColor()
	{
		return !BackColor.Equals(System.Drawing.SystemColors.Menu);
	}
	public
	void ResetBackColor()
	{
		BackColor = System.Drawing.SystemColors.Menu;
	}
	[DefaultValue(Janus.Windows.UI.VisualStyle.Office2003)]
	[LocalizableAttribute(false)]
	[Description("Specifies after which appearance style the control will be formatted")]
	public
	Janus.Windows.UI.VisualStyle VisualStyle
	{
		get
		{
			return this.visualStyle;
		}
		set
		{
			if (this.visualStyle != value)
			{
				this.visualStyle = value;
				// Switching style overwrites BackColor. Standard uses Control; every other style
				// uses the helper's result for Control, Window and 0.15.
				if (VisualStyle == Janus.Windows.UI.VisualStyle.Standard)
				{
					BackColor = System.Drawing.SystemColors.Control;
				}
				else
				{
					BackColor = Janus.Windows.UI.UIHelper.a(System.Drawing.SystemColors.Control, System.Drawing.SystemColors.Window, 0.15f);
				}
				// officeColors follows the new style so the next paint uses matching state colors.
				this.officeColors.SetVisualStyle(this.visualStyle);
				this.Invalidate();
			}
		}
	}
	[Description("Specifies whether the control will be drawn using Windows XP Visual Styles.")]
	[DefaultValue(true)]
	[Localizable(true)]
	public
	bool UseThemes
	{
		get
		{
			return this.useThemes;
		}
		set
		{
			if (this.useThemes != value)
			{
				this.useThemes = value;
				this.Invalidate();
			}
		}
	}
	/// <summary>
	/// Hidden from the designer and from IntelliSense; it only forwards to the base property.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new
	System.Drawing.Image BackgroundImage
	{
		get
		{
			return base.BackgroundImage;
		}
		set
		{
			base.BackgroundImage = value;
		}
	}
	[Description("The border style of the control.")]
	[DefaultValue(Janus.Windows.UI.BorderStyle.SunkenLight3D)]
	public
	Janus.Windows.UI.BorderStyle BorderStyle
	{
		get
		{
			return this.borderStyle;
		}
		set
		{
			// Values outside the enum throw InvalidEnumArgumentException before anything changes.
			if (!Enum.IsDefined(typeof(Janus.Windows.UI.BorderStyle), value))
			{
				throw new InvalidEnumArgumentException();
			}
			if (this.borderStyle != value)
			{
				this.borderStyle = value;
				// The border width is recomputed before the layout request.
				this.UpdateBorderWidth();
				this.RequestLayout();
			}
		}
	}
	/// <summary>
	/// Replaces every entry with one entry per palette color, in palette order. A null palette
	/// throws before the collection is cleared.
	/// </summary>
	public
	void LoadCustomPalette(System.Drawing.Imaging.ColorPalette customPalette)
	{
		if (customPalette == null)
		{
			throw new System.ArgumentNullException();
		}
		this.colorEntries.Clear();
		System.Drawing.Color[] entries = customPalette.Entries;
		for (int i = 0; i < entries.Length; i++)
		{
			System.Drawing.Color color = entries[i];
			UIColorEntry uIColorEntry = new UIColorEntry(color);
			this.colorEntries.Add(uIColorEntry);
		}
	}
	/// <summary>
	/// Linear search in collection order: the first entry whose bounds contain the point wins, and
	/// null means no swatch there. Bounds are those set by the last layout.
	/// </summary>
	public
	UIColorEntry GetColorEntryAt(int x, int y)
	{
		foreach (UIColorEntry uIColorEntry in this.colorEntries)
		{
			if (uIColorEntry.bounds.Contains(x, y))
			{
				return uIColorEntry;
			}
		}
		return null;
	}
	/// <summary>
	/// Uses the current cursor position converted to client coordinates.
	/// </summary>
	public
	UIColorEntry GetColorEntryAt()
	{
		System.Drawing.Point client = base.PointToClient(System.Windows.Forms.Cursor.Position);
		return this.GetColorEntryAt(client.X, client.Y);
	}
	public
	UIColorEntry GetColorEntryAt(System.Drawing.Point pt)
	{
		return this.GetColorEntryAt(pt.X, pt.Y);
	}
	/// <summary>
	/// Adds 40 entries in a fixed order, in runs of eight that match the default Columns value.
	/// Some entries pass a second name argument; the rest use the one-argument constructor.
	/// </summary>
	private
	void AddDefaultColors()
	{
		System.Drawing.Color black = System.Drawing.Color.Black;
		UIColorEntry uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Brown;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(51, 51, 0);
		uIColorEntry = new UIColorEntry(black, bm.a("\u001563,?z\u001D(??4"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.DarkGreen;
		uIColorEntry = new UIColorEntry(black, bm.a("\u001E;(1z\u001D(??4"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(0, 51, 102);
		uIColorEntry = new UIColorEntry(black, bm.a("\u001E;(1z\u000E?;6"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.DarkBlue;
		uIColorEntry = new UIColorEntry(black, bm.a("\u001E;(1z\u00186/?"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Indigo;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(51, 51, 51);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.DarkRed;
		uIColorEntry = new UIColorEntry(black, bm.a("\u001E;(1z\u0008?>"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Orange;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(128, 128, 0);
		uIColorEntry = new UIColorEntry(black, bm.a("\u001E;(1z\u0003?665-"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Green;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Teal;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Blue;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(102, 102, 153);
		uIColorEntry = new UIColorEntry(black, bm.a("\u00186/?w\u001D(;#"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(128, 128, 128);
		uIColorEntry = new UIColorEntry(black, bm.a("\u001D(;#woj\u007F"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Red;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(255, 153, 0);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(153, 204, 0);
		uIColorEntry = new UIColorEntry(black, bm.a("\u001637?"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.SeaGreen;
		uIColorEntry = new UIColorEntry(black, bm.a("\t?;z\u001D(??4"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Aqua;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.LightBlue;
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Violet;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(153, 153, 153);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(255, 0, 255);
		uIColorEntry = new UIColorEntry(black, bm.a("\u0017;=?4.;"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Gold;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Yellow;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(0, 255, 0);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Turquoise;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.SkyBlue;
		uIColorEntry = new UIColorEntry(black, bm.a("\t1#z\u00186/?"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.Plum;
		uIColorEntry = new UIColorEntry(black);
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(192, 192, 192);
		uIColorEntry = new UIColorEntry(black, bm.a("\u001D(;#who\u007F"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(255, 153, 204);
		uIColorEntry = new UIColorEntry(black, bm.a("\u00085)?"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(255, 204, 153);
		uIColorEntry = new UIColorEntry(black, bm.a("\u000E;4"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(255, 255, 153);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(204, 255, 204);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(204, 255, 255);
		uIColorEntry = new UIColorEntry(black, bm.a(""));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(153, 204, 255);
		uIColorEntry = new UIColorEntry(black, bm.a("\n;6?z\u00186/?"));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(204, 153, 255);
		uIColorEntry = new UIColorEntry(black, bm.a("\u0016;,?4>?("));
		this.colorEntries.Add(uIColorEntry);
		black = System.Drawing.Color.FromArgb(255, 255, 255);
		uIColorEntry = new UIColorEntry(black, bm.a("\r23.?"));
		this.colorEntries.Add(uIColorEntry);
	}
    protected
		override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
		base.OnMouseUp(e);
		// A release over the Automatic button marks the automatic color as chosen and raises
		// AutomaticButtonClick. It then reassigns AutomaticColor to itself; with automaticSelected
		// now true, that setter clears the swatch mark and, if the color differs, copies it into
		// SelectedColor and raises SelectedColorChanged. Click handlers run first, so a handler
		// that changes AutomaticColor affects the value applied here.
		if (this.automaticButton != null)
		{
			if (this.automaticButton.Bounds.Contains(e.X, e.Y))
			{
				this.automaticSelected = true;
				this.OnAutomaticButtonClick(EventArgs.Empty);
				this.AutomaticColor = this.automaticColor;
			}
			// Pressed is cleared on every release, including releases outside the button.
			this.automaticButton.SetPressed(false);
		}
		if (this.moreColorsButton != null)
		{
			if (this.moreColorsButton.Bounds.Contains(e.X, e.Y))
			{
				this.OnMoreColorsButtonClick(EventArgs.Empty);
			}
			this.moreColorsButton.SetPressed(false);
		}
		// A release over a swatch selects its color through the SelectedColor setter. The hot
		// entry is then refreshed using the released button.
		UIColorEntry uIColorEntry = this.GetColorEntryAt(e.X, e.Y);
		if (uIColorEntry != null)
		{
			this.SelectedColor = uIColorEntry.Color;
		}
		this.SetHotEntry(uIColorEntry, e.Button);
	}
	protected
	override void OnSystemColorsChanged(System.EventArgs e)
	{
		base.OnSystemColorsChanged(e);
		// Refreshes officeColors for the current style and repaints.
		this.officeColors.SetVisualStyle(this.VisualStyle);
		this.Invalidate();
	}
	protected
	override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseDown(e);
		// Only the left button affects the two buttons. A press inside one marks it pressed and
		// hot and returns, so the other button keeps whatever state it had. Swatches are not
		// changed here; their pressed flag comes from OnMouseMove and OnMouseUp through
		// SetHotEntry.
		if (e.Button == MouseButtons.Left)
		{
			if (this.automaticButton != null)
			{
				if (this.automaticButton.Bounds.Contains(e.X, e.Y))
				{
					this.automaticButton.SetPressed(true);
					this.automaticButton.SetHot(true);
					return ;
				}
				this.automaticButton.SetHot(false);
				this.automaticButton.SetPressed(false);
			}
			if (this.moreColorsButton != null)
			{
				if (this.moreColorsButton.Bounds.Contains(e.X, e.Y))
				{
					this.moreColorsButton.SetPressed(true);
					this.moreColorsButton.SetHot(true);
					return ;
				}
				this.moreColorsButton.SetPressed(false);
				this.moreColorsButton.SetHot(false);
			}
		}
	}
	protected
	override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseMove(e);
		// The buttons take priority over swatches: while the pointer is inside either button the
		// method returns before SetHotEntry, so the last hot swatch keeps its flags. Outside both
		// buttons, both are cleared and the swatch under the pointer becomes hot.
		if (this.automaticButton != null)
		{
			if (this.automaticButton.Bounds.Contains(e.X, e.Y))
			{
				if (e.Button == MouseButtons.Left)
				{
					this.automaticButton.SetPressed(true);
				}
				this.automaticButton.SetHot(true);
				return ;
			}
			else
			{
				this.automaticButton.SetHot(false);
				this.automaticButton.SetPressed(false);
			}
		}
		if (this.moreColorsButton != null)
		{
			if (this.moreColorsButton.Bounds.Contains(e.X, e.Y))
			{
				if (e.Button == MouseButtons.Left)
				{
					this.moreColorsButton.SetPressed(true);
				}
				this.moreColorsButton.SetHot(true);
				return ;
			}
			else
			{
				this.moreColorsButton.SetPressed(false);
				this.moreColorsButton.SetHot(false);
			}
		}
		this.SetHotEntry(this.GetColorEntryAt(e.X, e.Y), e.Button);
	}
	protected
	override void OnMouseLeave(System.EventArgs e)
	{
		base.OnMouseLeave(e);
		// SetHotEntry with null also hides the tooltip through ShowToolTip. The buttons are then
		// cleared so nothing stays highlighted after the pointer leaves.
		this.SetHotEntry(null, MouseButtons.None);
		if (this.automaticButton != null)
		{
			this.automaticButton.SetHot(false);
			this.automaticButton.SetPressed(false);
		}
		if (this.moreColorsButton != null)
		{
			this.moreColorsButton.SetHot(false);
			this.moreColorsButton.SetPressed(false);
		}
	}
	/// <summary>
	/// Builds a new UIStateStyles on each call, with hot, selected and pressed back colors from
	/// officeColors. It then passes the user's StateStyles to its a method and returns the object
	/// that call gives back. OnPaint calls a on that result when it finishes.
	/// </summary>
	private
	UIStateStyles GetStateStyles()
	{
		UIStateStyles uIStateStyles = new UIStateStyles();
		uIStateStyles.HotFormatStyle.BackColor = this.officeColors.hot;
		uIStateStyles.SelectedFormatStyle.BackColor = this.officeColors.selected;
		uIStateStyles.PressedFormatStyle.BackColor = this.officeColors.pressed;
		uIStateStyles = uIStateStyles.a(this.StateStyles);
		return uIStateStyles;
	}
	protected
	override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		System.Drawing.StringFormat stringFormat;
		(stringFormat = new System.Drawing.StringFormat()).Alignment = System.Drawing.StringAlignment.Center;
		stringFormat.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
		stringFormat.FormatFlags = (stringFormat.FormatFlags | System.Drawing.StringFormatFlags.NoWrap);
		stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
		// Deferred layout runs here, with the paint Graphics, before any bounds are read.
		if (this.layoutPending)
		{
			this.LayoutPalette(e.Graphics, stringFormat);
		}
		// The renderer is created only for this paint and released at the end of OnPaint.
		if (this.useThemes && Janus.Windows.UI.Internal.ThemeHelper.a())
		{
			this.theme = new Janus.Windows.UI.Internal.ThemeRenderer(bm.a("\u000E556\u0018;("), this.visualStyle == Janus.Windows.UI.VisualStyle.Office2003);
		}
		UIStateStyles uIStateStyles = this.GetStateStyles();
		foreach (UIColorEntry current in this.colorEntries)
		{
			System.Drawing.Brush brush = new System.Drawing.SolidBrush(current.Color);
			// With a theme, non-Office2003 styles draw through the renderer with a state built
			// from hot and selected. Office2003 fills with the renderer's brush and outlines with
			// its pen, but only when a brush is returned.
			if (this.theme != null)
			{
				if (this.VisualStyle != Janus.Windows.UI.VisualStyle.Office2003)
				{
					int state = Janus.Windows.UI.UIHelper.b(true, current.hot, current.pressed || current == this.selectedEntry);
					this.theme.a(e.Graphics, current.bounds, state, false, System.Drawing.Rectangle.Empty);
				}
				else
				{
					System.Drawing.Brush brush2 = this.theme.a(true, current.pressed || current == this.selectedEntry, current.hot);
					if (brush2 != null)
					{
						e.Graphics.FillRectangle(brush2, current.bounds);
						System.Drawing.Pen p = this.theme.a();
						e.Graphics.DrawRectangle(p, current.bounds);
					}
				}
			}
			else
			{
				// Without a theme, the base format style is layered with one state style: Pressed
				// when hot and selected, Hot when only hot, Selected when only selected.
				bool selected = current.pressed || current == this.selectedEntry;
				Janus.Windows.UI.UIFormatStyle uIFormatStyle = new Janus.Windows.UI.UIFormatStyle(uIStateStyles.FormatStyle);
				if (current.hot && selected)
				{
					uIFormatStyle = uIFormatStyle.a(uIStateStyles.PressedFormatStyle);
				}
				else if (current.hot)
				{
					uIFormatStyle = uIFormatStyle.a(uIStateStyles.HotFormatStyle);
				}
				else if (selected)
				{
					uIFormatStyle = uIFormatStyle.a(uIStateStyles.SelectedFormatStyle);
				}
				Janus.Windows.UI.UIHelper.a(e.Graphics, uIFormatStyle, e.ClipRectangle, current.bounds);
				this.DrawItemBorder(e.Graphics, current.bounds, uIFormatStyle, current.hot, selected);
			}
			if (brush != null)
			{
				// The color sample sits 3 pixels inside the swatch on each side. For a 12 by 12
				// swatch that leaves a 6 by 6 sample, outlined in gray.
				System.Drawing.Rectangle rectangle = current.bounds;
				rectangle.Inflate(-3, -3);
				e.Graphics.FillRectangle(brush, rectangle);
				System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.Gray);
				Janus.Windows.UI.UIHelper.a(e.Graphics, p, rectangle);
				p.Dispose();
				p = null;
				brush.Dispose();
			}
		}
		// The buttons are drawn after the swatches, and the control border last, over everything
		// else.
		if (this.automaticButton != null)
		{
			this.DrawAutomaticButton(e.Graphics, this.automaticButton, stringFormat, e.ClipRectangle, uIStateStyles);
		}
		if (this.moreColorsButton != null)
		{
			this.DrawMoreColorsButton(e.Graphics, this.moreColorsButton, stringFormat, e.ClipRectangle, uIStateStyles);
		}
		Janus.Windows.UI.UIHelper.a(e.Graphics, this.BackColor, this.flatBorderColor, base.ClientRectangle, this.borderStyle);
		if (this.theme != null)
		{
			this.theme.har();
			this.theme = null;
		}
		// Per-paint objects are released so nothing from this paint is carried into the next one.
		uIStateStyles.a();
		stringFormat.Dispose();
		stringFormat = null;
	}
	[Description("Represents the format style used to draw the Automatic button")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public
	Janus.Windows.UI.UIFormatStyle AutomaticButtonFormatStyle
	{
		get
		{
			// Created on first access with this control as owner, so the getter never returns
			// null.
			if (this.automaticButtonFormatStyle == null)
			{
				this.automaticButtonFormatStyle = new Janus.Windows.UI.UIFormatStyle(this);
			}
			return this.automaticButtonFormatStyle;
		}
	}
	[Description("Represents the format style used to draw the MoreColors button")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public
	Janus.Windows.UI.UIFormatStyle MoreColorsButtonFormatStyle
	{
		get
		{
			// Created on first access with this control as owner, so the getter never returns
			// null.
			if (this.moreColorsButtonFormatStyle == null)
			{
				this.moreColorsButtonFormatStyle = new Janus.Windows.UI.UIFormatStyle(this);
			}
			return this.moreColorsButtonFormatStyle;
		}
	}
	/// <summary>
	/// In Standard style a hot or selected item gets a 3D frame: sunken when selected and raised
	/// when only hot. A selected item that is not hot is first filled with a helper brush, and an
	/// empty format back color falls back to BackColor. Every other case outlines the item in the
	/// style's accessibility color, but only when the style's a method returns a brush.
	/// </summary>
	private
	void DrawItemBorder(System.Drawing.Graphics graphics, System.Drawing.Rectangle drawRectangle, Janus.Windows.UI.UIFormatStyle formatStyle, bool hot, bool selected)
	{
		if (this.VisualStyle == Janus.Windows.UI.VisualStyle.Standard && (hot || selected))
		{
			System.Drawing.Color color = formatStyle.BackColor;
			if (color.IsEmpty)
			{
				color = this.BackColor;
			}
			if (selected && !hot)
			{
				System.Drawing.Brush brush;
				if ((brush = Janus.Windows.UI.UIHelper.a(color)) != null)
				{
					graphics.FillRectangle(brush, drawRectangle);
					brush.Dispose();
					brush = null;
				}
			}
			if (selected)
			{
				Janus.Windows.UI.UIHelper.a(graphics, color, this.flatBorderColor, drawRectangle, Janus.Windows.UI.BorderStyle.SunkenLight3D);
				return ;
			}
			else
			{
				Janus.Windows.UI.UIHelper.a(graphics, color, this.flatBorderColor, drawRectangle, Janus.Windows.UI.BorderStyle.RaisedLight3D);
				return ;
			}
		}
		else
		{
			System.Drawing.Brush brush2 = formatStyle.a(drawRectangle);
			if (brush2 != null)
			{
				System.Drawing.Pen p = new System.Drawing.Pen(formatStyle.GetAccessibilityColor(hot, selected));
				Janus.Windows.UI.UIHelper.a(graphics, p, drawRectangle);
				p.Dispose();
				p = null;
			}
			return ;
		}
	}
	private
	void DrawAutomaticButton(System.Drawing.Graphics graphics, Janus.Windows.UI.Internal.ItemBase buttonElements, System.Drawing.StringFormat sTextFormat, System.Drawing.Rectangle styleRectangle, Janus.Windows.UI.UIStateStyles uIStateStyles)
	{
		// Layers the base style, then AutomaticButtonFormatStyle, then one state style.
		Janus.Windows.UI.UIFormatStyle uIFormatStyle = new Janus.Windows.UI.UIFormatStyle(uIStateStyles.FormatStyle);
		uIFormatStyle = uIFormatStyle.a(this.AutomaticButtonFormatStyle);
		bool state = false;
		// The button counts as selected while it is pressed or while automaticSelected is true, so
		// the automatic choice stays highlighted after the mouse is released. Example: chosen with
		// the pointer over it uses the Pressed style; chosen with the pointer elsewhere uses
		// Selected.
		if (buttonElements.IsPressed() || this.automaticSelected)
		{
			state = true;
			if (buttonElements.GetHot())
			{
				uIFormatStyle = uIFormatStyle.a(uIStateStyles.PressedFormatStyle);
			}
			else
			{
				uIFormatStyle = uIFormatStyle.a(uIStateStyles.SelectedFormatStyle);
			}
		}
		else
		{
			if (buttonElements.GetHot())
			{
				uIFormatStyle = uIFormatStyle.a(uIStateStyles.HotFormatStyle);
			}
		}
		if (this.theme != null)
		{
			if (VisualStyle != Janus.Windows.UI.VisualStyle.Office2003)
			{
				int state2 = Janus.Windows.UI.UIHelper.b(true, buttonElements.GetHot(), state);
				this.theme.a(graphics, buttonElements.Bounds, state2, false, System.Drawing.Rectangle.Empty);
			}
			else
			{
				System.Drawing.Brush brush;
				if ((brush = theme.a(true, state, buttonElements.GetHot())) != null)
				{
					graphics.FillRectangle(brush, buttonElements.Bounds);
					System.Drawing.Pen p = theme.a();
					graphics.DrawRectangle(p, buttonElements.Bounds);
				}
			}
		}
		else
		{
			Janus.Windows.UI.UIHelper.a(graphics, uIFormatStyle, styleRectangle, buttonElements.Bounds);
			this.DrawItemBorder(graphics, buttonElements.Bounds, uIFormatStyle, buttonElements.GetHot(), state);
		}
		// An empty ForeColor falls back to the control's ForeColor before the text is drawn.
		if (uIFormatStyle.ForeColor == System.Drawing.Color.Empty)
		{
			uIFormatStyle.ForeColor = ForeColor;
		}
		// When the item has a non-empty ImageRectangle, a sample of automaticColor is drawn there
		// and outlined in gray.
		System.Drawing.Brush brush2 = new System.Drawing.SolidBrush(this.automaticColor);
		if (brush2 != null && !buttonElements.ImageRectangle.IsEmpty)
		{
			graphics.FillRectangle(brush2, buttonElements.ImageRectangle);
			System.Drawing.Pen p2 = new System.Drawing.Pen(System.Drawing.Color.Gray);
			Janus.Windows.UI.UIHelper.a(graphics, p2, buttonElements.ImageRectangle);
			p2.Dispose();
			p2 = null;
			brush2.Dispose();
			brush2 = null;
		}
		graphics.DrawString(buttonElements.Text, uIFormatStyle.hbi(this.Font), uIFormatStyle.ComputedForegroundBrush, buttonElements.Bounds, sTextFormat);
		uIFormatStyle.hbh();
	}
	/// <summary>
	/// Uses the same layering as the Automatic button, but selection comes only from the pressed
	/// flag, because this button has no persistent chosen state.
	/// </summary>
	private
	void DrawMoreColorsButton(System.Drawing.Graphics graphics, Janus.Windows.UI.Internal.ItemBase buttonElements, System.Drawing.StringFormat sTextFormat, System.Drawing.Rectangle styleRectangle, Janus.Windows.UI.UIStateStyles uIStateStyles)
	{
		Janus.Windows.UI.UIFormatStyle uIFormatStyle = new Janus.Windows.UI.UIFormatStyle(uIStateStyles.FormatStyle);
		uIFormatStyle = uIFormatStyle.a(this.MoreColorsButtonFormatStyle);
		if (this.moreColorsButton.IsPressed())
		{
			if (this.moreColorsButton.GetHot())
			{
				uIFormatStyle = uIFormatStyle.a(uIStateStyles.PressedFormatStyle);
			}
			else
			{
				uIFormatStyle = uIFormatStyle.a(uIStateStyles.SelectedFormatStyle);
			}
		}
		else
		{
			if (this.moreColorsButton.GetHot())
			{
				uIFormatStyle = uIFormatStyle.a(uIStateStyles.HotFormatStyle);
			}
		}
		uIFormatStyle.a(this.moreColorsButton.Bounds);
		if (this.theme != null)
		{
			if (this.VisualStyle != Janus.Windows.UI.VisualStyle.Office2003)
			{
				int state = Janus.Windows.UI.UIHelper.b(true, buttonElements.GetHot(), buttonElements.IsPressed());
				this.theme.a(graphics, buttonElements.Bounds, state, false, System.Drawing.Rectangle.Empty);
			}
			else
			{
				System.Drawing.Brush brush;
				if ((brush = this.theme.a(true, buttonElements.IsPressed(), buttonElements.GetHot())) != null)
				{
					graphics.FillRectangle(brush, buttonElements.Bounds);
					System.Drawing.Pen p = this.theme.a();
					graphics.DrawRectangle(p, buttonElements.Bounds);
				}
			}
		}
		else
		{
			Janus.Windows.UI.UIHelper.a(graphics, uIFormatStyle, styleRectangle, this.moreColorsButton.Bounds);
			this.DrawItemBorder(graphics, this.moreColorsButton.Bounds, uIFormatStyle, this.moreColorsButton.GetHot(), this.moreColorsButton.IsPressed());
		}
		// An empty ForeColor falls back to the control's ForeColor.
		if (uIFormatStyle.ForeColor == System.Drawing.Color.Empty)
		{
			uIFormatStyle.ForeColor = ForeColor;
		}
		graphics.DrawString(this.moreColorsButton.Text, uIFormatStyle.hbi(this.Font), uIFormatStyle.ComputedForegroundBrush, this.moreColorsButton.Bounds, sTextFormat);
		uIFormatStyle.hbh();
	}
	public new
	System.Drawing.Size Size
	{
		get
		{
			return base.Size;
		}
		set
		{
			base.Size = value;
		}
	}
	/// <summary>
	/// Handlers are stored in the base Events list under the static key objects declared at the end
	/// of the class.
	/// </summary>
	[Description("Event fired when the Automatic button is clicked")]
	public
	event System.EventHandler AutomaticButtonClick
	{
		add
		{
			base.Events.AddHandler(UIColorPicker.AutomaticButtonClickEvent, value);
		}
		remove
		{
			base.Events.RemoveHandler(UIColorPicker.AutomaticButtonClickEvent, value);
		}
	}
	/// <summary>
	/// Raised from OnMouseUp before the automatic color is applied to SelectedColor.
	/// </summary>
	protected
	virtual void OnAutomaticButtonClick(System.EventArgs e)
	{
		System.EventHandler eventHandler;
		if ((eventHandler = (base.Events[UIColorPicker.AutomaticButtonClickEvent] as System.EventHandler)) != null)
		{
			eventHandler(this, e);
		}
	}
	[Description("Event fired when the MoreColors button is clicked.")]
	public
	event System.EventHandler MoreColorsButtonClick
	{
		add
		{
			base.Events.AddHandler(UIColorPicker.MoreColorsButtonClickEvent, value);
		}
		remove
		{
			base.Events.RemoveHandler(UIColorPicker.MoreColorsButtonClickEvent, value);
		}
	}
	/// <summary>
	/// Raised only when the mouse is released inside the More Colors button; the control does
	/// nothing else in response.
	/// </summary>
	protected
	virtual void OnMoreColorsButtonClick(System.EventArgs e)
	{
		System.EventHandler eventHandler;
		if ((eventHandler = (base.Events[UIColorPicker.MoreColorsButtonClickEvent] as System.EventHandler)) != null)
		{
			eventHandler(this, e);
		}
	}
	
	[Description("Event fired when the SelectedColor property has changed.")]
	public
	event System.EventHandler SelectedColorChanged
	{
		add
		{
			base.Events.AddHandler(UIColorPicker.SelectedColorChangedEvent, value);
		}
		remove
		{
			base.Events.RemoveHandler(UIColorPicker.SelectedColorChangedEvent, value);
		}
	}
	/// <summary>
	/// Raised by the SelectedColor setter, and by the AutomaticColor setter while the automatic
	/// color is chosen.
	/// </summary>
	protected
	virtual void OnSelectedColorChanged(System.EventArgs e)
	{
		System.EventHandler eventHandler;
		if ((eventHandler = (base.Events[UIColorPicker.SelectedColorChangedEvent] as System.EventHandler)) != null)
		{
			eventHandler(this, e);
		}
	}
	/// <summary>
	/// Key passed to LockContext and UnlockContext during run-time validation.
	/// </summary>
	private
	static readonly object licenseLock = new object();
	/// <summary>
	/// Identity-only keys for the Events list; each event needs its own instance so handlers do not
	/// mix.
	/// </summary>
	private
	static readonly object AutomaticButtonClickEvent = new object();
	private
	static readonly object MoreColorsButtonClickEvent = new object();
	private
	static readonly object SelectedColorChangedEvent = new object();
}
}
