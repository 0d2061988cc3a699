/*
 * Lists the simulated signal shapes, the noise kinds, a constant, and a user-defined signal.
 */
namespace SolmeLix.Utils.Simulated
{
    public enum SignalType
    {
        Sine,
        Square,
        Triangle,
        Sawtooth,
        Pulse,
        WhiteNoise,
        GaussNoise,
        DigitalNoise,
        Constant,
        UserDefined
    }
}
