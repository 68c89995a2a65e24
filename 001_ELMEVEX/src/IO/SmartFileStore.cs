/*
 * Defines the operations every file store must provide, plus the conversion between full URIs and
 * addresses inside the store, done by adding or removing UriPrefix.
 */
namespace ELMEVEX.IO
{
   using System;
   using ELMEVEX.Runtime.Caching;

   public abstract class SmartFileStore
   {
      public abstract String Name
      {
         get;
      }

      public abstract String UriPrefix
      {
         get;
      }

      public abstract Boolean IsReadOnly
      {
         get;
      }

      public abstract SmartFileInfo GetFileInfo(String uri);

      public abstract DataCache ReadFile(String uri);

      public abstract void MoveFile(String oldUri, String newUri);

      public abstract void WriteFile(String uri, DataCache data);
      
      public abstract void DeleteFile(String uri);

      public abstract String[] GetFilesUri(String directoryUri);

      public abstract SmartFileInfo[] GetFiles(String directoryUri);

      public abstract String[] GetDirectoriesUri(String directoryUri);

      public abstract void CreateDirectory(String directoryUri);

      public abstract void MoveDirectory(String oldUri, String newUri);

      public abstract void DeleteDirectory(String directoryUri, bool recursive);

      public virtual String UriToStoreAddress(String uri)
      {
         // Only a leading prefix is removed; other strings pass unchanged, and with an empty
         // prefix every string passes unchanged.
         if (uri.StartsWith(UriPrefix))
         {
            return uri.Substring(UriPrefix.Length);
         }
         return uri;
      }

      public virtual String StoreAddressToUri(String storeAddress)
      {
         return UriPrefix + storeAddress;
      }
   }
}
