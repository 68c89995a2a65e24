/*
 * Holds, in get-only properties, what the group base's Search derived from one input: trimmed raw
 * text, matched prefix or null, remaining free text and parsed arguments.
 */
namespace ELMEVEX.Data.Searching
{
    public class SearchQuery
    {
        public string OriginalQuery { get; }
        public string SearchPrefix { get; }
        public string Query { get; }
        public SearchQueryArgumentCollection Arguments { get; }

        public SearchQuery(string originalQuery, string searchPrefix, string query, SearchQueryArgumentCollection arguments)
        {
            this.OriginalQuery = originalQuery;
            this.SearchPrefix = searchPrefix;
            this.Query = query;
            this.Arguments = arguments;
        }
    }
}
