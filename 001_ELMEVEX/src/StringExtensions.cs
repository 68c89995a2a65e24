/*
 * Extension helpers for strings: identifier and display-name conversion, trimming by length,
 * counting, splitting and a small macro templater. SplitWithSelfEscape and ResolveMacro both find
 * separators through IndexOfWithSelfEscape, where a doubled character is literal and skipped.
 * ReplaceWithSingleQuotesIgnore instead uses backslash escapes and single-quoted spans.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Text;

#region Using directives

using ELMEVEX.Utils;

#endregion

namespace ELMEVEX
{
	public static class StringExtensions
	{
		/// <summary>
		/// Punctuation that ToIdentifier drops outright rather than mapping; whitespace is handled
		/// separately as a word break.
		/// </summary>
		private static readonly string s_ignoreChars = "`~!@#$%^&*()-+=[{]};:'\"\\|,<.>/?";

		/// <summary>
		/// Determines whether string contains only letter, digits and underline characters.
		/// </summary>
		public static bool IsIdentifier(this string value)
		{
			if (string.IsNullOrEmpty(value))
				return false;

			// char.IsLetter accepts any Unicode letter, so a name like "été" passes even though it
			// is not English-only.
			if (!char.IsLetter(value[0]) && value[0] != '_')
				return false;

			for (int i = 1; i < value.Length; i++)
			{
				if (!char.IsLetterOrDigit(value[i]) && value[i] != '_')
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns this string converted to identifier by replacing not valid characters with the underline.
		/// </summary>
		public static string ToIdentifier(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;

			StringBuilder str = new StringBuilder(value.Length);
			bool isFirstCharacter = true;
			foreach (char c in value)
			{
				if (char.IsWhiteSpace(c))
				{
					// Whitespace is dropped but makes the next kept character uppercase, e.g. "my
					// item-count" becomes "MyItemcount": the hyphen is skipped without starting a
					// new word.
					isFirstCharacter = true;
					continue;
				}

				if (s_ignoreChars.Contains(c))
					continue;

				// Digits are kept; any other character is lowercased and mapped by
				// CharacterExtensions.ToEnglishLetter with '_' as the fallback, and its case is
				// restored below from the original character.
				char newChar = char.IsNumber(c) ? c : CharacterExtensions.ToEnglishLetter(char.ToLower(c), '_');

				if (isFirstCharacter || char.IsUpper(c))
					newChar = char.ToUpper(newChar);
				str.Append(newChar);
				isFirstCharacter = false;
			}

			if (str.Length == 0)
				return null;
			// A result starting with a digit, e.g. "3d", gets a leading underscore and becomes
			// "_3d", so the first character meets the same test IsIdentifier applies.
			if (!char.IsLetter(str[0]) && str[0] != '_')
				str.Insert(0, '_');

			return str.ToString();
		}

		/// <summary>
		/// Returns a new string where all non-english letters have been replaced with english letters.
		/// </summary>
		public static string ToEnglishString(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return value;

			char[] arr = new char[value.Length];
			for (int i = 0; i < value.Length; i++)
				arr[i] = CharacterExtensions.ToEnglishLetter(value[i], value[i]);
			return new string(arr);
		}

		/// <summary>
		/// Converts an identifier like 'XmlDateTime' to a display name like 'Xml Date Time'.
		/// </summary>
		public static string ToDisplayName(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;

			StringBuilder displayName = new StringBuilder(value.Length + 4);
			// Starting as true keeps a leading capital from getting a space, and runs of capitals
			// stay joined, so "XMLFile" is unchanged while "Page12" becomes "Page 12" with one
			// space before the digit run.
			bool previousCharIsUpper = true;
			for (int i = 0; i < value.Length; i++)
			{
				bool currentCharIsUpper = char.IsUpper(value[i]);

				// add space when current character is upper and previous is small
				if (currentCharIsUpper && !previousCharIsUpper)
				{
					displayName.Append(' ');
				}
				// add space when current character is digit and previous is non-digit
				else if (i > 0 && char.IsDigit(value[i]) && !char.IsDigit(value[i - 1]))
				{
					displayName.Append(' ');
				}
				displayName.Append(value[i]);
				previousCharIsUpper = currentCharIsUpper;
			}
			return displayName.ToString();
		}

		public static string RemoveWhitespaces(this string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			StringBuilder str = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				if (!char.IsWhiteSpace(value[i]))
					str.Append(value[i]);
			}
			return str.ToString();
		}

		/// <summary>
		/// Converts an empty string to null.
		/// </summary>
		public static string NullIfEmpty(this string value)
		{
			if (!string.IsNullOrEmpty(value))
				return value;

			return null;
		}

		public static int ContainsCount(this string value, string text)
		{
			return ContainsCount(value, text, StringComparison.CurrentCulture);
		}

		public static int ContainsCount(this string value, string text, StringComparison comparisonType)
		{
			int count = 0;
			// Each search restarts one character after the last match, so overlapping matches
			// count: "aaa" holds "aa" twice. An empty text matches at every index, giving the
			// string's length.
			for (int index = value.IndexOf(text, comparisonType); index != -1 && index < value.Length; index = value.IndexOf(text, index + 1, comparisonType))
			{
				count++;
			}
			return count;
		}

		public static string Truncate(this string value, int maxLength)
		{
			Guard.ArgumentNonNegative(maxLength, "maxLength");

			if (string.IsNullOrEmpty(value))
				return value;
			else if (value.Length > maxLength)
				return value.Substring(0, maxLength);
			else
				return value;
		}

		public static string EllipsisTo(this string value, int length)
		{
			Guard.ArgumentNonNegative(length, "length");

			// "Hello world" cut to 8 gives "Hello...": five characters plus three dots fill the
			// limit. With a limit of 3 or less there is no room for dots, so the text is simply
			// cut.
			if (string.IsNullOrEmpty(value))
				return value;
			else if (value.Length <= length)
				return value;
			else if (length > 3)
				return value.Substring(0, length - 3) + "...";
			else
				return value.Substring(0, length);
		}

		/// <summary>
		/// Replaces text in current string with another text, skipping parts enclosed in single quotes
		/// and characters escaped with a backslash.
		/// </summary>
		public static string ReplaceWithSingleQuotesIgnore(this string value, string what, string with)
		{
			Guard.ArgumentIsNotNullOrEmpty(what, "what");
			Guard.ArgumentNotNull(with, "with");

			if (value.Length < what.Length)
				return value;

			bool isOpenQuote = false;
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
			{
				// A backslash and the character after it are copied unchanged, so an escaped quote
				// does not toggle quoting and an escaped match is not replaced: replacing a with b
				// in a 'a' \a gives b 'a' \a.
				if (value[i] == '\\')
				{
					// skip next character
					result.Append(value[i]);
					i++;
					if (i < value.Length)
						result.Append(value[i]);
				}
				else if (value[i] == '\'')
				{
					// Each unescaped single quote flips the state; an unclosed quote protects the
					// rest of the string.
					isOpenQuote = !isOpenQuote;
					result.Append(value[i]);
				}
				else if (isOpenQuote)
				{
					result.Append(value[i]);
				}
				else
				{
					bool isSequenceExists = true;
					for (int j = 0; j < what.Length; j++)
					{
						if (i + j >= value.Length || value[i + j] != what[j])
						{
							isSequenceExists = false;
							break;
						}
					}

					if (!isSequenceExists)
					{
						result.Append(value[i]);
					}
					else
					{
						// Skip past the match minus one because the loop's i++ supplies the last
						// step; matches are thus found left to right without overlap.
						i += what.Length - 1;
						result.Append(with);
					}
				}
			}
			return result.ToString();
		}

		public static string ErrorSafeFormat(string format, params object[] args)
		{
			// Any exception from string.Format, such as a FormatException for "{0}" with no
			// arguments, yields the unformatted format string.
			try
			{
				return string.Format(format, args);
			}
			catch
			{
				return format;
			}
		}

		public static string[] SplitToParts<T>(this string value, int partSize)
		{
			Guard.ArgumentPositive(partSize, "partSize");

			// Ceiling division: a 10-character string with partSize 4 gives 3 parts, "abcd",
			// "efgh" and "ij"; an empty string gives no parts.
			string[] parts = new string[(value.Length + partSize - 1) / partSize];
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i] = value.Substring(i * partSize, Math.Min(partSize, value.Length - i * partSize));
			}
			return parts;
		}

		public static IEnumerable<string> SplitWithSelfEscape(this string value, char character)
		{
			int startIndex = 0;
			while (startIndex < value.Length)
			{
				// A doubled separator is no split point and stays doubled: "a,,b,c" on ',' yields
				// "a,,b" and "c". A trailing separator adds no empty final part.
				int charIndex = IndexOfWithSelfEscape(value, character, startIndex);
				if (charIndex == -1)
				{
					yield return value.Substring(startIndex, value.Length - startIndex);
					break;
				}

				yield return value.Substring(startIndex, charIndex - startIndex);
				startIndex = charIndex + 1;
			}
		}

		public static int IndexOfWithSelfEscape(string value, char character, int startIndex)
		{
			while (true)
			{
				int charIndex = value.IndexOf(character, startIndex);
				// char was not found
				if (charIndex == -1)
					return -1;
				// next char is not the escape character
				if (charIndex + 1 >= value.Length || value[charIndex + 1] != character)
					return charIndex;

				startIndex = charIndex + 2;
			}
		}

		/// <summary>
		/// Simple templating system, to allow replacing parts of string depending on defined macro.
		///
		/// This procedure replaces text enclosed in macroBeginChar macroEndChar with values returned by macroResolver.
		/// </summary>
		public static string ResolveMacro(string template, char macroBeginChar, char macroEndChar, Func<string, string> macroResolver)
		{
			int nextMacroIndex = IndexOfWithSelfEscape(template, macroBeginChar, 0);
			if (nextMacroIndex == -1)
				return template;

			int currentIndex = 0;
			StringBuilder resultBuilder = new StringBuilder(template.Length);
			do
			{
				resultBuilder.Append(template, currentIndex, nextMacroIndex - currentIndex);
				currentIndex = nextMacroIndex + 1;

				// The end search starts just after the begin character, and the text between is
				// the macro name, so "Hi {name}!" becomes "Hi " + resolver("name") + "!". Doubled
				// characters outside macros are copied as both characters.
				nextMacroIndex = IndexOfWithSelfEscape(template, macroEndChar, currentIndex);
				// the second ending brace was not found, try to ignore it
				if (nextMacroIndex == -1)
				{
					// An unmatched begin character is written back literally and the final append
					// copies the rest, so "a{b" comes out unchanged.
					resultBuilder.Append(template, currentIndex - 1, 1);
					break;
				}

				string macroName = template.Substring(currentIndex, nextMacroIndex - currentIndex);
				resultBuilder.Append(macroResolver(macroName));
				currentIndex = nextMacroIndex + 1;

				nextMacroIndex = IndexOfWithSelfEscape(template, macroBeginChar, currentIndex);
			} while (nextMacroIndex != -1);

			resultBuilder.Append(template, currentIndex, template.Length - currentIndex);
			return resultBuilder.ToString();
		}

		/// <summary>
		/// Obsolete with error set to true, so any call in source fails to compile;
		/// EditorBrowsable.Never hides these members from completion lists.
		/// </summary>
		[Obsolete("Please use value?.Trim() instead.", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string ToTrim(this string value)
		{
			if (value == null)
				return null;
			return value.Trim();
		}

		[Obsolete("", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string Left(this string value, int count)
		{
			return value.Substring(0, count);
		}

		[Obsolete("", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string LeftTo(this string value, int index)
		{
			return value.Substring(0, index + 1);
		}

		[Obsolete("", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string Right(this string value, int count)
		{
			return value.Substring(value.Length - count, count);
		}

		[Obsolete("", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string RightTo(this string value, int index)
		{
			return value.Substring(index, value.Length - index);
		}

		[Obsolete("", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string ReverseSubstring(this string value, int startReverseIndex)
		{
			return value.Substring(0, value.Length - startReverseIndex);
		}

		[Obsolete("", true)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string ReverseSubstring(this string value, int startReverseIndex, int count)
		{
			return value.Substring(value.Length - count, value.Length - startReverseIndex);
		}
	}
}
