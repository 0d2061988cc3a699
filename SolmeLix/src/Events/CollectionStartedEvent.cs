/*
 * Event arguments holding a single public string field named msg.
 */
using System;

namespace SolmeLix.Events
{
    public class CollectionStartedEvent : EventArgs
    {
        public string msg;
    }
}
