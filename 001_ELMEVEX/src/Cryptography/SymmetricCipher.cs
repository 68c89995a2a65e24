/*
 * Encrypts and decrypts Base64 text, files and streams with a SymmetricAlgorithm whose key and IV
 * are derived anew from a password and salt on each call. CreateTransform runs Rfc2898DeriveBytes
 * with 1000 iterations over the Encoding-converted password and salt, then asks the algorithm for
 * an encryptor or decryptor. The file and static overloads all funnel into these transforms. The
 * same algorithm, password, salt and encoding give the same key and IV, and decryption needs
 * exactly those inputs again. An algorithm created from the enum is disposed with the cipher; a
 * supplied one is not.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using ELMEVEX.Utils;

namespace ELMEVEX.Cryptography
{
    /// <summary>
    /// 使用 <see cref="SymmetricAlgorithm"/> 对象对数据进行加密和解密。
    /// <para>用于对称加密的密钥和初始化向量由密码派生而来。若每次都使用相同的密钥和初始化向量，
    /// 则加密的相同数据和生成的密文每次都相同。若需要加入随机性，需要提供 salt 参数。</para>
    /// </summary>
    public sealed class SymmetricCipher : IDisposable
    {
        #region 私有变量
        /// <summary>
        /// True only for the enum constructor, which creates the algorithm; Dispose(bool) checks it
        /// so that a caller's algorithm is left alone.
        /// </summary>
        private readonly bool m_needDispose;
        private SymmetricAlgorithm m_algorithm;

        /// <summary>
        /// Stays null until set; the getter then falls back to UTF8, so the default is applied but
        /// never stored.
        /// </summary>
        private Encoding _encoding = null;
        #endregion

        /// <summary>
        /// 获取或设置文本内容使用的编码。默认值为<see cref="Encoding.UTF8"/>。
        /// </summary>
        public Encoding Encoding
        {
            // The encoding shapes the derived key as well as the text bytes, so encrypting and
            // decrypting under different encodings can yield a different key.
            get { return this._encoding ?? Encoding.UTF8; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                this._encoding = value;
            }
        }

        /// <summary>
        /// 获取该实例使用的对称加密算法。
        /// </summary>
        public SymmetricAlgorithmType AlgorithmType { get; }

        #region 构造参数

        /// <summary>
        /// 实例化 <see cref="SymmetricCipher"/> 的新实例。
        /// </summary>
        /// <param name="algorithm">加密算法。</param>
        public SymmetricCipher(SymmetricAlgorithm algorithm)
        {
            Guard.ArgumentNotNull(algorithm, "algorithm");

            this.m_needDispose = false;
            this.m_algorithm = algorithm;

            // Only these classes or their subclasses are recognised; other implementations are
            // recorded as Unknown but are still used for encryption.
            if (algorithm is AesManaged)
                this.AlgorithmType = SymmetricAlgorithmType.AES;
            else if (algorithm is DESCryptoServiceProvider)
                this.AlgorithmType = SymmetricAlgorithmType.DES;
            else if (algorithm is TripleDESCryptoServiceProvider)
                this.AlgorithmType = SymmetricAlgorithmType.TripleDES;
            else if (algorithm is RijndaelManaged)
                this.AlgorithmType = SymmetricAlgorithmType.Rijndael;
            else
                this.AlgorithmType = SymmetricAlgorithmType.Unknown;
        }

        /// <summary>
        /// 实例化 <see cref="SymmetricCipher"/> 的新实例。
        /// </summary>
        /// <param name="algorithmType">加密算法。</param>
        public SymmetricCipher(SymmetricAlgorithmType algorithmType)
        {
            this.m_needDispose = true;
            this.AlgorithmType = algorithmType;

            switch (algorithmType)
            {
                case SymmetricAlgorithmType.AES:
                    this.m_algorithm = Aes.Create();
                    break;
                case SymmetricAlgorithmType.DES:
                    this.m_algorithm = DES.Create();
                    break;
                case SymmetricAlgorithmType.TripleDES:
                    this.m_algorithm = TripleDES.Create();
                    break;
                case SymmetricAlgorithmType.Rijndael:
                    this.m_algorithm = Rijndael.Create();
                    break;
                default:
                    // Values without a case, including Unknown, go to
                    // Guard.ThrowNotSupportedArgumentValue and no algorithm is assigned.
                    Guard.ThrowNotSupportedArgumentValue(algorithmType, "algorithmType");
                    break;
            }
        }
        #endregion

        #region 加密与解密 - Base64

        /// <summary>
        /// 使用 Base64 编码进行加密。
        /// </summary>
        /// <param name="value">要加密的值。</param>
        /// <param name="password">用于加密的密码。</param>
        /// <param name="salt">用于加密的 salt。</param>
        /// <returns></returns>
        public string EncryptUsingBase64(string value, string password, string salt = null)
        {
            using (var encryptor = this.CreateEncryptor(password, salt))
            {
                using (var memory = new MemoryStream())
                {
                    using (var stream = new CryptoStream(memory, encryptor, CryptoStreamMode.Write))
                    {
                        using (var writer = new StreamWriter(stream, this.Encoding))
                        {
                            // The text is converted with Encoding before encryption, so
                            // DecryptUsingBase64 must use the same encoding to read it back.
                            writer.Write(value);
                        }
                    }

                    // Disposing the writer closes the CryptoStream, which writes the final padded
                    // block into memory. ToArray is read only after that, and MemoryStream.ToArray
                    // still works once the stream is closed.
                    return Convert.ToBase64String(memory.ToArray());
                }
            }
        }

        /// <summary>
        /// 使用 Base64 编码进行解密。
        /// </summary>
        /// <param name="value">要解密的值。</param>
        /// <param name="password">用于解密的密码。</param>
        /// <param name="salt">用于解密的 salt。</param>
        /// <returns></returns>
        public string DecryptUsingBase64(string value, string password, string salt = null)
        {
            using (var decryptor = this.CreateDecryptor(password, salt))
            {
                // Invalid Base64 throws FormatException here, before any decryption starts.
                var memory = new MemoryStream(Convert.FromBase64String(value));
                using (memory)
                {
                    using (var stream = new CryptoStream(memory, decryptor, CryptoStreamMode.Read))
                    {
                        using (var reader = new StreamReader(stream, this.Encoding))
                        {
                            // Reading to the end makes the CryptoStream transform the last block
                            // and remove its padding before the text is decoded.
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
        }
        #endregion

        #region 加密与解密 - 文件

        /// <summary>
        /// 使用指定的密码加密文件。
        /// </summary>
        /// <param name="sourceFileName">要加密的文件。</param>
        /// <param name="destinationFileName">要保存加密后结果文件。</param>
        /// <param name="password">用于加密的密码。</param>
        /// <param name="salt">用于加密的 salt。</param>
        public void EncryptFile(string sourceFileName, string destinationFileName, string password, string salt = null)
        {
            // File.Create truncates an existing destination file, and both files are closed when
            // the inner call returns or throws.
            using (var source = File.OpenRead(sourceFileName))
            using (var destination = File.Create(destinationFileName))
            {
                this.Encrypt(source, destination, password, salt);
            }
        }

        /// <summary>
        /// 使用指定的密码解密文件。
        /// </summary>
        /// <param name="sourceFileName">要解密的文件。</param>
        /// <param name="destinationFileName">要保存解密后结果文件。</param>
        /// <param name="password">用于解密的密码。</param>
        /// <param name="salt">用于解密的 salt。</param>
        public void DecryptFile(string sourceFileName, string destinationFileName, string password, string salt = null)
        {
            // The destination is created or truncated before decryption starts, so a failure
            // partway through leaves a partial file.
            using (var source = File.OpenRead(sourceFileName))
            using (var destination = File.Create(destinationFileName))
            {
                this.Decrypt(source, destination, password, salt);
            }
        }
        #endregion

        #region 加密与解密 - 数据流

        /// <summary>
        /// 使用指定的密码加密数据流。
        /// </summary>
        /// <param name="source">要加密的数据流。</param>
        /// <param name="destination">要保存加密结果的数据流。</param>
        /// <param name="password">用于加密的密码。</param>
        /// <param name="salt">用于加密的 salt。</param>
        public void Encrypt(Stream source, Stream destination, string password, string salt = null)
        {
            using (var encryptor = this.CreateEncryptor(password, salt))
            {
                // The CryptoStream is not disposed, as that would close the caller's stream.
                var cryptoStream = new CryptoStream(destination, encryptor, CryptoStreamMode.Write);
                // Copies from the source's current position to its end.
                source.CopyTo(cryptoStream);
                // Writes the final padded block; without it the last bytes of ciphertext would be
                // missing from the destination.
                cryptoStream.FlushFinalBlock();
            }
        }

        /// <summary>
        /// 使用指定的密码解密数据流。
        /// </summary>
        /// <param name="source">要解密的数据流。</param>
        /// <param name="destination">要保存解密结果的数据流。</param>
        /// <param name="password">用于解密的密码。</param>
        /// <param name="salt">用于解密的 salt。</param>
        public void Decrypt(Stream source, Stream destination, string password, string salt = null)
        {
            using (var decryptor = this.CreateDecryptor(password, salt))
            {
                // The CryptoStream is left undisposed, so the caller's source stream stays open;
                // CopyTo reads to the end, which transforms the final block.
                var cryptoStream = new CryptoStream(source, decryptor, CryptoStreamMode.Read);
                cryptoStream.CopyTo(destination);
            }
        }
        #endregion

        #region private method

        private ICryptoTransform CreateEncryptor(string password, string salt)
        {
            return this.CreateTransform(password, salt, false);
        }
        private ICryptoTransform CreateDecryptor(string password, string salt)
        {
            return this.CreateTransform(password, salt, true);
        }
        private ICryptoTransform CreateTransform(string password, string salt, bool decryptor)
        {
            Guard.ArgumentIsNotNullOrEmpty(password, "password");

            // Rfc2898DeriveBytes rejects salts shorter than 8 bytes, so a null or short salt gets
            // a fixed suffix appended. E.g. a null salt becomes the suffix alone, and a
            // 3-character salt becomes those 3 characters plus the suffix.
            if (salt == null || salt.Length < 8)
                salt = (salt ?? string.Empty) + "1_a/N)9+";

            byte[] key, iv;
            // The derivation is deterministic, and key and IV are drawn in this order from one
            // byte stream, so encryption and decryption get matching values because both run this
            // same sequence.
            using (var derivation = new Rfc2898DeriveBytes(this.Encoding.GetBytes(password), this.Encoding.GetBytes(salt), 1000))
            {
                // KeySize and BlockSize are in bits, so >> 3 gives bytes; e.g. a 256-bit key and a
                // 128-bit block give a 32-byte key and a 16-byte IV.
                key = derivation.GetBytes(this.m_algorithm.KeySize >> 3);
                iv = derivation.GetBytes(this.m_algorithm.BlockSize >> 3);
            }
            // A new transform is created for each call and is disposed by the calling method's
            // using block.
            return decryptor ? this.m_algorithm.CreateDecryptor(key, iv) : this.m_algorithm.CreateEncryptor(key, iv);
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            // Disposes only an owned algorithm and then nulls the field, so further Dispose calls
            // do nothing.
            if (this.m_needDispose && disposing && this.m_algorithm != null)
            {
                try
                {
                    this.m_algorithm.Dispose();
                }
                finally
                {
                    this.m_algorithm = null;
                }
            }
        }
        #endregion

        #region 公开静态函数
        /// <summary>
        /// 使用指定的密码加密文本。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="value">要加密的文本。</param>
        /// <param name="password">用于加密的密码。</param>
        /// <param name="salt">用于加密的 salt。</param>
        /// <returns>返回使用 Base64 编码的加密结果。</returns>
        public static string EncryptUsingBase64(SymmetricAlgorithmType algorithm,
            string value, string password, string salt = null)
        {
            // Each static helper builds a cipher with a new algorithm and the default UTF8
            // encoding, and disposes it before returning.
            using (var cipher = new SymmetricCipher(algorithm))
            {
                return cipher.EncryptUsingBase64(value, password, salt);
            }
        }
        /// <summary>
        /// 使用指定的密码解密文本。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="value">要解密的文本。</param>
        /// <param name="password">用于解密的密码。</param>
        /// <param name="salt">用于解密的 salt。</param>
        /// <returns>返回解密结果。</returns>
        public static string DecryptUsingBase64(SymmetricAlgorithmType algorithm,
            string value, string password, string salt = null)
        {
            using (var cipher = new SymmetricCipher(algorithm))
            {
                return cipher.DecryptUsingBase64(value, password, salt);
            }
        }
        /// <summary>
        /// 使用指定的密码加密文件。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="sourceFileName">要加密的文件。</param>
        /// <param name="destinationFileName">要保存加密后结果文件。</param>
        /// <param name="password">用于加密的密码。</param>
        /// <param name="salt">用于加密的 salt。</param>
        public static void EncryptFile(SymmetricAlgorithmType algorithm,
            string sourceFileName, string destinationFileName, string password, string salt = null)
        {
            using (var cipher = new SymmetricCipher(algorithm))
            {
                cipher.EncryptFile(sourceFileName, destinationFileName, password, salt);
            }
        }
        /// <summary>
        /// 使用指定的密码解密文件。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="sourceFileName">要解密的文件。</param>
        /// <param name="destinationFileName">要保存解密后结果文件。</param>
        /// <param name="password">用于解密的密码。</param>
        /// <param name="salt">用于解密的 salt。</param>
        public static void DecryptFile(SymmetricAlgorithmType algorithm,
            string sourceFileName, string destinationFileName, string password, string salt = null)
        {
            using (var cipher = new SymmetricCipher(algorithm))
            {
                cipher.DecryptFile(sourceFileName, destinationFileName, password, salt);
            }
        }
        /// <summary>
        /// 使用指定的密码加密数据流。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="source">要加密的数据流。</param>
        /// <param name="destination">要保存加密结果的数据流。</param>
        /// <param name="password">用于加密的密码。</param>
        /// <param name="salt">用于加密的 salt。</param>
        public static void Encrypt(SymmetricAlgorithmType algorithm,
            Stream source, Stream destination, string password, string salt = null)
        {
            // The caller's streams stay open; only the temporary cipher is disposed.
            using (var cipher = new SymmetricCipher(algorithm))
            {
                cipher.Encrypt(source, destination, password, salt);
            }
        }
        /// <summary>
        /// 使用指定的密码解密数据流。
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="source">要解密的数据流。</param>
        /// <param name="destination">要保存解密结果的数据流。</param>
        /// <param name="password">用于解密的密码。</param>
        /// <param name="salt">用于解密的 salt。</param>
        public static void Decrypt(SymmetricAlgorithmType algorithm,
            Stream source, Stream destination, string password, string salt = null)
        {
            using (var cipher = new SymmetricCipher(algorithm))
            {
                cipher.Decrypt(source, destination, password, salt);
            }
        }
        #endregion
    }
}
