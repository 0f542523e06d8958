/*
 * Keeps softkey enable states and menu slot layouts in step with the current record/playback,
 * amplitude, radio standard, ACP and zerospan settings. Most update methods compare their inputs
 * with a cached field and only touch the menus when a value differs, so repeated calls with
 * unchanged settings do nothing. Layout changes swap which key definition from MyKeys sits at a
 * numbered slot of a menu in MyMenus through SetKeyDefinition. The record/playback refresh also
 * drives the two lockout helpers, which in turn keep their own last-applied state.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
  using System;

  /// <summary>
  /// Menus specification for GPSA.
  /// </summary>
  /// <remarks>Functionality has been broken out from the MenuSpec core module
  /// follow the example set by other CYVOTOR Explorer applications.</remarks>
  public partial class GpsaMenus : IDisposable
  {
    /// <summary>
    /// Update the menus per record playback state
    /// </summary>
    /// <param name="spec">GPSA spec</param>
    private void UpdateMenusPerRecordPlaybackState(GpsaSpec spec)
    {
      // The five values packed here are the only inputs that decide this refresh; a change to any
      // other setting leaves the menus untouched, because the comparison below fails only when
      // this spec differs from the cached one.
      RecPlayMenuSpec compState = new RecPlayMenuSpec(
        spec.Snapshot.RecPlayControl.EnableSession,
        spec.Snapshot.RecPlayControl.State,
        spec.Snapshot.FlowControl.MeasurementPaused,
        spec.Snapshot.FlowControl.ContinuousSweep,
        spec.Derived.NumPlaybackRecordsAvailable);

      if (!compState.Equals(m_rpLastMenuSpec))
      {
        // The cache is updated before the refresh, so the next call with the same five values
        // skips all the work below.
        m_rpLastMenuSpec = compState;

        // Refresh menus
        bool isSessionActice = spec.Snapshot.RecPlayControl.EnableSession;
        SaKeyEnableA(GpsaSoftKeys.RecordPlaybackActionSubMenu, isSessionActice);

        bool isPlayback = SaRpActionState.Playback == spec.Snapshot.RecPlayControl.State;
        bool isRecord = SaRpActionState.Record == spec.Snapshot.RecPlayControl.State;
        bool isRecordingOrPaused = 
          isRecord || SaRpActionState.RecordPaused == spec.Snapshot.RecPlayControl.State;
        // Equivalent to isRecordingOrPaused || isPlayback, so isStop is true in the Record,
        // RecordPaused and Playback states and false otherwise.
        bool isStop = isRecordingOrPaused ? true : isPlayback;

        // True when the sweep is halted, either paused or in single-sweep mode; e.g.
        // MeasurementPaused false and ContinuousSweep false still gives true.
        bool isDisableDetails =
          spec.Snapshot.FlowControl.MeasurementPaused ||
          !spec.Snapshot.FlowControl.ContinuousSweep;

        SaKeyEnableA(GpsaSoftKeys.RecorderSessionStorageDevice, !isSessionActice);
        // Pause/resume and stop are offered only with an active session and while one of the three
        // running states holds.
        SaKeyEnableA(GpsaSoftKeys.RecordActionPauseResume, isSessionActice ? isStop : false);
        // During playback, Play is re-enabled only once the sweep is halted. Example: active
        // session, state Playback, continuous sweep not paused gives (!true || false) = false, so
        // Play is off; pausing makes it true. With zero playback records Play stays off in every
        // state.
        SaKeyEnableA(GpsaSoftKeys.RecordActionPlay,          
          isSessionActice && !isRecordingOrPaused && (!isPlayback || isDisableDetails) && 
          spec.Derived.NumPlaybackRecordsAvailable > 0 );
        SaKeyEnableA(GpsaSoftKeys.RecordActionStop, isSessionActice ? isStop : false);
        // Record stays enabled in RecordPaused because isRecord is false there; only active
        // recording or playback blocks it.
        SaKeyEnableA(GpsaSoftKeys.RecordActionRecord, 
          isSessionActice && !isPlayback && !isRecord);

        // The position keys need playback with the sweep halted; UpdatePlayPositionMenu applies
        // this same rule.
        SaKeyEnableA(GpsaSoftKeys.PlaybackTracePosition, 
          isSessionActice && isPlayback && isDisableDetails);
        SaKeyEnableA(GpsaSoftKeys.PlaybackStatePosition, 
          isSessionActice && isPlayback && isDisableDetails);
        SaKeyEnableA(GpsaSoftKeys.RecordUserTag, isSessionActice && isRecordingOrPaused);
        SaKeyEnableA(GpsaSoftKeys.RecordWhichTrace, isSessionActice);
        SaKeyEnableA(GpsaSoftKeys.RecordTimeInterval, isSessionActice);
        SaKeyEnableA(GpsaSoftKeys.RecordSegmentLength, isSessionActice);
        SaKeyEnableA(GpsaSoftKeys.PlaybackTimeInterval, isSessionActice);
        // Clearing data is allowed only when the session is active and nothing is recording,
        // paused or playing back.
        SaKeyEnableA(GpsaSoftKeys.RecordClearData, isSessionActice && !isStop);

        // These sub-menus are blocked only during active recording, not while recording is paused.
        SaKeyEnableA(GpsaSoftKeys.ConfigurePlaybackSubMenu, isSessionActice && !isRecord);
        SaKeyEnableA(GpsaSoftKeys.ConfigureRecordingSubMenu, isSessionActice && !isRecord);
        SaKeyEnableA(GpsaSoftKeys.SessionDataSubMenu, isSessionActice && !isRecord);
        SaKeyEnableA(GpsaSoftKeys.FreqMaskTriggerSubMenu, isSessionActice);

        // Modify menu definition to reorganize the setup menu per session state
        if (isSessionActice)
        {
          // With a session open, setup slots 0 to 3 show session-level keys; otherwise they show
          // session opening and storage keys, and the storage device key is enabled only in that
          // inactive layout.
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(0, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecorderCloseSession]);
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(1, 
            MyKeys[GpsaMenus.GpsaSoftKeys.SessionDataSubMenu]);
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(2, 
            MyKeys[GpsaMenus.GpsaSoftKeys.ConfigureRecordingSubMenu]);
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(3, 
            MyKeys[GpsaMenus.GpsaSoftKeys.FreqMaskTriggerSubMenu]);
        }
        else
        {
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(0, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecorderNewSession]);
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(1, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecorderExistingSession]);
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(2, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecorderManageSessions]);
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlaySetup].SetKeyDefinition(3, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecorderSessionStorageDevice]);
        }

        // Modify menu definition to reorganize menus to accommodate position features
        if (isPlayback)
        {
          // Slot 3 holds the state position key during playback, so the Record key is not shown in
          // this menu then.
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlayAction].SetKeyDefinition(3, 
            MyKeys[GpsaMenus.GpsaSoftKeys.PlaybackStatePosition]);
        }
        else
        {
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlayAction].SetKeyDefinition(3, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecordActionRecord]);
        }

        // Slot 4 shows the user tag key while recording or paused, and the trace position key in
        // every other state.
        if (isRecordingOrPaused)
        {
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlayAction].SetKeyDefinition(4, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RecordUserTag]);
        }
        else
        {
          MyMenus[GpsaMenus.GpsaMenuDef.RecPlayAction].SetKeyDefinition(4, 
            MyKeys[GpsaMenus.GpsaSoftKeys.PlaybackTracePosition]);
        }

        // Sweep resolution is locked for the whole life of a session, independent of the current
        // action state.
        SaKeyEnableB(GpsaSoftKeys.SwpResolution, !isSessionActice); // Fast menu

        // Lockout is requested only for playback inside an active session; the helper ignores
        // repeated calls with an unchanged value.
        DoPlaybackStateControlKeyLockouts(isSessionActice ? isPlayback : false);

        // This method only ever releases the marker lockout; it never engages it, so during
        // playback the marker lockout keeps whatever state was last applied.
        if (!isPlayback)
        {
          DoRecPlayActiveMarkerKeyLockouts(false);
        }

        // Uses the raw state without the session flag, so the frequency count key is disabled
        // whenever the state is Playback.
        m_markerSoftkeys.EnableFreqCountSoftkey = !isPlayback;
      }
    }

    /// <summary>
    /// update play position menu
    /// </summary>
    /// <param name="snap">gpsa snapshot ref</param>
    public void UpdatePlayPositionMenu(GPSA_Settings snap)
    {
      // Applies the same position-key rule as the record/playback refresh but with no change
      // check, so every call re-sends both enables.
      bool isSessionActice = snap.RecPlayControl.EnableSession;
      bool isPlayback = SaRpActionState.Playback == snap.RecPlayControl.State;
      bool disableDetails =
        snap.FlowControl.MeasurementPaused ||
        !snap.FlowControl.ContinuousSweep;

      SaKeyEnableA(GpsaSoftKeys.PlaybackTracePosition, 
        isSessionActice && isPlayback && disableDetails);
      SaKeyEnableA(GpsaSoftKeys.PlaybackStatePosition, 
        isSessionActice && isPlayback && disableDetails);
    }

    /// <summary>
    /// Does the marker lockouts that are needed to support record/playback sessions.
    /// </summary>
    /// <param name="yesLockout">Yeslockout if set to <c>true</c>.  
    /// NoLockout <code>false</code>.</param>
    public void DoRecPlayActiveMarkerKeyLockouts(bool yesLockout)
    {
      // The first call always applies the lockout so the marker keys match the stored state; after
      // that only a change of value is passed on.
      if (m_firstRPMkrLockoutCall || yesLockout != m_currRPMkrLockoutState)
      {
        m_firstRPMkrLockoutCall = false;
        m_currRPMkrLockoutState = yesLockout;
        m_markerSoftkeys.DisableActiveFunctionMarkerKeys(yesLockout);
      }
    }

    /// <summary>
    /// Does the playback state control lockouts.
    /// </summary>
    /// <param name="yesLockout">If set to <c>true</c> [yes lockout].</param>
    private void DoPlaybackStateControlKeyLockouts(bool yesLockout)
    {
      // Same first-call-then-on-change pattern as the marker lockout, with its own pair of fields.
      if (m_firstRPLockoutCall || yesLockout != m_currRPLockoutState)
      {
        m_firstRPLockoutCall = false;
        m_currRPLockoutState = yesLockout;
        bool enable = !yesLockout;

        // Both the normal and _Fast frequency keys are locked because either set may occupy the
        // Freq menu slots, depending on m_diagMenuModificationCode.
        SaKeyEnableB(GpsaSoftKeys.CenterFreq, enable);
        SaKeyEnableB(GpsaSoftKeys.StartFreq, enable);
        SaKeyEnableB(GpsaSoftKeys.StopFreq, enable);
        SaKeyEnableB(GpsaSoftKeys.SpanFreq, enable);
        SaKeyEnableB(GpsaSoftKeys.CenterFreq_Fast, enable);
        SaKeyEnableB(GpsaSoftKeys.StartFreq_Fast, enable);
        SaKeyEnableB(GpsaSoftKeys.StopFreq_Fast, enable);
        SaKeyEnableB(GpsaSoftKeys.SpanFreq_Fast, enable);
        SaKeyEnableB(GpsaSoftKeys.ZeroSpan_LastSpan, enable);
        SaKeyEnableB(GpsaSoftKeys.FullSpan, enable);

        SaKeyEnableB(GpsaSoftKeys.ResolutionBw, enable);
        SaKeyEnableB(GpsaSoftKeys.VideoBw, enable);
        SaKeyEnableB(GpsaSoftKeys.RfAtten, enable);  
        SaKeyEnableB(GpsaSoftKeys.Preamp, enable);
        SaKeyEnableB(GpsaSoftKeys.SwpAcquisition, enable);
        SaKeyEnableB(GpsaSoftKeys.SwpZSpanSweepTime, enable);  
        SaKeyEnableB(GpsaSoftKeys.AverageType, enable);  
        SaKeyEnableB(GpsaSoftKeys.DetectorMode, enable);  
        SaKeyEnableB(GpsaSoftKeys.DiagSaSweepType, enable);

        // Channel number keys are locked too, since they replace the frequency keys when a radio
        // standard uses channel entry.
        SaKeyEnableB(GpsaSoftKeys.CenterChannelNumber, enable);
        SaKeyEnableB(GpsaSoftKeys.StartChannelNumber, enable);
        SaKeyEnableB(GpsaSoftKeys.StopChannelNumber, enable);

        SaKeyEnableB(GpsaSoftKeys.TriggerSettingsSubMenu, enable);

        SaKeyEnableB(GpsaSoftKeys.ExtGain, enable);

        SaKeyEnableB(GpsaSoftKeys.TnLDemodOn, enable);

        SaKeyEnableB(GpsaSoftKeys.IndepSourceSetupSubMenu, enable);

        // Written on a separate property from EnableMarkerToCfSoftkey, which the zerospan update
        // sets, so the two writers do not overwrite each other's value.
        m_markerSoftkeys.SecondaryEnableMarkerToCfSoftkey = enable;
      }
    }

    /// <summary>
    /// Updates the enabled state of the trigger menu 
    /// </summary>
    /// <param name="triggersAllowed">if set to <c>true</c> [triggers allowed].</param>
    public void UpdateEnableTriggerMenu(bool triggersAllowed)
    {
      // No caching here; every call re-sends the enable state.
      SaKeyEnableA(GpsaSoftKeys.TriggerSettingsSubMenu, triggersAllowed);
    }

    /// <summary>
    /// update independent source menu
    /// </summary>
    /// <param name="trackingStimRespOn">true for stimulus response operation</param>
    private void UpdateIndepSourceMenu(bool trackingStimRespOn)
    {
      // The two keys are mutually exclusive: exactly one of them is enabled for any input.
      SaKeyEnableA(GpsaSoftKeys.IndepSourceNormalize, trackingStimRespOn);
      SaKeyEnableA(GpsaSoftKeys.IndepSourceCwFreq, !trackingStimRespOn);
    }

    /// <summary>
    /// update ACP menu for power/psd
    /// </summary>
    /// <param name="measType">ref type enum (total power or 
    /// power spectral density)</param>
    private void UpdateACPMeasureSetupMenu(
      ApplicationComponents.SpectrumAnalyzer.ACPMeasureTypeEnum measType)
    {
      // Slot 1 of the measure setup menu shows the reference-type key matching the measure type;
      // any value other than TotalPower selects the PSD key.
      if (m_currentDisplayedAcpMeasType != measType)
      {
        if (ApplicationComponents.SpectrumAnalyzer.ACPMeasureTypeEnum.TotalPower == 
          measType)
        {
          MyMenus[GpsaMenus.GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(1, 
            MyKeys[GpsaMenus.GpsaSoftKeys.TotalPwrRefType]);
        }
        else
        {
          MyMenus[GpsaMenus.GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(1, 
            MyKeys[GpsaMenus.GpsaSoftKeys.PSDRefType]);
        }
        m_currentDisplayedAcpMeasType = measType;
      }
    }

    /// <summary>
    /// update amplitude menu
    /// </summary>
    /// <param name="isLinearScale">true if scale is linear</param>
    /// <param name="isAntennaTransducerOn">true if antenna transducer is 
    /// turned on</param>
    private void UpdateMenusPerAmplitudeScale(bool isLinearScale,
      bool isAntennaTransducerOn)
    {
      // Scale and transducer are cached separately, so a change in one does not redo the other;
      // ScalePerDiv is disabled on a linear scale.
      if (isLinearScale != m_isLinearScale)
      {
        SaKeyEnableA(GpsaSoftKeys.ScalePerDiv, !isLinearScale);
        m_isLinearScale = isLinearScale;
      }

      // Slot 1 of the more-amplitude menu switches to the transducer unit key when the antenna
      // transducer is on.
      if (isAntennaTransducerOn != m_isAntennaTransducerOn)
      {
        Softkey.SoftkeyDefinition skDef;

        // use v/m for toggling between dbm/dbmv
        if (isAntennaTransducerOn)
        {
          skDef = MyKeys[GpsaMenus.GpsaSoftKeys.AmplitudeUnitTransducer];
        }
        else
        {
          skDef = MyKeys[GpsaMenus.GpsaSoftKeys.AmplitudeUnit];
        }

        MyMenus[GpsaMenus.GpsaMenuDef.MoreAmplitude].SetKeyDefinition(1, skDef);
        m_isAntennaTransducerOn = isAntennaTransducerOn;
      }
    }

    /// <summary>
    /// update softkey definitions base upon the current radio standard 
    /// setting
    /// </summary>
    /// <param name="newStandard">channel standard setting</param>
    /// <param name="tuneEntry">tune entry (frequency or channel)</param>
    private void UpdateMenusPerRadioStandard(SaRadioChannelStandard newStandard,
      SaRadioCenterTuneEntryUnit tuneEntry)
    {
      // A change of either value triggers a re-layout; with standard None the tune entry value
      // does not affect the layout, but a change in it still runs the None branch again.
      if ((m_currentRadioStandard != newStandard) ||
        (m_currentRadioCenterTuneEntryUnit != tuneEntry))
      {
        Softkey.SoftkeyMenuDefinition freqMenu = MyMenus[GpsaMenus.GpsaMenuDef.Freq];
        Softkey.SoftkeyMenuDefinition freqMoreMenu = 
          MyMenus[GpsaMenus.GpsaMenuDef.MoreFreq];

        if (SaRadioChannelStandard.None == newStandard)
        {
          // A positive m_diagMenuModificationCode selects the plain frequency keys; zero or
          // negative selects the _Fast keys. The same test is repeated for frequency entry under a
          // standard.
          if (m_diagMenuModificationCode > 0)
          {
            freqMenu.SetKeyDefinition(0, MyKeys[GpsaMenus.GpsaSoftKeys.CenterFreq]);
            freqMenu.SetKeyDefinition(1, MyKeys[GpsaMenus.GpsaSoftKeys.StartFreq]);
            freqMenu.SetKeyDefinition(2, MyKeys[GpsaMenus.GpsaSoftKeys.StopFreq]);
          }
          else
          {
            freqMenu.SetKeyDefinition(0, MyKeys[GpsaMenus.GpsaSoftKeys.CenterFreq_Fast]);
            freqMenu.SetKeyDefinition(1, MyKeys[GpsaMenus.GpsaSoftKeys.StartFreq_Fast]);
            freqMenu.SetKeyDefinition(2, MyKeys[GpsaMenus.GpsaSoftKeys.StopFreq_Fast]);
          }

          // Without a standard, slots 1 and 2 hold placeholder definitions and the
          // RadioChannelDirection enable is left unchanged.
          freqMoreMenu.SetKeyDefinition(1, 
            MyKeys[GpsaMenus.GpsaSoftKeys.UnusedKeyDef1]);
          freqMoreMenu.SetKeyDefinition(2, 
            MyKeys[GpsaMenus.GpsaSoftKeys.UnusedKeyDef2]);
          freqMoreMenu.SetKeyDefinition(3, MyKeys[GpsaMenus.GpsaSoftKeys.CFStep]);

        }
        else
        {
          // Channel entry puts channel number keys in slots 0 to 2 and the channel step in place
          // of CFStep, and enables the direction key.
          if (SaRadioCenterTuneEntryUnit.Channel == tuneEntry)
          {
            freqMenu.SetKeyDefinition(0, MyKeys[GpsaMenus.GpsaSoftKeys.CenterChannelNumber]);
            freqMenu.SetKeyDefinition(1, 
              MyKeys[GpsaMenus.GpsaSoftKeys.StartChannelNumber]);
            freqMenu.SetKeyDefinition(2, 
              MyKeys[GpsaMenus.GpsaSoftKeys.StopChannelNumber]);
            SaKeyEnableA(GpsaSoftKeys.RadioChannelDirection, true);
            freqMoreMenu.SetKeyDefinition(3, 
              MyKeys[GpsaMenus.GpsaSoftKeys.RadioChannelNumberStepSize]);
          }
          else
          {
            if (m_diagMenuModificationCode > 0)
            {
              freqMenu.SetKeyDefinition(0,MyKeys[GpsaMenus.GpsaSoftKeys.CenterFreq]);
              freqMenu.SetKeyDefinition(1, MyKeys[GpsaMenus.GpsaSoftKeys.StartFreq]);
              freqMenu.SetKeyDefinition(2, MyKeys[GpsaMenus.GpsaSoftKeys.StopFreq]);
            }
            else
            {
              freqMenu.SetKeyDefinition(0, 
                MyKeys[GpsaMenus.GpsaSoftKeys.CenterFreq_Fast]);
              freqMenu.SetKeyDefinition(1, 
                MyKeys[GpsaMenus.GpsaSoftKeys.StartFreq_Fast]);
              freqMenu.SetKeyDefinition(2, 
                MyKeys[GpsaMenus.GpsaSoftKeys.StopFreq_Fast]);
            }
            SaKeyEnableA(GpsaSoftKeys.RadioChannelDirection, false);
            freqMoreMenu.SetKeyDefinition(3, MyKeys[GpsaMenus.GpsaSoftKeys.CFStep]);

          }

          // For any standard other than None, slots 1 and 2 of the more-frequency menu always show
          // the tune entry unit and the channel direction keys.
          freqMoreMenu.SetKeyDefinition(1, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RadioCenterTuneEntryUnit]);
          freqMoreMenu.SetKeyDefinition(2, 
            MyKeys[GpsaMenus.GpsaSoftKeys.RadioChannelDirection]);

        }

        // Cached only after the layout is applied, so the next call with the same pair skips the
        // re-layout.
        m_currentRadioStandard = newStandard;
        m_currentRadioCenterTuneEntryUnit = tuneEntry;
      }
    }

    /// <summary>
    /// update menus affected by zerospan state changes
    /// </summary>
    /// <param name="zspan">zerospan state (active/inactive)</param>
    /// <param name="forceUpdate">set to true to force the update</param>
    public void UpdateMenusPerZerospanState(bool zspan, bool forceUpdate)
    {
      // forceUpdate reapplies everything even when zerospan is unchanged, e.g. after the derived
      // measurement state has changed.
      if ( forceUpdate || zspan != m_currMenuZspanState )
      {
        m_currMenuZspanState = zspan;
        SaKeyEnableA(GpsaSoftKeys.SwpAcquisition, !zspan);
        SaKeyEnableA(GpsaSoftKeys.SwpZSpanSweepTime, zspan);
        m_markerSoftkeys.EnableMarkerToCfSoftkey = !zspan;
        // Reads m_currMenuDerivedMeasState at call time; if only that field changes, this value is
        // recomputed only on a zerospan change or a forced update.
        m_markerSoftkeys.EnableMarkerToTnLTuneFreqSoftkey = 
          !zspan && (SaDerivedMeasSelect.TuneAndListen == m_currMenuDerivedMeasState);

        m_markerSoftkeys.SelectBandPowerWidthKeyPerZerospan(zspan);

        Softkey.SoftkeyDefinition swpTimeSoftkey;
        if (zspan)
        {
          swpTimeSoftkey = MyKeys[GpsaMenus.GpsaSoftKeys.SwpZSpanSweepTime];
        }
        else
        {
          swpTimeSoftkey = MyKeys[GpsaMenus.GpsaSoftKeys.SwpAcquisition];
        }

        // Slot 4 of the sweep menu shows whichever sweep time key was just enabled, so the
        // disabled one is not shown.
        MyMenus[GpsaMenus.GpsaMenuDef.Sweep].SetKeyDefinition(4, swpTimeSoftkey);
      }
    }
  }
}
