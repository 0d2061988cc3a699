/*
 * Static helpers for number formatting, parsing key:value text, and converting between .NET
 * DateTime, Java Calendar and Java Date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Util;
using DataLogger;
using System.Text.RegularExpressions;

namespace DataLogger.Util
{
    public static class StringUtils
    {
        /// <summary>
        /// Formats to two decimals, but a value whose text ends in "00" is returned as the
        /// rounded integer instead. For example, 3.004 gives "3.00" and so returns "3", while
        /// 3.456 gives "3.46".
        /// </summary>
        public static string DoFormat(double myNumber)
        {
            var s = string.Format("{0:0.00}", myNumber);

            if (s.EndsWith("00"))
            {
                return ((int)Math.Round(myNumber)).ToString();
            }
            return s;
            
        } 
        /// <summary>
        /// Same rule as DoFormat but with four decimals: 2.00001 gives "2.0000" and so returns "2",
        /// while 2.5 returns "2.5000".
        /// </summary>
        public static string DoFormat4Dig(double myNumber)
        {
            var s = string.Format("{0:0.0000}", myNumber);

            if (s.EndsWith("0000"))
            {
                return ((int)Math.Round(myNumber)).ToString();
            }
            return s;
            
        }

        private static string[] keys = { "ACC", "GYRO" };

        /// <summary>
        /// Returns the text of the first case-sensitive match of key followed by a colon, or an
        /// empty string when none matches. key is used as a regex pattern without escaping.
        /// </summary>
        private static string FindKey(string key, string source)
        {
            var matchList = Regex.Matches(source, @"(?<key>" + key + "):(.+?),",RegexOptions.IgnoreCase);
            var matchAudit = Regex.Match(source, @"(?<key>" + key + "):");
            return matchAudit.Groups[1].Value;
        }

        /// <summary>
        /// Splits source at each case-insensitive keyword followed by a colon, and each value runs
        /// to the next keyword or to the end. For example, "ACC:1,2GYRO:3" gives ACC="1,2" and
        /// GYRO="3". A keyword found twice makes Dictionary.Add throw.
        /// </summary>
        private static void FindKeys(IEnumerable<string> keywords, string source)
        {
            var keyValues = new Dictionary<string, string>();
            var keys = string.Join("|", keywords.ToArray());
            var matches = Regex.Matches(source, @"(?<key>" + keys + "):", RegexOptions.IgnoreCase)
              .Cast<Match>();
            foreach (var match in matches)
            {
                var key = match.Groups["key"].ToString();
                var start = match.Index + match.Length;
                var nextMatch = match.NextMatch();
                var end = nextMatch.Success ? nextMatch.Index : source.Length;
                keyValues.Add(key, source.Substring(start, end - start));
            }
            foreach (var kv in keyValues)
            {
                Console.WriteLine("Key={0}, Value={1}", kv.Key, kv.Value);
            }
        }

        public static Calendar ConvertToCalendar(System.DateTime date)
        {
            // Calendar.Instance uses the default time zone, so the DateTime's fields are read as
            // local wall-clock time whatever its Kind. Milliseconds are not set and keep the
            // instance's current value.
            Calendar c = Calendar.Instance;
            // Java months count from 0, hence Month - 1.
            c.Set(date.Year, date.Month - 1, date.Day, date.Hour, date.Minute, date.Second);
            return c;
        }

        /// <summary>
        /// Adds the milliseconds to the UTC epoch, then subtracts ts; for example, 0 ms with a ts
        /// of -480 minutes gives the epoch plus 8 hours, with Kind Utc.
        /// </summary>
        public static System.DateTime FromUnixTime(long unixTimeMillis, TimeSpan ts)
        {
            System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return dt.AddMilliseconds(unixTimeMillis).Subtract(ts);
        }

        /// <summary>
        /// Same as FromUnixTime without an offset, returning Kind Unspecified.
        /// </summary>
        public static System.DateTime FromUndefinedTime(long unixTimeMillis)
        {
            System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
            return dt.AddMilliseconds(unixTimeMillis);
        }

        public static Java.Util.Date DateTimeToNativeDate(System.DateTime date)
        {
            // DateTime subtraction ignores Kind, so the result counts milliseconds from the epoch
            // to the local wall-clock reading of date.
            return new Java.Util.Date((long)(date.ToLocalTime().Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds));
        }

        public static System.DateTime NativeDateToDateTime(Java.Util.Date date)
        {
            // Date.Time is milliseconds since the epoch; the result has Kind Utc.
            long ticks = date.Time;
            return new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                .Add(TimeSpan.FromMilliseconds((double)ticks));
        }
    }
}
