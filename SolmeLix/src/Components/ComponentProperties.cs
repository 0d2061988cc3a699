/*
 * Every property setter stores its value and then calls PropertyModified. For the RF and simulated
 * sets, that builds a fresh snapshot object and passes it to Update. Update raises
 * ComponentPropertyChanged with the live object as sender and the snapshot in the event args. The
 * Bluetooth set's PropertyModified is empty, so its setters only store values and raise nothing.
 * The simulated set nests one RF set and one Bluetooth set.
 */
using SolmeLix.Events;
using System;

namespace SolmeLix.Components
{
    public class TaltarexBtProperties : ComponentProperties
    {
        private string mManufacturerNameString;
        private string mModelNumberString;
        private string mSerialNumberString;
        private string mSensorType;
        private string mFirmwareRevisionString;
        private float mVbatt;
        private int mPowerOnCount;
        private int mPowerOnTimeSeconds;
        /// <summary>
        /// Does nothing, so no setter in this class raises ComponentPropertyChanged.
        /// </summary>
        internal override void PropertyModified()
        { }
        public string ManuName
        {
            get { return mManufacturerNameString; }
            set { mManufacturerNameString = value; PropertyModified(); }
        }

        public string ModelName
        {
            get { return mModelNumberString; }
            set { mModelNumberString = value; PropertyModified(); }
        }

        public string SerialNumber
        {
            get { return mSerialNumberString; }
            set { mSerialNumberString = value; PropertyModified(); }
        }
        public string SensorType
        {
            get { return mSensorType; }
            set { mSensorType = value; PropertyModified(); }
        }

        public string FirmwareRevision
        {
            get { return mFirmwareRevisionString; }
            set { mFirmwareRevisionString = value; PropertyModified(); }
        }
        public float Vbatt
        {
            get { return mVbatt; }
            set { mVbatt = value; PropertyModified(); }
        }
        public int PowerOnCount
        {
            get { return mPowerOnCount; }
            set { mPowerOnCount = value; PropertyModified(); }
        }
        public int PowerOnTimeSeconds
        {
            get { return mPowerOnTimeSeconds; }
            set { mPowerOnTimeSeconds = value; PropertyModified(); }
        }
    }
    /// <summary>
    /// Groups one RF property set and one Bluetooth property set. Replacing either raises a change
    /// event from this object.
    /// </summary>
    public class SimulatedProperties : ComponentProperties
    {
        private TaltarexProperties mTaltarexRfProperties;
        private TaltarexBtProperties mTaltarexBtProperties;

        public TaltarexProperties TaltarexRfProperties
        {
            get { return mTaltarexRfProperties; }
            set { mTaltarexRfProperties = value; PropertyModified(); }
        }

        public TaltarexBtProperties TaltarexBtProperties
        {
            get { return mTaltarexBtProperties; }
            set { mTaltarexBtProperties = value; PropertyModified(); }
        }
        /// <summary>
        /// The snapshot holds the same two nested object references, not copies. Later changes made
        /// inside a nested set show through an earlier snapshot. Those changes also raise events
        /// only from the nested set itself, not from this one.
        /// </summary>
        internal override void PropertyModified()
        {
            // Writes go straight to the private fields so that the snapshot's own setters, and so
            // PropertyModified, are not called again. Calling them would recurse without end.
            SimulatedProperties p = new SimulatedProperties();
            p.mTaltarexRfProperties = this.TaltarexRfProperties;
            p.mTaltarexBtProperties = this.TaltarexBtProperties;
            Update(p);
        }
    
    }
    public class TaltarexProperties : ComponentProperties
    {
        /// <summary>
        /// This is basically the docked status. Anything BUT docked means running.
        /// </summary>
        private bool mOutOfRangeOrOff;
        private Int32 mType;
        private string mFw;
        private Int32 mSid;
        private float mBatteryPercent;
        private float mBatteryVoltage;
        private bool mSelfTestPassed;
        private Int32 mPowerOnCount;
        private Int32 mPowerOnTimeSeconds;
        private Int32 mDroppedFrames;
        public bool OutOfRangeOrOff
        {
            get { return mOutOfRangeOrOff; }
            set { mOutOfRangeOrOff = value; PropertyModified(); }
        }

        public Int32 Type
        {
            get { return mType; }
            set { mType = value; PropertyModified(); }
        }

        public string Fw
        {
            get { return mFw; }
            set { mFw = value; PropertyModified(); }
        }

        public Int32 Sid
        {
            get { return mSid; }
            set { mSid = value; PropertyModified(); }
        }

        public float BatteryPercent
        {
            get { return mBatteryPercent; }
            set { mBatteryPercent = value; PropertyModified(); }
        }
        public float BatteryVoltage
        {
            get { return mBatteryVoltage; }
            set { mBatteryVoltage = value; PropertyModified(); }
        }
        public bool SelfTestPassed
        {
            get { return mSelfTestPassed; }
            set { mSelfTestPassed = value; PropertyModified(); }
        }
        public Int32 PowerOnCount
        {
            get { return mPowerOnCount; }
            set { mPowerOnCount = value; PropertyModified(); }
        }
        public Int32 PowerOnTimeSeconds
        {
            get { return mPowerOnTimeSeconds; }
            set { mPowerOnTimeSeconds = value; PropertyModified(); }
        }
        public Int32 DroppedFrames
        {
            get { return mDroppedFrames; }
            set { mDroppedFrames = value; PropertyModified(); }
        }
        /// <summary>
        /// The snapshot copies the current value of every field.
        /// </summary>
        internal override void PropertyModified()
        {
           // The new instance has no subscribers of its own. Setting its private fields directly
           // avoids the setters, which would call PropertyModified on the copy and recurse.
           TaltarexProperties p = new TaltarexProperties();
           p.mOutOfRangeOrOff = OutOfRangeOrOff;
           p.mType = Type;
           p.mFw = Fw;
           p.mSid = Sid;
           p.mBatteryPercent = BatteryPercent;
           p.mBatteryVoltage = BatteryVoltage;
           p.mSelfTestPassed = SelfTestPassed;
            p.mPowerOnCount = PowerOnCount;
            p.mPowerOnTimeSeconds = PowerOnTimeSeconds;
            p.mDroppedFrames = DroppedFrames;
           // Subscribers receive a copy taken after this change. Later sets on the live object do
           // not alter a snapshot already delivered.
           Update(p);
        }

    }

    /// <summary>
    /// Base for the property sets. Each subclass decides in PropertyModified what, if anything,
    /// gets reported.
    /// </summary>
    public abstract class ComponentProperties
    {
        internal abstract void PropertyModified();
        /// <summary>
        /// The empty delegate keeps the event non-null while no one has subscribed. The
        /// null-conditional call in Update also covers the case where every handler was removed.
        /// </summary>
        internal event EventHandler<ComponentPropChangedEventArgs> ComponentPropertyChanged = delegate { };

        /// <summary>
        /// Sender is this live object, and the argument is whatever the caller passes, which the
        /// subclasses here make a snapshot.
        /// </summary>
        internal void Update(ComponentProperties list)
        {
            ComponentPropertyChanged?.Invoke(this, new ComponentPropChangedEventArgs(list));
        }
    }
}
