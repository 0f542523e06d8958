// Stand-in for the instrument framework: Receiver (the receiver device, its interaction layer and calibration grid that this plug-in calls).
using System;
using System.Collections.Generic;
using System.Threading;
using Agilent.Cdf.Api;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;
using FILiteNameSpace;

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer
{
    public enum AdjustmentModeEnum { ADJ_SCPI, DISABLED, FACTORY, Internal, MISTUNE, Precision, RESPONSE_COARSE, RESPONSE_FINE, TGOUT_FLATNESS, TGOUT_HARMONIC, VCO_PEG }
    public enum IFBandwidthSelection { AUTO, Auto, IF_WIDE_BW_160K, ViaVideoPanel }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    /// <summary>Receiver frequency bands used by the IF calibration adjustments.</summary>
    public class BandsSA
    {
        public static BandsSA Instance { get; } = new BandsSA();

        // Upper edges of the receiver bands, Hz.
        readonly double[] m_bandTops = { 3.0e9, 7.5e9, 20.0e9 };

        public int recommendedBand(double frequency)
        {
            for (int b = 0; b < m_bandTops.Length; b++)
                if (frequency <= m_bandTops[b]) return b;
            return m_bandTops.Length - 1;
        }

        // Bands above the first one use the upper mixing product, which inverts the IF spectrum.
        public bool IsAifSpectrumInverted(int band) { return band > 0; }
    }

    public class Complex
    {
    }

    /// <summary>Free-running cycle timer: prints the mean cycle time every given number of cycles.</summary>
    public class CycleTimer
    {
        readonly string m_name;
        readonly int m_cyclesPerReport;
        readonly System.Diagnostics.Stopwatch m_watch = System.Diagnostics.Stopwatch.StartNew();
        int m_count;

        public CycleTimer(string name, int cyclesPerReport)
        {
            m_name = name;
            m_cyclesPerReport = Math.Max(1, cyclesPerReport);
        }

        public void cycle()
        {
            if (++m_count < m_cyclesPerReport) return;
            Console.Error.WriteLine("{0}: {1:F1} ms/cycle", m_name, m_watch.Elapsed.TotalMilliseconds / m_count);
            m_count = 0;
            m_watch.Restart();
        }
    }

    public enum FILiteSTATUS { FL_STATUS_EXT_REFLOCK_UNLOCK = 5502, FL_STATUS_EXT_REFLOCK_LOCK = 5503 }
    public interface IFeatureController { }
    public enum RfTuneType { VCO }
    public enum SAFI_QMessage { BUSY, CANCEL, ERROR, EXIT, MEAS_COMPLETE }
    public enum SaFiStatusInform { TRIGGERED, WAITING_FOR_TRIGGER }

    /// <summary>One RF tuning step taken by the receiver during a sweep (diagnostic log).</summary>
    public class SaReceiverRfTuning
    {
        public SaReceiverRfTuning(double rfFreq, RfTuneType tuneType)
        {
            RfFreq = rfFreq;
            TuneType = tuneType;
        }
        public double RfFreq { get; }
        public RfTuneType TuneType { get; }
    }

    /// <summary>Plain sweep generator for the FeatureCon simulation mode: the receiver model without the hardware path.</summary>
    public class SaFeatureConSimGen
    {
        readonly FISpec m_spec = new FISpec(FISpec.AnalyzerCategory.SA);

        public void Configure(double startFreq, double stopFreq, int atten, bool preampOn)
        {
            m_spec.StartFreq = startFreq;
            m_spec.StopFreq = stopFreq;
            m_spec.ReceiverAtten = atten;
            m_spec.PreampOnState = preampOn;
            m_spec.DetectorMode = FISpec.DetectorModeEnum.POSITIVE;
        }

        public void GenSimFIResults(ref double[] buckets)
        {
            if (buckets == null) return;
            m_spec.NumPoints = buckets.Length;
            double span = m_spec.StopFreq - m_spec.StartFreq;
            bool zeroSpan = span <= 0;
            m_spec.ResBw = SharedSA.LimitSelectSaResBw(zeroSpan, zeroSpan ? 2.0e6 : span / 150);
            m_spec.VidBw = m_spec.ResBw;
            m_spec.MeasurementType = zeroSpan ? FISpec.MeasurementTypeEnum.ZERO_SPAN : FISpec.MeasurementTypeEnum.SWEEP;
            double[] sweep;
            lock (FILite.Instance.Noise) sweep = ReceiverModel.ComputeSweep(m_spec, FILite.Instance.Tones, FILite.Instance.Noise);
            Array.Copy(sweep, buckets, Math.Min(sweep.Length, buckets.Length));
        }
    }
}
namespace Agilent.Cdf.Api
{
    public static class FFTSeqPInvoke
    {
        static readonly Dictionary<int, double> s_diagParms = new Dictionary<int, double>();

