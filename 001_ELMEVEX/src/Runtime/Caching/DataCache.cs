/*
 * Holds one block of binary content in one of five forms: a byte array, a UTF-8 text string, a
 * Base64 string, a GZip-then-Base64 string, or a file path. The factory methods pick memory or a
 * temporary file by comparing the content's byte size with DefaultMaxDataLengthStoreInMemory,
 * unless a DataCacheStoreMode forces one or the other. Readers convert from whichever form is
 * stored when asked, and most of them go through GetData. A null m_data means empty. In File
 * state, though, a null path means a temporary file that DataFilePath creates on first read.
 * Dispose deletes any file the cache owns.
 */
using System;
using System.IO;
using System.Text;

using NLog;

using ELMEVEX.Cryptography;
using ELMEVEX.Utils;

namespace ELMEVEX.Runtime.Caching
{
    /// <summary>
    /// 数据缓存。
    /// </summary>
    public sealed class DataCache : IDisposable
    {
        #region private states

        #region static states

        /// <summary>
        /// Used only by the finalizer's warning.
        /// </summary>
        private static readonly Logger Logger;

        /// <summary>
        /// 获取可重复使用的等于 null 的空数据缓存对象。
        /// </summary>
        public static readonly DataCache Empty;

        /// <summary>
        /// 数据缓存的默认编码格式。
        /// </summary>
        private static Encoding DefaultEncoding
        {
            // Used both to measure text size against the memory threshold and to turn Text state
            // into bytes.
            get { return Encoding.UTF8; }
        }

        #endregion static states

        #region instance states

        /// <summary>
        /// 内容存储类型。
        /// </summary>
        private enum DataCacheState
        {
            /// <summary>
            /// Tells how m_data is read: ByteArray holds a byte[], File holds a path string, and
            /// the other three hold a string. A File cache's path stays null until a temporary file
            /// is made.
            /// </summary>
            ByteArray,
            File,
            Text,
            Base64String,
            CompressedBase64String,
        }

        /// <summary>
        /// Defaults to ByteArray, which together with null data is the empty state used by Empty
        /// and by Dispose.
        /// </summary>
        private DataCacheState m_state;

        /// <summary>
        /// A null value makes IsEmpty true, including for a temporary File cache whose file has not
        /// been created yet.
        /// </summary>
        private object m_data;

        /// <summary>
        /// Set for temporary files and ForceToStoreAsFile, or by the caller of CreateFromFile, and
        /// read by Dispose to decide on deletion.
        /// </summary>
        private bool m_deleteDataFileOnDispose;

        /// <summary>
        /// Created on first access through Metadata.
        /// </summary>
        private DataCacheMetadata m_metadata;

        #endregion instance states

        #endregion private states

        #region Public properties

        /// <summary>
        /// 获取或设置录入内存的最大数据大小的默认值。
        /// </summary>
        /// <value>录入内存的最大数据大小的默认值。</value>
        public static long DefaultMaxDataLengthStoreInMemory
        {
            get { return _defaultMaxDataLengthStoreInMemory; }
            set
            {
                // Shared by all instances and read only by the factory methods, so changing it
                // does not move content in caches that already exist.
                Guard.ArgumentPositive(value, "value");
                _defaultMaxDataLengthStoreInMemory = value;
            }
        }
        /// <summary>
        /// With 1024, Default mode keeps a 1024-byte array in memory and writes a 1025-byte array
        /// to a temporary file.
        /// </summary>
        private static long _defaultMaxDataLengthStoreInMemory = 1024;

        /// <summary>
        /// 获取数据缓存是否已指向空数据。
        /// </summary>
        public bool IsEmpty
        {
            get { return m_data == null; }
        }

        /// <summary>
        /// 获取是否采用文件缓存方式存储。
        /// </summary>
        public bool IsStoreInFile
        {
            get { return m_state == DataCacheState.File; }
        }

