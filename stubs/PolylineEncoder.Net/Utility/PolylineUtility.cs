// Small working replacement of the polyline encoder library (not the real library), written from the app's calls.
using System;
using System.Collections.Generic;
using System.Text;
using PolylineEncoder.Net.Models;

namespace PolylineEncoder.Net.Utility
{
    /// <summary>
    /// The encoded polyline algorithm: each coordinate is rounded to 1e-5 degrees, the difference
    /// to the previous point is zig-zag encoded (shifted left, inverted when negative) and written
    /// in 5-bit chunks, low first, each chunk ORed with 0x20 while more follow, plus 63.
    /// </summary>
    public class PolylineUtility
    {
        public string Encode(IEnumerable<IGeoCoordinate> coordinates)
        {
            var result = new StringBuilder();
            long lastLatitude = 0;
            long lastLongitude = 0;
            foreach (IGeoCoordinate coordinate in coordinates)
            {
                long latitude = (long)Math.Round(coordinate.Latitude * 1e5, MidpointRounding.AwayFromZero);
                long longitude = (long)Math.Round(coordinate.Longitude * 1e5, MidpointRounding.AwayFromZero);
                EncodeValue(latitude - lastLatitude, result);
                EncodeValue(longitude - lastLongitude, result);
                lastLatitude = latitude;
                lastLongitude = longitude;
            }
            return result.ToString();
        }

        private static void EncodeValue(long value, StringBuilder result)
        {
            long shifted = value < 0 ? ~(value << 1) : value << 1;
            while (shifted >= 0x20)
            {
                result.Append((char)((0x20 | (shifted & 0x1f)) + 63));
                shifted >>= 5;
            }
            result.Append((char)(shifted + 63));
        }
    }
}
