using System;
using SolmeLix.Components;
using SolmeLix.Exceptions;

namespace SolmeLix.Events
{
    /// <summary>
    /// Component is set separately; the constructor only stores the properties.
    /// </summary>
    public class ComponentPropChangedEventArgs: EventArgs
    {
        private readonly ComponentProperties mProperties;
        public Component Component;
        public ComponentPropChangedEventArgs(ComponentProperties prop)
        {
            mProperties = prop;
        }

        /// <summary>
        /// Casts ComponentProperty from <see cref="Component"/> to a <see cref="TaltarexProperties"/>, so that the 
        /// specific Rf properties can be accessed.
        /// </summary>
        /// <returns>cast returned from <see cref="Component"/>.</returns>
        public TaltarexProperties GetTaltarexRf()
        {
            // Null properties also fail this cast, so they throw as well.
            var temp = mProperties as TaltarexProperties;
            if (temp == null)
            {
                throw new ComponentException("Error: attempting to get rf properties from non-rf component");
            }
            return temp;
        }
    }
}
