// Stand-in for the instrument framework: SaProcessing helpers (amplitude units, SI formatting, trace X axis, shared SA bandwidth rules).
using System;
using System.Globalization;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;
using FILiteNameSpace;

namespace Agilent.CYVOTOR.Explorer.Utility
{
    /// <summary>
    /// Amplitude unit conversions. Power units (dBm, W, V into 50 ohm) convert among themselves, field units
    /// (dBuV/m, dBuA/m, dBpT, dBG, V/m) among themselves; between the two, dBuV = dBm + 107 (50 ohm).
    /// </summary>
    public static class UnitsHelper
    {
        const double DbuvPerDbm = 107.0;          // 20*log10(sqrt(50 ohm * 1 mW) / 1 uV)
        const double DbOhmFreeSpace = 51.5266;     // 20*log10(376.73 ohm)
        const double DbPtPerDbuAm = 1.9841;        // 20*log10(mu0 * 1e6)
        const double DbGaussBelowPt = 160.0;       // 1 G = 1e8 pT

        static bool IsDbm(YAxisUnit u) { return u == YAxisUnit.dBm; }

        /// <summary>The value in dBm (power units) or dBuV/m (field units); false for units without a scale.</summary>
        static bool ToBase(double v, YAxisUnit u, out double b, out bool field)
        {
            field = false;
            switch (u)
            {
                case YAxisUnit.dBm: b = v; return true;
                case YAxisUnit.Watt: b = 10 * Math.Log10(Math.Max(v, 1e-30)) + 30; return true;
                case YAxisUnit.Volt: b = 10 * Math.Log10(Math.Max(v * v / 50.0, 1e-30)) + 30; return true;
            }
            field = true;
            switch (u)
            {
                case YAxisUnit.dBuV_m: b = v; return true;
                case YAxisUnit.dBuA_m: b = v + DbOhmFreeSpace; return true;
                case YAxisUnit.dBpT: b = v - DbPtPerDbuAm + DbOhmFreeSpace; return true;
                case YAxisUnit.dBG: b = v + DbGaussBelowPt - DbPtPerDbuAm + DbOhmFreeSpace; return true;
                case YAxisUnit.FieldStrengthInVPerM: b = 20 * Math.Log10(Math.Max(Math.Abs(v), 1e-30)) + 120; return true;
            }
            b = v;
            return false;
        }

        static double FromBase(double b, YAxisUnit u)
        {
            switch (u)
            {
                case YAxisUnit.dBm: return b;
                case YAxisUnit.Watt: return Math.Pow(10, (b - 30) / 10);
                case YAxisUnit.Volt: return Math.Sqrt(Math.Pow(10, (b - 30) / 10) * 50.0);
                case YAxisUnit.dBuV_m: return b;
                case YAxisUnit.dBuA_m: return b - DbOhmFreeSpace;
                case YAxisUnit.dBpT: return b - DbOhmFreeSpace + DbPtPerDbuAm;
                case YAxisUnit.dBG: return b - DbOhmFreeSpace + DbPtPerDbuAm - DbGaussBelowPt;
                case YAxisUnit.FieldStrengthInVPerM: return Math.Pow(10, (b - 120) / 20);
            }
            return b;
        }

        static bool IsField(YAxisUnit u)
        {
            return u == YAxisUnit.dBuV_m || u == YAxisUnit.dBuA_m || u == YAxisUnit.dBpT || u == YAxisUnit.dBG || u == YAxisUnit.FieldStrengthInVPerM;
        }

        /// <summary>Converts value from one unit to another; unchanged when either unit has no scale.</summary>
        public static double CheckConvert(double value, YAxisUnit fromUnit, YAxisUnit toUnit)
        {
            if (fromUnit == toUnit) return value;
            double b;
            bool fromField;
            if (!ToBase(value, fromUnit, out b, out fromField)) return value;
            bool toField = IsField(toUnit);
            if (!toField && toUnit != YAxisUnit.dBm && toUnit != YAxisUnit.Watt && toUnit != YAxisUnit.Volt)
                return value;
            if (fromField && !toField) b -= DbuvPerDbm;
            if (!fromField && toField) b += DbuvPerDbm;
            return FromBase(b, toUnit);
        }

