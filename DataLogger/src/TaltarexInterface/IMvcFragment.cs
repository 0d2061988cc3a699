/*
 * Fragments that can relink their sensor and carry an mMvcFlag.
 */
namespace DataLogger.TaltarexInterface
{
    interface IMvcFragment
    {
        void RelinkSensor();

        bool mMvcFlag { get; set; }
    }
}
