/*
 * Computes hashes of strings, byte arrays and streams with a HashAlgorithm that is either chosen
 * by enum or supplied by the caller, and returns raw bytes or an uppercase hexadecimal string.
 * String input is first turned into bytes with the Encoding property. A salt, when given, is
 * merged into the data through CollectionHelper.ArrayCombine before a single ComputeHash call.
 * Instances built from the enum own their algorithm and dispose it; a caller-supplied algorithm is
 * left for the caller to dispose. The static overloads create a short-lived instance per call and
 * dispose it before returning.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using ELMEVEX.Utils;

namespace ELMEVEX.Cryptography
{
    /// <summary>
    /// 使用 <see cref="HashAlgorithm"/> 对数据执行哈希算法并返回结果。
    /// <para>
    /// 为确保数据的完整性，需要向计算散列中加入随机数（Salt），防止攻击者通过散列来判断一个散列的原始数据。
    /// </para>
    /// </summary>
    public sealed class HashManager : IDisposable
    {
        #region 私有变量
        /// <summary>
        /// True only when this instance created the algorithm; Dispose clears it so a second
        /// Dispose does nothing.
        /// </summary>
        private bool m_needDispose;
        private readonly HashAlgorithm m_algorithm;

        /// <summary>
        /// Exposed through AlgorithmType; for a caller-supplied algorithm it is inferred from the
        /// concrete class and may be Unknown.
        /// </summary>
        private readonly HashAlgorithmType _algorithmType;

        /// <summary>
        /// Used by the string overloads for both data and salt, so the same text hashed under two
        /// different encodings generally yields different digests.
        /// </summary>
        private Encoding _encoding = Encoding.UTF8;
        #endregion

        /// <summary>
        /// 获取该实例使用的哈希算法。
        /// </summary>
        public HashAlgorithmType AlgorithmType
        {
            get { return this._algorithmType; }
        }

        /// <summary>
        /// 获取或设置文本内容使用的编码。默认值为<see cref="Encoding.UTF8"/>。
        /// <para>由于不同的编码对文本产生的二进制内容可能不同，因此必须根据服务器端和客户端实际使用的编码实现是否一致。</para>
        /// </summary>
        public Encoding Encoding
        {
            get { return this._encoding; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                this._encoding = value;
            }
        }

        #region 构造参数

        /// <summary>
        /// 实例化 <see cref="HashManager"/> 的新实例。
        /// <para>不应使用未知类型的 <see cref="HashAlgorithm"/> 构造函数指定算法，而应使用现有的枚举类型构建。</para>
        /// </summary>
        /// <param name="algorithm">哈希算法。</param>
        public HashManager(HashAlgorithm algorithm)
        {
            Guard.ArgumentNotNull(algorithm, "algorithm");

            // The caller keeps ownership of the supplied algorithm, so Dispose leaves it alone.
            this.m_needDispose = false;
            this.m_algorithm = algorithm;

            // The type checks match these classes or their subclasses; e.g. a SHA1Managed instance
            // is not a SHA1CryptoServiceProvider, so it is recorded as Unknown, though hashing
            // still works with it.
            if (algorithm is MD5)
                this._algorithmType = HashAlgorithmType.MD5;
            else if (algorithm is SHA1CryptoServiceProvider)
                this._algorithmType = HashAlgorithmType.SHA1;
            else if (algorithm is SHA256Managed)
                this._algorithmType = HashAlgorithmType.SHA256;
            else if (algorithm is SHA384Managed)
                this._algorithmType = HashAlgorithmType.SHA384;
            else if (algorithm is SHA512Managed)
                this._algorithmType = HashAlgorithmType.SHA512;
            else
                this._algorithmType = HashAlgorithmType.Unknown;
        }
        /// <summary>
        /// 实例化 <see cref="HashManager"/> 的新实例。
        /// </summary>
        /// <param name="algorithmType"></param>
        public HashManager(HashAlgorithmType algorithmType)
        {
            // An algorithm created from the enum is owned here and released by Dispose.
            this.m_needDispose = true;
            this._algorithmType = algorithmType;

            switch (algorithmType)
            {
                case HashAlgorithmType.MD5:
                    this.m_algorithm = MD5.Create();
                    break;
                case HashAlgorithmType.SHA1:
                    this.m_algorithm = SHA1.Create();
                    break;
                case HashAlgorithmType.SHA256:
                    this.m_algorithm = SHA256.Create();
                    break;
                case HashAlgorithmType.SHA384:
                    this.m_algorithm = SHA384.Create();
                    break;
                case HashAlgorithmType.SHA512:
                    this.m_algorithm = SHA512.Create();
                    break;
                default:
                    // Values with no case, including Unknown, go to
                    // Guard.ThrowNotSupportedArgumentValue and no algorithm is created.
                    Guard.ThrowNotSupportedArgumentValue(algorithmType, "algorithmType");
                    break;
            }
        }
        #endregion

        #region 计算字符串的散列值

        /// <summary>
        /// 使用 <see cref="Encoding"/> 获取字节表示，并将输入字符串转换为散列。
        /// </summary>
        /// <param name="data">包含要转换为散列的字符串。</param>
        /// <param name="salt">包含要添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回表示输入字符串的散列值的字符串。</returns>
        public string Hash(string data, string salt = null)
        {
            Guard.ArgumentNotNull(data, "data");
            // A null salt stays null through StringToBytes, so the byte overload hashes the data
            // alone.
            return Hash(StringToBytes(data), StringToBytes(salt));
        }
        /// <summary>
        /// 将输入的字节数组转换为散列。
        /// </summary>
        /// <param name="data">包含要转换为散列的数据。</param>
        /// <param name="salt">包含要添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回表示输入数据的散列值的字符串。</returns>
        public string Hash(byte[] data, byte[] salt = null)
        {
            Guard.ArgumentNotNull(data, "data");

            // Only a null salt skips the merge; an empty array still goes through ArrayCombine.
            if (salt != null)
                data = CollectionHelper.ArrayCombine(data, salt);

            // The same algorithm instance serves every call on this object, and ComputeHash over a
            // whole array starts a fresh digest each time.
            var hash = this.m_algorithm.ComputeHash(data);
            return HashBytesToString(hash);
        }
        /// <summary>
        /// 返回由指定流表示的文件的哈希值。
        /// </summary>
        /// <param name="stream">用于计算哈希的输入流。</param>
        public string Hash(Stream stream)
        {
            // The stream is read from its current position to its end and is neither closed nor
            // rewound here.
            var hash = this.m_algorithm.ComputeHash(stream);
            return HashBytesToString(hash);
        }
        #endregion

        #region 计算字符串的散列值 - 字节数组

        /// <summary>
        /// 使用 <see cref="Encoding"/> 获取字节表示，并将输入字符串转换为散列。
        /// </summary>
        /// <param name="data">包含要转换为散列的字符串。</param>
        /// <param name="salt">包含要添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回散列值的字节数组。</returns>
        public byte[] HashBytes(string data, string salt = null)
        {
            Guard.ArgumentNotNull(data, "data");
            return HashBytes(StringToBytes(data), StringToBytes(salt));
        }
        /// <summary>
        /// 将输入的字节数组转换为散列。
        /// </summary>
        /// <param name="data">包含要转换为散列的数据。</param>
        /// <param name="salt">包含要添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回散列值的字节数组。</returns>
        public byte[] HashBytes(byte[] data, byte[] salt = null)
        {
            Guard.ArgumentNotNull(data, "data");

            if (salt != null)
                data = CollectionHelper.ArrayCombine(data, salt);

            // The digest is returned as is; its length depends on the algorithm, e.g. 16 bytes for
            // MD5 and 32 for SHA256.
            return this.m_algorithm.ComputeHash(data);
        }
        /// <summary>
        /// 返回由指定流表示的文件的哈希值。
        /// </summary>
        /// <param name="stream">用于计算哈希的输入流。</param>
        public byte[] HashBytes(Stream stream)
        {
            return this.m_algorithm.ComputeHash(stream);
        }
        #endregion

        #region private method

        private byte[] StringToBytes(string data)
        {
            // Null maps to null instead of throwing, which is how an omitted string salt reaches
            // the byte overloads as "no salt".
            return data == null ? null : this.Encoding.GetBytes(data);
        }
        private string HashBytesToString(byte[] hash)
        {
            var builder = new StringBuilder(hash.Length);
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two uppercase hex digits, e.g. 0x0A gives "0A" and 0xFF gives
                // "FF", so a 16-byte MD5 digest yields a 32-character string.
                builder.Append(hash[i].ToString("X2").ToUpper());
            }
            return builder.ToString();
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 释放资源。
        /// <para>如果在 <see cref="HashManager(HashAlgorithm)"/> 中指定了算法实例，则该实例不会被释放。</para>
        /// </summary>
        public void Dispose()
        {
            // The flag prevents disposing a caller-owned algorithm and prevents a second disposal
            // of an owned one.
            if (this.m_needDispose)
            {
                this.m_algorithm.Dispose();
                this.m_needDispose = false;
            }
        }
        #endregion

        #region 公开静态函数
        /// <summary>
        /// 计算字符串的散列值。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="data">包含要转换为散列的字符串。</param>
        /// <param name="salt">添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回表示输入字符串的散列值的字符串。</returns>
        public static string Hash(HashAlgorithmType algorithm,
            string data, string salt = null)
        {
            // Each static call builds and disposes its own algorithm and always uses the default
            // UTF8 encoding, since a fresh instance is never given another.
            using (var hash = new HashManager(algorithm))
            {
                return hash.Hash(data, salt);
            }
        }
        /// <summary>
        /// 计算字节数组的散列值。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="data">包含要转换为散列的数据。</param>
        /// <param name="salt">添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回表示输入数据的散列值的字符串。</returns>
        public static string Hash(HashAlgorithmType algorithm,
            byte[] data, byte[] salt = null)
        {
            using (var hash = new HashManager(algorithm))
            {
                return hash.Hash(data, salt);
            }
        }
        /// <summary>
        /// 计算数据流的散列值。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="stream">用于计算哈希的输入流。</param>
        /// <returns>返回表示输入数据的散列值的字符串。</returns>
        public static string Hash(HashAlgorithmType algorithm, Stream stream)
        {
            // The caller's stream is not disposed; only the temporary HashManager and its
            // algorithm are.
            using (var hash = new HashManager(algorithm))
            {
                return hash.Hash(stream);
            }
        }
        /// <summary>
        /// 计算字符串的散列值。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="data">包含要转换为散列的字符串。</param>
        /// <param name="salt">添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回散列值的字节数组。</returns>
        public static byte[] HashBytes(HashAlgorithmType algorithm,
            string data, string salt = null)
        {
            using (var hash = new HashManager(algorithm))
            {
                return hash.HashBytes(data, salt);
            }
        }
        /// <summary>
        /// 计算字节数组的散列值。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="data">包含要转换为散列的数据。</param>
        /// <param name="salt">添加至 <paramref name="data"/> 的 salt。</param>
        /// <returns>返回散列值的字节数组。</returns>
        public static byte[] HashBytes(HashAlgorithmType algorithm,
            byte[] data, byte[] salt = null)
        {
            using (var hash = new HashManager(algorithm))
            {
                return hash.HashBytes(data, salt);
            }
        }
        /// <summary>
        /// 计算数据流的散列值。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="stream">用于计算哈希的输入流。</param>
        /// <returns>返回散列值的字节数组。</returns>
        public static byte[] HashBytes(HashAlgorithmType algorithm, Stream stream)
        {
            using (var hash = new HashManager(algorithm))
            {
                return hash.HashBytes(stream);
            }
        }
        #endregion
    }
}
