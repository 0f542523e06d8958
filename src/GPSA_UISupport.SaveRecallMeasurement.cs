using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using static Agilent.CYVOTOR.Explorer.Applications.Common.GPSA_CorrectionFactors;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Interfaces;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// Facility for capturing SA state information and screen captures then encapsulate them as
    /// part of the samples.
    /// </summary>
    public partial class GPSA_UISupport : ExplorerUISupport, IApplication
    {
        #region recorder related UIActions

        public GroupCommandUIAction IoRecordTimeIntervalChangeOp { get; private set; }

        public GroupQueryUIAction IoRecordTimeIntervalQueryOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that manages the input of the name of the file that 
        /// is the source of the recording
        /// </summary>
        public GroupCommandUIAction RecorderEnableSessionOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to close the current session file, writing 
        /// the footer information marking the file with completion information
        /// </summary>
        public GroupCommandUIAction RecorderCloseSessionOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to create a new AutoSessionNN session; refused while a session is enabled or open.
        /// </summary>
        public GroupCommandUIAction RecorderNewSessionOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to change the device that will the source of the 
        /// recording
        /// </summary>
        public GroupCommandUIAction RecorderSessionDeviceChangeOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to pause or resume a recording session
        /// </summary>
        public GroupCommandUIAction RecorderPauseResumeOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to play a recording
        /// </summary>
        public GroupCommandUIAction RecorderPlayOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to stop a recording session
        /// </summary>
        public GroupCommandUIAction RecorderStopOp { get; private set; }

        /// <summary>
        /// Gets or sets the SAGraphControl.TracePositionChangedPermit property updates
        /// </summary>
        public GroupCommandUIAction RecorderTracePositionOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to gather recorded data and write it to disk
        /// </summary>
        public GroupCommandUIAction RecorderRecordOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to record user tag into session file
        /// </summary>
        public GroupCommandUIAction RecorderUserTagOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF query operation that is used to query the recorder on the number of traces in the 
        /// current recording and play information
        /// </summary>
        public GroupQueryUIAction RecorderTracePositionQuery { get; private set; }

        /// <summary>
        /// Gets or sets the Operation used to set the time into the queue 
        /// </summary>
        public GroupCommandUIAction RecorderStatePositionOp { get; private set; }

        /// <summary>
        /// Gets or sets the Query Operation used to set the state from a time within the queue 
        /// </summary>
        public GroupQueryUIAction RecorderStatePositionQuery { get; private set; }
        #endregion
        #region playback UIActions

        public GroupCommandUIAction PlaybackTimeIntervalChangeOp { get; private set; }

        public GroupCommandUIAction IoPlaybackTimeIntervalChangeOp { get; private set; }

        public GroupQueryUIAction IoPlaybackTimeIntervalQueryOp { get; private set; }

        public GroupCommandUIAction PlaybackTimeIntervalOnOp { get; private set; }
        //Freeze&Unfreeze
        public GroupCommandUIAction RecordingGenParmsOp { get; private set; }

        /// <summary>
        /// Gets or sets the CDF action operation that is used to finish writing the recording and then clears the stored data
        /// </summary>
        public GroupCommandUIAction RecorderClearDataOp { get; private set; }
        #endregion

        #region RecordUI Support Methods

        /// <summary>
        /// All names share the "SA" base in the given directory; for example, with directory C:\s,
        /// trace 2 is written as C:\s\SATrace2. DataName is returned but no file is written under
        /// it.
        /// </summary>
        private void GetTraceAndDataFilenames(string directory, out string StateName, out string DataName, out string TraceName,
                                               out string CableName, out string AntennaName)
        {
            string namingBase = "SA";
            string NamingDirectoryBase = directory + "\\";
            StateName = NamingDirectoryBase + namingBase;
            DataName = NamingDirectoryBase + namingBase + "Data";
            TraceName = NamingDirectoryBase + namingBase + "Trace";
            CableName = NamingDirectoryBase + namingBase + "Cable";
            AntennaName = NamingDirectoryBase + namingBase + "Antenna";
        }

        /// <summary>
        /// Creates a reader that refuses DTDs and external entities in state files
        /// </summary>
        private static XmlReader CreateSafeReader(Stream stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return XmlReader.Create(stream, settings);
        }

        #endregion

        #region Save and recallstate

        /// <summary>
        /// Allocate copy of settings and fill out ancillary information that is reflective of the current state of
        /// the spectrum analyzer.
        /// </summary>
        /// <returns>Returns a list of the file names written, containing most of the state of the SA at the time, sufficient to allow a save
        /// of the SA state and UI settings</returns>
        /// <param name="directory"></param>
        /// <param name="saveTraceData"></param>
        /// <param name="session"></param>
        public List<string> SaveState(string directory, bool saveTraceData, SessionId session)
        {
            List<string> myReturnList = new List<string>();
            string StateName, DataName, TraceName, CableName, AntennaName;
            GetTraceAndDataFilenames(directory, out StateName, out DataName, out TraceName, out CableName, out AntennaName);

            myReturnList.Add(StateName);
            // The state stream stays open until the end of the method and is not protected by a
            // using block, so an exception in a later write leaves it open.
            FileStream streamName = new FileStream(StateName, FileMode.Create);
            XmlSerializer CollectionSerializer = new XmlSerializer(typeof(GPSA_SaveStateSnapshot));
            var saveState = (GPSA_SaveStateSnapshot)(SaveStateGroup.GetData());
            // DisplayState is cleared so that display layout is not written into the state file.
            saveState.DisplayState = null;
            // RevisionID is written as 3 into every state file this method saves.
            saveState.RevisionID = Constants.CURRENT_GPSA_ISTATE_REVISION;
            CollectionSerializer.Serialize(streamName, saveState);

            //save the traces and data if requested
            if (saveTraceData)
            {
                // Only the first NumActiveTraces entries are considered, and blank traces are
                // skipped, so trace file numbering can have gaps; RecallState probes each index
                // separately.
                for (int i = 0; i < saveState.TraceControl.NumActiveTraces; i++)
                {
                    var ts = (saveState.TraceControl.TheTraceStates)[i];
                    if (ts != TraceState.Blank)
                    {
                        string DataFileName = TraceName + i.ToString();
                        myReturnList.Add(DataFileName);
                        FileStream streamData_i = new FileStream(DataFileName, FileMode.Create);
                        XmlSerializer CollectionSerializer_i = new XmlSerializer(typeof(double[]));
                        // Each trace file holds the raw amplitude array for index i and carries no
                        // frequency axis; RecallState rebuilds the axis from the recalled spec.
                        CollectionSerializer_i.Serialize(streamData_i, m_controller.CurrentTraceData(i));
                        streamData_i.Flush();
                        streamData_i.Close();
                        streamData_i = null;
                    }
                }
            }


            // Cable and antenna tables are always written, whether or not trace data is requested.
            myReturnList.Add(CableName);
            FileStream streamCABLE = new FileStream(CableName, FileMode.Create);
            XmlSerializer CollectionSerializerCABLE = new XmlSerializer(typeof(Corrections));
            CollectionSerializerCABLE.Serialize(streamCABLE, CableCorrection);
            streamCABLE.Flush();
            streamCABLE.Close();


            myReturnList.Add(AntennaName);
            FileStream streamANTENNA = new FileStream(AntennaName, FileMode.Create);
            XmlSerializer CollectionSerializerANTENNA = new XmlSerializer(typeof(Corrections));
            CollectionSerializerANTENNA.Serialize(streamANTENNA, AntennaCorrection);
            streamANTENNA.Flush();
            streamANTENNA.Close();

            streamName.Flush();
            streamName.Close();
            return myReturnList;
        }


        /// <summary>
        /// Applies properties stored in supplied snapshot to the spectrum analyzer and view that
        /// display the spectrum analyzer trace data.
        /// </summary>
        /// <param name="directory"></param>
        /// <returns>Returns a list of file names that represent the state that needs to be saved</returns>
        /// <param name="session"></param>
        public List<string> RecallState(string directory, SessionId session)
        {
            List<string> myReturnList = new List<string>();
            string StateName, DataName, TraceName, CableName, AntennaName;
            GetTraceAndDataFilenames(directory, out StateName, out DataName, out TraceName, out CableName, out AntennaName);
            //Select the state that should be in play.
            myReturnList.Add(StateName);
            myReturnList.Add(DataName);
            myReturnList.Add(TraceName);
            myReturnList.Add(CableName);
            myReturnList.Add(AntennaName);
            if (File.Exists(StateName) == false)
            {
                return myReturnList;
            }

            var traceList = new List<int>();
            using (FileStream streamName = new FileStream(StateName, FileMode.Open))
            {
                // The snapshot is deserialized through CreateSafeReader, so a state file carrying
                // a DTD fails to load instead of expanding entities or fetching external
                // resources.
                var state = (GPSA_SaveStateSnapshot)(new XmlSerializer(typeof(GPSA_SaveStateSnapshot)).Deserialize(CreateSafeReader(streamName)));
                // The recall snapshot pairs the live super settings with the saved state;
                // PerformDefaultRecallMapping decides which saved values replace the live ones
                // before the recall operation runs.
                m_RecallSnap = new GPSA_RecallSnapshot((GpsaSuperSnapshot)SuperSettingsGroup.GetData(), state);
                m_RecallSnap.PerformDefaultRecallMapping();

                //Make sure that any device action is freed up before the operation lock is engaged by the recall snapshot
                int idx = 0;
                // Only trace indices 0 to 3 are probed, so a trace file written for index 4 or
                // higher by SaveState is never recalled.
                for (int i = 0; i < Constants.NumTraces; i++)
                {
                    string traceFileName = TraceName + i.ToString();
                    if (File.Exists(traceFileName))
                    {
                        traceList.Add(i);
                        myReturnList.Add(traceFileName);
                    }
                }
                // The measurement is paused and any device action aborted only when trace files
                // are present, so that recalled traces are not overwritten by a sweep still in
                // flight.
                if (traceList.Count > 0)
                {
                    // Both the live and the saved flow control are marked paused, so the recall
                    // operation cannot unpause the measurement again.
                    m_RecallSnap.Super.Settings.FlowControl.MeasurementPaused = m_RecallSnap.SavedSettings.FlowControl.MeasurementPaused = true;
                    SetGroup.FlowControl.SetData(m_RecallSnap.Super.Settings.FlowControl);
                    AbortDeviceAction(m_RecallSnap.Super.Settings, session);
                    // The wait is bounded to 999 passes of roughly 1 ms each plus message pumping,
                    // about one second, after which recall proceeds even if the controller is
                    // still busy.
                    while (ControllerIsBusy && (++idx < 1000))
                    {
                        // DoEvents keeps the Windows Forms message loop running so that work
                        // needing the UI thread can finish while the controller drains.
                        Application.DoEvents();
                        Thread.Sleep(1);
                    }
                }
                //aborting has timed out, mark the loop count as exhausted
                if (idx == 1000)
                {  
                    // After this, idx 1001 marks that the wait ran out; idx is not read later in
                    // this method.
                    idx = 1000 + 1;
                }
                //now we can do all of the things we need to do without stomping on the controller state
                if (File.Exists(CableName))
                {
                    // Correction tables are loaded before RecallOperation.Execute so the recalled
                    // state is coupled with the recalled cable and antenna tables; a null session
                    // is passed so the tables-changed operation is not run here.
                    FileStream streamCableName = new FileStream(CableName, FileMode.Open);
                    XmlSerializer CableSerializerName = new XmlSerializer(typeof(Corrections));
                    Corrections Cable = (Corrections)(CableSerializerName.Deserialize(CreateSafeReader(streamCableName)));
                    streamCableName.Close();
                    UpdateLocalCorrectionData(Cable, CorrFileType.CABLES, null);
                }

                if (File.Exists(AntennaName))
                {
                    FileStream streamAntennaName = new FileStream(AntennaName, FileMode.Open);
                    XmlSerializer AntennaSerializerName = new XmlSerializer(typeof(Corrections));
                    Corrections Antenna = (Corrections)(AntennaSerializerName.Deserialize(CreateSafeReader(streamAntennaName)));
                    streamAntennaName.Close();
                    UpdateLocalCorrectionData(Antenna, CorrFileType.ANTENNA, null);
                }

                //set RecallState variables to prevent delta readjustment of amplitude corrections
                //Usually, r4 pan/zoom messaging will force amplit corrs to be reinterpreted because
                //r4 may pan/zoom the data of the last N readings. Recall state, however, remaps the currently
                //held data rather than the data of the last N readings.
                PublishedResults.InhibitPanZoomDistortion = true;
                // InhibitPanZoomDistortion must be set before this call so that recall remaps the
                // held data without reinterpreting the amplitude corrections.
                RecallOperation.Execute(session, RecallStateGroup, m_RecallSnap);
                // The recorder and the current spec are resynchronized to the recalled
                // configuration before the trace frequency range is read from CurrentSpec.
                SaRecorder.SyncNextConfiguration();
                CurrentSpec.SnapshotUpdate(SetGroup);

                //get the current spec position of the marker settings object
                MarkerSupport.UpdateSettingsSnapshot();

                //we need to now re-submit the traces that we discovered in the directory we had been given
                //But we need to know the start and stop frequency at this point as well
                double myStart = CurrentSpec.Snapshot.StartFrequency;
                double myStop = CurrentSpec.Snapshot.StopFrequency;
                // In zero span the x axis is time, so recalled traces span 0 to the sweep time
                // instead of a start and stop frequency.
                if (DerivedCoupling.IsZerospanMode)
                {
                    myStart = 0.0;
                    myStop = CurrentSpec.Snapshot.ZspanSweepTime;
                }
                //after all this, submit the traces
                for (int i = 0; i < traceList.Count; i++)
                {
                    string traceFileName = TraceName + traceList[i].ToString();
                    if (File.Exists(traceFileName))
                    {

                        using (FileStream streamTrace = new FileStream(traceFileName, FileMode.Open))
                        {
                            XmlSerializer CollectionTraceSerializer = new XmlSerializer(typeof(double[]));
                            var ampd = (double[])CollectionTraceSerializer.Deserialize(CreateSafeReader(streamTrace));
                            m_controller.SubmitRecallTrace(traceList[i], ampd, myStart, myStop);
                            streamTrace.Close();
                        }
                    }
                }
                streamName.Close();
            }

            if (traceList.Count > 0)
            {
                // Recalled traces are present, so all results are reposted against the recalled spec.
                m_controller.RePostAllResults(CurrentSpec);
            }
            else
            {
                //as a backup measure, we need to go ahead and force reset the traces and the execution counts so as not to end up with some
                //rogue timing issues in that regard.
                m_controller.ForceResetTraces();
            }

            return myReturnList;
        }
        #endregion

        /// <summary>
        /// In RecallState, we call RepostAllResults.  This function for some reason requests a synchronous
        /// Execute operation on this coupling function. Since we're already in a sync execute operation
        /// the normal DCUP mechanism that copies the cable.antenna constants won't supply the constants to the 
        /// current spec. It will supply the coupled fields, but nothing else.
        /// We need to either be able to claim operation lock to perform this copy, rather than wait for the operation
        /// channel to be arranged properly.
        /// </summary>
        /// <param name="corrInfo"></param>
        /// <param name="type"></param>
        /// <param name="pokeSaSession"></param>
        public void UpdateLocalCorrectionData(Corrections corrInfo, CorrFileType type, SessionId pokeSaSession)
        {
            // Each table update bumps its vintage counter so that derived coupling can detect that
            // the table changed even when the same object is reassigned.
            if (type == CorrFileType.ANTENNA)
            {
                AntennaCorrection = corrInfo;
                DerivedCoupling.AntennaCorr = corrInfo;
                DerivedCoupling.AntennaCorrDataVintage++;
            }
            else if (type == CorrFileType.CABLES)
            {
                CableCorrection = corrInfo;
                DerivedCoupling.CableCorr = corrInfo;
                DerivedCoupling.CableCorrDataVintage++;
            }
            // A null session only updates local copies; a session is required to announce the
            // table change.
            if (pokeSaSession != null)
            {
                CorrectionsTableHasChangedOp.Execute(pokeSaSession);
            }
        }

        /// <summary>
        /// Same as the overload above, but the change is announced with the supplied settings
        /// instead of through the CorrectionsTableHasChanged operation.
        /// </summary>
        public void UpdateLocalCorrectionData(GPSA_Settings settings, Corrections corrInfo, CorrFileType type, SessionId pokeSaSession)
        {
            if (type == CorrFileType.ANTENNA)
            {
                AntennaCorrection = corrInfo;
                DerivedCoupling.AntennaCorr = corrInfo;
                DerivedCoupling.AntennaCorrDataVintage++;
            }
            else if (type == CorrFileType.CABLES)
            {
                CableCorrection = corrInfo;
                DerivedCoupling.CableCorr = corrInfo;
                DerivedCoupling.CableCorrDataVintage++;
            }
            if (pokeSaSession != null)
            {
                CorrectionsTableHasChanged(settings, pokeSaSession);
            }
        }

        #region Calculated paramters

        /// <summary>
        /// Secondary subscription function that prevents X position red below blue logic
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool RedPowerLevelChangeOp(GPSA_Settings s, SessionId session)
        {
            // Limits are clamped only when red is at least 1 dB above blue: red is capped at 0 and
            // blue is floored at -150. Otherwise the change is rejected with false.
            double Diff = s.SpectrogramControl.RedPowerLevel - s.SpectrogramControl.BluePowerLevel;
            if (Diff >= 1.0)
            {
                if (s.SpectrogramControl.RedPowerLevel > 0.0)
                {
                    s.SpectrogramControl.RedPowerLevel = 0.0;
                }

                if (s.SpectrogramControl.BluePowerLevel < (-150))
                {
                    s.SpectrogramControl.BluePowerLevel = (-150);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Secondary subscription function that reconstructs the time cursor's as the controller's isn't sent
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool WaterfallAngleChangeOp(GPSA_Settings s, SessionId session)
        {
            // Both time markers are reset to 0 on every angle change.
            s.SpectrogramControl.TimeMkrValue = 0.0;
            s.SpectrogramControl.DeltaTimeMkrValue = 0.0;

            return true;
        }

        /// <summary>
        /// Secondary subscription function that reconstructs the time cursor's as the controller's isn't sent
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private bool TimeMarkerChangeOp(GPSA_Settings s, SessionId session)
        {
            if (s.SpectrogramControl.TimeMkrValue < 0.0)
            {
                s.SpectrogramControl.TimeMkrValue = 0.0;
            }

            if (s.SpectrogramControl.DeltaTimeMkrValue < 0.0)
            {
                s.SpectrogramControl.DeltaTimeMkrValue = 0.0;
            }

            // Time marker values are clamped into 0 to MaximumNumberOfSpectrogramScanLines, in
            // scan line units.
            double tmax = SAGraph.MaximumNumberOfSpectrogramScanLines;
            if (s.SpectrogramControl.TimeMkrValue > tmax)
            {
                s.SpectrogramControl.TimeMkrValue = tmax;
            }

            if (s.SpectrogramControl.DeltaTimeMkrValue > tmax)
            {
                s.SpectrogramControl.DeltaTimeMkrValue = tmax;
            }

            return true;
        }

        private bool TimeMarkerStateChangeOp(GPSA_Settings s, SessionId session)
        {

            if (SaTimeMarkerState.Delta == s.SpectrogramControl.TimeMarkerState)
            {
                // On entering Delta mode, the delta marker starts at the main marker's value only
                // if it was not already enabled; an existing delta position is kept.
                if (!s.SpectrogramControl.DeltaTimeMkrEnabled)
                {
                    s.SpectrogramControl.DeltaTimeMkrValue = s.SpectrogramControl.TimeMkrValue;
                }

                s.SpectrogramControl.DeltaTimeMkrEnabled = true;
            }
            else
            {
                s.SpectrogramControl.DeltaTimeMkrEnabled = false;
            }
            return true;
        }

        #region Measurement Parameters

        /// <summary>
        /// Turn off all measurements, one derived measurement will be active at a time
        /// </summary>
        private bool AllMeasOffCoupling(GPSA_Settings s, SessionId session)
        {

            // The previous selection is captured before it is cleared so that coupleSwapMeasChange
            // can compare the old and new measurement.
            SaDerivedMeasSelect oldMeas = DerivedCoupling.MeasSelect;

            s.ChannelMeasSelect = SaChannelMeasSelect.None;
            s.InterferenceMeasSelect = SaInterferenceMeasSelect.None;
            s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.None;
            DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
            bool radioStandardChanged;
            if (coupleSwapMeasChange(s, oldMeas, out radioStandardChanged))
            {
                DoFullCoupling_SkipMeasDerivation(s, session);
            }
            return true;
        }

        /// <summary>
        /// Derive the channel measurement selection and its coupling; clears interference and T&L selections
        /// </summary>
        private bool ChannelMeasSelectChange(GPSA_Settings s, SessionId session)
        {

            // The old derived measurement must be read before the branches below overwrite it.
            SaDerivedMeasSelect oldMeas = DerivedCoupling.MeasSelect;

            //Take stock of the magnitude of our channel measurements
            if (IsSomeChannelMeas(s))
            {
                //Step #1 - turn on "Channel Measurement" Segment handler, bucket identifier
                if (SaChannelMeasSelect.ChannelPower == s.ChannelMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.ChannelPower;
                }
                if (SaChannelMeasSelect.OccupiedBW == s.ChannelMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.OccupiedBW;
                }
                if (SaChannelMeasSelect.AdjacentChannelPower == s.ChannelMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.AdjacentChannelPower;
                }
                //Step #2 - Turn off the interference measurement segment handler, bucket identifier
                s.InterferenceMeasSelect = SaInterferenceMeasSelect.None;
                //Step #3 - turn off Tnl, since it is okay to do that
                s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.None;

                //Step #4 - test for, and post Radio standard channel settings to global settings block
                if (IsSomeRadioStandard(s))
                {
                    //if this measurement is turned on, then the system is in the process of cycling Chan->Chan->RS_on for example, 
                    //go ahead and couple then, now.
                    if (IsInChannelTuneMode(s))
                    {
                        RadioChannelSyncPerCF(s, session);
                    }
                }
            }
            //Case that no channel measurement is selected
            else
            {
                // The derived selection is cleared only if it belonged to the channel family,
                // including DualSegment; any other derived measurement is left in place.
                if (SaDerivedMeasSelect.ChannelPower == oldMeas)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
                }
                if (SaDerivedMeasSelect.OccupiedBW == oldMeas)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
                }
                if (SaDerivedMeasSelect.AdjacentChannelPower == oldMeas)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
                }
                if (SaDerivedMeasSelect.DualSegment == oldMeas)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
                }
            }
            bool radioStandardChanged;
            if (coupleSwapMeasChange(s, oldMeas, out radioStandardChanged))
            {
                // Radio standard parameters are applied only when a standard is active and some
                // derived measurement is selected.
                if (IsSomeRadioStandard(s) && !DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.None))
                {
                    //default usage scenario: Test Mode = Live, Segment = Channel Meas, to begin

                    //Channel Power, set center freq and integration bw
                    s.cpIntegratingBW = DerivedCoupling.RadioParms.FreqChannelBW;

                    //Acp operates akin to channel power mode in this conversion
                    if (s.ChannelMeasSelect == SaChannelMeasSelect.AdjacentChannelPower)
                    {
                        SetAcpSpecific(s.AcpControl, DerivedCoupling.RadioParms);
                        // An RRC alpha above 0 enables the filter with that alpha; 0 or a negative
                        // alpha turns it off.
                        if (DerivedCoupling.RadioParms.AcpRrcFilterAlpha > 0.0)
                        {
                            s.chanmRRCFilterOn = true;
                            s.chanmRRCFilterAlpha = DerivedCoupling.RadioParms.AcpRrcFilterAlpha;
                        }
                        else
                        {
                            s.chanmRRCFilterOn = false;
                        }
                    }
                    else
                    {
                        s.chanmRRCFilterOn = false;
                    }
                    //Analyzer will check bounds on I'BW change and update span accordingly
                    ChpIntegrationBwChange(s, session);

                    //if there's a change to the span, this block will execute that change
                    if (NotFrozenForPlayback(s) && DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.OccupiedBW))
                    {
                        // The radio standard's OBW span is applied only when OBW was swapped in
                        // under a different radio standard than it last used; otherwise the user
                        // span is kept.
                        if (radioStandardChanged)
                        {
                            s.SpanFrequency = DerivedCoupling.RadioParms.FreqSpanOBW;

                            //Imitate span change event, trigger post span settings deriv behavior
                            DoSpanFreqChange(s, session, false);
                        }
                    }
                }
                else
                {
                    s.chanmRRCFilterOn = false;
                }

                // Full coupling runs only when coupleSwapMeasChange reports a change, and it skips
                // re-deriving the measurement that was just set here.
                DoFullCoupling_SkipMeasDerivation(s, session);
            }
            //No coupling otherwise
            return true;
        }

        /// <summary>
        /// Make integration span consistent with current span
        /// </summary>
        private bool ChpIntegrationBwChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            //Restrict upper bound of values entered
            s.cpIntegratingBW = LimitIntegrationBwValue(s.cpIntegratingBW);

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.ChannelPower))
            {
                OK = true;

                if (NotFrozenForPlayback(s))
                {
                    if (DerivedCoupling.ChpSpanIbwTrackingOn)
                    {
                        //is changing span b/c of trajectory optimization
                        s.SpanFrequency = DerivedCoupling.ChpSpanIbwTrackingRatio * s.cpIntegratingBW;
                        //if span change conditions are true, execute furnrace code
                        DoSpanFreqChange(s, session, false);
                    }
                    else
                    {
                        // Without tracking, the span only grows to the integration bandwidth and
                        // is never reduced.
                        if (s.cpIntegratingBW >= s.SpanFrequency)
                        {
                            s.SpanFrequency = s.cpIntegratingBW;
                            //if span change conditions are true, execute furnrace code
                            DoSpanFreqChange(s, session, false);
                        }
                    }
                }

            }
            else if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                CheckSetAcpSpan(s, session);
                OK = true;
            }

            return OK;
        }

        /// <summary>
        /// OBW power percentage change -hmmm
        /// </summary>
        private bool ObwPowerPercentageChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.OccupiedBW))
            {
                OK = true;
            }
            return OK;
        }

        /// <summary>
        /// Dmod volume change
        /// </summary>
        private bool VolumeChangeOp(GPSA_Settings s, SessionId session)
        {
            return true;
        }

        /// <summary>
        /// Record that the user has changed the demod frequency
        /// </summary>
        private bool TnlDemodFrequencyChange(GPSA_Settings s, SessionId session)
        {
            m_UserHasModifiedTnLDemodFreq = true;

            return true;
        }

        /// <summary>
        /// Tune and Listen, listen time change
        /// </summary>
        private bool TnLDemodListenTimeChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.TuneAndListen))
            {
                OK = true;
            }
            return OK;
        }

        /// <summary>
        /// Change Tune & Listen mode
        /// </summary>
        private bool TnLDemodOnChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.TuneAndListen))
            {
                OK = true;
            }

            return OK;
        }

        /// <summary>
        /// Tune & Listen Demod Type change
        /// </summary>
        private bool TnLDemodTypeChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.TuneAndListen))
            {
                //Make sure that the demod type is mapped to an appropriate TnL measurement type
                if (SaTuneAndListenDemodType.AM == s.TnLControl.DemodType)
                {
                    s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.AM;
                }
                if (SaTuneAndListenDemodType.FM_Narrow == s.TnLControl.DemodType)
                {
                    s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.FM_Narrow;
                }
                if (SaTuneAndListenDemodType.FM_Wide == s.TnLControl.DemodType)
                {
                    s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.FM_Wide;
                }

                OK = true;
            }
            return OK;
        }

        #region Adjacent Channel Power
        /// <summary>
        /// Selected offset change: bound the selection and make it the current offset
        /// </summary>
        private bool OffsetPositionChange(GPSA_Settings s, SessionId session)
        {
            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                // SelectedOffset is 1-based and capped at 3; values below 1 are not bounded here,
                // and SyncSelectedAcpOffset indexes with SelectedOffset minus 1.
                if (s.AcpControl.SelectedOffset > 3)
                {
                    s.AcpControl.SelectedOffset = 3;
                }

                //act on selected offset change
                SyncSelectedAcpOffset(s.AcpControl);

                return true;
            }
            return false;
        }

        private GpsaAcpOffsetSnapshot SyncSelectedAcpOffset(AdjacentChannelPowerControlSnapshot acpcs)
        {
            int offsetzeroindexed = acpcs.SelectedOffset - 1;
            GpsaAcpOffsetSnapshot newCurrentOffset = acpcs.Offsets[offsetzeroindexed];

            // CurrentOffset is set to the same object as the selected array entry, not a copy.
            acpcs.CurrentOffset = newCurrentOffset;

            return newCurrentOffset;
        }

        /// <summary>
        /// ACP list of display state settings
        /// </summary>
        private bool ScpiACPOffsetsEnabledChange(ScpiIoAcpSnapshot ios, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = ios.gpsaSettings.AcpControl;
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                // Exactly three offsets are copied from the SCPI snapshot, so both arrays must
                // hold at least three entries.
                for (int i = 0; i < 3; i++)
                {
                    snap.Offsets[i].OffsetState = ios.ScpiAcpOffsetSnap.OffsetStates[i];
                }
                snap.CurrentOffset.OffsetState = snap.Offsets[snap.SelectedOffset - 1].OffsetState;
                CheckSetAcpSpan(ios.gpsaSettings, session);
                OK = true;
            }

            return OK;
        }

        /// <summary>
        /// ACP  - assign current offset from main panel off-on switch to the offset array
        /// </summary>
        private bool OffsetEnabledChange(GPSA_Settings s, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = s.AcpControl;
            bool OK = false;
            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                snap.Offsets[snap.SelectedOffset - 1].OffsetState = snap.CurrentOffset.OffsetState;
                CheckSetAcpSpan(s, session);

                OK = true;
            }

            return OK;
        }

        /// <summary>
        /// In ACP, if offsets are enabled, then analyzer must make sure span is at least twice offset frequency
        /// </summary>
        private bool CheckSetAcpSpan(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            DerivedCoupling.AcpDerivedSpan = CalculateMinAcpSpan(s);

            //measurements can only be made if span >= minimum Acp span, would like the
            //derived span for Acp
            if (s.SpanFrequency != DerivedCoupling.AcpDerivedSpan)
            {
                if (NotFrozenForPlayback(s))
                {
                    s.SpanFrequency = DerivedCoupling.AcpDerivedSpan;
                    DoSpanFreqChange(s, session, false);
                    OK = true;
                }
            }
            return OK;
        }

        /// <summary>
        /// Possible that the largest offset frequency could be negative. Soooo
        /// </summary>
        private double CalculateMinAcpSpan(GPSA_Settings s)
        {
            // maxOffsetFreq starts at 0, so negative or disabled offsets never set the span, and
            // with no enabled positive offset the reference bandwidth stays 0.
            double maxOffsetFreq = 0.0;
            double maxOffsetRefBw = 0.0;
            for (int i = 0; i < s.AcpControl.Offsets.Length; i++)
            {
                if (s.AcpControl.Offsets[i].OffsetFrequency > maxOffsetFreq && s.AcpControl.Offsets[i].OffsetState)
                {
                    maxOffsetFreq = s.AcpControl.Offsets[i].OffsetFrequency;
                    maxOffsetRefBw = s.AcpControl.Offsets[i].RefBandwidth;
                }
            }

            //if rrc filter is on use the width of the filter to establish appropriate span criteria, else measurement will farget
            double integbwuse = s.cpIntegratingBW;
            double refbwuse = maxOffsetRefBw;
            if (s.chanmRRCFilterOn && s.chanmRRCFilterAlpha > 0.0)
            {
                // With the RRC filter on, both widths grow by 1 plus alpha; for example, alpha
                // 0.22 turns 3.84 MHz into 4.6848 MHz.
                integbwuse *= (1 + s.chanmRRCFilterAlpha);
                refbwuse *= (1 + s.chanmRRCFilterAlpha);
            }

            // For example, an offset of 5 MHz with a 3.84 MHz reference gives 2 × 5 + 3.84 = 13.84
            // MHz, and the larger of this and the integration bandwidth is used.
            double minChp = 2.0 * maxOffsetFreq + refbwuse;

            return Math.Max(integbwuse, minChp);
        }

        /// <summary>
        /// Bounds check offset
        /// </summary>
        private bool OffsetFreqChange(GPSA_Settings s, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = s.AcpControl;
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                snap.CurrentOffset.OffsetFrequency = LimitAcpOffsetValue(snap.CurrentOffset.OffsetFrequency);
                snap.Offsets[snap.SelectedOffset - 1].OffsetFrequency = snap.CurrentOffset.OffsetFrequency;
                CheckSetAcpSpan(s, session);
                OK = true;
            }

            return OK;
        }

        /// <summary>
        /// Adjust span if offsets are large.
        /// </summary>
        private bool ScpiACPOffsetFrequenciesChange(ScpiIoAcpSnapshot ios, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = ios.gpsaSettings.AcpControl;
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                for (int i = 0; i < 3; i++)
                {
                    snap.Offsets[i].OffsetFrequency = LimitAcpOffsetValue(ios.ScpiAcpOffsetSnap.OffsetFrequencies[i]);
                }
                snap.CurrentOffset.OffsetFrequency = snap.Offsets[snap.SelectedOffset - 1].OffsetFrequency;
                CheckSetAcpSpan(ios.gpsaSettings, session);
                OK = true;
            }

            return OK;
        }

        /// <summary>
        /// ACP  - Limit frequency offset example
        /// </summary>
        private double LimitAcpOffsetValue(double incomingValue)
        {
            // ACP offsets are clamped to 0 through 500 MHz.
            return Math.Min(Constants.MaxAcpOffsetFreq, Math.Max(Constants.MinAcpOffsetFreq, incomingValue));
        }

        /// <summary>
        /// ACP - Limit integration span example
        /// </summary>
        private double LimitIntegrationBwValue(double incomingValue)
        {
            // This limit is shared by channel power integration bandwidth and ACP reference
            // bandwidths: 100 Hz through 3 GHz.
            return Math.Min(Constants.MaxIntegrationBW, Math.Max(Constants.MinIntegrationBW, incomingValue));
        }

        /// <summary>
        /// Bounds check integ bw, adjust span
        /// </summary>
        private bool RefBwChange(GPSA_Settings s, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = s.AcpControl;
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                snap.CurrentOffset.RefBandwidth = LimitIntegrationBwValue(snap.CurrentOffset.RefBandwidth);
                snap.Offsets[snap.SelectedOffset - 1].RefBandwidth = snap.CurrentOffset.RefBandwidth;
                CheckSetAcpSpan(s, session);
                OK = true;
            }
            return OK;
        }

        /// <summary>
        /// Adjust span if offset ref bws have changed, bounds check
        /// </summary>
        private bool ScpiACPRefBWsChange(ScpiIoAcpSnapshot ios, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = ios.gpsaSettings.AcpControl;
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                for (int i = 0; i < 3; i++)
                {
                    snap.Offsets[i].RefBandwidth = LimitIntegrationBwValue(ios.ScpiAcpOffsetSnap.RefBWs[i]);
                }
                snap.CurrentOffset.RefBandwidth = snap.Offsets[snap.SelectedOffset - 1].RefBandwidth;
                CheckSetAcpSpan(ios.gpsaSettings, session);
                OK = true;
            }
            return OK;
        }

        /// <summary>
        /// Accepts the change only while ACP is active; no coupling
        /// </summary>
        private bool PosOffsetLimitChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                OK = true;
            }
            return OK;
        }

        /// <summary>
        /// Copy the positive offset limits from the SCPI snapshot
        /// </summary>
        private bool ScpiPosLimitsChange(ScpiIoAcpSnapshot ios, SessionId session)
        {
            AdjacentChannelPowerControlSnapshot snap = ios.gpsaSettings.AcpControl;
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                // Positive limits map by index onto the fixed Offset1Limit to Offset3Limit fields;
                // only three offsets are supported.
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            snap.Offset1Limit.PositiveLimit = ios.ScpiAcpOffsetSnap.PositiveOffsetLimits[i];
                            break;
                        case 1:
                            snap.Offset2Limit.PositiveLimit = ios.ScpiAcpOffsetSnap.PositiveOffsetLimits[i];
                            break;
                        case 2:
                            snap.Offset3Limit.PositiveLimit = ios.ScpiAcpOffsetSnap.PositiveOffsetLimits[i];
                            break;
                    }
                }
                OK = true;
            }
            return OK;
        }

        /// <summary>
        /// Accepts the change only while ACP is active; no coupling
        /// </summary>
        private bool NegOffsetLimitChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;

            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                OK = true;
            }
            return OK;
        }
        #endregion

        /// <summary>
        /// ACP  - choice of current measurement (abs/rel modes)
        /// </summary>
        private bool AcpMeasTypeChange(GPSA_Settings s, SessionId session)
        {
            bool OK = false;
            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                //update the units selection
                if (s.AcpControl.ACPMeasType == ACPMeasureTypeEnum.Absolute)
                {
                    s.AcpControl.AcpRelativeUnit = ExtendedDbmUnit.dBm;
                }
                else
                {
                    s.AcpControl.AcpRelativeUnit = ExtendedDbmUnit.dB;
                }

                OK = true;
            }

            return OK;
        }

        #endregion
        #endregion
    }
}