        public static void directiveMiscDiagParm(int index, double value)
        {
            lock (s_diagParms) s_diagParms[index] = value;
        }

        public static void dumpDspVectorAllocInfo(bool verbose)
        {
            lock (s_diagParms)
            {
                Console.WriteLine("DSP vectors: {0} diagnostic parameters set", s_diagParms.Count);
                if (verbose)
                    foreach (var kv in s_diagParms) Console.WriteLine("  parm {0} = {1}", kv.Key, kv.Value);
            }
        }
    }

    /// <summary>Message queue between the sweep worker and the receiver.</summary>
    public class SaFiConnection
    {
        readonly Queue<SAFI_QMessage> m_queue = new Queue<SAFI_QMessage>();
        bool m_engaged;

        public SaFiConnection(IFeatureController owner)
        {
        }

        public void BeginInteraction()
        {
            lock (m_queue) m_queue.Clear();
        }

        public void EngageFIEvents(bool engage)
        {
            if (engage == m_engaged) return;
            m_engaged = engage;
            if (engage) FILite.Instance.MeasurementComplete += OnMeasComplete;
            else FILite.Instance.MeasurementComplete -= OnMeasComplete;
        }

        void OnMeasComplete(object sender, EventArgs e) { PostMsg(SAFI_QMessage.MEAS_COMPLETE); }

        public void PostMsg(SAFI_QMessage msg)
        {
            lock (m_queue)
            {
                m_queue.Enqueue(msg);
                Monitor.PulseAll(m_queue);
            }
        }

        /// <summary>Waits for and removes the next message.</summary>
        public SAFI_QMessage GetNextMessage()
        {
            lock (m_queue)
            {
                while (m_queue.Count == 0) Monitor.Wait(m_queue);
                return m_queue.Dequeue();
            }
        }

        /// <summary>True when a CANCEL or EXIT message is waiting (it is consumed).</summary>
        internal bool TakeStopRequest()
        {
            lock (m_queue)
            {
                bool stop = false;
                int n = m_queue.Count;
                for (int i = 0; i < n; i++)
                {
                    SAFI_QMessage m = m_queue.Dequeue();
                    if (m == SAFI_QMessage.CANCEL || m == SAFI_QMessage.EXIT) stop = true;
                    else m_queue.Enqueue(m);
                }
                return stop;
            }
        }
    }

    /// <summary>Runs one sweep on the receiver and feeds its buckets to the interaction's callbacks.</summary>
    public class SaFiInteraction
    {
        readonly SaFiConnection m_connection;
        readonly Action m_resetCounters;
        readonly Action<SaFiStatusInform, SaFiInteractorCargo> m_statusInform;
        readonly Func<SaResultsFI, SaFiInteractorCargo, bool> m_receiveAndProcess;
        readonly Action<SaResultsFI, SaFiInteractorCargo> m_postStatus;
        readonly Action<SaResultsFI, SaFiInteractorCargo> m_measComplete;
        readonly Action<SaFiInteractorCargo> m_postData;

        public SaFiInteraction(SaFiConnection connection,
                               Action resetCounters,
                               Action<SaFiStatusInform, SaFiInteractorCargo> statusInform,
                               Func<SaResultsFI, SaFiInteractorCargo, bool> receiveAndProcess,
                               Action<SaResultsFI, SaFiInteractorCargo> postStatus,
                               Action<SaResultsFI, SaFiInteractorCargo> measComplete,
                               Action<SaFiInteractorCargo> postData)
        {
            m_connection = connection;
            m_resetCounters = resetCounters;
            m_statusInform = statusInform;
            m_receiveAndProcess = receiveAndProcess;
            m_postStatus = postStatus;
            m_measComplete = measComplete;
            m_postData = postData;
        }

        const int MaxDataReadyPerSweep = 10;

        public CycleTimer DiagFILRunCycleTimer { get; set; }

