/*
 * Keeps a stack as a linked list whose head is the top and, when Limit is positive and exceeded,
 * drops items from the bottom, raising LimitExceeded with each dropped item. Push and a changed
 * Limit both run the same trimming loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ELMEVEX.Collections
{
	public class LimitedStack<T> : IEnumerable<T>
	{
        private readonly LinkedList<T> m_list = new LinkedList<T>();
		/// <summary>
		/// Zero means unbounded, which is also the initial value.
		/// </summary>
		private int _limit;

		public event EventHandler<EventArgs<T>> LimitExceeded;
		
		public int Count { get { return m_list.Count; } }
		public int Limit
		{
			get { return _limit; }
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (_limit == value)
				{
					return;
				}

				_limit = value;
				// Lowering the limit trims at once: 5 items and a new limit of 2 drop the three
				// bottom items, firing three events.
				CheckLimit();
			}
		}

		public LimitedStack(int limit)
		{
			m_list = new LinkedList<T>();
			Limit = limit;
		}
		public LimitedStack(IEnumerable<T> collection, int limit)
		{
			// The collection's first element becomes the top; excess is cut from its end, and no
			// handler can be attached yet, so none is notified.
			m_list = new LinkedList<T>(collection);
			Limit = limit;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_list.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}
		
		public bool Contains(T item)
		{
			return m_list.Contains(item);
		}

		public void Push(T item)
		{
			m_list.AddFirst(item);
			CheckLimit();
		}
        public int Remove(Func<T, bool> remove)
        {
            int count = 0;
            if (Count > 0)
            {
                var node = m_list.First;
                do
                {
                    var current = node;
                    // Next is read before the current node may be unlinked, so the walk continues;
                    // items are tested top to bottom.
                    node = node.Next;
                    if (remove(current.Value))
                    {
                        m_list.Remove(current);
                        ++count;
                    }
                } while (node != null);
            }

            return count;
        }

		public T Peek()
		{
			if (m_list.Count == 0)
			{
				throw new InvalidOperationException();
			}

			return m_list.First.Value;
		}
		
		public T Pop()
		{
			if (m_list.Count == 0)
			{
				throw new InvalidOperationException();
			}

			var value = Peek();
			m_list.RemoveFirst();

			return value;
		}

		public void Clear()
		{
			m_list.Clear();
		}
		
		private void CheckLimit()
		{
			while (Limit != 0 && Count > Limit)
			{
				var item = m_list.Last.Value;
				m_list.RemoveLast();

				if (LimitExceeded != null)
				{
					LimitExceeded(this, new EventArgs<T>(item));
				}
			}
		}
	}
}
