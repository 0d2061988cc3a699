/*
 * Exception type with the standard three constructors (none, message, message plus inner); it
 * carries no extra data beyond the base Exception.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class BTServiceReadFailedException : Exception
    {
        public BTServiceReadFailedException()
        {
        }

        public BTServiceReadFailedException(string message)
            : base(message)
        {
        }

        public BTServiceReadFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
