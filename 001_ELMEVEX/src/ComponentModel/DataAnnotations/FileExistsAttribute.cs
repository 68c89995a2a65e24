/*
 * Validates that a value is a non-empty string naming an existing file, after the base null, empty
 * and type checks.
 */
using System.IO;
using ELMEVEX.Core.Resources;
using ELMEVEX.Reflection;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
    public class FileExistsAttribute : NotNullOrEmpty
    {
        public override bool IsValid(object value)
        {
            if (!base.IsValid(value))
            {
                return false;
            }

            bool exists = false;
            // Exceptions from the check are ignored and treated as the file not existing.
            try
            {
                exists = File.Exists(value as string);
            }
            catch { }

            if (!exists)
            {
                ErrorMessageResourceType = typeof(ExceptionNames);
                ErrorMessageResourceName = Property.Name(() => ExceptionNames.FileNotExistsExceptionF);
                // Supplies the path for FormatErrorMessage to insert.
                FormatArguments = new object[] { value };
                return false;
            }

            return true;
        }
    }
}
