using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.EditControls
{
	/// <summary>
	/// A combo whose list can come from a data source: DisplayMember and ValueMember name fields of it,
	/// chosen at design time from the source's fields.
	/// </summary>
	public class UIComboBox : UIComboBase
	{
		public UIComboBox()
		{
		}

		[DefaultValue(null), RefreshProperties(RefreshProperties.Repaint), AttributeProvider(typeof(IListSource)),
		Description("Specifies the data source of the list.")]
		public object DataSource
		{
			get { return this.comboBox.DataSource; }
			set { this.comboBox.DataSource = value; }
		}

		[DefaultValue(""),
		Editor(typeof(Janus.Windows.UI.Design.DataSourceFieldsEditor), typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(Janus.Windows.UI.Design.DataSourceFieldsConverter)),
		Description("Specifies the field of the data source whose values the list shows.")]
		public string DisplayMember
		{
			get { return this.comboBox.DisplayMember; }
			set { this.comboBox.DisplayMember = value; }
		}

		[DefaultValue(""),
		Editor(typeof(Janus.Windows.UI.Design.DataSourceFieldsEditor), typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(Janus.Windows.UI.Design.DataSourceFieldsConverter)),
		Description("Specifies the field of the data source that gives the value of an item.")]
		public string ValueMember
		{
			get { return this.comboBox.ValueMember; }
			set { this.comboBox.ValueMember = value; }
		}

		/// <summary>
		/// The binding manager of the data source, whose item properties are its fields; null without
		/// a data source.
		/// </summary>
		internal new CurrencyManager d()
		{
			if (this.DataSource == null)
				return null;
			BindingContext context = this.BindingContext != null ? this.BindingContext : new BindingContext();
			return (CurrencyManager)context[this.DataSource];
		}
	}
}
