/*
 * Flattens an exception and all of its inner exceptions into one text for display, adding type
 * names and stack traces only while a debugger is attached.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ELMEVEX.Resources;
using ELMEVEX.Utils;

namespace ELMEVEX.UI
{
    /// <summary>
    /// <b>UserMessageHelper</b> is a static class that provides
    /// extensions for messages displaying.
    /// </summary>
    public static class UserMessageHelper
    {
        /// <summary>
        /// Gets full exception message.
        /// </summary>
        /// <param name="exception">Exception.</param>
        /// <returns>exception message.</returns>
        public static string GetFullExceptionMessage(Exception exception)
        {
            // A null exception gives null, not an empty string.
            if (exception == null)
                return null;

            StringBuilder sb = new StringBuilder();
            // Walks from the outermost exception inward, one entry per line; i numbers the entries
            // only in debug output.
            for (int i = 0; exception != null; exception = exception.InnerException)
            {
                if (sb.Length > 0)
                    sb.AppendLine();

                // With a debugger attached each entry starts with its index and the type name from
                // MemberUtils, as "0. <type>: ", and is followed by its stack trace.
                if (Debugger.IsAttached)
                {
                    sb.Append(i++);
                    sb.Append(". ");
                    sb.Append(MemberUtils.GetFullGenericName(exception.GetType()));
                    sb.Append(": ");
                }

                sb.Append(exception.Message);

                if (Debugger.IsAttached)
                {
                    sb.AppendLine();
                    sb.Append(exception.StackTrace);
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
    }
}
