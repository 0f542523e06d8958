using System;
using FILiteNameSpace;
using Agilent.CYVOTOR.Explorer.Utility;
using System.Windows.Forms;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// This saved istate was the first to have the snapshot class embedded for save and restore.
    /// </summary>
    public class Constants
    {
        public const int AUG2010_UNITCONVERSION_ISTATE_REVISION = 3;
        public const int JUNE2010_SCPI_RELEASE_ISTATE_REVISION = 2;
        public const int ANCHOR_DREF_MKRS_ISTATE_REVISION = 1;
        public const int EARLY_UNKNOWN_GPSA_ISTATE_REVISION = -1;
        public const int BOGUS_GPSA_ISTATE_REVISION = -99;
        /// <summary>
        /// Saved states are tagged with this revision; raise it together with any new revision
        /// constant when the saved layout changes.
        /// </summary>
        public const int CURRENT_GPSA_ISTATE_REVISION = AUG2010_UNITCONVERSION_ISTATE_REVISION;

        public const bool ENABLE_INDEPENDENT_SOURCE = true;
        public const bool ENABLE_DUAL_SEGMENT_SAMEAS = false;
        public const int NumTraces = 4;

        /// <summary>
        ///  This limit is no longer applied---with 1M measurement records possible,
        ///  and in all the proposed circumstances,a single sweep is actually allowed.
        ///  Changing this value back to something near 5000 may not appropriately
        ///  reflect the actual range of dwell settings that are allowed, most server's
        ///  processing load will not allow it, and may result in MRU crash. At the same
        ///  time, data is available in simple pump mode when only one sweep is wanted.
        /// </summary>
        public const int MAX_DWELL_COUNT = 5000;
        public const int MAX_ALLOWABLE_RECORDED_TRACES = 1000000;

        public const double MegaHertz = 1.0e+6;
        public const double SA_FREQ_OVERRANGE = 1.0e+8;
        public const double NOM_MIN_BUMP_NONZSPAN_SPAN = 100000.0;
        public const double MIN_FREQ_CONTROL_RESOLUTION = 1.0;  // used to be Resolution (150 Hz zspan)
        public const double MIN_NONZEROSPAN_SPAN = 10.0;

        // We pretty much allow any settings. From SA tuning, Settings will still be clamped anyway
        // according to what SA measurement specifications are.
        public const double SaMinSpan = 0.0;

        public const double DefaultChannelPowerIBW = 2.0e+6;
        public const double DefaultChannelPowerSpanIBWRatio = 1.5;
        
        public const int NUM_GENERAL_LIMITLINES = 10;
        public const int NUM_FREQMASKTRIGGER_LIMITLINES = 10;

        public const int MIN_RFATTEN = 0;
        public const int MIN_STEP_RFATTEN = 5;
        public const int MAX_LB_RFATTEN = 31;
        public const int MAX_HB_RFATTEN = 35;
        public const int MAX_CommonBand_RFATTEN = 30;   // starting with PXIe-M8963A Release E
        /// <summary>
        /// MAX_RFATTEN and MAX_IFATTEN are mutable defaults; EstablishGpsaLicensedOptions raises them on the high band platform.
        /// </summary>
        public static int MAX_RFATTEN = MAX_LB_RFATTEN;
        public static int MAX_IFATTEN = 7;
        /// <summary>
        /// Copied once from MAX_RFATTEN at type initialization, so the HB override of MAX_RFATTEN
        /// does not update this value.
        /// </summary>
        public static int CurrentMaxRfAtten = MAX_RFATTEN;
        public static int CurrentQuantumRfAtten = 1;

        public const double MaxIntegrationBW = 3.0e+9;
        public const double MinIntegrationBW = 100.0;


        public const double MaxAcpOffsetFreq = 5.0e+8;
        public const double MinAcpOffsetFreq = 0.0;


        public static double SaMaxFreq = 6.0e+9;
        public static double SaMinFreq = 0.0;
        public static double SaMaxSpan = 6.0e+9;
        public static double SaNominalCF = 3.0e+9;
        public static double LicensedMaxFreqRange = 6.0e+9;
        public static bool OptionInterferenceAnalyzer = false;
        public static bool OptionPreAmpForSA = false;

        public static void EstablishGpsaLicensedOptions(ILicensingService service)
        {
            // Must run before the platform switch, since the HB case caps this value at 26.5 GHz.
            LicensedMaxFreqRange = service.GetLicensedMaximumFrequencyRange();

            // PreAmp is set and cleared independently from power range selection
            OptionPreAmpForSA = service.IsFeatureLicensed("PreAmpForSpectrumAnalyzer");
            OptionInterferenceAnalyzer = service.IsFeatureLicensed("InterferenceAnalyzer");

            // A Model registration at index 0 is assumed; the cast and the property access fail if
            // none is registered.
            FoxHwPlatform platform = ((ModelInfo)CapabilityRegistrar.Instance.Get(CapabilityRegistrar.Category.Model,
                    0, typeof(ModelInfo))).HwPlatform;

            // The high band platform always has the preamp and interference analyzer,
            // a larger attenuator range, and its licensed frequency range is capped.
            switch (platform)
            {
                case FoxHwPlatform.HB:
                    // On HB these options are set true regardless of what the license check
                    // returned above.
                    OptionPreAmpForSA = true;
                    OptionInterferenceAnalyzer = true;
                    MAX_RFATTEN = MAX_HB_RFATTEN;
                    MAX_IFATTEN = 15;
                    if (LicensedMaxFreqRange > 2.65E10)
                    {
                        LicensedMaxFreqRange = 2.65E10;
                    }
                    break;
                default:
                    break;
            }

        }

        // Possibly may want a default constructor in the future.
        public Constants()
        {
        }

        // list of resolution BW steps to use for up/down keys and knob steps
        static public double[] SaBwSteps = new double[] { 2e6, 1e6, 300e3, 100e3, 30e3, 
            10e3, 3e3, 1e3, 300, 100, 30, 10, 3, 1 };

        static public double[] SpanStepSeq = new double[]{

            10.0, 20.0, 50.0, 
            100.0, 200.0, 500.0, 
            1000.0, 2000.0, 5000.0, 
            10000.0, 20000.0, 50000.0, 
            100000.0, 200000.0, 500000.0, 
            1000000.0, 2000000.0, 5000000.0,
            10000000.0, 20000000.0, 50000000.0,
            100e6, 200e6, 500e6, 1000e6, 2000e6, 5000e6,
            SaMaxSpan};

        // Up and down keys lists alternate with 1-2-5 values and multipliers of ten.
        static public double[] IntegrationBwSeq = new double[]{
            100.0, 200.0, 500.0, 1.0E+3, 2.0E+3, 5.0E+3,
            10.0E+3, 20.0E+3, 50.0E+3, 100.0E+3, 200.0E+3, 500.0E+3,
            1.0E+6, 2.0E+6, 5.0E+6, 10.0E+6, 20.0E+6, 50.0E+6, 100.0e6};

        static public double[] AcpOffsetFreqSeq = new double[]{
            1.0, 2.0, 5.0,
            10.0, 20.0, 50.0, 
			100.0, 200.0, 500.0, 
			1.0E+3, 2.0E+3, 5.0E+3, 
			10.0E+3, 20.0E+3, 50.0E+3, 
			100.0E+3, 200.0E+3, 500.0E+3,
            1.0E+6, 2.0E+6, 5.0E+6, 10.0E+6, 20.0E+6,  50.0E+6, 
            100.0E+6,
            200.0E+6,
            500.0E+6 };


        static public double[] ZspanSweepTimeStepSeq = new double[] {
            1.0e-6, 1.5e-6, 2.0e-6, 3.0e-6, 5.0e-6, 7.5e-6,
            1.0e-5, 1.5e-5, 2.0e-5, 3.0e-5, 5.0e-5, 7.5e-5,
            1.0e-4, 1.5e-4, 2.0e-4, 3.0e-4, 5.0e-4, 7.5e-4,
            1.0e-3, 1.5e-3, 2.0e-3, 3.0e-3, 5.0e-3, 7.5e-3,
            1.0e-2, 1.5e-2, 2.0e-2, 3.0e-2, 5.0e-2, 7.5e-2,
            1.0e-1, 1.5e-1, 2.0e-1, 3.0e-1, 5.0e-1, 7.5e-1, 1.0 };

        static public double[] TrigDelayTimeStepSeq = new double[] {
            1.0e-6, 1.5e-6, 2.0e-6, 3.0e-6, 5.0e-6, 7.5e-6,
            1.0e-5, 1.5e-5, 2.0e-5, 3.0e-5, 5.0e-5, 7.5e-5,
            1.0e-4, 1.5e-4, 2.0e-4, 3.0e-4, 5.0e-4, 7.5e-4,
            1.0e-3, 1.5e-3, 2.0e-3, 3.0e-3, 5.0e-3, 7.5e-3,
            1.0e-2, 1.5e-2, 2.0e-2, 3.0e-2, 5.0e-2, 7.5e-2,
            1.0e-1, 1.5e-1, 2.0e-1, 3.0e-1, 5.0e-1, 7.5e-1, 1.0, 1.5, 2.0, 3.0, 5.0,
            7.5, 10.0, 15.0, 20.0, 30.0, 50.0 };

        /// <summary>
        /// Slightly different, relaxed sequence applies
        /// when auto trigger mechanism is on.
        /// </summary>
        static public double[] AutoTrigTimeStepSeq = new double[] {
            1.0e-3, 1.5e-3, 2.0e-3, 3.0e-3, 5.0e-3, 7.5e-3,
            1.0e-2, 1.5e-2, 2.0e-2, 3.0e-2, 5.0e-2, 7.5e-2,
            1.0e-1, 1.5e-1, 2.0e-1, 3.0e-1, 5.0e-1, 7.5e-1, 1.0, 1.5, 2.0, 3.0, 5.0,
            7.5, 10.0, 15.0, 20.0, 30.0, 50.0 };

        /// <summary> Attenuator step seq. </summary>
        public static double[] AttenStepSeq = new double[] {
            5, 5, 10, 15, 20, 25, 30, MAX_LB_RFATTEN
        };


        static public double[] DwellStepSeq = new double[] {
            1, 2, 5, 10, 20, 50, 100, 200, 500, 1e3, 2e3, 5e3
        };

        static public double[] PlayTimeIntervalStepSeq = new double[] {
            0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0
        };
        static public double[] RecTimeIntervalStepSeq = new double[] {
            0.1, 0.2, 0.5, 1.0, 2.0, 5.0,
            10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 2000.0, 5000.0, 10000.0
        };
        static public double[] RecTimeDurationStepSeq = new double[] {
            1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0, 2000.0, 5000.0,
            10000.0, 20000.0, 50000.0, 100000.0, 200000.0, 500000.0, 1e+6
        };
    }

    /// <summary>
    /// A limited of snapshot for saving swapped out info.
    /// </summary>
    [Serializable]
    public class GpsaMeasSwapoutSnapshot
    {
        public double SpanFrequency { get; set; }

        public double ResolutionBandwidth { get; set; }
        public bool ResolutionBandwidthAuto { get; set; }

        public double VideoBandwidth { get; set; }
        public bool VideoBandwidthAuto { get; set; }

        public int NumberOfPoints { get; set; }

        public TriggerTypeEnum TriggerType { get; set; }
        public DetectionMode DetectorMode { get; set; }

        public int MinimumDwellPerBin { get; set; }
        public bool AutoDwell { get; set; }

        public AverageTypeEnum AverageType { get; set; }
        public int AvgOrHoldNumber { get; set; }
        public Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer.TraceState TraceOneState { get; set; }

        public SaRadioChannelStandard LastUseRadioChannelStandard { get; set; }

        public GpsaMeasSwapoutSnapshot()
        {
            // Initial trace A settings
            this.SpanFrequency = 100.0E+6;
            // The swapped-out defaults are a 100 MHz span with 1 MHz RBW and VBW over 401 points.
            this.ResolutionBandwidth = 1.0E+6;
            this.VideoBandwidth = 1.0E+6;
            this.MinimumDwellPerBin = 1;

            this.NumberOfPoints = 401;

            // non-control settings that need persistence 
            this.AvgOrHoldNumber = 10;
        }
    }
}
