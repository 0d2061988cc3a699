/*
 * Builds an EMG summary for one recorded session by opening the file, reading its header, channel
 * parameters and every data frame, and splitting each frame's samples into per-channel point
 * lists. Channels whose names match the requested group become SummaryChannel objects, which
 * receive their lists through LoadData and compute peak and mean values. UpdateModel then derives
 * chart ranges, sums and maxima from those channels, and the ratio methods list each channel's
 * peak or mean. Both constructors do all the loading, so the getters only report results.
 */
using DataLogger.Util;
using Java.Util;
using Shpf;
using Shpf.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DataLogger.TaltarexSummary
{
    /// <summary>
    /// A simple model for holding EMG Report
    /// </summary>
    public class SummaryModel
    {
        private string _FileName;

        /// <summary>
        /// Scale factor applied to every sample and channel range. The first constructor sets it
        /// from the group type, while the second takes its own gain parameter and leaves this field
        /// at 0.
        /// </summary>
        public float gain;

        // For Plot
        public readonly string _Peak_EMG_Ratio_Pie_Title = "Peak EMG Ratio";
        public readonly string _Mean_EMG_Ratio_Pie_Title = "Mean EMG Ratio";
        /// <summary>
        /// Picks the axis label unit from the MVC flag given to the constructor; _Line_Title
        /// follows the same rule.
        /// </summary>
        public string _Bar_Title
        {
            get
            {
                if (_IsMVC == false)
                {
                    return "EMG RMS(mV)";
                }
                else
                {
                    return "EMG RMS(%MVC)";
                }
            }
        }
        public string _Line_Title
        {
            get
            {
                if (_IsMVC == false)
                {
                    return "EMG RMS(mV)";
                }
                else
                {
                    return "EMG RMS(%MVC)";
                }
            }
        }

        private float _Line_Y_Max;
        private float _Line_Y_Min;
        private float _Line_X_Max;
        private float _Line_X_Min;

        private float _BarRangeMax;
        private float _BarRangeMin;

        /// <summary>
        /// Totals and maxima of the channels' peak and mean values, filled by UpdateModel and left
        /// at 0 when no channel matched.
        /// </summary>
        private float _Peak_Sum;
        private float _Peak_Max;

        private float _Mean_Sum;
        private float _Mean_Max;

        // For SessionPage
        private DateTime _StartDateTime;
        private DateTime _EndDateTime;
        /// <summary>
        /// Java Date copies of the session bounds and of the visible window; only the second
        /// constructor can make the visible window narrower than the session.
        /// </summary>
        private Date _StartDate;
        private Date _EndDate;
        private Date _VisibleStartDate;
        private Date _VisibleEndDate;

        public DateTime StartDateTime { get { return _StartDateTime; } }
        public DateTime EndDateTime { get { return _EndDateTime; } }
        public Date StartDate { get { return _StartDate; } }
        public Date EndDate { get { return _EndDate; } }
        public Date VisibleStartDate { get { return _VisibleStartDate; } }
        public Date VisibleEndDate { get { return _VisibleEndDate; } }

        private bool _IsMVC;

        public string SessionName { get { return _FileName; } }
        public float Line_Y_Max { get { return _Line_Y_Max; } }
        public float Line_Y_Min { get { return _Line_Y_Min; } }
        public float Line_X_Max { get { return _Line_X_Max; } }
        public float Line_X_Min { get { return _Line_X_Min; } }

        public float Bar_Range_Max { get { return _BarRangeMax; } }
        public float Bar_Range_Min { get { return _BarRangeMin; } }

        public float Peak_Sum { get { return _Peak_Sum; } }
        public float Peak_Max { get { return _Peak_Max; } }

        public float Mean_Sum { get { return _Mean_Sum; } }
        public float Mean_Max { get { return _Mean_Max; } }

        // For Plot
        private bool mIsReady = false;
        public bool IsReady { get { return mIsReady; } }

        private List<SummaryChannel> _ChannelModelList = new List<SummaryChannel>();
        public List<SummaryChannel> ChannelModelList { get { return _ChannelModelList; } }

        TimeRangeType _TimeRangeType;

        public TimeRangeType TimeType { get { return _TimeRangeType; } }

        /// <summary>
        /// Opens filename, so the path must exist and be readable. grouptype must contain at least
        /// one colon, because the segment after the first colon is indexed directly; without one,
        /// an IndexOutOfRangeException is thrown.
        /// </summary>
        public SummaryModel(string filename, bool isMVC, float tempgain, string grouptype, TimeRangeType type)
        {
            // Keeps only the text after the last slash as the session name; with no slash,
            // LastIndexOf gives -1 and the whole path is kept.
            _FileName = filename.Substring(filename.LastIndexOf("/") + 1);
            var parameters = grouptype.Split(':');
            // A second segment containing EMG or RMS in any case scales values by 1000; for
            // example "Group:EMG" gives 1000 and "Group:Temp" gives 1.
            if (parameters[1].IndexOf("EMG", StringComparison.OrdinalIgnoreCase) >= 0 || parameters[1].IndexOf("RMS", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                gain = 1000;
            }
            else
            {
                gain = 1;
            }
            _IsMVC = isMVC;

            _TimeRangeType = type;

            _ChannelModelList = new List<SummaryChannel>();

            FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            ShpfFile file = new ShpfFile();
            file.LoadShpfFile(stream);

            ShpfHeader header = file.ReadHeader();
            List<ShpfChannelParameter> parameterlist = file.ReadParameterList();

            // A channel count that disagrees with the parameter list stops loading before any
            // frame is read.
            if (header.ChannelNum != parameterlist.Count)
            {
                throw new ShpfException("Shpf file invalid");
            }
            // The start time comes from the first channel only. If it fails to parse, TryParse
            // leaves DateTime.MinValue, which is then marked as UTC without shifting its value.
            DateTime.TryParse(parameterlist[0].StartTime, out _StartDateTime);
            _StartDateTime = DateTime.SpecifyKind(_StartDateTime, DateTimeKind.Utc);

            _StartDateTime.ToString();

            // frames maps each sample position within a data frame to its channel index, and
            // framesperchannel counts the samples read so far for each channel.
            int[] frames = new int[header.SampleNumPerFrame];
            int[] framesperchannel = new int[header.ChannelNum];
            int loopindex = 0;
            int framewidth = parameterlist.Select(t => t.ChannelWidth).Max();

            List<List<SummaryDataPoint>> _DataListList = new List<List<SummaryDataPoint>>();
            var tempcontent = Regex.Replace(grouptype, @"\s", "");
            // For an orientation group, a channel is summarised when its whitespace-free name
            // contains Roll, Pitch or Yaw in any case.
            if (tempcontent.IndexOf("Orientation", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                for (int i = 0; i < parameterlist.Count; i++)
                {
                    var tempname = Regex.Replace(parameterlist[i].Name, @"\s", "");
                    if (tempname.IndexOf("Roll", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        SummaryChannel newChannel = new SummaryChannel(i, parameterlist[i].Name, parameterlist[i].RangeMin * gain, parameterlist[i].RangeMax * gain);
                        _ChannelModelList.Add(newChannel);
                    }
                    else if (tempname.IndexOf("Pitch", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        SummaryChannel newChannel = new SummaryChannel(i, parameterlist[i].Name, parameterlist[i].RangeMin * gain, parameterlist[i].RangeMax * gain);
                        _ChannelModelList.Add(newChannel);
                    }
                    else if (tempname.IndexOf("Yaw", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        SummaryChannel newChannel = new SummaryChannel(i, parameterlist[i].Name, parameterlist[i].RangeMin * gain, parameterlist[i].RangeMax * gain);
                        _ChannelModelList.Add(newChannel);
                    }

                    // A data list is added for every channel, matched or not, so _DataListList
                    // stays indexed by channel number and every sample has somewhere to go.
                    List<SummaryDataPoint> datalist = new List<SummaryDataPoint>();
                    _DataListList.Add(datalist);
                    // Each channel claims ChannelWidth consecutive slots; for example, widths 1
                    // and 3 give frames = [0, 1, 1, 1]. A total above SampleNumPerFrame throws
                    // IndexOutOfRangeException here.
                    for (int j = 0; j < parameterlist[i].ChannelWidth; j++)
                    {
                        frames[loopindex] = i;
                        loopindex++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < parameterlist.Count; i++)
                {
                    var tempname = Regex.Replace(parameterlist[i].Name, @"\s", "");
                    // Here the channel name must contain the entire whitespace-free group type,
                    // colon included, ignoring case.
                    if (tempname.IndexOf(tempcontent, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        SummaryChannel newChannel = new SummaryChannel(i, parameterlist[i].Name, parameterlist[i].RangeMin * gain, parameterlist[i].RangeMax * gain);
                        _ChannelModelList.Add(newChannel);
                    }

                    List<SummaryDataPoint> datalist = new List<SummaryDataPoint>();
                    _DataListList.Add(datalist);
                    for (int j = 0; j < parameterlist[i].ChannelWidth; j++)
                    {
                        frames[loopindex] = i;
                        loopindex++;
                    }
                }
            }

            // Absolute mode stamps each point with a DateTime; the other mode stamps it with
            // elapsed seconds as a number.
            if (type == TimeRangeType.Absolute)
            {

                for (int i = 0; i < file.TotalFrames; i++)
                {
                    float[] framedata = file.ReadDataFrame();
                    for (int j = 0; j < framedata.Length; j++)
                    {
                        // A sample's time is its channel's running count divided by that channel's
                        // PerChannelSampleRate, added to the start; for example, a count of 200 at
                        // a rate of 100 gives start plus 2 seconds.
                        _DataListList[frames[j]].Add(new SummaryDataPoint(_StartDateTime.AddSeconds(framesperchannel[frames[j]] / parameterlist[frames[j]].PerChannelSampleRate), framedata[j] * gain));
                        framesperchannel[frames[j]]++;
                    }
                }
                // The end is taken from channel 0's sample count over the rate of the channel in
                // slot 0, cast to float; for example, 1500 samples at 500 give start plus 3
                // seconds.
                _EndDateTime = _StartDateTime.AddSeconds(framesperchannel[0] / (float)parameterlist[frames[0]].PerChannelSampleRate);
                _EndDateTime = DateTime.SpecifyKind(_EndDateTime, DateTimeKind.Utc);

                // The visible bounds equal the session bounds here, so the whole recording is
                // shown.
                _StartDate = StringUtils.ConvertToCalendar(_StartDateTime).Time;
                _EndDate = StringUtils.ConvertToCalendar(_EndDateTime).Time;
                _VisibleStartDate = StringUtils.ConvertToCalendar(_StartDateTime).Time;
                _VisibleEndDate = StringUtils.ConvertToCalendar(_EndDateTime).Time;

                for (int i = 0; i < _DataListList.Count; i++)
                {
                    // Only channels that matched the group receive their list; the other channels'
                    // samples are read but dropped.
                    SummaryChannel tempchannel = _ChannelModelList.Where(t => t.ChannelIndex == i).FirstOrDefault();
                    if (tempchannel != null)
                    {
                        tempchannel.LoadData(_DataListList[i], _StartDateTime, _EndDateTime, type);
                    }
                }
            }
            else
            {
                for (int i = 0; i < file.TotalFrames; i++)
                {
                    float[] framedata = file.ReadDataFrame();
                    for (int j = 0; j < framedata.Length; j++)
                    {
                        // X is the elapsed time in seconds from the start of the recording rather
                        // than a date.
                        _DataListList[frames[j]].Add(new SummaryDataPoint(framesperchannel[frames[j]] / parameterlist[frames[j]].PerChannelSampleRate, framedata[j] * gain));
                        framesperchannel[frames[j]]++;
                    }
                }
                _EndDateTime = _StartDateTime.AddSeconds(framesperchannel[0] / (float)parameterlist[frames[0]].PerChannelSampleRate);
                _EndDateTime = DateTime.SpecifyKind(_EndDateTime, DateTimeKind.Utc);

                _StartDate = StringUtils.ConvertToCalendar(_StartDateTime).Time;
                _EndDate = StringUtils.ConvertToCalendar(_EndDateTime).Time;
                _VisibleStartDate = StringUtils.ConvertToCalendar(_StartDateTime).Time;
                _VisibleEndDate = StringUtils.ConvertToCalendar(_EndDateTime).Time;

                for (int i = 0; i < _DataListList.Count; i++)
                {
                    SummaryChannel tempchannel = _ChannelModelList.Where(t => t.ChannelIndex == i).FirstOrDefault();
                    if (tempchannel != null)
                    {
                        tempchannel.LoadData(_DataListList[i], _StartDateTime, _EndDateTime, type);
                    }
                }
            }

            // The line chart's X span is the recording length in seconds, computed the same way as
            // the end time.
            _Line_X_Max = framesperchannel[0] / (float)parameterlist[frames[0]].PerChannelSampleRate;
            _Line_X_Min = 0;
            UpdateModel();
            stream.Close();
        }

        /// <summary>
        /// Unlike the first constructor, channels are chosen only by name matching and the gain
        /// parameter is used as given. Points always carry DateTime X values, even when type is
        /// Relative.
        /// </summary>
        public SummaryModel(string filename, bool isMVC, Date startdate, Date enddate, float gain, string grouptype, TimeRangeType type)
        {
            _FileName = filename.Substring(filename.LastIndexOf("/") + 1);

            _IsMVC = isMVC;

            _ChannelModelList = new List<SummaryChannel>();

            _TimeRangeType = type;

            FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            ShpfFile file = new ShpfFile();
            file.LoadShpfFile(stream);

            ShpfHeader header = file.ReadHeader();
            List<ShpfChannelParameter> parameterlist = file.ReadParameterList();

            if (header.ChannelNum != parameterlist.Count)
            {
                throw new ShpfException("Shpf file invalid");
            }
            DateTime.TryParse(parameterlist[0].StartTime, out _StartDateTime);
            _StartDateTime = DateTime.SpecifyKind(_StartDateTime, DateTimeKind.Utc);

            int[] frames = new int[header.SampleNumPerFrame];
            int[] framesperchannel = new int[header.ChannelNum];
            int loopindex = 0;
            int framewidth = parameterlist.Select(t => t.ChannelWidth).Max();

            List<List<SummaryDataPoint>> _DataListList = new List<List<SummaryDataPoint>>();
            var tempcontent = Regex.Replace(grouptype, @"\s", "");
            for (int i = 0; i < parameterlist.Count; i++)
            {
                if (Regex.Replace(parameterlist[i].Name, @"\s", "").IndexOf(tempcontent, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    SummaryChannel newChannel = new SummaryChannel(i, parameterlist[i].Name, parameterlist[i].RangeMin * gain, parameterlist[i].RangeMax * gain);
                    _ChannelModelList.Add(newChannel);
                }

                List<SummaryDataPoint> datalist = new List<SummaryDataPoint>();
                _DataListList.Add(datalist);
                for (int j = 0; j < parameterlist[i].ChannelWidth; j++)
                {
                    frames[loopindex] = i;
                    loopindex++;
                }
            }

            for (int i = 0; i < file.TotalFrames; i++)
            {
                float[] framedata = file.ReadDataFrame();
                for (int j = 0; j < framedata.Length; j++)
                {
                    _DataListList[frames[j]]
                        .Add(new SummaryDataPoint(_StartDateTime.AddSeconds(framesperchannel[frames[j]] / parameterlist[frames[j]].PerChannelSampleRate),
                        framedata[j] * gain));
                    framesperchannel[frames[j]]++;
                }
            }
            _EndDateTime = _StartDateTime.AddSeconds(framesperchannel[0] / (float)parameterlist[frames[0]].PerChannelSampleRate);

            _StartDate = StringUtils.ConvertToCalendar(_StartDateTime).Time;
            _EndDate = StringUtils.ConvertToCalendar(_EndDateTime).Time;

            // The requested window is clipped to the recording; for example, a request from before
            // the start to after the end shows the whole session.
            _VisibleStartDate = startdate.After(_StartDate) ? startdate : _StartDate;
            _VisibleEndDate = enddate.Before(_EndDate) ? enddate : _EndDate;

            // Java reports TimezoneOffset as UTC minus local time in minutes, so subtracting it
            // recovers the wall-clock fields that ConvertToCalendar stored, matching the sample
            // timestamps.
            DateTime tempstart = StringUtils.FromUnixTime(_VisibleStartDate.Time, TimeSpan.FromMinutes(_VisibleStartDate.TimezoneOffset));
            DateTime tempend = StringUtils.FromUnixTime(_VisibleEndDate.Time, TimeSpan.FromMinutes(_VisibleEndDate.TimezoneOffset));
            for (int i = 0; i < _DataListList.Count; i++)
            {
                SummaryChannel tempchannel = _ChannelModelList.Where(t => t.ChannelIndex == i).FirstOrDefault();
                if (tempchannel != null)
                {
                    // With Relative type the window is ignored, because LoadData then keeps the
                    // whole list.
                    tempchannel.LoadData(_DataListList[i], tempstart, tempend, type);
                }
            }

            _Line_X_Max = framesperchannel[0] / (float)parameterlist[frames[0]].PerChannelSampleRate;
            _Line_X_Min = 0;
            UpdateModel();
            stream.Close();
        }

        /// <summary>
        /// Needs the channels loaded first, since it reads their peak and mean values. With no
        /// channels it only clears IsReady and leaves the other values as they were.
        /// </summary>
        private void UpdateModel()
        {
            if (_ChannelModelList != null && _ChannelModelList.Count > 0)
            {
                mIsReady = true;

                // Both the line Y axis and the bar axis run from 0 to the largest channel
                // RangeMax, already scaled by gain.
                _Line_Y_Max = (float)_ChannelModelList.Select(t => t.RangeMax).Max();
                _Line_Y_Min = 0;

                _BarRangeMax = (float)_ChannelModelList.Select(t => t.RangeMax).Max();
                _BarRangeMin = 0;

                _Peak_Sum = (float)_ChannelModelList.Select(t => t.PeakValue).Sum();
                _Peak_Max = (float)_ChannelModelList.Select(t => t.PeakValue).Max();

                _Mean_Sum = (float)_ChannelModelList.Select(t => t.MeanValue).Sum();
                _Mean_Max = (float)_ChannelModelList.Select(t => t.MeanValue).Max();
            }
            else
            {
                mIsReady = false;
            }
        }

        /// <summary>
        /// Returns one point per summarised channel, in list order, with the name as X and the peak
        /// as Y; the list is empty when no channel matched.
        /// </summary>
        public List<SummaryDataPoint> GetPeakEMGRatio()
        {
            List<SummaryDataPoint> emgratiolist = new List<SummaryDataPoint>();
            foreach (var t in _ChannelModelList)
            {
                emgratiolist.Add(new SummaryDataPoint(t.ChannelName, t.PeakValue));
            }

            return emgratiolist;
        }

        /// <summary>
        /// Same shape as GetPeakEMGRatio, but with each channel's mean.
        /// </summary>
        public List<SummaryDataPoint> GetMeanEMGRatio()
        {
            List<SummaryDataPoint> meanemgratiolist = new List<SummaryDataPoint>();
            foreach (var t in _ChannelModelList)
            {
                meanemgratiolist.Add(new SummaryDataPoint(t.ChannelName, t.MeanValue));
            }

            return meanemgratiolist;
        }
    }
}
