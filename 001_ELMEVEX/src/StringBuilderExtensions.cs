/*
 * Adds StringBuilder helpers that append a formatted line, join items with a separator, and indent
 * multi-line text by four spaces per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ELMEVEX
{
	public static class StringBuilderExtensions
	{
		public static void AppendFormatLine(this StringBuilder sb, String format, params Object[] args)
		{
			sb.AppendFormat(format, args);
			sb.AppendLine();
		}

		public static void AppendMany(this StringBuilder sb, String separator, params Object[] args)
		{
			AppendMany(sb, separator, (IEnumerable)args);
		}

		public static void AppendMany(this StringBuilder sb, String separator, IEnumerable args)
		{
			// The first item is written before the loop so that the separator goes only between
			// items; an empty sequence appends nothing.
			var enumerator = args.GetEnumerator();
			if (!enumerator.MoveNext())
				return;
			sb.Append(enumerator.Current);

			while (enumerator.MoveNext())
			{
				sb.Append(separator);
				sb.Append(enumerator.Current);
			}
		}

		public static void AppendMany<T>(this StringBuilder sb, String separator, IEnumerable<T> items, Func<T, String> formater)
		{
			var enumerator = items.GetEnumerator();
			if (!enumerator.MoveNext())
				return;
			sb.Append(formater(enumerator.Current));

			while (enumerator.MoveNext())
			{
				sb.Append(separator);
				sb.Append(formater(enumerator.Current));
			}
		}

		public static void AppendTab(this StringBuilder sb, Int32 tab, String text)
		{
			// Carriage returns are removed and empty lines are dropped. Each remaining line gets
			// tab*4 spaces, and lines are joined with AppendLine, with no trailing newline. For
			// example, tab 1 and "a\r\n\r\nb" give four spaces and a, a newline, then four spaces
			// and b. A tab of zero or less adds no spaces.
			var lines = text.Replace("\r", String.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			for (var i = 0; i < lines.Length; i++)
			{
				if (i > 0)
					sb.AppendLine();
				for (var j = tab * 4 - 1; j >= 0; j--)
					sb.Append(' ');
				sb.Append(lines[i]);
			}
		}

		public static void AppendTabLine(this StringBuilder sb, Int32 tab, String text)
		{
			sb.AppendTab(tab, text);
			sb.AppendLine();
		}

		public static void AppendTabFormat(this StringBuilder sb, Int32 tab, String format, params Object[] args)
		{
			sb.AppendTab(tab, String.Format(format, args));
		}

		public static void AppendTabFormatLine(this StringBuilder sb, Int32 tab, String format, params Object[] args)
		{
			sb.AppendTabFormat(tab, format, args);
			sb.AppendLine();
		}
	}
}
