/*
 * Shows a body image with a flip button and displays preset, static sensor markers over it,
 * reporting clicks on those markers. Markers are created only through CreateBodySensorView. Drops
 * and drags on the body image are received and ignored. Each marker's click is re-raised as
 * BodySensorClickedEvent with this container as sender, and DeselectSensor lets the caller clear
 * one marker's selection. Image transforms go to every marker, a flip shows only the markers
 * attached to the current side, and InvalidateBodymapContainer forwards an index to all of them.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.Bodymap
{
    public class BodymapPreloadContainer : LinearLayout
    {
        /// <summary>
        /// Re-raised from each marker's own click event with the same sensor ID, name and selection
        /// state.
        /// </summary>
        public event EventHandler<ClickBodySensorEventArgs> BodySensorClickedEvent;
        public event EventHandler<BodySensorViewDeleteEventArgs> SensorViewDeleteEvent;
        public event EventHandler<BodySensorViewCreateEventArgs> SensorViewCreateEvent;
        private BodyImageView mBodymapImageView;

        private Context mContext;

        private Button mFlipButton;

        /// <summary>
        /// Current marker per sensor ID; each value is also a child of mBodyRelativeLayout, and
        /// adding under an existing key replaces the older marker.
        /// </summary>
        private Dictionary<Guid, BodySensorStaticView> _BodySensorViewDictionary;

        private LinearLayout mUpLinearLayout;

        private RelativeLayout mBodyRelativeLayout;

        private Dictionary<MuscleEnum, PointF> _InternalCordDict;
        /// <summary>
        /// The caller's model dictionary, held by reference and read on every CreateBodySensorView
        /// call.
        /// </summary>
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;

        private PointF _Location;

        private bool _IsAnimation;

        public BodyImageView BodyImage => mBodymapImageView;

        public int BodymapID => mBodymapImageView.Id;

        public BodymapPreloadContainer(Context context, Dictionary<Guid, PlotModel> inputModelDictionary, bool isAnimation)
            : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;
            _IsAnimation = isAnimation;

            _BodySensorViewDictionary = new Dictionary<Guid, BodySensorStaticView>();

            InitDict();

            InitView();
        }

        /// <summary>
        /// Builds the same hierarchy as the naming container: vertical root &gt; weighted
        /// LinearLayout &gt; RelativeLayout holding the image, then the flip button. Markers added
        /// later draw above both.
        /// </summary>
        private void InitView()
        {
            Orientation = Orientation.Vertical;
            mBodymapImageView = new BodyImageView(mContext);
            mBodymapImageView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            mBodymapImageView.Id = 888;
            mBodymapImageView.ViewDropEvent += _BodymapImageView_ViewDropEvent;
            mBodymapImageView.ViewTransformEvent += _BodymapImageView_ViewTransformEvent;

            // Drags are wired to a handler that does nothing, so dragging inside the map has no
            // effect here.
            mBodymapImageView.ViewDragEvent += _BodymapImageView_ViewDragEvent;

            mFlipButton = new Button(mContext);
            mFlipButton.SetBackgroundResource(Resource.Drawable.body_front);
            // A 200×200 pixel button pinned to the top-right corner.
            RelativeLayout.LayoutParams fliprp = new RelativeLayout.LayoutParams(200, 200);
            fliprp.AddRule(LayoutRules.AlignParentRight);
            fliprp.AddRule(LayoutRules.AlignParentTop);
            mFlipButton.LayoutParameters = fliprp;
            mFlipButton.Click += MFlipButton_Click;

            mUpLinearLayout = new LinearLayout(mContext);
            mUpLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1);

            mBodyRelativeLayout = new RelativeLayout(mContext);
            mBodyRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);


            mBodyRelativeLayout.AddView(mBodymapImageView);
            mBodyRelativeLayout.AddView(mFlipButton);

            mUpLinearLayout.AddView(mBodyRelativeLayout);
            this.AddView(mUpLinearLayout);
        }

        /// <summary>
        /// Anterior flips to posterior, and any other side flips to anterior; the button background
        /// follows. The loop then hides markers attached to the side no longer shown.
        /// </summary>
        private void MFlipButton_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (mBodymapImageView.GetCurrentImageID() == BodySensorImageView.ImageID.Anterior)
            {
                mBodymapImageView.ChangeImage(BodySensorImageView.ImageID.Posterior);
                btn.SetBackgroundResource(Resource.Drawable.body_back);
            }
            else
            {
                mBodymapImageView.ChangeImage(BodySensorImageView.ImageID.Anterior);
                btn.SetBackgroundResource(Resource.Drawable.body_front);
            }

            foreach (var bsiv in _BodySensorViewDictionary.Values)
            {
                if (bsiv.AttchedImage != mBodymapImageView.GetCurrentImageID())
                {
                    bsiv.Visibility = ViewStates.Invisible;
                }
                else
                {
                    bsiv.Visibility = ViewStates.Visible;

                }
            }
        }

        /// <summary>
        /// An id with no marker is ignored without error. Only the marker's own selection state
        /// changes, and no event is raised here.
        /// </summary>
        public void DeselectSensor(Guid id)
        {
            if (_BodySensorViewDictionary.ContainsKey(id))
            {
                _BodySensorViewDictionary[id].DeSelectSensor();
            }
        }

        private void DragViewDisconnectEvent(object sender, OnDragViewDisconnectArgs e)
        {
            System.Console.WriteLine("Disconnect ID:{0}", e.SensorID);

            if (_BodySensorViewDictionary.ContainsKey(e.SensorID))
            {

                SensorViewDeleteEvent?.Invoke(this, new BodySensorViewDeleteEventArgs(_BodySensorViewDictionary[e.SensorID].SensorName, e.SensorID));

                mBodyRelativeLayout.RemoveView(_BodySensorViewDictionary[e.SensorID]);
                _BodySensorViewDictionary.Remove(e.SensorID);

            }
            else
            {
                throw new Exception("shouldn't be here");
            }
        }

        private void _BodymapImageView_ViewDragEvent(object sender, OnViewDragEventArgs e)
        {
            //Do nothing
        }


        private void AddBodySensorImageView(SensorToDragView stdv, BodySensorStaticView bsiv)
        {
            stdv.ConnectBodymap(bsiv.MuslceName);
            if (_BodySensorViewDictionary.ContainsKey(bsiv.SensorID))
            {

                mBodyRelativeLayout.RemoveView(_BodySensorViewDictionary[bsiv.SensorID]);

                mBodyRelativeLayout.AddView(bsiv);
                _BodySensorViewDictionary.Remove(bsiv.SensorID);
                _BodySensorViewDictionary.Add(bsiv.SensorID, bsiv);
            }
            else
            {
                mBodyRelativeLayout.AddView(bsiv);
                _BodySensorViewDictionary.Add(bsiv.SensorID, bsiv);
            }


            bsiv.BodySensorClickedEvent -= Bsiv_BodySensorClickedEvent;
            bsiv.BodySensorClickedEvent += Bsiv_BodySensorClickedEvent;

        }

        /// <summary>
        /// Creates new event args instead of forwarding e, so subscribers get this container as
        /// sender while the ID, name and selection flag stay the same.
        /// </summary>
        private void Bsiv_BodySensorClickedEvent(object sender, ClickBodySensorEventArgs e)
        {
            System.Console.WriteLine("Sensor:{0},Clicked:{1}", e.Name, e.IsSelected);


            BodySensorClickedEvent?.Invoke(this, new ClickBodySensorEventArgs(e.SensorID, e.Name, e.IsSelected));
        }

        /// <summary>
        /// Applies the image's pan/zoom matrix to every marker so they stay on their body
        /// positions.
        /// </summary>
        private void _BodymapImageView_ViewTransformEvent(object sender, OnViewTransformEventArgs e)
        {
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                item.ChangeTransformMatrix(e.TransformMatrix);
            }

        }

        /// <summary>
        /// Drops are accepted but create nothing, unlike in the naming container.
        /// </summary>
        private void _BodymapImageView_ViewDropEvent(object sender, OnViewDropEventArgs e)
        {
            //Nothing to do..
        }

        /// <summary>
        /// 顯示預設bodySensorView
        /// </summary>
        /// <param name="id"></param>
        /// <param name="matrix"></param>
        /// <param name="location"></param>
        /// <param name="name"></param>
        /// <param name="bodymapTag"></param>
        public void CreateBodySensorView(Guid id, Matrix matrix, PointF location, string name, int bodymapTag)
        {
            // An unknown id is skipped silently, but the visibility pass below still runs. No
            // selection state is kept, so repeated calls only add or replace markers.
            if (mPlotModelDictionary.ContainsKey(id))
            {
                PlotModel selected = mPlotModelDictionary[id];
                Matrix imageMat = mBodymapImageView.ImageMatrix;

                // Sensor index 0; bodymapTag is cast directly to ImageID to choose the marker's
                // side, and the final argument is passed as true for every preset marker.
                var bsiv = new BodySensorStaticView(mContext, mPlotModelDictionary[id], imageMat, location.X, location.Y, id, selected.ModelName, name, 0, (BodySensorImageView.ImageID)bodymapTag, true);

                // Matching the image's full-parent size keeps marker coordinates in the same space
                // as the body image.
                RelativeLayout.LayoutParams relp_a = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                bsiv.LayoutParameters = relp_a;
                AddBodySensorImageView(bsiv);

            }
            else
            {
                //Nothing to do..
            }

            // Hides markers whose side differs from the one shown; for example, a marker tagged
            // posterior stays hidden while the anterior image is displayed.
            foreach (var bsiv in _BodySensorViewDictionary.Values)
            {
                if (bsiv.AttchedImage != mBodymapImageView.GetCurrentImageID())
                {
                    bsiv.Visibility = ViewStates.Invisible;
                }
                else
                {
                    bsiv.Visibility = ViewStates.Visible;

                }
            }
        }

        /// <summary>
        /// Add BodySensorView To BodymapContainer.
        /// </summary>
        /// <param name="bsiv">BodySensorView</param>
        private void AddBodySensorImageView(BodySensorStaticView bsiv)
        {
            // When replacing, any animation on the old marker is cleared before it is detached.
            // The dictionary entry is removed before Add because Add throws on an existing key.
            if (_BodySensorViewDictionary.ContainsKey(bsiv.SensorID))
            {
                _BodySensorViewDictionary[bsiv.SensorID].ClearAnimation();

                mBodyRelativeLayout.RemoveView(_BodySensorViewDictionary[bsiv.SensorID]);

                mBodyRelativeLayout.AddView(bsiv);
                _BodySensorViewDictionary.Remove(bsiv.SensorID);
                _BodySensorViewDictionary.Add(bsiv.SensorID, bsiv);
            }
            else
            {
                mBodyRelativeLayout.AddView(bsiv);
                _BodySensorViewDictionary.Add(bsiv.SensorID, bsiv);
            }

            // Unsubscribing first keeps the handler attached once even if the same view instance
            // is added again; on a fresh marker the removal does nothing.
            bsiv.BodySensorClickedEvent -= Bsiv_BodySensorClickedEvent;
            bsiv.BodySensorClickedEvent += Bsiv_BodySensorClickedEvent;
        }



        private void InitDict()
        {
            _InternalCordDict = new Dictionary<MuscleEnum, PointF>();
            _InternalCordDict.Add(MuscleEnum.Muscle1, new PointF(1, 1));
            _InternalCordDict.Add(MuscleEnum.Muscle2, new PointF(2, 2));
            _InternalCordDict.Add(MuscleEnum.Muscle3, new PointF(3, 3));
            _InternalCordDict.Add(MuscleEnum.Muscle4, new PointF(1, 1));
            _InternalCordDict.Add(MuscleEnum.Muscle5, new PointF(1, 1));
            _InternalCordDict.Add(MuscleEnum.Muscle6, new PointF(1, 1));
            _InternalCordDict.Add(MuscleEnum.Muscle7, new PointF(490, 890));
            _InternalCordDict.Add(MuscleEnum.Muscle8, new PointF(1, 1));
            _InternalCordDict.Add(MuscleEnum.Muscle9, new PointF(1, 1));
            _InternalCordDict.Add(MuscleEnum.Muscle10, new PointF(350, 1200));
        }

        /// <summary>
        /// Passes the same index to every marker so all of them redraw for one position.
        /// </summary>
        public void InvalidateBodymapContainer(float index)
        {
            foreach (var bsiv in _BodySensorViewDictionary.Values)
            {
                bsiv.InvalidateBodySensorImageView(index);
            }
        }
    }
}
