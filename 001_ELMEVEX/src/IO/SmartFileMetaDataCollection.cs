/*
 * Read-only lookup of custom string metadata by key; Empty is a shared instance that reports no
 * keys.
 */
namespace ELMEVEX.IO
{
    public abstract class SmartFileMetaDataCollection
    {
        public static readonly SmartFileMetaDataCollection Empty = new EmptyCollection();

        private sealed class EmptyCollection : SmartFileMetaDataCollection
        {
            public override bool ContainsKey(string key)
            {
                return false;
            }

            public override bool TryGetValue(string key, out string value)
            {
                value = null;
                return false;
            }

            public override string GetValue(string key)
            {
                // The empty collection has no value to return, so GetValue throws; callers can use
                // TryGetValue to avoid the exception.
                throw new System.ArgumentOutOfRangeException();
            }
        }

        public abstract bool ContainsKey(string key);
        public abstract bool TryGetValue(string key, out string value);
        public abstract string GetValue(string key);
    }
}
