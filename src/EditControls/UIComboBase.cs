using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
	/// <summary>
	/// A control with a drop-down window of its own: the popup menus that host it look for that
	/// window to tell the control's clicks from clicks elsewhere.
	/// </summary>
	internal interface IDropWindowOwner
	{
		IntPtr DropWindowHandle { get; }
	}

	/// <summary>
	/// Base of the combo edit controls (UIFontPicker): an editable text with a drop-down list of
	/// items, drawn in the visual style, that command bars host in their menus.
	/// </summary>
	[ToolboxItem(false)]
	public class UIComboBase : System.Windows.Forms.Control, IDropWindowOwner
	{
		internal readonly ComboBox comboBox = new ComboBox();
		private bool useThemes = true;
		private VisualStyle visualStyle = VisualStyle.Standard;

		public UIComboBase()
		{
			this.comboBox.Dock = DockStyle.Fill;
			this.comboBox.TextChanged += delegate { this.OnTextChanged(EventArgs.Empty); };
			this.Controls.Add(this.comboBox);
			this.Size = new Size(121, this.comboBox.PreferredHeight);
			this.UpdateFlatStyle();
		}

		[Browsable(false)]
		public ComboBox.ObjectCollection Items
		{
			get { return this.comboBox.Items; }
		}

		public override string Text
		{
			get { return this.comboBox.Text; }
			set { this.comboBox.Text = value; }
		}

		[DefaultValue(true),
		Description("Specifies whether the control will be drawn using Windows XP Visual Styles.")]
		public bool UseThemes
		{
			get { return this.useThemes; }
			set
			{
				this.useThemes = value;
				this.UpdateFlatStyle();
			}
		}

		[DefaultValue(VisualStyle.Standard),
		Description("Determines the visual style of the control.")]
		public VisualStyle VisualStyle
		{
			get { return this.visualStyle; }
			set
			{
				this.visualStyle = value;
				this.UpdateFlatStyle();
			}
		}

		/// <summary>
		/// Themes give the system look; the Office styles are flat, the standard one is 3D.
		/// </summary>
		private void UpdateFlatStyle()
		{
			if (this.useThemes && Janus.Windows.UI.Internal.ThemeHelper.a())
				this.comboBox.FlatStyle = FlatStyle.System;
			else if (this.visualStyle == VisualStyle.OfficeXP || this.visualStyle == VisualStyle.Office2003)
				this.comboBox.FlatStyle = FlatStyle.Flat;
			else
				this.comboBox.FlatStyle = FlatStyle.Standard;
		}

		/// <summary>
		/// The list is part of the combo box window here, not a window of its own.
		/// </summary>
		IntPtr IDropWindowOwner.DropWindowHandle
		{
			get { return IntPtr.Zero; }
		}

		/// <summary>
		/// Takes the height of its text in the font, as measured where it is laid out.
		/// </summary>
		internal void UpdateHeight(Graphics graphics)
		{
			int height = this.comboBox.PreferredHeight;
			if (this.Height != height)
				this.Height = height;
		}

		/// <summary>
		/// The list shows its own Items, not the rows of a data source.
		/// </summary>
		internal bool d()
		{
			return this.comboBox.DataSource == null;
		}

		/// <summary>
		/// The text typed is accepted (the focus left the control): an item of that text is
		/// selected.
		/// </summary>
		internal virtual void OnAcceptChanges(EventArgs e)
		{
			int index = this.comboBox.FindStringExact(this.comboBox.Text);
			if (index >= 0 && index != this.comboBox.SelectedIndex)
				this.comboBox.SelectedIndex = index;
		}
	}

	/// <summary>
	/// A combo of the installed font families, each name drawn in its own font when
	/// UseFontInFontNames is set.
	/// </summary>
	public class UIFontPicker : UIComboBase
	{
		private bool useFontInFontNames = true;

		public UIFontPicker()
		{
			foreach (FontFamily family in FontFamily.Families)
				this.Items.Add(family.Name);
			this.comboBox.DrawMode = DrawMode.OwnerDrawFixed;
			this.comboBox.DrawItem += new DrawItemEventHandler(this.DrawFontName);
		}

		[DefaultValue(true),
		Description("Indicates whether each font name is drawn in its own font.")]
		public bool UseFontInFontNames
		{
			get { return this.useFontInFontNames; }
			set
			{
				this.useFontInFontNames = value;
				this.comboBox.Invalidate();
			}
		}

		private void DrawFontName(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0)
				return;
			string name = (string)this.comboBox.Items[e.Index];
			Font font = null;
			if (this.useFontInFontNames)
			{
				try
				{
					font = new Font(name, this.Font.Size);
				}
				catch (ArgumentException)
				{
				}
			}
			using (Brush brush = new SolidBrush(e.ForeColor))
			{
				e.Graphics.DrawString(name, font != null ? font : this.Font, brush, e.Bounds);
			}
			if (font != null)
				font.Dispose();
			e.DrawFocusRectangle();
		}
	}
}
