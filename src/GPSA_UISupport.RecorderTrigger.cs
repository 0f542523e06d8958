using System;
using Agilent.CYVOTOR.Interfaces;
using System.Windows.Forms;
using System.IO;

using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	/*===============================================================================*/
	public partial class GPSA_UISupport : ExplorerUISupport, IApplication
	/*===============================================================================*/
	{
		/*-----------------------------------------------------------------------------*/
		void CallbackGetTraceLinXAxis(int traceDex, out double startX, out double stopX, out int lengthX)
		/*-----------------------------------------------------------------------------*/
		{
			int dex = traceDex;
			// An index outside the active traces falls back to trace 0 rather than failing.
			if (traceDex >= CurrentSpec.Snapshot.TraceControl.NumActiveTraces || traceDex < 0)
			{
				dex = 0;
			}
			TraceVec vec = m_controller.CurrentTraceVec(dex);
			startX = vec.StartX;
			stopX = vec.StopX;
			lengthX = vec.Data.Length;
			// Before any bucket has been processed, the vector's axis is not valid yet. Report the
			// spec's frequency span instead, or 0 to the sweep time in zero span.
			if (vec.LastBucketProcessed < 0)
			{
				startX = CurrentSpec.Snapshot.StartFrequency;
				stopX = CurrentSpec.Snapshot.StopFrequency;
				if (CurrentSpec.Derived.IsZerospanMode)
				{
					startX = 0.0;
					stopX = CurrentSpec.Snapshot.ZspanSweepTime;
				}
			}
		} // CallbackGetTraceLinXAxis

		
		/// <summary>
		/// Two separate flags mean deactivation: m_IsDeactivated when done, and
		/// m_DeactivationPending while a cancel is in flight.
		/// </summary>
		bool ControllerIsBusy { get { return !m_NotBusyBool; } }
		bool ControllerIsInactive { get { return m_IsDeactivated || m_DeactivationPending; } }
		bool ControllerIsAvailableNotBusy { get { return m_NotBusyBool && !m_IsDeactivated && !m_DeactivationPending; } }


		/*-----------------------------------------------------------------------------*/
		public void Activate(SessionId id, bool activate)
		/*-----------------------------------------------------------------------------*/
		{
			if (activate)
			{
				lock(this)
				{
					m_IsDeactivated = false;
					m_DeactivationPending = false;
				
				
					// The spec is marked dirty before being handed to the controller, so the first
					// cycle after activation fully reconfigures the device.
					ForceDirtySettingsGroup();
					m_controller.WorkSpec = CurrentSpec;
					GpsaSpec lclSpec = new GpsaSpec(SetGroup, CurrentSpec.Derived);

					// v1.0.4.20
					// time interval task for playback
					RecordPlaybackControlSnapshot rpcs = lclSpec.Snapshot.RecPlayControl;
					// Only a live session that is in playback needs the playback interval timer.
					// An interval of 0 means it is switched off.
					if ((m_saRecPlaySession != null) &&
						 (rpcs.State == SaRpActionState.Playback))
					{
						double dur = rpcs.PlaybackTimeIntervalOn ? rpcs.PlaybackTimeIntervalSec : 0.0;
						ConfigureRPTimer(dur);
					}

					// intent to run Default Meas Cycle spec
						SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);

					//	Check whether to start here. Don't know who we're going to notify, we're not really
					//   a UI Component until the GUI is invoked.  Don't want to pass in id, which is probably
					//   GUI's anyway, need to just publish errors and finish, not start up when spec is bogus
					if (!ControllerIsBusy &&
						 lclSpec.Snapshot.FlowControl.ContinuousSweep && !lclSpec.Snapshot.FlowControl.MeasurementPaused)
					{
						RunWorker(lclSpec, id, false);
					}
				}
			}
			else if (activate == false)
			{
				DisableRPTimer();
				if (InPowerManagementMode)
				{
					m_PowerDelayTimer.Enabled = false;
				}

				// v1.1 with new SCPI parser we're losing these resources with the GC
				// v1.0.4.8, this facility has been chnaged enough that it's easier to just close out a
				//   session all the time as a resource patch and avoid these app subtleties w cleanup
				if(CurrentSpec.Snapshot.RecPlayControl.EnableSession || m_saRecPlaySession != null)
				{
					// The flag makes RecorderCloseSessionAction skip its device abort and restart
					// while closing during deactivation. It must be cleared again right after, or
					// later user closes would be silently skipped.
					m_squelchCloseSessionAction = true;	// if busy, Dispatch will pend for later execute, don't need to
					RecorderCloseSessionOp.Execute(id); // wait for a cycle to release everything
					m_squelchCloseSessionAction = false;
				}

				{
					// If a cycle is still running, cancel it and mark deactivation as pending
					// instead of releasing resources under it.
					if (ControllerIsInactive) return;
					if (ControllerIsBusy)
					{
						m_controller.CancelAsync();
						m_DeactivationPending = true;
						return;
					}

					// Playback does not use double buffering so device settings stay in spec
					SaRecorder.SyncNextConfiguration();

					// Stays set until Activate(true) clears it. Until then ControllerIsInactive
					// blocks automatic worker starts.
					m_IsDeactivated = true; // gates off our auto Worker cycles until activated again
					ReleaseTempResources();
				}

			}
		} // Activate



		// ********************************************************************
		// Actions and Couplings for Recorder parms.
		// ********************************************************************

		//	Session Coupling
		/*-----------------------------------------------------------------------------*/
		private bool RecorderCloseSessionCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			s.RecPlayControl.EnableSession = false;
			checkCoupleRecPlaySessionChange(s, false, session);
			checkCoupleNumPoints(s);
			return true;
		} // RecorderCloseSessionCoupling

		//  NewSession Coupling
		/*-----------------------------------------------------------------------------*/
		private bool RecorderNewSessionCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			// a No-no
			if (s.RecPlayControl.EnableSession || m_saRecPlaySession != null)
			{
				// Opening or creating a session while one is enabled or open is rejected.
				PublishSCPIOnly(session, StatusSeverity.Error, Common.AppError.SessionMgmtConFlict);
				return false;
			}

			bool coupled = true;

			bool isMediaGood = FileManagementUISupport.VerifyMediaExists(s.RecPlayControl.SessionStorageDevice, "");
			if (!isMediaGood)
			{
				session.Publish(StatusSeverity.Error, ScpiStatusNumber.MassMemoryStorageDeviceNotPresent);
				session.Publish(StatusSeverity.Information
								,	GlobalError.CorrectiveActionIs,
								GlobalError.CorrectiveActionInclude,
								"Lost Media, switching to Internal Memory");
				s.RecPlayControl.SessionStorageDevice = FileSystemStorageDevice.InternalData;
			}


			string sessionTail = "\\RecordPlayback\\GPSA";
			string sessionDir = FileManagementUISupport.DevicePathName(s.RecPlayControl.SessionStorageDevice, sessionTail);
			string newSessionName = "bogus";
			
			// sequential Autos
			try
			{
				// Session folders are named AutoSession01 to AutoSession09, then AutoSession10 and
				// up, using the lowest number not already taken. For example, with 01, 02 and 04
				// present the new name is AutoSession03.
				DirectoryInfo subdir = new DirectoryInfo(sessionDir);
				if (!subdir.Exists)
				{
					subdir = Directory.CreateDirectory(sessionDir);
				}
				string seshSpec = "AutoSession*";
				DirectoryInfo[] found = subdir.GetDirectories(seshSpec, SearchOption.TopDirectoryOnly);
				int ctr = 1;
				bool done = false;
				while (!done)
				{
					string prefix = (ctr < 10) ? "AutoSession0" : "AutoSession";
					newSessionName = prefix + ctr.ToString();
					bool alreadyUsed = false;
					foreach (DirectoryInfo seship in found)
					{
						if (newSessionName == seship.Name)
						{
							alreadyUsed = true;
							break; // out of foreach
						}
					}
					if (!alreadyUsed)
					{
						done = true;
					}
					else
					{
						ctr++;
					}
				} // while !done
			}
			catch (System.Exception)
			{
				coupled = false;
			}


			if (coupled)
			{
				s.RecPlayControl.EnableSession = true;
				s.RecPlayControl.SessionName = newSessionName;
				checkCoupleRecPlaySessionChange(s, false, session);
				checkCoupleNumPoints(s);
			}

			return coupled;
		} // RecorderNewSessionCoupling

		// v1.0.4.24, allow user option, via string returned from CDF GUI or a Var, to connect to a known session without boolean
		/*--------------------------------------------------------------------------------------*/
		public void EnableNamedSession(string existingSessionName, out int trcRecordsAvail, out int staRecordsAvail, SessionId id)
		{
			GPSA_SettingsDataElementGroup grp = SetGroup;
			// RecorderEnableSessionCoupling runs inside Execute and records its result in
			// m_mostRecentEnableSessionCouplingSuccess. That flag is read just below.
			RecorderEnableSessionOp.Execute(id, new DataElement[] { grp.RecPlayControl.SessionName }, existingSessionName); 
			if (m_mostRecentEnableSessionCouplingSuccess)
			{
				trcRecordsAvail = DerivedCoupling.NumPlaybackRecordsAvailable;
				staRecordsAvail = DerivedCoupling.NumPlaybackStateRecordsAvailable;
			}
			else
			{
				// -1 tells the caller that the session did not open. This is distinct from a
				// session with zero records.
				trcRecordsAvail = -1;
				staRecordsAvail = -1;
			}
		} // EnableNamedSession


		/*-----------------------------------------------------------------------------*/
		private bool RecorderEnableSessionCoupling(GPSA_Settings s, SessionId session) // pass IDATAELEMENT interconnect
		/*-----------------------------------------------------------------------------*/
		{
			bool coupled = false;

			// a No-no
			if (s.RecPlayControl.EnableSession || m_saRecPlaySession != null)
			{
				PublishSCPIOnly(session, StatusSeverity.Error, Common.AppError.SessionMgmtConFlict);
			}
			else
			{
				s.RecPlayControl.EnableSession = true;
				coupled = checkCoupleRecPlaySessionChange(s, false, session);
				checkCoupleNumPoints(s);
			}

			m_mostRecentEnableSessionCouplingSuccess = coupled;
			return coupled;
		} // RecorderEnableSessionCoupling


		/*-----------------------------------------------------------------------------*/
		private bool RecorderSessionDeviceChangeCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			string sessionName = ""; // unknown until engine connects to real one or explicitly creates it
			bool goodMedia = FileManagementUISupport.VerifyMediaExists(s.RecPlayControl.SessionStorageDevice, sessionName);
			if (!goodMedia)
			{
				session.Publish(StatusSeverity.Error, ScpiStatusNumber.MassMemoryStorageDeviceNotPresent);
			}

			return goodMedia;

		} // RecorderSessionDeviceChangeCoupling

		
		// v1.0.2.5 encapsulate this for both end somewhat
		private bool checkCoupleRecPlaySessionChange(GPSA_Settings s, bool forceFullRecorderSetup, SessionId session)
		{
			// Returns true only on an ON or OFF transition of the session. Any transition also
			// forces the full recorder setup below.
			bool rc = false;	// anything different FORCES full setup, but no flags means nothing to do
			int traceRecords = 0;
			int stateRecords = 0;

			RecordPlaybackControlSnapshot rpcs = s.RecPlayControl;

			// things are to point at a non-existing session
			if(rpcs.EnableSession && m_saRecPlaySession == null)
			{
				// Transition to ON
				bool isMediaGood = FileManagementUISupport.VerifyMediaExists(s.RecPlayControl.SessionStorageDevice, "");
				if (!isMediaGood)
				{
					session.Publish(StatusSeverity.Error, ScpiStatusNumber.MassMemoryStorageDeviceNotPresent);
					session.Publish(StatusSeverity.Information
									, GlobalError.CorrectiveActionIs,
									GlobalError.CorrectiveActionInclude,
									"Lost Media, switching to Internal Memory");
					s.RecPlayControl.SessionStorageDevice = FileSystemStorageDevice.InternalData;
				}

			
				string sessionTail = "\\RecordPlayback\\GPSA";
				string sessionDir = FileManagementUISupport.DevicePathName(s.RecPlayControl.SessionStorageDevice, sessionTail);
				rc = true;
				// Opening an existing session returns its own point count and record counts. Only
				// when that fails is a new session created, sized from the current NumberOfPoints
				// with empty counts.
				m_saRecPlaySession = SARecordPlayback.ExistingSession(sessionDir, rpcs.SessionName, 5000, out m_saRecPlayNumP, out stateRecords, out traceRecords);
				if (m_saRecPlaySession == null)
				{
					traceRecords = 0;
					stateRecords = 0;
					m_saRecPlayNumP = s.NumberOfPoints;
					m_saRecPlaySession = SARecordPlayback.CreateSession(sessionDir, rpcs.SessionName, 5000, m_saRecPlayNumP);
				}

				// calculate record space available
				// also need a common area for ALL SA apps 
				string internalMemPath = FileManagementUISupport.DevicePathName(rpcs.SessionStorageDevice, "");
				long spareBytes = AvailRecPlayFreeBytes(internalMemPath);

				// Worked example: 1001 points is 4004 bytes per trace. 4 GiB / 4004 is about
				// 1,072,669 traces, and half of that for traces is 536,334.
				int bytesPerTrace = m_saRecPlayNumP * 4;		// magic number 4 bytes per trace x point
				int tracesAvail = (int)(spareBytes / (long)bytesPerTrace);
			
				// split the difference between total traces and total states
				m_CurrMaxTraceRecordLimit = tracesAvail / 2;

				// Existing trace records count toward the limit, so a reopened session keeps them
				// addressable. The total is capped at 1,000,000.
				m_CurrMaxTraceRecordLimit += traceRecords;	// add in existing records
				if (m_CurrMaxTraceRecordLimit > Constants.MAX_ALLOWABLE_RECORDED_TRACES)
					m_CurrMaxTraceRecordLimit = Constants.MAX_ALLOWABLE_RECORDED_TRACES;

				rpcs.TraceRecordLimit = m_CurrMaxTraceRecordLimit;
				// With no free space the limit can come out at 0. At least one record is always
				// allowed.
				if (rpcs.TraceRecordLimit < 1)
					rpcs.TraceRecordLimit = 1;

				forceFullRecorderSetup = true;

				// due to CDF status reporting limitations, have to announce via all clients
				SessionId.PublishEverywhere(StatusSeverity.Error, Common.AppStatus.SessionMgmtNewInformal);
			}
			else if(!rpcs.EnableSession && m_saRecPlaySession != null)
			{
				// Transition to OFF
				rc = true;
				m_saRecPlaySession = null;
				rpcs.State = SaRpActionState.Off;

				// due to CDF status reporting limitations, have to announce via all clients
				// both VSA and GPSA indeed want to see this.
				SessionId.PublishEverywhere(StatusSeverity.Error, Common.AppStatus.SessionMgmtClosedInformal);
			}


			if (forceFullRecorderSetup)
			{
				double durLimit = rpcs.RecordTimeLimitOn ? rpcs.RecordTimeLimitSec : 0.0;
				int segLen = rpcs.SegmentRecordingOn ? rpcs.RecordSegmentLength : 0;
				double timeInterval = rpcs.RecordTimeIntervalOn ? rpcs.RecordTimeIntervalSec : 0.0;

				SaRecorder.ConfigNextRecordingParms(rpcs.EnableFreqMaskTrigger, timeInterval, segLen, durLimit, rpcs.TraceRecordLimit, false);
			}

			if (rc || forceFullRecorderSetup)
			{
				// Sample availability before the recorder calls, so the next cycle only starts if
				// the controller is idle and active now.
				bool newMeasCycleNeeded = ControllerIsAvailableNotBusy;
				SaRecorder.ConfigNextState(rpcs.State, false);
				SaRecorder.ConfigNextSessionChange(m_saRecPlaySession, stateRecords, traceRecords, newMeasCycleNeeded);
	
				DerivedCoupling.NumPlaybackRecordsAvailable = traceRecords;
				DerivedCoupling.NumPlaybackStateRecordsAvailable = stateRecords;
			}
			if (rc)
			{
				DisableRPTimer(); // handle session change					
			}

			return rc;
		}

		/*-----------------------------------------------------------------------------*/
		public long AvailRecPlayFreeBytes(string fullpath)
		{
			// Sum in our own quarantine amt to keep us from adding a partial state record to most full media
			long reserveBytes = 0x400000;

			// From Active Trace file location, since we could already be lost.
			DiskVolume vol = new DiskVolume(fullpath);
			long freeBytes = (long)vol.FreeBytesAvailable - reserveBytes;

			// UI guard for user's own good in case we have too many traces for the

			// local var is plenty for now, don't really have these in C# yet??
			long MaxRecordsInBytes = 4L * 1024 * 1024 * 1024;

			if (freeBytes > MaxRecordsInBytes)
			{
				freeBytes = MaxRecordsInBytes;
			}

			// Less free space than the reserve gives 0, not a negative byte count.
			if (freeBytes < 0)
			{
				freeBytes = 0;
			}

			return freeBytes;
		} // AvailRecPlayFreeBytes


		/*-----------------------------------------------------------------------------*/
		private void checkCoupleNumPoints(GPSA_Settings s)
		/*-----------------------------------------------------------------------------*/
		{
			DerivedCoupling.NumberOfPoints = s.NumberOfPoints;
			// An open session fixes the point count it was created with. That count overrides the
			// settings for derived values.
			if (m_saRecPlaySession != null)
			{
				if (s.NumberOfPoints != m_saRecPlayNumP)
				{
					DerivedCoupling.NumberOfPoints = m_saRecPlayNumP;
				}
			}
		}
		private bool PlaybackTracePositionQuery(RecPlayPositionIOSnapshot s, SessionId id)
		{
			// Recorder IDs are zero based. The position reported to the user is one based.
			s.PositionIO = SaRecorder.LastPlayOrPositionPendingTraceID() + 1;
			return true;
		}
				
		private bool PlaybackStatePositionQuery(RecPlayPositionIOSnapshot s, SessionId id)
		{
			s.PositionIO = SaRecorder.LastPlayOrPositionPendingStateID() + 1;
			return true;
		}
		private bool TrigSlopeChange(GPSA_Settings s, SessionId session)
		{
			// Every trigger edit is refused while playback holds the settings frozen.
			if (FrozenForPlayback(s, session))
				return false;
			return true;
		}
		private bool TrigTypeChange(GPSA_Settings s, SessionId session)
		{
			if (FrozenForPlayback(s, session))
				return false;
			return true;
		}
		private bool TrigDelayStateChange(GPSA_Settings s, SessionId session)
		{
			if (FrozenForPlayback(s, session))
				return false;
			return true;
		}
		private bool TriggerDelayValueChange(GPSA_Settings s, SessionId session)
		{
			if (FrozenForPlayback(s, session))
				return false;
			// Any nonzero delay turns the delay on. Entering 0 turns it off.
			s.TriggerControl.TriggerDelayOn = (0.0 != s.TriggerControl.TriggerDelay);
			return true;
		}
		private bool AutoTrigStateChange(GPSA_Settings s, SessionId session)
		{
			if (FrozenForPlayback(s, session))
				return false;

			return true;
		}
		private bool AutoTrigTimeValueChange(GPSA_Settings s, SessionId session)
		{
			if (FrozenForPlayback(s, session))
				return false;
			// Only a positive auto-trigger time enables auto trigger.
			s.TriggerControl.AutoTriggerOn = (0.0 < s.TriggerControl.AutoTriggerTime);
			return true;
		}

		/*-----------------------------------------------------------------------------*/
		private bool PlaybackTimeIntervalSecCoupling(RecordPlaybackControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			s.PlaybackTimeIntervalOn = true;
			return PlaybackTimeIntervalCoupling(s, session);
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool PlaybackTimeIntervalCoupling(RecordPlaybackControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			if ((m_saRecPlaySession != null) &&
				 (s.State == SaRpActionState.Playback))
			{
				double dur = s.PlaybackTimeIntervalOn ? s.PlaybackTimeIntervalSec : 0.0;
				ConfigureRPTimer(dur);
			}

			// save in Spec
			CurrentSpec.Snapshot.RecPlayControl = s;
			return true;
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoPlaybackTimeIntervalChange(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double incomingValueSec = ios.DoubleParmIO;
			// A value of 0 or below turns the interval off and keeps the previous seconds value
			// for the next time it is turned on.
			ios.gpsaSettings.RecPlayControl.PlaybackTimeIntervalOn = incomingValueSec > 0.0;	// -1 indicates disable toggle
			if (incomingValueSec > 0.0)
				ios.gpsaSettings.RecPlayControl.PlaybackTimeIntervalSec = incomingValueSec;

			return PlaybackTimeIntervalCoupling(ios.gpsaSettings.RecPlayControl, id);
		}

		/*-----------------------------------------------------------------------------*/
		private bool RecorderUserTagCoupling(RecordPlaybackControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			SaRecorder.ConfigNextUserTag();
			return true;
		}

		// v1.0.4.18 old command, sets of state not user controlled anymore after replay factored out
		/*-----------------------------------------------------------------------------*/
		private void PlaybackTimeIntervalAction(RecordPlaybackControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			if ((m_saRecPlaySession != null) &&
				 (s.State == SaRpActionState.Playback) &&		// user set this action to state.Play or sometimes this action was continuing on during the new cycle when REAL measure is called
				 (m_PlaybackIntervalTimer == null))
			{
				if (ControllerIsAvailableNotBusy)
				{
					GpsaFlowControlSnapshot fcs = CurrentSpec.Snapshot.FlowControl;
					if (fcs.ContinuousSweep && !fcs.MeasurementPaused)
					{
						RunWorker(null, session, false);	// OK spec hasn't really changed but need to go for another cycle
					}
				}
			}
		}
		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private void IoPlaybackTimeIntervalAction(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			PlaybackTimeIntervalAction(ios.gpsaSettings.RecPlayControl, id);
		}

		/*-----------------------------------------------------------------------------*/
		private bool RecordTimeIntervalSecCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			s.RecPlayControl.RecordTimeIntervalOn = true;
			return RecordingGenParmsCoupling(s.RecPlayControl, session);
		}

		/*-----------------------------------------------------------------------------*/
		private bool RecordTimeLimitChange(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			s.RecPlayControl.RecordTimeLimitOn = true;
			return RecordingGenParmsCoupling(s.RecPlayControl, session);
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoRecordSegmentLengthChange(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			int incomingValueSamples = (int)System.Math.Round(ios.DoubleParmIO);
			// The value is rounded to whole samples. Anything at or below 0 only switches segment
			// recording off and keeps the stored length.
			ios.gpsaSettings.RecPlayControl.SegmentRecordingOn = incomingValueSamples > 0;	// -1 indicates disable toggle
			if (incomingValueSamples > 0)
				ios.gpsaSettings.RecPlayControl.RecordSegmentLength = incomingValueSamples;

			return RecordingGenParmsCoupling(ios.gpsaSettings.RecPlayControl, id);
		}

		/*-----------------------------------------------------------------------------*/
		private bool IoRecordSegmentLengthQuery(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double returnValueSamples = (double)ios.gpsaSettings.RecPlayControl.RecordSegmentLength;
			// A disabled setting is reported as 0, matching the convention that a value of 0 or
			// below disables it on input.
			if (!ios.gpsaSettings.RecPlayControl.SegmentRecordingOn)
				returnValueSamples = 0;

			ios.DoubleParmIO = returnValueSamples;
				
			return true;
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoRecordTimeIntervalChange(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double incomingValueSec = ios.DoubleParmIO;
			ios.gpsaSettings.RecPlayControl.RecordTimeIntervalOn = incomingValueSec > 0.0;	// -1 indicates disable toggle
			if (incomingValueSec > 0.0)
				ios.gpsaSettings.RecPlayControl.RecordTimeIntervalSec = incomingValueSec;

			return RecordingGenParmsCoupling(ios.gpsaSettings.RecPlayControl, id);
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoRecordTimeLimitChange(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double incomingValueSec = ios.DoubleParmIO;
			ios.gpsaSettings.RecPlayControl.RecordTimeLimitOn = incomingValueSec > 0.0;	// -1 indicates disable toggle
			if (incomingValueSec > 0.0)
				ios.gpsaSettings.RecPlayControl.RecordTimeLimitSec = incomingValueSec;

			return RecordingGenParmsCoupling(ios.gpsaSettings.RecPlayControl, id);
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoRecordTimeLimitQuery(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double returnValueSec = ios.gpsaSettings.RecPlayControl.RecordTimeLimitSec;
			if (!ios.gpsaSettings.RecPlayControl.RecordTimeLimitOn)
				returnValueSec = 0.0;

			ios.DoubleParmIO = returnValueSec;
				
			return true;
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoRecordTimeIntervalQuery(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double returnValueSec = ios.gpsaSettings.RecPlayControl.RecordTimeIntervalSec;
			if (!ios.gpsaSettings.RecPlayControl.RecordTimeIntervalOn)
				returnValueSec = 0.0;

			ios.DoubleParmIO = returnValueSec;
				
			return true;
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool IoPlaybackTimeIntervalQuery(IoDoublePlusGpsaSnapshot ios, SessionId id)
		/*-----------------------------------------------------------------------------*/
		{
			double returnValueSec = ios.gpsaSettings.RecPlayControl.PlaybackTimeIntervalSec;
			if (!ios.gpsaSettings.RecPlayControl.PlaybackTimeIntervalOn)
				returnValueSec = 0.0;

			ios.DoubleParmIO = returnValueSec;
				
			return true;
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool RecordSegmentLengthChange(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			s.RecPlayControl.SegmentRecordingOn = true;
			return RecordingGenParmsCoupling(s.RecPlayControl, session);
		}

		private bool RecordingGenParmsBigCoupling(GPSA_Settings s, SessionId session)
		{ return RecordingGenParmsCoupling(s.RecPlayControl, session); }

		// v1.0.4.19, replace segment recording MaxRecords sizing routine
		/*-----------------------------------------------------------------------------*/
		private bool RecordingGenParmsCoupling(RecordPlaybackControlSnapshot rpcs, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			bool startNextCycle = ControllerIsAvailableNotBusy;

			// Clamps the limit to between 1 and the size computed when the session was opened. The
			// recorder call below relies on this.
			if (rpcs.TraceRecordLimit > m_CurrMaxTraceRecordLimit)
				rpcs.TraceRecordLimit = m_CurrMaxTraceRecordLimit;
			if (rpcs.TraceRecordLimit < 1)
				rpcs.TraceRecordLimit = 1;

			double durLimit = rpcs.RecordTimeLimitOn ? rpcs.RecordTimeLimitSec : 0.0;
			int segLen = rpcs.SegmentRecordingOn ? rpcs.RecordSegmentLength : 0;
			double timeInterval = rpcs.RecordTimeIntervalOn ? rpcs.RecordTimeIntervalSec : 0.0;

			// Checked for sane limit in above line
			SaRecorder.ConfigNextRecordingParms(rpcs.EnableFreqMaskTrigger, timeInterval, segLen, durLimit, rpcs.TraceRecordLimit, startNextCycle);

			return true;
		}

		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool RecorderTracePositionCoupling(RecPlayPositionIOSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			int substPosIdx = s.PositionIO;

			// Clamps the one-based position to between 1 and the records present. With no records
			// it becomes 1, which is index 0.
			int used = DerivedCoupling.NumPlaybackRecordsAvailable;
			if (substPosIdx > used)
				substPosIdx = used;
			if (substPosIdx < 1)
				substPosIdx = 1;
			s.PositionIO = substPosIdx;

			int posIdx = s.PositionIO - 1;

			int dex = SaRecorder.LastPlayOrPositionPendingTraceID();
			// Returns false when that position is already playing or pending, so no redundant
			// reposition is queued.
			if (dex != posIdx)
			{
				SaRecorder.ConfigNextPlayTracePosition(posIdx);
			}
			else return false;

			return true;
		}


		// v1.0.4.18
		/*-----------------------------------------------------------------------------*/
		private bool RecorderStatePositionCoupling(RecPlayPositionIOSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			int substPosIdx = s.PositionIO;

			int used = DerivedCoupling.NumPlaybackStateRecordsAvailable;
			if (substPosIdx > used)
				substPosIdx = used;

			if (substPosIdx < 1)
				substPosIdx = 1;

			s.PositionIO = substPosIdx;

			int posIdx = s.PositionIO - 1;

			int dex = SaRecorder.LastPlayOrPositionPendingStateID();
			if (dex != posIdx)
			{
				SaRecorder.ConfigNextPlayStatePosition(posIdx);
			}
			else return false;

			return true;
		}

		// v1.1 Can't do anything in release mode by GUI prohibition, but SCPI script can run at any time
		/*-----------------------------------------------------------------------------*/
		private void RecorderPositionAction(RecPlayPositionIOSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);


			if (ControllerIsAvailableNotBusy)
			{
				// poser doesn't care about spec's trace count
				RunWorker(null, session, false);	// wait other stuff too
			}
			else if (ControllerIsBusy)
			{
				// While busy, the start is deferred to when the current cycle ends. When
				// deactivated, nothing is queued.
				m_pendingStart = true;
			}
			else	// been DeActivated, let sleeping dogs lie
			{
				dummyTrap++;
			}
		} // RecorderPositionAction

		/*-----------------------------------------------------------------------------*/
		private bool RecorderRecordCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			bool rc = true;
			if (m_saRecPlaySession != null)
			{
				// Only Off or RecordPaused can move to Record. Other states keep theirs and still
				// return true.
				if (SaRpActionState.Off == s.RecPlayControl.State || SaRpActionState.RecordPaused == s.RecPlayControl.State)
				{
					// check for trace recordings against record limit
					if (DerivedCoupling.NumPlaybackRecordsAvailable >=
						s.RecPlayControl.TraceRecordLimit)
					{
						rc = false;
						session.Publish(StatusSeverity.Information
							, GlobalError.CorrectiveActionIs,
							GlobalError.CorrectiveActionInclude,
							"Cannot Record, at Trace Record Limit");
					}
					else
					{
						SaRpActionState rpss = SaRpActionState.Record;
						s.RecPlayControl.State = rpss;
						bool newMeasCycle = ControllerIsAvailableNotBusy;
						SaRecorder.ConfigNextState(rpss, newMeasCycle);
					}
				}
			}
			return rc;
		} // RecorderRecordCoupling

		/*-----------------------------------------------------------------------------*/
		private bool RecorderPlayCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			if (m_saRecPlaySession != null)
			{
				if (SaRpActionState.Off == s.RecPlayControl.State)
				{
					s.RecPlayControl.State = SaRpActionState.Playback;

					bool newMeasCycle = ControllerIsAvailableNotBusy;
					SaRecorder.ConfigNextState(s.RecPlayControl.State, newMeasCycle);

					// Recorder positions are taken as the record counts here. Playback and
					// position clamping then use them.
					DerivedCoupling.NumPlaybackRecordsAvailable = SaRecorder.CurrentRecordTracePosition();		//  trace_pos_dex - 1 == TraceRecordsAvail
                    DerivedCoupling.NumPlaybackStateRecordsAvailable = SaRecorder.CurrentRecordStatePosition();	//  state_pos_dex - 1 == StateRecordsAvail

					// always update corresponding property getter in real time, and when user sees a Playback Activation, timer interv is probably rich 
					// as well

					double dur = s.RecPlayControl.PlaybackTimeIntervalOn ? s.RecPlayControl.PlaybackTimeIntervalSec : 0.0;
					ConfigureRPTimer(dur);
				}
				// Playback clears a pause only if the controller can take a new cycle now.
				if (ControllerIsAvailableNotBusy)
				{
					s.FlowControl.MeasurementPaused = false;
				}
			}
			return true;

		} // RecorderPlayCoupling

		/*-----------------------------------------------------------------------------*/
		private void RecorderPlayAction(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			doAbortDeviceAction(false); // ..NeedHardware, Closing Session will not use Hardware
			if (ControllerIsAvailableNotBusy)
			{
				RunWorker(null, session, false);
			}

		} // RecorderPlayAction

		/*-----------------------------------------------------------------------------*/
		private bool RecorderStopCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			if (m_saRecPlaySession != null)
			{
				if (SaRpActionState.Off != s.RecPlayControl.State)
				{
					s.RecPlayControl.State = SaRpActionState.Off;
					DisableRPTimer();	// handle stop the glass clock

					bool newMeasCycle = ControllerIsAvailableNotBusy;
					SaRecorder.ConfigNextState(s.RecPlayControl.State, newMeasCycle);

					DerivedCoupling.NumPlaybackRecordsAvailable = SaRecorder.CurrentRecordTracePosition();		//  trace_pos_dex - 1 == TraceRecordsAvail
					DerivedCoupling.NumPlaybackStateRecordsAvailable = SaRecorder.CurrentRecordStatePosition();	//  state_pos_dex - 1 == StateRecordsAvail
				}
			}
			return true;

		} // RecorderStopCoupling

		/*-----------------------------------------------------------------------------*/
		private void RecorderStopAction(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			doAbortDeviceAction(false); // ..NeedHardware
			if (ControllerIsAvailableNotBusy)
			{
				GpsaFlowControlSnapshot fcs = s.FlowControl;
				if (fcs.ContinuousSweep && !fcs.MeasurementPaused)
				{
					RunWorker(null, session, false);	// fall back into continuous mode is defaultive spec
				}
			}

		} // RecorderStopAction




	

		/*-----------------------------------------------------------------------------*/
		private bool RecorderPauseResumeCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			bool rc = true;
			if (m_saRecPlaySession != null)
			{
				// v1.0.2.2.06 command puts RecorderControl in pause if not.
				SaRpActionState newState = SaRpActionState.Off;
				SaRpActionState priorState = s.RecPlayControl.State;
				if (SaRpActionState.Record == priorState)
				{
					newState = SaRpActionState.RecordPaused;
				}
				// v1.0.2.1.20 direction change resume implies record
				else if (SaRpActionState.RecordPaused == s.RecPlayControl.State)
				{
					newState = SaRpActionState.Record;
				}
				else
				{
					// v1.1.1.26 extract whole one-two punch, but keep on old SCPI API for MP2.
					rc = RunHoldCoupling(s.FlowControl, session);
				}

				if (newState != SaRpActionState.Off)
				{
					bool newMeasCycle = ControllerIsAvailableNotBusy;
					s.RecPlayControl.State = newState;
					SaRecorder.ConfigNextState(newState, newMeasCycle);
				}
			}
			return rc;
		} // RecorderPauseResumeCoupling

		/*-----------------------------------------------------------------------------*/
		private void RecorderPauseResumeAction(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			// With a session open and not recording, pause or resume means run/hold of the sweep,
			// as in the coupling. In record modes the coupling already changed the state.
			if ((m_saRecPlaySession != null) && (SaRpActionState.Record != s.RecPlayControl.State)
				&& (SaRpActionState.RecordPaused != s.RecPlayControl.State))
			{
				// v1.1.1.26, pass thru to extracted both sides punch
				RunHoldAction(s.FlowControl, session);
			}
		} // RecorderPauseResumeAction

		/*-----------------------------------------------------------------------------*/
		private void RecorderCloseSessionAction(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			if (!m_squelchCloseSessionAction)
			{
				doAbortDeviceAction(true);
				if (ControllerIsAvailableNotBusy)
				{
					GpsaFlowControlSnapshot fcs = s.FlowControl;
					if (fcs.ContinuousSweep && !fcs.MeasurementPaused)
					{
						RunWorker(null, session, false);	// we want default cycle back after the Playback Cycle
					}
				}
			}
		} // RecorderCloseSessionAction

		/*-----------------------------------------------------------------------------*/
		private bool RecorderClearDataCoupling(GPSA_Settings s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			if (m_saRecPlaySession != null)
			{
				// release hides all but want to make sure
				if (SaRpActionState.Off == s.RecPlayControl.State)
				{
					m_saRecPlaySession.ClearAllSessionRecords();

					bool newMeasCycle = ControllerIsAvailableNotBusy;
					SaRecorder.ConfigNext_SessionWasCleared(newMeasCycle);
					DerivedCoupling.NumPlaybackRecordsAvailable = 0;
					DerivedCoupling.NumPlaybackStateRecordsAvailable = 0;

					// don't have push into DirtyCount and pull into FlowParms updated, but sure wish we did
					BumpDirtyMeasSpecCount(s);
				}
			}
			return true;
		} // RecorderClearDataCoupling


		/*-----------------------------------------------------------------------------*/
		private bool SingleSweepCoupling(GpsaFlowControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			// A single sweep also leaves continuous mode, so the worker stops after one cycle.
			s.MeasurementPaused = false;
			s.ContinuousSweep = false;
			CurrentSpec.Snapshot.FlowControl = s;
			return true;
		} // SingleSweepCoupling

		/*-----------------------------------------------------------------------------*/
		private void SingleDeviceAction(GpsaFlowControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			lock (this)
			{
				SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);

				if (ControllerIsAvailableNotBusy)
				{
					StartOverlappedOperation(session);
					RunWorker(null, session, false);	// 1.0.1.3 spec passed into SyncNextConfigOverlap, set from system state register
				}
				// m_IsDeactivated means debounce the caller while app is presenting modal load for the TraceExtensions.dll
				// v1.0.2.10 M eng addendum, in the case of overlap prior restart command gets locked out to, have to do both
				else if (!ControllerIsInactive)	// clear to cancel and put a pending start through
				{
					m_needRestartNextWorkCycle = true;
					m_controller.CancelAsync();
					m_pendingStart = true;
				}
			}
			// BeginSingleEvent is raised after the lock is released whether or not a sweep started.
			if (BeginSingleEvent != null)
				BeginSingleEvent();

		} // SingleDeviceAction

		/*-----------------------------------------------------------------------------*/
		private bool InitImmCoupling(GpsaFlowControlSnapshot css, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			css.MeasurementPaused = false;
			CurrentSpec.Snapshot.FlowControl = css;
			return true;
		} // InitImmCoupling

		/*-----------------------------------------------------------------------------*/
		private void InitImmDeviceAction(GpsaFlowControlSnapshot css, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			lock (this)
			{
				if (ControllerIsAvailableNotBusy)
				{
					SetWorkerIntention(FeatureConArg.Action.DefaultMeasCycle);
					StartOverlappedOperation(session);
					RunWorker(null, session, false);	// spec passed into SyncNextConfigOverlap
				}
				else
				{
					// Unlike a single sweep, an immediate init is not queued when busy. It is
					// rejected with an error.
					session.Publish(StatusSeverity.Error, ScpiStatusNumber.InitIgnored);
				}
			}
		} // InitImmDeviceAction

		// v1.1.1.26 pass thru changed to atomic element actions
		/*-----------------------------------------------------------------------------*/
		private bool RestartCoupling(GpsaFlowControlSnapshot s, SessionId session)
		/*-----------------------------------------------------------------------------*/
		{
			// Restart only clears the pause. The continuous or single mode is left unchanged.
			s.MeasurementPaused = false;
			CurrentSpec.Snapshot.FlowControl = s;
			return true;
		}
	} // GPSA_UISupport
} // namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
