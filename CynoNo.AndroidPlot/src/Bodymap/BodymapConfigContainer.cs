/*
 * Builds a vertical layout with the body image on top and a horizontal strip of sensor buttons
 * below, and places a sensor on the body either by selecting a strip button and tapping the image
 * or by dragging a button onto the image. Each placement creates a BodySensorStaticView that
 * overlays the image inside a relative layout and is keyed by sensor Guid, so each sensor has at
 * most one placed view and placing it again replaces the old one. Image transforms, front/back
 * flips and redraw requests reach every placed view through that dictionary. Placements, removals
 * and clicks are raised to the parent, and CreateBodySensorView rebuilds a placement from values
 * the parent kept.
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
    ///Constructor:Initialize the container with context and InitView, add event handler.</para>
    ///<para>
    ///Properties:class property</para>
    ///<para>
    ///BodyImage : return BodyImage object</para>
    ///<para>
    ///BodymapID : return the id of the BodyImage object</para>
    /// </summary>    
    public class BodymapConfigContainer : LinearLayout
    {
        /// <summary>
        /// Re-raised from a placed sensor view's click, with this container as the sender instead
        /// of the sensor view.
        /// </summary>
        public event EventHandler<ClickBodySensorEventArgs> BodySensorClickedEvent;        
        /// <summary>
        /// Raised before the placed view is removed, so the name in the arguments is still read
        /// from the live view.
        /// </summary>
        public event EventHandler<BodySensorViewDeleteEventArgs> SensorViewDeleteEvent;
        /// <summary>
        /// Raised for each tap or drag placement with the image matrix and touch point, so the
        /// parent can later pass them back to CreateBodySensorView; CreateBodySensorView itself
        /// does not raise it.
        /// </summary>
        public event EventHandler<BodySensorViewCreateEventArgs> SensorViewCreateEvent;
        #region UI control
        /// <summary>
        /// Raises the drop, drag and transform events this class handles; its ImageMatrix at
        /// placement time is the matrix given to each new sensor view.
        /// </summary>
        BodyImageView mBodymapImageView;

        Context mContext;

        LinearLayout mUpLinearLayout;
        /// <summary>
        /// Holds the body image, the flip button and every placed sensor view as overlapping
        /// children; placed views are sized to match it, so they cover the whole image area.
        /// </summary>
        RelativeLayout mBodyRelativeLayout;
        LinearLayout mSensorLinearlayout;
        HorizontalScrollView mScrollView;

        Button mFlipButton;
        #endregion

        /// <summary>
        /// Placed views keyed by sensor Guid; entries are added and removed together with the
        /// matching child of mBodyRelativeLayout, so the two stay in step.
        /// </summary>
        Dictionary<Guid, BodySensorStaticView> _BodySensorViewDictionary;
        /// <summary>
        /// Strip buttons keyed by their SensorID, filled once in InitView.
        /// </summary>
        Dictionary<Guid, SensorToDragView> _SensorToDragViewDictionary;
        /// <summary>
        /// Muscle-to-point table filled by InitDict.
        /// </summary>
        Dictionary<MuscleEnum, PointF> _InternalCordDict;
        /// <summary>
        /// Current selected sensorview will hold this variable
        /// </summary>
        SensorToDragView _CurrentSensorToDragView = null;
        /// <summary>
        /// The caller's dictionary is stored by reference; every placement looks up the model by
        /// sensor Guid, so a Guid missing here makes the indexer throw KeyNotFoundException.
        /// </summary>
        Dictionary<Guid, PlotModel> mPlotModelDictionary;
        //Informational            
        PointF _Location;
        //Controlled by parent view
        bool _IsAnimation;

        public BodyImageView BodyImage
        {
            get { return mBodymapImageView; }
        }

        public int BodymapID
        {
            // Returns the Id assigned to the image in InitView.
            get { return mBodymapImageView.Id; }
        }

        /// <summary>
        /// -----Controlled by parent view-----
        /// </summary>
        public BodymapConfigContainer(Context context,Dictionary<Guid,PlotModel> inputModelDictionary,bool isAnimation) : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;
            _IsAnimation = isAnimation;

            // Both dictionaries must exist before InitView runs, because InitView adds every strip
            // button to _SensorToDragViewDictionary.
            _BodySensorViewDictionary = new Dictionary<Guid, BodySensorStaticView>();
            _SensorToDragViewDictionary = new Dictionary<Guid, SensorToDragView>();

            InitDict();
            InitView();
        }

        /// <summary>
        /// Initialize the view, fill the bodyrelativeLayout
        /// </summary>
        private void InitView()
        {
            // Stacks the upper body area above the sensor strip.
            Orientation = Orientation.Vertical;

            //Body Part
            mBodymapImageView = new BodyImageView(mContext);            
            mBodymapImageView.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            mBodymapImageView.Id = 888;
            // Tapping, dragging a strip button and zooming or panning on the image all arrive
            // through these three handlers.
            mBodymapImageView.ViewDropEvent += _BodymapImageView_ViewDropEvent;
            mBodymapImageView.ViewTransformEvent += _BodymapImageView_ViewTransformEvent;
            mBodymapImageView.ViewDragEvent += _BodymapImageView_ViewDragEvent;            

            //FlipButton
            mFlipButton = new Button(mContext);
            mFlipButton.SetBackgroundResource(Resource.Drawable.body_front);
            // A 200 by 200 pixel button pinned to the top-right corner; it is added after the
            // image, so it draws over it.
            RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(200, 200);
            lp.AddRule(LayoutRules.AlignParentRight);
            lp.AddRule(LayoutRules.AlignParentTop);
            mFlipButton.LayoutParameters = lp;
            mFlipButton.Click += MFlipButton_Click;

            //Layout
            mUpLinearLayout = new LinearLayout(mContext);                       
            // Height 0 with weight 1 lets the upper area take all height left over after the
            // fixed-height strip.
            mUpLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent,0,1);

            mBodyRelativeLayout = new RelativeLayout(mContext);            
            mBodyRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            
            mScrollView = new HorizontalScrollView(mContext);            
            // The strip has a fixed height of 250 pixels and scrolls sideways when the buttons are
            // wider than the screen.
            mScrollView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(LayoutParams.MatchParent, 250);
            mScrollView.SetBackgroundColor(Color.Ivory);
                        
            mSensorLinearlayout = new LinearLayout(mContext);            
            mSensorLinearlayout.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            mSensorLinearlayout.Orientation = Orientation.Horizontal;
            // 200 pixels of padding on the left and right so the first and last buttons can be
            // scrolled away from the edges.
            mSensorLinearlayout.SetPadding(200, 0, 200, 0);
            
            //Collection SensorView Part
            if (mPlotModelDictionary == null || mPlotModelDictionary.Count==0)
            {
                
            }
            else
            { 
                // One-based counter following the dictionary's enumeration order: the first model
                // gets name "Avanti1" and index 1, the second "Avanti2" and index 2.
                int indexInt = 0;
                foreach (var item in mPlotModelDictionary)
                {
                    indexInt++;
                    SensorToDragView sensorToDragView = new SensorToDragView(mContext, item.Key, item.Value,"Avanti"+indexInt,indexInt);                        
                    sensorToDragView.Click += SensorToDragView_Click;
                    // The button raises this when it is disconnected, which removes its placed
                    // view.
                    sensorToDragView.DragViewDisconnectEvent += DragViewDisconnectEvent;
                    mSensorLinearlayout.AddView(sensorToDragView);
                    _SensorToDragViewDictionary.Add(sensorToDragView.SensorID, sensorToDragView);
                }
            }             

            //Add all components
            mBodyRelativeLayout.AddView(mBodymapImageView);
            // Added after the image so the button stays on top in drawing order.
            mBodyRelativeLayout.AddView(mFlipButton);
            
            mUpLinearLayout.AddView(mBodyRelativeLayout);
            mScrollView.AddView(mSensorLinearlayout);
            // The upper area is added first, so it sits above the strip.
            this.AddView(mUpLinearLayout);
            this.AddView(mScrollView);
        }

        /// <summary>
        /// Toggles between anterior and posterior; any current image other than Anterior switches
        /// to Anterior, and the button picture follows the image shown.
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

            // Only placed views attached to the shown side stay visible; Invisible keeps the
            // others laid out, so they reappear in place on the next flip.
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                if (item.AttchedImage== mBodymapImageView.GetCurrentImageID() )
                {
                    item.Visibility = ViewStates.Visible;
                }
                else
                {
                    item.Visibility = ViewStates.Invisible;
                }
            }
        }
        /// <summary>
        /// Ignores Guids with no placed view.
        /// </summary>
        public void DeselectSensor(Guid id)
        {
            if (_BodySensorViewDictionary.ContainsKey(id))
            {
                _BodySensorViewDictionary[id].DeSelectSensor();
            }
        }
            
        /// <summary>
        /// Removes the placed view for a disconnected strip button; the delete event fires first so
        /// handlers can still read the sensor name, then the view leaves the layout and the
        /// dictionary.
        /// </summary>
        private void DragViewDisconnectEvent(object sender, OnDragViewDisconnectArgs e)
        {
            Console.WriteLine("Disconnect ID:{0}", e.SensorID);
            if (_BodySensorViewDictionary.ContainsKey(e.SensorID))
            {
                SensorViewDeleteEvent?.Invoke(this, new BodySensorViewDeleteEventArgs(_BodySensorViewDictionary[e.SensorID].SensorName, e.SensorID));

                mBodyRelativeLayout.RemoveView(_BodySensorViewDictionary[e.SensorID]);
                _BodySensorViewDictionary.Remove(e.SensorID);
            }
            else
            {
                // A disconnect for a sensor with no placed view throws.
                throw new Exception("shouldn't be here");
            }

        }

        /// <summary>
        /// Fire when click on draglinearlayout view
        /// </summary>
        private void SensorToDragView_Click(object sender, EventArgs e)
        {
            SensorToDragView selectedView = sender as SensorToDragView;
            if (_CurrentSensorToDragView == null)
            {
                selectedView.SelectDragView(true);
                _CurrentSensorToDragView = selectedView;
            }
            else
            {
                if (_CurrentSensorToDragView == selectedView)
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
            // The drag path does not use or change the current selection; the dragged strip button
            // supplies the sensor Guid, name and index.
            SensorToDragView _DragView = e.DraggedView as SensorToDragView;
            // The current image transform, so the new view lines up with the present zoom and pan.
            Matrix tempMatrix = mBodymapImageView.ImageMatrix;
            BodySensorImageView.ImageID tempMuslceName = BodySensorImageView.ImageID.Anterior;

            tempMuslceName = mBodymapImageView.GetCurrentImageID();            

            // The model is looked up by the dragged sensor's Guid; a Guid not in
            // mPlotModelDictionary throws here.
            BodySensorStaticView tempSensorView = new BodySensorStaticView(mContext, mPlotModelDictionary[_DragView.SensorID], tempMatrix, e.DraggedPoint.X, e.DraggedPoint.Y, _DragView.SensorID, _DragView.SensorName, e.Name, _DragView.SensorIndex, mBodymapImageView.GetCurrentImageID(), _IsAnimation);            
            tempSensorView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            // The create event fires before the view is added to the layout, with an empty name.
            SensorViewCreateEvent?.Invoke(this, new BodySensorViewCreateEventArgs(string.Empty, _DragView.SensorID, tempMatrix, e.DraggedPoint, e.Name, e.BodymapTag));
                       
            AddBodySensorImageView(_DragView, tempSensorView);
        }

        #region Add BodySensorView Function Set
        /// <summary>
        /// Implementation of adding sensorview
        /// </summary>
        /// <param name="stdv"></param>
        /// <param name="bsiv"></param>
        private void AddBodySensorImageView(SensorToDragView stdv, BodySensorStaticView bsiv)
        {
            // Tells the strip button which muscle the sensor is on, then adds the view or swaps it
            // in for the sensor's existing view.
            stdv.ConnectBodymap(bsiv.MuslceName);
            if (_BodySensorViewDictionary.ContainsKey(bsiv.SensorID))
            {
                // The old view leaves the layout before the new one joins; Remove comes before Add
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

            // Removing before adding keeps exactly one subscription even if the same view passes
            // through here twice.
            bsiv.BodySensorClickedEvent -= Bsiv_BodySensorClickedEvent;
            bsiv.BodySensorClickedEvent += Bsiv_BodySensorClickedEvent;
        }

        private void Bsiv_BodySensorClickedEvent(object sender, ClickBodySensorEventArgs e)
        {
            Console.WriteLine("Sensor:{0},Clicked:{1}", e.Name, e.IsSelected);
            BodySensorClickedEvent?.Invoke(this, new ClickBodySensorEventArgs(e.SensorID, e.Name, e.IsSelected));
        }

        #endregion

        /// <summary>
        /// Fire on image transform from touch listener
        /// </summary>
        private void _BodymapImageView_ViewTransformEvent(object sender, OnViewTransformEventArgs e)
        {
            // Every placed view gets the same transform matrix, so placed sensors move and scale
            // with the image.
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                item.ChangeTransformMatrix(e.TransformMatrix);
            }
        }

        private void _BodymapImageView_ViewDropEvent(object sender, OnViewDropEventArgs e)
        {
            // A tap does nothing unless a strip button is selected; the selection is kept
            // afterwards, so another tap moves the same sensor and replaces its view.
            if (_CurrentSensorToDragView != null)
            {
                // Saved so the create event can report the location.
                _Location = new PointF(e.TouchPoint.X, e.TouchPoint.Y);
                // Current image transform, so the new view matches the present zoom and pan.
                Matrix tempMatrix = mBodymapImageView.ImageMatrix;
                BodySensorStaticView tempSensorView = new BodySensorStaticView(mContext, mPlotModelDictionary[_CurrentSensorToDragView.SensorID], tempMatrix, e.TouchPoint.X, e.TouchPoint.Y, _CurrentSensorToDragView.SensorID, _CurrentSensorToDragView.SensorName, e.Name, 0,mBodymapImageView.GetCurrentImageID(), _IsAnimation);                
                tempSensorView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

                // Raised before the view is added, with the touch point saved in _Location.
                SensorViewCreateEvent?.Invoke(this, new BodySensorViewCreateEventArgs(string.Empty, _CurrentSensorToDragView.SensorID, tempMatrix, _Location, e.Name, e.BodymapTag));

                AddBodySensorImageView(_CurrentSensorToDragView, tempSensorView);
            }
        }
            
        /// <summary>
        /// Rebuilds a placement without a strip button and without raising SensorViewCreateEvent;
        /// bodymapTag is cast to ImageID to pick the body side, and animation is always on.
        /// </summary>
        public void CreateBodySensorView(Guid id, Matrix matrix, PointF location, string name, int bodymapTag)
        {
            if (mPlotModelDictionary.ContainsKey(id))
            {
                PlotModel tmepModel = mPlotModelDictionary[id];
                // The view uses the image's current ImageMatrix.
                Matrix tempMatrix = mBodymapImageView.ImageMatrix;
                BodySensorStaticView tempSensorView = new BodySensorStaticView(mContext, mPlotModelDictionary[id], tempMatrix, location.X, location.Y, id, tmepModel.ModelName, name, 0,(BodySensorImageView.ImageID)bodymapTag,true);
                tempSensorView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                AddBodySensorImageView(tempSensorView);
            }
            else
            {
                // A Guid missing from the model dictionary throws before anything is added.
                throw new Exception("No Model found");
            }

            // Same visibility rule as the flip, so a view rebuilt for the side not shown starts
            // hidden.
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                if (item.AttchedImage == mBodymapImageView.GetCurrentImageID())
                {
                    item.Visibility = ViewStates.Visible;
                }
                else
                {
                    item.Visibility = ViewStates.Invisible;
                }
            }
        }

        /// <summary>
        /// Same add-or-replace steps as the overload with a strip button, but also clears any
        /// running animation on the old view before removing it.
        /// </summary>
        private void AddBodySensorImageView(BodySensorStaticView bsiv)
        {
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
            bsiv.BodySensorClickedEvent -= Bsiv_BodySensorClickedEvent;
            bsiv.BodySensorClickedEvent += Bsiv_BodySensorClickedEvent;
        }

        /// <summary>
        /// One fixed point per listed muscle; Dictionary.Add throws if a muscle were listed twice.
        /// </summary>
        void InitDict()
        {
            _InternalCordDict = new Dictionary<MuscleEnum, PointF>();
            _InternalCordDict.Add(MuscleEnum.Muscle1, new PointF(1,1));
            _InternalCordDict.Add(MuscleEnum.Muscle2, new PointF(2,2));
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
        /// Passes the same index to each placed view to redraw; with no placed views nothing
        /// happens.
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
