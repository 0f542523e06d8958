/*
 * Builds the measurement-setup and calibration softkey menus for the spectrum analysis
 * application, and keeps menu state in step with the current spec. The menu builders create key
 * definitions. Each key is bound to a data element in Support.SetGroup and to a change operation
 * for theGuiSessionId. The keys are registered in a shared softkeys dictionary, and only some are
 * placed on menu positions. Submenus are wrapped in SubMenuKeyDefinition keys, and two of them are
 * also recorded in MyMenus. UpdateMenusPerSettingsChange compares the spec's derived measurement
 * with m_currMenuDerivedMeasState, which is kept from the previous call, to decide whether the
 * measurement menus must change. The zero-span key remembers the span it cleared in m_lastSpan so
 * that a second press can restore it.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.GUI.ActiveEntry;
using Agilent.CYVOTOR.Explorer.Softkey;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	/// <summary>
	/// Extends the public main menu with spectrum analysis 
	/// sub-menus and submenus
	/// </summary>
	public partial class GpsaMenus : IDisposable
	{
		#region EnumDataElement Updater Utilities

        /// <summary>
        /// A utility to automatically update large time units.
        /// </summary>
        /// <param name="dde"></param>
        /// <param name="ede"></param>
        private void BigTimeUnitUpdater(DoubleDataElement dde, EnumDataElement ede)
        {
            // Reads the value element and the unit element together as one snapshot, so they can
            // be written back together. Item1 is the value and Item2 is the unit.
            DataElementGroup deg = new DataElementGroup(typeof(Snapshot<double, TimeUnit>), new object[] { dde, ede });
            Snapshot<double, TimeUnit> snapshot = (Snapshot<double, TimeUnit>)deg.GetData();
            double value = snapshot.Item1;
            TimeUnit desiredTimeUnit = TimeUnit.Sec;
            // The thresholds are in seconds and the comparisons are strict. Above 10800 (3 hours)
            // the unit becomes hours, above 180 (3 minutes) it becomes minutes, and anything else
            // stays in seconds. For example, 600 gives Min, 180 exactly gives Sec, and 20000 gives
            // Hour.
            if (value > 3 * 3600)
            {
                desiredTimeUnit = TimeUnit.Hour;
            }
            else if (value > 3 * 60)
            {
                desiredTimeUnit = TimeUnit.Min;
            }
            // Only set data if the update is essential.
            if (desiredTimeUnit != snapshot.Item2)
            {
                // Only the unit changes; Item1 is written back exactly as it was read.
                snapshot.Item2 = desiredTimeUnit;
                deg.SetData(snapshot);
            }
        }

		#endregion

        #region Menu Zero SpanKeyPress
        /// <summary>
        /// Toggles between zero span and the last nonzero span. Pressing with a 10 MHz span stores
        /// 10e6 in m_lastSpan and sets the span to 0. Pressing again restores 10e6. If the span is
        /// already zero, whatever m_lastSpan holds is restored.
        /// </summary>
        private void OnZeroLastSpanKeyPress(int skIndex, string keyLabel)
        {
            GpsaSpec spec = Support.CurrentSpec;
            // Refreshes spec.Snapshot from SetGroup before the span is tested, so the toggle
            // decision uses the current setting.
            spec.SnapshotUpdate(Support.SetGroup);
            //Zero span key should not be active if ACP or channel power is in use
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower) || spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                // With channel power or ACP active the key does nothing at all, so m_lastSpan is
                // left untouched.
                return;
            }
            //save and zero or restore the span
            if (spec.Snapshot.SpanFrequency != 0)
            {
                m_lastSpan = spec.Snapshot.SpanFrequency;
                spec.Snapshot.SpanFrequency = 0;
            }
            else
            {
                spec.Snapshot.SpanFrequency = m_lastSpan;
            }
            // Applies the new span by running the span change operation against the SetGroup span
            // element for this session, passing the value just set in the snapshot.
            Support.SpanFreqChangeOp.Execute(theGuiSessionId, new DataElement[] { Support.SetGroup.SpanFrequency }, spec.Snapshot.SpanFrequency);
        }
        #endregion
        #region Utility methods
        /// <summary>
        /// Update Menu per current spec
        /// </summary>
        /// <param name="spec"></param>
        public void UpdateMenusPerSettingsChange(GpsaSpec spec)
        {
           
                // The zero-span menu state is refreshed on every call, before any
                // measurement-dependent updates.
                UpdateMenusPerZerospanState(spec.Derived.IsZerospanMode, false);
                // m_currMenuDerivedMeasState still holds the measurement from the previous call
                // here. The menu switch runs only when the derived measurement differs from it,
                // and receives both the old and the new selection.
                if (m_currMenuDerivedMeasState != spec.Derived.MeasSelect)
                {
                    UpdateMenusPerMeasChange(m_currMenuDerivedMeasState, spec.Derived.MeasSelect, spec.Snapshot.TraceControl.NumActiveTraces);

                }
                UpdateMenusPerRadioStandard(spec.Snapshot.RadioChannelStandard, spec.Snapshot.RadioCenterTuneEntryUnit);
                UpdateMenusPerAmplitudeScale(spec.Snapshot.TraceControl.OutputAmplitudeScale == AmplitudeScaleType.Linear, spec.Derived.IsAntennaTransducerAmpcorOn);
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower))
                {
                    // The ACP setup menu is refreshed on every call while ACP is active, even when
                    // the measurement has not changed, so a new ACP measurement type is picked up.
                    UpdateACPMeasureSetupMenu(spec.Snapshot.AcpControl.ACPMeasType);
                }
                // The setup menu is activated only when the measurement has changed to something
                // other than None. Switching back to None does not activate it.
                if (m_currMenuDerivedMeasState != spec.Derived.MeasSelect && spec.Derived.MeasSelect != SaDerivedMeasSelect.None)
                {
                    //if meas has changed and isn't main, activate the setup menu
                    OnMeasEntryActivateMeasSetupMenu();
                }
                UpdateEnableTriggerMenu(spec.TriggersAllowed());
                // The independent source menu is enabled only when the source is on and is in
                // stimulus-response tracking sweep mode.
                UpdateIndepSourceMenu(spec.Snapshot.SourceControl.IndepSourceEnable && spec.Snapshot.SourceControl.IndepSourceMode == IndependentSourceMode.StimRespTrackingSweep);
                if (Constants.OptionInterferenceAnalyzer)
                {
                    // Record and playback menus are updated only when the interference analyzer
                    // option is present.
                    UpdateMenusPerRecordPlaybackState(spec);
                }
                // This must stay last. Recording the new measurement earlier would make both
                // comparisons above see equal values, and menu changes would never happen.
                m_currMenuDerivedMeasState = spec.Derived.MeasSelect;
            
        }
        #endregion

        #region Menu Definitions
        /// <summary>
		/// Method to return the Meas Setup SA module menu and all of its menu structure.
		/// </summary>
		/// <param name="softkeys">Storage for the softkeys produced</param>
		/// <returns>A menu for the meas setup menu</returns>
		private SoftkeyMenuDefinition MeasSetup_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
		{
			// Only Average Type (position 0) and Average Count (position 1) are placed on this
			// menu. Every other key is only registered in softkeys, under its GpsaSoftKeys value,
			// for placement elsewhere. Dictionary.Add throws if a key is already present, so this
			// builder can run only once per dictionary.
			SoftkeyMenuDefinition skMenu = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            skDef = new EnumSubMenuKeyDefinition("Average Type", Support.SetGroup.AverageType, theGuiSessionId, Support.AverageTypeChangeOp,null);
            softkeys.Add(GpsaSoftKeys.AverageType, skDef);
            skMenu.SetKeyDefinition(0, skDef);

            skDef = new DoubleValKeyDefinition("Average Count", Support.SetGroup.AvgOrHoldNumber, theGuiSessionId, Support.AvgOrHoldNumberChangesOp, null);
            ((DoubleValKeyDefinition)skDef).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.AverageCount, skDef);
            skMenu.SetKeyDefinition(1, skDef);
            // Average Enable uses the same change operation as Average Count, so both settings go
            // through one handler.
            skDef = new BoolKeyDefinition("Average Enable", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.chanmAvgOrHoldNumberEnable, theGuiSessionId, Support.AvgOrHoldNumberChangesOp, null);
            softkeys.Add(GpsaSoftKeys.ChanMeasAvgOrHoldNumberEnable, skDef);

            skDef = new BoolKeyDefinition("RRC Weighting", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.chanmRRCFilterOn, theGuiSessionId, Support.ChanMeasRRCFilterChangeOp, null);
            softkeys.Add(GpsaSoftKeys.ChanMeasRRCFilterOn, skDef);

            skDef = new DoubleValKeyDefinition("RRC Alpha", Support.SetGroup.chanmRRCFilterAlpha, theGuiSessionId, Support.ChanMeasRRCFilterChangeOp, null);
            ((DoubleValKeyDefinition)skDef).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.ChanMeasRRCFilterAlpha, skDef);
            
            // Integ BW is held in its own DoubleValKeyDefinition variable so that properties can
            // be set without casting; here it keeps the default display.
            DoubleValKeyDefinition dvkDef = new DoubleValKeyDefinition("Integ BW", Support.SetGroup.cpIntegratingBW, theGuiSessionId, Support.ChpIntegrationBwChangeOp, null);
            softkeys.Add(GpsaSoftKeys.ChpIntegBW, dvkDef);
            
            dvkDef = new DoubleValKeyDefinition("Power Percent", Support.SetGroup.obwPowerPercentage, theGuiSessionId, Support.ObwPowerPercentageChangeOp, null);
            dvkDef.ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.ObwPowerPercent, dvkDef);
            
            skDef = new EnumSubMenuKeyDefinition("Spectrogram View", Support.SetGroup.SpectrogramControl.SpectrogramView, theGuiSessionId, Support.SpectrogramViewChangeOp, null);
            softkeys.Add(GpsaSoftKeys.SpectrogramView, skDef);
            
            skDef = new SubMenuKeyDefinition("SpectrogramSettings_2lineTitle", SpectrogramSettings_SubMenuDef());
            softkeys.Add(GpsaSoftKeys.SpectrogramSettings, skDef);
            
            skDef = new SubMenuKeyDefinition("Waterfall Settings", WaterfallSettings_SubMenuDef());
            softkeys.Add(GpsaSoftKeys.WaterfallSettings, skDef);
            
            skDef = new SubMenuKeyDefinition("Time Markers", SpectrogramTimeMarkers_SubMenuDef());
            softkeys.Add(GpsaSoftKeys.SpectrogramTimeMarkers, skDef);

            dvkDef = new DoubleValKeyDefinition("Listen Time", Support.SetGroup.TnLControl.ListenTime, theGuiSessionId, Support.TnLDemodListenTimeChangeOp, null);
            dvkDef.ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.TnLListenTime, dvkDef);
            
            skDef = new EnumSubMenuKeyDefinition("Demod Type", Support.SetGroup.TnLControl.DemodType, theGuiSessionId, Support.TnLDemodTypeChangeOp, null);
            softkeys.Add(GpsaSoftKeys.TnLDemodType, skDef);
            
            skDef = new BoolKeyDefinition("Demod", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.TnLControl.DemodOn, theGuiSessionId, Support.TnLDemodOnChangeOp, null);
            softkeys.Add(GpsaSoftKeys.TnLDemodOn, skDef);

            // Tune Freq uses the constructor overload that takes an element list, but the list
            // passed is null.
            List<CdfListElementGroup> deList = null; 

            dvkDef = new DoubleValKeyDefinition("Tune Freq", Support.SetGroup.TnLControl.TuneFrequency, deList, theGuiSessionId, Support.TnLDemodFrequencyChangeOp, null);
            // Tune Freq and Volume are the only keys here given their own step and RPG
            // acceleration methods: TuneStep and TnLTuneFreqRpgAccel, and VolumeStep and
            // VolumeRpgAccel.
            dvkDef.StepDelegate=new StepKeyDelegate(TuneStep);
            dvkDef.RPGAccelerator = new RPGAcceleratorDelegate(TnLTuneFreqRpgAccel);
            softkeys.Add(GpsaSoftKeys.TnLDemodFrequency, dvkDef);

            // Volume receives the list built by CreateVolumeControlDataElmentsList instead of
            // null.
            deList = CreateVolumeControlDataElmentsList();
            dvkDef = new DoubleValKeyDefinition("Volume", Support.SetGroup.TnLControl.AudioVolume,deList, theGuiSessionId, Support.TnLVolumeChangeOp, null);
            dvkDef.StepDelegate=new StepKeyDelegate(VolumeStep);
            dvkDef.RPGAccelerator=new RPGAcceleratorDelegate(VolumeRpgAccel );
            dvkDef.ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.TnLDemodVolume, dvkDef);
            
            // the offset select softkey needs more support so it is built into an Offset SetupSubMenu
            SoftkeyMenuDefinition skSubMenuDef = OffsetSetup_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenuDef.AcpOffsetSetup, skSubMenuDef);
            skDef = new SubMenuKeyDefinition("Offsets", skSubMenuDef);
            softkeys.Add(GpsaSoftKeys.OffsetSetupSubMenu, skDef);
            
            SoftkeyMenuDefinition skMoreMenuDef = MoreMeasSetup_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenuDef.MoreMeasSetup, skMoreMenuDef);
            skDef = new SubMenuKeyDefinition("More", skMoreMenuDef);
            softkeys.Add(GpsaSoftKeys.MoreMeasSetupSubMenu, skDef);
            return skMenu;
        }


        /// <summary>
        /// Method to return the More SA Meas Setup SA module menu and all of its menu structure.
        /// </summary>
        /// <param name="softkeys">Storage for the softkeys produced</param>
        /// <returns>A menu for the more meas setup menu</returns>
        private SoftkeyMenuDefinition MoreMeasSetup_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Only position 5, the shared back key, is placed here; the other keys are only
            // registered. MyKeys must already hold BackMenuKeyDef, or the indexer throws
            // KeyNotFoundException.
            SoftkeyMenuDefinition skMenu = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            skDef = new ActionKeyDefinition("Meas Preset", theGuiSessionId, Support.MeasPresetOp);
            softkeys.Add(GpsaSoftKeys.MeasPreset, skDef);
            skMenu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);

            skDef = new EnumSubMenuKeyDefinition("Meas Type", Support.SetGroup.AcpControl.ACPMeasType, theGuiSessionId, Support.ACPMeasTypeChangeOp, null);
            softkeys.Add(GpsaSoftKeys.ACPMeasType, skDef);

            skDef = new EnumSubMenuKeyDefinition("Total Pwr Ref", Support.SetGroup.AcpControl.ACPRefMeasType, theGuiSessionId, Support.ACPRefTypeChangeOp, null);
            softkeys.Add(GpsaSoftKeys.TotalPwrRefType, skDef);

            // PSD Ref and Total Pwr Ref bind the same ACPRefMeasType element and the same change
            // operation; they differ only in label.
            skDef = new EnumSubMenuKeyDefinition("PSD Ref", Support.SetGroup.AcpControl.ACPRefMeasType, theGuiSessionId, Support.ACPRefTypeChangeOp, null);
            softkeys.Add(GpsaSoftKeys.PSDRefType, skDef);

            // Ref Value is changed through DummyActionOp and always shows a fixed dBm unit
            // element, rather than one taken from SetGroup.
            skDef = new DoubleValKeyDefinition("Ref Value", Support.SetGroup.AcpControl.ACPRefValue, theGuiSessionId, Support.DummyActionOp, null);
            ((DoubleValKeyDefinition)skDef).UnitEnumElement = new EnumDataElement(DbmUnit.Dbm);
            softkeys.Add(GpsaSoftKeys.ACPRefValue, skDef);

            return skMenu;
        }

        /// <summary>
        /// Builds the ACP offset setup submenu; called from MeasSetup_SoftkeyMenuDef.
        /// </summary>
        /// <param name="softkeys"></param>
        /// <returns></returns>
        private SoftkeyMenuDefinition OffsetSetup_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Positions 0 to 3 hold the offset keys and position 5 the back key; position 4 is
            // left empty. The state, frequency and bandwidth keys bind the CurrentOffset elements,
            // so they follow whichever offset the select key picks.
            SoftkeyMenuDefinition skMenu = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef = GetOffsetSelectKey();
            skMenu.SetKeyDefinition(0, skDef);
            skMenu.SetKeyDefinition(1, new BoolKeyDefinition("Offset State", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.AcpControl.CurrentOffset.OffsetState, theGuiSessionId, Support.OffsetEnabledOp, null));
            skMenu.SetKeyDefinition(2, new DoubleValKeyDefinition("Offset Freq", Support.SetGroup.AcpControl.CurrentOffset.OffsetFrequency, theGuiSessionId, Support.OffSetFrequencyChangeOp, null));
            skMenu.SetKeyDefinition(3, new DoubleValKeyDefinition("Offset Integ BW", Support.SetGroup.AcpControl.CurrentOffset.RefBandwidth, theGuiSessionId, Support.RefBwChangeOp, null));
            skMenu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
            return skMenu;
        }

        private SoftkeyMenuDefinition MoreACPLimit_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys, int LimitNum)
        {
            SoftkeyMenuDefinition skMenu = new SoftkeyMenuDefinition();
            // LimitNum 1 to 3 picks the matching offset limit pair into the acpLimit field. Any
            // other value leaves acpLimit as it was, so the keys below bind whatever limit it last
            // held.
            switch (LimitNum)
            {
                case 1:
                    acpLimit = Support.SetGroup.AcpControl.Offset1Limit;
                    break;
                case 2:
                    acpLimit = Support.SetGroup.AcpControl.Offset2Limit;
                    break;
                case 3:
                    acpLimit = Support.SetGroup.AcpControl.Offset3Limit;
                    break;
            }
            DoubleValKeyDefinition dvkDef = new DoubleValKeyDefinition("Upper Offset Limit", acpLimit.PositiveLimit, theGuiSessionId, Support.PosOffsetLimitOp, null);
            dvkDef.UnitEnumElement = Support.SetGroup.AcpControl.AcpRelativeUnit;
            skMenu.SetKeyDefinition(1, dvkDef);
            // The lower limit goes to position 0 and the upper limit to position 1. Both use
            // AcpRelativeUnit as their unit element.
            dvkDef = new DoubleValKeyDefinition("Lower Offset Limit", acpLimit.NegativeLimit, theGuiSessionId, Support.NegOffsetLimitOp, null);
            dvkDef.UnitEnumElement = Support.SetGroup.AcpControl.AcpRelativeUnit;
            skMenu.SetKeyDefinition(0, dvkDef);
            skMenu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
            return skMenu;
        }

        private SoftkeyDefinition GetOffsetSelectKey()
        {
            // Builds the choices {1, 2, 3}, so offsets are numbered from 1, matching the LimitNum
            // cases.
            int[] range = new int[3];
            for (int i = 0; i < 3; i++)
            {
                range[i] = i + 1;
            }
            return new EnumIntKeyDefinition("Offset", Support.SetGroup.AcpControl.SelectedOffset, range, theGuiSessionId, Support.OffsetPosChangeOp, null);
        }

        /// <summary>
        /// Method to return the Amptd Cal SA module menu and all of its menu structure.
        /// </summary>
        /// <param name="softkeys">Storage for the softkeys produced</param>
        /// <returns>A menu for the cal menu</returns>
        private SoftkeyMenuDefinition Cal_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // The Cal menu itself has no keys placed on it. Building it only registers the
            // Advanced key, whose submenu is built at once.
            SoftkeyMenuDefinition skMenu = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            skDef = new SubMenuKeyDefinition("Advanced", DiagAdvanced_CalSubMenuDef(softkeys));
            softkeys.Add(GpsaSoftKeys.DiagAdvancedCalSubMenu, skDef);
            return skMenu;
        }


        /// <summary>
        /// Method to return the Diag Advanced SA module menu and all of its menu structure.
        /// </summary>
        /// <param name="softkeys">Storage for the softkeys produced</param>
        /// <returns>A menu for the diag advanced menu</returns>
        private SoftkeyMenuDefinition DiagAdvanced_CalSubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition skMenu = null;
            skMenu = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;
            // The four compensation keys all use AbortActionOp as their change operation, while
            // the adjust mode key uses DiagAdjModeChangeOp. Together the six keys fill positions 0
            // to 5 with no back key.
            skDef = new EnumKeyDefinition("Sa Gain Comp", Support.SetGroup.DiagControl.SaGainCompensation, theGuiSessionId, Support.AbortActionOp, null);
            softkeys.Add(GpsaSoftKeys.DiagGainComp, skDef);
            skMenu.SetKeyDefinition(0, skDef);
            skDef = new EnumKeyDefinition("Sa RF Comp", Support.SetGroup.DiagControl.SaRfCompensation, theGuiSessionId, Support.AbortActionOp, null);
            softkeys.Add(GpsaSoftKeys.DiagRfComp, skDef);
            skMenu.SetKeyDefinition(1, skDef);
            skDef = new EnumKeyDefinition("Sa IF Comp", Support.SetGroup.DiagControl.SaIfCompensation, theGuiSessionId, Support.AbortActionOp, null);
            softkeys.Add(GpsaSoftKeys.DiagIfComp, skDef);
            skMenu.SetKeyDefinition(2, skDef);
            skDef = new EnumKeyDefinition("Sa TempComp", Support.SetGroup.DiagControl.SaTempCompensation, theGuiSessionId, Support.AbortActionOp, null);
            softkeys.Add(GpsaSoftKeys.DiagTempComp, skDef);
            skMenu.SetKeyDefinition(3, skDef);
            skDef = new EnumKeyDefinition("Diag Adjust Mode", Support.SetGroup.DiagControl.AdjustmentMode, theGuiSessionId, Support.DiagAdjModeChangeOp, null);
            softkeys.Add(GpsaSoftKeys.DiagAdjMode, skDef);
            skMenu.SetKeyDefinition(4, skDef);
            skDef = new ActionKeyDefinition("AbsorbCalData", theGuiSessionId, Support.AbsorbCalDataActionOp);
            softkeys.Add(GpsaSoftKeys.DiagAbsorbCalData, skDef);
            skMenu.SetKeyDefinition(5, skDef);
            return skMenu;
        }
        #endregion
        #region Session List Softkey Menu Support
        /// <summary>
        /// Activity centric callback for recall session menu actions
        /// </summary>
        private void OnRecallSession()
        {
            // With no delegate assigned the callback does nothing; otherwise it asks for the
            // register-arm menu for this session.
            if (SessionListActivityDelegate != null)
            {
                SessionListActivityDelegate(SessionListActivity.RegisterArmMenu, theGuiSessionId);
            }
        }

        /// <summary>
        /// Activity centric callback for manage session menu actions
        /// </summary>
        private void OnManageSessions()
        {
            // Same pattern as OnRecallSession, but it requests the generic session manager.
            if (SessionListActivityDelegate != null)
            {
                SessionListActivityDelegate(SessionListActivity.GenericManager, theGuiSessionId);
            }
        }

        #endregion
    }
}
