using SolmeLix.Components;
using System;

namespace SolmeLix.Events
{
    /// <summary>
    /// Event for <see cref="Component"/> being added.
    /// </summary>
    public class ComponentAddedEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="Component"/> added.
        /// </summary>
        public Component Component;
    }
}
