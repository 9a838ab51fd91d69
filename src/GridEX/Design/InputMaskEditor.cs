/*
 * A designer dialog for choosing an input format. A grid lists preset formats. Picking a row
 * either loads a text mask into an editable box with a live MaskEdit preview, or switches to a
 * numeric pane with a NumericEdit preview and a decimal-digit spinner. The mask and
 * isNumericFormat fields carry the choice between the handlers and decide which group box and
 * preview control are visible. The caller sets AllowNumericFormats before LoadMasks, because the
 * row table is built from that flag. It then sets Mask, PromptChar and IncludeLiterals, shows the
 * form, and reads DialogResult and Mask when the form is hidden.
 */
namespace Janus.Windows.GridEX.Design
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Janus.Windows.GridEX;
    using Janus.Windows.GridEX.EditControls;
    using Janus.Windows.GridEX.Internal;

	internal class InputMaskEditor : System.Windows.Forms.Form	{
		private Janus.Windows.GridEX.GridEX gridMasks;
		private System.Windows.Forms.Label lblTest;
		private Janus.Windows.GridEX.EditControls.MaskEdit maskEditTest;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox grpTest;
        private Janus.Windows.GridEX.EditControls.NumericEdit numericEditTest;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox grpMaskEdit;
		private System.Windows.Forms.TextBox txtMask;
		private System.Windows.Forms.CheckBox chkIncludeLiterals;
		private System.Windows.Forms.ComboBox cboPromptChar;
		private System.Windows.Forms.Label lblPromptChar;
		private System.Windows.Forms.Label lblMask;
		private System.Windows.Forms.GroupBox grpNumeric;
		private System.Windows.Forms.Label lblDecimals;
		private System.Windows.Forms.Label lblDecimalsNote;
		private Janus.Windows.GridEX.EditControls.IntegerUpDown numDecimalDigits;
        private System.Windows.Forms.Label lblCommonMasks;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Button btnMaskChar0;
		private System.Windows.Forms.Button btnMaskChar1;
		private System.Windows.Forms.Button btnMaskChar2;
		private System.Windows.Forms.Button btnMaskChar3;
		private System.Windows.Forms.Button btnMaskChar4;
		private System.Windows.Forms.Button btnMaskChar5;
		private System.Windows.Forms.Button btnMaskChar6;
		private System.Windows.Forms.Button btnMaskChar7;
		private System.Windows.Forms.Button btnMaskChar8;
		private System.Windows.Forms.Button btnMaskChar9;
		private System.Windows.Forms.Button btnMaskChar10;
		private System.Windows.Forms.Button btnMaskChar11;
		private System.Windows.Forms.Button btnMaskChar12;
		private System.Windows.Forms.Button btnMaskChar13;
		private System.Windows.Forms.Button btnClear;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Read by FillMasks and by the Mask setter; changing it after LoadMasks does not rebuild
		/// the rows.
		/// </summary>
		private bool allowNumericFormats;
		/// <summary>
		/// Each row holds four strings: display name, mask, sample and a type code that matches a
		/// value-list key of the type column.
		/// </summary>
		private string[][] masks;
		private bool isNumericFormat;
        /// <summary>
        /// Base format only; for numeric formats the decimal-digit count is appended when Mask is
        /// read, not stored here.
        /// </summary>
        private string mask = StringDecryptor.Decrypt("");
		internal InputMaskEditor()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds the controls. The grid's columns come from the layout string, and FillMasks looks
		/// one of them up by name. DoubleClick is routed to the selection handler, so
		/// double-clicking re-applies the current row. grpMaskEdit and grpNumeric share one
		/// location and size, and IsNumericFormat keeps only one of them visible.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridexlayout = new Janus.Windows.GridEX.GridEXLayout();
			gridMasks = new Janus.Windows.GridEX.GridEX();
			grpTest = new System.Windows.Forms.GroupBox();
			lblTest = new System.Windows.Forms.Label();
			maskEditTest = new Janus.Windows.GridEX.EditControls.MaskEdit();
            numericEditTest = new Janus.Windows.GridEX.EditControls.NumericEdit();
			btnOK = new System.Windows.Forms.Button();
			grpMaskEdit = new System.Windows.Forms.GroupBox();
			btnClear = new System.Windows.Forms.Button();
			btnMaskChar13 = new System.Windows.Forms.Button();
			btnMaskChar12 = new System.Windows.Forms.Button();
			btnMaskChar11 = new System.Windows.Forms.Button();
			btnMaskChar10 = new System.Windows.Forms.Button();
			btnMaskChar9 = new System.Windows.Forms.Button();
			btnMaskChar8 = new System.Windows.Forms.Button();
			btnMaskChar7 = new System.Windows.Forms.Button();
			btnMaskChar6 = new System.Windows.Forms.Button();
			btnMaskChar5 = new System.Windows.Forms.Button();
			btnMaskChar4 = new System.Windows.Forms.Button();
			btnMaskChar3 = new System.Windows.Forms.Button();
			btnMaskChar2 = new System.Windows.Forms.Button();
			btnMaskChar1 = new System.Windows.Forms.Button();
			chkIncludeLiterals = new System.Windows.Forms.CheckBox();
			lblPromptChar = new System.Windows.Forms.Label();
			cboPromptChar = new System.Windows.Forms.ComboBox();
			txtMask = new System.Windows.Forms.TextBox();
			lblMask = new System.Windows.Forms.Label();
			btnMaskChar0 = new System.Windows.Forms.Button();
			imageList = new System.Windows.Forms.ImageList(components);
			btnCancel = new System.Windows.Forms.Button();
			grpNumeric = new System.Windows.Forms.GroupBox();
			lblDecimalsNote = new System.Windows.Forms.Label();
			lblDecimals = new System.Windows.Forms.Label();
			numDecimalDigits = new Janus.Windows.GridEX.EditControls.IntegerUpDown();
			lblCommonMasks = new System.Windows.Forms.Label();
			toolTip = new System.Windows.Forms.ToolTip(components);
			((System.ComponentModel.ISupportInitialize)(gridMasks)).BeginInit();
			grpTest.SuspendLayout();
			grpMaskEdit.SuspendLayout();
			grpNumeric.SuspendLayout();
			SuspendLayout();
			//
			// gridMasks
			//
			gridMasks.BuiltInTextsData = StringDecryptor.Decrypt("");
			gridMasks.ColumnAutoResize = true;
			gridexlayout.LayoutString = StringDecryptor.Decrypt("f\u001D(3>\u001F\u0002\u0016;#5/.\u001E;.;df\u000855.\u000E;86?df\u001956/74)z\u0019566" +
				"?9.354gx.(/?xdf\u001956/74jz\u0013\u001Egx\u00134*/.\u0017;)1xdf\u00185/4>d\u001C;6)?f" +
				"u\u00185/4>df\u0019;*.354d\u00134*/.z\u0017;)1`fu\u0019;*.354df\u001F>3.\u000E#*?d\u0019;6?4" +
				">;(\u001E(5*\u001E5-4fu\u001F>3.\u000E#*?df\u0011?#d\u00134*/.\u0017;)1fu\u0011?#df\n5)3.354d" +
				"jfu\n5)3.354df\t?6?9.;86?d\u001C;6)?fu\t?6?9.;86?df\r3>.2dkoofu\r3>.2dfu\u001956/7" +
				"4jdf\u001956/74kz\u0013\u001Egx\t;7*6?\u001E;.;xdf\u00185/4>d\u001C;6)?fu\u00185/4>df\u0019;*.35" +
				"4d\t;7*6?z\u001E;.;`fu\u0019;*.354df\u0011?#d\t;7*6?\u001E;.;fu\u0011?#df\n5)3.354dkfu\n5)3." +
				"354df\t?6?9.;86?d\u001C;6)?fu\t?6?9.;86?df\r3>.2dkjbfu\r3>.2dfu\u001956/74kdf\u001956/" +
				"74hz\u0013\u001Egx\u0019;.?=5(#xdf\u00185/4>d\u001C;6)?fu\u00185/4>df\u0019;*.354d\u0019;.?=5(#fu\u0019;" +
				"*.354df\u001E?<;/6.\u001D(5/*\n(?<3\"zudf\u0011?#d\u0019;.?=5(#fu\u0011?#df\n5)3.354dhfu\n5)3.354" +
				"df\u000C3)386?d\u001C;6)?fu\u000C3)386?dfu\u001956/74hdfu\u001956/74)df\u001D(5/*\u001954>3.354" +
				"z\u0013\u001Egxxzudf\u001D(5/*)z\u0019566?9.354gx.(/?xdf\u001D(5/*jz\u0013\u001Egx\u001D(5/*jxdf\u001956\u00134>?\"d" +
				"hfu\u001956\u00134>?\"df\u001D(5/*\u00134.?(,;6d\u000C;6/?fu\u001D(5/*\u00134.?(,;6dfu\u001D(5/*jdfu\u001D(5/*)" +
				"dfu\u000855.\u000E;86?dfu\u001D(3>\u001F\u0002\u0016;#5/.\u001E;.;d");
			gridMasks.DesignTimeLayout = gridexlayout;
			gridMasks.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			gridMasks.EmptyRows = true;
			gridMasks.ExpandableGroups = Janus.Windows.GridEX.InheritableBoolean.False;
			gridMasks.FlatBorderColor = System.Drawing.SystemColors.ControlDark;
			gridMasks.Font = new System.Drawing.Font(StringDecryptor.Decrypt(""), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			gridMasks.GridLineColor = System.Drawing.SystemColors.Control;
			gridMasks.GridLines = Janus.Windows.GridEX.GridLines.None;
			gridMasks.GridLineStyle = Janus.Windows.GridEX.GridLineStyle.Solid;
			gridMasks.GroupByBoxFormatStyle.BackColor = System.Drawing.SystemColors.Control;
			gridMasks.GroupByBoxInfoFormatStyle.BackColor = System.Drawing.SystemColors.Info;
			gridMasks.GroupByBoxInfoFormatStyle.ForeColor = System.Drawing.SystemColors.InfoText;
			gridMasks.GroupByBoxVisible = false;
			gridMasks.GroupRowFormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
			gridMasks.HeaderFormatStyle.Appearance = Janus.Windows.GridEX.Appearance.Flat;
			gridMasks.HideSelection = Janus.Windows.GridEX.HideSelection.Highlight;
			gridMasks.Location = new System.Drawing.Point(7, 26);
			gridMasks.Name = StringDecryptor.Decrypt("=(3>\u001F\u0002k");
			gridMasks.ScrollBars = Janus.Windows.GridEX.ScrollBars.Vertical;
			gridMasks.Size = new System.Drawing.Size(300, 150);
			gridMasks.TabIndex = 0;
			gridMasks.TabKeyBehavior = Janus.Windows.GridEX.TabKeyBehavior.ControlNavigation;
			gridMasks.ThemedAreas = Janus.Windows.GridEX.ThemedArea.ScrollBars | Janus.Windows.GridEX.ThemedArea.ControlBorder;
			gridMasks.LoadingRow += new RowLoadEventHandler(gridMasks_LoadingRow);
			gridMasks.FormattingRow += new RowLoadEventHandler(gridMasks_FormattingRow);
			gridMasks.DoubleClick += new System.EventHandler(gridMasks_SelectionChanged);
			gridMasks.SelectionChanged += new System.EventHandler(gridMasks_SelectionChanged);
			//
			// grpTest
			//
			grpTest.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                       lblTest,
                                                                       maskEditTest,
                                                                       numericEditTest});
			grpTest.Location = new System.Drawing.Point(7, 267);
			grpTest.Name = StringDecryptor.Decrypt("=(*\u000E(#\u0013.");
			grpTest.Size = new System.Drawing.Size(301, 36);
			grpTest.TabIndex = 2;
			grpTest.TabStop = false;
			//
			// lblTest
			//
			lblTest.Location = new System.Drawing.Point(6, 10);
			lblTest.Name = StringDecryptor.Decrypt("");
			lblTest.Size = new System.Drawing.Size(42, 20);
			lblTest.TabIndex = 3;
			lblTest.Text = StringDecryptor.Decrypt("");
			//
			// maskEditTest
			//
			maskEditTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			maskEditTest.Location = new System.Drawing.Point(50, 13);
			maskEditTest.Name = StringDecryptor.Decrypt("");
			maskEditTest.Size = new System.Drawing.Size(245, 21);
			maskEditTest.TabIndex = 4;
			maskEditTest.Text = StringDecryptor.Decrypt("");
			maskEditTest.Validating += new System.ComponentModel.CancelEventHandler(maskEditTest_Validating);
			//
			// numericEditTest
			//
			numericEditTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			numericEditTest.Location = new System.Drawing.Point(50, 11);
			numericEditTest.Name = StringDecryptor.Decrypt("");
			numericEditTest.Size = new System.Drawing.Size(245, 21);
			numericEditTest.TabIndex = 4;
			numericEditTest.Text = StringDecryptor.Decrypt("jtjj");
            numericEditTest.Value = new decimal(new int[] {
                                          0,
                                          0,
                                          0,
                                          0});
			numericEditTest.Visible = false;
			numericEditTest.WordWrap = false;
			numericEditTest.Validating += new System.ComponentModel.CancelEventHandler(numericEditTest_Validating);
			//
			// btnOK
			//
			btnOK.Location = new System.Drawing.Point(316, 28);
			btnOK.Name = StringDecryptor.Decrypt("8/..54k");
			btnOK.Size = new System.Drawing.Size(80, 24);
			btnOK.TabIndex = 5;
			btnOK.Text = StringDecryptor.Decrypt("\u0015\u0011");
			btnOK.Click += new System.EventHandler(btnOK_Click);
			//
			// grpMaskEdit
			//
			grpMaskEdit.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                       btnClear,
                                                                       btnMaskChar13,
                                                                       btnMaskChar12,
                                                                       btnMaskChar11,
                                                                       btnMaskChar10,
                                                                       btnMaskChar9,
                                                                       btnMaskChar8,
                                                                       btnMaskChar7,
                                                                       btnMaskChar6,
                                                                       btnMaskChar5,
                                                                       btnMaskChar4,
                                                                       btnMaskChar3,
                                                                       btnMaskChar2,
                                                                       btnMaskChar1,
                                                                       chkIncludeLiterals,
                                                                       lblPromptChar,
                                                                       cboPromptChar,
                                                                       txtMask,
                                                                       lblMask,
                                                                       btnMaskChar0});
			grpMaskEdit.Location = new System.Drawing.Point(7, 175);
			grpMaskEdit.Name = StringDecryptor.Decrypt("=(*\u0017;)1\u001F>3.");
			grpMaskEdit.Size = new System.Drawing.Size(301, 92);
			grpMaskEdit.TabIndex = 1;
			grpMaskEdit.TabStop = false;
			//
			// btnClear
			//
			btnClear.Location = new System.Drawing.Point(210, 37);
			btnClear.Name = StringDecryptor.Decrypt("8/..54km");
			btnClear.Size = new System.Drawing.Size(72, 22);
			btnClear.TabIndex = 22;
			btnClear.TabStop = false;
			btnClear.Text = StringDecryptor.Decrypt("\u00196?;(");
			btnClear.Click += new System.EventHandler(btnClear_Click);
			//
			// btnMaskChar13
			//
			btnMaskChar13.Location = new System.Drawing.Point(264, 10);
			btnMaskChar13.Name = StringDecryptor.Decrypt("8/..54kl");
			btnMaskChar13.Size = new System.Drawing.Size(20, 20);
			btnMaskChar13.TabIndex = 21;
			btnMaskChar13.TabStop = false;
			btnMaskChar13.Tag = StringDecryptor.Decrypt("\u0006");
			btnMaskChar13.Text = StringDecryptor.Decrypt("\u0006");
			toolTip.SetToolTip(this.btnMaskChar13, StringDecryptor.Decrypt(""));
			btnMaskChar13.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar13.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar12
			//
			btnMaskChar12.Location = new System.Drawing.Point(244, 10);
			btnMaskChar12.Name = StringDecryptor.Decrypt("8/..54ko");
			btnMaskChar12.Size = new System.Drawing.Size(20, 20);
			btnMaskChar12.TabIndex = 20;
			btnMaskChar12.TabStop = false;
			btnMaskChar12.Tag = StringDecryptor.Decrypt("{");
			btnMaskChar12.Text = StringDecryptor.Decrypt("{");
			toolTip.SetToolTip(this.btnMaskChar12, StringDecryptor.Decrypt(""));
			btnMaskChar12.Click += new System.EventHandler(prefixButton_Click);
			btnMaskChar12.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar11
			//
			btnMaskChar11.Location = new System.Drawing.Point(224, 10);
			btnMaskChar11.Name = StringDecryptor.Decrypt("8/..54kn");
			btnMaskChar11.Size = new System.Drawing.Size(20, 20);
			btnMaskChar11.TabIndex = 19;
			btnMaskChar11.TabStop = false;
			btnMaskChar11.Tag = StringDecryptor.Decrypt("u");
			btnMaskChar11.Text = StringDecryptor.Decrypt("u");
			toolTip.SetToolTip(this.btnMaskChar11, StringDecryptor.Decrypt("\u001E;.?z)?*;(;.5(z*6;9?256>?(tzr\u000E2?z;9./;6z92;(;9.?(z/)?>z>?*?4>" +
				")z54z.2?z(?=354;6z)?..34=)ts"));
			btnMaskChar11.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar11.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar10
			//
			btnMaskChar10.Location = new System.Drawing.Point(204, 10);
			btnMaskChar10.Name = StringDecryptor.Decrypt("8/..54ki");
			btnMaskChar10.Size = new System.Drawing.Size(20, 20);
			btnMaskChar10.TabIndex = 18;
			btnMaskChar10.TabStop = false;
			btnMaskChar10.Tag = StringDecryptor.Decrypt("`");
			btnMaskChar10.Text = StringDecryptor.Decrypt("`");
			toolTip.SetToolTip(this.btnMaskChar10, StringDecryptor.Decrypt("\u000E37?z)?*;(;.5(z*6;9?256>?(tzr\u000E2?z;9./;6z92;(;9.?(z/)?>z>?*" +
				"?4>)z54z.2?z(?=354;6z)?..34=)ts"));
			btnMaskChar10.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar10.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar9
			//
			btnMaskChar9.Location = new System.Drawing.Point(184, 10);
			btnMaskChar9.Name = StringDecryptor.Decrypt("8/..54kh");
			btnMaskChar9.Size = new System.Drawing.Size(20, 20);
			btnMaskChar9.TabIndex = 17;
			btnMaskChar9.TabStop = false;
			btnMaskChar9.Tag = StringDecryptor.Decrypt("v");
			btnMaskChar9.Text = StringDecryptor.Decrypt("v");
			toolTip.SetToolTip(this.btnMaskChar9, StringDecryptor.Decrypt("\u000E25/);4>)z)?*;(;.5(z*6;9?256>?(tzr\u000E2?z;9./;6z92;(;9.?(z/)?>z>" +
				"?*?4>)z54z.2?z(?=354;6z)?..34=)ts"));
			btnMaskChar9.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar9.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar8
			//
			btnMaskChar8.Location = new System.Drawing.Point(164, 10);
			btnMaskChar8.Name = StringDecryptor.Decrypt("8/..54kk");
			btnMaskChar8.Size = new System.Drawing.Size(20, 20);
			btnMaskChar8.TabIndex = 16;
			btnMaskChar8.TabStop = false;
			btnMaskChar8.Tag = StringDecryptor.Decrypt("t");
			btnMaskChar8.Text = StringDecryptor.Decrypt("t");
			toolTip.SetToolTip(this.btnMaskChar8, StringDecryptor.Decrypt("\u001E?937;6z)?*;(;.5(z*6;9?256>?(tzr\u000E2?z;9./;6z92;(;9.?(z/)?>z>?*" +
				"?4>)z54z.2?z(?=354;6z)?..34=)ts"));
			btnMaskChar8.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar8.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar7
			//
			btnMaskChar7.Location = new System.Drawing.Point(144, 10);
			btnMaskChar7.Name = StringDecryptor.Decrypt("8/..54kj");
			btnMaskChar7.Size = new System.Drawing.Size(20, 20);
			btnMaskChar7.TabIndex = 15;
			btnMaskChar7.TabStop = false;
			btnMaskChar7.Tag = StringDecryptor.Decrypt("\u0019");
			btnMaskChar7.Text = StringDecryptor.Decrypt("\u0019");
			toolTip.SetToolTip(this.btnMaskChar7, StringDecryptor.Decrypt(""));
			btnMaskChar7.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar7.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar6
			//
			btnMaskChar6.Location = new System.Drawing.Point(124, 10);
			btnMaskChar6.Name = StringDecryptor.Decrypt("8/..54c");
			btnMaskChar6.Size = new System.Drawing.Size(20, 20);
			btnMaskChar6.TabIndex = 14;
			btnMaskChar6.TabStop = false;
			btnMaskChar6.Tag = StringDecryptor.Decrypt("|");
			btnMaskChar6.Text = StringDecryptor.Decrypt("||");
			toolTip.SetToolTip(this.btnMaskChar6, StringDecryptor.Decrypt(""));
			btnMaskChar6.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar6.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar5
			//
			btnMaskChar5.Location = new System.Drawing.Point(104, 10);
			btnMaskChar5.Name = StringDecryptor.Decrypt("8/..54b");
			btnMaskChar5.Size = new System.Drawing.Size(20, 20);
			btnMaskChar5.TabIndex = 13;
			btnMaskChar5.TabStop = false;
			btnMaskChar5.Tag = StringDecryptor.Decrypt(";");
			btnMaskChar5.Text = StringDecryptor.Decrypt(";");
			toolTip.SetToolTip(this.btnMaskChar5, StringDecryptor.Decrypt(""));
			btnMaskChar5.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar5.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar4
			//
			btnMaskChar4.Location = new System.Drawing.Point(84, 10);
			btnMaskChar4.Name = StringDecryptor.Decrypt("8/..54m");
			btnMaskChar4.Size = new System.Drawing.Size(20, 20);
			btnMaskChar4.TabIndex = 12;
			btnMaskChar4.TabStop = false;
			btnMaskChar4.Tag = StringDecryptor.Decrypt("\u001B");
			btnMaskChar4.Text = StringDecryptor.Decrypt("\u001B");
			toolTip.SetToolTip(this.btnMaskChar4, StringDecryptor.Decrypt(""));
			btnMaskChar4.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar4.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar3
			//
			btnMaskChar3.Location = new System.Drawing.Point(64, 10);
			btnMaskChar3.Name = StringDecryptor.Decrypt("8/..54l");
			btnMaskChar3.Size = new System.Drawing.Size(20, 20);
			btnMaskChar3.TabIndex = 11;
			btnMaskChar3.TabStop = false;
			btnMaskChar3.Tag = StringDecryptor.Decrypt("e");
			btnMaskChar3.Text = StringDecryptor.Decrypt("e");
			toolTip.SetToolTip(this.btnMaskChar3, StringDecryptor.Decrypt(""));
			btnMaskChar3.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar3.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar2
			//
			btnMaskChar2.Location = new System.Drawing.Point(44, 10);
			btnMaskChar2.Name = StringDecryptor.Decrypt("8/..54o");
			btnMaskChar2.Size = new System.Drawing.Size(20, 20);
			btnMaskChar2.TabIndex = 10;
			btnMaskChar2.TabStop = false;
			btnMaskChar2.Tag = StringDecryptor.Decrypt("\u0016");
			btnMaskChar2.Text = StringDecryptor.Decrypt("\u0016");
			toolTip.SetToolTip(this.btnMaskChar2, StringDecryptor.Decrypt(""));
			btnMaskChar2.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar2.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnMaskChar1
			//
			btnMaskChar1.Location = new System.Drawing.Point(24, 10);
			btnMaskChar1.Name = StringDecryptor.Decrypt("8/..54n");
			btnMaskChar1.Size = new System.Drawing.Size(20, 20);
			btnMaskChar1.TabIndex = 9;
			btnMaskChar1.TabStop = false;
			btnMaskChar1.Tag = StringDecryptor.Decrypt("y");
			btnMaskChar1.Text = StringDecryptor.Decrypt("y");
			toolTip.SetToolTip(this.btnMaskChar1, StringDecryptor.Decrypt(""));
			btnMaskChar1.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar1.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// chkIncludeLiterals
			//
			chkIncludeLiterals.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			chkIncludeLiterals.Checked = true;
			chkIncludeLiterals.CheckState = System.Windows.Forms.CheckState.Checked;
			chkIncludeLiterals.Location = new System.Drawing.Point(187, 66);
			chkIncludeLiterals.Name = StringDecryptor.Decrypt("921\u0013496/>?\u00163.?(;6)");
			chkIncludeLiterals.Size = new System.Drawing.Size(109, 21);
			chkIncludeLiterals.TabIndex = 3;
			chkIncludeLiterals.Text = StringDecryptor.Decrypt("");
			//
			// lblPromptChar
			//
			lblPromptChar.AutoSize = true;
			lblPromptChar.Location = new System.Drawing.Point(5, 66);
			lblPromptChar.Name = StringDecryptor.Decrypt("686\u0017;)1\n(57*.");
			lblPromptChar.Size = new System.Drawing.Size(73, 14);
			lblPromptChar.TabIndex = 3;
			lblPromptChar.Text = StringDecryptor.Decrypt("\u0017;)1z\n(57*.`");
			//
			// cboPromptChar
			//
			cboPromptChar.Items.AddRange(new object[] {
                                              StringDecryptor.Decrypt("\u0005"),
                                              StringDecryptor.Decrypt(""),
                                              StringDecryptor.Decrypt("p"),
                                              StringDecryptor.Decrypt("y")});
			cboPromptChar.Location = new System.Drawing.Point(80, 64);
			cboPromptChar.MaxLength = 1;
			cboPromptChar.Name = StringDecryptor.Decrypt("985\u0017;)1\n(57*.");
			cboPromptChar.Size = new System.Drawing.Size(103, 21);
			cboPromptChar.TabIndex = 2;
			cboPromptChar.TextChanged += new System.EventHandler(cboPromptChar_TextChanged);
			//
			// txtMask
			//
			txtMask.Location = new System.Drawing.Point(50, 37);
			txtMask.Name = StringDecryptor.Decrypt(".\".\u0017;)1");
			txtMask.Size = new System.Drawing.Size(157, 21);
			txtMask.TabIndex = 1;
			txtMask.Text = StringDecryptor.Decrypt("");
			txtMask.TextChanged += new System.EventHandler(txtMask_TextChanged);
			//
			// lblMask
			//
			lblMask.AutoSize = true;
			lblMask.Location = new System.Drawing.Point(7, 39);
			lblMask.Name = StringDecryptor.Decrypt("686\u0017;)1");
			lblMask.Size = new System.Drawing.Size(34, 14);
			lblMask.TabIndex = 0;
			lblMask.Text = StringDecryptor.Decrypt("\u0017;)1`");
			//
			// imageList
			//
			imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			imageList.ImageSize = new System.Drawing.Size(1, 16);
			imageList.TransparentColor = System.Drawing.Color.Transparent;
			//
			// btnMaskChar0
			//
			btnMaskChar0.Location = new System.Drawing.Point(4, 10);
			btnMaskChar0.Name = StringDecryptor.Decrypt("8/..54i");
			btnMaskChar0.Size = new System.Drawing.Size(20, 20);
			btnMaskChar0.TabIndex = 8;
			btnMaskChar0.TabStop = false;
			btnMaskChar0.Tag = StringDecryptor.Decrypt("j");
			btnMaskChar0.Text = StringDecryptor.Decrypt("j");
			toolTip.SetToolTip(this.btnMaskChar0, StringDecryptor.Decrypt(""));
			btnMaskChar0.Click += new System.EventHandler(maskCharButton_Click);
			btnMaskChar0.Enter += new System.EventHandler(maskCharButton_Enter);
			//
			// btnCancel
			//
			btnCancel.Location = new System.Drawing.Point(316, 55);
			btnCancel.Name = StringDecryptor.Decrypt("8/..54h");
			btnCancel.Size = new System.Drawing.Size(80, 24);
			btnCancel.TabIndex = 6;
			btnCancel.Text = StringDecryptor.Decrypt("\u0019;49?6");
			btnCancel.Click += new System.EventHandler(btnCancel_Click);
			//
			// grpNumeric
			//
			grpNumeric.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                       lblDecimalsNote,
                                                                       lblDecimals,
                                                                       numDecimalDigits});
			grpNumeric.Location = new System.Drawing.Point(7, 175);
			grpNumeric.Name = StringDecryptor.Decrypt("=(*\u0014/7?(39");
			grpNumeric.Size = new System.Drawing.Size(301, 92);
			grpNumeric.TabIndex = 6;
			grpNumeric.TabStop = false;
			grpNumeric.Visible = false;
			//
			// lblDecimalsNote
			//
			lblDecimalsNote.Font = new System.Drawing.Font(StringDecryptor.Decrypt("\u000E;257;"), 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			lblDecimalsNote.Location = new System.Drawing.Point(7, 39);
			lblDecimalsNote.Name = StringDecryptor.Decrypt("");
			lblDecimalsNote.Size = new System.Drawing.Size(287, 43);
			lblDecimalsNote.TabIndex = 2;
			lblDecimalsNote.Text = StringDecryptor.Decrypt("\u0013<zwkz3)z/)?>vz.2?z4/78?(z5<z>?937;6)z)*?93<3?>z34z.2?z(?=354;6z)?.." +
				"34=)z3)z/)?>z5(zjz3<z.2?z\u000E#*?z5<z.2?z,;6/?z3)z;4z34.?=(;6z.#*?t");
			//
			// lblDecimals
			//
			lblDecimals.AutoSize = true;
			lblDecimals.Location = new System.Drawing.Point(10, 17);
			lblDecimals.Name = StringDecryptor.Decrypt("686\u001E?937;6)");
			lblDecimals.Size = new System.Drawing.Size(79, 14);
			lblDecimals.TabIndex = 1;
			lblDecimals.Text = StringDecryptor.Decrypt("");
			//
			// numDecimalDigits
			//
			numDecimalDigits.AutoScrollMargin = new System.Drawing.Size(0, 0);
			numDecimalDigits.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			numDecimalDigits.BorderStyle = Janus.Windows.GridEX.BorderStyle.SunkenLight3D;
			numDecimalDigits.Location = new System.Drawing.Point(96, 14);
			numDecimalDigits.Maximum = 20;
			numDecimalDigits.Minimum = -1;
			numDecimalDigits.Name = StringDecryptor.Decrypt("4?\u001E?937;6\u001E3=3.)");
			numDecimalDigits.Size = new System.Drawing.Size(48, 21);
			numDecimalDigits.TabIndex = 0;
			numDecimalDigits.TextAlignment = Janus.Windows.GridEX.TextAlignment.Center;
			numDecimalDigits.UpDownStyle = Janus.Windows.GridEX.EditControls.UpDownStyle.UpDownList;
			//
			// lblCommonMasks
			//
			lblCommonMasks.Location = new System.Drawing.Point(9, 5);
			lblCommonMasks.Name = StringDecryptor.Decrypt("");
			lblCommonMasks.Size = new System.Drawing.Size(242, 18);
			lblCommonMasks.TabIndex = 7;
			lblCommonMasks.Text = StringDecryptor.Decrypt("\u001957754z\u0017;)1)`");
			lblCommonMasks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// toolTip
			//
			toolTip.ShowAlways = true;
			//
			// InputMaskEditor
			//
			AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			ClientSize = new System.Drawing.Size(402, 308);
			ControlBox = false;
			Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                     lblCommonMasks,
                                                                     btnCancel,
                                                                     btnOK,
                                                                     this.gridMasks,
                                                                     this.grpTest,
                                                                     this.grpMaskEdit,
                                                                     this.grpNumeric});
			Font = new System.Drawing.Font(StringDecryptor.Decrypt("\u000E;257;"), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			Name = StringDecryptor.Decrypt("\u00134*/.\u0017;)1\u001E?)3=4?(");
			Text = StringDecryptor.Decrypt("\u00134*/.z\u0017;)1");
			((System.ComponentModel.ISupportInitialize)(gridMasks)).EndInit();
			grpTest.ResumeLayout(false);
			grpMaskEdit.ResumeLayout(false);
			grpNumeric.ResumeLayout(false);
			ResumeLayout(false);

		}

		/// <summary>
		/// Must be set before LoadMasks: true sizes the table to 11 rows instead of 7 and adds the
		/// four numeric rows.
		/// </summary>
		internal bool AllowNumericFormats
		{
			get
			{
				return allowNumericFormats;
			}
			set
			{
				allowNumericFormats = value;
			}
		}

        /// <summary>
        /// Stored only in the checkbox, which has no handler, so the preview picks up a change at
        /// the next UpdateTestControls call.
        /// </summary>
        internal bool IncludeLiterals
		{
			get
			{
                return chkIncludeLiterals.Checked;
			}
			set
			{
                chkIncludeLiterals.Checked = value;
			}
		}
		internal string PromptChar
		{
			get
			{
				// Empty text and the combo's second item are both mapped to fixed constants; any
				// other text is returned as typed.
				if (cboPromptChar.Text.Length == 0)
					return StringDecryptor.Decrypt("\u0005");
				else if (cboPromptChar.Text == (string)cboPromptChar.Items[1])
					return StringDecryptor.Decrypt("z");
				else
					return cboPromptChar.Text;
			}
			set
			{
				// This value selects item 1, the inverse of the getter's mapping. Other values go
				// into the combo text, whose TextChanged handler pushes them into the preview.
				if (value == StringDecryptor.Decrypt("z"))
				{
					cboPromptChar.SelectedIndex = 1;
				}
				else
				{
					cboPromptChar.Text = value;
				}
			}
		}
		/// <summary>
		/// Call once, after AllowNumericFormats is set and before the form is shown.
		/// </summary>
		internal void LoadMasks()
		{
			FillMasks();
		}
		private void FillMasks()
		{
			string maskType = StringDecryptor.Decrypt("\u001B");
			string dateTimeType = StringDecryptor.Decrypt("\u0019");
			string numericType = StringDecryptor.Decrypt("\u0018");

			// The value list turns each row's type code into readable text in the grid's type
			// column.
			GridEXColumn dataTypeColumn = this.gridMasks.RootTable.Columns[StringDecryptor.Decrypt("\u0019;.?=5(#")];
			dataTypeColumn.HasValueList = true;
			dataTypeColumn.ValueList.Add(
                new GridEXValueListItem((object)StringDecryptor.Decrypt("\u001B"), 
                StringDecryptor.Decrypt("\u000E?\".z\u0017;)1)"), -1));
			dataTypeColumn.ValueList.Add(
                new GridEXValueListItem((object)StringDecryptor.Decrypt("\u0019"), 
                StringDecryptor.Decrypt("\u001E;.?\u000E37?z\u0017;)1)"), -1));
			dataTypeColumn.ValueList.Add(
                new GridEXValueListItem((object)StringDecryptor.Decrypt("\u0018"), 
                StringDecryptor.Decrypt(""), -1));

			if (this.allowNumericFormats)
				this.masks = new string[11][];
			else
				this.masks = new string[7][];

			// Rows 0 to 2 are text masks and rows 3 to 6 date/time masks; only their type code
			// differs in how selection treats them.
			this.masks[0] = new string[4] {
                                          StringDecryptor.Decrypt("\n254?z\u0014/78?("),
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt("rinoszolhwombk"),
                                          maskType};
			this.masks[1] = new string[4] {
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt(""),
                                          maskType};
			this.masks[2] = new string[4] {
                                          StringDecryptor.Decrypt("\0\u0013\nz\u00195>?"),
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt(""),
                                          maskType};
			this.masks[3] = new string[4] {
                                          StringDecryptor.Decrypt("\t25(.z\u001E;.?"),
                                          StringDecryptor.Decrypt("jjujjujjjj"),
                                          StringDecryptor.Decrypt("jcukhuhjjh"),
                                          dateTimeType};
			this.masks[4] = new string[4] {
                                          StringDecryptor.Decrypt("\u0017?>3/7z\u001E;.?"),
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt("cu\u001E?9uhjjh"),
                                          dateTimeType};
			this.masks[5] = new string[4] {
                                          StringDecryptor.Decrypt("\t25(.z\u000E37?"),
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt("ki`jj"),
                                          dateTimeType};
			this.masks[6] = new string[4] {
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt(""),
                                          StringDecryptor.Decrypt(""),
                                          dateTimeType};
			// For numeric rows the mask equals the name, and the sample is produced by
			// float.ToString with that row's format string.
			if (this.allowNumericFormats)
			{
				this.masks[7] = new string[4] {
                                              StringDecryptor.Decrypt("\u001D?4?(;6"),
                                              StringDecryptor.Decrypt("\u001D?4?(;6"),
                                              1450f.ToString(StringDecryptor.Decrypt("\u001D")),
                                              numericType};
				this.masks[8] = new string[4] {
                                              StringDecryptor.Decrypt("\u0014/78?("),
                                              StringDecryptor.Decrypt("\u0014/78?("),
                                              1450f.ToString(StringDecryptor.Decrypt("\u0014")),
                                              numericType};
				this.masks[9] = new string[4] {
                                              StringDecryptor.Decrypt("\u0019/((?49#"),
                                              StringDecryptor.Decrypt("\u0019/((?49#"),
                                              1450f.ToString(StringDecryptor.Decrypt("\u0019")),
                                              numericType};
				this.masks[10] = new string[4] {
                                               StringDecryptor.Decrypt("\n?(9?4."),
                                               StringDecryptor.Decrypt("\n?(9?4."),
                                               0.25f.ToString(StringDecryptor.Decrypt("\n")),
                                               numericType};
			}
			// The jagged array is bound directly, so each grid row's DataRow is one of the
			// string[4] entries.
			this.gridMasks.DataSource = this.masks;
		}
		private void gridMasks_LoadingRow(object obj, RowLoadEventArgs e)
		{
			// Cells take the name, sample and type; index 1, the mask itself, is not shown in the
			// grid.
			string[] cc = (string[])e.Row.DataRow;
			e.Row.Cells[0].Value = cc[0];
			e.Row.Cells[1].Value = cc[2];
			e.Row.Cells[2].Value = cc[3];
		}
		private void btnOK_Click(object obj, System.EventArgs e)
		{
			// The form is only hidden, so the caller can still read Mask, PromptChar and
			// IncludeLiterals afterwards.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Hide();
		}
		private void gridMasks_SelectionChanged(object obj, System.EventArgs e)
		{
			GridEXRow row = this.gridMasks.GetRow();
			// Group rows, the new-row placeholder and an empty selection fall through to the reset
			// branch.
			if (null != row && Janus.Windows.GridEX.RowType.Record == row.RowType)
			{
				string[] dr = (string[])row.DataRow;
				if (dr[3] != StringDecryptor.Decrypt("\u0018"))
				{
					this.IsNumericFormat = false;
					// Setting the text fires txtMask_TextChanged, which also copies it into mask
					// and refreshes the preview.
					this.txtMask.Text = dr[1];
				}
				else
					this.IsNumericFormat = true;
				this.mask = dr[1];
			}
			else
			{
				this.IsNumericFormat = false;
				this.txtMask.Text = StringDecryptor.Decrypt("");
			}
			this.UpdateTestControls();
		}
        internal string Mask
        {
            get
            {
                // A spinner value of -1 means no digit suffix. For example, a base of "F" with the
                // spinner at 2 returns "F2".
                if (this.IsNumericFormat)
                {
                    if (this.numDecimalDigits.Value != -1)
                        return this.mask + this.numDecimalDigits.Value;
                    else
                        return this.mask;
                }
                else
                    return this.mask;
            }
            set
            {
                // Numeric formats are recognised only when the dialog allows them; otherwise the
                // value is treated as a text mask.
                if (this.allowNumericFormats && Janus.Windows.GridEX.Internal.FormatHelper.IsNumericFormat(value))
                {
                    // Set before IsNumericFormat, so that setter's refresh sees the new value. It
                    // also resets the spinner to -1, so any digits in the value stay in the base
                    // format. If the dialog is already numeric, no refresh runs here.
                    this.mask = value;
                    this.IsNumericFormat = true;
                }
                else
                {
                    // Switch to text mode first; then the txtMask assignment updates mask again
                    // and refreshes the preview.
                    this.IsNumericFormat = false;
                    this.mask = value;
                    this.txtMask.Text = this.mask;
                }
            }
        }
		internal bool IsNumericFormat
		{
			get
			{
				return this.isNumericFormat;
			}
			set
			{
				// Acts only on a real change, so setting the current value leaves the panes and
				// the preview alone.
				if (this.isNumericFormat != value)
				{
					this.isNumericFormat = value;
					if (this.isNumericFormat)
					{
						this.grpMaskEdit.Visible = false;
						this.grpNumeric.Visible = true;
						this.maskEditTest.Visible = false;
						this.numericEditTest.Visible = true;
						// Each switch into numeric mode starts with no decimal suffix.
						this.numDecimalDigits.Value = -1;
					}
					else
					{
						this.grpMaskEdit.Visible = true;
						this.grpNumeric.Visible = false;
						this.numericEditTest.Visible = false;
						this.maskEditTest.Visible = true;
					}
					this.UpdateTestControls();
				}
			}
		}
		private void UpdateTestControls()
		{
			if (this.isNumericFormat)
			{
                // Compared upper-cased against four constants. If none matches, the preview keeps
                // its previous FormatMask, but DecimalDigits is still copied, -1 included.
                string format = this.mask.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
				if (format == StringDecryptor.Decrypt(""))
					this.numericEditTest.FormatMask = NumericEditFormatMask.General;
				else if (format == StringDecryptor.Decrypt(""))
					this.numericEditTest.FormatMask = NumericEditFormatMask.Currency;
				else if (format == StringDecryptor.Decrypt(""))
					this.numericEditTest.FormatMask = NumericEditFormatMask.Number;
				else if (format == StringDecryptor.Decrypt(""))
					this.numericEditTest.FormatMask = NumericEditFormatMask.Percent;
				this.numericEditTest.DecimalDigits = this.numDecimalDigits.Value;
			}
			else
			{
				// The preview is cleared before its prompt and mask change.
				maskEditTest.Text = StringDecryptor.Decrypt("");
				try
				{
					// char.Parse throws unless PromptChar is exactly one character, in which case
					// '_' is used.
					maskEditTest.PromptChar = char.Parse(PromptChar);
				}
				catch
				{
					maskEditTest.PromptChar = '_';
				}
				maskEditTest.IncludeLiterals = IncludeLiterals;
				// The preview reads the text box rather than the mask field; txtMask_TextChanged
				// keeps the two equal in text mode.
				maskEditTest.Mask = this.txtMask.Text;
			}
		}
		private void txtMask_TextChanged(object obj, System.EventArgs e)
		{
			// Runs on typed edits and on programmatic Text assignments alike.
			this.mask = this.txtMask.Text;
			UpdateTestControls();
		}
		private void btnCancel_Click(object obj, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Hide();
		}
		private void gridMasks_FormattingRow(object obj, RowLoadEventArgs e)
		{
        }
		private void cboPromptChar_TextChanged(object obj, System.EventArgs e)
		{
			// Changes only the preview's prompt character; its mask and text are left as they are.
			this.maskEditTest.PromptChar = char.Parse(PromptChar);
		}
		private void maskCharButton_Click(object obj, System.EventArgs e)
		{
            System.Windows.Forms.Button button = (System.Windows.Forms.Button)obj;
			// Inserts the button's Tag, not its Text (the two are set separately), at the caret
			// and replaces any selection.
			this.txtMask.SelectedText = (string)button.Tag;
		}
		private void prefixButton_Click(object obj, System.EventArgs e)
		{
			// Adds the prefix only at the very start and only once, wherever the caret is.
			if (!this.txtMask.Text.StartsWith(StringDecryptor.Decrypt("{")))
				this.txtMask.Text = StringDecryptor.Decrypt("{") + this.txtMask.Text;
		}
		private void maskCharButton_Enter(object obj, System.EventArgs e)
		{
			// The buttons have TabStop off; returning focus to the text box lets the Click
			// insertion land in it.
			this.txtMask.Focus();
		}
		private void btnClear_Click(object obj, System.EventArgs e)
		{
			this.txtMask.Text = StringDecryptor.Decrypt("");
			// The assignment fires txtMask_TextChanged, which empties mask and refreshes the
			// preview.
			this.txtMask.Focus();
		}
		private void numericEditTest_Validating(object obj, System.ComponentModel.CancelEventArgs e)
		{
		}
		private void maskEditTest_Validating(object obj, System.ComponentModel.CancelEventArgs e)
		{
			// The message is shown, but e.Cancel is never set, so focus can still leave the
			// preview control.
			if (!this.maskEditTest.IsTextValid())
			{
				System.Windows.Forms.MessageBox.Show(
					StringDecryptor.Decrypt("}") + this.maskEditTest.Text + StringDecryptor.Decrypt("") + 
					this.maskEditTest.Mask + StringDecryptor.Decrypt("}"));
			}
		}
	}
}
