using System;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>The 'GpsaDerived' class is a container for information derived from the snapshot
    /// configuration. So the spec could be reconstructed from snapshot (which as
    /// small as possible) and derived config (which is as large as its convenient).
    /// All members in this one are chosen to be serialized, we need them for
    /// remote control, aggregated load and save of panel settings, and saved test traces.
    /// </summary>
    public class GpsaDerived : System.ICloneable
    {
        /// <summary>
        /// The currently selected derived measurement (SaDerivedMeasSelect).
        /// </summary>
        public SaDerivedMeasSelect MeasSelect { get; set; }
        /// <summary>
        /// Should be same as a control selection.
        /// </summary>
        public SASweepType SweepType { get; set; }
        /// <summary>
        /// This is not controlled but the hardwares behavior is constant,
        /// whereas the normal detector is linear over some range.
        /// </summary>
        public DetectionMode Detector { get; set; }
        public AverageTypeEnum AverageType { get; set; }
        public YAxisUnit PresentationYAxisUnit { get; set; }
        /// <summary>
        /// The configured average length along with length of 1 for the default peak of log type.
        /// </summary>
        public int VbwAverageLength { get; set; }

        /// <summary>
        /// For convenient access, these conditions are precomputed.
        /// </summary>
        public bool IsZerospanMode { get; set; }

        /// <summary>
        /// Any of the general limit lines is on.
        /// </summary>
        public bool AnyGeneralLimitLineOn{get; set;}
        /// <summary>
        /// Any of the ten freq mask trigger limit lines is on.
        /// </summary>
        public bool AnyFreqMaskTriggerLimitLineOn{get; set;}
        /// <summary>
        /// Any of the four markers is on.
        /// </summary>
        public bool AnyMarkerOn{get; set;}
        /// <summary>
        /// Any of the four markers has a power measurement on.
        /// </summary>
        public bool AnyPowerMarkerFunction{get; set;}
        /// <summary>
        /// Any of the four markers has a frequency count function active.
        /// </summary>
        public bool AnyFreqCountMarker{get; set;}
        /// <summary>
        /// Trace is Average type and cycle is on.
        /// </summary>
        public bool AnyTraceAverage{get; set;}
        /// <summary>
        /// Trace is MaxHold type and cycle is on.
        /// </summary>
        public bool AnyTraceMaxHold{get; set;}
        /// <summary>
        /// Trace is MinHold type and cycle is on.
        /// </summary>
        public bool AnyTraceMinHold { get; set; }
        /// <summary>
        /// Specific answer to 'How many sweep iterations will pass before we do trace terminal action?'
        /// </summary>
        public int AvgOrHoldTerminalCount { get; set; }
        public double ChpSpanIbwTrackingRatio { get; set; }
        public bool ChpSpanIbwTrackingOn { get; set; }
        public double EffectiveResBw { get; set; }
        public FILiteNameSpace.FISpec.DifFilterShapeEnum IfBwFilterShape { get; set; }
        public double EquivalentNoiseBW { get; set; }
        public double AcpDerivedSpan { get; set; }
        public bool IsAntennaTransducerAmpcorOn { get; set; }

        // state variables for correction source loading from aggregated files
        public GPSA_CorrectionFactors.Corrections AntennaCorr;
        public GPSA_CorrectionFactors.Corrections CableCorr;
        public int AntennaCorrDataVintage { get; set; }
        public int CableCorrDataVintage { get; set; }

        /// <summary>
        /// This is written into the aggregated file. It the count of the specific case of
        /// period across segments over which a normalization should apply. Resets at each use
        /// interval end.
        /// </summary>
        public int IndepSourceNormalizationCountID { get; set; }
        /// <summary>
        /// That's because the aggregated data set type saved the whole reference trace
        /// </summary>
        public int IndepSourceNormalizeWithThisTraceDex { get; set; }
        /// <summary>
        /// The number of sweep points of the current configuration.
        /// </summary>
        public int NumberOfPoints { get; set; }

        public int NumPlaybackRecordsAvailable { get; set; }
        public int NumPlaybackStateRecordsAvailable { get; set; }

        public bool PlaybackSourceWasOn { get; set; }
        public bool PlaybackCorrectionsWereOn { get; set; }
        
        public RadioStandardParms RadioParms { get; set; }

        public object Clone()
        {
            // This is shallow: AntennaCorr, CableCorr and RadioParms are reference-type members,
            // and the clone shares those objects with the original.
            // no shallow copy members to clone any further
            return this.MemberwiseClone();
        }

        public bool IsMeasurement(SaDerivedMeasSelect meas)
        {
            return MeasSelect == meas;
        }

        public bool AnyMajorTraceCycle()
        {
            // True when any trace runs an average, max hold or min hold cycle.
            return AnyTraceAverage || AnyTraceMaxHold || AnyTraceMinHold;
        }

        public GpsaDerived()
        {
            // Span tracks the integration bandwidth at a ratio of 1.5 by default, for example a 2
            // MHz IBW gives a 3 MHz span.
            ChpSpanIbwTrackingRatio = Constants.DefaultChannelPowerSpanIBWRatio;
            ChpSpanIbwTrackingOn = true;
            // Starts out with no radio standard, matching IsNoRadioStandard on a fresh spec.
            RadioParms = RadioStandardParms.SpecifyRadioStandard(SaRadioChannelStandard.None);

            AntennaCorr = null;
            CableCorr = null;

            AntennaCorrDataVintage = 0;
            CableCorrDataVintage = 0;
            IndepSourceNormalizationCountID = 0;
            // A default of index 3 means the fourth trace is the normalization reference; it is
            // only used when IndepSourceNormalizeOn is set in the snapshot.
            IndepSourceNormalizeWithThisTraceDex = 3;
            PlaybackSourceWasOn  = false;
            PlaybackCorrectionsWereOn = false;
        }
    }
}
