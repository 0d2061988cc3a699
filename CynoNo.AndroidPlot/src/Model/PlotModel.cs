using System;
using System.Collections.Generic;
using Android.Graphics;
using CynoNo.AndroidPlot.Abstraction;
using CynoNo.AndroidPlot.Global;
using CynoNo.AndroidPlot.Events;
using CynoNo.AndroidPlot.Utils;


namespace CynoNo.AndroidPlot.Model
{
    /// <summary>
    /// profile of model including data series, size information, theme, etc.
    /// </summary>
    public class PlotModel
    {
        /// <summary>
        /// Series are looked up by Guid key; AddSeries throws ArgumentException on a duplicate key,
        /// and ReadData, ExtractData and GetColorByKey throw KeyNotFoundException for an unknown
        /// one.
        /// </summary>
        private Dictionary<Guid, IPlotDataSeries> mSeriesDictionary;
        /// <summary>
        /// Rebuilt from the dictionary keys on every GetLineKeys call, so it is only a snapshot and
        /// does not follow later AddSeries or ClearSeries calls.
        /// </summary>
        private List<Guid> mLineKeys;

        private Guid mID;
        private Guid mSensorID;
        private DataFormat mDataFormat;
        private ChartType mChartType;

        private string mUnit;
        private string mModelName;

        /// <summary>
        /// Largest X seen across all series since the last Reset; it only ever grows in ReadData.
        /// </summary>
        private float mLastPoint;
        private float mCurrentX;

        /// <summary>
        /// Target bounds are used as a linear scale elsewhere, so TargetMax must differ from
        /// TargetMin or the ratio divides by zero.
        /// </summary>
        private float mTargetMax;
        private float mTargetMin;

        private float mLowEdge;
        private float mHighEdge;
        private float mStep;

        private PlotterTheme mtheme;

        public event EventHandler<TargetRatioEventArgs> OnTargetRatioChange;

        /// <summary>
        /// Initial a PlotModel instance
        /// </summary>
        /// <param name="id">Plot model ID</param>
        /// <param name="sensorid">Sensor ID</param>
        /// <param name="inputDataFormat">DataFormat enum</param>
        /// <param name="modelName">Split tag for Single Plot mode</param>
        /// <param name="type">Tile view chart tyle</param>
        public PlotModel(Guid id, Guid sensorid, DataFormat inputDataFormat, String modelName, ChartType type, Boolean isSwitchAllowed)
            : this(id, sensorid, inputDataFormat, modelName, 0f, 0f, type, isSwitchAllowed)
        {}

        /// <summary>
        /// Unlike the constructor below, this one leaves the theme null, so ThemeStyle must be set
        /// before anything reads it.
        /// </summary>
        public PlotModel(Guid id, Guid sensorid, DataFormat inputDataFormat, String modelname, float targetmin, float targetmax, ChartType type, Boolean isSwithAllowed) 
        {
            mLastPoint = 0f;
            mSeriesDictionary = new Dictionary<Guid, IPlotDataSeries>();
            mTargetMin = targetmin;
            mTargetMax = targetmax;
            mLineKeys = new List<Guid>();
            mModelName = modelname;
            mChartType = type;
            mID = id;
            mSensorID = sensorid;
            mDataFormat = inputDataFormat;
            mLowEdge = 0.0f;
            // Default strength indicator range is 0 to 5.5 in steps of 5 until SetStrengthStep
            // replaces it.
            mHighEdge = 5.5f;
            mStep = 5.0f;
            mIsSwitchAllowed = isSwithAllowed;
            InitModel();
        }

        /// <summary>
        /// This overload never assigns the target bounds, so TargetMin and TargetMax stay 0 and any
        /// ratio built from them divides by zero.
        /// </summary>
        public PlotModel(Guid id, Guid sensorid, DataFormat inputDataFormat, String modelname, ChartType type, Boolean isSwithAllowed, PlotterTheme theme)
        {
            mLastPoint = 0f;
            mSeriesDictionary = new Dictionary<Guid, IPlotDataSeries>();
            mLineKeys = new List<Guid>();
            mModelName = modelname;
            mChartType = type;
            mID = id;
            mSensorID = sensorid;
            mDataFormat = inputDataFormat;
            mLowEdge = 0f;
            mHighEdge = 5.5f;
            mStep = 5.0f;
            mIsSwitchAllowed = isSwithAllowed;
            mtheme = theme;
            InitModel();
        }

        private int? mLineAreaWidth = null;
        private int? mLineAreaHeight = null;

