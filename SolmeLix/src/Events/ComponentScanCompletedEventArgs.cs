using SolmeLix.Components;
using System;
using System.Collections.Concurrent;

namespace SolmeLix.Events
{
    /// <summary>
    /// Event for when a Component scan is completed.
    /// </summary>
    public class ComponentScanCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Dictionary of Components found.
        /// </summary>
        public ConcurrentDictionary<Guid, Component> ComponentDictionary;
    }
}
