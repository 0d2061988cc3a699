/*
 * Wraps a sample number in a long and converts it to and from seconds, DateTime values and display
 * text, using a TimeImagerInfo's SampleRate and InitialTime. Inputs given as doubles are rounded
 * by SQUtilities.RoundL, which follows Math.Round's ties-to-even rule, so 2.5 becomes 2 and 3.5
 * becomes 4. Arithmetic and comparison operators work on the raw count, and implicit conversions
 * to long and double let a SampleTime mix with plain numbers. The #undef DEBUG line removes the
 * DEBUG symbol for this file only.
 */
#undef DEBUG
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

namespace DataLogger.TaltarexSignalQualityCheck
{
    /// <summary>
    /// Sample times are stored internally as long integers and so are accurate to the digital precision.
    /// Since the floating point time lengths must be converted to and from the internal integer sample times,
    /// some rounding occurs when converting to and from the sample times and the time lengths.
    /// </summary>
    [Serializable()]
    public struct SampleTime : IComparable<SampleTime>
    {
        /// <summary>
        /// XmlSerializer reads and writes mInt under the element name TimeAsLong, so changing that
        /// name changes the XML format.
        /// </summary>
        [XmlElement("TimeAsLong")]
        public long mInt;

        static public SampleTime One = new SampleTime(1);
        static public SampleTime MinusOne = new SampleTime(-1);
        static public SampleTime Zero = new SampleTime(0);

        public SampleTime(long inInitialSampleNumber)
        {
            mInt = inInitialSampleNumber;
        }

        public SampleTime(int inInitialSampleNumber)
        {
            mInt = inInitialSampleNumber;
        }

        public SampleTime(SampleTime inSsampleTime)
        {
            mInt = inSsampleTime.mInt;
        }

        /// <summary>
        /// Rounds through RoundL: 2.6 gives 3 and 2.5 gives 2. Integer literals pick the int or
        /// long constructor instead.
        /// </summary>
        public SampleTime(double inSampleTime)
        {
            mInt = SQUtilities.RoundL(inSampleTime);
        }

        /// <summary>
        /// Treats InitialTime as seconds since DateTime tick zero: 25,000,000 ticks is 2.5 s, which
        /// at a rate of 1000 gives sample 2500.
        /// </summary>
        public SampleTime(TimeImagerInfo inTimeImagerInfo)
        {
            DateTime lastSampleTime = new DateTime(inTimeImagerInfo.InitialTime.Ticks);
            double fractionalSeconds = ((double)inTimeImagerInfo.InitialTime.Ticks) / ((double)TimeSpan.TicksPerSecond);
            mInt = SQUtilities.RoundL(fractionalSeconds * inTimeImagerInfo.SampleRate);
        }

        /// <summary>
        /// Only SampleRate is used, and inSeconds is an offset from sample zero; for example, 0.5 s
        /// at a rate of 5 gives 2.5, which rounds to 2.
        /// </summary>
        public SampleTime(TimeImagerInfo inTimeImagerInfo, double inSeconds)
        {
            DateTime lastSampleTime = new DateTime(inTimeImagerInfo.InitialTime.Ticks);
            mInt = SQUtilities.RoundL(inSeconds * inTimeImagerInfo.SampleRate);
        }

        /// <summary>
        /// Rescales a sample number between rates: 300 samples at 1000 are 0.3 s, which is 75
        /// samples at 250.
        /// </summary>
        public SampleTime(long inFromSampleNumber, TimeImagerInfo inFromTII, TimeImagerInfo inToTII)
        {
            double fractionalSeconds = ((double)inFromSampleNumber) / inFromTII.SampleRate;
            mInt = SQUtilities.RoundL(fractionalSeconds * inToTII.SampleRate);
        }

        /// <summary>
        /// Explicit because, in the default unchecked context, counts outside the int range wrap
        /// around.
        /// </summary>
        public static explicit operator int(SampleTime inSampleTime)
        {
            return (int)inSampleTime.mInt;
        }

        public static implicit operator long(SampleTime inSampleTime)
        {
            return (inSampleTime.mInt);
        }
        public static implicit operator double(SampleTime inSampleTime)
        {
            return (double)(inSampleTime.mInt);
        }

