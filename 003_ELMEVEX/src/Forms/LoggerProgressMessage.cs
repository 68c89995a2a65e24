/*
 * Holds simple message types: a text message whose ToString gives its text, and a file progress
 * record with size, amount transferred and rate per second.
 */
using System;

namespace ELMEVEX.Forms
{
    public class LoggerProgressMessage
    {
        public string Message { get; set; }

        public override string ToString()
        {
            return Message;
        }
    }

    public class LoggerFileProgressMessage
    {
        public Int64 Size { get; set; }

        public Int64 Download { get; set; }

        public Int64 PerSecond { get; set; }
    }

    /// <summary>
    /// Both subclasses add no members, so a receiver can tell download progress from upload
    /// progress only by the type.
    /// </summary>
    public class LoggerDownloadProgressMessage : LoggerFileProgressMessage
    {
    }

    public class LoggerUploadProgressMessage : LoggerFileProgressMessage
    {
    }
}
