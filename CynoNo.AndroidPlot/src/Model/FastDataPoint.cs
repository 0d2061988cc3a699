/*
 * Pairs an X value of any type, stored as object, with a double Y value.
 */
namespace CynoNo.AndroidPlot.Model
{
    public class FastDataPoint
    {
        public object XValue { get; set; }
        public double YValue { get; set; }

        public FastDataPoint(object xVal, double yval)
        {
            this.XValue = xVal;
            this.YValue = yval;
        }
    }
}
