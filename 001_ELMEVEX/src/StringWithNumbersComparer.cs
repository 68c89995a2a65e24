/*
 * Compares strings in natural order. Each string is split into alternating runs of digits and
 * non-digits. Digit runs are compared by numeric value and text runs by characters with the chosen
 * StringComparison, so "file9" sorts before "file10". Count measures each run, and
 * CompareDigitRuns orders two digit runs.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX
{
	#region Using directives
	#endregion
	/// <summary>
	/// Will compare 2 strings and return 0 once equals treating numbers in it as a numbers, not strings
	/// </summary>
	public class StringWithNumbersComparer : IComparer<string>
	{
		private readonly StringComparison m_stringComparison;

		public StringWithNumbersComparer()
		{
			m_stringComparison = StringComparison.CurrentCulture;
		}

		public StringWithNumbersComparer(StringComparison stringComparison)
		{
			m_stringComparison = stringComparison;
		}

		public int Compare(string x, string y)
		{
			if (x == y)
				return 0;

			// Null sorts before any non-null string.
			if (x == null)
				return -1;

			if (y == null)
				return 1;

			int stringPosition = 0;
			int digitLength;
			int digitValue;

			int otherStringPosition = 0;
			int otherDigitLength;
			int otherDigitValue;

			int comparisonResult = 0;

			while (true)
			{
				digitLength = Count(x, stringPosition, out digitValue);
				otherDigitLength = Count(y, otherStringPosition, out otherDigitValue);

				// A string that has run out sorts first, so "file" precedes "file1".
				if (digitLength == 0 || otherDigitLength == 0)
					return digitLength.CompareTo(otherDigitLength);

				if (digitValue >= 0 && otherDigitValue >= 0)
				{
					comparisonResult = CompareDigitRuns(x, stringPosition, digitLength, y, otherStringPosition, otherDigitLength);
					if (comparisonResult != 0)
						return comparisonResult;
				}
				else
				{
					// At least one run is text: compare the shared length, then put the shorter
					// run first.
					int minLength = Math.Min(digitLength, otherDigitLength);
					comparisonResult = string.Compare(x, stringPosition, y, otherStringPosition, minLength, m_stringComparison);
					if (comparisonResult != 0)
						return comparisonResult;
					else if (digitLength < otherDigitLength)
						return -1;
					else if (digitLength > otherDigitLength)
						return 1;
				}

				stringPosition += digitLength;
				otherStringPosition += otherDigitLength;
			}
		}

		private int Count(string str, int index, out int value)
		{
			value = -1;
			// The counter's sign records the run kind, positive for digits and negative for text;
			// a change of kind ends the run.
			int counter = 0;
			for (; index < str.Length; index++)
			{
				if (Char.IsDigit(str[index]))
				{
					if (counter < 0)
						break;

					if (counter == 0)
						value = str[index] - '0';
					else
						value = Math.Min(value, (int.MaxValue - 9) / 10) * 10 + (str[index] - '0');

					counter++;
				}
				else
				{
					if (counter > 0)
						break;

					counter--;
				}
			}
			return counter >= 0 ? counter : -counter;
		}

		/// <summary>
		/// Compares two digit runs by numeric value without converting them, so runs of any length work.
		/// </summary>
		private static int CompareDigitRuns(string x, int xIndex, int xLength, string y, int yIndex, int yLength)
		{
			// Leading zeros are dropped but one digit is kept, then the longer run is larger, so
			// "file007" and "file7" compare as 0 if nothing else differs.
			while (xLength > 1 && x[xIndex] == '0') { xIndex++; xLength--; }
			while (yLength > 1 && y[yIndex] == '0') { yIndex++; yLength--; }
			if (xLength != yLength)
				return xLength.CompareTo(yLength);
			for (int i = 0; i < xLength; i++)
			{
				int result = (x[xIndex + i] - '0').CompareTo(y[yIndex + i] - '0');
				if (result != 0)
					return result;
			}
			return 0;
		}
	}
}
