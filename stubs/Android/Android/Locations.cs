// Stand-in for the Android host (not the real API): the location service. Its providers (gps,
// network) are present and enabled; a test sends a fix with SetTestProviderLocation (or turns a
// provider off with SetTestProviderEnabled), and the listeners of that provider hear it on the UI
// thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Locations
{
    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        private readonly Dictionary<string, bool> mProviders = new Dictionary<string, bool> { { GpsProvider, true }, { NetworkProvider, true } };
        private readonly List<(string provider, ILocationListener listener)> mListeners = new List<(string, ILocationListener)>();

        private LocationManager()
        {
        }

        internal static LocationManager Instance { get; } = new LocationManager();

        public IList<string> AllProviders
        {
            get { lock (mListeners) { return mProviders.Keys.ToList(); } }
        }

        public bool IsProviderEnabled(string provider)
        {
            lock (mListeners)
            {
                return mProviders.TryGetValue(provider, out bool on) && on;
            }
        }

        /// <summary>
        /// minTime and minDistance are ignored in this stub, so every fix reaches every listener;
        /// Android uses them to throttle updates.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (mListeners)
            {
                if (!mProviders.ContainsKey(provider))
                {
                    throw new ArgumentException("provider doesn't exist: " + provider);
                }
                mListeners.Remove((provider, listener));
                mListeners.Add((provider, listener));
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (mListeners)
            {
                mListeners.RemoveAll(l => l.listener == listener);
            }
        }

        /// <summary>A fix from the provider: its listeners hear it on the UI thread.</summary>
        public void SetTestProviderLocation(string provider, Location loc)
        {
            foreach (var listener in ListenersOf(provider))
            {
                Looper.MainLooper.Enqueue(() => listener.OnLocationChanged(loc), 0, this);
            }
        }

        /// <summary>Turns the provider on or off; its listeners hear it on the UI thread.</summary>
        public void SetTestProviderEnabled(string provider, bool enabled)
        {
            lock (mListeners)
            {
                mProviders[provider] = enabled;
            }
            foreach (var listener in ListenersOf(provider))
            {
                Looper.MainLooper.Enqueue(() =>
                {
                    if (enabled)
                    {
                        listener.OnProviderEnabled(provider);
                    }
                    else
                    {
                        listener.OnProviderDisabled(provider);
                    }
                }, 0, this);
            }
        }

        private List<ILocationListener> ListenersOf(string provider)
        {
            lock (mListeners)
            {
                return mListeners.Where(l => l.provider == provider).Select(l => l.listener).ToList();
            }
        }
    }

    /// <summary>A fix: position, and speed only when set (HasSpeed).</summary>
    public class Location : Java.Lang.Object
    {
        private float mSpeed;

        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }

        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long Time { get; set; }

        public bool HasSpeed { get; private set; }

        public float Speed
        {
            get { return mSpeed; }
            set
            {
                mSpeed = value;
                HasSpeed = true;
            }
        }

        /// <summary>Metres along the WGS84 ellipsoid (Vincenty's inverse formula).</summary>
        public float DistanceTo(Location dest) => (float)Distance(Latitude, Longitude, dest.Latitude, dest.Longitude);

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            const double a = 6378137.0, b = 6356752.3142, f = (a - b) / a;
            double L = (lon2 - lon1) * Math.PI / 180;
            double U1 = Math.Atan((1 - f) * Math.Tan(lat1 * Math.PI / 180));
            double U2 = Math.Atan((1 - f) * Math.Tan(lat2 * Math.PI / 180));
            double sinU1 = Math.Sin(U1), cosU1 = Math.Cos(U1), sinU2 = Math.Sin(U2), cosU2 = Math.Cos(U2);
            double lambda = L, sigma = 0, sinSigma = 0, cosSigma = 1, cos2SM = 0, cosSqAlpha = 1;
            for (int iter = 0; iter < 20; iter++)
            {
                double lambdaOrig = lambda;
                double sinLambda = Math.Sin(lambda), cosLambda = Math.Cos(lambda);
                double t1 = cosU2 * sinLambda, t2 = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
                sinSigma = Math.Sqrt(t1 * t1 + t2 * t2);
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = sinSigma == 0 ? 0 : cosU1 * cosU2 * sinLambda / sinSigma;
                cosSqAlpha = 1 - sinAlpha * sinAlpha;
                cos2SM = cosSqAlpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;
                double C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
                lambda = L + (1 - C) * f * sinAlpha * (sigma + C * sinSigma * (cos2SM + C * cosSigma * (-1 + 2 * cos2SM * cos2SM)));
                if (Math.Abs(lambda - lambdaOrig) < 1e-12)
                {
                    break;
                }
            }
            double uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            double A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double deltaSigma = B * sinSigma * (cos2SM + B / 4 * (cosSigma * (-1 + 2 * cos2SM * cos2SM) - B / 6 * cos2SM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SM * cos2SM)));
            return b * A * (sigma - deltaSigma);
        }
    }
}

namespace Android.Gms.Maps
{
    public sealed class GoogleMap : Java.Lang.Object
    {
    }

    public class MapFragment : App.Fragment
    {
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}
