/*
 * Routes a raw search string through a fixed pipeline before handing it to a subclass. Search
 * normalizes it with ToSearchString, then strips an optional help keyword, the group's Title and
 * one prefix from GetSearchPrefixes. ParseArguments then pulls out key:value pairs, and the
 * leftover text becomes a SearchQuery passed to SearchCore. Virtual properties decide which steps
 * apply and when the group declines by returning null. In help mode the group instead yields
 * descriptions of its prefixes and arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilia.Core.Helpers;
using Resources = ELMEVEX.Core.Resources;

namespace ELMEVEX.Data.Searching
{
    public abstract class SearchGroupBase : ISearchGroup
    {
        /// <summary>
        /// When true, Search returns null if the query carries a key:value pair whose key is not
        /// among the definitions from GetArguments.
        /// </summary>
        protected virtual bool EmptyResultsForNotSupportedArguments { get { return true; } }

        /// <summary>
        /// Each keyword is passed through ToSearchString before comparison; a null array disables
        /// help mode.
        /// </summary>
        protected virtual string[] HelpKeywords { get { return new[] { "help", Resources.Names.Help.ToLower() }; } }

        public abstract string Title { get; }

        /// <summary>
        /// Lets an empty remaining query reach SearchCore; blank input is accepted only if
        /// SearchPrefixRequired is also false.
        /// </summary>
        protected virtual bool AcceptEmptyQuery { get { return false; } }

        /// <summary>
        /// When false, a matched Title is put back in front of the text that reaches SearchCore,
        /// outside help mode.
        /// </summary>
        protected virtual bool RemoveTitleFromSearchQuery { get { return true; } }

        /// <summary>
        /// When the group defines prefixes, a non-empty query starting with none of them is
        /// rejected, except in help mode.
        /// </summary>
        protected virtual bool SearchPrefixRequired { get { return true; } }

        public IList<ISearchResult> Search(string query)
        {
            var originalQuery = query;
            // Null means this group does not handle the query.
            if (string.IsNullOrWhiteSpace(query))
            {
                if (AcceptEmptyQuery && SearchPrefixRequired == false)
                    originalQuery = query = string.Empty;
                else
                    return null;
            }
            else
            {
                originalQuery = originalQuery.Trim();
                query = ToSearchString(query);
            }
            // The trailing space makes the keyword, title and prefix tests below match whole words
            // only: "helpme" does not start with "help ".
            query = query + " ";
            var helpKeywords = HelpKeywords;
            var helpMode = false;
            if (helpKeywords != null)
            {
                foreach (var helpKeyword in helpKeywords.Distinct())
                {
                    var keyword = helpKeyword;
                    if (!string.IsNullOrWhiteSpace(query) && !string.IsNullOrWhiteSpace(keyword))
                    {
                        keyword = ToSearchString(keyword) + " ";
                        if (query.StartsWith(keyword))
                        {
                            query = query.Substring(keyword.Length);
                            helpMode = true;
                        }
                    }

                    if (helpMode)
                        break;
                }
            }
            var searchTitlePrefix = Title;
            var searchTitlePrefixFound = false;
            // If the query or the title is blank, searchTitlePrefix keeps the raw Title rather
            // than becoming null.
            if (!string.IsNullOrWhiteSpace(query) && !string.IsNullOrWhiteSpace(searchTitlePrefix))
            {
                searchTitlePrefix = ToSearchString(searchTitlePrefix) + " ";
                // Example: Title "Files" and query "files report " leave "report " with
                // searchTitlePrefix "files ".
                if (query.StartsWith(searchTitlePrefix))
                {
                    query = query.Substring(searchTitlePrefix.Length);
                    searchTitlePrefixFound = true;
                }
                else
                    searchTitlePrefix = null;
            }
            string searchPrefix = null;

            if (!string.IsNullOrWhiteSpace(query))
            {
                // Prefixes are normalized like the query, so the StartsWith test below compares
                // like with like.
                var prefixes = GetSearchPrefixesInternal();
                if (prefixes != null)
                {
                    var anyPrefix = false;
                    var anyPrefixUsedPrefix = false;
                    foreach (var prefix in prefixes)
                    {
                        if (string.IsNullOrWhiteSpace(prefix))
                            continue;
                        anyPrefix = true;
                        var prefixToCheck = prefix + " ";
                        // A prefix equal to the already stripped title counts as used without
                        // consuming more text, so the title alone can select that prefix.
                        if (prefixToCheck == searchTitlePrefix || query.StartsWith(prefixToCheck))
                        {
                            if (prefixToCheck != searchTitlePrefix)
                                query = query.Substring(prefixToCheck.Length);

                            searchPrefix = prefix;
                            anyPrefixUsedPrefix = true;
                            break;
                        }
                    }

                    // Only non-blank prefixes count; a group without any never rejects here, and
                    // help mode always passes.
                    if (anyPrefix  && anyPrefixUsedPrefix == false && helpMode == false && SearchPrefixRequired)
                        return null;
                }
            }

            // Example: with title "files" kept, "files report" reaches SearchCore instead of
            // "report".
            if (searchTitlePrefixFound && RemoveTitleFromSearchQuery == false && helpMode == false)
                query = searchTitlePrefix + " " + query;

            query = query.Trim();

            searchTitlePrefix = searchTitlePrefix?.Trim();
            searchPrefix = searchPrefix?.Trim();

            if (helpMode)
            {
                // Help is offered only when nothing but the keyword, title and prefix was typed;
                // any further text makes the group decline.
                if (query.Length > 0)
                    return null;
                // When the matched prefix is just the title, null is passed so help lists every
                // prefix.
                return CreateHelpResults(searchPrefix == searchTitlePrefix ? null : searchPrefix).ToList();
            }

            if (AcceptEmptyQuery == false && string.IsNullOrEmpty(query))
                return null;

            var argumentsDefinitions = GetArguments();

            var argumentsCollection = new SearchQueryArgumentCollection(argumentsDefinitions == null ? (IList<SearchGroupArgument>)new SearchGroupArgument[0] : argumentsDefinitions.ToList());
            // Argument pairs move into argumentsCollection and only the leftover free text stays
            // in query.
            query = ParseArguments(query, argumentsCollection);
            if (EmptyResultsForNotSupportedArguments)
            {
                // Example: with only "type" defined, "size:big report" is declined, while
                // "type:pdf report" reaches SearchCore with query "report".
                foreach (var argument in argumentsCollection)
                {
                    if (argumentsCollection.Definitions.All(x => x.Key != argument.Key))
                        return null;
                }
            }
            // originalQuery is the trimmed input before normalization, so SearchCore still sees
            // the user's casing and spacing.
            var searchQuery = new SearchQuery(originalQuery, searchPrefix, query, argumentsCollection);
            return SearchCore(searchQuery);
        }

        /// <summary>
        /// Yields one result for the given prefix, or one per defined prefix, followed by one per
        /// argument definition; results are produced as the caller enumerates.
        /// </summary>
        protected virtual IEnumerable<ISearchResult> CreateHelpResults(string searchPrefix)
        {
            var anyPrefix = false;
            if (!string.IsNullOrEmpty(searchPrefix))
            {
                anyPrefix = true;
                yield return CreateHelpResultForSearchPrefix(searchPrefix);
            }
            else
            {
                var prefixes = GetSearchPrefixesInternal();
                if (prefixes != null)
                {
                    foreach (var prefix in prefixes)
                    {
                        anyPrefix = true;
                        yield return CreateHelpResultForSearchPrefix(prefix);
                    }
                }
            }

            var argumentsDefinitions = GetArguments();
            if (argumentsDefinitions != null)
            {
                // The same array goes to CreateShortcuts and then to the loop, so both see
                // identical argument instances instead of a re-enumerated sequence.
                argumentsDefinitions = argumentsDefinitions.ToArray();
                SearchGroupArgument.CreateShortcuts((SearchGroupArgument[])argumentsDefinitions);
                foreach (var argument in argumentsDefinitions)
                {
                    var values = DataHelper.JoinWithoutNullOrEmpty(", ", argument.Values.Select(x => DataHelper.JoinWithoutNullOrEmpty("/", (new[] { x.Name, x.Key, x.Shortcut }).Distinct())));
                    if (values.Length > 0)
                        values = ", " + Resources.Names.Values.ToLower() + ": " + values;
                    var resultss = new SearchResult();
                    resultss.Title = "Argument: " + DataHelper.JoinWithoutNullOrEmpty(" / ", (new[] { argument.Name, argument.Key, argument.Shortcut }).Distinct());
                    // With prefixes, the example shows a prefix, a key:value pair and the query;
                    // without them, only the query placeholder.
                    resultss.Description = (anyPrefix ? Resources.Names.Example + ": [" + Resources.Names.Prefix.ToLower() + "] " + argument.Key + ":[" + Resources.Names.Value + "] [" + Resources.Names.SearchQuery + "]" : Resources.Names.Example + ": [" + Resources.Names.SearchQuery + "]") + values;
                    yield return resultss;
                }
            }
        }

        protected virtual ISearchResult CreateHelpResultForSearchPrefix(string searchPrefix)
        {
            var r = new SearchResult();
            r.Title = Resources.Names.Prefix + ": " + searchPrefix;
            r.Description = Resources.Names.Example + ": " + searchPrefix + " [" + Resources.Names.SearchQuery + "]";
            r.Value = "search:" + searchPrefix;
            return r;
        }

        /// <summary>
        /// Returns null when the subclass defines no prefixes; otherwise normalizes them and
        /// removes duplicates that differed only in case or spacing.
        /// </summary>
        private IEnumerable<string> GetSearchPrefixesInternal()
        {
            var prefixes = GetSearchPrefixes();
            if (prefixes == null)
                return null;
            return prefixes.Select(ToSearchString).Distinct();
        }

        /// <summary>
        /// Null skips the prefix check in Search entirely.
        /// </summary>
        protected virtual IEnumerable<string> GetSearchPrefixes()
        {
            return null;
        }

        protected abstract IList<ISearchResult> SearchCore(SearchQuery searchQuery);

        /// <summary>
        /// Null means no arguments; with EmptyResultsForNotSupportedArguments left true, any
        /// key:value in the query then makes Search return null.
        /// </summary>
        protected virtual IEnumerable<SearchGroupArgument> GetArguments()
        {
            return null;
        }

        #region Static

        /// <summary>
        /// Lowercases and maps each unquoted character with ToEnglishLetter, collapses unquoted
        /// whitespace runs to one space and drops the spaces at both ends; text between double
        /// quotes is copied unchanged. Example: "  Big   Report " becomes "big report".
        /// </summary>
        protected static string ToSearchString(string query)
        {
            if (string.IsNullOrEmpty(query))
                return query;

            var sb = new StringBuilder(query.Length);
            var quoted = false;

            foreach (var c in query)
            {
                if (quoted)
                {
                    if (c == '"')
                        quoted = false;
                    sb.Append(c);
                    continue;
                }

                if (c == '"')
                {
                    quoted = true;
                    sb.Append(c);
                    continue;
                }

                if (char.IsWhiteSpace(c))
                {
                    if (sb.Length > 0 && char.IsWhiteSpace(sb[sb.Length - 1]) == false)
                        sb.Append(' ');
                    continue;
                }

                var searchChar = char.ToLower(c);
                sb.Append(searchChar.ToEnglishLetter());
            }

            // Inside an unclosed quote the last character belongs to the quoted text and is kept.
            if (quoted == false && sb.Length > 0 && char.IsWhiteSpace(sb[sb.Length - 1]))
                sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Scans once, collecting word characters in tmp; a colon after a non-empty word makes it a
        /// key, and its value ends at whitespace or the end of input. Example: "author:smith book"
        /// stores author=smith and returns "book".
        /// </summary>
        private static string ParseArguments(string query, SearchQueryArgumentCollection arguments)
        {
            var sb = new StringBuilder();
            var quoted = false;
            string argumentKey = null;
            var tmp = "";
            foreach (var c in query)
            {
                if (quoted)
                {
                    if (c == '"')
                        quoted = false;
                    tmp = tmp + c;
                    continue;
                }

                if (c == '"')
                {
                    quoted = true;
                    tmp = tmp + c;
                    continue;
                }
                // Only the first colon of a token starts a key; a colon with nothing before it
                // stays as text.
                if (c == ':' && argumentKey == null)
                {
                    if (tmp.Length == 0)
                        sb.Append(c);
                    else
                    {
                        argumentKey = tmp;
                        tmp = string.Empty;
                    }
                    continue;
                }

                // These punctuation marks are allowed only inside a value, so a value such as a
                // path or address stays one token.
                if (char.IsLetterOrDigit(c) || (argumentKey != null && (c == '/' || c == '\\' || c == '.' || c == '_' || c == '-' || c == '.' || c == '@' || c == '#' || c == '&' || c == '+' || c == '=' || c == '!' || c == '$' || c == '%' || c == '*' || c == '(' || c == ')')))
                {
                    tmp = tmp + c;
                    continue;
                }

                // A completed pair is stored without its surrounding quotes, and the whitespace
                // that ended it is not copied to the leftover text.
                if (char.IsWhiteSpace(c) && argumentKey != null && tmp.Length > 0 && argumentKey.Count(x => x == '"') == 0 && tmp.Count(x => x == '"') <= 2)
                    arguments[argumentKey] = tmp.Trim().Trim('\"');
                else
                {
                    // Any other character writes the token back as plain text, so "a:b:c" stays
                    // literal and stores no argument.
                    if (argumentKey != null)
                    {
                        sb.Append(argumentKey);
                        sb.Append(':');
                    }

                    if (tmp.Length > 0)
                        sb.Append(tmp);
                    sb.Append(c);
                }
                argumentKey = null;
                tmp = string.Empty;
            }

            // The token still open at the end of input follows the same rule.
            if (argumentKey != null && tmp.Length > 0 && argumentKey.Count(x => x == '"') == 0 && tmp.Count(x => x == '"') <= 2)
                arguments[argumentKey] = tmp.Trim().Trim('\"');
            else
            {
                if (argumentKey != null)
                {
                    sb.Append(argumentKey);
                    sb.Append(':');
                }

                if (tmp.Length > 0)
                    sb.Append(tmp);
            }

            return sb.ToString().Trim();
        }

        #endregion Static
    }
}
