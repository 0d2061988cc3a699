using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using CynoNo.AndroidPlot.Bodymap;
using CynoNo.AndroidPlot.Bodymap2;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Model;
using Xunit;

namespace CynoNo.AndroidPlot.Tests
{
    public class BodyMapTests
    {
        [Fact]
        public void SensorTileDroppedOnTheBodyBecomesAMarkerOnTheMuscleUnderIt()
        {
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.RMS_6mV, "RMS", ChartType.Bar, false);
            model.AddSeries(Guid.NewGuid(), new LineSeries(Guid.NewGuid(), model.SensorID, "ch1", 100f));
            var container = Host.Show(new BodymapConfigContainer(Host.Context, new Dictionary<Guid, PlotModel> { { model.SensorID, model } }, false), 1000, 1250);
            var created = new List<BodySensorViewCreateEventArgs>();
            container.SensorViewCreateEvent += (s, e) => created.Add(e);

            // The 40x77 placeholder chart is fitted to the 1000x1000 body area (scale 1000/77,
            // centred): (300, 500) is on mask row 38, the colour of muscle "39".
            var tile = Host.Find<SensorToDragView>(container);
            Assert.True(tile.PerformLongClick());
            container.DispatchDragEvent(DragEvent.Obtain(DragAction.Started, 0, 0));
            Assert.True(container.DispatchDragEvent(DragEvent.Obtain(DragAction.Drop, 300, 500)));

            var marker = Host.Find<BodySensorStaticView>(container);
            Assert.Equal((model.SensorID, "39"), (marker.SensorID, marker.MuslceName));
            Assert.Equal((model.SensorID, "39"), (created[0].ID, created[0].MuscleName));
            Assert.True(tile.IsConnected);
        }

        [Fact]
        public void MarkerPlacedByATapShowsItsSensorsLevel()
        {
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.RMS_6mV, "RMS", ChartType.Bar, false);
            var series = new LineSeries(Guid.NewGuid(), model.SensorID, "ch1", 100f);
            model.AddSeries(series.SeriesKey, series);
            var container = Host.Show(new BodymapConfigContainer(Host.Context, new Dictionary<Guid, PlotModel> { { model.SensorID, model } }, true), 1000, 1250);
            Assert.True(Host.Find<SensorToDragView>(container).PerformClick());
            var body = Host.Find<BodyImageView>(container);
            Host.Touch(body, 0, MotionEventActions.Down, 300, 500);
            Host.Touch(body, 10, MotionEventActions.Up, 300, 500);

            var marker = Host.Find<BodySensorStaticView>(container);
            model.ReadData(new[] { new DataPoint(0f, 2f), new DataPoint(0.01f, 4f) }, series.SeriesKey);
            container.InvalidateBodymapContainer(0);
            Assert.IsType<BitmapDrawable>(marker.Drawable);
        }

        [Fact]
        public void ATapOnTheRightHalfNamesTheMirroredMuscleWithItsSideLetter()
        {
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.RMS_6mV, "RMS", ChartType.Bar, false);
            model.AddSeries(Guid.NewGuid(), new LineSeries(Guid.NewGuid(), model.SensorID, "ch1", 100f));
            var container = Host.Show(new BodymapConfigContainer(Host.Context, new Dictionary<Guid, PlotModel> { { model.SensorID, model } }, true), 1000, 1250);
            var names = new List<string>();
            container.SensorViewCreateEvent += (s, e) => names.Add(e.MuscleName);
            Assert.True(Host.Find<SensorToDragView>(container).PerformClick());
            var body = Host.Find<BodyImageView>(container);
            void Tap(float x)
            {
                Host.Touch(body, 0, MotionEventActions.Down, x, 500);
                Host.Touch(body, 10, MotionEventActions.Up, x, 500);
            }

            // Mask row 38 on both images: the left half, then the right half mirrored onto it.
            Tap(300);
            Tap(700);
            body.ChangeImage(BodySensorImageView.ImageID.Posterior);
            Tap(700);
            Assert.Equal(new[] { "39", "L39", "R39" }, names);
        }

        [Fact]
        public void MarkerWithItsLevelBitmapCanBeTappedAndDeselected()
        {
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.RMS_6mV, "RMS", ChartType.Bar, false);
            // Centred at (196, 196) on an unscaled map, so the 192 px marker spans 100..292.
            var marker = new BodySensorStaticView(Host.Context, model, new Android.Graphics.Matrix(), 196, 196, model.SensorID, "RMS", "39", 1, BodySensorImageView.ImageID.Anterior, true);
            Host.Show(marker, 400, 400);
            var selected = new List<bool>();
            marker.BodySensorClickedEvent += (s, e) => selected.Add(e.IsSelected);

            Host.Touch(marker, 0, MotionEventActions.Up, 196, 196);
            Host.Touch(marker, 10, MotionEventActions.Up, 196, 196);
            marker.DeSelectSensor();
            Assert.Equal(new[] { true, false }, selected);
        }

        [Fact]
        public void UpdateBitmapPicksTheOverlayForMusclePlaneAndColour()
        {
            var layout = Host.Show(new BodyMapContainerLayout(Host.Context, BodyMapType.Forearms), 600, 600);
            var image = Host.Find<BodyMapImageView>(layout);
            var before = ((BitmapDrawable)image.Drawable).Bitmap;
            // Overlay art is the caller's: here a placeholder for the right anterior flexor in blue.
            string drawables = Path.Combine(Resources.Root, "drawable");
            string overlay = Path.Combine(drawables, "r_forearms_anterior_flexorcarpiradialis_blue.png");
            File.Copy(Path.Combine(drawables, "anterior_cutoff.png"), overlay, true);
            try
            {
                Assert.False(layout.UpdateBitmap("Flexor Carpi Radialis", SagittalPlane.Right, "green"));
                Assert.False(layout.UpdateBitmap("Flexor Carpi Radialis", SagittalPlane.Left, "blue"));
                Assert.Same(before, ((BitmapDrawable)image.Drawable).Bitmap);
                Assert.True(layout.UpdateBitmap("Flexor Carpi Radialis", SagittalPlane.Right, "Blue"));
                Assert.NotSame(before, ((BitmapDrawable)image.Drawable).Bitmap);
            }
            finally
            {
                File.Delete(overlay);
            }
        }
    }
}
