using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ELMEVEX.Core.Resources;
using ELMEVEX.Licensing;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    /// <summary>
    /// Every license here is signed with the same lazily made certificate, and each one uses the
    /// "test" type registered in the static constructor.
    /// </summary>
    public class LicensingTests
    {
        private class TestLicenseType : LicenseType
        {
            public override string Name => "Test";
            public override string TermsHTML => string.Empty;
        }

        static LicensingTests()
        {
            // Creating or loading a license looks its TypeId up among the registered types; an
            // unregistered id ("other" below) is rejected. The static constructor registers "test"
            // once, before any test in the class runs.
            License.RegisterType("test", new TestLicenseType());
        }

        /// <summary>
        /// Mono's PKCS#12 import leaves out the private key of a few fresh keys in a hundred
        /// (PrivateKey is null); another certificate is made then.
        /// </summary>
        private static readonly Lazy<X509Certificate2> s_certificate = new Lazy<X509Certificate2>(() =>
        {
            X509Certificate2 certificate;
            do
                certificate = CreateSelfSignedCertificate();
            while (certificate.PrivateKey == null);
            return certificate;
        });

        /// <summary>
        /// A throw-away self-signed certificate with its private key, made in memory. Uses
        /// CertificateRequest where the runtime supports it and Mono.Security's builder on Mono,
        /// whose CertificateRequest throws PlatformNotSupportedException.
        /// </summary>
        private static X509Certificate2 CreateSelfSignedCertificate()
        {
            // The key lives only for this call; with PersistKeyInCsp false the key container is
            // not kept after the provider is disposed.
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                rsa.PersistKeyInCsp = false;
                // The type Mono.Runtime exists only on Mono, so its absence selects the
                // CertificateRequest path.
                if (Type.GetType("Mono.Runtime") == null)
                {
                    return CreateWithCertificateRequest(rsa);
                }

                // Mono.Security is reached by reflection, so the test builds and runs where that
                // assembly is absent.
                Assembly mono = Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                Type builderType = mono.GetType("Mono.Security.X509.X509CertificateBuilder");
                object builder = Activator.CreateInstance(builderType, (byte)3);
                Action<string, object> set = (name, value) => builderType.GetProperty(name).SetValue(builder, value);
                set("SerialNumber", new byte[] { 1, 2, 3 });
                set("IssuerName", "CN=ELMEVEX test");
                set("SubjectName", "CN=ELMEVEX test");
                set("SubjectPublicKey", rsa);
                set("NotBefore", DateTime.UtcNow.AddDays(-1));
                set("NotAfter", DateTime.UtcNow.AddDays(1));
                var raw = (byte[])builderType.GetMethod("Sign", new[] { typeof(AsymmetricAlgorithm) }).Invoke(builder, new object[] { rsa });

                Type pkcs12Type = mono.GetType("Mono.Security.X509.PKCS12");
                Type certificateType = mono.GetType("Mono.Security.X509.X509Certificate");
                // The certificate and its key go into one password-protected PKCS#12 blob. Loading
                // that blob gives an X509Certificate2 that carries the private key. The password
                // at 69 must match the one at 72.
                object pkcs12 = Activator.CreateInstance(pkcs12Type);
                pkcs12Type.GetProperty("Password").SetValue(pkcs12, "test");
                pkcs12Type.GetMethod("AddCertificate", new[] { certificateType }).Invoke(pkcs12, new[] { Activator.CreateInstance(certificateType, raw) });
                pkcs12Type.GetMethod("AddPkcs8ShroudedKeyBag", new[] { typeof(AsymmetricAlgorithm) }).Invoke(pkcs12, new object[] { rsa });
                return new X509Certificate2((byte[])pkcs12Type.GetMethod("GetBytes").Invoke(pkcs12, null), "test", X509KeyStorageFlags.Exportable);
            }
        }

        private static X509Certificate2 CreateWithCertificateRequest(RSA rsa)
        {
            var request = new CertificateRequest("CN=ELMEVEX test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Both paths end in PFX bytes reloaded with the password "test", so both platforms
            // hand back a certificate made the same way.
            byte[] pfx = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1)).Export(X509ContentType.Pfx, "test");
            return new X509Certificate2(pfx, "test", X509KeyStorageFlags.Exportable);
        }

        private static LicenseData CreateData()
        {
            // The Id has spaces around it; the first test expects "42" after the round trip, so
            // the padding is dropped. SubscriptionUntil is read back as the date 2030-01-01.
            return new LicenseData { Id = " 42 ", TypeId = "test", ProductName = "ELMEVEX", SubscriptionUntil = "2030-01-01", RegisteredTo = "ACME", BuyerName = "Jane" };
        }

        [Fact]
        public void LicenseCreatedWithCertificateValidatesAfterSavingAndLoading()
        {
            // The license is signed with the certificate's private key and checked against the
            // same certificate after a save to disk and a reload.
            License license = License.Create(CreateData(), s_certificate.Value);
            string path = Path.GetTempFileName();
            try
            {
                license.Save(path);
                License loaded = License.FromFile(path);

                Assert.Equal("42", loaded.Id);
                Assert.Equal("ACME", loaded.RegisteredTo);
                Assert.Equal("Test", loaded.Type.Name);
                Assert.Equal(new DateTime(2030, 1, 1), loaded.SubscriptionUntil);
                Assert.True(loaded.ValidateSignature(s_certificate.Value));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LicenseWithAChangedFieldIsRejected()
        {
            string xml = License.Create(CreateData(), s_certificate.Value).ToXML();
            // Only the buyer's text changes, and the XML still loads (116). The signature still
            // covers "Jane", so validation has to fail.
            License forged = License.FromString(xml.Replace("<BuyerName>Jane<", "<BuyerName>Mallory<"));

            Assert.Equal("Mallory", forged.BuyerName);
            Assert.False(forged.ValidateSignature(s_certificate.Value));
        }

        [Fact]
        public void LicenseRejectsGarbageMissingFieldsAndUnknownTypes()
        {
            var garbage = Assert.ThrowsAny<Exception>(() => License.FromString("not a licence"));
            // Input that is not license XML fails with a message equal to
            // ExceptionNames.LicenseDataException; any exception type is accepted.
            Assert.Equal(ExceptionNames.LicenseDataException, garbage.Message);

            string unknownType = License.Create(CreateData(), s_certificate.Value).ToXML().Replace("<TypeId>test<", "<TypeId>other<");
            Assert.ThrowsAny<Exception>(() => License.FromString(unknownType));

            LicenseData data = CreateData();
            // A ProductName of only spaces counts as missing, and Create throws
            // LicenseDataException before anything is signed.
            data.ProductName = "   ";
            Assert.Throws<LicenseDataException>(() => License.Create(data, s_certificate.Value));
        }
    }
}
