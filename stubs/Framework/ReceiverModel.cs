// Stand-in for the instrument framework: Receiver signal model (what the receiver measures from the tones at its input and its own noise).
using System;
using System.Collections.Generic;

namespace FILiteNameSpace
{
    internal static class ReceiverModel
    {
        // Displayed average noise level per Hz with 0 dB attenuation and preamp off.
        const double DanlDbmPerHz = -150.0;
        const double PreampGainDb = 20.0;
        // Highest tone level at the mixer (input level - attenuation + preamp gain) before the ADC over-ranges.
        const double MixerOverRangeDbm = -10.0;
        const int MaxSubSamples = 16;
        const int MaxVideoAverages = 32;
        static readonly double Ln2 = Math.Log(2.0);

        public static double NoiseFloorDbm(FISpec s)
        {
            double rbw = Math.Max(s.ResBw, 1.0);
            return DanlDbmPerHz + 10 * Math.Log10(rbw) + s.ReceiverAtten - (s.PreampOnState ? PreampGainDb : 0.0);
        }

        static bool IsZeroSpan(FISpec s)
        {
            return s.MeasurementType == FISpec.MeasurementTypeEnum.ZERO_SPAN || s.MeasurementType == FISpec.MeasurementTypeEnum.ZSP
                   || s.MeasurementType == FISpec.MeasurementTypeEnum.TNL || s.StopFreq <= s.StartFreq;
        }

        // Where a zero-span run listens: a Tune & Listen run (TNL) at its tune frequency, others at the center.
        static double TunedFrequency(FISpec s)
        {
            return s.MeasurementType == FISpec.MeasurementTypeEnum.TNL ? s.SaTnLTuneFrequency : s.CenterFreq;
        }

        public static double BucketFrequency(FISpec s, int i)
        {
            if (IsZeroSpan(s)) return TunedFrequency(s);
            if (s.NumPoints < 2) return s.CenterFreq;
            return s.StartFreq + i * s.SpanFreq / (s.NumPoints - 1);
        }

        /// <summary>Seconds one sweep takes: the zero-span sweep time, or the swept-filter settling time 2.5*span/RBW^2 plus 10 µs per point.</summary>
        public static double SweepTime(FISpec s)
        {
            if (IsZeroSpan(s)) return Math.Max(s.SweepTime, 0.0);
            double rbw = Math.Max(s.ResBw, 1.0);
            return 2.5 * s.SpanFreq / (rbw * rbw) + Math.Max(s.NumPoints, 1) * 1e-5;
        }

        public static bool IsOverRange(FISpec s, IList<ReceiverTone> tones)
        {
            double margin = 10 * Math.Max(s.ResBw, 1.0);
            double lo = Math.Min(s.StartFreq, s.StopFreq) - margin, hi = Math.Max(s.StartFreq, s.StopFreq) + margin;
            foreach (ReceiverTone t in tones)
                if (t.FrequencyHz >= lo && t.FrequencyHz <= hi &&
                    t.LevelDbm - s.ReceiverAtten + (s.PreampOnState ? PreampGainDb : 0.0) > MixerOverRangeDbm)
                    return true;
            return false;
        }

        /// <summary>Power response of the Gaussian RBW filter (-3 dB at +-RBW/2) at offset df.</summary>
        static double Gauss(double df, double rbw)
        {
            double x = df / rbw;
            return Math.Exp(-4 * Ln2 * x * x);
        }

        /// <summary>Mean of the Gaussian response over offsets [a, b].</summary>
        static double GaussMean(double a, double b, double rbw)
        {
            if (b - a <= 0) return Gauss(a, rbw);
            double k = 2 * Math.Sqrt(Ln2) / rbw;
            double integral = Math.Sqrt(Math.PI) / (2 * k) * (Erf(k * b) - Erf(k * a));
            return integral / (b - a);
        }

        static double Erf(double x)
        {
            // Abramowitz-Stegun 7.1.26
            double sign = x < 0 ? -1 : 1;
            x = Math.Abs(x);
            double t = 1 / (1 + 0.3275911 * x);
            double y = 1 - (((((1.061405429 * t - 1.453152027) * t) + 1.421413741) * t - 0.284496736) * t + 0.254829592) * t * Math.Exp(-x * x);
            return sign * y;
        }

