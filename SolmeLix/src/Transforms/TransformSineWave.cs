/*
 * Generates a sine wave rather than transforming values: each input sample yields one output
 * point. The input's sample count, rate and lost-frame flags are used, but not its values. _Index
 * keeps counting across calls, so the phase continues from one call to the next.
 */
using System;

namespace SolmeLix.Transforms
{
    public class TransformSineWave : Transform
    {
        private float _Frequency;
        private float _Amplitude;
        private float _Index;

        public TransformSineWave(int inputChans, int outputChans, float frequency, float amp)
            : base(inputChans, outputChans)
        {
            _Frequency = frequency;
            _Amplitude = amp;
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
                // Example: with frequency 1, rate 4 and amplitude 2, the outputs run 0, 2, about
                // 0, then -2.
                double val = _Amplitude*Math.Sin(2.0*Math.PI*_Index*_Frequency/InputChannels[0].SampleRate);
                _Index++;
                OutputChannels[0].AddSample(val);
                OutputChannels[0].AddLostFrameFlag(InputChannels[0].LostFrameFlag[i]);
            }
        }
    }
}
