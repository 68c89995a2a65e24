/*
 * Validation attribute that accepts any non-null value, including empty strings.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
	public class NotNullAttribute : ValidationAttribute
	{
		public override bool IsValid(object value)
		{
			return value != null;
		}
	}
}
