using System.Collections.Specialized;

using ELMEVEX.Utils;

namespace ELMEVEX.Runtime.Caching
{
    /// <summary>
    /// <see cref="DataCache"/> 内部信息。
    /// </summary>
    public sealed class DataCacheMetadata
    {
        /// <summary>
        /// 文件扩展名（含小数点）。开头不得有多余字符。
        /// </summary>
        public string FileExtension
        {
            // Returns null when no extension was recorded or the stored value cannot be converted
            // to string.
            get { return GetMetadata<string>("FileExtension"); }
            set { this["FileExtension"] = value; }
        }

        /// <summary>
        /// The ListDictionary is created only on the first write, so reads on fresh metadata return
        /// null without allocating anything.
        /// </summary>
        private ListDictionary m_metadata;

        /// <summary>
        /// 检索或设置指定键的值。
        /// </summary>
        /// <param name="key">指定的键。</param>
        /// <returns>存储在 <see cref="ListDictionary"/> 中的指定键的值，或者如果 <paramref cref="key"/> 未找到，则为 null。</returns>
        /// <exception cref="System.ArgumentException"><paramref cref="key"/> 是 null、修剪后为空或者无法强制转换为字符串。</exception>
        public object this[string key]
        {
            get
            {
                CheckKey(ref key);
                // A key that was never set reads as null, so a missing key cannot be told apart
                // from one set to null.
                return m_metadata != null ? m_metadata[key] : null;
            }
            set
            {
                CheckKey(ref key);
                if (m_metadata == null) m_metadata = new ListDictionary();
                m_metadata[key] = value;
            }
        }

        /// <summary>
        /// 获取指定键的值。
        /// </summary>
        /// <typeparam name="T">返回的值类型。 若为 <see cref="object"/> 则返回内部原始类型。</typeparam>
        /// <param name="key">指定的键。</param>
        /// <returns>指定键的值。</returns>
        public T GetMetadata<T>(string key)
        {
            // When the stored value cannot be converted to T, the default of T is returned and no
            // exception is raised.
            return DataHelper.TryChangeTypeDefault<T>(this[key], default(T));
        }

        /// <summary>
        /// 对键进行处理。
        /// </summary>
        /// <param name="key">未整理过的键引用。</param>
        private void CheckKey(ref string key)
        {
            // Keys are trimmed, so " FileExtension " and "FileExtension" name the same entry. A
            // key that is null, empty or whitespace-only is rejected.
            key = key?.Trim();
            Guard.ArgumentIsNotNullOrEmpty(key, "key");
        }
    }
}
