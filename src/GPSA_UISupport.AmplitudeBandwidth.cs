/*
 * Holds the GPSA UI callbacks for amplitude (RF attenuation, preamp, external gain), bandwidth
 * (RBW, VBW, dwell), center-frequency step, amplitude units and corrections, plus state recall and
 * saving or recalling correction files. Most change callbacks follow one pattern: return false
 * when frozen for playback, bump the dirty measurement-spec count, then run check-couple helpers
 * that rewrite dependent fields of the same GPSA_Settings and report whether anything changed.
 * When an auto coupling does change a value, the callback aborts the device action so the sweep
 * picks up the new value. Coupling order matters: RBW feeds VBW, VBW sets
 * DerivedCoupling.VbwAverageLength, and that length drives minimum dwell. Correction files go to
 * folders that depend on the storage device, using the stored name for SCPI or a dialog for the
 * GUI.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Agilent.Cdf.Api;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.GUI;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Display;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;
using Agilent.CYVOTOR.Interfaces;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
  /// <summary>
  /// Contains all of the callbacks that the GPSA measurement (or really the UI engine proper) will call.
  /// </summary>
  public partial class GPSA_UISupport : ExplorerUISupport, IApplication
  {
    /// <summary>
    /// Marks the spec dirty and couples marker search and noise. With any marker on, it rebuilds
    /// the X axis from point count, zero-span mode, start/stop and sweep time, and pushes it to the
    /// cache markers when m_squelchDirtyBump is set, or to the group markers otherwise. With no
    /// markers on, only the grid bounds are updated and the result stays true.
    /// </summary>
    private bool ComponentNotifyHelper(GPSA_Settings s, Cdf.Api.SessionId session, bool xRangeChanged) {
      BumpDirtyMeasSpecCount(s);      
      bool status = true;
      CoupleMarkerSearchAndNoise(s);
      if (DerivedCoupling.AnyMarkerOn) {
        double[] xRev = SaTraceXAxis.RevealAxisX(s.NumberOfPoints, DerivedCoupling.IsZerospanMode, s.StartFrequency, s.StopFrequency, s.ZspanSweepTime);
        if (m_squelchDirtyBump) {
          status = MarkerSupport.UpdateCacheMarkersOnStimChange(xRev, session);
        }
        else
          status = MarkerSupport.UpdateGroupMarkersOnStimChange(xRev, session);
      }
      else {
        CoupleMarkerGridBounds(s);
      }
      return status;
    }
    /// <summary>
    /// In zero span the marker grid spans time rather than frequency, so a sweep time of 0.1 gives
    /// bounds 0.0 to 0.1 instead of start and stop frequency.
    /// </summary>
    void CoupleMarkerGridBounds(GPSA_Settings s) {
      double coupledStaFreq = s.StartFrequency;
      double coupledStoFreq = s.StopFrequency;
      if (DerivedCoupling.IsZerospanMode) {
        coupledStaFreq = 0.0;
        coupledStoFreq = s.ZspanSweepTime;
      }
      MarkerSupport.UpdateLinearGridBoundsX(coupledStaFreq, coupledStoFreq);
    }
    /// <summary>
    /// Releases temporary resources in both limit-line supports and the controller, then drops the
    /// reference to the cached ACPR bar-graph dBm data.
    /// </summary>
    private void ReleaseTempResources() {
      GeneralLimitLineSupport.ReleaseTempResources();
      FreqMaskTriggerLimitLineSupport.ReleaseTempResources();
      m_controller.ReleaseTempResources();
      MostRecentACPRBarGraphDbmData = null;
    }

    /// <summary>
    /// Callback with the standard settings/session action signature that does nothing.
    /// </summary>
    private void DummyAction(GPSA_Settings settings, Cdf.Api.SessionId session) {}

    /// <summary>
    /// Applies a recalled snapshot: upgrades states saved under older revisions, turns off features
    /// whose option is not installed, rebuilds span and center, then recouples markers, all
    /// settings and limit lines, and requests a restart of the next work cycle. It always returns
    /// true.
    /// </summary>
    private bool RecallCoupling(GPSA_RecallSnapshot s, Cdf.Api.SessionId session) {
      //repair/upgrade display-state if needed.
      #region fix recalled preV0 display-state 
      if (s.SavedSettings.RevisionID < Constants.AUG2010_UNITCONVERSION_ISTATE_REVISION) {
        // Before the unit-conversion revision, reference level, position and scale lived only in
        // the serialized display state, so they are copied into TraceControl here; a null display
        // state leaves TraceControl unchanged.
        if (s.SavedSettings.DisplayState != null) {
          StateSnapshot deser = new StateSnapshot();
          deser.ExtractFromSaveState(s.SavedSettings.DisplayState);
          // A linear output scale means the stored reference level is taken as percent, otherwise
          // as dBm; this choice picks the source unit for the conversion to ReferenceLevel_dBm
          // below.
          bool settingIsLinearUnit = s.SavedSettings.TraceControl.OutputAmplitudeScale == AmplitudeScaleType.Linear;
          double storedRefLevel = deser.SelectedScaleRef.ReferenceLevel;
          YAxisUnit unitToFix = settingIsLinearUnit?YAxisUnit.NoLogscalePercent:YAxisUnit.dBm; //we guess, using the logic in play at the time.
          s.SavedSettings.TraceControl.PresentationAmplitudeUnit = unitToFix; //just fix this now, because it is only used after recall (during production we write it upon GUI-bar-popping).
          s.SavedSettings.TraceControl.FlexiAmplitudeUnit = deser.RefLevActiveEntryUnit; //so says the recalled RL entry unit.
          s.SavedSettings.TraceControl.ReferenceLevel_dBm = UnitsHelper.CheckConvert(storedRefLevel,unitToFix,YAxisUnit.dBm); //guessed unit to dBm
          s.SavedSettings.TraceControl.ReferencePosition = deser.SelectedScaleRef.ReferencePosition;
          // Scale per division comes from the first scale reference, while reference level and
          // position come from the selected one.
          s.SavedSettings.TraceControl.ScalePerDivision_dB = deser.ScaleRefs[0].ScalePerDivision;
        }
      }
      #endregion
      #region before revid 1 marker-recall.  Add ref-lines
      // States older than the anchored-delta-ref revision get AnchoredDeltaRefMarkers set on both
      // the saved settings and the super marker snapshot, so both copies agree before marker
      // recall.
      if (s.SavedSettings.RevisionID < Constants.ANCHOR_DREF_MKRS_ISTATE_REVISION) {
        s.SavedSettings.Markers.Markers.AnchoredDeltaRefMarkers = true;
        s.Super.MarkerSaveSnap.Markers.AnchoredDeltaRefMarkers = true;
      }
      #endregion

      #region change mode-absent-from-instrument instrument state to the not-in-mode applicable states
      // Without the interference option, a saved selection other than None is reported as an error
      // and reset to None in both SavedSettings and Super.Settings; the preamp check below does
      // the same for PreampOnState.
      if (!Constants.OptionInterferenceAnalyzer)
        if (s.SavedSettings.InterferenceMeasSelect != SaInterferenceMeasSelect.None) {
          session.Publish(StatusSeverity.Error,GlobalError.MeasExtensionOptionNotInstalled,GlobalError.MeasExtensionRestrictedModeModified,"SA has de-activated the unlicensed Interference measurement");
          GPSA_Settings sw=s.Super.Settings;
          sw.InterferenceMeasSelect = s.SavedSettings.InterferenceMeasSelect = SaInterferenceMeasSelect.None;
        }
      if (!Constants.OptionPreAmpForSA)
        if (s.SavedSettings.PreampOnState) {
          session.Publish(StatusSeverity.Error, GlobalError.MeasExtensionOptionNotInstalled, GlobalError.MeasExtensionRestrictedModeModified, "SA has de-activated the unlicensed Preamp On state");
          s.Super.Settings.PreampOnState = s.SavedSettings.PreampOnState = false;
        }
       #endregion
      // Span and center are rebuilt from the saved start and stop: start 100 MHz and stop 300 MHz
      // give span 200 MHz and center 100 + 200/2 = 200 MHz.
      s.Super.Settings.SpanFrequency = s.SavedSettings.StopFrequency - s.SavedSettings.StartFrequency;
      s.Super.Settings.CenterFrequency = s.SavedSettings.StartFrequency + s.Super.Settings.SpanFrequency / 2;
      // Record/playback is switched off on every recall, whatever state was saved.
      s.Super.Settings.RecPlayControl.EnableSession = false; //force off the feature on recall
      s.Super.Settings.RecPlayControl.State = SaRpActionState.Off;
      // Marker recall coupling runs before DoFullCoupling, and limit-line recall runs after it, so
      // each works on settings coupled up to that point.
      MarkerSupport.RecallCoupling(s.Super.MarkerSaveSnap.Markers, session);
      DoFullCoupling(s.Super.Settings, s.Super.MarkerSaveSnap.Markers, s.Super.GenLimitLines, s.Super.FMTLimitLines,session);
      m_needRestartNextWorkCycle = true;
      GeneralLimitLineSupport.RecallCoupling(s.Super.GenLimitLines, session);
      FreqMaskTriggerLimitLineSupport.RecallCoupling(s.Super.FMTLimitLines, session);
      return true;
    }
    /// <summary>
    /// Under a lock on this object, restarts the default measurement cycle only when the sweep is
    /// continuous, not paused and the controller is free; otherwise the recalled state waits
    /// without a new sweep.
    /// </summary>
    private void RecallAction(GPSA_RecallSnapshot s, Cdf.Api.SessionId session) {
      lock (this) {
        if (s.Super.Settings.FlowControl.ContinuousSweep && !s.Super.Settings.FlowControl.MeasurementPaused && ControllerIsAvailableNotBusy) {
          SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);
          RunWorker(null, session, false);
        }
      }
    }
    /// <summary>
    /// Diagnostic action that asks the native FFT sequence layer to dump DSP vector allocation info
    /// in non-verbose mode.
    /// </summary>
    private void DiagDumpDspVecInfoAction(GPSA_Settings s, Cdf.Api.SessionId session) {
      bool verbose = false;
        FFTSeqPInvoke.dumpDspVectorAllocInfo(verbose);
    }

    #region TraceControl_SetGroup Callbacks
    /// <summary>
    /// Reads the current settings from SetGroup and copies their TraceControl into CurrentSpec.
    /// Because the reference level feeds auto RF attenuation, a changed attenuation makes it bump
    /// the dirty count, write the settings back and abort the device action. It returns the
    /// trace-control snapshot.
    /// </summary>
    public GpsaTraceControlSnapshot TraceGroupChanged() {
      GPSA_Settings s = (GPSA_Settings)SetGroup.GetData();
      GpsaTraceControlSnapshot nuevo = s.TraceControl;
      CurrentSpec.Snapshot.TraceControl = nuevo;
      if (checkCoupleRfAtten(s)) {
        BumpDirtyMeasSpecCount(s);
        SetGroup.SetData(s);
        doAbortDeviceAction(true);
      }
      return nuevo;
    }
    #endregion
    #region Amplitude_SetGroup Callbacks

    /// <summary>
    /// A drive-band change recomputes the attenuation quantum and maximum and stores them in the
    /// shared Constants fields before recoupling attenuation. It always returns true.
    /// </summary>
    private bool DriveAttenBandUsageChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      BumpDirtyMeasSpecCount(s);
      int rfAttenQuantumByModelAndBandId, maxRfAttenByModelAndBandId;
      GetRfAttenQuantumAndMax(s.RfAttenDriveBand, out rfAttenQuantumByModelAndBandId, out maxRfAttenByModelAndBandId);
      Constants.CurrentQuantumRfAtten = rfAttenQuantumByModelAndBandId;
      Constants.CurrentMaxRfAtten = maxRfAttenByModelAndBandId;
      checkCoupleRfAtten(s);
      return true;
    }
    /// <summary>
    /// Models other than fox keep quantum 1 and Constants.MAX_RFATTEN. On fox, low band gives 5/30,
    /// high band 5/35, and any other band 1/31.
    /// </summary>
    private void GetRfAttenQuantumAndMax(DriveAttenBandSelect rfAttenDriveBand, out int quantum, out int maxAtt) {
      quantum = 1;
      maxAtt = Constants.MAX_RFATTEN;
      if (FoxHwPlatform.fox == m_hwModel) {
        if (rfAttenDriveBand == DriveAttenBandSelect.LowBandUsage) {
          quantum = 5; // Fox Low Band
          maxAtt = 30;
        }
        else if (rfAttenDriveBand == DriveAttenBandSelect.HighBandUsage) {
          quantum = 5;
          maxAtt = 35;
        }
        else {
          quantum = 1; // Fox 
          maxAtt = 31;
        }
      }
    }
    /// <summary>
    /// External gain shifts the effective reference level that checkCoupleRfAtten compares against
    /// its thresholds, so attenuation is recoupled here.
    /// </summary>
    private bool ExtGainChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      //bail out if we are in freeze-bar condition
      if (FrozenForPlayback(s, session))
        return false;
      BumpDirtyMeasSpecCount(s);
      checkCoupleRfAtten(s);
      return true;
    }
    /// <summary>
    /// Preamp state moves the auto-attenuation threshold from -5 to -25, so attenuation is
    /// recoupled after marking the spec dirty.
    /// </summary>
    private bool PreampChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      //bail out if we are in freeze-bar condition
      if (FrozenForPlayback(s, session)) return false;
      BumpDirtyMeasSpecCount(s);
      checkCoupleRfAtten(s);
      return true;
    }
    /// <summary>
    /// A manual attenuation entry is snapped to the band quantum and clamped, then auto is turned
    /// off so later coupling keeps the entered value.
    /// </summary>
    private bool RfAttenChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      //bail out if we are in freeze-bar condition
      if (FrozenForPlayback(s, session)) return false;
      BumpDirtyMeasSpecCount(s);
      checkBandLimitsRfAtten(s);
      s.RfAttenuationAuto = false;
      return true;
    }
    /// <summary>
    /// Auto-attenuation toggling only dirties the spec and aborts the device action when the
    /// coupled attenuation actually differs from the previous value.
    /// </summary>
    private bool RfAttenAutoChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      bool bAttenChanged= checkCoupleRfAtten(s);
      if(bAttenChanged) {
        BumpDirtyMeasSpecCount(s);
        doAbortDeviceAction(true);
      }
      return true;
    }
    /// <summary>
    /// Rounds attenuation to the nearest multiple of the band quantum and caps it at the band
    /// maximum. With quantum 5 and maximum 30, 37 gives round(7.4)=7, then 35, then 30. Math.Round
    /// rounds halves to even, so 12.5 gives round(2.5)=2, then 10. It always returns true.
    /// </summary>
    private bool checkBandLimitsRfAtten(GPSA_Settings s) {
      int rfAttenQuantumByModelAndBandId, maxRfAttenByModelAndBandId;
      GetRfAttenQuantumAndMax(s.RfAttenDriveBand, out rfAttenQuantumByModelAndBandId, out maxRfAttenByModelAndBandId);
      double workingSettingRfAtten = s.RfAttenuation;
      int rawCacluAtten = rfAttenQuantumByModelAndBandId * (int)Math.Round(workingSettingRfAtten / (double)rfAttenQuantumByModelAndBandId);
      if (rawCacluAtten > maxRfAttenByModelAndBandId)
        rawCacluAtten = maxRfAttenByModelAndBandId;
      s.RfAttenuation = rawCacluAtten;
      return true;
    }

    /// <summary>
    /// In auto mode, attenuation climbs from 5 to 30 in 5 dB steps as the rounded reference level
    /// plus external gain passes threshold, +5, +10, +15 and +20. Preamp off with 3 dBm gives 3
    /// &gt; -5 (10), 3 &gt; 0 (15), 3 &gt; 5 false, so 15. When not in auto, or frozen, the value
    /// is only rounded to an integer. It returns whether the integer value changed.
    /// </summary>
    private bool checkCoupleRfAtten(GPSA_Settings s) {
      int currentRfAttenuation = (int)Math.Round(s.RfAttenuation);
      int coupledRfAttenuation = currentRfAttenuation;
      if (s.RfAttenuationAuto && NotFrozenForPlayback(s)) {
        coupledRfAttenuation = 5;
        int glHighEnoughForContinuousAtten = s.PreampOnState ? -25 : -5;
        double effectiveRefLevel = s.TraceControl.ReferenceLevel_dBm;
        effectiveRefLevel += s.ExternalGain_dB;
        int effectiveRefLevelRounded = (int)Math.Round(effectiveRefLevel);
        if (effectiveRefLevelRounded > glHighEnoughForContinuousAtten)
          coupledRfAttenuation = 10;
        if (effectiveRefLevelRounded > (glHighEnoughForContinuousAtten + 5))
          coupledRfAttenuation = 15;
        if (effectiveRefLevelRounded > (glHighEnoughForContinuousAtten + 10))
          coupledRfAttenuation = 20;
        if (effectiveRefLevelRounded > (glHighEnoughForContinuousAtten + 15))
          coupledRfAttenuation = 25;
        if (effectiveRefLevelRounded > (glHighEnoughForContinuousAtten + 20))
          coupledRfAttenuation = 30;
      }
      s.RfAttenuation = coupledRfAttenuation;
      // Band snapping and clamping apply only in manual mode; the auto ladder value is stored as
      // computed.
      if (!s.RfAttenuationAuto && NotFrozenForPlayback(s)) { //we'll still check band if not in auto
        checkBandLimitsRfAtten(s);
      }
      return coupledRfAttenuation != currentRfAttenuation;
    }

    /// <summary>
    /// Returns whatever DiagAdjModeChange reports for the same settings and session.
    /// </summary>
    private bool IFBWChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      // The IF selection is an input of the final filter state: couple as the adjustment mode does.
      return DiagAdjModeChange(s, session);
    }


    #endregion

    #region BW_SetGroup Callbacks
    /// <summary>
    /// A manual RBW turns auto off, then recouples in order: RBW and sweep type, VBW (which follows
    /// RBW in auto), minimum dwell (which reads the averager length VBW coupling sets), then marker
    /// search and noise.
    /// </summary>
    private bool ResBWChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      s.ResolutionBandwidthAuto = false;
      checkCoupleResBwAndSweepType(s, session);
      BumpDirtyMeasSpecCount(s);
      checkCoupleVidBw(s);
      checkCoupleMinimumDwell(s);
      CoupleMarkerSearchAndNoise(s);
      return true;
    }
    /// <summary>
    /// Downstream VBW, average-type, dwell and marker coupling, and the device abort, run only when
    /// RBW coupling reports a change.
    /// </summary>
    private bool ResBWAutoChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      bool bRbwCoupled = checkCoupleResBwAndSweepType(s, session);
      if(bRbwCoupled) { //like RF atten, for some VBW and dwell effects,we need to do some squelch-testing
        BumpDirtyMeasSpecCount(s);
        checkCoupleVidBw(s);
        checkCoupleAverageType(s); //only if we were coupled
        checkCoupleMinimumDwell(s);
        CoupleMarkerSearchAndNoise(s);
        doAbortDeviceAction(true);
      }
      return true;
    }
    /// <summary>
    /// A manual VBW turns auto off and, unlike the RBW path, also recouples the average type before
    /// dwell.
    /// </summary>
    private bool VidBWChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      s.VideoBandwidthAuto = false;
      BumpDirtyMeasSpecCount(s);
      checkCoupleVidBw(s);
      checkCoupleAverageType(s);
      checkCoupleMinimumDwell(s);
      CoupleMarkerSearchAndNoise(s);
      return true;
    }
    /// <summary>
    /// checkCoupleVidBw reports a change of the averager length, not of the bandwidth, so a VBW
    /// that moves without changing that length triggers no further coupling.
    /// </summary>
    private bool VidBWAutoChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      if (checkCoupleVidBw(s)) { //was it a change?
        BumpDirtyMeasSpecCount(s);
        checkCoupleAverageType(s);
        checkCoupleMinimumDwell(s);
        CoupleMarkerSearchAndNoise(s);
        doAbortDeviceAction(true);
      }
      return true;
    }
    /// <summary>
    /// A manual dwell factor only clears AutoDwell and dirties the spec; nothing else is recoupled.
    /// </summary>
    private bool DwellFactorChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      s.AutoDwell = false;
      BumpDirtyMeasSpecCount(s);
      return true;
    }
    /// <summary>
    /// The spec is dirtied and the device action aborted only when auto dwell produced a different
    /// minimum dwell.
    /// </summary>
    private bool AutoDwellChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (FrozenForPlayback(s, session)) return false;
      if (checkCoupleMinimumDwell(s) ) {
        BumpDirtyMeasSpecCount(s);
        doAbortDeviceAction(true); //allows the dwell to readjust to perhaps a new IP
      }
      return true;
    }
    /// <summary>
    /// In auto and not frozen, minimum dwell equals the VBW averager length, plus 2 for average or
    /// normal detection when bin width over RBW is under 1.1. Span 1 MHz over 1000 points gives 1
    /// kHz bins; with RBW 1 kHz the ratio is 1.0, so 2 is added. The 5000 cap applies in every
    /// mode. It returns whether the dwell changed.
    /// </summary>
    private bool checkCoupleMinimumDwell(GPSA_Settings s) {
      int startvalue = s.MinimumDwellPerBin;
      if (s.AutoDwell && NotFrozenForPlayback(s)) {
        int vbwAveragerLengthReal=DerivedCoupling.VbwAverageLength;
        s.MinimumDwellPerBin = vbwAveragerLengthReal;
        if ((DerivedCoupling.Detector == DetectionMode.Average)||(DerivedCoupling.Detector == DetectionMode.Normal) ) {  //sset up to add more for ATT traces, and POS trace in normal mode
          int vbwMissingBinbump = 0;
          double binSize=s.SpanFrequency/(double)s.NumberOfPoints;
          double potentialBins=binSize/s.ResolutionBandwidth;
          if ( potentialBins<1.1)            //for ATT detector, spur wham is about 30dB better than that for POS detector, so ATT needs 1 or 2 more bins arround the spur, so does the POS detector when horizontal line is drawn
              vbwMissingBinbump=2;    //bump it
          s.MinimumDwellPerBin +=vbwMissingBinbump;
        }
      }
      if (s.MinimumDwellPerBin > 5000)
        s.MinimumDwellPerBin = 5000;
      return startvalue != s.MinimumDwellPerBin;
    }
    //returns true if the VBW averager length changed
    private bool checkCoupleVidBw(GPSA_Settings s) {
      int workingAveragerLength = DerivedCoupling.VbwAverageLength;
      double minVidBw;
      if (NotFrozenForPlayback(s)) {
        minVidBw = 1.0;
        if (DerivedCoupling.IsZerospanMode) {
          minVidBw = s.ResolutionBandwidth / 100.0;
        }
        if (s.VideoBandwidthAuto) {
          s.VideoBandwidth = s.ResolutionBandwidth;
        } else if (s.VideoBandwidth < minVidBw) {
          s.VideoBandwidth = minVidBw;
        }
      }
      int syntheticLengthPerModelBwLimits = SharedSA.SaVbwAveragerLength(s.VideoBandwidth, s.ResolutionBandwidth);
      DerivedCoupling.VbwAverageLength = syntheticLengthPerModelBwLimits;
      return workingAveragerLength != DerivedCoupling.VbwAverageLength;
    }
    #endregion

    #region Freq_SetGroup Callbacks   3 total
    /// <summary>
    /// Returns true whether or not the coupled step changed.
    /// </summary>
    private bool CFStepAutoChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      checkCoupleCFStep(s);
      return true;
    }

    /// <summary>
    /// A manual step size only clears the auto flag; the entered size is kept.
    /// </summary>
    private bool CFStepSizeChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      s.CentFreqStepAuto = false;
      return true;
    }
    // return true for the deeper callback signal when step size is auto-driven.
    private bool checkCoupleCFStep(GPSA_Settings s) {
      bool retval = false;
      double span = s.SpanFrequency;
      if (span != 0.0 && s.CentFreqStepAuto) {
        double test;
        test = span / 10.0;
        if (test < 1.0)
          test = 1.0;
        if (test != s.CentFreqStepSize) {
          retval = true;
          s.CentFreqStepSize = test;
        }
      }
      return retval;
    }
    #endregion

    #region Unit and scale types (+changevolatile) SetGrp CBs
    /// <summary>
    /// A unit change is handled exactly as a scale-type change.
    /// </summary>
    private void AmplitudeUnitChangeAction(GPSA_Settings s, Cdf.Api.SessionId session) {
      //using to be extra safe at GUI switch-over time
      AmplitudeScaleTypeChangeAction(s,session);
    }
    /// <summary>
    /// Re-posts the existing trace results for the active trace count in the mechanical amplitude
    /// unit, then aborts the device action with false, unlike the coupling callbacks, which pass
    /// true.
    /// </summary>
    private void AmplitudeScaleTypeChangeAction(GPSA_Settings s, Cdf.Api.SessionId session) {
      GpsaTraceControlSnapshot traceControlSubset = s.TraceControl;
      m_controller.RePostTraceResults(traceControlSubset.NumActiveTraces, traceControlSubset.MechanicalAmplitudeUnit);
      doAbortDeviceAction(false);
    }
    // One of the corrections has one or all form flags get negated.  
    private void AmpcorGeneralStateChangeAction(GPSA_Settings s, Cdf.Api.SessionId session) {
      doAbortDeviceAction(true);
    }
    /// <summary>
    /// Flushes the amplitude-unit coupling when CheckLimitUnitCoupling reports it is needed, and
    /// dirties the spec in every case; it always returns true.
    /// </summary>
    private bool AmpcorGeneralStateChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (CheckLimitUnitCoupling(s, session)) {
        flushCoupleAmplUnit(s);
      }
      BumpDirtyMeasSpecCount(s);
      return true;
    }
    /// <summary>
    /// Setting the load-enable flag first lets a later vintage check in CorrectionsTableHasChanged
    /// count a new antenna table.
    /// </summary>
    private bool AntennaAmpcorAuxFileDexChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      s.TraceControl.AntennaAmpcorLoadEnable = true; //IFF gui collected a file
      return AmpcorGeneralStateChange(s, session);
    }
    /// <summary>
    /// Same as the antenna path, but it enables cable correction loading.
    /// </summary>
    private bool CableAmpcorAuxFileDexChange(GPSA_Settings s, Cdf.Api.SessionId session) {
      s.TraceControl.CableAmpcorLoadEnable = true; //IFF gui collected a file
      return AmpcorGeneralStateChange(s, session);
    }
    private bool CorrectionsTableHasChanged(GPSA_Settings s, Cdf.Api.SessionId session) {
      // use this to recouple z-axis unit. we only do when triggered by fresh correction table.  It would break if Y-unit has been changed by the user since...
      bool hasNewAntennaFile = m_lastAntenVintageNoted != DerivedCoupling.AntennaCorrDataVintage;
      // Both vintages are recorded before the checks below, so a second call with the same tables
      // sees no new file.
      bool hasNewCableFile = m_lastCableVintageNoted != DerivedCoupling.CableCorrDataVintage;
      m_lastCableVintageNoted = DerivedCoupling.CableCorrDataVintage;
      m_lastAntenVintageNoted = DerivedCoupling.AntennaCorrDataVintage;
      GpsaTraceControlSnapshot traceControlSubset = s.TraceControl;
      if(CheckLimitUnitCoupling(s,session)){
        flushCoupleAmplUnit(s);
      }
      // The spec is dirtied only when corrections are on and a source whose loading is enabled has
      // a new vintage.
      if(traceControlSubset.AmplitudeCorrectionsOn) {
        if((traceControlSubset.AntennaAmpcorLoadEnable && (hasNewAntennaFile==true)) || (traceControlSubset.CableAmpcorLoadEnable && (hasNewCableFile==true))) {
          BumpDirtyMeasSpecCount(s);
        }
      }
      return true;
    }
    #endregion
    /// <summary>
    /// Internal-storage correction folders sit under the host's UserStoragePath, which is looked up
    /// from CapabilityRegistrar on every access.
    /// </summary>
    private string cableFilesPath { get {
      IExplorerFeatureHost host = (IExplorerFeatureHost)(CapabilityRegistrar.Instance.GetGlobal(typeof(IExplorerFeatureHost)));
      return host.UserStoragePath + "\\Cables"; } }
    private string antennaFilesPath { get {
      IExplorerFeatureHost host = (IExplorerFeatureHost)(CapabilityRegistrar.Instance.GetGlobal(typeof(IExplorerFeatureHost)));
      return host.UserStoragePath + "\\Antenna"; } }

    /// <summary>
    /// SCPI save uses the file name already in TraceControl and reports success as a bool.
    /// </summary>
    public bool OnScpiCableSaveOperation(GPSA_Settings s, Cdf.Api.SessionId session) {
      return OnSaveCorrectionFile(s, CorrFileType.CABLES, true, session);
    }
    public bool OnScpiAntennaSaveOperation(GPSA_Settings s, Cdf.Api.SessionId session) {
      return OnSaveCorrectionFile(s, CorrFileType.ANTENNA, true, session);
    }
    /// <summary>
    /// The GUI save writes the settings back only on success, because the dialog may have stored a
    /// new file name in TraceControl.
    /// </summary>
    public void OnGuiSaveCableFile(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (OnSaveCorrectionFile(s, CorrFileType.CABLES, false, session))
        SetGroup.SetData(s);
    }
    public void OnGuiSaveAntennaFile(GPSA_Settings s, Cdf.Api.SessionId session) {
      if (OnSaveCorrectionFile(s, CorrFileType.ANTENNA, false, session))
        SetGroup.SetData(s);
    }

    /// <summary>
    /// Picks the table and current name by type, resolves the folder for the storage device, checks
    /// the media, builds the target path from the SCPI name or a GUI dialog, and writes the file.
    /// Any exception counts as failure. Success plays a completion sound and publishes the path;
    /// failure plays an error sound and a SCPI or UI error.
    /// </summary>
    private bool OnSaveCorrectionFile(GPSA_Settings ss, CorrFileType type, bool bIsScpi, Cdf.Api.SessionId session) {
      GpsaTraceControlSnapshot traceControl = ss.TraceControl;
      bool bSaved = false;
      string saveFile = "";
      try {
        GPSA_CorrectionFactors corrections = new GPSA_CorrectionFactors();
        GPSA_CorrectionFactors.Corrections corr = null;

        string activeLocation = "";
        string currentFile   = "";
        string fileExtension = ".csv";

        if (!bIsScpi) {
          // Only GUI saves fire the culture-change notification; SCPI saves skip it.
          Language.FireCultureChanged();
        }
        if (type == CorrFileType.ANTENNA) {
          activeLocation = "Antenna";
          corr = AntennaCorrection;
          currentFile = traceControl.AntennaCorrectionsFileName;
        }
        if (type == CorrFileType.CABLES) {
          activeLocation = "Cables";
          corr = CableCorrection;
          currentFile = traceControl.CableCorrectionsFileName;
        }

        string subDirMediaSpec = "";
        string fileSystemAccessor = "";
        // Internal storage and unknown devices use the host folder with no device prefix. External
        // NAND uses "\Storage Card" and LAN uses "\Hard Disk", each followed by "\Antenna" or
        // "\Cables".
        switch (traceControl.CorrectionFileStorageDevice) {
          case FileSystemStorageDevice.instrInternalNand:
          default:
            subDirMediaSpec = (type == CorrFileType.ANTENNA) ? antennaFilesPath : cableFilesPath;
            break;
          case FileSystemStorageDevice.instrExternalNand:
            fileSystemAccessor = "\\Storage Card";
            subDirMediaSpec = "\\" + activeLocation;
            break;
          case FileSystemStorageDevice.instrLAN:
            fileSystemAccessor = "\\Hard Disk";
            subDirMediaSpec = "\\" + activeLocation;
            break;
        }

        // A missing medium returns false right away with its own status, skipping the success or
        // failure reporting at the end.
        bool mediaPresent = FileManagementUISupport.VerifyMediaExists(fileSystemAccessor);
        if (!mediaPresent) {
          PlaySounds.Message(PlaySounds.SoundCategory.Error);
          session.Publish(StatusSeverity.Info, ScpiStatusNumber.MissingMedia);
          return false;
        }
        // Internal storage has no device prefix: its folder is the one recall reads, under the host's user storage path.
        string subfolder = fileSystemAccessor + subDirMediaSpec;
        // SCPI accepts only a bare file name, adds .csv when missing ("loss" becomes
        // subfolder\loss.csv) and creates the folder. Any other name leaves saveFile empty, so
        // nothing is written and the failure branch reports it.
        if (bIsScpi) {
          if (IsPlainFileName(currentFile)) {
            string addedExt = (currentFile.EndsWith(fileExtension) ? "" : fileExtension);
            saveFile = subfolder + "\\" + currentFile + addedExt;
            DirectoryInfo scpiDir = new DirectoryInfo(subfolder);
            if (!scpiDir.Exists) scpiDir.Create();
          }
        }
        else {
          string chosenName = null;
            // The dialog returns the full path and passes the chosen name out through ref, and
            // that name replaces the stored file name for this correction type.
            saveFile = FileManagementUISupport.GlobalInstance().GetCableFileToSave(traceControl.CorrectionFileStorageDevice, session, fileExtension, currentFile, subfolder, ref chosenName);
          if (type == CorrFileType.ANTENNA)
            traceControl.AntennaCorrectionsFileName = chosenName;
          if (type == CorrFileType.CABLES)
            traceControl.CableCorrectionsFileName = chosenName;
        }

        // The file is written only for a non-empty path, and a false result from CorrectionWriter
        // counts as failure.
        if (saveFile != null && saveFile != "")
          if (corrections.CorrectionWriter(saveFile, corr))
            bSaved = true;
      }
      catch {
        bSaved = false;
      }
      if (bSaved) {
        session.Publish(StatusSeverity.Info, GlobalError.FeatureOperationCompleted,GlobalError.FeatureOperationCompleted, saveFile); //never an interruption here.
        PlaySounds.Message(PlaySounds.SoundCategory.Completion); //audio feedback
      }
      else {
        PlaySounds.Message(PlaySounds.SoundCategory.Error); //audio feedback
        if (bIsScpi)
          session.Publish(StatusSeverity.Info, ScpiStatusNumber.MassStorageError);
        else
          session.Publish(StatusSeverity.Info, GlobalError.RDLCodedErrorMessageInUI);
      }
      return bSaved;
    }
    public bool OnScpiCableRecallOperation(GPSA_Settings s, Cdf.Api.SessionId session) {
      return RecallCorrectionFile(s, CorrFileType.CABLES, true, session);
    }
    public bool OnScpiAntennaRecallOperation(GPSA_Settings s, Cdf.Api.SessionId session) {
      return RecallCorrectionFile(s, CorrFileType.ANTENNA, true, session);
    }
    public bool OnShowCableListOperation(GPSA_Settings s, Cdf.Api.SessionId session) {
      return RecallCorrectionFile(s, CorrFileType.CABLES, false, session);
    }
    public bool OnShowAntennaCorrectionList(GPSA_Settings s, Cdf.Api.SessionId session) {
      return RecallCorrectionFile(s, CorrFileType.ANTENNA, false, session);
    }
    /// <summary>
    /// Resolves the directory and labels for the storage device, checks the media, then recalls
    /// either the stored name (SCPI) or a file picked from a list dialog (GUI). A GUI dialog closed
    /// without a selection returns true.
    /// </summary>
    private bool RecallCorrectionFile(GPSA_Settings s, CorrFileType type, bool bIsScpi, Cdf.Api.SessionId session) {
      bool retval = true;
      string dir = "";
      string desc = "";
      string instruct = "";
      string[] fext = {"",""};
      string dorder = "Date";
      string storeDevice = "";
      string subfolder = "";
      string subDirMediaSpec = "";
      string recallFile = "";
      string currName = "";

      // Internal storage gets an empty media spec for the check, and its "\User Data" directory is
      // later replaced by the host folder; SD card and LAN add "\Cables" or "\Antenna" to their
      // root.
      switch (s.TraceControl.CorrectionFileStorageDevice) {
        case FileSystemStorageDevice.instrInternalNand:
        default:
          storeDevice = "Internal :";
          dir = "\\User Data";
          break;
        case FileSystemStorageDevice.instrLAN:
          storeDevice = "USB: ";
          dir = "\\Hard Disk";
          subDirMediaSpec = "\\Hard Disk";
          break;
        case FileSystemStorageDevice.instrExternalNand:
          storeDevice = "SD Card: ";
          dir = "\\Storage Card";
          subDirMediaSpec = "\\Storage Card";
          break;
      }
      bool mediaPresent = FileManagementUISupport.VerifyMediaExists(subDirMediaSpec);
      if (!mediaPresent) {
        PlaySounds.Message(PlaySounds.SoundCategory.Error);
        session.Publish(StatusSeverity.Info, ScpiStatusNumber.MissingMedia);
        return false;
      }
      if (type == CorrFileType.CABLES) {
        currName = s.TraceControl.CableCorrectionsFileName;
        desc = "Cable Name";
        subfolder = "\\Cables";
        if (s.TraceControl.CorrectionFileStorageDevice != FileSystemStorageDevice.instrInternalNand) {
          dir += "\\Cables";
        }
        else {
          dir = cableFilesPath;
        }
        instruct = Xlate("RecallCableFileInstruction");
        // The list filters on .cbl here and .ant for antennas, and the GUI path adds .csv as a
        // second extension.
        fext[0] = ".cbl";
      }
      else {
        currName = s.TraceControl.AntennaCorrectionsFileName;
        desc = "Antenna Name";
        subfolder = "\\Antenna";
        if (s.TraceControl.CorrectionFileStorageDevice != FileSystemStorageDevice.instrInternalNand) {
          dir += "\\Antenna";
        }
        else {
          dir = antennaFilesPath;
        }
        instruct = "Select an antenna file.  Then press [Recall File]";
        fext[0] = ".ant";
      }
      if (s.TraceControl.CorrectionFileStorageDevice == FileSystemStorageDevice.instrInternalNand) {
        // On internal storage, the folder label shown in the dialog becomes "\UserData\Cables" or
        // "\UserData\Antenna".
        subfolder = "\\UserData"+subfolder;
      }
      // A fresh correction-factor object supplies both the file list and the sort handlers for
      // this recall.
      m_GpsaCorrFactors = new GPSA_CorrectionFactors();
      if (bIsScpi) { //we only recall, so no spec purge/save sensitivity here for us.
        // A stored name that is not a bare file name is rejected with an error sound and a
        // mass-storage status before any path is built.
        if (!IsPlainFileName(currName)) {
          PlaySounds.Message(PlaySounds.SoundCategory.Error);
          session.Publish(StatusSeverity.Info, ScpiStatusNumber.MassStorageError);
          return false;
        }
        string addedExt2 = "";
        // .csv is added unless the name already ends in .csv, .ant or .cbl, so "myCable" becomes
        // dir\myCable.csv.
        if (!currName.EndsWith(".csv") && !currName.EndsWith(".ant") && !currName.EndsWith(".cbl")) {
          addedExt2 = ".csv";
        }
        recallFile=dir+"\\"+currName+addedExt2;
        return OnRecallCorrectionFile(s, type, recallFile, session);
      }
      else {
        fext[1] = ".csv";
        // The sort handlers are attached before the modal ShowDialog and detached afterward, then
        // the control is disposed.
        FileListControl flc = new FileListControl(2);
        flc.ShowFolderIcon = true;
        flc.ShowDeviceIcon = false;
        flc.Dock = DockStyle.Top;
        flc.InitializeList(m_GpsaCorrFactors.FileList(s.TraceControl.CorrectionFileStorageDevice, fext, dir), instruct, storeDevice, subfolder, desc, dorder,FileListControl.ListType.GeneralFreeFormFiles, session);
        flc.ListViewSortByDate += new FileListControl.ListViewSortDelegate(m_GpsaCorrFactors.SortByDate);
        flc.ListViewSortByName += new FileListControl.ListViewSortDelegate(m_GpsaCorrFactors.SortByName);
        flc.ShowDialog();
        // An empty selected string means nothing was chosen, so the recall is skipped and retval
        // stays true.
        if (flc.SelectedString != "") {
          retval = OnRecallCorrectionFile(s, type, flc.GetFileList[flc.SelectedIndex].FullPathName, session);
        }
        flc.ListViewSortByDate -= new FileListControl.ListViewSortDelegate(m_GpsaCorrFactors.SortByDate);
        flc.ListViewSortByName -= new FileListControl.ListViewSortDelegate(m_GpsaCorrFactors.SortByName);
        flc.Dispose();
      }
      return retval;
     }

    /// <summary>
    /// Accepts a name only when Path.GetFileName returns it unchanged, so "a\b" gives "b" and is
    /// rejected. Null, "." and "..", and names that make GetFileName throw ArgumentException,
    /// return false.
    /// </summary>
    private static bool IsPlainFileName(string name) {
      if (name == null || name == "." || name == "..")
        return false;
      try {
        return name == Path.GetFileName(name);
      }
      catch (ArgumentException) {
        return false;
      }
    }

    /// <summary>
    /// Only this class sets these tables; the save path writes whichever one matches the file type.
    /// </summary>
    public GPSA_CorrectionFactors.Corrections CableCorrection { get; private set; }
    public GPSA_CorrectionFactors.Corrections AntennaCorrection { get; private set; }

    /// <summary>
    /// Builds a snapshot with fixed comma delimiting, linear interpolation, MHz and uV/m units.
    /// Each frequency is divided by 1e6, so 1.5e9 becomes 1500, and each loss is converted to
    /// double unchanged.
    /// </summary>
    CorrectionSnapshot BuildCorrectionSnapshot(GPSA_CorrectionFactors.Corrections corrections) {
      CorrectionSnapshot userFile = new CorrectionSnapshot(); ;
      userFile.Description = corrections.desc.Comment;
      userFile.Delimiter = DelimiterType.COMMA;
      userFile.FrequencyInterpolation = InterpolationType.LIN;      
      userFile.FrequencyUnit = FrequencyUnitType.MHz;
      userFile.AntennaUnit = AntennaUnitType.uV_m;
      userFile.CorrectionData = new CorrectionDataSnapshot[corrections.list.Count];
      for (int f = 0; f < corrections.list.Count; f++) {
        userFile.CorrectionData[f] = new CorrectionDataSnapshot();
        userFile.CorrectionData[f].Frequency = Convert.ToDouble(corrections.list[f].Frequency)/1e6;
        userFile.CorrectionData[f].Loss = Convert.ToDouble(corrections.list[f].Loss);
      }
      return userFile;
    }
  }
}
