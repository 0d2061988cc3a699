/*
 * Subclass of DeviceSource whose GetDataSource returns real device objects: a Bluetooth device
 * built on Plugin.BLE's shared adapter, a simulated device, or an RF device. The base constructor
 * has already verified the license, and each call repeats the check. Every returned device is
 * given the same Key and License as this source.
 */
using System;
using SolmeLix.Exceptions;
using SolmeLix.Licensing;
using Plugin.BLE;

namespace SolmeLix.EvrelixDevices 
{
    public class DeviceSourcePortable : DeviceSource
    {
        
        public DeviceSourcePortable(string key, string license) : base(key, license)
        {
        }

        public override IEvrelixDevice GetDataSource(SourceType type)
        {
            if (!Licensing.Licensing.VerifyLicense(License, Key))
                throw new PipelineException("Error, product not licensed.");
            switch (type)
            {
                case SourceType.TALTAREX_BT:
                    return new EvrelixBtDevice(CrossBluetoothLE.Current.Adapter) {Key = Key, License = License};
                case SourceType.SIMULATED:
                    return new EvrelixSimDevice {Key = Key, License = License};
                case SourceType.TALTAREX_RF:
                    return new EvrelixTaltarexDevice {Key = Key, License = License};
                // SourceType.OTHER and any unlisted value reach this branch.
                default:
                    throw new Exception("Error: Could not find the requested datasource...");
            }
        }
    }
}
