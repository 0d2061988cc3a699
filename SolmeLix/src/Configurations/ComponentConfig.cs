using SolmeLix.Utils;
using System;

namespace SolmeLix.Configurations
{
    /// <summary>
    /// configurations for additional components that the DataSource can connect to.
    /// Components act as sensors that can pair, connect, categorize, and receive data
    /// seperate from the DataSource. When the DataSource stops, the data stream may also stop.
    /// </summary>
    public abstract class ComponentConfig
    {
        /// <summary>
        /// Type information for the configuration. Used to pair this config to the correct data source.
        /// </summary>
        public ConfigType Type;

        /// <summary>
        /// Only derived component configs can construct this; each passes its own ConfigType so it
        /// pairs with the matching source.
        /// </summary>
        protected ComponentConfig(ConfigType t)
        {
            // Public field, so the type set here can still be overwritten later.
            Type = t;
        }
    }
}
