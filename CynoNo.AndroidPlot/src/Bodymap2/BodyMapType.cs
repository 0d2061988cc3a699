/*
 * Chooses between the full-body picture with mask and the forearm-only picture.
 */
namespace CynoNo.AndroidPlot.Bodymap2
{
    public enum BodyMapType
    {
        Full = 0,
        Forearms = 1
    }
}
