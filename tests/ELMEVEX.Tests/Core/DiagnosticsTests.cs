using System;
using System.IO;
using System.Linq;
using ELMEVEX.Diagnostics;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class DiagnosticsTests
    {
        [Fact]
        public void LoggerHandsMessagesToListenersUntilDisposed()
        {
            // Listeners take messages only while alive. After Dispose, Unregister returns false
            // because the listener is already gone.
            using (var points = new TypedLogListener<LogPoint>())
            using (var strings = new TypedLogListener<string>())
            {
                // A wrapped log reaches LogPoint listeners with the calling method and type, and
                // an unwrapped one reaches string listeners. Each listener gets only its own type.
                Logger.Log("wrapped");
                Logger.Log("plain", false);
                points.Dispose();
                Logger.Log("after dispose");

                LogPoint point = points.Logs.Single();
                Assert.Equal("wrapped", point.Log);
                Assert.Equal(nameof(LoggerHandsMessagesToListenersUntilDisposed), point.Method.Name);
                Assert.Equal(typeof(DiagnosticsTests), point.MethodDeclaringType);
                Assert.Equal(new[] { "plain" }, strings.Logs);
                Assert.False(Logger.Unregister(points));
            }
        }

        [Fact]
        public void CommandLineArgumentsAreParsedIntoNamesAndValues()
        {
            // The /, - and -- prefixes are all accepted, and names come out lower-cased with
            // case-blind lookup. A value may follow after :, after =, or as the next token, and
            // outer quotes and escaped quotes are stripped.
            var args = new CommandLineArgumentCollection("/Out:\"C:\\my dir\" -verbose --level=3 -name value -flag \"say \\\"hi\\\"\"");

            Assert.Equal(new[] { "out", "verbose", "level", "name", "flag" }, args.Names);
            Assert.Equal("C:\\my dir", args.GetFirstOrDefault("OUT"));
            // A flag with no value maps to an empty string, while an absent name gives null.
            Assert.Equal(string.Empty, args.GetFirstOrDefault("verbose"));
            Assert.Equal("3", args.GetFirstOrDefault("level"));
            Assert.Equal("value", args.GetFirstOrDefault("name"));
            Assert.Equal("say \"hi\"", args.GetFirstOrDefault("flag"));
            Assert.Null(args.GetFirstOrDefault("missing"));
            // Every argument is written back in /name:"value" form, and inner quotes are not
            // escaped again.
            Assert.Equal("/out:\"C:\\my dir\" /verbose /level:\"3\" /name:\"value\" /flag:\"say \"hi\"\"", args.GetAsCommandLine());
            // A separate value keeps its colons.
            Assert.Equal("http://host", new CommandLineArgumentCollection("-url http://host").GetFirstOrDefault("url"));
        }

        [Fact]
        public void CommandLineReadsArgumentFilesAfterDirectArguments()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { "/from:file" });
                // An @ argument reads a file of arguments, and direct arguments come first in
                // Names. A missing @ file is skipped.
                var args = new CommandLineArgumentCollection(new[] { "@" + file, "/direct", "@missing-file" }, true);

                Assert.Equal(new[] { "direct", "from" }, args.Names);
                // Remove ignores case. With one name left, index 1 is out of range.
                Assert.True(args.Remove("FROM"));
                Assert.Throws<ArgumentOutOfRangeException>(() => args[1]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
