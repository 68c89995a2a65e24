using System;
using System.ComponentModel;
using System.Reflection;

using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    /// <summary>
    /// One side of a <see cref="DataBinding"/>: a named member read and, when writable, written
    /// through untyped delegates.
    /// </summary>
    public class DataBindingMember
    {
        /// <summary>
        /// Set when the member was built from a property descriptor; change notifications are
        /// handed to it.
        /// </summary>
        private readonly PropertyDescriptor m_descriptor;

        /// <summary>
        /// Gets the delegate that reads the member from a component.
        /// </summary>
        public Func<object, object> Getter { get; }

        /// <summary>
        /// Gets the delegate that writes the member of a component; null when the member is
        /// read-only.
        /// </summary>
        public Action<object, object> Setter { get; }

        /// <summary>
        /// Gets the member name; empty for the member that stands for the component itself.
        /// </summary>
        public string MemberName { get; }

        /// <summary>
        /// Gets the type of the member value.
        /// </summary>
        public Type MemberType { get; }

        /// <summary>
        /// Gets whether the member can be written.
        /// </summary>
        public bool CanWrite
        {
            get { return Setter != null; }
        }

        private DataBindingMember(string memberName, Type memberType, Func<object, object> getter, Action<object, object> setter, PropertyDescriptor descriptor)
        {
            MemberName = memberName;
            MemberType = memberType;
            Getter = getter;
            Setter = setter;
            m_descriptor = descriptor;
        }

        /// <summary>
        /// Subscribes the handler to changes of this member on the component. Only members built
        /// from a property descriptor report changes; for the others this does nothing.
        /// </summary>
        public void AddValueChanged(object component, EventHandler handler)
        {
            if (m_descriptor != null && component != null)
                m_descriptor.AddValueChanged(component, handler);
        }

        /// <summary>
        /// Removes a handler added by <see cref="AddValueChanged"/>.
        /// </summary>
        public void RemoveValueChanged(object component, EventHandler handler)
        {
            if (m_descriptor != null && component != null)
                m_descriptor.RemoveValueChanged(component, handler);
        }

        /// <summary>
        /// Returns the member name.
        /// </summary>
        public override string ToString()
        {
            return MemberName;
        }

        /// <summary>
        /// Builds a member from delegates; pass a null setter for a read-only member.
        /// </summary>
        public static DataBindingMember Create(Type memberType, string memberName, Func<object, object> getter, Action<object, object> setter)
        {
            Guard.ArgumentNotNull(memberType, "memberType");
            Guard.ArgumentNotNull(memberName, "memberName");
            Guard.ArgumentNotNull(getter, "getter");

            return new DataBindingMember(memberName, memberType, getter, setter, null);
        }

        /// <summary>
        /// Builds a member over a property descriptor; a read-only descriptor gives a member
        /// without a setter.
        /// </summary>
        public static DataBindingMember Create(PropertyDescriptor descriptor)
        {
            Guard.ArgumentNotNull(descriptor, "descriptor");

            Action<object, object> setter = null;
            if (!descriptor.IsReadOnly)
                setter = (component, value) => descriptor.SetValue(component, value);

            return new DataBindingMember(descriptor.Name, descriptor.PropertyType, component => descriptor.GetValue(component), setter, descriptor);
        }

        /// <summary>
        /// Builds a member for a property or public field of the component; the component's own
        /// type description is asked first, so custom descriptors are honoured.
        /// </summary>
        public static DataBindingMember Create(object component, string memberName)
        {
            Guard.ArgumentNotNull(component, "component");
            Guard.ArgumentIsNotNullOrEmpty(memberName, "memberName");

            var descriptor = TypeDescriptor.GetProperties(component)[memberName];
            if (descriptor != null)
                return Create(descriptor);

            return Create(component.GetType(), memberName);
        }

        /// <summary>
        /// Builds a member for a property or public instance field of the type.
        /// </summary>
        public static DataBindingMember Create(Type type, string memberName)
        {
            Guard.ArgumentNotNull(type, "type");
            Guard.ArgumentIsNotNullOrEmpty(memberName, "memberName");

            var descriptor = TypeDescriptor.GetProperties(type)[memberName];
            if (descriptor != null)
                return Create(descriptor);

            var field = type.GetField(memberName, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                Action<object, object> setter = null;
                if (!field.IsInitOnly && !field.IsLiteral)
                    setter = (component, value) => field.SetValue(component, value);

                return new DataBindingMember(field.Name, field.FieldType, component => field.GetValue(component), setter, null);
            }

            throw new ArgumentException(string.Format("Type \"{0}\" has no property or field \"{1}\".", type.FullName, memberName), "memberName");
        }

        /// <summary>
        /// Builds a read-only member that stands for the component itself, read as its string
        /// form; a null component reads as null.
        /// </summary>
        public static DataBindingMember CreateToString()
        {
            return new DataBindingMember(string.Empty, typeof(string), component => component != null ? component.ToString() : null, null, null);
        }
    }
}
