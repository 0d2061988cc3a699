/*
 * Holds one channel's name, index and value range, and after LoadData its selected points, a
 * down-sampled copy for plotting, and their peak and mean. LoadData must run before the lists,
 * peak and mean mean anything; until then the lists are empty and peak and mean are 0. GetBarData
 * turns the peak and mean into two category points for a bar chart.
 */
using DataLogger.Util;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataLogger.TaltarexSummary
{
    /// <summary>
    /// A simple data structure holding information for each channel
    /// </summary>
    public class SummaryChannel
    {
        public int ChannelIndex { get; }
        public string ChannelName { get; }
        public double RangeMax { get; }
        public double RangeMin { get; }

        private List<SummaryDataPoint> _DataList = new List<SummaryDataPoint>();
        public List<SummaryDataPoint> DataList { get { return _DataList; } }

        private List<SummaryDataPoint> _DownSampleList;
        public List<SummaryDataPoint> DownSampleList {get { return _DownSampleList; } }

        private double _PeakValue;

        public double PeakValue {get { return _PeakValue; }}

        private double _MeanValue;
        public double MeanValue { get { return _MeanValue; } }

        public SummaryChannel(int index,string name,double rangemin,double rangemax)
        {
            _DataList = new List<SummaryDataPoint>();
            _DownSampleList = new List<SummaryDataPoint>();
            ChannelIndex = index;
            ChannelName = name;
            RangeMin = rangemin;
            RangeMax = rangemax;
        }

        /// <summary>
        /// In Absolute mode every XValue must be a DateTime, and points are kept only if it falls
        /// within startdate to enddate inclusive. In Relative mode the passed list itself is kept,
        /// without filtering or copying. Any other type leaves the earlier data untouched.
        /// </summary>
        public void LoadData(List<SummaryDataPoint> data,DateTime startdate,DateTime enddate,TimeRangeType type)
        {
            if (type == TimeRangeType.Absolute)
            {
                _DataList = data.Where(t => ((DateTime)t.XValue) >= startdate && ((DateTime)t.XValue) <= enddate).ToList();


                // The filtered list, not the original input, is down-sampled, with 1000 passed as
                // the target to FileUtils.DownSampleList.
                _DownSampleList = FileUtils.DownSampleList(_DataList, 1000);

                // Max and Average throw on an empty sequence. Here that exception is caught, so
                // the peak and mean values are reset to 0.
                try
                {
                    _PeakValue = _DataList.Select(t => t.YValue).Max();
                    _MeanValue = _DataList.Select(t => t.YValue).Average();
                }
                catch
                {
                    _PeakValue = 0;
                    _MeanValue = 0;
                }
            }
            else if (type == TimeRangeType.Relative)
            {
                _DataList = data;
                _DownSampleList = FileUtils.DownSampleList(_DataList, 1000);
                // An empty data list yields a peak and mean of 0.
                _PeakValue = _DataList.Select(t => t.YValue).DefaultIfEmpty().Max();
                _MeanValue = _DataList.Select(t => t.YValue).DefaultIfEmpty().Average();
            }
        }

        /// <summary>
        /// Returns a new list on each call, so callers can alter it without touching this channel.
        /// </summary>
        public List<SummaryDataPoint> GetBarData()
        {
            return new List<SummaryDataPoint>()
            {
                new SummaryDataPoint("Peak EMG RMS",_PeakValue),
                new SummaryDataPoint("MEAN EMG RMS",_MeanValue),
            };
        }
    }
}
