/*
 * Describes a file in a store by its URI. Path parts come from the URI with the store's prefix cut
 * off, while timestamps and length are supplied by each store. Local times and a metadata hash are
 * derived from those values.
 */
namespace ELMEVEX.IO
{
   using System;
   using System.IO;
   using ELMEVEX.Threading;
   using ELMEVEX.Utils;
   using ELMEVEX.Cryptography;

   public abstract class SmartFileInfo
   {
      private string _baseMetaDataHash;

      public SmartFileStore Store
      {
         get;
      }


      public String Uri
      {
         get;
      }

      public virtual String StoreFullPath
      {
         get { return Uri.Substring(Store.UriPrefix.Length); }
      }
      
      public virtual String StoreDirectory
      {
         get { return Path.GetDirectoryName(StoreFullPath); }
      }
      
      public virtual String Name
      {
         get { return Path.GetFileName(StoreFullPath); }
      }

      public virtual String NameWithoutExtension
      {
         get { return Path.GetFileNameWithoutExtension(StoreFullPath); }
      }

      public virtual String Extension
      {
         get { return Path.GetExtension(StoreFullPath); }
      }

      public abstract Boolean IsReadOnly 
      { 
         get; 
      }

     
      public abstract Int64? Length
      {
         get;
      }

      public virtual DateTime? CreationTime
      {
         // A null UTC time stays null; otherwise it is converted to the machine's local time zone.
         get { return CreationTimeUtc == null ? null : (DateTime?)CreationTimeUtc.Value.ToLocalTime(); }
      }

      public virtual DateTime? LastAccessTime
      {
         get
         {
            return LastAccessTimeUtc 
               == null ? null : (DateTime?)LastAccessTimeUtc.Value.ToLocalTime();
         }
      }

      public virtual DateTime? LastWriteTime
      {
         get
         {
            return LastWriteTimeUtc 
               == null ? null : (DateTime?)LastWriteTimeUtc.Value.ToLocalTime();
         }
      }

      public abstract DateTime? CreationTimeUtc
      {
         get;
      }

      public abstract DateTime? LastAccessTimeUtc
      {
         get;
      }

      public abstract DateTime? LastWriteTimeUtc
      {
         get;
      }

      public virtual SmartFileMetaDataCollection CustomMetaData
      {
         get { return SmartFileMetaDataCollection.Empty; }
      }

      public string BaseMetadataHash
      {
         get
         {
            // The hash is computed once and cached, so later changes to length or write time do
            // not alter it; while either value is null the hash stays null and is retried on each
            // read.
            if (_baseMetaDataHash == null)
            {
               if (Length != null && LastWriteTimeUtc != null)
               {
                  _baseMetaDataHash = HashManager.Hash(HashAlgorithmType.MD5, Name + "|" + Length.Value + "|" + LastWriteTimeUtc.Value.ToFileTimeUtc(), null);
               }
            }
            return _baseMetaDataHash;
         }
      }
      
      public virtual string ContentHash
      {
         get
         {
            return null;
         }
      }

      protected SmartFileInfo(SmartFileStore store, String uri)
      {
         Store = store;
         Uri = uri;
      }
   }
}
