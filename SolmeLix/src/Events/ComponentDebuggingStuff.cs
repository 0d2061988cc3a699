/*
 * Event arguments that carry a single public string field named Message.
 */
using System;

namespace SolmeLix.Events
{
    public class ComponentDebuggingStuff : EventArgs
    {
        public string Message;
    } 
}
