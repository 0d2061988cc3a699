/*
 * Exception type with the usual three constructors: none, a message, or a message with an inner
 * exception. It adds no data, so handlers tell it apart only by type.
 */
using System;

namespace SolmeLix.Exceptions
{
    public class BTCharacteristicWriteFailedException : Exception
    {
        public BTCharacteristicWriteFailedException()
        {
        }

        public BTCharacteristicWriteFailedException(string message)
            : base(message)
        {
        }

        public BTCharacteristicWriteFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
