/*
 * Bluetooth-peripheral data source that combines the DataSource contract with ITaltarexBtManager.
 * Every member declared here, property accessors included, throws NotImplementedException, so on
 * an instance only the base class's own logic works, such as its registries and events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using SolmeLix.Contracts;
using SolmeLix.EvrelixDevices;
using SolmeLix.Frames;
using System.Threading.Tasks;

namespace SolmeLix.DataSources
{
    class PeripheralBtDatasource : DataSource, ITaltarexBtManager
    {
        /// <summary>
        /// Passes both names to the base in its own order, so internalName is the key for the
        /// Pipeline lookup during selection.
        /// </summary>
        public PeripheralBtDatasource(string productName, string internalName) : base(productName, internalName)
        {
            
        }
        /// <summary>
        /// Both accessors throw, so even reading ScanTimeout fails.
        /// </summary>
        public int ScanTimeout
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Unlike SimulatedDataSource.Components, this getter does not read ComponentRegistry; it
        /// throws.
        /// </summary>
        public List<SensorTaltarexBt> Components
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        public void AddDeviceIDFilter(string filter)
        {
            throw new NotImplementedException();
        }
        public void ClearDeviceIDFilter()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The ITaltarexBtManager operations from here on each throw synchronously rather than
        /// returning a faulted Task.
        /// </summary>
        public Task<bool> DisconnectComponentAsync(Component component)
        {
            throw new NotImplementedException();
        }
        public Task<bool> IdentifyComponentAsync(Component component)
        {
            throw new NotImplementedException();
        }
        public Task<bool> IdleComponentAsync(Component component)
        {
            throw new NotImplementedException();
        }
        public Task<float?> QueryBatteryComponentAsync(Component component)
        {
            throw new NotImplementedException();
        }
        public void RemoveDeviceIDFilter(string filter)
        {
            throw new NotImplementedException();
        }

        protected override Dictionary<string, string> LoadDeviceInfo()
        {
            throw new NotImplementedException();
        }

        internal override void ConfigureComponents()
        {
            throw new NotImplementedException();
        }

        internal override void ConfigureDatasource()
        {
            throw new NotImplementedException();
        }

        internal override Task Destroy()
        {
            throw new NotImplementedException();
        }

        internal override Task<bool> DisableSelectedComponent(Component component)
        {
            throw new NotImplementedException();
        }

        internal override Task<bool> EnableSelectedComponent(Component component)
        {
            throw new NotImplementedException();
        }

        internal override Task ReadFrames(BlockingCollection<FwFrame> outputQueue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Scan awaits this; the exception lands in the task Scan returns.
        /// </summary>
        internal override Task<bool> ScanForComponents()
        {
            throw new NotImplementedException();
        }

        internal override Task StopReadFrames()
        {
            throw new NotImplementedException();
        }

        internal override void UnconfigureComponents()
        {
            throw new NotImplementedException();
        }
    }
}
