/*
 * Creates and checks DSA signatures over text or bytes, and creates DSA key pairs as CSP blobs.
 * Text is turned into bytes with Encoding, digested with SHA1 through HashManager, and then
 * signed. The signature travels as text through Base64Encoder. Verification repeats the same
 * digest and decodes the signature before checking it. An instance built from a key blob owns its
 * DSACryptoServiceProvider and releases it on Dispose, while a passed-in DSA object stays with the
 * caller. Key pairs are returned as AsymmetricKeyPair, the same type the RSA cipher uses.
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
    /// 提供数字签名服务。支持 DSA（Digital Signature Algorithm） 数字签名算法。
    /// </summary>
    public sealed class SignManager : IDisposable
    {
        /// <summary>
        /// Serves both as the default size and as the smallest size GenerateKeyPair(int) accepts.
        /// </summary>
        private const int DefaultDwKeySize = 1024;

        #region 私有变量
        /// <summary>
        /// True only when the constructor created the provider from a key blob, which makes this
        /// instance responsible for disposing it.
        /// </summary>
        private readonly bool m_needDispose;
        private DSA m_algorithm;

        /// <summary>
        /// Stays null until Encoding is assigned, and the getter treats null as UTF-8.
        /// </summary>
        private Encoding _encoding = null;
        #endregion

        /// <summary>
        /// 获取或设置文本内容使用的编码。默认值为<see cref="Encoding.UTF8"/>。
        /// </summary>
        public Encoding Encoding
        {
            get { return this._encoding ?? Encoding.UTF8; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                this._encoding = value;
            }
        }

        #region 构造参数

        /// <summary>
        /// 实例化 <see cref="SignManager"/> 类的新实例。
        /// </summary>
        /// <param name="algorithm">DSA 算法。</param>
        public SignManager(DSA algorithm)
        {
            Guard.ArgumentNotNull(algorithm, "algorithm");

            // A passed-in DSA object stays owned by the caller, so Dispose leaves it open.
            this.m_needDispose = false;
            this.m_algorithm = algorithm;
        }
        /// <summary>
        /// 实例化 <see cref="SignManager"/> 类的新实例。
        /// </summary>
        /// <param name="keyBlob">算法使用的（满足 DSA 标准的）私钥。</param>
        public SignManager(byte[] keyBlob)
        {
            Guard.ArgumentIsNotNullOrEmpty(keyBlob, "keyBlob");

            this.m_needDispose = true;
            // Owned by this instance. Signing needs a blob exported with private parameters, while
            // a public-only blob is enough for verification.
            this.m_algorithm = new DSACryptoServiceProvider();
            ((ICspAsymmetricAlgorithm)this.m_algorithm).ImportCspBlob(keyBlob);
        }
        #endregion

        #region 计算数字签名 - Base64

        /// <summary>
        /// 使用 DSA 算法计算数字签名。
        /// </summary>
        /// <param name="hash">要计算签名的基础块。</param>
        public string CreateSignatureUsingBase64(string hash)
        {
            // DSA signs a 20-byte SHA1 digest, so the text is digested first.
            var buffer = HashManager.HashBytes(HashAlgorithmType.SHA1, this.Encoding.GetBytes(hash));
            // For a 1024-bit key this yields a 40-byte signature, made of the two 20-byte values r
            // and s placed one after the other.
            buffer = this.CreateSignature(buffer);
            return Base64Encoder.Encode(buffer, Base64CharacterSet.Default);
        }

        /// <summary>
        /// 使用 DSA 算法验证数字签名。
        /// </summary>
        /// <param name="hash">要计算签名的基础块。</param>
        /// <param name="signature">要验证的数字签名。</param>
        public bool VerifySignatureUsingBase64(string hash, string signature)
        {
            // Must use the same encoding and the same SHA1 digest as the signing side, or a valid
            // signature will not match.
            var buffer = HashManager.HashBytes(HashAlgorithmType.SHA1, this.Encoding.GetBytes(hash));
            var sign = Base64Encoder.Decode(signature, Base64CharacterSet.Default);
            return this.VerifySignature(buffer, sign);
        }
        #endregion

        #region 计算数字签名 - 基本字节数组

        /// <summary>
        /// 使用 DSA 算法计算数字签名。
        /// </summary>
        /// <param name="hash">要计算签名的基础块。</param>
        public byte[] CreateSignature(byte[] hash)
        {
            // The input must already be a digest, because the provider signs the bytes as given
            // and does not hash them again.
            return this.m_algorithm.CreateSignature(hash);
        }

        /// <summary>
        /// 使用 DSA 算法验证数字签名。
        /// </summary>
        /// <param name="hash">要计算签名的基础块。</param>
        /// <param name="signature">要验证的数字签名。</param>
        public bool VerifySignature(byte[] hash, byte[] signature)
        {
            return this.m_algorithm.VerifySignature(hash, signature);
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
                    if (this.m_algorithm is DSACryptoServiceProvider)
                        ((DSACryptoServiceProvider)this.m_algorithm).PersistKeyInCsp = false;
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

        #region 公开静态函数

        /// <summary>
        /// 使用默认密钥长度（1024 位）生成DSA秘钥并导出到文件。
        /// </summary>
        /// <param name="privateKeyFileName">导出的私钥文件路径。</param>
        /// <param name="publicKeyFileName">导出的公钥文件路径。</param>
        public static void GenerateKeyPair(string privateKeyFileName,
            string publicKeyFileName)
        {
            GenerateKeyPair(DefaultDwKeySize, privateKeyFileName, publicKeyFileName);
        }

        /// <summary>
        /// 使用指定的密钥长度生成DSA秘钥并导出到文件。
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
        /// 使用默认密钥长度（1024 位）创建 <see cref="AsymmetricKeyPair"/>。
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
            // Sizes below 1024 are rejected here. This check sets no upper limit of its own, so
            // larger values are left for the provider constructor to accept or refuse.
            Guard.ArgumentInRange(dwKeySize, "dwKeySize", DefaultDwKeySize, int.MaxValue);

            using (var algorithm = new DSACryptoServiceProvider(dwKeySize))
            {
                try
                {
                    // The blob exported with private parameters goes first, which matches the
                    // constructor's privateKey, publicKey order.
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
}
