/*
 * Chooses the front or back picture that BodyMapImageView loads.
 */
namespace CynoNo.AndroidPlot.Bodymap2
{
    public enum AnteroposteriorPlane
    {
        Anterior = 0,
        Posterior = 1
    }
}
