using System;
using SolmeLix.Components;

namespace SolmeLix.Events
{
    /// <summary>
    /// Event used when a component is not responding.
    /// </summary>
    public class ComponentNotRespondingArgs : EventArgs
    {
        /// <summary>
        /// The Component not responding.
        /// </summary>
        public Component Component;
    }
}
