using System;
using System.ComponentModel;
using System.Globalization;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// Shows a filter condition as text: column key, operator and values, its nested conditions after their
	/// logical operators, a group in brackets and Not before a negated one.
	/// </summary>
	internal class FilterConditionConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return value is GridEXFilterCondition ? Text((GridEXFilterCondition)value) : bm.a("r454?s");
			return base.ConvertTo(context, culture, value, destinationType);
		}

		private static string Text(GridEXFilterCondition condition)
		{
			string text = "";
			if (condition.Column != null)
			{
				// Value adds its own leading space. For example, key Price, operator GreaterThan
				// and Value1 10 give "Price GreaterThan 10".
				text = condition.Column.Key + " " + condition.ConditionOperator + Value(condition.ValueColumn1, condition.Value1);
				if (condition.ConditionOperator == ConditionOperator.Between || condition.ConditionOperator == ConditionOperator.NotBetween)
					text += " " + StringCipher.Decode("\u001B4>") + Value(condition.ValueColumn2, condition.Value2);
			}
			foreach (GridEXFilterCondition nested in condition.Conditions)
			{
				// A negated group gets no brackets here because the recursive call already wraps
				// it after the Not text.
				string nestedText = nested.IsComposite && !nested.Negation ? "(" + Text(nested) + ")" : Text(nested);
				// The first piece gets no logical operator, so a condition without a column never
				// starts with one.
				text += text.Length == 0 ? nestedText : " " + nested.LogicalOperator + " " + nestedText;
			}
			return condition.Negation ? StringCipher.Decode("\u00145.") + " (" + text + ")" : text;
		}

		private static string Value(GridEXColumn column, object value)
		{
			if (column != null)
				return " " + column.Key;
			// A value column wins over a literal value. A null value adds nothing, not even the
			// space.
			return value == null ? "" : " " + Convert.ToString(value, CultureInfo.CurrentCulture);
		}
	}
}