        /// <summary>
        /// NaN marks "no reserved range"; IsYReserved is the flag to test, since NaN never compares
        /// equal to anything.
        /// </summary>
        private float m_Y_Max_Reserved = float.NaN;
        private float m_Y_Min_Reserved = float.NaN;
        private float m_Y_Max_Default = float.NaN;
        private float m_Y_Min_Default = float.NaN;
        private bool mVisible = false;
        private bool mIsSwitchAllowed = false;
        private bool mIsFreezeBuffer = false;
        private bool mIsYReserved = false;
        /// <summary>
        /// Nothing shown ever sets this, so IsTarget always reads false.
        /// </summary>
        private bool mIsTarget = false;

        public override string ToString()
        {
            return mModelName;
        }

        /// <summary>
        /// Set default Y range and unit according to the data format
        /// </summary>
        private void InitModel()
        {
            // Orientation, Accuracy and PitchRollYaw set no unit, so ModelUnit stays null for
            // them; any unlisted format falls back to the TEST range.
            switch (mDataFormat)
            {
                case DataFormat.EMG_mV:
                    m_Y_Max_Default = SensorDataType.EMG_mV.Y_Max;
                    m_Y_Min_Default = SensorDataType.EMG_mV.Y_Min;
                    mUnit = "mV";
                    break;
                case DataFormat.EMG_6mV:
                    m_Y_Max_Default = SensorDataType.EMG_6mV.Y_Max;
                    m_Y_Min_Default = SensorDataType.EMG_6mV.Y_Min;
                    mUnit = "mV";
                    break;
                case DataFormat.EMG_12mV:
                    m_Y_Max_Default = SensorDataType.EMG_12mV.Y_Max;
                    m_Y_Min_Default = SensorDataType.EMG_12mV.Y_Min;
                    mUnit = "mV";
                    break;
                case DataFormat.EMG_V:
                    m_Y_Max_Default = SensorDataType.EMG_V.Y_Max;
                    m_Y_Min_Default = SensorDataType.EMG_V.Y_Min;
                    mUnit = "V";
                    break;
                case DataFormat.ACC_2G:
                    m_Y_Max_Default = SensorDataType.ACC_2G.Y_Max;
                    m_Y_Min_Default = SensorDataType.ACC_2G.Y_Min;
                    mUnit = "G";
                    break;
                case DataFormat.ACC_4G:
                    m_Y_Max_Default = SensorDataType.ACC_4G.Y_Max;
                    m_Y_Min_Default = SensorDataType.ACC_4G.Y_Min;
                    mUnit = "G";
                    break;
                case DataFormat.ACC_8G:
                    m_Y_Max_Default = SensorDataType.ACC_8G.Y_Max;
                    m_Y_Min_Default = SensorDataType.ACC_8G.Y_Min;
                    mUnit = "G";
                    break;
                case DataFormat.ACC_16G:
                    m_Y_Max_Default = SensorDataType.ACC_16G.Y_Max;
                    m_Y_Min_Default = SensorDataType.ACC_16G.Y_Min;
                    mUnit = "G";
                    break;
                case DataFormat.MAG:
                    m_Y_Max_Default = SensorDataType.MAG.Y_Max;
                    m_Y_Min_Default = SensorDataType.MAG.Y_Min;
                    mUnit = "uT";
                    break;
                case DataFormat.GYRO_250DPS:
                    m_Y_Max_Default = SensorDataType.GYRO_250DPS.Y_Max;
                    m_Y_Min_Default = SensorDataType.GYRO_250DPS.Y_Min;
                    mUnit = "°/s";
                    break;
                case DataFormat.GYRO_500DPS:
                    m_Y_Max_Default = SensorDataType.GYRO_500DPS.Y_Max;
                    m_Y_Min_Default = SensorDataType.GYRO_500DPS.Y_Min;
                    mUnit = "°/s";
                    break;
                case DataFormat.GYRO_1000DPS:
                    m_Y_Max_Default = SensorDataType.GYRO_1000DPS.Y_Max;
                    m_Y_Min_Default = SensorDataType.GYRO_1000DPS.Y_Min;
                    mUnit = "°/s";
                    break;
                case DataFormat.GYRO_2000DPS:
                    m_Y_Max_Default = SensorDataType.GYRO_2000DPS.Y_Max;
                    m_Y_Min_Default = SensorDataType.GYRO_2000DPS.Y_Min;
                    mUnit = "°/s";
                    break;
                case DataFormat.RMS_6mV:
                    m_Y_Max_Default = SensorDataType.RMS_6mV.Y_Max;
                    m_Y_Min_Default = SensorDataType.RMS_6mV.Y_Min;
                    mUnit = "mV";
                    break;
                case DataFormat.RMS_12mV:
                    m_Y_Max_Default = SensorDataType.RMS_12mV.Y_Max;
                    m_Y_Min_Default = SensorDataType.RMS_12mV.Y_Min;
                    mUnit = "mV";
                    break;
                case DataFormat.Orientation:
                    m_Y_Max_Default = SensorDataType.Orientation.Y_Max;
                    m_Y_Min_Default = SensorDataType.Orientation.Y_Min;
                    break;
                case DataFormat.Accuracy:
                    m_Y_Max_Default = SensorDataType.Accuracy.Y_Max;
                    m_Y_Min_Default = SensorDataType.Accuracy.Y_Min;
                    break;
                case DataFormat.PitchRollYaw:
                    m_Y_Max_Default = SensorDataType.PitchRollYaw.Y_Max;
                    m_Y_Min_Default = SensorDataType.PitchRollYaw.Y_Min;
                    break;
                default:
                    m_Y_Max_Default = SensorDataType.TEST.Y_Max;
                    m_Y_Min_Default = SensorDataType.TEST.Y_Min;
                    break;
            }
        }

