using System;
using System.IO;
using ELMEVEX.Utils;

namespace ELMEVEX.IO
{
    /// <summary>
    /// Keeps data that is written to and read from streams (such as control layouts) in a
    /// string. The bytes are stored as Base64, so any content survives the round trip.
    /// </summary>
    public static class StreamHelper
    {
        /// <summary>
        /// Lets the writer fill a memory stream and returns its content as a string.
        /// </summary>
        /// <param name="write">Writes the data to the given stream.</param>
        /// <returns>Base64 text of the written bytes.</returns>
        public static string SaveToString(Action<Stream> write)
        {
            Guard.ArgumentNotNull(write, nameof(write));

            using (var stream = new MemoryStream())
            {
                write(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Hands the reader a stream positioned at the start of the bytes held in a string made
        /// by <see cref="SaveToString"/>.
        /// </summary>
        /// <param name="read">Reads the data from the given stream.</param>
        /// <param name="data">Text returned by <see cref="SaveToString"/>.</param>
        public static void RestoreFromString(Action<Stream> read, string data)
        {
            Guard.ArgumentNotNull(read, nameof(read));
            Guard.ArgumentNotNull(data, nameof(data));

            using (var stream = new MemoryStream(Convert.FromBase64String(data), false))
            {
                read(stream);
            }
        }
    }
}
