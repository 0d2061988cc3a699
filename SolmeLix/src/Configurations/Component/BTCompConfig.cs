/*
 * Holds the settings for a sensor component with four analog channels plus accelerometer,
 * gyroscope, magnetometer, orientation and fault-log groups, and turns them into device byte
 * layouts. Settings arrive by two routes: a named sample mode, whose row in the embedded
 * BtSampleModes.xml resource is read by LoadSampleModeInfo into Attributes and applied by
 * SetConfigurationByMode, or a copy of another instance through SelectSampleConfig. Both routes
 * pass every value through the same validating setters, which return false and leave the fields
 * untouched on a rejected value; neither route looks at those return values. PopulateSampleModes
 * must fill the name table before SelectSampleMode can resolve a name, and a frame interval must
 * be accepted before the Hz properties or IsComponentAvailable give useful results. The
 * Get*ByteArray methods pack the current fields into fixed little-endian layouts, and
 * IsComponentAvailable checks the combined settings against rate, bandwidth and packet-size
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.IO;
using SolmeLix.Utils.TaltarexBt;
using SolmeLix.Utils;


namespace SolmeLix.Configurations.Component
{
    ///----------------------------------------------------------------------
    /// <summary>
    /// BT component configuration for Taltarex BT and OEM Biomatrix device.
    /// </summary>
    ///----------------------------------------------------------------------
    public class BTCompConfig : ComponentConfig
    {
        #region Constant variables
        /// <summary>
        /// Inclusive bounds on an analog channel's sample size, enforced by
        /// SetAnalogChanConfiguration and rechecked by IsChannelAvailable.
        /// </summary>
        private readonly int MIN_ANALOG_DATA_SIZE = 2;
        private readonly int MAX_ANALOG_DATA_SIZE = 32;

        /// <summary>
        /// Inclusive bounds on any channel's operation window; median frequency narrows this
        /// further with its own pair below.
        /// </summary>
        private readonly int MIN_OPERATE_WIN_SIZE = 0;
        private readonly int MAX_OPERATE_WIN_SIZE = 11000;
        private readonly int MIN_MEDIAN_FREQUENCY_WIN_SIZE = 32;
        private readonly int MAX_MEDIAN_FREQUENCY_WIN_SIZE = 2048;

        /// <summary>
        /// Inclusive bounds on sample size shared by the accelerometer, gyroscope and magnetometer
        /// setters.
        /// </summary>
        private readonly int MIN_IMU_DATA_SIZE = 2;
        private readonly int MAX_IMU_DATA_SIZE = 16;

        private readonly int MIN_ORIENTATION_SIZE = 4;
        private readonly int MAX_ORIENTATION_SIZE = 32;

        /// <summary>
        /// Upper limits used only by IsComponentAvailable: total bytes per frame across all groups,
        /// and the scaled analog rate figure computed at its end.
        /// </summary>
        private readonly int MAX_SAMPLE_BYTE = 115;
        private readonly int MAX_CUMULATIVE_FREQUENCY = 13334;
        /// <summary>
        /// Sets the length of every per-channel array and the value NumChannels returns, so all
        /// channel index checks depend on it.
        /// </summary>
        private readonly int ANALOG_NUM= 4;   // Number of analog channels

        /// <summary>
        /// Rate ceilings in Hz compared against in IsComponentAvailable; the accelerometer and
        /// gyroscope ones limit divider times decimator factor, and the other two limit samples per
        /// frame scaled to one second.
        /// </summary>
        private readonly float ACC_ODR_MAX_HZ = 4500;
        private readonly float GYRO_ODR_MAX_HZ = 9000;
        private readonly float MAG_MAX_HZ = 100;
        private readonly float ACC_GYRO_ADC_MAX_HZ = 1000;

        /// <summary>
        /// Extra bits added once to the orientation payload size in IsComponentAvailable, also
        /// exposed through OrientationAccuracySampleSize.
        /// </summary>
        private readonly int ORIENTATION_ACCURACY_SAMPLESIZE = 16;

        private readonly int MIN_FRAME_INTERVAL = 7500;     // 7500usec, 133.33Hz
        private readonly int MAX_FRAME_INTERVAL = 200000;   // 200000usec, 5Hz

        #endregion

        #region Member variables

        /// <summary>
        /// Frame interval in microseconds; stays zero until SetFrameInterval accepts a value, and
        /// every Hz property divides by it.
        /// </summary>
        private int mFrameInterval;
        private int mConnectionSupervisionTimeout;
        private int mNumChannels;
        private int mGPIO;

        /// <summary>
        /// Per-channel settings indexed by AnalogChannel value; all are written together by
        /// SetAnalogChanConfiguration only when every check passes.
        /// </summary>
        private int[] mChanSamplingSizes;
        private int[] mChanSamplingRates;
        private int[] mChanOperationWindowSize;
        private int[] mChanOperationUpdateRate;
        /// <summary>
        /// Holds the numeric Multiplex value (1, 2, 4, 8 or 16), which IsComponentAvailable
        /// multiplies into the channel's rate and byte count.
        /// </summary>
        private int[] mChanMultiplex;
        private int[] mChanOperationType;
        /// <summary>
        /// Derived flags: operation is on when the type is not None, and multiplex is on when the
        /// factor is not One.
        /// </summary>
        private bool[] mChanIsOperationEnabled;
        private bool[] mChanIsMultiplexEnabled;

        /// <summary>
        /// Each group flag is set by its setter, true when the sample rate is nonzero, or for the
        /// fault log when export is One.
        /// </summary>
        private bool mIsAcc;
        private bool mIsGyro;
        private bool mIsMag;
        private bool mIsOrientation;
        private bool mIsFaultLog;

        // Acc and Gyro
        private int mAccSampleRate;
        private int mAccSampleSize;
        private int mAccRange;
        private int mAccODRDivider; // Output Data Rate Divider, ODR = 4.5KHz / OdrDivider
        private int mAccDLPF;       // Digital-LowPass Filter
        private int mAccDecimator;
        private int mAccSelfTest;
        // Gyro
        private int mGyroSampleRate;
        private int mGyroSampleSize;
        private int mGyroRange;
        private int mGyroODRDivider;                    // Output Data Rate Divider
        private int mGyroDLPF;
        private int mGyroDecimator;
        private int mGyroSelfTest;

        // Mag
        private int mMagSampleRate;
        private int mMagSampleSize;
        private int mMagSelfTest;

        // Orientation
        private int mOrientationSampleRate;
        private int mOrientationSampleSize;
        private int mOrientationODRSelection;

        // Fault log
        private int mExportEnabled;
        private int mEraseAtPowerDown;
        #endregion

        #region Function variables
        internal bool DigitalOutput0;
        internal bool DigitalOutput1;
        internal bool AnalogPowerControl;

        /// <summary>
        /// Attribute name to integer for the currently loaded sample-mode row; attributes that do
        /// not parse as integers are stored as -1.
        /// </summary>
        internal Dictionary<string, int> Attributes;
        /// <summary>
        /// Sample-mode description to mode number, filled by PopulateSampleModes and read in
        /// reverse by SampleKeyString.
        /// </summary>
        internal Dictionary<string, int> SampleModesInternal;
        #endregion

        #region Enums

        /// <summary>
        /// Values double as indexes into the per-channel arrays, so they must stay 0 through 3.
        /// </summary>
        public enum AnalogChannel : int
        {
            Ana1 = 0,
            Ana2 = 1,
            Ana3 = 2,
            Ana4 = 3,
        }
        /// <summary>
        /// The numeric value is a factor applied to the channel rate, so adding a member changes
        /// the bandwidth and byte arithmetic in IsComponentAvailable.
        /// </summary>
        public enum Multiplex:int
        {
            One = 1,
            Two = 2,
            Four = 4,
            Eight = 8,
            Sixteen = 16
        }
        /// <summary>
        /// Any member other than None switches the channel's operation on and requires its sample
        /// rate to be at least its update rate.
        /// </summary>
        public enum OperationType:int
        {
            None = 0,
            ArithmeticMean = 1,
            QuadraticMean = 2,
            MedianFrequency = 3
        }
        public enum ExportEnabled:int
        {
            Zero = 0,
            One = 1
        }
        public enum EraseAtPowerDown:int
        {
            Zero = 0,
            One = 1
        }

        #endregion

        #region Immutable Member Variables
        public int NumChannels
        {
            get { return this.mNumChannels; }
        }

        public int FrameIntervalAsMicroSeconds
        {
            get { return this.mFrameInterval; }
        }

        public float FrameIntervalAsSeconds
        {
            // Converts microseconds to seconds, e.g. 7500 gives 0.0075.
            get { return this.mFrameInterval / 1000000.0f; }
        }

        public int ConnectionSuperVisionTimeout
        {
            get { return this.mConnectionSupervisionTimeout; }
        }

        public int SampleMode
        {
            // Returns -1 until a mode row has been loaded into Attributes.
            get { return Attributes.ContainsKey("Mode") ? Attributes["Mode"] : -1; }
        }

        public string SampleKeyString
        {
            get
            {
                // Reverse lookup from the loaded mode number to its description; with no matching
                // entry, FirstOrDefault yields a default pair whose Key is null, and with several
                // descriptions for one mode the first in dictionary order wins.
                if (Attributes.ContainsKey(BTDictionaryString.Mode))
                {
                    int mode = Attributes[BTDictionaryString.Mode];
                    return (SampleModesInternal.FirstOrDefault(x => x.Value == mode).Key);
                }
                else
                {
                    return null;
                }
            }
        }

        
        public string[] SampleModes
        {
            get { return SampleModesInternal.Keys.ToArray(); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Registers with the base as ConfigType.TaltarexBle and sizes every channel array to four
        /// zeroed entries, so no channel passes IsChannelAvailable until configured.
        /// </summary>
        public BTCompConfig()
            : base(ConfigType.TaltarexBle)
        {
            mNumChannels = ANALOG_NUM;
            mChanSamplingSizes = new int[ANALOG_NUM];
            mChanSamplingRates = new int[ANALOG_NUM];
            mChanOperationWindowSize = new int[ANALOG_NUM];
            mChanOperationUpdateRate = new int[ANALOG_NUM];
            mChanMultiplex = new int[ANALOG_NUM];
            mChanOperationType = new int[ANALOG_NUM];
            mChanIsOperationEnabled = new bool[ANALOG_NUM];
            mChanIsMultiplexEnabled = new bool[ANALOG_NUM];

            // Starts empty so SampleMode reports -1 and SampleKeyString reports null before any
            // mode is loaded.
            Attributes = new Dictionary<string, int> ();

            SampleModesInternal = new Dictionary<string, int>();
        }
        #endregion

        #region Initialize

        /// <summary>
        /// Adds each resource row's description and mode to SampleModesInternal and returns the
        /// smallest mode number found. The table is not cleared first, so a second call, or two
        /// rows sharing a description, makes Dictionary.Add throw. If no row matches, Min on the
        /// empty sequence throws InvalidOperationException.
        /// </summary>
        internal int PopulateSampleModes(string sensortype)     // Added for Taltarex BT
        {
            Stream configStream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("SolmeLix.BtSampleModes.xml");
            using (configStream)
            {
                XDocument doc = XDocument.Load(configStream);
             
                IEnumerable<XElement> properties = doc.Descendants("row");

                // Exception: SampleModeSwitch of OEM
                IEnumerable<XElement> AllList;
                // The value "30" takes every row; any other value keeps only rows whose Type
                // attribute equals it, so each row read on that path needs a Type attribute.
                if (sensortype.Equals("30"))
                    AllList = properties;
                else
                    AllList = properties.Where(x => x.Attribute(BTDictionaryString.Type).Value.Equals(sensortype));

                foreach (XElement entry in AllList)
                {
                    string description = entry.Attribute(BTDictionaryString.Description).Value;
                    int mode = Int32.Parse(entry.Attribute(BTDictionaryString.Mode).Value);
                    SampleModesInternal.Add(description, mode);
                }
            }

            return (SampleModesInternal.Select(x => x.Value).Min());
        }

        /// <summary>
        /// Fills SampleModesInternal with only the rows whose Mode number is in the given list, in
        /// document order, and returns nothing; the same duplicate-description rule as the other
        /// overload applies.
        /// </summary>
        internal void PopulateSampleModes(int[] modes)        // Added for Taltarex BT
        {
            Stream configStream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("SolmeLix.BtSampleModes.xml");
            using (configStream)
            {
                XDocument doc = XDocument.Load(configStream);
                IEnumerable<XElement> properties = doc.Descendants("row");
                foreach (XElement entry in properties)
                {
                    if (modes.Contains(Int32.Parse(entry.Attribute(BTDictionaryString.Mode).Value)))
                    {
                        string description = entry.Attribute(BTDictionaryString.Description).Value;
                        int mode = Int32.Parse(entry.Attribute(BTDictionaryString.Mode).Value);
                        SampleModesInternal.Add(description, mode);
                    }
                }
            }
        }

        #endregion

        #region Public methods
        public bool SelectSampleMode(string sampleMode )
        {
            // The ContainsKey test short-circuits, so an unknown name returns false without a
            // dictionary lookup or a resource read.
            return SampleModesInternal.ContainsKey(sampleMode) && LoadSampleModeInfo(SampleModesInternal[sampleMode]);
        }

        /// <summary>
        /// Copies every group from another configuration through this instance's validating
        /// setters, so values the setters reject leave the matching fields here unchanged. It
        /// returns true for any non-null source, whatever the individual setters return.
        /// </summary>
        public bool SelectSampleConfig(BTCompConfig config)
        {
            if (config == null)
            {
                return false;
            }

            // Channel numbers 0 to 3 line up with Ana1 to Ana4; the rate is read through the
            // int-valued internal getter rather than the byte-returning public one.
            SetAnalogChanConfiguration(AnalogChannel.Ana1, config.GetChanSamplingRateValue(0),
                config.GetChanSamplingSize(0), (Multiplex)config.GetChanMultiplex(0), (OperationType)config.GetChanOperationType(0),
                config.GetChanOperateWindowSize(0), config.GetChanOperateUpdateRate(0));

            SetAnalogChanConfiguration(AnalogChannel.Ana2, config.GetChanSamplingRateValue(1),
                config.GetChanSamplingSize(1), (Multiplex)config.GetChanMultiplex(1), (OperationType)config.GetChanOperationType(1),
                config.GetChanOperateWindowSize(1), config.GetChanOperateUpdateRate(1));

            SetAnalogChanConfiguration(AnalogChannel.Ana3, config.GetChanSamplingRateValue(2),
                config.GetChanSamplingSize(2), (Multiplex)config.GetChanMultiplex(2), (OperationType)config.GetChanOperationType(2),
                config.GetChanOperateWindowSize(2), config.GetChanOperateUpdateRate(2));

            SetAnalogChanConfiguration(AnalogChannel.Ana4, config.GetChanSamplingRateValue(3),
                config.GetChanSamplingSize(3), (Multiplex)config.GetChanMultiplex(3), (OperationType)config.GetChanOperationType(3),
                config.GetChanOperateWindowSize(3), config.GetChanOperateUpdateRate(3));

            SetAccConfiguration(config.AccSampleRate, config.AccSampleSize, config.AccRange,
                config.AccOdr, config.AccDlpf, config.AccDecimator, config.AccSelfTestInt);

            SetGyroConfiguration(config.GyroSampleRate, config.GyroSampleSize, config.GyroRange,
                config.GyroOdr, config.GyroDlpf, config.GyroDecimator, config.GyroSelfTestInt);

            SetMagConfiguration(config.MagSampleRate, config.MagSampleSize, config.MagSelfTestInt);

            SetOrientationConfiguration(config.OrientationSampleRate, config.OrientationSampleSize, config.OrientationODR);

            SetConnectionSupervisionTimeout(config.ConnectionSuperVisionTimeout);

            SetFrameInterval(config.FrameIntervalAsMicroSeconds);

            SetGPIO(config.GPIO);

            return true;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Rebuilds Attributes from the resource row whose Mode attribute matches, then applies it.
        /// Any exception on the way is caught and logged, and the method returns false; this covers
        /// a missing attribute name in SetConfigurationByMode, no matching row, and a repeated
        /// attribute name. Because Attributes is replaced before loading, a failed call can leave
        /// it empty or partial.
        /// </summary>
        internal bool LoadSampleModeInfo(int mode)      // Added for Taltarex BT
        {
            try
            {
                Attributes = new Dictionary<string, int>();

                Stream configStream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream("SolmeLix.BtSampleModes.xml");
                using (configStream)
                {
                    XDocument doc = XDocument.Load(configStream);
                    // The match compares the Mode attribute as a string against mode.ToString(),
                    // and Attributes() gathers the attributes of every matching row into one
                    // sequence.
                    IEnumerable<XAttribute> attrs = doc.Descendants("row").Where(i => (string)i.Attribute("Mode") == mode.ToString()).Attributes();
                    int attrValue = 0;
                    foreach (XAttribute x in attrs)
                    {
                        if (Int32.TryParse(x.Value, out attrValue))
                        {
                            Attributes.Add(x.Name.LocalName, attrValue);
                        }
                        else
                        {
                            Attributes.Add(x.Name.LocalName, -1);
                        }
                    }
                }

                SetConfigurationByMode();
            }
            catch(Exception)
            {
                ApiTrace.Message("Failed to load sample modes...");
                return (false);
            }

            return (true);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Applies the loaded row field by field; the row must provide every key referenced here,
        /// or the indexer throws and LoadSampleModeInfo reports failure. The integer Multiplex and
        /// OperationType values are cast to the enums without range checks.
        /// </summary>
        private void SetConfigurationByMode()       // Added for Taltarex BT
        {
            SetAnalogChanConfiguration(AnalogChannel.Ana1, Attributes[BTDictionaryString.Analog_1_SampleRate],
                Attributes[BTDictionaryString.Analog_1_SampleSize], (Multiplex)Attributes[BTDictionaryString.Analog_1_Multiplex],
                (OperationType)Attributes[BTDictionaryString.Analog_1_OpType],
                Attributes[BTDictionaryString.Analog_1_OpWinSize], Attributes[BTDictionaryString.Analog_1_OpWinRate]);

            SetAnalogChanConfiguration(AnalogChannel.Ana2, Attributes[BTDictionaryString.Analog_2_SampleRate],
                Attributes[BTDictionaryString.Analog_2_SampleSize], (Multiplex)Attributes[BTDictionaryString.Analog_2_Multiplex],
                (OperationType)Attributes[BTDictionaryString.Analog_2_OpType],
                Attributes[BTDictionaryString.Analog_2_OpWinSize], Attributes[BTDictionaryString.Analog_2_OpWinRate]);

            SetAnalogChanConfiguration(AnalogChannel.Ana3, Attributes[BTDictionaryString.Analog_3_SampleRate],
                Attributes[BTDictionaryString.Analog_3_SampleSize], (Multiplex)Attributes[BTDictionaryString.Analog_3_Multiplex],
                (OperationType)Attributes[BTDictionaryString.Analog_3_OpType],
                Attributes[BTDictionaryString.Analog_3_OpWinSize], Attributes[BTDictionaryString.Analog_3_OpWinRate]);

            SetAnalogChanConfiguration(AnalogChannel.Ana4, Attributes[BTDictionaryString.Analog_4_SampleRate],
                Attributes[BTDictionaryString.Analog_4_SampleSize], (Multiplex)Attributes[BTDictionaryString.Analog_4_Multiplex],
                (OperationType)Attributes[BTDictionaryString.Analog_4_OpType],
                Attributes[BTDictionaryString.Analog_4_OpWinSize], Attributes[BTDictionaryString.Analog_4_OpWinRate]);

            SetAccConfiguration(Attributes[BTDictionaryString.Acc_Sample_Rate], Attributes[BTDictionaryString.Acc_Sample_Size],
                Attributes[BTDictionaryString.Acc_Range], Attributes[BTDictionaryString.Acc_ODR_Divider],
                Attributes[BTDictionaryString.Acc_DLPF], Attributes[BTDictionaryString.Acc_Decimator],
                Attributes[BTDictionaryString.Acc_Selftest]);

            SetGyroConfiguration(Attributes[BTDictionaryString.Gyro_Sample_Rate], Attributes[BTDictionaryString.Gyro_Sample_Size],
                Attributes[BTDictionaryString.Gyro_Range], Attributes[BTDictionaryString.Gyro_ODR_Divider],
                Attributes[BTDictionaryString.Gyro_DLPF], Attributes[BTDictionaryString.Gyro_Decimator],
                Attributes[BTDictionaryString.Gyro_Selftest]);

            SetMagConfiguration(Attributes[BTDictionaryString.Mag_Sample_Rate], Attributes[BTDictionaryString.Mag_Sample_Size],
                Attributes[BTDictionaryString.Mag_Selftest]);

            SetOrientationConfiguration(Attributes[BTDictionaryString.Orientation_Sample_Rate],
                Attributes[BTDictionaryString.Orientation_Sample_Size],
                Attributes[BTDictionaryString.Orientation_ODR_Selection]);

            SetConnectionSupervisionTimeout(Attributes[BTDictionaryString.ConnectionTimeout]);

            SetFrameInterval(Attributes[BTDictionaryString.FrameInterval]);

            SetGPIO(Attributes[BTDictionaryString.GPIO]);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Accepts 0 through 3 only; anything else returns false and keeps the previous value.
        /// </summary>
        public bool SetGPIO(int input)
        {
            if ((input < 0) || (input > 3))
            {
                return false;
            }
            else
            {
                this.mGPIO = input;
                return (true);
            }
        }

        public byte GPIO
        {
            get { return ((byte)this.mGPIO); }
        }

        public bool SetFrameInterval(int input)
        {
            // The interval must be a whole multiple of 1250 microseconds inside the 7500 to 200000
            // bounds, e.g. 10000 (8 × 1250) is accepted while 8000 is rejected.
            if((input % 1250 != 0) || (input < MIN_FRAME_INTERVAL) || (input > MAX_FRAME_INTERVAL))
            {
                return false;
            }
            else
            {
                this.mFrameInterval = input;
                return (true);
            }
        }

        public bool SetConnectionSupervisionTimeout(int input)
        {
            // Accepts multiples of 10 from 400 to 32000, e.g. 410 passes and 405 fails; the value
            // is stored exactly as given.
            if((input % 10 != 0) || (input < 400) || (input > 32000))
            {
                return false;
            }
            else
            {
                this.mConnectionSupervisionTimeout = input;
                return (true);
            }
        }

        public int AccSampleRate
        {
            get { return this.mAccSampleRate; }
        }

        public int AccSampleSize
        {
            get { return this.mAccSampleSize; }
        }

        /// <summary>
        /// Samples per frame scaled to one second, e.g. a rate of 10 with a 10000 microsecond frame
        /// gives 1000; meaningful only once a frame interval has been set, because the field starts
        /// at zero.
        /// </summary>
        public double AccSampleHz
        {
            get { return (mAccSampleRate * 1000000.0 / mFrameInterval); }
        }
        public int AccRange
        {
            get { return this.mAccRange; }
        }

        public int AccOdr
        {
            get { return this.mAccODRDivider; }
        }

        public int AccDlpf
        {
            get { return this.mAccDLPF; }
        }

        public int AccDecimator
        {
            get { return this.mAccDecimator; }
        }

        public bool AccSelfTest
        {
            // Any positive stored value counts as enabled; zero counts as disabled, and negative
            // values cannot be stored.
            get { return (this.mAccSelfTest<=0) ? (false) : (true); }
        }

        public int AccSelfTestInt
        {
            get { return this.mAccSelfTest; }
        }

        public int GyroSampleRate
        {
            get { return this.mGyroSampleRate; }
        }

        public int GyroSampleSize
        {
            get { return this.mGyroSampleSize; }
        }

        public double GyroSampleHz
        {
            get { return (mGyroSampleRate * 1000000.0 / mFrameInterval); }
        }
        public int GyroRange
        {
            get { return this.mGyroRange; }
        }

        public int GyroOdr
        {
            get { return this.mGyroODRDivider; }
        }

        public int GyroDlpf
        {
            get { return this.mGyroDLPF; }
        }

        public int GyroDecimator
        {
            get { return this.mGyroDecimator; }
        }

        public bool GyroSelfTest
        {
            get { return (this.mGyroSelfTest<=0) ? (false) : true; }
        }

        public int GyroSelfTestInt
        {
            get { return this.mGyroSelfTest; }
        }

        public int MagSampleRate
        {
            get { return this.mMagSampleRate; }
        }

        public int MagSampleSize
        {
            get { return this.mMagSampleSize; }
        }

        public double MagSampleHz
        {
            get { return (mMagSampleRate * 1000000.0 / mFrameInterval); }
        }
        public bool MagSelfTest
        {
            get { return (this.mMagSelfTest <= 0) ? (false) : true; }
        }

        public int MagSelfTestInt
        {
            get { return this.mMagSelfTest; }
        }

        public int OrientationSampleRate
        {
            get { return this.mOrientationSampleRate; }
        }

        public int OrientationSampleSize
        {
            get { return this.mOrientationSampleSize; }
        }

        public int OrientationODR
        {
            get { return this.mOrientationODRSelection; }
        }

        /// <summary>
        /// Reuses the orientation sample rate; only the size differs, coming from the fixed
        /// constant.
        /// </summary>
        public int OrientationAccuracySampleRate
        {
            get { return this.mOrientationSampleRate; }
        }

        public int OrientationAccuracySampleSize
        {
            get { return this.ORIENTATION_ACCURACY_SAMPLESIZE; }
        }

        public double OrientationSampleHz
        {
            get { return (mOrientationSampleRate * 1000000.0 / mFrameInterval); }
        }

        internal readonly static ushort[] _minOdrDividerAccel = { 1, 2, 4, 8, 1 };
        internal readonly static ushort[] _minOdrDividerGyro = { 1, 1, 2, 4, 8, 16, 32, 64 };
        /// <summary>
        /// Factor tables indexed by the decimator setting in IsComponentAvailable; their lengths of
        /// five and eight match the decimator ranges 0–4 and 0–7 that the accelerometer and
        /// gyroscope setters allow.
        /// </summary>
        internal readonly static ushort[] _AccOdrDecimatorSelection = { 4, 8, 16, 32, 1 };
        internal readonly static ushort[] _GyroOdrDecimatorSelection = { 1, 2, 4, 8, 16, 32, 64, 128 };

        // For STK use
        internal void GetAccCharacteristicByteArray(out byte[] outByteArray)
        {
            // Nine-byte layout: rate low then high byte, size, range, divider low then high byte,
            // DLPF, decimator, self-test. For example a rate of 300 packs as 0x2C, 0x01; the
            // divider needs two bytes because it may reach 4096.
            outByteArray = new byte[9];
            outByteArray[0] = (byte)mAccSampleRate;
            outByteArray[1] = (byte)((mAccSampleRate >> 8) & 0xFF);
            outByteArray[2] = (byte)mAccSampleSize;
            outByteArray[3] = (byte)mAccRange;
            outByteArray[4] = (byte)mAccODRDivider;
            outByteArray[5] = (byte)((mAccODRDivider >> 8) & 0xFF);
            outByteArray[6] = (byte)mAccDLPF;
            outByteArray[7] = (byte)mAccDecimator;
            outByteArray[8] = (byte)mAccSelfTest;
        }

        internal void GetGyroCharacteristicByteArray(out byte[] outByteArray)
        {
            // Same nine-byte layout as the accelerometer array, filled from the gyroscope fields.
            outByteArray = new byte[9];
            outByteArray[0] = (byte)mGyroSampleRate;
            outByteArray[1] = (byte)((mGyroSampleRate >> 8) & 0xFF);
            outByteArray[2] = (byte)mGyroSampleSize;
            outByteArray[3] = (byte)mGyroRange;
            outByteArray[4] = (byte)mGyroODRDivider;
            outByteArray[5] = (byte)((mGyroODRDivider >> 8) & 0xFF);
            outByteArray[6] = (byte)mGyroDLPF;
            outByteArray[7] = (byte)mGyroDecimator;
            outByteArray[8] = (byte)mGyroSelfTest;
        }

        internal void GetMagCharacteristicByteArray(out byte[] outByteArray)
        {
            // Four bytes: rate low then high byte, sample size, self-test value.
            outByteArray = new byte[4];
            outByteArray[0] = (byte)mMagSampleRate;
            outByteArray[1] = (byte)((mMagSampleRate >> 8) & 0xFF);
            outByteArray[2] = (byte)mMagSampleSize;
            outByteArray[3] = (byte)mMagSelfTest;
        }

        internal void GetOrientationCharacteristicByteArray(out byte[] outByteArray)
        {
            // Four bytes: rate low then high byte, sample size, ODR selection.
            outByteArray = new byte[4];
            outByteArray[0] = (byte)mOrientationSampleRate;
            outByteArray[1] = (byte)((mOrientationSampleRate >> 8) & 0xFF);
            outByteArray[2] = (byte)mOrientationSampleSize;
            outByteArray[3] = (byte)mOrientationODRSelection;
        }

        internal void GetFaultLogCharacteristicByteArray(out byte[] outByteArray)
        {
            // Two bytes holding the export and erase settings as 0 or 1 when set through the
            // enums.
            outByteArray = new byte[2];
            outByteArray[0] = (byte)mExportEnabled;
            outByteArray[1] = (byte)mEraseAtPowerDown;
        }

        /// <summary>
        /// Nine bytes per channel built through the public and internal getters, so an out-of-range
        /// index yields all zeros.
        /// </summary>
        internal void GetAnanlogChannelByteArray(int index, out byte[] outByteArray)
        {
            outByteArray = new byte[9];
            // The sample rate goes out as a little-endian 16-bit value.
            outByteArray[0] = (byte)GetChanSamplingRateValue(index);
            outByteArray[1] = (byte)((GetChanSamplingRateValue(index) >> 8) & 0xFF);
            // Size, multiplex factor and operation type each take one byte; the window size and
            // update rate follow as low-then-high byte pairs.
            outByteArray[2] = GetChanSamplingSize(index);
            outByteArray[3] = (byte)GetChanMultiplex(index);
            outByteArray[4] = (byte)GetChanOperationType(index);
            outByteArray[5] = (byte)(GetChanOperateWindowSize(index));
            outByteArray[6] = (byte)((GetChanOperateWindowSize(index) >> 8) & 0xFF);
            outByteArray[7] = (byte)(GetChanOperateUpdateRate(index));
            outByteArray[8] = (byte)((GetChanOperateUpdateRate(index) >> 8) & 0xFF);
        }
        #endregion

        #region Setter for each channels
        /// <summary>
        /// Set analog channel configuration
        /// </summary>
        /// <param name="ch">Specify channel number from AnalogChannel enum</param>
        /// <param name="sampleRate">Sample rate </param>
        /// <param name="sampleSize">Sample size </param>
        /// <param name="multiplex">Multiplex. Sum operation. AnalogChannel enum</param>
        /// <param name="operateType">None, ArithmeticMean, QuadraticMean, or MedianFrequency</param>
        /// <param name="operateWindowSize">Window size in ms</param>
        /// <param name="operateUpdateRate">Update rate in ms</param>
        /// <returns>False if fails</returns>
        public bool SetAnalogChanConfiguration(AnalogChannel ch, int sampleRate, int sampleSize,
            Multiplex multiplex, OperationType operateType, int operateWindowSize, int operateUpdateRate)
        {
            // Rejects an index outside 0 to 3, a negative rate, a size outside 2 to 32 and a
            // window outside 0 to 11000; the multiplex factor and update rate have no range checks
            // of their own here.
            if ((((int)ch) >= 0) && (((int)ch) < NumChannels)
                && (sampleRate >= 0) 
                && (sampleSize >= MIN_ANALOG_DATA_SIZE && sampleSize <= MAX_ANALOG_DATA_SIZE)
                && (operateWindowSize >= MIN_OPERATE_WIN_SIZE && operateWindowSize <= MAX_OPERATE_WIN_SIZE))
            {
                // Median frequency further requires a power-of-two window between 32 and 2048, so
                // 256 passes and 300 fails even though 300 is inside the general window bounds.
                if (operateType == OperationType.MedianFrequency)
                {
                    if (operateWindowSize < MIN_MEDIAN_FREQUENCY_WIN_SIZE || operateWindowSize > MAX_MEDIAN_FREQUENCY_WIN_SIZE || !TaltarexBTUtils.IsPowerOfTwo(operateWindowSize))
                    {
                        return false;
                    }
                }
                // For any active operation the update rate may not exceed the sample rate, e.g.
                // rate 10 with update rate 20 is rejected.
                if (operateType != OperationType.None)
                {
                    if (sampleRate < operateUpdateRate)
                    {
                        return false;
                    }
                }
                // Fields are written only after every check has passed, so a rejected call leaves
                // the channel exactly as it was.
                mChanSamplingRates[(int)ch] = sampleRate;
                mChanSamplingSizes[(int)ch] = sampleSize;
                mChanOperationWindowSize[(int)ch] = operateWindowSize;
                mChanOperationUpdateRate[(int)ch] = operateUpdateRate;
                mChanMultiplex[(int)ch] = (int)multiplex;
                mChanOperationType[(int)ch] = (int)operateType;
                mChanIsOperationEnabled[(int)ch] = (operateType == OperationType.None) ? (false) : (true);
                mChanIsMultiplexEnabled[(int)ch] = (multiplex == Multiplex.One) ? (false) : (true);
                return (true);
            }
            else
            {
                return (false);
            }
        }


        /// <summary>
        /// Set Acceleration sensor configuration
        /// </summary>
        /// <param name="sampleRate">Sample rate</param>
        /// <param name="sampleSize">Both 2 or 3 axis</param>
        /// <param name="range">0:2g, 1:4g, 2:8g, 3:16g</param>
        /// <param name="divider">ODR Divider (dynamic bandwidth)</param>
        /// <param name="dlpf">Dynamic bandwidth and delay</param>
        /// <param name="decimator">Decimate by a factor of 1~32</param>
        /// <param name="selftest">Self test enable</param>
        public bool SetAccConfiguration(int sampleRate, int sampleSize, int range, int divider, int dlpf, int decimator, int selftest)
        {
            // Range is 0–3, divider 0–4096, DLPF 0–7 and decimator 0–4; the decimator bound also
            // keeps its later lookup into the five-entry factor table in range.
            if ((sampleRate < 0) 
                || (sampleSize < MIN_IMU_DATA_SIZE || sampleSize > MAX_IMU_DATA_SIZE)
                || (range < 0 || range > 3)
                || (divider < 0 || divider > 4096) 
                || (dlpf < 0 || dlpf > 7) 
                || (decimator < 0 || decimator > 4)
                || (selftest < 0))
            {
                return (false);
            }
            else
            {
                this.mAccSampleRate = sampleRate;
                this.mAccSampleSize = sampleSize;
                this.mAccRange = range;
                this.mAccODRDivider = divider;
                this.mAccDLPF = dlpf;
                this.mAccDecimator = decimator;
                this.mAccSelfTest = selftest;

                // A rate of zero stores the other values but marks the accelerometer disabled,
                // which removes it from every check in IsComponentAvailable.
                this.mIsAcc = (sampleRate == 0) ? (false) : true;
                return (true);
            }
        }

        /// <summary>
        /// Set Gyro sensor configuration
        /// </summary>
        /// <param name="sampleRate">Sample rate</param>
        /// <param name="sampleSize">Tri-axis</param>
        /// <param name="range">0:250dps, 1:500dps, 2:1000dps, 3:2000dps</param>
        public bool SetGyroConfiguration(int sampleRate, int sampleSize, int range, int divider, int dlpf, int decimator, int selftest)
        {
            // Same rules as the accelerometer setter except the divider is limited to 0–256 and
            // the decimator to 0–7, matching the eight-entry gyroscope factor table.
            if ((sampleRate < 0) 
                || (sampleSize < MIN_IMU_DATA_SIZE || sampleSize > MAX_IMU_DATA_SIZE)
                || (range < 0 || range > 3)
                || (divider < 0 || divider > 256)
                || (dlpf < 0 || dlpf > 7)
                || (decimator < 0 || decimator > 7)
                || (selftest < 0))
            {
                return (false);
            }
            else
            {
                this.mGyroSampleRate = sampleRate;
                this.mGyroSampleSize = sampleSize;
                this.mGyroRange = range;
                this.mGyroODRDivider = divider;
                this.mGyroDLPF = dlpf;
                this.mGyroDecimator = decimator;
                this.mGyroSelfTest = selftest;

                this.mIsGyro = (sampleRate == 0) ? (false) : (true);
                return (true);
            }
        }

        /// <summary>
        /// Set Magnetometer sensor configuration
        /// </summary>
        /// <param name="sampleRate">Sample rate</param>
        /// <param name="sampleSize">Size in byte</param>
        /// <param name="selftest">Self-test enabling</param>
        public bool SetMagConfiguration(int sampleRate, int sampleSize, int selftest)
        {
            // Only rate sign, sample size and self-test sign are checked; the 100 Hz magnetometer
            // ceiling is applied later by IsComponentAvailable.
            if ((sampleRate < 0)
                || (sampleSize < MIN_IMU_DATA_SIZE || sampleSize > MAX_IMU_DATA_SIZE )
                || (selftest < 0))
            {
                return (false);
            }
            else
            {
                this.mMagSampleRate = sampleRate;
                this.mMagSampleSize = sampleSize;
                this.mMagSelfTest = selftest;

                this.mIsMag = (sampleRate==0)?(false):(true);
                return (true);
            }
        }

        /// <summary>
        /// Set Orientation sensor configuration
        /// </summary>
        /// <param name="sampleRate">Sample rate</param>
        /// <param name="sampleSize">Sample size</param>
        /// <param name="odr">ODR selection, 0 to 9</param>
        public bool SetOrientationConfiguration(int sampleRate, int sampleSize, int odr)
        {
            // Orientation uses its own size bounds of 4 to 32 and an ODR selection from 0 to 9.
            if ((sampleRate < 0)
                || (sampleSize < MIN_ORIENTATION_SIZE || sampleSize > MAX_ORIENTATION_SIZE)
                || (odr < 0 || odr > 9))
            {
                return (false);
            }
            else
            {
                this.mOrientationSampleRate = sampleRate;
                this.mOrientationSampleSize = sampleSize;
                this.mOrientationODRSelection = odr;
                this.mIsOrientation = (sampleRate == 0) ? (false) : (true);
                return (true);
            }
        }

        /// <summary>
        /// Set the basic configuration regarding sensor fault log
        /// </summary>
        /// <param name="export">Enable of disable data export</param>
        /// <param name="erase">Enable of disable data erasing at per power down</param>
        public bool SetFaultLogConfiguration(ExportEnabled export, EraseAtPowerDown erase)
        {
            // No validation is done and the call always returns true; only an export value of
            // exactly 1 marks the fault log enabled.
            this.mExportEnabled = (int)export;
            this.mEraseAtPowerDown = (int)erase;
            this.mIsFaultLog = (mExportEnabled == 1) ? (true) : (false);
            return (true);
        }
        #endregion

        #region Getter for each channels

        /// <summary>
        /// To get sampling rate of analog channel
        /// </summary>
        /// <param name="channelNum">AnalogChannel</param>
        public byte GetChanSamplingRate(int channelNum)
        {
            // Keeps only the low byte of the rate, e.g. 300 reads as 44; GetChanSamplingRateValue
            // returns the full value.
            return ((byte)GetChanSamplingRateValue(channelNum));
        }

        internal int GetChanSamplingRateValue(int channelNum)
        {
            // Out-of-range channel numbers give zero rather than throwing, as do the other
            // per-channel getters below.
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return (this.mChanSamplingRates[channelNum]);
            }
            return (0);
        }

        public ushort GetChanOperateWindowSize(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return ((ushort)this.mChanOperationWindowSize[channelNum]);
            }
            else
            {
                return (0);
            }
        }

        public short GetChanOperateUpdateRate(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return ((short)this.mChanOperationUpdateRate[channelNum]);
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// To get sampling size of analog channel
        /// </summary>
        /// <param name="channelNum">AnalogChannel</param>
        public byte GetChanSamplingSize(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return ((byte)this.mChanSamplingSizes[channelNum]);
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// To get Multiplex (sum of something) of the analog channel
        /// </summary>
        /// <param name="channelNum">AnalogChannel</param>
        public byte GetChanMultiplex(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return ((byte)this.mChanMultiplex[channelNum]);
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// An out-of-range channel reports None, so callers see it as having no operation.
        /// </summary>
        public OperationType GetChanOperationTypeEnum(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return ((OperationType)this.mChanOperationType[channelNum]);
            }
            else
            {
                return (OperationType.None);
            }
        }
        public byte GetChanOperationType(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return ((byte)this.mChanOperationType[channelNum]);
            }
            else
            {
                return (0);
            }
        }

        public bool IsChanOperated(int channelNum)
        {
            if ((channelNum >= 0) && (channelNum < NumChannels))
            {
                return (bool)this.mChanIsOperationEnabled[channelNum];
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// A channel counts as available when its index is valid, its size lies in 2 to 32 and its
        /// rate is positive, so a freshly constructed channel with zeroed fields is not available.
        /// </summary>
        public bool IsChannelAvailable(int channelNum)
        {
            if((channelNum < 0) || (channelNum >= mNumChannels))
            {
                return (false);
            }

            if( (mChanSamplingSizes[channelNum] < MIN_ANALOG_DATA_SIZE) || 
                (mChanSamplingSizes[channelNum] > MAX_ANALOG_DATA_SIZE) )
            {
                return (false);
            }

            if(mChanSamplingRates[channelNum] <= 0)
            {
                return (false);
            }

            return (true);
        }


        public bool IsAccEnabled
        {
            get{return this.mIsAcc;}
        }

        public bool IsGyroEnabled
        {
            get { return this.mIsGyro; }
        }

        public bool IsMagEnabled
        {
            get { return this.mIsMag; }
        }

        public bool IsOrientationEnabled
        {
            get { return this.mIsOrientation; }
        }

        public bool IsFaultLogEnabled
        {
            get { return this.mIsFaultLog; }
        }

        /// <summary>
        /// Checks the combination of settings in order and returns false at the first failure:
        /// frame interval, per-group rate limits, divider agreement between accelerometer and
        /// gyroscope, orientation exclusivity, then the overall analog rate and the total bytes per
        /// frame. Individual channels are not checked for availability here; their fields enter the
        /// arithmetic as stored.
        /// </summary>
        public bool IsComponentAvailable()
        {
            // Frame setting check
            if ((mFrameInterval % 1250 != 0) || (mFrameInterval < MIN_FRAME_INTERVAL) || (mFrameInterval > MAX_FRAME_INTERVAL))
            {
                return (false);
            }

            // The highest rate times multiplex over all channels, the highest active channel
            // number (not a count of active channels), and the running byte total across every
            // group.
            int maxMulFreq = 0;
            int cumulativeBytes = 0;        // check if cumulative
            int cumulativeFreq = 0;

            // Analog Check
            for(int i=0; i<NumChannels; i++)
            {
                int samplingFreq = (int)(this.mChanSamplingRates[i] * this.mChanMultiplex[i]);
                if(maxMulFreq < samplingFreq)
                {
                    maxMulFreq = samplingFreq;
                }
                if(this.mChanSamplingRates[i]>0)
                {
                    // Uses index plus one, so if only Ana3 has a positive rate the value is 3.
                    cumulativeFreq = i + 1;
                }

                // Operated channels count their update rate and plain channels their sample rate;
                // the product with size and multiplex is rounded up by dividing by 8, e.g. size
                // 12, rate 5, multiplex 1 gives 60, then (60 + 7) / 8 = 8 bytes.
                int updateFreq = (IsChanOperated(i)) ? (this.mChanOperationUpdateRate[i]) : (this.mChanSamplingRates[i]);
                int chanBytes = ((this.mChanSamplingSizes[i] * updateFreq * this.mChanMultiplex[i]) + 8 - 1) / 8;
                cumulativeBytes += chanBytes;
            }

            // Acc
            if (this.IsAccEnabled)
            {
                // Three values per sample, rounded up the same way; e.g. rate 2 with size 16 gives
                // 96, then 103 / 8 = 12 bytes.
                int accBytes = (int)((this.AccSampleRate * this.AccSampleSize*3 + 8 - 1)/ 8); 
                cumulativeBytes += accBytes;

                // ODR Check
                if (mAccODRDivider > 0 && mAccODRDivider * _AccOdrDecimatorSelection[mAccDecimator] > ACC_ODR_MAX_HZ)
                {
                    return false;
                }

                // Is Adc speed out of range
                if (this.mAccSampleRate * 1000000 / this.mFrameInterval > ACC_GYRO_ADC_MAX_HZ)
                {
                    return (false);
                }
            }
            // Gyro
            if (this.IsGyroEnabled)
            {
                int gyroBytes = (int)((this.GyroSampleRate * this.GyroSampleSize*3 + 8 - 1)/ 8); 
                cumulativeBytes += gyroBytes;

                // ODR Check
                if (mGyroODRDivider > 0 && mGyroODRDivider * _GyroOdrDecimatorSelection[mGyroDecimator] > GYRO_ODR_MAX_HZ)
                {
                    return false;
                }

                // Is Adc speed out of range
                if (this.mGyroSampleRate * 1000000 / this.mFrameInterval > ACC_GYRO_ADC_MAX_HZ)
                {
                    return (false);
                }
            }
            // Mag
            if (this.IsMagEnabled)
            {
                // Counts three values per sample like the other inertial groups, and the
                // magnetometer's scaled rate must stay at or below 100 Hz.
                int magBytes = (int)((this.MagSampleRate * this.MagSampleSize*3 + 8 - 1)/ 8); 
                cumulativeBytes += magBytes;

                // ODR Check
                if (this.mMagSampleRate * 1000000 / mFrameInterval > MAG_MAX_HZ)
                {
                    return (false);
                }
            }
            // Acc and Gyro
            if (this.IsAccEnabled && this.IsGyroEnabled)
            {
                // When both are enabled they must share one divider value, even if each value
                // would pass its own check.
                if (mAccODRDivider != mGyroODRDivider)
                {
                    return (false);
                }
            }

            // Orientation
            if (this.IsOrientationEnabled)
            {
                // Four values per sample plus the fixed 16 accuracy bits, rounded up to bytes;
                // e.g. rate 1 with size 16 gives (64 + 16 + 7) / 8 = 10 bytes.
                int oriSize = (int)((this.OrientationSampleRate * this.OrientationSampleSize*4 + ORIENTATION_ACCURACY_SAMPLESIZE + 8 - 1) / 8);
                cumulativeBytes += oriSize;

                // Is Adc speed out of range
                if (this.mOrientationSampleRate  * 1000000 / this.mFrameInterval > 500)
                {
                    return (false);
                }

            }
            // Orientation cannot be enabled together with any of the accelerometer, gyroscope or
            // magnetometer.
            if (this.IsOrientationEnabled && (this.IsAccEnabled || this.IsGyroEnabled || this.IsMagEnabled))
            {
                return (false);
            }

            // Check if the channel cpnfiguration is available or not
            if (((long)maxMulFreq * 1000000 * cumulativeFreq / this.FrameIntervalAsMicroSeconds) > MAX_CUMULATIVE_FREQUENCY)
            {
                return (false);
            }
            // Check if the packet size is too big
            if (cumulativeBytes > MAX_SAMPLE_BYTE)
            {
                return (false);
            }
            return (true);
        }
        #endregion
    }
}