        /// <summary>
        /// 获取文件指针。若是临时文件，则立即创建。
        /// </summary>
        public string DataFilePath
        {
            get
            {
                // In-memory states have no path.
                if (m_state != DataCacheState.File)
                {
                    return null;
                }

                // Path.GetTempFileName creates an empty .tmp file on disk, so from here the cache
                // is no longer empty and owns that file.
                if (m_data == null)
                {
                    // temp file.
                    m_data = Path.GetTempFileName();
                    m_deleteDataFileOnDispose = true;
                }

                return (string)m_data;
            }
        }

        /// <summary>
        /// 获取是否在释放数据缓存时删除数据文件。
        /// </summary>
        public bool DeleteDataFileOnDispose
        {
            get { return m_deleteDataFileOnDispose; }
        }

        /// <summary>
        /// 获取更多信息。
        /// </summary>
        public DataCacheMetadata Metadata
        {
            // Created on first access, so callers never see null.
            get { return m_metadata ?? (m_metadata = new DataCacheMetadata()); }
        }

        /// <summary>
        /// 获取当前对象的原始数据字节长度。
        /// </summary>
        public long Length
        {
            // In-memory states are decoded through GetData, so Base64 and compressed strings
            // report their decoded size.
            get { return CalculateLength(false); }
        }

        /// <summary>
        /// 获取当前对象所占的内存字节长度。
        /// </summary>
        public long CacheLength
        {
            // For string states this counts the UTF-8 bytes of the stored string. A Base64String
            // cache holding "AAAA" has Length 3 but CacheLength 4.
            get { return CalculateLength(true); }
        }

        /// <summary>
        /// 获取当前对象的原始数据的散列值（MD5）。
        /// </summary>
        public string Hash
        {
            // Recomputed on every access, and reads the whole file for File state.
            get { return CalculateHash(); }
        }

        #endregion Public properties

        #region Constructors

