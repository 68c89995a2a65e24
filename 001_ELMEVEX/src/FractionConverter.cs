/*
 * Lets the component-model type-descriptor system turn strings and numeric types into Fraction
 * values and back. Strings go through Fraction.Parse, double and float through the explicit double
 * cast, and other numeric types through Int64. Anything else falls back to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

#region Using directives

using ELMEVEX.Reflection;

#endregion

namespace ELMEVEX
{
	public class FractionConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(string) || TypeHelper.IsNumericType(type))
				return true;

			return base.CanConvertFrom(context, type);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if (type == typeof(string) || TypeHelper.IsNumericType(type))
				return true;

			return base.CanConvertTo(context, type);
		}

		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo cultureInfo, Object value)
		{
			if (value != null)
			{
				if (value is string)
					return Fraction.Parse((string)value);

				if (value is double)
					return (Fraction)(double)value;

				if (value is float)
					return (Fraction)(double)(float)value;

				// Any other numeric value goes through Convert.ToInt64, so a fractional part is
				// rounded away before the Fraction is built.
				if (TypeHelper.IsNumericType(value.GetType()))
					return new Fraction(Convert.ToInt64(value));
			}

			return base.ConvertFrom(context, cultureInfo, value);
		}

		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo cultureInfo, Object value, Type destinationType)
		{
			// The conversion is left to Convert.ChangeType, so the result depends on the value's
			// own IConvertible support and not on Fraction logic here.
			if (destinationType == typeof(string) || TypeHelper.IsNumericType(destinationType))
				return Convert.ChangeType(value, destinationType);

			return base.ConvertTo(context, cultureInfo, value, destinationType);
		}
	}
}
