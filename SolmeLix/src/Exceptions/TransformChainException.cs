/*
 * Exception with the standard three constructors; Transform and TransformManager throw it for
 * duplicate channels and graph setup errors.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class TransformChainException : Exception
    {
        public TransformChainException()
        {
        }

        public TransformChainException(string message)
            : base(message)
        {
        }

        public TransformChainException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
