using System;
using SolmeLix.Components;

namespace SolmeLix.Events
{
    /// <summary>
    /// Event used when a component has been removed.
    /// </summary>
    public class ComponentRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// The Component removed.
        /// </summary>
        public Component Component;
    }
}
