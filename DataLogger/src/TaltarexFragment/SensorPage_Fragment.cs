/*
 * Lists every sensor in Singleton.Instance.SensorList by alias or name and lets the user rescan or
 * open a sensor's settings. A swipe or the scan button runs _swipeRefresh_Refresh on the first
 * pipeline. The activity's ScanComplete event then stops the spinner, re-enables the button and
 * rebuilds the rows, and ComponentLost rebuilds them too. Tapping a row disarms the pipeline if
 * needed and opens a SensorFragment dialog for that sensor. Saving in that dialog rebuilds the
 * rows and forwards the event through UpdateHomePageGraphics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;



using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Bluetooth;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Graphics;
using Android.Content.PM;
using Android.Text;



using SolmeLix.Configurations;
using SolmeLix.Pipelines;
using SolmeLix.Events;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexBT;
using DataLogger.TaltarexSensor;
using DataLogger.TaltarexActivity;
using DataLogger.TaltarexAnimInterpolator;
using DataLogger.TaltarexEvent;
using DataLogger.TaltarexGlobal;
using SolmeLix.Utils;
using DataLogger.TaltarexInterface;

namespace DataLogger.TaltarexFragment
{
    public class SensorPage_fragment : ListFragment, IMajorFragment
    {
        TopActivity mActivity;
        string PACKAGE_NAME;
        LinearLayout mSensorListLayout;
        /// <summary>
        /// The rows currently given to the adapter: one display name per SensorList entry in the
        /// same order, or a single message row when SensorList is empty. Each rebuild replaces the
        /// array rather than editing it.
        /// </summary>
        public string[] sensor_aliasnames_list = null;
        ListView mMainlistview;
        SwipeRefreshLayout _swipeRefresh;
        Button ScanButton;

        public string MajorFragmentTag => base.Tag;
        public bool mMvcFlag { get; set; }

        public event EventHandler<OnSwitchFragmentEventArgs> SwitchFragment;
        public event EventHandler<OnSensorSettingSaveEventArgs> UpdateHomePageGraphics;
        public event EventHandler<OnShowFragmentEventArgs> ShowFragment;
        public event EventHandler<OnHideFragmentEventArgs> HideFragment;

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // The cast throws InvalidCastException unless the host is a TopActivity. Subscribing
            // here, before OnCreateView runs, means the handlers can fire while _swipeRefresh and
            // ScanButton are still null.
            mActivity = (TopActivity)activity;
            mActivity.ScanComplete += MActivity_ScanComplete;

            PACKAGE_NAME = mActivity.PackageName;
            mActivity.ComponentLost += MActivity_ComponentLost;



        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Inflated with no parent, so the layout's root parameters are not resolved against a
            // container.
            View view = inflater.Inflate(Resource.Layout.sensor_page_layout, null);
            _swipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.sensorpage_swipeRefresh);
            // The swipe gesture and the scan button both end up in _swipeRefresh_Refresh.
            _swipeRefresh.Refresh += _swipeRefresh_Refresh;

            ScanButton = view.FindViewById<Button>(Resource.Id.sensorpage_refresh_btn);
            ScanButton.Click += ScanButton_Click;


            return view;
        }
        public override void OnResume()
        {
            base.OnResume(); //This needs to be here otherwise the app will bug

        }

        public override void OnHiddenChanged(bool hidden)
        {
            // Only the change to visible does anything: it sets the action bar title and raises
            // ShowFragment.
            if (!hidden)
            {

                mActivity.SupportActionBar.SetTitle(Resource.String.sensor_title);
                ShowFragment?.Invoke(this, new OnShowFragmentEventArgs(this));

            }

        }


        private void ScanButton_Click(object sender, EventArgs e)
        {
            // The button path clears the device ID filter before scanning, which the swipe path
            // does not. It also sets Refreshing itself, because calling the handler directly does
            // not show the spinner the way a swipe does.
            PipelineController.Instance.PipelineIds[0].TaltarexBtManager.ClearDeviceIDFilter();
            _swipeRefresh.Refreshing = true;
            _swipeRefresh_Refresh(sender, e);
        }

        private void MActivity_ComponentLost(object sender, SolmeLix.Events.ComponentLostEventArgs e)
        {

            //This one will make it automatically show the lost sensor on the list
            Update_listview_adapter();
        }

        private void MActivity_ScanComplete(object sender, OnSensorScanCompleteEventArgs e)
        {

            try
            {
                // Any exception here is swallowed, for example a null _swipeRefresh before the
                // view exists, so the button and list updates below still run.
                _swipeRefresh.Refreshing = false;
            }
            catch
            {

            }


            // Re-enables the button that _swipeRefresh_Refresh disabled, then rebuilds the rows
            // from the updated SensorList.
            EnableScanButton(true);
            Update_listview_adapter();




        }

        /// <summary>
        /// Both branches rebuild the array in the same way, so the null check has no effect on the
        /// result. The empty check afterwards can swap in a placeholder row.
        /// </summary>
        private void Update_listview_adapter()
        {
            if (sensor_aliasnames_list == null)
            {
                List<SensorItem> sensors = Singleton.Instance.SensorList;
                sensor_aliasnames_list = new string[sensors.Count];
                int counter = 0;

                foreach (SensorItem sensor in sensors)
                {
                    // Only a null alias falls back to SensorName. An empty alias is shown as an
                    // empty row.
                    sensor_aliasnames_list[counter] = sensor.AliasName == null ? sensor.SensorName : sensor.AliasName;
                    counter++;
                }


                // The adapter is replaced through RunOnUiThread, so this method can be called from
                // whatever thread raises the activity's events.
                mActivity.RunOnUiThread(() =>
                {
                    ListAdapter = new ArrayAdapter<string>(mActivity, Android.Resource.Layout.SimpleListItem1, sensor_aliasnames_list);
                });
            }
            else
            {
                List<SensorItem> sensors = Singleton.Instance.SensorList;
                sensor_aliasnames_list = null;
                sensor_aliasnames_list = new string[sensors.Count];
                int counter = 0;

                foreach (SensorItem sensor in sensors)
                {
                    sensor_aliasnames_list[counter] = sensor.AliasName == null ? sensor.SensorName : sensor.AliasName;
                    counter++;
                }


                mActivity.RunOnUiThread(() =>
                {
                    ListAdapter = new ArrayAdapter<string>(mActivity, Android.Resource.Layout.SimpleListItem1, sensor_aliasnames_list);
                });
            }

            // With zero sensors the array becomes one row holding the sensorpage_noediturmsg text.
            // OnListItemClick tells this row apart by checking SensorList's count, not by the
            // row's text.
            if (sensor_aliasnames_list.Count() == 0)
            {
                sensor_aliasnames_list = null;
                sensor_aliasnames_list = new string[1];
                sensor_aliasnames_list[0] = GetString(Resource.String.sensorpage_noediturmsg);

                mActivity.RunOnUiThread(() =>
                {
                    ListAdapter = new ArrayAdapter<string>(mActivity, Android.Resource.Layout.SimpleListItem1, sensor_aliasnames_list);
                });



            }


        }

        /// <summary>
        /// The steps run in this order: disconnect every connected component, wait 5 seconds,
        /// disarm an Armed or Finished pipeline, then scan. The scan button stays disabled until
        /// ScanComplete arrives, the scan is refused or an exception is caught.
        /// </summary>
        private async void _swipeRefresh_Refresh(object sender, EventArgs e)
        {
            try
            {

                EnableScanButton(false);
                // Check if there is any connected component and disconnect them before scanning again
                if (PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.Count != 0)
                {
                    // Loops over a copy, so changes to Components during the awaited disconnects
                    // do not disturb the loop.
                    foreach (SensorTaltarexBt sensor in PipelineController.Instance.PipelineIds[0].TaltarexBtManager.Components.ToList())
                    {
                        await PipelineController.Instance.PipelineIds[0].TaltarexBtManager.DisconnectComponentAsync(sensor);


                    }
                    // The 5-second wait only happens when something was connected. With no
                    // components the flow goes straight to the state check.
                    await Task.Delay(5000);
                }

                // Only the Armed and Finished states are disarmed. Any other state goes to Scan
                // unchanged.
                if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed || PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Finished)
                {

                    await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
                }

                // A true result means the scan started, and its end arrives later through
                // ScanComplete.
                var scanSuccessful = await PipelineController.Instance.PipelineIds[0].Scan();


                if (!scanSuccessful)
                {
                    Toast.MakeText(global::Android.App.Application.Context, "You sure you want to do this?", ToastLength.Long).Show();
                    // No ScanComplete follows a refused scan, so the spinner and the button are reset here.
                    _swipeRefresh.Refreshing = false;
                    EnableScanButton(true);

                }

            }
            catch (Exception)
            {
                // On an exception only the button is re-enabled, and the message goes to the
                // console.
                EnableScanButton(true);
                Console.WriteLine("scan exception");
            }

        }

        private void EnableScanButton(bool isEnabled)
        {
            ScanButton.Enabled = isEnabled;
        }

        /// <summary>
        /// Marks the tapped row as checked, then disarms an Armed or Finished pipeline before opening
        /// settings. The index is used directly in SensorList. When the placeholder row is tapped,
        /// the count check sends it to the toast branch instead.
        /// </summary>
        public async override void OnListItemClick(ListView lValue, View vValue, int index, long id)
        {
            // The row is checked before the count test, so the placeholder row is checked too.
            ListView.SetItemChecked(index, true);

            if (Singleton.Instance.SensorList.Count() > 0)
            {


                if (PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Armed || PipelineController.Instance.PipelineIds[0].CurrentState == Pipeline.ProcessState.Finished)
                {
                    await PipelineController.Instance.PipelineIds[0].DisarmPipeline();
                }


                // The index maps straight into SensorList because Update_listview_adapter builds
                // the rows from it in the same order.
                var whichSensor = Singleton.Instance.SensorList[index];


                var transaction = mActivity.FragmentManager.BeginTransaction();

                transaction.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out, Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);

                SensorFragment dialog = new SensorFragment(this, mActivity, whichSensor, PipelineController.Instance.PipelineIds[0].TaltarexBtManager, index);
                dialog.OnSaveSetting += SensorSettingFragment_OnSaveSetting;
                // Not cancelable, so the back key or a tap outside does not close it.
                dialog.Cancelable = false;

                dialog.Show(transaction, FragmentTag.SensorSettingPageTag);

            }
            else
            {
                Toast.MakeText(mActivity, GetString(Resource.String.sensorpage_noediturmsg), ToastLength.Long).Show();
            }
        }

        private void SensorSettingFragment_OnSaveSetting(object sender, OnSensorSettingSaveEventArgs e)
        {
            // Rebuilds the rows so an edited alias appears, then passes the same args on to the
            // home page.
            Update_listview_adapter();
            //Event warpper for home page which basicaly the most fragment is unable to know about eachother so they need a middle man to pass events.
            this.UpdateHomePageGraphics?.Invoke(this, e);
        }

        /// <summary>
        /// IMajorFragment member that does no work on this page.
        /// </summary>
        public void InvalidateFragment(SolmeLix.Transforms.TransformData[] data)
        {
        }

        /// <summary>
        /// IMajorFragment member that does no work on this page.
        /// </summary>
        public void SelfCheck()
        {
        }
    }
}
