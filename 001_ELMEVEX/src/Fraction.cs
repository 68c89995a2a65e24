using System;
using System.ComponentModel;
using System.Globalization;

namespace ELMEVEX
{
    /// <summary>
    /// A rational number kept in lowest terms with a positive denominator, for example 3/4 or -1/2.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FractionConverter))]
    public struct Fraction : IConvertible
    {
        /// <summary>
        /// Largest denominator used when a double is turned into a fraction.
        /// </summary>
        private const long MaxDenominator = 1000000;

        private readonly long m_numerator;
        // Stored as denominator - 1, so default(Fraction) is 0/1 instead of 0/0.
        private readonly long m_denominatorMinusOne;

        /// <summary>
        /// Gets the numerator; it carries the sign.
        /// </summary>
        public long Numerator
        {
            get { return m_numerator; }
        }

        /// <summary>
        /// Gets the denominator; it is always positive.
        /// </summary>
        public long Denominator
        {
            get { return m_denominatorMinusOne + 1; }
        }

        /// <summary>
        /// Creates the whole number <paramref name="value"/>/1.
        /// </summary>
        public Fraction(long value)
            : this(value, 1)
        {
        }

        /// <summary>
        /// Creates numerator/denominator reduced to lowest terms.
        /// </summary>
        public Fraction(long numerator, long denominator)
        {
            if (denominator == 0)
                throw new DivideByZeroException();

            if (denominator < 0)
            {
                numerator = -numerator;
                denominator = -denominator;
            }

            long gcd = Gcd(Math.Abs(numerator), denominator);
            if (gcd > 1)
            {
                numerator /= gcd;
                denominator /= gcd;
            }

            m_numerator = numerator;
            m_denominatorMinusOne = denominator - 1;
        }

        /// <summary>
        /// Parses "n", "n/d" or a decimal number such as "0.75" in the invariant culture.
        /// </summary>
        public static Fraction Parse(string s)
        {
            if (s == null)
                throw new ArgumentNullException("s");

            s = s.Trim();

            int slash = s.IndexOf('/');
            if (slash >= 0)
            {
                long numerator = long.Parse(s.Substring(0, slash).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                long denominator = long.Parse(s.Substring(slash + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                return new Fraction(numerator, denominator);
            }

            long whole;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                return new Fraction(whole);

            return (Fraction)double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the closest fraction whose denominator does not exceed one million, found by
        /// continued fractions; 0.75 gives 3/4 and 1/3.0 gives 1/3.
        /// </summary>
        public static explicit operator Fraction(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                throw new OverflowException();

            bool negative = value < 0;
            double x = Math.Abs(value);

            // Convergents h/k of the continued fraction of x.
            long h0 = 0, h1 = 1, k0 = 1, k1 = 0;
            double rest = x;
            while (true)
            {
                double a = Math.Floor(rest);
                if (a > long.MaxValue)
                    throw new OverflowException();

                long ai = (long)a;
                long k2 = ai * k1 + k0;
                if (k2 > MaxDenominator)
                    break;

                long h2 = checked(ai * h1 + h0);
                h0 = h1; h1 = h2;
                k0 = k1; k1 = k2;

                double fraction = rest - a;
                if (fraction < 1e-12 || Math.Abs(x - (double)h1 / k1) < 1e-15)
                    break;

                rest = 1.0 / fraction;
            }

            return new Fraction(negative ? -h1 : h1, k1);
        }

        /// <summary>
        /// Returns the value as a double.
        /// </summary>
        public static explicit operator double(Fraction value)
        {
            return (double)value.Numerator / value.Denominator;
        }

        /// <summary>
        /// Returns "n" for whole numbers and "n/d" otherwise.
        /// </summary>
        public override string ToString()
        {
            if (Denominator == 1)
                return Numerator.ToString(CultureInfo.InvariantCulture);

            return Numerator.ToString(CultureInfo.InvariantCulture) + "/" + Denominator.ToString(CultureInfo.InvariantCulture);
        }

        private static long Gcd(long a, long b)
        {
            while (b != 0)
            {
                long t = a % b;
                a = b;
                b = t;
            }
            return a;
        }

        #region IConvertible

        // FractionConverter.ConvertTo relies on Convert.ChangeType, which needs these members.

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return Numerator != 0;
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte((double)this);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return Convert.ToByte((double)this);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16((double)this);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16((double)this);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32((double)this);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32((double)this);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64((double)this);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64((double)this);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return (float)(double)this;
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return (double)this;
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return (decimal)Numerator / Denominator;
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ToString();
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == typeof(Fraction) || conversionType == typeof(object))
                return this;

            throw new InvalidCastException();
        }

        #endregion
    }
}
