/*
 * Caches boxed booleans, the integers zero and one, and empty arrays, so callers reuse one shared
 * object instead of allocating a new one each time.
 */
using System;

namespace ELMEVEX
{
	public static class Boxes
	{
		public static readonly Object True = true;
		public static readonly Object False = false;
		public static readonly Object Zero = 0;
		public static readonly Object One = 1;
		public static readonly Object[] EmptyObjectArray = new Object[0];
		public static readonly Byte[] EmptyByteArray = new Byte[0];
		public static readonly String[] EmptyStringArray = new String[0];
		public static readonly Attribute[] EmptyAttributeArray = new Attribute[0];

		public static Object Box(Boolean value)
		{
			return value ? True : False;
		}

		public static Object Box(Int32 value)
		{
			// Only 0 and 1 come from the cache; any other value is boxed afresh on every call.
			switch (value)
			{
				case 0: return Zero;
				case 1: return One;
				default: return value;
			}
		}
	}
}
