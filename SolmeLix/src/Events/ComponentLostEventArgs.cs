using System;
using SolmeLix.Components;

namespace SolmeLix.Events
{
    /// <summary>
    /// Event used when a component has been lost.
    /// </summary>
    public class ComponentLostEventArgs : EventArgs
    {
        /// <summary>
        /// The component that has been lost.
        /// </summary>
        public Component Component;
    }
}
