/*
 * Hosts a body image with sensor markers placed on it, inside a vertical linear layout that holds
 * a relative layout with the image and a flip button at its top right. Each marker is a
 * BodySensorStaticView built from a plot model in the caller's dictionary. Markers come from the
 * public CreateBodySensorView overloads, from a drop on the image using the model chosen by
 * SetSelectedModel, or from a drag event. They are keyed by sensor Guid, so a new marker for the
 * same Guid replaces the old one. Flipping switches between the Anterior and Posterior images and
 * shows only the markers attached to the shown side. Transform events from the image push the
 * image's matrix to every marker.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Model;

namespace CynoNo.AndroidPlot.Bodymap
{
    
    /// <summary>
    /// a container for the body image to live. 
    /// 
    /// </summary>
    public class BodymapTestContainer : LinearLayout 
    {
        /// <summary>
        /// Created in InitView. Its current image ID decides which markers are visible, and its
        /// ImageMatrix is handed to every new marker.
        /// </summary>
        BodyImageView mBodymapImageView;
        Context mContext;
        Button mFlipButton;
        /// <summary>
        /// One marker per sensor Guid. The AddBodySensorImageView overloads keep this dictionary
        /// and the markers inside mBodyRelativeLayout in step, adding and removing them together.
        /// </summary>
        Dictionary<Guid, BodySensorStaticView> _BodySensorViewDictionary;

        LinearLayout mUpLinearLayout;
        RelativeLayout mBodyRelativeLayout;
        /// <summary>
        /// Model used by the drop handler. It is null until CreateBodySensorView or
        /// SetSelectedModel sets it, and while it is null, drops on the image do nothing.
        /// </summary>
        PlotModel _SelectedModel = null;
        /// <summary>
        /// Maps each muscle to a point on the bodymap. It is filled once by InitDict and read only
        /// by the MuscleEnum overload of CreateBodySensorView.
        /// </summary>
        Dictionary<MuscleEnum ,PointF> _InternalCordDict;

        /// <summary>
        /// The caller's model dictionary, kept as passed in. Every marker looks up its model here
        /// by Guid.
        /// </summary>
        Dictionary<Guid, PlotModel> mPlotModelDictionary;
        /// <summary>
        /// can subscribe for 
        /// </summary>
        public event EventHandler<BodySensorViewCreateEventArgs> SensorViewCreateEvent;
        /// <summary>
        /// Touch point of the latest drop, passed on in SensorViewCreateEvent.
        /// </summary>
        PointF _Location;
        public BodymapTestContainer(Context context, Dictionary<Guid,PlotModel> inputModelDictionary) : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;
            //init the BodySensorviewDict
            _BodySensorViewDictionary = new Dictionary<Guid, BodySensorStaticView>();
            // The muscle lookup is filled here, so the MuscleEnum overload can be used as soon as
            // the constructor returns.
            InitDict();
            InitView();

           

        }
        /// <summary>
        /// return the body image view. 
        /// </summary>
        public BodyImageView BodyImage
        {
            get { return mBodymapImageView; }
        }
        /// <summary>
        /// return the bodymap ID for the view. 
        /// </summary>
        public int BodymapID
        {
            // Returns the Id assigned to the image view in InitView.
            get { return mBodymapImageView.Id; }
        }
        /// <summary>
        /// so we can add BodySensorView from outside of bodymap
        /// </summary>
        /// <param name="id"></param>
        /// <param name="matrix"></param>
        /// <param name="location"></param>
        /// <param name="name"></param>
        /// <param name="bodymapTag"></param>
        public void CreateBodySensorView(Guid id, Matrix matrix, PointF location, string name, int bodymapTag)
        {
            // An unknown id throws before any view is touched. A known id also becomes the
            // selected model, so later drops on the image create markers for it.
            if (mPlotModelDictionary.ContainsKey(id))
            {
                _SelectedModel = mPlotModelDictionary[id];
                Matrix mat = mBodymapImageView.ImageMatrix;

                // bodymapTag is cast straight to BodySensorImageView.ImageID, so it must hold a
                // value of that enum. The marker records that value as the side it belongs to, and
                // its sensor index is 0.
                BodySensorStaticView bsiv = new BodySensorStaticView(mContext, mPlotModelDictionary[id], mat, location.X, location.Y, id, _SelectedModel.ModelName, name, 0, (BodySensorImageView.ImageID)bodymapTag, true);

                // The marker spans the whole relative layout, lying over the body image.
                RelativeLayout.LayoutParams lp =
                    new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                bsiv.LayoutParameters = lp;

                AddBodySensorImageView(bsiv);
            }
            else
            {
                throw new Exception("No Model found");
            }

            // Each marker is shown only if its attached image is the one on screen. For example,
            // adding a Posterior marker while the front is shown leaves it invisible until the
            // button flips to the back.
            foreach (BodySensorStaticView i in _BodySensorViewDictionary.Values)
            {
                if (i.AttchedImage !=  mBodymapImageView.GetCurrentImageID())
                {
                    i.Visibility = ViewStates.Invisible;
                }
                else
                {
                    i.Visibility = ViewStates.Visible;
                }
            }

        }

        /// <summary>
        /// if an enum is passed in, it will look up the internalcord dictionary for a PointF. 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="matrix"></param>
        /// <param name="me"></param>
        /// <param name="name"></param>
        /// <param name="bodymapTag"></param>
        public void CreateBodySensorView(Guid id, Matrix matrix, MuscleEnum me, string name, int bodymapTag)
        {
            // The check here is on the muscle lookup, so "No Model found" means the muscle has no
            // point. An id missing from mPlotModelDictionary instead makes the indexer throw
            // KeyNotFoundException.
            if (_InternalCordDict.ContainsKey(me))
            {
                _SelectedModel = mPlotModelDictionary[id];
                Matrix mat = mBodymapImageView.ImageMatrix;

                // The position comes from the muscle table, so Muscle7, for example, places the
                // marker at (490, 890).
                BodySensorStaticView bsiv = new BodySensorStaticView(mContext, mPlotModelDictionary[id], mat,_InternalCordDict[me].X, _InternalCordDict[me].Y,  id, _SelectedModel.ModelName, name, 0, (BodySensorImageView.ImageID)bodymapTag, true);

                RelativeLayout.LayoutParams lp =
                    new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                bsiv.LayoutParameters = lp;

                AddBodySensorImageView(bsiv);
            }
            else
            {
                throw new Exception("No Model found");
            }

            // Same visibility pass as the other overload: a marker is shown only when it is
            // attached to the side on screen.
            foreach (BodySensorStaticView i in _BodySensorViewDictionary.Values)
            {
                if (i.AttchedImage != mBodymapImageView.GetCurrentImageID())
                {
                    i.Visibility = ViewStates.Invisible;
                }
                else
                {
                    i.Visibility = ViewStates.Visible;
                }
            }


        }
       
        /// <summary>
        /// Set an existing model as the plotModel
        /// </summary>
        /// <param name="id"></param>
        public void SetSelectedModel(Guid id)
        {
            // Only selects a model and creates no marker. An unknown id throws and leaves the
            // previous selection unchanged.
            if (mPlotModelDictionary.ContainsKey(id))
            {
                _SelectedModel = mPlotModelDictionary[id];
            }
            else
            {
                throw new Exception("No Model found");
            }
        }
        /// <summary>
        /// to the view to the all the different components
        /// </summary>
        private void InitView()
        {
            // The view tree is this layout, then mUpLinearLayout, then mBodyRelativeLayout, which
            // holds the body image followed by the flip button.
            this.Orientation = Orientation.Vertical;

            mBodymapImageView = new BodyImageView(mContext);
            mBodymapImageView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            mBodymapImageView.Id = 888;
            // A drop creates a marker for the selected model, and a transform re-matrixes all
            // markers.
            mBodymapImageView.ViewDropEvent += _BodymapImageView_ViewDropEvent;
            mBodymapImageView.ViewTransformEvent += _BodymapImageView_ViewTransformEvent;

            mFlipButton = new Button(mContext);
            mFlipButton.SetBackgroundResource(Resource.Drawable.body_front);
            // A 200 by 200 button pinned to the top right corner of the relative layout.
            RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(200, 200);
            lp.AddRule(LayoutRules.AlignParentRight);
            lp.AddRule(LayoutRules.AlignParentTop);
            mFlipButton.LayoutParameters = lp;
            mFlipButton.Click += MFlipButton_Click;

            mUpLinearLayout = new LinearLayout(mContext);
            // A height of 0 with weight 1 lets this layout take all the height left in the
            // vertical parent.
            mUpLinearLayout.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, 0, 1);

            mBodyRelativeLayout = new RelativeLayout(mContext);
            mBodyRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            // The image is added first so the button draws above it. Markers added later come
            // after both children and draw on top of them.
            mBodyRelativeLayout.AddView(mBodymapImageView);
            mBodyRelativeLayout.AddView(mFlipButton);

            mUpLinearLayout.AddView(mBodyRelativeLayout);

            this.AddView(mUpLinearLayout);
        }

       
     
    

        /// <summary>
        /// Toggles the body image: Anterior becomes Posterior, and any other side becomes Anterior.
        /// The button background changes to match the new side.
        /// </summary>
        private void MFlipButton_Click(object sender, EventArgs e)
        {
            // The sender is the flip button, whose background is swapped below.
            var btn = sender as Button;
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

            // After the flip, each marker is shown only if it belongs to the newly shown side, so
            // front and back markers never appear together.
            foreach (BodySensorStaticView i in _BodySensorViewDictionary.Values)
            {
                if (i.AttchedImage != mBodymapImageView.GetCurrentImageID())
                {
                    i.Visibility = ViewStates.Invisible;
                }
                else
                {
                    i.Visibility = ViewStates.Visible;
                }
            }


        }




        /// <summary>
        /// Removes the marker for the disconnected sensor from both the layout and the dictionary.
        /// An ID with no marker throws.
        /// </summary>
        private void DragViewDisconnectEvent(object sender, OnDragViewDisconnectArgs e)
        {
            System.Console.WriteLine("Disconnect ID:{0}", e.SensorID);
            if(_BodySensorViewDictionary.ContainsKey(e.SensorID))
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
        /// Builds a marker at the dragged point, using the dragged view's sensor ID, name and
        /// index, attached to the side on screen. Its model is looked up by that sensor ID.
        /// </summary>
        private void _BodymapImageView_ViewDragEvent(object sender, OnViewDragEventArgs e)
        {
            SensorToDragView sdv = e.DraggedView as SensorToDragView;
            Matrix mat = mBodymapImageView.ImageMatrix;
            BodySensorImageView.ImageID matID = BodySensorImageView.ImageID.Anterior;
            matID = mBodymapImageView.GetCurrentImageID();
            BodySensorStaticView bsiv = new BodySensorStaticView(mContext, mPlotModelDictionary[sdv.SensorID], mat, e.DraggedPoint.X, e.DraggedPoint.Y, sdv.SensorID, sdv.SensorName,e.Name, sdv.SensorIndex, mBodymapImageView.GetCurrentImageID(), true);

            RelativeLayout.LayoutParams lp = 
                new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            bsiv.LayoutParameters = lp;

            // This overload also connects the dragged view to the bodymap before the marker is
            // stored.
            AddBodySensorImageView(sdv, bsiv);

        }

        /// <summary>
        /// Replaces any marker with the same sensor ID. The old one's animation is cleared and the
        /// view is removed before the new one is added. The key is removed before Add because
        /// Dictionary.Add throws on a duplicate key.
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
        }


        /// <summary>
        /// Same replace-or-add as the other overload. It first calls ConnectBodymap with the
        /// marker's muscle name, and it does not clear the old marker's animation.
        /// </summary>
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
        }

        /// <summary>
        /// the transform matrix is returned every few milliseconds 
        /// and it gets set to all views in the body.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _BodymapImageView_ViewTransformEvent(object sender, OnViewTransformEventArgs e)
        {
            // Hidden markers are updated too, so they already match the current zoom and pan when
            // a flip shows them again.
            foreach (BodySensorStaticView i in _BodySensorViewDictionary.Values)
            {
                i.ChangeTransformMatrix(e.TransformMatrix);
            }

        }

        /// <summary>
        /// this is fired by the bodyimageview on DragDrop. 
        /// this is so we can add a bodysensorimageview WITHOUT coming from the pagerview
        /// 
        /// so the user can add a sensor directly to the image view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _BodymapImageView_ViewDropEvent(object sender, OnViewDropEventArgs e)
        {
            // A drop does nothing until a model has been selected.
            if (_SelectedModel != null)
            {
                _Location = new PointF(e.TouchPoint.X, e.TouchPoint.Y);
                Matrix mat = mBodymapImageView.ImageMatrix;

                BodySensorStaticView bsiv = new BodySensorStaticView(mContext, mPlotModelDictionary[_SelectedModel.ID], mat, e.TouchPoint.X, e.TouchPoint.Y, _SelectedModel.ID, _SelectedModel.ModelName, e.Name, 0, mBodymapImageView.GetCurrentImageID(), true);

                RelativeLayout.LayoutParams lp =
                    new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);

                bsiv.LayoutParameters = lp;

                // Subscribers are told before the marker is added. They receive the model's
                // SensorID, while the marker itself is keyed by the model's ID.
                SensorViewCreateEvent?.Invoke(this, new BodySensorViewCreateEventArgs(string.Empty,_SelectedModel.SensorID, mat, _Location, e.Name, e.BodymapTag));


                // The marker is keyed by _SelectedModel.ID, so a second drop for the same model
                // replaces the first marker.
                AddBodySensorImageView(bsiv);
            }
            
        
        }


        /// <summary>
        /// a dictionary that will map and muscle enum to a region on 
        /// the bodymap
        /// </summary>
        private void InitDict()
        {
            // Each muscle is added once, since Add throws on a repeated key. Several muscles share
            // the point (1, 1).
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
        /// when we switch to the bodymap view, even though the view has changed size, 
        /// it doesn't actually invitate or post another draw, until something is forced. 
        /// 
        /// the "Location" we are getting is from a percenetage, and the matrix is invalidated. 
        /// 
        /// dunno how to make the view redraw after resize, without reloading the data. 
        /// so this is a way to basically reset the location we are using.
        /// 
        /// </summary>
        /// <param name="index"></param>
        public void InvalidateBodymapContainer(float index)
        {
            // Passes the same index to every marker, including markers hidden on the other side,
            // so each one can reset its location after the container is resized.
            foreach(BodySensorStaticView i in _BodySensorViewDictionary.Values)
            {
                i.InvalidateBodySensorImageView(index);
            }
        }
        
    }
}
