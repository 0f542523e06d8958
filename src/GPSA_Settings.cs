/*
 * Holds one complete set of analyzer settings: a flat group of doubles, ints, bools and enum
 * selections, plus nine nested snapshot objects that hold further groups of settings. The
 * constructor seeds six values and leaves the rest at their type defaults, which means null for
 * all nine nested snapshots until a caller assigns them. GetCustomPropertyHelper publishes every
 * property under a string name with getter and setter delegates, so a snapshot property parser can
 * read and write the values by name. Clone gives the copy its own nested snapshots, and for that
 * all nine must be non-null.
 */
#region
using System;
using Agilent.Cdf.Api.UI;
#endregion
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// Runtime serialization with this attribute writes the compiler-generated backing fields of
    /// the auto-properties, so every nested snapshot type stored here must also be serializable for
    /// a whole instance to serialize.
    /// </summary>
    [Serializable]
    public class GPSA_Settings : System.ICloneable, ICustomPropertyProvider
    {
        #region Constructors

        /// <summary>
        /// Only six members get explicit values here. Every other double and int starts at 0, every
        /// bool at false, every enum at its zero value and every nested snapshot reference at null.
        /// Code that reads a nested snapshot on a freshly built instance, or calls Clone on it,
        /// therefore has to assign those snapshots first.
        /// </summary>
        public GPSA_Settings()
        {
            RadioChannelNumberStepSize   = 1;
            // The channel power integrated bandwidth starts from a shared constant rather than a
            // literal, so changing that constant changes the default for every new instance.
            cpIntegratingBW              = Constants.DefaultChannelPowerIBW;
            // Stored as a plain percentage, so 99 here means ninety-nine percent, not the fraction
            // 0.99.
            obwPowerPercentage           = 99;
            MinimumDwellPerBin           = 1;
            // SaSweepType starts as Auto and RfAttenDriveBand as CommonBandUsage; without these
            // lines both would hold whichever enum member has the value zero.
            SaSweepType                       = SASweepType.Auto;
            RfAttenDriveBand             = DriveAttenBandSelect.CommonBandUsage;
        }

        #endregion

        #region ICustomPropertyProvider Members
        // Provide custom property listing so that we can get trace data 
        // from snapshot properties.
        // This enables a parser to be configured with multiple settings, 
        // one defining the class name and object types.  Such a parser will
        // then automatically extract defined object types as snapshot properties. 
        // If the object type is defined as one that supports ICustomPropertyProvider,  
        // and that object is serialized in memory (#TCS_CONFIG.SERIALIZE = true), then
        // the property will be accessible via a CustomPropertyInfo wrapper.  
        // For .NET objects, those are sub-object nodes. Nested levels are specified 
        // with a period between the properties. 
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // Builds a new helper on each call from a fresh list, turned into an array, with one
            // entry for each of the class's 46 properties. Each entry pairs a string name with a
            // getter and a setter lambda that read or assign that property directly and ignore the
            // index array. The names are separate string literals, so renaming a property leaves
            // its published name unchanged until the string is edited too. Getters for nested
            // snapshots hand out the live reference, so changes made through it alter this
            // instance.
            return new CustomPropertyHelper(new System.Collections.Generic.List<ISnapshotPropertyInfo>
            {
                new CustomPropertyInfo<GPSA_Settings, GpsaFlowControlSnapshot                           >("FlowControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.FlowControl;                     }, 
                    (GPSA_Settings snapshot, GpsaFlowControlSnapshot value, object[] index) => { snapshot.FlowControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, GpsaTnLControlSnapshot >("TnLControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.TnLControl;                     }, 
                    (GPSA_Settings snapshot, GpsaTnLControlSnapshot value, object[] index) => { snapshot.TnLControl    = value; }),

                new CustomPropertyInfo<GPSA_Settings, double>("StartFrequency",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.StartFrequency;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.StartFrequency    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("StopFrequency",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.StopFrequency;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.StopFrequency    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("ResolutionBandwidth",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.ResolutionBandwidth;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.ResolutionBandwidth    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("ResolutionBandwidthAuto",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.ResolutionBandwidthAuto;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.ResolutionBandwidthAuto    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("CenterFrequency",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.CenterFrequency;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.CenterFrequency    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("CentFreqStepSize",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.CentFreqStepSize;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.CentFreqStepSize    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("CentFreqStepAuto",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.CentFreqStepAuto;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.CentFreqStepAuto    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("SpanFrequency",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.SpanFrequency;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.SpanFrequency    = value; }),
                new CustomPropertyInfo<GPSA_Settings, int   >("NumberOfPoints",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.NumberOfPoints;                     }, 
                    (GPSA_Settings snapshot, int value, object[] index) => { snapshot.NumberOfPoints    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("VideoBandwidth",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.VideoBandwidth;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.VideoBandwidth    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("VideoBandwidthAuto",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.VideoBandwidthAuto;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.VideoBandwidthAuto    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("RfAttenuation",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RfAttenuation;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.RfAttenuation    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("RfAttenuationAuto",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RfAttenuationAuto;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.RfAttenuationAuto    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("PreampOnState",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.PreampOnState;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.PreampOnState    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("ExternalGain_dB",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.ExternalGain_dB;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.ExternalGain_dB    = value; }),
                new CustomPropertyInfo<GPSA_Settings, int   >("UniqueMeasSpecId",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.UniqueMeasSpecId;                     }, 
                    (GPSA_Settings snapshot, int value, object[] index) => { snapshot.UniqueMeasSpecId    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("IsInStartStopEntryMode",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.IsInStartStopEntryMode;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.IsInStartStopEntryMode    = value; }),
                new CustomPropertyInfo<GPSA_Settings, DriveAttenBandSelect>("RfAttenDriveBand",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RfAttenDriveBand;                     }, 
                    (GPSA_Settings snapshot, DriveAttenBandSelect value, object[] index) => { snapshot.RfAttenDriveBand    = value; }),

                new CustomPropertyInfo<GPSA_Settings, GpsaTraceControlSnapshot>("TraceControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.TraceControl;                     }, 
                    (GPSA_Settings snapshot, GpsaTraceControlSnapshot value, object[] index) => { snapshot.TraceControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, GpsaTriggerControlSnapshot>("TriggerControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.TriggerControl;                     }, 
                    (GPSA_Settings snapshot, GpsaTriggerControlSnapshot value, object[] index) => { snapshot.TriggerControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, int  >("AvgOrHoldNumber",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.AvgOrHoldNumber;                     }, 
                    (GPSA_Settings snapshot, int value, object[] index) => { snapshot.AvgOrHoldNumber    = value; }),
                new CustomPropertyInfo<GPSA_Settings, DetectionMode>("DetectorMode",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.DetectorMode;                     }, 
                    (GPSA_Settings snapshot, DetectionMode value, object[] index) => { snapshot.DetectorMode    = value; }),
                new CustomPropertyInfo<GPSA_Settings, AverageTypeEnum>("AverageType",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.AverageType;                     }, 
                    (GPSA_Settings snapshot, AverageTypeEnum value, object[] index) => { snapshot.AverageType    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SASweepType>("SaSweepType",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.SaSweepType;                     }, 
                    (GPSA_Settings snapshot, SASweepType value, object[] index) => { snapshot.SaSweepType    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool     >("AutoDwell",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.AutoDwell;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.AutoDwell    = value; }),
                new CustomPropertyInfo<GPSA_Settings, int   >("MinimumDwellPerBin",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.MinimumDwellPerBin;                     }, 
                    (GPSA_Settings snapshot, int value, object[] index) => { snapshot.MinimumDwellPerBin    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("ZspanSweepTime",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.ZspanSweepTime;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.ZspanSweepTime    = value; }),
                new CustomPropertyInfo<GPSA_Settings, GpsaDiagnosticControlSnapshot>("DiagControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.DiagControl;                     }, 
                    (GPSA_Settings snapshot, GpsaDiagnosticControlSnapshot value, object[] index) => { snapshot.DiagControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SaChannelMeasSelect>("ChannelMeasSelect",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.ChannelMeasSelect;                     }, 
                    (GPSA_Settings snapshot, SaChannelMeasSelect value, object[] index) => { snapshot.ChannelMeasSelect    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SaInterferenceMeasSelect>("InterferenceMeasSelect",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.InterferenceMeasSelect;                     }, 
                    (GPSA_Settings snapshot, SaInterferenceMeasSelect value, object[] index) => { snapshot.InterferenceMeasSelect    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SaTuneAndListenMeasSelect>("TuneAndListenMeasSelect",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.TuneAndListenMeasSelect;                     }, 
                    (GPSA_Settings snapshot, SaTuneAndListenMeasSelect value, object[] index) => { snapshot.TuneAndListenMeasSelect    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SaRadioChannelStandard>("RadioChannelStandard",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RadioChannelStandard;                     }, 
                    (GPSA_Settings snapshot, SaRadioChannelStandard value, object[] index) => { snapshot.RadioChannelStandard    = value; }),
                new CustomPropertyInfo<GPSA_Settings, int>("RadioChannelNumberStepSize",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RadioChannelNumberStepSize;                     }, 
                    (GPSA_Settings snapshot, int value, object[] index) => { snapshot.RadioChannelNumberStepSize    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SaRadioChannelDirection>("RadioChannelDirection",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RadioChannelDirection;                     }, 
                    (GPSA_Settings snapshot, SaRadioChannelDirection value, object[] index) => { snapshot.RadioChannelDirection    = value; }),
                new CustomPropertyInfo<GPSA_Settings, SaRadioCenterTuneEntryUnit>("RadioCenterTuneEntryUnit",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RadioCenterTuneEntryUnit;                     }, 
                    (GPSA_Settings snapshot, SaRadioCenterTuneEntryUnit value, object[] index) => { snapshot.RadioCenterTuneEntryUnit    = value; }),
                new CustomPropertyInfo<GPSA_Settings,GpsaSpectrogramControlSnapshot >("SpectrogramControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.SpectrogramControl;                     }, 
                    (GPSA_Settings snapshot, GpsaSpectrogramControlSnapshot value, object[] index) => { snapshot.SpectrogramControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("cpIntegratingBW",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.cpIntegratingBW;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.cpIntegratingBW    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("obwPowerPercentage",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.obwPowerPercentage;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.obwPowerPercentage    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("chanmAvgOrHoldNumberEnable",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.chanmAvgOrHoldNumberEnable;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.chanmAvgOrHoldNumberEnable    = value; }),
                new CustomPropertyInfo<GPSA_Settings, bool  >("chanmRRCFilterOn",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.chanmRRCFilterOn;                     }, 
                    (GPSA_Settings snapshot, bool value, object[] index) => { snapshot.chanmRRCFilterOn    = value; }),
                new CustomPropertyInfo<GPSA_Settings, double>("chanmRRCFilterAlpha",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.chanmRRCFilterAlpha;                     }, 
                    (GPSA_Settings snapshot, double value, object[] index) => { snapshot.chanmRRCFilterAlpha    = value; }),

                new CustomPropertyInfo<GPSA_Settings, AdjacentChannelPowerControlSnapshot>("AcpControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.AcpControl;                     }, 
                    (GPSA_Settings snapshot, AdjacentChannelPowerControlSnapshot value, object[] index) => { snapshot.AcpControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, RecordPlaybackControlSnapshot>("RecPlayControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.RecPlayControl;                     }, 
                    (GPSA_Settings snapshot, RecordPlaybackControlSnapshot value, object[] index) => { snapshot.RecPlayControl    = value; }),
                new CustomPropertyInfo<GPSA_Settings, GpsaSourceControlSnapshot >("SourceControl",              
                    (GPSA_Settings snapshot, object[] index) => { return snapshot.SourceControl;                     }, 
                    (GPSA_Settings snapshot, GpsaSourceControlSnapshot value, object[] index) => { snapshot.SourceControl    = value; }),
            }.ToArray());
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Produces a copy whose scalar and enum values equal this instance's. Its nine nested
        /// snapshot properties are set to the results of those snapshots' own Clone methods rather
        /// than to the source's references. The result is typed as object, so callers cast it back
        /// to GPSA_Settings.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every value-type and enum property by value. For the nested
            // snapshots it copies only the references, so the clone points at the same nine
            // objects as the source until the lines below replace them.
            var clone = (GPSA_Settings) MemberwiseClone();

            // Each nested snapshot is replaced by its own Clone result, cast to the property's
            // declared type. The calls go through the clone's properties, which still hold the
            // source's references at this point, so the source's snapshots are the ones copied. If
            // any of the nine is null the call throws NullReferenceException. A Clone that returns
            // some other type makes the cast throw InvalidCastException.
            clone.TraceControl            = (GpsaTraceControlSnapshot)        clone.TraceControl.Clone();
            clone.TriggerControl          = (GpsaTriggerControlSnapshot)      clone.TriggerControl.Clone();
            clone.FlowControl             = (GpsaFlowControlSnapshot)         clone.FlowControl.Clone();
            clone.TnLControl              = (GpsaTnLControlSnapshot)          clone.TnLControl.Clone();
            clone.DiagControl             = (GpsaDiagnosticControlSnapshot)   clone.DiagControl.Clone();
            clone.SpectrogramControl      = (GpsaSpectrogramControlSnapshot)  clone.SpectrogramControl.Clone();
            clone.AcpControl              = (AdjacentChannelPowerControlSnapshot) clone.AcpControl.Clone();
            clone.RecPlayControl          = (RecordPlaybackControlSnapshot)   clone.RecPlayControl.Clone();
            clone.SourceControl           = (GpsaSourceControlSnapshot)       clone.SourceControl.Clone();
            

            // The object returned is the instance built above with its snapshot references already
            // swapped, so callers never receive the shared references that MemberwiseClone put in
            // place.
            return clone;



        }
        #endregion

        #region Properties

        //***********************************
        // Keep the duplicate settings in a snapshot member (at the top)
        //***********************************
        public GpsaFlowControlSnapshot    FlowControl  { get; set; }
        /// <summary>
        /// FlowControl and TnLControl are nested snapshots declared first, and they also come first
        /// in the published property list. Both must be set before Clone runs.
        /// </summary>
        public GpsaTnLControlSnapshot     TnLControl   { get; set; }

        //***********************************
        // Keep the frequency settings in a snapshot member
        //***********************************
        public double StartFrequency              { get; set; }   // Hz
        /// <summary>
        /// Start, stop, center and span are stored independently. No setter here derives one from
        /// the others or checks that start lies below stop, so any coupling between them has to be
        /// applied by the code that assigns them.
        /// </summary>
        public double StopFrequency               { get; set; }   // Hz
        public double ResolutionBandwidth         { get; set; }   // Hz
        /// <summary>
        /// The Auto flags here and below are stored next to their values, but no code in this class
        /// uses them. Setting one to true does not recompute ResolutionBandwidth, CentFreqStepSize
        /// or VideoBandwidth.
        /// </summary>
        public bool   ResolutionBandwidthAuto     { get; set; }
        public double CenterFrequency             { get; set; }   // Hz
        public double CentFreqStepSize            { get; set; }   // Hz
        public bool   CentFreqStepAuto            { get; set; }
        public double SpanFrequency               { get; set; }   // Hz
        /// <summary>
        /// Starts at 0 because the constructor leaves it unset, so a new instance reports zero
        /// points until one is assigned.
        /// </summary>
        public int    NumberOfPoints              { get; set; }
        public double VideoBandwidth              { get; set; }   // Hz
        public bool   VideoBandwidthAuto          { get; set; }

        //***********************************
        //Keep the amplitude settings in a snapshot member
        //***********************************
        public double RfAttenuation               { get; set; }   // dB
        public bool   RfAttenuationAuto           { get; set; }
        public bool   PreampOnState               { get; set; }
        /// <summary>
        /// Like the other amplitude values it is stored exactly as given; nothing in this class
        /// combines it with RfAttenuation.
        /// </summary>
        public double ExternalGain_dB             { get; set; }

        /// <summary>
        /// As an int it defaults to 0 and is copied by value in Clone, so a copy keeps the same id
        /// as its source unless the caller changes it.
        /// </summary>
        public int UniqueMeasSpecId        { get; set; }         // Unique reference id we use to reference the measurement
                                                                 // spec instance can be a CHxx id or MarkerNo.
        public bool IsInStartStopEntryMode { get; set; }

        /// <summary>
        /// Starts as DriveAttenBandSelect.CommonBandUsage from the constructor and, being an enum,
        /// is copied by value in Clone.
        /// </summary>
        public DriveAttenBandSelect  RfAttenDriveBand   { get;  set;  }

        /// <summary>
        /// TraceControl and TriggerControl are two of the nine nested snapshots that Clone copies
        /// one by one. Both are null on a new instance until assigned.
        /// </summary>
        public GpsaTraceControlSnapshot     TraceControl            { get; set; }
        public GpsaTriggerControlSnapshot   TriggerControl          { get; set; } 
        /// <summary>
        /// Defaults to 0, since the constructor leaves it unset, and no range is enforced on what
        /// is stored.
        /// </summary>
        public int                          AvgOrHoldNumber         { get; set; }   // AKA Num Avg
        public DetectionMode                DetectorMode            { get; set; }
        public AverageTypeEnum              AverageType             { get; set; }

        public SASweepType                       SaSweepType                  { get; set; }
        public bool                         AutoDwell               { get; set; }
        /// <summary>
        /// Set to 1 by the constructor while AutoDwell starts false; the two values are stored
        /// independently of each other.
        /// </summary>
        public int                          MinimumDwellPerBin      { get; set; }
        /// <summary>
        /// Defaults to 0 seconds; no setter enforces a positive value.
        /// </summary>
        public double                       ZspanSweepTime          { get; set; }       // units second

        /// <summary>
        /// Like the other nested snapshots it is null on a new instance, and Clone calls its Clone
        /// without a null check.
        /// </summary>
        public GpsaDiagnosticControlSnapshot DiagControl            { get; set; }       // For Diagnostic dialogs
        public SaChannelMeasSelect           ChannelMeasSelect      { get; set; }        // ACP, CHAN PWR or OBW
        public SaInterferenceMeasSelect      InterferenceMeasSelect { get; set; }        // CNI or AOI
        public SaTuneAndListenMeasSelect     TuneAndListenMeasSelect {get;set;}
        public SaRadioChannelStandard        RadioChannelStandard { get; set; }
        /// <summary>
        /// The constructor sets this step to 1. It is a plain int with no range check, so 0 or a
        /// negative step can still be assigned.
        /// </summary>
        public int                           RadioChannelNumberStepSize { get; set; }
        public SaRadioChannelDirection       RadioChannelDirection { get; set; }
        public SaRadioCenterTuneEntryUnit    RadioCenterTuneEntryUnit { get; set; }

        /// <summary>
        /// Published as SpectrogramControl in GetCustomPropertyHelper, where its getter returns
        /// this same reference rather than a copy.
        /// </summary>
        public GpsaSpectrogramControlSnapshot SpectrogramControl { get; set; }        // Spectrogram dialogs

        /// <summary>
        /// Seeded from Constants.DefaultChannelPowerIBW in the constructor and stored in Hz, like
        /// the frequency settings.
        /// </summary>
        public double    cpIntegratingBW          { get; set; }                       // Channel power integrated BW in Hz                            
        public double    obwPowerPercentage       { get; set; }                       // occupied bandwidth percentage value                            

        public bool      chanmAvgOrHoldNumberEnable { get; set; }                     // Channel measurement NumAvg enabled                            
        public bool      chanmRRCFilterOn         { get; set; }                       // RRC filter is used in the channel measurement on                            
        /// <summary>
        /// Stored regardless of chanmRRCFilterOn, so the alpha keeps its value, 0 by default, even
        /// while the filter flag is false.
        /// </summary>
        public double    chanmRRCFilterAlpha      { get; set; }                       // Channel measurement RRC filter alpha value                            

        /// <summary>
        /// These are the last three nested snapshots. With FlowControl, TnLControl, TraceControl,
        /// TriggerControl, DiagControl and SpectrogramControl they make up the nine references that
        /// Clone replaces. Any new nested snapshot property needs its own line in Clone and its own
        /// entry in GetCustomPropertyHelper.
        /// </summary>
        public AdjacentChannelPowerControlSnapshot AcpControl       { get; set; }         // For ACP dialog
        public RecordPlaybackControlSnapshot       RecPlayControl   { get; set; }
        public GpsaSourceControlSnapshot           SourceControl    { get; set; }         // For tracking gen
        
        #endregion
    }
}
