namespace CynoNo.AndroidPlot.Events
{
    using CynoNo.AndroidPlot.Model;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Carries a sensor's switch from one plot model to another, together with the full set of
    /// models current at that moment.
    /// </summary>
    public class OnPlotViewChangedEventArgs : EventArgs
    {
				private Guid mSensorId;
				private int mSensorMode;
				private PlotModel mNewplot;
				private PlotModel mOldplot;
				private Dictionary<Guid, PlotModel> mCurrentPlotModelDictionary;

				public Guid SensorId { get => mSensorId; set => mSensorId = value; }
				public PlotModel Newplot { get => mNewplot; set => mNewplot = value; }
				public PlotModel Oldplot { get => mOldplot; set => mOldplot = value; }
				public Dictionary<Guid, PlotModel> CurrentPlotModelDictionary { get => mCurrentPlotModelDictionary; set => mCurrentPlotModelDictionary = value; }

				/// <summary>
				/// The dictionary is stored as the given reference, so later changes to it are seen
				/// through CurrentPlotModelDictionary.
				/// </summary>
				public OnPlotViewChangedEventArgs(Guid sensorid, PlotModel newplot, PlotModel oldplot, Dictionary<Guid, PlotModel> currentPlotModels)
				{
						this.mSensorId = sensorid;
						this.mNewplot = newplot;
						this.mOldplot = oldplot;
						this.mCurrentPlotModelDictionary = currentPlotModels;
				}
		}
}
