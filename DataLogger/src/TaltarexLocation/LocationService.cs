/*
 * A started Android service handles START and STOP intents. On START, if fine or coarse location
 * permission is granted, it requests updates from both the network and GPS providers and runs in
 * the foreground with an ongoing notification. Each fix passes through isBetterLocation. An
 * accepted fix gets a speed and a distance from the previous best fix, is stored under its fix
 * time, and is published to the shared singleton under a lock. The stored fixes are written as
 * comma-separated rows to Location.txt under the public Downloads folder when updates stop or a
 * provider goes out of service. UtcTimestamper, at the end, is a separate helper that builds start
 * or restart text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Support.V4.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Support.V4.Content;
using Android.Support.V7.Preferences;
using Android.Content.PM;

namespace DataLogger.TaltarexLocation
{
    [Service]
    class LocationService : Service, ILocationListener
    {
        static readonly string TAG = typeof(LocationService).FullName;

        static readonly string KEY_REQUESTING_LOCATION_UPDATES = "requesting_location_updates";
        static readonly int RC_LAST_LOCATION_PERMISSION_CHECK = 1000;
        static readonly int RC_LOCATION_UPDATES_PERMISSION_CHECK = 1100;

        /// <summary>
        /// Both paths are worked out once, when the type is first used.
        /// </summary>
        public static readonly string EXTERNAL_DOWNLOAD_PATH = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
        public readonly static string APP_ROOT_FOLDER = System.IO.Path.Combine(EXTERNAL_DOWNLOAD_PATH, "DelsysDataLogger");

        /// <summary>
        /// Taken around publishing to the shared singleton. Because it is a private instance
        /// object, only this service's code can lock on it.
        /// </summary>
        private readonly Object WriteDataLock = new Object();

        Handler handler;
        /// <summary>
        /// This is 120000 ms. isBetterLocation uses it divided by 24, which gives a 5000 ms window.
        /// </summary>
        private static int TWO_MINUTES = 1000 * 60 * 2;
        const long ONE_SECOND = 1000;
        const long ONE_MINUTE = 1000 * 60;

        bool isRequestingLocationUpdates;
        bool isStarted;
        LocationManager locationManager;

        /// <summary>
        /// Keyed by fix time in milliseconds. Each value list holds latitude, longitude, provider,
        /// speed, distance and altitude, in that order.
        /// </summary>
        Dictionary<long, List<Object>> coordinates_list;
        Dictionary<long, float> speed_list;

        /// <summary>
        /// The last accepted fix. It is the baseline for filtering and for the speed and distance
        /// of the next fix.
        /// </summary>
        private Location currentBestLocation;

        /// <summary>
        /// The service is only ever started, never bound, so it returns no binder.
        /// </summary>
        public override Android.OS.IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            Log.Info(TAG, "OnCreate: Location service is initializing.");

            handler = new Handler();

            locationManager = (LocationManager)GetSystemService(LocationService);
            isRequestingLocationUpdates = false;

            coordinates_list = new Dictionary<long, List<Object>>();
            speed_list = new Dictionary<long, float>();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // START registers the foreground notification only once per running instance; STOP
            // removes updates, writes the file and stops the service. A restart after the system
            // killed the sticky service comes with no intent and does neither.
            if (intent?.Action == "DataLogger.action.START_SERVICE")
            {
                if (isStarted)
                {
                    // Avoid registering the foreground service a second time.
                    Log.Info(TAG,
                             "OnStartCommand: Location service is already running.");
                }
                else
                {
                    Log.Info(TAG, "OnStartCommand: Location service is starting.");

                    RegisterForegroundService();

                    isStarted = true;
                }
            }
            else if (intent?.Action == "DataLogger.action.STOP_SERVICE")
            {
                Log.Info(TAG, "OnStartCommand: The service is stopping.");

                // This also writes the file, and nulling the manager afterwards makes the later
                // call from OnDestroy skip RemoveUpdates.
                StopRequestingLocationUpdates();

                locationManager = null;

                StopForeground(true);
                StopSelf();

                isStarted = false;
            }

            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            Log.Info(TAG, "OnDestroy: Location service is shutting down.");

            // clear the notification
            NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
            // Removes the notification that was posted under NOTIFICATION_ID by StartForeground.
            notificationManager.Cancel(NOTIFICATION_ID);

            StopRequestingLocationUpdates();
            StopForeground(true);
            StopSelf();

            locationManager = null;

            // The stop call above has already written the file, so clearing here does not lose
            // fixes from that write.
            coordinates_list.Clear();
            speed_list.Clear();

            isStarted = false;

            base.OnDestroy();
        }

        /// <summary>
        /// Without fine or coarse permission this does nothing: no updates and no foreground state,
        /// although the caller still sets isStarted.
        /// </summary>
        void RegisterForegroundService()
        {
            
            var notification = new Notification.Builder(this)
            .SetContentTitle(Resources.GetString(Resource.String.app_name))
            .SetContentText(Resources.GetString(Resource.String.service_on_text))
            .SetSmallIcon(Resource.Drawable.location_on)
            .SetOngoing(true)
            .Build();

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted ||
                ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
            {
                StartRequestingLocationUpdates();
                isRequestingLocationUpdates = true;
                StartForeground(NOTIFICATION_ID, notification);
            }
        }
        

        void StartRequestingLocationUpdates()
        {
            // A minimum time and distance of 0 ask both providers for every fix they produce, and
            // all of them go to this listener.
            locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 0, 0, this);
            locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, this);
        }
        void StopRequestingLocationUpdates()
        {
            locationManager?.RemoveUpdates(this);
            // Runs on STOP and on destroy, and the file is also written when a provider goes out
            // of service, so it can be written several times; each write holds every fix recorded
            // so far.
            Write_dict_to_file();
        }

        void Write_dict_to_file()
        {
            Java.IO.File folder = new Java.IO.File(APP_ROOT_FOLDER);
            if (!folder.Exists())
            {
                    folder.Mkdirs();
               
            }

            try
            {
                // The name is fixed, and this StreamWriter constructor overwrites any existing
                // file. Each write replaces the earlier contents with all fixes held now. Any
                // failure is logged, using the exception source as the tag.
                System.IO.StreamWriter writer = new System.IO.StreamWriter(System.IO.Path.Combine(APP_ROOT_FOLDER, string.Format("Location.txt")));

                foreach (var row in coordinates_list)
                {
                    // Every field, the last one included, ends with a comma. For example, key 1000
                    // with values 45.1, -75.2, gps, 3, 12.5, 80 gives the row
                    // "1000,45.1,-75.2,gps,3,12.5,80,".
                    string time_key = row.Key.ToString() + ","; //time stores as key
                    writer.Write(time_key);
                    foreach (var col in row.Value)
                    {
                        string data = (col.ToString() + ",");
                        writer.Write(data);
                    }
                    writer.WriteLine();
                }

                writer.Close();
            }
            catch (Exception exception)
            {
                Log.Debug(exception.Source, exception.Message);
                
            }
        }

        /// <summary>
        /// The order of values here sets the column order in Location.txt.
        /// </summary>
        void Add_to_dict(Location location, double speed, float distance_in_meters)
        {

            dynamic longitude = location.Longitude;

            dynamic latitude = location.Latitude;

            String Locprovider = location.Provider;

            var time_stamp = location.Time;

            List<object> values = new List<object>();
            values.Add(latitude);
            values.Add(longitude);
            values.Add(Locprovider);
            values.Add(speed);
            values.Add(distance_in_meters);
            values.Add(location.Altitude);

                        

            try
            {
                // Dictionary.Add throws on a duplicate time key, and the catch drops the new fix.
                // The first fix recorded for a given timestamp is kept.
                coordinates_list.Add(time_stamp, values);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Only fixes that isBetterLocation accepts are recorded and published. Others are ignored
        /// and do not replace the baseline.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            double speed = 0;
            Log.Debug(TAG, "Latitude: {0}", location.Latitude);
            Log.Debug(TAG, "Longitude: {0}", location.Longitude);

            if (isBetterLocation(location, currentBestLocation)) {
                if (currentBestLocation != null) {
                    // Fallback speed in m/sec: the distance from the last fix over the elapsed
                    // seconds. A fix that reports its own speed replaces it below.
                    speed = currentBestLocation.DistanceTo(location) / ((location.Time - currentBestLocation.Time) / 1000.0);
                }
                
                if (location.HasSpeed)
                {
                    speed = location.Speed;
                }

                // The first accepted fix has no predecessor, so its distance and fallback speed
                // are both 0.
                float distance_in_meters = (currentBestLocation == null) ? 0 : currentBestLocation.DistanceTo(location);

                Add_to_dict(location, speed, distance_in_meters);


                currentBestLocation = location;

                // The fix, speed and distance are handed to the shared singleton, where other code
                // can read the latest location.
                var o = new DataLogger.Util.LocationObjects();
                o.currentBestLocation = currentBestLocation;
                o.speed = speed;
                o.distance = distance_in_meters;

                lock (WriteDataLock)
                {
                    DataLogger.TaltarexGlobal.Singleton.Instance.LocationObject = o;

                }
            }
        }

        /// <summary>
        /// This only clears the flag. The listener stays registered with both providers.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            isRequestingLocationUpdates = false;
        }

        /// <summary>
        ///   Called when the location provider is
        ///   enabled by the user.
        /// </summary>
        public void OnProviderEnabled(string provider)
        {
            Log.Debug("LocationService:",
                                 "The provider " + provider + " is enabled.");
        }
        public void OnStatusChanged(
        string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
            

            // The file is written with the fixes stored so far whenever any provider reports out
            // of service.
            if (status == Availability.OutOfService)
            {
                Write_dict_to_file();
                isRequestingLocationUpdates = false;
            }

        }
        #region IsBetterLocation
        /// <summary>
        /// Shared by StartForeground and by the Cancel call in OnDestroy.
        /// </summary>
        const int NOTIFICATION_ID = 10000;
        /// <summary>
        /// Time decides first, with a ±5000 ms window. A fix 6000 ms newer is always accepted, and
        /// one 6000 ms older is always rejected. Inside the window, lower Accuracy (a smaller
        /// radius) wins. A newer fix is also accepted if it is not less accurate, or if it comes
        /// from the same provider and is at most 200 m worse. For example, a fix 2000 ms newer with
        /// accuracy 50 against 20 has a delta of 30: it is accepted from gps after gps, but
        /// rejected from network after gps.
        /// </summary>
        protected bool isBetterLocation(Location location, Location currentBestLocation)
        {
            if (currentBestLocation == null)
            {
                // A new location is always better than no location
                return true;
            }

            // Check whether the new location fix is newer or older
            long timeDelta = (location.Time - currentBestLocation.Time);
            bool isSignificantlyNewer = timeDelta > (TWO_MINUTES/24);
            bool isSignificantlyOlder = timeDelta < -(TWO_MINUTES / 24);
            bool isNewer = timeDelta > 0;

            // A significantly newer fix is used because the user has likely moved
            if (isSignificantlyNewer)
            {
                return true;
                // A significantly older fix is worse
            }
            else if (isSignificantlyOlder)
            {
                return false;
            }

            // Check whether the new location fix is more or less accurate
            int accuracyDelta = (int)(location.Accuracy - currentBestLocation.Accuracy);
            bool isLessAccurate = accuracyDelta > 0;
            bool isMoreAccurate = accuracyDelta < 0;
            bool isSignificantlyLessAccurate = accuracyDelta > 200;

            // Check if the old and new location are from the same provider
            bool isFromSameProvider = isSameProvider(location.Provider,
                    currentBestLocation.Provider);

            // Determine location quality using a combination of timeliness and accuracy
            if (isMoreAccurate)
            {
                return true;
            }
            else if (isNewer && !isLessAccurate)
            {
                return true;
            }
            else if (isNewer && !isSignificantlyLessAccurate && isFromSameProvider)
            {
                return true;
            }
            return false;
        }


        /** Checks whether two providers are the same */
        private bool isSameProvider(string provider1, string provider2)
        {
            // Two null providers count as the same, and a null against a non-null provider does
            // not.
            if (provider1 == null)
            {
                return provider2 == null;
            }
            return provider1.Equals(provider2);
        }
        #endregion


    }
    /// <summary>
    /// startTime is set at construction and again by Restart. After the first Restart, wasReset
    /// stays true and the text always says "restarted".
    /// </summary>
    public class UtcTimestamper
    {
        private DateTime startTime;
        private bool wasReset;

        public UtcTimestamper()
        {
            startTime = DateTime.UtcNow;
        }

        public string GetFormattedTimestamp()
        {
            // The elapsed time uses the TimeSpan constant "c" format. The start time uses
            // DateTime's default formatting for the current culture.
            TimeSpan sinceStart = DateTime.UtcNow.Subtract(startTime);

            if (!wasReset)
                return string.Format("Service started at {0} ({1:c} ago).",
                                     startTime, sinceStart);
            else
                return string.Format("Service restarted at {0} ({1:c} ago).",
                                     startTime, sinceStart);
        }

        public void Restart()
        {
            startTime = DateTime.UtcNow;
            wasReset = true;
        }
    }
}
