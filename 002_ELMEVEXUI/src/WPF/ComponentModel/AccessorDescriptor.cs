using System;
using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    /// <summary>
    /// Base of the descriptors that say how a control reads values (text, colors, intervals ...)
    /// from the objects of one component type. Each value is held in an <see cref="Accessor{T}"/>.
    /// </summary>
    public abstract class AccessorDescriptor
    {
        /// <summary>
        /// Gets the type of the objects the accessors read; property names are looked up on it.
        /// </summary>
        public Type ComponentType { get; }

        /// <summary>
        /// Initializes a descriptor for objects of the given type.
        /// </summary>
        /// <param name="componentType">The type of the objects the accessors read.</param>
        protected AccessorDescriptor(Type componentType)
        {
            Guard.ArgumentNotNull(componentType, "componentType");
            this.ComponentType = componentType;
        }

        /// <summary>
        /// Replaces an accessor field. The value may be null (clears the field), an
        /// <see cref="Accessor{T}"/>, the name of a property of <see cref="ComponentType"/>, a
        /// <see cref="Func{Object, T}"/> or another delegate taking the object.
        /// </summary>
        /// <typeparam name="T">The type of the value the accessor returns.</typeparam>
        /// <param name="field">The accessor field to replace.</param>
        /// <param name="value">The new accessor, property name or delegate.</param>
        /// <returns>True when the field changed.</returns>
        protected bool SetAccessor<T>(ref Accessor<T> field, object value)
        {
            Accessor<T> accessor;
            if (value == null)
                accessor = null;
            else if (value is Accessor<T> given)
                accessor = given;
            else if (value is string name)
            {
                if (field != null && field.PropertyName == name)
                    return false;
                accessor = new Accessor<T>(this.ComponentType, name);
            }
            else if (value is Func<object, T> func)
            {
                if (field != null && field.Delegate == func)
                    return false;
                accessor = new Accessor<T>(func);
            }
            else if (value is Delegate del)
                accessor = new Accessor<T>(x => (T)del.DynamicInvoke(x));
            else
                throw new ArgumentException("Expected an accessor, a property name or a delegate.", "value");

            if (ReferenceEquals(field, accessor))
                return false;
            field = accessor;
            return true;
        }
    }
}
