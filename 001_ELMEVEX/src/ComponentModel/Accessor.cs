/*
 * Wraps a Func<object, T> getter that reads a value from a component passed as object. The getter
 * is either built from a named property found through ELMEVEX.Reflection.Property or supplied
 * directly by the caller. Only the property-based form keeps the PropertyInfo, so ComponentType,
 * PropertyName and ToString fall back to typeof(object), null and the delegate's own text for the
 * delegate-based form.
 */
using System;
using System.Reflection;

using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    /// <summary>
    /// 表示一个通用访问器。支持通过指定一个属性名称来构造属性访问器，或通过手工构建访问器。
    /// </summary>
    public class Accessor<T>
    {
        /// <summary>
        /// 获取 Getter 的委托，用于访问组件的属性值。
        /// </summary>
        public Func<object, T> Delegate { get; }

        /// <summary>
        /// 获取属性的所有者类型。
        /// </summary>
        public Type ComponentType
        {
            get { return this.m_property == null ? typeof(object) : this.m_property.DeclaringType; }
        }
        /// <summary>
        /// 获取属性名称。
        /// </summary>
        public string PropertyName
        {
            get
            {
                return this.m_property == null ? null : this.m_property.Name;
            }
        }

        /// <summary>
        /// Set only by the property constructor; null marks a delegate-based accessor, and the
        /// ComponentType, PropertyName and ToString fallbacks test for that.
        /// </summary>
        private readonly PropertyInfo m_property;
        /// <summary>
        /// 实例化一个属性访问器。
        /// </summary>
        /// <param name="componentType">属性的所有者类型。</param>
        /// <param name="propertyName">该类型的属性名称。</param>
        public Accessor(Type componentType, string propertyName)
        {
            Guard.ArgumentNotNull(componentType, "componentType");
            Guard.ArgumentIsNotNullOrWhiteSpace(propertyName, "propertyName");

            this.m_property = ELMEVEX.Reflection.Property.Get(componentType, propertyName, false, false);
            // A null lookup result becomes an ArgumentException naming the missing property, so no
            // accessor is created without a getter.
            if (this.m_property == null)
                throw new ArgumentException(string.Format("Property \"{0}\" not found.", propertyName));

            this.Delegate = Reflection.Property.BuildGetAccessor<T>(this.m_property);
        }
        /// <summary>
        /// 实例化一个属性访问器。
        /// </summary>
        /// <param name="value">用于获取属性当前值的该属性 Getter 方法。</param>
        public Accessor(Func<object, T> value)
        {
            Guard.ArgumentNotNull(value, "value");
            this.Delegate = value;
        }
        /// <summary>
        /// 获取当前访问器的字符串表示形式。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.m_property == null ? this.Delegate.ToString() : this.m_property.Name;
        }
    }
}
