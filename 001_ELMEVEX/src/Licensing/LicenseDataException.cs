/*
 * Exception that License raises when required license fields are empty.
 */
using System;

namespace ELMEVEX.Licensing
{
    public class LicenseDataException : Exception
    {
        public LicenseDataException(string message)
            : base(message)
        { }
    }
}
