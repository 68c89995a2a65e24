/*
 * Flags repeated items in a collection, compared directly or by one named property read through
 * reflection, recording each repeat after its first occurrence with its index. Non-enumerable
 * values, null included, pass; a string is checked character by character.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using ELMEVEX.Reflection;
using ELMEVEX.Text;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	public class UniqueAttribute : CollectionValidationAttribute
	{
		public string PropertyName { get; set; }

		public override bool IsValid(object value, List<InvalidEntry> entries)
		{
			IEnumerable enumerable = value as IEnumerable;
			if (enumerable == null)
			{
				return true;
			}

			// Materialised so the first item can be read by index before the walk.
			IList list = enumerable is IList ? (IList)enumerable : enumerable.Cast<object>().ToList();
			bool result = true;

			bool withPropertyName = !string.IsNullOrEmpty(this.PropertyName);
			HashSet<object> set = new HashSet<object>();

			if (withPropertyName)
			{
				PropertyInfo propertyInfo = null;
				if (list.Count == 0)
				{
					return true;
				}
				
				object firstItem = list[0];
				if (firstItem != null)
				{
					propertyInfo = Property.Get(firstItem.GetType(), PropertyName, false, false);
				}
				// A null first item or a type without the property skips the check and reports
				// valid.
				if (propertyInfo == null)
				{
					return true;
				}

				int j = 0;
				foreach (object item in list)
				{
					object itemValue = item == null ? null : propertyInfo.GetValue(item, null);
					// Repeats follow HashSet equality, with two nulls counting as equal; for [a,
					// b, a, a] indices 2 and 3 are reported.
					if (!set.Add(itemValue))
					{
						AddNotUnique(entries, j, item);
						result = false;
					}
					j++;
				}
			}
			else
			{
				int i = 0;
				foreach (object item in list)
				{
					if (!set.Add(item))
					{
						AddNotUnique(entries, i, item);
						result = false;
					}
					i++;
				}
			}

			return result;
		}

		private void AddNotUnique(List<InvalidEntry> entries, int index, object item)
		{
			if (entries != null)
			{
				entries.Add(new InvalidEntry(index, item, string.IsNullOrEmpty(PropertyName) ? null : new [] { PropertyName }));
			}
		}
	}
}