        /// <summary>Sweeps once. Returns true when the sweep was aborted by a CANCEL or EXIT message.</summary>
        public bool Run(FISpec spec, SaFiInteractorCargo cargo, SessionId session)
        {
            DiagFILRunCycleTimer?.cycle();
            m_connection?.BeginInteraction();
            m_resetCounters?.Invoke();
            SaResultsFI results = spec.SaResults;
            FILite.Instance.Sweep(spec, session);
            if (spec.TriggerType != FISpec.TriggerTypeEnum.FREE_RUN)
            {
                m_statusInform?.Invoke(SaFiStatusInform.WAITING_FOR_TRIGGER, cargo);
                if (!WaitForTrigger(spec))
                {
                    FILite.Instance.FILAbort();
                    return true;
                }
                m_statusInform?.Invoke(SaFiStatusInform.TRIGGERED, cargo);
            }
            int total = results.BucketCount;
            // Data is ready after CountDataReadyRate buckets, but not sooner than MinMsDataReadyRate (of sweep
            // time) after the previous report, nor more than MaxDataReadyPerSweep times a sweep; and at its end.
            int chunk = Math.Max(Math.Max(spec.CountDataReadyRate, 1), (total + MaxDataReadyPerSweep - 1) / MaxDataReadyPerSweep);
            if (spec.MinMsDataReadyRate > 0)
            {
                double sweepMs = results.MeasuredSweepTime * 1000.0;
                chunk = sweepMs <= 0 ? total : Math.Max(chunk, (int)Math.Min(total, Math.Ceiling(spec.MinMsDataReadyRate * total / sweepMs)));
            }
            chunk = Math.Max(1, Math.Min(chunk, total));
            // The sweep is paced over its (capped) sweep time, so partial traces can be seen.
            double paceMs = Math.Min(Math.Max(results.MeasuredSweepTime * 1000.0, 10.0), 100.0);
            int chunks = Math.Max(1, (total + chunk - 1) / chunk);

            bool done = false;
            int available = 0;
            while (!done)
            {
                if (m_connection != null && m_connection.TakeStopRequest())
                {
                    FILite.Instance.FILAbort();
                    return true;
                }
                Thread.Sleep((int)(paceMs / chunks));
                available = Math.Min(total, available + chunk);
                results.AvailableCount = available;
                done = m_receiveAndProcess == null || m_receiveAndProcess(results, cargo) || available >= total;
                if (done)
                    m_measComplete?.Invoke(results, cargo);
                m_postStatus?.Invoke(results, cargo);
                m_postData?.Invoke(cargo);
            }
            return false;
        }

        /// <summary>
        /// A video trigger fires when the measured signal reaches the trigger level; the stand-in has no
        /// external trigger input. Otherwise the auto-trigger time fires it (0 = wait for CANCEL/EXIT).
        /// Returns false when stopped while waiting.
        /// </summary>
        bool WaitForTrigger(FISpec spec)
        {
            if (spec.TriggerType == FISpec.TriggerTypeEnum.VIDEO && spec.SaResults.PeakLevel >= spec.TriggerLevel_dBm)
                return true;
            if (m_connection == null) return true;
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (spec.AutoTriggerTime_mS <= 0 || waited.ElapsedMilliseconds < spec.AutoTriggerTime_mS)
            {
                if (m_connection.TakeStopRequest()) return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }

    /// <summary>What a sweep interaction carries to its callbacks.</summary>
    public class SaFiInteractorCargo
    {
        public SaFiInteractorCargo(object persist)
        {
            AnyMajorCycleTerminalCount = -1;
        }

        public SaFiInteractorCargo(object persist, object saResults, SATraceProcessor traceProc, object saSpec,
                                   int anyMajorCycleTerminalCount, SaChannelPowerProcessor chanPowProc,
                                   object saRecorder, bool isDoingPlayback, SaFeatureConSimGen feaConSimGen)
        {
            ObjectSaResults = saResults;
            TraceProc = traceProc;
            ObjectSaSpec = saSpec;
            AnyMajorCycleTerminalCount = anyMajorCycleTerminalCount;
            ChanPowProc = chanPowProc;
            ObjectSaRecorder = saRecorder;
            IsDoingPlayback = isDoingPlayback;
            FeaConSimGen = feaConSimGen;
        }

        public object ObjectSaResults { get; }
        public SATraceProcessor TraceProc { get; }
        public object ObjectSaSpec { get; }
        public int AnyMajorCycleTerminalCount { get; }
        public SaChannelPowerProcessor ChanPowProc { get; }
        public object ObjectSaRecorder { get; }
        public bool IsDoingPlayback { get; }
        public SaFeatureConSimGen FeaConSimGen { get; }
    }
}
namespace FILiteNameSpace
{
    /// <summary>Calibration/diagnostic grid of the receiver: integer and boolean settings by tag, and external cal files.</summary>
    public class CalFileGrid
    {
        public static CalFileGrid Instance { get; } = new CalFileGrid();

