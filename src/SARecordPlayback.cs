/*
 * Records trace arrays and signal-state snapshots into a session made of two record stores, one
 * for traces and one for states, and plays them back. Configuration requests are first staged in a
 * PendingState and then applied together by SyncNextConfiguration, which swaps sessions, changes
 * the recorder state, copies parameters and seeks playback. While recording, the caller polls
 * NeedARecordingNow, queues a state record with CheckRecordAState and writes with RecordData.
 * During playback, GetPlayback supplies traces and CheckPlaybackAState applies stored states to
 * the spec. Position counters, the recording counter and the most-recent IDs are shared by both
 * paths and reported through GetRecentPostings.
 */
using System;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
  public class SARecordPlayback
  {
    /// <summary>
    /// When true, entering Record through an explicit state change sets the recording counter to
    /// -1, so nothing is recorded until SignalEventFMT arms a burst.
    /// </summary>
    private bool m_enableFMT = false;
	  /// <summary>
	  /// Seconds between recorded traces. At 0 or below, NeedARecordingNow allows a record on every
	  /// call while the counter is positive.
	  /// </summary>
	  private double m_recordingInterval = 0.0;
    /// <summary>
    /// Seconds a recording runs before RecordDurationHasExpired reports true. At 0 or below, it
    /// never expires.
    /// </summary>
    private double m_recordTimeDuration = 10.0;
    /// <summary>
    /// When above 0, each Record start or trigger lets this many traces through before the counter
    /// reaches 0.
    /// </summary>
    private int m_recordSegmentLength = 0;
    /// <summary>
    /// At 0 or below, HasHitTraceRecordLimit never reports true.
    /// </summary>
    private int m_maxNumTraceRecordLimit = 501;

        public SARecordPlayback()
        {
            m_recordReuseSARPTrace = null;

            m_earlyPlaySARPTrace = null;

            LastPlaybackTraceID = -1;
            LastPlaybackStateID = -1;

            // -2 means CheckPlaybackAState must read the session's current state on its next call
            // instead of waiting for a trigger position.
            m_trigNextStatePlayTracePos = -2;

            Pending = new PendingState();
            
            // Puts every pending field at its "no change" value, so a sync done before any request
            // changes nothing.
            Pending.Reset();
        }

        #region Creation Methods

        /// <summary>
        /// Builds the trace store and the state store on the same path and name, told apart by the
        /// TRC and STA extensions. The trace serializer is sized by numTracePoints.
        /// </summary>
        public static SARPSession CreateSession(string path, string name, int maxStorage, int numTracePoints)
        {

            IRecordPlaybackItemSerializer<SARPTraceData> traceSerializer = new SARPTraceDataSerializer(numTracePoints);
            RecordPlayback<SARPTraceData> sarpTracePlayback = new RecordPlayback<SARPTraceData>();
            sarpTracePlayback.Configure(path,
                "TRC",                // extension of files holding memory data
                100,                  // amount of records saved in a block on disk
                maxStorage,           // how many months before the current month does it save files on disk
                200,                  // max amount of recs in memory 
                0,                    // disk IO thread priority
                traceSerializer,      // the caller provides an object designed to serialize and deserialize items
                name);

            IRecordPlaybackItemSerializer<SARPStateData> stateSerializer = new SARPStateDataSerializer();
            RecordPlayback<SARPStateData> sarpStatePlayback = new RecordPlayback<SARPStateData>();
            sarpStatePlayback.Configure(path,
                "STA",                 // extension of files holding memory data
                100,                   // amount of records saved in a block on disk
                maxStorage,            // how many months before the current month does it save files on disk
                200,                   // max amount of recs in memory 
                0,                     // disk IO thread priority
                stateSerializer,       // the caller provides an object designed to serialize and deserialize items
                name);
            
            SARPSession gpsaSession = new SARPSession(sarpStatePlayback, sarpTracePlayback, numTracePoints);
            // Starts the new session with no records, so recording begins at position 0.
            gpsaSession.ClearAllSessionRecords();

            return gpsaSession;

        }

        #endregion //Creation Methods

        #region Session Info

        /// <summary>
        /// Opens a session already on disk. Returns null, and all out values as 0, when the state
        /// store is empty. The state store is opened first because the trace length is read from
        /// its first record, and the trace serializer needs that length.
        /// </summary>
        public static SARPSession ExistingSession(string path, string name, int maxStorage, out int numTracePoints, out int existingStateRecords, out int existingDataRecords)
        {
            int stateRecordCount = 0;
            int traceRecordCount = 0;
            int traceLen = 0;

            SARPSession gpsaSession = null;

            IRecordPlaybackItemSerializer<SARPStateData> stateSerializer = new SARPStateDataSerializer();
            RecordPlayback<SARPStateData> sarpStatePlayback = new RecordPlayback<SARPStateData>();
            sarpStatePlayback.Configure(path,
                "STA",                 // extension of files holding memory data
                100,                   // amount of records saved in a block on disk
                maxStorage,            // how many months before the current month does it save files on disk
                200,                   // max amount of recs in memory 
                0,                     // disk IO thread priority
                stateSerializer,       // the caller provides an object designed to serialize and deserialize items
                name);
            stateRecordCount = sarpStatePlayback.TotalItemsInStorage;

            if (stateRecordCount > 0)
            {
                int firstStatePosition = 0;
                // Seeks the state store to its first record, so that Get returns the record that
                // holds the trace length.
                sarpStatePlayback.AdvanceToPosition(ref firstStatePosition);

                bool fatalError = sarpStatePlayback.HadFatalError;
                SARPStateData statProbe = sarpStatePlayback.Get();
                traceLen = statProbe.NumTracePoints;

                IRecordPlaybackItemSerializer<SARPTraceData> traceSerializer = new SARPTraceDataSerializer(traceLen);
                RecordPlayback<SARPTraceData> sarpTracePlayback = new RecordPlayback<SARPTraceData>();
                sarpTracePlayback.Configure(path,
                    "TRC",                // extension of files holding memory data
                    100,                  // amount of records saved in a block on disk
                    maxStorage,           // how many months before the current month does it save files on disk
                    200,                  // max amount of recs in memory 
                    0,                    // disk IO thread priority
                    traceSerializer,      // the caller provides an object designed to serialize and deserialize items
                    name);
                // Trace count is reported separately from the state count, so callers can pass
                // both to ConfigNextSessionChange and append after the existing records.
                traceRecordCount = sarpTracePlayback.TotalItemsInStorage;

                gpsaSession = new SARPSession(sarpStatePlayback, sarpTracePlayback, traceLen);
                // Leaves the new session positioned on its first state.
                gpsaSession.SetStatePosition(0);
            }

            existingStateRecords = stateRecordCount;
            existingDataRecords = traceRecordCount;
            numTracePoints = traceLen;
            return gpsaSession;

        }

        /// <summary>
        /// Reports Off when no session is attached.
        /// </summary>
        public SaRpActionState CurrentSessionState()
        {
            SaRpActionState tstate = SaRpActionState.Off;
            if (TheSARPSession != null)
            {
                tstate = TheSARPSession.CurrentState;
            }
            return tstate;
        }


        public void ReleaseResources()
        {
        }

        public bool DoingPlayback()
        {
            return IsCurrentState(SaRpActionState.Playback);
        }

        /// <summary>
        /// With no session, both Unknown and Off count as the current state, and every other state
        /// counts as not current.
        /// </summary>
        public bool IsCurrentState(SaRpActionState state)
        {
            bool checkState = false;
            if (TheSARPSession == null)
            {
                checkState = state == SaRpActionState.Unknown || state == SaRpActionState.Off;
            }
            else
            {
                checkState = state == TheSARPSession.CurrentState;
            }

            return checkState;
        }
        #endregion //Session Info

        #region Time, Counters and Completion Checks

        private SARPSession TheSARPSession
        {
            get;
            set;
        }

        private long m_nextRecordTimeTicks = 0;

        /// <summary>
        /// True only in Record state with a positive counter. A counter of -1 (FMT waiting for a
        /// trigger) or 0 (segment used up, or Record entered without an explicit change) blocks
        /// recording. Example: with an interval of 0.5 s, a RecordData at time T makes this false
        /// until T plus 0.5 s.
        /// </summary>
        public bool NeedARecordingNow()
        {
            bool needRec = false;
            if (TheSARPSession != null && SaRpActionState.Record == TheSARPSession.CurrentState
                && m_enableRecordingCounter > 0)
            {
                long checkTicks = System.DateTime.Now.Ticks;

                needRec = (m_recordingInterval <= 0.0 || checkTicks >= m_nextRecordTimeTicks);
            }

            return needRec;
        }

        /// <summary>
        /// Stores Now plus the offset as ticks. An offset of 0.0 makes the next NeedARecordingNow
        /// check due at once.
        /// </summary>
        private void AdvanceNextRecordTime(double secondsForward)
        {
            DateTime time = DateTime.Now.AddSeconds(secondsForward);
            m_nextRecordTimeTicks = time.Ticks;
        }


        /// <summary>
        /// Absolute end time of the recording, and the time left when it was paused, both in
        /// DateTime ticks.
        /// </summary>
        private long m_endRecordTimeTicks = 0;
        private long m_remainingRecordTimeTicks = 0;

        private void AdvanceRecordEndTimeSecs(double secondsForward)
        {
            DateTime endTime = DateTime.Now.AddSeconds(secondsForward);
            m_endRecordTimeTicks = endTime.Ticks;
        }
        private long RemainingRecordTimeTicks()
        {
            // Goes negative once the end time has passed.
            return m_endRecordTimeTicks - DateTime.Now.Ticks;
        }
        /// <summary>
        /// Used when resuming from a pause. Example: paused with 30,000,000 ticks (3 s) left, the
        /// new end becomes Now plus 3 s.
        /// </summary>
        private void AdvanceRecordEndTimeTicks(long ticksForward)
        {
            DateTime endTime = DateTime.Now.AddTicks(ticksForward);
            m_endRecordTimeTicks = endTime.Ticks;
        }

        /// <summary>
        /// The current record position is the number of traces written, so the default limit of 501
        /// is reached after trace positions 0 to 500 are stored.
        /// </summary>
        public bool HasHitTraceRecordLimit()
        {
            return (m_maxNumTraceRecordLimit > 0) &&
                (m_currRecordTracePosition >= m_maxNumTraceRecordLimit);
        }

        /// <summary>
        /// Compared with the end time set when Record began or resumed in SyncNextConfiguration.
        /// </summary>
        public bool RecordDurationHasExpired()
        {
            if (m_recordTimeDuration > 0.0)
            {
                long checkTicks = System.DateTime.Now.Ticks;
                return (checkTicks >= m_endRecordTimeTicks);
            }

            return false;
        }

        public bool IsTimeForaPlaybackPause()
        {
            return false;
        }
        #endregion //Time, Counters and Completion Checks

        #region Configurations   

        /// <summary>
        /// Armed means FMT mode is on and no burst is running, that is, the counter is 0 or -1.
        /// </summary>
        public bool IsFMTRecordingArmed()
        {
            return m_enableFMT && m_enableRecordingCounter <= 0;
        }
        public bool IsVanillaSegmentRecordingEnabled()
        {
            return !m_enableFMT && m_recordSegmentLength > 0;
        }

        /// <summary>
        /// A segment is in progress while segment mode is on and traces remain in the current
        /// count.
        /// </summary>
        public bool RecordingSegmentActive()
        {
            return (m_recordSegmentLength > 0 && m_enableRecordingCounter > 0);
        }
        /// <summary>
        /// Starts a burst only when none is running, so triggers during a burst are ignored.
        /// Example: with a segment length of 5, the counter becomes 5 and the next record is due at
        /// once. With a length of 0, exactly one trace is allowed.
        /// </summary>
        public void SignalEventFMT()
        {
            if(m_enableRecordingCounter <= 0)
            {
                AdvanceNextRecordTime(0.0);
                m_enableRecordingCounter = m_recordSegmentLength > 0 ? m_recordSegmentLength : 1;
            } 
            // else nothing because valid commanding already set
        }

        /// <summary>
        /// Rewinds the record positions to 0 and cancels any playback seek. The forced fresh state
        /// makes the next CheckRecordAState write a state record, because the cleared store no
        /// longer holds one.
        /// </summary>
        public void ConfigNext_SessionWasCleared(bool syncImmediate)
        {
            Pending.RecordTracePosition = 0;
            Pending.RecordStatePosition = 0;

            Pending.PlayTracePosition = -1;
            Pending.PlayStatePosition = -1;

            Pending.ForceFreshStateRecord = true;

            if (syncImmediate)
            {
                SyncNextConfiguration();
            }
        }

        /// <summary>
        /// The session swap and the positions take effect at the next sync. The existing record
        /// counts become the next write positions, so recording appends instead of overwriting.
        /// </summary>
        public void ConfigNextSessionChange(SARPSession sarp, int existingStateRecords, int existingDataRecords, bool syncImmediate)
        {
            Pending.SarpSession = sarp;

            Pending.RecordTracePosition = existingDataRecords;
            Pending.RecordStatePosition = existingStateRecords;

            Pending.PlayTracePosition = -1;
            Pending.PlayStatePosition = -1;

            Pending.ForceFreshStateRecord = true;

            if (syncImmediate)
            {
                SyncNextConfiguration();
            }
        }
        /// <summary>
        /// An explicit state request takes precedence over an automatic one in
        /// SyncNextConfiguration.
        /// </summary>
        public void ConfigNextState(SaRpActionState state, bool syncImmediate)
        {
            Pending.ActionState = state;
            if (syncImmediate)
            {
                SyncNextConfiguration();
            }
        }
        /// <summary>
        /// Applied only when no explicit state is pending. Even when it enters Record, it leaves
        /// the recording counter at 0.
        /// </summary>
        public void AutoConfigNextState(SaRpActionState state, bool syncImmediate)
        {
            Pending.AutoActionState = state;
            if (syncImmediate)
            {
                SyncNextConfiguration();
            }
        }

        /// <summary>
        /// True when no explicit state request is waiting. Automatic requests are not considered.
        /// </summary>
        public bool NoPendingStateChanges()
        {
            return (Pending.ActionState == SaRpActionState.Unknown);
        }


        /// <summary>
        /// The bool is stored as 1 or 0, because -1 in PendingState means "leave unchanged".
        /// Negative arguments are therefore not applied at sync.
        /// </summary>
        public void ConfigNextRecordingParms(bool enableFMT, double interval, int segLength, double recDuration, int traceRecordLimit, bool syncImmediate)
        {
            Pending.EnableFMT = enableFMT ? 1 : 0;

            Pending.RecordingInterval = interval;
            Pending.RecordSegmentLength = segLength;

            Pending.RecordTimeDuration = recDuration;

            Pending.TraceRecordLimit = traceRecordLimit;

            if (syncImmediate)
            {
                SyncNextConfiguration();
            }
        }

        /// <summary>
        /// Takes effect only at the next SyncNextConfiguration, which seeks to it in preference to
        /// a pending state position.
        /// </summary>
        public void ConfigNextPlayTracePosition(int setPos)
        {
            Pending.PlayTracePosition = setPos;
        }
        public void ConfigNextPlayStatePosition(int setPos)
        {
            Pending.PlayStatePosition = setPos;
        }

        /// <summary>
        /// Makes the next CheckRecordAState write a state record even if the spec has not changed.
        /// </summary>
        public void ConfigNextUserTag()
        {
            Pending.ForceFreshStateRecord = true;
        }


        public int CurrentRecordTracePosition()
        {
            return m_currRecordTracePosition;
        }
        public int CurrentRecordStatePosition()
        {
            return m_currRecordStatePosition;
        }

        /// <summary>
        /// Forces CheckPlaybackAState to re-read the current state and drops any trace queued by an
        /// earlier seek.
        /// </summary>
        private void TransitionToOffReset()
        {
            m_trigNextStatePlayTracePos = -2;
            LastPlaybackStateID = -1;
            m_earlyPlaySARPTrace = null;
        }

        /// <summary>
        /// Applies the pending request in a fixed order: session swap, state change, limits and
        /// flags, recording counter and record positions, timers, explicit positions, then playback
        /// seek. Explicit positions come after the Off-to-Record step so they override it, and the
        /// counter is set after the FMT and segment values so it uses the new ones. Ends by
        /// clearing the pending request.
        /// </summary>
        public void SyncNextConfiguration()
        {
            bool sessionChange = false;
            bool actionChange = false;
            bool autoChange = false;

            SaRpActionState initialState = SaRpActionState.Unknown;
            SaRpActionState finalState = SaRpActionState.Unknown;

            // Compares references. The outgoing session is switched to Off, closed and disposed
            // before the pending one replaces it. The reusable trace buffer is dropped so it is
            // not carried into the new session.
            if (Pending.SarpSession != TheSARPSession)
            {
                sessionChange = true;
                if (TheSARPSession != null)
                {
                    // SetRecorderState is called only when the session is not already Off, and
                    // playback is reset only if that call reports success.
                    if (TheSARPSession.CurrentState != SaRpActionState.Off && TheSARPSession.SetRecorderState(SaRpActionState.Off))
                    {
                        TransitionToOffReset();
                    }
                    TheSARPSession.CloseUpShop();
                    TheSARPSession.Dispose();
                }
                TheSARPSession = Pending.SarpSession;
                m_recordReuseSARPTrace = null;
            }

            if (TheSARPSession != null)
            {
                initialState = TheSARPSession.CurrentState;
                // An automatic request is ignored whenever an explicit one is pending.
                if (Pending.ActionState != SaRpActionState.Unknown)
                {
                    if (TheSARPSession.SetRecorderState(Pending.ActionState))
                    {
                        actionChange = true;
                        if (Pending.ActionState == SaRpActionState.Off)
                        {
                            TransitionToOffReset();
                        }
                    }
                }
                else if (Pending.AutoActionState != SaRpActionState.Unknown)
                {
                    if (TheSARPSession.SetRecorderState(Pending.AutoActionState))
                    {
                        autoChange = true;
                        if (Pending.AutoActionState == SaRpActionState.Off)
                        {
                            TransitionToOffReset();
                        }
                    }
                }
                finalState = TheSARPSession.CurrentState;
            }

            // Each pending value of -1 keeps the current setting, while 0 or more replaces it.
            if (Pending.TraceRecordLimit >= 0)
            {
                m_maxNumTraceRecordLimit = Pending.TraceRecordLimit;
                if (TheSARPSession != null)
                {
                    TheSARPSession.UpdateMaxTraceLimit(m_maxNumTraceRecordLimit);
                }
            }


            if (Pending.RecordTimeDuration >= 0.0)
            {
                m_recordTimeDuration = Pending.RecordTimeDuration;
                // A new duration discards any time saved at a pause, so resuming afterwards
                // restarts the full duration.
                m_remainingRecordTimeTicks = 0;
            }
            if (Pending.EnableFMT >= 0)
            {
                m_enableFMT = (Pending.EnableFMT > 0);
            }
            if (Pending.RecordSegmentLength >= 0)
            {
                m_recordSegmentLength = Pending.RecordSegmentLength;
            }

            if (sessionChange || actionChange || autoChange)
            {
                if (TheSARPSession != null)
                {
                    // Only an explicit change into Record arms the counter: -1 in FMT mode (wait
                    // for a trigger), the segment length in segment mode, otherwise 1. In plain
                    // mode the counter stays at 1 until the next sync. A session swap or an
                    // automatic change sets it to 0.
                    if (actionChange && finalState == SaRpActionState.Record)
                    {
                        if (m_enableFMT)
                        {
                            m_enableRecordingCounter = -1;
                        }
                        else if (m_recordSegmentLength > 0)
                        {
                            m_enableRecordingCounter = m_recordSegmentLength;
                        }
                        else
                        {
                            m_enableRecordingCounter = 1;
                        }
                    }
                    else
                    {
                        m_enableRecordingCounter = 0;
                    }

                    // A fresh start from Off continues after the data in storage. Example: with
                    // 120 traces stored, the next trace position is 120 and the most recent ID is
                    // 119.
                    if (initialState == SaRpActionState.Off && finalState == SaRpActionState.Record)
                    {
                        m_currRecordTracePosition = TheSARPSession.RPTrace.TotalItemsInStorage;
                        m_mostRecentRPTraceID = m_currRecordTracePosition - 1;
                        m_currRecordStatePosition = TheSARPSession.RPState.TotalItemsInStorage;
                        m_mostRecentRPStateID = m_currRecordStatePosition - 1;
                    }
                }

                // Any state queued for writing is discarded, and the next record is made due at
                // once.
                m_recordNextSARPState = null;
                AdvanceNextRecordTime(0.0);

                m_currPlaybackSARPState = null;

                // The record timer is set only on a session swap or an explicit change, not on an
                // automatic one.
                if (sessionChange || actionChange)
                {
                    if (finalState == SaRpActionState.Record)
                    {
                        // Resuming from a pause with time left continues the old countdown.
                        // Otherwise, including when the pause had already run out, the full
                        // duration starts again.
                        if (initialState == SaRpActionState.RecordPaused && m_remainingRecordTimeTicks > 0)
                        {
                            AdvanceRecordEndTimeTicks(m_remainingRecordTimeTicks);
                            m_remainingRecordTimeTicks = 0;
                        }
                        else  // 0 if normal starting record set duration
                        {
                            AdvanceRecordEndTimeSecs(m_recordTimeDuration);
                        }
                    }
                    else if (finalState == SaRpActionState.RecordPaused)
                    {
                        // Saves the time left, which can be negative, so the timer can be restored
                        // on resume.
                        m_remainingRecordTimeTicks = RemainingRecordTimeTicks();
                    }

                }
            }


            // Applied after the timer block, so the next record time set above still stands until
            // the first RecordData advances it by the new interval.
            if (Pending.RecordingInterval >= 0.0)
            {
                m_recordingInterval = Pending.RecordingInterval;
            }

            // Explicit positions from ConfigNext_SessionWasCleared or ConfigNextSessionChange
            // override those taken from storage above.
            if (Pending.RecordTracePosition >= 0)
            {
                m_currRecordTracePosition = Pending.RecordTracePosition;
                m_mostRecentRPTraceID = m_currRecordTracePosition - 1;
            }
            if (Pending.RecordStatePosition >= 0)
            {
                m_currRecordStatePosition = Pending.RecordStatePosition;
                m_mostRecentRPStateID = m_currRecordStatePosition - 1;
            }


            // Dropping the last snapshot makes CheckRecordAState treat the next spec as changed.
            if (Pending.ForceFreshStateRecord)
            {
                m_sarpSigState = null;
            }

            // A trace seek takes precedence over a state seek. The fetched trace is held so that
            // the next GetPlayback returns it before reading on.
            if (Pending.PlayTracePosition >= 0 && TheSARPSession != null)
            {
                TheSARPSession.SetTracePosition(Pending.PlayTracePosition);
                m_earlyPlaySARPTrace = TheSARPSession.GetTrace();
            }
            else if (Pending.PlayStatePosition >= 0 && TheSARPSession != null)
            {
                // A state seek plays from that state's first trace, so the state and the trace
                // shown after a scrub match.
                TheSARPSession.SetStatePosition(Pending.PlayStatePosition);
                SARPStateData playState = TheSARPSession.GetState();
                TheSARPSession.SetTracePosition(playState.FirstTraceDataID);
                m_earlyPlaySARPTrace = TheSARPSession.GetTrace(); // covers scrubbing back into long play powerdowns
            }

            // A later sync with no new requests changes nothing, because Reset leaves SarpSession
            // equal to the current session.
            Pending.Reset();
        }
        #endregion //Configuration

        #region Recording

        /// <summary>
        /// Trace fetched by a seek, waiting to be returned by GetPlayback. While it is set, the
        /// playback ID queries report its IDs.
        /// </summary>
        private SARPTraceData m_earlyPlaySARPTrace = null;

        /// <summary>
        /// Next write positions in the trace and state stores, which also equal the number of
        /// records written so far.
        /// </summary>
        private int m_currRecordTracePosition = -1;
        private int m_currRecordStatePosition = -1;

        private SARPTraceData m_recordReuseSARPTrace = null;
        private SARPStateData m_recordReuseSARPState = null;
        /// <summary>
        /// State record queued by CheckRecordAState and written by the next RecordData, ahead of
        /// its trace.
        /// </summary>
        private SARPStateData m_recordNextSARPState = null;

        /// <summary>
        /// Values reported by GetRecentPostings. The state flag is 0 for no new state, 1 for a
        /// state recorded or reached, and 2 when playback also changed the spec.
        /// </summary>
        private int m_mostRecentRPTraceID = -1;
        private int m_mostRecentRPStateID = -1;
        private long m_mostRecentRPTimeStampTicks = 0;
        private int m_mostRecentRPStateFlag = 0;

        private PendingState Pending { get; set;  }

        /// <summary>
        /// Takes a snapshot of the spec and compares it with the last recorded one. A null last
        /// snapshot (first call, session change or user tag) counts as a difference. The queued
        /// record carries the current trace position, so its first trace is the one the next
        /// RecordData writes.
        /// </summary>
        public bool CheckRecordAState(GpsaSpec spec)
        {
            bool hasSampleDiffs = false;
            if (TheSARPSession != null && SaRpActionState.Record == TheSARPSession.CurrentState)
            {
                SARPChangeableSigState curSarpSigState = new SARPChangeableSigState();
                curSarpSigState.SetPerGpsaSpec(spec);

                if (m_sarpSigState == null)
                {
                    m_sarpSigState = curSarpSigState;
                    hasSampleDiffs = true;
                }
                else if (m_sarpSigState.AnyDiff(curSarpSigState))
                {
                    m_sarpSigState = curSarpSigState;
                    hasSampleDiffs = true;
                }

                if (hasSampleDiffs)
                {
                    // Captures both positions now, while the state position still names the slot
                    // that RecordData will fill.
                    m_recordNextSARPState = SARPStateData.CreateOrCopy(m_currRecordStatePosition, m_currRecordTracePosition, m_sarpSigState, m_recordReuseSARPState);
                }
            }
            return hasSampleDiffs;
        }

        /// <summary>
        /// Writes any queued state record first, then the trace. The trace is tagged with the
        /// newest state, which is the state position minus 1. Example: after the third state is
        /// written, the position is 3 and the trace refers to state 2. While the session is
        /// unhealthy, writes are skipped but the positions still advance.
        /// </summary>
        public SaRecorderFeedback RecordData(double[] recordData, SARPTraceStatus tstatus)
        {
            SaRecorderFeedback feedback = new SaRecorderFeedback();
            if (TheSARPSession != null)
            {
                if (m_recordNextSARPState != null)
                {
                    // When the session reports bad health, the store write is skipped, but the IDs
                    // and positions below still advance.
                    if (TheSARPSession.InGoodHealth)
                    {
                        TheSARPSession.RPState.Add(m_recordNextSARPState);
                    }

                    m_mostRecentRPStateID = m_recordNextSARPState.StateIdCount;

                    m_recordNextSARPState = null;
                    ++m_currRecordStatePosition;
                    m_mostRecentRPStateFlag = 1;
                }
                else
                {
                    m_mostRecentRPStateFlag = 0;
                }


                int usePositionState = m_currRecordStatePosition - 1;
                SARPTraceData trace = SARPTraceData.CreateOrCopy(m_currRecordTracePosition, usePositionState, recordData, tstatus, m_recordReuseSARPTrace);
                if (TheSARPSession.InGoodHealth)
                {
                    TheSARPSession.RPTrace.Add(trace);
                }

                m_mostRecentRPTraceID = trace.TraceIdCount;

                // posting state change will be covered by the RecordPlaybackPanel via SARPTraceData.CorrespondingStateID
                if(m_mostRecentRPStateID != usePositionState)
                {
                    m_mostRecentRPStateID = usePositionState;
                }
                m_mostRecentRPTimeStampTicks = trace.TimeStamp;

                m_currRecordTracePosition++;

                // The counter counts down in segment mode and in FMT mode. In plain single-shot
                // mode it stays at 1 until the next sync.
                if (m_recordSegmentLength > 0 || m_enableFMT)
                {
                    --m_enableRecordingCounter;
                }

                // With an interval, the next record is scheduled that many seconds ahead, and the
                // caller is told to reset its trace counters.
                if (m_recordingInterval > 0.0)
                {
                    AdvanceNextRecordTime(m_recordingInterval);
                    feedback.ResetTraceCounters = true;
                }

                // Segment completion is reported on the call that brings the counter to 0. An
                // armed FMT counter starting at -1 never reaches 0 here, because NeedARecordingNow
                // blocks recording.
                if(m_recordSegmentLength > 0 && m_enableRecordingCounter == 0)
                {
                    feedback.SegmentComplete = true;
                }
                // Lets the caller stop on a failed session even though this call still advanced
                // its counters.
                feedback.FatalError = !TheSARPSession.InGoodHealth;
            }

            return feedback;
        }

        /// <summary>
        /// IDs are converted to counts by adding 1, so -1 (nothing yet) reports 0. The remaining
        /// time is 0 when no duration is set.
        /// </summary>
        public void GetRecentPostings(out int postRecentTraceCount, out int postTotalTracesNow,
                                out int postRecentStateCount, out int postTotalStatesNow,
                                out long postTickTime, out int postStateFlag, out long recRemainingTicks, out int recSegmentCounter)
        {
            postRecentTraceCount = m_mostRecentRPTraceID + 1;
            postTotalTracesNow = m_currRecordTracePosition;
            postTickTime = m_mostRecentRPTimeStampTicks;
            postRecentStateCount = m_mostRecentRPStateID + 1;
            postTotalStatesNow = m_currRecordStatePosition;
            postStateFlag = m_mostRecentRPStateFlag;

            if (m_recordTimeDuration > 0)
            {
                recRemainingTicks = RemainingRecordTimeTicks();
            }
            else
            {
                recRemainingTicks = 0;
            }
            // Progress within the segment is the length minus the traces left. Example: length 10
            // with 4 left reports 6. An armed FMT counter of -1 reports 0.
            recSegmentCounter = m_enableRecordingCounter >= 0 ? m_recordSegmentLength - m_enableRecordingCounter : 0;
            // In FMT mode, a counter equal to the segment length reports 1 instead of 0. This
            // includes a length of 0 with a counter of 0.
            if (m_enableFMT && m_recordSegmentLength == m_enableRecordingCounter)
            {
                recSegmentCounter = 1;
            }
        }



        #endregion //Recording 

        #region Playback

        /// <summary>
        /// Last recorded signal state. Null forces CheckRecordAState to queue a state record on its
        /// next call.
        /// </summary>
        private SARPChangeableSigState m_sarpSigState = null;
        /// <summary>
        /// Traces still allowed in the current recording run: positive to record, 0 when blocked,
        /// -1 while FMT waits for a trigger.
        /// </summary>
        private int m_enableRecordingCounter = 0;
        /// <summary>
        /// State last applied during playback. A new empty instance is created on the first check,
        /// so the first stored state is compared against it.
        /// </summary>
        private SARPChangeableSigState m_currPlaybackSARPState = null;

        /// <summary>
        /// Order of precedence: a trace queued by a seek, then a pending trace position, then the
        /// last trace played.
        /// </summary>
        public int LastPlayOrPositionPendingTraceID()
        {
            int lastPlayTID = LastPlaybackTraceID;
            if (m_earlyPlaySARPTrace != null)
            {
                lastPlayTID =  m_earlyPlaySARPTrace.TraceIdCount;
            }
            else if (Pending.PlayTracePosition >= 0)
            {
                lastPlayTID = Pending.PlayTracePosition;
            }
            return lastPlayTID;
        }        
        private int LastPlaybackTraceID { get; set; }
        /// <summary>
        /// Same precedence as for traces: the queued trace's state, then a pending state position,
        /// then the last state applied.
        /// </summary>
        public int LastPlayOrPositionPendingStateID()
        {
            int lastStateID = LastPlaybackStateID;
            if (m_earlyPlaySARPTrace != null)
            {
                lastStateID = m_earlyPlaySARPTrace.CorrespondingStateID;
            }
            else if (Pending.PlayStatePosition >= 0)
            {
                lastStateID = Pending.PlayStatePosition;
            }
            return lastStateID;
        }
        private int LastPlaybackStateID { get; set; }

        /// <summary>
        /// Returns the queued seek trace first, otherwise the session's next trace. On false,
        /// playData and tstatus are left unchanged. Only the first min(playData.Length, trace
        /// length) points are copied, and the rest of playData keeps its old values.
        /// </summary>
        public bool GetPlayback(double[] playData, ref SARPTraceStatus tstatus)
        {
            bool gotData = false;
            if (TheSARPSession != null)
            {
                SARPTraceData trace = null;
                if (m_earlyPlaySARPTrace != null)
                {
                    trace = m_earlyPlaySARPTrace;
                    m_earlyPlaySARPTrace = null;
                }
                else if (TheSARPSession.InGoodHealth)
                {
                    trace = TheSARPSession.GetTrace();
                }

                // Health is checked again, so a queued trace is dropped rather than returned when
                // the session has failed.
                if (trace != null && TheSARPSession.InGoodHealth)
                {
                    gotData = true;

                    LastPlaybackTraceID = trace.TraceIdCount;
                    m_mostRecentRPTraceID = LastPlaybackTraceID;
                    m_mostRecentRPTimeStampTicks = trace.TimeStamp;
                    tstatus = trace.TraceStatus;

                    int upper = System.Math.Min(playData.Length, trace.TheTrace.Length);
                    for (int n = 0; n < upper; n++)
                    {
                        playData[n] = trace.TheTrace[n];
                    }
                }
            }
            return gotData;
        }
        /// <summary>
        /// Applies stored states in step with playback. A trigger of -2 or below means the current
        /// state is read and applied at once. Otherwise the next state, already fetched, is applied
        /// when the play trace position reaches its first trace. Returns true only when the spec
        /// was actually changed.
        /// </summary>
        public bool CheckPlaybackAState(GpsaSpec currentSpec)
        {
            bool stateDiff = false;
            bool changePending = false;

            if (DoingPlayback())
            {
                if (m_currPlaybackSARPState == null)
                {
                    m_currPlaybackSARPState = new SARPChangeableSigState();
                }
                // A seek trace belonging to a different state moves the session to that state and
                // forces an immediate re-read.
                if (m_earlyPlaySARPTrace != null)
                {
                    int latestStateTrigger = m_earlyPlaySARPTrace.CorrespondingStateID;
                    if (LastPlaybackStateID != latestStateTrigger)
                    {
                        TheSARPSession.SetStatePosition(latestStateTrigger);
                        m_trigNextStatePlayTracePos = -2;
                    }
                }

                // The spec is written only when the stored state differs from the one last
                // applied. The state ID is updated either way.
                if (m_trigNextStatePlayTracePos <= -2)
                {
                    SARPStateData currState = TheSARPSession.GetState();
                    if (currState.SigState.AnyDiff(m_currPlaybackSARPState))
                    {
                        currState.SigState.DriveIntoGpsaSpec(currentSpec);
                        m_currPlaybackSARPState = currState.SigState;
                        stateDiff = true;
                    }
                    LastPlaybackStateID = currState.StateIdCount;
                    changePending = true;
                }
                else if (m_earlyPlaySARPTrace == null && (TheSARPSession.CurrPlayTracePosition == m_trigNextStatePlayTracePos)
                    && (LastPlaybackStateID != m_playNextSARPState.StateIdCount))
                {
                    // Reached only when no seek is queued, the play position equals the trigger,
                    // and that state has not been applied yet.
                    if (m_playNextSARPState.SigState.AnyDiff(m_currPlaybackSARPState))
                    {
                        m_playNextSARPState.SigState.DriveIntoGpsaSpec(currentSpec);
                        m_currPlaybackSARPState = m_playNextSARPState.SigState;
                        stateDiff = true;
                    }
                    LastPlaybackStateID = m_playNextSARPState.StateIdCount;
                    changePending = true;
                }
                // After a state is reached, the state then returned by GetState is kept as the
                // next one, and its first trace becomes the new trigger position.
                if (changePending)
                {
                    m_mostRecentRPStateID = LastPlaybackStateID;

                    m_playNextSARPState = TheSARPSession.GetState();
                    m_trigNextStatePlayTracePos = m_playNextSARPState.FirstTraceDataID;

                    // 2 marks that the spec was changed, and 1 that a state was reached without a
                    // difference.
                    m_mostRecentRPStateFlag = stateDiff ? 2 : 1;
                }
                else
                {
                    m_mostRecentRPStateFlag = 0;
                }
            }
            return stateDiff;
        }

        #endregion //Playback

        #region Data

        private SARPStateData m_playNextSARPState = null;
        /// <summary>
        /// -2 (or below) means no trigger is pending, so CheckPlaybackAState reads the current
        /// state directly.
        /// </summary>
        private int m_trigNextStatePlayTracePos = -2;

        #endregion // Data

        /// <summary>
        /// Staged configuration. Unknown, -1, -1.0 and false mean "leave unchanged". SarpSession is
        /// not cleared by Reset, so it keeps naming the session that the next sync should hold.
        /// </summary>
        private class PendingState
        {
            public SARPSession      SarpSession;
            public SaRpActionState  ActionState; 
            public SaRpActionState  AutoActionState; 
            public int              EnableFMT;
            public double           RecordingInterval;
            public int              RecordSegmentLength;
            public double           RecordTimeDuration;
            public bool             ForceFreshStateRecord;
            public int              RecordTracePosition;
            public int              RecordStatePosition;
            public int              PlayTracePosition;
            public int              PlayStatePosition;
            public int              TraceRecordLimit;
            public void Reset()
            {
                ActionState = SaRpActionState.Unknown;
                AutoActionState = SaRpActionState.Unknown;
                EnableFMT = -1;
                RecordingInterval = -1.0;   
                RecordSegmentLength = -1;
                RecordTimeDuration = -1.0;           
                ForceFreshStateRecord = false;
                RecordTracePosition = -1;
                RecordStatePosition = -1;
                PlayTracePosition = -1;
                PlayStatePosition = -1;
                TraceRecordLimit = -1;
            }
        }
    }

    /// <summary>
    /// Result of one RecordData call: whether trace counters should be reset after an interval
    /// reschedule, whether a segment just finished, and whether the session is unhealthy.
    /// </summary>
    public class SaRecorderFeedback
        {
            public bool ResetTraceCounters { get; set; }
            public bool SegmentComplete { get; set; }

            public bool FatalError { get; set; }

            public SaRecorderFeedback()
            {
                ResetTraceCounters = false;
                SegmentComplete = false;
                FatalError = false;
            }
        }
}
