using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace ELMEVEX
{
    /// <summary>
    /// Helpers for plain values: clamping, minimum and maximum, joining and picking strings, and
    /// lenient type conversion.
    /// </summary>
    public static class DataHelper
    {
        #region Ranges

        /// <summary>
        /// Clamps a value to the range from minimum to maximum, both inclusive. The minimum wins
        /// when the range is empty (minimum greater than maximum).
        /// </summary>
        /// <param name="value">The value to clamp.</param>
        /// <param name="minimum">The smallest value returned.</param>
        /// <param name="maximum">The largest value returned.</param>
        public static T ValueToRange<T>(this T value, T minimum, T maximum) where T : IComparable<T>
        {
            if (value.CompareTo(maximum) > 0)
                value = maximum;
            if (value.CompareTo(minimum) < 0)
                value = minimum;
            return value;
        }

        /// <summary>
        /// Returns the smallest of the given values; of equal values the first one is returned.
        /// </summary>
        /// <param name="values">One or more values.</param>
        public static T Min<T>(params T[] values) where T : IComparable<T>
        {
            if (values == null || values.Length == 0)
                throw new ArgumentException("At least one value is required.", nameof(values));

            T result = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i].CompareTo(result) < 0)
                    result = values[i];
            }
            return result;
        }

        /// <summary>
        /// Returns the largest of the given values; of equal values the first one is returned.
        /// </summary>
        /// <param name="values">One or more values.</param>
        public static T Max<T>(params T[] values) where T : IComparable<T>
        {
            if (values == null || values.Length == 0)
                throw new ArgumentException("At least one value is required.", nameof(values));

            T result = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i].CompareTo(result) > 0)
                    result = values[i];
            }
            return result;
        }

        /// <summary>
        /// Rounds a non-negative value up to the nearest multiple of modulo; a multiple is
        /// returned unchanged.
        /// </summary>
        /// <param name="value">The value to round up.</param>
        /// <param name="modulo">The step; must be positive.</param>
        public static long ModuloCeiling(long value, long modulo)
        {
            long remainder = value % modulo;
            return remainder == 0 ? value : value - remainder + modulo;
        }

        #endregion

        #region Strings

        /// <summary>
        /// Joins the values with the separator, leaving out null and empty values, so no
        /// separator is doubled. Returns an empty string when nothing is left.
        /// </summary>
        /// <param name="separator">The text put between two values.</param>
        /// <param name="values">The values to join.</param>
        public static string JoinWithoutNullOrEmpty(string separator, params string[] values)
        {
            return JoinWithoutNullOrEmpty(separator, (IEnumerable<string>)values);
        }

        /// <summary>
        /// Joins the values with the separator, leaving out null and empty values, so no
        /// separator is doubled. Returns an empty string when nothing is left.
        /// </summary>
        /// <param name="separator">The text put between two values.</param>
        /// <param name="values">The values to join; null counts as no values.</param>
        public static string JoinWithoutNullOrEmpty(string separator, IEnumerable<string> values)
        {
            if (values == null)
                return string.Empty;
            return string.Join(separator, values.Where(x => !string.IsNullOrEmpty(x)));
        }

        /// <summary>
        /// Returns the first value that is neither null nor empty, or null when there is none.
        /// </summary>
        /// <param name="values">The candidates in order of preference.</param>
        public static string FirstNotNullOrEmpty(params string[] values)
        {
            return values?.FirstOrDefault(x => !string.IsNullOrEmpty(x));
        }

        /// <summary>
        /// Returns the first value that is neither null, empty nor only white space, or null when
        /// there is none.
        /// </summary>
        /// <param name="values">The candidates in order of preference.</param>
        public static string FirstNotNullOrEmptyWhiteSpace(params string[] values)
        {
            return values?.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
        }

        #endregion

        #region Values and types

        /// <summary>
        /// True for null and for DBNull.Value.
        /// </summary>
        /// <param name="value">The value to test.</param>
        public static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>
        /// True for null, for the default value of T (0, false, Guid.Empty and so on) and for an
        /// empty string.
        /// </summary>
        /// <param name="value">The value to test.</param>
        public static bool IsDefaultOrEmpty<T>(this T value)
        {
            if (value == null)
                return true;
            if (value is string)
                return ((string)(object)value).Length == 0;
            return EqualityComparer<T>.Default.Equals(value, default(T));
        }

        /// <summary>
        /// Returns the type code of a type, looking through Nullable&lt;T&gt; to T; null gives
        /// TypeCode.Empty.
        /// </summary>
        /// <param name="type">The type, nullable or not.</param>
        public static TypeCode GetTypeCode(Type type)
        {
            if (type == null)
                return TypeCode.Empty;
            return Type.GetTypeCode(Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// Parses a string to T; returns defaultValue when the text cannot be converted.
        /// </summary>
        /// <param name="value">The text to parse.</param>
        /// <param name="defaultValue">The result when parsing fails.</param>
        public static T TryParseDefault<T>(string value, T defaultValue)
        {
            T result;
            return TryChangeType(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Converts a value to T; returns defaultValue when the value cannot be converted.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="defaultValue">The result when conversion fails.</param>
        public static T TryChangeTypeDefault<T>(object value, T defaultValue = default(T))
        {
            T result;
            return TryChangeType(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Tries to convert a value to T. On failure result is default(T).
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="result">The converted value.</param>
        /// <returns>True when the value was converted.</returns>
        public static bool TryChangeType<T>(object value, out T result)
        {
            object converted;
            if (TryChangeType(value, typeof(T), out converted))
            {
                result = (T)converted;
                return true;
            }
            result = default(T);
            return false;
        }

        /// <summary>
        /// Tries to convert a value to the given type. Null and DBNull convert to null for
        /// reference and nullable types only. A value of the type is passed through; enums are
        /// parsed from names or numbers; IConvertible values go through Convert.ChangeType with
        /// the current culture; anything else through the type converters. On failure result is
        /// null.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="type">The target type.</param>
        /// <param name="result">The converted value.</param>
        /// <returns>True when the value was converted.</returns>
        public static bool TryChangeType(object value, Type type, out object result)
        {
            result = null;
            if (type == null)
                return false;

            if (IsNull(value))
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;

            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }

            Type targetType = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (targetType.IsEnum)
                {
                    string text = value as string;
                    if (text != null)
                    {
                        result = Enum.Parse(targetType, text.Trim(), true);
                        return true;
                    }
                    if (value is IConvertible && Type.GetTypeCode(value.GetType()) != TypeCode.Object)
                    {
                        object number = Convert.ChangeType(value, Enum.GetUnderlyingType(targetType), CultureInfo.CurrentCulture);
                        result = Enum.ToObject(targetType, number);
                        return true;
                    }
                }
                else if (value is IConvertible && Type.GetTypeCode(targetType) != TypeCode.Object)
                {
                    // An empty string is no number or date; only a string target accepts it.
                    if (value is string && targetType != typeof(string) && ((string)value).Trim().Length == 0)
                        return false;
                    result = Convert.ChangeType(value, targetType, CultureInfo.CurrentCulture);
                    return true;
                }

                TypeConverter converter = TypeDescriptor.GetConverter(targetType);
                if (converter != null && converter.CanConvertFrom(value.GetType()))
                {
                    result = converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
                    return result != null || !type.IsValueType || targetType != type;
                }
                converter = TypeDescriptor.GetConverter(value);
                if (converter != null && converter.CanConvertTo(targetType))
                {
                    result = converter.ConvertTo(null, CultureInfo.CurrentCulture, value, targetType);
                    return result != null || !type.IsValueType || targetType != type;
                }
            }
            catch (Exception)
            {
                // Conversion failures are reported through the return value only.
            }
            result = null;
            return false;
        }

        #endregion
    }
}
