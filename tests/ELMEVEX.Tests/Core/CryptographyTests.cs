/*
 * Round-trip and rejection tests for the symmetric cipher, the RSA-based asymmetric cipher, the
 * hash helper, DSA signing and the one-time password generator. Each cipher is checked by
 * encrypting, then decrypting and comparing with the input. Wrong, empty or unsupported inputs
 * must fail with specific exception types. Temporary files are removed in a finally block even
 * when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ELMEVEX.Cryptography;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class CryptographyTests
    {
        [Fact]
        public void SymmetricCipherRoundTripsTextAndFiles()
        {
            // Non-ASCII letters make the round trip exercise text encoding as well as the cipher.
            string secret = "Zażółć gęślą jaźń";
            // Decrypting needs the same password and salt that were used here.
            string encrypted = SymmetricCipher.EncryptUsingBase64(SymmetricAlgorithmType.AES, secret, "pass", "salt");

            Assert.NotEqual(secret, encrypted);
            Assert.Equal(secret, SymmetricCipher.DecryptUsingBase64(SymmetricAlgorithmType.AES, encrypted, "pass", "salt"));

            string plain = Path.GetTempFileName(), cipher = Path.GetTempFileName(), back = Path.GetTempFileName();
            try
            {
                // 5000 bytes counting 0 to 255 and repeating, which spans many cipher blocks.
                byte[] data = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(plain, data);
                SymmetricCipher.EncryptFile(SymmetricAlgorithmType.TripleDES, plain, cipher, "pass");
                SymmetricCipher.DecryptFile(SymmetricAlgorithmType.TripleDES, cipher, back, "pass");

                // The cipher file must differ from the plain data, and the decrypted copy must
                // match it exactly.
                Assert.NotEqual(data, File.ReadAllBytes(cipher));
                Assert.Equal(data, File.ReadAllBytes(back));
            }
            finally
            {
                File.Delete(plain);
                File.Delete(cipher);
                File.Delete(back);
            }

            // The caller's streams stay open after Encrypt and Decrypt.
            var source = new MemoryStream(Encoding.UTF8.GetBytes(secret));
            var encryptedStream = new MemoryStream();
            var decryptedStream = new MemoryStream();
            SymmetricCipher.Encrypt(SymmetricAlgorithmType.AES, source, encryptedStream, "pass");
            // The output stream is rewound before it is read back.
            encryptedStream.Position = 0;
            SymmetricCipher.Decrypt(SymmetricAlgorithmType.AES, encryptedStream, decryptedStream, "pass");
            decryptedStream.Position = 0;
            Assert.Equal(secret, new StreamReader(decryptedStream).ReadToEnd());
        }

        [Fact]
        public void SymmetricCipherRejectsWrongPasswordAndEmptyPassword()
        {
            string encrypted = SymmetricCipher.EncryptUsingBase64(SymmetricAlgorithmType.AES, "some longer secret text", "right");

            // ThrowsAny accepts CryptographicException or any subclass for the wrong password.
            Assert.ThrowsAny<CryptographicException>(() => SymmetricCipher.DecryptUsingBase64(SymmetricAlgorithmType.AES, encrypted, "wrong"));
            // An empty password is refused with an ArgumentException whose ParamName is
            // "password".
            var ex = Assert.Throws<ArgumentException>(() => SymmetricCipher.EncryptUsingBase64(SymmetricAlgorithmType.AES, "x", ""));
            Assert.Equal("password", ex.ParamName);
            // Constructing the cipher with SymmetricAlgorithmType.Unknown must throw
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SymmetricCipher(SymmetricAlgorithmType.Unknown));
        }

        /// <summary>
        /// An RSA subclass that imports a CSP key blob and forwards only export, import and encrypt
        /// to an inner RSACryptoServiceProvider.
        /// </summary>
        class OwnRsa : RSA
        {
            readonly RSACryptoServiceProvider inner = new RSACryptoServiceProvider();
            public OwnRsa(byte[] keyBlob) { inner.ImportCspBlob(keyBlob); }
            public override RSAParameters ExportParameters(bool includePrivateParameters) => inner.ExportParameters(includePrivateParameters);
            public override void ImportParameters(RSAParameters parameters) => inner.ImportParameters(parameters);
            public override byte[] Encrypt(byte[] data, RSAEncryptionPadding padding) => inner.Encrypt(data, padding);
        }

        [Fact]
        public void AsymmetricCipherRoundTripsWithKeyPair()
        {
            AsymmetricKeyPair keys = AsymmetricCipher.GenerateKeyPair();
            string encrypted;
            // Encryption uses only the public key.
            using (var publicCipher = new AsymmetricCipher(keys.PublicKey))
            {
                encrypted = publicCipher.EncryptUsingBase64("message");
            }
            // The private key is passed through its Base64 form and decoded back to bytes.
            using (var privateCipher = new AsymmetricCipher(Convert.FromBase64String(keys.GetPrivateKeyAsBase64String())))
            using (var ownRsaCipher = new AsymmetricCipher(new OwnRsa(keys.PublicKey)))
            {
                Assert.Equal("message", privateCipher.DecryptUsingBase64(encrypted));
                // An RSA that is not the CSP one encrypts the same way.
                Assert.Equal("other", privateCipher.DecryptUsingBase64(ownRsaCipher.EncryptUsingBase64("other")));
            }

            // A 512-bit key size is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => AsymmetricCipher.GenerateKeyPair(512));
        }

        [Fact]
        public void HashManagerGivesKnownDigestsWithSaltAppended()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", HashManager.Hash(HashAlgorithmType.MD5, "abc"));
            // The salt is appended to the data: hashing "abc" with salt "def" equals hashing
            // "abcdef".
            Assert.Equal(HashManager.Hash(HashAlgorithmType.SHA256, "abcdef"), HashManager.Hash(HashAlgorithmType.SHA256, "abc", "def"));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes("abc")))
            {
                // Hashing a stream gives the same bytes as the framework's SHA1 over the UTF-8
                // text.
                Assert.Equal(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("abc")), HashManager.HashBytes(HashAlgorithmType.SHA1, stream));
            }

            // Casting null to string selects the string overload, which reports ParamName "data".
            var ex = Assert.Throws<ArgumentNullException>(() => HashManager.Hash(HashAlgorithmType.MD5, (string)null));
            Assert.Equal("data", ex.ParamName);
        }

        [Fact]
        public void SignManagerVerifiesOnlyUnchangedData()
        {
            // DSA signs a SHA-1 hash, so the caller passes the 20-byte hash of the data.
            AsymmetricKeyPair keys = SignManager.GenerateKeyPair();
            byte[] hash = HashManager.HashBytes(HashAlgorithmType.SHA1, "document");
            // A text hash, such as HashManager's hex one, is signed as text.
            string textHash = HashManager.Hash(HashAlgorithmType.SHA1, "document");
            byte[] signature;
            string textSignature;
            using (var signer = new SignManager(keys.PrivateKey))
            {
                // The private key signs, and only the public key is used to verify below.
                signature = signer.CreateSignature(hash);
                textSignature = signer.CreateSignatureUsingBase64(textHash);
            }
            using (var verifier = new SignManager(keys.PublicKey))
            {
                Assert.True(verifier.VerifySignature(hash, signature));
                // "documenT" differs by the case of one letter, and that is enough for the
                // signature to fail.
                Assert.False(verifier.VerifySignature(HashManager.HashBytes(HashAlgorithmType.SHA1, "documenT"), signature));
                Assert.True(verifier.VerifySignatureUsingBase64(textHash, textSignature));
                Assert.False(verifier.VerifySignatureUsingBase64(HashManager.Hash(HashAlgorithmType.SHA1, "documenT"), textSignature));
            }
        }

        [Fact]
        public void OneTimePasswordIsStableEightDigitsWithLuhnCheck()
        {
            // The generator takes a 20-character secret; the shorter "too short" is rejected at
            // the end.
            using (var generator = new OneTimePasswordGenerator("12345678901234567890"))
            {
                string first = generator.Generate(1);

                Assert.Matches("^[0-9]{8}$", first);
                // The same counter gives the same code, and a different counter gives a different
                // one.
                Assert.Equal(first, generator.Generate(1));
                Assert.NotEqual(first, generator.Generate(2));
                // RFC 4226 Appendix D: the 6-digit HOTP codes sit after the first digit.
                Assert.Equal("287082", first.Substring(1, 6));
                Assert.Equal("520489", generator.Generate(9).Substring(1, 6));
                // Luhn: doubling every second digit from the right, the digit sum is a multiple of 10.
                int sum = first.Reverse().Select((c, i) => (c - '0') * (i % 2 + 1)).Sum(d => d > 9 ? d - 9 : d);
                Assert.Equal(0, sum % 10);
            }

            Assert.Throws<ArgumentException>(() => new OneTimePasswordGenerator("too short"));
        }
    }
}
