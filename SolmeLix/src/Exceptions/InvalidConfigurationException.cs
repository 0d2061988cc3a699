/*
 * Exception type with the standard three constructors (none, message, message plus inner); it
 * carries no extra data beyond the base Exception.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException()
        {
        }

        public InvalidConfigurationException(string message)
            : base(message)
        {
        }

        public InvalidConfigurationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
