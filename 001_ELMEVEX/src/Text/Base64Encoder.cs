/*
 * Encodes and decodes Base64 over four alphabets that share 62 letters and digits and differ only
 * in the last two symbols, leaving the bit work to CharacterEncoder. Two iterators cut a stream
 * into encoded strings of a fixed length. One encodes raw bytes block by block; the other first
 * compresses and Base64-encodes the whole stream into a temporary file, then slices that text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ELMEVEX.Runtime.Caching;
using ELMEVEX.IO.Compression;

namespace ELMEVEX.Text
{
    public static class Base64Encoder
    {
        private const string CharacterSetBase = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private const string DefaultCharacterSet = CharacterSetBase + "+/";
        private const string UrlCharacterSet = CharacterSetBase + "-_";
        private const string XmlCharacterSet = CharacterSetBase + "_:";
        private const string RegExCharacterSet = CharacterSetBase + "!-";
        public static string Encode(byte[] data, Base64CharacterSet characterSet = Base64CharacterSet.Default)
        {
            // Only the Default alphabet keeps '=' padding; the other three drop the trailing
            // padding characters.
            return CharacterEncoder.Encode(data, GetCharacterSet(characterSet), characterSet == Base64CharacterSet.Default);
        }

        public static byte[] Decode(string data, Base64CharacterSet characterSet = Base64CharacterSet.Default)
        {
            return CharacterEncoder.Decode(data, GetCharacterSet(characterSet));
        }

        public static IEnumerable<string> ToEncodedBlocks(Stream stream, int blockLength, Base64CharacterSet characterSet = Base64CharacterSet.Default)
        {
            Utils.Guard.ArgumentNotNull(stream, "stream");
            if (blockLength < 4 || blockLength % 4 != 0)
                throw new ArgumentException("Required positive value, multiples of 4.", "blockLength");

            // blockLength counts characters, and every 4 characters carry 3 bytes, so a
            // blockLength of 8 reads 6 bytes per block.
            int blockSizeInBytes = blockLength / 4 * 3;

            byte[] data = null;
            // Reading starts at the stream's current position. Full blocks are multiples of 3
            // bytes, so only the last string can end in padding.
            for (long pos = stream.Position; pos < stream.Length; pos += blockSizeInBytes)
            {
                // The last block takes only what is left: 10 bytes with 6-byte blocks give blocks
                // of 6 and 4.
                long size = stream.Position + blockSizeInBytes < stream.Length ? blockSizeInBytes : stream.Length - stream.Position;
                if (data == null || data.Length != size)
                    data = new byte[size];
                stream.Read(data, 0, data.Length);
                yield return Encode(data, characterSet);
            }
        }
        public static IEnumerable<string> ToCompressedEncodedBlocks(Stream stream, int blockLength, Base64CharacterSet characterSet = Base64CharacterSet.Default)
        {
            Utils.Guard.ArgumentNotNull(stream, "stream");
            if (blockLength < 4 || blockLength % 4 != 0)
                throw new ArgumentException("Required positive value, multiples of 4.", "blockLength");
            // ToBase64Transform writes the standard alphabet with padding, so no other set can be
            // honoured here.
            if (characterSet != Base64CharacterSet.Default)
                throw new ArgumentException("This character set is not supported.", "characterSet");

            // Because this code runs inside an iterator, the temporary cache lives until
            // enumeration finishes or the enumerator is disposed.
            using (var dc = DataCache.CreateTemporary())
            {
                using (var fileStream = File.Create(dc.DataFilePath))
                {
                    // Data flows from the stream to the compressor, then the Base64 transform,
                    // then the file. The nested using blocks dispose the compressor first, then
                    // the CryptoStream, which flushes its final block.
                    using (var targetStream = new CryptoStream(fileStream, new ToBase64Transform(), CryptoStreamMode.Write))
                    {
                        using (var cs = GZipHelper.CreateCompressStream(targetStream))
                        {
                            stream.CopyTo(cs);
                        }
                    }
                }


                char[] data = null;
                using (var file = File.OpenRead(dc.DataFilePath))
                {
                    using (var reader = new StreamReader(file))
                    {
                        // Base64 text is ASCII, so the file's byte length equals its character
                        // count and pos can step in characters.
                        for (long pos = file.Position; pos < file.Length; pos += blockLength)
                        {
                            long size = pos + blockLength < file.Length ? blockLength : file.Length - pos;
                            if (data == null || data.Length != size)
                                data = new char[size];

                            reader.Read(data, 0, data.Length);
                            yield return new string(data);
                        }
                    }
                }
            }
        }

        private static string GetCharacterSet(Base64CharacterSet characterSet)
        {
            switch (characterSet)
            {
                case Base64CharacterSet.Url:
                    return UrlCharacterSet;
                case Base64CharacterSet.Xml:
                    return XmlCharacterSet;
                case Base64CharacterSet.RegEx:
                    return RegExCharacterSet;
                default:
                    return DefaultCharacterSet;
            }
        }
    }
}
