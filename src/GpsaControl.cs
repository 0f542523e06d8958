using Agilent.Cdf.Api.UI;

using System;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    #region Global Enum Type and Structure Definitions
    public enum AmplitudeScaleType
    {
        /// <summary>
        /// ScpiName holds the instrument command keyword; GuiName holds the on-screen label. Each
        /// member carries one of each, and the order of the two attributes within a member does not
        /// matter.
        /// </summary>
        [ScpiName("LOG")]
        [GuiName("Log")]
        Log,
        /// <summary>
        /// Linear is sent as LIN while the member name spells it out; map by attribute, not by enum
        /// name.
        /// </summary>
        [ScpiName("LIN")]
        [GuiName("Lin")]
        Linear
    }

    public enum AntennaUnitType
    {
        /// <summary>
        /// The GUI labels show decibel units (dBuV/m) while the member names show linear units; the
        /// label is what the user sees.
        /// </summary>
        [ScpiName("UVM")]
        [GuiName("dBuV/m")]
        uV_m,

        [ScpiName("UAM")]
        [GuiName("dBuA/m")]
        uA_m,

        [ScpiName("GAUSs")]
        [GuiName("dBG")]
        GAUSS,

        [ScpiName("PTESla")]
        [GuiName("dBpT")]
        PICOTESLA,

        [ScpiName("NONe")]
        [GuiName("None")]
        None
    }

    public enum AverageTypeEnum
    {
        [ScpiName("AUTO")]
        [GuiName("Auto")]
        Auto,

        [ScpiName("POWer")]
        [GuiName("Power")]
        PowerAvg,

        /// <summary>
        /// LOG is also the keyword for AmplitudeScaleType.Log, so a keyword alone does not identify
        /// which enum it belongs to.
        /// </summary>
        [ScpiName("LOG")]
        [GuiName("Log")]
        LogAvg
    }

    public enum CompensationControlMode
    {
        /// <summary>
        /// AUTO, ON and OFF reappear as keywords in other enums here; resolve a keyword against the
        /// enum the command expects.
        /// </summary>
        [ScpiName("AUTO")]
        [GuiName("Auto")]
        Auto,

        [ScpiName("ON")]
        [GuiName("On")]
        On,

        [ScpiName("OFF")]
        [GuiName("Off")]
        Off
    }
    /// <summary>
    /// Used for trace data transfers
    /// </summary>
    public enum DelimiterType
    {
        /// <summary>
        /// COMMA is the only delimiter defined, so trace data transfers here always use the comma
        /// form.
        /// </summary>
        [ScpiName("COM")]
        [GuiName("Comma")]
        COMMA,
    }

    public enum DetectionMode
    {
        /// <summary>
        /// The Auto, Normal, Positive, Negative, Sample and Average keywords keep the mixed case of
        /// the long command form; the upper-case part is the short form the instrument also
        /// accepts.
        /// </summary>
        [ScpiName("AUTO")]
        [GuiName("Auto")]
        Auto,

        [ScpiName("NORMal")]
        [GuiName("Normal")]
        Normal,

        [ScpiName("POSitive")]
        [GuiName("Positive Peak")]
        Positive,

        [ScpiName("NEGative")]
        [GuiName("Negative Peak")]
        Negative,

        [ScpiName("SAMPle")]
        [GuiName("Sample")]
        Sample,

        [ScpiName("AVERage")]
        [GuiName("Average")]
        Average
    }
    /// <summary>
    /// Specifies diagnostics simulation mode.  Use this command to speed measurements so that many different measurements can be tried. Can also be used to troubleshoot hardware.
    /// New to PXA A.05.00 (Synthesis Interface).
    /// </summary>
    public enum DiagSimMode
    {
        /// <summary>
        /// Disable all simulation functionality.
        /// </summary>
        [ScpiName("OFF")]
        [GuiName("Off")]
        Off,

        /// <summary>
        /// Only raw timing measurement.
        /// </summary>
        [GuiName("T")]
        [ScpiName("TIMing")]
        Timing,

        /// <summary>
        /// Single channel detect only.
        /// </summary>
        [ScpiName("SCHAnnel")]
        [GuiName("SC")]
        SingleChannel,

        /// <summary>
        /// Always dirty, but no delay.
        /// </summary>
        [GuiName("D")]
        [ScpiName("ADIRty")]
        AlwaysDirty,

        /// <summary>
        /// Simulate only graphics.
        /// </summary>
        [GuiName("G")]
        [ScpiName("GRAPhics")]
        Graphics,

        /// <summary>
        /// Feature connections - for ADS simulation
        /// </summary>
        [ScpiName("FCON")]
        [GuiName("F")]
        FeatureCon,

        /// <summary>
        /// Read in the simulation raw signal file from SDF.  This mode of operation will not work on
        /// PC based boards since ASD.tmp, must be on the target tucan in order to read SDF.
        /// </summary>
        [GuiName("R")]
        [ScpiName("SRAW")]
        SimRawSignal,

        /// <summary>
        /// Enables the step-mode for gated sweeps.
        /// </summary>
        [GuiName("EGS")]
        [ScpiName("EGST")]
        EnableGatedStep,
    }

    /// <summary>
    /// Specifies what attenuation setting should be used by the drive function.
    /// </summary>
    public enum DriveAttenBandSelect
    {
        /// <summary>
        /// Use the Common attenuation setting
        /// </summary>
        [ScpiName("COMMon")]
        [GuiName("Common")]
        CommonBandUsage,

        /// <summary>
        /// Use the Low Band attenuation setting
        /// </summary>
        [ScpiName("LBANd")]
        [GuiName("LowBand")]
        LowBandUsage,

        /// <summary>
        /// Use the High Band attenuation setting
        /// </summary>
        [ScpiName("HBANd")]
        [GuiName("HiBand")]
        HighBandUsage,
    }

    public enum FrequencyUnitType
    {
        [ScpiName("HZ")]
        [GuiName("Hz")]
        Hz,

        [ScpiName("KHZ")]
        [GuiName("kHz")]
        kHz,

        [ScpiName("MHZ")]
        [GuiName("MHz")]
        MHz,

        [ScpiName("GHZ")]
        [GuiName("GHz")]
        GHz
    }

    public enum IndependentSourceMode
    {
        [ScpiName("CW")]
        [GuiName("CW")]
        IndepCW,
        /// <summary>
        /// The S/R label shortens the stimulus-response tracking sweep; the keyword is SRTS.
        /// </summary>
        [ScpiName("SRTS")]
        [GuiName("S/R")]
        StimRespTrackingSweep,
    }

    public enum InterpolationType
    {
        /// <summary>
        /// Here the GUI labels are upper case and identical to the keywords, unlike the other
        /// enums.
        /// </summary>
        [ScpiName("LIN")]
        [GuiName("LIN")]
        LIN,
        [ScpiName("LOG")]
        [GuiName("LOG")]
        LOG,
    }

    /// <summary>
    /// Defines a construct that contains two boolean values indicating if ADC measurement
    /// over range or measurement uncal status has occurred during the last reading of a trace.
    /// </summary>
    public struct SARPTraceStatus
    {
        /// <summary>
        /// Set when the ADC went over range during the last trace reading; both flags describe that
        /// one reading only, so read them together with the trace they came back with.
        /// </summary>
        public bool WasAdcOverRange;
        public bool WasMeasUncal;
        /// <summary>
        /// GPSA.FetchData will return the TRENCal sweep time from the ResultSweepTime property.
        /// This provides an indication that results from different points are being returned.
        /// </summary>
        public double ResultSweepTime;
    }

    /// <summary>
    /// Used as a parameter for SensorEx.SetSweepType
    /// Used for RBW type selection
    /// </summary>
    public enum SASweepType
    {
        /// <summary>
        /// Members share keywords with other enums (AUTO, FFT, STEP); conversions must be per enum
        /// type.
        /// </summary>
        [ScpiName("AUTO")]
        [GuiName("Auto")]
        Auto,

        [ScpiName("FFT")]
        [GuiName("FFT")]
        FFT,
        
        [ScpiName("STEP")]
        [GuiName("Step")]
        Step
    }

    /// <summary>
    /// Selects the Channel measurement method
    /// </summary>
    public enum SaChannelMeasSelect
    {
        /// <summary>
        /// Select this method to disable all channel measurements
        /// </summary>
        [ScpiName("NONE")]
        [GuiName("None")]
        None,
        /// <summary>
        /// ACPR, CHP and OBW are the keywords that SaDerivedMeasSelect's ChannelPower,
        /// AdjacentChannelPower and OccupiedBW members map to.
        /// </summary>
        [ScpiName("CHP")]
        [GuiName("Channel Power")]
        ChannelPower,
        [ScpiName("OBW")]
        [GuiName("Occupied BW")]
        OccupiedBW,
        /// <summary>
        /// The GUI name here is a resource key for a two-line title rather than literal label text,
        /// unlike the other labels in this enum, so whatever resolves GuiName must look it up
        /// before display.
        /// </summary>
        [ScpiName("ACPR")]
        [GuiName("AdjacentChannelPower_2lineTitle")]
        AdjacentChannelPower
    }

    /// <summary>
    /// Used in the ViewTab
    /// Selects the derived measurement option.
    /// </summary>
    public enum SaDerivedMeasSelect
    {
        /// <summary>
        /// Turn off the option selected in the previous state.
        /// Corresponds to .SaChannelMeasSelect.None, .SaInterferenceMeasSelect.None,
        /// .SaTuneAndListenMeasSelect.None.
        /// </summary>
        [GuiName("None")]
        None,

        /// <summary>
        /// CHP -- .SaChannelMeasSelect.CHP
        /// </summary>
        [GuiName("CHP")]
        ChannelPower,

        /// <summary>
        /// OBW -- .SaChannelMeasSelect.OBW
        /// </summary>
        [GuiName("OBW")]
        OccupiedBW,

        /// <summary>
        /// ACPR -- .SaChannelMeasSelect.ACPR
        /// </summary>
        [GuiName("ACPR")]
        AdjacentChannelPower,

        /// <summary>
        /// Dual Segment has no counterpart in SaChannelMeasSelect, SaInterferenceMeasSelect or
        /// SaTuneAndListenMeasSelect, and like every member of this enum it carries no ScpiName, so
        /// it is a view choice only and is never sent to the instrument as a keyword.
        /// </summary>
        [GuiName("Dual Segment")]
        DualSegment,

        /// <summary>
        /// Corresponds to .SaInterferenceMeasSelect.Spectrogram
        /// </summary>
        [GuiName("Spectrogram")]
        Spectrogram,

        /// <summary>
        /// Corresponds to .SaInterferenceMeasSelect.Waterfall
        /// </summary>
        [GuiName("Waterfall")]
        Waterfall,

        /// <summary>
        /// Corresponds to a value of .SaTuneAndListenMeasSelect != .SaTuneAndListenMeasSelect.None
        /// </summary>
        [GuiName("Tune & Listen")]
        TuneAndListen,
    }

    public enum SaInterferenceMeasSelect
    {
        /// <summary>
        /// Spectrogram and Waterfall match the same-named members of SaDerivedMeasSelect, through
        /// which they are chosen in the view.
        /// </summary>
        [ScpiName("NONE")]
        [GuiName("None")]
        None,
        [ScpiName("SPECtrogram")]
        [GuiName("Spectrogram")]
        Spectrogram,
        [ScpiName("WATerfall")]
        [GuiName("Waterfall")]
        Waterfall
    }

    public enum SaRadioCenterTuneEntryUnit
    {
        /// <summary>
        /// Chooses whether center tuning is entered as a frequency or as a channel number of the
        /// active SaRadioChannelStandard.
        /// </summary>
        [ScpiName("FREQ")]
        [GuiName("Freq")]
        Frequency,
        
        [ScpiName("CHAN")]
        [GuiName("Chan")]
        Channel,
    }

    public enum SaRadioChannelDirection
    {
        /// <summary>
        /// The labels read DownLink and UpLink while the member names read Downlink and Uplink; the
        /// labels are what the user sees.
        /// </summary>
        [ScpiName("DOWN")]
        [GuiName("DownLink")]
        Downlink,
        
        [ScpiName("UP")]
        [GuiName("UpLink")]
        Uplink,
    }

    /// <summary>
    /// An enumeration of the RF ChannelTable Standards that may become active based on the selections in the CapabilityTable.xml file.
    /// </summary>
    public enum SaRadioChannelStandard
    {
        /// <summary>
        /// None is sent as NONE, the same keyword used by the measurement selection enums for
        /// "off".
        /// </summary>
        [ScpiName("NONE")]
        [GuiName("None")]
        None,

        [ScpiName("GSM450")]
        [GuiName("GSM 450")]
        GSM_450,

        [ScpiName("GSM480")]
        [GuiName("GSM 480")]
        GSM_480,

        [ScpiName("GSM850")]
        [GuiName("GSM 850")]
        GSM_850,

        [ScpiName("GSM900")]
        [GuiName("GSM 900")]
        GSM_900,
        
        [ScpiName("EGSM900")]
        [GuiName("E-GSM 900")]
        E_GSM_900,
        
        [ScpiName("RGSM900")]
        [GuiName("R-GSM 900")]
        R_GSM_900,

        [ScpiName("GSM1800")]
        [GuiName("GSM 1800")]
        GSM_1800_DCS,

        [ScpiName("GSM1900")]
        [GuiName("GSM 1900")]
        GSM_1900_PCS,

        [ScpiName("IDEN800")]
        [GuiName("iDEN 800")]
        IDEN_800,
        
        [ScpiName("IDEN900")]
        [GuiName("iDEN 900")]
        IDEN_900,

        [ScpiName("WCDMA850")]
        [GuiName("WCDMA 850")]
        WCDMA_850,

        [ScpiName("WCDMA1900")]
        [GuiName("WCDMA 1900")]
        WCDMA_1900,

        [ScpiName("WCDMA2100")]
        [GuiName("WCDMA 2100")]
        WCDMA_2100,

        [ScpiName("WCDMAAWS")]
        [GuiName("WCDMA AWS")]
        WCDMA_AWS,

        [ScpiName("WCDMAAWSADD")]
        [GuiName("WCDMA AWS Add")]
        WCDMA_AWS_Additional,

        [ScpiName("TDSCDMACHINA")]
        [GuiName("TD-SCDMA China")]
        TD_SCDMA_China,

        [ScpiName("CDMA2K850")]
        [GuiName("CDMA2K 850")]
        CDMA2K_850,

        [ScpiName("CDMA2K1900")]
        [GuiName("CDMA2K 1900")]
        CDMA2K_1900,

        [ScpiName("CDMA2KJAPAN")]
        [GuiName("CDMA2K Japan")]
        CDMA2K_Japan,

        [ScpiName("CDMA2KKOREA")]
        [GuiName("CDMA2K Korea")]
        CDMA2K_Korea,

        [ScpiName("LTE700US")]
        [GuiName("LTE 700 US")]
        LTE_700_US,

        [ScpiName("LTE2600")]
        [GuiName("LTE 2600")]
        LTE_2600,

        [ScpiName("WIMAXMOBILE")]
        [GuiName("WiMAX Mobile")]
        WiMAX_Mobile,

        [ScpiName("DVBTVHF")]
        [GuiName("DVB-T VHF")]
        DVB_T_VHF,

        [ScpiName("DVBTUHF")]
        [GuiName("DVB-T UHF")]
        DVB_T_UHF,
    }


    /// <summary>
    /// Summarizes the readonly internal ResultProcessor control state.
    /// </summary>
    public enum SaRpActionState
    {
        /// <summary>
        /// Used when the control for trace playback/recording has not polled
        /// the remote equipment for the internal state.
        /// </summary>
        [ScpiName("UNKN")]
        [GuiName("Unknown")]
        Unknown, 

        /// <summary>
        /// Recording has been disabled on the remote host.
        /// </summary>
        [GuiName("Off")]
        [ScpiName("OFF")]
        Off,

        /// <summary>
        /// Playback mode is now active on the remote host.
        /// </summary>
        [ScpiName("PLAY")]
        [GuiName("Play")]
        Playback,

        /// <summary>
        /// Recording mode is now active on the remote host.
        /// </summary>
        [GuiName("Rec")]
        [ScpiName("RECO")]
        Record,

        /// <summary>
        /// Recording mode has been temporarily suspended and will resume after
        /// the stop mode has been released.
        /// </summary>
        [GuiName("RecPaused")]
        [ScpiName("RECP")]
        RecordPaused,
    }

    /// <summary>
    /// Trace Playback/Recording feature, only supports one source at a time.
    /// </summary>
    public enum SaRpRecordingSource
    {
        /// <summary>
        /// Only one recording source can be active at a time, so this is a single choice rather
        /// than a flag set.
        /// </summary>
        [GuiName("RawMeas")]
        [ScpiName("RAWM")]
        RawMeasData,

        [ScpiName("TRA1")]
        [GuiName("Trace1")]
        Trace1,

        [GuiName("Trace2")]
        [ScpiName("TRA2")]
        Trace2,

        [GuiName("Trace3")]
        [ScpiName("TRA3")]
        Trace3,

        [GuiName("Trace4")]
        [ScpiName("TRA4")]
        Trace4,
    }

    public enum SaSpectrogramView
    {
        /// <summary>
        /// The keywords mix short forms (TOP, FULL) and long forms (OVERlay, BOTTom) exactly as
        /// listed; send them as written.
        /// </summary>
        [GuiName("Overlay")]
        [ScpiName("OVERlay")]
        Overlay,

        [GuiName("Full Screen")]
        [ScpiName("FULL")]
        FullScreen,

        [GuiName("Top")]
        [ScpiName("TOP")]
        Top,

        [GuiName("Bottom")]
        [ScpiName("BOTTom")]
        Bottom,
    }

    public enum SaTimeMarkerState
    {
        /// <summary>
        /// The Off label is upper case here (OFF), unlike the Off labels in other enums.
        /// </summary>
        [ScpiName("OFF")]
        [GuiName("OFF")]
        Off,

        [GuiName("Time")]
        [ScpiName("TIME")]
        Time,

        [GuiName("Delta")]
        [ScpiName("DELT")]
        Delta,
    }

    public enum SaTuneAndListenDemodType
    {
        /// <summary>
        /// The keywords are the same as SaTuneAndListenMeasSelect's AM, FMN and FMW, but that enum
        /// also has None.
        /// </summary>
        [ScpiName("AM")]
        [GuiName("AM")]
        AM,

        [GuiName("FM Narrow")]
        [ScpiName("FMN")]
        FM_Narrow,

        [GuiName("FM Wide")]
        [ScpiName("FMW")]
        FM_Wide
    }

    /// <summary>
    /// When instrument.Preset is run, the acceptable choices are SaTuneAndListenMeasSelect.None or SaTuneAndListenMeasSelect.AM
    /// </summary>
    public enum SaTuneAndListenMeasSelect
    {
        /// <summary>
        /// Any value other than None corresponds to SaDerivedMeasSelect.TuneAndListen.
        /// </summary>
        [ScpiName("NONE")]
        [GuiName("None")]
        None,

        [GuiName("AM")]
        [ScpiName("AM")]
        AM,

        [ScpiName("FMN")]
        [GuiName("FM Narrow")]
        FM_Narrow,

        [GuiName("FM Wide")]
        [ScpiName("FMW")]
        FM_Wide
    }

    public enum SaWaterfallAngle
    {
        /// <summary>
        /// The keywords for Moderate and Gradual are abbreviated (MOD, GRAD) while Steep keeps its
        /// long form.
        /// </summary>
        [GuiName("Moderate")]
        [ScpiName("MOD")]
        Moderate,

        [GuiName("Steep")]
        [ScpiName("STEep")]
        Steep,

        [GuiName("Gradual")]
        [ScpiName("GRAD")]
        Gradual,

        [GuiName("Wide Angle")]
        [ScpiName("WIDE")]
        WideAngle
    }

    public enum SecondIfWidthMode
    {
        /// <summary>
        /// The keywords lead with the unit (MHZ5, MHZ25) while the labels lead with the number (5M,
        /// 25M).
        /// </summary>
        [ScpiName("MHZ5")]
        [GuiName("5M")]
        Narrow_5M,

        [GuiName("25M")]
        [ScpiName("MHZ25")]
        Wide_25M
    }


    /// <summary>
    /// Selects the trigger slope setting.
    /// New to PXA A.05.00 (Synthesis Interface).
    /// </summary>
    public enum TriggerSlopeEnum
    {
        /// <summary>
        /// The keywords are short forms only, with no mixed-case long form.
        /// </summary>
        [GuiName("Pos")]
        [ScpiName("POS")]
        Positive,
        [GuiName("Neg")]
        [ScpiName("NEG")]
        Negative
    }

    /// <summary>
    /// Selects the trigger source setting.
    /// New to PXA A.05.00 (Synthesis Interface).
    /// </summary>
    public enum TriggerTypeEnum
    {
        /// <summary>
        /// The keywords are short forms (FREE, EXT, VID).
        /// </summary>
        [ScpiName("FREE")]
        [GuiName("Freerun")]
        Freerun,
        [ScpiName("EXT")]
        [GuiName("External")]
        External,
        [GuiName("Video")]
        [ScpiName("VID")]
        Video
    }


    /// <summary>
    /// Enum controls the Center Frequency Tuning, RBW and sweep time resolution.
    /// New to PXA A.05.00 (Synthesis Interface).
    /// </summary>
    public enum VCOResolutionMode
    {
        /// <summary>
        /// The 1M and 5K labels match the MHZ1 and KHZ5 keywords.
        /// </summary>
        [GuiName("Auto")]
        [ScpiName("AUTO")]
        Auto,
        [GuiName("1M")]
        [ScpiName("MHZ1")]
        OneMeg,
        [GuiName("5K")]
        [ScpiName("KHZ5")]
        FiveK,
    }

    public enum VolumeState
    {
        /// <summary>
        /// The keywords are three-letter short forms.
        /// </summary>
        [GuiName("Idle")]
        [ScpiName("IDL")]
        Idle,
        [ScpiName("REA")]
        [GuiName("Ready")]
        Ready,
        [ScpiName("ACT")]
        [GuiName("Active")]
        Active
    }
    #endregion
}
