/*
 * Reads and edits URI query strings through HttpUtility's parsed collections, whose ToString
 * writes them back URL-encoded.
 */
using System;
using System.Collections.Specialized;
using System.Web;

namespace ELMEVEX.Utils
{
    public static class UriHelper
    {
        public static NameValueCollection GetParameters(Uri uri)
        {
            return HttpUtility.ParseQueryString(uri.Query);
        }

        public static Uri AddParameter(Uri uri, string name, string value)
        {
            NameValueCollection parameters = HttpUtility.ParseQueryString(uri.Query);

            // Add keeps existing values, so adding a=2 to ?a=1 gives a=1&a=2; SetParameter's
            // indexer replaces instead.
            parameters.Add(name, value);

            return new UriBuilder(uri) { Query = parameters.ToString() }.Uri;
        }

        public static Uri SetParameter(Uri uri, string name, string value)
        {
            NameValueCollection parameters = HttpUtility.ParseQueryString(uri.Query);

            parameters[name] = value;

            return new UriBuilder(uri) { Query = parameters.ToString() }.Uri;
        }

        public static Uri Create(string uriBase, NameValueCollection parameters)
        {
            var tmp = HttpUtility.ParseQueryString(string.Empty);

            for (int i = 0; i < parameters.Count; i++)
            {
                // Copying into a parsed collection makes ToString give a query string; several
                // values for one key arrive comma-joined as one value, such as "1,2".
                tmp[parameters.Keys[i]] = parameters[i];
            }

            return new UriBuilder(uriBase) { Query = tmp.ToString() }.Uri;
        }
    }
}
