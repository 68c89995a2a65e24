/*
 * Compresses and decompresses data with GZip, either between caller-supplied streams or for
 * strings, which are encoded as UTF-8 before compression and carried as Base64 text afterwards.
 * The string helpers build MemoryStreams and route them through Compress and Decompress, so every
 * string path shares the same GZipStream setup.
 */
namespace ELMEVEX.IO.Compression
{
   using System;
   using System.Text;
   using System.IO;
   using System.IO.Compression;

   public static class GZipHelper
   {
      #region CreateStreams
      
      /// <summary>
      /// The returned stream writes compressed bytes into the given stream and closes it when
      /// disposed, because leaveOpen is not set; the gzip footer is only written on dispose.
      /// </summary>
      public static Stream CreateCompressStream(Stream stream)
      {
         return new GZipStream(stream, CompressionMode.Compress);
      }

      public static Stream CreateDecompresstream(Stream stream)
      {
         return new GZipStream(stream, CompressionMode.Decompress);
      }

      #endregion

      #region Compress Stream Using Strams

      public static void Compress(Stream source, Stream destination)
      {
         // leaveOpen is true so the caller keeps ownership of destination; the using block still
         // disposes the GZipStream, which flushes the last block and footer before the method
         // returns.
         using (var cs = new GZipStream(destination, CompressionMode.Compress, true))
         {
            source.CopyTo(cs);
         }
      }

      public static void Decompress(Stream source, Stream destination)
      {
         using (var ds = new GZipStream(source, CompressionMode.Decompress, true))
         {
            ds.CopyTo(destination);
         }
      }

      #endregion

      #region Compress String Using Strams

      public static string CompressString(string source)
      {
         // Null and empty strings come back unchanged, so an empty string never becomes a gzip
         // header; DecompressString mirrors this.
         if (String.IsNullOrEmpty(source))
         {
            return source;
         }
         
         using (MemoryStream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(source)))
         using (MemoryStream res = new MemoryStream())
         {
            Compress(inputStream, res);
            // GetBuffer avoids a copy, but its array can be longer than the data, so only Length
            // bytes are encoded.
            return Convert.ToBase64String(res.GetBuffer(), 0, (int)res.Length);
         }
      }

      public static void CompressString(string source, Stream destination)
      {
         using (MemoryStream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(source)))
         {
            Compress(inputStream, destination);
         }
      }

      public static string DecompressString(string source)
      {
         if (String.IsNullOrEmpty(source))
         {
            return source;
         }

         using (MemoryStream inputStream = new MemoryStream(Convert.FromBase64String(source)))
         using (MemoryStream res = new MemoryStream())
         {
            Decompress(inputStream, res);
            return Encoding.UTF8.GetString(res.GetBuffer(), 0, (int)res.Length);
         }
      }

      public static string DecompressString(Stream source)
      {
         using (MemoryStream res = new MemoryStream())
         {
            Decompress(source, res);
            // Decompress leaves the position at the end of res, so it must be rewound before the
            // reader can see any text.
            res.Seek(0, SeekOrigin.Begin);
            using (var read = new StreamReader(res))
            {
               return read.ReadToEnd();
            }
         }
      }

      #endregion      
   }
}
