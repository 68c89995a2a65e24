/*
 * Batches property-change notifications per owner object, so nested edits raise each changed name
 * once, after the outermost transaction closes. All open transactions on one owner share a single
 * TransactionData entry in the static s_transactions map. Constructors increment its CallCount and
 * Dispose decrements it. Names recorded through the constructor, PropertyChanged or
 * CallPropertyChanged collect in a set while the entry exists. At zero the entry is removed and
 * the stored caller runs once per collected name. CallPropertyChanged on an owner with no open
 * transaction raises at once.
 */
using System;
using System.Collections.Generic;
using ELMEVEX.Collections.ObjectModel;
using ELMEVEX.Utils;

namespace ELMEVEX.ComponentModel
{
    public class NotifyPropertyChangedTransaction : IDisposable
    {
        private readonly object m_owner;
        private readonly TransactionData m_data;
        private bool m_disposed;
        /// <summary>
        /// An entry exists for exactly as long as at least one transaction on that owner is
        /// undisposed.
        /// </summary>
        private static readonly Dictionary<object, TransactionData> s_transactions = new Dictionary<object, TransactionData>();

        public NotifyPropertyChangedTransaction(object owner, Action<string> propertyChangedEventCaller)
        {
            Guard.ArgumentNotNull(owner, "owner");
            Guard.ArgumentNotNull(propertyChangedEventCaller, "propertyChangedEventCaller");
            m_owner = owner;

            // A nested transaction reuses the existing entry, so the caller passed to a later
            // constructor is ignored and the first one is kept.
            if (!s_transactions.TryGetValue(m_owner, out m_data))
            {
                m_data = new TransactionData
                {
                    PropertyChangedEventCaller = propertyChangedEventCaller,
                };

                s_transactions.Add(m_owner, m_data);
            }

            m_data.CallCount++;
        }

        public NotifyPropertyChangedTransaction(object owner, Action<string> propertyChangedEventCaller, string propertyName)
            : this(owner, propertyChangedEventCaller)
        {
            Guard.ArgumentIsValidPropertyName(propertyName, "propertyName");

            m_data.Properties.Add(propertyName);
        }

        /// <summary>
        /// A transaction that is never disposed still gives back its share of the count when
        /// collected, which can raise the batched notifications on the finalizer thread.
        /// </summary>
        ~NotifyPropertyChangedTransaction()
        {
            Dispose();
        }

        public void PropertyChanged(string propertyName)
        {
            Guard.ArgumentIsValidPropertyName(propertyName, "propertyName");

            // The HashSet drops duplicate names, so a property changed several times inside one
            // transaction is announced once.
            m_data.Properties.Add(propertyName);
        }

        public void Dispose()
        {
            // Makes each instance decrement the shared count only once, however often Dispose is
            // called.
            if (m_disposed)
                return;

            // Example: an outer transaction brings CallCount to 1 and an inner one to 2 and
            // records "Name". Disposing the inner one leaves 1 and raises nothing. Disposing the
            // outer one reaches 0 and raises "Name" once.
            if ((--m_data.CallCount) == 0)
            {
                // The entry is removed before raising, so handlers that call CallPropertyChanged
                // on this owner get an immediate notification instead of adding to a set that is
                // no longer read.
                s_transactions.Remove(m_owner);

                // HashSet enumeration order is unspecified, so names are not guaranteed to be
                // raised in the order they were recorded.
                foreach (var propertyName in m_data.Properties)
                {
                    m_data.PropertyChangedEventCaller(propertyName);
                }
            }

            m_disposed = true;

            GC.SuppressFinalize(this);
        }

        public static void CallPropertyChanged(object owner, Action<string> propertyChangedEventCaller, string propertyName)
        {
            Guard.ArgumentNotNull(owner, "owner");
            Guard.ArgumentNotNull(propertyChangedEventCaller, "propertyChangedEventCaller");
            Guard.ArgumentIsValidPropertyName(propertyName, "propertyName");

            TransactionData data;
            if (s_transactions.TryGetValue(owner, out data))
            {
                // Delegate equality is compared: a caller that differs from the one stored by the
                // open transaction is rejected rather than replacing it.
                if (propertyChangedEventCaller != data.PropertyChangedEventCaller)
                    throw new ArgumentException("propertyChangedEventCaller");

                data.Properties.Add(propertyName);
            }
            else
            {
                propertyChangedEventCaller(propertyName);
            }
        }

        private class TransactionData
        {
            public int CallCount;
            public Action<string> PropertyChangedEventCaller;
            public readonly HashSet<string> Properties = new HashSet<string>();
        }
    }
}
