using System;
using ELMEVEX;

namespace ELMEVEX
{
    /// <summary>
    /// Thread-safe front for one shared Random. Every public member takes the lock on that
    /// instance, so counting draws and reseeding never interleave with a draw on another thread.
    /// </summary>
    public static class RandomHelper
    {
        /// <summary>
        /// Bounds on the number of draws between reseeds. Next(min, max) excludes the upper bound,
        /// so each period lasts from 100 to 49,999 draws.
        /// </summary>
        private const int ReinitalizeMinUse = 100;
        private const int ReinitalizeMaxUse = 50000;
        /// <summary>
        /// Readonly because it is also the lock object. Replacing it would let two threads lock
        /// different objects.
        /// </summary>
        private static readonly Random s_random;
        private static int s_maxUse;
        private static int s_use;

        static RandomHelper()
        {
            // The cast keeps only the low 32 bits of the tick count, unchecked, so the seed may be
            // negative.
            s_random = new Random((int) DateTime.Now.Ticks);
            s_use = 0;
            // The first period length is drawn from the freshly seeded generator.
            s_maxUse = s_random.Next(ReinitalizeMinUse, ReinitalizeMaxUse);
        }

        /// <summary>
        ///     Returns bool value.
        /// </summary>
        public static bool NextBool()
        {
            // Every wrapper has this shape. It counts the draw and then delegates to the matching
            // Random extension, both under the same lock.
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextBool();
            }
        }

        /// <summary>
        ///     Returns non-negative random integer.
        /// </summary>
        public static int Next()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.Next();
            }
        }

        /// <summary>
        ///     Returns non-negative random integer that is less than the specified maximum.
        /// </summary>
        public static int Next(int max)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.Next(max);
            }
        }

        /// <summary>
        ///     Returns random integer that is within a specified range.
        /// </summary>
        public static int Next(int min, int max)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.Next(min, max);
            }
        }

        /// <summary>
        ///     Returns double value between 0.0 and 1.0.
        /// </summary>
        public static double NextDouble()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextDouble();
            }
        }

        /// <summary>
        ///     Returns byte value.
        /// </summary>
        public static byte NextByte()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextByte();
            }
        }

        /// <summary>
        ///     Fills the elements of a specified array of bytes with random numbers.
        /// </summary>
        public static void NextBytes(byte[] buffer)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                s_random.NextBytes(buffer);
            }
        }

        /// <summary>
        ///     Returns char value.
        /// </summary>
        public static char NextChar()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextChar();
            }
        }

        /// <summary>
        ///     Returns char value that represents a letter.
        /// </summary>
        public static char NextLetter()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextLetter();
            }
        }

        /// <summary>
        ///     Returns char value that represents a letter in lower case.
        /// </summary>
        public static char NextLetterLower()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextLetterLower();
            }
        }

        /// <summary>
        ///     Returns char value that represents a letter in upper case.
        /// </summary>
        public static char NextLetterUpper()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextLetterUpper();
            }
        }

        /// <summary>
        ///     Returns char value that represents a digit between '0' and '9'.
        /// </summary>
        public static char NextDigit()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextDigit();
            }
        }

        /// <summary>
        ///     Returns char value that represents a letter or a digit between '0' and '9'.
        /// </summary>
        public static char NextLetterOrDigit()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextLetterOrDigit();
            }
        }

        /// <summary>
        ///     Returns random string containing letters with random cases and maxLength from 8 to 16.
        /// </summary>
        public static string NextString()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextString();
            }
        }

        /// <summary>
        ///     Returns random string containing letters with random cases and specified maximal length.
        /// </summary>
        public static string NextString(int maxLength)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextString(maxLength);
            }
        }

        /// <summary>
        ///     Returns random string containing letters with random cases and specified minimal and maximal length.
        /// </summary>
        public static string NextString(int minLength, int maxLength)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextString(minLength, maxLength);
            }
        }

        /// <summary>
        ///     Returns random string containing letters and digits with first letter and maxLength from 8 to 16.
        /// </summary>
        public static string NextIdentity()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextIdentity();
            }
        }

        /// <summary>
        ///     Returns random string containing letters and digits with first letter and specified maximal length.
        /// </summary>
        public static string NextIdentity(int maxLength)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextIdentity(maxLength);
            }
        }

        /// <summary>
        ///     Returns random string containing letters and digits with first letter and specified minimal and maximal length.
        /// </summary>
        public static string NextIdentity(int minLength, int maxLength)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextIdentity(minLength, maxLength);
            }
        }

        /// <summary>
        ///     Returns a random DateTime value.
        /// </summary>
        public static DateTime NextDateTime()
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextDateTime();
            }
        }

        /// <summary>
        ///     Returns a random DateTime value.
        /// </summary>
        public static DateTime NextDateTime(DateTime min)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextDateTime(min);
            }
        }

        /// <summary>
        ///     Returns a random DateTime value.
        /// </summary>
        public static DateTime NextDateTime(DateTimeInterval interval)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextDateTime(interval);
            }
        }

        /// <summary>
        ///     Returns a random DateTime value.
        /// </summary>
        public static DateTime NextDateTime(DateTime min, DateTime max)
        {
            lock (s_random)
            {
                ReinitalizeIfNeeded();
                return s_random.NextDateTime(min, max);
            }
        }

        /// <summary>
        /// Must be called only while holding the lock on s_random, because it updates s_use and
        /// s_maxUse without synchronisation of its own. Each call counts as one draw.
        /// </summary>
        private static void ReinitalizeIfNeeded()
        {
            // Pre-increment: with s_maxUse = 300, calls 1 to 300 use the current seed and call 301
            // reseeds.
            if (++s_use > s_maxUse)
            {
                // Set to 1, not 0, because the call that triggered the reseed draws from the new
                // seed and counts as its first use.
                s_use = 1;
                // The next period length comes from the old sequence, before the reseed.
                s_maxUse = s_random.Next(ReinitalizeMinUse, ReinitalizeMaxUse);
                // The int product is unchecked and may wrap, and TickCount can be negative, so the
                // new seed can be any int value.
                s_random.Reinitialize(s_maxUse*Environment.TickCount);
            }
        }
    }
}
