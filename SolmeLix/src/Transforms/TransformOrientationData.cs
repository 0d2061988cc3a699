/*
 * Converts four input channels, read as quaternion components w, x, y and z in scaled units, into
 * three angle outputs in degrees. The sample-rate check only tests for four inputs and three
 * outputs, and every output takes its lost-frame flag from input 0.
 */
using System;
using System.Linq;

namespace SolmeLix.Transforms
{
    public class TransformOrientationData : Transform
    {
        public TransformOrientationData(int inputChans, int outputChans) : base(inputChans, outputChans)
        {
        }

        public override bool VerifySampleRates()
        {
            if (InputChannels.Count != 4 || OutputChannels.Count != 3)
                return false;

            return true;
        }

        public override void ProcessData()
        {
            //algorithm from sensor data sheet
            for (int i = 0; i < InputChannels[0].ScaledSamples.Count; i++)
            {
                var tempW = InputChannels[0].ScaledSamples[i];
                // Negating x, y and z takes the quaternion's conjugate, which for a unit
                // quaternion is the inverse rotation.
                var tempX = InputChannels[1].ScaledSamples[i] * -1;
                var tempY = InputChannels[2].ScaledSamples[i] * -1;
                var tempZ = InputChannels[3].ScaledSamples[i] * -1;

                // 1-2y^2 - 2z^2
                double m0 = (2 * Math.Pow(tempW, 2) - 1) + (2 * Math.Pow(tempX, 2));
                // 2xy + 2wz
                double m1 = 2 * (tempX * tempY - tempW * tempZ);
                // 2xz - 2wy
                double m2 = 2 * (tempX * tempZ + tempW * tempY);
                // The identity quaternion (1, 0, 0, 0) gives m0 = 1, m22 = 1 and every other term
                // 0, so all three outputs are 0.
                double m12 = 2 * (tempY * tempZ - tempW * tempX);
                // 2*w^2 + 2*z^2 - 1
                double m22 = (2 * Math.Pow(tempW, 2) - 1) + (2 * Math.Pow(tempZ, 2));

                //calculating all three axis in radians

                // turn the values from rad to 
                // deg
                double rollRadians = Math.Atan2(m12, m22);
                // This equals asin(m2) for |m2| below 1. At m2 = 1 the division by zero gives
                // infinity, and the result is -90 degrees.
                double pitchRadians = -1 * Math.Atan(m2 / Math.Sqrt(1 - (m2 * m2)));
                double yawRadians = Math.Atan2(m1, m0);

                var pitch = (rollRadians * (180 / Math.PI));
                var roll = (pitchRadians * (180 / Math.PI));
                var yaw = (yawRadians * (180 / Math.PI));

                // Output 0 holds atan2(m12, m22), output 1 the term from m2, and output 2
                // atan2(m1, m0); (w, z) = (0.7071, 0.7071) gives 90 on output 2.
                OutputChannels[0].AddSample(pitch);
                OutputChannels[0].AddLostFrameFlag(InputChannels[0].LostFrameFlag[i]);
                OutputChannels[1].AddSample(roll);
                OutputChannels[1].AddLostFrameFlag(InputChannels[0].LostFrameFlag[i]);
                OutputChannels[2].AddSample(yaw);
                OutputChannels[2].AddLostFrameFlag(InputChannels[0].LostFrameFlag[i]);
            }
        }
    }
}
