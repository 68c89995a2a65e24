/*
 * Signs license fields with an X.509 certificate's RSA key and checks them again, storing both as
 * XML with a Data element and a base64 Signature element. Create and ValidateSignature hash the
 * same text, the XML string built by DataToXMLElement, so signing and checking agree only while
 * that layout stays fixed. A static table maps type ids to LicenseType objects. RegisterType must
 * fill it before Create or FromString runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using ELMEVEX.Core.Resources;

namespace ELMEVEX.Licensing
{
    public sealed class License
    {
        private readonly LicenseData Data;
        /// <summary>
        /// Shared by every license in the process; keys are matched case-sensitively by the default
        /// string comparer.
        /// </summary>
        private static readonly Dictionary<string, LicenseType> s_licenseTypes = new Dictionary<string, LicenseType>();

        public string Id
        {
            get { return Data.Id; }
        }

        public string TypeId
        {
            get { return Data.TypeId; }
        }

        public string ProductName
        {
            get { return Data.ProductName; }
        }

        public DateTime SubscriptionUntil
        {
            get
            {
                DateTime val;

                // A missing or unparsable value gives default(DateTime), which is
                // DateTime.MinValue, instead of an error; parsing uses the current culture.
                return DateTime.TryParse(Data.SubscriptionUntil, out val) ? val : default(DateTime);
            }
        }

        public string RegisteredTo
        {
            get { return Data.RegisteredTo; }
        }

        public string BuyerName
        {
            get { return Data.BuyerName; }
        }

        public string Signature { get; private set; }

        public LicenseType Type { get; private set; }


        private License(LicenseData data)
        {
            Data = data;
        }

        public bool ValidateSignature(X509Certificate2 certificate)
        {
            var formatter = new RSAPKCS1SignatureDeformatter(certificate.PublicKey.Key);

            formatter.SetHashAlgorithm("SHA1");
            // Rebuilds from the stored data the text that Create hashed, so any change in element
            // names, order or field values makes the check fail.
            string text = DataToXMLElement(Data).ToString();
            byte[] signedHashValue = Convert.FromBase64String(Signature);
            byte[] bt = Encoding.Default.GetBytes(text);
            byte[] inArray = SHA1.Create().ComputeHash(bt);

            return formatter.VerifySignature(inArray, signedHashValue);
        }

        public string ToXML()
        {
            var xmlDocument = new XDocument(new XElement("License", DataToXMLElement(Data), new XElement("Signature", Signature)));

            return xmlDocument.ToString();
        }

        public void Save(string fileName)
        {
            File.WriteAllText(fileName, ToXML());
        }

        public static License Create(LicenseData data, X509Certificate2 certyficate)
        {
            // Must run before GetTypeById, because TryGetValue throws on a null TypeId.
            CheckIsDataCorrect(data);

            var formatter = new RSAPKCS1SignatureFormatter(certyficate.PrivateKey);

            formatter.SetHashAlgorithm("SHA1");
            string text = DataToXMLElement(data).ToString();
            byte[] bt = Encoding.Default.GetBytes(text);
            byte[] inArray = SHA1.Create().ComputeHash(bt);
            string base64String = Convert.ToBase64String(formatter.CreateSignature(inArray));

            // An unregistered TypeId is not rejected here, unlike in FromString; Type is then
            // null.
            return new License(data)
            {
                Type = GetTypeById(data.TypeId),
                Signature = base64String
            };
        }

        public static License FromFile(string fileName)
        {
            string xml = File.ReadAllText(fileName);

            return FromString(xml);
        }

        public static License FromString(string xml)
        {
            try
            {
                XDocument xmlDoc = XDocument.Parse(xml);

                // Missing child elements read as null through the explicit string cast; a missing
                // Data element makes the next lines throw.
                XElement data = xmlDoc.Root.Element("Data");
                var licenseData = new LicenseData
                {
                    Id = (string)data.Element("Id"),
                    TypeId = (string)data.Element("TypeId"),
                    ProductName = (string)data.Element("ProductName"),
                    SubscriptionUntil = (string)data.Element("SubscriptionUntil"),
                    RegisteredTo = (string)data.Element("RegisteredTo"),
                    BuyerName = (string)data.Element("BuyerName")
                };

                CheckIsDataCorrect(licenseData);

                var license = new License(licenseData)
                {
                    Type = GetTypeById(licenseData.TypeId),
                    Signature = (string)xmlDoc.Root.Element("Signature")
                };

                if (license.Type == null)
                    throw new Exception(ExceptionNames.InvalideLicensesTypeException);

                return license;
            }
            catch
            {
                // Every failure in the try block, including the unregistered-type check and bad
                // XML, ends as a plain Exception with the LicenseDataException message, and the
                // original exception is not kept.
                throw new Exception(ExceptionNames.LicenseDataException);
            }
        }

        public static void RegisterType(string typeId, LicenseType type)
        {
            // Add throws on a duplicate or null typeId, so each id can be registered once.
            s_licenseTypes.Add(typeId, type);
        }

        private static LicenseType GetTypeById(string typeId)
        {
            LicenseType val;
            // Leaves val null when the id is not registered.
            s_licenseTypes.TryGetValue(typeId, out val);
            return val;
        }

        private static void CheckIsDataCorrect(LicenseData data)
        {
            // Only these three fields are required; whitespace-only values already arrive empty
            // because LicenseData trims them.
            if (string.IsNullOrEmpty(data.Id) ||
                string.IsNullOrEmpty(data.TypeId) ||
                string.IsNullOrEmpty(data.ProductName))
            {
                throw new LicenseDataException(ExceptionNames.LicenseDataException);
            }
        }

        private static XElement DataToXMLElement(LicenseData data)
        {
            // Absent fields still produce empty elements, so every license hashes the same element
            // layout.
            return new XElement("Data",
                new XElement("Id", data.Id),
                new XElement("TypeId", data.TypeId),
                new XElement("ProductName", data.ProductName),
                new XElement("SubscriptionUntil", data.SubscriptionUntil),
                new XElement("RegisteredTo", data.RegisteredTo),
                new XElement("BuyerName", data.BuyerName)
                );
        }
    }
}
