/*
 * Keeps the derived coupling state of the spectrum analyzer UI in step with marker and trace
 * settings, and builds the UI operation objects that pair coupling delegates with abort actions.
 * Marker operations wrap the marker collection in a generic snapshot and run the MarkerSupport
 * operation. They then refresh the derived marker flags, and only when a flag changed do they
 * re-derive detector, average type, minimum dwell and marker search/noise, and request a restart.
 * Trace operations move states between the per-trace array and the current trace state, using a
 * one-based selected trace number, and then re-run the same downstream couplings. DerivedCoupling
 * is shared state that these methods write and then read, so trace and marker flags must be set
 * before the detector is derived.
 */
using System;
using Agilent.CYVOTOR.Interfaces;
using System.Diagnostics;
using Agilent.Cdf.Api;

using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;

using Acc = Agilent.Cdf.Api.UI.AccuracyFactory;
using Unit = Agilent.CYVOTOR.Explorer.Utility.FlexiYUnitEnum;

using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	/// <summary>
	/// This is the UI support class for the Generic Production Spectrum Analyzer.
	/// </summary>
	public partial class GPSA_UISupport : ExplorerUISupport, IApplication
	{
        #region "Op Coupling Support" 

        #region "Derived Signals" 

		/// <summary>
		/// Derives the effective detector from the user setting and the DerivedCoupling flags, and
		/// returns true only when the derived detector differs from its value on entry. For
		/// example, with Auto selected, trace 1 in MaxHold, trace 2 in MinHold and no power marker
		/// or power measurement, the result is Sample. When NotFrozenForPlayback is false, nothing
		/// is assigned and the method returns false.
		/// </summary>
		private bool checkCoupleDetector(GPSA_Settings s)
		{
			 
			// Captured before any assignment, so the return reports only a net change: if Auto
			// re-derives the same detector as before, the result is false.
			DetectionMode beforeOp = DerivedCoupling.Detector;

			if ( NotFrozenForPlayback(s) )
			{
				// A non-Auto user mode passes through unchanged; only Auto enters the selection
				// chain below.
				DerivedCoupling.Detector = s.DetectorMode;

				if (DerivedCoupling.Detector==DetectionMode.Auto)
				
				{

                    // The order of the branches sets priority: a power marker function or a
                    // channel power, occupied bandwidth or ACP measurement forces Average even
                    // when trace holds are active.
                    if (DerivedCoupling.AnyPowerMarkerFunction
						||	DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.ChannelPower)
						||  DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.OccupiedBW)
						||  DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower) )
					{
						DerivedCoupling.Detector = DetectionMode.Average;
					}
					else if (DerivedCoupling.AnyTraceAverage
						||   (DerivedCoupling.AnyTraceMaxHold && DerivedCoupling.AnyTraceMinHold))
					{
						// An average trace, or max hold and min hold together, yields Sample
						// rather than a peak detector.
						DerivedCoupling.Detector = DetectionMode.Sample;
					}
					else if (DerivedCoupling.AnyTraceMaxHold)
					{
						DerivedCoupling.Detector = DetectionMode.Positive;
					}
					else if (DerivedCoupling.AnyTraceMinHold)
					{
						DerivedCoupling.Detector = DetectionMode.Negative;
					}
					else
					{
						// With no marker function, measurement or hold to consider, Auto falls
						// back to Positive, the same result as max hold alone.
						DerivedCoupling.Detector = DetectionMode.Positive;
					}
				}
			
			}

			return beforeOp != DerivedCoupling.Detector;
		}

		#endregion
        #region "Marker Coupling Support"

        private Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerUpdateSnapshot commonMUS(GPSA_SpecialMarkerUpdateSnapshot gs)
        {
            // Note that DemodView properties of each marker are NOT currently supported by the specialized gpsa marker 
            //  UI mechanism; therefore we do not need to supply the demod x axis in the generic marker snapshot
            Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerUpdateSnapshot us = new MarkerUpdateSnapshot();
            // XAxisIO is fixed at 0.0, and only the marker settings from the GPSA snapshot are
            // carried into the generic snapshot.
            us.MarkerCollection = gs.markerSettings;
            us.XAxisIO = 0.0;
            return us;
        }

        /// <summary>
        /// common marker coupling checks
        /// </summary>
        /// <param name="s"></param>
        /// <param name="mkrsnap"></param>
        /// <returns></returns>
        private bool commonGpsaMarkerCouplings(GPSA_Settings s, MarkerCollectionSnapshot mkrsnap)
        {
            // The restart flag stays false unless at least one derived marker flag actually
            // changed, so ordinary marker edits cause no re-coupling.
            bool restart = false;

            bool anyMarkerFlagChange = checkCoupleDerivedMarkerFlags(mkrsnap);
            if (anyMarkerFlagChange)
            {
                // The marker operations in this file do not use this return value; a restart is
                // recorded through m_needRestartNextWorkCycle inside the called method.
                restart = checkCoupleGpsaPerDerivedMarkerStateChange(s);
            }
            return restart;
        }

        /// <summary>
        /// Re-derives the settings that depend on marker flags. A restart is requested only when
        /// detector, average type or minimum dwell changed.
        /// </summary>
        bool checkCoupleGpsaPerDerivedMarkerStateChange(GPSA_Settings s)
        {
            bool restart = false;
            // Uses |= rather than || so that every check runs even after an earlier one reports a
            // change; short-circuiting would skip the average type and dwell couplings.
            restart |= checkCoupleDetector(s);
            restart |= checkCoupleAverageType(s);
            restart |= checkCoupleMinimumDwell(s);
            // Marker search and noise are re-coupled every time, but their outcome does not affect
            // the restart decision.
            CoupleMarkerSearchAndNoise(s);
            if (restart)
            {
                // On a net change, the measurement spec is marked dirty and the next work cycle
                // restarts.
                BumpDirtyMeasSpecCount(s);
				m_needRestartNextWorkCycle = true;
            }

            return restart;
        }

        /// <summary>
        /// Returns the MarkerSupport result, not the coupling result. The couplings run after the
        /// operation so that the derived flags reflect the marker state after the operation.
        /// </summary>
        private bool MarkerFunctionChange(GPSA_SpecialMarkerUpdateSnapshot s, SessionId session)
        {
            Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerUpdateSnapshot us = commonMUS(s);

            // use marker support object to do the op
            bool result = MarkerSupport.MarkerFunctionChangeOp(us.MarkerCollection, session);

            commonGpsaMarkerCouplings(s.gpsaSettings, us.MarkerCollection);
            return result;
        }

        /// <summary>
        /// Same sequence as MarkerFunctionChange, using the all-off operation.
        /// </summary>
        private bool AllMarkersOff(GPSA_SpecialMarkerUpdateSnapshot s, SessionId session)
        {
            Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerUpdateSnapshot us = commonMUS(s);

            // use marker support object to do the op
            bool result = MarkerSupport.MarkerAllOffOp(us.MarkerCollection, session);

            commonGpsaMarkerCouplings(s.gpsaSettings, us.MarkerCollection);
            return result;
        }

        /// <summary>
        /// Same sequence as MarkerFunctionChange, using the state-change operation.
        /// </summary>
        private bool MarkerStateChange(GPSA_SpecialMarkerUpdateSnapshot s, SessionId session)
        {
            Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerUpdateSnapshot us = commonMUS(s);

            // use marker support object to do the op
            bool result = MarkerSupport.MarkerStateChangeOp(us.MarkerCollection, session);

            commonGpsaMarkerCouplings(s.gpsaSettings, us.MarkerCollection);
            return result;
        }

        /// <summary>
        /// checks/handles derived marker flags AnyMarkerOn and AnyPowerMarkerFunction and AnyFreqCountMarker
        /// </summary>
        /// <param name="mkrsnap"></param>
        /// <returns></returns>
        private bool checkCoupleDerivedMarkerFlags(MarkerCollectionSnapshot mkrsnap)
        {
            // All three flags are saved before they are overwritten from MarkerSupport. For
            // example, turning on the first marker flips AnyMarkerOn from false to true and
            // returns true, while turning on a second marker returns false unless the power or
            // frequency-count flag also changes.
            bool before_anyMarkerOn = DerivedCoupling.AnyMarkerOn;
            bool before_anyPowerMarkerFunction = DerivedCoupling.AnyPowerMarkerFunction;
            bool before_anyFreqCountMarkerFunction = DerivedCoupling.AnyFreqCountMarker;
            DerivedCoupling.AnyMarkerOn = MarkerSupport.AnyMarkerOn;
            DerivedCoupling.AnyPowerMarkerFunction = MarkerSupport.AnyPowerMarkerFunctionOn;
            DerivedCoupling.AnyFreqCountMarker = MarkerSupport.AnyFreqCountMarkerOn;

            // did anything change?
            return  (before_anyMarkerOn != DerivedCoupling.AnyMarkerOn)
                ||  (before_anyPowerMarkerFunction != DerivedCoupling.AnyPowerMarkerFunction)
                ||  (before_anyFreqCountMarkerFunction != DerivedCoupling.AnyFreqCountMarker);
        }

        /// <summary>
        /// Returns true as soon as one limit line is enabled. A null or empty collection gives
        /// false.
        /// </summary>
        private bool isAnyLimitLineOn(LimitLinesSnapshot llsnap)
        {
            bool anyOn = false;
            // A null collection is treated as "no limit lines on" rather than being dereferenced.
            if(llsnap.LimitLineCollection != null)
            {
                int len = llsnap.LimitLineCollection.Length;
                for (int i = 0; i < len; i++)
                {
                    if (llsnap.LimitLineCollection[i].LimitEnabled)
                    {
                        anyOn = true;
                        break;
                    }
                }
            }
            return anyOn;
        }
        #endregion

        #region "Trace Coupling Support"

        /// <summary>
        /// Runs the trace-dependent couplings in dependency order. The trace flags come first
        /// because checkCoupleDetector reads AnyTraceAverage, AnyTraceMaxHold and AnyTraceMinHold.
        /// The change results are ignored here, so callers mark the measurement spec dirty
        /// themselves.
        /// </summary>
        private void commonTraceChangeCouplings(GPSA_Settings s)
		{

            coupleDerivedTraceFlags(s);
			checkCoupleDetector(s);
			checkCoupleAverageType(s);
			checkCoupleMinimumDwell(s);
			// may need to re-run marker search values when trace changes
			CoupleMarkerSearchAndNoise(s);
		}

		/// <summary>
		/// ScpiTraceStateChange is triggered only by SCPI and changes the selected trace
		/// </summary>
		/// <param name="s"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool ScpiTraceStateChange(GPSA_Settings s, SessionId id)
		{
            // For example, with SelectedTraceNum 4 and NumActiveTraces 2, the selection becomes
            // trace 2 before its state is compared.
            if(s.TraceControl.SelectedTraceNum > s.TraceControl.NumActiveTraces)
            {
                // invalid trace value caused by decreased active traces count; clamp to the last active trace
                s.TraceControl.SelectedTraceNum = s.TraceControl.NumActiveTraces;
            }
            return TraceStateChange(s, id);
		}

		private bool TraceStateChange(GPSA_Settings s, SessionId id)
		{
            // SelectedTraceNum is one-based, while TheTraceStates is indexed from zero.
            int trcIndex = s.TraceControl.SelectedTraceNum - 1; 

			// The stored state of the selected trace is compared with the edited current state;
			// nothing happens unless they differ.
			TraceState beforeOp = s.TraceControl.TheTraceStates[trcIndex];
			TraceState afterOp = s.TraceControl.CurrentTraceState;
			bool traceChanged = beforeOp != afterOp;

			if ( traceChanged )
			{
                // Index 3 is the fourth trace. Moving it to any state other than Views or
                // BlankSpectrum calls CheckDeactivateSourceNormalization first.
                if (trcIndex == 3 && afterOp != TraceState.Views && afterOp != TraceState.BlankSpectrum)
                {
                    CheckDeactivateSourceNormalization(s);
                }

                // The new state must be in TheTraceStates before the couplings run, because
                // coupleDerivedTraceFlags scans that array and not CurrentTraceState.
                CopyCurrentTrcToSelected(s);
				checkCurStateForRestart(s);
				commonTraceChangeCouplings(s);
				// The measurement spec is bumped on every real trace change.
				// checkCurStateForRestart may already have bumped it once.
				BumpDirtyMeasSpecCount(s);
			}
			return traceChanged;
		}

        /// <summary>
        /// Writes CurrentTraceState into the selected trace slot, which is the opposite direction
        /// to CopySelectedTrcToCurrent.
        /// </summary>
        private void CopyCurrentTrcToSelected(GPSA_Settings s)
        {
            int trc = s.TraceControl.SelectedTraceNum-1;
            s.TraceControl.TheTraceStates[trc] = s.TraceControl.CurrentTraceState;
        }

        /// <summary>
        /// Loads the selected trace's stored state into CurrentTraceState so the UI shows that
        /// trace's setting.
        /// </summary>
        private void CopySelectedTrcToCurrent(GPSA_Settings s)
        {
            int trc = s.TraceControl.SelectedTraceNum - 1;
            s.TraceControl.CurrentTraceState = s.TraceControl.TheTraceStates[trc];
        }

        /// <summary>
        /// Only changes which trace is being edited; no trace state changes, so no coupling or
        /// abort is done here.
        /// </summary>
        private bool SelectedTraceChange(GPSA_Settings s, SessionId id)
        {
            if (s.TraceControl.SelectedTraceNum > s.TraceControl.NumActiveTraces)
            {
                // invalid trace value caused by decreased active traces count; clamp to the last active trace
                s.TraceControl.SelectedTraceNum = s.TraceControl.NumActiveTraces;
            }

            CopySelectedTrcToCurrent(s);
            return true; // this function forces the parameter table populate
        }

        /// <summary>
        /// Sets trace 1 to Active and traces 2 through NumActiveTraces to BlankSpectrum, and
        /// selects trace 1. Entries beyond NumActiveTraces are left as they are.
        /// </summary>
        private bool DefaultAllTracesCoupling(GPSA_Settings s, SessionId id)
        {
            s.TraceControl.SelectedTraceNum = 1;

            // traceChanged collects whether any entry differed. For example, states Active,
            // MaxHold, BlankSpectrum with three active traces give true because of the second
            // entry.
            bool traceChanged = s.TraceControl.TheTraceStates[0] != TraceState.Active;
            s.TraceControl.TheTraceStates[0] = TraceState.Active;

            for (int i = 1; i < s.TraceControl.NumActiveTraces; i++)
            {
                traceChanged |= s.TraceControl.TheTraceStates[i] != TraceState.BlankSpectrum;
                s.TraceControl.TheTraceStates[i] = TraceState.BlankSpectrum;
            }
            // CurrentTraceState is synced to trace 1, which now holds Active.
            s.TraceControl.CurrentTraceState = s.TraceControl.TheTraceStates[0];

            // Couplings, the dirty bump and the abort with restart happen only when some entry
            // actually changed.
            if (traceChanged)
            {
                commonTraceChangeCouplings(s);
                BumpDirtyMeasSpecCount(s);
                doAbortDeviceAction(true);
            }
            return true; // this function forces the parameter table populate
        }

		/// <summary>
		/// checkCurStateForRestart : helper for trace operation
		/// </summary>
		/// <param name="s"></param>
		private void checkCurStateForRestart(GPSA_Settings s)
		{
            // A current state of BlankSpectrum or Views causes no abort and no dirty bump. Every
            // other state restarts the work in progress.
            TraceState curTrState = s.TraceControl.CurrentTraceState;
            if (curTrState != TraceState.BlankSpectrum && curTrState != TraceState.Views)
            {
                // tdf info: abort the work in progress when the current trace view state changes
                doAbortDeviceAction(true);
                BumpDirtyMeasSpecCount(s);
            }
		}

		/// <summary>
		/// Recomputes the derived trace flags and the averaging terminal count from the first
		/// NumActiveTraces entries of TheTraceStates.
		/// </summary>
		private void coupleDerivedTraceFlags(GPSA_Settings s)
        {
			// determine the value of the derived flags
			bool anyAverage=false;
			bool anyMaxHold=false;
			bool anyMinHold=false;

			// Inactive trace slots are not scanned, so their stored states cannot set any derived
			// flag.
			int traceCount = s.TraceControl.NumActiveTraces;
			for (int t = 0; t < traceCount; t++)
			{
                TraceState tr = s.TraceControl.TheTraceStates[t];
				if (tr==TraceState.Average) {anyAverage=true;}
				if (tr==TraceState.MaxHold) {anyMaxHold=true;}
				if (tr==TraceState.MinHold) {anyMinHold=true;}
			}

			// set the derived values
			DerivedCoupling.AnyTraceAverage=anyAverage;
			DerivedCoupling.AnyTraceMaxHold=anyMaxHold;
			DerivedCoupling.AnyTraceMinHold=anyMinHold;

			// For example, with AvgOrHoldNumber 100, ACP selected and chanmAvgOrHoldNumberEnable
			// false, the terminal count becomes 1. With the flag true, or with no channel
			// measurement, it stays 100.
			int avgOrHold = s.AvgOrHoldNumber;
			if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.ChannelPower)
				||  DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.OccupiedBW)
				||  DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower)
				)
			{
				if (!s.chanmAvgOrHoldNumberEnable)
				{
					avgOrHold = 1;
				}
			}
			
			DerivedCoupling.AvgOrHoldTerminalCount = avgOrHold;

			return;
		}
		#endregion

		#region "Misc op Coupling Support" 

		/// <summary>
		/// Fills the SCPI ACP snapshot from the settings for exactly three offsets: state, offset
		/// frequency and reference bandwidth are taken by index, while the limits come from three
		/// separately named limit fields. It always returns true.
		/// </summary>
		private bool ScpiAcpOffsetQuery(ScpiIoAcpSnapshot ios, SessionId id)
		{
            // Note: whenever this traffic occurs, it comes with the
			// non-suspect knowledge that all three offsets are sent on the wire.
			double negativeLimit=0.0, positiveLimit=0.0;
			for( int i=0; i<3; i++ )
			{

				ios.ScpiAcpOffsetSnap.OffsetStates[i]=ios.gpsaSettings.AcpControl.Offsets[i].OffsetState;
				ios.ScpiAcpOffsetSnap.OffsetFrequencies[i]=ios.gpsaSettings.AcpControl.Offsets[i].OffsetFrequency;
				ios.ScpiAcpOffsetSnap.RefBWs[i]=ios.gpsaSettings.AcpControl.Offsets[i].RefBandwidth;

				// Maps loop index 0, 1 and 2 to Offset1Limit, Offset2Limit and Offset3Limit,
				// because the limits are not stored in an indexed collection.
				switch (i)
				{
					case 0:
						negativeLimit=ios.gpsaSettings.AcpControl.Offset1Limit.NegativeLimit;
						positiveLimit=ios.gpsaSettings.AcpControl.Offset1Limit.PositiveLimit;
						break;
					case 1:
						negativeLimit=ios.gpsaSettings.AcpControl.Offset2Limit.NegativeLimit;
						positiveLimit=ios.gpsaSettings.AcpControl.Offset2Limit.PositiveLimit;
						break;
					case 2:
						negativeLimit=ios.gpsaSettings.AcpControl.Offset3Limit.NegativeLimit;
						positiveLimit=ios.gpsaSettings.AcpControl.Offset3Limit.PositiveLimit;
						break;
				}

				ios.ScpiAcpOffsetSnap.PositiveOffsetLimits[i]=positiveLimit;
				ios.ScpiAcpOffsetSnap.NegativeOffsetLimits[i]=negativeLimit;

			}
			return true;
		}
		#endregion
		#endregion

        #region "Run, Abort and Cleanup Methods"

        /// <summary>
        /// The snapshot is not inspected; any ACP offset command simply aborts with restart.
        /// </summary>
        public void ScpiAcpAbortDeviceAction(ScpiIoAcpSnapshot ios, SessionId session)
		{
			// Note: Whenever this traffic occurs, it comes with the non-suspect knowledge that all
			// three offsets are sent on the wire.
            doAbortDeviceAction(true); // restart
		}

		/// <summary>
		/// Used as the action for the IoDoublePlus command operations (trigger level and channel
		/// changes). The snapshot is ignored and the device aborts with restart.
		/// </summary>
		public void IoDoublePlusAbortDeviceAction(IoDoublePlusGpsaSnapshot ios, SessionId session)
		{
			// nothing to invalidate on 'q'; everything is gets restarted on 's'
			doAbortDeviceAction(true); // restart
		}
		#endregion

        #region "Operations and OpGroups"

        /// <summary>
        /// The abort delegates are created first because the Create methods below pass
        /// DoAbortDelegate and IoDoublePlusDoAbortDelegate into operation constructors. Calling
        /// them earlier would pass whatever those properties held at that moment.
        /// </summary>
        private void CreateUIOperations()
        {
            // abort management
            DoAbortDelegate = new SettingsActionDelegate(AbortDeviceAction);
            DoAbortWithoutRestartDelegate = new SettingsActionDelegate(AbortWithoutRestartDeviceAction);
            ScpiAcpDoAbortDelegate = new ScpiAcpOffsetActionDelegate(ScpiAcpAbortDeviceAction);
            IoDoublePlusDoAbortDelegate = new IoDoublePlusActionDelegate(IoDoublePlusAbortDeviceAction);

            CreateGeneralOps();
            CreateTriggerOps();
            CreateFrequencyOps();
            CreateTraceOps();
            CreateRadioOps();
            CreateBandwidthOps();
            CreateGainOps();
            CreateSweepOps();
            CreateDiagOps();
            CreateMarkerOps();
            CreateChannelMeasOps();
            CreateInterferenceMeasOps();
            CreateTuneAndListenMeasOps();
            CreateRecorderOps();
        }

        private void CreateGeneralOps()
        {
            #region "General and Op Groups"
            // Each operation pairs a coupling delegate, an action delegate and a data group.
            // DummyActionOp has no coupling delegate, and RecallOperation uses recall-specific
            // delegates with RecallStateGroup.
            MeasPresetOp = new GroupCommandUIAction(new SettingsCouplingDelegate(MeasPreset), DoAbortDelegate, SetGroup);
            AllMeasOffCouplingOp = new GroupCommandUIAction(new SettingsCouplingDelegate(AllMeasOffCoupling), DoAbortDelegate, SetGroup);
            DummyActionOp = new GroupCommandUIAction(null, new SettingsActionDelegate(DummyAction), SetGroup);
            RecallOperation = new GroupCommandUIAction(new RecallCouplingDelegate(RecallCoupling), new RecallActionDelegate(RecallAction), RecallStateGroup);
            #endregion
        }

        /// <summary>
        /// These operation properties are public with private setters and are assigned only in the
        /// Create methods.
        /// </summary>
        public GroupCommandUIAction MeasPresetOp { get; private set; }
        public GroupCommandUIAction AllMeasOffCouplingOp { get; private set; }
        public GroupCommandUIAction DummyActionOp { get; private set; }
        public GroupCommandUIAction RecallOperation { get; private set; }

        private void CreateTriggerOps()
        {
            #region "Trigger OpGroups"

            // The trigger level element defaults to -20.0 dBm, is bounded to -200.0 through 200.0,
            // and uses Acc.Fixed(15).
            FlexiTriggerLevelIO    = new FlexiYDataElement(-20.0, Unit.dBm, Acc.Fixed(15), -200.0, 200.0);

            // The command and query operations share this group, built for
            // IoDoublePlusGpsaSnapshot around the trigger level element.
            IoTrigLevChangeGroup = new DataElementGroup(typeof(IoDoublePlusGpsaSnapshot), SetGroup,FlexiTriggerLevelIO);

            TrigLevelChangeOp = new GroupCommandUIAction(new IoDoublePlusCouplingDelegate(TrigLevelChange),IoDoublePlusDoAbortDelegate,IoTrigLevChangeGroup);
            // The query operation has a null action delegate, so a query never aborts the device.
            TrigLevelQueryOp  = new GroupQueryUIAction(new IoDoublePlusCouplingDelegate(TrigLevelQuery),null,IoTrigLevChangeGroup);

            TriggerDelayValueChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(TriggerDelayValueChange), DoAbortDelegate, SetGroup);
            AutoTrigTimeValueChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(AutoTrigTimeValueChange), DoAbortDelegate, SetGroup);
            AutoTrigStateChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(AutoTrigStateChange), DoAbortDelegate, SetGroup);
            TrigDelayStateChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(TrigDelayStateChange), DoAbortDelegate, SetGroup);
            TrigSlopeChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(TrigSlopeChange), DoAbortDelegate, SetGroup);
            TrigTypeChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(TrigTypeChange), DoAbortDelegate, SetGroup);

            #endregion
        }
        private DataElementGroup IoTrigLevChangeGroup { get; set; }
        public GroupCommandUIAction TrigLevelChangeOp  {get; private set;}	// GROUPUI.PropertyGrid.Property [O]: IoDoublePlus
        public GroupQueryUIAction TrigLevelQueryOp     { get; private set;
        }


        public GroupCommandUIAction TriggerDelayValueChangeOp { get; private set; }
        public GroupCommandUIAction AutoTrigTimeValueChangeOp { get; private set; }
        public GroupCommandUIAction TrigTypeChangeOp { get; private set; }
        public GroupCommandUIAction TrigSlopeChangeOp { get; private set; }
        public GroupCommandUIAction TrigDelayStateChangeOp { get; private set; }
        public GroupCommandUIAction AutoTrigStateChangeOp { get; private set; }

        private void CreateFrequencyOps()
        {
            #region "Frequency OpGroups"
            StartFreqChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(StartFreqChange), DoAbortDelegate, SetGroup);
            // Start, stop, center and span run their abort action only when the coupling reports a
            // change. FullSpanOp and ZeroSpanOp do not set this.
            StartFreqChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            StopFreqChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(StopFreqChange), DoAbortDelegate, SetGroup);
            StopFreqChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            CenterFreqChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(CenterFreqChange), DoAbortDelegate, SetGroup);
            CenterFreqChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            SpanFreqChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(SpanFreqChange), DoAbortDelegate, SetGroup);
            SpanFreqChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            // The GUI frequency operations have no action delegate and use their own fast groups
            // instead of SetGroup.
            GuiCenterFreqChangeOp = new GroupCommandUIAction(new GuiFreqSettingsCouplingDelegate  (FastCenterFreqChange), null, m_fastCenterFreqGroup);
            GuiSpanFreqChangeOp   = new GroupCommandUIAction(new GuiFreqSettingsCouplingDelegate    (FastSpanFreqChange),   null, m_fastSpanFreqGroup);
            GuiStartFreqChangeOp  = new GroupCommandUIAction(new GuiFreqSettingsCouplingDelegate(FastStartFreqChange),  null, m_fastStartFreqGroup);
            GuiStopFreqChangeOp   = new GroupCommandUIAction(new GuiFreqSettingsCouplingDelegate    (FastStopFreqChange),   null, m_fastStopFreqGroup);

            // Center-frequency step changes have no action delegate, so they never abort the
            // measurement.
            CFStepAutoChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(CFStepAutoChange), null, SetGroup);
            CFStepSizeChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(CFStepSizeChange), null, SetGroup);

            FullSpanOp = new GroupCommandUIAction(new SettingsCouplingDelegate(FullSpanCoupling), DoAbortDelegate, SetGroup);
            ZeroSpanOp = new GroupCommandUIAction(new SettingsCouplingDelegate(ZeroSpanCoupling), DoAbortDelegate, SetGroup);
            #endregion
        }
        public GroupCommandUIAction StartFreqChangeOp { get; private set; }
        public GroupCommandUIAction StopFreqChangeOp { get; private set; }
        public GroupCommandUIAction SpanFreqChangeOp { get; private set; }
        public GroupCommandUIAction CenterFreqChangeOp { get; private set; }

        public GroupCommandUIAction GuiCenterFreqChangeOp { get; private set; }
        public GroupCommandUIAction GuiStartFreqChangeOp { get; private set; }
        public GroupCommandUIAction GuiStopFreqChangeOp { get; private set; }
        public GroupCommandUIAction GuiSpanFreqChangeOp { get; private set; }

        public GroupCommandUIAction CFStepAutoChangeOp { get; private set; }
        public GroupCommandUIAction CFStepSizeChangeOp { get; private set; }

        public GroupCommandUIAction FullSpanOp { get; private set; }
        public GroupCommandUIAction ZeroSpanOp { get; private set; }

        private void CreateRadioOps()
        {
            #region "Radio OpGroups"
            // The channel number defaults to -1.0, which is also its minimum, with an upper bound
            // of 99999.0 and Acc.Fixed(1).
            ChannelNumberIO = new DoubleDataElement(-1.0, Acc.Fixed(1), -1.0, 99999.0);

            IoChannelChangeGroup = new DataElementGroup(typeof(IoDoublePlusGpsaSnapshot), SetGroup, ChannelNumberIO);

            RadioChannelStandardChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(RadioChannelStandardChange), DoAbortDelegate, SetGroup);
            RadioChannelDirectionChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(RadioChannelDirectionChange), DoAbortDelegate, SetGroup);
            RadioCenterTuneEntryUnitChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(RadioCenterTuneEntryUnitChange), DoAbortDelegate, SetGroup);

            // Channel change commands abort through the IoDoublePlus delegate, while the matching
            // queries pass a null action.
            CenterChannelChangeOp       = new GroupCommandUIAction(new IoDoublePlusCouplingDelegate(CenterChannelChange), IoDoublePlusDoAbortDelegate, IoChannelChangeGroup);
            CenterChannelQueryOp        = new GroupQueryUIAction(  new IoDoublePlusCouplingDelegate(CenterChannelQuery), null, IoChannelChangeGroup);
            StartChannelChangeOp        = new GroupCommandUIAction(new IoDoublePlusCouplingDelegate(StartChannelChange), IoDoublePlusDoAbortDelegate, IoChannelChangeGroup);
            StartChannelQueryOp         = new GroupQueryUIAction(  new IoDoublePlusCouplingDelegate(StartChannelQuery), null, IoChannelChangeGroup);
            StopChannelChangeOp         = new GroupCommandUIAction(new IoDoublePlusCouplingDelegate(StopChannelChange), IoDoublePlusDoAbortDelegate, IoChannelChangeGroup);
            StopChannelQueryOp          = new GroupQueryUIAction(  new IoDoublePlusCouplingDelegate(StopChannelQuery), null, IoChannelChangeGroup);
            #endregion
        }

        public GroupCommandUIAction RadioCenterTuneEntryUnitChangeOp { get; private set; }

        public GroupCommandUIAction RadioChannelDirectionChangeOp { get; private set; }
        /// <summary>
        /// This group is shared by the three channel change operations and the three channel query
        /// operations.
        /// </summary>
        private DataElementGroup IoChannelChangeGroup  {get; set;}	// DataElementGroup:IoDoublePlus
        public DoubleDataElement ChannelNumberIO  { get; private set; }	// Property:Double
        public GroupCommandUIAction RadioChannelStandardChangeOp { get; private set; }
        public GroupCommandUIAction CenterChannelChangeOp { get;    // GROUPUI.PropertyGrid.Property [O]: IoDoublePlus
        private set;}
        public GroupCommandUIAction StartChannelChangeOp { get; private set; }
        public GroupCommandUIAction StopChannelChangeOp { get; private set; }

        public GroupQueryUIAction CenterChannelQueryOp { get; private set; }
        public GroupQueryUIAction StartChannelQueryOp { get; private set; }
        public GroupQueryUIAction StopChannelQueryOp  { get; private set; }
        #endregion
    }
}