        public static SampleTime operator +(SampleTime a, SampleTime b)
        {
            return new SampleTime(a.mInt + b.mInt);
        }
        public static SampleTime operator +(SampleTime a, int b)
        {
            return new SampleTime(a.mInt + b);
        }
        public static SampleTime operator -(SampleTime a, SampleTime b)
        {
            return new SampleTime(a.mInt - b.mInt);
        }
        /// <summary>
        /// Integer division truncates toward zero, so 7 / 2 gives 3, and a zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static SampleTime operator /(SampleTime a, SampleTime b)
        {
            return new SampleTime(a.mInt / b.mInt);
        }
        public static SampleTime operator *(SampleTime a, SampleTime b)
        {
            return new SampleTime(a.mInt * b.mInt);
        }
        /// <summary>
        /// Goes through double and RoundL, so 5 * 0.5 = 2.5 rounds to 2.
        /// </summary>
        public static SampleTime operator *(SampleTime a, double b)
        {
            return new SampleTime((double)a * b);
        }
        /// <summary>
        /// Also rounds: 7 / 2.0 = 3.5 gives 4, unlike the SampleTime division above.
        /// </summary>
        public static SampleTime operator /(SampleTime a, double b)
        {
            return new SampleTime((double)a / b);
        }
        public static SampleTime Max(SampleTime a, SampleTime b)
        {
            return new SampleTime(Math.Max(a.mInt, b.mInt));
        }
        public static SampleTime Min(SampleTime a, SampleTime b)
        {
            return new SampleTime(Math.Min(a.mInt, b.mInt));
        }
        /// <summary>
        /// Negates through the double constructor, so -5 becomes 5; zero and positive values come
        /// back unchanged.
        /// </summary>
        public static SampleTime Abs(SampleTime a)
        {
            if (a < SampleTime.Zero)
            {
                return new SampleTime(-1.0 * a.mInt);
            }
            else
            {
                return a;
            }
        }
        public static bool operator <(SampleTime a, SampleTime b)
        {
            return (a.mInt < b.mInt);
        }
        public static bool operator >(SampleTime a, SampleTime b)
        {
            return (a.mInt > b.mInt);
        }
        /// <summary>
        /// Boxing each struct gives two separate objects, so ReferenceEquals is false and neither
        /// is null; the result always comes from comparing mInt, like the other operators.
        /// </summary>
        public static bool operator ==(SampleTime a, SampleTime b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return (a.mInt == b.mInt);
        }
        public static bool operator !=(SampleTime a, SampleTime b)
        {
            return (a.mInt != b.mInt);
        }
        public static bool operator >=(SampleTime a, SampleTime b)
        {
            return (a.mInt >= b.mInt);
        }
        public static bool operator <=(SampleTime a, SampleTime b)
        {
            return (a.mInt <= b.mInt);
        }

