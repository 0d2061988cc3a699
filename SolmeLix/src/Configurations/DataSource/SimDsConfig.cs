using SolmeLix.Utils;
using SolmeLix.Utils.Simulated;

namespace SolmeLix.Configurations.DataSource
{
    /// <summary>
    /// Configuration element for the SimulatedDataSource
    /// Sets different variables to be used by all simulated sensors
    /// </summary>
    public class SimDsConfig : DataSourceConfig
    {
        /// <summary>
        /// The number of sensors a simulated datasource will connect to.
        /// Simulated sensors don't actually exist, but they will be enumerated
        /// as though they do, this is the number of virtual sensors that will be
        /// generated in all cases
        /// </summary>
        private int mNumberOfSensors;

        /// <summary>
        /// For DataSources that are sampling at a constant rate, this is the interval
        /// between calls to provide data
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// For each sensor in the inventory, the type of signal it will generate
        /// when sampled.
        /// </summary>
        public SignalType[] SimSignalType { get; set; }

        /// <summary>
        /// The constant property is expected to return a single value 
        /// flat line when sampled
        /// </summary>
        public float constantValue;

        /// <summary>
        /// Plain backing store with no validation; any double, including zero or negative, is kept.
        /// </summary>
        private double _sampleRate;

        /// <summary>
        /// Indexed per sensor like SimSignalType; both arrays are replaced whenever NumberOfSensors
        /// is set.
        /// </summary>
        public float[] SimSamplingRates { get; set; }

        /// <summary>
        /// The number of sensors that will be simulated in the DataSource.
        /// </summary>
        public int NumberOfSensors
        {
            get
            {
                return mNumberOfSensors;
            }
            set
            {
                // Setting the count reallocates both arrays, dropping earlier SetSignalType
                // choices; set the count first, then the per-sensor signals. A negative value
                // throws here before the count changes.
                SimSignalType = new SignalType[value];

                // New entries start at 0, so sensors never given a rate carry a rate of zero.
                SimSamplingRates = new float[value];

                mNumberOfSensors = value;
            }
        }

        /// <summary>
        /// The rate at which we sample.
        /// </summary>
        public double SampleRate
        {
            get
            {
                return _sampleRate;
            }
            set
            {
                _sampleRate = value;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SimDsConfig() : base(ConfigType.Simulated) { }

        /// <summary>
        /// Sets the constant value that the SignalType.Constant will return
        /// </summary>
        /// <param name="val">The constant.</param>
        public void SetConstantValue(float val)
        {
            constantValue = val;
        }

        /// <summary>
        /// Set the type of signal a particular sensor will produce
        /// </summary>
        /// <param name="sensor">The sensor that will generate the signal of selected type</param>
        /// <param name="type">The type of signal the sensor will generate</param>
        /// <param name="samplingRate">The sampling rate that the simulation sensor will generate the signal at</param>
        /// <returns>True if the sensor index is valid, otherwise false</returns>
        public bool SetSignalType(int sensor, SignalType type, float samplingRate)
        {
            // Valid indices run from 0 to NumberOfSensors minus one; with 3 sensors, index 3
            // returns false and nothing changes.
            if (sensor >= 0 && sensor < NumberOfSensors)
            {
                // Type and rate are written together so both arrays stay aligned by sensor index.
                SimSignalType[sensor] = type;

                SimSamplingRates[sensor] = samplingRate;

                return true;
            }
            return false;
        }
    }
}
