/*
 * Converts blocks of double samples to floats and hands them to a signal quality processor,
 * tagging each block with its sample range. A running counter makes each block start where the
 * previous one ended, so blocks must arrive in stream order.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataLogger.TaltarexLayout
{
    public class BlackBox
    {
        public double Fs;
        public SignalQualityProcessing.SQProcessor sqstuff1;
        public class SubsystemDataBuffer
        {
            public float[] Data;
            public int InTime;
            public int OutTime;
        }
        public double BUFFER_SIZE = .125;
        private object _syncLock = new object();
        /// <summary>
        /// One instance is reused, and its times are overwritten on every call.
        /// </summary>
        SubsystemDataBuffer buf = new SubsystemDataBuffer();
        public BlackBox(double fs)
        {

            Fs = fs;

            sqstuff1 = new SignalQualityProcessing.SQProcessor(fs);

        }

        /// <summary>
        /// Total samples passed so far, which is also the start index of the next block.
        /// </summary>
        private int mIntermediateSampleCount = 0;
        public int BufferSize = 0;
        


        public List<float> copy  = new List<float>();

        public void PreCompleteCurrentBuffer(List<double> bufferlist)
        {
      
            // Example: with the counter at 100 and 25 samples, InTime is 100, OutTime is 125, and
            // the counter becomes 125.
            buf.InTime = mIntermediateSampleCount;
            buf.OutTime = buf.InTime + bufferlist.Count;
            mIntermediateSampleCount = (buf.OutTime);

            float[] tempfloats = bufferlist.ToList().ConvertAll(x => (float)x).ToArray();
            this.sqstuff1.AppendSamples(tempfloats, new DataLogger.TaltarexSignalQualityCheck.SampleTime(buf.InTime), new DataLogger.TaltarexSignalQualityCheck.SampleTime(buf.OutTime));



        }
    }
}
