/*
 * Exception type with the standard three constructors (none, message, message plus inner); it
 * carries no extra data beyond the base Exception.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class BaseMemoryCorruptException : Exception
    {
        public BaseMemoryCorruptException()
        {
        }

        public BaseMemoryCorruptException(string message)
            : base(message)
        {
        }

        public BaseMemoryCorruptException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
