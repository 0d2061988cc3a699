/*
 * Activity that lists the characteristics of the service held in the app's shared state, one
 * simple text row per characteristic.
 */
using Android.App;
using Android.OS;
using DataLogger.TaltarexAdapter;
using DataLogger.TaltarexManager;
using System.Collections.Generic;

namespace DataLogger.TaltarexActivity.List_Activity
{
    [Activity(Label = "Characteristics")]
    public class ServiceDetailsScreen : ListActivity
    {
        protected List<string> _characteristics;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

           // App.Current.State.SelectedService must already be set when this screen is created,
           // because its Characteristics are read here.
           ListAdapter = new GenericObjectAdapter<Android.Bluetooth.BluetoothGattCharacteristic>(this, Android.Resource.Layout.SimpleListItem1, App.Current.State.SelectedService.Characteristics);
        }
    }
}