        /// <summary>Converts src[first..last] into dst[first..last].</summary>
        public static void CheckConvertArray(YAxisUnit fromUnit, double[] src, YAxisUnit toUnit, double[] dst, int first, int last)
        {
            if (src == null || dst == null) return;
            last = Math.Min(last, Math.Min(src.Length, dst.Length) - 1);
            for (int i = Math.Max(first, 0); i <= last; i++)
                dst[i] = CheckConvert(src[i], fromUnit, toUnit);
        }

        public static bool IsaDecibelUnit(YAxisUnit unit)
        {
            switch (unit)
            {
                case YAxisUnit.dBm:
                case YAxisUnit.dBuV_m: case YAxisUnit.dBuA_m: case YAxisUnit.dBpT: case YAxisUnit.dBG:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>True for linear units, whose values are shown with an SI prefix.</summary>
        public static bool ScalableUnit(YAxisUnit unit)
        {
            return unit == YAxisUnit.Watt || unit == YAxisUnit.Volt || unit == YAxisUnit.FieldStrengthInVPerM;
        }

        public static string getYUnitString(YAxisUnit unit)
        {
            switch (unit)
            {
                case YAxisUnit.dBm: return "dBm";
                case YAxisUnit.Watt: return "W";
                case YAxisUnit.Volt: return "V";
                case YAxisUnit.FieldStrengthInVPerM: return "V/m";
                case YAxisUnit.dBuV_m: return "dBuV/m";
                case YAxisUnit.dBuA_m: return "dBuA/m";
                case YAxisUnit.dBpT: return "dBpT";
                case YAxisUnit.dBG: return "dBG";
                case YAxisUnit.NoLogscalePercent: return "%";
                default: return "";
            }
        }

        public static FlexiYUnitEnum GetFlexiYUnitFromScalarAmplUnit(YAxisUnit unit)
        {
            if (IsDbm(unit)) return FlexiYUnitEnum.dBm;
            if (IsaDecibelUnit(unit)) return FlexiYUnitEnum.dB;
            return FlexiYUnitEnum.LINLOG;
        }

        /// <summary>SI prefix for value*unitScale, and the factor that brings it into 1..1000.</summary>
        public static string GetPrefixAndScale(double value, double unitScale, out double scalar)
        {
            string[] prefixes = { "f", "p", "n", "u", "m", "", "k", "M", "G" };
            double v = Math.Abs(value * unitScale);
            int e = v > 0 ? (int)Math.Floor(Math.Log10(v) / 3) : 0;
            e = Math.Max(-5, Math.Min(3, e));
            scalar = unitScale * Math.Pow(10, -3 * e);
            return prefixes[e + 5];
        }
    }

    public static class SI
    {
        /// <summary>"value prefixunit" with sigDigits significant digits and an engineering exponent in minExp..maxExp.</summary>
        public static string FormatNumberSD(double value, string unit, int minExp, int maxExp, int sigDigits)
        {
            string[] prefixes = { "a", "f", "p", "n", "u", "m", "", "k", "M", "G", "T", "P" };
            double a = Math.Abs(value);
            int e = a > 0 ? (int)Math.Floor(Math.Log10(a) / 3) * 3 : 0;
            e = Math.Max(minExp, Math.Min(maxExp, e));
            e = Math.Max(-18, Math.Min(15, e - ((e % 3) + 3) % 3));
            double m = value / Math.Pow(10, e);
            int intDigits = Math.Abs(m) >= 1 ? (int)Math.Floor(Math.Log10(Math.Abs(m))) + 1 : 1;
            int decimals = Math.Max(0, sigDigits - intDigits);
            return m.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + prefixes[e / 3 + 6] + unit;
        }
    }

    public static class SaTraceXAxis
    {
        /// <summary>The X value of each point: frequencies start..stop, or times 0..sweep time in zero span.</summary>
        public static double[] RevealAxisX(int numPoints, bool isZerospan, double startFreq, double stopFreq, double zspanSweepTime)
        {
            int n = Math.Max(numPoints, 0);
            double a = isZerospan ? 0.0 : startFreq;
            double b = isZerospan ? zspanSweepTime : stopFreq;
            var x = new double[n];
            for (int i = 0; i < n; i++) x[i] = n < 2 ? a : a + i * (b - a) / (n - 1);
            return x;
        }
    }
}
namespace Agilent.Cdf.Api
{
    /// <summary>Bandwidth and unit rules shared by the SA applications.</summary>
    public static class SharedSA
    {
        // Selectable resolution bandwidths, Hz (1-3-10 steps up to 1 MHz, then 2 MHz).
        static readonly double[] s_rbws = { 1, 3, 10, 30, 100, 300, 1e3, 3e3, 10e3, 30e3, 100e3, 300e3, 1e6, 2e6 };
        // Swept (step) mode uses the analog IF filters, 10 kHz and up.
        const double MinStepRbw = 10e3;
        // Equivalent noise bandwidth of a Gaussian filter relative to its 3 dB bandwidth.
        const double GaussEnbwFactor = 1.0645;

