/*
 * Validates that a value is a non-empty string naming an existing directory, running the base
 * checks first.
 */
using System.IO;
using ELMEVEX.Core.Resources;
using ELMEVEX.Reflection;

namespace ELMEVEX.ComponentModel.DataAnnotations
{
    public class DirectoryExistsAttribute : NotNullOrEmpty
    {
        public override bool IsValid(object value)
        {
            if (!base.IsValid(value))
            {
                return false;
            }

            bool exists = false;
            // Any exception from the existence check is swallowed and counts as a missing
            // directory.
            try
            {
                exists = Directory.Exists(value as string);
            }
            catch { }

            if (!exists)
            {
                ErrorMessageResourceType = typeof(ExceptionNames);
                ErrorMessageResourceName = Property.Name(() => ExceptionNames.DirectoryNotExistsExceptionF);
                // The path becomes the format argument read later by FormatErrorMessage.
                FormatArguments = new object[] { value };
                return false;
            }

            return true;
        }
    }
}
