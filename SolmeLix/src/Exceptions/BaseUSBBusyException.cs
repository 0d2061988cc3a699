/*
 * Exception type with the standard three constructors (none, message, message plus inner); it adds
 * nothing beyond the base Exception.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class BaseUSBBusyException : Exception
    {
        public BaseUSBBusyException()
        {
        }

        public BaseUSBBusyException(string message)
            : base(message)
        {
        }

        public BaseUSBBusyException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