        /// <summary>The selectable RBW nearest (in log) to the request.</summary>
        public static double LimitSelectSaResBw(bool stepMode, double requestedResBw)
        {
            double best = s_rbws[0];
            double bestDist = double.MaxValue;
            double r = Math.Max(requestedResBw, 1e-3);
            foreach (double c in s_rbws)
            {
                if (stepMode && c < MinStepRbw) continue;
                double d = Math.Abs(Math.Log(c / r));
                if (d < bestDist) { bestDist = d; best = c; }
            }
            return best;
        }

        /// <summary>The final RBW, the digital IF channel filter that realizes it and its noise bandwidth.</summary>
        public static void DeriveFinalBwState(double resBw, bool stepMode, IFBandwidthSelection ifSelection, AdjustmentModeEnum adjustmentMode,
                                              ref double finalResBw, ref FISpec.DifFilterShapeEnum ifFilterShape, ref double equivalentNoiseBw)
        {
            finalResBw = resBw;
            if (ifSelection == IFBandwidthSelection.IF_WIDE_BW_160K || resBw > 25e3)
                ifFilterShape = FISpec.DifFilterShapeEnum.IF_GAUSS_250K_CHANNEL;
            else if (resBw > 2.5e3)
                ifFilterShape = FISpec.DifFilterShapeEnum.IF_GAUSS_25K_CHANNEL;
            else if (resBw > 250)
                ifFilterShape = FISpec.DifFilterShapeEnum.IF_GAUSS_2P5K_CHANNEL;
            else
                ifFilterShape = FISpec.DifFilterShapeEnum.IF_GAUSS_250_CHANNEL;
            equivalentNoiseBw = resBw * GaussEnbwFactor;
        }

        /// <summary>Number of video averages the VBW filter amounts to: RBW/VBW, at least 1.</summary>
        public static int SaVbwAveragerLength(double videoBw, double resBw)
        {
            if (videoBw <= 0) return 1;
            double ratio = resBw / videoBw;
            return ratio >= int.MaxValue ? int.MaxValue : Math.Max(1, (int)Math.Ceiling(ratio));
        }

        /// <summary>Fills the buffer with a simulated spectrum: the receiver's tones over its noise, plus offset dB.</summary>
        public static void LoadSimSignal(ref double[] data, double offset_dB)
        {
            if (data == null) return;
            var gen = new SaFeatureConSimGen();
            gen.Configure(0, 3.0e9, 10, false);
            gen.GenSimFIResults(ref data);
            for (int i = 0; i < data.Length; i++) data[i] += offset_dB;
        }

        public static YAxisUnit[] AllowableScalarAmplUnits()
        {
            return new[] { YAxisUnit.dBm, YAxisUnit.Watt, YAxisUnit.Volt };
        }

        public static YAxisUnit[] AllowableFieldStrengthScalarAmplUnits()
        {
            return new[] { YAxisUnit.dBuV_m, YAxisUnit.dBuA_m, YAxisUnit.dBpT, YAxisUnit.dBG, YAxisUnit.FieldStrengthInVPerM };
        }
    }
}
