/*
 * Produces 8-digit one-time passwords from a secret key of at least 20 bytes and a counter. The
 * counter is hashed with HMAC-SHA1, truncated to a 7-digit number, and extended with a check digit
 * from Checksum. The HMAC object is created on the first Generate call and kept until Dispose; a
 * later Generate then creates a new one.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using ELMEVEX.Utils;

namespace ELMEVEX.Cryptography
{
    /// <summary>
    /// 基于 RFC 4226 的一次性密码生成算法。
    /// </summary>
    public class OneTimePasswordGenerator : IDisposable
    {
        /// <summary>
        /// 指示密钥长度小于 20 的异常提示文本。
        /// </summary>
        private const string InvalidSecretKeyLength = "Secret must be at least 20 bytes.";

        /// <summary>
        /// A private copy of the key bytes, so later changes to a caller's array do not alter the
        /// passwords.
        /// </summary>
        private readonly byte[] m_secretKey;
        private HMACSHA1 m_hmacSha1;

        /// <summary>
        /// E.g. digit 7 maps to 5 because 14's digits sum to 5; Checksum applies it to every second
        /// digit, starting from the rightmost.
        /// </summary>
        private readonly int[] m_lut = new[]   //  using a lookup table to convert a digit
        {                                       //  into it's double digit sum
            0, 2, 4, 6, 8, 1, 3, 5, 7, 9
        };

        /// <summary>
        /// 初始化 <see cref="OneTimePasswordGenerator"/> 的新实例。
        /// </summary>
        /// <param name="secretKey">密钥。</param>
        public OneTimePasswordGenerator(string secretKey)
        {
            Guard.ArgumentIsNotNullOrEmpty(secretKey, "secretKey");

            // The 20-byte minimum is checked on the encoded bytes, not on the character count.
            this.m_secretKey = Encoding.Default.GetBytes(secretKey);
            if (this.m_secretKey.Length < 20)
                throw new ArgumentException(InvalidSecretKeyLength, "secretKey");
        }
        /// <summary>
        /// 初始化 <see cref="OneTimePasswordGenerator"/> 的新实例。
        /// </summary>
        /// <param name="secretKey">密钥。</param>
        public OneTimePasswordGenerator(byte[] secretKey)
        {
            Guard.ArgumentNotNull(secretKey, "secretKey");
            if (secretKey.Length < 20)
                throw new ArgumentException(InvalidSecretKeyLength, "secretKey");

            this.m_secretKey = secretKey.ToArray();
        }

        #region 公开函数

        /// <summary>
        /// 生成动态口令。
        /// </summary>
        /// <param name="index">动态因子。</param>
        /// <returns>返回动态口令。</returns>
        public string Generate(long index)
        {
            if (this.m_hmacSha1 == null)
                this.m_hmacSha1 = new HMACSHA1(this.m_secretKey);

            // HostToNetworkOrder makes the eight counter bytes big-endian, most significant first,
            // before they are hashed.
            var movingFactor = BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(index));
            byte[] digest = this.m_hmacSha1.ComputeHash(movingFactor);

            // HMAC-SHA1 yields 20 bytes, so digest[19] is the last byte; its low four bits give an
            // offset of 0 to 15, which keeps offset + 3 inside the digest.
            int offset = digest[19] & 0x0f;

            // Masking the first byte with 0x7f clears the sign bit, so the 31-bit value stays
            // non-negative before the modulo keeps its last 7 digits.
            int codeDigits = ((digest[offset] & 0x7f) << 24
                             | (digest[offset + 1] & 0xff) << 16
                             | (digest[offset + 2] & 0xff) << 8
                             | (digest[offset + 3] & 0xff)) % 10000000;

            int checkSum = Checksum(codeDigits);
            int result = codeDigits * 10 + checkSum;

            // The code times ten plus the check digit is at most 99,999,999, and d08 pads with
            // leading zeros, e.g. codeDigits 0 gives "00000000".
            return string.Format("{0:d08}", result);
        }
        #endregion

        private int Checksum(int codeDigits)
        {
            // E.g. for 1234567 the terms are 2+2+6+4+1+6+5 = 26, so the check digit is (10 - 6) %
            // 10 = 4 and Generate returns "12345674"; the outer % 10 turns 10 into 0 when the sum
            // is a multiple of ten.
            int double8DigitA = m_lut[(codeDigits / 1000000) % 10];
            int double8DigitB = (codeDigits / 100000) % 10;
            int double8DigitC = m_lut[(codeDigits / 10000) % 10];
            int double8DigitD = (codeDigits / 1000) % 10;
            int double8DigitE = m_lut[(codeDigits / 100) % 10];
            int double8DigitF = (codeDigits / 10) % 10;
            int double8DigitG = m_lut[codeDigits % 10];

            return (10 - ((double8DigitA +
                           double8DigitB +
                           double8DigitC +
                           double8DigitD +
                           double8DigitE +
                           double8DigitF +
                           double8DigitG) % 10)) % 10;
        }
        #region IDisposable 成员

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            if (this.m_hmacSha1 != null)
            {
                try
                {
                    this.m_hmacSha1.Dispose();
                }
                finally
                {
                    this.m_hmacSha1 = null;
                }
            }
        }
        #endregion
    }
}