        readonly Dictionary<GridTag, int> m_values = new Dictionary<GridTag, int>
        {
            // Delay (ms) before the power-management timer acts; a timer interval must be positive.
            { GridTag.HWSUP_SPM_DISTANCETOACTION, 1000 },
        };
        readonly Dictionary<int, double[]> m_files = new Dictionary<int, double[]>();

        public int getIntValue(GridTag tag)
        {
            lock (m_values) return m_values.TryGetValue(tag, out int v) ? v : 0;
        }

        public bool getBoolValue(GridTag tag) { return getIntValue(tag) != 0; }

        /// <summary>Sets a grid value (diagnostics / host) and tells the listeners the grid changed.</summary>
        public void setIntValue(GridTag tag, int value)
        {
            lock (m_values) m_values[tag] = value;
            CalGridAccess.Instance.RaiseGridRefresh();
        }

        public int getExternalFileID(GridTag tag) { return 1000 + 10 * (int)tag; }

        public void setFileData(int fileId, double[] data)
        {
            lock (m_files) m_files[fileId] = (double[])data.Clone();
        }
    }

    public class CalGridAccess
    {
        public static CalGridAccess Instance { get; } = new CalGridAccess();

        public event EventHandler GridRefreshEvent;

        internal void RaiseGridRefresh() { GridRefreshEvent?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>The receiver device. Its input signal is a list of CW tones (see InputTones) plus its own noise.</summary>
    public class FILite
    {
        public static FILite Instance { get; } = new FILite();

        internal readonly Random Noise = new Random(12345);
        volatile bool m_aborted;

        /// <summary>The CW tones at the receiver input. Null means: read them from DefaultTonesFile.</summary>
        public static IList<ReceiverTone> InputTones { get; set; }

        /// <summary>receiver_tones.txt in the program's folder; lines "frequency_Hz level_dBm", '#' starts a comment.</summary>
        public static string DefaultTonesFile
        {
            get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "receiver_tones.txt"); }
        }

        internal IList<ReceiverTone> Tones
        {
            get
            {
                IList<ReceiverTone> t = InputTones;
                if (t == null)
                {
                    t = ReceiverTone.ReadFile(DefaultTonesFile);
                    InputTones = t;
                }
                return t;
            }
        }

        /// <summary>Raised when a run (FILRun) has completed its measurement.</summary>
        public event EventHandler MeasurementComplete;

        /// <summary>External frequency reference in use / locked (set by the host).</summary>
        public bool ExternalRefMode { get; set; }
        public bool ExternalRefLocked { get; set; } = true;

        public bool IsFreqRefInExternalMode() { return ExternalRefMode; }
        public bool IsFreqRefExtUnlocked() { return ExternalRefMode && !ExternalRefLocked; }
        public void SquelchHwRefMonitoring(bool squelch) { }

        /// <summary>Measures once per the spec and reports completion through MeasurementComplete.</summary>
        public void FILRun(FISpec spec, SessionId session)
        {
            Sweep(spec, session);
            spec.SaResults.AvailableCount = spec.SaResults.BucketCount;
            if (!m_aborted) MeasurementComplete?.Invoke(this, EventArgs.Empty);
        }

        public void FILAbort() { m_aborted = true; }

        public void FILReleaseResources(FISpec.MeasurementTypeEnum measurementType) { }

        internal void Sweep(FISpec spec, SessionId session)
        {
            m_aborted = false;
            double[] buckets;
            lock (Noise) buckets = ReceiverModel.ComputeSweep(spec, Tones, Noise);
            spec.SaResults.SetSweep(buckets, spec, Tones);
        }
    }

    /// <summary>One CW tone at the receiver input.</summary>
    public class ReceiverTone
    {
        public ReceiverTone(double frequencyHz, double levelDbm)
        {
            FrequencyHz = frequencyHz;
            LevelDbm = levelDbm;
        }
        public double FrequencyHz { get; }
        public double LevelDbm { get; }

