/*
 * Abstract base for a device known by a Guid. Subclasses supply loading, unloading and frame
 * parsing. The base holds selection state, properties, configuration, an event for available
 * properties and a list of channels.
 */
using SolmeLix.Channels;
using SolmeLix.Configurations;
using SolmeLix.Events;
using SolmeLix.Frames;
using SolmeLix.Utils;
using System;
using System.Collections.Generic;

namespace SolmeLix.Components
{
    public abstract class Component
    {
        public SelectionState State { get; set; }
        public Guid Id { get; set; }
        protected ComponentProperties InternalProperties { get; set; }
        protected ComponentConfig InternalConfiguration { get; set; }

        internal event EventHandler<ComponentPropChangedEventArgs> PropertiesAvailable = delegate { };
        internal List<Channel> Chans = new List<Channel>();

        protected Component(Guid id)
        {
            this.Id = id;
            // A component starts as Invalid, and subclasses set their own state after this runs.
            // SensorTaltarexAvanti, for example, sets Available.
            this.State = SelectionState.Invalid;
        }

        internal abstract void LoadConfiguration();
        internal abstract void UnloadConfiguration();
        /// <summary>
        /// Subclasses that override this must still store the new config, or InternalConfiguration
        /// keeps the old one.
        /// </summary>
        internal virtual void UpdateConfiguration(ComponentConfig config)
        {
            this.InternalConfiguration = null;
            this.InternalConfiguration = config;
        }

        internal abstract void ParseFrames(FwFrame f);

    }
}
