/*
 * A row view for one sensor that can be dragged onto a target and later disconnected. It inflates
 * a layout that shows an icon chosen by the sensor index next to the sensor name. A long click
 * starts a platform drag carrying the sensor ID as text. ConnectBodymap enables a cancel button,
 * and clicking that button resets the row and raises DragViewDisconnectEvent with the same ID,
 * while SelectDragView only switches the highlight background.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.Abstraction;

using Android.Graphics;


namespace CynoNo.AndroidPlot.Bodymap
{
    public class SensorToDragView : LinearLayout , IDragView
    {

        private Paint _paint;
        private Path _path;
        private DashPathEffect _dashPathEffect;
        private Guid _SensorID;
        private RelativeLayout _Relativelayout;
        private ImageView _ImageView;
        private TextView _TextView;
        private ImageView _CancelImageView;
        private PlotModel _PlotModel;
        private Context _Context;
        private string _Name;
        private int _Index;

        /// <summary>
        /// Both flags start false in InitView; _IsConnected is set by ConnectBodymap and cleared
        /// only by the cancel click.
        /// </summary>
        private bool _IsSelected;
        private bool _IsConnected;

        public event EventHandler<OnDragViewDisconnectArgs> DragViewDisconnectEvent;

        public SensorToDragView(Context context,Guid id,PlotModel model,string name,int index) : base(context)
        {
            _Context = context;
            _SensorID = id;
            _Name = name;
            _Index = index;
            _PlotModel = model;
            InitView();
        }

        private void InitView()
        {

            _IsSelected = false;
            _IsConnected = false;
            LayoutInflater inflater = LayoutInflater.From(_Context);
            inflater.Inflate(Resource.Layout.SensorToDragLayout , this);

            // The icon is found by name at run time: index 3 looks up the drawable whose name ends
            // in 3, so the index must be positive and match an existing drawable, and
            // GetIdentifier returns 0 when none has that name.
            if(_Index <= 0)
            {
                throw new Exception("index error");
            }

            string sensorImageFileName = "icon_sensor_avanti_" + _Index;

            int id = Resources.GetIdentifier(sensorImageFileName,"drawable",_Context.PackageName);

            _ImageView = FindViewById<ImageView>(Resource.Id.SensorImage);
            _ImageView.SetImageResource(id);

            _TextView = FindViewById<TextView>(Resource.Id.SensorText);
            _TextView.Text = _Name;

            LongClick += SensorToDragView_LongClick;

            _Relativelayout = FindViewById<RelativeLayout>(Resource.Id.CancelImageBackground);
            _CancelImageView = FindViewById<ImageView>(Resource.Id.CancelImage);
            _CancelImageView.Click += _CancelImageView_Click;
            // The cancel button stays disabled until ConnectBodymap turns it on.
            _CancelImageView.Enabled = false;

        }

        /// <summary>
        /// Connection state and the label are reset before the event fires, so handlers already see
        /// IsConnected as false.
        /// </summary>
        private void _CancelImageView_Click(object sender, EventArgs e)
        {

            _IsConnected = false;
            _CancelImageView.Enabled = false;
            _CancelImageView.SetImageResource(Color.Transparent);
            _Relativelayout.SetBackgroundResource(Color.Transparent);
            _TextView.Text = _Name;

            DragViewDisconnectEvent?.Invoke(this, new OnDragViewDisconnectArgs(_SensorID));

        }

        //Button Click Long
        private void SensorToDragView_LongClick(object sender, LongClickEventArgs e)
        {
            // The clip text is the sensor ID as a string, the local state is this view, and the
            // drag shadow comes from the icon alone; the sender is this view, since only its own
            // LongClick is subscribed.
            ClipData data = ClipData.NewPlainText("ID",_SensorID.ToString());
            (sender as SensorToDragView).StartDrag(data, new DragShadowBuilder(_ImageView), this, 0);
        }

        public void  SelectDragView(bool select)
        {
            _IsSelected = select;

            // Deselecting passes resource ID 0, which clears the background.
            if(_IsSelected == true)
            {
                this.SetBackgroundResource(Resource.Drawable.SensorToDragSelected);
            }else
            {
                this.SetBackgroundResource(0);
            }
        }

        /// <summary>
        /// Marks the row connected and shows an enabled cancel button on the Cancel_Red background.
        /// </summary>
        public void ConnectBodymap(string name)
        {
            _IsConnected = true;


            _CancelImageView.Enabled = true;
            _CancelImageView.SetImageResource(Resource.Drawable.cancel);
            _CancelImageView.SetImageResource(Resource.Drawable.white_cross);
            _Relativelayout.SetBackgroundResource(Resource.Color.Cancel_Red);
        }

        public void DisconnectBodymap()
        {

        }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _IsConnected;
            }
        }
        public Guid SensorID
        {
            get
            {
                return _SensorID;
            }
        }

        public string SensorName
        {
            get
            {
                return _Name;
            }
        }

        public int SensorIndex
        {
            get
            {
                return _Index;
            }
        }

        public Path getPath()
        {
            return _path;
        }

        public Paint getPaint()
        {
            return _paint;
        }

    }
}
