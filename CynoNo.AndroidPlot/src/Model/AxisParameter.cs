/*
 * Mutable holder for the minimum and maximum of the X and Y axis ranges, with plain get and set
 * properties over four floats and no check on their order.
 */
namespace CynoNo.AndroidPlot.Model
{
    class AxisParameter
    {
        float _Xmin, _Xmax, _Ymin, _Ymax;
        public float Xmin
        {
            get { return this._Xmin; }
            set { this._Xmin = value; }
        }
        public float Xmax
        {
            get { return this._Xmax; }
            set { this._Xmax = value; }
        }
        public float Ymin
        {
            get { return this._Ymin; }
            set { this._Ymin = value; }
        }
        public float Ymax
        {
            get { return this._Ymax; }
            set { this._Ymax = value; }
        }
    }
}