        /// <summary>
        /// Set strength indicator range and step
        /// </summary>
        /// <param name="begin">low edge</param>
        /// <param name="end">high edge</param>
        /// <param name="step">step</param>
        public void SetStrengthStep(float begin, float end, int step)
        {
            mLowEdge = begin;
            mHighEdge = end;
            // The int step is widened to float, so fractional steps cannot be set through this
            // method.
            mStep = step;
        }

        #region properties
        /// <summary>
        /// Get or set theme style
        /// </summary>
        public PlotterTheme ThemeStyle
        {
            get { return mtheme; }
            set { mtheme = value; }
        }

        /// <summary>
        /// Get or set chrt type
        /// </summary>
        public ChartType ChartMode
        {
            get { return mChartType; }
            set { mChartType = value; }
        }

        public Boolean IsSwitchAllowed
        {
            get { return mIsSwitchAllowed; }
        }

        /// <summary>
        /// Get or set series dictionary
        /// </summary>
        public Dictionary<Guid, IPlotDataSeries> SeriesDictionary
        {
            // The setter replaces the whole dictionary, so any keys held by callers may no longer
            // match.
            get { return mSeriesDictionary; }
            set { mSeriesDictionary = value; }
        }

        /// <summary>
        /// Notify the listerns the target ratio has changed
        /// </summary>
        /// <param name="key">Guid key of data line</param>
        /// <param name="ratio">target ratio</param>
        public void TargetRatioUpdate(Guid key, float ratio)
        {
            // Raising through the field with no handlers would throw NullReferenceException, hence
            // the null check.
            if (OnTargetRatioChange != null)
                OnTargetRatioChange(this, new TargetRatioEventArgs(key, ratio));
        }

        /// <summary>
        /// Get default maximum Y value
        /// </summary>
        public float Y_Max_Default
        {
            get { return m_Y_Max_Default; }
        }

        /// <summary>
        /// Get default minimum Y value
        /// </summary>
        public float Y_Min_Default
        {
            get { return m_Y_Min_Default; }
        }

        /// <summary>
        /// Get reserved Y maximum value
        /// </summary>
        public float Y_Max_Reserved
        {
            get { return m_Y_Max_Reserved; }
        }

        /// <summary>
        /// Get reserved Y minimum value
        /// </summary>
        public float Y_Min_Reserved
        {
            get { return m_Y_Min_Reserved; }
        }

        /// <summary>
        /// Set customized reserved Y value 
        /// </summary>
        /// <param name="input_YMax">reserved Ymax</param>
        /// <param name="input_YMin">reserved Ymin</param>
        public void SetReservedY(float input_YMax, float input_YMin)
        {
            // Arguments are taken in max, min order; nothing checks that max is above min.
            m_Y_Max_Reserved = input_YMax;
            m_Y_Min_Reserved = input_YMin;
            mIsYReserved = true;
        }

        /// <summary>
        /// Clear reserved Y. 
        /// Note: correspoding PlotView has no effects after firing this method. Call OnSizeChange() to redraw
        /// </summary>
        public void ClearReservedY()
        {
            // Only the values and flag change; a view already drawn keeps its old scale until it
            // is redrawn.
            m_Y_Max_Reserved = float.NaN;
            m_Y_Min_Reserved = float.NaN;
            mIsYReserved = false;
        }

        /// <summary>
        /// Get model's unit
        /// </summary>
        public String ModelUnit
        {
            get { return mUnit; }
        }

        /// <summary>
        /// Is reserved Y value enabled
        /// </summary>
        public bool IsYReserved
        {
            get { return mIsYReserved; }
        }

        /// <summary>
        /// Get or set DataFormat enum
        /// </summary>
        public DataFormat DataType
        {
            get { return mDataFormat; }
            set { mDataFormat = value; }
        }

        /// <summary>
        /// Is buffer freezed. When it's set to true, the series of model will not record realtime data
        /// </summary>
        public bool IsBufferFreezed
        {
            get { return mIsFreezeBuffer; }
            set { mIsFreezeBuffer = value; }
        }

