/*
 * Pairs an untyped X value with a double Y value, both settable after construction.
 */
using System;
using Java.Util;

namespace DataLogger.TaltarexSummary
{
    public class SfChartDataPoint
    {
        public SfChartDataPoint(object xVal, double yVal)
        {
            this.XValue = xVal;
            this.YValue = yVal;
        }
        public object XValue { get; set; }
        public Double YValue { get; set; }
    }
}
