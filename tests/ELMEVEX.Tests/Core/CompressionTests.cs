using ELMEVEX.IO.Compression;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class CompressionTests
    {
        [Fact]
        public void CompressStringRoundTrips()
        {
            string text = new string('a', 500) + "end";
            string compressed = GZipHelper.CompressString(text);

            // 500 repeats of one letter compress well below the input length.
            Assert.True(compressed.Length < text.Length);
            Assert.Equal(text, GZipHelper.DecompressString(compressed));
        }
    }
}
