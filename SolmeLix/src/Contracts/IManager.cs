/*
 * Declares the common manager contract. It has events for components being added, removed, lost,
 * not responding or changing properties, for a completed scan and for debugging output. It also
 * has async select and deselect calls, each returning a bool.
 */
using System;
using System.Threading.Tasks;
using SolmeLix.Components;
using SolmeLix.EvrelixDevices;
using SolmeLix.Events;
using SolmeLix.Utils;

namespace SolmeLix.Contracts
{
    public interface IManager
    {
        event EventHandler<ComponentAddedEventArgs> ComponentAdded;

        event EventHandler<ComponentRemovedEventArgs> ComponentRemoved;

        event EventHandler<ComponentLostEventArgs> ComponentLost;

		event EventHandler<ComponentDebuggingStuff> ComponentDebugging;

		event EventHandler<ComponentScanCompletedEventArgs> ComponentScanComplete;

        event EventHandler<ComponentNotRespondingArgs> ComponentNotResponding;

        event EventHandler<ComponentPropChangedEventArgs> ComponentPropChanged;

        Task<bool> SelectComponentAsync(Component component);

        Task<bool> DeselectComponentAsync(Component component);
    }
}
