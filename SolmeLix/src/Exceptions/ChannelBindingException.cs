/*
 * Exception with the standard three constructors; Transform throws it when asked to remove a
 * channel it does not hold.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class ChannelBindingException : Exception
    {
        public ChannelBindingException()
        {
        }

        public ChannelBindingException(string message)
            : base(message)
        {
        }

        public ChannelBindingException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
