/*
 * Shows the summary of one finished recording: it reads the recorded data file named in the
 * launching intent and builds swipeable charts, a table of peak and mean values, an optional
 * heart-rate chart, an optional static route map and the total recording time. OnCreate only reads
 * intent extras, the map API key and view references. The first OnResume queues SlowMethod on a
 * pool thread, where Populate_channel parses the file into channel groups, heart-rate samples and
 * GPS points held in fields. Then, on the UI thread, the Initialize methods turn those fields into
 * views in a fixed order. All rotator pages share the single collection list, which
 * InitializeGraphs clears before the map and heart-rate pages are appended.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using DataLogger.TaltarexGlobal;
using DataLogger.TaltarexSummary;
using Java.Lang;
using Java.Net;
using Newtonsoft.Json;
using PolylineEncoder.Net.Models;
using PolylineEncoder.Net.Utility;
using Shpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Console = System.Console;
using Math = System.Math;
using Object = Java.Lang.Object;
using Orientation = Android.Widget.Orientation;
using Paint = Android.Graphics.Paint;
using Path = Android.Graphics.Path;
using Runtime = Java.Lang.Runtime;
using String = System.String;
using Thread = System.Threading.Thread;
using Uri = Android.Net.Uri;
using DataLogger.Util;
using Com.Syncfusion.Rotator;
using Com.Syncfusion.Charts;


namespace DataLogger.TaltarexActivity
{
    /// <summary>
    /// Expects the intent extras datafile, elapsedtime, starttime and stoptime, plus a bundle named
    /// MVCstriplineList; each missing string extra is replaced by a fallback text.
    /// </summary>
    [Activity(Label = "Summary", Theme = "@style/MyTheme")]
    public class SummaryActivity : AppCompatActivity 
    {
        /// <summary>
        /// Number of grid columns: sensor, peak value and mean value. InitializeGridLayout
        /// multiplies it by rowCount to get its cell count.
        /// </summary>
        private int columnCount = 3;

        private Android.Support.V7.App.ActionBar actionbar;

        /// <summary>
        /// Summary area whose height InitializeGraphs sets to half of displayWidth and
        /// AddHRvaluesToGrid may shrink once the table grows.
        /// </summary>
        private LinearLayout map_layout;

        private TextView leftrow1_textview;
        private TextView rightrow1_textview;
        private LinearLayout leftrow2_container;
        private LinearLayout rightrow2_container;

        private Button homebutton;

        // Populated from the intent extras
        private string _DataFile;
        private string _Elapsedtime;

        private LinearLayout summary_layout;
        private GridLayout gridlayout;

        private LinearLayout recording_layout;

        /// <summary>
        /// Filled from the default display's Height, not its width, in OnCreate; only used to size
        /// map_layout.
        /// </summary>
        private int displayWidth;
        /// <summary>
        /// Table rows including the header, set by InitializeGridLayout; AddHRvaluesToGrid reads it
        /// to place its row below the existing cells.
        /// </summary>
        private int rowCount;


        private SfRotator rotator;

        /// <summary>
        /// Shared list of rotator pages. InitializeGraphs clears it and adds one page per chart,
        /// and InitializeMap and InitializeHeartRateGraph then append theirs, so those two must run
        /// after InitializeGraphs.
        /// </summary>
        private List<SfRotatorItem> collection = new List<SfRotatorItem>();

        /// <summary>
        /// One model per channel group that reported IsReady, in the same order as the channel
        /// labels collected in InitializeGraphs.
        /// </summary>
        private List<SummaryModel> summaryModels;
        private SfChart _ChartTop;
        /// <summary>
        /// ZoomIn pairs each chart here with the StoptimeList entry at the same index, so the two
        /// lists must be kept the same length.
        /// </summary>
        private List<SfChart> ChartTopList = new List<SfChart>();

        /// <summary>
        /// Maps a sensor name to its distinct channel group labels, filled by AddToDict while the
        /// file's parameters are read and walked by InitializeGraphs.
        /// </summary>
        private Dictionary<string, List<string>> ChannelList = new Dictionary<string, List<string>>();
        private Dictionary<string, List<double>> SensorChannelValues = new Dictionary<string, List<double>>();
        /// <summary>
        /// Flat list in triples of sensor name, rounded peak and rounded mean for each EMG or RMS
        /// channel group; InitializeGridLayout consumes it in this order, three cells per row.
        /// </summary>
        private List<string> SensorChannelValues2 = new List<string>();


        /// <summary>
        /// Colors picked for charts whose model gain is not 1.0; the table takes one entry per data
        /// row, by position.
        /// </summary>
        private List<Color> sensorColor;

        public const string static_map_url = "https://maps.googleapis.com/maps/api/staticmap?";
        /// <summary>
        /// Query fragment with the API key read from the application manifest's meta-data; it is
        /// appended last to every static map URL.
        /// </summary>
        public string key_url;

        /// <summary>
        /// One list per data frame holding the frame's last five values; only the first two are
        /// used, as the coordinate pair of one GPS point.
        /// </summary>
        private List<List<float>> shpf_gps_list = new List<List<float>>();
        private List<List<float>> filtered_shpf_gps_list = new List<List<float>>();
        /// <summary>
        /// The same filtered points as GeoCoordinate objects, fed to the polyline encoder when the
        /// plain URL grows too long.
        /// </summary>
        private List<IGeoCoordinate> test_list = new List<IGeoCoordinate>();

        /// <summary>
        /// One raw heart-rate value per data frame, read by Populate_channel.
        /// </summary>
        private List<float> heart_rate_datapoint_list = new List<float>();

        /// <summary>
        /// Axis unit chosen by the most recent UpdateChart call; a chart's unit is compared with
        /// "mV" to choose its legend layout.
        /// </summary>
        private string units;

        private string _Starttime;
        private string _Stoptime;
        private Bundle _MVCstriplineList;

        private TextView TotalCollectionTime_text;
        private GridLayout gridLayout1;

        // Map
        private GoogleMap _map;
        private MapFragment _mapFragment;
        /// <summary>
        /// The last model charted by InitializeGraphs; its start and end times are the fallback
        /// when the intent times cannot be parsed.
        /// </summary>
        private SummaryModel SummaryModelForTotalTime;

        /// <summary>
        /// Set by Populate_channel when a channel name mentions a heart rate sensor; decides
        /// whether the heart-rate chart and table row are built.
        /// </summary>
        private bool heart_rate_channel_present = false;
        private bool GPS_channel_present = false;

        /// <summary>
        /// Average over the sampled heart-rate points, computed in InitializeHeartRateGraph and
        /// shown by AddHRvaluesToGrid, so the graph must be built first.
        /// </summary>
        private float AVG_HEART_RATE;
        private int MAX_HEART_RATE;

        private LinearLayout mapLayout;

        /// <summary>
        /// Sensor part of the heart-rate channel's name, kept with its surrounding spaces;
        /// AddHRvaluesToGrid shows its first two space-separated words.
        /// </summary>
        private string HeartRateSensorName;

        /// <summary>
        /// Created in InitializeGraphs and used by ZoomIn, so ZoomIn is only valid after
        /// InitializeGraphs has run.
        /// </summary>
        private ChartZoomPanBehavior zoomPan;
        private List<System.DateTime> StoptimeList = new List<System.DateTime>();
        /// <summary>
        /// Channel name to MVC peak value, built by ConvertToDict; stays null when the bundle is
        /// absent or its list is empty, which turns off EMG normalization in UpdateChart.
        /// </summary>
        private Dictionary<string, double> MVCstriplines;

        private TextView loading_summary_text;

        /// <summary>
        /// Guards OnResume so returning to this activity does not parse the file and add views a
        /// second time.
        /// </summary>
        private bool summary_started = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.summaryN);

            // Reads the map API key from the application's manifest meta-data; a missing entry
            // gives a null string, so the fragment ends with an empty key.
            ApplicationInfo ai = PackageManager.GetApplicationInfo(PackageName, PackageInfoFlags.MetaData);
            Android.OS.Bundle bundle = ai.MetaData;
            string myApiKey = bundle.GetString("com.google.android.geo.API_KEY");
            key_url = "&key=" + myApiKey;

            // Stores the display height; both map_layout heights are derived from this value.
            displayWidth = WindowManager.DefaultDisplay.Height;

            rotator = FindViewById<SfRotator>(Resource.Id.rotator);

            summaryModels = new List<SummaryModel>();
            sensorColor = new List<Color>();
            _DataFile = Intent.GetStringExtra("datafile") ?? "Data not available";
            _Elapsedtime = Intent.GetStringExtra("elapsedtime") ?? "Timer not available";

            // The fallback texts cannot be parsed as dates, so with a missing extra
            // AddTextToRecordingLayout takes its catch branch and uses the last chart model's
            // times.
            _Starttime = Intent.GetStringExtra("starttime") ?? "Start time not available";
            _Stoptime = Intent.GetStringExtra("stoptime") ?? "Stop time not available";
            _MVCstriplineList = Intent.GetBundleExtra("MVCstriplineList");
            // Must run before any chart is built, because UpdateChart reads MVCstriplines when
            // normalizing EMG graphs.
            ConvertToDict(_MVCstriplineList);

            map_layout = FindViewById<LinearLayout>(Resource.Id.maplayout);

           summary_layout = FindViewById<LinearLayout>(Resource.Id.summary_layout);
            recording_layout = FindViewById<LinearLayout>(Resource.Id.recording_layout);
            gridLayout1 = FindViewById<GridLayout>(Resource.Id.gridlayout_grid);

            // Finding summary status bar text 
            loading_summary_text = FindViewById<TextView>(Resource.Id.text_loading_summary);
            // Stays visible while the pool thread parses the file; the UI part of SlowMethod hides
            // it when every view is in place.
            loading_summary_text.Visibility = ViewStates.Visible;

            TotalCollectionTime_text = FindViewById<TextView>(Resource.Id.textview_totalcollectiontime);

            actionbar = SupportActionBar;

        } // end OnCreate

        
        protected override void OnResume()
        {
            base.OnResume();
            // The recording is parsed on a thread-pool thread, and all views are then built on the
            // UI thread. This runs on the first OnResume only.
            if (!summary_started)
            {
                summary_started = true;
                // Parsing can be slow for long recordings, so it is kept off the UI thread; the
                // views are created afterwards by SlowMethod.
                System.Threading.ThreadPool.QueueUserWorkItem(o => SlowMethod());
            }
        } //end OnResume()

        /// <summary>
        /// Runs on a pool thread. After parsing, everything else runs on the UI thread in an order
        /// that matters: InitializeGraphs fills SensorChannelValues2 and sensorColor for
        /// InitializeGridLayout, which sets rowCount for AddHRvaluesToGrid, and
        /// InitializeHeartRateGraph computes the values that row displays.
        /// </summary>
        private void SlowMethod()
        {
            Populate_channel();
            // All view creation happens here because Android views may only be changed on the UI
            // thread.
            RunOnUiThread(() => 
            {
                InitializeGraphs();
                InitializeGridLayout();
                if (GPS_channel_present)
                {
                    InitializeMap();
                }
                if (heart_rate_channel_present)
                {
                    InitializeHeartRateGraph();
                    AddHRvaluesToGrid();
                }
                AddTextToRecordingLayout();
                loading_summary_text.Visibility = ViewStates.Gone;
            });
        }

        public override void OnSaveInstanceState(Bundle outState, PersistableBundle outPersistentState)
        {
            base.OnSaveInstanceState(outState, outPersistentState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Closes the summary and then asks the Java runtime to collect garbage, the same as the
        /// home button handler.
        /// </summary>
        public override void OnBackPressed()
        {
            this.Finish();
            Java.Lang.Runtime.GetRuntime().Gc();
        }

        /// <summary>
        /// Builds a full-size page for the route map and appends it to the rotator at once; the map
        /// image itself is fetched on a separate thread and added to mapLayout whenever the
        /// download finishes, or replaced by a message text.
        /// </summary>
        private void InitializeMap()
        {
            // -1 is MATCH_PARENT for both width and height; the placeholder parameters below use
            // -2, WRAP_CONTENT.
            LinearLayout.LayoutParams layoutparams = new LinearLayout.LayoutParams(-1, -1);

            mapLayout = new LinearLayout(this);
            mapLayout.Orientation = Orientation.Vertical;
            mapLayout.SetGravity(GravityFlags.Center);
            mapLayout.LayoutParameters = layoutparams;
            mapLayout.Id = 100694;
            
            LinearLayout.LayoutParams placeholderparams = new LinearLayout.LayoutParams(-2, -2);
            placeholderparams.Gravity = GravityFlags.Center;
            // ActiveNetworkInfo is null when the device has no active network, which gets the same
            // message as a connected-but-offline network.
            ConnectivityManager connectionManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeConnection = connectionManager.ActiveNetworkInfo;

            if (activeConnection != null)
            {
                if (activeConnection.IsConnected)
                {
                    try
                    {
                        // Built on the UI thread before the download thread starts, so this try
                        // only covers URL building and thread start; download failures come back
                        // as a null image instead.
                        string url1 = GenerateMapURL2();

                        // Accessing google maps client api's on another thread
                        new Thread(new ThreadStart(delegate
                        {
                            // Google map images
                            ImageView image = DownloadImage(url1);

                            // A null result means the fetch or decode threw inside DownloadImage,
                            // and a no-data message is shown in place of the map.
                            if (image != null)
                            {
                                image.SetScaleType(ImageView.ScaleType.FitXy);
                                // The image is created on the worker thread but is only attached
                                // to the view tree through the UI thread.
                                RunOnUiThread(() => mapLayout.AddView(image));
                            }
                            else
                            {
                                TextView placeholder = new TextView(this);
                                placeholder.SetText(GetString(Resource.String.no_data_we_could_not_find_any_data), TextView.BufferType.Normal);
                                placeholder.SetTextColor(Color.Black);
                                placeholder.SetTextSize(ComplexUnitType.Dip, 15);
                                placeholder.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
                                placeholder.LayoutParameters = placeholderparams;
                                placeholder.SetPadding(5, 0, 5, 0);
                                RunOnUiThread(() => mapLayout.AddView(placeholder));
                            }

                        })).Start();
                    }
                    catch (System.Exception e)
                    {
                        // Placeholder text if map fails to load
                        TextView placeholder = new TextView(this);
                        placeholder.SetText(GetString(Resource.String.Map_isnt_available), TextView.BufferType.Normal);
                        placeholder.SetTextColor(Color.Black);
                        placeholder.SetTextSize(ComplexUnitType.Dip, 15);
                        placeholder.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
                        placeholder.LayoutParameters = placeholderparams;
                        placeholder.SetPadding(5, 0, 5, 0);
                        RunOnUiThread(() => mapLayout.AddView(placeholder));
                    }
                }
                else
                {
                    // Placeholder text if map fails to load
                    TextView placeholder = new TextView(this);
                    placeholder.SetText(GetString(Resource.String.WE_mast_be_connected_to_the_internet_to_load_the_google_map_that_show_the_map), TextView.BufferType.Normal);
                    placeholder.SetTextColor(Color.Black);
                    placeholder.SetTextSize(ComplexUnitType.Dip, 15);
                    placeholder.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
                    placeholder.LayoutParameters = placeholderparams;
                    placeholder.SetPadding(5, 0, 5, 0);
                    RunOnUiThread(() => mapLayout.AddView(placeholder));
                }
            }
            else
            {
                // Placeholder text if there is no active network connection
                TextView placeholder = new TextView(this);
                placeholder.SetText(GetString(Resource.String.WE_mast_be_connected_to_the_internet_to_load_the_google_map_that_show_the_map), TextView.BufferType.Normal);
                placeholder.SetTextColor(Color.Black);
                placeholder.SetTextSize(ComplexUnitType.Dip, 15);
                placeholder.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
                placeholder.LayoutParameters = placeholderparams;
                placeholder.SetPadding(5, 0, 5, 0);
                RunOnUiThread(() => mapLayout.AddView(placeholder));
            }

            SfRotatorItem item2 = new SfRotatorItem(this);
            item2.Content = mapLayout;
            collection.Add(item2);

            // The page is added even before the image arrives; the download later fills mapLayout
            // in place.
            RunOnUiThread(() => rotator.DataSource = collection);
        }

        /// <summary>
        /// Opens the URL and decodes the response into a bitmap. Any exception while fetching or
        /// decoding returns null, which InitializeMap treats as no map.
        /// </summary>
        private ImageView DownloadImage(string url1)
        {
            ImageView image = new ImageView(this);
            URL fetchURL = new URL(url1);

            try
            {
                Bitmap bitmap = BitmapFactory.DecodeStream(fetchURL.OpenStream());

                image.SetImageBitmap(bitmap);
            }
            catch
            {
                return null;
            }

            return image;
        }

        /// <summary>
        /// Builds a static map request: center at the middle point (Count/2, so index 3 of 7
        /// points), every point joined into the path with %7C, the URL-encoded pipe, and a green
        /// marker on the first and a red one on the last. It indexes the list directly, so at least
        /// one point must survive filtering.
        /// </summary>
        private string GenerateMapURL2()
        {
            List<string> filtered_gps_list = parse_shpf_gps_list();

            string markers;
            string url;
            string center;
            string middle_gps_coordinate;
            string size;
            string path = null;
            string path_elements = string.Empty;

            // For points "1,2", "3,4", "5,6" this gives "3,4", and the center becomes
            // "center=3,4&size=640x640&maptype=roadmap&scale=2".
            middle_gps_coordinate = filtered_gps_list[filtered_gps_list.Count / 2];

            size = "size=640x640";

            center = "center=" + middle_gps_coordinate + "&" + size + "&maptype=roadmap" + "&scale=2";

            path = "&path=color:0x0000ff" + "%7Cweight:5";
           
            foreach (var c in filtered_gps_list)
            {
                // With the three points above, path_elements becomes "%7C1,2%7C3,4%7C5,6".
                path_elements = path_elements + "%7C" + c;
            }
            
            path = path + path_elements;
            markers = "&markers=color:green%7C" + filtered_gps_list[0] + "&markers=color:red%7C" + filtered_gps_list[(filtered_gps_list.Count - 1)];
	   
	        url = static_map_url + center + path + markers + key_url;

            // Beyond 8100 characters the plain point list is replaced by an encoded polyline of
            // the same points, which keeps the URL much shorter; the center and markers are kept
            // as they are.
            if (url.Length > 8100)
            {
                string url_enc;
                url_enc = GenerateEncodedPolyline();
                path = "&path=color:0x0000ff" + "%7Cweight:5" + "%7Cenc:" + url_enc;
                url = static_map_url + center + path + markers + key_url;
            }

            return url;
        }
         
        //This returns encoded line string using Nuget Polyline Coder

        private string GenerateEncodedPolyline()
        {
            string result = string.Empty;

            var polyCodec = new PolylineUtility();

            result = polyCodec.Encode(test_list);

            return result;
        }

        /// <summary>
        /// Turns the raw GPS frames into "lat,lng" strings, dropping points at exactly 0,0 and any
        /// point equal to the previous non-zero one. It appends to the fields test_list and
        /// filtered_shpf_gps_list, so each call adds to the previous call's points.
        /// </summary>
        private List<string> parse_shpf_gps_list()
        {
            List<string> gps_coords = new List<string>();
            
            string prev = null;

            foreach (List<float> gps_channel_points in shpf_gps_list)
            {
                string gps_point = gps_channel_points[0].ToString() + "," + gps_channel_points[1].ToString();

                // Example: frames (0,0), (1,2), (1,2), (0,0), (1,2), (3,4) give "1,2" and "3,4"; a
                // zero frame does not reset prev, so the third 1,2 is still treated as a repeat.
                if (Convert.ToDouble(gps_channel_points[0]) != 0 || Convert.ToDouble(gps_channel_points[1]) != 0) // Exclude points that are exactly at Zero, Zero
                { 
                    if (prev != null)
                    {
                        // Compares the formatted strings, so two floats that format the same are
                        // treated as the same point.
                        if (!prev.Equals(gps_point))
                        {
                            test_list.Add(new GeoCoordinate(Convert.ToDouble(gps_channel_points[0]), Convert.ToDouble(gps_channel_points[1])));
                            filtered_shpf_gps_list.Add(gps_channel_points.GetRange(0, 2));
                            gps_coords.Add(gps_point);
                        }
                    }
                    else
                    {
                        /*We need to do this for the first iteration when prev is null*/
                        test_list.Add(new GeoCoordinate(Convert.ToDouble(gps_channel_points[0]), Convert.ToDouble(gps_channel_points[1])));
                        filtered_shpf_gps_list.Add(gps_channel_points.GetRange(0, 2));
                        gps_coords.Add(gps_point);
                    }

                    // Updated for every non-zero point, kept or not, so only consecutive repeats
                    // are removed.
                    prev = gps_point;
                }
            }
            return gps_coords;
        }

        /// <summary>
        /// Opens the data file, checks that the header's channel count matches the parameter list,
        /// and groups channels by sensor. It then reads every frame once and keeps only the
        /// trailing values: heart rate and GPS are taken as the last columns of each frame.
        /// </summary>
        private void Populate_channel()
        {
            string path = _DataFile;
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);

            ShpfFile shpfFile = new ShpfFile();
            try
            {
                shpfFile.LoadShpfFile(file);
            }
            catch (System.Exception ex)
            {
                // Any load failure is rethrown as a ShpfException carrying only the original
                // message.
                throw new Shpf.Exceptions.ShpfException(ex.Message);
            }

            ShpfHeader head = shpfFile.ReadHeader();

            List<Shpf.ShpfChannelParameter> paras = shpfFile.ReadParameterList();
            int cnt = paras.Count();

            // A file whose header disagrees with its parameter list is rejected before any channel
            // is read.
            if (head.ChannelNum != cnt)
                throw new Shpf.Exceptions.ShpfException("Shpf file invalid");

            string sensor_name;
            string channel_name;

            for (int index = 0; index < cnt; index++)

            {
                // Every parameter name must contain a ':', otherwise tmp[1] is out of range. The
                // parts keep their spaces, so "S 10 : EMG SU" gives "S 10 " and " EMG SU";
                // UpdateChart later trims the sensor part before using it as a key.
                string[] tmp = paras[index].Name.Split(':'); // "Delsys_Avanti_Sensor 10 : EMG SU" gives tmp[0] = "Delsys_Avanti_Sensor 10" and tmp[1] = "EMG"
                // Joining a single string with an empty separator returns that string unchanged.
                sensor_name = string.Join("", tmp[0]); // results in Delsys_Avanti_Sensor 10
                channel_name = string.Join("", tmp[1]);// results in EMG SU

                AddToDict(sensor_name, channel_name);

                if (channel_name.IndexOf("Heart Rate Sensor", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    HeartRateSensorName = sensor_name;
                    heart_rate_channel_present = true;
                }

                // The search text is spelled as shown, so only channel names containing exactly
                // that spelling, in any case, mark the file as having GPS.
                if (channel_name.IndexOf("Lattitude", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    GPS_channel_present = true;
                }
            }

            // Exactly one of the three loops runs, chosen by the two flags; if neither flag is
            // set, no frames are read at all.
            if (GPS_channel_present && heart_rate_channel_present)
            {
                for (int i = 0; i < shpfFile.TotalFrames; i++)
                {
                    // Gets the last 6 entries of current row of data, this represents the Heart rate, Lattitude & Longitude
                    float[] last_N_cells_frame = shpfFile.ReadDataFrame().Reverse().Take(6).Reverse().ToArray();

                    // In the six-value tail, index 0 is the heart rate and indices 1 to 5 go to
                    // shpf_gps_list, whose first two values are used as the coordinate pair.
                    heart_rate_datapoint_list.Add(last_N_cells_frame[0]);

                        // Gets the last 5 entries of current row of data, this represents the Lattitude & Longitude
                        float[] last_N_cells_frame_2 = last_N_cells_frame.Skip(1).ToArray();

                    shpf_gps_list.Add(last_N_cells_frame_2.ToList());

                }

            }

            if (GPS_channel_present && !heart_rate_channel_present)
            {
                for (int i = 0; i < shpfFile.TotalFrames; i++)
                {
                    // Gets the last 5 entries of current row of data, this represents the Lattitude & Longitude
                    float[] last_N_cells_frame = shpfFile.ReadDataFrame().Reverse().Take(5).Reverse().ToArray();

                    shpf_gps_list.Add(last_N_cells_frame.ToList());
                }
            }

            if (!GPS_channel_present && heart_rate_channel_present)
            {
                for (int i = 0; i < shpfFile.TotalFrames; i++)
                {
                    // Gets the last 1 entries of current row of data, this represents the Heart rate
                    float[] last_N_cells_frame = shpfFile.ReadDataFrame().Reverse().Take(1).Reverse().ToArray();

                    heart_rate_datapoint_list.Add(last_N_cells_frame[0]);

                }
            }

            file.Close();
        }

        /// <summary>
        /// Maps a channel name to the label it is grouped and charted under; the first match wins.
        /// EMG and Quat channels keep their full name, ACC, GYRO and MAG collapse to one label per
        /// sensor, Pitch, Roll and Yaw share "Orientation", and any other channel, such as heart
        /// rate or GPS, is not charted.
        /// </summary>
        private void AddToDict(string sensor_name, string channel_name)
        {
            string search_for_emg;

            // Checked first, so a name containing both "emg" and "ACC" is grouped as EMG.
            if (channel_name.IndexOf("emg", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = channel_name;
            }
            else if (channel_name.IndexOf("ACC", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = "ACC";
            }
            else if (channel_name.IndexOf("GYRO", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = "GYRO";
            }
            else if (channel_name.IndexOf("MAG", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = "MAG";
            }
            else if (channel_name.IndexOf("Pitch", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = "Orientation";
            }
            else if (channel_name.IndexOf("Roll", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = "Orientation";
            }
            else if (channel_name.IndexOf("Yaw", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = "Orientation";
            }
            else if (channel_name.IndexOf("Quat", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                search_for_emg = channel_name;
            }
            else
            {
                return;
            }

            // A label already in a sensor's list is not added again; for example " ACC X", " ACC
            // Y" and " EMG 1" on one sensor give ["ACC", " EMG 1"].
            if (ChannelList.ContainsKey(sensor_name))
            {
                List<String> tmpList = ChannelList[sensor_name];
                if (!tmpList.Contains(search_for_emg))
                {
                    tmpList.Add(search_for_emg);
                }
                ChannelList[sensor_name] = tmpList;
            }
            else
            {
                List<String> tmpList = new List<String>();
                tmpList.Add(search_for_emg);
                ChannelList.Add(sensor_name, tmpList);
            }
        }

        /// <summary>
        /// Builds one chart per channel group that loads. Each label becomes "sensor :label" for
        /// SummaryModel, and only ready models are kept, with their label added to channelList at
        /// the same time so the two lists stay index-aligned. Models whose gain is not 1.0 get a
        /// random palette color, and every chart becomes a rotator page.
        /// </summary>
        private void InitializeGraphs()
        {
            zoomPan = new ChartZoomPanBehavior();

            List<string> channelList = new List<string>();

            string sensorLabel;
            // For This is responsible for channel labeling sets, which is used in main
            foreach (KeyValuePair<String, List<String>> channelLabel in ChannelList)
            {
                sensorLabel = channelLabel.Key;

                foreach (string channel in channelLabel.Value)
                {
                    SummaryModel model = new SummaryModel(_DataFile, false, 1000, sensorLabel + " :" + channel, TimeRangeType.Absolute);
                    if (model.IsReady)
                    {
                        channelList.Add(sensorLabel + " :" + channel);

                        // Only EMG and RMS groups feed the value table, with the first channel
                        // model's peak and mean rounded to two decimals, for example 0.8347
                        // becomes 0.83.
                        if (channel.IndexOf("EMG", StringComparison.OrdinalIgnoreCase) >= 0 ||
                            channel.IndexOf("RMS", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            SensorChannelValues2.Add(sensorLabel);
                            SensorChannelValues2.Add(Math.Round(model.ChannelModelList[0].PeakValue, 2).ToString());
                            SensorChannelValues2.Add(Math.Round(model.ChannelModelList[0].MeanValue, 2).ToString());
                        }

                        summaryModels.Add(model);
                    }
                }

            }

            if (summaryModels.Count > 0)
            {
                // Clears any earlier pages, which is why the map and heart-rate pages are appended
                // after this method.
                if (collection != null)
                    collection.Clear();

                int iterator = 0;
                List<Color> temp = new List<Color>(PlotColors.LightPlotColorsList);
                Random rnd = new Random();

                foreach (SummaryModel summaryModel in summaryModels)
                {
                    _ChartTop = new SfChart(this);

                    if (summaryModel.gain != 1.0)
                    {
                        try
                        {
                            // The upper bound of Next is exclusive, so the last remaining palette
                            // color is only picked once it is the only one left. Each pick is
                            // removed, so colors never repeat; once the palette is empty Next
                            // throws and the empty catch leaves that chart on its default colors
                            // with no sensorColor entry.
                            int col = rnd.Next(0, temp.Count - 1);
                            List<Color> holder = new List<Color>();
                            holder.Add(temp[col]);

                            _ChartTop.ColorModel.ColorPalette = ChartColorPalette.Custom;
                            _ChartTop.ColorModel.CustomColors = holder;
                            // The table colors rows by position in this list, so a row gets its
                            // chart's color only when the colored charts are the same ones, in the
                            // same order, as those that added triples.
                            sensorColor.Add(temp[col]);
                            temp.RemoveAt(col);

                        }
                        catch { }
                    }

                    // channelList[iterator] is the label added together with this model, so the
                    // chart and its label always match.
                    UpdateChart(_ChartTop, summaryModel, Com.Syncfusion.Charts.Visibility.Visible, channelList[iterator]);
                    iterator++;
                    SummaryModelForTotalTime = summaryModel;

                    SfRotatorItem item = new SfRotatorItem(this);
                    item.Content = _ChartTop;
                    collection.Add(item);
                }

                rotator.DataSource = collection;
                rotator.EnableLooping = true;
                // Half the stored display height, for example 1920 gives a height of 960.
                LinearLayout.LayoutParams layoutparams = new LinearLayout.LayoutParams(-1, displayWidth/2);
                map_layout.LayoutParameters = layoutparams;
            }
        }

        /// <summary>
        /// Builds the heart-rate page and computes the average and maximum for the table. Every
        /// 67th raw sample is plotted against a running index, so 200 samples give indices 0, 67
        /// and 134 at x = 0, 1, 2; the average uses those sampled points only and the maximum uses
        /// all raw values.
        /// </summary>
        private void InitializeHeartRateGraph()
        {
            List<SummaryDataPoint> summaryDataPointList = new List<SummaryDataPoint>();

            SfChart _chart1 = new SfChart(this);
            
            _chart1.Series.Clear();
            _chart1.SetBackgroundColor(Color.White);
            _chart1.Behaviors.Add(new ChartZoomPanBehavior
            {
                SelectionZoomingEnabled = true,
                SelectionRectStrokeWidth = 1.0f,
                MaximumZoomLevel = 8.0f
            });

            _chart1.Title.Text = "Heart rate";

            NumericalAxis primaryAxis = new NumericalAxis();
            primaryAxis.Title.Text = "Time";
            _chart1.PrimaryAxis = primaryAxis;

            NumericalAxis axis = new NumericalAxis();
            axis.Visibility = Com.Syncfusion.Charts.Visibility.Visible;
            axis.Minimum = 60;
            axis.Maximum = 200;
            axis.ShowMajorGridLines = true;

            axis.Title.Text = "Beats/minute";

            Com.Syncfusion.Charts.NumericalStripLinesCollection stripLineCollection = GenerateStripLines("heartrate");
            axis.StripLines = stripLineCollection;

            _chart1.SecondaryAxis = axis;

            _chart1.SecondaryAxis.Title.MarginBottom = 0f;
            _chart1.SecondaryAxis.Title.MarginTop = 0f;
            _chart1.SecondaryAxis.Title.MarginLeft = 0f;
            _chart1.SecondaryAxis.Title.MarginRight = 0f;

            _chart1.PrimaryAxis.Title.MarginBottom = 15f;
            _chart1.PrimaryAxis.Title.MarginTop = 0f;

                int count = 0;

            List<double> heart_rate_list_non_float = new List<double>();

            // Needs at least one sample: with an empty list the average divides by zero and Max
            // throws.
            for (int i = 0; i < heart_rate_datapoint_list.Count;  i += 67)
            {
                summaryDataPointList.Add(new SummaryDataPoint(count, heart_rate_datapoint_list[i]));

                count++;

            heart_rate_list_non_float.Add(heart_rate_datapoint_list[i]);

            }


            // Math.Round rounds halves to even, so sampled points 70 and 81 (mean 75.5) give 76.
            AVG_HEART_RATE = (float) Math.Round(heart_rate_list_non_float.Sum() / heart_rate_list_non_float.Count(),0);
            MAX_HEART_RATE = (int) Math.Round(heart_rate_datapoint_list.Max(),0);

            Com.Syncfusion.Charts.FastLineSeries fastline = new Com.Syncfusion.Charts.FastLineSeries()
            {
                ItemsSource = summaryDataPointList,
                XBindingPath = "XValue",
                YBindingPath = "YValue",
                StrokeWidth = 2,
                TooltipEnabled = true,
            };

            _chart1.Series.Add(fastline);

            List<Color> custCol = new List<Color>();
            custCol.Add(Color.Black);

            _chart1.ColorModel.ColorPalette = ChartColorPalette.Custom;
            _chart1.ColorModel.CustomColors = custCol;


            SfRotatorItem item = new SfRotatorItem(this);
            item.Content = _chart1;
            // Appended after any map page, since the map is added before this method runs.
            collection.Add(item);

            rotator.DataSource = collection;
        }

        /// <summary>
        /// Returns background bands for an axis. A type containing "heartrate" gets five fixed
        /// colored bands starting at 60, 120, 140, 160 and 180 beats per minute. A type
        /// "emg:&lt;peak&gt;" gets two thin lines at 50 and 100 on the percent-of-MVC scale,
        /// labeled in mV. Any other type gets an empty collection.
        /// </summary>
        private Com.Syncfusion.Charts.NumericalStripLinesCollection GenerateStripLines(string type)
        {
            Com.Syncfusion.Charts.NumericalStripLinesCollection strip_line_collection = new Com.Syncfusion.Charts.NumericalStripLinesCollection();

            double mid_value;

            if (type.IndexOf("heartrate", StringComparison.OrdinalIgnoreCase) >= 0)
            {


                for (int i = 0; i < 5; i++)
                {
                    if (i == 0)
                    {
                        Com.Syncfusion.Charts.NumericalStripLine strip_line_zero = new Com.Syncfusion.Charts.NumericalStripLine();
                        strip_line_zero.Start = 60;
                        strip_line_zero.Width = 120;
                        strip_line_zero.FillColor = Android.Graphics.Color.ParseColor("#bef7f2");
                        strip_line_collection.Add(strip_line_zero);
                    }
                    else if (i == 1)
                    {
                        Com.Syncfusion.Charts.NumericalStripLine strip_line_zero = new Com.Syncfusion.Charts.NumericalStripLine();
                        strip_line_zero.Start = 120;
                        strip_line_zero.Width = 140;
                        strip_line_zero.FillColor = Android.Graphics.Color.ParseColor("#bef7bf");
                        strip_line_collection.Add(strip_line_zero);
                    }
                    else if (i == 2)
                    {
                        Com.Syncfusion.Charts.NumericalStripLine strip_line_one = new Com.Syncfusion.Charts.NumericalStripLine();
                        strip_line_one.Start = 140;
                        strip_line_one.Width = 160;
                        strip_line_one.FillColor = Android.Graphics.Color.ParseColor("#f7f4be");
                        strip_line_collection.Add(strip_line_one);
                    }
                    else if (i == 3)
                    {
                        Com.Syncfusion.Charts.NumericalStripLine strip_line_one = new Com.Syncfusion.Charts.NumericalStripLine();
                        strip_line_one.Start = 160;
                        strip_line_one.Width = 180;
                        strip_line_one.FillColor = Android.Graphics.Color.ParseColor("#f7e3be");
                        strip_line_collection.Add(strip_line_one);
                    }
                    else
                    {
                        Com.Syncfusion.Charts.NumericalStripLine strip_line_two = new Com.Syncfusion.Charts.NumericalStripLine();
                        strip_line_two.Start = 180;
                        strip_line_two.Width = 200;
                        strip_line_two.FillColor = Android.Graphics.Color.ParseColor("#fcd1d1");
                        strip_line_collection.Add(strip_line_two);
                    }
                }
                return strip_line_collection;
            }

            if (type.IndexOf("emg", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The text after the first ':' must parse as a number; UpdateChart passes the MVC
                // peak here as "emg:" followed by the value.
                double peakValue = Convert.ToDouble(type.Split(':')[1]);

                if (peakValue != 0)
                {
                    // For a peak of 0.8312 the labels read "50% MVC = 0.42 mV" and "100% MVC =
                    // 0.83 mV".
                    mid_value = Math.Round(0.5 * peakValue, 2);
                    peakValue = Math.Round(peakValue, 2);

                    Com.Syncfusion.Charts.NumericalStripLine strip_line_zero = new Com.Syncfusion.Charts.NumericalStripLine();
                    strip_line_zero.Start = 50;
                    strip_line_zero.Width = 1;
                    strip_line_zero.FillColor = Android.Graphics.Color.ParseColor("#e8f7be");
                    strip_line_zero.Text = "50% MVC = " + mid_value.ToString() + " mV";
                    strip_line_zero.LabelStyle.TextSize = 12.0f;

                    strip_line_collection.Add(strip_line_zero);

                    Com.Syncfusion.Charts.NumericalStripLine strip_line_one = new Com.Syncfusion.Charts.NumericalStripLine();
                    strip_line_one.Start = 100;
                    strip_line_one.Width = 1;
                    strip_line_one.FillColor = Android.Graphics.Color.ParseColor("#f7bebe");
                    strip_line_one.Text = "100% MVC = " + peakValue.ToString() + " mV";
                    strip_line_one.LabelStyle.TextSize = 12.0f;

                    strip_line_collection.Add(strip_line_one);
                    return strip_line_collection;
                }
                else
                    return strip_line_collection;
            }
            else
            {
                return strip_line_collection;
            }
        }

        /// <summary>
        /// Fills the value table: one header row, then one row per triple in SensorChannelValues2.
        /// Two EMG groups give 6 values, so rowCount = 6/3 + 1 = 3 and 9 cells are added in index
        /// order.
        /// </summary>
        private void InitializeGridLayout()
        {
            
            string txt = "";
            int iterator = 0;

            rowCount = SensorChannelValues2.Count() / 3 + 1;

            gridLayout1.RowCount = rowCount;

            int totalCount = rowCount * columnCount;

            TextView temp;

            Color ColorTemp = new Color();

            int iterator2 = 0;

            for (int i = 0; i < totalCount; i++)
            {

                temp = new TextView(this);

                if (i == 0)
                {
                    txt = GetString(Resource.String.SENSOR);
                    temp.SetText(txt, TextView.BufferType.Normal);
                    temp.SetTextColor(Color.Black);
                    temp.SetTextSize(ComplexUnitType.Dip, 18);
                }
                else if (i == 1)
                {
                    txt = GetString(Resource.String.PEAK_RECTIFIED_MV);
                    temp.SetText(txt, TextView.BufferType.Normal);
                    temp.SetTextColor(Color.Black);
                    temp.SetTextSize(ComplexUnitType.Dip, 18);
                }
                else if (i == 2)
                {
                    txt = GetString(Resource.String.MEAN_RECTIFIED_MV);
                    temp.SetText(txt, TextView.BufferType.Normal);
                    temp.SetTextColor(Color.Black);
                    temp.SetTextSize(ComplexUnitType.Dip, 18);
                }
                else
                {
                    try
                    {
                        string units = string.Empty;

                        // The first column of each row takes the next chart color and shows the
                        // sensor name without a unit; ColorTemp is kept for the row's peak and
                        // mean cells, which get "mV" appended.
                        if (i % 3 == 0)
                        {
                            ColorTemp = sensorColor[iterator2];
                            iterator2 = iterator2 + 1;
                            units = string.Empty;
                        }
                        else
                        {
                            
                            units = "mV";
                        }

                        txt = SensorChannelValues2[iterator];
                        txt = txt + units;
                        temp.SetText(txt, TextView.BufferType.Normal);
                        temp.SetTextColor(ColorTemp);
                        temp.SetTextSize(ComplexUnitType.Dip, 18);
                        iterator++;

                    }
                    catch (System.Exception e)
                    {
                        //might not always divide evenly
                        txt = "NaN";
                        temp.SetText(txt, TextView.BufferType.Normal);
                    }
                }

                // Int32.MinValue is GridLayout's undefined position, so each cell goes into the
                // next free slot, with weight 0.2 for the row and 1.0 for the column.
                GridLayout.LayoutParams textparams = new GridLayout.LayoutParams(GridLayout.InvokeSpec(Int32.MinValue, GridLayout.Fill, 0.2f), GridLayout.InvokeSpec(Int32.MinValue, GridLayout.Fill, 1.0f));
                textparams.Height = ViewGroup.LayoutParams.WrapContent;
                textparams.Width = ViewGroup.LayoutParams.WrapContent;
                textparams.RightMargin = 5;
                textparams.TopMargin = 5;
                textparams.SetGravity(GravityFlags.Center);

                temp.LayoutParameters = textparams;
                gridLayout1.AddView(temp, i);

            }

            
        }

        /// <summary>
        /// Adds one table row for the heart rate: the sensor name, the maximum and the average.
        /// With rowCount 3 and 3 columns, oldTotal is 9, the cells go to indices 9, 10 and 11, and
        /// RowCount becomes 4.
        /// </summary>
        private void AddHRvaluesToGrid()
        {
            TextView titleText;

            int _countRow = rowCount;
            int _countColumn = gridLayout1.ColumnCount;
            int oldTotal = _countRow * _countColumn;
            int totalCount = 3;

            gridLayout1.RowCount = _countRow + 1;

            for (int i = 0; i < totalCount; i++)
            {
                titleText = new TextView(this);

                if (i == 0)
                {
                    titleText.SetTextSize(ComplexUnitType.Dip, 18);

                    // Needs a name with at least two space-separated words; "S 10 " splits into
                    // "S", "10" and "", and shows "S 10".
                    string[] words = HeartRateSensorName.Split(' ');
                    titleText.SetText(words[0] + " " + words[1], TextView.BufferType.Normal);

                }
                else if (i == 1)
                {
                    titleText.SetTextSize(ComplexUnitType.Dip, 18);
                    titleText.SetText(MAX_HEART_RATE + "bpm", TextView.BufferType.Normal);
                }
                else
                {
                    titleText.SetTextSize(ComplexUnitType.Dip, 18);
                    titleText.SetText(AVG_HEART_RATE + "bpm", TextView.BufferType.Normal);
                }

                GridLayout.LayoutParams textparams = new GridLayout.LayoutParams(GridLayout.InvokeSpec(Int32.MinValue, GridLayout.Fill, 0.2f), GridLayout.InvokeSpec(Int32.MinValue, GridLayout.Fill, 1.0f));
                textparams.Height = ViewGroup.LayoutParams.WrapContent;
                textparams.Width = ViewGroup.LayoutParams.WrapContent;
                textparams.RightMargin = 5;
                textparams.TopMargin = 5;
                textparams.SetGravity(GravityFlags.Center);

                titleText.LayoutParameters = textparams;

                // Called on the UI thread, where RunOnUiThread runs its action immediately, so the
                // lambda sees the current i and titleText; from another thread both could have
                // moved on.
                RunOnUiThread(() => gridLayout1.AddView(titleText, i + oldTotal));

            }

            // A taller table leaves less room, so the summary area is set to 10/22 of the stored
            // display height, for example 1920 gives 872 in integer math.
            if (gridLayout1.RowCount > 4)
            {
                int mapHeight = (displayWidth * 10) / 22;
                LinearLayout.LayoutParams layoutparams2 = new LinearLayout.LayoutParams(-1, mapHeight);

                RunOnUiThread(() => map_layout.LayoutParameters = layoutparams2);
            }
        }


        /// <summary>
        /// Shows the recording time from the intent's start and stop strings; if parsing fails, it
        /// uses the last chart model's start and end times and drops the fraction, so
        /// "00:12:34.5670000" becomes "00:12:34". The fallback needs at least one charted model.
        /// </summary>
        private void AddTextToRecordingLayout()
        {
            try
                {
                    DateTime combined_starttime = System.DateTime.Parse(_Starttime);
                    DateTime combined_stoptime = System.DateTime.Parse(_Stoptime);

                    var totalDate = combined_stoptime.Subtract(combined_starttime);

                    TotalCollectionTime_text.SetTextSize(ComplexUnitType.Dip, 15);
                    TotalCollectionTime_text.SetText(GetString(Resource.String.recording_time) + " = " + totalDate.ToString() + " (hh:mm:ss)", TextView.BufferType.Normal);

                }
                catch (System.Exception e)
                {
                    DateTime combined_starttime = SummaryModelForTotalTime.StartDateTime;
                    DateTime combined_stoptime = SummaryModelForTotalTime.EndDateTime;

                    var totalDate = combined_stoptime.Subtract(combined_starttime);
                    
                    string[] totalDate2 = totalDate.ToString().Split('.');

                    TotalCollectionTime_text.SetTextSize(ComplexUnitType.Dip, 15);
                    TotalCollectionTime_text.SetText(GetString(Resource.String.recording_time) + " = " + totalDate2[0] + " (hh:mm:ss)", TextView.BufferType.Normal);
                }
            }

        /// <summary>
        /// Formats a span with localized unit words, dropping leading zero units: 1 h 5 m 3 s shows
        /// all three, 2 m 0 s shows minutes and seconds. Days are ignored because Hours is only the
        /// hour part, and a span under one second gives "NaN".
        /// </summary>
        private string ConvertToHumanformat(TimeSpan elapsed)
        {

            string hoursString;
            string minutesString;
            string secondsString;

            string elapsed_human = string.Empty;

            hoursString = elapsed.Hours.ToString();
            minutesString = elapsed.Minutes.ToString();
            secondsString = elapsed.Seconds.ToString();

            if (elapsed.Hours > 0)
            {
                elapsed_human = hoursString + " " + GetString(Resource.String.hour) + " " + minutesString + " " + GetString(Resource.String.minute) + " " + secondsString + " " + GetString(Resource.String.second);
            }
            else if (elapsed.Minutes > 0)
            {
                elapsed_human = minutesString + " " + GetString(Resource.String.minute) + " " + secondsString + " " + GetString(Resource.String.second);
            }
            else if (elapsed.Seconds > 0)
            {
                elapsed_human = secondsString + " " + GetString(Resource.String.second);
            }
            else
            {
                elapsed_human = "NaN";
            }

            return elapsed_human;
        }

        private void GenerateMatrix(int rowCount)
        {
            int channelCount = columnCount; //3

            string[,] stringList = new string[rowCount, channelCount];
            
        } // end of method 

        // Handles the button to go back to home
        private void Homebutton_Click(object sender, EventArgs e)
        {
            this.Finish();
            Java.Lang.Runtime.GetRuntime().Gc();
        }

        // Zooms each chart to the last 10 seconds of its recording
        private void ZoomIn()
        {
            // zoomPan comes from InitializeGraphs, and StoptimeList must hold an entry for each
            // chart in ChartTopList.
            for (int i = 0; i < ChartTopList.Count; i++)
            {
                System.DateTime blah = StoptimeList[i];

                blah = blah.AddSeconds(-10);
                // These two lines only print the window's start and end to the console; the zoom
                // below recomputes both.
                System.Console.WriteLine(blah.ToOADate());
                blah = StoptimeList[i];
                System.Console.WriteLine(blah.ToOADate());

                // The date axis range is given in OLE Automation date values, so the window runs
                // from ten seconds before the stop time to the stop time.
                zoomPan.ZoomByRange(ChartTopList[i].PrimaryAxis, StoptimeList[i].AddSeconds(-10).ToOADate(), StoptimeList[i].ToOADate());
            }
        }

        /// <summary>
        /// Sets up one chart for a model: unit and legend from the channel label, a time axis, a
        /// value axis that may be normalized to percent of MVC, and one line series per channel
        /// model. It sets the units field as a side effect and may rescale the model's points in
        /// place.
        /// </summary>
        private SfChart UpdateChart(SfChart chart, SummaryModel model, Com.Syncfusion.Charts.Visibility axisVisibility, string grouptype)
        {
            bool isEMGorRMSmodel = false;

            // All whitespace is removed first, then the part after the first ':' picks the unit:
            // "S 1 : EMG 1" becomes "S1:EMG1" and then "EMG1", which is matched as EMG with unit
            // mV.
            string search_for_emg = Regex.Replace(grouptype, @"\s", "").Split(':')[1];

            if (search_for_emg.IndexOf("EMG", StringComparison.OrdinalIgnoreCase) >= 0 ||
                search_for_emg.IndexOf("RMS", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                isEMGorRMSmodel = true;
                units = "mV";
            }
            else if (search_for_emg.IndexOf("ANALOG", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "Hz";
            }
            else if (search_for_emg.IndexOf("ACC", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "g";
            }
            else if (search_for_emg.IndexOf("GYRO", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "°/s (degrees per second)";
            }
            else if (search_for_emg.IndexOf("MAG", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "uT";
            }
            else if (search_for_emg.IndexOf("ROLL", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "°/s (degrees per second)";
            }
            else if (search_for_emg.IndexOf("PITCH", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "°/s (degrees per second)";
            }
            else if (search_for_emg.IndexOf("YAW", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "°/s (degrees per second)";
            }
            else if (search_for_emg.IndexOf("ORIENTATION", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                units = "°/s (degrees per second)";
            }
            else
            {
                units = string.Empty;
            }

            chart.Series.Clear();
            chart.SetBackgroundColor(Color.White);

            chart.Legend.Visibility = Com.Syncfusion.Charts.Visibility.Visible;


            // Only charts without mV units let the legend wrap onto several lines.
            if (units != "mV")
            {
                chart.Legend.DockPosition = Com.Syncfusion.Charts.ChartDock.Top;
                chart.Legend.OverflowMode = Com.Syncfusion.Charts.ChartLegendOverflowMode.Wrap;
            }
            else
            {
                chart.Legend.DockPosition = Com.Syncfusion.Charts.ChartDock.Top;
            }

            chart.Legend.ToggleSeriesVisibility = true;

            chart.Behaviors.Add(new ChartZoomPanBehavior
            {
                SelectionZoomingEnabled = true,
                SelectionRectStrokeWidth = 1.0f,
                MaximumZoomLevel = 8.0f
            });

            // Absolute models get a clock-time axis; a Relative model gets a plain numeric axis,
            // and any other TimeType leaves the chart's existing primary axis.
            if (model.TimeType == TimeRangeType.Absolute)
            {
                DateTimeAxis primaryAxis = new DateTimeAxis();

                primaryAxis.Visibility = Com.Syncfusion.Charts.Visibility.Visible;
                primaryAxis.LabelStyle.LabelFormat = "HH:mm:ss";
                primaryAxis.ShowMajorGridLines = true;
                primaryAxis.Title.Text = "Time";
                chart.PrimaryAxis = primaryAxis;

                var startDate = model.StartDateTime;
                var span_secs = (model.EndDateTime.Subtract(startDate)).TotalSeconds;

                // Only zoom if a recording's duration is longer than 30 seconds
                if (span_secs > 30)
                {
                    chart.PrimaryAxis.ZoomPosition = 0.9f;
                    chart.PrimaryAxis.ZoomFactor = 0.2f;
                }
            }
            else if (model.TimeType == TimeRangeType.Relative)
            {
                NumericalAxis primaryAxis = new NumericalAxis();

                primaryAxis.Title.Text = "Time";
                primaryAxis.Title.TextColor = Android.Graphics.Color.Black;
                chart.PrimaryAxis = primaryAxis;
            }

            NumericalAxis axis = new NumericalAxis();

            axis.Visibility = axisVisibility;

            if (axisVisibility == Com.Syncfusion.Charts.Visibility.Visible)
            {
                    axis.ShowMajorGridLines = true;
            }
            else
            {
                axis.ShowMajorGridLines = false;
            }

            axis.Title.Text = units;

            

            // Normalization needs the app setting, an EMG or RMS label and a non-zero MVC peak for
            // this sensor; otherwise the axis keeps raw values and the unit title.
            if (Singleton.Instance.AppSetting.IsNormalizeEMGGraph == true && isEMGorRMSmodel == true)
            {
                // here we need to use MVCstriplineList
                if (MVCstriplines != null)
                {
                    // The sensor part keeps its trailing space from the file's channel name, so it
                    // is trimmed before the lookup: "S 1 :EMG" looks up "S 1".
                    var channelname = grouptype.Split(':')[0].TrimEnd();

                    string peakString;

                    try
                    {
                        peakString = MVCstriplines[channelname].ToString();
                    }
                    catch
                    {
                        // A sensor without an MVC entry throws on the lookup and gets "0", which
                        // skips normalization.
                        peakString = "0";
                    }

                    double peakValue = Convert.ToDouble(peakString);

                    if (peakValue != 0)
                    {
                        // Rescales the model's points in place, so a second call on the same model
                        // would divide them again. Only the first channel model is rescaled; for
                        // example a peak of 0.8 turns 0.4 into 50.
                        foreach (SummaryDataPoint k in model.ChannelModelList[0].DownSampleList)
                        {
                            k.YValue = (k.YValue / peakValue) * 100;
                        }

                        axis.Title.Text = "% MVC";
                        // The fixed 0 to 110 range with steps of 10 leaves room above the 100% MVC
                        // line.
                        axis.Minimum = 0;
                        axis.Maximum = 110;
                        axis.Interval = 10;

                        NumericalStripLinesCollection stripLineCollection = GenerateStripLines("emg:" + peakString);
                        axis.StripLines = stripLineCollection;

                    }
                }
            }

            chart.SecondaryAxis = axis;

            chart.SecondaryAxis.Title.MarginBottom = 0f;
            chart.SecondaryAxis.Title.MarginTop = 0f;
            chart.SecondaryAxis.Title.MarginLeft = 0f;
            chart.SecondaryAxis.Title.MarginRight = 0f;

            chart.PrimaryAxis.Title.MarginBottom = 15f;
            chart.PrimaryAxis.Title.MarginTop = 0f;

            // One series per channel model, bound by name to each point's XValue and YValue
            // properties and labeled for the legend.
            for (int i = 0; i < model.ChannelModelList.Count; i++)
            {
                Com.Syncfusion.Charts.FastLineSeries fastline = new Com.Syncfusion.Charts.FastLineSeries()
                {
                    ItemsSource = model.ChannelModelList[i].DownSampleList,
                    XBindingPath = "XValue",
                    YBindingPath = "YValue",
                    Label = model.ChannelModelList[i].ChannelName,
                    LegendIcon = ChartLegendIcon.SeriesType,
                    StrokeWidth = 2,
                    TooltipEnabled = true
                };

                chart.Series.Add(fastline);
            }

            return chart;
        }


        /// <summary>
        /// Turns the bundle's flat string list of alternating name and value into MVCstriplines:
        /// ["S 1", "0.8", "S 2", "1.2"] gives S 1 = 0.8 and S 2 = 1.2. An odd count or a repeated
        /// name throws, and an empty list leaves MVCstriplines null.
        /// </summary>
        private void ConvertToDict(Bundle _MVCstriplineList)
        {
            if (_MVCstriplineList != null)
            {
                IList<string> stringlist = _MVCstriplineList.GetStringArrayList("MVCstriplineList");
                if (stringlist.Count > 0)
                {
                    MVCstriplines = new Dictionary<string, double>();
                    for (int i = 0; i < stringlist.Count; i += 2)
                    {
                        MVCstriplines.Add(stringlist[i], Convert.ToDouble(stringlist[i + 1]));
                    }
                }
            }
        }
    } // end of class Summary_Activity
} // end of namespace
