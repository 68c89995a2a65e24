/*
 * Exception tagged with the member-less UserExceptionAttribute; its constructors only pass message
 * and inner exception on to Exception.
 */
using System;

namespace ELMEVEX.User
{
    public class UserExceptionAttribute : Attribute
    {
    }

    [UserException]
    public class UserException : Exception
    {
        public UserException(string message)
            : base(message)
        { }

        public UserException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
