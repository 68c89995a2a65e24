/*
 * Builds PropertyDescriptor instances from delegates, so a property can be exposed to
 * component-model consumers without a reflected member behind it. PropertyDescriptorHelper wraps
 * getter and setter delegates into ExpressionPropertyDescriptor<T, PT>. Its GetValue and SetValue
 * map the component to T and call them, and a null setter yields a read-only descriptor. When the
 * property type is known only as a Type object, the helper reaches a private generic factory
 * through Method.Invoke. The descriptor also turns INotifyPropertyChanged events into
 * value-changed notifications, subscribing once per component while handlers are attached.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;
using ELMEVEX.Reflection;
using ELMEVEX.UI;
using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    public static class PropertyDescriptorHelper
    {
        public static PropertyDescriptor Create<OwnerType, PropertyType>(string propertyName, Func<OwnerType, PropertyType> getter, Action<OwnerType, PropertyType> setter = null, Attribute[] attributes = null)
        {
            // The component is cast straight to OwnerType, so a component of another type throws
            // InvalidCastException when the descriptor is used.
            Func<object, OwnerType> getRealComponentMethod = x => (OwnerType)x;

            return new ExpressionPropertyDescriptor<OwnerType, PropertyType>(propertyName, getRealComponentMethod, getter, setter, attributes);
        }

        public static PropertyDescriptor Create<OwnerType>(string propertyName, Type propertyType, Func<OwnerType, object> getter, Action<OwnerType, object> setter = null, Attribute[] attributes = null)
        {
            // propertyType exists only at run time, so CreateInner is named as a string and given
            // OwnerType and propertyType as type arguments; renaming CreateInner means changing
            // this string.
            return (PropertyDescriptor)Method.Invoke(typeof(PropertyDescriptorHelper), "CreateInner", true, new[] { typeof(OwnerType), propertyType }, new object[] { propertyName, getter, setter, attributes });
        }

        public static PropertyDescriptor Create(string propertyName, Type ownerType, Type propertyType, Func<object, object> getter, Action<object, object> setter = null, Attribute[] attributes = null)
        {
            // Same route as above but to CreateInner2, with both the owner and the property type
            // supplied at run time.
            return (PropertyDescriptor)Method.Invoke(typeof(PropertyDescriptorHelper), "CreateInner2", true, new[] { ownerType, propertyType }, new object[] { propertyName, getter, setter, attributes });
        }

        private static PropertyDescriptor CreateInner<OwnerType, PropertyType>(string propertyName, Func<OwnerType, object> getter, Action<OwnerType, object> setter = null, Attribute[] attributes = null)
        {
            // The getter's object result passes through DataHelper.TryChangeTypeDefault with
            // default(PropertyType) as the fallback. The setter is wrapped to accept PropertyType,
            // and a null setter stays null, so the descriptor is read-only.
            return new ExpressionPropertyDescriptor<OwnerType, PropertyType>(propertyName, x => (OwnerType)x, x => DataHelper.TryChangeTypeDefault(getter(x), default(PropertyType)), setter != null ? (x, v) => setter(x, v) : (Action<OwnerType, PropertyType>)null, attributes);
        }

        private static PropertyDescriptor CreateInner2<OwnerType, PropertyType>(string propertyName, Func<object, object> getter, Action<object, object> setter = null, Attribute[] attributes = null)
        {
            // Here the getter and setter take the component as object, so the OwnerType-cast
            // component is handed to them as is.
            return new ExpressionPropertyDescriptor<OwnerType, PropertyType>(propertyName, x => (OwnerType)x, x => DataHelper.TryChangeTypeDefault(getter.Invoke(x), default(PropertyType)), setter != null ? (x, v) => setter(x, v) : (Action<OwnerType, PropertyType>)null, attributes);
        }
    }

    public sealed class ExpressionPropertyDescriptor<T, PT> : PropertyDescriptor
    {
        private readonly Func<T, PT> m_getMethod;
        private readonly Action<T, PT> m_setMethod;
        /// <summary>
        /// Maps the raw component to T before the getter or setter sees it.
        /// </summary>
        private readonly Func<object, T> m_getRealComponentMethod;
        private EventDescriptor realIPropChangedEvent = null;
        /// <summary>
        /// Set after the first lookup, so a type whose cached result is null is not examined again.
        /// </summary>
        private bool m_iPropChangedEventValueQueried = false;

        public override string DisplayName
        {
            // The display name comes from a UIMemberDescriptor built over this descriptor rather
            // than from the base implementation.
            get { return UIMemberDescriptor.Create(this).DisplayName; }
        }

        public override bool IsReadOnly
        {
            get { return m_setMethod == null; }
        }

        /// <summary>
        /// A writable property can be reset; resetting assigns the default value of the property type.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return !IsReadOnly;
        }

        public override Type ComponentType
        {
            get { return typeof(T); }
        }

        public override Type PropertyType
        {
            get { return typeof(PT); }
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Always false, so serializers consulting this descriptor never treat the value as
            // needing persistence.
            return false;
        }

        public override bool SupportsChangeEvents
        {
            // Actual notifications come from the INotifyPropertyChanged bridge installed in
            // AddValueChanged.
            get { return true; }
        }

        public ExpressionPropertyDescriptor(string propertyName, Func<object, T> getRealComponentMethod, Func<T, PT> getMethod, Action<T, PT> setMethod = null, Attribute[] attributes = null) : base(propertyName, attributes)
        {
            m_getMethod = getMethod;
            m_setMethod = setMethod;
            m_getRealComponentMethod = getRealComponentMethod;
        }

        public override object GetValue(object component)
        {
            // A null component yields null without calling the getter.
            if (component == null)
                return null;

            return m_getMethod(m_getRealComponentMethod(component));
        }

        public override void SetValue(object component, object value)
        {
            // Writes to a read-only descriptor are ignored silently rather than throwing.
            if (IsReadOnly)
                return;

            // The value is cast directly to PT with no conversion, so a value of another type
            // throws InvalidCastException.
            m_setMethod(m_getRealComponentMethod(component), (PT)value);
        }

        public override void ResetValue(object component)
        {
            // The default of the property type is assigned, so value-type properties reset as well.
            SetValue(m_getRealComponentMethod(component), default(PT));
        }

        public override bool Equals(object obj)
        {
            // Descriptors built from different delegate instances compare unequal even when their
            // lambdas have identical bodies.
            if (!base.Equals(obj))
                return false;

            var portDescriptor = obj as ExpressionPropertyDescriptor<T, PT>;
            if (portDescriptor == null)
                return false;

            return Equals(m_getMethod, portDescriptor.m_getMethod) &&
                   Equals(m_setMethod, portDescriptor.m_setMethod) &&
                   Equals(m_getRealComponentMethod, portDescriptor.m_getRealComponentMethod);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var result = base.GetHashCode();
                // Multiplies and xors in an unchecked context so overflow wraps instead of
                // throwing; a null delegate contributes 0.
                result = (result * 397) ^ (m_getMethod != null ? m_getMethod.GetHashCode() : 0);
                result = (result * 397) ^ (m_setMethod != null ? m_setMethod.GetHashCode() : 0);
                result = (result * 397) ^ (m_getRealComponentMethod != null ? m_getRealComponentMethod.GetHashCode() : 0);
                return result;
            }
        }

        private EventDescriptor IPropChangedEventValue
        {
            get
            {
                if (!m_iPropChangedEventValueQueried)
                {
                    m_iPropChangedEventValueQueried = true;
                    // Only a ComponentType that implements INotifyPropertyChanged gets the
                    // interface's PropertyChanged event descriptor; otherwise the cached value
                    // stays null and no bridge is installed.
                    if (typeof(INotifyPropertyChanged).IsAssignableFrom(ComponentType))
                        realIPropChangedEvent = TypeDescriptor.GetEvents(typeof(INotifyPropertyChanged))["PropertyChanged"];
                }
                return realIPropChangedEvent;
            }
            set
            {
                realIPropChangedEvent = value;
                m_iPropChangedEventValueQueried = true;
            }
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
            // Checked before base.AddValueChanged, so the component's PropertyChanged is
            // subscribed only for the first handler registered on that component.
            if (GetValueChangedHandler(component) == null)
            {
                var eventDescriptor = IPropChangedEventValue;
                if (eventDescriptor != null)
                    eventDescriptor.AddEventHandler(component, new PropertyChangedEventHandler(OnINotifyPropertyChanged));
            }

            base.AddValueChanged(component, handler);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            base.RemoveValueChanged(component, handler);

            // Checked after the base removal, so the bridge is removed only when the last handler
            // is gone. A new delegate instance unsubscribes correctly because delegates compare
            // equal by target and method.
            if (GetValueChangedHandler(component) == null)
            {
                var eventDescriptor = IPropChangedEventValue;
                if (eventDescriptor != null)
                    eventDescriptor.RemoveEventHandler(component, new PropertyChangedEventHandler(OnINotifyPropertyChanged));
            }
        }

        protected override void OnValueChanged(object component, EventArgs e)
        {
            base.OnValueChanged(component, e);
        }

        internal void OnINotifyPropertyChanged(object component, PropertyChangedEventArgs e)
        {
            // Forwards events that carry no property name, or whose name matches Name ignoring
            // case under the invariant culture; events for other properties are dropped.
            if (string.IsNullOrEmpty(e.PropertyName) || string.Compare(e.PropertyName, Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                OnValueChanged(component, e);
        }
    }
}
