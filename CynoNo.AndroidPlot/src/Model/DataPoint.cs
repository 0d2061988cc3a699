/*
 * Mutable 2D float point. The parameterless constructor and SetNaN mark it as empty with NaN
 * coordinates, and SetData(DataPoint) copies values rather than keeping the reference.
 */
namespace CynoNo.AndroidPlot.Model
{
    public class DataPoint
    {
        float x;
        float y;
        public DataPoint()
        {
            this.x = float.NaN;
            this.y = float.NaN;
        }
        public DataPoint(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }
        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        public void SetData(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public void SetData(DataPoint input)
        {
            this.x = input.X;
            this.y = input.Y;
        }
        public void SetNaN()
        {
            this.x = float.NaN;
            this.y = float.NaN;
        }
        public bool IsNaN()
        {
            // Only x is tested, so a point with a valid x and a NaN y counts as set.
            return float.IsNaN(this.x);
        }
    }
}