        static DataCache()
        {
            // Empty is a ByteArray state with null data. ForceToStoreAsFile rejects this exact
            // instance by reference.
            Empty = new DataCache();

            Logger = LogManager.GetLogger(typeof(DataCache).FullName);
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        private DataCache()
        { }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="state">内部状态。</param>
        /// <param name="data">内部数据。</param>
        private DataCache(DataCacheState state, object data)
        {
            // Used for in-memory states and, from CreateTemporary, for File state with a null
            // path. The ownership flag stays false here until DataFilePath sets it.
            m_state = state;
            m_data = data;
        }

        /// <summary>
        /// 构造函数。用于外部调用者。
        /// </summary>
        /// <param name="tempFileFullPath">临时文件全路径。</param>
        /// <param name="deleteDataFileOnDispose">是否删除临时文件。</param>
        private DataCache(string tempFileFullPath, bool deleteDataFileOnDispose)
        {
            // Wraps an existing file path. The extension goes into metadata unless it is ".tmp",
            // so "a.pdf" records ".pdf".
            m_state = DataCacheState.File;
            m_data = tempFileFullPath;
            m_deleteDataFileOnDispose = deleteDataFileOnDispose;

            string fileExtension = Path.GetExtension(tempFileFullPath);
            if (!string.IsNullOrEmpty(fileExtension) && fileExtension != ".tmp")
            {
                Metadata.FileExtension = fileExtension;
            }
        }

        /// <summary>
        /// 析构函数。
        /// </summary>
        ~DataCache()
        {
            // Reached only when Dispose was never called, since Dispose suppresses finalization.
            Logger.Warn("Unexpected finalizer called on IDisposable object.");

            Dispose();
        }

        #endregion Constructors

        #region Create methods

        /// <summary>
        /// 使用字节数组构造成 <see cref="DataCache"/> 对象。
        /// 数据量大于 <see cref="DefaultMaxDataLengthStoreInMemory"/> 时，存入临时文件。
        /// </summary>
        /// <param name="data">用于构造缓存对象的数据。</param>
        /// <param name="storeMode">存储方式。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateFromByteArray(byte[] data, DataCacheStoreMode storeMode = DataCacheStoreMode.Default)
        {
            Guard.ArgumentNotNull(data, "data");

            // Zero-length input gives a temporary cache with no file yet under ForceToStoreInFile,
            // and otherwise a new empty instance rather than the shared Empty.
            if (data.Length == 0)
            {
                return storeMode == DataCacheStoreMode.ForceToStoreInFile ? CreateTemporary() : CreateEmpty();
            }

            // ForceToStoreInMemory ignores size, Default compares with the threshold, and
            // ForceToStoreInFile always takes the file branch. For example, under the default 1024
            // a 2000-byte array goes to a file.
            if (storeMode == DataCacheStoreMode.ForceToStoreInMemory ||
                (storeMode == DataCacheStoreMode.Default && data.Length <= DefaultMaxDataLengthStoreInMemory))
            {
                // The caller's array is stored as given, so GetData later returns this same array.
                return new DataCache(DataCacheState.ByteArray, data);
            }
            else
            {
                DataCache dataCache = CreateTemporary();
                if (data != null)
                {
                    // Reading DataFilePath creates the temporary file and marks it for deletion,
                    // and WriteAllBytes then overwrites it.
                    File.WriteAllBytes(dataCache.DataFilePath, data);
                }

                return dataCache;
            }
        }

        /// <summary>
        /// 使用数据流构造成 <see cref="DataCache"/> 对象。
        /// 数据量大于 <see cref="DefaultMaxDataLengthStoreInMemory"/> 时，存入临时文件。
        /// </summary>
        /// <param name="stream">用于构造缓存对象的数据。</param>
        /// <param name="storeMode">存储方式。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateFromStream(Stream stream, DataCacheStoreMode storeMode = DataCacheStoreMode.Default)
        {
            Guard.ArgumentNotNull(stream, "stream");

            // Only a seekable MemoryStream is passed on, so the recursion goes one level deep. The
            // seek below rewinds it after CopyTo has left it at the end.
            if (!stream.CanSeek)
            {
                // A forward-only stream has no Length, so its remaining content is buffered first.
                using (var buffered = new MemoryStream())
                {
                    stream.CopyTo(buffered);
                    return CreateFromStream(buffered, storeMode);
                }
            }

            // Length counts the whole stream, not just what remains after its current position.
            if (stream.Length == 0)
            {
                return storeMode == DataCacheStoreMode.ForceToStoreInFile ? CreateTemporary() : CreateEmpty();
            }

            if (stream.CanSeek)
            {
                // Rewinding means the cache always holds the stream from byte zero, whatever
                // position the caller left it at.
                stream.Seek(0, SeekOrigin.Begin);
            }

            // Same memory or file rule as for byte arrays, applied to the full stream length.
            if (storeMode == DataCacheStoreMode.ForceToStoreInMemory ||
                (storeMode == DataCacheStoreMode.Default && stream.Length <= DefaultMaxDataLengthStoreInMemory))
            {
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    // ToArray copies the buffered bytes into a new array of exact length.
                    return new DataCache(DataCacheState.ByteArray, ms.ToArray());
                }
            }
            else
            {
                DataCache dataCache = CreateTemporary();
                // File.Create truncates the empty temporary file that DataFilePath just made.
                using (var fs = File.Create(dataCache.DataFilePath))
                {
                    stream.CopyTo(fs);
                }

                return dataCache;
            }
        }

