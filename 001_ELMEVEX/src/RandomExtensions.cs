using System;
using System.Reflection;
using System.Text;

namespace ELMEVEX
{
    /// <summary>
    /// Random values of other kinds than System.Random gives: bools, bytes, characters, letter
    /// strings, identifiers and dates. RandomHelper is a thread-safe front for these.
    /// </summary>
    public static class RandomExtensions
    {
        private const string LowerLetters = "abcdefghijklmnopqrstuvwxyz";
        private const string UpperLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Letters = LowerLetters + UpperLetters;
        private const string Digits = "0123456789";
        private const string LettersAndDigits = Letters + Digits;

        /// <summary>
        /// Length bounds, both inclusive, of strings and identities when none are given.
        /// </summary>
        private const int DefaultMinLength = 8;
        private const int DefaultMaxLength = 16;

        /// <summary>
        /// Returns true or false with equal chance.
        /// </summary>
        public static bool NextBool(this Random random)
        {
            return random.Next(2) == 1;
        }

        /// <summary>
        /// Returns a byte from 0 to 255.
        /// </summary>
        public static byte NextByte(this Random random)
        {
            return (byte)random.Next(256);
        }

        /// <summary>
        /// Returns any char value, from '\u0000' to '\uFFFF'.
        /// </summary>
        public static char NextChar(this Random random)
        {
            return (char)random.Next(char.MaxValue + 1);
        }

        /// <summary>
        /// Returns an English letter, lower or upper case with equal chance.
        /// </summary>
        public static char NextLetter(this Random random)
        {
            return NextOf(random, Letters);
        }

        /// <summary>
        /// Returns an English letter from 'a' to 'z'.
        /// </summary>
        public static char NextLetterLower(this Random random)
        {
            return NextOf(random, LowerLetters);
        }

        /// <summary>
        /// Returns an English letter from 'A' to 'Z'.
        /// </summary>
        public static char NextLetterUpper(this Random random)
        {
            return NextOf(random, UpperLetters);
        }

        /// <summary>
        /// Returns a digit from '0' to '9'.
        /// </summary>
        public static char NextDigit(this Random random)
        {
            return NextOf(random, Digits);
        }

        /// <summary>
        /// Returns an English letter of either case or a digit from '0' to '9'.
        /// </summary>
        public static char NextLetterOrDigit(this Random random)
        {
            return NextOf(random, LettersAndDigits);
        }

        /// <summary>
        /// Returns a string of English letters of random case, 8 to 16 characters long.
        /// </summary>
        public static string NextString(this Random random)
        {
            return random.NextString(DefaultMinLength, DefaultMaxLength);
        }

        /// <summary>
        /// Returns a string of English letters of random case, 1 to maxLength characters long.
        /// </summary>
        public static string NextString(this Random random, int maxLength)
        {
            return random.NextString(1, maxLength);
        }

        /// <summary>
        /// Returns a string of English letters of random case, minLength to maxLength characters
        /// long, both inclusive.
        /// </summary>
        public static string NextString(this Random random, int minLength, int maxLength)
        {
            int length = NextLength(random, minLength, maxLength);
            var result = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                result.Append(random.NextLetter());
            return result.ToString();
        }

        /// <summary>
        /// Returns an identifier-like string: a letter followed by letters and digits, 8 to 16
        /// characters long.
        /// </summary>
        public static string NextIdentity(this Random random)
        {
            return random.NextIdentity(DefaultMinLength, DefaultMaxLength);
        }

        /// <summary>
        /// Returns an identifier-like string: a letter followed by letters and digits, 1 to
        /// maxLength characters long.
        /// </summary>
        public static string NextIdentity(this Random random, int maxLength)
        {
            return random.NextIdentity(1, maxLength);
        }

        /// <summary>
        /// Returns an identifier-like string: a letter followed by letters and digits, minLength
        /// to maxLength characters long, both inclusive.
        /// </summary>
        public static string NextIdentity(this Random random, int minLength, int maxLength)
        {
            int length = NextLength(random, minLength, maxLength);
            var result = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                result.Append(i == 0 ? random.NextLetter() : random.NextLetterOrDigit());
            return result.ToString();
        }

        /// <summary>
        /// Returns a date and time anywhere from DateTime.MinValue to DateTime.MaxValue.
        /// </summary>
        public static DateTime NextDateTime(this Random random)
        {
            return random.NextDateTime(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Returns a date and time from min to DateTime.MaxValue.
        /// </summary>
        public static DateTime NextDateTime(this Random random, DateTime min)
        {
            return random.NextDateTime(min, DateTime.MaxValue);
        }

        /// <summary>
        /// Returns a date and time within the interval, both ends included.
        /// </summary>
        public static DateTime NextDateTime(this Random random, DateTimeInterval interval)
        {
            return random.NextDateTime(interval.Start, interval.End);
        }

        /// <summary>
        /// Returns a date and time from min to max, both included, to the tick.
        /// </summary>
        public static DateTime NextDateTime(this Random random, DateTime min, DateTime max)
        {
            if (max < min)
                throw new ArgumentOutOfRangeException(nameof(max), "max is earlier than min.");

            // Ticks run from 0 to DateTime.MaxValue.Ticks, so the span plus one fits in a ulong.
            ulong span = (ulong)(max.Ticks - min.Ticks) + 1;
            var buffer = new byte[8];
            random.NextBytes(buffer);
            ulong offset = BitConverter.ToUInt64(buffer, 0) % span;
            return new DateTime(min.Ticks + (long)offset, min.Kind);
        }

        /// <summary>
        /// Reseeds the generator in place, so that it continues exactly as new Random(seed)
        /// would. The instance stays the same, so references and locks on it stay valid.
        /// </summary>
        public static void Reinitialize(this Random random, int seed)
        {
            var fresh = new Random(seed);
            // The state lives in private fields of Random; all of them are copied from a
            // generator freshly built with the seed.
            foreach (var field in typeof(Random).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                field.SetValue(random, field.GetValue(fresh));
        }

        private static char NextOf(Random random, string characters)
        {
            return characters[random.Next(characters.Length)];
        }

        private static int NextLength(Random random, int minLength, int maxLength)
        {
            if (minLength < 0)
                throw new ArgumentOutOfRangeException(nameof(minLength));
            if (maxLength < minLength)
                throw new ArgumentOutOfRangeException(nameof(maxLength));
            return random.Next(minLength, maxLength + 1);
        }
    }
}
