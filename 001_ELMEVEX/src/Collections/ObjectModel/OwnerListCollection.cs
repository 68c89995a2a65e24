/*
 * Keeps a list whose items point back to one owner object, using the supplied getter and setter
 * delegates to read and write each item's owner. An item that already has an owner is rejected;
 * inserting or setting an item attaches it to Owner and removing or replacing an item detaches it
 * with null. Register and Unregister hooks bracket each attach and detach, and clearing removes
 * items one by one so each goes through the remove path.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.Collections.ObjectModel
{
	public class OwnerListCollection<TOwner, TItem> : ListCollection<TItem> where TOwner : class
	{
		#region Fields

		/// <summary>
		/// Delegate that reads an item's current owner; OnValidate treats any non-null result as
		/// "already owned".
		/// </summary>
		private readonly Func<TItem, TOwner> m_getOwner;
		/// <summary>
		/// Delegate that writes an item's owner; called with Owner to attach and with null to
		/// detach.
		/// </summary>
		private readonly Action<TItem, TOwner> m_setOwner;

		#endregion

		#region Properties

		protected TOwner Owner { get; }

		#endregion

		public OwnerListCollection(TOwner owner, Func<TItem, TOwner> getOwner, Action<TItem, TOwner> setOwner)
		{
		    Guard.ArgumentNotNull(owner, "owner");
			Guard.ArgumentNotNull(getOwner, "getOwner");
			Guard.ArgumentNotNull(setOwner, "setOwner");

			Owner = owner;
			m_getOwner = getOwner;
			m_setOwner = setOwner;
		}

		#region ListCollection

		protected override void OnValidate(TItem value)
		{
			if (m_getOwner(value) != null)
				throw new InvalidOperationException("Object already has an owner.");
		}

		protected virtual void Register(TItem value)
		{ }

		protected virtual void RegisterComplete(TItem value)
		{ }

		protected virtual void Unregister(TItem value)
		{ }

		protected virtual void UnregisterComplete(TItem value)
		{ }

		/// <summary>
		/// A replaced item is unregistered and detached and the new item is registered and attached
		/// before the list slot changes.
		/// </summary>
		protected sealed override void OnSet(int index, TItem oldValue, TItem newValue)
		{
			Unregister(oldValue);
			Register(newValue);
			m_setOwner(oldValue, null);
			m_setOwner(newValue, Owner);
		}

		protected sealed override void OnSetComplete(int index, TItem oldValue, TItem newValue)
		{
			UnregisterComplete(oldValue);
			RegisterComplete(newValue);
		}

		protected sealed override void OnInsert(int index, TItem value)
		{
			Register(value);
			m_setOwner(value, Owner);
		}

		protected override void OnInsertComplete(int index, TItem value)
		{
			RegisterComplete(value);
		}

		protected sealed override void OnRemove(int index, TItem value)
		{
			Unregister(value);
			m_setOwner(value, null);
		}

		protected sealed override void OnRemoveComplete(int index, TItem value)
		{
			UnregisterComplete(value);
		}

		/// <summary>
		/// Removes from the last index down so each RemoveAt leaves the indices still to visit
		/// unchanged, and every item runs OnRemove and OnRemoveComplete and loses its owner; the
		/// clear hooks below are therefore left empty.
		/// </summary>
		internal sealed override void ClearInner()
		{
			for (int i = (Count - 1); i >= 0; i--)
				RemoveAt(i);
		}

		protected sealed override void OnClear()
		{ }

		protected sealed override void OnClearComplete()
		{ }

		#endregion
	}
}
