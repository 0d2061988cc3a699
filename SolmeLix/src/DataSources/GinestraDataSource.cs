/*
 * Data source whose overrides all throw NotImplementedException, including SetConfiguration, so
 * any base flow that reaches one of them ends in that exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolmeLix.Configurations;
using SolmeLix.Frames;
using SolmeLix.Components;
using SolmeLix.Contracts;
using SolmeLix.EvrelixDevices;
using SolmeLix.Utils;
using Plugin.BLE.Abstractions.Contracts;
using SolmeLix.Pipelines;
using SolmeLix.Evrelix;
using SolmeLix.Evrelix.Messages;
using SolmeLix.Evrelix.Debugging;
using Plugin.BLE.Abstractions.Exceptions;
using SolmeLix.Collections;
using SolmeLix.Utils.Streams;
using Plugin.BLE.Abstractions;
using SolmeLix.Channels;
using SolmeLix.Exceptions.DataSource;
using SolmeLix.Utils.SelectionLogic;
using Plugin.BLE.Abstractions.EventArgs;

namespace SolmeLix.DataSources
{
    class GinestraDataSource : DataSource
    {
        /// <summary>
        /// Overrides the base version, so the plain assignment to DsConfig never runs for this
        /// type.
        /// </summary>
        internal override void SetConfiguration(DataSourceConfig config)
        {
            throw new NotImplementedException();
        }

        internal override void ConfigureDatasource()
        {
            throw new NotImplementedException();
        }

        internal override void ConfigureComponents()
        {
            throw new NotImplementedException();
        }

        internal override void UnconfigureComponents()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Scan awaits this, so the exception thrown here surfaces in the task Scan returns.
        /// </summary>
        internal override Task<bool> ScanForComponents()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// SelectComponentAsync reaches this only after its Pipeline and registry checks pass.
        /// </summary>
        internal override Task<bool> EnableSelectedComponent(Component component)
        {
            throw new NotImplementedException();
        }

        internal override Task<bool> DisableSelectedComponent(Component component)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws before any Task is returned, so a caller gets the exception directly instead of a
        /// faulted task to await.
        /// </summary>
        internal override Task ReadFrames(BlockingCollection<FwFrame> outputQueue)
        {
            throw new NotImplementedException();
        }

        internal override Task StopReadFrames()
        {
            throw new NotImplementedException();
        }

        internal override Task Destroy()
        {
            throw new NotImplementedException();
        }

        protected override Dictionary<string, string> LoadDeviceInfo()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The base constructor takes the product name first, so productName here becomes
        /// InternalName, which is the key SelectComponentAsync and DeselectComponentAsync use to
        /// resolve the Pipeline.
        /// </summary>
        public GinestraDataSource(string productName) : base("",productName)
        {
        }
    }
}
