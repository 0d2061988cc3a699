namespace TaltarexAvantiAndroid.Util
{
    /// <summary>
    /// Default name and sample mode given to a scanned sensor by its type code. Each mode is the
    /// first (default) mode the library lists for that type in BtSampleModes.xml: type 17 lists
    /// the type 16 modes and type 18 the type 14 modes.
    /// </summary>
    public static class DefaultSensorNameAndModes
    {
        public static readonly string DefaultAvantiName = "Taltarex Avanti";     // type "14"
        public static readonly string DefaultAvantiMode = "EMG RMS";

        public static readonly string DefaultQuattroName = "Taltarex Quattro";   // type "16"
        public static readonly string DefaultQuattroMode = "EMG RMS x4";

        public static readonly string DefaultGalileoName = "Taltarex Galileo";   // type "17"
        public static readonly string DefaultGalileoMode = "EMG RMS x4";

        public static readonly string DefaultSnapLeadName = "Taltarex SnapLead"; // type "18"
        public static readonly string DefaultSnapLeadMode = "EMG RMS";
    }
}
