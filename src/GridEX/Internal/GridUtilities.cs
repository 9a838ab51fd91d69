/*
 * Static helpers shared by the grid for turning text into typed values, comparing and aggregating
 * cell values over rows, and drawing with GDI+ (borders, arrows, brushes, background images, and
 * an image laid out beside text). Layout is done by GetImageX and then GetImageY, which both
 * shrink or shift the text rectangle by ref; DrawImageAndText then draws the string into what is
 * left. Text over 32767 characters is cut before measuring, through IsWithinMaxLength and
 * TruncateToMaxLength. Window calls such as capture, focus and parent lookup assert UIPermission
 * and revert it in a finally block. One cursor is loaded lazily and held in a static field.
 */
namespace Janus.Windows.GridEX.Internal {
    internal class GridUtilities {
        /// <summary>
        /// Decides whether a name is one of four fixed prefixes, either alone or followed by an
        /// integer. The name is uppercased with the current culture and checked against the
        /// prefixes in order; the first prefix that matches is the only one tried. If the name
        /// equals that prefix it returns true. Otherwise the rest must parse as an Int32. For
        /// example, with a prefix P, "p12" becomes "P12", then "12", and returns true, while "P1x"
        /// returns false. A null name throws NullReferenceException at the ToUpper call.
        /// </summary>
        internal static bool IsNumberedName(string name) {
            string firstPrefix = bk.a("د۩۴۬ۮۻۺۿ");
            string secondPrefix = bk.a("ۮۨۼۻۮۺۿ");
            string thirdPrefix = bk.a("ۮۻۨۻۮۺۿ");
            string fourthPrefix = bk.a("ۯ۴۴ۺۮۺۿ");
            // The prefixes are compared as given against the uppercased name, and the rest of the
            // name is passed on in upper case.
            name = name.ToUpper();
            if (name.StartsWith(firstPrefix)) {
                if (name == firstPrefix) {
                    return true;
                }

                name = name.Substring(firstPrefix.Length);
            }
            else if (name.StartsWith(secondPrefix)) {
                if (name == secondPrefix) {
                    return true;
                }

                name = name.Substring(secondPrefix.Length);
            }
            else if (name.StartsWith(thirdPrefix)) {
                if (name == thirdPrefix) {
                    return true;
                }

                name = name.Substring(thirdPrefix.Length);
            }
            else if (name.StartsWith(fourthPrefix)) {
                if (name == fourthPrefix) {
                    return true;
                }

                name = name.Substring(fourthPrefix.Length);
            }
            else {
                // A name that starts with none of the four prefixes is rejected without any
                // parsing.
                return false;
            }

            // int.Parse with default styles allows surrounding white space and a leading sign, so
            // "P-3" is accepted. Text that is not a number, or that is outside the Int32 range
            // (such as "99999999999"), throws, and the catch turns that into false.
            try {
                int.Parse(name);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Walks backwards through the parent's tab order, starting from control, and returns the
        /// first control whose CanSelect is true. When the walk runs off the start,
        /// GetNextControl(null, false) wraps it round to the last control in the parent. The walk
        /// stops when it comes back to the starting control, which is then returned. It stops with
        /// null if the parent has no controls to wrap to. A null input returns null; a control with
        /// no Parent throws NullReferenceException.
        /// </summary>
        internal static System.Windows.Forms.Control GetPreviousSelectableControl(System.Windows.Forms.Control control) {
            if (control != null) {
                // The UIPermission for all windows is asserted so that the window calls below do
                // not need the same permission from callers further up the stack. RevertAssert in
                // finally ends the assertion even when a call throws.
                System.Security.Permissions.UIPermission permission = new System.Security.Permissions.UIPermission(
                    System.Security.Permissions.UIPermissionWindow.AllWindows);
                permission.Assert();
                try {
                    System.Windows.Forms.Control previous = control.Parent.GetNextControl(control, false);
                    while (previous != control) {
                        if (previous == null) {
                            // Running past the first control in tab order wraps round to the last
                            // one, which gives a circular search.
                            previous = control.Parent.GetNextControl(null, false);
                            if (previous == null) {
                                break;
                            }
                        }

                        if (previous.CanSelect) {
                            break;
                        }
                        // After the first step, the next control is asked of the current
                        // candidate's own Parent and not of the original control's parent.
                        previous = previous.Parent.GetNextControl(previous, false);
                    }

                    return previous;
                }
                finally {
                    System.Security.CodeAccessPermission.RevertAssert();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns control.Parent inside the same assert-and-revert pattern. A null control throws
        /// NullReferenceException.
        /// </summary>
        internal static System.Windows.Forms.Control GetParent(System.Windows.Forms.Control control) {
            System.Security.Permissions.UIPermission permission = new System.Security.Permissions.UIPermission(
                System.Security.Permissions.UIPermissionWindow.AllWindows);
            permission.Assert();
            try {
                return control.Parent;
            }
            finally {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Every comparison below that uses a culture takes it from Application.CurrentCulture,
        /// through this method or directly.
        /// </summary>
        internal static System.Globalization.CultureInfo GetCurrentCulture() { return System.Windows.Forms.Application.CurrentCulture; }

        /// <summary>
        /// The constructor is private and every member is static, so the class is never
        /// instantiated.
        /// </summary>
        private GridUtilities() {}

        /// <summary>
        /// Returns a new bitmap the size of image, filled with backColor and with image drawn over
        /// it, so transparent pixels in the source show backColor. The caller owns the returned
        /// bitmap and the original image is not changed. A null image, or any exception while
        /// drawing, returns null.
        /// </summary>
        internal static System.Drawing.Image FillImageBackground(System.Drawing.Image image, System.Drawing.Color backColor) {
            if (image == null) {
                return null;
            }

            try {
                System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);

                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height);

                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap);
                System.Drawing.Brush brush = new System.Drawing.SolidBrush(backColor);
                graphics.FillRectangle(brush, bounds);
                // Source and destination rectangles are the same and measured in pixels, so the
                // image is drawn 1:1 with no scaling.
                graphics.DrawImage(image, bounds, bounds, System.Drawing.GraphicsUnit.Pixel);
                brush.Dispose();
                graphics.Dispose();

                return bitmap;
            }
            catch {
                return null;
            }
        }

        internal static string ToStringOrEmpty(object value) { return value == null ? string.Empty : value.ToString(); }

        /// <summary>
        /// Converts text into a value of type. Enums are tried first, ignoring case. The main
        /// switch works on the TypeCode: booleans, dates and numbers are parsed with fixed style
        /// sets, and TimeSpan, Guid and types with a TypeConverter are handled under Object. Any
        /// other Object type is returned as the raw string. Failures throw the parser's exception
        /// (FormatException, OverflowException or InvalidCastException), except in the enum attempt
        /// and in the final fallback to text.
        /// </summary>
        internal static object ParseValue(string text, System.Type type, System.Globalization.CultureInfo culture) {
            if (type.IsEnum) {
                try {
                    // If Enum.Parse fails, the empty catch lets control reach the switch. There
                    // GetTypeCode reports the enum's underlying integer type, so the text is
                    // parsed as that integer type and comes back as a plain number, not as an enum
                    // value.
                    return System.Enum.Parse(type, text, true);
                }
                catch {}
            }

            switch (System.Type.GetTypeCode(type)) {
                case System.TypeCode.Boolean: {
                    // Only the words True and False are accepted, in any letter case, compared
                    // under the given culture. "TRUE" gives true; "1" or "yes" reaches the throw.
                    if (string.Compare(text, bool.TrueString, true, culture) == 0) {
                        return true;
                    }

                    if (string.Compare(text, bool.FalseString, true, culture) == 0) {
                        return false;
                    }

                    throw new System.InvalidCastException(); // -> raises exeption.
                }
                // Dates use the date format of Application.CurrentCulture. AllowWhiteSpaces lets
                // the text carry surrounding and inner spaces. NoCurrentDateDefault makes a
                // time-only text such as "10:30" take the minimum date instead of today's date.
                case System.TypeCode.DateTime: { return System.DateTime.Parse(text, System.Windows.Forms.Application.CurrentCulture.DateTimeFormat,
                        (System.Globalization.DateTimeStyles)(System.Globalization.DateTimeStyles.AllowWhiteSpaces |
                                                              System.Globalization.DateTimeStyles.NoCurrentDateDefault)); }
                // Decimal parsing is the most lenient case: it takes currency symbols, thousands
                // separators, a trailing sign and parentheses for negatives. Under en-US
                // formatting, "($1,234.50)" parses to -1234.50.
                case System.TypeCode.Decimal: { return decimal.Parse(text, (System.Globalization.NumberStyles)(
                                                                                System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                                System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                                System.Globalization.NumberStyles.AllowLeadingSign |
                                                                                System.Globalization.NumberStyles.AllowDecimalPoint |
                                                                                System.Globalization.NumberStyles.AllowCurrencySymbol |
                                                                                System.Globalization.NumberStyles.AllowTrailingSign |
                                                                                System.Globalization.NumberStyles.AllowParentheses |
                                                                                System.Globalization.NumberStyles.AllowThousands),
                                                                            System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                // Double and Single accept exponents but no thousands separators or currency
                // symbols. "1.5e3" gives 1500, while "1,000" under en-US throws FormatException.
                case System.TypeCode.Double: { return double.Parse(text, (System.Globalization.NumberStyles)(
                                                                            System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                            System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                            System.Globalization.NumberStyles.AllowLeadingSign |
                                                                            System.Globalization.NumberStyles.AllowDecimalPoint |
                                                                            System.Globalization.NumberStyles.AllowExponent),
                                                                        System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                case System.TypeCode.Single: { return float.Parse(text, (System.Globalization.NumberStyles)(
                                                                           System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                           System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                           System.Globalization.NumberStyles.AllowLeadingSign |
                                                                           System.Globalization.NumberStyles.AllowDecimalPoint |
                                                                           System.Globalization.NumberStyles.AllowExponent),
                                                                       System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                // The integer types accept only surrounding white space and a leading sign.
                // "1,000" or "1.0" throws FormatException, and a value outside the type's range
                // throws OverflowException. For example, "40000" overflows Int16.
                case System.TypeCode.Int16: { return short.Parse(text, (System.Globalization.NumberStyles)(
                                                                          System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                          System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                          System.Globalization.NumberStyles.AllowLeadingSign),
                                                                      System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                case System.TypeCode.Int32: { return int.Parse(text, (System.Globalization.NumberStyles)(
                                                                        System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                        System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                        System.Globalization.NumberStyles.AllowLeadingSign),
                                                                    System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                case System.TypeCode.Int64: { return long.Parse(text, (System.Globalization.NumberStyles)(
                                                                        System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                        System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                        System.Globalization.NumberStyles.AllowLeadingSign),
                                                                    System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                // Unsigned types still accept a sign character, but a negative non-zero value such
                // as "-1" throws OverflowException.
                case System.TypeCode.UInt16: { return ushort.Parse(text, (System.Globalization.NumberStyles)(
                                                                            System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                            System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                            System.Globalization.NumberStyles.AllowLeadingSign),
                                                                        System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                case System.TypeCode.UInt32: { return uint.Parse(text, (System.Globalization.NumberStyles)(
                                                                          System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                          System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                          System.Globalization.NumberStyles.AllowLeadingSign),
                                                                      System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                case System.TypeCode.UInt64: { return ulong.Parse(text, (System.Globalization.NumberStyles)(
                                                                           System.Globalization.NumberStyles.AllowLeadingWhite |
                                                                           System.Globalization.NumberStyles.AllowTrailingWhite |
                                                                           System.Globalization.NumberStyles.AllowLeadingSign),
                                                                       System.Windows.Forms.Application.CurrentCulture.NumberFormat); }
                // Any other TypeCode, such as String, Char, Byte or SByte, goes to
                // Convert.ChangeType, which uses the current thread culture. This default label
                // sits before the Object case, but case order has no effect in a C# switch.
                default: { return System.Convert.ChangeType(text, type); }
                // Types with no specific TypeCode are tried in turn: TimeSpan, Guid, then the
                // type's declared TypeConverter. If none of these converts the text, the original
                // string is returned unchanged, so the caller can receive a value whose type
                // differs from the one requested.
                case System.TypeCode.Object: {
                    if (type == typeof(System.TimeSpan)) {
                        return System.TimeSpan.Parse(text);
                    }

                    if (type == typeof(System.Guid)) {
                        return new System.Guid(text);
                    }

                    object converted = ConvertWithTypeConverter(text, type);
                    if (converted != null) {
                        return converted;
                    }

                    return text;
                }
            }
        }

        /// <summary>
        /// Converts value with the TypeConverter named by the first TypeConverterAttribute declared
        /// directly on type; inherited attributes are ignored. The converter type is found by name
        /// through Type.GetType and created through its public parameterless constructor. A name
        /// that does not resolve makes CreateInstance throw. The result is null when value is null,
        /// when no attribute is present, or when the converter cannot convert from value's runtime
        /// type. The conversion runs with no context and Application.CurrentCulture.
        /// </summary>
        internal static object ConvertWithTypeConverter(object value, System.Type type) {
            object[] attributes = type.GetCustomAttributes(typeof(System.ComponentModel.TypeConverterAttribute), false);
            if (value != null && attributes.Length > 0) {
                System.ComponentModel.TypeConverterAttribute attribute = (System.ComponentModel.TypeConverterAttribute)attributes[0];
                System.Type converterType = System.Type.GetType(((System.ComponentModel.TypeConverterAttribute)attributes[0]).ConverterTypeName);
                System.ComponentModel.TypeConverter converter = (System.ComponentModel.TypeConverter)System.Activator.CreateInstance(converterType, false);
                if (converter.CanConvertFrom(value.GetType())) {
                    object result = converter.ConvertFrom(null, System.Windows.Forms.Application.CurrentCulture, value);
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Computes one aggregate over rows for a column. Each row is included when filter is null
        /// or filter.a(row) returns true. The row's value comes from column.a(row) when
        /// column.Bound is set, and otherwise from the Value of the column's cell in grid.g(row).
        /// Count needs no column; every other function throws ArgumentNullException when column is
        /// null. Max, Min and ValueCount skip null and DBNull values. Sum, Average and StdDeviation
        /// use only values that IsNumeric accepts, converted to double.
        /// </summary>
        internal static object CalculateAggregate(GridEX grid, GridEXColumn column, AggregateFunction function, GridEXFilterCondition filter, System.Collections.ArrayList rows) {
            if (function == AggregateFunction.None) {
                return null;
            }

            if (column == null && function != AggregateFunction.Count) {
                throw new System.ArgumentNullException();
            }

            object value = null;
            double sum = 0;
            int count = 0;
            switch (function) {
                case AggregateFunction.Count: {
                    if (filter == null) {
                        // With no filter the row count is returned directly, without reading any
                        // values, so rows with null cells are counted too.
                        return rows.Count;
                    }

                    foreach (InternalRow row in rows) {
                        if (filter.a(row)) {
                            count++;
                        }
                    }

                    return count;
                }
                // The first non-null value seeds the maximum. A later value replaces it when
                // column.a(max, value) is negative. If no row has a value, the result is null, and
                // the value keeps its original type rather than being converted to double.
                case AggregateFunction.Max: {
                    object max = null;
                    foreach (InternalRow row in rows) {
                        if (filter == null || filter.a(row)) {
                            if (column.Bound) {
                                value = column.a(row);
                            }
                            else {
                                value = grid.g(row).Cells[column].Value;
                            }

                            if (!GridUtilities.IsNullOrDBNull(value)) {
                                if (max == null) {
                                    max = value;
                                }
                                else if (column.a(max, value) < 0) {
                                    max = value;
                                }
                            }
                        }
                    }

                    return max;
                }
                // This mirrors Max: a later value replaces the minimum when column.a(min, value)
                // is positive. The result is null when every included value is null or DBNull.
                case AggregateFunction.Min: {
                    object min = null;

                    foreach (InternalRow row in rows) {
                        if (filter == null || filter.a(row)) {
                            if (column.Bound) {
                                value = column.a(row);
                            }
                            else {
                                value = grid.g(row).Cells[column].Value;
                            }

                            if (!GridUtilities.IsNullOrDBNull(value)) {
                                if (min == null) {
                                    min = value;
                                }
                                else if (column.a(min, value) > 0) {
                                    min = value;
                                }
                            }
                        }
                    }

                    return min;
                }
                // The mean covers numeric values only. Strings, even "5", are skipped, and
                // booleans count as 1 or 0. For the values 2, 4, null and "x": sum = 6 and count =
                // 2, so the result is 3.0. When no value is numeric it returns null rather than
                // dividing by zero.
                case AggregateFunction.Average: {
                    foreach (InternalRow row in rows) {
                        if (filter == null || filter.a(row)) {
                            if (column.Bound) {
                                value = column.a(row);
                            }
                            else {
                                value = grid.g(row).Cells[column].Value;
                            }

                            if (GridUtilities.IsNumeric(value)) {
                                sum += System.Convert.ToDouble(value);
                                count++;
                            }
                        }
                    }

                    if (count > 0) {
                        return sum / count;
                    }

                    return null;
                }
                // The sum is always returned as a double. It is 0.0 when no included value is
                // numeric, while Average returns null in that case.
                case AggregateFunction.Sum: {
                    foreach (InternalRow row in rows) {
                        if (filter == null || filter.a(row)) {
                            if (column.Bound) {
                                value = column.a(row);
                            }
                            else {
                                value = grid.g(row).Cells[column].Value;
                            }

                            if (GridUtilities.IsNumeric(value)) {
                                sum += System.Convert.ToDouble(value);
                                count++;
                            }
                        }
                    }

                    return sum;
                }
                // Counts every included value that is not null or DBNull, whatever its type,
                // strings included.
                case AggregateFunction.ValueCount: {
                    foreach (InternalRow row in rows) {
                        if (filter == null || filter.a(row)) {
                            if (column.Bound) {
                                value = column.a(row);
                            }
                            else {
                                value = grid.g(row).Cells[column].Value;
                            }

                            if (!GridUtilities.IsNullOrDBNull(value)) {
                                count++;
                            }
                        }
                    }

                    return count;
                }
                // Sample standard deviation, computed in one pass from the sum and the sum of
                // squares: sqrt((n·Σx² − (Σx)²) / (n·(n−1))). For 2, 4, 4, 4, 5, 5, 7 and 9: n =
                // 8, Σx = 40 and Σx² = 232. That gives (1856 − 1600) / 56 = 4.571, so the result
                // is about 2.138. With fewer than two numeric values it returns null.
                case AggregateFunction.StdDeviation: {
                    double sumOfSquares = 0;
                    foreach (InternalRow row in rows) {
                        if (filter == null || filter.a(row)) {
                            if (column.Bound) {
                                value = column.a(row);
                            }
                            else {
                                value = grid.g(row).Cells[column].Value;
                            }

                            if (GridUtilities.IsNumeric(value)) {
                                double number = System.Convert.ToDouble(value);
                                sum += number;
                                sumOfSquares += number * number;
                                count++;
                            }
                        }
                    }

                    if (count > 1) {
                        return System.Math.Sqrt((count * sumOfSquares - sum * sum) / (count * (count - 1)));
                    }

                    return null;
                }
                default: {
                    return null;
                }
            }
        }

        /// <summary>
        /// The image is loaded from a manifest resource in GridEX's assembly. Bitmap(Type, string)
        /// looks the name up within GridEX's namespace.
        /// </summary>
        public static System.Drawing.Image GetResourceImage(string name) { return new System.Drawing.Bitmap(typeof(GridEX), name); }

        /// <summary>
        /// Loads the same kind of resource bitmap, then makes every pixel of transparentColor fully
        /// transparent in the new bitmap.
        /// </summary>
        public static System.Drawing.Image GetTransparentResourceImage(string name, System.Drawing.Color transparentColor) {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(typeof(GridEX), name);
            bitmap.MakeTransparent(transparentColor);
            return bitmap;
        }

        /// <summary>
        /// Reads a cursor from a manifest resource scoped to GridEX's namespace and closes the
        /// resource stream after the Cursor has been built from it.
        /// </summary>
        public static System.Windows.Forms.Cursor GetResourceCursor(string name) {
            System.IO.Stream stream = typeof(GridEX).Assembly.GetManifestResourceStream(typeof(GridEX), name);
            System.Windows.Forms.Cursor cursor = new System.Windows.Forms.Cursor(stream);
            stream.Close();
            stream = null;
            return cursor;
        }

        /// <summary>
        /// Loads an icon resource and returns it converted to a bitmap.
        /// </summary>
        public static System.Drawing.Image GetResourceIconImage(string name) {
            System.Drawing.Icon icon = new System.Drawing.Icon(typeof(GridEX), name);
            return icon.ToBitmap();
        }

        /// <summary>
        /// Filled once, on the first GetCachedCursor call, and then handed to every caller. Callers
        /// share this one instance.
        /// </summary>
        private static System.Windows.Forms.Cursor cachedCursor;

        public static System.DateTime BaseDate;

        public static System.Windows.Forms.Cursor GetCachedCursor() {
            if (cachedCursor == null) {
                // The resource name comes from bk.a, and after this first load it is never looked
                // up again.
                cachedCursor = GetResourceCursor(bk.a("\u001B((5-t9/("));
            }

            return cachedCursor;
        }

        /// <summary>
        /// Weights firstColor by ratio and secondColor by 1 − ratio for each channel, truncating
        /// toward zero. The result is always fully opaque. With ratio 0.25, first (200, 0, 0) and
        /// second (0, 0, 100), the result is R = 50, G = 0, B = 75. A ratio outside 0 to 1 can give
        /// channel values outside 0 to 255, which FromArgb rejects with an ArgumentException.
        /// </summary>
        public static System.Drawing.Color BlendColors(System.Drawing.Color firstColor, System.Drawing.Color secondColor, float ratio) {
            int red = (int)((firstColor.R * ratio) + secondColor.R * (1 - ratio));
            int green = (int)((firstColor.G * ratio) + secondColor.G * (1 - ratio));
            int blue = (int)((firstColor.B * ratio) + secondColor.B * (1 - ratio));
            return System.Drawing.Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Re-expresses a mouse event from source's client coordinates in target's client
        /// coordinates, going through screen coordinates. Button, clicks and wheel delta are
        /// copied. Example: source at screen (100, 100), target at (150, 120), point (10, 10) →
        /// screen (110, 110) → target (-40, -10).
        /// </summary>
        public static System.Windows.Forms.MouseEventArgs TranslateMouseEventArgs(System.Windows.Forms.Control source, System.Windows.Forms.Control target,
            System.Windows.Forms.MouseEventArgs args) {
            System.Drawing.Point point = new System.Drawing.Point(args.X, args.Y);
            point = source.PointToScreen(point);
            point = target.PointToClient(point);
            return new System.Windows.Forms.MouseEventArgs(args.Button, args.Clicks, point.X, point.Y, args.Delta);
        }

        /// <summary>
        /// Reads a named entry from serialized data. A missing entry, or a failed conversion to
        /// type, returns defaultValue instead of throwing, so older or partial data can still be
        /// loaded.
        /// </summary>
        public static object GetSerializedValue(System.Runtime.Serialization.SerializationInfo info, string name, System.Type type, object defaultValue) {
            try {
                return info.GetValue(name, type);
            }
            catch {
                return defaultValue;
            }
        }

        /// <summary>
        /// Maps internal row kinds to public ones. Any internal kind not listed here, including
        /// plain records, maps to RowType.Record.
        /// </summary>
        public static RowType ToRowType(InternalRowType rowType) {
            switch (rowType) {
                case InternalRowType.GroupTotalRow: {
                    return RowType.GroupFooter;
                }
                case InternalRowType.GroupHeaderRow: {
                    return RowType.GroupHeader;
                }
                case InternalRowType.NewRecord: {
                    return RowType.NewRecord;
                }
                case InternalRowType.TotalRow: {
                    return RowType.TotalRow;
                }
                case InternalRowType.FilterRow: {
                    return RowType.FilterRow;
                }
                default: {
                    return RowType.Record;
                }
            }
        }

        /// <summary>
        /// Treats both a null reference and DBNull as having no value. Aggregates and comparisons
        /// use this to skip empty cells.
        /// </summary>
        public static bool IsNullOrDBNull(object value) {
            if (value == null) {
                return true;
            }

            return System.Convert.IsDBNull(value);
        }

        public static bool IsNumeric(object value) {
            try {
                if (value == null) {
                    return false;
                }

                if (value == System.DBNull.Value) {
                    return false;
                }

                if (value is string) {
                    return false;
                }

                System.Convert.ToDouble(value);
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Builds a solid brush according to alphaMode. Empty is treated as Opaque. Opaque keeps
        /// color as given, including its own alpha channel. UseAlpha replaces the alpha with alpha,
        /// where -1 means 255. Transparent gives null. The result is also null when color itself is
        /// Color.Empty. The caller owns and disposes any brush returned, and an alpha outside 0 to
        /// 255 throws in FromArgb.
        /// </summary>
        public static System.Drawing.Brush CreateBrush(System.Drawing.Color color, int alpha, AlphaMode alphaMode) {
            System.Drawing.Color brushColor = color;

            if (alphaMode == AlphaMode.Empty) {
                alphaMode = AlphaMode.Opaque;
            }

            switch (alphaMode) {
                case AlphaMode.Transparent: {
                    brushColor = System.Drawing.Color.Empty;
                    break;
                }
                case AlphaMode.UseAlpha: {
                    if (alpha == -1) {
                        alpha = 255;
                    }

                    brushColor = System.Drawing.Color.FromArgb(alpha, color);
                    break;
                }
            }

            if (!brushColor.IsEmpty) {
                return new System.Drawing.SolidBrush(brushColor);
            }

            return null;
        }

        /// <summary>
        /// Builds a brush filling bounds from firstColor to secondColor, with the same alphaMode
        /// rules as CreateBrush, but Transparent returns null straight away. The angles are 0 (left
        /// to right), 90 (top to bottom), 45 (diagonal) and 225 (diagonal, reversed). Any other
        /// gradient mode gives a solid brush of firstColor. LinearGradientBrush throws when bounds
        /// has zero width or height.
        /// </summary>
        public static System.Drawing.Brush CreateGradientBrush(System.Drawing.Color firstColor, System.Drawing.Color secondColor, System.Drawing.Rectangle bounds,
            BackgroundGradientMode gradientMode, int alpha, AlphaMode alphaMode) {
            if (alphaMode == AlphaMode.Empty) {
                alphaMode = AlphaMode.Opaque;
            }

            switch (alphaMode) {
                case AlphaMode.Transparent: {
                    return null;
                }
                case AlphaMode.UseAlpha: {
                    if (alpha == -1) {
                        alpha = 255;
                    }

                    firstColor = System.Drawing.Color.FromArgb(alpha, firstColor);
                    secondColor = System.Drawing.Color.FromArgb(alpha, secondColor);
                    break;
                }
            }

            switch (gradientMode) {
                case BackgroundGradientMode.Horizontal: {
                    return new System.Drawing.Drawing2D.LinearGradientBrush(bounds, firstColor, secondColor, 0f);
                }
                case BackgroundGradientMode.Vertical: {
                    return new System.Drawing.Drawing2D.LinearGradientBrush(bounds, firstColor, secondColor, 90);
                }
                case BackgroundGradientMode.Diagonal: {
                    return new System.Drawing.Drawing2D.LinearGradientBrush(bounds, firstColor, secondColor, 45);
                }
                case BackgroundGradientMode.DiagonalBackwards: {
                    return new System.Drawing.Drawing2D.LinearGradientBrush(bounds, firstColor, secondColor, 225);
                }
                default: {
                    return new System.Drawing.SolidBrush(firstColor);
                }
            }
        }

        /// <summary>
        /// Paints image into bounds by drawMode: stretched to fill, tiled, or centred at its
        /// natural size. The alpha arguments do not change the drawing. A null image draws nothing,
        /// and a draw mode not listed also draws nothing.
        /// </summary>
        public static void DrawBackgroundImage(System.Drawing.Graphics graphics, System.Drawing.Image image, BackgroundImageDrawMode drawMode, System.Drawing.Rectangle bounds,
            System.Drawing.Rectangle clipBounds, int alpha, AlphaMode alphaMode) {
            if (image == null) {
                return;
            }

            switch (drawMode) {
                case BackgroundImageDrawMode.Stretch: {
                    graphics.DrawImage(image, bounds, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), System.Drawing.GraphicsUnit.Pixel);
                    break;
                }
                case BackgroundImageDrawMode.Empty:
                // Empty is drawn as Tile. A TextureBrush tiles from the graphics origin, so the
                // tiles line up with the device surface and not with the corner of bounds.
                case BackgroundImageDrawMode.Tile: {
                    System.Drawing.Brush brush = new System.Drawing.TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile);
                    graphics.FillRectangle(brush, bounds);
                    brush.Dispose();
                    break;
                }
                // The clip is set to bounds so that an image larger than bounds is cut off instead
                // of spilling over. For bounds (10, 10, 100, 50) and a 40×20 image: x = 10 + 30 =
                // 40 and y = 10 + 15 = 25. A larger image gets a negative offset and is clipped on
                // both sides. The previous clip is put back afterwards.
                case BackgroundImageDrawMode.Center: {
                    System.Drawing.Region clip = new System.Drawing.Region(bounds);
                    System.Drawing.Region oldClip = graphics.Clip;
                    graphics.Clip = clip;
                    int x = bounds.X + (bounds.Width - image.Width) / 2;
                    int y = bounds.Y + (bounds.Height - image.Height) / 2;
                    graphics.DrawImage(image, new System.Drawing.Rectangle(x, y, image.Width, image.Height),
                        new System.Drawing.Rectangle(0, 0, image.Width, image.Height), System.Drawing.GraphicsUnit.Pixel);
                    graphics.Clip = oldClip;
                    clip.Dispose();
                    break;
                }
            }
        }

        /// <summary>
        /// Sets or releases mouse capture under the same UIPermission assert-and-revert pattern as
        /// the other window helpers.
        /// </summary>
        internal static void SetCapture(System.Windows.Forms.Control control, bool capture) {
            System.Security.Permissions.UIPermission permission = new System.Security.Permissions.UIPermission(
                System.Security.Permissions.UIPermissionWindow.AllWindows);
            permission.Assert();
            try {
                control.Capture = capture;
            }
            finally {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Calls Focus inside the same assert-and-revert pattern.
        /// </summary>
        internal static void FocusControl(System.Windows.Forms.Control control) {
            System.Security.Permissions.UIPermission permission = new System.Security.Permissions.UIPermission(
                System.Security.Permissions.UIPermissionWindow.AllWindows);
            permission.Assert();
            try {
                control.Focus();
            }
            finally {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Returns the x position for an image and, through the ref textBounds, changes the text
        /// area so that the text can be drawn next to the image. Near, Center and Far place the
        /// image without changing textBounds, so the text may overlap the image. For the default
        /// case (image before the text), with textBounds (0, 0, 100, 20) and a 16-pixel image in
        /// left-to-right layout: the result is 0, and the text area becomes X = 18, Width = 82. In
        /// right-to-left layout the text is narrowed to 82 and the image goes at 84.
        /// </summary>
        public static int GetImageX(System.Drawing.Graphics graphics, System.Drawing.Size imageSize, ref System.Drawing.Rectangle textBounds,
            ImageHorizontalAlignment alignment, string text, System.Drawing.StringFormat format, System.Drawing.Font font, bool rightToLeft) {
            // Long text is cut first, so that the measuring in the AfterText case works on at most
            // 32767 characters.
            if (!IsWithinMaxLength(text)) {
                text = TruncateToMaxLength(text);
            }

            switch (alignment) {
                case ImageHorizontalAlignment.Near: {
                    if (rightToLeft) {
                        return textBounds.Right - imageSize.Width;
                    }
                    else {
                        return textBounds.Left;
                    }
                }
                case ImageHorizontalAlignment.Center: {
                    return textBounds.Left + (textBounds.Width - imageSize.Width) / 2;
                }
                case ImageHorizontalAlignment.Far: {
                    if (rightToLeft) {
                        return textBounds.Left;
                    }
                    else {
                        return textBounds.Right - imageSize.Width;
                    }
                }
                case ImageHorizontalAlignment.AfterText: {
                    // With NoWrap set, the text is measured unwrapped (width 0 means no limit),
                    // and the text area is narrowed to that width plus 2. In left-to-right layout
                    // the image is placed right after the text: text measuring 40.6 wide from X =
                    // 0 gives textWidth = 42 and an image x of 42. In right-to-left layout the
                    // narrowed area is moved to the right edge of the original area.
                    if ((format.FormatFlags & System.Drawing.StringFormatFlags.NoWrap) != 0) {
                        System.Drawing.SizeF textSize = graphics.MeasureString(text, font, 0, format);
                        int textWidth = (int)textSize.Width + 2;
                        if (rightToLeft) {
                            textBounds.X = textBounds.Right - textWidth;
                            textBounds.Width = textWidth;
                            return textBounds.Right - imageSize.Width;
                        }
                        else {
                            textBounds.Width = textWidth;
                            return textBounds.Right;
                        }
                    }
                    else {
                        // For wrapping text the text area gives up the image width plus a 2-pixel
                        // gap on the trailing side. For a 100-wide area and a 16-pixel image in
                        // left-to-right layout, the text keeps 82 pixels and the image goes at 84.
                        if (rightToLeft) {
                            textBounds.X = textBounds.X + imageSize.Width + 2;
                            textBounds.Width = textBounds.Width - (imageSize.Width + 2);
                            return textBounds.X;
                        }
                        else {
                            textBounds.Width = textBounds.Width - (imageSize.Width + 2);
                            return textBounds.Right + 2;
                        }
                    }
                }
                default: {
                    if (rightToLeft) {
                        textBounds.Width = textBounds.Width - (imageSize.Width + 2);
                        return textBounds.Right + 2;
                    }
                    else {
                        int left = textBounds.X;
                        textBounds.X = textBounds.X + imageSize.Width + 2;
                        textBounds.Width = textBounds.Width - (imageSize.Width + 2);
                        return left;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the y position for the image and may change textBounds by ref, as GetImageX
        /// does. Near and Far align the image to the top or bottom of the text area. The default
        /// case centres it: a height of 30 and a 16-pixel image give Top + 7. TopOfText puts the
        /// image at the top and pushes the text down by the image height plus 2.
        /// </summary>
        public static int GetImageY(System.Drawing.Graphics graphics, System.Drawing.Size imageSize, ref System.Drawing.Rectangle textBounds, ImageVerticalAlignment alignment, string text,
            System.Drawing.StringFormat format, System.Drawing.Font font, bool rightToLeft) {
            if (!IsWithinMaxLength(text)) {
                text = TruncateToMaxLength(text);
            }

            switch (alignment) {
                case ImageVerticalAlignment.BottomOfText: {
                    // BottomOfText measures the text wrapped to the current width of textBounds,
                    // shrinks the height to that measured height, and places the image just below
                    // it.
                    System.Drawing.SizeF textSize = graphics.MeasureString(text, font, textBounds.Width, format);
                    int textHeight = (int)(textSize.Height);
                    textBounds.Height = textHeight;
                    return textBounds.Bottom;
                }
                case ImageVerticalAlignment.Near: {
                    return textBounds.Top;
                }
                case ImageVerticalAlignment.Far: {
                    return textBounds.Bottom - imageSize.Height;
                }
                case ImageVerticalAlignment.TopOfText: {
                    int top = textBounds.Top;
                    textBounds.Y += imageSize.Height + 2;
                    textBounds.Height -= imageSize.Height + 2;
                    return top;
                }
                default: {
                    return textBounds.Top + (textBounds.Height - imageSize.Height) / 2;
                }
            }
        }

        /// <summary>
        /// Draws an optional image and a string inside bounds, clipped to bounds. The StringFormat
        /// passed in is changed and stays changed after the call: hotkey prefixes are turned off
        /// and, for right-to-left layout, DirectionRightToLeft is added. Empty bounds draw nothing.
        /// A null text is treated as empty. A null brush or empty text draws only the image.
        /// </summary>
        public static void DrawImageAndText(System.Drawing.Graphics graphics, System.Drawing.Brush brush, string text, System.Drawing.Image image, System.Drawing.Rectangle bounds,
            ImageHorizontalAlignment horizontalAlignment, ImageVerticalAlignment verticalAlignment, System.Drawing.StringFormat format, System.Drawing.Font font,
            bool rightToLeft, int imageIndex, System.Windows.Forms.ImageList imageList, bool useImageList) {
            if (text == null) {
                text = string.Empty;
            }

            if (format != null) {
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                if (rightToLeft) {
                    format.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
                }
            }

            if (!bounds.IsEmpty) {
                // With useImageList set, an image from the list is used only when no explicit
                // image was given and imageIndex is within range. Without the flag, a valid list
                // entry is still drawn later through ImageList.Draw, at the list's ImageSize.
                if (useImageList && image == null && imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count) {
                    image = imageList.Images[imageIndex];
                }

                if (!IsWithinMaxLength(text)) {
                    text = TruncateToMaxLength(text);
                }

                if (image != null || (imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)) {
                    // The clip keeps both the image and the text inside bounds. The old clip is
                    // restored and the temporary region is disposed after drawing.
                    System.Drawing.Region clip = new System.Drawing.Region(bounds);
                    System.Drawing.Region oldClip = graphics.Clip;
                    graphics.Clip = clip;

                    System.Drawing.Point location = bounds.Location;
                    System.Drawing.Size imageSize = System.Drawing.Size.Empty;
                    if (image != null) {
                        imageSize = image.Size;
                    }
                    else {
                        if (imageList != null) {
                            imageSize = imageList.ImageSize;
                        }
                    }

                    // X must be worked out before Y. Both calls change the same bounds, so Y sees
                    // the text area already narrowed by X; for example, BottomOfText then measures
                    // the text at the reduced width.
                    location.X = GetImageX(graphics, imageSize, ref bounds, horizontalAlignment, text, format, font, rightToLeft);
                    location.Y = GetImageY(graphics, imageSize, ref bounds, verticalAlignment, text, format, font, rightToLeft);

                    if (image != null) {
                        graphics.DrawImage(image, location.X, location.Y, image.Width, image.Height);
                    }
                    else {
                        if (imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count) {
                            imageList.Draw(graphics, location.X, location.Y, imageIndex);
                        }
                    }

                    if (text != "" && brush != null) {
                        graphics.DrawString(text, font, brush, bounds, format);
                    }

                    graphics.Clip = oldClip;
                    clip.Dispose();
                    clip = null;
                }
                else {
                    // With no image the string is drawn straight into bounds, so no clip region is
                    // needed.
                    if (brush != null && text != "") {
                        graphics.DrawString(text, font, brush, bounds, format);
                    }
                }
            }
        }

        /// <summary>
        /// Estimates the size needed to show text and image together. The text is measured wrapped
        /// to bounds.Width when column is null or column.WordWrap is set, and unwrapped otherwise.
        /// The image width plus a 2-pixel gap is added only for alignments that put the image
        /// beside the text; the image height is not added. Padding of 4 × 2 is then added. Example:
        /// text 50×15 with a 16-wide image and BeforeText gives (50 + 18 + 4, 15 + 2) = (72, 17).
        /// Empty bounds give (4, 2).
        /// </summary>
        public static System.Drawing.Size MeasureImageAndText(System.Drawing.Graphics graphics, GridEXColumn column, string text, System.Drawing.Image image,
            System.Drawing.Rectangle bounds, ImageHorizontalAlignment horizontalAlignment, ImageVerticalAlignment verticalAlignment, System.Drawing.StringFormat format,
            System.Drawing.Font font, bool rightToLeft) {
            if (!IsWithinMaxLength(text)) {
                text = TruncateToMaxLength(text);
            }

            System.Drawing.Size size = System.Drawing.Size.Empty;
            if (!bounds.IsEmpty) {
                if (image != null) {
                    if (text != "") {
                        if (column == null || column.WordWrap) {
                            size = graphics.MeasureString(text, font, bounds.Width, format).ToSize();
                        }
                        else { 
                            size = graphics.MeasureString(text, font, 0, format).ToSize();
                        }
                    }

                    switch (horizontalAlignment) {
                        case ImageHorizontalAlignment.Empty:
                        case ImageHorizontalAlignment.BeforeText:
                        case ImageHorizontalAlignment.AfterText: {
                            size.Width += image.Width + 2;
                            break;
                        }
                    }
                }
                else {
                    if (text != "") {
                        if (column == null || column.WordWrap) {
                            size = graphics.MeasureString(text, font, bounds.Width, format).ToSize();
                        }
                        else {
                            size = graphics.MeasureString(text, font, 0, format).ToSize();
                        }
                    }
                }
            }

            size.Width += 4;
            size.Height += 2;
            return size;
        }

        /// <summary>
        /// Builds a 1-pixel pen that alternates foreColor and backColor in a 50% hatch pattern. The
        /// caller owns the pen and disposes it.
        /// </summary>
        public static System.Drawing.Pen CreateHatchPen(System.Drawing.Color foreColor, System.Drawing.Color backColor) {
            System.Drawing.Brush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, foreColor, backColor);
            System.Drawing.Pen pen = new System.Drawing.Pen(brush, 1);
            brush.Dispose();
            brush = null;
            return pen;
        }

        /// <summary>
        /// Three-way comparison used for sorting and matching. When comparer is given, the result
        /// comes from it alone and DBNull is not turned into null. Otherwise DBNull counts as null
        /// and nulls sort first: (null, x) = −1, (x, null) = 1 and (null, null) = 0. Two strings
        /// are compared with the current culture, honouring ignoreCase. Two values of the same
        /// IComparable type use CompareTo. Values of different types give 1 in either order, so
        /// both (1, 1.0) and (1.0, 1) give 1. Any exception also gives 1.
        /// </summary>
        internal static int CompareValues(object firstValue, object secondValue, System.Collections.IComparer comparer, bool ignoreCase) {
            int result = 0;

            try {
                if (comparer == null) {
                    if (firstValue == System.DBNull.Value) {
                        firstValue = null;
                    }

                    if (secondValue == System.DBNull.Value) {
                        secondValue = null;
                    }

                    if ((firstValue is string) && (secondValue is string)) {
                        result = string.Compare((string)firstValue, (string)secondValue, ignoreCase, GetCurrentCulture());
                    }
                    else if (firstValue != null) {
                        if (secondValue != null) {
                            if (firstValue is System.IComparable) {
                                if (secondValue.GetType() == firstValue.GetType()) {
                                    result = ((System.IComparable)firstValue).CompareTo(secondValue);
                                }
                                else {
                                    result = 1;
                                }
                            }
                            else if (firstValue == secondValue) {
                                result = 0;
                            }
                            else {
                                result = 1;
                            }
                        }
                        else {
                            result = 1;
                        }
                    }
                    else if (secondValue != null) {
                        result = -1;
                    }
                }
                else {
                    result = comparer.Compare(firstValue, secondValue);
                }
            }
            catch {
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// Behaves like CompareValues, except that when the types differ the second value is first
        /// converted to the first value's type with Convert.ChangeType. Examples: int 5 against
        /// double 5.0 converts 5.0 to 5 and gives 0. Int 3 against double 2.6 rounds 2.6 to 3 and
        /// also gives 0. Int 3 against "x" fails to convert and gives 1.
        /// </summary>
        internal static int CompareValuesWithConversion(object firstValue, object secondValue, System.Collections.IComparer comparer, bool ignoreCase) {
            int result = 0;

            try {
                if (comparer == null) {
                    if (firstValue == System.DBNull.Value) {
                        firstValue = null;
                    }

                    if (secondValue == System.DBNull.Value) {
                        secondValue = null;
                    }

                    if ((firstValue is string) && (secondValue is string)) {
                        result = string.Compare((string)firstValue, (string)secondValue, ignoreCase, GetCurrentCulture());
                    }
                    else if (firstValue != null) {
                        if (secondValue != null) {
                            if (firstValue is System.IComparable) {
                                if (secondValue.GetType() == firstValue.GetType()) {
                                    result = ((System.IComparable)firstValue).CompareTo(secondValue);
                                }
                                else {
                                    try {
                                        object converted = System.Convert.ChangeType(secondValue, firstValue.GetType());
                                        result = ((System.IComparable)firstValue).CompareTo(converted);
                                    }
                                    catch {
                                        result = 1;
                                    }
                                }
                            }
                            else if (firstValue == secondValue) {
                                result = 0;
                            }
                            else {
                                result = 1;
                            }
                        }
                        else {
                            result = 1;
                        }
                    }
                    else if (secondValue != null) {
                        result = -1;
                    }
                }
                else {
                    result = comparer.Compare(firstValue, secondValue);
                }
            }
            catch {
                result = 1;
            }

            return result;
        }

        /// <summary>
        /// Substring test, which fails whenever either argument is not a string, null included.
        /// ignoreCase works by uppercasing both with the current culture. IndexOf is
        /// culture-sensitive, and an empty searchText is found at index 0, so it returns true.
        /// </summary>
        public static bool ContainsText(object text, object searchText, bool ignoreCase) {
            if (!(text is string) || !(searchText is string)) {
                return false;
            }

            if (ignoreCase) {
                text = ((string)text).ToUpper();
                searchText = ((string)searchText).ToUpper();
            }

            int index = ((string)text).IndexOf((string)searchText);
            if (index > -1) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Suffix test with the same type and case rules as ContainsText. EndsWith is
        /// culture-sensitive, and an empty searchText always matches.
        /// </summary>
        public static bool EndsWithText(object text, object searchText, bool ignoreCase) {
            if (!(text is string) || !(searchText is string)) {
                return false;
            }

            if (ignoreCase) {
                text = ((string)text).ToUpper();
                searchText = ((string)searchText).ToUpper();
            }

            return ((string)text).EndsWith((string)searchText);
        }

        /// <summary>
        /// Prefix test with the same rules. An empty searchText always matches, and any non-string
        /// argument gives false.
        /// </summary>
        public static bool StartsWithText(object text, object searchText, bool ignoreCase) {
            if (!(text is string) || !(searchText is string)) {
                return false;
            }

            if (ignoreCase) {
                text = ((string)text).ToUpper();
                searchText = ((string)searchText).ToUpper();
            }

            return ((string)text).StartsWith((string)searchText);
        }

        /// <summary>
        /// Horizontal mapping: Center and Far are mapped directly, and every other value falls back
        /// to Near.
        /// </summary>
        public static System.Drawing.StringAlignment ToStringAlignment(TextAlignment alignment) {
            switch (alignment) {
                case TextAlignment.Center: {
                    return System.Drawing.StringAlignment.Center;
                }
                case TextAlignment.Far: {
                    return System.Drawing.StringAlignment.Far;
                }
                default: {
                    return System.Drawing.StringAlignment.Near;
                }
            }
        }

        /// <summary>
        /// Vertical mapping: Near and Far are mapped directly, and every other value, including an
        /// unset one, is centred.
        /// </summary>
        public static System.Drawing.StringAlignment ToLineAlignment(TextAlignment alignment) {
            switch (alignment) {
                case TextAlignment.Near: {
                    return System.Drawing.StringAlignment.Near;
                }
                case TextAlignment.Far: {
                    return System.Drawing.StringAlignment.Far;
                }
                default: {
                    return System.Drawing.StringAlignment.Center;
                }
            }
        }

        /// <summary>
        /// Builds a single-line format: NoWrap stops wrapping, LineLimit shows only whole lines,
        /// and overflow is trimmed with an ellipsis. With no style the text is near-aligned and
        /// vertically centred. The caller owns the StringFormat and disposes it.
        /// </summary>
        public static System.Drawing.StringFormat CreateStringFormat(GridEXFormatStyle style) {
            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
            if (style != null) {
                format.Alignment = GridUtilities.ToStringAlignment(style.TextAlignment);
            }
            else {
                format.Alignment = System.Drawing.StringAlignment.Near;
            }

            format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
            if (style != null) {
                format.LineAlignment = GridUtilities.ToLineAlignment(style.LineAlignment);
            }
            else {
                format.LineAlignment = System.Drawing.StringAlignment.Center;
            }

            format.FormatFlags =
                System.Drawing.StringFormatFlags.NoWrap | System.Drawing.StringFormatFlags.LineLimit | System.Drawing.StringFormatFlags.FitBlackBox;
            return format;
        }

        /// <summary>
        /// Draws a 1-pixel outline along the inside edges of bounds; Right − 1 and Bottom − 1 are
        /// used because Right and Bottom lie just outside the rectangle. Returns the interior: (0,
        /// 0, 10, 10) becomes (1, 1, 8, 8).
        /// </summary>
        public static System.Drawing.Rectangle DrawFlatBorder(System.Drawing.Graphics graphics, System.Drawing.Pen pen, System.Drawing.Rectangle bounds) {
            graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top);
            graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
            graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            bounds.Inflate(-1, -1);
            return bounds;
        }

        /// <summary>
        /// Draws only the edges named in flags and returns the rectangle left inside them. In
        /// right-to-left layout, Left and Right are drawn on the opposite sides. Example: bounds
        /// (0, 0, 20, 10) with Top | Left gives (1, 1, 19, 9) in left-to-right layout. In
        /// right-to-left layout the line is drawn at x = 19 and the result is (0, 1, 19, 9).
        /// </summary>
        internal static System.Drawing.Rectangle DrawBorders(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, BorderFlags flags, System.Drawing.Pen pen,
            bool rightToLeft) {
            int left = bounds.Left;
            int top = bounds.Top;
            int width = bounds.Width;
            int height = bounds.Height;

            if ((flags & BorderFlags.Top) != 0) {
                graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
                top++;
                height--;
            }

            if ((flags & BorderFlags.Bottom) != 0) {
                graphics.DrawLine(pen, bounds.Right - 1, bounds.Bottom - 1, bounds.Left, bounds.Bottom - 1);
                height--;
            }

            if (rightToLeft) {
                if ((flags & BorderFlags.Left) != 0) {
                    graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
                    width--;
                }

                if ((flags & BorderFlags.Right) != 0) {
                    graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
                    left++;
                    width--;
                }
            }
            else {
                if ((flags & BorderFlags.Left) != 0) {
                    graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
                    left++;
                    width--;
                }

                if ((flags & BorderFlags.Right) != 0) {
                    graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
                    width--;
                }
            }

            return new System.Drawing.Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Draws a flat or 3D border with pens taken from style and returns the interior. A null
        /// style or None returns bounds unchanged, and Flat goes to DrawFlatBorder. The 3D styles
        /// draw the top and left edges with one pen and the bottom and right edges with another.
        /// Raised and Sunken add a second, inner ring and so use 2 pixels, while the Light3D styles
        /// use 1. Sunken (0, 0, 50, 20) returns (2, 2, 46, 16).
        /// </summary>
        public static System.Drawing.Rectangle DrawBorder(System.Drawing.Graphics graphics, ControlStyle style, System.Drawing.Rectangle bounds, BorderStyle borderStyle) {
            if (style == null || borderStyle == BorderStyle.None) {
                return bounds;
            }

            System.Drawing.Pen pen = null;
            if (borderStyle == BorderStyle.Flat) {
                return DrawFlatBorder(graphics, style.GetBorderPen(), bounds);
            }

            switch (borderStyle) {
                case BorderStyle.RaisedLight3D:
                case BorderStyle.Raised: {
                    pen = style.d();
                    break;
                }
                case BorderStyle.SunkenLight3D:
                case BorderStyle.Sunken: {
                    pen = style.e();
                    break;
                }
            }

            graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top);
            graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
            switch (borderStyle) {
                case BorderStyle.Raised: {
                    pen = style.f();
                    break;
                }
                case BorderStyle.RaisedLight3D: {
                    pen = style.e();
                    break;
                }
                case BorderStyle.SunkenLight3D:
                case BorderStyle.Sunken: {
                    pen = style.d();
                    break;
                }
            }

            graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            // Only Raised and Sunken reach this block: they move in one pixel and draw the inner
            // ring with a different pair of pens from the outer ring.
            if (borderStyle == BorderStyle.Raised || borderStyle == BorderStyle.Sunken) {
                bounds.Inflate(-1, -1);

                if (borderStyle == BorderStyle.Raised) {
                    pen = style.c();
                }
                else {
                    pen = style.f();
                }

                graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top);
                graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);

                if (borderStyle == BorderStyle.Raised) {
                    pen = style.e();
                }
                else {
                    pen = style.c();
                }

                graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                graphics.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            }

            if (borderStyle != BorderStyle.None) {
                bounds.Inflate(-1, -1);
            }

            return bounds;
        }

        /// <summary>
        /// Draws a solid triangle as a stack of horizontal lines, bounds.Width / 3 rows in all,
        /// each row 2 pixels wider than the one before. Direction −1 starts at two-thirds of the
        /// height and grows upward, so the narrow point is at the bottom. Any other direction
        /// starts at one-third of the height and grows downward. Example: bounds (0, 0, 14, 12)
        /// shrinks horizontally to X = 1, Width = 12, and middle goes from 6 to 5. For direction −1
        /// that gives 4 rows from y = 7 up to y = 4, the first covering x = 6 to 7.
        /// </summary>
        public static void DrawArrow(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, System.Drawing.Pen pen, int direction) {
            bounds.Inflate(-1, 0);
            System.Drawing.Pen arrowPen = pen;
            int middle = bounds.Width / 2;
            // An even half-width is reduced by one so that the 2-pixel-wide starting row sits on a
            // fixed, odd offset.
            if (middle % 2 == 0) {
                middle--;
            }

            if (direction == -1) {
                System.Drawing.Point start =
                    new System.Drawing.Point(bounds.Left + middle, bounds.Top + 2 * bounds.Height / 3 - 1);
                System.Drawing.Point end = start;
                end.Offset(1, 0);
                for (int line = 0; line < bounds.Width / 3; line++) {
                    graphics.DrawLine(arrowPen, start, end);
                    start.Offset(-1, -1);
                    end.Offset(1, -1);
                }

                return;
            }

            {
                System.Drawing.Point start = new System.Drawing.Point(bounds.Left + middle, bounds.Top + (bounds.Height / 3) + 1);
                System.Drawing.Point end = start;
                end.Offset(1, 0);
                for (int line = bounds.Width / 3; line > 0; line--) {
                    graphics.DrawLine(arrowPen, start, end);
                    start.Offset(-1, 1);
                    end.Offset(1, 1);
                }
            }
        }

        public static int CeilingToInt(float value) {
            return (int)System.Math.Ceiling(value);
        }

        /// <summary>
        /// Returns a pixel height for text. The text is measured at width (or at 1 when width is 0
        /// or less, which breaks it into very narrow lines), rounded up, and clamped to minLines
        /// and maxLines whole lines; 0 turns a limit off. Then 4 pixels of padding are added. Empty
        /// text counts as one line, and a null font returns 0. Example: a line height of 14.3
        /// rounds up to 15; text 20 pixels tall with minLines 2 becomes 30, and the result is 34.
        /// The maximum is applied after the minimum, so it wins when the two conflict.
        /// </summary>
        public static int MeasureTextHeight(System.Drawing.Graphics graphics, System.Drawing.Font font, string text, System.Drawing.StringFormat format, int width, int minLines, int maxLines) {
            if (font == null) {
                return 0;
            }

            int height = 0;
            int lineHeight = CeilingToInt(font.GetHeight(graphics));
            if (text.Length > 0) {
                if (!IsWithinMaxLength(text)) {
                    text = TruncateToMaxLength(text);
                }

                System.Drawing.SizeF textSize;
                if (width > 0) {
                    textSize = graphics.MeasureString(text, font, width, format);
                }
                else {
                    textSize = graphics.MeasureString(text, font, 1, format);
                }

                height = CeilingToInt(textSize.Height);
            }
            else {
                height = lineHeight;
            }

            if (minLines > 0 && height < minLines * lineHeight) {
                height = minLines * lineHeight;
            }

            if (maxLines > 0 && height > maxLines * lineHeight) {
                height = maxLines * lineHeight;
            }

            return height + 4;
        }

        /// <summary>
        /// Orders nulls first. Two DateTime values are compared normally. Any other pair, including
        /// DBNull or mixed types, counts as equal and gives 0.
        /// </summary>
        public static int CompareDates(object firstValue, object secondValue) {
            if (firstValue == null) {
                if (secondValue == null) {
                    return 0;
                }
                else {
                    return -1;
                }
            }

            if (secondValue == null) {
                return 1;
            }

            if (firstValue is System.DateTime && secondValue is System.DateTime) {
                return System.DateTime.Compare((System.DateTime)firstValue, (System.DateTime)secondValue);
            }

            return 0;
        }

        public static bool HasStyleData(GridEXFormatStyle style) { return style != null && style.cxh != null; }

        /// <summary>
        /// Builds a text label for a grid part from its runtime type. The type tests run in the
        /// order written, so the first match decides the label, and a type that matches none keeps
        /// the starting fragment. Items in a collection are labelled with their index in brackets,
        /// followed by their Key when the Key is not empty. Sort keys and groups fall back to their
        /// column's index when the column has no key. Every fixed piece of text comes from bk.a.
        /// </summary>
        public static string GetObjectPath(GridEX grid, object component) {
            string path = bk.a("د");

            if (component is GridEXDropDown) {
                GridEXDropDown dropDown = (GridEXDropDown)component;
                if (dropDown.DropDownCollection == null) {
                    path = bk.a("د");
                }
                else {
                    path = bk.a("\u0001") + dropDown.DropDownCollection.IndexOf(dropDown) + bk.a("\u0007");
                    if (dropDown.Key.Length > 0) {
                        path = path + bk.a("zwz}") + dropDown.Key + bk.a("}");
                    }
                }
            }
            else {
                if (component is GridEX) {
                    GridEX gridEX = (GridEX)component;
                    path = bk.a("د");
                    if (gridEX.Site != null)
                    {
                        path = path + bk.a("zr") + gridEX.Site.Name + bk.a("s");
                    }
                }
                else {
                    if (component is GridEXTable) {
                        GridEXTable table = (GridEXTable)component;
                        // The grid's root table gets a fixed label, with its Key appended when
                        // set. Any other table is labelled only by its Key between the fragments
                        // from bk.a.
                        if (table.GridEX != null && table.GridEX.RootTable == table) {
                            path = bk.a("\u000855.\u000E;86?");
                            if (table.Key.Length > 0) {
                                path = path + bk.a("zwz") + table.Key;
                            }
                        }
                        else {
                            path = bk.a("}") + table.Key + bk.a("}");
                        }
                    }
                    else {
                        if (component is GridEXColumnCollection) {
                            path = bk.a("\u001956/74)");
                        }
                        else {
                            if (component is GridEXStoredFilterCollection) {
                                path = bk.a("\t.5(?>\u001C36.?()");
                            }
                            else {
                                if (component is GridEXColumn) {
                                    GridEXColumn column = (GridEXColumn)component;
                                    path = bk.a("\u0001") + column.Index + bk.a("\u0007");
                                    if (column.Key.Length > 0) {
                                        path = path + bk.a("zwz}") + column.Key + bk.a("}");
                                    }
                                }
                                else {
                                    if (component is GridEXGroupHeaderTotalCollection) {
                                        path = bk.a("\u001D(5/*\u0012?;>?(\u000E5.;6)");
                                    }
                                    else {
                                        if (component is GridEXGroupHeaderTotal) {
                                            GridEXGroupHeaderTotal total = (GridEXGroupHeaderTotal)component;
                                            path = bk.a("\u0001") + total.Collection.IndexOf(total) + bk.a("\u0007");
                                            if (total.Key.Length > 0) {
                                                path = path + bk.a("zwz}") + total.Key + bk.a("}");
                                            }
                                        }
                                        else {
                                            if (component is GridEXColumnSetCollection) {
                                                path = bk.a("\u001956/74\t?.)");
                                            }
                                            else {
                                                if (component is GridEXColumnSet) {
                                                    GridEXColumnSet columnSet = (GridEXColumnSet)component;
                                                    path = bk.a("\u0001") + columnSet.Index + bk.a("\u0007");
                                                    if (columnSet.Key.Length > 0) {
                                                        path = path + bk.a("zwz}") + columnSet.Key + bk.a("}");
                                                    }
                                                }
                                                else {
                                                    if (component is GridEXFormatConditionCollection) {
                                                        path = bk.a("\u001C5(7;.\u001954>3.354)");
                                                    }
                                                    else {
                                                        if (component is GridEXFormatCondition) {
                                                            GridEXFormatCondition condition = (GridEXFormatCondition)component;
                                                            path = bk.a("\u0001") + condition.Index + bk.a("\u0007");
                                                            if (condition.Key.Length > 0) {
                                                                path = path + bk.a("zwz}") + condition.Key + bk.a("}");
                                                            }
                                                        }
                                                        else {
                                                            if (component is GridEXSortKeyCollection) {
                                                                path = bk.a("\t5(.\u0011?#)");
                                                            }
                                                            else {
                                                                if (component is GridEXSortKey) {
                                                                    GridEXSortKey sortKey = (GridEXSortKey)component;
                                                                    path = bk.a("\u0001") + sortKey.Index + bk.a("\u0007");
                                                                    if (sortKey.Column != null) {
                                                                        if (sortKey.Column.Key.Length > 0) {
                                                                            path = path + bk.a("zwz}") + sortKey.Column.Key + bk.a("}");
                                                                        }
                                                                        else {
                                                                            // When the column has no key, the path is joined
                                                                            // from the fragments and the boxed column index
                                                                            // through string.Concat(object[]), which calls
                                                                            // ToString on each item.
                                                                            object prefix = path;
                                                                            object[] parts = new[] {
                                                                                prefix,
                                                                                bk.a("zwz\u001956/74\u0001"),
                                                                                sortKey.Column.Index,
                                                                                bk.a("\u0007")
                                                                            };
                                                                            path = string.Concat(parts);
                                                                        }
                                                                    }
                                                                }
                                                                else {
                                                                    if (component is GridEXGroupCollection) {
                                                                        path = bk.a("\u001D(5/*)");
                                                                    }
                                                                    else {
                                                                        if (component is GridEXGroup) {
                                                                            GridEXGroup group = (GridEXGroup)component;
                                                                            path = bk.a("\u0001") + group.Index + bk.a("\u0007");
                                                                            if (group.Column != null) {
                                                                                if (group.Column.Key.Length > 0) {
                                                                                    path = path + bk.a("zwz}") + group.Column.Key + bk.a("}");
                                                                                }
                                                                                else {
                                                                                    object prefix = path;
                                                                                    object[] parts = new[] {
                                                                                        prefix,
                                                                                        bk.a("zwz\u001956/74\u0001"),
                                                                                        group.Column.Index,
                                                                                        bk.a("\u0007")
                                                                                    };
                                                                                    path = string.Concat(parts);
                                                                                }
                                                                            }
                                                                        }
                                                                        else {
                                                                            if (component is GridEXChildTableCollection) {
                                                                                path = bk.a("\u0019236>\u000E;86?)");
                                                                            }
                                                                            else {
                                                                                if (component is GridEXFormatStyleCollection) {
                                                                                    path = bk.a("\u001C5(7;.\t.#6?)");
                                                                                }
                                                                                else {
                                                                                    if (component is GridEXFormatStyle) {
                                                                                        GridEXFormatStyle style = (GridEXFormatStyle)component;
                                                                                        // When style.a() returns the same grid that was
                                                                                        // passed in, the label is the name of the
                                                                                        // PredefinedStyle enum value. When it returns a
                                                                                        // style collection, the label is the style's index
                                                                                        // in that collection.
                                                                                        if (style.a() == grid) {
                                                                                            path = style.PredefinedStyle.ToString();
                                                                                        }
                                                                                        else {
                                                                                            if (style.a() is GridEXFormatStyleCollection) {
                                                                                                path = bk.a("\u0001") + ((GridEXFormatStyleCollection)style.a()).IndexOf(style) + bk.a("\u0007");
                                                                                                if (style.Key.Length > 0) {
                                                                                                    path = path + bk.a("zwz}") + style.Key + bk.a("}");
                                                                                                }
                                                                                                else {
                                                                                                    path = path + bk.a("د");
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                    else {
                                                                                        if (component is GridEXDropDownCollection) {
                                                                                            path = bk.a("\u001E(5*\u001E5-4)");
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Text counts as within the limit when it is null or shorter than 32768 characters.
        /// Callers check this before calling TruncateToMaxLength.
        /// </summary>
        internal static bool IsWithinMaxLength(string text) { return text == null || text.Length < 32768; }

        /// <summary>
        /// Keeps the first 32767 characters; a 40000-character string comes back as 32767
        /// characters. It throws on null or on any shorter text, so it is only called after
        /// IsWithinMaxLength has returned false.
        /// </summary>
        internal static string TruncateToMaxLength(string text) { return text.Substring(0, 32767); }
    
        /// <summary>
        /// The text a column goes by: its caption, else its key.
        /// </summary>
        internal static string GetColumnCaption(GridEX grid, GridEXColumn column) {
            // Caption must not be null. An empty caption falls back to Key, which may itself be
            // empty.
            return column.Caption.Length > 0 ? column.Caption : column.Key;
        }

        /// <summary>
        /// DrawRectangle draws an outline one pixel wider and taller than the size it is given, so
        /// subtracting 1 keeps the outline inside rect. For a 10×5 rect the outline covers x 0 to 9
        /// and y 0 to 4.
        /// </summary>
        internal static void DrawStyledRect(System.Drawing.Graphics graphics, System.Drawing.Pen pen, System.Drawing.Rectangle rect) {
            graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
        }

        /// <summary>
        /// Whether text can be measured as it is (an empty text measures as no line).
        /// </summary>
        internal static bool IsMeasurable(string text) { return text != null && text.Length > 0; }

        /// <summary>
        /// Swaps null or empty text for a single space, so that measuring gives the height of one
        /// line instead of none.
        /// </summary>
        internal static string MakeMeasurable(string text) { return text == null || text.Length == 0 ? " " : text; }

        /// <summary>
        /// Whether text holds no control characters, so it can be shown as it is.
        /// </summary>
        internal static bool IsDisplayableString(string text) {
            // Any control character, including tab, carriage return and line feed, makes the text
            // count as not displayable. Empty text returns true, and a null text throws
            // NullReferenceException.
            foreach (char c in text) {
                if (char.IsControl(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Masks text with one asterisk per character, so "abc" becomes "***" and the length stays
        /// visible. A null text throws.
        /// </summary>
        internal static string PasswordModeString(string text) { return new string('*', text.Length); }

        /// <summary>
        /// The image with maskColor made transparent (the image itself when no colour is given).
        /// </summary>
        internal static System.Drawing.Image SetMaskColor(System.Drawing.Image image, System.Drawing.Color maskColor) {
            if (image == null || maskColor.IsEmpty)
                return image;
            // Bitmap(Image) creates a new bitmap, so the image passed in is not changed, and the
            // caller owns the returned bitmap.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image);
            bitmap.MakeTransparent(maskColor);
            return bitmap;
        }
    }
}
