/*
 * Pairs a file's metadata with its loaded contents: every metadata property forwards to the
 * wrapped SmartFileInfo, while Data holds the DataCache read from the store.
 */
namespace ELMEVEX.IO
{
   using System;
   using ELMEVEX.Threading;
   using ELMEVEX.Utils;
   using ELMEVEX.Runtime.Caching;

   public sealed class SmartFile : SmartFileInfo
   {
      private readonly SmartFileInfo m_fileInfo;
      private readonly DataCache m_fileData;

      internal SmartFile(SmartFileInfo info, DataCache data)
         : base(info.Store, info.Uri)
      {
         m_fileInfo = info;
         m_fileData = data;
      }

      public override bool IsReadOnly
      {
         get { return m_fileInfo.IsReadOnly; }
      }

      public override long? Length
      {
         get { return m_fileInfo.Length; }
      }

      public override string ContentHash
      {
         get { return m_fileInfo.ContentHash; }
      }

      public override DateTime? CreationTimeUtc
      {
         get { return m_fileInfo.CreationTimeUtc; }
      }

      public override DateTime? LastAccessTimeUtc
      {
         get { return m_fileInfo.LastAccessTimeUtc; }
      }

      public override DateTime? LastWriteTimeUtc
      {
         get { return m_fileInfo.LastWriteTimeUtc; }
      }

      public override SmartFileMetaDataCollection CustomMetaData
      {
         get { return m_fileInfo.CustomMetaData; }
      }

      public DataCache Data
      {
         get { return m_fileData; }
      }

      public void OpenCopyInExternalApplication()
      {
         // Extension includes its dot, which GetTempFileName keeps without adding another; files
         // without an extension are saved as ".txt", and the temp path is then handed to
         // Process.Start.
         string filePath = PathHelper.GetTempFileName(string.IsNullOrEmpty(Extension) ? "txt" : Extension);
         Data.Save(filePath);
         System.Diagnostics.Process.Start(filePath);
      }
   }
}
