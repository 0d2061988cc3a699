using SolmeLix.Utils;

namespace SolmeLix.Configurations.DataSource
{
    /// <summary>
    /// Configuration for the TaltarexDaq which communicates via a TCP connection
    /// </summary>
    public class TaltarexDsConfig : DataSourceConfig
    {
        /// <summary>
        /// Indicator to determine if frequency mode should be changed
        /// </summary>
        internal bool FreqSet;

        /// <summary>
        /// Indicator to determine if number of active sensors should be changed
        /// </summary>
        internal bool DaqSet;

        /// <summary>
        /// Provides an enum that determines when a unit begins/stops collecting data
        /// </summary>
        public TaltarexTrigger Trigger { get; }

        /// <summary>
        /// Contains the brightness of the LED's for all sensors
        /// </summary>
        internal float LEDBrightness = 1.0f;

        /// <summary>
        /// Default configuration, creates an empty config
        /// </summary>
        public TaltarexDsConfig() : base(ConfigType.TaltarexRf)
        {
            // Trigger is get-only, so this instance lives as long as the config; arming and
            // disarming change its state rather than replacing it.
            Trigger = new TaltarexTrigger();
        }

        /// <summary>
        /// Sets the triggers used for starting and stopping.
        /// </summary>
        /// <param name="start">start trigger</param>
        /// <param name="stop">stop trigger</param>
        public void ArmTrigger(bool start, bool stop)
        {
            // Passing false leaves that side untouched instead of clearing it; use DisarmTrigger
            // to clear.
            if (start) Trigger.SetStart();
            if (stop) Trigger.SetStop();
        }

        /// <summary>
        /// Sets the start and stop triggers to none.
        /// </summary>
        public void DisarmTrigger()
        {
            // Clears both start and stop together.
            Trigger.Disarm();
        }

        /// <summary>
        /// Sets the current brightness of the Taltarex LED for all sensors.
        /// </summary>
        /// <param name="percent">the percentage that clamps every sensors brightness.</param>
        public void SetLEDBrightness(float percent)
        {
            // Clamps into 0 to 1; 1.5 is stored as 1.0 and -0.2 as 0.0. Default brightness is 1.0.
            if (percent > 1.0f)
                percent = 1.0f;
            else if (percent < 0.0f)
                percent = 0.0f;

            // NaN fails both comparisons and is stored unchanged.
            LEDBrightness = percent;
        }
    }
}
