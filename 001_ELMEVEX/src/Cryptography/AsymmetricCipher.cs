/*
 * Wraps an RSA instance to encrypt and decrypt bytes or text with PKCS#1 v1.5 padding, and creates
 * RSA key pairs as CSP blobs. Text is turned into bytes with Encoding, passed through the RSA
 * call, then turned into text by Base64Encoder with the default character set. Decryption runs the
 * same path backwards, so both sides must use the same encoding. An instance built from a key blob
 * owns its provider and releases it on Dispose, while one given an RSA object leaves that object
 * to the caller. AsymmetricKeyPair carries the exported private and public blobs, which can be fed
 * back into the blob constructor.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using ELMEVEX.Text;
using ELMEVEX.Utils;

namespace ELMEVEX.Cryptography
{
    /// <summary>
    /// 提供RSA加密算法。
    /// </summary>
    public sealed class AsymmetricCipher : IDisposable
    {
        /// <summary>
        /// Used when no size is given. 2048 bits gives a 256-byte modulus, so under PKCS#1 v1.5
        /// padding each Encrypt call takes at most 245 bytes (256 minus 11) and returns 256 bytes.
        /// </summary>
        private const int DefaultDwKeySize = 2048;
        /// <summary>
        /// Lower bound for GenerateKeyPair(int). Requests below 1024 bits are rejected before any
        /// provider is created.
        /// </summary>
        private const int MinDwKeySize = 1024;
        /// <summary>
        /// Stays null until Encoding is assigned, and the getter treats null as UTF-8.
        /// </summary>
        private Encoding _encoding = null;

        /// <summary>
        /// 获取或设置文本内容使用的编码。默认值为<see cref="Encoding.UTF8"/>。
        /// </summary>
        public Encoding Encoding
        {
            get { return this._encoding ?? Encoding.UTF8; }
            set
            {
                // Null is refused, so once an encoding is set it cannot be put back to the UTF-8
                // fallback.
                Guard.ArgumentNotNull(value, "value");
                this._encoding = value;
            }
        }

        #region 构造参数

        /// <summary>
        /// 实例化加密机。
        /// </summary>
        /// <param name="algorithm">加密算法。</param>
        public AsymmetricCipher(RSA algorithm)
        {
            Guard.ArgumentNotNull(algorithm, "algorithm");

            // A passed-in RSA object stays owned by the caller, so Dispose leaves it open.
            this.m_needDispose = false;
            this.m_algorithm = algorithm;
        }
        /// <summary>
        /// 实例化加密机。
        /// </summary>
        /// <param name="keyBlob">加密算法使用的公钥或秘钥。</param>
        public AsymmetricCipher(byte[] keyBlob)
        {
            Guard.ArgumentIsNotNullOrEmpty(keyBlob, "keyBlob");

            this.m_needDispose = true;
            // This provider is created here and owned by the instance. The imported blob decides
            // what works: a public-only blob supports Encrypt, while Decrypt needs a blob exported
            // with private parameters.
            this.m_algorithm = new RSACryptoServiceProvider();
            ((ICspAsymmetricAlgorithm)this.m_algorithm).ImportCspBlob(keyBlob);
        }
        #endregion

        #region 加密与解密 - Base64

        /// <summary>
        /// 使用 BASE64 编码进行加密。
        /// </summary>
        /// <param name="value">要加密的值。</param>
        public string EncryptUsingBase64(string value)
        {
            // The whole text is encrypted as one block, so its encoded byte count must fit the
            // padding limit of the key, for example 245 bytes for a 2048-bit key.
            byte[] buffer = this.Encoding.GetBytes(value);
            buffer = this.Encrypt(buffer);
            return Base64Encoder.Encode(buffer, Base64CharacterSet.Default);
        }
        /// <summary>
        /// 使用 BASE64 编码进行解密。
        /// </summary>
        /// <param name="value">经过 RSA 加密后的 BASE64 编码的字符串。</param>
        public string DecryptUsingBase64(string value)
        {
            byte[] buffer = Base64Encoder.Decode(value, Base64CharacterSet.Default);
            buffer = this.Decrypt(buffer);
            return this.Encoding.GetString(buffer);
        }
        #endregion

        #region 加密与解密 - 基本字节数组

        /// <summary>
        /// 加密。
        /// </summary>
        /// <param name="value">要加密的值。</param>
        public byte[] Encrypt(byte[] value)
        {
            // The padding is fixed to PKCS#1 v1.5 here and in Decrypt, and the other party must
            // use the same padding for the bytes to round-trip.
            return this.m_algorithm.Encrypt(value, RSAEncryptionPadding.Pkcs1);
        }

        /// <summary>
        /// 解密。
        /// </summary>
        /// <param name="value">经过 RSA 加密后的原始字节数组。</param>
        public byte[] Decrypt(byte[] value)
        {
            return this.m_algorithm.Decrypt(value, RSAEncryptionPadding.Pkcs1);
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
            // Only an owned provider is released, and the null check turns a second Dispose call
            // into a no-op.
            if (this.m_needDispose && disposing && this.m_algorithm != null)
            {
                try
                {
                    // PersistKeyInCsp is cleared first so that the key container is not left in
                    // the CSP store after disposal.
                    if (this.m_algorithm is RSACryptoServiceProvider)
                        ((RSACryptoServiceProvider)this.m_algorithm).PersistKeyInCsp = false;
                    this.m_algorithm.Dispose();
                }
                finally
                {
                    // The field is reset even if disposal throws, so later Dispose calls skip this
                    // block.
                    this.m_algorithm = null;
                }
            }
        }
        #endregion

        private readonly bool m_needDispose;
        private RSA m_algorithm;

        #region 公开静态函数

        /// <summary>
        /// 使用默认密钥长度（2048 位）生成RSA秘钥并导出到文件。
        /// </summary>
        /// <param name="privateKeyFileName">导出的私钥文件路径。</param>
        /// <param name="publicKeyFileName">导出的公钥文件路径。</param>
        public static void GenerateKeyPair(string privateKeyFileName,
            string publicKeyFileName)
        {
            GenerateKeyPair(DefaultDwKeySize, privateKeyFileName, publicKeyFileName);
        }

        /// <summary>
        /// 使用指定的密钥长度生成RSA秘钥并导出到文件。
        /// </summary>
        /// <param name="dwKeySize">秘钥大小。</param>
        /// <param name="privateKeyFileName">导出的私钥文件路径。</param>
        /// <param name="publicKeyFileName">导出的公钥文件路径。</param>
        public static void GenerateKeyPair(int dwKeySize,
            string privateKeyFileName, string publicKeyFileName)
        {
            AsymmetricKeyPair keyPair = GenerateKeyPair(dwKeySize);
            // File.WriteAllBytes overwrites any existing file at either path.
            File.WriteAllBytes(privateKeyFileName, keyPair.PrivateKey);
            File.WriteAllBytes(publicKeyFileName, keyPair.PublicKey);
        }

        /// <summary>
        /// 使用默认密钥长度（2048 位）创建 <see cref="AsymmetricKeyPair"/>。
        /// </summary>
        /// <returns>返回新创建的密钥对。</returns>
        public static AsymmetricKeyPair GenerateKeyPair()
        {
            return GenerateKeyPair(DefaultDwKeySize);
        }
        /// <summary>
        /// 使用指定的密钥长度创建 <see cref="AsymmetricKeyPair"/>。
        /// </summary>
        /// <param name="dwKeySize">密钥长度。</param>
        /// <returns>返回新创建的密钥对。</returns>
        public static AsymmetricKeyPair GenerateKeyPair(int dwKeySize)
        {
            Guard.ArgumentInRange(dwKeySize, "dwKeySize", MinDwKeySize, int.MaxValue);

            using (var algorithm = new RSACryptoServiceProvider(dwKeySize))
            {
                try
                {
                    // ExportCspBlob(true) includes the private parameters and is passed first,
                    // which matches the constructor's privateKey, publicKey order.
                    // ExportCspBlob(false) exports only the public part.
                    return new AsymmetricKeyPair(
                        algorithm.ExportCspBlob(true),
                        algorithm.ExportCspBlob(false));
                }
                finally
                {
                    // This runs before the using block disposes the provider, so the generated key
                    // is not kept in a CSP container.
                    algorithm.PersistKeyInCsp = false;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 提供非对称算法生成的公钥和私钥。
    /// </summary>
    public class AsymmetricKeyPair
    {
        /// <summary>
        /// 获取私钥。
        /// </summary>
        public byte[] PrivateKey { get; }
        /// <summary>
        /// 获取公钥。
        /// </summary>
        public byte[] PublicKey { get; }

        /// <summary>
        /// 使用已知的公钥和私钥创建新实例。
        /// </summary>
        /// <param name="privateKey">私钥。</param>
        /// <param name="publicKey">公钥。</param>
        public AsymmetricKeyPair(byte[] privateKey, byte[] publicKey)
        {
            // Both blobs must be non-null and non-empty. The arrays are then stored by reference.
            Guard.ArgumentIsNotNullOrEmpty(publicKey, "publicKey");
            Guard.ArgumentIsNotNullOrEmpty(privateKey, "privateKey");

            this.PrivateKey = privateKey;
            this.PublicKey = publicKey;
        }

        /// <summary>
        /// 获取使用 Base64 编码后的私钥。
        /// </summary>
        public string GetPrivateKeyAsBase64String()
        {
            // Uses the same character set as the cipher's text methods, so Base64Encoder.Decode
            // with that set gives back a blob the constructors accept.
            return Base64Encoder.Encode(this.PrivateKey, Base64CharacterSet.Default);
        }

        /// <summary>
        /// 获取使用 Base64 编码后的公钥。
        /// </summary>
        public string GetPublicKeyAsBase64String()
        {
            return Base64Encoder.Encode(this.PublicKey, Base64CharacterSet.Default);
        }
    }
}
