using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.EditControls
{
partial class UIColorPicker
{
	public UIColorPicker()
	{
		// The licence is validated only when the control is created from another assembly.
		if (Assembly.GetCallingAssembly() != this.GetType().Assembly) this.ValidateLicense();
		SetStyle(ControlStyles.UserPaint, true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		SetStyle(ControlStyles.DoubleBuffer, true);
		SetStyle(ControlStyles.ResizeRedraw, true);
		this.colorItemSize = new Size(12, 12);
		this.automaticButtonText = "Automatic";
		this.moreColorsButtonText = "More Colors...";
		this.showAutomaticButton = true;
		this.showMoreColorsButton = true;
		this.showToolTips = true;
		this.columns = 8;
		this.borderStyle = Janus.Windows.UI.BorderStyle.SunkenLight3D;
		this.UpdateBorderWidth();
		this.automaticColor = Color.Black;
		this.automaticSelected = true;
		this.flatBorderColor = SystemColors.ControlDark;
		this.visualStyle = Janus.Windows.UI.VisualStyle.Office2003;
		this.useThemes = true;
		this.InitializeComponent();
		this.BackColor = Janus.Windows.UI.UIHelper.a(SystemColors.Control, SystemColors.Window, 0.15f);
		// The palette is laid out later, in LayoutPalette, which needs a Graphics.
		this.layoutPending = true;
	}

	/// <summary>
	/// Lays the palette out: the Automatic button on top, the colours in rows of Columns cells,
	/// then the More Colors button, inside the border; the control takes the size that holds them.
	/// </summary>
	private void LayoutPalette(Graphics graphics, StringFormat stringFormat)
	{
		this.layoutPending = false;
		int padding = 2;
		// Each cell adds 6 pixels to the colour swatch: 12x12 gives 18x18, and 8 columns give a
		// 144-pixel grid.
		Size cell = new Size(this.colorItemSize.Width + 6, this.colorItemSize.Height + 6);
		int gridWidth = cell.Width * this.columns;
		// Buttons are at least a cell plus 2 pixels high (20 with 12-pixel swatches), or the font
		// height plus 8 if taller.
		int buttonHeight = Math.Max(this.Font.Height + 8, cell.Height + 2);
		int x = this.borderWidth + padding;
		int y = this.borderWidth + padding;

		if (this.showAutomaticButton)
		{
			if (this.automaticButton == null)
				this.automaticButton = new ItemBase(this);
			this.automaticButton.Text = this.automaticButtonText;
			this.automaticButton.Bounds = new Rectangle(x, y, gridWidth, buttonHeight);
			this.automaticButton.ImageRectangle = new Rectangle(x + 4, y + (buttonHeight - this.colorItemSize.Height) / 2, this.colorItemSize.Width, this.colorItemSize.Height);
			y += buttonHeight + padding;
		}
		else
			this.automaticButton = null;

		int index = 0;
		foreach (UIColorEntry entry in this.colorEntries)
		{
			// Colours fill rows left to right: with 8 columns, index 9 is column 1 of row 1.
			// Columns must be above zero.
			entry.bounds = new Rectangle(x + (index % this.columns) * cell.Width, y + (index / this.columns) * cell.Height, cell.Width, cell.Height);
			index++;
		}
		// Ceiling division: 20 colours in 8 columns take 3 rows.
		int rows = (this.colorEntries.Count + this.columns - 1) / this.columns;
		y += rows * cell.Height;

		if (this.showMoreColorsButton)
		{
			y += padding;
			if (this.moreColorsButton == null)
				this.moreColorsButton = new ItemBase(this);
			this.moreColorsButton.Text = this.moreColorsButtonText;
			this.moreColorsButton.Bounds = new Rectangle(x, y, gridWidth, buttonHeight);
			y += buttonHeight;
		}
		else
			this.moreColorsButton = null;

		// The client size that holds everything is converted to a control size; assigning it only
		// on change avoids a needless resize.
		Size size = new Size(x + gridWidth + padding + this.borderWidth, y + padding + this.borderWidth);
		size = this.SizeFromClientSize(size);
		if (base.Size != size)
			base.Size = size;
	}
}
}
