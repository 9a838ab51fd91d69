using System;
using System.Globalization;

namespace Janus
{
    /// <summary>
    /// Comparing and showing the values of bound controls and grid cells; null and DBNull are the
    /// same empty value.
    /// </summary>
    internal static class ValueHelper
    {
        internal static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>
        /// Orders two values: empty before any other, then by the first one's own comparison with
        /// the second converted to its type, else by their text.
        /// </summary>
        internal static int Compare(object value1, object value2)
        {
            bool null1 = IsNull(value1);
            bool null2 = IsNull(value2);
            if (null1 || null2)
                return null1 == null2 ? 0 : (null1 ? -1 : 1);
            if (value1.GetType() == value2.GetType() && value1 is IComparable)
                return ((IComparable)value1).CompareTo(value2);
            if (value1 is IComparable && value2 is IConvertible && value1 is IConvertible)
            {
                try
                {
                    return ((IComparable)value1).CompareTo(Convert.ChangeType(value2, value1.GetType(), CultureInfo.InvariantCulture));
                }
                catch (Exception)
                {
                }
            }
            return string.Compare(Convert.ToString(value1, CultureInfo.CurrentCulture), Convert.ToString(value2, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
        }

        /// <summary>
        /// The value as text; an empty value gives an empty text.
        /// </summary>
        internal static string FormatValue(object value)
        {
            if (IsNull(value))
                return string.Empty;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
