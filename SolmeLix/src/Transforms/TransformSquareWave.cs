/*
 * Emits one ±1 point per input sample, ignoring the input values. The output is 1 while the sine
 * of the running phase is zero or positive and -1 otherwise, and _Index carries the phase across
 * calls.
 */
using System;

namespace SolmeLix.Transforms
{
    public class TransformSquareWave : Transform
    {
        private float _Frequency;
        private float _Index;

        public TransformSquareWave(int inputChans, int outputChans, float frequency)
            : base(inputChans, outputChans)
        {
            _Frequency = frequency;
            _Index = 0;
        }


        public override bool VerifySampleRates()
        {
            if (InputChannels.Count != 1 || OutputChannels.Count != 1)
                return false;

            return true;
        }


        public override void ProcessData()
        {
            var scaledData = InputChannels[0].ScaledSamples;

            for (var i = 0; i < scaledData.Count; i++)
            {
                // Example: at a rate of 100 and a frequency of 10, the pattern repeats every 10
                // samples.
                var sign = Math.Sin(2.0*Math.PI*_Index*_Frequency/InputChannels[0].SampleRate) >= 0 ? 1 : -1;
                _Index++;
                OutputChannels[0].AddSample(sign);
                OutputChannels[0].AddLostFrameFlag(InputChannels[0].LostFrameFlag[i]);
            }
        }
    }
}
