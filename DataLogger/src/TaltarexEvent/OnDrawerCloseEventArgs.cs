/*
 * An empty event payload that signals the drawer has closed.
 */
using System;

namespace DataLogger.TaltarexEvent
{
   public class OnDrawerCloseEventArgs:EventArgs
    {
        public OnDrawerCloseEventArgs()
        {
        }
    }
}
