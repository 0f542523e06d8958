/*
 * Drives the measurement worker and its session bookkeeping. Device actions (restart, run/hold,
 * continuous sweep, cal data, abort) record an intended action with a fresh id tag and call
 * RunWorker. RunWorker works out whether settings are dirty, clones the current spec into a
 * FeatureConArg and starts the controller. WorkerCompletedHandler compares the tag reported in
 * PublishedResults with the latest intention to decide whether pending sessions are complete. It
 * then advances record/playback state and either chains another cycle or marks the worker idle.
 * Two timers also start runs: a power-management delay timer that replays a deferred run, and a
 * periodic playback timer; Preset and MeasPreset restore preset snapshots.
 */
using System;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using System.ComponentModel;
using System.Threading;
using Agilent.CYVOTOR.Interfaces;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	public partial class GPSA_UISupport : ExplorerUISupport, IApplication
	{	

		/// <summary>
		/// Sets a compound-cycle intention and a restart request, then registers the session as
		/// pending. If the controller is free it runs at once; if it is busy, m_pendingStart is set
		/// and the run is cancelled, so WorkerCompletedHandler starts the new run. The events are
		/// raised after the lock is released.
		/// </summary>
		private void RestartDeviceAction(GpsaFlowControlSnapshot s, SessionId session)
		{
		  lock (this)
		    {
		      // The incremented tag means a run already in flight no longer matches, so its
		      // completion does not complete this request's sessions.
		      SetWorkerIntention(FeatureConArg.Action.CompoundMeasCycle);

		      // Consumed by RunWorker, which turns it into alwaysResetTraces for the next
		      // non-cal-data run.
		      m_needRestartNextWorkCycle = true;

		      StartOverlappedOperation(session);

		      if (ControllerIsAvailableNotBusy)
			{
			  RunWorker(null, session, false);	  
			}
		      else if (ControllerIsBusy)
			{
			  // WorkerCompletedHandler starts a run when this is set, even if sweep is not
			  // continuous or measurement is paused.
			  m_pendingStart = true;
			  m_controller.CancelAsync();
			}
		    }

		  if (null != BeginSingleEvent)
		    BeginSingleEvent();

		  if (null != RestartRequestEvent)
		    RestartRequestEvent();
		}		

		/// <summary>
		/// Each session is added at most once, so OverlappedOperationStarted is not repeated for
		/// the same session; WorkerCompletedHandler completes and clears them all together.
		/// </summary>
		private void StartOverlappedOperation(SessionId session)
		{
		  if (!m_SessionsToComplete.Contains(session))
		    {
		      m_SessionsToComplete.Add(session);
			  session.OverlappedOperationStarted();
		    }
		}

		/// <summary>
		/// Returns false when the run is deferred for power management or when any exception is
		/// thrown, and true once the controller has been started. A null spec reuses CurrentSpec
		/// and refreshes its snapshot from SetGroup only when the settings are dirty or a cache
		/// update is forced; a non-null spec replaces CurrentSpec.
		/// </summary>
		private bool RunWorker(GpsaSpec spec, SessionId session, bool allowPostponement)
		{
			  FeatureConArg.Action actionToDo = m_latestWorkerActionIntent;
		      // Only the local action falls back to DefaultMeasCycle; the stored intention and its
		      // tag stay unchanged.
		      if (FeatureConArg.Action.Idle == m_latestWorkerActionIntent)
			{
			  DMsg.p0("Alert: RunWorker called in IDLE state");
			  actionToDo = FeatureConArg.Action.DefaultMeasCycle;
			}

		      // True only for the chaining call from WorkerCompletedHandler (allowPostponement
		      // true, no session), which starts through the polling helper rather than directly.
		      bool postpone = allowPostponement && (null == session);

		      // In low-power mode a postponable run is stored and replayed by
		      // PowerDelayTimer_Tick. A run that may not be postponed cancels any stored run and
		      // disables the timer.
		      if (InPowerManagementMode)
			{
			  if (allowPostponement)
			    {
			      m_pendingPostponedRun = true;
			      m_postponedSession = session;
			      m_postponedAction = actionToDo;
			      m_PowerDelayTimer.Enabled = true;
			      return false;
			    }
			  else
			    {
			      m_pendingPostponedRun = false;
			      m_PowerDelayTimer.Enabled = false;
			    }
			}

			try {
		      lock (this)
			{
			  if (ControllerIsAvailableNotBusy)
			    {
			      DMsg.p("RunWorker post BUSY");
			      // Set back to true at the end of WorkerCompletedHandler once no further work is
			      // chained.
			      m_NotBusyBool = false;
			    }	
			}
		      
		      SaRecorder.SyncNextConfiguration();

		      // Compares the change count with the count at the last run and records the current
		      // one. Example: count 5, last run 4 gives dirty true and last run becomes 5, so the
		      // next call is clean unless ForceDirtySettingsGroup bumps the count again.
		      bool dirty = dirtyStatusForRun(true);

		      if (null == spec)
			{
			  if (dirty || m_ForceCacheUpdate)
			    {
			      m_ForceCacheUpdate = false;
			      CurrentSpec.Snapshot = (GPSA_Settings) SetGroup.GetData();
			    }
			}
		      else
			{
			  CurrentSpec = spec;
			}

		      // A playback state change recenters the spec and forces both a dirty run and a trace
		      // reset.
		      if (SaRecorder.CheckPlaybackAState(CurrentSpec))
			{
			  CoupleAndSetNewPlaybackState(CurrentSpec, session);	 
			  dirty = true;
			  m_needRestartNextWorkCycle = true;
			}

		      // In the AlwaysDirty simulation mode every run is marked dirty.
		      if (!dirty && DiagSimMode.AlwaysDirty == CurrentSpec.Snapshot.DiagControl.SimulationMode)
			dirty = true;

		      // One-shot flag set by ForceDirtyWorkerFlush; cleared as soon as it is used.
		      if (m_fakeDirty)
			{
			  dirty = true;
			  m_fakeDirty = false;
			}
		      
		      // The worker receives this clone rather than CurrentSpec, and the record state is
		      // applied to the clone only.
		      GpsaSpec newSpec = (GpsaSpec)CurrentSpec.Clone();

		      SaRecorder.CheckRecordAState(newSpec);
		      
		      bool alwaysResetTraces = false;
		      // A cal-data run leaves the restart request set, so the next measurement run still
		      // resets traces.
		      if (m_needRestartNextWorkCycle && (FeatureConArg.Action.CalDataProcess != actionToDo))
			{
			  alwaysResetTraces = true;
			  m_needRestartNextWorkCycle = false;
			}

		      // Compared later against PublishedResults.FlowRequestIdTag to tell whether the
		      // finished run served the latest intention.
		      int tag = m_latestWorkerActionIntentIdTag;

		      FeatureConArg uiToFeatureMessage = new FeatureConArg(newSpec, 
									   actionToDo,
									   tag, 
									   dirty,
									   alwaysResetTraces,
									   UseSPMInHardware);

		      // Announces the busy state; WorkerCompletedHandler passes true once the worker goes
		      // idle.
		      if (null != WorkerIdleStateTransition)
				WorkerIdleStateTransition(false); 

		      if (postpone)
			RunWorkerAsyncFromWorkCompletedSafe(uiToFeatureMessage);
		      else
			m_controller.RunWorkerAsync(uiToFeatureMessage, session);
			}
			catch (System.Exception)
			{
				// This includes the InvalidOperationException from
				// RunWorkerAsyncFromWorkCompletedSafe, so a chained run that cannot start leaves
				// the worker marked not busy.
				return false;
			}
			return true;
		}


		/// <summary>
		/// Runs on a timer thread. It starts a run without a session only when the controller is
		/// free and sweep is continuous and not paused.
		/// </summary>
		private void RPTimerCallbackFunc(object o)
		{
		  GpsaFlowControlSnapshot sn = (GpsaFlowControlSnapshot) SetGroup.FlowControl.GetData(); 

		  bool running = sn.ContinuousSweep && !sn.MeasurementPaused;

		  if (ControllerIsAvailableNotBusy && running)
		    RunWorker(null, null, false);		  
		}


		/// <summary>
		/// Converts seconds to whole milliseconds by truncation (0.25 s becomes 250 ms). The timer
		/// is rebuilt only when it is absent or the interval changed, and a non-positive interval
		/// disables it.
		/// </summary>
		private void ConfigureRPTimer(double intervalSec)
		{
		  if (0.0 < intervalSec)
		    {
		      int intervalms = (int)(intervalSec*1000.0);
		      
		      if (null == m_PlaybackIntervalTimer || intervalms != m_rpTimerIntervalMs)
			{
			  if (null != m_PlaybackIntervalTimer)
			    m_PlaybackIntervalTimer.Dispose();
			  
			  // Due time and period are both the interval, so the first callback comes one
			  // interval after creation.
			  m_PlaybackIntervalTimer = new System.Threading.Timer(new TimerCallback(RPTimerCallbackFunc), null, intervalms, intervalms);  
			  
			  m_rpTimerIntervalMs = intervalms;
			}
		    }
		  else
		    {
		      DisableRPTimer();
		    }
		}

		private void DisableRPTimer()
		{
		  if (null != m_PlaybackIntervalTimer)
		    {
		      m_PlaybackIntervalTimer.Dispose();
		      m_PlaybackIntervalTimer = null;
		    }
		}


		/// <summary>
		/// Derives start and stop from center and span: center 100 MHz, span 20 MHz gives 90 to 110
		/// MHz. It then switches to center/span entry and runs full coupling before publishing the
		/// snapshot.
		/// </summary>
		private void CoupleAndSetNewPlaybackState(GpsaSpec currentSpec, SessionId session)
		{
		  double halfSpan         = currentSpec.Snapshot.SpanFrequency/2d;      
		  currentSpec.Snapshot.StartFrequency = currentSpec.Snapshot.CenterFrequency - halfSpan;
		  currentSpec.Snapshot.StopFrequency  = currentSpec.Snapshot.CenterFrequency + halfSpan;
		  currentSpec.Snapshot.IsInStartStopEntryMode = false;

		  PerformFullCoupling(currentSpec.Snapshot, false, false, null, null, null, session);

		  // Set before the snapshot is pushed to SetGroup, in the same order Preset uses.
		  PublishedResults.InhibitPanZoomDistortion = true;
		  SetGroup.SetData(currentSpec.Snapshot);
		}

		/// <summary>
		/// Polls up to 100 times at 10 ms, about one second, for the controller to stop being busy;
		/// after that it throws, which RunWorker turns into false.
		/// </summary>
		private void RunWorkerAsyncFromWorkCompletedSafe(FeatureConArg fca)
		{
		  for (int i=0; i< 100; i++)
		    {
		      if (!m_controller.IsBusy)
			{
			  m_controller.RunWorkerAsync(fca);
			  return;
			}
		      System.Threading.Thread.Sleep(10);
		    }
		  
		  throw new System.InvalidOperationException("GPSA: Already In Use");
		}


		/// <summary>
		/// Marks settings dirty so the next run rebuilds its spec, then applies flags read from the
		/// cal grid. Max bucketing on means bucket calculation is not forced.
		/// </summary>
		private void caldat_GridRefreshEvent(object sender, EventArgs e)
		{
		  ForceDirtySettingsGroup();

		  FILiteNameSpace.CalFileGrid GenLevelGrid = FILiteNameSpace.CalFileGrid.Instance;
		  bool use_max_bucketing_tag = GenLevelGrid.getBoolValue(FILiteNameSpace.GridTag.SA_USE_MAX_BUCKETING);
		  MarkerSupport.AlwaysCalculateBucket = !use_max_bucketing_tag;

		  bool diag_frezflag            = GenLevelGrid.getBoolValue(FILiteNameSpace.GridTag.SA_DIAG_FREEZE_PLAYBACK);
		  // The freeze flag is applied only when a record/playback session exists.
		  if (null != m_saRecPlaySession)
		    {
		      m_saRecPlaySession.DiagFreezePlayback(diag_frezflag);
		    }

		  bool dump_rsinfo          = GenLevelGrid.getBoolValue(FILiteNameSpace.GridTag.DUMP_RADIO_STANDARD_INFO);
		  if (dump_rsinfo)
		    {
		      RadioStandardParms.DumpRadioStandardInfo();
		    }
		}


		/// <summary>
		/// The bump is skipped while SquelchDirtyUpdate is set, so changes made then do not mark
		/// the next run dirty.
		/// </summary>
		public void ForceDirtySettingsGroup()
		{
		  if (!SquelchDirtyUpdate)
		    m_settingsGroupChangeCount += 1;
		}

		/// <summary>
		/// With andClearIt false this only peeks at the dirty state without consuming it.
		/// </summary>
		private bool dirtyStatusForRun(bool andClearIt)
		{
		  bool stale = (m_lastSGCCatRun != m_settingsGroupChangeCount);
		  if (andClearIt)
		    m_lastSGCCatRun = m_settingsGroupChangeCount;
		  return stale;
		}

		private void ForceDirtyWorkerFlush()
		{
		  m_fakeDirty = true;
		}


		/// <summary>
		/// Runs after each worker run in three stages: it completes pending sessions, advances
		/// record/playback state, and then chains the next cycle or marks the worker idle. The
		/// published results are read once under PubResultsLock, and the same values are used in
		/// every stage.
		/// </summary>
		private void WorkerCompletedHandler(object sender,   RunWorkerCompletedEventArgs rwcea)
		{
		  bool pendingWorkAvailable = false;
		  SessionId localSession    = ((GPSA_FeatureController) sender).Tag as SessionId;

		  bool GpsaSuccess = false;

		  int workerRequestIdTag = -1;
		  bool fatalError        = false;
		  
		  lock (PubResultsLock)
		    {
		      GpsaSuccess    = PublishedResults.AllMeasComplete;
		      workerRequestIdTag = PublishedResults.FlowRequestIdTag;
		      fatalError     = PublishedResults.RecPlaybackFatalError;
		    }

		  try  // in case Explorer is shutting down (the runtime state can seem to go away)
		    {
		      lock (this)
			{
			  // A run cancelled after a newer intention was set reports an older tag, so the
			  // sessions stay pending for the newer run.
			  bool latestRequestFinished = (m_latestWorkerActionIntentIdTag == workerRequestIdTag);
			  
			  // An Idle intention, set when continuous sweep is turned off, ends the operation
			  // whatever tag the run reports.
			  bool workerNotBusy         = (m_latestWorkerActionIntent == FeatureConArg.Action.Idle);

			  bool endedCalDataAction    = (m_latestWorkerActionIntent == FeatureConArg.Action.CalDataProcess);

			  // A compound cycle ends only when all measurements completed; otherwise it is rerun
			  // below as compoundCycleIncomplete.
			  bool endedContinuousAction = (m_latestWorkerActionIntent == FeatureConArg.Action.CompoundMeasCycle) 
			    && GpsaSuccess;
			  
			  bool endedRunAction        = (m_latestWorkerActionIntent == FeatureConArg.Action.DefaultMeasCycle);
			  
			  bool endedAnyAction = workerNotBusy 
			    || (latestRequestFinished
				&& (endedCalDataAction || endedRunAction || endedContinuousAction));

			  if (endedAnyAction)
			    {
			      foreach (SessionId sid in m_SessionsToComplete)
				{
				  sid.OverlappedOperationCompleted();
				}
			      
			      m_SessionsToComplete.Clear();
			    }
			}
		    }
		  catch (System.SystemException)
		    {}


		  {
		    // Record/playback transitions are evaluated only when no state change is already
		    // queued. A fatal error turns the recorder off; playback may hold the run; recording
		    // stops at the trace limit or pauses between segments.
		    if (SaRecorder.NoPendingStateChanges())
		      {
			SaRpActionState newState = SaRpActionState.Unknown;

			if (fatalError)
			  {
			    newState = SaRpActionState.Off;
			  }
			else 
			  {
			    if (SaRecorder.IsCurrentState(SaRpActionState.Playback)) 
			      {
				if (SaRecorder.IsTimeForaPlaybackPause())
				  {
				    RunHoldOperation.Execute(localSession);
				  }
			      }
			    else if (SaRecorder.IsCurrentState(SaRpActionState.Record))
			      {
				if (SaRecorder.HasHitTraceRecordLimit())
				  {
				    newState = SaRpActionState.Off;
				    localSession.Publish(StatusSeverity.Information, 
							 GlobalError.RECPLAY_ERROR, 
							 GlobalError.RECPLAY_ERROR_HIT_TRACE_RECORD_LIMIT, 
							 "Recording Stopped, hit Trace Record Limit");
				  }
				else if (!SaRecorder.RecordingSegmentActive())
				  {
				    if (SaRecorder.RecordDurationHasExpired() || SaRecorder.IsVanillaSegmentRecordingEnabled())
				      {
					newState = SaRpActionState.RecordPaused;
				      }
				  }
			      }
			  }  
			
			// Unknown means no transition. Turning off captures the recorded positions as the
			// counts available for playback.
			if (SaRpActionState.Unknown != newState)
			  {
			    SaRecorder.AutoConfigNextState(newState, false);

			    if (SaRpActionState.Off == newState)
			      {
				DerivedCoupling.NumPlaybackRecordsAvailable      = SaRecorder.CurrentRecordTracePosition();
				DerivedCoupling.NumPlaybackStateRecordsAvailable = SaRecorder.CurrentRecordStatePosition();
			      }

			    DummyActionOp.Execute(localSession, new DataElement[] { SetGroup.RecPlayControl.State }, newState);
			  }
			
			// A fatal error also closes the recorder session and resets the storage device to
			// Invalid unless it is already Invalid.
			if (fatalError)
			  {
			    localSession.Publish(StatusSeverity.Information,
						 AppError.RECPLAY_FATAL_ERROR);
			    RecorderCloseSessionOp.Execute(localSession);
			    RecordPlaybackControlSnapshot rpcSnap = (RecordPlaybackControlSnapshot)SetGroup.RecPlayControl.GetData();
			    if (rpcSnap.SessionStorageDevice != FileSystemStorageDevice.Invalid)
			      RecorderSessionDeviceChangeOp.Execute(localSession, new DataElement[] { SetGroup.RecPlayControl.SessionStorageDevice }, FileSystemStorageDevice.Invalid);
			  }
		      }
		  } 

		  {
		    // Chaining happens only when the run ended without an error and the controller is
		    // still active.
		    if (null == rwcea.Error && !ControllerIsInactive)
		      {
			lock (this)
			  {		    
			    GpsaFlowControlSnapshot gsnap = (GpsaFlowControlSnapshot) SetGroup.FlowControl.GetData();

			    bool chainNextCycle = gsnap.ContinuousSweep;

			    bool compoundCycleIncomplete                = (m_latestWorkerActionIntent == FeatureConArg.Action.CompoundMeasCycle) && !GpsaSuccess;

			    // While the playback interval timer exists, the timer starts runs instead of
			    // chaining.
			    if (null != m_PlaybackIntervalTimer)
			      chainNextCycle = false;

			    bool initiateNewWorkCycle       = chainNextCycle || compoundCycleIncomplete;

			    // A pending start overrides both the pause and the continuous-sweep test, and is
			    // consumed here.
			    if (m_pendingStart || (initiateNewWorkCycle && !gsnap.MeasurementPaused))
			      {
				m_pendingStart = false;

				// A chained run must be a measurement, so an Idle or CalDataProcess intention is
				// replaced by DefaultMeasCycle with a new tag.
				if ((FeatureConArg.Action.Idle == m_latestWorkerActionIntent)
				    || (FeatureConArg.Action.CalDataProcess == m_latestWorkerActionIntent))
				  {
					  DMsg.p0("ALERT WorkComplete attempting new action {0}", (int)m_latestWorkerActionIntent);
				    SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);
				  }

				// Takes the postponement path, so in low-power mode this returns false and the
				// worker is marked idle until the delay timer replays the run.
				pendingWorkAvailable = RunWorker(null, null, true);
			      }
			  }
		      }

		    if (!pendingWorkAvailable)
		      {
			// Finishes the deactivation that Preset deferred because the controller was busy.
			if (m_DeactivationPending)
			  {
			    SaRecorder.SyncNextConfiguration();
			    m_IsDeactivated = true;
			    m_DeactivationPending = false;
			    ReleaseTempResources();
			  }
			
				lock (this)
			  {
				  DMsg.p("WorkComplete post NOT BUSY");
				  m_NotBusyBool = true;
			  }

				if (null != WorkerIdleStateTransition)
					WorkerIdleStateTransition(true);
		      }
		  }
		}


		/// <summary>
		/// Cancels a busy run and requests that traces reset on the next run; the stored intention
		/// is left unchanged.
		/// </summary>
		private void AbortDeviceAction(GPSA_Settings s, SessionId session)
		{
		  doAbortDeviceAction(true);
		}


		/// <summary>
		/// Cancels a busy run without requesting a trace reset.
		/// </summary>
		private void AbortWithoutRestartDeviceAction(GPSA_Settings s, SessionId session)
		{
		  doAbortDeviceAction(false);
		}

		private void doAbortDeviceAction(bool withRestart)
		{
		  if (withRestart)
		    m_needRestartNextWorkCycle = true;

		  if (ControllerIsBusy)
		    m_controller.CancelAsync();
		}
		
		/// <summary>
		/// Every call increments the tag, even when the action is the same, so each request gets a
		/// distinct id.
		/// </summary>
		private void SetWorkerIntention(FeatureConArg.Action faction)
		{
		  m_latestWorkerActionIntent = faction;
		  m_latestWorkerActionIntentIdTag += 1;
		}
		
		/// <summary>
		/// Runs only when the controller is free, building the spec from the given settings and the
		/// current derived values. Otherwise the session gets INIT_IGNORED and is not registered as
		/// pending.
		/// </summary>
		private void AbsorbCalDataAction(GPSA_Settings s, SessionId session)
		{
		  lock (this)
		    {
		      if (ControllerIsAvailableNotBusy)
			{
			  StartOverlappedOperation(session);

			  SetWorkerIntention(FeatureConArg.Action.CalDataProcess);
			  
			  RunWorker(new GpsaSpec(s, CurrentSpec.Derived), session, false);
			}
		      else
			{
			  DMsg.p0("AbsorbCalDataAction FAIL, Controller Not Available");
			  session.Publish(StatusSeverity.Error, ScpiStatusNumber.INIT_IGNORED);
			}
		    }
		}

		/// <summary>
		/// Rebuilds every settings group from the preset snapshots. Marker recall runs with
		/// m_squelchSpecialMarkerReaction set around it, and full coupling runs before the groups
		/// are set. After that the worker is deactivated: immediately if idle, or through
		/// WorkerCompletedHandler after cancelling a busy run. Traces are reset in both cases.
		/// </summary>
		public override void Preset(SessionId session, PresetFlavor pflavor)
		{
		  GPSA_Settings snapshot = (GPSA_Settings) PresetSpec.Snapshot.Clone();

		  // OnUserPauseUserPause presets into the paused state; OnUserRespectSweepSetting keeps
		  // the current corrections and amplitude unit.
		  if (PresetFlavor.OnUserPauseUserPause == pflavor)
		    {
		      snapshot.FlowControl.MeasurementPaused = true;
		    }
		      
		  if (PresetFlavor.OnUserRespectSweepSetting == pflavor)
		    {
		      snapshot.TraceControl.CableAmpcorLoadEnable = CurrentSpec.Snapshot.TraceControl.CableAmpcorLoadEnable;
		      snapshot.TraceControl.AntennaAmpcorLoadEnable = CurrentSpec.Snapshot.TraceControl.AntennaAmpcorLoadEnable;
		      snapshot.TraceControl.AmplitudeCorrectionsOn = CurrentSpec.Snapshot.TraceControl.AmplitudeCorrectionsOn;
		      snapshot.TraceControl.PresentationAmplitudeUnit = CurrentSpec.Snapshot.TraceControl.PresentationAmplitudeUnit;
		    }

		  DerivedCoupling.ChpSpanIbwTrackingOn = true;
		  DerivedCoupling.AntennaCorr = AntennaCorrection;
		  DerivedCoupling.CableCorr = CableCorrection;
		  m_squelchSpecialMarkerReaction = true;
		  MarkerSetGroup.SetData(m_PresetMarkerSnapshot);
		  MarkerSupport.RecallCoupling(m_PresetMarkerSnapshot, session);
		  m_squelchSpecialMarkerReaction = false;
		  DoFullCoupling(snapshot, m_PresetMarkerSnapshot, m_PresetGenLimitLinesSnap, m_PresetFMTLimitLinesSnap, session);
		  
		  GeneralLimitLineSetGroup.SetData(m_PresetGenLimitLinesSnap);
		  FreqMaskTriggerLimitLineSetGroup.SetData(m_PresetFMTLimitLinesSnap);

		  PublishedResults.InhibitPanZoomDistortion = true;
		  SetGroup.SetData(snapshot);

		  GeneralLimitLineSupport.RecallCoupling(m_PresetGenLimitLinesSnap, session);
		  FreqMaskTriggerLimitLineSupport.RecallCoupling(m_PresetFMTLimitLinesSnap, session);

		  CHPmeasSwapoutGroup.SetData(m_PresetCHPmeasSwapout);
		  OBWmeasSwapoutGroup.SetData(m_PresetOBWmeasSwapout);
		  ACPmeasSwapoutGroup.SetData(m_PresetACPmeasSwapout);
		  RawGpsaSwapoutGroup.SetData(m_PresetRawSwapout);

		  if (ControllerIsBusy)
			{
			  m_DeactivationPending = true;
			  m_controller.CancelAsync();
			}
		  else
			{
			  m_IsDeactivated = true;
			}

		  m_controller.ForceResetTraces();    
		}

		/// <summary>
		/// Any continuous sweep change also clears the paused state.
		/// </summary>
		private bool ContinuousSweepCoupling(GpsaFlowControlSnapshot s, SessionId session)
		{
		      s.MeasurementPaused = false;

		      CurrentSpec.Snapshot.FlowControl = s;
		      return true;
		}

		/// <summary>
		/// Turning continuous sweep on starts a default cycle when the controller is free. Turning
		/// it off while busy sets an Idle intention and returns early, which lets
		/// WorkerCompletedHandler complete the session whatever tag it sees.
		/// </summary>
		private void ContinuousSweepChangeAction(GpsaFlowControlSnapshot s, SessionId session)
		{
		  lock (this)
		    {
		      if (s.ContinuousSweep && ControllerIsAvailableNotBusy)
			{
			  SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);
			  RunWorker(null, session, false);	  
			}
		      else if (!s.ContinuousSweep && ControllerIsBusy)
			{
			  SetWorkerIntention(FeatureConArg.Action.Idle);
			  StartOverlappedOperation(session);
			  m_controller.ReturnEarly();
			}
		    }
		}


		/// <summary>
		/// In single sweep with a free controller, Run always unpauses; otherwise each call toggles
		/// pause. For example, continuous and running becomes paused.
		/// </summary>
		private bool RunHoldCoupling(GpsaFlowControlSnapshot s, SessionId session)
		{
		      if (!s.ContinuousSweep && ControllerIsAvailableNotBusy)
			{
			   s.MeasurementPaused = false;
			}
		      else
			{
			  s.MeasurementPaused = !s.MeasurementPaused;
			}
		      
		      CurrentSpec.Snapshot.FlowControl = s;
		      return true;
		}

		/// <summary>
		/// Pausing during a run returns early. Unpausing with a free controller runs with the
		/// current intention, and a single sweep also raises BeginSingleEvent.
		/// </summary>
		private void RunHoldAction(GpsaFlowControlSnapshot s, SessionId session)
		{
		  lock (this)
		    {
		      if (ControllerIsBusy && s.MeasurementPaused)
			{
			  m_controller.ReturnEarly();
			}
			  else if (!s.MeasurementPaused && ControllerIsAvailableNotBusy)
			{
				RunWorker(null, session, false);	  

				if (!s.ContinuousSweep && null != BeginSingleEvent)
				  BeginSingleEvent();
			}
		    }
		}

		/// <summary>
		/// Only Low and Normal are handled; any other profile leaves both the mode and
		/// m_PowerProfile unchanged.
		/// </summary>
		private void PowerStatus_PowerProfileChange(PowerProfile newProfile, SessionId session)
		{	  
		  lock (this)
		    {
		      if (newProfile == PowerProfile.Low)
			{
			  EnterPowerManagementMode();
			  m_PowerProfile = newProfile;
			}
		      else if (newProfile == PowerProfile.Normal)
			{
			  LeavePowerManagementMode();
			  m_PowerProfile = newProfile;
			}
		    }
		}

		/// <summary>
		/// Power-management mode depends on whether the delay timer exists, while UseSPMInHardware
		/// depends on the stored profile.
		/// </summary>
		private bool InPowerManagementMode
		{
		  get { return (null != m_PowerDelayTimer); }
		}

		private bool UseSPMInHardware
		{
		  get { return (m_PowerProfile == PowerProfile.Low); }
		}

		/// <summary>
		/// Replaces any existing delay timer with a new one. Its interval is read from the cal
		/// grid, and the Windows Forms timer starts disabled until RunWorker enables it to defer a
		/// run.
		/// </summary>
		private void EnterPowerManagementMode()
		{
		  if (null != m_PowerDelayTimer)
		    {
		      m_PowerDelayTimer.Enabled = false;
		      m_PowerDelayTimer.Dispose();
		    }

		  FILiteNameSpace.CalFileGrid CalDataGrid = FILiteNameSpace.CalFileGrid.Instance;
		  int delayTime = CalDataGrid.getIntValue(FILiteNameSpace.GridTag.HWSUP_SPM_DISTANCETOACTION);

		  m_PowerDelayTimer = new System.Windows.Forms.Timer();
		  m_PowerDelayTimer.Interval = delayTime;
		  m_PowerDelayTimer.Tick += new EventHandler(this.PowerDelayTimer_Tick);
		}

		/// <summary>
		/// Removing the timer ends power-management mode. A deferred run is replayed at once only
		/// if the controller is free; otherwise it stays flagged.
		/// </summary>
		private void LeavePowerManagementMode()
		{
		  if (!InPowerManagementMode)
		    return;

		  m_PowerDelayTimer.Enabled = false;
		  m_PowerDelayTimer.Dispose();
		  m_PowerDelayTimer = null;

		  if (ControllerIsAvailableNotBusy)
		    {
		      lock (this)
			{
			  if (m_pendingPostponedRun)
			    {
			      m_pendingPostponedRun = false;
			      SetWorkerIntention(m_postponedAction);
			      // Settings are read fresh from SetGroup, so changes made during the delay are
			      // used.
			      GpsaSpec spec = new GpsaSpec((GPSA_Settings) SetGroup.GetData(), CurrentSpec.Derived);
			      RunWorker(spec, m_postponedSession, false);
			    }
			}
		    }
		}

		/// <summary>
		/// Disabling first makes each deferral fire only once; the stored intention is restored
		/// with a new tag before the run.
		/// </summary>
		private void PowerDelayTimer_Tick(object sender, EventArgs e)
		{
		  lock (this)
		    {
		      m_PowerDelayTimer.Enabled = false;
		      
		      if (m_pendingPostponedRun)
			{
			  m_pendingPostponedRun = false;
			  SetWorkerIntention(m_postponedAction);
			  GpsaSpec spec = new GpsaSpec((GPSA_Settings) SetGroup.GetData(), CurrentSpec.Derived);
			  RunWorker(spec, m_postponedSession, false);
			}
		    }
		}   

		/// <summary>
		/// Restores the preset measurement-specific settings for the active measurement only, then
		/// reapplies radio-standard values and finishes with full coupling that skips measurement
		/// derivation. It returns true on every path.
		/// </summary>
		public bool MeasPreset(GPSA_Settings s, SessionId session)
		{
		  bool radioStandardChanged;

		  if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.ChannelPower))
		    {
		      CHPmeasSwapoutGroup.SetData(m_PresetCHPmeasSwapout);

		      s.chanmAvgOrHoldNumberEnable = PresetSpec.Snapshot.chanmAvgOrHoldNumberEnable;
		      s.AvgOrHoldNumber            = PresetSpec.Snapshot.AvgOrHoldNumber;

		      s.cpIntegratingBW            = PresetSpec.Snapshot.cpIntegratingBW;
		      s.chanmRRCFilterOn           = PresetSpec.Snapshot.chanmRRCFilterOn;
		      s.chanmRRCFilterAlpha        = PresetSpec.Snapshot.chanmRRCFilterAlpha;

		      PopFromMeasSnap(s, m_PresetCHPmeasSwapout, out radioStandardChanged);

		      DerivedCoupling.ChpSpanIbwTrackingOn = true;

		      
		      if (IsSomeRadioStandard(s))
			{
			  s.cpIntegratingBW = DerivedCoupling.RadioParms.FreqChannelBW;
			  ChpIntegrationBwChange(s, session);
			}
		      else
			{
			  s.chanmRRCFilterOn = false;
			}
		      
		      // SelectedTraceNum is 1-based, so trace 1 maps to index 0.
		      s.TraceControl.CurrentTraceState = s.TraceControl.TheTraceStates[s.TraceControl.SelectedTraceNum - 1];
		    }
		  else if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.OccupiedBW))
		    {
		      OBWmeasSwapoutGroup.SetData(m_PresetOBWmeasSwapout);

		      s.chanmAvgOrHoldNumberEnable = PresetSpec.Snapshot.chanmAvgOrHoldNumberEnable;
		      s.AvgOrHoldNumber            = PresetSpec.Snapshot.AvgOrHoldNumber;
		      s.obwPowerPercentage         = PresetSpec.Snapshot.obwPowerPercentage;
		      
		      PopFromMeasSnap(s, m_PresetOBWmeasSwapout, out radioStandardChanged);

		      // The radio-standard OBW span is applied only when the settings are not frozen for
		      // playback.
		      if (NotFrozenForPlayback(s)
			  && IsSomeRadioStandard(s))
			{
			  s.SpanFrequency = DerivedCoupling.RadioParms.FreqSpanOBW;
			  DoSpanFreqChange(s, session, false);
			}

		      s.TraceControl.CurrentTraceState = s.TraceControl.TheTraceStates[s.TraceControl.SelectedTraceNum - 1];
		    }
		  else if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
		    {
		      ACPmeasSwapoutGroup.SetData(m_PresetACPmeasSwapout);

		      s.chanmAvgOrHoldNumberEnable = PresetSpec.Snapshot.chanmAvgOrHoldNumberEnable;
		      s.AvgOrHoldNumber            = PresetSpec.Snapshot.AvgOrHoldNumber;

		      s.cpIntegratingBW            = PresetSpec.Snapshot.cpIntegratingBW;
		      s.chanmRRCFilterOn           = PresetSpec.Snapshot.chanmRRCFilterOn;
		      s.chanmRRCFilterAlpha        = PresetSpec.Snapshot.chanmRRCFilterAlpha;
		      s.AcpControl                 = (AdjacentChannelPowerControlSnapshot) PresetSpec.Snapshot.AcpControl.Clone();

		      
		      PopFromMeasSnap(s, m_PresetACPmeasSwapout, out radioStandardChanged);

		      if (IsSomeRadioStandard(s))
			{
			  s.cpIntegratingBW = DerivedCoupling.RadioParms.FreqChannelBW;
			  SetAcpSpecific(s.AcpControl, DerivedCoupling.RadioParms);

			  // The RRC filter is turned on only when the radio standard gives a positive alpha.
			  if (0.0 < DerivedCoupling.RadioParms.AcpRrcFilterAlpha)
			    {
			      s.chanmRRCFilterOn = true;
			      s.chanmRRCFilterAlpha = DerivedCoupling.RadioParms.AcpRrcFilterAlpha;
			    }
			  else
			    {
			      s.chanmRRCFilterOn = false;
			    }

			  ChpIntegrationBwChange(s, session);
			}
		      else
			{
			  s.chanmRRCFilterOn = false;
			}		      
		      
		      s.TraceControl.CurrentTraceState = s.TraceControl.TheTraceStates[s.TraceControl.SelectedTraceNum - 1];
		    }
		  else if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.Spectrogram) || DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.Waterfall))
		    {
		      RawGpsaSwapoutGroup.SetData(m_PresetRawSwapout);
		      s.SpectrogramControl         = (GpsaSpectrogramControlSnapshot) PresetSpec.Snapshot.SpectrogramControl.Clone();
		    }
		  else if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.TuneAndListen))
		    {
		      RawGpsaSwapoutGroup.SetData(m_PresetRawSwapout);
		      s.TnLControl                 = (GpsaTnLControlSnapshot) PresetSpec.Snapshot.TnLControl.Clone();
		    }
		  else
		    {
		      RawGpsaSwapoutGroup.SetData(m_PresetRawSwapout);
		    }

		  DoFullCoupling_SkipMeasDerivation(s, session);

		  return true;
		}

		/// <summary>
		/// Offsets with a non-positive value from the radio standard are disabled. A disabled B or
		/// C defaults to twice or three times offset A, using A's bandwidth. Example: A at 5 MHz
		/// with bandwidth 3.84 MHz and no B gives B at 10 MHz, 3.84 MHz, off. When A is also absent
		/// both defaults are 0.
		/// </summary>
		private void SetAcpSpecific(AdjacentChannelPowerControlSnapshot acpcs, RadioStandardParms rad)
		{
		  double maxOffset = 0.0;
		  double maxIbw    = 0.0;

		  if (0.0 < rad.AcpOfstA)
		    {
		      acpcs.Offsets[0].OffsetFrequency = rad.AcpOfstA;
		      acpcs.Offsets[0].OffsetState     = true;
		      acpcs.Offsets[0].RefBandwidth    = rad.AcpIbwA;
		
		      maxOffset = rad.AcpOfstA;
		      maxIbw    = rad.AcpIbwA;
		    }
		  else
		    {
		      acpcs.Offsets[0].OffsetState = false;
		    }

		  if (0.0 < rad.AcpOfstB)
		    {
		      acpcs.Offsets[1].OffsetFrequency = rad.AcpOfstB;
		      acpcs.Offsets[1].OffsetState     = true;
		      acpcs.Offsets[1].RefBandwidth    = rad.AcpIbwB;
		    }
		  else
		    {
		      acpcs.Offsets[1].OffsetState     = false;
		      acpcs.Offsets[1].OffsetFrequency = 2.0 * maxOffset;
		      acpcs.Offsets[1].RefBandwidth    = maxIbw;
		    }

		  if (0.0 < rad.AcpOfstC)
		    {
		      acpcs.Offsets[2].OffsetFrequency = rad.AcpOfstC;
		      acpcs.Offsets[2].OffsetState     = true;
		      acpcs.Offsets[2].RefBandwidth    = rad.AcpIbwC;
		    }
		  else
		    {
		      acpcs.Offsets[2].OffsetState     = false;
		      acpcs.Offsets[2].OffsetFrequency = 3.0 * maxOffset;
		      acpcs.Offsets[2].RefBandwidth    = maxIbw;
		    }

		  SyncSelectedAcpOffset(acpcs);
		}

		/// <summary>
		/// Rejected while frozen for playback; otherwise the component is notified and the change
		/// is always accepted.
		/// </summary>
		private bool SweeptimeChange(GPSA_Settings s, SessionId session)
		{
		  if (FrozenForPlayback(s, session))
		    return false;

		  ComponentNotifyHelper(s, session, true);

		  return true;
		}

		/// <summary>
		/// Rejected while frozen for playback; otherwise the points, minimum dwell and source
		/// normalization are coupled before the notifier decides the result.
		/// </summary>
		private bool NumberOfPointsChange(GPSA_Settings s, SessionId session)
		{
		  if (FrozenForPlayback(s, session))
		    return false;

		  checkCoupleNumPoints(s);
		  checkCoupleMinimumDwell(s);
		  CheckDeactivateSourceNormalization(s);

		  return ComponentNotifyHelper(s, session, false);
		}

		/// <summary>
		/// Skipped while m_squelchDirtyBump is set. Example: 999998 plus one reaches 999999 and
		/// wraps to -999999, after which counting continues upward.
		/// </summary>
		private void BumpDirtyMeasSpecCount(GPSA_Settings s)
		{
		  if (!m_squelchDirtyBump)
		    {
		      s.UniqueMeasSpecId += 1;
		      if (s.UniqueMeasSpecId >= 999999)
				        s.UniqueMeasSpecId = -999999;  // abs value == 1000000 for HW
		    }
		}
	}
}