        public static IList<ReceiverTone> ReadFile(string path)
        {
            var tones = new List<ReceiverTone>();
            if (!System.IO.File.Exists(path)) return tones;
            foreach (string raw in System.IO.File.ReadAllLines(path))
            {
                string line = raw;
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                string[] parts = line.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2) continue;
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                var style = System.Globalization.NumberStyles.Float;
                if (double.TryParse(parts[0], style, inv, out double f) && double.TryParse(parts[1], style, inv, out double l))
                    tones.Add(new ReceiverTone(f, l));
            }
            return tones;
        }
    }

    public class FISpec
    {
        public enum AnalyzerCategory { CathySA, SA }
        public enum AverageTypeEnum { LOG_AVG, POWER_AVG }
        public enum DetectorModeEnum { AVERAGE, NEGATIVE, NORMAL, POSITIVE, SAMPLE }
        public enum MeasurementTypeEnum { FFT, SWEEP, TNL, ZERO_SPAN, ZSP }
        public enum SaIndependentSourceModeEnum { FRONT_DECOUPLED, INDEP_TRACK, NORMAL_SWEEP }
        public enum TnLDemodTypeEnum { AM, FM_Narrow, FM_Wide }
        public enum TriggerSlopeEnum { TRIG_NEG_EDGE, TRIG_POS_EDGE }
        public enum TriggerTypeEnum { FREE_RUN, TRIG_EXTERN, VIDEO }
        public enum DifFilterShapeEnum { IF_GAUSS_250_CHANNEL, IF_GAUSS_250K_CHANNEL, IF_GAUSS_25K_CHANNEL, IF_GAUSS_2P5K_CHANNEL }

        public FISpec(AnalyzerCategory category)
        {
            Category = category;
            SaResults = new SaResultsFI();
            IndepSourceMode = SaIndependentSourceModeEnum.NORMAL_SWEEP;
            DetectorMode = DetectorModeEnum.POSITIVE;
            CountDataReadyRate = 1;
        }

        public AnalyzerCategory Category { get; }
        public SaResultsFI SaResults { get; private set; }

        public double StartFreq { get; set; }
        public double StopFreq { get; set; }
        public double CenterFreq { get { return (StartFreq + StopFreq) / 2; } }
        public double SpanFreq { get { return StopFreq - StartFreq; } }
        public int NumPoints { get; set; }
        public double ResBw { get; set; }
        public double VidBw { get; set; }
        public DifFilterShapeEnum IfBwSelect { get; set; }
        public MeasurementTypeEnum MeasurementType { get; set; }
        public DetectorModeEnum DetectorMode { get; set; }
        public AverageTypeEnum AverageType { get; set; }
        public double SweepTime { get; set; }
        public int ReceiverAtten { get; set; }
        public bool PreampOnState { get; set; }
        public double TraceOffset_dB { get; set; }
        public bool Dirty { get; set; }
        public bool HardwareSleep { get; set; }
        public int BandLock { get; set; }

        public TriggerTypeEnum TriggerType { get; set; }
        public TriggerSlopeEnum TriggerSlope { get; set; }
        public double TriggerDelayTime_mS { get; set; }
        public double TriggerLevel_dBm { get; set; }
        public int AutoTriggerTime_mS { get; set; }

        public SaIndependentSourceModeEnum IndepSourceMode { get; set; }
        public double IndepSourceCwFreq { get; set; }
        public double IndepSourcePowerLevel { get; set; }

        public int CountDataReadyRate { get; set; }
        public int MinMsDataReadyRate { get; set; }
        public int SaDwellAverageCount { get; set; }
        public int SaDwellCyclesPerBin { get; set; }
        public int SaGatedStepPointMode { get; set; }

        public bool SaWideSecondIfMode { get; set; }
        public bool SaDualChannelDifMode { get; set; }
        public bool SaRawSimSignalOn { get; set; }
        public bool SaGainCompOn { get; set; }
        public bool SaRfCompOn { get; set; }
        public bool SaIfCompOn { get; set; }
        public bool SaTempCompOn { get; set; }
        public bool SaDiagNarrowVcoRezMode { get; set; }
        public bool SaDiagIfResponseMode { get; set; }
        public bool SaDiagDisableNcoComp { get; set; }
        public bool SaDiagFftOddChunksOnly { get; set; }
        public bool SaDiagEnableRfTuningLog { get; set; }
        public int SaDiagIfAttenDrive { get; set; }
        public bool SaEnableSpurDodging { get; set; }
        public bool SaFftDetectFreqLocks { get; set; }

