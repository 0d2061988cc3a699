/*
 * Maps the arm and hand muscles named in two enums, split by body side, to short acronyms and to
 * full display names. It also lets callers go from either text form to the enum member, its side,
 * or the other text form. The constructor fills both lookup tables, which share the same fifteen
 * keys. Every lookup scans one table's values ignoring case, then uses the found key either on the
 * other table or to find its side.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CynoNo.AndroidPlot.Muscles
{
    public class ForearmMuscles : Muscles
    {
        /// <summary>
        /// Acronym for each enum member; filled once by the constructor and only read afterwards in
        /// this class.
        /// </summary>
        private Dictionary<Enum, string> mMusclesAcr;
        public override Dictionary<Enum, string> MusclesAcronym { get => mMusclesAcr; }

        private Dictionary<Enum, string> mMusclesFullName;
        public override Dictionary<Enum, string> MusclesFullName { get => mMusclesFullName; }

        public enum Anterior
        {
            AnteriorDeltoid,
            BicepsBranchii,
            Brachioradialis,
            PronatorTeres,
            FlexorCarpiRadialis,
            FlexorDigitorumSuperficialis,
            AbductorPollicisBrevis,
            AbductorDigitiMinimi
        }

        public enum Posterior
        {
            PosteriorDeltoid,
            TricepsBranchii,
            ExtensorCarpiRadialis,
            ExtensorCarpiUlnaris,
            ExtensorDigitorum,
            FirstDorsalInterosseous,
            FlexorCarpiUlnaris
        }

        /// <summary>
        /// Both tables must be built here, before any lookup, because every lookup method reads
        /// them and would fail on a null field.
        /// </summary>
        public ForearmMuscles()
        {
            InitializeAbbreviatedDict();
            InitializeFullNameDict();
        }

        /// <summary>
        /// Returns a two-item array of side name then enum member name, or null when nothing
        /// matches. The text is compared with acronyms when isAcronym is true and with full names
        /// otherwise. For example, "fcr" with isAcronym true yields { "Anterior",
        /// "FlexorCarpiRadialis" }.
        /// </summary>
        internal override string[] GetMuscleKey(string muscle, bool isAcronym = false)
        {
            if (isAcronym)
            {
                var key = mMusclesAcr.FirstOrDefault(x => x.Value.Equals(muscle, StringComparison.OrdinalIgnoreCase)).Key;
                // FirstOrDefault yields a default pair when nothing matches, and its Key is null
                // because Enum is a reference type, so null here means no match.
                if (key == null) return null;
                else
                {
                    var bodyPlane = GetBodyPlane(key.ToString());
                    var returnArr = new string[2] { bodyPlane, key.ToString() };
                    return returnArr;
                }
            }
            else
            {
                var key = mMusclesFullName.FirstOrDefault(x => x.Value.Equals(muscle, StringComparison.OrdinalIgnoreCase)).Key;
                if (key == null) return null;
                else
                {
                    var bodyPlane = GetBodyPlane(key.ToString());
                    var returnArr = new string[2] { bodyPlane, key.ToString() };
                    return returnArr;
                }
            }
        }

        /// <summary>
        /// Checks the member name against Anterior first, then Posterior, by exact name. The two
        /// enums share no names, so every key from the tables resolves to one side, while any other
        /// text gives an empty string.
        /// </summary>
        public string GetBodyPlane(string key)
        {
            if (Enum.IsDefined(typeof(Anterior), key)) return "Anterior";
            else if (Enum.IsDefined(typeof(Posterior), key)) return "Posterior";
            else return "";
        }

        /// <summary>
        /// Translates between the two text forms: an acronym returns its full name and a full name
        /// returns its acronym. For example, "Biceps Brachii" with isAcronym false gives "BB";
        /// unknown text gives null.
        /// </summary>
        public string getMuscleName(string muscleName, bool isAcronym)
        {
            if (isAcronym)
            {
                var key = mMusclesAcr.FirstOrDefault(x => x.Value.Equals(muscleName, StringComparison.OrdinalIgnoreCase)).Key;
                // This guard passes for any found key because both tables are built with the same
                // keys; a member added to only one table would make this return null.
                if (key != null && mMusclesFullName.ContainsKey(key))
                {
                    return mMusclesFullName[key];
                }
                else return null;
            }
            else
            {
                var key = mMusclesFullName.FirstOrDefault(x => x.Value.Equals(muscleName, StringComparison.OrdinalIgnoreCase)).Key;
                if (key != null && mMusclesAcr.ContainsKey(key))
                {
                    return mMusclesAcr[key];
                }
                else return null;
            }
        }

        private void InitializeAbbreviatedDict()
        {
            // Acronyms should stay unique, since the reverse lookups above return whichever
            // matching entry FirstOrDefault meets first.
            var dict = new Dictionary<Enum, string>
            {
                { Anterior.AnteriorDeltoid, "Delt(A)" },
                { Anterior.BicepsBranchii, "BB" },
                { Anterior.Brachioradialis, "BR" },
                { Anterior.PronatorTeres, "PT" },
                { Anterior.FlexorCarpiRadialis, "FCR" },
                { Anterior.FlexorDigitorumSuperficialis, "FDS" },
                { Anterior.AbductorPollicisBrevis, "APB" },
                { Anterior.AbductorDigitiMinimi, "ADM" },

                { Posterior.PosteriorDeltoid, "Delt(P)" },
                { Posterior.TricepsBranchii, "TB" },
                { Posterior.ExtensorCarpiRadialis, "ECR" },
                { Posterior.ExtensorCarpiUlnaris, "ECU" },
                { Posterior.ExtensorDigitorum, "ED" },
                { Posterior.FirstDorsalInterosseous, "FDI" },
                { Posterior.FlexorCarpiUlnaris, "FCU" },
            };

            mMusclesAcr = dict;
        }

        private void InitializeFullNameDict()
        {
            var dict = new Dictionary<Enum, string>
            {
                { Anterior.AnteriorDeltoid, "Deltoid (Anterior)" },
                { Anterior.BicepsBranchii, "Biceps Brachii" },
                { Anterior.Brachioradialis, "Brachioradialis" },
                { Anterior.PronatorTeres, "Pronator Teres" },
                { Anterior.FlexorCarpiRadialis, "Flexor Carpi Radialis" },
                { Anterior.FlexorDigitorumSuperficialis, "Flexor Digitorum Superficialis" },
                { Anterior.AbductorPollicisBrevis, "Abductor Pollicis Brevis" },
                { Anterior.AbductorDigitiMinimi, "Abductor Digiti Minimi" },

                { Posterior.PosteriorDeltoid, "Deltoid (Posterior)" },
                { Posterior.TricepsBranchii, "Triceps Brachii" },
                { Posterior.ExtensorCarpiRadialis, "Extensor Carpi Radialis" },
                { Posterior.ExtensorCarpiUlnaris, "Extensor Carpi Ulnaris" },
                { Posterior.ExtensorDigitorum, "Extensor Digitorum" },
                { Posterior.FirstDorsalInterosseous, "First Dorsal Interosseous" },
                { Posterior.FlexorCarpiUlnaris, "Flexor Carpi Ulnaris" }
            };

            mMusclesFullName = dict;
        }
    }
}
