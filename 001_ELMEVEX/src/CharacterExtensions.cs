/*
 * Maps letters to plain ASCII Latin letters: ASCII letters pass through, accented letters listed
 * in the map become their base letter with case kept, and anything else becomes a fallback
 * character.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX
{
	public static class CharacterExtensions
	{
		public static Boolean IsEnglishLetter(Char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
		}

		public static Char ToEnglishLetter(Char c)
		{
			// Passing c as its own fallback leaves unmapped characters unchanged.
			return ToEnglishLetter(c, c);
		}

		public static Char ToEnglishLetter(Char c, Char unknownCharacter)
		{
			if (IsEnglishLetter(c))
				return c;

			if (Char.IsLetter(c))
			{
				// The map has lowercase keys only, so an uppercase letter is looked up by its
				// lowercase form and the result is raised back to uppercase.
				if (Char.IsUpper(c))
				{
					Char lower;
					if (s_englishLetterMap.TryGetValue(Char.ToLower(c), out lower))
						return Char.ToUpper(lower);
				}
				else
				{
					Char lower;
					if (s_englishLetterMap.TryGetValue(c, out lower))
						return lower;
				}
			}

			return unknownCharacter;
		}

		private static readonly Dictionary<Char, Char> s_englishLetterMap = new Dictionary<Char, Char>()
		{
			{'ą', 'a'},
			{'ć', 'c'},
			{'ę', 'e'},
			{'ł', 'l'},
			{'ń', 'n'},
			{'ó', 'o'},
			{'ś', 's'},
			{'ź', 'z'},
			{'ż', 'z'},
		};
	}
}
