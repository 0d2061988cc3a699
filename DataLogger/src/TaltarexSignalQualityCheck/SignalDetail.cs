namespace DataLogger.TaltarexSignalQualityCheck
{
    /// <summary>
    /// What a signal-quality block was classified as; SignalBaseline returns it cast to int.
    /// </summary>
    public enum SignalDetail
    {
        SQBaseline,
        SQSignal,
        SQMotionArtifact
    }
}
