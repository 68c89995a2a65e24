using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELMEVEX.IO;

namespace ELMEVEX.Utils
{
    /// <summary>
    /// Argument checks used at the start of public members. Each check throws the matching
    /// <see cref="ArgumentException"/> kind, naming the checked parameter, when the argument is invalid.
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentNotNull(object value, string paramName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is empty.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentNotNullOrEmpty(string value, string paramName)
        {
            ArgumentIsNotNullOrEmpty(value, paramName);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is empty or consists only of white-space characters.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentNotNullOrWhiteSpace(string value, string paramName)
        {
            ArgumentIsNotNullOrWhiteSpace(value, paramName);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is empty.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsNotNullOrEmpty(string value, string paramName)
        {
            ArgumentNotNull(value, paramName);
            if (value.Length == 0)
            {
                throw new ArgumentException("The value cannot be an empty string.", paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it has no items.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsNotNullOrEmpty<T>(IEnumerable<T> value, string paramName)
        {
            ArgumentNotNull(value, paramName);
            if (!value.Any())
            {
                throw new ArgumentException("The collection cannot be empty.", paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it has no items or one of its items is null.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsNotNullOrEmpty_WithNotNullItems<T>(IEnumerable<T> value, string paramName)
        {
            ArgumentIsNotNullOrEmpty(value, paramName);
            if (value.Any(x => x == null))
            {
                throw new ArgumentException("The collection cannot contain null items.", paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is empty or consists only of white-space characters.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsNotNullOrWhiteSpace(string value, string paramName)
        {
            ArgumentNotNull(value, paramName);
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("The value cannot be empty or consist only of white-space characters.", paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when <paramref name="value"/> is not
        /// greater than zero (the default value of <typeparamref name="T"/>).
        /// </summary>
        /// <typeparam name="T">A comparable numeric type, e.g. <see cref="int"/>, <see cref="long"/>, <see cref="double"/>.</typeparam>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentPositive<T>(T value, string paramName)
            where T : struct, IComparable<T>
        {
            if (value.CompareTo(default(T)) <= 0)
            {
                throw new ArgumentOutOfRangeException(paramName, value, "The value must be greater than zero.");
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when <paramref name="value"/> is less than
        /// zero (the default value of <typeparamref name="T"/>).
        /// </summary>
        /// <typeparam name="T">A comparable numeric type, e.g. <see cref="int"/>, <see cref="long"/>, <see cref="double"/>.</typeparam>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentNonNegative<T>(T value, string paramName)
            where T : struct, IComparable<T>
        {
            if (value.CompareTo(default(T)) < 0)
            {
                throw new ArgumentOutOfRangeException(paramName, value, "The value cannot be negative.");
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when <paramref name="value"/> is outside
        /// the closed interval [<paramref name="minValue"/>, <paramref name="maxValue"/>].
        /// </summary>
        /// <typeparam name="T">A comparable type.</typeparam>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        /// <param name="minValue">The smallest allowed value.</param>
        /// <param name="maxValue">The largest allowed value.</param>
        public static void ArgumentInRange<T>(T value, string paramName, T minValue, T maxValue)
            where T : IComparable<T>
        {
            if (value.CompareTo(minValue) < 0 || value.CompareTo(maxValue) > 0)
            {
                throw new ArgumentOutOfRangeException(paramName, value,
                    string.Format(CultureInfo.InvariantCulture, "The value must be between {0} and {1}.", minValue, maxValue));
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentOutOfRangeException"/> when <paramref name="index"/> is not a valid
        /// index of a list of <paramref name="count"/> items that starts at <paramref name="startIndex"/>,
        /// i.e. not in [<paramref name="startIndex"/>, <paramref name="startIndex"/> + <paramref name="count"/>).
        /// </summary>
        /// <param name="index">The index argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        /// <param name="count">The number of items.</param>
        /// <param name="startIndex">The index of the first item.</param>
        public static void ArgumentIndexInRange(long index, string paramName, long count, long startIndex = 0)
        {
            if (index < startIndex || index >= startIndex + count)
            {
                throw new ArgumentOutOfRangeException(paramName, index, "Index was out of range.");
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is not of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The required type.</typeparam>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsType<T>(object value, string paramName)
        {
            ArgumentNotNull(value, paramName);
            if (!(value is T))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "The value must be of type {0}, not {1}.", typeof(T), value.GetType()),
                    paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="type"/> is null and
        /// <see cref="ArgumentException"/> when it is not an enum type.
        /// </summary>
        /// <param name="type">The type argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsEnumType(Type type, string paramName)
        {
            ArgumentNotNull(type, paramName);
            if (!type.IsEnum)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "The type {0} is not an enum type.", type),
                    paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> when it is not an enum value.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsEnumType(object value, string paramName)
        {
            ArgumentNotNull(value, paramName);
            ArgumentIsEnumType(value.GetType(), paramName);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="name"/> is null and
        /// <see cref="ArgumentException"/> when it is not a valid identifier of a property.
        /// </summary>
        /// <param name="name">The property name argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsValidPropertyName(string name, string paramName)
        {
            ArgumentIsValidMemberName(name, paramName);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="name"/> is null and
        /// <see cref="ArgumentException"/> when it is not a valid identifier of a member.
        /// </summary>
        /// <param name="name">The member name argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsValidMemberName(string name, string paramName)
        {
            ArgumentNotNull(name, paramName);
            if (!CodeGenerator.IsValidLanguageIndependentIdentifier(name))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid member name.", name),
                    paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="fileName"/> is null and
        /// <see cref="ArgumentException"/> when it is not a valid file name (see <see cref="PathHelper.IsValidFileName"/>).
        /// </summary>
        /// <param name="fileName">The file name argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsValidFileName(string fileName, string paramName)
        {
            ArgumentNotNull(fileName, paramName);
            if (!PathHelper.IsValidFileName(fileName))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid file name.", fileName),
                    paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="fullFileName"/> is null and
        /// <see cref="ArgumentException"/> when it is not a valid file path (see <see cref="PathHelper.IsValidFullFileName"/>).
        /// </summary>
        /// <param name="fullFileName">The file path argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsValidFullFileName(string fullFileName, string paramName)
        {
            ArgumentNotNull(fullFileName, paramName);
            if (!PathHelper.IsValidFullFileName(fullFileName))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid file path.", fullFileName),
                    paramName);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="directoryName"/> is null and
        /// <see cref="ArgumentException"/> when it is not a valid directory name (see <see cref="PathHelper.IsValidDirectoryName"/>).
        /// </summary>
        /// <param name="directoryName">The directory name argument.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ArgumentIsValidDirectoryName(string directoryName, string paramName)
        {
            ArgumentNotNull(directoryName, paramName);
            if (!PathHelper.IsValidDirectoryName(directoryName))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid directory name.", directoryName),
                    paramName);
            }
        }

        /// <summary>
        /// Always throws <see cref="ArgumentOutOfRangeException"/>: <paramref name="value"/> is a value
        /// the caller does not support (e.g. the default branch of a switch over an enum).
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <param name="paramName">The name of the argument.</param>
        public static void ThrowNotSupportedArgumentValue(object value, string paramName)
        {
            throw new ArgumentOutOfRangeException(paramName, value,
                string.Format(CultureInfo.InvariantCulture, "The value '{0}' is not supported.", value));
        }
    }
}