        public TnLDemodTypeEnum SaTnLDemodType { get; set; }
        public double SaTnLListenTime { get; set; }
        public double SaTnLTuneFrequency { get; set; }
        public int SaTnLVolumePercent { get; set; }

        /// <summary>Copy of the spec with its own results object.</summary>
        public object GpsaClone()
        {
            FISpec c = (FISpec)MemberwiseClone();
            c.SaResults = new SaResultsFI();
            return c;
        }
    }

    public enum GridTag { DiagAnDisablePanZoom, DiagAnEnableIncrPntTrace, DiagAnTestPen, DUMP_RADIO_STANDARD_INFO, HWSUP_SPM_DISTANCETOACTION, Preselector, RFPreselector, SA_AIF_FILE_ID, SA_BW250_FILE_ID, SA_BW250k_FILE_ID, SA_BW25k_FILE_ID, SA_BW2p5k_FILE_ID, SA_DIAG_DATA_READY_COUNT, SA_DIAG_DATA_READY_MIN_MS, SA_DIAG_ENABLE_RF_TUNE_LOG, SA_DIAG_FREEZE_PLAYBACK, SA_DIAG_TNL_HANDSHAKE_PING, SA_USE_MAX_BUCKETING, SA_ZM_SOURCE19, UiDiagFeatureLevelModification }

    /// <summary>Results of one receiver sweep: its buckets (dBm) as they become available, and status.</summary>
    public class SaResultsFI
    {
        double[] m_buckets = new double[0];

        internal int BucketCount { get { return m_buckets.Length; } }
        internal int AvailableCount { get; set; }
        internal double PeakLevel
        {
            get
            {
                double m = double.NegativeInfinity;
                foreach (double b in m_buckets) m = Math.Max(m, b);
                return m;
            }
        }

        public int ConsumedBucketCount { get; set; }
        public double EstimatedSweepTime { get; private set; }
        public double MeasuredSweepTime { get; private set; }
        public int HackReturnMeasSegSize { get; private set; }
        public bool MeasUncal { get; private set; }
        public bool WasAdcOverRange { get; private set; }
        public List<SaReceiverRfTuning> SaRfTunings { get; } = new List<SaReceiverRfTuning>();
        public List<double> SignalLocksDetected { get; } = new List<double>();

        /// <summary>Copies the available buckets from startIndex on into buffer (same indices); returns the last index copied.</summary>
        public int GetAvailableSaBuckets(double[] buffer, int startIndex)
        {
            int last = Math.Min(AvailableCount, buffer.Length) - 1;
            if (startIndex < 0) startIndex = 0;
            if (last >= startIndex)
                Array.Copy(m_buckets, startIndex, buffer, startIndex, last - startIndex + 1);
            return last;
        }

        internal void SetSweep(double[] buckets, FISpec spec, IList<ReceiverTone> tones)
        {
            m_buckets = buckets;
            AvailableCount = 0;
            ConsumedBucketCount = 0;
            double t = ReceiverModel.SweepTime(spec);
            EstimatedSweepTime = t;
            MeasuredSweepTime = t;
            HackReturnMeasSegSize = 0;
            MeasUncal = spec.ResBw <= 0 || spec.NumPoints < 1;
            WasAdcOverRange = ReceiverModel.IsOverRange(spec, tones);

            SaRfTunings.Clear();
            if (spec.SaDiagEnableRfTuningLog)
            {
                // One VCO tuning at the start of each data-ready chunk of the sweep.
                int n = buckets.Length;
                int step = Math.Max(1, spec.CountDataReadyRate);
                for (int i = 0; i < n; i += step)
                    SaRfTunings.Add(new SaReceiverRfTuning(ReceiverModel.BucketFrequency(spec, i), RfTuneType.VCO));
            }

            SignalLocksDetected.Clear();
            if (spec.SaFftDetectFreqLocks)
            {
                double noise = ReceiverModel.NoiseFloorDbm(spec);
                double lo = Math.Min(spec.StartFreq, spec.StopFreq) - spec.ResBw;
                double hi = Math.Max(spec.StartFreq, spec.StopFreq) + spec.ResBw;
                foreach (ReceiverTone tone in tones)
                    if (tone.FrequencyHz >= lo && tone.FrequencyHz <= hi && tone.LevelDbm > noise + 10)
                        SignalLocksDetected.Add(tone.FrequencyHz);
            }
        }
    }
}
