/*
 * Holds one set of trace and amplitude settings as plain values: per-trace states, amplitude
 * units, reference level and scale, and correction-file choices. The constructor fills in
 * defaults, GetCustomPropertyHelper exposes each value under a string name through a getter and
 * setter pair, and Clone copies the whole set. The snapshot shares no state with other objects
 * except through references that Clone copies. Clone expects TheTraceStates to be non-null, which
 * the constructor ensures until the property is set again.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    //////////////////////////////////////////////////////////////////////
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GpsaTraceControlSnapshot : ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// These two are public fields, not properties, yet they are still exposed by name through
        /// the helper list, at its end. MemberwiseClone leaves the clone pointing at the same
        /// strings, which cannot be changed in place, so a new name set on one snapshot does not
        /// show in the other.
        /// </summary>
        public string                     CableCorrectionsFileName;
        public string                     AntennaCorrectionsFileName;

        //////////////////////////////////////////////////////////////////////
        public TraceState CurrentTraceState { get; set; }
        /// <summary>
        /// The constructor sets this to 1. Nothing here ties it to an index in TheTraceStates,
        /// whose first element is index 0.
        /// </summary>
        public int        SelectedTraceNum  { get; set; }
        /// <summary>
        /// Starts equal to Constants.NumTraces, the same count used for the array length. Nothing
        /// here keeps the two in step when either is set later.
        /// </summary>
        public int        NumActiveTraces   { get; set; }

        /// <summary>
        /// One entry per trace, with length Constants.NumTraces at construction. The setter accepts
        /// an array of any length, or null, and Clone then copies whatever array is held.
        /// </summary>
        public TraceState[] TheTraceStates { get; set; }

        /// <summary>
        /// The constructor never sets this, so it starts at the enum's default, the member with
        /// value 0.
        /// </summary>
        public AmplitudeScaleType OutputAmplitudeScale { get; set; }

        public YAxisUnit PresentationAmplitudeUnit { get; set; }

        public YAxisUnit MechanicalAmplitudeUnit { get; set; }

        public FlexiYUnitEnum FlexiAmplitudeUnit { get; set; }

        public double ReferenceLevel_dBm { get; set; }

        public double ScalePerDivision_dB { get; set; }
        public int    ReferencePosition   { get; set; }

        public bool AmplitudeCorrectionsOn { get; set; }
        public bool AntennaAmpcorLoadEnable { get; set; }
        public bool CableAmpcorLoadEnable   { get; set; }

        /// <summary>
        /// Both aux file indices start at 1 and are stored without any range check.
        /// </summary>
        public int AntennaAmpcorAuxFileDex { get; set; }        
        public int CableAmpcorAuxFileDex   { get; set; }

        public FileSystemStorageDevice CorrectionFileStorageDevice { get; set; }
        /// <summary>
        /// default(YAxisUnit) is whichever member has value 0, so this can differ from the
        /// ABSOLUTE_DBM used for the other two units.
        /// </summary>
        public YAxisUnit AntennaTransducerUnit { get; set; }

        //////////////////////////////////////////////////////////////////////
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // Each entry pairs a name with a getter taking (snapshot, index) and a setter taking
            // (snapshot, value, index). Every lambda here ignores index, because none of these
            // values is indexed per element, and TheTraceStates is read and written as a whole
            // array. The names are string literals, so renaming a member leaves its entry under
            // the old name. A member added to the class is reachable through the helper only once
            // it is also added to this list, which is turned into an array before it is handed
            // over.
            return new CustomPropertyHelper(new List<ISnapshotPropertyInfo>
                {
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, TraceState>("CurrentTraceState",
                                                                                 (snapshot, index) => snapshot.CurrentTraceState,
                                                                                 (snapshot, value, index) => snapshot.CurrentTraceState = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, int>("SelectedTraceNum",
                                                                          (snapshot, index) => snapshot.SelectedTraceNum,
                                                                          (snapshot, value, index) => snapshot.SelectedTraceNum = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, int>("NumActiveTraces",
                                                                          (snapshot, index) => snapshot.NumActiveTraces,
                                                                          (snapshot, value, index) => snapshot.NumActiveTraces = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, TraceState[]>("TheTraceStates",
                                                                                 (snapshot, index) => snapshot.TheTraceStates,
                                                                                 (snapshot, value, index) => snapshot.TheTraceStates = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, AmplitudeScaleType>("OutputAmplitudeScale",
                                                                                 (snapshot, index) => snapshot.OutputAmplitudeScale,
                                                                                 (snapshot, value, index) => snapshot.OutputAmplitudeScale = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, YAxisUnit>("PresentationAmplitudeUnit",
                                                                          (snapshot, index) => snapshot.PresentationAmplitudeUnit,
                                                                          (snapshot, value, index) => snapshot.PresentationAmplitudeUnit = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, YAxisUnit>("MechanicalAmplitudeUnit",
                                                                          (snapshot, index) => snapshot.MechanicalAmplitudeUnit,
                                                                          (snapshot, value, index) => snapshot.MechanicalAmplitudeUnit = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, FlexiYUnitEnum>("FlexiAmplitudeUnit",
                                                                          (snapshot, index) => snapshot.FlexiAmplitudeUnit,
                                                                          (snapshot, value, index) => snapshot.FlexiAmplitudeUnit = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, double>("ReferenceLevel_dBm",
                                                                          (snapshot, index) => snapshot.ReferenceLevel_dBm,
                                                                          (snapshot, value, index) => snapshot.ReferenceLevel_dBm = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, double>("ScalePerDivision_dB",
                                                                          (snapshot, index) => snapshot.ScalePerDivision_dB,
                                                                          (snapshot, value, index) => snapshot.ScalePerDivision_dB = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, int>("ReferencePosition",
                                                                                 (snapshot, index) => snapshot.ReferencePosition,
                                                                                 (snapshot, value, index) => snapshot.ReferencePosition = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, bool>("AmplitudeCorrectionsOn",
                                                                                 (snapshot, index) => snapshot.AmplitudeCorrectionsOn,
                                                                                 (snapshot, value, index) => snapshot.AmplitudeCorrectionsOn = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, bool>("AntennaAmpcorLoadEnable",
                                                                                 (snapshot, index) => snapshot.AntennaAmpcorLoadEnable,
                                                                                 (snapshot, value, index) => snapshot.AntennaAmpcorLoadEnable = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, bool>("CableAmpcorLoadEnable",
                                                                                 (snapshot, index) => snapshot.CableAmpcorLoadEnable,
                                                                                 (snapshot, value, index) => snapshot.CableAmpcorLoadEnable = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, int>("AntennaAmpcorAuxFileDex",
                                                                                 (snapshot, index) => snapshot.AntennaAmpcorAuxFileDex,
                                                                                 (snapshot, value, index) => snapshot.AntennaAmpcorAuxFileDex = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, int>("CableAmpcorAuxFileDex",
                                                                                 (snapshot, index) => snapshot.CableAmpcorAuxFileDex,
                                                                                 (snapshot, value, index) => snapshot.CableAmpcorAuxFileDex = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, FileSystemStorageDevice>("CorrectionFileStorageDevice",
                                                                                 (snapshot, index) => snapshot.CorrectionFileStorageDevice,
                                                                                 (snapshot, value, index) => snapshot.CorrectionFileStorageDevice = value),
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, YAxisUnit>("AntennaTransducerUnit",
                                                                                 (snapshot, index) => snapshot.AntennaTransducerUnit,
                                                                                 (snapshot, value, index) => snapshot.AntennaTransducerUnit = value),   
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, string>("CableCorrectionsFileName",
                                                                                 (snapshot, index) => snapshot.CableCorrectionsFileName,
                                                                                 (snapshot, value, index) => snapshot.CableCorrectionsFileName = value),  
                    new CustomPropertyInfo<GpsaTraceControlSnapshot, string>("AntennaCorrectionsFileName",
                                                                                 (snapshot, index) => snapshot.AntennaCorrectionsFileName,
                                                                                 (snapshot, value, index) => snapshot.AntennaCorrectionsFileName = value),                      
                }.ToArray());
        }
        
        //////////////////////////////////////////////////////////////////////
        public GpsaTraceControlSnapshot()
        {
            // The constructor reads Constants.NumTraces once, so the array length and
            // NumActiveTraces both come from the same value.
            int maxNumTraces = Constants.NumTraces;

            NumActiveTraces = maxNumTraces;
            // The constructor starts with trace 1 selected and every trace counted as active.
            SelectedTraceNum = 1;

            TheTraceStates = new TraceState[maxNumTraces];
            for (int i = 0; i < maxNumTraces; i++)
            {
                // The int is cast straight to the enum, and C# does not check that the value is a
                // defined member. The first trace gets the member with value 0 and every other
                // trace gets the one with value 5. If Constants.NumTraces were 4, the array would
                // hold the values 0, 5, 5, 5.
                TraceState theTraceState = (TraceState) (i == 0 ? 0 : 5);
                TheTraceStates[i] = theTraceState;
            }

            // This is set on its own and is not read from TheTraceStates, so it need not match the
            // state of the selected trace.
            CurrentTraceState = TraceState.CLEAR_WRITE;

            // The presentation and mechanical units start out the same. Each can later be set
            // independently.
            PresentationAmplitudeUnit = YAxisUnit.ABSOLUTE_DBM;
            MechanicalAmplitudeUnit = YAxisUnit.ABSOLUTE_DBM;
            FlexiAmplitudeUnit = FlexiYUnitEnum.LINLOG;

            // These defaults start with a 0 dBm reference level, 10 dB per division and reference
            // position 0.
            ReferenceLevel_dBm = 0;
            ScalePerDivision_dB = 10;
            ReferencePosition = 0;
            // All corrections start off, and neither correction file is marked for loading.
            AmplitudeCorrectionsOn =  false;
            AntennaAmpcorLoadEnable = false;
            CableAmpcorLoadEnable   = false;
            AntennaAmpcorAuxFileDex = 1;
            CableAmpcorAuxFileDex   = 1;
            // Correction files are looked for on the physical storage device unless this is
            // changed.
            CorrectionFileStorageDevice = FileSystemStorageDevice.PHYSICAL_STORAGE_DEVICE;
            AntennaTransducerUnit = default(YAxisUnit);

            // Default names only; no file of either name has to exist.
            CableCorrectionsFileName = "MyCable";
            AntennaCorrectionsFileName = "MyAntenna";
        }

		//////////////////////////////////////////////////////////////////////
        public object Clone()
        {
            // MemberwiseClone copies every field at once. Value-typed members such as the ints,
            // doubles, bools and enums get their own copies, while reference-typed members,
            // including the array handled next, still point at the original's objects.
            GpsaTraceControlSnapshot clone = (GpsaTraceControlSnapshot) MemberwiseClone();

            // Without this copy the clone and the original would share one array, so a change to a
            // trace state in either would show in both. TraceState is an enum, so the copied array
            // holds its own values. If TheTraceStates is null, this line throws.
            clone.TheTraceStates = (TraceState[]) clone.TheTraceStates.Clone();

            // The clone is returned as object to satisfy ICloneable, so callers must cast it back
            // to GpsaTraceControlSnapshot.
            return clone;
        }
    }
}
