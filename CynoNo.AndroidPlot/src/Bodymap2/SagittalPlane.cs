/*
 * Body side; UpdateBitmap turns Right into an R resource prefix, anything else into L.
 */
namespace CynoNo.AndroidPlot.Bodymap2
{
    public enum SagittalPlane
    {
        Right = 0,
        Left = 1
    }
}
