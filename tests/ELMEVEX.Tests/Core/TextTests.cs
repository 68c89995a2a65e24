using System;
using System.IO;
using System.Linq;
using ELMEVEX.IO.Compression;
using ELMEVEX.Text;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class TextTests
    {
        [Fact]
        public void Base64AlphabetsDifferInLastTwoCharactersAndRoundTrip()
        {
            // The expected strings below show that the sets differ only in their last two
            // characters and in whether "=" padding is written.
            byte[] data = { 0xFB, 0xFF, 0xBF, 0x01 };

            // Without a set argument, the output equals Convert.ToBase64String.
            Assert.Equal(Convert.ToBase64String(data), Base64Encoder.Encode(data));
            Assert.Equal("+/+/AQ==", Base64Encoder.Encode(data, Base64CharacterSet.Default));
            // The Url, Xml and RegEx sets leave out the "=" padding.
            Assert.Equal("-_-_AQ", Base64Encoder.Encode(data, Base64CharacterSet.Url));
            Assert.Equal("_:_:AQ", Base64Encoder.Encode(data, Base64CharacterSet.Xml));
            Assert.Equal("!-!-AQ", Base64Encoder.Encode(data, Base64CharacterSet.RegEx));

            foreach (Base64CharacterSet set in Enum.GetValues(typeof(Base64CharacterSet)))
            {
                // Lengths 0 to 4 cover empty input and every remainder of the length divided by 3.
                for (int length = 0; length <= 5; length++)
                {
                    byte[] part = data.Take(length).ToArray();
                    Assert.Equal(part, Base64Encoder.Decode(Base64Encoder.Encode(part, set), set));
                }
            }
        }

        [Fact]
        public void EncodedBlocksJoinToTheWholeEncoding()
        {
            byte[] data = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
            using (var stream = new MemoryStream(data))
            {
                // 100 bytes encode to 136 characters (34 groups of 4). With 76 per block that
                // gives blocks of 76 and 60.
                string[] blocks = Base64Encoder.ToEncodedBlocks(stream, 76).ToArray();

                Assert.Equal(new[] { 76, 60 }, blocks.Select(b => b.Length));
                Assert.Equal(Convert.ToBase64String(data), string.Concat(blocks));
            }

            // A block size of 10 is not a multiple of 4 and is rejected. ToArray forces the
            // enumeration in case the check runs only when blocks are read.
            Assert.Throws<ArgumentException>(() => Base64Encoder.ToEncodedBlocks(new MemoryStream(data), 10).ToArray());
        }

        [Fact]
        public void CompressedEncodedBlocksDecodeToTheOriginal()
        {
            byte[] data = Enumerable.Range(0, 3000).Select(i => (byte)(i * i % 251)).ToArray();
            using (var stream = new MemoryStream(data))
            {
                string[] blocks = Base64Encoder.ToCompressedEncodedBlocks(stream, 40).ToArray();

                Assert.True(blocks.Length > 1);
                // Every block but the last is exactly 40 characters long.
                Assert.All(blocks.Take(blocks.Length - 1), b => Assert.Equal(40, b.Length));
                using (var output = new MemoryStream())
                {
                    // The joined blocks are standard Base64 of GZip data.
                    GZipHelper.Decompress(new MemoryStream(Convert.FromBase64String(string.Concat(blocks))), output);
                    Assert.Equal(data, output.ToArray());
                }
            }
        }
    }
}
