/*
 * Tests a simulated spectrum analyser by feeding it lists of SCPI commands through SaRun.Lines and
 * checking the text it returns, with a -30 dBm tone at 1 GHz placed at the receiver input. Run
 * sets the static FILite.InputTones before each command list and clears it afterwards, so each
 * test starts from a known input. Trace replies are split into number arrays, and their peak bin
 * and the statistics of the bins away from it are compared against expected sweep geometry, hold
 * and averaging behaviour, detectors, channel-power, occupied-bandwidth and adjacent-channel
 * results, and a CSV export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FILiteNameSpace;
using Xunit;

namespace Gpsa.Tests
{
    public class SweepTests
    {
        const double Tone = 1e9;

        // Runs the SA with a -30 dBm tone at 1 GHz (and the given extra tones) at the receiver's input.
        static List<string> Run(ReceiverTone[] extra, params string[] scpi)
        {
            // The main tone is always first, followed by any extra tones from the caller; the
            // finally below clears the list even when the run throws.
            FILite.InputTones = new[] { new ReceiverTone(Tone, -30) }.Concat(extra).ToList();
            try { return SaRun.Lines(scpi); }
            finally { FILite.InputTones = null; }
        }

        static List<string> Run(params string[] scpi) { return Run(new ReceiverTone[0], scpi); }

        static double[] Values(string line) { return line.Split(',').Select(SaRun.Number).ToArray(); }
        /// <summary>
        /// A reply line counts as a trace only if it has more than 100 commas, which filters out
        /// *OPC? answers, error lines and short measurement replies.
        /// </summary>
        static double[][] Traces(List<string> lines) { return lines.Where(l => l.Count(c => c == ',') > 100).Select(Values).ToArray(); }
        static int Peak(double[] t) { return Array.IndexOf(t, t.Max()); }
        // The noise floor: the points more than 20 bins away from the peak.
        static double[] Noise(double[] t) { int p = Peak(t); return t.Where((v, i) => Math.Abs(i - p) > 20).ToArray(); }
        static double NoiseMean(double[] t) { return Noise(t).Average(); }
        /// <summary>
        /// Population standard deviation of the noise bins in dB, used to tell single sweeps from
        /// held or averaged traces.
        /// </summary>
        static double NoiseSpread(double[] t) { double[] n = Noise(t); double m = n.Average(); return Math.Sqrt(n.Select(x => (x - m) * (x - m)).Average()); }

        [Fact]
        public void SweepsShowTheToneWhereTheCenterPutsIt()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // The second :INIT comes while the 100 ms sweep of the first runs: it is refused, and *OPC? still
            // answers when the first sweep is done.
            var lines = Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":FREQ:CENT 1.002e9", ":SWE:POIN 201", ":BAND 10e3", ":INIT", ":INIT", "*OPC?", ":TRAC:DATA?",
                ":INIT:CONT ON", ":FREQ:CENT 0.997e9", ":INIT:REST", "*OPC?", ":TRAC:DATA?", ":INIT:CONT?");
            // Bounds the wall time of the whole command list, including the three sweeps and the
            // waits on *OPC?.
            Assert.InRange(clock.Elapsed.TotalSeconds, 0, 30);
            Assert.Contains(lines, l => l.Contains("InitIgnored"));
            double[][] t = Traces(lines);
            // The second and third sweeps keep the 201 points set by :SWE:POIN, since nothing
            // resets it.
            Assert.Equal(new[] { 401, 201, 201 }, t.Select(x => x.Length));
            // For example, the second sweep has center 1.002 GHz, so it starts at 0.997 GHz with
            // 50 kHz steps, and 1 GHz is 3 MHz in, at bin 60.
            Assert.Equal(new[] { 200, 60, 160 }, t.Select(Peak));   // 10 MHz over the points: 1 GHz sits at 1/2, 3/10, 8/10
            Assert.All(t, x => Assert.InRange(x.Max(), -31.0, -29.0));
            Assert.All(t, x => Assert.InRange(NoiseMean(x), -110.0, -85.0));
            // The final reply answers :INIT:CONT? after continuous mode was switched on.
            Assert.Equal("1", lines.Last());
        }

        [Fact]
        public void TraceTypesCombineSweepsOverTheAverageCount()
        {
            double[][] t = Traces(Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6",
                ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":TRAC:TYPE MAXH", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":TRAC:TYPE MINH", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":TRAC:TYPE AVER", ":AVER:COUN 20", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":AVER:COUN 3", ":INIT:REST", "*OPC?", ":TRAC:DATA?"));
            // The traces arrive in query order: clear/write, max hold, min hold, average of 20,
            // average of 3.
            double[] write = t[0], max = t[1], min = t[2], avg20 = t[3], avg3 = t[4];
            // A single sweep of noise in log units spreads by about 5.6 dB, which the later
            // average bounds divide by the square root of the count.
            Assert.InRange(NoiseSpread(write), 4.5, 7.0);
            Assert.True(NoiseMean(max) > NoiseMean(write) + 5 && NoiseSpread(max) < 2.5, "max hold over 10 sweeps");
            Assert.True(NoiseMean(min) < NoiseMean(write) - 7, "min hold over 10 sweeps");
            // For example, 5.6 / sqrt(20) ≈ 1.25 dB and 5.6 / sqrt(3) ≈ 3.2 dB, both inside their
            // ranges.
            Assert.InRange(NoiseSpread(avg20), 0.8, 1.8);                 // 5.6 dB / sqrt(20)
            Assert.InRange(NoiseSpread(avg3), 2.4, 4.2);                  // 5.6 dB / sqrt(3)
        }

        [Fact]
        public void HoldAndAverageRestartWhenTheFrequencyMoves()
        {
            double[][] t = Traces(Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6",
                ":TRAC:TYPE MAXH", ":INIT:REST", "*OPC?", ":FREQ:CENT 1.003e9", ":INIT", "*OPC?", ":TRAC:DATA?",
                ":TRAC:TYPE AVER", ":AVER:COUN 20", ":INIT:REST", "*OPC?", ":INIT", "*OPC?", ":TRAC:DATA?",
                ":FREQ:CENT 1e9", ":INIT", "*OPC?", ":TRAC:DATA?"));
            // With center 1.003 GHz and 401 points the sweep starts at 0.998 GHz with 25 kHz
            // steps, so 1 GHz is 2 MHz in, at bin 80.
            Assert.Equal(80, Peak(t[0]));
            // Bin 200 is now 1.003 GHz, so a max hold that survived the retune would still show
            // the old -30 dBm peak there.
            Assert.True(t[0][200] < -70, "the held tone of the old center is gone");
            Assert.InRange(NoiseSpread(t[1]), 0.5, 1.8);                  // a further sweep joins the running average
            Assert.InRange(NoiseSpread(t[2]), 4.5, 7.0);                  // a new center starts it again
        }

        [Fact]
        public void AverageTypeAndDetectorChangeTheReduction()
        {
            double[][] t = Traces(Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", ":TRAC:TYPE AVER", ":AVER:COUN 30",
                ":AVER:TYPE LOG", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":AVER:TYPE POW", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":AVER:TYPE AUTO", ":DET:FUNC AVER", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":TRAC:TYPE WRIT", ":FREQ:SPAN 100e6", ":BAND 30e3", ":DET:FUNC POS", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":DET:FUNC NEG", ":INIT:REST", "*OPC?", ":TRAC:DATA?"));
            // Averaging the power reads 2.5 dB above averaging the log; auto takes power for the average detector.
            Assert.InRange(NoiseMean(t[1]) - NoiseMean(t[0]), 1.5, 3.5);
            Assert.InRange(NoiseMean(t[2]) - NoiseMean(t[0]), 1.5, 3.5);
            // 16 RBW-wide samples per point: the peak detector keeps the tone and the noise maxima, the negative one neither.
            Assert.InRange(t[3].Max(), -31.0, -29.0);
            Assert.True(NoiseMean(t[3]) > NoiseMean(t[4]) + 10, "positive over negative peak detection");
            Assert.True(t[4].Max() < -80, "negative peak detection drops the narrow tone");
        }

        [Fact]
        public void ChannelPowerFollowsTheIntegrationBandwidth()
        {
            var lines = Run(new[] { new ReceiverTone(1.003e9, -40) }, ":INIT:CONT OFF", ":FREQ:CENT 1e9", ":MEAS:CHAN CHP",
                ":CME:IBW 2e6", ":INIT:REST", "*OPC?", ":CALC:MEAS:DATA?",
                ":CME:IBW 7e6", ":INIT:REST", "*OPC?", ":CALC:MEAS:DATA?");
            // The indices assume that only the queries reply, in order: *OPC?, data, *OPC?, data.
            double[] narrow = Values(lines[1]), wide = Values(lines[3]);
            Assert.InRange(narrow[0], -30.3, -29.7);
            // 10·log10(2e6) = 63.01 dB, so the density is the channel power minus 63.01; with 7
            // MHz it is 68.45 dB.
            Assert.InRange(narrow[1] - (narrow[0] - 63.01), -0.05, 0.05);   // density per Hz of 2 MHz
            // -30 dBm is 1 µW and -40 dBm is 0.1 µW, and 1.1 µW is -29.59 dBm.
            Assert.InRange(wide[0], -29.9, -29.3);                         // both tones: -29.59 dBm
            Assert.InRange(wide[1] - (wide[0] - 68.45), -0.05, 0.05);
        }

        [Fact]
        public void OccupiedBandwidthFollowsThePowerPercentage()
        {
            var lines = Run(new[] { new ReceiverTone(1.003e9, -40) }, ":INIT:CONT OFF", ":FREQ:CENT 1e9", ":MEAS:CHAN OBW", ":FREQ:SPAN 10e6",
                ":OBW:PPOW 99", ":INIT:REST", "*OPC?", ":CALC:MEAS:DATA?",
                ":OBW:PPOW 50", ":INIT:REST", "*OPC?", ":CALC:MEAS:DATA?");
            double[] p99 = Values(lines[1]), p50 = Values(lines[3]);
            // 99 % of the power reaches into the -40 dBm tone 3 MHz up; half of it stays inside the -30 dBm tone.
            Assert.InRange(p99[0], 2.9e6, 3.1e6);
            // 99 % of the -29.59 dBm total is about -29.63 dBm.
            Assert.InRange(p99[1], -29.7, -29.5);
            Assert.InRange(p50[0], 1e3, 50e3);
            // Half of the -29.59 dBm total is about -32.6 dBm.
            Assert.InRange(p50[1], -32.9, -32.4);
        }

        [Fact]
        public void AdjacentChannelsFollowTheirOffsets()
        {
            var lines = Run(new[] { new ReceiverTone(1.002e9, -40) }, ":INIT:CONT OFF", ":FREQ:CENT 1e9", ":MEAS:CHAN ACPR", ":CME:IBW 1e6",
                ":ACP:OFFS:LIST 2e6,4e6,0", ":ACP:OFFS:LIST:STAT 1,1,0", ":ACP:OFFS:LIST:BAND 1e6,1e6,1e6",
                ":INIT:REST", "*OPC?", ":CALC:MEAS:DATA?");
            double[] d = Values(lines[1]);
            // 21 values: 3 for the main channel and 3 for each of the lower and upper channels of
            // 3 offsets; d[3] is lower 2 MHz, d[6] upper 2 MHz, d[9] and d[12] the 4 MHz pair, and
            // d[15] onward the third offset.
            Assert.Equal(21, d.Length);                      // main channel, then lower and upper per offset: power, density, ratio
            Assert.InRange(d[0], -30.3, -29.7);
            Assert.InRange(d[6], -40.3, -39.7);              // upper 2 MHz holds the second tone
            Assert.True(d[3] < -60 && d[9] < -60 && d[12] < -60, "lower and 4 MHz channels hold noise only");
            // 10·log10(1e6) = 60 dB, so the upper channel's density is its power minus 60.
            Assert.InRange(d[7] - (d[6] - 60), -0.05, 0.05);  // density over the offset's own 1 MHz
            // Every slot of the disabled third offset must hold exactly this fixed number.
            Assert.All(d.Skip(15), v => Assert.Equal(-98765.4321, v));   // the third offset is off
        }

        [Fact]
        public void ExportWritesFrequencyAndAmplitudeRows()
        {
            // A random GUID in the name keeps runs from sharing a file, and the finally deletes
            // it.
            string file = Path.Combine(Path.GetTempPath(), "sweeps-export-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                var lines = Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", ":TRAC2:TYPE MAXH", ":AMPL:UNIT W",
                    ":INIT:REST", "*OPC?", ":MMEM:STOR:FDAT " + file, ":TRAC1:DATA?", ":TRAC2:DATA?");
                double[][] t = Traces(lines);
                string[] csv = File.ReadAllLines(file);
                // Lines before the header are skipped, so only the header and the point rows are
                // checked.
                int head = Array.FindIndex(csv, l => l.StartsWith("Point,X"));
                Assert.StartsWith("Point,X,Trace1 CLRWR,Trace2 MAXHOLD", csv[head]);
                double[][] rows = csv.Skip(head + 1).Select(Values).ToArray();
                Assert.Equal(401, rows.Length);
                // Column 1 is frequency: 1 GHz ± 5 MHz at the ends, with 25 kHz steps putting 1
                // GHz at row 200.
                Assert.Equal(995e6, rows[0][1]);
                Assert.Equal(1005e6, rows[400][1]);
                Assert.Equal(Tone, rows[200][1]);
                // Columns 2 and 3 must match the two queried traces value for value, in the watt
                // unit set above.
                Assert.Equal(t[0], rows.Select(r => r[2]));
                Assert.Equal(t[1], rows.Select(r => r[3]));
                // -30 dBm is 1e-3 W × 10^-3 = 1e-6 W.
                Assert.InRange(rows[200][2], 0.9e-6, 1.1e-6);   // -30 dBm in watts
            }
            finally { File.Delete(file); }
        }
    }
}
