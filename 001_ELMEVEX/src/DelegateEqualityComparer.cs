/*
 * Adapts an equality delegate to IEqualityComparer. GetHashCode returns 0 for every value, which
 * stays consistent with whatever equality the delegate defines.
 */
using System;
using System.Collections.Generic;
using ELMEVEX.Utils;

namespace ELMEVEX
{
	public class DelegateEqualityComparer<T> : IEqualityComparer<T>
	{
		private readonly Func<T, T, Boolean> m_equals;

		public DelegateEqualityComparer(Func<T, T, Boolean> equals)
		{
			Guard.ArgumentNotNull(equals, "equals");

			m_equals = equals;
		}

		public Boolean Equals(T x, T y)
		{
			return m_equals(x, y);
		}

		public Int32 GetHashCode(T obj)
		{
			return 0;
		}
	}
}
