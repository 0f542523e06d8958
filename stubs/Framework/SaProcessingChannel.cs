// Stand-in for the instrument framework: SaProcessing channel measurements (channel power, occupied bandwidth, ACP) computed from a trace.
using System;
using Agilent.Cdf.Api;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;

namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class SaChanPowProcResults
    {
        /// <summary>ACP value of an offset that is switched off.</summary>
        public const double AcpOffsetOff = -98765.4321;
        /// <summary>ACP value of an offset channel that lies outside the measured span.</summary>
        public const double AcpOffsetOutOfSpan = -9.393939111e+06;

        public YAxisUnit InternalPowerUnit { get { return YAxisUnit.dBm; } }

        public double ChpChannelPower { get; internal set; }
        public double ChpChannelPSD { get; internal set; }

        public double ObwOccupiedBw { get; internal set; }
        public double ObwOccupiedPower { get; internal set; }
        public int ObwMinOccupiedBucket { get; internal set; }
        public int ObwMaxOccupiedBucket { get; internal set; }

        // Before the first ACP computation: main channel plus 3 offsets each side, all without a value.
        const int DefaultAcpOffsets = 3;

        public int AcpTotalNumChannels { get; internal set; } = 2 * DefaultAcpOffsets + 1;
        public int AcpMainChannelPos { get; internal set; } = DefaultAcpOffsets;
        public double[] AcpChannelPowers { get; internal set; } = NoValues();
        public double[] AcpChannelPSDs { get; internal set; } = NoValues();
        public double[] AcpChannelACPRs { get; internal set; } = NoValues();

        static double[] NoValues()
        {
            var a = new double[2 * DefaultAcpOffsets + 1];
            for (int i = 0; i < a.Length; i++) a[i] = AcpOffsetOff;
            return a;
        }
    }

    /// <summary>Channel power, occupied bandwidth and adjacent channel power from a trace in dBm.</summary>
    public class SaChannelPowerProcessor
    {
        ACPMeasureTypeEnum m_acpMeasType;

        public SaChanPowProcResults CPResults { get; private set; } = new SaChanPowProcResults();

        public void ReleaseResources()
        {
            CPResults = new SaChanPowProcResults();
        }

        /// <summary>Trace points as mW, their X values and the point spacing.</summary>
        static double[] PowersMw(TraceVec trace, double span, out double[] x, out double binWidth)
        {
            int n = trace.dataLength();
            var p = new double[n];
            x = new double[n];
            for (int i = 0; i < n; i++)
            {
                double dbm = UnitsHelper.CheckConvert(trace.Data[i], trace.AmplUnit, YAxisUnit.dBm);
                p[i] = Math.Pow(10, dbm / 10);
                x[i] = trace.XAt(i);
            }
            double width = trace.StopX - trace.StartX;
            if (width <= 0) width = span;
            binWidth = n > 1 ? width / (n - 1) : width;
            return p;
        }

        /// <summary>Root-raised-cosine power weight (|H|^2) at offset df for a channel of symbol rate bw.</summary>
        static double RrcWeight(double df, double bw, double alpha)
        {
            df = Math.Abs(df);
            if (alpha <= 0) return df <= bw / 2 ? 1 : 0;
            double lo = (1 - alpha) * bw / 2, hi = (1 + alpha) * bw / 2;
            if (df <= lo) return 1;
            if (df > hi) return 0;
            return 0.5 * (1 + Math.Cos(Math.PI / (alpha * bw) * (df - lo)));
        }

        /// <summary>Power (mW) in the channel centred at fc of width bw; points count by bin width / noise bandwidth.</summary>
        static double ChannelMw(double[] p, double[] x, double binWidth, double enbw, double fc, double bw, double alpha)
        {
            double scale = enbw > 0 ? binWidth / enbw : 1.0;
            double sum = 0;
            for (int i = 0; i < p.Length; i++)
                sum += p[i] * RrcWeight(x[i] - fc, bw, alpha);
            return sum * scale;
        }

        static double Db(double mw) { return 10 * Math.Log10(Math.Max(mw, 1e-30)); }

        public void ProcessChannelPower(TraceVec trace, double integrationBw, double span, double equivalentNoiseBw, double rrcAlpha)
        {
            if (trace == null || trace.dataLength() == 0) return;
            double[] x; double bin;
            double[] p = PowersMw(trace, span, out x, out bin);
            double fc = (trace.StartX + trace.StopX) / 2;
            double power = Db(ChannelMw(p, x, bin, equivalentNoiseBw, fc, integrationBw, rrcAlpha));
            CPResults.ChpChannelPower = power;
            CPResults.ChpChannelPSD = power - 10 * Math.Log10(Math.Max(integrationBw, 1.0));
        }

        /// <summary>
        /// The band holding the given percentage of the trace's power, with equal shares left out below and
        /// above; each point's power is taken as spread evenly over its bin.
        /// </summary>
        public void ProcessOccupiedBW(TraceVec trace, double powerPercentage, double span, double equivalentNoiseBw)
        {
            if (trace == null || trace.dataLength() == 0) return;
            double[] x; double bin;
            double[] p = PowersMw(trace, span, out x, out bin);
            double total = 0;
            foreach (double v in p) total += v;
            double outside = total * (1 - powerPercentage / 100.0) / 2;
            double lo = Position(p, outside), hi = Position(p, total - outside);
            double scale = equivalentNoiseBw > 0 ? bin / equivalentNoiseBw : 1.0;
            CPResults.ObwMinOccupiedBucket = Math.Max(0, Math.Min(p.Length - 1, (int)Math.Round(lo)));
            CPResults.ObwMaxOccupiedBucket = Math.Max(0, Math.Min(p.Length - 1, (int)Math.Round(hi)));
            CPResults.ObwOccupiedBw = (hi - lo) * bin;
            CPResults.ObwOccupiedPower = Db((total - 2 * outside) * scale);
        }

        /// <summary>Fractional point index where the running power sum reaches target (point i covers i-0.5..i+0.5).</summary>
        static double Position(double[] p, double target)
        {
            double acc = 0;
            for (int i = 0; i < p.Length; i++)
            {
                if (acc + p[i] >= target && p[i] > 0)
                    return i - 0.5 + (target - acc) / p[i];
                acc += p[i];
            }
            return p.Length - 0.5;
        }

        /// <summary>Main channel at the trace centre plus a lower and an upper channel per offset.</summary>
        public void ProcessAdjacentChannelPower(TraceVec trace, double integrationBw, double span, double equivalentNoiseBw,
                                                double rrcAlpha, AcpOffsetDefinition[] offsets, ACPMeasureTypeEnum measType)
        {
            if (trace == null || trace.dataLength() == 0 || offsets == null) return;
            m_acpMeasType = measType;
            int k = offsets.Length;
            int total = 2 * k + 1;
            var powers = new double[total];
            var psds = new double[total];
            double[] x; double bin;
            double[] p = PowersMw(trace, span, out x, out bin);
            double fc = (trace.StartX + trace.StopX) / 2;
            double lowX = Math.Min(trace.StartX, trace.StopX) - bin / 2, highX = Math.Max(trace.StartX, trace.StopX) + bin / 2;

            powers[k] = Db(ChannelMw(p, x, bin, equivalentNoiseBw, fc, integrationBw, rrcAlpha));
            psds[k] = powers[k] - 10 * Math.Log10(Math.Max(integrationBw, 1.0));
            for (int j = 0; j < k; j++)
            {
                AcpOffsetDefinition o = offsets[j];
                double bw = o.RefBandwidth > 0 ? o.RefBandwidth : integrationBw;
                for (int side = -1; side <= 1; side += 2)
                {
                    int idx = k + side * (j + 1);
                    double c = fc + side * o.OffsetFrequency;
                    if (!o.OffsetState || o.OffsetFrequency == 0)
                    {
                        powers[idx] = psds[idx] = SaChanPowProcResults.AcpOffsetOff;
                    }
                    else if (c - bw / 2 < lowX || c + bw / 2 > highX)
                    {
                        powers[idx] = psds[idx] = SaChanPowProcResults.AcpOffsetOutOfSpan;
                    }
                    else
                    {
                        powers[idx] = Db(ChannelMw(p, x, bin, equivalentNoiseBw, c, bw, rrcAlpha));
                        psds[idx] = powers[idx] - 10 * Math.Log10(Math.Max(bw, 1.0));
                    }
                }
            }
            CPResults.AcpTotalNumChannels = total;
            CPResults.AcpMainChannelPos = k;
            CPResults.AcpChannelPowers = powers;
            CPResults.AcpChannelPSDs = psds;
            CPResults.AcpChannelACPRs = new double[total];
            ComputeACPRatios(ACPRefTypeEnum.Integrated, 0);
        }

        /// <summary>
        /// Ratios in dB against the reference: the main channel power (TotalPower), the given reference
        /// level (TotalPowerRef), or 0 dBm (Absolute).
        /// </summary>
        public void ComputeACPRatios(ACPRefTypeEnum refType, double refValue)
        {
            double[] powers = CPResults.AcpChannelPowers;
            if (powers.Length == 0) return;
            double reference;
            switch (m_acpMeasType)
            {
                case ACPMeasureTypeEnum.TotalPower: reference = powers[CPResults.AcpMainChannelPos]; break;
                case ACPMeasureTypeEnum.TotalPowerRef: reference = refValue; break;
                default: reference = 0; break;
            }
            var acpr = new double[powers.Length];
            for (int i = 0; i < powers.Length; i++)
            {
                bool valid = powers[i] != SaChanPowProcResults.AcpOffsetOff && powers[i] != SaChanPowProcResults.AcpOffsetOutOfSpan;
                acpr[i] = valid ? powers[i] - reference : powers[i];
            }
            CPResults.AcpChannelACPRs = acpr;
        }
    }
}
