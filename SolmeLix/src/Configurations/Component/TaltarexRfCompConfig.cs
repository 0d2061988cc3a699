/*
 * Builds a static table of every RF sample mode, once, from two embedded XML resources. The sensor
 * options file comes first, and the sample mode file adds modes it lacks. Each sensor
 * configuration then filters that table by sensor type into AvailableSampleModes, keyed by
 * description. Selecting a description copies that mode's digital outputs, mode number and
 * bandwidth. It also reads every attribute of the matching sample mode row into Attributes.
 * UniversalSampleModes is shared by all instances and filled by the first constructor.
 */
using SolmeLix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace SolmeLix.Configurations.Component
{
    /// <summary>
    /// Used as a dictionary key. Default struct equality compares the Types list by reference, so
    /// two rows always give distinct keys even with identical values.
    /// </summary>
    public struct RfMode
    {
        /// <summary>
        /// Sensor type numbers that offer this mode. The list is empty for modes found only in the
        /// sample mode file.
        /// </summary>
        public List<int> Types;
        public int ModeNumber;
        public string Description;
        public int Bandwidth;
        /// <summary>
        /// Values come from the D0 to D2 attributes, or -1 for modes added from the sample mode
        /// file. LoadSampleModeInfo treats only 1 as on.
        /// </summary>
        public int DIO0;
        public int DIO1;
        public int DIO2;
        public RfMode(List<int> Types, int ModeNumber, string Description, int DIO0, int DIO1, int DIO2, int Bandwidth)
        {
            this.Types = Types;
            this.ModeNumber = ModeNumber;
            this.Description = Description;
            this.DIO0 = DIO0; this.DIO1 = DIO1; this.DIO2 = DIO2;
            this.Bandwidth = Bandwidth;
        }
    }

    public class TaltarexRfCompConfig : ComponentConfig
    {
        /// <summary>
        /// SampleMode is set in client by picking a value from AvailableSampleModes
        /// </summary>
        public int SampleMode;
        public int Bandwidth;
        /// <summary>
        /// The outputs are read-only here. They change only through SetDigitalOutputControl, which
        /// LoadSampleModeInfo also calls.
        /// </summary>
        public bool DigitalOutput0 { get { return mDo0; } }
        public bool DigitalOutput1 { get { return mDo1; } }
        public bool DigitalOutput2 { get { return mDo2; } }
        private bool mDo0;
        private bool mDo1;
        private bool mDo2;
        internal bool AnalogPowerControl;
        /// <summary>
        /// Rebuilt from scratch on each LoadSampleModeInfo call, with names from the matching XML
        /// row mapped to integers.
        /// </summary>
        internal Dictionary<string, int> Attributes;

        internal string Description;

        /// <summary>
        /// Static and shared by all instances. The value always equals the key's ModeNumber, and
        /// several keys may share one mode number.
        /// </summary>
        public static Dictionary<RfMode, int> UniversalSampleModes;  //Key is RfMode, value is sampleMode number
        /// <summary>
        /// Replaced as a whole by PopulateSampleModes. It starts empty, so SampleModes is empty and
        /// SelectSampleMode fails until that method runs.
        /// </summary>
        internal Dictionary<string, int> AvailableSampleModes;//Key is SampleMode description string, value is sampleMode number
        /// <summary>
        /// Attribute names grouped by submode type. The numeric suffix runs 1 to 7 for the groups
        /// labeled types 5 to 11. Mode and Description are the ones read from sample mode rows
        /// here.
        /// </summary>
        internal static class RfDictionary
        {
            internal static readonly string Mode = "Mode";
            internal static readonly string Description = "Description";
            internal static readonly string Data_Size = "Data_Size";
            internal static readonly string Packets_per_Frame = "Packets_per_Frame";

            //Submode Type 1
            internal static readonly string Sample_Rate = "Sample_Rate";
            internal static readonly string Sample_Freq = "Sample_Freq";
            internal static readonly string Sample_Size = "Sample_Size";
            internal static readonly string Num_Mux_Signals = "Num_Mux_Signals";
            internal static readonly string Op_Type = "Op_Type";
            internal static readonly string Op_Window_Size = "Op_Window_Size";
            internal static readonly string Op_Update_Rate = "Op_Update_Rate";
            internal static readonly string Op_Update_Freq = "Op_Update_Freq";
            internal static readonly string Op_Window_Overlap = "Op_Window_Overlap";

            //Submode Type 5
            internal static readonly string Sample_Rate_1 = "Sample_Rate_1";
            internal static readonly string Sample_Freq_1 = "Sample_Freq_1";
            internal static readonly string Sample_Size_1 = "Sample_Size_1";
            internal static readonly string Num_Mux_Signals_1 = "Num_Mux_Signals_1";
            internal static readonly string Op_Type_1 = "Op_Type_1";
            internal static readonly string Op_Window_Size_1 = "Op_Window_Size_1";
            internal static readonly string Op_Update_Rate_1 = "Op_Update_Rate_1";
            internal static readonly string Op_Update_Freq_1 = "Op_Update_Freq_1";
            internal static readonly string Op_Window_Overlap_1 = "Op_Window_Overlap_1";

            //Submode Type 6
            internal static readonly string Sample_Rate_2 = "Sample_Rate_2";
            internal static readonly string Sample_Freq_2 = "Sample_Freq_2";
            internal static readonly string Sample_Size_2 = "Sample_Size_2";
            internal static readonly string Num_Mux_Signals_2 = "Num_Mux_Signals_2";
            internal static readonly string Op_Type_2 = "Op_Type_2";
            internal static readonly string Op_Window_Size_2 = "Op_Window_Size_2";
            internal static readonly string Op_Update_Rate_2 = "Op_Update_Rate_2";
            internal static readonly string Op_Update_Freq_2 = "Op_Update_Freq_2";
            internal static readonly string Op_Window_Overlap_2 = "Op_Window_Overlap_2";

            //Submode Type 7
            internal static readonly string Sample_Rate_3 = "Sample_Rate_3";
            internal static readonly string Sample_Freq_3 = "Sample_Freq_3";
            internal static readonly string Sample_Size_3 = "Sample_Size_3";
            internal static readonly string Num_Mux_Signals_3 = "Num_Mux_Signals_3";
            internal static readonly string Op_Type_3 = "Op_Type_3";
            internal static readonly string Op_Window_Size_3 = "Op_Window_Size_3";
            internal static readonly string Op_Update_Rate_3 = "Op_Update_Rate_3";
            internal static readonly string Op_Update_Freq_3 = "Op_Update_Freq_3";
            internal static readonly string Op_Window_Overlap_3 = "Op_Window_Overlap_3";

            //Submode Type 8
            internal static readonly string Sample_Rate_4 = "Sample_Rate_4";
            internal static readonly string Sample_Freq_4 = "Sample_Freq_4";
            internal static readonly string Sample_Size_Per_Axis_4 = "Sample_Size_Per_Axis_4";
            internal static readonly string Range_4 = "Range_4";
            internal static readonly string ODR_Divider_4 = "ODR_Divider_4";
            internal static readonly string ODR_4 = "ODR_4";
            internal static readonly string DLPF_4 = "DLPF_4";
            internal static readonly string Decimator_4 = "Decimator_4";
            internal static readonly string SelftestEnable_4 = "SelftestEnable_4";

            //Submode Type 9
            internal static readonly string Sample_Rate_5 = "Sample_Rate_5";
            internal static readonly string Sample_Freq_5 = "Sample_Freq_5";
            internal static readonly string Sample_Size_Per_Axis_5 = "Sample_Size_Per_Axis_5";
            internal static readonly string Range_5 = "Range_5";
            internal static readonly string ODR_Divider_5 = "ODR_Divider_5";
            internal static readonly string ODR_5 = "ODR_5";
            internal static readonly string DLPF_5 = "DLPF_5";
            internal static readonly string Decimator_5 = "Decimator_5";
            internal static readonly string SelftestEnable_5 = "SelftestEnable_5";

            //Submode Type 10
            internal static readonly string Sample_Rate_6 = "Sample_Rate_6";
            internal static readonly string Sample_Freq_6 = "Sample_Freq_6";
            internal static readonly string Sample_Size_Per_Axis_6 = "Sample_Size_Per_Axis_6";
            internal static readonly string Selftest_Enable_6 = "Selftest_Enable_6";

            //Submode Type 11
            internal static readonly string Sample_Rate_7 = "Sample_Rate_7";
            internal static readonly string Sample_Freq_7 = "Sample_Freq_7";
            internal static readonly string Element_Size_7 = "Element_Size_7";
            internal static readonly string ODR_Selection_7 = "ODR_Selection_7";

            internal static readonly string MemoryUsage = "MemoryUsage";
        }

        /// <summary>
        /// Attribute names read from the sensor options rows. SensorTypeName and OpType are not
        /// read by the code here.
        /// </summary>
        internal static class RfSubmodeDictionary
        {
            internal static readonly string ID = "ID";
            internal static readonly string SensorTypeName = "SensorTypeName";
            internal static readonly string Type = "Type";
            internal static readonly string SampleMode = "SampleMode";
            internal static readonly string D2 = "D2";
            internal static readonly string D1 = "D1";
            internal static readonly string D0 = "D0";
            internal static readonly string Mode = "Mode";
            internal static readonly string OpType = "OpType";
            internal static readonly string Bandwidth = "Bandwidth";
        }

        public string[] SampleModes
        {
            get
            {
                // Copies the keys into a new array, so changing the array does not change the
                // available modes. These strings are what SelectSampleMode accepts.
                return this.AvailableSampleModes.Keys.ToArray();
            }
        }
        public TaltarexRfCompConfig() : base(Utils.ConfigType.TaltarexRf)
        {
            Attributes = new Dictionary<string, int>();
            AvailableSampleModes = new Dictionary<string, int>();
            // Only the first construction loads the table. Later instances reuse it, so the
            // resources are parsed once per process.
            if(UniversalSampleModes == null)
            {
                UniversalSampleModes = new Dictionary<RfMode, int>();
                LoadSampleModes();
            }
        }
        /// <summary>
        /// The sensor options file is read first, so its rows, which carry types and digital
        /// outputs, take precedence. The sample mode file then adds only mode numbers not yet
        /// present. A missing resource or a malformed number throws and propagates out of the
        /// constructor.
        /// </summary>
        internal void LoadSampleModes()
        {
            var assembly = this.GetType().GetTypeInfo().Assembly;            
            using (Stream stream = assembly.GetManifestResourceStream("SolmeLix.SensorOptions.xml"))
            {
                XDocument xDoc;
                xDoc = XDocument.Load(stream);

                List<XElement> rfSubmodeElements;
                rfSubmodeElements = xDoc.Descendants("row").ToList();
                foreach (XElement rfElement in rfSubmodeElements)
                {
                    // A row whose ID attribute is literally "ID" is the header row.
                    if (rfElement.Attribute(RfSubmodeDictionary.ID).Value.Equals(RfSubmodeDictionary.ID)) continue; //this is just the header, ignore it
                   
                    // Type is a comma-separated list; for example, "3,14" gives [3, 14]. int.Parse
                    // accepts surrounding spaces but throws on anything non-numeric.
                    string[] typeStrings = rfElement.Attribute(RfSubmodeDictionary.Type).Value.Split(',');
                    List<int> types = new List<int>();
                    for(int i = 0; i < typeStrings.Length; i++)
                    {
                        types.Add(int.Parse(typeStrings[i]));
                    }
                    int sampleMode = int.Parse(rfElement.Attribute(RfSubmodeDictionary.SampleMode).Value);
                    string description = rfElement.Attribute(RfSubmodeDictionary.Mode).Value;
                    int d0 = int.Parse(rfElement.Attribute(RfSubmodeDictionary.D0).Value);
                    int d1 = int.Parse(rfElement.Attribute(RfSubmodeDictionary.D1).Value);
                    int d2 = int.Parse(rfElement.Attribute(RfSubmodeDictionary.D2).Value);
                    int bandwidth = int.Parse(rfElement.Attribute(RfSubmodeDictionary.Bandwidth).Value);
                    // Keys never collide, because each row has its own Types list. Two rows with
                    // the same mode number both go in.
                    UniversalSampleModes.Add(new RfMode(types, sampleMode, description, d0, d1, d2, bandwidth), sampleMode);
                }
            }

            using (Stream stream = assembly.GetManifestResourceStream("SolmeLix.RfSampleModes.xml"))
            {
                XDocument xDoc;
                xDoc = XDocument.Load(stream);

                List<XElement> modeElements;
                modeElements = xDoc.Descendants("row").ToList();
                foreach (XElement mElement in modeElements)
                {
                    int mode = int.Parse(mElement.Attribute(RfDictionary.Mode).Value);
                    string description = mElement.Attribute(RfDictionary.Description).Value;
                    if (description.Equals("Description")) Description = mElement.Value;
                    // Checks by value, so a mode number already listed under any sensor type is
                    // skipped.
                    if (!UniversalSampleModes.ContainsValue(mode))
                    {
                        // Bandwidth defaults to 1, and the tests run in order. For example, a
                        // description containing "TBW" gets 3. One containing both "DBW" and "QBW"
                        // gets 2.
                        int bandWidth = 1;
                        if (description.Contains("DBW")) bandWidth = 2;
                        else if (description.Contains("TBW")) bandWidth = 3;
                        else if (description.Contains("QBW")) bandWidth = 4;
                        // An empty Types list means PopulateSampleModes offers these modes only
                        // for type 30.
                        UniversalSampleModes.Add(new RfMode(new List<int>(), mode, description, -1, -1, -1, bandWidth), mode); //create a blank RfMode for modes not listed in SensorOptions.xml, with the bandwidth taken from the mode description
                    }
                }
            }
            return;  
        }
        /// <summary>
        /// Keeps modes whose Types contains the given type. For example, type 14 keeps every mode
        /// listed for 14. When two modes share a description, the first one met in the universal
        /// table's enumeration wins.
        /// </summary>
        internal void PopulateSampleModes(int type)
        {
            this.AvailableSampleModes = new Dictionary<string, int>();
            foreach (RfMode f in TaltarexRfCompConfig.UniversalSampleModes.Keys)
            {
                if (f.Types.Contains(type) || type==30)//pre-production units report a fake type 30, so they get every sample mode
                {
                    if (!this.AvailableSampleModes.ContainsKey(f.Description))
                    {
                        this.AvailableSampleModes.Add(f.Description, f.ModeNumber); //populate the correct available sample modes based on sensor type
                    }
                }
            }
            // Reorders by ascending mode number into a new dictionary. Descriptions are already
            // unique, so ToDictionary cannot hit a duplicate key.
            this.AvailableSampleModes = this.AvailableSampleModes.OrderBy(
            i => i.Value).ToDictionary(i => i.Key, i => i.Value); //Sort the list of available sample modes by submode so that sensors are initialized in the right order and the list appears sorted to users.
            
        }
        /// <summary>
        /// Rejects descriptions not offered for this sensor type, returning false without touching
        /// any state.
        /// </summary>
        public bool SelectSampleMode(string sampleMode)
        {
            if(AvailableSampleModes.ContainsKey(sampleMode))
            {
                return LoadSampleModeInfo(sampleMode);
            }
            return false;
        }
        public void SetDigitalOutputControl(bool pin0, bool pin1, bool pin2)
        {
            mDo0 = pin0;
            mDo1 = pin1;
            mDo2 = pin2;
        }       
    
        /// <summary>
        /// Looks the description up in the universal table, not in AvailableSampleModes. Any
        /// exception returns false. By then Attributes has been reset and some fields may already
        /// be changed.
        /// </summary>
        internal bool LoadSampleModeInfo(string modeDescription)
        {
            try
            {
                this.Attributes = new Dictionary<string, int>();
                var assembly = this.GetType().GetTypeInfo().Assembly;
                using (Stream stream = assembly.GetManifestResourceStream("SolmeLix.RfSampleModes.xml"))
                {
                    // First throws when no mode has this description, which reaches the catch.
                    // When several modes share one description, the first in enumeration order is
                    // used.
                    RfMode selectedMode = UniversalSampleModes.Keys.Where(i => i.Description == modeDescription).First();
                    this.SetDigitalOutputControl((selectedMode.DIO0 == 1), (selectedMode.DIO1 == 1), (selectedMode.DIO2 == 1));
                    SampleMode = selectedMode.ModeNumber;
                    Description = selectedMode.Description;
                    Bandwidth = selectedMode.Bandwidth;
                    // These two keys go in before the XML attributes. If the matching row also has
                    // a Bandwidth or SampleMode attribute, Add throws and the method returns
                    // false.
                    Attributes.Add("Bandwidth",selectedMode.Bandwidth);
                    Attributes.Add("SampleMode", selectedMode.ModeNumber);
                    // Takes every attribute of each row whose Mode text equals the mode number in
                    // decimal. For example, mode 5 matches Mode="5" but not "05". If two rows
                    // match, their shared attribute names make Add throw.
                    foreach (XAttribute e in
                        from i in XDocument.Load(stream).Descendants("row")
                        where (string)i.Attribute("Mode") == SampleMode.ToString()
                        from a in i.Attributes() select a)
                    {
                        // The row's Description replaces the one taken from the universal table.
                        // Non-numeric values are stored as -1, and the Mode attribute itself is
                        // stored as an integer.
                        if(e.Name.LocalName.Equals("Description")) this.Description = e.Value;
                        else if (int.TryParse(e.Value, out int res))
                        {
                            Attributes.Add(e.Name.LocalName, res);
                        }
                        else
                        {
                            Attributes.Add(e.Name.LocalName, -1);
                        }
                    }

                }
            }
            catch (Exception)
            {
                // Covers a missing resource or description as well as duplicate attribute names.
                // The message does not say which one occurred.
                ApiTrace.Message("Failed to load sample modes...");
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Empty internal class with no members.
    /// </summary>
    internal class NamespaceDoc
    {
    }

}
