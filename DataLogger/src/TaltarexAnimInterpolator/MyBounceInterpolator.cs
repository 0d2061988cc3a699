using Android.Content.Res;
using Android.Graphics;
using Android.Views.Animations;
using System;

namespace DataLogger.TaltarexAnimInterpolator
{
    class MyBounceInterpolator : BounceInterpolator
    {
        double mAmplitude = 1;
        double mFrequency = 10;

        public MyBounceInterpolator(double amplitude, double frequency)
        {
            mAmplitude = amplitude;
            mFrequency = frequency;
        }

        /// <summary>
        /// Damped cosine, 1 - e^(-t/amplitude)·cos(frequency·t). It equals 0 at t=0 and settles
        /// toward 1. GetInterpolation below returns it, so the framework uses this curve.
        /// </summary>
        public float getInterpolation(float time)
        {
            return (float)(-1 * Math.Pow(Math.E, -time / mAmplitude) *
                    Math.Cos(mFrequency * time) + 1);

        }

        public override float GetInterpolation(float input)
        {
            return getInterpolation(input);
        }
    }
}
