/*
 * Exception type with the standard three constructors (none, message, message plus inner); it
 * carries no extra data beyond the base Exception.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class BaseDetectionFailedException : Exception
    {
        public BaseDetectionFailedException()
        {
        }

        public BaseDetectionFailedException(string message)
            : base(message)
        {
        }

        public BaseDetectionFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
