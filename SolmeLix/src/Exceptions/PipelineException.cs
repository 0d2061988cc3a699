/*
 * Exception with the standard three constructors; DeviceSource throws it when the license check
 * fails.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class PipelineException : Exception
    {
        public PipelineException()
        {
        }

        public PipelineException(string message)
            : base(message)
        {
        }

        public PipelineException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
