/*
 * Converts loosely typed table cells to int or float. Numeric text is parsed, other IConvertible
 * values are converted, and anything else gives the caller's default.
 */
using System;
using System.Globalization;

/// <summary>
/// Table values arrive as double, string or null. Null or text that does not parse gives the
/// default. The invariant culture is used throughout.
/// </summary>
public static class ParseUtil
{
    public static int ConvertInt(object value, int defaultValue = 0)
    {
        if (value is string)
        {
            int result;
            // Whole-number text is tried first, so "12" converts exactly without going through
            // double.
            if (int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            double number;
            // Decimal text is then truncated toward zero: "3.7" gives 3 and "-3.7" gives -3.
            if (double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return (int)number;
            return defaultValue;
        }
        // Bool and char are excluded, so true or 'A' gives the default rather than 1 or 65. A
        // double cell such as 2.9 truncates to 2.
        if (value is IConvertible && !(value is bool) && !(value is char))
            return (int)Convert.ToDouble(value, CultureInfo.InvariantCulture);
        return defaultValue;
    }

    public static float ConvertFloat(object value, float defaultValue = 0f)
    {
        if (value is string)
        {
            float result;
            if (float.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }
        if (value is IConvertible && !(value is bool) && !(value is char))
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        return defaultValue;
    }

    public static int ParseInt(string text, int defaultValue)
    {
        // A null text is not a string, so it falls through to the default.
        return ConvertInt(text, defaultValue);
    }
}
