using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Kinetics;
using CynoNo.AndroidPlot.Model;
using CynoNo.AndroidPlot.PlotView;
using Xunit;

namespace CynoNo.AndroidPlot.Tests
{
    public class PlotTests
    {
        static (PlotViewWrapperContainer, PlotModel, LineSeries) Plot(ChartType type, bool isTarget = false)
        {
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.EMG_mV, "EMG", type, false);
            var series = new LineSeries(Guid.NewGuid(), model.SensorID, "ch1", "EMG", 100f, isTarget, 2f, 0.5f, 1f);
            model.AddSeries(series.SeriesKey, series);
            var db = GlobalPlotDataBase.Instance;
            // The window starts as the shared X_TimeLine_Min..X_TimeLine_Max, so tests compute
            // positions from those values.
            var container = new PlotViewWrapperContainer(Host.Context, new Dictionary<Guid, PlotModel> { { model.ID, model } },
                db.X_TimeLine_Min, db.X_TimeLine_Max, type, PlotterTheme.Light);
            return (Host.Show(container, 1000, 1000), model, series);
        }

        [Fact]
        public void LinePlotWalksTheDataReadWithinTheTimeWindow()
        {
            var (container, model, series) = Plot(ChartType.Line);
            var db = GlobalPlotDataBase.Instance;
            // Points across the whole window, from the model's lowest to its highest value.
            var points = Enumerable.Range(0, 11).Select(i => new DataPoint(db.X_TimeLine_Min + i * db.X_TimeLine_Range / 10,
                model.Y_Min_Default + i * (model.Y_Max_Default - model.Y_Min_Default) / 10)).ToArray();
            model.ReadData(points, series.SeriesKey);
            container.InvalidatePlotViewWrapperOnlyData(model.LastPoint);
            container.Draw(new Canvas());

            var area = Host.Find<LineAreaView>(container);
            var bounds = new RectF();
            series.LinePath.ComputeBounds(bounds, true);
            // The points span the whole window and the whole Y range, so the path fills the area
            // exactly.
            Assert.Equal(new[] { 0f, 0f, area.Width, area.Height }, new[] { bounds.Left, bounds.Top, bounds.Right, bounds.Bottom });

            // Past the window's end the caller moves the window on, as the README's example does.
            model.ReadData(points.Skip(1).Select(p => new DataPoint(p.X + db.X_TimeLine_Range, p.Y)).ToArray(), series.SeriesKey);
            // Data past the window's end throws here until the window is moved on.
            Assert.Throws<IndexOutOfRangeException>(() => container.InvalidatePlotViewWrapperOnlyData(model.LastPoint));
            // The new window starts where the old one ended, so X_TimeLine_Max is Min plus Range.
            container.InvalidatePlotViewWrapperWholeView(db.X_TimeLine_Max, db.X_TimeLine_Max + db.X_TimeLine_Range);
            container.InvalidatePlotViewWrapperOnlyData(model.LastPoint);
            container.Draw(new Canvas());
            series.LinePath.ComputeBounds(bounds, true);
            // The first point kept is a tenth into the new window (left = width / 10), and the
            // lowest kept value is a tenth of the range above the bottom (bottom = height * 0.9).
            Assert.Equal(new[] { area.Width / 10f, 0f, area.Width, area.Height * 0.9f }, new[] { bounds.Left, bounds.Top, bounds.Right, bounds.Bottom },
                (a, b) => Math.Abs(a - b) < 0.01f);
        }

