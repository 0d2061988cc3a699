/*
 * Exception type with the standard three constructors (none, message, message plus inner); it
 * carries no extra data beyond the base Exception.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class BTSensorDoesNotExistException : Exception
    {
        public BTSensorDoesNotExistException()
        {
        }

        public BTSensorDoesNotExistException(string message)
            : base(message)
        {
        }

        public BTSensorDoesNotExistException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
