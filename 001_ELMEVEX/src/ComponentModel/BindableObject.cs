using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ELMEVEX.ComponentModel
{
    /// <summary>
    /// Base for objects that bind to views: property setters go through SetValue, which asks
    /// OnPropertyChanging first, stores the value, calls IncreaseVersion and raises PropertyChanged.
    /// The type description is the object's own reflected one, with the property list cached until
    /// ResetCache.
    /// </summary>
    [Serializable]
    public abstract class BindableObject : INotifyPropertyChanged, ICustomTypeDescriptor
    {
        [NonSerialized]
        private PropertyDescriptorCollection m_properties;

        /// <summary>
        /// Occurs after a property value has changed; an empty property name means that every
        /// property may have changed.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value in the field when it differs from the current one and
        /// OnPropertyChanging allows it, then runs OnPropertyChanged. Returns whether the field was
        /// changed.
        /// </summary>
        protected bool SetValue<T>(string propertyName, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            if (!OnPropertyChanging(propertyName))
                return false;

            T oldValue = field;
            field = value;

            OnPropertyChanged(propertyName, oldValue, value);

            return true;
        }

        /// <summary>
        /// Raises PropertyChanged for the given property; pass an empty string to signal that all
        /// properties may have changed.
        /// </summary>
        protected void CallPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Drops the cached property list, so the next GetProperties call describes the object
        /// again.
        /// </summary>
        protected virtual void ResetCache()
        {
            m_properties = null;
        }

        /// <summary>
        /// Called once for every change made through SetValue; the base does nothing.
        /// </summary>
        protected virtual void IncreaseVersion()
        {
        }

        /// <summary>
        /// Runs before a value is stored; returning false keeps the old value and skips the change
        /// notification.
        /// </summary>
        protected virtual bool OnPropertyChanging(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// Runs after the value is stored: calls IncreaseVersion and raises PropertyChanged.
        /// </summary>
        protected virtual void OnPropertyChanged<T>(string propertyName, T oldValue, T newValue)
        {
            IncreaseVersion();
            CallPropertyChanged(propertyName);
        }

        #region ICustomTypeDescriptor

        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // noCustomTypeDesc is true, so TypeDescriptor reflects the type instead of calling back
            // into this implementation.
            if (m_properties == null)
                m_properties = TypeDescriptor.GetProperties(this, true);

            return m_properties;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(this, attributes, true);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }
}
