/*
 * Shows a body image with a flip button in a vertical layout and stacks one sensor overlay view
 * per sensor ID on top of it. Overlays come from two paths. CreateBodySensorView places one for a
 * given model at a given point. A drop on the body image places one for the model chosen earlier
 * through SetSelectedModel or CreateBodySensorView, and also raises SensorViewCreateEvent.
 * Overlays live in a dictionary keyed by their SensorID, so placing a sensor again replaces its
 * previous view. Pan/zoom transforms of the image are forwarded to every overlay, and flipping
 * between front and back shows only the overlays attached to the current side.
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
    public class BodymapNamingContainer : LinearLayout
    {
        /// <summary>
        /// Raised from a drop with an empty string, the selected model's SensorID, the image
        /// matrix, the touch point, the drop name and the bodymap tag; CreateBodySensorView does
        /// not raise it.
        /// </summary>
        public event EventHandler<BodySensorViewCreateEventArgs> SensorViewCreateEvent;

        private BodyImageView mBodymapImageView;

        private Context mContext;

        private Button mFlipButton;

        /// <summary>
        /// Each value is also a child of mBodyRelativeLayout; adding under an existing key first
        /// detaches the older child, so at most one overlay per sensor is on screen.
        /// </summary>
        private Dictionary<Guid, BodySensorImageView> _BodySensorViewDictionary;

        private LinearLayout mUpLinearLayout;

        private RelativeLayout mBodyRelativeLayout;

        /// <summary>
        /// The caller's dictionary instance is kept by reference, so models the caller adds later
        /// can be found by later lookups.
        /// </summary>
        private Dictionary<Guid, PlotModel> mPlotModelDictionary;

        /// <summary>
        /// Touch point of the latest accepted drop, passed on in SensorViewCreateEvent.
        /// </summary>
        private PointF _Location;

        public BodyImageView BodyImage => mBodymapImageView;

        public int BodymapID => mBodymapImageView.Id;

        /// <summary>
        /// Model used for drops; stays null until SetSelectedModel or CreateBodySensorView
        /// succeeds, and while null a drop is ignored.
        /// </summary>
        private PlotModel _SelectedModel = null;

        public BodymapNamingContainer(Context context, Dictionary<Guid, PlotModel> inputModelDictionary)
            : base(context)
        {
            mContext = context;
            mPlotModelDictionary = inputModelDictionary;

            _BodySensorViewDictionary = new Dictionary<Guid, BodySensorImageView>();

            InitView();
        }

        /// <summary>
        /// Throws before changing anything when id has no model. On success the model becomes the
        /// selected one for later drops, and the overlay is built from the body image's current
        /// ImageMatrix. bodymapTag is cast straight to ImageID to pick the side the overlay belongs
        /// to.
        /// </summary>
        public void CreateBodySensorView(Guid id, Matrix matrix, PointF location, string name, int bodymapTag)
        {
            if (mPlotModelDictionary.ContainsKey(id))
            {
                _SelectedModel = mPlotModelDictionary[id];
                Matrix imageMat = mBodymapImageView.ImageMatrix;
                var bsiv = new BodySensorImageView(mContext, mPlotModelDictionary[id], imageMat, location.X, location.Y, id, _SelectedModel.ModelName, name, 0, (BodySensorImageView.ImageID)bodymapTag);

                // The overlay fills the whole relative layout, the same area as the body image, so
                // both share one coordinate space.
                RelativeLayout.LayoutParams relp_a = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                bsiv.LayoutParameters = relp_a;
                AddBodySensorImageView(bsiv);
            }
            else
            {
                throw new Exception("No Model found");
            }

            // Re-applies side visibility to all overlays. For example, an overlay created for the
            // posterior side while the anterior image is shown is added hidden and appears only
            // after a flip.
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
        /// Changes which model the next drop uses; throws for an unknown id and then leaves the
        /// previous selection in place.
        /// </summary>
        public void SetSelectedModel(Guid id)
        {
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
        /// Builds this (vertical) &gt; mUpLinearLayout &gt; mBodyRelativeLayout &gt; image, then
        /// button. Because the button is added after the image it draws above it, and overlays
        /// added later draw above both.
        /// </summary>
        private void InitView()
        {
            Orientation = Orientation.Vertical;
            mBodymapImageView = new BodyImageView(mContext);
            mBodymapImageView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Fixed view Id, exposed through BodymapID.
            mBodymapImageView.Id = 888;
            mBodymapImageView.ViewDropEvent += _BodymapImageView_ViewDropEvent;
            mBodymapImageView.ViewTransformEvent += _BodymapImageView_ViewTransformEvent;

            mFlipButton = new Button(mContext);
            mFlipButton.SetBackgroundResource(Resource.Drawable.body_front);
            // A 200×200 pixel button pinned to the top-right corner over the image.
            RelativeLayout.LayoutParams fliprp = new RelativeLayout.LayoutParams(200, 200);
            fliprp.AddRule(LayoutRules.AlignParentRight);
            fliprp.AddRule(LayoutRules.AlignParentTop);
            mFlipButton.LayoutParameters = fliprp;
            mFlipButton.Click += MFlipButton_Click;

            mUpLinearLayout = new LinearLayout(mContext);
            // Height 0 with weight 1 makes this layout take all vertical space left in the parent.
            mUpLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1);

            mBodyRelativeLayout = new RelativeLayout(mContext);
            mBodyRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            
            mBodyRelativeLayout.AddView(mBodymapImageView);
            mBodyRelativeLayout.AddView(mFlipButton);

            mUpLinearLayout.AddView(mBodyRelativeLayout);
            this.AddView(mUpLinearLayout);
        }

        /// <summary>
        /// Toggles the side: anterior goes to posterior, and any other side goes to anterior. The
        /// button background is set to match the side now shown, and overlays are then shown or
        /// hidden against the new side.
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

        private void DragViewDisconnectEvent(object sender, OnDragViewDisconnectArgs e)
        {
            System.Console.WriteLine("Disconnect ID:{0}", e.SensorID);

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

        private void _BodymapImageView_ViewDragEvent(object sender, OnViewDragEventArgs e)
        {
            //bodymap內拖曳
            SensorToDragView stdv = e.DraggedView as SensorToDragView;
            Matrix imageMat = mBodymapImageView.ImageMatrix;

            BodySensorImageView.ImageID prevImageID = BodySensorImageView.ImageID.Anterior;
            prevImageID = mBodymapImageView.GetCurrentImageID();

            var bsiv = new BodySensorImageView(mContext, mPlotModelDictionary[stdv.SensorID], imageMat, e.DraggedPoint.X, e.DraggedPoint.Y, stdv.SensorID, stdv.SensorName, e.Name, stdv.SensorIndex, mBodymapImageView.GetCurrentImageID());

            RelativeLayout.LayoutParams relp_a = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            bsiv.LayoutParameters = relp_a;

            AddBodySensorImageView(stdv, bsiv);
        }

        /// <summary>
        /// When the sensor already has an overlay, the old view is removed from the layout before
        /// the new one is added. The dictionary entry is removed before Add because Dictionary.Add
        /// throws on an existing key.
        /// </summary>
        private void AddBodySensorImageView(BodySensorImageView bsiv)
        {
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

        private void AddBodySensorImageView(SensorToDragView stdv, BodySensorImageView bsiv)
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
        /// Every overlay receives the same matrix, so the markers follow the body image when it is
        /// panned or zoomed.
        /// </summary>
        private void _BodymapImageView_ViewTransformEvent(object sender, OnViewTransformEventArgs e)
        {
            foreach (var item in _BodySensorViewDictionary.Values)
            {
                item.ChangeTransformMatrix(e.TransformMatrix);
            }

        }

        /// <summary>
        /// Builds an overlay at the touch point for the selected model, on the side shown now, with
        /// sensor index 0. The model is looked up again by _SelectedModel.ID, which throws if the
        /// caller has since removed it from the dictionary.
        /// </summary>
        private void _BodymapImageView_ViewDropEvent(object sender, OnViewDropEventArgs e)
        {
            if (_SelectedModel != null)
            {
                _Location = new PointF(e.TouchPoint.X, e.TouchPoint.Y);

                Matrix imageMat = mBodymapImageView.ImageMatrix;

                var bsiv = new BodySensorImageView(mContext, mPlotModelDictionary[_SelectedModel.ID], imageMat, e.TouchPoint.X, e.TouchPoint.Y, _SelectedModel.ID, _SelectedModel.ModelName, e.Name, 0, mBodymapImageView.GetCurrentImageID());

                RelativeLayout.LayoutParams relp_a = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                bsiv.LayoutParameters = relp_a;
                // Raised before the overlay is added, so a handler that inspects the container
                // does not yet see the new overlay. When the drop replaces an existing overlay,
                // the handler still sees the old one.
                SensorViewCreateEvent?.Invoke(this, new BodySensorViewCreateEventArgs(String.Empty, _SelectedModel.SensorID, imageMat, _Location, e.Name, e.BodymapTag));
                AddBodySensorImageView(bsiv);
            }


        }

        /// <summary>
        /// Forwards the index to each overlay so they all redraw for the same position.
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
