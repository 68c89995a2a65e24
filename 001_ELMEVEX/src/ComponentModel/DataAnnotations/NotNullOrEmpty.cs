/*
 * Requires a non-empty string, choosing the error message resource by failure: a missing value or
 * a non-string value. Subclasses set FormatArguments when they fail, and FormatErrorMessage then
 * formats the message with those arguments instead of the member name.
 */
using System.ComponentModel.DataAnnotations;
using ELMEVEX.Core.Resources;
using ELMEVEX.Reflection;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
    public class NotNullOrEmpty : ValidationAttribute
    {
        /// <summary>
        /// Set by failing checks here or in subclasses; while null, the member name is used.
        /// </summary>
        protected object[] FormatArguments { get; set; }

        public override bool IsValid(object value)
        {
            if (value == null || string.Empty.Equals(value))
            {
                ErrorMessageResourceType = typeof(ExceptionNames);
                ErrorMessageResourceName = Property.Name(() => ExceptionNames.ValueRequiredException);
                return false;
            }
            else if (!(value is string))
            {
                ErrorMessageResourceType = typeof(ExceptionNames);
                ErrorMessageResourceName = Property.Name(() => ExceptionNames.InvalidTypeExceptionF);
                // For an int value the arguments are "String" and "Int32", the expected and actual
                // type names.
                object[] args = new string[] { typeof(string).Name, value.GetType().Name };
                FormatArguments = args;
                return false;
            }

            return true;
        }

        public override string FormatErrorMessage(string name)
        {
            if (FormatArguments != null)
            {
                return string.Format(ErrorMessageString, FormatArguments);
            }

            return base.FormatErrorMessage(name);
        }
    }
}
