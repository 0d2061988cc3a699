/*
 * Builds a vertical layout with the body image on top and a horizontal strip of sensor buttons
 * below, and attaches a sensor to the body either by selecting a strip button and tapping the
 * image or by dragging a button onto the image. Each attachment creates a BodySensorImageView that
 * overlays the image in a relative layout, keyed by sensor Guid so each sensor has at most one,
 * and placing again replaces it. Zoom and pan transforms, front/back flips and redraw requests
 * reach every placed view through that dictionary. Nothing is raised to the parent, which can set
 * the background color and call InvalidateBodymapContainer.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CynoNo.AndroidPlot.Model;

using System.Collections.Generic;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Bodymap;

namespace CynoNo.AndroidPlot.Bodymap
{
    /// <summary>
    ///<para>
    ///Constructor:Initialize the containre with context and InitView, add event handler.</para>
    ///<para>
    ///Shows the body muscle map and the sensor strip, users select a sensor and drop or drag it
    ///onto the body image to attach it to a muscle.</para>
    /// </summary>    
    public class BodymapContainer : LinearLayout
    {
        #region UI control
        /// <summary>
        /// Raises the drop, drag and transform events handled below; its ImageMatrix at placement
        /// time is the matrix given to each new sensor view.
        /// </summary>
        BodyImageView mBodymapImageView;

        Context mContext;

        LinearLayout mUpLinearLayout;
        /// <summary>
        /// Holds the image, the flip button and all placed sensor views as overlapping children.
        /// </summary>
        RelativeLayout mBodyRelativeLayout;
        LinearLayout mSensorLinearlayout;
        HorizontalScrollView mScrollView;

        Button mFlipButton;
        #endregion

        /// <summary>
        /// Placed views keyed by sensor Guid, added and removed together with the matching child of
        /// mBodyRelativeLayout.
        /// </summary>
        Dictionary<Guid, BodySensorImageView> _BodySensorViewDictionary;
        Dictionary<Guid, SensorToDragView> _SensorToDragViewDictionary;

        /// <summary>
        /// Stored by reference; each placement indexes it by sensor Guid, so a missing Guid throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<Guid, PlotModel> mPlotModelDictionary;
        
        /// <summary>
        /// The one selected strip button; taps on the image attach this sensor, and null means taps
        /// are ignored.
        /// </summary>
        SensorToDragView _CurrentSensorToDragView = null;

        public BodymapContainer(Context context,Dictionary<Guid,PlotModel> inputModelDictionary) : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;
            
            // Both dictionaries must exist before InitView, which fills
            // _SensorToDragViewDictionary.
            _BodySensorViewDictionary = new Dictionary<Guid, BodySensorImageView>();
            _SensorToDragViewDictionary = new Dictionary<Guid, SensorToDragView>();
            InitView();
        }

        public void SetbackgroundColor(Color color)
        {
            this.SetBackgroundColor(color);
        }

        /// <summary>
        /// Initialize the view, fill the bodyrelativeLayout
        /// </summary>
        private void InitView()
        {
            Orientation = Orientation.Vertical;
            // Default background; SetbackgroundColor can replace it later.
            this.SetBackgroundColor(new Color(205, 197, 191));

            //Body Part
            mBodymapImageView = new BodyImageView(mContext);
            mBodymapImageView.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            mBodymapImageView.Id = 888;
            mBodymapImageView.ViewDropEvent += _BodymapImageView_ViewDropEvent;
            mBodymapImageView.ViewTransformEvent += _BodymapImageView_ViewTransformEvent;
            mBodymapImageView.ViewDragEvent += _BodymapImageView_ViewDragEvent;

            //FlipButton
            mFlipButton = new Button(mContext);
            mFlipButton.SetBackgroundResource(Resource.Drawable.body_front);

            // A 200 by 200 pixel button pinned top-right, added after the image so it draws over
            // it.
            RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(200, 200);
            lp.AddRule(LayoutRules.AlignParentRight);
            lp.AddRule(LayoutRules.AlignParentTop);
            mFlipButton.LayoutParameters = lp;
            mFlipButton.Click += MFlipButton_Click;

            //Layout
            mUpLinearLayout = new LinearLayout(mContext);
            // Height 0 with weight 1 gives the upper area all height left after the 250-pixel
            // strip.
            mUpLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent,0,1);

            mBodyRelativeLayout = new RelativeLayout(mContext);
            mBodyRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            mScrollView = new HorizontalScrollView(mContext);
            mScrollView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(LayoutParams.MatchParent, 250);
            mScrollView.SetBackgroundColor(Color.Ivory);
                        
            mSensorLinearlayout = new LinearLayout(mContext);
            mSensorLinearlayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            mSensorLinearlayout.Orientation = Orientation.Horizontal;
            // 200 pixels of side padding so the end buttons can be scrolled away from the edges.
            mSensorLinearlayout.SetPadding(200, 0, 200, 0);

            //Collection SensorView Part
            if (mPlotModelDictionary == null || mPlotModelDictionary.Count==0)
            {
            }
            else
            {
                // One-based counter in dictionary order: the first model gets name "Avanti1" and
                // index 1.
                int indexInt = 0;
                foreach (var item in mPlotModelDictionary)
                {
                    indexInt++;
                    SensorToDragView sensorToDragView = new SensorToDragView(mContext, item.Key, item.Value,"Avanti"+indexInt,indexInt);
                    
                    sensorToDragView.Click += SensorToDragView_Click;
                    sensorToDragView.DragViewDisconnectEvent += DragViewDisconnectEvent;
                    mSensorLinearlayout.AddView(sensorToDragView);
                    _SensorToDragViewDictionary.Add(sensorToDragView.SensorID, sensorToDragView);
                }
            }
            
            //Add all components
            mBodyRelativeLayout.AddView(mBodymapImageView);
            mBodyRelativeLayout.AddView(mFlipButton);
            
            mUpLinearLayout.AddView(mBodyRelativeLayout);
            mScrollView.AddView(mSensorLinearlayout);
            // Upper area first, so it sits above the strip.
            this.AddView(mUpLinearLayout);
            this.AddView(mScrollView);
        }

        /// <summary>
        /// Switches between anterior and posterior, swaps the button picture, then shows only
        /// placed views attached to the side now shown; Invisible keeps hidden views laid out for
        /// the next flip.
        /// </summary>
        private void MFlipButton_Click(object sender, EventArgs e)
        {
            Button _Button = sender as Button;
            if (mBodymapImageView.GetCurrentImageID() == BodySensorImageView.ImageID.Anterior)
            {
                mBodymapImageView.ChangeImage(BodySensorImageView.ImageID.Posterior);
                _Button.SetBackgroundResource(Resource.Drawable.body_back);
            }
            else
            {
                mBodymapImageView.ChangeImage(BodySensorImageView.ImageID.Anterior);
                _Button.SetBackgroundResource(Resource.Drawable.body_front);
            }

            foreach (var item in _BodySensorViewDictionary.Values)
            {
                if (item.AttchedImage != mBodymapImageView.GetCurrentImageID() )
                {
                    item.Visibility = ViewStates.Invisible;
                }
                else
                {
                    item.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Removes the placed view when its strip button disconnects; a Guid with no placed view
        /// throws.
        /// </summary>
        private void DragViewDisconnectEvent(object sender, OnDragViewDisconnectArgs e)
        {
            Console.WriteLine("Disconnect ID:{0}", e.SensorID);
            if (_BodySensorViewDictionary.ContainsKey(e.SensorID))
            {
                mBodyRelativeLayout.RemoveView(_BodySensorViewDictionary[e.SensorID]);
                _BodySensorViewDictionary.Remove(e.SensorID);
            }
            else
            {
                throw new Exception("shouldn't be here");
            }

        }

        /// <summary>
        /// Selection toggle: with nothing selected the tapped button is selected, tapping it again
        /// clears it, and tapping another moves the selection.
        /// </summary>
        private void SensorToDragView_Click(object sender, EventArgs e)
        {
            SensorToDragView selectedView = sender as SensorToDragView;
            Console.WriteLine("Clicked Sensor ID:{0}", selectedView.SensorID.ToString());

            if (_CurrentSensorToDragView == null)
            {
                selectedView.SelectDragView(true); 
                _CurrentSensorToDragView = selectedView;
            }
            else
            {
                if (_CurrentSensorToDragView==selectedView)
                {
                    selectedView.SelectDragView(false);
                    _CurrentSensorToDragView = null;
                }
                else
                {
                    _CurrentSensorToDragView.SelectDragView(false);
                    selectedView.SelectDragView(true);
                    _CurrentSensorToDragView = selectedView;
                }
            }
        }

        /// <summary>
        /// fires on drag from touch listener
        /// </summary>
        private void _BodymapImageView_ViewDragEvent(object sender, OnViewDragEventArgs e)
        {
            // The drag path ignores the current selection; the dragged button supplies the Guid,
            // name and index.
            SensorToDragView _DragView = e.DraggedView as SensorToDragView;
            Console.WriteLine("drag view ID:{0}", _DragView.SensorID);
            Console.WriteLine("View Drop Detect ID:{0}, Point X:{1},Y:{2}", e.Name, e.DraggedPoint.X, e.DraggedPoint.Y);
            Matrix tempMatrix = mBodymapImageView.ImageMatrix;
            BodySensorImageView.ImageID tempMuslceName = BodySensorImageView.ImageID.Anterior;

            tempMuslceName = mBodymapImageView.GetCurrentImageID();

            // Uses the current image matrix so the view lines up with the present zoom and pan; a
            // Guid missing from the model dictionary throws here.
            BodySensorImageView tempSensorView = new BodySensorImageView(mContext, mPlotModelDictionary[_DragView.SensorID], tempMatrix, e.DraggedPoint.X, e.DraggedPoint.Y, _DragView.SensorID, _DragView.SensorName, e.Name, _DragView.SensorIndex, mBodymapImageView.GetCurrentImageID());

            tempSensorView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            AddBodySensorImageView(_DragView, tempSensorView);
        }

        /// <summary>
        /// Implementation of adding sensorview
        /// </summary>
        /// <param name="stdv"></param>
        /// <param name="bsiv"></param>
        private void AddBodySensorImageView(SensorToDragView stdv, BodySensorImageView bsiv)
        {
            // Records the muscle on the strip button, then adds the view or swaps it in for the
            // sensor's existing one.
            stdv.ConnectBodymap(bsiv.MuslceName);
            if (_BodySensorViewDictionary.ContainsKey(bsiv.SensorID))
            {
                // Old view out of the layout before the new one goes in; Remove precedes Add
                // because Dictionary.Add throws on an existing key.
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
        }

        /// <summary>
        /// Fire on image transform from touch listener
        /// </summary>
        private void _BodymapImageView_ViewTransformEvent(object sender, OnViewTransformEventArgs e)
        {
            // Every placed view gets the same matrix, so sensors follow the image's zoom and pan.
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                item.ChangeTransformMatrix(e.TransformMatrix);
            }            
        }

        private void _BodymapImageView_ViewDropEvent(object sender, OnViewDropEventArgs e)
        {
            // Taps do nothing without a selected button; the selection is kept, so a later tap
            // moves the same sensor and replaces its view.
            if (_CurrentSensorToDragView != null)
            {
                Console.WriteLine("View Drop Detect ID:{0}, Point X:{1},Y:{2}", e.Name, e.TouchPoint.X, e.TouchPoint.Y);
                Matrix tempMatrix = mBodymapImageView.ImageMatrix;
                BodySensorImageView tempSensorView = new BodySensorImageView(mContext, mPlotModelDictionary[_CurrentSensorToDragView.SensorID], tempMatrix, e.TouchPoint.X, e.TouchPoint.Y, _CurrentSensorToDragView.SensorID, _CurrentSensorToDragView.SensorName, e.Name, _CurrentSensorToDragView.SensorIndex,mBodymapImageView.GetCurrentImageID());
                tempSensorView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

                AddBodySensorImageView(_CurrentSensorToDragView, tempSensorView);
            }
        }

        /// <summary>
        /// Passes the same index to each placed view to redraw; with none placed nothing happens.
        /// </summary>
        public void InvalidateBodymapContainer(float index)
        {
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                item.InvalidateBodySensorImageView(index);
            }
        }
    }
}
