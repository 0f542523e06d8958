/*
 * Holds the flat, serializable form of a GPSA instrument state and describes how to fill it from
 * the live settings groups. The parameterless constructor gives every nested snapshot a fresh
 * instance and sets a few numeric defaults, so right after construction every snapshot-typed
 * property except DisplayState is non-null. GetSaveGroup builds a DataElementGroup bound to this
 * type from the elements of a GpsaSuperGroup. GPSA_RecallSnapshot later copies these properties
 * back into live settings.
 */
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Display;
using Agilent.Cdf.Api.UI;
using System;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    [Serializable]
    public class GPSA_SaveStateSnapshot
    {
        /// <summary>
        /// Revision marker for the saved layout. The constructor sets
        /// Constants.EARLY_UNKNOWN_GPSA_ISTATE_REVISION, while GetSaveGroup starts its revision
        /// element with Constants.BOGUS_GPSA_ISTATE_REVISION, which the saver overwrites.
        /// </summary>
        public int RevisionID { get; set; }
        public GpsaFlowControlSnapshot FlowControl { get; set; }
        public GpsaTnLControlSnapshot TnLControl { get; set; }
        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public double ResolutionBandwidth { get; set; }
        public bool ResolutionBandwidthAuto { get; set; }
        public double CentFreqStepSize { get; set; }
        public bool CentFreqStepAuto { get; set; }
        public int NumberOfPoints { get; set; }
        public double VideoBandwidth { get; set; }
        public bool VideoBandwidthAuto { get; set; }
        public double RfAttenuation { get; set; }
        public bool RfAttenuationAuto { get; set; }
        public bool PreampOnState { get; set; }
        public double ExternalGain_dB { get; set; }
        public bool IsInStartStopEntryMode { get; set; } //Whether entered by Start stop mode or Center Span Mode
        public DriveAttenBandSelect RfAttenDriveBand { get; set; }
        public GpsaTraceControlSnapshot TraceControl { get; set; }
        public GpsaTriggerControlSnapshot TriggerControl { get; set; }
        public GpsaDiagnosticControlSnapshot DiagControl { get; set; }
        /// <summary>
        /// Filled from the settings element AvgOrHoldNumber and copied back on recall to the
        /// setting of that name.
        /// </summary>
        public int NumberOfAverages { get; set; }
        public DetectionMode DetectorMode { get; set; }
        public AverageTypeEnum AverageType { get; set; }
        public SASweepType SaSweepType { get; set; }
        public bool AutoDwell { get; set; }
        public int MinimumDwellPerBin { get; set; }
        public double ZspanSweepTime { get; set; }
        public SaChannelMeasSelect ChannelMeasSelect { get; set; }
        public SaInterferenceMeasSelect InterferenceMeasSelect { get; set; }
        public SaTuneAndListenMeasSelect TuneAndListenMeasSelect { get; set; }
        /// <summary>
        /// Paired with the RadioChannelStandard element and setting, not with a member named
        /// RadioChannelSelect.
        /// </summary>
        public SaRadioChannelStandard RadioChannelSelect { get; set; }
        public int RadioChannelNumberStepSize { get; set; }
        public SaRadioChannelDirection RadioChannelDirection { get; set; }
        public SaRadioCenterTuneEntryUnit RadioCenterTuneEntryUnit { get; set; }
        public GpsaSpectrogramControlSnapshot SpectrogramControl { get; set; }
        /// <summary>
        /// These five lower-case members carry the same names in the settings group and in
        /// GPSA_Settings, and GetSaveGroup lists them as tags 43 to 47.
        /// </summary>
        public double cpIntegratingBW { get; set; }
        public double obwPowerPercentage { get; set; }
        public bool chanmAvgOrHoldNumberEnable { get; set; }
        public bool chanmRRCFilterOn { get; set; }
        public double chanmRRCFilterAlpha { get; set; }
        public AdjacentChannelPowerControlSnapshot AcpControl { get; set; }
        public RecordPlaybackControlSnapshot RecPlayControl { get; set; }
        public GpsaSourceControlSnapshot SourceControl { get; set; }
        //Swapout states
        public GpsaMeasSwapoutSnapshot RawSwap { get; set; }
        public GpsaMeasSwapoutSnapshot ChpSwap { get; set; }
        public GpsaMeasSwapoutSnapshot ObwSwap { get; set; }
        public GpsaMeasSwapoutSnapshot AcpSwap { get; set; }
        // Limit lines
        public ApplicationComponents.LimitLines.LimitLinesSnapshot LimitLines { get; set; }
        /// <summary>
        /// Holds the frequency-mask-trigger limit lines, filled from FMTLimitLinesGroup and
        /// recalled into FMTLimitLines, kept apart from the general LimitLines.
        /// </summary>
        public ApplicationComponents.LimitLines.LimitLinesSnapshot FreqMaskTriggerLimitLines { get; set; }
        // Markers
        public ApplicationComponents.Markers.MarkerSaveSnapshot Markers { get; set; }
        // Display State
        public ApplicationComponents.Display.SaveStateSnapshot DisplayState { get; set; }

        /// <summary>
        /// Allocates one fresh instance per nested snapshot, so no two properties share an object,
        /// and then sets defaults. Members not named here keep default(T), which is 0 or false for
        /// the numeric and bool members.
        /// </summary>
        public GPSA_SaveStateSnapshot()
        {
            RevisionID = Constants.EARLY_UNKNOWN_GPSA_ISTATE_REVISION;
            FlowControl = new GpsaFlowControlSnapshot();
            TraceControl = new GpsaTraceControlSnapshot();
            TriggerControl = new GpsaTriggerControlSnapshot();
            DiagControl = new GpsaDiagnosticControlSnapshot();
            TnLControl = new GpsaTnLControlSnapshot();
            SpectrogramControl = new GpsaSpectrogramControlSnapshot();
            AcpControl = new AdjacentChannelPowerControlSnapshot();
            RecPlayControl = new RecordPlaybackControlSnapshot();
            SourceControl = new GpsaSourceControlSnapshot();
            //Swapout states
            RawSwap = new GpsaMeasSwapoutSnapshot();
            ChpSwap = new GpsaMeasSwapoutSnapshot();
            ObwSwap = new GpsaMeasSwapoutSnapshot();
            AcpSwap = new GpsaMeasSwapoutSnapshot();

            LimitLines = new Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines.LimitLinesSnapshot();
            FreqMaskTriggerLimitLines = new Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines.LimitLinesSnapshot();

            Markers = new Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerSaveSnapshot();

            // Defaults are a radio channel step of 1, cpIntegratingBW from
            // Constants.DefaultChannelPowerIBW, an obwPowerPercentage of 99, 0 dB external gain,
            // CommonBandUsage for the attenuator drive band and SASweepType.Auto for the sweep
            // type.
            RadioChannelNumberStepSize = 1;
            cpIntegratingBW = Constants.DefaultChannelPowerIBW;
            obwPowerPercentage = 99;
            ExternalGain_dB = 0;
            RfAttenDriveBand = DriveAttenBandSelect.CommonBandUsage;
            SaSweepType = SASweepType.Auto;
            // DisplayState alone stays null after construction, so code reading it from a fresh
            // snapshot must check for null.
            DisplayState = null;
        }

        /// <summary>
        /// Builds the save description from an IntDataElement for the revision, then each element
        /// of super.SettingsGroup, then super's four swapout groups, two limit-line groups and
        /// marker group. It ends with a display-state group made from a new StateGroup(true) rather
        /// than taken from super. Each call creates new revision and display-state elements, while
        /// the other entries are the live elements owned by super. super and its SettingsGroup must
        /// be non-null, or the first member access throws.
        /// </summary>
        public static DataElementGroup GetSaveGroup(GpsaSuperGroup super)
        {
            // The tag numbers in the comments are labels, not list positions. revisionId is entry
            // 0, FlowControl is entry 1, TnLControl is entry 2, and StartFrequency is entry 3
            // although it is tagged 10. Tags 3 to 9, 50 and 58 are absent, so SourceControl
            // follows RecPlayControl directly.
            GPSA_SettingsDataElementGroup sSG = super.SettingsGroup;

            // For future revision changes:
            IntDataElement revisionId = new IntDataElement(Constants.BOGUS_GPSA_ISTATE_REVISION); // RevisionID; the saver overwrites it

            // Display State
            Agilent.CYVOTOR.Explorer.ApplicationComponents.Display.StateGroup displayStateGroup =
                new ApplicationComponents.Display.StateGroup(true);

            // The entries are listed in a fixed order and each one carries a tag number in the
            // comment beside it. The first element is RevisionID.
            return new DataElementGroup(typeof(GPSA_SaveStateSnapshot),
                #region Data Fields
                revisionId,
            /* 1 */ sSG.FlowControl,
            /* 2 */ sSG.TnLControl,
            /*10 */ sSG.StartFrequency,
            /*11 */ sSG.StopFrequency,
            /*12 */ sSG.ResolutionBandwidth,
            /*13 */ sSG.ResolutionBandwidthAuto,
            /*14 */ sSG.CentFreqStepSize,
            /*15 */ sSG.CentFreqStepAuto,
            /*16 */ sSG.NumberOfPoints,
            /*17 */ sSG.VideoBandwidth,
            /*18 */ sSG.VideoBandwidthAuto,
            /*19 */ sSG.RfAttenuation,
            /*20 */ sSG.RfAttenuationAuto,
            /*21 */ sSG.PreampOnState,
            /*22 */ sSG.ExternalGain_dB,
            /*23 */ sSG.IsInStartStopEntryMode,
            /*24 */ sSG.RfAttenDriveBand,
            /*25 */ sSG.TraceControl,
            /*26 */ sSG.TriggerControl,
            /*27 */ sSG.DiagControl,
            /*28 */ sSG.AvgOrHoldNumber,
            /*29 */ sSG.DetectorMode,
            /*30 */ sSG.AverageType,
            /*31 */ sSG.SaSweepType,
            /*32 */ sSG.AutoDwell,
            /*33 */ sSG.MinimumDwellPerBin,
            /*34 */ sSG.ZspanSweepTime,
            /*35 */ sSG.ChannelMeasSelect,
            /*36 */ sSG.InterferenceMeasSelect,
            /*37 */ sSG.TuneAndListenMeasSelect,
            /*38 */ sSG.RadioChannelStandard,
            /*39 */ sSG.RadioChannelNumberStepSize,
            /*40 */ sSG.RadioChannelDirection,
            /*41 */ sSG.RadioCenterTuneEntryUnit,
            /*42 */ sSG.SpectrogramControl,
            /*43 */ sSG.cpIntegratingBW,
            /*44 */ sSG.obwPowerPercentage,
            /*45 */ sSG.chanmAvgOrHoldNumberEnable,
            /*46 */ sSG.chanmRRCFilterOn,
            /*47 */ sSG.chanmRRCFilterAlpha,
            /*48 */ sSG.AcpControl,
            /*49 */ sSG.RecPlayControl,
            /*51 */ sSG.SourceControl,
            /*52 */ super.RawSwapGroup,
            /*53 */ super.ChpSwapGroup,
            /*54 */ super.ObwSwapGroup,
            /*55 */ super.AcpSwapGroup,
            /*56 */ super.GenLimitLinesGroup,
            /*57 */ super.FMTLimitLinesGroup,
            /*59 */ super.MarkerSaveGroup,
            /*60 */ ApplicationComponents.Display.SaveStateSnapshot.GetSaveGroup(displayStateGroup, true)
            #endregion
            );
        }
    }
}
