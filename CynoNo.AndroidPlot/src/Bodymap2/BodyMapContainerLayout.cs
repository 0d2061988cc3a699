namespace CynoNo.AndroidPlot.Bodymap2
{
    using Android.Content;
    using Android.Graphics;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using CynoNo.AndroidPlot.Global;
    using CynoNo.AndroidPlot.Model;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Vertical container that holds a body map image inside a RelativeLayout filling it; the image
    /// is drawn for one map type and one plane, both fixed at construction.
    /// </summary>
    public class BodyMapContainerLayout : LinearLayout
    {
				Context context;
				Dictionary<Guid, PlotModel> mPlotModelDictionary;
				internal BodyMapType BodyMapType { get; private set; }
				internal AnteroposteriorPlane BodyPlane { get; private set; }

				private BodyMapImageView mBodyMapImageView;
				private RelativeLayout mBodyRelativeLayout;

				public BodyMapContainerLayout(Context context, BodyMapType bodyMapType, AnteroposteriorPlane bodyPlane = AnteroposteriorPlane.Anterior) : base(context)
				{
						this.context = context;
						this.BodyMapType = bodyMapType;
						this.BodyPlane = bodyPlane;
						Initialize();
				}

				private void Initialize()
				{
						this.Orientation = Orientation.Vertical;

						mBodyMapImageView = new BodyMapImageView(context, this.BodyMapType, this.BodyPlane);

						mBodyMapImageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

						mBodyRelativeLayout = new RelativeLayout(context);
						mBodyRelativeLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

						this.mBodyRelativeLayout.AddView(this.mBodyMapImageView);

						this.AddView(mBodyRelativeLayout);

				}

				/// <summary>
				/// Colours the named muscle on the given side and redraws the container. Returns
				/// the image view's result, so a false value means the muscle was not coloured; the
				/// redraw happens either way.
				/// </summary>
				public bool UpdateBitmap(string muscleFullName, SagittalPlane plane, string color)
				{
						var isSucessful = mBodyMapImageView.UpdateBitmap(muscleFullName, plane, color);

						this.Invalidate();

						return isSucessful;
				}
		}
}
