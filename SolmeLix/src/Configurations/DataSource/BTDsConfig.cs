using SolmeLix.Utils;

namespace SolmeLix.Configurations.DataSource
{
    /// <summary>
    /// Bluetooth source configuration; it pairs to ConfigType.TaltarexBle and holds only a sensor
    /// count.
    /// </summary>
    public class BTDsConfig: DataSourceConfig
    {
        private int mNumberOfSensors;

        /// <summary>
        /// Number of sensors the datasource will connect to
        /// </summary>
        public int NumberOfSensors
        {
            get
            {
                return mNumberOfSensors;
            }
            set
            {
                // No range check; zero or negative counts are stored as given.
                mNumberOfSensors = value;
            }
        }

        /// <summary>
        /// Default configuration constructor
        /// </summary>
        public BTDsConfig() : base(ConfigType.TaltarexBle)
        { }
    }
}
