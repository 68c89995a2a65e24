using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ELMEVEX.Drawing
{
	/// <summary>
	/// Kolekcia odpovedajúca jednej ikone (jednej položke) s jednou alebo viac inštanciami v jednotlivých rozmeroch. Táto kolekcia je typu IList (v rámci Core knižníc).
	/// </summary>
	public sealed class IconInstanceCollection : IList<IconInstance>
	{
		/// <summary>
		/// Kept sorted by ascending Size with no two entries of the same size; Add enforces this
		/// and every Find mode relies on it.
		/// </summary>
		private readonly List<IconInstance> m_items = new List<IconInstance>(1);

		/// <summary>
		/// Počet rôznych inštancií ikon v danom rozmere.
		/// </summary>
		public int Count
		{
			[DebuggerStepThrough]
			get
			{
				return m_items.Count;
			}
		}

		/// <summary>
		/// Callers using the interface see a read-only list; only the internal Add below can insert
		/// items.
		/// </summary>
		bool ICollection<IconInstance>.IsReadOnly
		{
			[DebuggerStepThrough]
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Inštancia ikony podľa indexu.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <returns>Inštancia ikony.</returns>
		public IconInstance this[int index]
		{
			[DebuggerStepThrough]
			get
			{
				return m_items[index];
			}

			// The setter always throws, so entries can be replaced only through the internal Add.
			set
			{
				throw new System.Data.ReadOnlyException();
			}
		}

		/// <summary>
		/// Vyhľadá inštanciu ikony v danom rozmere. Rozmer je v tomto prípade vždy štvorcový.
		/// Pokiaľ presný rozmer nie je dostupný, metóda nevráti nič.
		/// </summary>
		/// <param name="size">Veľkosť v pixeloch.</param>
		/// <returns>Inštancia ikony, alebo null.</returns>
		public IconInstance Find(IconSize size)
		{
			return Find((int)size, IconSizeSerachMode.ExactSize);
		}

		/// <summary>
		/// Vyhľadá inštanciu ikony v danom rozmere. Rozmer je v tomto prípade vždy štvorcový.
		/// Pokiaľ presný rozmer nie je dostupný, metóda nevráti nič.
		/// </summary>
		/// <param name="size">Veľkosť v pixeloch.</param>
		/// <returns>Inštancia ikony, alebo null.</returns>
		public IconInstance Find(int size)
		{
			return Find(size, IconSizeSerachMode.ExactSize);
		}

		/// <summary>
		/// Vyhľadá inštanciu ikony v danom rozmere. Rozmer je v tomto prípade vždy štvorcový.
		/// V prípade že presný rozmer nie je dostupný, podľa vstupného parametru nastráni hľadanie, buď najväčšej, resp.
		/// najmenšej dostupnej, alebo najbližšej ku zadanému rozmeru.
		/// </summary>
		/// <param name="size">Veľkosť v pixeloch.</param>
		/// <param name="searchMode">Definuje mód vyhľadávania ikony v prípade že presný rozmer nie je dostupný.</param>
		/// <returns>Inštancia ikony, alebo null.</returns>
		public IconInstance Find(IconSize size, IconSizeSerachMode searchMode)
		{
			return Find((int)size, searchMode);
		}

		/// <summary>
		/// Vyhľadá inštanciu ikony v danom rozmere. Rozmer je v tomto prípade vždy štvorcový.
		/// V prípade že presný rozmer nie je dostupný, podľa vstupného parametru nastráni hľadanie, buď najväčšej, resp.
		/// najmenšej dostupnej, alebo najbližšej ku zadanému rozmeru.
		/// </summary>
		/// <param name="size">Veľkosť v pixeloch.</param>
		/// <param name="searchMode">Definuje mód vyhľadávania ikony v prípade že presný rozmer nie je dostupný.</param>
		/// <returns>Inštancia ikony, alebo null.</returns>
		public IconInstance Find(int size, IconSizeSerachMode searchMode)
		{
			// Every mode assumes m_items is in ascending size order.
			switch (searchMode)
			{
			case IconSizeSerachMode.ExactSize:
				{
					for (int i = 0; i < m_items.Count; i++)
					{
						if (m_items[i].Size == size)
							return m_items[i];
					}
				}
				break;

			// Scanning from the largest end returns the largest size not above the request. With
			// sizes 16, 32 and 48 and a request of 40, this gives 32.
			case IconSizeSerachMode.ExactSizeOrSmaller:
				{
					for (int i = m_items.Count - 1; i >= 0; i--)
					{
						if (m_items[i].Size <= size)
							return m_items[i];
					}
				}
				break;

			// Scanning from the smallest end returns the smallest size not below the request. With
			// sizes 16, 32 and 48 and a request of 20, this gives 32.
			case IconSizeSerachMode.ExactSizeOrLarger:
				{
					for (int i = 0; i < m_items.Count; i++)
					{
						if (m_items[i].Size >= size)
							return m_items[i];
					}
				}
				break;

			// This mode reads m_items[0] without a check, so it throws on an empty collection,
			// while the other modes return null.
			case IconSizeSerachMode.ExactSizeOrClosest:
				{
					int best = 0;
					int bestSizeDistance = Math.Abs(m_items[0].Size - size);
					if (bestSizeDistance == 0)
						return m_items[0];

					for (int i = 1; i < m_items.Count; i++)
					{
						int distance = Math.Abs(m_items[i].Size - size);
						if (distance == 0)
							return m_items[i];

						// Using <= means that on a tie the later, and therefore larger, entry
						// wins. With sizes 16 and 32 and a request of 24, this gives 32.
						if (distance <= bestSizeDistance)
						{
							best = i;
							bestSizeDistance = distance;
							//No break here, because if there are multiple images with same 
							//distance from size, we want the larger one due to better quality.
						}
					}

					return m_items[best];
				}

			default:
				throw new ArgumentOutOfRangeException("searchMode", searchMode, null);
			}

			// Reached only by the three directional modes when nothing matches.
			return null;
		}

		public bool Contains(IconInstance item)
		{
			return m_items.Contains(item);
		}

		public int IndexOf(IconInstance item)
		{
			return m_items.IndexOf(item);
		}

		/// <summary>
		/// Inserts while keeping ascending order. A second instance of the same size throws
		/// ArgumentException.
		/// </summary>
		internal void Add(IconInstance item)
		{
			int index = m_items.Count;

			//Reverse order, so we can rapidly jump out on the first size smaller than ours.
			while (index > 0)
			{
				// The walk starts at the largest size and stops at the first smaller one, so
				// adding sizes in ascending order costs one comparison each.
				int size = m_items[index - 1].Size;
				if (size < item.Size)
					break;
				else if (size == item.Size)
					throw new ArgumentException("", "item");

				index--;
			}

			m_items.Insert(index, item);
		}

		void ICollection<IconInstance>.CopyTo(IconInstance[] array, int arrayIndex)
		{
			m_items.CopyTo(array, arrayIndex); //Very fast (internal use of Array.Copy), so no need for implementation.
		}

		void ICollection<IconInstance>.Add(IconInstance item)
		{
			throw new System.Data.ReadOnlyException();
		}

		void IList<IconInstance>.Insert(int index, IconInstance item)
		{
			throw new System.Data.ReadOnlyException();
		}

		bool ICollection<IconInstance>.Remove(IconInstance item)
		{
			throw new System.Data.ReadOnlyException();
		}

		void IList<IconInstance>.RemoveAt(int index)
		{
			throw new System.Data.ReadOnlyException();
		}

		void ICollection<IconInstance>.Clear()
		{
			throw new System.Data.ReadOnlyException();
		}

		/// <summary>
		/// Vráti enumerátor prechádzajúci všetky dostupné inštancie ikony.
		/// </summary>
		/// <returns>Enumerátor.</returns>
		public IEnumerator<IconInstance> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