        [Fact]
        public void BarPanelsBarFollowsTheData()
        {
            var (container, model, series) = Plot(ChartType.Bar);
            var area = Host.Find<BarAreaView>(container);
            var bars = new List<RectF>();
            foreach (var y in new[] { model.Y_Max_Default, model.Y_Max_Default / 2, model.Y_Min_Default })
            {
                model.ReadData(new[] { new DataPoint(1f, 0f), new DataPoint(2f, y) }, series.SeriesKey);
                container.InvalidatePlotViewWrapperOnlyData(model.LastPoint);
                var canvas = new RecordingCanvas();
                area.Draw(canvas);
                // The last rectangle drawn is the bar.
                bars.Add(canvas.Rects.Last());
            }
            // From the zero line (mid-height) up to the last value, or down to a negative one.
            float zero = area.Height / 2;
            // Max, half of max and min give tops 0, zero / 2, zero and bottoms zero, zero, height,
            // so Y_Min_Default is -Y_Max_Default.
            Assert.Equal(new[] { 0f, zero, zero / 2, zero, zero, area.Height }, bars.SelectMany(r => new[] { r.Top, r.Bottom }).Select(v => (float)Math.Round(v)));
        }

        [Fact]
        public void PinchOnTheTimeAxisZoomsTheSharedRangeWithinItsLimitsAndDoubleTapResetsIt()
        {
            var (container, _, _) = Plot(ChartType.Line);
            var db = GlobalPlotDataBase.Instance;
            var ranges = new List<float>();
            // As a caller does: every axis change redraws the plots over the new window.
            container.AxisChangeEvent += (s, e) =>
            {
                ranges.Add(e.Xmax - e.Xmin);
                container.InvalidatePlotViewWrapperWholeView(e.Xmin, e.Xmax);
            };
            // y = 40 below the top of the time axis is taken to be inside it.
            var axis = Host.Origin(Host.Find<XAxisView>(container));
            float x = axis.X + 400, y = axis.Y + 40;
            // Each gesture starts 1000 ms after the last, so two pinches are never read as a
            // double tap.
            long t = 0;
            void Pinch(float fromSpan, float toSpan)
            {
                Host.Touch(container, t += 1000, MotionEventActions.Down, x - fromSpan / 2, y);
                // 1 << 8 puts pointer index 1 in the action's index bits: the second finger goes
                // down.
                Host.Touch(container, t += 10, MotionEventActions.PointerDown | (MotionEventActions)(1 << 8), x - fromSpan / 2, y, x + fromSpan / 2, y);
                Host.Touch(container, t += 10, MotionEventActions.Move, x - toSpan / 2, y, x + toSpan / 2, y);
                Host.Touch(container, t += 10, MotionEventActions.PointerUp | (MotionEventActions)(1 << 8), x - toSpan / 2, y, x + toSpan / 2, y);
                Host.Touch(container, t += 10, MotionEventActions.Up, x - toSpan / 2, y);
            }

            // Fingers spreading from 100 to 400 px, four times apart, give a quarter of the range.
            Pinch(100, 400);
            Assert.Equal(db.X_TimeLine_Range / 4, ranges.Last());
            // Closing from 400 to 4 px would ask for 100 times the range; it stops at
            // X_TimeLine_Range_Max.
            Pinch(400, 4);
            Assert.Equal(db.X_TimeLine_Range_Max, ranges.Last());
            // Two taps 50 ms apart make a double tap, which puts the range back to
            // X_TimeLine_Range.
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up, MotionEventActions.Down, MotionEventActions.Up })
                Host.Touch(container, t += 1000 / 20, action, x, y);
            Assert.Equal(db.X_TimeLine_Range, ranges.Last());
        }

        [Fact]
        public void DraggingATargetLineSetsTheSeriesRatioAndTellsTheModel()
        {
            var (container, model, series) = Plot(ChartType.Line, isTarget: true);
            var changes = new List<float>();
            model.OnTargetRatioChange += (s, e) => changes.Add(e.Ratio);
            var area = Host.Find<LineAreaView>(container);
            var origin = Host.Origin(area);

            // The long click on the target line comes first; the drag after it moves the line.
            Host.Find<TargetView>(area).PerformLongClick();
            // Up by a tenth of the height: a tenth of the Y range (24 mV * 0.1) above the 1 mV target.
            Host.Touch(container, 0, MotionEventActions.Down, origin.X + 100, origin.Y + 400);
            Host.Touch(container, 10, MotionEventActions.Move, origin.X + 100, origin.Y + 400 - area.Height / 10f);
            Host.Touch(container, 20, MotionEventActions.Up, origin.X + 100, origin.Y + 400 - area.Height / 10f);

            // Target 2 * 0.5 = 1 mV plus 2.4 mV gives 3.4 mV; divided by 2 the ratio is 1.7.
            float expected = (2f * 0.5f + (model.Y_Max_Default - model.Y_Min_Default) / 10) / 2f;
            Assert.Equal(expected, series.TargetRatio, 3);
            Assert.Equal(expected, changes.Last(), 3);
        }

        [Fact]
        public void KineticsCircleAndPieDrawTheirModelsValues()
        {
            // Four channels at 50%, 100%, 25% and 75% of the 0..10 target range.
            var values = new[] { 5f, 10f, 2.5f, 7.5f };
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.EMG_mV, "Kinetics", 0f, 10f, ChartType.Line, false);
            foreach (var value in values)
            {
                var series = new LineSeries(Guid.NewGuid(), model.SensorID, "ch", 100f) { RMS = value };
                model.AddSeries(series.SeriesKey, series);
                series.ReadData(new[] { new DataPoint(0f, value) });
            }
            var circle = Host.Show(new KineticsCircleView(Host.Context, model, 0, 5), 1000, 1000);
            var pie = Host.Show(new KineticsPieView(Host.Context, model, 0, 5), 1000, 1000);
            circle.InvalidateDataOnly(0);
            pie.InvalidateDataOnly(0);
            var circleCanvas = new RecordingCanvas();
            var pieCanvas = new RecordingCanvas();
            circle.Draw(circleCanvas);
            pie.Draw(pieCanvas);

            // Radius 1000 * 0.9 / 2 - 50 = 400 around (500, 500): right 50%, down 100%, left 25%, up 75%.
            var outline = circleCanvas.Paths.Single();
            Assert.Equal(new[] { 400f, 200f, 700f, 900f }, new[] { outline.Left, outline.Top, outline.Right, outline.Bottom }.Select(v => (float)Math.Round(v)));
            // Slice widths are 400 px times each value's share of 0..10: 200, 400, 100, 300.
            Assert.Equal(new[] { 200f, 400f, 100f, 300f }, pieCanvas.Paths.Select(slice => (float)Math.Round(slice.Width())));
        }

        class Observer : IFreezeScreenObserver
        {
            public readonly List<string> Notices = new List<string>();
            public void OnReceiveFreezeScreen() => Notices.Add("freeze");
            public void OnReleaseFreezeScreen() => Notices.Add("release");
        }

        [Fact]
        public void TouchingABarPanelFreezesAndReleasesTheScreenForObservers()
        {
            var (container, _, _) = Plot(ChartType.Bar);
            var observer = new Observer();
            GlobalMessageCenter.MessageSubject.Subscribe(observer);
            var bar = Host.Origin(Host.Find<BarAreaView>(container));
            Host.Touch(container, 0, MotionEventActions.Down, bar.X + 50, bar.Y + 50);
            Host.Touch(container, 10, MotionEventActions.Up, bar.X + 50, bar.Y + 50);
            // MessageSubject is static, so the observer is taken off again to keep it out of other
            // tests.
            GlobalMessageCenter.MessageSubject.Unsubscribe(observer);
            Assert.Equal(new[] { "freeze", "release" }, observer.Notices);
        }

        [Fact]
        public void KineticsPieKeepsItsSlicesOnLaterRedrawsAndCanLeaveBeforeItsLayout()
        {
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.EMG_mV, "Kinetics", 0f, 10f, ChartType.Line, false);
            foreach (var value in new[] { 5f, 10f, 2.5f, 7.5f })
                model.AddSeries(Guid.NewGuid(), new LineSeries(Guid.NewGuid(), model.SensorID, "ch", 100f) { RMS = value });
            // Added and removed again before any layout pass, so no bitmaps were made.
            var parent = new Android.Widget.FrameLayout(Host.Context);
            foreach (var early in new View[] { new KineticsPieView(Host.Context, model, 0, 5), new KineticsCircleView(Host.Context, model, 0, 5) })
            {
                parent.AddView(early);
                parent.RemoveView(early);
            }

            var pie = Host.Show(new KineticsPieView(Host.Context, model, 0, 5), 1000, 1000);
            pie.InvalidateDataOnly(0);
            pie.Draw(new Canvas());
            // A redraw with no new data, as when a dialog over the view closes.
            var canvas = new RecordingCanvas();
            pie.Draw(canvas);
            // The second draw, with no new data, must give the same slices as the first.
            Assert.Equal(new[] { 200f, 400f, 100f, 300f }, canvas.Paths.Select(slice => (float)Math.Round(slice.Width())));
        }

        [Fact]
        public void ABarPlotResetAfterItsModelGainedASeriesDrawsABarForEach()
        {
            var (container, model, _) = Plot(ChartType.Bar);
            var added = new LineSeries(Guid.NewGuid(), model.SensorID, "ch2", "EMG", 100f, true, 2f, 0.5f, 1f);
            model.AddSeries(added.SeriesKey, added);
            container.Reset();
            var canvas = new RecordingCanvas();
            Host.Find<BarAreaView>(container).Draw(canvas);
            // Exactly two: one bar per series and no other rectangle on this panel.
            Assert.Equal(2, canvas.Rects.Count);
        }

        [Fact]
        public void ALinePlotGivenAModelWithATargetDrawsItsTargetLine()
        {
            var (container, _, _) = Plot(ChartType.Line);
            var area = Host.Find<LineAreaView>(container);
            var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.EMG_mV, "EMG", ChartType.Line, false);
            var series = new LineSeries(Guid.NewGuid(), model.SensorID, "ch1", "EMG", 100f, true, 2f, 0.5f, 1f);
            model.AddSeries(series.SeriesKey, series);
            // Setting a new model and drawing is enough to add its target line.
            area.ActualModel = model;
            area.Draw(new Canvas());
            Assert.NotNull(Host.Find<TargetView>(area));
        }

        [Fact]
        public void DraggingTheLinePlotUpOrDownRedrawsTheValueAxis()
        {
            var (container, _, _) = Plot(ChartType.Line);
            var origin = Host.Origin(Host.Find<LineAreaView>(container));
            // Down by 60 px: the bottom major tick moves past the bottom edge.
            Host.Touch(container, 0, MotionEventActions.Down, origin.X + 100, origin.Y + 100);
            Host.Touch(container, 10, MotionEventActions.Move, origin.X + 100, origin.Y + 160);
            Host.Touch(container, 20, MotionEventActions.Up, origin.X + 100, origin.Y + 160);
            // No assertion: the test holds as long as this redraw does not throw.
            container.Draw(new Canvas());
        }

        [Fact]
        public void APlotRemovedBeforeItsFirstLayoutLeavesQuietly()
        {
            foreach (var type in new[] { ChartType.Line, ChartType.Bar })
            {
                var model = new PlotModel(Guid.NewGuid(), Guid.NewGuid(), DataFormat.EMG_mV, "EMG", type, false);
                var series = new LineSeries(Guid.NewGuid(), model.SensorID, "ch1", "EMG", 100f, false, 2f, 0.5f, 1f);
                model.AddSeries(series.SeriesKey, series);
                var db = GlobalPlotDataBase.Instance;
                var container = new PlotViewWrapperContainer(Host.Context, new Dictionary<Guid, PlotModel> { { model.ID, model } },
                    db.X_TimeLine_Min, db.X_TimeLine_Max, type, PlotterTheme.Light);
                var layout = new Android.Widget.FrameLayout(Host.Context);
                layout.AddView(container);
                // No assertion: removal before any layout must not throw.
                layout.RemoveView(container);
            }
        }
    }
}
