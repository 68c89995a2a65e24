/*
 * Orders items of type T by one property, read through a PropertyDescriptor, in ascending or
 * descending order. The constructor picks a comparer for the property type and decides whether to
 * fall back to hash ordering. Compare reads the property from both items and multiplies the result
 * by the direction sign. Initialize replaces only the descriptor and direction, so the comparer
 * and hash mode still reflect the property type given to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace ELMEVEX.Collections.ObjectModel
{
    internal class SortableBindingListPropertyComparer<T>: IComparer<T>
    {
        private readonly System.Collections.IComparer m_comparer;
        private PropertyDescriptor m_propertyDescriptor;
        /// <summary>
        /// Direction sign: 1 for ascending and -1 for descending. For example, a comparer result of
        /// 1 becomes -1 when the order is descending.
        /// </summary>
        private int m_reverse;
        private readonly bool m_compareHash;

        public SortableBindingListPropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            this.m_propertyDescriptor = property;
            System.Collections.IComparer ascComparer;
            // DateTime gets a delegate comparer that calls DateTime.CompareTo; every other type
            // takes the reflective branch below.
            if (property.PropertyType == typeof(System.DateTime))
            {
                ascComparer = new DelegateComparer<System.DateTime>((x, y) => x.CompareTo(y));
            }
            else
            {
                System.Type comparerClass = typeof(System.Collections.Generic.Comparer<>).MakeGenericType(new System.Type[] {
			                        property.PropertyType
		                        });
                // Default is a static property, so InvokeMember reads it with a null target.
                // Casting the result to the non-generic IComparer lets it compare the boxed
                // objects that GetValue returns, and it sorts null before any value.
                ascComparer = ((System.Collections.IComparer)comparerClass.InvokeMember("Default", BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.Public, null, null, null));
            }
            this.m_comparer = ascComparer;
            this.m_reverse = (direction == ListSortDirection.Ascending ? 1 : -1);
            // Property types that do not implement IComparable (nullable types are judged by their
            // underlying type) are ordered by the absolute value
            // of their hash codes, which gives a stable but meaningless order.
            m_compareHash = !typeof(IComparable).IsAssignableFrom(Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
        }

        public int Compare(T x, T y)
        {
            if (m_compareHash)
            {
                object xv = m_propertyDescriptor.GetValue(x);
                object yv = m_propertyDescriptor.GetValue(y);
                // Null counts as 0, the lowest absolute hash, so in ascending order nulls sort
                // together with values whose hash is 0.
                int xh = xv != null ? Math.Abs(xv.GetHashCode()) : 0;
                int yh = yv != null ? Math.Abs(yv.GetHashCode()) : 0;
                return m_reverse * xh.CompareTo(yh);
            }
            else
            {
                return m_reverse * this.m_comparer.Compare(m_propertyDescriptor.GetValue(x), m_propertyDescriptor.GetValue(y));
            }
        }

        public void Initialize(PropertyDescriptor descriptor, ListSortDirection direction)
        {
            this.m_propertyDescriptor = descriptor;
            this.m_reverse = (direction == ListSortDirection.Ascending ? 1 : -1);
        }
    }
}
