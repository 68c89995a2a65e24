/*
 * Holds display text either as a literal string or as a string property found by name on a
 * resource type, whose value is read again on each ToString call. Null or a zero-length literal
 * counts as empty, but a resolved property never does.
 */
using System;

using System.Reflection;
using System.Resources;

namespace ELMEVEX.Globalization
{
    public struct LocalizedString
    {
        /// <summary>
        /// Holds a string, a PropertyInfo for a string property, or null, as in a default instance.
        /// </summary>
        readonly object m_value;

        public bool IsEmpty
        {
            get { return (m_value is string) ? ((string)m_value).Length == 0 : m_value == null; }
        }

        public LocalizedString(string text)
        {
            m_value = text;
        }

        public LocalizedString(Type resourceType, string resourceName)
        {
            if (resourceType == null || string.IsNullOrWhiteSpace(resourceName))
            {
                m_value = resourceName;
                return;
            }

            PropertyInfo property = resourceType.GetProperty(resourceName);

            // A missing or non-string property keeps the name itself as the text. GetValue with a
            // null target later works only for a static property.
            this.m_value = (property != null && property.PropertyType == typeof(string)) ? (object)property : resourceName;
        }

        public override string ToString()
        {
            if (m_value is string)
            {
                return (string)m_value;
            }

            if (m_value is PropertyInfo)
            {
                return (string)((PropertyInfo)m_value).GetValue(null, null);
            }

            return string.Empty;
        }

        public static implicit operator LocalizedString(string value)
        {
            return new LocalizedString(value);
        }
    }
}