        /// <summary>Tone power (mW) seen by a bucket centred at fc that covers bw Hz, reduced by the detector.</summary>
        static double TonePower(FISpec s, IList<ReceiverTone> tones, double fc, double bw, double rbw)
        {
            double sum = 0;
            foreach (ReceiverTone t in tones)
            {
                double d = Math.Abs(t.FrequencyHz - fc);
                if (d > bw / 2 + 20 * rbw) continue;
                double mw = Math.Pow(10, t.LevelDbm / 10);
                double g;
                switch (s.DetectorMode)
                {
                    case FISpec.DetectorModeEnum.NEGATIVE: g = Gauss(d + bw / 2, rbw); break;
                    case FISpec.DetectorModeEnum.SAMPLE: g = Gauss(d, rbw); break;
                    case FISpec.DetectorModeEnum.AVERAGE: g = GaussMean(t.FrequencyHz - fc - bw / 2, t.FrequencyHz - fc + bw / 2, rbw); break;
                    default: g = Gauss(Math.Max(0, d - bw / 2), rbw); break;
                }
                sum += mw * g;
            }
            return sum;
        }

        /// <summary>One noise power sample (mW): exponential (Rayleigh envelope), video-averaged.</summary>
        static double NoiseSample(FISpec s, Random rnd, double noiseMw, int videoAvg)
        {
            bool logAvg = s.AverageType == FISpec.AverageTypeEnum.LOG_AVG;
            double acc = 0;
            for (int k = 0; k < videoAvg; k++)
            {
                double e = -Math.Log(1.0 - rnd.NextDouble());
                acc += logAvg ? Math.Log(Math.Max(e, 1e-12)) : e;
            }
            acc /= videoAvg;
            return noiseMw * (logAvg ? Math.Exp(acc) : acc);
        }

        /// <summary>The sweep's buckets in dBm: NumPoints over StartFreq..StopFreq, or over the sweep time at the tuned frequency (CenterFreq, or SaTnLTuneFrequency for TNL) in zero span.</summary>
        public static double[] ComputeSweep(FISpec s, IList<ReceiverTone> tones, Random rnd)
        {
            int n = Math.Max(s.NumPoints, 0);
            double[] buckets = new double[n];
            if (n == 0) return buckets;
            double rbw = Math.Max(s.ResBw, 1.0);
            double noiseMw = Math.Pow(10, NoiseFloorDbm(s) / 10);
            bool zeroSpan = IsZeroSpan(s);
            double bw = zeroSpan ? 0 : (n > 1 ? s.SpanFreq / (n - 1) : s.SpanFreq);
            int subSamples = zeroSpan ? 1 : Math.Min(MaxSubSamples, Math.Max(1, (int)Math.Ceiling(bw / (rbw / 2))));
            int videoAvg = Math.Min(MaxVideoAverages, Math.Max(1, s.SaDwellAverageCount));
            double zeroSpanTone = zeroSpan ? TonePower(s, tones, TunedFrequency(s), 0, rbw) : 0;

            for (int i = 0; i < n; i++)
            {
                double fc = BucketFrequency(s, i);
                double tone = zeroSpan ? zeroSpanTone : TonePower(s, tones, fc, bw, rbw);
                double noise;
                switch (s.DetectorMode)
                {
                    case FISpec.DetectorModeEnum.SAMPLE:
                        noise = NoiseSample(s, rnd, noiseMw, videoAvg);
                        break;
                    case FISpec.DetectorModeEnum.AVERAGE:
                        noise = 0;
                        for (int j = 0; j < subSamples; j++) noise += NoiseSample(s, rnd, noiseMw, videoAvg);
                        noise /= subSamples;
                        break;
                    case FISpec.DetectorModeEnum.NEGATIVE:
                        noise = double.MaxValue;
                        for (int j = 0; j < subSamples; j++) noise = Math.Min(noise, NoiseSample(s, rnd, noiseMw, videoAvg));
                        break;
                    default:
                        noise = 0;
                        for (int j = 0; j < subSamples; j++) noise = Math.Max(noise, NoiseSample(s, rnd, noiseMw, videoAvg));
                        break;
                }
                buckets[i] = 10 * Math.Log10(tone + noise) + s.TraceOffset_dB;
            }
            return buckets;
        }
    }
}
