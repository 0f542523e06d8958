// Stand-in for the instrument framework: SaProcessing (the shared SA trace and channel-power processing that this plug-in calls).
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer
{
    public enum ACPMeasureTypeEnum { Absolute, TotalPower, TotalPowerRef }
    public enum ACPRefTypeEnum { Integrated }
    /// <summary>Trace modes. The framework's several names for one mode are aliases (same value); 0 = write, 5 = blank.</summary>
    public enum TraceState
    {
        [ScpiName("WRITe")] Write = 0,
        [ScpiName("WRITe")] CLEAR_WRITE = Write,
        [ScpiName("WRITe")] Active = Write,
        [ScpiName("WRITe")] Live = Write,
        [ScpiName("WRITe")] Writing = Write,
        [ScpiName("MAXHold")] MaxHold = 1,
        [ScpiName("MAXHold")] MAX_HOLD = MaxHold,
        [ScpiName("MINHold")] MinHold = 2,
        [ScpiName("MINHold")] MIN_HOLD = MinHold,
        [ScpiName("AVERage")] Average = 3,
        [ScpiName("AVERage")] AVERAGE = Average,
        [ScpiName("AVERage")] TRACE_AVERAGE = Average,
        [ScpiName("VIEW")] Views = 4,
        [ScpiName("VIEW")] VIEW = Views,
        [ScpiName("VIEW")] Remember = Views,
        [ScpiName("BLANk")] Blank = 5,
        [ScpiName("BLANk")] BLANK = Blank,
        [ScpiName("BLANk")] BlankSpectrum = Blank,
        [ScpiName("BLANk")] TRACE_BLANK = Blank,
        /// <summary>Keeps what it has (a trace that was updating and is now to be viewed).</summary>
        UpdateThenView = 6,
    }

    /// <summary>One trace: its data over StartX..StopX, the amplitude unit, and how far the current sweep has filled it.</summary>
    public class TraceVec : ICloneable
    {
        public TraceVec(double[] data) : this(data, Agilent.CYVOTOR.Explorer.Utility.YAxisUnit.dBm) { }

        public TraceVec(double[] data, Agilent.CYVOTOR.Explorer.Utility.YAxisUnit amplUnit)
        {
            Data = data;
            AmplUnit = amplUnit;
            LastBucketProcessed = -1;
        }

        public double[] Data { get; set; }
        public Agilent.CYVOTOR.Explorer.Utility.YAxisUnit AmplUnit { get; set; }
        public int LastBucketProcessed { get; set; }
        public double StartX { get; set; }
        public double StopX { get; set; }

        public int dataLength() { return Data == null ? 0 : Data.Length; }

        public double XAt(int i)
        {
            int n = dataLength();
            return n < 2 ? StartX : StartX + i * (StopX - StartX) / (n - 1);
        }

        /// <summary>X of the highest point within centerX +- span/2 (centerX itself when no point lies there).</summary>
        public double FindLocalPeakIndexValueX(double centerX, double span)
        {
            int n = dataLength();
            double best = double.NegativeInfinity, bestX = centerX;
            for (int i = 0; i < n; i++)
            {
                double x = XAt(i);
                if (Math.Abs(x - centerX) > span / 2) continue;
                if (Data[i] > best) { best = Data[i]; bestX = x; }
            }
            return bestX;
        }

        public object Clone()
        {
            TraceVec c = (TraceVec)MemberwiseClone();
            c.Data = Data == null ? null : (double[])Data.Clone();
            return c;
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public enum FlexiYUnitEnum { dB, dBm, DBM, LINLOG, RelDB }
    /// <summary>Amplitude units; the framework's several names for dBm and for watts are aliases (same value).</summary>
    public enum YAxisUnit
    {
        [ScpiName("DBM")] dBm = 0,
        [ScpiName("DBM")] DBM = dBm,
        [ScpiName("DBM")] ABSOLUTE_DBM = dBm,
        [ScpiName("W")] Watt = 1,
        [ScpiName("W")] PowerInWatts = Watt,
        [ScpiName("V")] Volt = 2,
        [ScpiName("DBUVM")] dBuV_m = 3,
        [ScpiName("DBUAM")] dBuA_m = 4,
        [ScpiName("DBPT")] dBpT = 5,
        [ScpiName("DBG")] dBG = 6,
        [ScpiName("VM")] FieldStrengthInVPerM = 7,
        [ScpiName("PCT")] NoLogscalePercent = 8,
        Undefined = 9,
    }
    public enum FlexiXUnitEnum { MakerFlexiXUnitFreq, MakerFlexiXUnitTime }
    public enum Measurement { AVERAGE, BLANK, CLRWR, MAXHOLD, MINHOLD, VIEW }
    public enum Units { POWER }

    /// <summary>What the trace processor is set up for: geometry, trace states, averaging and corrections.</summary>
    public class SaTraceProcControl
    {
        public SaTraceProcControl(int numActiveTraces, int numPoints)
        {
            NumActiveTraces = numActiveTraces;
            NumPoints = numPoints;
            TheTraceStates = new TraceState[Math.Max(numActiveTraces, 0)];
            AntennaAuxAmpcorFileDex = -1;
            CableAuxAmpcorFileDex = -1;
            NormalizeWithThisTraceDex = -1;
            RecorderSourceTraceDex = -1;
        }

        public int NumActiveTraces { get; }
        public int NumPoints { get; }
        public TraceState[] TheTraceStates { get; }
        public bool AmplCorrectionsOn { get; set; }
        public bool AntennaAmpcorEnable { get; set; }
        public bool CableAmpcorEnable { get; set; }
        public int AntennaAuxAmpcorFileDex { get; set; }
        public int CableAuxAmpcorFileDex { get; set; }
        public bool IsZerospanMode { get; set; }
        public double StartFrequency { get; set; }
        public double StopFrequency { get; set; }
        public double ZspanSweepTime { get; set; }
        public bool AnyLimitLineOn { get; set; }
        public bool IsPowerAverageType { get; set; }
        public int AvgOrHoldTerminalCount { get; set; }
        public bool AnyTraceAverage { get; set; }
        public int NormalizeWithThisTraceDex { get; set; }
        public int NormalizationCountID { get; set; }
        public int RecorderSourceTraceDex { get; set; }
    }

    /// <summary>
    /// Turns each sweep's buckets (dBm) into up to N traces by their TraceState, applying the deposited
    /// cable and antenna corrections.
    /// </summary>
    public class SATraceProcessor
    {
        readonly int m_maxTraces;
        SaTraceProcControl m_ctrl;
        TraceVec[] m_traces;
        double[] m_corr;
        double[] m_raw;
        int m_traceCounter;
        double[,] m_cableTable;
        double[,] m_antennaTable;

        public SATraceProcessor(int maxTraces)
        {
            m_maxTraces = maxTraces;
            m_traces = new TraceVec[maxTraces];
            for (int i = 0; i < maxTraces; i++) m_traces[i] = new TraceVec(new double[1]);
            m_raw = new double[1];
            m_corr = new double[1];
        }

        public MarkerUISupport MarkerSupport { get; set; }
        public LimitLineUISupport GenLimitLineSupport { get; set; }
        public LimitLineUISupport FMTLimitLineSupport { get; set; }

        public int LatestAntennaCorrVintageAbsorbed { get; private set; }
        public int LatestCableCorrVintageAbsorbed { get; private set; }

        /// <summary>The buffer the receiver's buckets are copied into, one per trace point.</summary>
        public double[] RawDataFI { get { return m_raw; } }

        public int CurrTraceLength { get { return m_raw.Length; } }

        // What the traces were last set up for (the control object itself may be changed and passed again).
        double m_cfgStart, m_cfgStop, m_cfgZsTime;
        bool m_cfgZs, m_cfgPowerAvg;
        int m_cfgAvgCount;
        TraceState[] m_cfgStates;

        public void Configure(SaTraceProcControl ctrl, bool forceReset)
        {
            int n = Math.Max(ctrl.NumPoints, 1);
            bool geometryChanged = m_ctrl == null || n != m_raw.Length || m_cfgStart != ctrl.StartFrequency ||
                                   m_cfgStop != ctrl.StopFrequency || m_cfgZs != ctrl.IsZerospanMode ||
                                   (ctrl.IsZerospanMode && m_cfgZsTime != ctrl.ZspanSweepTime);
            var states = new TraceState[m_maxTraces];
            for (int i = 0; i < m_maxTraces; i++) states[i] = i < ctrl.TheTraceStates.Length ? ctrl.TheTraceStates[i] : TraceState.Blank;
            bool statesChanged = m_cfgStates == null || m_cfgAvgCount != ctrl.AvgOrHoldTerminalCount || m_cfgPowerAvg != ctrl.IsPowerAverageType;
            for (int i = 0; i < m_maxTraces && !statesChanged; i++) statesChanged = states[i] != m_cfgStates[i];

            m_ctrl = ctrl;
            m_cfgStart = ctrl.StartFrequency;
            m_cfgStop = ctrl.StopFrequency;
            m_cfgZs = ctrl.IsZerospanMode;
            m_cfgZsTime = ctrl.ZspanSweepTime;
            m_cfgAvgCount = ctrl.AvgOrHoldTerminalCount;
            m_cfgPowerAvg = ctrl.IsPowerAverageType;
            m_cfgStates = states;

            double startX = ctrl.IsZerospanMode ? 0.0 : ctrl.StartFrequency;
            double stopX = ctrl.IsZerospanMode ? ctrl.ZspanSweepTime : ctrl.StopFrequency;
            if (geometryChanged || forceReset)
            {
                m_raw = new double[n];
                for (int i = 0; i < m_maxTraces; i++)
                    m_traces[i] = new TraceVec(new double[n]) { StartX = startX, StopX = stopX };
                m_limitValid = false;
            }
            if (geometryChanged || forceReset || statesChanged)
                m_traceCounter = 0;
            BuildCorrections();
        }

        public void DepositCableAmpcor(object correctionTable, int vintage)
        {
            m_cableTable = ReadCorrectionTable(correctionTable);
            LatestCableCorrVintageAbsorbed = vintage;
            BuildCorrections();
        }

        public void DepositAntennaAmpcor(object correctionTable, int vintage)
        {
            m_antennaTable = ReadCorrectionTable(correctionTable);
            LatestAntennaCorrVintageAbsorbed = vintage;
            BuildCorrections();
        }

        /// <summary>
        /// Reads a correction table (an object whose 'list' holds rows with Frequency in MHz and Loss in dB)
        /// into rows of (Hz, dB) sorted by frequency.
        /// </summary>
        static double[,] ReadCorrectionTable(object table)
        {
            if (table == null) return null;
            var rows = new List<KeyValuePair<double, double>>();
            var listField = table.GetType().GetField("list");
            var list = (listField != null ? listField.GetValue(table) : null) as IEnumerable;
            if (list == null) return null;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            foreach (object row in list)
            {
                if (row == null) continue;
                var fp = row.GetType().GetProperty("Frequency");
                var lp = row.GetType().GetProperty("Loss");
                if (fp == null || lp == null) continue;
                try
                {
                    double f = Convert.ToDouble(fp.GetValue(row, null), inv) * 1.0e6;
                    double l = Convert.ToDouble(lp.GetValue(row, null), inv);
                    rows.Add(new KeyValuePair<double, double>(f, l));
                }
                catch (FormatException) { }
            }
            rows.Sort((a, b) => a.Key.CompareTo(b.Key));
            var t = new double[rows.Count, 2];
            for (int i = 0; i < rows.Count; i++) { t[i, 0] = rows[i].Key; t[i, 1] = rows[i].Value; }
            return t;
        }

        /// <summary>The table's value at f, linear between rows, held flat beyond the ends.</summary>
        static double Interpolate(double[,] t, double f)
        {
            int n = t.GetLength(0);
            if (n == 0) return 0;
            if (f <= t[0, 0]) return t[0, 1];
            if (f >= t[n - 1, 0]) return t[n - 1, 1];
            int k = 1;
            while (t[k, 0] < f) k++;
            double f0 = t[k - 1, 0], f1 = t[k, 0];
            return f1 == f0 ? t[k, 1] : t[k - 1, 1] + (t[k, 1] - t[k - 1, 1]) * (f - f0) / (f1 - f0);
        }

        void BuildCorrections()
        {
            int n = m_raw.Length;
            m_corr = new double[n];
            if (m_ctrl == null || !m_ctrl.AmplCorrectionsOn) return;
            bool cable = m_ctrl.CableAmpcorEnable && m_cableTable != null;
            bool antenna = m_ctrl.AntennaAmpcorEnable && m_antennaTable != null;
            for (int i = 0; i < n; i++)
            {
                double f = m_ctrl.IsZerospanMode || n < 2 ? m_ctrl.StartFrequency
                         : m_ctrl.StartFrequency + i * (m_ctrl.StopFrequency - m_ctrl.StartFrequency) / (n - 1);
                // The cable's loss is added back; the antenna factor converts received power to field strength.
                if (cable) m_corr[i] += Interpolate(m_cableTable, f);
                if (antenna) m_corr[i] += Interpolate(m_antennaTable, f);
            }
        }

        /// <summary>Applies buckets start..stop of RawDataFI to the traces. Returns how many were processed.</summary>
        public int ProcessRawBuckets(int startBucket, int stopBucket, bool endOfSweep, ref bool forceTraceCounterReset)
        {
            if (m_ctrl == null) return 0;
            int n = m_raw.Length;
            int last = Math.Min(stopBucket, n - 1);
            int first = Math.Max(startBucket, 0);
            if (last < first) return 0;
            int avgCount = Math.Max(1, Math.Min(m_traceCounter + 1, Math.Max(m_cfgAvgCount, 1)));
            for (int t = 0; t < Math.Min(m_ctrl.NumActiveTraces, m_maxTraces); t++)
            {
                TraceState st = m_cfgStates[t];
                double[] d = m_traces[t].Data;
                bool first_sweep = m_traceCounter == 0;
                for (int i = first; i <= last; i++)
                {
                    double x = m_raw[i] + m_corr[i];
                    switch (st)
                    {
                        case TraceState.MaxHold:
                            d[i] = first_sweep ? x : Math.Max(d[i], x);
                            break;
                        case TraceState.MinHold:
                            d[i] = first_sweep ? x : Math.Min(d[i], x);
                            break;
                        case TraceState.Average:
                            if (first_sweep) d[i] = x;
                            else if (m_cfgPowerAvg)
                            {
                                double a = Math.Pow(10, d[i] / 10);
                                d[i] = 10 * Math.Log10(a + (Math.Pow(10, x / 10) - a) / avgCount);
                            }
                            else d[i] += (x - d[i]) / avgCount;
                            break;
                        case TraceState.Write:
                            d[i] = x;
                            break;
                        default:
                            break;
                    }
                }
                if (IsUpdating(st)) m_traces[t].LastBucketProcessed = last;
            }
            return last - first + 1;
        }

        static bool IsUpdating(TraceState st)
        {
            return st == TraceState.Write || st == TraceState.MaxHold || st == TraceState.MinHold || st == TraceState.Average;
        }

        public void IncrementTraceCounter() { m_traceCounter++; }
        public void ResetTraceCounter() { m_traceCounter = 0; }
        public int GetTraceCounter() { return m_traceCounter; }

        public int PercentDoneBuckets(int bucketsProcessed)
        {
            int n = m_raw.Length;
            return n <= 0 ? 100 : Math.Max(0, Math.Min(100, (int)(100L * bucketsProcessed / n)));
        }

        public TraceVec GetTraceVec(int traceDex)
        {
            return (traceDex >= 0 && traceDex < m_maxTraces) ? m_traces[traceDex] : null;
        }

        public double[] GetTraceData(int traceDex)
        {
            TraceVec v = GetTraceVec(traceDex);
            return v == null ? null : v.Data;
        }

        /// <summary>The trace points' X values (frequency, or time in zero span).</summary>
        public double[] CurrentAxisX()
        {
            TraceVec v = m_traces[0];
            int n = m_raw.Length;
            var x = new double[n];
            for (int i = 0; i < n; i++) x[i] = n < 2 ? v.StartX : v.StartX + i * (v.StopX - v.StartX) / (n - 1);
            return x;
        }

        /// <summary>Writes data (plus offset) into a trace, stretched to the trace's length when the lengths differ.</summary>
        public void CopyInTraceData(int traceDex, double[] data, double offset)
        {
            TraceVec v = GetTraceVec(traceDex);
            if (v == null || data == null || data.Length == 0) return;
            double[] d = v.Data;
            for (int i = 0; i < d.Length; i++)
            {
                int k = d.Length < 2 ? 0 : (int)Math.Round((double)i * (data.Length - 1) / (d.Length - 1));
                d[i] = data[k] + offset;
            }
            v.LastBucketProcessed = d.Length - 1;
        }

        /// <summary>Copies raw buckets 0..stopBucket into a trace spanning startX..stopX.</summary>
        public void CopyRawToTrace(int traceDex, double startX, double stopX, int stopBucket)
        {
            TraceVec v = GetTraceVec(traceDex);
            if (v == null) return;
            int count = Math.Max(0, Math.Min(stopBucket + 1, m_raw.Length));
            if (v.Data.Length != m_raw.Length) v.Data = new double[m_raw.Length];
            Array.Copy(m_raw, v.Data, count);
            v.StartX = startX;
            v.StopX = stopX;
            v.LastBucketProcessed = count - 1;
        }

        /// <summary>Replaces a trace's data (e.g. a recalled trace).</summary>
        public void SetTraceData(int traceDex, double[] data, double startX, double stopX)
        {
            if (traceDex < 0 || traceDex >= m_maxTraces || data == null) return;
            m_traces[traceDex] = new TraceVec((double[])data.Clone()) { StartX = startX, StopX = stopX, LastBucketProcessed = data.Length - 1 };
        }

        /// <summary>The data the recorder stores: the chosen source trace, or the raw buckets.</summary>
        public double[] RecordingSourceBuf()
        {
            int dex = m_ctrl == null ? -1 : m_ctrl.RecorderSourceTraceDex;
            return dex >= 0 && dex < m_maxTraces ? m_traces[dex].Data : m_raw;
        }

        /// <summary>X of the highest point of the active marker's trace within +-thresholdHz of the marker; NaN when no marker is on.</summary>
        public double FindActiveMarkerLocalPeakFreq(double thresholdHz)
        {
            if (MarkerSupport == null) return double.NaN;
            MarkerCollectionSnapshot s = MarkerSupport.CurrentCacheMarkerSnapshot;
            if (s == null || s.Markers == null || s.ActiveMarker < 0 || s.ActiveMarker >= s.Markers.Length) return double.NaN;
            MarkerSnapshot m = s.Markers[s.ActiveMarker];
            TraceVec v = GetTraceVec(m.TraceIndex);
            if (!m.On || v == null) return double.NaN;
            return v.FindLocalPeakIndexValueX(m.X, 2 * thresholdHz);
        }

        public void CheckUpdateMarkers(int startBucket, int stopBucket, SessionId session) { }

        bool m_limitValid;
        bool m_limitFail;
        bool[] m_limitBucketFail = new bool[0];

        /// <summary>At the end of a sweep, tests trace 0 against the general limit lines.</summary>
        public void CheckProcessLimits(int startBucket, int stopBucket, bool endOfSweep)
        {
            if (!endOfSweep) return;
            LimitLineUISupport ll = GenLimitLineSupport;
            m_limitValid = m_ctrl != null && m_ctrl.AnyLimitLineOn && ll != null;
            if (!m_limitValid) return;
            TraceVec v = m_traces[0];
            bool[] fail;
            m_limitFail = ll.TestTrace(LineUnitData(v.Data, v.AmplUnit, ll), v.StartX, v.StopX, out fail);
            m_limitBucketFail = fail;
        }

        static double[] LineUnitData(double[] data, YAxisUnit unit, LimitLineUISupport ll)
        {
            if (ll.LineAmplUnit == unit || ll.LineAmplUnit == YAxisUnit.Undefined) return data;
            var c = new double[data.Length];
            UnitsHelper.CheckConvertArray(unit, data, ll.LineAmplUnit, c, 0, data.Length - 1);
            return c;
        }

        /// <summary>True when the latest raw sweep breaks the frequency-mask-trigger lines.</summary>
        public bool CheckRawDataForFMT()
        {
            LimitLineUISupport ll = FMTLimitLineSupport;
            if (ll == null || m_ctrl == null || !ll.AnyLimitTestOn) return false;
            var data = new double[m_raw.Length];
            for (int i = 0; i < data.Length; i++) data[i] = m_raw[i] + m_corr[i];
            TraceVec v = m_traces[0];
            bool[] fail;
            return ll.TestTrace(LineUnitData(data, YAxisUnit.dBm, ll), v.StartX, v.StopX, out fail);
        }

        /// <summary>Limit-line pass/fail of the last full sweep; false while limit testing is off.</summary>
        public bool GetLimitLineResults(out bool aggregateFail, out bool[] bucketFail, out int analyzedTraceIndex)
        {
            aggregateFail = m_limitValid && m_limitFail;
            bucketFail = m_limitBucketFail;
            analyzedTraceIndex = 0;
            return m_limitValid;
        }

        /// <summary>Drops the trace data (the configuration stays); with all, also the deposited corrections.</summary>
        public void ReleaseResources(bool all)
        {
            if (all)
            {
                m_cableTable = null;
                m_antennaTable = null;
                LatestAntennaCorrVintageAbsorbed = 0;
                LatestCableCorrVintageAbsorbed = 0;
            }
            if (m_ctrl != null) Configure(m_ctrl, true);
        }
    }
}
namespace Agilent.Cdf.Api
{
    public class AcpOffsetDefinition
    {
        public double OffsetFrequency { get; set; }
        public bool OffsetState { get; set; }
        public double RefBandwidth { get; set; }
    }
}
