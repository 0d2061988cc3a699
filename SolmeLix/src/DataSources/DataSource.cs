/*
 * Base for sources that discover hardware or simulated components, keep them in a concurrent
 * registry keyed by component Id, and report their lifecycle through events. Subclasses implement
 * scanning, selection, configuration and frame reading. They feed results back through
 * AddPhysicalComponent, RemovePhysicalComponent, LostComponent and UpdateComponent, which update
 * ComponentRegistry and raise events via ProcessComponentEvent. SelectComponentAsync and
 * DeselectComponentAsync first resolve the Pipeline registered under InternalName and go on only
 * while it is Connected. Per-component settings live in a separate ConfigurationRegistry under the
 * same Id and are joined to registered components when read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolmeLix.Channels;
using SolmeLix.Components;
using SolmeLix.Configurations;
using SolmeLix.EvrelixDevices;
using SolmeLix.Events;
using SolmeLix.Frames;
using SolmeLix.Pipelines;
using SolmeLix.Utils;

namespace SolmeLix.DataSources
{
    abstract class DataSource
    {
        /// <summary>
        /// Event that notifies the user of a new Component Scan.
        /// </summary>
        public event EventHandler<ComponentScanCompletedEventArgs> ComponentScanComplete = delegate { };


        /// <summary>
        /// Each event starts with an empty delegate, so the raising code below can invoke it
        /// without a null check even when nothing is subscribed.
        /// </summary>
        public event EventHandler<ComponentDebuggingStuff> ComponentDebugging = delegate { };
        public event EventHandler<ComponentLostEventArgs> ComponentLost = delegate { };
        public event EventHandler<ComponentPropChangedEventArgs> ComponentPropChanged = delegate { };
 
        public event EventHandler<ComponentNotRespondingArgs> ComponentNotResponding = delegate { };


        public IFileThing Pointer;


        /// <summary>
        /// Registered components keyed by their own Id; the add and replace paths both write under
        /// component.Id, and every lookup and event path in this class reads it the same way.
        /// </summary>
        internal ConcurrentDictionary<Guid, Component> ComponentRegistry = new ConcurrentDictionary<Guid, Component>();
        /// <summary>
        /// Configurations keyed by component Id; entries may exist for Ids that are not in
        /// ComponentRegistry, and ComponentConfigurations skips those.
        /// </summary>
        internal ConcurrentDictionary<Guid, ComponentConfig> ConfigurationRegistry = new ConcurrentDictionary<Guid, ComponentConfig>();


        /// <summary>
        /// Scan calls ScanForComponents, and SelectComponentAsync and DeselectComponentAsync call
        /// EnableSelectedComponent and DisableSelectedComponent only after their pipeline and
        /// registry checks pass.
        /// </summary>
        internal abstract Task ReadFrames(BlockingCollection<FwFrame> outputQueue);
        internal abstract Task StopReadFrames();
        internal abstract void ConfigureDatasource();
        internal abstract void ConfigureComponents();
        internal abstract void UnconfigureComponents();
        internal abstract Task<bool> ScanForComponents();
        internal abstract Task<bool> EnableSelectedComponent(Component component);
        internal abstract Task<bool> DisableSelectedComponent(Component component);

        internal abstract Task Destroy();


        public string ProductName;
        internal string InternalName;
        public List<Dictionary<string, string>> Info;
        /// <summary>
        /// Set by SetConfiguration; subclasses read it during their configure steps.
        /// </summary>
        internal DataSourceConfig DsConfig;

        public event EventHandler<DataReadyEventArgs> DataReady = delegate { };

        protected abstract Dictionary<string, string> LoadDeviceInfo();

        /// <summary>
        /// Builds a new dictionary on each read. If a configured Id is no longer registered,
        /// its entry is skipped.
        /// </summary>
        public Dictionary<Component, ComponentConfig> ComponentConfigurations
        {
            get
            {
                var configs = new Dictionary<Component, ComponentConfig>();
                foreach (var kvp in ConfigurationRegistry)
                {
                    var component = GetComponent(kvp.Key);
                    if (component == null) continue;
                    configs.Add(component, kvp.Value);
                }
                return configs;
            }
        }

        /// <summary>
        /// Returns null when the Id is not registered, which ComponentConfigurations relies on to
        /// skip stale configurations.
        /// </summary>
        internal Component GetComponent(Guid id)
        {
            if (!ComponentRegistry.ContainsKey(id)) return null;
            return ComponentRegistry[id];
        }
        

        /// <summary>
        /// Highest channel SampleRate among Allocated components only; it is 0 when no component is
        /// Allocated or none of them has channels. Example: an Allocated component with channels at
        /// 100 and 250 plus an Available one at 500 gives 250.
        /// </summary>
        internal double MaxSampleRate {
            get
            {
                double maxSampling = 0;
                foreach (var comp in ComponentRegistry.Where(component => component.Value.State == SelectionState.Allocated))
                {
                    foreach (var chan in comp.Value.Chans)
                    {
                        maxSampling = Math.Max(maxSampling, chan.SampleRate);
                    }
                }
                return maxSampling;
            }
        }

        /// <summary>
        /// Event that notifies the user when a new component is available.
        /// </summary>
        public event EventHandler<ComponentAddedEventArgs> ComponentAdded = delegate { };
        /// <summary>
        /// Event that notifies the user when a component is no longer available.
        /// </summary>
        public event EventHandler<ComponentRemovedEventArgs> ComponentRemoved = delegate { };


        protected enum ComponentEvent
        {
            Added,
            Removed,
            Selected,
            Deselected,
            ScanComplete,
            Lost,
            NotResponding
        }

        /// <summary>
        /// productName is the display name; internalName is the key used to resolve this source's
        /// Pipeline.
        /// </summary>
        public DataSource(string productName, string internalName)
        {
            InternalName = internalName;
            ProductName = productName;
        }

        /// <summary>Protected function to trigger the DataReady event
        /// if you inherit from this class you should implement the OnDataReady function with the appropriate data passed
        /// </summary>
        protected virtual void OnDataReady(DataReadyEventArgs e)
        {
            DataReady?.Invoke(this, e);
        }

        internal virtual void SetConfiguration(DataSourceConfig config)
        {
            DsConfig = config;
        }

        /// <summary>
        /// Entry point for subclasses when a component appears; it adds or replaces the component
        /// and raises ComponentAdded.
        /// </summary>
        internal virtual bool AddPhysicalComponent(Component component)
        {
            return AddComponent(component);
        }


        /// <summary>
        /// Checks the registered values with Contains rather than looking up the Id, and only then
        /// does RemoveComponent remove by Id.
        /// </summary>
        internal virtual bool RemovePhysicalComponent(Component component)
        {
            if (!ComponentRegistry.Values.Contains(component)) return false;
            return RemoveComponent(component);
        }

        /// <summary>
        /// Relays a component's PropertiesAvailable as this source's ComponentPropChanged, passing
        /// the properties from GetTaltarexRf.
        /// </summary>
        void Component_PropertiesAvailable(object sender, ComponentPropChangedEventArgs e)
        {
            ProcessComponentPropertyChange(e.Component, e.GetTaltarexRf());
        }

        private bool AddComponent(Component component)
        {
            // When the Id is already registered, the entry is replaced here; TryAdd below then
            // leaves it as it is, and the handler hookup and Added event still run.
            if (ComponentRegistry.ContainsKey(component.Id))
            {
                try
                {
                    ComponentRegistry[component.Id] = component;
                }
                catch
                {
                    return false;
                }
            }
            ApiTrace.Message("component added:{0}", component.Id);
            ComponentRegistry.TryAdd(component.Id, component);
            // Pairs with the unsubscribe in RemoveComponent, which is how property changes stop
            // flowing once a component is removed.
            component.PropertiesAvailable += Component_PropertiesAvailable;
            ProcessComponentEvent(ComponentEvent.Added, component);

            return true;
        }

        private bool RemoveComponent(Component component)
        {
            if(ComponentRegistry.ContainsKey(component.Id))
            {
                ApiTrace.Message("component removed:{0}", component.Id);
                Component comp;
                // The removed value is discarded; the handler is detached from the component that
                // was passed in.
                ComponentRegistry.TryRemove(component.Id, out comp);
                component.PropertiesAvailable -= Component_PropertiesAvailable;
                ProcessComponentEvent(ComponentEvent.Removed, component);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to call to scan for devices.
        /// </summary>
        public async Task Scan()
        {
            await ScanForComponents();
        }

        /// <summary>
        /// Inserts or overwrites the configuration under component.Id without checking that the
        /// component is registered, and returns true in every case.
        /// </summary>
        public bool SetConfiguration(Component component, ComponentConfig config)
        {
            if (ConfigurationRegistry.ContainsKey(component.Id))
            {
                ConfigurationRegistry[component.Id] = config;
            }
            else
            {
                ConfigurationRegistry.TryAdd(component.Id, config);
            }
            return true;
        }
   

        /// <summary>
        /// Method to select an available component. This will change the internal state of the component to the selected and
        /// will then prepare the machine to accept configuration from the user.
        /// </summary>
        /// <param name="component">The component to select.</param>
        /// <returns>Bool to indicate if the component was successfully selected.</returns>
        public async Task<bool> SelectComponentAsync(Component component)
        {
            // The Pipeline is looked up by InternalName on each call; selection is declined unless
            // that Pipeline is Connected.
            if (PortableIoc.Instance.Resolve<Pipeline>(InternalName).CurrentState != Pipeline.ProcessState.Connected)
            {
                ApiTrace.Message("PipelineController Not in Connect State, operation declined");
                return false;
            }
                if (ComponentRegistry.ContainsKey(component.Id))
                {
                    // The subclass decides whether selection succeeded; only a true result is
                    // traced.
                    var enabled= await EnableSelectedComponent(component);
                    if(enabled)
                        ApiTrace.Message("Component {0} Selected",component.Id);
                    return enabled;
                }
            return false;
        }
      
        /// <summary>
        /// Method to deselect a component. This will revert the internal state of the component to the Available and
        /// will then prepare the machine to accept configuration from the user.
        /// </summary>
        /// <param name="component">The component to deselect.</param>
        /// <returns>Bool to indicate if the component was successfully deselected.</returns>
        public async Task<bool> DeselectComponentAsync(Component component)
        {
            if (PortableIoc.Instance.Resolve<Pipeline>(InternalName).CurrentState != Pipeline.ProcessState.Connected)
            {
                ApiTrace.Message("PipelineController Not in Connect State, operation declined");
                return false;
            }
                if (ComponentRegistry.ContainsKey(component.Id))
                {
                return await DisableSelectedComponent(component);
                }

            ApiTrace.Message("Error: Component not in registry");
            return false;
        }

        protected void ProcessComponentEvent(ComponentEvent e, Component c)
        {
            switch (e)
            {
                case ComponentEvent.Added:
                    ComponentAdded(this, new ComponentAddedEventArgs { Component = c });
                    break;
                case ComponentEvent.Removed:
                    ComponentRemoved(this, new ComponentRemovedEventArgs { Component = c });
                    break;
                case ComponentEvent.ScanComplete:
                    // ScanComplete ignores c and hands over ComponentRegistry.
                    ComponentScanComplete(this, new ComponentScanCompletedEventArgs {ComponentDictionary = ComponentRegistry});
                    break;
                case ComponentEvent.Lost:
                    ComponentLost(this, new ComponentLostEventArgs { Component = c });
                    break;
                case ComponentEvent.NotResponding:
                    ComponentNotResponding(this, new ComponentNotRespondingArgs { Component = c });
                    break;
                // Selected and Deselected reach this default and throw, so only the other five
                // values can be raised.
                default:
                    throw new ArgumentOutOfRangeException("e", e, null);
            }
        }

        protected void ProcessComponentPropertyChange(Component comp, ComponentProperties properties)
        {
            ComponentPropChanged(this, new ComponentPropChangedEventArgs(properties) { Component = comp });
        }

        /// <summary>
        /// With removeComponent true, the entry is removed first, so ComponentRemoved fires before
        /// ComponentLost; with false, it stays registered and only ComponentLost fires. An
        /// unregistered Id returns false and raises nothing.
        /// </summary>
        internal bool LostComponent(Component component, bool removeComponent = true)
        {
            if (!ComponentRegistry.ContainsKey(component.Id)) return false;
            if(removeComponent)
                RemoveComponent(component);
            ProcessComponentEvent(ComponentEvent.Lost, component);
            return true;
        }

        /// <summary>
        /// Replaces a registered entry and reports it through ComponentAdded, since there is no
        /// update event; the PropertiesAvailable handler is not attached to the new object here.
        /// </summary>
        internal bool UpdateComponent(Component component)
        {
            if (!ComponentRegistry.ContainsKey(component.Id)) return false;

            ComponentRegistry[component.Id] = component;
            ProcessComponentEvent(ComponentEvent.Added,component);
            return true;
        }
        private int ComponentSelectionFailedTimeout = 5000;

        internal bool ContainComponent(Guid id)
        {
            return ComponentRegistry.ContainsKey(id);
        }

        /// <summary>
        /// Allocated is the state that counts as selected; unregistered Ids give false.
        /// </summary>
        internal bool IsComponentSelected(Guid id)
        {
            if (!ComponentRegistry.ContainsKey(id)) return false;
            return ComponentRegistry[id].State == SelectionState.Allocated; 
        }

        /// <summary>
        /// For throttleLength rounds, this takes the first frame of each component's list, parses
        /// it if that Id is still registered, and removes it either way. Each list needs at least
        /// throttleLength frames, or First throws. Example: throttleLength 2 with lists of 3 frames
        /// parses two frames per registered component and leaves one in each list.
        /// </summary>
        internal void ProcessFrameData(Dictionary<Guid, List<FwFrame>> frames,int throttleLength)
        {

            for (int i = 0; i < throttleLength; i++)
            {
                foreach (var frame in frames)
                {
                    //skip removed components
                    if (ComponentRegistry.ContainsKey(frame.Key))
                    {
                        ComponentRegistry[frame.Key].ParseFrames(frame.Value.First());
                    }
                    frame.Value.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Raises ComponentDebugging with the given message.
        /// </summary>
        public void ComponentDebug(string message)
        {
            ComponentDebugging(this, new ComponentDebuggingStuff { Message = message});
        }
    }
}
