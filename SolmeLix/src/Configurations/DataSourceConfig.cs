using SolmeLix.Utils;
using System;

namespace SolmeLix.Configurations
{
    /// <summary>
    /// Base class for all data source configurations
    /// </summary>
    public abstract class DataSourceConfig
    {
        /// <summary>
        /// Type information for the configuration. Used to pair this config to the correct data source.
        /// </summary>
        public ConfigType Type;

        /// <summary>
        /// Construct the datasource config with the appropriate type information.
        /// </summary>
        /// <param name="t">ConfigType of the DataSourceConfig</param>
        protected DataSourceConfig(ConfigType t)
        {
            // The type is fixed at construction, but the field stays public and writable, so
            // callers can repaint it afterwards.
            Type = t;
        }
    }
}