        /// <summary>
        /// Returns 1, 0 or -1 from the count alone, matching the operators, so sorting orders by
        /// sample number.
        /// </summary>
        public int CompareTo(SampleTime inOtherObj)
        {
            if (this > inOtherObj)
            {
                return 1;
            }
            else if (this == inOtherObj)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Measures from sample zero and ignores InitialTime; ToMilliseconds scales the same value
        /// by 1000.
        /// </summary>
        public double ToSeconds(TimeImagerInfo inTII)
        {
            return (mInt / inTII.SampleRate);
        }
        public double ToMilliseconds(TimeImagerInfo inTII)
        {
            return ToSeconds(inTII) * 1000;
        }

        /// <summary>
        /// Adds the count's offset, converted to ticks and truncated to whole 100-nanosecond ticks,
        /// to InitialTime. Here the count is relative to InitialTime, whereas the one-argument
        /// TimeImagerInfo constructor measures from tick zero.
        /// </summary>
        public DateTime ToDateTime(TimeImagerInfo inTII)
        {
            DateTime newDateTime = new DateTime(inTII.InitialTime.Ticks);
            double fractionalSeconds = mInt / inTII.SampleRate;
            long offsetTicks = (long)(fractionalSeconds * ((double)TimeSpan.TicksPerSecond));
            newDateTime = new DateTime(newDateTime.Ticks + offsetTicks);
            return newDateTime;
        }

        public override String ToString()
        {
            return mInt.ToString();
        }
        /// <summary>
        /// new DateTimeFormatInfo() is culture-independent, so the pattern is HH:mm:ss plus .fff
        /// milliseconds, for example 14:05:09.250, whatever the device locale.
        /// </summary>
        public String ToString(TimeImagerInfo inTii)
        {
            DateTime ThisTime = this.ToDateTime(inTii);
            DateTimeFormatInfo LocalTime = new DateTimeFormatInfo();
            string Pattern = LocalTime.LongTimePattern + ".fff";
            return ThisTime.ToString(Pattern, LocalTime);
        }

        public enum SampleTimeDisplayFormat
        {
            TimeOfDay,
            /// <summary>
            /// Has no case in FormatTimeString and falls to the default branch, which prints the
            /// raw count.
            /// </summary>
            SampleNumber,
            Seconds,
            SecondsShort,
            Milliseconds,
            Minutes,
        }


        /// <summary>
        /// Formats the time string for display
        /// </summary>
        /// <param name="inTime">Sample time to format (could be a time sample or a TimeSpanSampleCount)</param>
        /// <param name="inTii">TimeImagerInfo used for conversions</param>
        /// <param name="inFormat">Desired format</param>
        /// <returns>The formatted time string</returns>
        static public String FormatTimeString(SampleTime inTime, TimeImagerInfo inTii, SampleTimeDisplayFormat inFormat)
        {
            // The "?" is always replaced, since the default branch covers every format without its
            // own case.
            String RetVal = "?";
            switch (inFormat)
            {
                case SampleTimeDisplayFormat.TimeOfDay:
                    RetVal = inTime.ToString(inTii);
                    break;
                case SampleTimeDisplayFormat.Seconds:
                    // Shows at least one integer digit and one or two decimals: 3 gives "3.0s" and
                    // 12.3456 gives "12.35s".
                    RetVal = inTime.ToSeconds(inTii).ToString("####0.0#s");
                    break;
                case SampleTimeDisplayFormat.SecondsShort:
                    RetVal = inTime.ToSeconds(inTii).ToString("####0 s");
                    break;
                // Adds decimals at higher rates so one sample period stays visible: at 20000 one
                // sample is 0.05 ms, which the two-decimal pattern shows as "00.05ms".
                case SampleTimeDisplayFormat.Milliseconds:
                    {
                        double SampleRate = inTii.SampleRate;
                        if (SampleRate < 10000.0)
                        {
                            RetVal = inTime.ToMilliseconds(inTii).ToString("###00.0ms");
                        }
                        else if (SampleRate < 100000.0)
                        {
                            RetVal = inTime.ToMilliseconds(inTii).ToString("###00.00ms");
                        }
                        else if (SampleRate < 1000000.0)
                        {
                            RetVal = inTime.ToMilliseconds(inTii).ToString("###00.000ms");
                        }
                        else
                        {
                            RetVal = inTime.ToMilliseconds(inTii).ToString("###00.0000ms");
                        }
                    }
                    break;
                case SampleTimeDisplayFormat.Minutes:
                    // Restarts the clock at tick zero, so the time-of-day pattern shows elapsed
                    // time since sample zero: 90,000 samples at 1000 give "00:01:30.000".
                    RetVal = inTime.ToString(new TimeImagerInfo(inTii.SampleRate, new DateTime(0)));
                    break;
                default:
                    RetVal = inTime.ToString();
                    break;
            }
            return RetVal;
        }

        static public SampleTime Parse(String inString)
        {
            // long.Parse throws FormatException on non-numeric text and OverflowException beyond
            // the long range; it reverses ToString().
            return new SampleTime(long.Parse(inString));
        }

        static public SampleTime Parse(String inString, TimeImagerInfo inTII, SampleTimeDisplayFormat inFormat)
        {
            throw new Exception("Not tested yet");
        }
    }

}
