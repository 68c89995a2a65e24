using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ELMEVEX.ComponentModel
{
    /// <summary>
    /// Typed lookups in the attribute collection of a property or type descriptor.
    /// </summary>
    public static class AttributeCollectionExtensions
    {
        /// <summary>
        /// Returns the first attribute of type T, subclasses included, or null when there is
        /// none.
        /// </summary>
        public static T GetFirstOrDefault<T>(this AttributeCollection attributes) where T : Attribute
        {
            return attributes.GetAll<T>().FirstOrDefault();
        }

        /// <summary>
        /// Yields every attribute of type T, subclasses included, in collection order.
        /// </summary>
        public static IEnumerable<T> GetAll<T>(this AttributeCollection attributes) where T : Attribute
        {
            if (attributes == null)
                return Enumerable.Empty<T>();
            return attributes.OfType<T>();
        }
    }
}
