/*
 * Describes one styled line of text for the user, with font color, back color, font style and
 * message text. Static factories build it and format the text with string.Format.
 */
using System.Drawing;

namespace ELMEVEX.Forms
{
    public class LoggerUserMessage
    {
        public Color FontColor { get; set; }

        public Color BackColor { get; set; }

        public FontStyle FontStyle { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// msg is a composite format string and objs fill its placeholders, so CreateMessage("{0}
        /// files", 3) gives "3 files" in black regular text on white. A literal brace in msg must
        /// be doubled, or string.Format throws FormatException.
        /// </summary>
        public static LoggerUserMessage CreateMessage(string msg, params object[] objs)
        {
            return new LoggerUserMessage()
            {
                FontColor = Color.Black,
                BackColor = Color.White,
                FontStyle = FontStyle.Regular,
                Message = string.Format(msg, objs)
            };
        }

        /// <summary>
        /// Gives exactly the same styling as CreateMessage.
        /// </summary>
        public static LoggerUserMessage CreateFileMessage(string msg, params object[] objs)
        {
            return CreateMessage(msg, objs);
        }

        /// <summary>
        /// Uses the same colors as CreateMessage, with bold text.
        /// </summary>
        public static LoggerUserMessage CreateHeaderMessage(string msg, params object[] objs)
        {
            return new LoggerUserMessage()
            {
                FontColor = Color.Black,
                BackColor = Color.White,
                FontStyle = FontStyle.Bold,
                Message = string.Format(msg, objs)
            };
        }

        public override string ToString()
        {
            return this.Message;
        }
    }
}
