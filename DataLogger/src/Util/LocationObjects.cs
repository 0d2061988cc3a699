/*
 * Holds GPS state, namely the latest fix, speed and distance, together with the names of the
 * location data channels. GPSChannelsForShpf lists string constants in the same order as the
 * LocationChannels enum. Each string equals the name of the matching enum member.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Locations;
using Android.Util;
using Android.OS;

namespace DataLogger.Util
{
    public class LocationObjects
    {
        public Location currentBestLocation { get; set; }
        public double speed { get; set; }
        public float distance { get; set; }

        public enum LocationChannels { Lattitude, Longitude, Speed, Distance, Altitude}
      
    }

    public static class GPSChannelsForShpf
    {
        public const string Latitude = "Lattitude";
        public const string Longitude = "Longitude";
        public const string Speed = "Speed";
        public const string Distance = "Distance";
        public const string Altitude = "Altitude";

        public static List<string> GPSChannelsList = new List<string>
        {
            Latitude,
            Longitude,
            Speed,
            Distance,
            Altitude
        };
    }
}
