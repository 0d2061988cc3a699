/*
 * Hands out device objects for a SourceType, but only once the key and license pass
 * Licensing.VerifyLicense. That check runs in the constructor and again on every GetDataSource
 * call. In this base class every listed SourceType, and any other value, ends in an exception, so
 * a usable device only comes from a subclass override.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Licensing;
using SolmeLix.Utils;
using Plugin.BLE;

namespace SolmeLix.EvrelixDevices 
{
    public class DeviceSource : IDeviceSource
    {
        public string License { get; set; }
        public string Key { get; set; }

        public DeviceSource(string key, string license)
        {
            Key = key;
            License = license;
            if (!Licensing.Licensing.VerifyLicense(License, Key))
                throw new PipelineException("Error, product not licensed.");
        }

        public void SetDebugOutputStream(Action<string, object[]> debugOptions)
        {
            // The trace sink is a static assignment, so it is shared by every instance.
            ApiTrace.TraceImplementation = debugOptions;
        }

        public virtual IEvrelixDevice GetDataSource(SourceType type)
        {
            // Checked again here because License and Key have public setters and can change after
            // construction.
            if (!Licensing.Licensing.VerifyLicense(License, Key))
                throw new PipelineException("Error, product not licensed.");

            switch (type)
            {
                case SourceType.TALTAREX_BT:
                case SourceType.SIMULATED:
                case SourceType.TALTAREX_RF:
                case SourceType.OTHER:
                    throw new Exception("Data source not implemented.");
            }

            throw new Exception("Error: Could not find the requested datasource...");
        }
    }
}
