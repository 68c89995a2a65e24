/*
 * Routes URI-based file operations to the store registered for the URI's prefix. Each public call
 * finds the store with GetStoreFromUri, strips the prefix with UriToStoreAddress and passes the
 * resulting address on. The static constructor registers the local store under the empty prefix,
 * and it receives every URI whose prefix is missing or unknown.
 */
namespace ELMEVEX.IO
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using ELMEVEX.Threading;
   using ELMEVEX.Utils;
   using ELMEVEX.Cryptography;
   using ELMEVEX.Runtime.Caching;

   public static class SmartFileManager
   {
      private static readonly Dictionary<string, SmartFileStore> s_stores;

      public static SmartFileStore[] Stores
      {
         // Returns a copy, so callers cannot change the registry through the array.
         get { return s_stores.Values.ToArray(); }
      }

      static SmartFileManager()
      {
         s_stores = new Dictionary<string, SmartFileStore>();

         RegisterStore(new LocalSmartFileStore());
      }

      public static String[] GetFilesUri(string directoryUri)
      {
         SmartFileStore store = GetStoreFromUri(directoryUri);
         string directoryAddress = store.UriToStoreAddress(directoryUri);
         return store.GetFilesUri(directoryAddress);
      }
      
      public static SmartFileInfo[] GetFiles(string directoryUri)
      {
         SmartFileStore store = GetStoreFromUri(directoryUri);
         string directoryAddress = store.UriToStoreAddress(directoryUri);
         return store.GetFiles(directoryAddress);
      }

      public static DataCache ReadFile(string uri, bool createLocalCopy)
      {
         SmartFileStore store = GetStoreFromUri(uri);
         string address = store.UriToStoreAddress(uri);

         return store.ReadFile(address);
      }

      public static void WriteFile(string uri, DataCache data)
      {
         SmartFileStore store = GetStoreFromUri(uri);
         string address = store.UriToStoreAddress(uri);

         store.WriteFile(address, data);
      }

      public static void DeleteFile(string uri)
      {
         SmartFileStore store = GetStoreFromUri(uri);
         string address = store.UriToStoreAddress(uri);
         store.DeleteFile(address);
      }

      /// <summary>
      /// Reads the whole file from one store and writes it to the other, so source and destination
      /// may belong to different stores.
      /// </summary>
      private static void CopyFile(string sourceUri, string destinationUri)
      {
         SmartFileStore sourceStore = GetStoreFromUri(sourceUri);
         SmartFileStore destinationStore = GetStoreFromUri(destinationUri);
         string sourceAddress = sourceStore.UriToStoreAddress(sourceUri);
         string destinationAddress = destinationStore.UriToStoreAddress(destinationUri);

         DataCache data = sourceStore.ReadFile(sourceAddress);

         destinationStore.WriteFile(destinationAddress, data);
      }

      private static void CopyDirectory(string sourceDirectoryUri, string destinationDirectoryUri, bool recursive = true, 
         bool overrideDestinationFiles = true, bool clearDestionationDirectory = false)
      {
         SmartFileStore sourceStore = GetStoreFromUri(sourceDirectoryUri);
         SmartFileStore destinationStore = GetStoreFromUri(destinationDirectoryUri);
         string srcDirAddress = sourceStore.UriToStoreAddress(sourceDirectoryUri);
         string dstDirAddress = destinationStore.UriToStoreAddress(destinationDirectoryUri);
         List<String> files = new List<string>();
         HashSet<string> dirs = new HashSet<string>();
         
         if (recursive)
         {
            // Walks the tree with an explicit stack instead of recursion; the dirs set skips any
            // address already visited.
            Stack<string> stack = new Stack<string>();
            stack.Push(srcDirAddress);
            while (stack.Count > 0)
            {
               string cudir = stack.Pop();
               if (dirs.Add(cudir))
               {
                  files.AddRange(sourceStore.GetFilesUri(cudir));
                  foreach (String sdir in sourceStore.GetDirectoriesUri(cudir)) { stack.Push(sdir); }
               }
            }
         }
         else
         {
            files.AddRange(sourceStore.GetFilesUri(srcDirAddress));
         }
      }

      public static void RegisterStore(SmartFileStore store)
      {
         // Dictionary.Add throws ArgumentException when a store with the same prefix is already
         // registered.
         s_stores.Add(store.UriPrefix, store);
      }

      public static string GetUriPrefix(string uri)
      {
         if (String.IsNullOrWhiteSpace(uri))
         {
            return null;
         }

         // Only text before "://" counts as a scheme; an index of 0 means nothing precedes it, so
         // "://a" has no prefix.
         int index = uri.IndexOf("://");
         if (index <= 0)
         {
            return null;
         }

         return uri.Substring(0, index + 3);
      }

      public static SmartFileStore GetStoreFromUri(String uri)
      {
         string uriPrefix = GetUriPrefix(uri);
         // A plain path such as "C:\\a.txt" has no prefix and goes to the local store under the empty key.
         if (uriPrefix == null) uriPrefix = String.Empty;

         SmartFileStore store = null;
         // An unregistered prefix also falls back to the local store instead of throwing.
         if (!s_stores.TryGetValue(uriPrefix, out store)) return s_stores[String.Empty];

         return store;
      }
   }
}
