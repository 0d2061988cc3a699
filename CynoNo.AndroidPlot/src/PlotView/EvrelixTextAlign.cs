namespace CynoNo.AndroidPlot.PlotView
{
    /// <summary>
    /// Evrelix text align.
    /// </summary>
    public enum EvrelixTextAlign
    {
        /// <summary>
        /// Left is 0, so the default alignment is Left rather than Center.
        /// </summary>
        Left, Top, Right, Bottom, Center
    }
}
