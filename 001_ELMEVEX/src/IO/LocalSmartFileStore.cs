/*
 * Implements the store contract over the local file system by passing addresses straight to
 * System.IO. Its URI prefix is empty, so a local URI and its store address are the same path
 * string. SmartFileManager registers it under the empty key as the fallback for any URI without a
 * known prefix.
 */
namespace ELMEVEX.IO
{
   using System;
   using System.Linq;
   using System.IO;
   using ELMEVEX.Threading;
   using ELMEVEX.Utils;
   using ELMEVEX.Runtime.Caching;

   internal sealed class LocalSmartFileStore : SmartFileStore
   {
      /// <summary>
      /// Reports metadata straight from a FileInfo; its URI is the file's full path, which works
      /// because the store's prefix is empty.
      /// </summary>
      private class LocalSmartFileInfo : SmartFileInfo
      {
         private readonly FileInfo m_fileInfo;

         public override Boolean IsReadOnly
         {
            get { return m_fileInfo.IsReadOnly; }
         }
        
         public override Int64? Length
         {
            // FileInfo.Length throws FileNotFoundException for a missing file instead of returning
            // null.
            get { return m_fileInfo.Length; }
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

         public LocalSmartFileInfo(LocalSmartFileStore store, FileInfo fi) : 
            base(store, fi.FullName)
         {
            m_fileInfo = fi;
         }
      }

      public override String Name
      {
         get { return "Local System File Store"; }
      }

      public override String UriPrefix
      {
         get { return String.Empty; }
      }

      public override Boolean IsReadOnly
      {
         get { return false; }
      }

      public override SmartFileInfo GetFileInfo(String address)
      {
         return new LocalSmartFileInfo(this, new FileInfo(address));
      }

      public override String[] GetFilesUri(String directoryAddress)
      {
         // Directory.GetFiles returns paths built on directoryAddress, so relative input gives
         // relative URIs; only files are listed, not subdirectories.
         return Directory
            .GetFiles(directoryAddress)
            .Select(i => StoreAddressToUri(i))
            .ToArray();
      }

      public override SmartFileInfo[] GetFiles(String directoryAddress)
      {
         // Each listed path becomes a LocalSmartFileInfo; with the empty prefix, StoreAddressToUri
         // leaves the path as it is.
         return GetFilesUri(directoryAddress)
            .Select(i => GetFileInfo(StoreAddressToUri(i)))
            .ToArray();
      }

      public override DataCache ReadFile(String address)
      {
        return DataCache.CreateCopyFromFile(address, DataCacheStoreMode.Default);
      }

      public override void MoveFile(String oldAddress, String newAddress)
      {
         // File.Move throws IOException when newAddress already exists, so an existing file is
         // never overwritten.
         File.Move(oldAddress, newAddress);
      }

      public override void WriteFile(String address, DataCache data)
      {
         data.Save(address);
      }

      public override void DeleteFile(String address)
      {
         File.Delete(address);
      }

      public override String[] GetDirectoriesUri(String directoryAddress)
      {
         return Directory.GetDirectories(directoryAddress)
            .Select(i => StoreAddressToUri(i))
            .ToArray();
      }

      public override void CreateDirectory(String directoryAddress)
      {
         Directory.CreateDirectory(directoryAddress);
      }

      public override void MoveDirectory(String oldDrectoryAddress, String newDrectoryAddress)
      {
         Directory.Move(oldDrectoryAddress, newDrectoryAddress);
      }

      public override void DeleteDirectory(String directoryAddress, Boolean recursive)
      {
         // With recursive false, Directory.Delete throws IOException if the directory is not
         // empty.
         Directory.Delete(directoryAddress, recursive);
      }
   }
}