        /// <summary>
        /// 使用文件构造成 <see cref="DataCache"/> 对象。
        /// 数据量大于 <see cref="DefaultMaxDataLengthStoreInMemory"/> 时，存入临时文件。
        /// </summary>
        /// <param name="fileFullPath">用于构造缓存对象的文件。</param>
        /// <param name="storeMode">存储方式。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateCopyFromFile(string fileFullPath, DataCacheStoreMode storeMode = DataCacheStoreMode.Default)
        {
            Guard.ArgumentNotNull(fileFullPath, "fileFullPath");

            // The extension comes from the source path because the temporary copy gets a .tmp
            // name.
            string fileExtension = Path.GetExtension(fileFullPath);
            DataCache dataCache = null;

            // Only ForceToStoreInMemory reads into memory. Default and ForceToStoreInFile both
            // copy to a temporary file without checking the size.
            if (storeMode == DataCacheStoreMode.ForceToStoreInMemory)
            {
                dataCache = new DataCache(DataCacheState.ByteArray, File.ReadAllBytes(fileFullPath));
            }
            else
            {
                dataCache = CreateTemporary();
                // Overwrite must be true because DataFilePath has already created the destination
                // file.
                File.Copy(fileFullPath, dataCache.DataFilePath, true);
            }

            // Same ".tmp" exclusion as in the path constructor.
            if (!string.IsNullOrEmpty(fileExtension) && fileExtension != ".tmp")
            {
                dataCache.Metadata.FileExtension = fileExtension;
            }

            return dataCache;
        }

        /// <summary>
        /// 创建 <see cref="DataCache"/> 对象。直接使用该文件。
        /// </summary>
        /// <param name="fileFullPath">用于构造缓存对象的文件。</param>
        /// <param name="deleteFileOnDispose">是否在释放缓存时删除相关的临时文件。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateFromFile(string fileFullPath, bool deleteFileOnDispose)
        {
            if (fileFullPath == null)
            {
                throw new ArgumentNullException("fileFullPath");
            }

            // Existence is checked only here; later reads fail if the file is removed.
            if (!File.Exists(fileFullPath))
            {
                throw new FileNotFoundException();
            }

            // The file is used in place without a copy. Passing true lets Dispose delete the
            // caller's file.
            return new DataCache(fileFullPath, deleteFileOnDispose);
        }

        /// <summary>
        /// 使用文本构造成 <see cref="DataCache"/> 对象。
        /// 文本大小大于 <see cref="DefaultMaxDataLengthStoreInMemory"/> 时，存入临时文件。
        /// </summary>
        /// <param name="text">用于构造缓存对象的文本。</param>
        /// <param name="storeMode">存储方式。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateFromText(string text, DataCacheStoreMode storeMode = DataCacheStoreMode.Default)
        {
            // Null and empty text are treated the same as zero-length bytes.
            if (string.IsNullOrEmpty(text))
            {
                return storeMode == DataCacheStoreMode.ForceToStoreInFile ? CreateTemporary() : CreateEmpty();
            }

            // The size is measured in UTF-8 bytes, not chars. Under the default 1024, 600 Chinese
            // characters (1800 bytes) go to a file.
            if (storeMode == DataCacheStoreMode.ForceToStoreInMemory ||
                (storeMode == DataCacheStoreMode.Default && DefaultEncoding.GetByteCount(text) <= DefaultMaxDataLengthStoreInMemory))
            {
                return new DataCache(DataCacheState.Text, text);
            }
            else
            {
                DataCache dataCache = CreateTemporary();
                // WriteAllText writes UTF-8, which matches how GetData encodes Text state.
                File.WriteAllText(dataCache.DataFilePath, text);
                return dataCache;
            }
        }

        /// <summary>
        /// 使用 Base64 编码的字符串构造成 <see cref="DataCache"/> 对象。
        /// 数据量大于 <see cref="DefaultMaxDataLengthStoreInMemory"/> 时，存入临时文件。
        /// </summary>
        /// <param name="base64String">用于构造缓存对象的数据。</param>
        /// <param name="storeMode">存储方式。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateFromBase64String(string base64String, DataCacheStoreMode storeMode = DataCacheStoreMode.Default)
        {
            // Null and empty strings follow the same empty rule as the other factories.
            if (string.IsNullOrEmpty(base64String))
            {
                return storeMode == DataCacheStoreMode.ForceToStoreInFile ? CreateTemporary() : CreateEmpty();
            }

            // The size is measured on the encoded string. A 1200-character Base64 string (900
            // decoded bytes) still goes to a file under the default 1024.
            if (storeMode == DataCacheStoreMode.ForceToStoreInMemory ||
                (storeMode == DataCacheStoreMode.Default && DefaultEncoding.GetByteCount(base64String) <= DefaultMaxDataLengthStoreInMemory))
            {
                // Stored undecoded, so malformed Base64 is only rejected when the content is later
                // read.
                return new DataCache(DataCacheState.Base64String, base64String);
            }
            else
            {
                DataCache dataCache = CreateTemporary();
                // Decoded before writing, so the file holds the raw bytes.
                File.WriteAllBytes(dataCache.DataFilePath, Convert.FromBase64String(base64String));
                return dataCache;
            }
        }

