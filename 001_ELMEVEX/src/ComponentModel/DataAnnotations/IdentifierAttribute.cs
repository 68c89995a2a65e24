/*
 * Accepts strings made only of letters, digits and underscores that do not start with a digit, so
 * "_a1" passes while "1a" and "a-b" fail.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
    public class IdentifierAttribute : ValidationAttribute
    {
        public bool AllowEmpty { get; set; }

        public override bool IsValid(object value)
        {
            string stringValue = value as string;
            if (stringValue == null || stringValue.Length == 0)
            {
                // Non-string values also land here, since the cast yields null.
                return AllowEmpty;
            }

            if (stringValue.Length > 0)
            {
                if (stringValue.All(x => char.IsLetterOrDigit(x) || x == '_'))
                {
                    return !char.IsDigit(stringValue[0]);
                }
            }

            return false;
        }
    }
}
