using System.Text.RegularExpressions;

namespace ELMEVEX.Utils
{
    /// <summary>
    /// Prepares search text typed by the user for use as a list's find filter.
    /// </summary>
    public static class FilterBuildHelper
    {
        private static readonly Regex s_whiteSpace = new Regex(@"\s+", RegexOptions.Compiled);

        /// <summary>
        /// Trims the text and folds every run of white space into one space. Text that is then
        /// empty means "no filter" (null), or, when <paramref name="searchEmptyText"/> is set, a
        /// search for the empty text, which matches every item.
        /// </summary>
        /// <param name="filter">Text typed by the user.</param>
        /// <param name="searchEmptyText">Whether empty text is still a search.</param>
        /// <returns>Filter text, or null for no filter.</returns>
        public static string CorrectFilter(string filter, bool searchEmptyText = false)
        {
            string text = filter == null ? string.Empty : s_whiteSpace.Replace(filter.Trim(), " ");

            if (text.Length == 0)
                return searchEmptyText ? string.Empty : null;

            return text;
        }
    }
}
