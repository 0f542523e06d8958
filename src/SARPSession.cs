using System;
using System.IO;
using System.Xml.Serialization;

using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// The SARPSession is the control for trace recording and playback in
    /// the GPSA application.
    /// 
    /// Inside the SESSION are two individual RecordPlayback objects (see Utility
    /// class RecordPlayback), and the match with SESSION is:
    /// RPState \approx SARPSession.State
    /// RPTrace \approx SARPSession.Trace
    /// 
    /// During playback each Get advances the play position; at the end of the
    /// recording the position is set back to the start.
    /// </summary>
    public class SARPSession : IDisposable
    {
        /// <summary>
        /// Trace and state recorders are driven together; each has its own play position, kept in
        /// CurrPlayTracePosition and CurrPlayStatePosition.
        /// </summary>
        public RecordPlayback<SARPTraceData> RPTrace;

        public RecordPlayback<SARPStateData> RPState;

        #region Properties set by the constructor
        public int NumTracePoints { get; private set; }
        #endregion

        #region Current trace playback
        public int CurrPlayTracePosition { get; private set; }
        #endregion

        #region Current state playback
        public int CurrPlayStatePosition { get; private set; }
        #endregion

        public SaRpActionState CurrentState {get; private set; }

        public bool InGoodHealth { get; private set; }

        /// <summary>
        /// The constructor, specifying the state and trace RecordPlayback objects.
        /// </summary>
        /// <param name="stateRP">State RecordPlayback</param>
        /// <param name="traceRP">Trace RecordPlayback</param>
        /// <param name="numP">Number of points (fft_size) i.e., from GPSA measure cycle.</param>
        public SARPSession(RecordPlayback<SARPStateData> stateRP, RecordPlayback<SARPTraceData> traceRP, int numP)
        {
            // set up the reference pointers to state and trace
            this.RPState = stateRP;
            this.RPTrace = traceRP;

            // The point count is passed to SARPStateData before any state data is read or recorded
            // through this session.
            NumTracePoints = numP;          // Number of trace points
            SARPStateData.FixTracePoints(NumTracePoints);

            CurrPlayTracePosition = 0;      // This is where we are reading next trace (Over All)
            CurrPlayStatePosition = 0;      // This is where we are reading next state  (Over All)

            this.CurrentState = SaRpActionState.Off;

            // Manage state
            this.InGoodHealth = true;

            // Manage errors when inside the SESSION
            RPState.FatalErrorEvent += new EventHandler(FatalProblemInsideRP);
            RPTrace.FatalErrorEvent += new EventHandler(FatalProblemInsideRP);
        }

        public void CloseUpShop()
        {
        }

        public void Dispose()
        {
            // Removing a newly built delegate works because delegate removal matches on target and
            // method, not on the delegate instance.
            RPState.FatalErrorEvent -= new EventHandler(FatalProblemInsideRP);
            RPTrace.FatalErrorEvent -= new EventHandler(FatalProblemInsideRP);
        }

        #region Event Management Methods

        private void FatalProblemInsideRP(object sender, EventArgs e)
        {
            InGoodHealth = false;
            // Counts fatal errors over the life of the session, whichever recorder raised them.
            fatalErrorCount++;
        }

        int fatalErrorCount = 0;

        #endregion Event Management Methods

        #region Diagnostic Variables for "sessions"

        /// <summary>
        /// While freezing is on, GetTrace and GetState return the last item again without
        /// advancing, once at least one item has been read.
        /// </summary>
        bool m_diagFreezeAction = false;
        SARPTraceData m_diagLastTraceSARP = null;
        SARPStateData m_diagLastStateSARP = null;
        int stateIdMismatchCount = 0;
        int playPositionMismatchCount = 0;

        public void DiagFreezePlayback(bool freezePlaybackAction)
        {
            m_diagFreezeAction = freezePlaybackAction;
        }
        #endregion

        #region File I/O methods
        private void RecordingOff()
        {
            // Each recorder is switched only when its mode differs from the one wanted, so calling
            // these helpers twice has no extra effect.
            if (RP_Mode.Record == RPTrace.Mode)
                this.RPTrace.Record(false);
            if (RP_Mode.Record == RPState.Mode)
                this.RPState.Record(false);
        }

        private void RecordingOn()
        {
            if (RP_Mode.Record != RPTrace.Mode)
                this.RPTrace.Record(true);
            if (RP_Mode.Record != RPState.Mode)
                this.RPState.Record(true);
        }

        private void PlaybackOff()
        {
            if (RP_Mode.Playback == RPTrace.Mode)
                this.RPTrace.Playback(false);
            if (RP_Mode.Playback == RPState.Mode)
                this.RPState.Playback(false);
        }

        private void PlaybackOn()
        {
            if (RP_Mode.Playback != RPTrace.Mode)
                this.RPTrace.Playback(true);
            if (RP_Mode.Playback != RPState.Mode)
                this.RPState.Playback(true);
        }
        #endregion File I/O methods

        #region High Level Methods

        public void ClearAllSessionRecords()
        {
            // Positions go back to 0 along with the stored records, so the next Get reads from the
            // start.
            RPTrace.Clear();
            this.CurrPlayTracePosition = 0;
            RPState.Clear();
            this.CurrPlayStatePosition = 0;
        }
        #endregion

        #region Position Management methods

        /// <summary>
        /// Used for rewinding within trace recording.
        /// </summary>
        /// <param name="setPos">Trace recording position you want to set to</param>
        public void SetTracePosition(int setPos)
        {
            // Playback is stopped while the position moves and is resumed only if it was on
            // before.
            bool restorePlayback = (RP_Mode.Playback == RPTrace.Mode);
            if (restorePlayback)
                this.RPTrace.Playback(false);

            // AdvanceToPosition takes the position by ref, so setPos may be changed by the
            // recorder before it is stored.
            this.RPTrace.AdvanceToPosition(ref setPos);

            // After a fatal error the stored position is left as it was and playback stays off.
            if (this.InGoodHealth)
            {
                this.CurrPlayTracePosition = setPos;
                if (restorePlayback)
                    this.RPTrace.Playback(true);
            }
        }

        /// <summary>
        /// Same steps as SetTracePosition, applied to the state recorder.
        /// </summary>
        public void SetStatePosition(int setPos)
        {
            bool restorePlayback = (RP_Mode.Playback == RPState.Mode);

            if (restorePlayback)
                this.RPState.Playback(false);

            this.RPState.AdvanceToPosition(ref setPos);
            if (this.InGoodHealth)
            {
                this.CurrPlayStatePosition = setPos;

                if (restorePlayback)
                    this.RPState.Playback(true);
            }

        }

        #endregion Position management methods

        #region Core Trace and State Data Retrieval Methods

        /// <summary>
        /// Design of this algorithm is that during playback, each "Get" is advanced.
        /// This advance goes to call SetTracePosition when at the end of the recording.
        /// </summary>
        /// <returns></returns>
        public SARPTraceData GetTrace()
        {
            // Diagnostic do not move the trace position
            if (this.m_diagFreezeAction && m_diagLastTraceSARP != null)
                return m_diagLastTraceSARP;

            // Diagnostic playPositionMismatchCount: internally should have CurrPlayTracePosition
            if (RPTrace.PlayPosition != CurrPlayTracePosition)
                playPositionMismatchCount++;

            // Trace idCount should be CurrPlayTracePosition
            SARPTraceData aTraceSARP = RPTrace.Get();
            // The ID of the trace read is expected to equal the play position; a mismatch only
            // bumps a counter and the trace is still returned.
            if (aTraceSARP.TraceIdCount != this.CurrPlayTracePosition)
                playPositionMismatchCount++;

            // Move to record calling SetTracePosition if this last record
            CurrPlayTracePosition++;
            if (RPTrace.IsEndPosition())
            {
                SetTracePosition(0);
            }

            m_diagLastTraceSARP = aTraceSARP;
            return aTraceSARP;
        }

        /// <summary>
        /// Design of this algorithm is that during playback, each "Get" is advanced.
        /// This advance goes to call SetStatePosition when at the end of the recording.
        /// </summary>
        /// <returns></returns>
        public SARPStateData GetState()
        {
            // Diagnostic do not move the state position
            if (this.m_diagFreezeAction && m_diagLastStateSARP != null)
                return m_diagLastStateSARP;

            // Diagnostic playPositionMismatchCount: internally should have CurrPlayStatePosition
            if (RPState.PlayPosition!= CurrPlayStatePosition)
                playPositionMismatchCount++;

            // Read the next single item from recordPlayback.
            SARPStateData aStateSARP = RPState.Get();


            // Diagnostic  - it should be CurrPlayStatePosition
            if (aStateSARP.StateIdCount != CurrPlayStatePosition)
                stateIdMismatchCount++;

            // Move to record calling SetStatePosition if this last record
            CurrPlayStatePosition++;
            // Loops to the start the same way as GetTrace.
            if (RPState.IsEndPosition())
            {
                SetStatePosition(0);
            }

            m_diagLastStateSARP = aStateSARP;
            return aStateSARP;
        }
        #endregion

        #region Bigger Than Recorder Workaround Methods
        /// <summary>
        /// Only ever raises the storage limit of either recorder, never lowers it; both get the
        /// same limit.
        /// </summary>
        public void UpdateMaxTraceLimit(int maxTraceLimit)
        {
            if (RPTrace.MaxItemsInStorage < maxTraceLimit)
                RPTrace.MaxItemsInStorage = maxTraceLimit;

            if (RPState.MaxItemsInStorage < maxTraceLimit)
                RPState.MaxItemsInStorage = maxTraceLimit;
        }
        #endregion Bigger Than Recorder (BTR) Workaround Methods


        #region Core Recording Control Methods
        public bool SetRecorderState(SaRpActionState newState)
        {
            // Asking for the state already in effect does nothing and returns false.
            bool stateReallyChanged= (newState != this.CurrentState);
            if (stateReallyChanged)
            {
                switch(newState)
                {
                    // Record and RecordPaused switch the recorders the same way; the pause differs
                    // only through CurrentState.
                    case SaRpActionState.Record:
                    case SaRpActionState.RecordPaused:
                        PlaybackOff();
                        RecordingOn();
                        break;

                    // Recording must be off before both positions are reset to 0 and playback
                    // starts, so playback begins at the first record.
                    case SaRpActionState.Playback:
                        RecordingOff();
                        SetTracePosition(0);
                        SetStatePosition(0);
                        PlaybackOn();
                        break;

                    // Unknown switches nothing yet is still stored as the current state.
                    case SaRpActionState.Unknown:
                        //  Do nothing!
                        break;

                    // Off and any other state stop both playback and recording.
                    default:
                        PlaybackOff();
                        RecordingOff();
                        break;

                }
                this.CurrentState = newState;
            }
            return stateReallyChanged;
        }

        #endregion Core Recording Control Methods
    }
}
