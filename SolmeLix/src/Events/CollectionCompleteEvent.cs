/*
 * Event arguments holding a single public string field named msg.
 */
using System;

namespace SolmeLix.Events
{
    public class CollectionCompleteEvent : EventArgs
    {
        public string msg;
    }
}
