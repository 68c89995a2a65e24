/*
 * Rejects null, non-string values, empty strings and strings of only whitespace such as "  "; any
 * other string passes.
 */
using System.ComponentModel.DataAnnotations;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
    public class NotNullOrWhiteSpaceAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            string stringValue = value as string;
            if (stringValue == null)
            {
                return false;
            }
            else
            {
                return !string.IsNullOrWhiteSpace(stringValue);
            }
        }
    }
}
