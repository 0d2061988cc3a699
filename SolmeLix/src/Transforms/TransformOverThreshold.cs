/*
 * Turns one input into a ±1 pulse. An upward crossing of the threshold starts a window lasting
 * about the interval in seconds, during which the output is 1; otherwise the output is -1.
 * Crossings inside a window are ignored, and all state persists across calls.
 */
namespace SolmeLix.Transforms
{
    public class TransformOverThreshold : Transform
    {
        private float _Index;
        private float _Threshold;
        private float _Interval;
        private bool _IsOnCycle;
        private double _Offset;
        private int _PreSign;

        public TransformOverThreshold(int inputChans, int outputChans, float threshold, float interval)
            : base(inputChans, outputChans)
        {
            _Threshold = threshold;
            _Interval = interval;
            _Index = 0;
            _IsOnCycle = false;
            _PreSign = 1;
        }

        public override bool VerifySampleRates()
        {
            if (InputChannels.Count != 1 || OutputChannels.Count != 1)
                return false;

            for (var i = 0; i < InputChannels.Count; i++)
            {
                if (System.Math.Abs(InputChannels[i].SampleRate - OutputChannels[i].SampleRate) != 0)
                    return false;
            }
            return true;

        }

        public override void ProcessData()
        {
            var scaledSamples = InputChannels[0].ScaledSamples;

            for (var i = 0; i < scaledSamples.Count; i++)
            {
                var currSign = System.Math.Sign(scaledSamples[i] - _Threshold);
                // A crossing needs the previous sample strictly below the threshold. A sample
                // exactly at the threshold sets _PreSign to 0, so a rise right after it does not
                // count.
                if (currSign > 0 && _PreSign < 0 && !_IsOnCycle)
                {
                    _IsOnCycle = true;
                    _Offset = 0;
                }

                int sign;
                if (_IsOnCycle)
                {
                    // Example: at 4 Hz with an interval of 0.5, the offset goes 0.25, then 0.5,
                    // then resets, so three samples output 1.
                    if (_Offset < _Interval)
                        _Offset += 1 / InputChannels[0].SampleRate;
                    else
                    {
                        _IsOnCycle = false;
                        _Offset = 0;
                    }
                    sign = 1;
                }
                else
                {
                    sign = -1;
                }
                _PreSign = currSign;
                OutputChannels[0].AddSample(sign);
                OutputChannels[0].AddLostFrameFlag(InputChannels[0].LostFrameFlag[i]);
            }

        }
    }
}