        /// <summary>
        /// Get color class by series key
        /// </summary>
        /// <param name="inputKey">series key</param>
        /// <returns>Android Graphics.Color</returns>
        public Color GetColorByKey(Guid inputKey)
        {
            if (!mSeriesDictionary.ContainsKey(inputKey))
                throw new KeyNotFoundException(String.Format("lineSeries with key {0} not found in PlotModel {1}", inputKey, mID));
            // Throws for an unknown key rather than returning a default colour.
            return (Color)mSeriesDictionary[inputKey].SeriesPaint.Color;
        }

        /// <summary>
        /// Get or set PlotModel ID
        /// </summary>
        public Guid ID
        {
            get { return mID; }
            set { mID = value; }
        }

        /// <summary>
        /// Get SensorID
        /// </summary>
        public Guid SensorID
        {
            get { return mSensorID; }
        }

        /// <summary>
        /// Get Model Name
        /// </summary>
        public String ModelName
        {
            get { return mModelName; }
        }

        /// <summary>
        /// Get current maximum data point X
        /// </summary>
        public float LastPoint
        {
            get { return mLastPoint; }
        }

        public Boolean IsVisible
        {
            get { return mVisible; }
            set { mVisible = value; }
        }

        #endregion properties

        /// <summary>
        /// Manually assigning line area width and height. When enabled, this setting will replace the full spacing between axis as line area.
        /// Otherwise, line area will always occupy full space and no blank could be left.
        /// 
        /// </summary>
        /// <param name="x">line area width</param>
        /// <param name="y">line area height</param>
        public void SetLineAreaBoundary(int x, int y)
        {
            mLineAreaWidth = x;
            mLineAreaHeight = y;
        }

        #region methods

        /// <summary>
        /// Reset PlotModel.
        /// Note: Firing this method will only reset the data without affecting the mapping between series and its key.
        /// </summary>
        public void Reset()
        {
            foreach (IPlotDataSeries mSeries in mSeriesDictionary.Values)
            {
                mSeries.Reset();
                // Set inside the loop, so with no series mLastPoint keeps its old value.
                mLastPoint = 0f;
            }
        }

        /// <summary>
        /// Clear series dictionary.
        /// Note that calling this method will break the mapping between lineseries and its key.
        /// </summary>
        public void ClearSeries()
        {
            // Leaves mLastPoint as it was; call Reset first to clear it.
            mSeriesDictionary.Clear();
        }

        public void AddSeries(Guid key, IPlotDataSeries inputSeries)
        {
            mSeriesDictionary.Add(key, inputSeries);
        }

        /// <summary>
        /// Get keys of all the data lineseries.
        /// </summary>
        /// <returns>List of lineseries keys</returns>
        public List<Guid> GetLineKeys()
        {
            mLineKeys = new List<Guid>(mSeriesDictionary.Keys);
            return mLineKeys;
        }

        public void FreezeBuffer()
        {
            foreach (IPlotDataSeries mSeries in mSeriesDictionary.Values)
            {
                mSeries.FreezeBuffer();
            }
        }

        public void ReadData(DataPoint[] inputData, Guid key)
        {
            if (mSeriesDictionary.ContainsKey(key))
            {
                // When frozen, data is read without being added to the buffer.
                if (IsBufferFreezed)
                    mSeriesDictionary[key].ReadData(inputData);
                else
                    mSeriesDictionary[key].ReadDataAndBuffer(inputData);

                // inputData must hold at least one point or indexing Length - 1 throws
                // IndexOutOfRangeException; only the last point is compared, assuming X rises
                // within a batch.
                if (inputData[inputData.Length - 1].X > mLastPoint)
                {
                    mLastPoint = inputData[inputData.Length - 1].X;

                }
            }
            else
            {
                // An unknown key throws, so series must be added before data arrives.
                throw new KeyNotFoundException("Invalid LineSeries");
            }
        }

        public DataPoint[] ExtractData(Guid key)
        {
            if (mSeriesDictionary.ContainsKey(key))
            {
                return mSeriesDictionary[key].GetData();
            }
            else
            {
                throw new KeyNotFoundException("Invalid LineSeries");
            }
        }
        #endregion methods

        #region Added values for strength indicator mode
        public float LowEdge
        {
            get { return mLowEdge; }
        }

        public float HighEdge
        {
            get { return mHighEdge; }
        }

        public float Step
        {
            get { return mStep; }
        }
        #endregion End

        /// <summary>
        /// Is the model with target mode enabled
        /// </summary>
        public bool IsTarget
        {
            get
            {
                return mIsTarget;
            }
        }

        /// <summary>
        /// Get the target maximum value
        /// </summary>
        public float TargetMax
        {
            get { return mTargetMax; }
        }

        /// <summary>
        /// Get target minimum value
        /// </summary>
        public float TargetMin
        {
            get { return mTargetMin; }
        }
    }
}
