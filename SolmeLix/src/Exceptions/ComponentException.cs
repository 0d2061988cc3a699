/*
 * Exception type with the standard three constructors (none, message, message plus inner); it adds
 * no data.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class ComponentException : Exception
    {
        public ComponentException()
        {
        }

        public ComponentException(string message)
            : base(message)
        {
        }

        public ComponentException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
