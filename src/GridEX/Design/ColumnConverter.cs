using System;
using System.ComponentModel;
using System.Globalization;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Shows a column by its key, and no column as (none).
	/// </summary>
	internal class ColumnConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return value is GridEXColumn ? ((GridEXColumn)value).Key : bm.a("r454?s");
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
