using System.Linq;
using System.Reflection;

namespace ELMEVEX.Utils
{
    /// <summary>
    /// Copies values between objects through a shared type.
    /// </summary>
    public static class CloneHelper
    {
        /// <summary>
        /// Copies every readable and writable property that <typeparamref name="T"/> and its base
        /// interfaces declare from <paramref name="source"/> onto <paramref name="target"/>; the
        /// values themselves are not cloned.
        /// </summary>
        public static void ShallowInterfaceUpdate<T>(T source, T target)
        {
            Guard.ArgumentNotNull(source, "source");
            Guard.ArgumentNotNull(target, "target");

            foreach (var type in new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()))
            {
                foreach (PropertyInfo property in type.GetProperties())
                {
                    if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                        property.SetValue(target, property.GetValue(source, null), null);
                }
            }
        }
    }
}
