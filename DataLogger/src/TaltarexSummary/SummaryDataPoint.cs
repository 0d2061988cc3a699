/*
 * Holds one chart point: an untyped X value plus Y, size and high/low/open/close/volume fields,
 * with each constructor filling a different subset and leaving the rest 0.
 */
using Java.Util;

namespace DataLogger.TaltarexSummary
{
    public class SummaryDataPoint
    {
        public SummaryDataPoint(object xVal, double yVal)
        {
            this.XValue = xVal;
            this.YValue = yVal;
        }
        /// <summary>
        /// High is copied into YValue and Low into Size, as well as into High and Low.
        /// </summary>
        public SummaryDataPoint(object xVal, double high, double low)
        {
            this.XValue = xVal;
            this.YValue = this.High = high;
            this.Size = this.Low = low;
        }
        /// <summary>
        /// YValue stays 0 here; only the open, high, low and close fields are set.
        /// </summary>
        public SummaryDataPoint(object xVal, double open, double high, double low, double close)
        {
            this.XValue = xVal;
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
        }
        public SummaryDataPoint(object xVal, double open, double high, double low, double close, double volume)
        {
            this.XValue = xVal;
            this.Open = open;
            this.High = high;
            this.Low = low;
            this.Close = close;
            this.Volume = volume;
        }
        public object XValue { get; set; }
        public double YValue { get; set; }
        public double Size { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Open { get; set; }
        public double Close { get; set; }
        public double Volume { get; set; }
    }
}
