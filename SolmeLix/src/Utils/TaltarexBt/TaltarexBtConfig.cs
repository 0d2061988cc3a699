/*
 * Holds the EOS setting, frame interval and sample frequency as settable properties.
 */
using SolmeLix;

namespace SolmeLix.Utils.TaltarexBt
{
    public class TaltarexBTConfig
    {
        public EmgOrSimulate EOS { get; set; }
        public double FrameInterval { get; set; }
        public double SampleFrequency { get; set; }
    }
}
