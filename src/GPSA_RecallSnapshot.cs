/*
 * Restores a saved GPSA state into the live settings holder. The object pairs a GpsaSuperSnapshot
 * with a GPSA_SaveStateSnapshot, and PerformDefaultRecallMapping copies the saved values one
 * property at a time into Super.Settings and into the swapout, limit-line and marker snapshots
 * held by Super. Both properties must be set before that call, either through the two-argument
 * constructor or by assignment after the parameterless one.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    using System;

    [Serializable]
    public class GPSA_RecallSnapshot
    {
        public GpsaSuperSnapshot Super { get; set; }
        public GPSA_SaveStateSnapshot SavedSettings { get; set; }

        public GPSA_RecallSnapshot() { //needed for ClassData SaveState
        }

        /// <summary>
        /// Stores both references as given with no null check, so a null argument only fails later,
        /// when PerformDefaultRecallMapping dereferences it.
        /// </summary>
        public GPSA_RecallSnapshot(GpsaSuperSnapshot super, GPSA_SaveStateSnapshot saved)
        {
            Super = super;
            SavedSettings = saved;
        }

        /// <summary>
        /// Overwrites the targets with the saved values and returns nothing. Super, Super.Settings
        /// and SavedSettings must all be non-null, or a NullReferenceException is thrown before the
        /// first assignment completes. The RevisionID and DisplayState held in SavedSettings are
        /// not part of this mapping.
        /// </summary>
        public void PerformDefaultRecallMapping()
        {
            GPSA_Settings s = Super.Settings;
            //Settings Super
            s.FlowControl = SavedSettings.FlowControl;
            s.TnLControl = SavedSettings.TnLControl;
            s.StartFrequency = SavedSettings.StartFrequency;
            s.StopFrequency = SavedSettings.StopFrequency;
            s.ResolutionBandwidth = SavedSettings.ResolutionBandwidth;
            s.ResolutionBandwidthAuto = SavedSettings.ResolutionBandwidthAuto;
            s.CentFreqStepSize = SavedSettings.CentFreqStepSize;
            s.CentFreqStepAuto = SavedSettings.CentFreqStepAuto;
            s.NumberOfPoints = SavedSettings.NumberOfPoints;
            s.VideoBandwidth = SavedSettings.VideoBandwidth;
            s.VideoBandwidthAuto = SavedSettings.VideoBandwidthAuto;
            s.RfAttenuation = SavedSettings.RfAttenuation;
            s.RfAttenuationAuto = SavedSettings.RfAttenuationAuto;
            s.PreampOnState = SavedSettings.PreampOnState;
            s.ExternalGain_dB = SavedSettings.ExternalGain_dB;
            s.IsInStartStopEntryMode = SavedSettings.IsInStartStopEntryMode;
            s.RfAttenDriveBand = SavedSettings.RfAttenDriveBand;
            s.TraceControl = SavedSettings.TraceControl;
            s.TriggerControl = SavedSettings.TriggerControl;
            s.DiagControl = SavedSettings.DiagControl;
            // Saved and live names differ here: NumberOfAverages feeds AvgOrHoldNumber, and
            // further down RadioChannelSelect feeds RadioChannelStandard, so a search by one name
            // does not find the other.
            s.AvgOrHoldNumber = SavedSettings.NumberOfAverages;
            s.DetectorMode = SavedSettings.DetectorMode;
            s.AverageType = SavedSettings.AverageType;
            s.SaSweepType = SavedSettings.SaSweepType;
            s.AutoDwell = SavedSettings.AutoDwell;
            s.MinimumDwellPerBin = SavedSettings.MinimumDwellPerBin;
            s.ZspanSweepTime = SavedSettings.ZspanSweepTime;
            s.ChannelMeasSelect = SavedSettings.ChannelMeasSelect;
            s.InterferenceMeasSelect = SavedSettings.InterferenceMeasSelect;
            s.TuneAndListenMeasSelect = SavedSettings.TuneAndListenMeasSelect;
            s.RadioChannelStandard = SavedSettings.RadioChannelSelect;
            s.RadioChannelNumberStepSize = SavedSettings.RadioChannelNumberStepSize;
            s.RadioChannelDirection = SavedSettings.RadioChannelDirection;
            s.RadioCenterTuneEntryUnit = SavedSettings.RadioCenterTuneEntryUnit;
            s.SpectrogramControl = SavedSettings.SpectrogramControl;

            //Bypass Measurements
            // CHP
            s.cpIntegratingBW = SavedSettings.cpIntegratingBW;
            // OBW
            s.obwPowerPercentage = SavedSettings.obwPowerPercentage;
            // ACPn
            s.chanmAvgOrHoldNumberEnable = SavedSettings.chanmAvgOrHoldNumberEnable;
            s.chanmRRCFilterOn = SavedSettings.chanmRRCFilterOn;
            s.chanmRRCFilterAlpha = SavedSettings.chanmRRCFilterAlpha;

            s.AcpControl = SavedSettings.AcpControl;
            s.RecPlayControl = SavedSettings.RecPlayControl;
            s.SourceControl = SavedSettings.SourceControl;

            //Swapout states
            Super.RawSwap = SavedSettings.RawSwap;
            Super.ChpSwap = SavedSettings.ChpSwap;
            Super.ObwSwap = SavedSettings.ObwSwap;
            Super.AcpSwap = SavedSettings.AcpSwap;

            // Limit lines and markers
            Super.GenLimitLines = SavedSettings.LimitLines;
            // The saved LimitLines go to GenLimitLines and FreqMaskTriggerLimitLines go to
            // FMTLimitLines, so the general and frequency-mask line sets keep their own slots.
            // Markers then land in MarkerSaveSnap.
            Super.FMTLimitLines = SavedSettings.FreqMaskTriggerLimitLines;
            Super.MarkerSaveSnap = SavedSettings.Markers;
        }
    }
}
