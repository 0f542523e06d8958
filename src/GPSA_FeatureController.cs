/*
 * Runs spectrum-analyzer sweeps on a background worker. Each DoWork call turns the GpsaSpec from
 * its FeatureConArg into an FISpec for the FILite hardware layer, runs one or more sweeps through
 * SaFiInteraction, and reports partial and final results through ReportIncrementalResults. During
 * a sweep the interaction calls back into this class to reset counters, report status, receive and
 * process buckets, post status, mark completion and post data. Those callbacks share the bucket
 * counters, m_results and the record/playback status, so they rely on the order in which the
 * interaction calls them. Buckets come from hardware results, recorder playback or a simulation
 * generator, then pass through the trace processor, markers, limits and channel-power processor.
 * Public methods set reset flags that the worker reads at the top of the next sweep loop.
 */
using System;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using FILiteNameSpace;
using Agilent.CYVOTOR.Interfaces;
using Agilent.Cdf.Api;
using System.Windows.Forms;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
    /// <summary>
    /// One instance keeps its trace processors, recorder, FILite connection and results objects
    /// between DoWork calls, so trace averaging and counters carry over from one call to the next.
    /// They are only cleared by ReleaseTempResources or by the reset flags. FeatureConArg is the
    /// DoWork argument type and GPSA_ControllerResults is the incremental result type reported to
    /// listeners.
    /// </summary>
    public class GPSA_FeatureController : CYVOTORBackgroundWorker<FeatureConArg, GPSA_ControllerResults>,
                                          IFeatureController {
        #region Constructors
        /// <summary>
        /// Builds everything the sweep path needs before the first run. Both interactions share one
        /// SaFiConnection, so CANCEL and EXIT messages posted to it reach whichever interaction is
        /// currently waiting. The main interaction gets all six callbacks; the zoom interaction
        /// gets four.
        /// </summary>
        public GPSA_FeatureController() {
            m_FISpec = new FISpec(FISpec.AnalyzerCategory.CathySA);
            DMsg = new DPrintMsg(35, "GPSA_FeaCon");
            // Starting dirty makes the first SpecifySAFI call write the complete FISpec, not only
            // the data-ready rates.
            m_dirtyNextMainSAFI = true;
            ILicensingService licService = LicensingServiceFactory.GetFactory().GetLicensingService();
            Constants.EstablishGpsaLicensedOptions(licService);
            // GPS may come back null; UpdateGPSInformation checks for this before reading a
            // location.
            GPS = (IGPS)CapabilityRegistrar.Instance.GetGlobal(typeof(IGPS));
            WorkSpec = null;

            #region Trace and Channel Processors and Recorder construction
            m_traceProc = new SATraceProcessor(Constants.NumTraces);
            // The background processor holds two traces, which matches the trace count that
            // BackgroundSaTraceProcControl asks for when DoZoomFreqCount configures it.
            m_backgTraceProc = new SATraceProcessor(2);
            m_chanPowProc = new SaChannelPowerProcessor();
            SaRecorder = new SARecordPlayback();
            #endregion

            #region Interactors and SAFIConnection construction
            m_safiConnection = new SaFiConnection(this);
            m_mainSaFiInteraction = new SaFiInteraction(m_safiConnection,
                                                        DoResetCounters,
                                                        DoStatusInform,
                                                        DoReceiveAndProcess,
                                                        DoPostStatus,
                                                        DoMeasComplete,
                                                        DoPostData
                                                        );
            // Passing null for post-status and post-data means the zoom sweeps never post trace,
            // state or sweep-time results to the UI. They still reset and advance the shared
            // bucket counters and set MeasComplete on whatever results object their cargo carries.
            m_backgroundZoomSaFiInteraction = new SaFiInteraction(m_safiConnection,
                                                                  DoResetCounters,
                                                                  DoStatusInform,
                                                                  DoReceiveAndProcess,
                                                                  null,
                                                                  DoMeasComplete,
                                                                  null
                                                                  );
            #endregion

            // Cancellation support makes CancellationPending meaningful; DoWorkSA tests it once
            // per sweep iteration.
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
            WorkerSupportsIncrementalResults = true;
            DoWork += DoWorkSA; // method name free for choice
        }
        #endregion Constructors
        #region Private instance variables
        FISpec m_FISpec;
        DPrintMsg DMsg;
        /// <summary>
        /// When true, the next SpecifySAFI call writes the full FISpec and then clears this flag.
        /// It is set by the constructor, by ReleaseTempResources and by any DoWork call whose
        /// argument is dirty or that has a trace reset pending.
        /// </summary>
        bool m_dirtyNextMainSAFI;
        /// <summary>
        /// Reused for every sweep. InitResultsForSweep clears its flags, and the RePost methods
        /// create it if no sweep has run yet.
        /// </summary>
        GPSA_ControllerResults m_results;
        GPSA_ControllerResults m_backgResults;
        SATraceProcessor m_traceProc;
        SATraceProcessor m_backgTraceProc;
        SaChannelPowerProcessor m_chanPowProc;
        /// <summary>
        /// Carries sweep time, uncal and ADC over-range alongside recorded data.
        /// HandleAnyRecordingNeeds fills it before RecordData. During playback ReceiveBuckets
        /// refills it from GetPlayback, and DoPostStatus copies it into the results.
        /// </summary>
        SARPTraceStatus m_RecPlayTraceStatus;
        /// <summary>
        /// Remembers that an uncal result was reported at the start of a sweep, so the next
        /// calibrated sweep reports once more to clear the indicator.
        /// </summary>
        bool m_earlyMeasUncalPosted;
        SaFiConnection m_safiConnection;
        SaFiInteraction m_mainSaFiInteraction;
        SaFiInteraction m_backgroundZoomSaFiInteraction;
        SaFeatureConSimGen m_fconSimGen;
        /// <summary>
        /// Set by ProcessBuckets, by recording feedback and by a ResetProgressCount argument. It is
        /// consumed at the top of the next sweep-loop iteration.
        /// </summary>
        bool m_forceResetTraceCounters;
        /// <summary>
        /// Holds the gap between the matched signal lock and the local peak frequency from the last
        /// zoom count in which a lock matched.
        /// </summary>
        double m_diagDiff;
        /// <summary>
        /// Bucket bookkeeping for the sweep in progress, reset by DoResetCounters. After
        /// DoReceiveAndProcess, start and stop hold the range just processed, and DoPostData posts
        /// exactly that range.
        /// </summary>
        int m_safiBucketsIn;
        int m_safiBucketsProcessed;
        bool m_safiEndOfSweep;
        int m_safiStartBucket;
        int m_safiStopBucket;
        CycleTimer m_psychT;
        CycleTimer m_psychG;
        /// <summary>
        /// Set by ForceResetTraces; the next DoWork call reconfigures the traces with a full reset
        /// even when its argument is not dirty.
        /// </summary>
        bool m_forceResetTraces;
        #endregion Private instance variables
        #region Public object properties
        /// <summary>
        /// Replaced by every DoWork call from its argument and cleared by ReleaseTempResources.
        /// DoZoomFreqCount and InteractionTnLFI read it directly, not through the cargo.
        /// </summary>
        public GpsaSpec WorkSpec { get; set; }
        #endregion Public object properties
        #region Interface IFeatureController realization

        /// <summary>
        /// Drops the per-run objects and processor buffers. The next DoWork call rebuilds results,
        /// and because the main-FISpec dirty flag is set again, SpecifySAFI sends the full
        /// specification to FILite.
        /// </summary>
        public void ReleaseTempResources() {
            WorkSpec = null;
            m_fconSimGen = null;
            m_traceProc.ReleaseResources(false);
            m_backgTraceProc.ReleaseResources(false);
            m_chanPowProc.ReleaseResources();
            SaRecorder.ReleaseResources();
            m_results = null;
            m_backgResults = null;
            m_dirtyNextMainSAFI = true;
            FILite.Instance.FILReleaseResources(FISpec.MeasurementTypeEnum.SWEEP);
        }
        IGPS GPS { get; set; }
        #endregion

        /// <summary>
        /// These setters forward to the main trace processor only; the background zoom processor
        /// gets no marker or limit-line support.
        /// </summary>
        public MarkerUISupport MarkerSupport {
            set {
                m_traceProc.MarkerSupport = value;
            }
        }

        public LimitLineUISupport GenLimitLineSupport {
            set {
                m_traceProc.GenLimitLineSupport = value;
            }
        }

        public LimitLineUISupport FMTLimitLineSupport {
            set {
                m_traceProc.FMTLimitLineSupport = value;
            }
        }

        /// <summary>
        /// Both accessors read the main trace processor, never the background zoom traces.
        /// </summary>
        public double[] CurrentTraceData(int traceDex) {
            return m_traceProc.GetTraceData(traceDex);
        }
        public TraceVec CurrentTraceVec(int traceDex) {
            return m_traceProc.GetTraceVec(traceDex);
        }

        /// <summary>
        /// The setter is private and only the constructor assigns it, so one recorder lives for the
        /// life of the controller. ReleaseTempResources frees its buffers but keeps the object.
        /// </summary>
        public SARecordPlayback SaRecorder { get; private set; }

        #region Local DoWork

        // Main sweep method
        private void DoWorkSA(object sender, System.ComponentModel.DoWorkEventArgs dwea) {
            FeatureConArg featureConArg = dwea.Argument as FeatureConArg;
            WorkSpec = featureConArg.gpsaSpec;
            // An ArgumentException thrown here leaves DoWork before any hardware interaction
            // starts.
            if (WorkSpec == null) {
                throw new ArgumentException("WorkerSpec");
            }
            FISpec fiSpec = m_FISpec; // just a convenience for readability

            #region Special FeatureCon simulation logic
            // Every result from this method is therefore posted with WasAlternateMeas false.
            const bool isAlternateMeas = false;
            SaFeatureConSimGen simGen = null;
            // In FeatureCon simulation one generator is reused and reconfigured each call with the
            // current start/stop frequency, attenuation and preamp. The cargo carries it, so
            // ReceiveBuckets generates data instead of reading hardware. In other modes simGen
            // stays null.
            if (WorkSpec.Snapshot.DiagControl.SimulationMode == DiagSimMode.FeatureCon) {
                if (null == m_fconSimGen) {
                    m_fconSimGen = new SaFeatureConSimGen();
                }
                m_fconSimGen.Configure(WorkSpec.Snapshot.StartFrequency,
                WorkSpec.Snapshot.StopFrequency,
                (int)WorkSpec.Snapshot.RfAttenuation,
                WorkSpec.Snapshot.PreampOnState
                );
                simGen = m_fconSimGen;
            }
            #endregion Special FeatureCon simulation logic

            #region Diagnostic execution TIMING logic
            CycleTimer safiCountTimer = null;
            if (WorkSpec.WantDiagnosticTimingOutput()) {
                if (null == m_psychT) {
                    // this is a free run, and is not stopped (see CDF StopWatch); 
                    //   it updates once every 10 sweeps
                    m_psychT = new CycleTimer("SAProd Exec", 10);
                }
                safiCountTimer = m_psychT;
            }
            // Assigned on every call, so switching diagnostic timing off hands the interaction a
            // null timer.
            m_mainSaFiInteraction.DiagFILRunCycleTimer = safiCountTimer;
            #endregion Diagnostic execution TIMING logic
            // Grind up the trace portion of the derived spec, possibly resetting the whole trace set.
            // also ... possibly completely reset the traces
            if (featureConArg.Dirty || m_forceResetTraces) {
                // The main FISpec must be rewritten whenever the trace setup changes, so this flag
                // is raised before the trace processor is reconfigured.
                m_dirtyNextMainSAFI = true;
                #region Check detail freshness
                // A correction table is loaded only when its derived vintage is newer than what
                // the trace processor last absorbed and loading is enabled. For example, vintage 5
                // against an absorbed 4 loads the table; 4 against 4 skips it.
                bool shouldLoadAntennaAmpcor = (WorkSpec.Derived.AntennaCorrDataVintage > m_traceProc.LatestAntennaCorrVintageAbsorbed) && WorkSpec.Snapshot.TraceControl.AntennaAmpcorLoadEnable;
                bool shouldLoadCableAmpcor = (WorkSpec.Derived.CableCorrDataVintage > m_traceProc.LatestCableCorrVintageAbsorbed) && WorkSpec.Snapshot.TraceControl.CableAmpcorLoadEnable;
                if (shouldLoadAntennaAmpcor) {
                    m_traceProc.DepositAntennaAmpcor(WorkSpec.Derived.AntennaCorr, WorkSpec.Derived.AntennaCorrDataVintage);
                }
                if (shouldLoadCableAmpcor) {
                    m_traceProc.DepositCableAmpcor(WorkSpec.Derived.CableCorr, WorkSpec.Derived.CableCorrDataVintage);
                }
                #endregion
                SaTraceProcControl ctrl = WorkSpec.DeriveSaTraceProcControl();
                m_traceProc.Configure(ctrl, m_forceResetTraces);
                // The force flag is cleared right after use, so one ForceResetTraces call causes
                // exactly one full trace reset.
                m_forceResetTraces = false;
            }
            m_forceResetTraceCounters |= featureConArg.ResetProgressCount; // may be reset while the following loop is pending
            bool doWorkFinished = false;
            // Each iteration is one sweep. The loop ends after the first pass unless the action is
            // CompoundMeasCycle, in which case it repeats until the results report all cycles
            // complete or a sweep is aborted.
            while (!doWorkFinished) {
                // Counter resets requested by bucket processing or recording during the previous
                // sweep take effect here, before the next sweep starts.
                if (m_forceResetTraceCounters) {
                    m_traceProc.ResetTraceCounter();
                    m_forceResetTraceCounters = false;
                }
                // Cancellation is only tested between sweeps. A sweep already in progress is
                // stopped by the CANCEL message that CancelAsync posts to the connection.
                if (CancellationPending) {
                    return;
                }
                InitResultsForSweep(ref m_results, featureConArg.FlowIdTag, WorkSpec, isAlternateMeas, SaRecorder.CurrentSessionState());

                // With averaging or hold active, the terminal count sets how many trace
                // completions make AllMeasComplete true. For example, a terminal count of 10
                // completes at the tenth trace count. Otherwise -1 is passed, and DoMeasComplete
                // treats that as one completion.
                int finalMajorTraceCycleCount = WorkSpec.Derived.AnyMajorTraceCycle() ? WorkSpec.Derived.AvgOrHoldTerminalCount : -1;
                SaFiInteractorCargo cargo = new SaFiInteractorCargo(null, m_results, m_traceProc, WorkSpec, finalMajorTraceCycleCount,
                    m_chanPowProc, SaRecorder, SaRecorder.DoingPlayback(), simGen);

                #region Cal Data Process
                // Cal-data processing runs no sweep. It works on trace 0 as left by earlier
                // sweeps, reports at 100 percent and ends the loop with MeasComplete set to the
                // processing outcome.
                if (FeatureConArg.Action.CalDataProcess == featureConArg.ActionTodo) {
                    bool calProcessOK = ProcessCalDataIF(fiSpec, m_traceProc.GetTraceData(0));
                    m_results.MeasComplete = calProcessOK;
                    ReportIncrementalResults(100, m_results);
                    doWorkFinished = true;
                    continue; // as much as we emphasize minimal code in these paths
                }
                #endregion Cal Data Process
                #region Graphics Test
                // The graphics test touches no hardware. It bumps the trace counter and refreshes
                // state results from whatever fiSpec.SaResults already holds, then reports once
                // and stops.
                if (DiagSimMode.Graphics == WorkSpec.Snapshot.DiagControl.SimulationMode) {
                    if (null == m_psychG) {
                        // this is a free run, and is not stopped (see CDF StopWatch); 
                        //   it updates once every 10 sweeps
                        m_psychG = new CycleTimer("SA Graphics Sim", 10);
                    }
                    m_psychG.cycle();
                    m_results.MeasComplete = true;
                    m_traceProc.IncrementTraceCounter(); // simulates an extern SAFI update.
                    CheckSetStateResults(fiSpec.SaResults, cargo, WorkSpec.Derived.IsZerospanMode, false);
                    ReportIncrementalResults(100, m_results);
                    doWorkFinished = true;
                    continue;
                }
                #endregion Graphics Test
                bool doingCompoundMeasCycle = FeatureConArg.Action.CompoundMeasCycle == featureConArg.ActionTodo;

                // Specification, tune-and-listen, the main sweep, the zoom count and the GPS
                // update all run under one lock on the FILite singleton. Any other code locking
                // the same object waits for the whole sweep.
                lock (FILite.Instance) {
                    bool specificationUncalDueToDwellLength; // will determine about unspecified measurement
                    SpecifySAFI(WorkSpec, fiSpec, out specificationUncalDueToDwellLength);
                    specificationUncalDueToDwellLength |= MeasCheckSpecUncal(WorkSpec); // determines reasonableness of given settings
                    m_results.MeasUncal |= specificationUncalDueToDwellLength;
                    // An uncal state is reported at 0 percent before the sweep starts, so the UI
                    // shows it right away. The second branch sends one more early report after an
                    // uncal sweep, so the flag is visibly cleared.
                    if (m_results.MeasUncal) {
                        ReportIncrementalResults(0, m_results); // results are immediately relevant
                        m_earlyMeasUncalPosted = true;
                    } else if (m_earlyMeasUncalPosted) {
                        ReportIncrementalResults(0, m_results); // results are immediately relevant
                        m_earlyMeasUncalPosted = false;
                    }
                    bool abortedSAFIactivity = false;
                    // Tune-and-listen runs before the sweep; if it ends by cancel or exit, the
                    // main sweep and zoom count are skipped and the loop ends.
                    if (WorkSpec.TnLDemodPhaseActive()) {
                        abortedSAFIactivity = InteractionTnLFI(fiSpec, cargo); }
                    if (!abortedSAFIactivity) {
                        fiSpec.HardwareSleep = featureConArg.UseHwSPM_atEOS;
                        abortedSAFIactivity = m_mainSaFiInteraction.Run(fiSpec, cargo, Session);
                        // During playback the sweep is treated as aborted, which skips the zoom
                        // count and ends the loop after one pass.
                        if(cargo.IsDoingPlayback) { abortedSAFIactivity = true; }  // cannot re-do cal trace
                    }
                    // The zoom count runs after a completed main sweep. Its frequency goes to
                    // marker support and to HzFrequencyCount, and it is posted at 100 percent.
                    if (!abortedSAFIactivity && WorkSpec.ZoomFreqCountPhaseActive()) {
                        double zoomFreqVal;
                        abortedSAFIactivity = DoZoomFreqCount(fiSpec, out zoomFreqVal);
                        m_traceProc.MarkerSupport.MostRecentFreqCountResult = zoomFreqVal;
                        m_results.HzFrequencyCount = zoomFreqVal;
                        ReportIncrementalResults(100, m_results);
                    }

                    UpdateGPSInformation();
                    // For example, a compound cycle with 10 averages repeats until the trace
                    // counter reaches 10, unless a sweep is aborted first.
                    doWorkFinished = abortedSAFIactivity ||
                                     m_results.AllMeasComplete ||
                                     !doingCompoundMeasCycle; // only one cycle requested
                } // CH lock
            } // while (!doWorkFinished);
        }

        /** Zoomed frequency count: the count goes to outTheCount; returns true if aborted. */
        bool DoZoomFreqCount(FISpec theFiSpec, out double outTheCount) {
            // Starts from a window around the active marker's local peak, or half the main span
            // around its centre, and sweeps it on the background processor. It then re-centres on
            // the peak and narrows to five bin spacings each round, recomputing the resolution
            // bandwidth. The loop stops when that bandwidth is 4 Hz or less, or when a sweep is
            // aborted. The result is a signal lock within three resolution bandwidths of the final
            // centre, or the local peak frequency if no lock matches.
            bool aborted = false;
            int zoomFreqSourceTraceIndex = -1;
            { // extract possiblized source trace index
                CalFileGrid cfg = CalFileGrid.Instance;
                // The cal-grid value is a 1-based trace number. It is used only when it falls
                // between 1 and NumTraces and that trace is live; for example, 2 with the second
                // trace live gives index 1, and 0 leaves -1, so no zoom trace is shown.
                int theZoomInSource = cfg.getIntValue(GridTag.SA_ZM_SOURCE19);
                if ((1 <= theZoomInSource && theZoomInSource <= Constants.NumTraces) &&
                    WorkSpec.Snapshot.TraceControl.TheTraceStates[theZoomInSource - 1] == TraceState.Live
                    ) { // zero based for AR versus 1-based for display!
                    zoomFreqSourceTraceIndex = theZoomInSource - 1;
                }
            }
            double startFreq_1 = theFiSpec.StartFreq; // these will not change.
            double stopFreq_1 = theFiSpec.StopFreq;
            double resBw_1 = theFiSpec.ResBw;
            int numPoints_1 = theFiSpec.NumPoints;
            double spanFreq_1 = stopFreq_1 - startFreq_1;
            double binSpacing_1 = spanFreq_1 / (numPoints_1 - 1); // in Hz

            // Default window: for a 1–3 GHz sweep, the centre is 2 GHz and the span 1 GHz.
            double centerFreq_x = (startFreq_1 + stopFreq_1) / 2;
            double spanFreq_x = spanFreq_1 / 2; // factored approx 2x faster than default...
            bool forceBackgTraceReset = false;
            double roughCntrFreqThresholdHz = 4 * resBw_1; // arbitrary
            // The marker peak is searched within four resolution bandwidths. If it lies inside the
            // swept range, the window is centred on it with a span of five resolution bandwidths;
            // for example, RBW 100 kHz gives a 500 kHz window.
            double markerPeakFreq = m_traceProc.FindActiveMarkerLocalPeakFreq(roughCntrFreqThresholdHz);

            if ((markerPeakFreq >= startFreq_1) && (markerPeakFreq <= stopFreq_1)) {
                centerFreq_x = markerPeakFreq;
                spanFreq_x = resBw_1 * 5;
            }
            #region Make a variation of REF fiSpec for use with background processing
            FISpec fiSpec_x = (FISpec)theFiSpec.GpsaClone();
            // The target bandwidth is span/150; step mode is wanted when it is at least 100 kHz.
            // The snapped value from LimitSelectSaResBw then decides between SWEEP and FFT. For
            // example, a 500 kHz span asks for about 3.3 kHz, which selects FFT.
            double minimumRespectableBw = 100000; // we use 400K, 100K, 30K, 10K, 3K, 1K, ...
            double decentResBw = spanFreq_x / 150; // this factor is a guess ... for later optimization
            bool wantStepMode = !(decentResBw < minimumRespectableBw);
            decentResBw = SharedSA.LimitSelectSaResBw(wantStepMode, decentResBw);
            bool useStepMode = !(decentResBw < minimumRespectableBw);

            fiSpec_x.MeasurementType = useStepMode ? FISpec.MeasurementTypeEnum.SWEEP : FISpec.MeasurementTypeEnum.FFT;
            fiSpec_x.ResBw = decentResBw;
            fiSpec_x.VidBw = decentResBw;
            // A bandwidth of 4 Hz or less marks the final FFT pass. It enables frequency-lock
            // detection, whose results are read after the loop, and sets a 100 Hz floor on the
            // span.
            if (decentResBw <= 4) { // fft mode
                fiSpec_x.SaFftDetectFreqLocks = true;
                if (spanFreq_x < 100) { // prevent very small FFT spans
                    spanFreq_x = 100;
                }
            }
            double startFreq_x = centerFreq_x - spanFreq_x / 2;
            double stopFreq_x = centerFreq_x + spanFreq_x / 2;
            // We will use variation on the SATraceProcessor. 
            SaTraceProcControl frameControl = BackgroundSaTraceProcControl(startFreq_x, stopFreq_x, numPoints_1);
            m_backgTraceProc.Configure(frameControl, forceBackgTraceReset);

            fiSpec_x.StartFreq = startFreq_x;
            fiSpec_x.StopFreq = stopFreq_x;
            double throwAway_1 = 0.0; // garbage...
            double finalResBw_x = 0.0; // unused
            FISpec.DifFilterShapeEnum ifShape_x = default(FISpec.DifFilterShapeEnum);
            // Only the IF filter shape from this derivation is applied to the zoom spec; the other
            // two outputs are not read.
            SharedSA.DeriveFinalBwState(
                    decentResBw,
                    useStepMode,
                    IFBandwidthSelection.AUTO,
                    AdjustmentModeEnum.DISABLED,
                ref finalResBw_x, ref ifShape_x, ref throwAway_1);
            fiSpec_x.IfBwSelect = ifShape_x;
            // Zoom sweeps use a positive-peak detector, run free and turn off all four
            // compensations, whatever the main settings are.
            fiSpec_x.DetectorMode = FISpec.DetectorModeEnum.POSITIVE;
            fiSpec_x.TriggerType = FISpec.TriggerTypeEnum.FREE_RUN;
            fiSpec_x.SaGainCompOn = false;
            fiSpec_x.SaRfCompOn = false;
            fiSpec_x.SaIfCompOn = false;
            fiSpec_x.SaTempCompOn = false;
            fiSpec_x.CountDataReadyRate = fiSpec_x.NumPoints + 1;
            fiSpec_x.MinMsDataReadyRate = 500;
            // The zoom results use flow id -1 with the recorder off. The cargo carries no spec,
            // channel processor or recorder, and its terminal count of -1 makes DoMeasComplete
            // finish after one trace count.
            InitResultsForSweep(ref m_backgResults, -1, WorkSpec, false, SaRpActionState.Off);
            const int nullResForZoomBgInteractor = -1;
            var cargo_x = new SaFiInteractorCargo(null, m_backgResults, m_backgTraceProc, null, nullResForZoomBgInteractor,
                null, null, false, null);
            aborted = m_backgroundZoomSaFiInteraction.Run(fiSpec_x, cargo_x, Session);
            #endregion
            // For example, with a 500 kHz span and 401 points, the bin spacing is 1250 Hz, so the
            // next span is 6250 Hz and the target bandwidth about 42 Hz. The loop test uses the
            // bandwidth of the sweep just run, so the last sweep is the one at 4 Hz or less. If
            // the first pass already reached that, the loop body never runs.
            int roundCounter = 1;
            while ((decentResBw > 4.0) && !aborted) {
                // Each round copies the current zoom trace into the selected display trace, so
                // progress is visible during the narrowing.
                if (zoomFreqSourceTraceIndex >= 0) {
                    m_traceProc.CopyInTraceData(zoomFreqSourceTraceIndex, m_backgTraceProc.GetTraceData(0), 0 /*fixed at sea-level*/);
                    ReportIncrementalResults(100, m_results);
                }
                // choice for what distance from center defines a siginifcant segment.
                centerFreq_x = m_backgTraceProc.GetTraceVec(0).FindLocalPeakIndexValueX(centerFreq_x, spanFreq_x);
                binSpacing_1 = spanFreq_x / (numPoints_1 - 1);
                spanFreq_x = binSpacing_1 * 5; // replace original span selection guess
                decentResBw = spanFreq_x / 150; // this factor is a guess ... for later optimization
                wantStepMode = !(decentResBw < minimumRespectableBw);
                decentResBw = SharedSA.LimitSelectSaResBw(wantStepMode, decentResBw);
                useStepMode = !(decentResBw < minimumRespectableBw);
                fiSpec_x.MeasurementType = useStepMode ? FISpec.MeasurementTypeEnum.SWEEP : FISpec.MeasurementTypeEnum.FFT;
                fiSpec_x.ResBw = decentResBw;
                fiSpec_x.VidBw = decentResBw;
                if (decentResBw <= 4) { // fft mode
                    fiSpec_x.SaFftDetectFreqLocks = true;
                    if (spanFreq_x < 100) { // prevent very small FFT spans
                        spanFreq_x = 100;
                    }
                }
                startFreq_x = centerFreq_x - spanFreq_x / 2;
                stopFreq_x = centerFreq_x + spanFreq_x / 2;
                frameControl.StartFrequency = startFreq_x;
                frameControl.StopFrequency = stopFreq_x;
                m_backgTraceProc.Configure(frameControl, forceBackgTraceReset);

                fiSpec_x.StartFreq = startFreq_x;
                fiSpec_x.StopFreq = stopFreq_x;
                SharedSA.DeriveFinalBwState(
                    decentResBw,
                    useStepMode,
                    IFBandwidthSelection.AUTO,
                    AdjustmentModeEnum.DISABLED,
                    ref finalResBw_x, ref ifShape_x, ref throwAway_1);
                fiSpec_x.IfBwSelect = ifShape_x;
                // Marking the zoom spec dirty makes FILite take the new window and bandwidth on
                // this run.
                fiSpec_x.Dirty = true;
                // Re-initialising clears MeasComplete, so DoMeasComplete counts this round's
                // completion again.
                InitResultsForSweep(ref m_backgResults, -1, WorkSpec, /*alt*/ false, SaRpActionState.Off);
                aborted = m_backgroundZoomSaFiInteraction.Run(fiSpec_x, cargo_x, Session);
                roundCounter += 1; // just for better diagnostic understanding
            }

            // Locks come from the last zoom run. The loop keeps the last one within three
            // resolution bandwidths of the centre; for example, at 3 Hz that is within 9 Hz.
            int num1 = fiSpec_x.SaResults.SignalLocksDetected.Count;
            double resultValue_1 = 0;
            bool wasFound = false;
            for (int k = 0; k < num1; k++) {
                double capturedVal = fiSpec_x.SaResults.SignalLocksDetected[k];
                double absDiff = Math.Abs(capturedVal - centerFreq_x);
                if (absDiff < decentResBw * 3) {
                    wasFound = true;
                    resultValue_1 = capturedVal;
                }
            }
            double localPeakFreq = m_backgTraceProc.GetTraceVec(0).FindLocalPeakIndexValueX(centerFreq_x, spanFreq_x);
            if (!wasFound) {
                resultValue_1 = localPeakFreq;
            } else {
                m_diagDiff = Math.Abs(resultValue_1 - localPeakFreq);
            }
            outTheCount = resultValue_1;
            // The final zoom trace is copied into the display trace once more, after the last
            // round.
            if (zoomFreqSourceTraceIndex >= 0) {
                m_traceProc.CopyInTraceData(zoomFreqSourceTraceIndex, m_backgTraceProc.GetTraceData(0), 0 /*fixed at sea-level*/);
            }
            return aborted;
        }

        SaTraceProcControl BackgroundSaTraceProcControl(double startF, double stopF, int numP) {
            // Two traces, matching the background processor's construction; equal start and stop
            // frequencies select zero span.
            return new SaTraceProcControl(2, numP) {
                IsZerospanMode = (startF == stopF),
                StartFrequency = startF,
                StopFrequency = stopF,
            };
        }
        /// <summary>
        /// Copied once per sweep iteration, inside the FILite lock; a null GPS leaves the previous
        /// location in place.
        /// </summary>
        void UpdateGPSInformation() {
            if (GPS != null) {
                m_results.GPSLocation = GPS.GPSLocation;
            }
        }

        /// <summary>
        /// Called at the start of an interaction run, so bucket numbering restarts at zero for each
        /// sweep.
        /// </summary>
        void DoResetCounters() {
            m_safiBucketsIn = 0;
            m_safiBucketsProcessed = 0;
            m_safiEndOfSweep = false;
            m_safiStartBucket = 0;
            m_safiStopBucket = 0;
        }
        void DoStatusInform(SaFiStatusInform status, SaFiInteractorCargo guide) {
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            // Only TRIGGERED and WAITING_FOR_TRIGGER change the flag; any other status leaves it
            // unchanged.
            if (SaFiStatusInform.TRIGGERED == status) {
                results.WaitingForTrigger = false;
            }
            if (SaFiStatusInform.WAITING_FOR_TRIGGER == status) {
                results.WaitingForTrigger = true;
            }
        }

        bool DoReceiveAndProcess(SaResultsFI safiResults, SaFiInteractorCargo guide) {
            // Receive and process keep separate totals. For example, if the first call brings
            // buckets 0–150, In becomes 151 and 0–150 are processed; the next call starts
            // receiving at 151. m_safiStartBucket is reused for the processing start, which is the
            // value DoPostData reads.
            m_safiStartBucket = m_safiBucketsIn;
            m_safiBucketsIn += ReceiveBuckets(safiResults, guide, m_safiStartBucket, out m_safiStopBucket, out m_safiEndOfSweep);
            m_safiStartBucket = m_safiBucketsProcessed;
            m_safiBucketsProcessed += ProcessBuckets(guide, m_safiStartBucket, m_safiStopBucket, m_safiEndOfSweep);
            safiResults.ConsumedBucketCount = m_safiBucketsIn; // Recorder, for same sweepnum same type sweeps may easily have different bucket counts.
            // The end-of-sweep flag tells the interaction whether this was the last delivery;
            // DoMeasComplete also reads it to decide on recording.
            return m_safiEndOfSweep;
        }

        void DoPostStatus(SaResultsFI safiResults, SaFiInteractorCargo guide) {
            GpsaSpec workSpec = (GpsaSpec)guide.ObjectSaSpec;
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            // During playback the status comes from the recorded trace status, not from hardware,
            // and only the trace count is refreshed. MeasUncal is ORed, so an uncal found earlier
            // in this sweep is kept.
            if ((null != guide.ObjectSaRecorder) && guide.IsDoingPlayback) {
                results.WasAdcOverRange = m_RecPlayTraceStatus.WasAdcOverRange;
                results.MeasUncal |= m_RecPlayTraceStatus.WasMeasUncal; // preserve
                results.ResultSweepTime = m_RecPlayTraceStatus.ResultSweepTime;
                CheckSetTraceCountResults(guide);
                return;
            }
            CheckSetStateResults(safiResults, guide, workSpec.Derived.IsZerospanMode, safiResults.WasAdcOverRange);
        }

        void DoMeasComplete(SaResultsFI safiResults, SaFiInteractorCargo guide) {
            //  Note - this worker may complete several (possibly fractional..) measurement cycles at the same
            //  settings without reposting specs to hardware.
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            // The MeasComplete guard makes repeated completion messages for the same results count
            // once. InitResultsForSweep clears it before each sweep.
            if (!results.MeasComplete) {
                CheckFormDiagRfTunePositionTrace(safiResults, guide);
                guide.TraceProc.IncrementTraceCounter();
                results.MeasComplete = true; // may get updated in post status too
                if (safiResults.WasAdcOverRange) {
                    doSignalAdcOverRange();
                }
                // For example, a terminal count of 4 makes AllMeasComplete true once the trace
                // counter reaches 4; with no terminal count one completion is enough.
                int completionCount = (guide.AnyMajorCycleTerminalCount > 0) ? guide.AnyMajorCycleTerminalCount : 1;
                results.AllMeasComplete = (guide.TraceProc.GetTraceCounter() >= completionCount);
                // Recording is considered only when the last ReceiveBuckets call reached the end
                // of the sweep and a recorder is present.
                if (m_safiEndOfSweep && (null != guide.ObjectSaRecorder)) {
                    HandleAnyRecordingNeeds(guide);
                }
            }
        }
        void DoPostData(SaFiInteractorCargo guide) {
            GpsaSpec workSpec = (GpsaSpec)guide.ObjectSaSpec;
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            // Posts only the bucket range from the latest ProcessBuckets call, then reports
            // progress as the share of buckets processed. InhibitPanZoomDistortion is cleared
            // here, while the repost methods set it.
            CheckPostRecPlayStatistics(guide);
            results.PostTraceResults(guide.TraceProc,
                workSpec.Snapshot.TraceControl.MechanicalAmplitudeUnit,
                workSpec.Snapshot.TraceControl.NumActiveTraces,
                m_safiStartBucket, m_safiStopBucket);
            results.PostLimitLineResults(guide.TraceProc);
            CheckPostChannelResults(guide);
            results.InhibitPanZoomDistortion = false;
            int percentDone = guide.TraceProc.PercentDoneBuckets(m_safiBucketsProcessed);
            ReportIncrementalResults(percentDone, results);
        }

        void CheckFormDiagRfTunePositionTrace(SaResultsFI safiResults, SaFiInteractorCargo guide) {
            GpsaSpec spec = (GpsaSpec)guide.ObjectSaSpec;
            // The fourth trace is a diagnostic trace. It is built only when the hardware logged RF
            // tunings and that trace is live.
            const int /*traceNumberZeroBased*/ specialRfTuneTraceIndex = 3; // A GPSA back-door trace
            if ((safiResults.SaRfTunings.Count > 0) && (spec.Snapshot.TraceControl.TheTraceStates[specialRfTuneTraceIndex] == TraceState.Live)) {
                int length = m_traceProc.CurrTraceLength;
                double[] traceData = new double[length];
                double[] tracFreqs = m_traceProc.CurrentAxisX();
                // Half the spacing of the first two axis points gives each bin's edges, so the
                // axis is taken as evenly spaced.
                double halfBin = (tracFreqs[1] - tracFreqs[0]) / 2;
                int start = 0;
                var ts = safiResults.SaRfTunings;
                // The tunings are sorted in place by RF frequency so one forward pass over the
                // bins can merge them.
                ts.Sort(delegate(SaReceiverRfTuning lhs, SaReceiverRfTuning rhs) {
                    return lhs.RfFreq.CompareTo(rhs.RfFreq);
                });
                int countTs = ts.Count; 
                // Each bin starts at -5 and loses 7.5 for every VCO tuning and 10 for every other
                // tuning in the range low edge to just below the high edge. For example, two VCO
                // tunings in a bin give -20. The first inner loop skips tunings below the bin,
                // stopping at the last entry; the second consumes those inside it.
                for (int i = 0; i < length; i++) {
                    double val = -5;
                    double freqLow = tracFreqs[i] - halfBin;
                    double freqHigh = tracFreqs[i] + halfBin;
                    if (start < countTs) {
                        double loCandidate = ts[start].RfFreq;
                        while (loCandidate < freqLow) {
                            if (start >= countTs-1) { // stop iterating if at last entry.
                                break;
                            }
                            loCandidate = ts[++start].RfFreq;
                        }
                        while (start < countTs && (loCandidate >= freqLow && loCandidate < freqHigh)) {
                            val -= (ts[start].TuneType == RfTuneType.VCO) ? 7.5 : 10.0;
                            if (++start < countTs) {
                                loCandidate = ts[start].RfFreq;
                            }
                        }
                    }
                    traceData[i] = val;
                }
                m_traceProc.CopyInTraceData(specialRfTuneTraceIndex,traceData, 0.0);
            }
        }

        void HandleAnyRecordingNeeds(SaFiInteractorCargo guide) {
            GpsaSpec workSpec = (GpsaSpec)guide.ObjectSaSpec;
            SARecordPlayback rp = (SARecordPlayback)guide.ObjectSaRecorder;
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;

            // A frequency-mask-trigger event is signalled only while recording is armed, in Record
            // state, with no pending state changes. It also needs a mask limit line on, a hit in
            // the raw data, and recording time not yet expired.
            if (rp.NoPendingStateChanges() && rp.IsCurrentState(SaRpActionState.Record) &&
                rp.IsFMTRecordingArmed()) {
                bool signalFMTtriggered = false;
                if (workSpec.Derived.AnyFreqMaskTriggerLimitLineOn) { // FMT recording only
                    signalFMTtriggered = guide.TraceProc.CheckRawDataForFMT();
                }

                if (signalFMTtriggered && !rp.RecordDurationHasExpired()) {
                    rp.SignalEventFMT();
                }
            }
            // The current sweep's status is stored next to the raw buffer so playback can restore
            // it. Feedback can ask for a counter reset, applied on the next loop iteration, or
            // flag a fatal recorder error.
            if (rp.NeedARecordingNow()) {
                m_RecPlayTraceStatus.ResultSweepTime = results.ResultSweepTime;
                m_RecPlayTraceStatus.WasMeasUncal = results.MeasUncal;
                m_RecPlayTraceStatus.WasAdcOverRange = results.WasAdcOverRange;
                var theFeedback = rp.RecordData(guide.TraceProc.RecordingSourceBuf(), m_RecPlayTraceStatus);
                if (theFeedback.ResetTraceCounters) {
                    m_forceResetTraceCounters = true;
                }
                if (theFeedback.FatalError) {
                    results.RecPlaybackFatalError = true;
                }
            }
        }


        /** Whether from insufficient power, or from socket message the cancel
		 * 	completion result is true. */
        bool InteractionTnLFI(FISpec fiSpec, SaFiInteractorCargo guide) {
            //  This work is purposefully much simpler than the full interactor because result data expectations are simpler.
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            // The tune-and-listen run works on the object returned by GpsaClone, with its
            // measurement and trigger type overridden.
            FISpec fiSpecTnL = (FISpec)fiSpec.GpsaClone();
            bool cancelComplete = false;

            //  Following two statements are vital - do not delete!
            fiSpecTnL.MeasurementType = FISpec.MeasurementTypeEnum.TNL; // no trace.
            fiSpecTnL.TriggerType = FISpec.TriggerTypeEnum.FREE_RUN;    // easier result data flow.

            // FI events are engaged only for the duration of this wait and are disengaged before
            // returning.
            m_safiConnection.BeginInteraction();
            m_safiConnection.EngageFIEvents(true);
            FILite.Instance.FILRun(fiSpecTnL, Session);
            bool awaitingPing = true;
            bool exitWait = false;
            // The loop blocks on connection messages. CANCEL and EXIT abort the hardware and mark
            // the result but do not end the wait; only MEAS_COMPLETE ends it. BUSY, ERROR and
            // other messages are ignored.
            while (!exitWait) {
                SAFI_QMessage status = m_safiConnection.GetNextMessage();
                switch (status) {
                    case SAFI_QMessage.MEAS_COMPLETE: {
                            if (awaitingPing) {
                                awaitingPing = false;
                                var cfg = CalFileGrid.Instance;
                                // When the cal-grid value SA_DIAG_TNL_HANDSHAKE_PING is positive,
                                // the first completion copies the raw buckets into the fourth
                                // diagnostic trace and posts them at 100 percent.
                                int handshakePingAsAllowed = cfg.getIntValue(GridTag.SA_DIAG_TNL_HANDSHAKE_PING);
                                if (handshakePingAsAllowed > 0) {
                                    const int startBucket = 0;
                                    int stopBucket = 0;
                                    bool endOfSweep = false;
                                    ReceiveBuckets(fiSpecTnL.SaResults, guide, startBucket, out stopBucket, out endOfSweep);
                                    const int RF_REF_TRACE_NUMBER_0_BASED = 3; // A GPSA back-door trace
                                    guide.TraceProc.CopyRawToTrace(RF_REF_TRACE_NUMBER_0_BASED, WorkSpec.Snapshot.StartFrequency, WorkSpec.Snapshot.StopFrequency, stopBucket);
                                    results.PostTraceResults(guide.TraceProc, WorkSpec.Snapshot.TraceControl.MechanicalAmplitudeUnit, Constants.NumTraces, startBucket, stopBucket);
                                    ReportIncrementalResults(100, results);
                                }
                            }
                        }
                        exitWait = true;
                        break;
                    case SAFI_QMessage.CANCEL: {
                            FILite.Instance.FILAbort();
                            awaitingPing = false;
                            cancelComplete = true;
                        }
                        break;
                    case SAFI_QMessage.EXIT: {
                            FILite.Instance.FILAbort();
                            awaitingPing = false;
                            cancelComplete = true;
                        }
                        break;
                    case SAFI_QMessage.BUSY:
                    case SAFI_QMessage.ERROR: {
                        }
                        break;
                    default: break;
                }
            }
            m_safiConnection.EngageFIEvents(false);
            return cancelComplete;
        }

        void doSignalAdcOverRange() {
            // A publishing failure is written to the console and swallowed, so an over-range
            // report cannot end the sweep.
            try {
                SessionId.PublishEverywhere(StatusSeverity.Failed, AppError.GpsaMechanicalAdcOverRange);
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }
        }

        bool ProcessCalDataIF(FISpec fispec, double[] tdat) {
            DMsg.p1("FeatureController CAL DATA PROCESS begin...");
            bool ok = false;

            try {
                // The trace must have odd length and be in IF-response diagnostic mode, either
                // fine (SWEEP) or coarse (FFT). Any failure, including unknown filter shapes, ends
                // in the catch and returns false.
                if ((tdat.Length % 2) == 0) {
                    throw new Exception("Need Odd Length trace");
                }
                bool mode_adj_fine = (fispec.SaDiagIfResponseMode == true) && (FISpec.MeasurementTypeEnum.SWEEP == fispec.MeasurementType);
                bool mode_adj_coarse = (fispec.SaDiagIfResponseMode == true) && (FISpec.MeasurementTypeEnum.FFT == fispec.MeasurementType);
                if (mode_adj_fine == false && mode_adj_coarse == false) {
                    throw new Exception("Mode setup not correct");
                }
                double measFilterBw_Hz = 1e6;
                int externalFileID = 0;
                bool aifSpectrumNotInverted = false;
                // Given data is evenly divided around lo-center data point   
                if (mode_adj_coarse) {
                    measFilterBw_Hz = 2.5e6;
                    // Coarse data uses a 2.5 MHz window, and its file id is the cal-grid base id
                    // plus the recommended band for the centre frequency.
                    int whichCalBand = BandsSA.Instance.recommendedBand(fispec.CenterFreq);
                    aifSpectrumNotInverted = !BandsSA.Instance.IsAifSpectrumInverted(whichCalBand);
                    externalFileID = CalFileGrid.Instance.getExternalFileID(GridTag.SA_AIF_FILE_ID) + whichCalBand;
                }
                else if (mode_adj_fine) {
                    if (fispec.IfBwSelect == FISpec.DifFilterShapeEnum.IF_GAUSS_250K_CHANNEL) {
                        externalFileID = CalFileGrid.Instance.getExternalFileID(GridTag.SA_BW250k_FILE_ID);
                        measFilterBw_Hz = 550e3;
                    }
                    else if (fispec.IfBwSelect == FISpec.DifFilterShapeEnum.IF_GAUSS_25K_CHANNEL) {
                        externalFileID = CalFileGrid.Instance.getExternalFileID(GridTag.SA_BW25k_FILE_ID);
                        measFilterBw_Hz = 105e3;
                    }
                    else if (fispec.IfBwSelect == FISpec.DifFilterShapeEnum.IF_GAUSS_2P5K_CHANNEL) {
                        externalFileID = CalFileGrid.Instance.getExternalFileID(GridTag.SA_BW2p5k_FILE_ID);
                        measFilterBw_Hz = 10.5e3;
                    }
                    else if (fispec.IfBwSelect == FISpec.DifFilterShapeEnum.IF_GAUSS_250_CHANNEL) {
                        externalFileID = CalFileGrid.Instance.getExternalFileID(GridTag.SA_BW250_FILE_ID);
                        measFilterBw_Hz = 1050;
                    }
                    else {
                        throw new Exception("DIF BW not correct");
                    }
                }
                // The window is measured in points on each side of the centre. For example, a 10
                // MHz span over 1001 points gives a 10 kHz bin; a 550 kHz window then gives a step
                // of 55, so 111 values are saved after the bin width in sdat[0]. The step is
                // capped at the centre index.
                double measPointBw_Hz = fispec.SpanFreq / (tdat.Length - 1);
                int mid_dex = (tdat.Length - 1) / 2;
                int sym_dex_step = (int)Math.Round(measFilterBw_Hz / measPointBw_Hz);
                if (sym_dex_step > mid_dex) {
                    sym_dex_step = mid_dex;
                }
                int num_tdat_saved = 2 * sym_dex_step + 1;
                double[] sdat = new double[num_tdat_saved + 1];
                sdat[0] = measPointBw_Hz;
                double centerRefVal_dB = tdat[mid_dex];
                for (int k = 0; k < num_tdat_saved; k++) {
                    int data_dex = mid_dex - sym_dex_step + k;
                    // Following will negate frequency spectrum
                    if (aifSpectrumNotInverted) {
                        // When the AIF spectrum is not inverted, the saved data runs from the high
                        // side down, so k=0 reads the point at mid plus step.
                        data_dex = mid_dex + sym_dex_step - k;
                    }
                    // Subcenter axis from dB data
                    sdat[k + 1] = tdat[data_dex] - centerRefVal_dB;
                }
                CalFileGrid.Instance.setFileData(externalFileID, sdat);
                DMsg.p1("FeatureController CAL DATA PROCESS Success.");
                ok = true;
            }
            catch (Exception) {
                ok = false;
            }

            return ok;
        }


        #endregion Local DoWork
        #region Helpers for DoWork

        /// <summary>
        /// Span limits depend on the derived measurement, and a later check overrides an earlier
        /// one. Channel power allows from the integrating bandwidth up to that times points/10; for
        /// example, 1 MHz with 401 points allows up to 40.1 MHz. Occupied bandwidth sets only a 10
        /// Hz minimum and keeps whatever maximum was set before.
        /// </summary>
        bool MeasCheckSpecUncal(GpsaSpec spec) {
            bool uncalByFrequencySpec = false;
            double minimum, maximum;
            minimum = 0;
            maximum = Constants.SaMaxSpan;
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower)) {
                minimum = spec.Snapshot.cpIntegratingBW;
                maximum = minimum * spec.NumberOfPoints() / 10;
            }
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower)) {
                minimum = spec.Derived.AcpDerivedSpan;
                maximum = minimum * spec.NumberOfPoints() / 25;
            }
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.OccupiedBW)) {
                minimum = 10; // hz.
            }
            double legalityTestValue = spec.Snapshot.SpanFrequency;
            if ((legalityTestValue < minimum) || (legalityTestValue > maximum)) {
                uncalByFrequencySpec = true;
            }
            return uncalByFrequencySpec;
        }


        /// <summary>
        /// The full translation from settings to FISpec runs only when the dirty flag is set, and
        /// that flag is cleared on entry. Later compound-loop sweeps therefore skip it. The
        /// data-ready rates and cal-grid overrides at the end run on every call.
        /// </summary>
        void SpecifySAFI(GpsaSpec spec, FISpec fispec, out bool specificationUncal) {
            #region Local variable Set-Up
            GPSA_Settings settings = spec.Snapshot; // convenient temporary for use of snapshot settings
            specificationUncal = false;
            fispec.Dirty = m_dirtyNextMainSAFI;
            m_dirtyNextMainSAFI = false; // backstop it - used and maintained for aditional tweaks above GpsaSpec input to FISpec
            #endregion
            if (fispec.Dirty) {
                // Top-level gpsa setups arrive through GpsaSpec.  DO NOT extend FISpec with these..
                fispec.SaWideSecondIfMode = (settings.DiagControl.SecondIfWidth == SecondIfWidthMode.Wide_25M);
                // External gain is removed from the display by a negative offset; for example, 10
                // dB of gain gives -10 dB.
                fispec.TraceOffset_dB = - settings.ExternalGain_dB;
                fispec.StartFreq = settings.StartFrequency;
                fispec.StopFreq = settings.StopFrequency;
                fispec.BandLock = settings.DiagControl.BandLock;
                // Dual-channel DIF is on unless the simulation mode is SingleChannel or
                // EnableGatedStep; FRONT_DECOUPLED turns it off again below.
                fispec.SaDualChannelDifMode = !((DiagSimMode.SingleChannel == settings.DiagControl.SimulationMode) ||
                    (DiagSimMode.EnableGatedStep == settings.DiagControl.SimulationMode));
                fispec.SaRawSimSignalOn = (DiagSimMode.SimRawSignal == settings.DiagControl.SimulationMode);
                // Ind. Source Mode and other sweep extras
                if (settings.SourceControl.IndepSourceEnable) {
                    if (settings.SourceControl.IndepSourceMode ==
								IndependentSourceMode.IndepCW) {
                        fispec.IndepSourceMode = FISpec.SaIndependentSourceModeEnum.INDEP_TRACK;
                    }
                    if (settings.SourceControl.IndepSourceMode ==
								IndependentSourceMode.StimRespTrackingSweep) {
                        fispec.IndepSourceMode = FISpec.SaIndependentSourceModeEnum.FRONT_DECOUPLED;
                        fispec.SaDualChannelDifMode = false; // necessary in FRONT_DECOUPLED mode
                    }
                    fispec.IndepSourceCwFreq = settings.SourceControl.IndepSourceCwFrequency;
                    fispec.IndepSourcePowerLevel = -settings.SourceControl.IndepSourceAttenuation;
                }
                else {
                    fispec.IndepSourceMode = FISpec.SaIndependentSourceModeEnum.NORMAL_SWEEP;
                }

                // Following two lines are gpsa only
                if (spec.Derived.IsZerospanMode) {
                    // Outside zero span the sweep time is not written here.
                    fispec.SweepTime = settings.ZspanSweepTime; // ignoring phase noise
                }
                // Trigger types other than the three mapped, or specs that disallow triggers, stay
                // FREE_RUN.
                fispec.TriggerType = FISpec.TriggerTypeEnum.FREE_RUN; // assume freerun = no trigger output
                if (spec.TriggersAllowed()) {
                    switch (settings.TriggerControl.TriggerType) {
                        case TriggerTypeEnum.Freerun:
                            fispec.TriggerType = FISpec.TriggerTypeEnum.FREE_RUN;
                            break;
                        case TriggerTypeEnum.External:
                            fispec.TriggerType = FISpec.TriggerTypeEnum.TRIG_EXTERN;
                            break;
                        case TriggerTypeEnum.Video:
                            fispec.TriggerType = FISpec.TriggerTypeEnum.VIDEO;
                            break;
                    }
                }
                fispec.TriggerSlope = (settings.TriggerControl.TriggerSlope == TriggerSlopeEnum.Positive) ?
                    FISpec.TriggerSlopeEnum.TRIG_POS_EDGE : FISpec.TriggerSlopeEnum.TRIG_NEG_EDGE;

                // Seconds become milliseconds; for example, 0.02 s gives 20 ms.
                fispec.TriggerDelayTime_mS = settings.TriggerControl.TriggerDelayOn ?
                    settings.TriggerControl.TriggerDelay * 1000.0 : 0.0;

                fispec.TriggerLevel_dBm = settings.TriggerControl.TriggerLevel_dBm;

                double autoTriggerTime_ms = settings.TriggerControl.AutoTriggerOn ?
                    settings.TriggerControl.AutoTriggerTime * 1000.0 : 0.0; // zero is no auto-trigger
                // Rounding up keeps any nonzero auto-trigger time from becoming zero; 1.0004 s
                // becomes 1001 ms.
                fispec.AutoTriggerTime_mS = (int)Math.Ceiling(autoTriggerTime_ms);

                bool adjustModeActive = (AdjustmentModeEnum.DISABLED != settings.DiagControl.AdjustmentMode);
                // Auto compensation is on unless an adjustment mode is active; On and Off are
                // taken as given.
                fispec.SaGainCompOn = (CompensationControlMode.Auto == settings.DiagControl.SaGainCompensation) ?
                    !(adjustModeActive) :
                    (CompensationControlMode.On == settings.DiagControl.SaGainCompensation);
                fispec.SaRfCompOn = (CompensationControlMode.Auto == settings.DiagControl.SaRfCompensation) ?
                    !(adjustModeActive) :
                    (CompensationControlMode.On == settings.DiagControl.SaRfCompensation);
                fispec.SaIfCompOn = (CompensationControlMode.Auto == settings.DiagControl.SaIfCompensation) ?
                    !(adjustModeActive) :
                    (CompensationControlMode.On == settings.DiagControl.SaIfCompensation);
                fispec.SaTempCompOn = (CompensationControlMode.Auto == settings.DiagControl.SaTempCompensation) ?
                    !(adjustModeActive) :
                    (CompensationControlMode.On == settings.DiagControl.SaTempCompensation);

                // In Auto, narrow VCO resolution is on for any active adjustment mode except
                // VCO_PEG, or in FRONT_DECOUPLED source mode; otherwise it follows FiveK.
                fispec.SaDiagNarrowVcoRezMode = (VCOResolutionMode.Auto == settings.DiagControl.VCOResMode) ?
                        (adjustModeActive && AdjustmentModeEnum.VCO_PEG != settings.DiagControl.AdjustmentMode) ||
                        (FISpec.SaIndependentSourceModeEnum.FRONT_DECOUPLED == fispec.IndepSourceMode) :
                        (VCOResolutionMode.FiveK == settings.DiagControl.VCOResMode);
                fispec.SaDiagIfResponseMode = (AdjustmentModeEnum.RESPONSE_COARSE == settings.DiagControl.AdjustmentMode) ||
                                              (AdjustmentModeEnum.RESPONSE_FINE == settings.DiagControl.AdjustmentMode);
                fispec.SaDiagDisableNcoComp = (AdjustmentModeEnum.VCO_PEG == settings.DiagControl.AdjustmentMode);
                fispec.SaDiagFftOddChunksOnly = (AdjustmentModeEnum.MISTUNE == settings.DiagControl.AdjustmentMode) ||
                                                (AdjustmentModeEnum.VCO_PEG == settings.DiagControl.AdjustmentMode);
                fispec.SaFftDetectFreqLocks = false;

                // Step sweeps become SWEEP, or ZSP in zero span; every other sweep type becomes
                // FFT.
                bool isSweepType = (SASweepType.Step == spec.Derived.SweepType);
                if (isSweepType) {
                    if (spec.Derived.IsZerospanMode) {
                        fispec.MeasurementType = FISpec.MeasurementTypeEnum.ZSP;
                    }
                    else {
                        fispec.MeasurementType = FISpec.MeasurementTypeEnum.SWEEP;
                    }
                }
                else {
                    fispec.MeasurementType = FISpec.MeasurementTypeEnum.FFT;
                }
                // We will no linger do 256-Max TNL in this application.

                // More detail settings
                int npoints = spec.NumberOfPoints();
                fispec.NumPoints = npoints;
                // -1 leaves gated-step point mode off. Gated-step simulation uses the point count
                // capped at 256, so 401 points give 256 and 101 give 101.
                fispec.SaGatedStepPointMode = -1;
                if (settings.DiagControl.SimulationMode == DiagSimMode.EnableGatedStep) {
                    fispec.SaGatedStepPointMode = npoints < 256 ? npoints : 256;
                }
                fispec.ResBw = spec.Derived.EffectiveResBw;
                fispec.IfBwSelect = spec.Derived.IfBwFilterShape;
                // Auto is not expected after derivation and falls back to POSITIVE; an unlisted
                // value leaves the previous detector.
                switch (spec.Derived.Detector) {
                    case DetectionMode.Auto:
                        fispec.DetectorMode = FISpec.DetectorModeEnum.POSITIVE;
                        DMsg.p0("WOOPS! DerivedDetector AUTO?");
                        break;
                    case DetectionMode.Normal:
                        fispec.DetectorMode =  FISpec.DetectorModeEnum.NORMAL;
                        break;
                    case DetectionMode.Positive:
                        fispec.DetectorMode = FISpec.DetectorModeEnum.POSITIVE;
                        break;
                    case DetectionMode.Negative:
                        fispec.DetectorMode = FISpec.DetectorModeEnum.NEGATIVE;
                        break;
                    case DetectionMode.Average:
                        fispec.DetectorMode = FISpec.DetectorModeEnum.AVERAGE;
                        break;
                    case DetectionMode.Sample:
                        fispec.DetectorMode = FISpec.DetectorModeEnum.SAMPLE;
                        break;
                }
                switch (spec.Derived.AverageType) {
                    case AverageTypeEnum.Auto:
                        fispec.AverageType = FISpec.AverageTypeEnum.LOG_AVG;
                        DMsg.p0("WOOPS! DerivedAverageType AUTO?");
                        break;
                    case AverageTypeEnum.LogAvg:
                        fispec.AverageType = FISpec.AverageTypeEnum.LOG_AVG;
                        break;
                    case AverageTypeEnum.PowerAvg:
                        fispec.AverageType = FISpec.AverageTypeEnum.POWER_AVG;
                        break;
                }

                fispec.ReceiverAtten = (int) settings.RfAttenuation;
                fispec.PreampOnState = settings.PreampOnState;
                fispec.SaDwellCyclesPerBin = settings.MinimumDwellPerBin;
                const int maxDwellAvereageLenght = 4998;
                int backgroundAvgLen = spec.Derived.VbwAverageLength;
                // Average lengths above 4998 are clamped and marked uncal; for example, 6000
                // becomes 4998.
                if (backgroundAvgLen > maxDwellAvereageLenght) {
                    backgroundAvgLen = maxDwellAvereageLenght;
                    specificationUncal = true;
                }
                fispec.SaDwellAverageCount = backgroundAvgLen;
                fispec.VidBw = spec.Snapshot.VideoBandwidth;
                // Dwell cycles are raised to the average count; for example, dwell 10 with average
                // 50 gives dwell 50. With an Average detector, a larger dwell instead raises the
                // average count: dwell 100, average 50 gives average 100.
                if (fispec.SaDwellCyclesPerBin < fispec.SaDwellAverageCount) {
                    fispec.SaDwellCyclesPerBin = fispec.SaDwellAverageCount;
                }
                else if (fispec.SaDwellCyclesPerBin > fispec.SaDwellAverageCount && DetectionMode.Average == spec.Derived.Detector) {
                    fispec.SaDwellAverageCount = fispec.SaDwellCyclesPerBin;
                }
                // what is this?? should it be a constant ... SaMaxMeasTime ..
                double specTime_sec = 2.0e7;
                int samples = fispec.SaDwellCyclesPerBin;
                // For example, one dwell cycle, a 1 GHz span and 10 Hz RBW give 1e8, above the 2e7
                // limit, so the spec is uncal.
                double measTime_sec = ((double)samples * fispec.SpanFreq) / fispec.ResBw;
                if (measTime_sec > specTime_sec) {
                    specificationUncal = true;
                }
                fispec.SaDiagIfAttenDrive = (int)settings.DiagControl.IfAttenuation;
                // Spur dodging needs the setting on, no MISTUNE adjustment, and both IF-response
                // and narrow-VCO diagnostics off.
                fispec.SaEnableSpurDodging = settings.DiagControl.EnableSpurDodging &&
                     settings.DiagControl.AdjustmentMode != AdjustmentModeEnum.MISTUNE &&
                     fispec.SaDiagIfResponseMode == false && fispec.SaDiagNarrowVcoRezMode == false;

                // Demod types other than the three mapped leave the previous value.
                switch (settings.TnLControl.DemodType) {
                    case SaTuneAndListenDemodType.AM:
                        fispec.SaTnLDemodType = FISpec.TnLDemodTypeEnum.AM;
                        break;
                    case SaTuneAndListenDemodType.FM_Narrow:
                        fispec.SaTnLDemodType = FISpec.TnLDemodTypeEnum.FM_Narrow;
                        break;
                    case SaTuneAndListenDemodType.FM_Wide:
                        fispec.SaTnLDemodType = FISpec.TnLDemodTypeEnum.FM_Wide;
                        break;
                }
                fispec.SaTnLListenTime = settings.TnLControl.ListenTime;
                fispec.SaTnLTuneFrequency = settings.TnLControl.TuneFrequency;
                fispec.SaTnLVolumePercent = (int)settings.TnLControl.AudioVolume;
            }
            // Following may not be dirty...
            fispec.CountDataReadyRate = 1;
            fispec.MinMsDataReadyRate = 500;  // 1/2 second out of given 600ms requested sweep time.
            // Rate thresholds are suppressed for FRONT_DECOUPLED source mode with a span under 1
            // MHz and RBW under 10 kHz.
            bool suppressDataRateThresholds = (FISpec.SaIndependentSourceModeEnum.FRONT_DECOUPLED == fispec.IndepSourceMode) &&
                                                        fispec.SpanFreq < 1e6 && fispec.ResBw < 1e4;
            // Both rate branches apply only to non-dirty specs, meaning sweeps after the first in
            // a compound cycle or with unchanged settings.
            if (settings.DiagControl.SimulationMode == DiagSimMode.EnableGatedStep && !fispec.Dirty) {
                // This is optimized for the TripleOne UI design
                fispec.CountDataReadyRate = fispec.NumPoints + 1;
            }
            else if (fispec.MeasurementType == FISpec.MeasurementTypeEnum.SWEEP && (!fispec.Dirty) && (!suppressDataRateThresholds)) {
                // Dwell and aggressive 'soft control' of data-ready rate effectively limits how responsive the GPSA UI is.   
                //  So the next stanza makes the rate limitations less restrictive (and therefore more responsive) as the number of dwell cycles goes lower
                //  or as the resbw value goes higher!  They appear to be crude output measurement time controls!
                double measTime_sec = (fispec.SaDwellCyclesPerBin * fispec.SpanFreq) / fispec.ResBw;
                double crudeLimitingTheshold = 5000; // ms
                // For example, RBW 1 kHz gives a threshold of 250. Dwell 1 over a 300 kHz span
                // gives 300; that first falls under the threshold at k=2, so 401 points yield
                // 401/2+1 = 201. If no k up to 32 qualifies, the rate stays 1.
                if (fispec.ResBw <= 301) {
                    crudeLimitingTheshold = 100;
                }
                else if (fispec.ResBw <= 1001) {
                    crudeLimitingTheshold = 250;
                }
                else if (fispec.ResBw <= 3001) {
                    crudeLimitingTheshold = 700;
                }
                else if (fispec.ResBw <= 10001) {
                    crudeLimitingTheshold = 1750;
                }
                else if (fispec.ResBw <= 30001) {
                    crudeLimitingTheshold = 3333;
                }
                else {
                    crudeLimitingTheshold = 5000;
                }
                for (int k = 1; k <= 32; k *= 2) {
                    if (measTime_sec < crudeLimitingTheshold * k) {
                        fispec.CountDataReadyRate = (fispec.NumPoints / k) + 1;
                        break;
                    }
                }

            }
            // DiagCalFile-Driven rate impact
            const int OutOfBandRate = 0;
            CalFileGrid cfg = CalFileGrid.Instance;
            int theSelectDataReadyRate = cfg.getIntValue(GridTag.SA_DIAG_DATA_READY_COUNT);
            int theMinMsReadyRate = cfg.getIntValue(GridTag.SA_DIAG_DATA_READY_MIN_MS);
            // Positive cal-grid values override the computed rates; zero or negative values leave
            // them.
            if (theSelectDataReadyRate > OutOfBandRate) {
                fispec.CountDataReadyRate = theSelectDataReadyRate;
            }
            if (theMinMsReadyRate > OutOfBandRate) {
                fispec.MinMsDataReadyRate = theMinMsReadyRate;
            }
            fispec.SaDiagEnableRfTuningLog = cfg.getBoolValue(GridTag.SA_DIAG_ENABLE_RF_TUNE_LOG);
        }

        public void CancelAsync() {
            // The base call raises CancellationPending, which is checked between sweeps. The
            // CANCEL message reaches a sweep already waiting on the connection; the
            // tune-and-listen loop, for example, aborts the hardware when it sees it.
            base.CancelAsync();
            m_safiConnection.PostMsg(SAFI_QMessage.CANCEL);
        }

        public void ReturnEarly() {
            // EXIT is handled like CANCEL in the tune-and-listen loop but leaves
            // CancellationPending unset.
            m_safiConnection.PostMsg(SAFI_QMessage.EXIT);
        }

        // returns count
        int ReceiveBuckets(SaResultsFI safiResults, SaFiInteractorCargo guide, int startBucket, out int stopBucket, out bool endOfSweep) {
            // There are three sources. Playback and simulation fill the whole buffer at once, so
            // stopBucket is the last index. Hardware fills from startBucket up to whatever is
            // available. For example, with 401 buckets, start 0 and stop 150 return 151 and no end
            // of sweep; start 151 and stop 400 return 250 and end the sweep.
            double[] copyInBuffer = guide.TraceProc.RawDataFI;
            if ((null != guide.ObjectSaRecorder) && guide.IsDoingPlayback) {
                SARecordPlayback recPlayTarget = (SARecordPlayback)guide.ObjectSaRecorder;
                bool validPlayBack = recPlayTarget.GetPlayback(copyInBuffer, ref m_RecPlayTraceStatus);
                stopBucket = (copyInBuffer.Length - 1); // whether true or not!
                // Failed playback still reports a full buffer, but it marks the results with a
                // fatal recorder error.
                if (!validPlayBack) {
                    GPSA_ControllerResults controllerResults = (GPSA_ControllerResults)guide.ObjectSaResults;
                    controllerResults.RecPlaybackFatalError = true;
                }

            }
            else if (null != guide.FeaConSimGen) {
                // This could have been handled for WorkerThreadTest also, but not needed thus far...
                guide.FeaConSimGen.GenSimFIResults(ref copyInBuffer);
                stopBucket = (copyInBuffer.Length - 1);
            }
            else {
                stopBucket = safiResults.GetAvailableSaBuckets(copyInBuffer, startBucket);
            }
            endOfSweep = (stopBucket >= (copyInBuffer.Length - 1));
            return stopBucket - startBucket + 1;
        }
        #endregion
        #region CDF Controller Interface Completion Methods
        public void SubmitRecallTrace(int traceIndex, double[] data, double startX, double stopX) {
            // Writes directly into the main trace processor with the given frequency range,
            // outside any sweep.
            m_traceProc.SetTraceData(traceIndex, data, startX, stopX);
        }
        /// <summary>
        /// Takes effect at the start of the next DoWork call, not during a sweep already running.
        /// </summary>
        public void ForceResetTraces() { m_forceResetTraces = true; }

        /// <summary>
        /// Reposts existing traces without sweeping, for example after display changes.
        /// InhibitPanZoomDistortion is set on this repost and cleared by DoPostData on live sweeps.
        /// </summary>
        public void RePostTraceResults(int numActiveTraces, YAxisUnit mechUnit) {
            if (m_results == null) {
                m_results = new GPSA_ControllerResults();
            }
            m_results.PostTraceResults(m_traceProc, mechUnit, numActiveTraces, 0, -1);
            m_results.InhibitPanZoomDistortion = true;
            ReportIncrementalResults(100, m_results);
        }

        void CheckPostRecPlayStatistics(SaFiInteractorCargo guide) {
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            if (null != guide.ObjectSaRecorder) {
                SARecordPlayback rp = (SARecordPlayback)guide.ObjectSaRecorder;
                // Statistics are copied into the results only while the recorder is not Off.
                if (!(rp.IsCurrentState(SaRpActionState.Off))) {
                    rp.GetRecentPostings(out results.RecPlayTraceCount,
                        out results.RecPlayTraceTotal,
                        out results.RecPlayStateCount,
                        out results.RecPlayStateTotal,
                        out results.RecPlayTickTime,
                        out results.RecPlayStateFlag,
                        out results.RecRemainingTickTime,
                        out results.RecSegmentCounter);
                }
            }
        }
        /// <summary>
        /// Re-runs channel processing on the current trace 0 with the given spec, then posts traces
        /// and channel results at 100 percent; no recorder is involved.
        /// </summary>
        public void RePostAllResults(GpsaSpec spec) {
            if (m_results == null) {
                m_results = new GPSA_ControllerResults();
            }
            GPSA_ControllerResults results = m_results;
            SaFiInteractorCargo cargo = new SaFiInteractorCargo(null, m_results, m_traceProc, spec,
                /*note null arg*/-1, m_chanPowProc, null, false, null);
            CheckDoChannelProcessing(cargo);
            results.PostTraceResults(m_traceProc, spec.Snapshot.TraceControl.MechanicalAmplitudeUnit, spec.Snapshot.TraceControl.NumActiveTraces,
                0, -1);
            CheckPostChannelResults(cargo);
            results.InhibitPanZoomDistortion = true;
            ReportIncrementalResults(100, results);
        }
        #endregion CDF Controller Interface Completion Methods
        #region Helpers for Sweep Interactors - member/ instance specific

        /// <summary>
        /// The trace processor consumes the raw buckets and may ask for a counter reset, applied on
        /// the next sweep iteration. Channel processing needs the whole trace, so it runs only at
        /// end of sweep. Markers and limits update over the processed range.
        /// </summary>
        int ProcessBuckets(SaFiInteractorCargo guide, int startBucket, int stopBucket, bool endOfSweep) {
            bool forceTraceCounterReset = false;
            int countDelta = guide.TraceProc.ProcessRawBuckets(startBucket, stopBucket, endOfSweep, ref forceTraceCounterReset);
            if (forceTraceCounterReset) {
                m_forceResetTraceCounters = true;
            }
            if (endOfSweep) {
                CheckDoChannelProcessing(guide);
            }
            guide.TraceProc.CheckUpdateMarkers(startBucket, stopBucket, Session);
            guide.TraceProc.CheckProcessLimits(startBucket, stopBucket, endOfSweep);
            return countDelta;
        }

        /// <summary>
        /// Alpha is the RRC alpha when that filter is on, else 0. Each enabled derived measurement
        /// is computed from trace 0, and the ACP ratios are computed after the ACP powers they
        /// depend on.
        /// </summary>
        void CheckDoChannelProcessing(SaFiInteractorCargo guide) {
            if (guide.ChanPowProc != null) {
                GpsaSpec spec = (GpsaSpec)guide.ObjectSaSpec;
                double alpha = spec.Snapshot.chanmRRCFilterOn ? spec.Snapshot.chanmRRCFilterAlpha : 0;
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower)) {
                    guide.ChanPowProc.ProcessChannelPower(guide.TraceProc.GetTraceVec(0),
                        spec.Snapshot.cpIntegratingBW,
                        spec.Snapshot.SpanFrequency,
                        spec.Derived.EquivalentNoiseBW, alpha);
                }
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.OccupiedBW)) {
                    guide.ChanPowProc.ProcessOccupiedBW(guide.TraceProc.GetTraceVec(0), spec.Snapshot.obwPowerPercentage,
                        spec.Snapshot.SpanFrequency,
                        spec.Derived.EquivalentNoiseBW);
                }
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower)) {
                    AcpOffsetDefinition[] offAry = GpsaAcpOffsetSnapshot.ExtractOffsetDefArray(spec.Snapshot.AcpControl.Offsets);
                    guide.ChanPowProc.ProcessAdjacentChannelPower(guide.TraceProc.GetTraceVec(0),
                        spec.Snapshot.cpIntegratingBW,
                        spec.Snapshot.SpanFrequency,
                        spec.Derived.EquivalentNoiseBW, 
                        alpha,
                        offAry, spec.Snapshot.AcpControl.ACPMeasType);
                    guide.ChanPowProc.ComputeACPRatios(spec.Snapshot.AcpControl.ACPRefMeasType, spec.Snapshot.AcpControl.ACPRefValue);
                }
            }
        }
        /// <summary>
        /// Uses the presentation amplitude unit, unlike trace posting, which uses the mechanical
        /// unit.
        /// </summary>
        void CheckPostChannelResults(SaFiInteractorCargo guide) {
            if (guide.ChanPowProc != null) {
                GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
                GpsaSpec spec = (GpsaSpec)guide.ObjectSaSpec;
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower)) {
                    results.PostChannelPowerResults(guide.ChanPowProc.CPResults, spec.Snapshot.TraceControl.PresentationAmplitudeUnit);
                }
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.OccupiedBW)) {
                    results.PostOccupiedBwResults(guide.ChanPowProc.CPResults, spec.Snapshot.TraceControl.PresentationAmplitudeUnit);
                }
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower)) {
                    results.PostACPResults(guide.ChanPowProc.CPResults, spec.Snapshot.TraceControl.PresentationAmplitudeUnit);
                }
            }
        }

        /// <summary>
        /// With no results yet, the sweep counts as slow; otherwise it is slow unless the last
        /// sweep time was under 0.4.
        /// </summary>
        public bool isSlowSweep() {
            bool bResult = true;

            if (m_results != null) {
                if (m_results.ResultSweepTime < 0.4) {
                    bResult = false;
                }
            }

            return bResult;
        }

        void CheckSetStateResults(SaResultsFI safiResults, SaFiInteractorCargo guide, bool isZerospanMode, bool adcOverRange) {
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            if (adcOverRange) {
                results.WasAdcOverRange = true;
            }
            // The first update in a sweep replaces the result sweep time with the measured one if
            // their ratio is outside 0.91 to 1.1. For example, 1.0 against a measured 1.2 gives
            // 0.83, so it is replaced. Later updates apply the same test with the estimated time,
            // outside zero span.
            if (results.HadFirstStateUpdateThisSweep==false) {
                results.HadFirstStateUpdateThisSweep = true;
                if (isZerospanMode) {
                    results.AltTracePenSegSize = safiResults.HackReturnMeasSegSize;
                }
                else {
                    double measSweepTime = safiResults.MeasuredSweepTime;
                    if (measSweepTime > 0) {
                        double theRatio = results.ResultSweepTime / measSweepTime;
                        if (theRatio > 1.1 || theRatio < 0.91) {
                            results.ResultSweepTime = measSweepTime;
                        }
                    }
                    results.AltTracePenSegSize = 0;
                }
                results.MeasUncal |= safiResults.MeasUncal;
                // An unfinished trace counts as one more; for example, terminal 10 with counter 3,
                // not complete, shows 4. The count is capped at the terminal count, and -1 means
                // no averaging.
                if (guide.AnyMajorCycleTerminalCount > 0) {
                    // if average counter is incremented for export to displayed data, must account for off by one if still working on the trace.
                    int completions = guide.TraceProc.GetTraceCounter();
                    if (!results.MeasComplete) {
                        completions += 1;
                    }
                    if (completions >= guide.AnyMajorCycleTerminalCount) {
                        completions = guide.AnyMajorCycleTerminalCount;
                    }
                    results.TraceAverageCurrentCount = completions;
                }
                else {
                    results.TraceAverageCurrentCount = -1;
                }
            }
            else if (!isZerospanMode) {
                double estSweepTime = safiResults.EstimatedSweepTime;
                if (estSweepTime > 0) {
                    double theRatio = results.ResultSweepTime / estSweepTime;
                    if (theRatio > 1.1 || theRatio < 0.91) {
                        results.ResultSweepTime = estSweepTime;
                    }
                }
            }
        }

        void CheckSetTraceCountResults(SaFiInteractorCargo guide) {
            GPSA_ControllerResults results = (GPSA_ControllerResults)guide.ObjectSaResults;
            // Playback version of the trace-count update: the same plus-one and cap rules, but
            // with no sweep-time or uncal handling.
            if (results.HadFirstStateUpdateThisSweep == false) {
                results.HadFirstStateUpdateThisSweep = true;
                if (guide.AnyMajorCycleTerminalCount > 0) {
                    // if average counter is incremented for export to displayed data, must account for off by one if still working on the trace.
                    int completions = guide.TraceProc.GetTraceCounter();
                    if (!results.MeasComplete) {
                        completions += 1;
                    }
                    if (completions >= guide.AnyMajorCycleTerminalCount) {
                        completions = guide.AnyMajorCycleTerminalCount;
                    }
                    results.TraceAverageCurrentCount = completions;
                }
                else {
                    results.TraceAverageCurrentCount = -1;
                }
            }
        }

        /// <summary>
        /// Creates the results on first use, then clears the per-sweep flags. Outside zero span the
        /// previous sweep time is kept, so CheckSetStateResults can compare it with the measured
        /// time.
        /// </summary>
        void InitResultsForSweep(ref GPSA_ControllerResults results, int flowIdTag, GpsaSpec spec, bool alternateMeas, SaRpActionState rpState) {
            if (results == null) {
                results = new GPSA_ControllerResults();
            }
            results.MeasComplete = false;
            results.WaitingForTrigger = false;
            results.AllMeasComplete = false;
            results.WasAdcOverRange = false;
            results.MeasUncal = false;
            results.RecPlaybackFatalError = false;
            results.FlowRequestIdTag = flowIdTag;
            results.WasAlternateMeas = alternateMeas;
            results.SettingsDerivedUniqueMeasSpecId = spec.Snapshot.UniqueMeasSpecId;
            results.IsInExtRefMode = FILite.Instance.IsFreqRefInExternalMode();
            results.RecordPlaybackState = rpState;
            results.HadFirstStateUpdateThisSweep = false;
            if (spec.Derived.IsZerospanMode) {
                results.ResultSweepTime = spec.Snapshot.ZspanSweepTime;
            }
        }

        #endregion Helpers for Sweep Interactors - member/ instance specific
        /// <summary>
        /// Cancels, then polls IsBusy every 100 ms while pumping the UI message queue, so the
        /// caller blocks until the worker has stopped.
        /// </summary>
        public void Close() {
            //  Start UI driven shutdown
            CancelAsync();
            while (IsBusy) {  // a bit unfriendly...
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