        /// <summary>
        /// 使用先 GZip 压缩再 Base64 编码的字符串构造成 <see cref="DataCache"/> 对象。
        /// 数据量大于 <see cref="DefaultMaxDataLengthStoreInMemory"/> 时，存入临时文件。
        /// </summary>
        /// <param name="compressedBase64String">用于构造缓存对象的数据。</param>
        /// <param name="storeMode">存储方式。</param>
        /// <returns>返回构造成的对象。</returns>
        public static DataCache CreateFromCompressedBase64String(string compressedBase64String, DataCacheStoreMode storeMode = DataCacheStoreMode.Default)
        {
            if (string.IsNullOrEmpty(compressedBase64String))
            {
                return storeMode == DataCacheStoreMode.ForceToStoreInFile ? CreateTemporary() : CreateEmpty();
            }

            if (storeMode == DataCacheStoreMode.ForceToStoreInMemory ||
                (storeMode == DataCacheStoreMode.Default && DefaultEncoding.GetByteCount(compressedBase64String) <= DefaultMaxDataLengthStoreInMemory))
            {
                // Stored as given. It is decompressed only when read.
                return new DataCache(DataCacheState.CompressedBase64String, compressedBase64String);
            }
            else
            {
                // The whole decompressed content is built in memory before being written to the
                // file.
                using (var source = new MemoryStream(Convert.FromBase64String(compressedBase64String)))
                {
                    using (var target = new MemoryStream())
                    {
                        using (var gzip = new System.IO.Compression.GZipStream(source, System.IO.Compression.CompressionMode.Decompress))
                        {
                            gzip.CopyTo(target);
                        }

                        // convert to cache
                        DataCache result = CreateTemporary();
                        File.WriteAllBytes(result.DataFilePath, target.ToArray());

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// 创建数据存储于临时文件的数据缓存对象。
        /// </summary>
        public static DataCache CreateTemporary()
        {
            // The path is null, so IsEmpty stays true until DataFilePath or GetWriteStream creates
            // the file.
            return new DataCache(DataCacheState.File, null);
        }

        /// <summary>
        /// 创建空数据缓存对象。内部类专用。
        /// </summary>
        private static DataCache CreateEmpty()
        {
            // Returns a new instance on each call, separate from the shared Empty.
            return new DataCache();
        }

        #endregion Create methods

        #region Get Content methods

        /// <summary>
        /// 获取数据流。使用后记得释放。
        /// </summary>
        /// <returns>返回数据流。</returns>
        public Stream GetStream()
        {
            if (IsEmpty)
            {
                // Stream.Null yields no bytes, which matches GetData returning an empty array.
                return Stream.Null;
            }

            if (m_state == DataCacheState.File)
            {
                // The caller owns and must dispose the returned file stream.
                return File.OpenRead((string)m_data);
            }
            else
            {
                // For ByteArray state this wraps the stored array itself.
                return new MemoryStream(GetData());
            }
        }

        /// <summary>
        /// Allowed only on a temporary cache whose file does not exist yet. A second call throws
        /// because the first one set the path through DataFilePath.
        /// </summary>
        public Stream GetWriteStream()
        {
            if (m_state == DataCacheState.File && m_data == null)
            {
                return File.Create(DataFilePath);
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 获取原始二进制内容。
        /// </summary>
        /// <returns>数据内容。</returns>
        public byte[] GetData()
        {
            // Returns a new empty array rather than null.
            if (IsEmpty)
            {
                return new byte[0];
            }

            switch (m_state)
            {
                case DataCacheState.File:
                    {
                        // Reads the whole file into memory on every call.
                        return File.ReadAllBytes((string)m_data);
                    }

                case DataCacheState.ByteArray:
                    {
                        // Returns the stored array itself, so changes to it change the cache.
                        return (byte[])m_data;
                    }

                case DataCacheState.Text:
                    {
                        return DefaultEncoding.GetBytes((string)m_data);
                    }

                case DataCacheState.Base64String:
                    {
                        return Convert.FromBase64String((string)m_data);
                    }

                case DataCacheState.CompressedBase64String:
                    {
                        // Base64-decodes, then GZip-decompresses fully into memory.
                        using (var source = new MemoryStream(Convert.FromBase64String((string)m_data)))
                        {
                            using (var target = new MemoryStream())
                            {
                                using (var gzip = new System.IO.Compression.GZipStream(source, System.IO.Compression.CompressionMode.Decompress))
                                {
                                    gzip.CopyTo(target);
                                }

                                return target.ToArray();
                            }
                        }
                    }

                default:
                    {
                        throw new NotSupportedException();
                    }
            }
        }

        /// <summary>
        /// 获取原始数据的 Base64 编码文本。
        /// </summary>
        /// <returns>数据内容的 Base64 编码文本。</returns>
        public string GetBase64()
        {
            if (IsEmpty)
            {
                // The Base64 form of an empty array is the empty string.
                return Convert.ToBase64String(new byte[0]);
            }

            if (m_state == DataCacheState.Base64String)
            {
                // Returned without decoding and re-encoding.
                return (string)m_data;
            }

            return Convert.ToBase64String(GetData());
        }

        /// <summary>
        /// 获取原始数据的 GZip 压缩后再经 Base64 编码的文本。
        /// </summary>
        /// <returns>数据内容的 GZip + Base64 编码文本。</returns>
        public string GetCompressedBase64()
        {
            if (IsEmpty)
            {
                return Convert.ToBase64String(new byte[0]);
            }

            // A stored compressed string is returned as is rather than recompressed.
            if (m_state == DataCacheState.CompressedBase64String)
            {
                return (string)m_data;
            }

            // The GZip stream must be closed before ToArray so its trailing data is written into
            // target.
            using (var source = GetStream())
            {
                using (var target = new MemoryStream())
                {
                    using (var gzip = new System.IO.Compression.GZipStream(target, System.IO.Compression.CompressionMode.Compress))
                    {
                        source.CopyTo(gzip);
                    }

                    // ToArray still works after the closed GZip stream has closed target.
                    return Convert.ToBase64String(target.ToArray());
                }
            }
        }

        /// <summary>
        /// 取得内容文本。使用默认编码。
        /// </summary>
        /// <returns>内容文本。</returns>
        public string GetText()
        {
            // Empty content yields an empty string, never null.
            if (IsEmpty)
            {
                return string.Empty;
            }

            if (m_state == DataCacheState.File)
            {
                // File.ReadAllText detects a byte order mark and otherwise reads UTF-8.
                return File.ReadAllText((string)m_data);
            }
            else
            {
                // Text, Base64 and compressed states are decoded to bytes and then read as UTF-8.
                return DefaultEncoding.GetString(GetData());
            }
        }

        /// <summary>
        /// 取得内容文本。
        /// </summary>
        /// <param name="encoding">编码格式。</param>
        /// <returns>内容文本。</returns>
        public string GetText(Encoding encoding)
        {
            if (IsEmpty)
            {
                return string.Empty;
            }

            // Text state returns the stored string, so the encoding argument only affects the
            // other states.
            if (m_state == DataCacheState.Text)
            {
                return (string)m_data;
            }
            else
            {
                return encoding.GetString(GetData());
            }
        }

        #endregion Get Content methods

        #region Save methods

        /// <summary>
        /// 强制将数据流录入文件并返回文件路径。
        /// </summary>
        /// <returns>临时文件。返回生成的文件全路径。</returns>
        public string ForceToStoreAsFile()
        {
            // Compared by reference, so other empty instances, including unstarted temporary
            // caches, pass this check.
            if (this == Empty)
            {
                throw new InvalidOperationException("Can not save DataCache.Empty.");
            }

            if (m_state != DataCacheState.File)
            {
                // Save must run while the old state and data are still in place. Only then does
                // the cache switch to the new file.
                string tempFile = Path.GetTempFileName();
                Save(tempFile);

                m_state = DataCacheState.File;
                m_data = tempFile;
                m_deleteDataFileOnDispose = true;
            }

            // For a File cache that was not yet materialized, this creates its temporary file.
            return DataFilePath;
        }

        /// <summary>
        /// 保存到指定路径。
        /// </summary>
        /// <param name="fileFullPath">保存路径。</param>
        public void Save(string fileFullPath)
        {
            // Empty content, including an unmaterialized temporary cache, is written as a
            // zero-length file.
            if (IsEmpty)
            {
                File.WriteAllText(fileFullPath, string.Empty);
                return;
            }
            else if (m_state == DataCacheState.File)
            {
                // Overwrite is needed because callers such as ForceToStoreAsFile pass a path that
                // already exists.
                File.Copy((string)m_data, fileFullPath, true);
            }
            else if (m_state == DataCacheState.Text)
            {
                // Written as UTF-8 text, the same encoding GetData uses for Text state.
                File.WriteAllText(fileFullPath, (string)m_data);
            }
            else
            {
                // ByteArray, Base64 and compressed states are written as decoded raw bytes.
                File.WriteAllBytes(fileFullPath, GetData());
            }
        }

        #endregion Save methods

        #region Common private methods

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            // Empty caches have no file to remove and skip straight to suppressing finalization.
            if (!IsEmpty)
            {
                if (m_state == DataCacheState.File && DeleteDataFileOnDispose)
                {
                    // Deletion errors are swallowed so that Dispose, and the finalizer that calls
                    // it, never throw.
                    try
                    {
                        // Dispose 过程不产生异常。
                        File.Delete((string)m_data);
                    }
                    catch
                    { }
                }

                // Resetting to ByteArray with null data makes the cache empty, so a second Dispose
                // does nothing.
                m_state = DataCacheState.ByteArray;
                m_data = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 计算当前对象的数据字节长度。
        /// </summary>
        private long CalculateLength(bool cache)
        {
            // Empty content has length 0 in both modes.
            if (IsEmpty)
            {
                return 0;
            }

            if (m_state == DataCacheState.File)
            {
                // FileInfo reads the file's current size on disk.
                var fileInfo = new FileInfo((string)m_data);
                return fileInfo.Length;
            }
            else if (!cache || m_state == DataCacheState.ByteArray)
            {
                // In-memory states other than the string forms under cache mode are measured by
                // decoding through GetData.
                var data = GetData();
                return data.Length;
            }
            else
            {
                // Only string states reach here in cache mode, and the stored string's UTF-8 byte
                // count is returned.
                return DefaultEncoding.GetByteCount((string)m_data);
            }
        }

        /// <summary>
        /// 计算当前对象的散列值（MD5）。
        /// </summary>
        /// <returns>散列值。</returns>
        private string CalculateHash()
        {
            // The HashManager is disposed after whichever branch returns.
            using (var hash = new HashManager(HashAlgorithmType.MD5))
            {
                if (IsEmpty)
                {
                    // Empty content is hashed as the empty string.
                    return hash.Hash(string.Empty);
                }
                else if (m_state == DataCacheState.File)
                {
                    // File content is hashed from a stream rather than loaded into one array.
                    using (var stream = GetStream())
                    {
                        return hash.Hash(stream);
                    }
                }
                else
                {
                    return hash.Hash(GetData());
                }
            }
        }

        #endregion Common private methods
    }
}
