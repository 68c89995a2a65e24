/*
 * Holds the text fields of a license; every setter trims surrounding whitespace and keeps null as
 * null. So " ABC " is stored as "ABC" and "   " as an empty string, which License then treats as
 * missing for required fields.
 */
using System;

namespace ELMEVEX.Licensing
{
    public sealed class LicenseData
    {
        private string _id;
        private string _typeId;
        private string _productName;
        private string _subscriptionUntil;
        private string _registeredTo;
        private string _buyerName;

        public string Id { get { return _id; } set { _id = value == null ? value : value.Trim(); } }
        public string TypeId { get { return _typeId; } set { _typeId = value == null ? value : value.Trim(); } }
        public string ProductName { get { return _productName; } set { _productName = value == null ? value : value.Trim(); } }
        public string SubscriptionUntil { get { return _subscriptionUntil; } set { _subscriptionUntil = value == null ? value : value.Trim(); } }
        public string RegisteredTo { get { return _registeredTo; } set { _registeredTo = value == null ? value : value.Trim(); } }
        public string BuyerName { get { return _buyerName; } set { _buyerName = value == null ? value : value.Trim(); } }
    }
}
