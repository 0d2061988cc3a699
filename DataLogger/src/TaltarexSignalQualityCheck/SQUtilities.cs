using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DataLogger.TaltarexSignalQualityCheck
{
    /// <summary>
    /// Shared numeric helpers for signal-quality calculations.
    /// </summary>
    public class SQUtilities
    {
        #region ImportedFunctions
        /// <summary>
        /// Computes the signal characteristics of the data block in native code and outputs the values.
        /// </summary>
        [DllImport("NativeEW4Support.dll", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void FastSignalCharacteristics(float[] pfData, int dataLength, bool bUseSSE,
                                            out float rms, out float avg, out float min, out float max, out float ac_rms);
        #endregion

        /// <summary>
        /// Rounds to nearest integer
        /// Values of exactly x.5 are rounded to the nearest even number
        /// </summary>
        /// <param name="d">Double value to round</param>
        /// <returns>Returns the long integer of the rounding</returns>
        static public long RoundL(double d)
        {
            return (long)Math.Round(d);
        }

        static public T Clamp<T>(T theValue, T lowLimit, T hiLimit) where T : System.IComparable<T>
        {
            // The low limit is tested first, so if lowLimit exceeds hiLimit, values below lowLimit
            // return lowLimit. For example, Clamp(5, 0, 3) gives 3.
            if (theValue.CompareTo(lowLimit) < 0)
            {
                return lowLimit;
            }
            else if (theValue.CompareTo(hiLimit) > 0)
            {
                return hiLimit;
            }
            return theValue;
        }
    }
}
