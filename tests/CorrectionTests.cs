/*
 * Checks cable and antenna amplitude corrections end to end. Each test writes a correction table
 * into a new user storage folder and points Host.UserStoragePath at it. It then feeds SCPI lines
 * through SaRun.Lines and inspects the answers, the trace data and the files the SA writes back.
 * Traces come from the 0.5 to 2.5 GHz sweep in Sweep, and PeakAt reads the level near a given
 * frequency from one such trace line.
 */
using System;
using System.IO;
using System.Linq;
using GpsaHost;
using Xunit;

namespace Gpsa.Tests
{
    public class CorrectionTests
    {
        // A sweep from 0.5 to 2.5 GHz shows the receiver's tones at 1 GHz (-20 dBm) and 2.4 GHz (-45 dBm).
        static readonly string[] Sweep = { ":INIT:CONT OFF", ":FREQ:STAR 0.5e9", ":FREQ:STOP 2.5e9", ":INIT:REST", "*OPC?", ":TRAC:DATA?" };

        /// <summary>
        /// Host.UserStoragePath is static and shared, so a Guid-named folder per test keeps one
        /// test's tables and stored copies apart from the others. The table goes into the kind
        /// subfolder (Cables or Antenna), the same subfolder the tests read stored copies back
        /// from.
        /// </summary>
        static string FreshStorage(string kind, string name, string content)
        {
            string store = Path.Combine(Path.GetTempPath(), "gpsa-corr-" + Guid.NewGuid().ToString("N"));
            Host.UserStoragePath = store;
            Directory.CreateDirectory(Path.Combine(store, kind));
            File.WriteAllText(Path.Combine(store, kind, name), content);
            return store;
        }

        // Peak near frequency f of a trace line of the 0.5-2.5 GHz sweep.
        static double PeakAt(string line, double f)
        {
            double[] t = line.Split(',').Select(SaRun.Number).ToArray();
            // Maps f linearly onto a point index across the 2 GHz span. With 1001 points, for
            // example, 1 GHz gives 0.25 × 1000 = 250 and 2.4 GHz gives 0.95 × 1000 = 950. Taking
            // the maximum over the seven points i-3 to i+3 still finds the tone when it lands a
            // few buckets off.
            int i = (int)Math.Round((f - 0.5e9) / 2e9 * (t.Length - 1));
            return t.Skip(i - 3).Take(7).Max();
        }

        [Fact]
        public void CableTableCorrectsTheTraceByTheInterpolatedLossAndStoresBack()
        {
            string store = FreshStorage("Cables", "cab.csv", "MHz,dB,\nDescription,three points\n500,2\n1500,6\n2500,10\n");
            // The first Sweep takes an uncorrected trace. Sweep.Skip(3) then repeats only the
            // restart, *OPC? and trace query, so the second trace has the same span with the cable
            // correction switched on.
            var lines = SaRun.Lines(Sweep.Concat(new[] { ":MMEM:LOAD:CABL \"cab.csv\"", ":AMPL:CORR ON", ":AMPL:CORR:CABL ON" })
                .Concat(Sweep.Skip(3)).Concat(new[] { ":MMEM:STOR:CABL \"copy\"" }).ToArray());
            Assert.Contains(lines, l => l.StartsWith("Info: ") && l.Contains("Successfully_Read_Correction_File"));
            // Trace answers are told apart from the short answers and messages by their length, so
            // the first long line is the uncorrected trace and the last one is the corrected
            // trace.
            string before = lines.First(l => l.Length > 200), after = lines.Last(l => l.Length > 200);
            // The loss is added back: 4 dB at 1 GHz, 9.6 dB at 2.4 GHz (linear between the points).
            Assert.Equal(4.0, PeakAt(after, 1.0e9) - PeakAt(before, 1.0e9), 1);
            Assert.Equal(9.6, PeakAt(after, 2.4e9) - PeakAt(before, 2.4e9), 1);
            // The store name is given without an extension and comes back as copy.csv. Its lines
            // must equal the loaded table, description line included.
            Assert.Equal(new[] { "MHz,dB,", "Description,three points", "500,2", "1500,6", "2500,10" },
                File.ReadAllLines(Path.Combine(store, "Cables", "copy.csv")));
        }

        [Fact]
        public void AntennaTableGivesFieldStrengthAndStoresBack()
        {
            string store = FreshStorage("Antenna", "ant.csv", "MHz,dB,dBuV/m\nDescription,probe\n500,20\n2500,30\n");
            var lines = SaRun.Lines(new[] { ":MMEM:LOAD:ANT \"ant.csv\"", ":AMPL:CORR ON", ":AMPL:CORR:ANT ON" }
                .Concat(Sweep).Concat(new[] { ":MMEM:STOR:ANT \"copy.csv\"" }).ToArray());
            string trace = lines.Last(l => l.Length > 200);
            // -20 dBm is 87 dBuV; plus the 22.5 dB/m factor at 1 GHz.
            Assert.Equal(109.5, PeakAt(trace, 1.0e9), 1);
            // Here the store name already ends in .csv, and the expected file shows no second
            // extension is added.
            Assert.Equal(new[] { "MHz,dB,dBuV/m", "Description,probe", "500,20", "2500,30" },
                File.ReadAllLines(Path.Combine(store, "Antenna", "copy.csv")));
        }

        [Fact]
        public void FilesThatCannotBeReadGiveErrorsAndKeepTheLoadedTable()
        {
            string store = FreshStorage("Cables", "cab.csv", "MHz,dB,\n500,3\n2500,3\n");
            File.WriteAllText(Path.Combine(store, "Cables", "bad.csv"), "MHz,dB,\n500,3\n1000,x\n");
            // Sweep.Take(3) sets the span without sweeping. The good table is loaded and enabled
            // before the three failing loads, and the sweep and trace query come last, so
            // lines.Last() is the trace.
            var lines = SaRun.Lines(Sweep.Take(3).Concat(new[] { ":MMEM:LOAD:CABL \"cab.csv\"", ":AMPL:CORR ON", ":AMPL:CORR:CABL ON",
                ":MMEM:LOAD:CABL \"nothere.csv\"", ":MMEM:LOAD:CABL \"bad.csv\"", ":MMEM:LOAD:CABL \"../cab.csv\"" })
                .Concat(Sweep.Skip(3)).ToArray());
            Assert.Contains(lines, l => l.Contains("CorrectionFile_Open_Failure") && l.Contains("nothere.csv"));
            Assert.Contains(lines, l => l.Contains("CorrectionFile_Open_Failure") && l.Contains("bad.csv"));
            // Besides the two open failures, a MassStorageError is expected somewhere among the
            // answers to the three failing loads.
            Assert.Contains(lines, l => l.Contains("MassStorageError"));
            // The cable table is a flat 3 dB, so the -20 dBm tone reads -20 + 3 = -17 dBm. This
            // shows cab.csv stayed in effect after the failed loads.
            Assert.Equal(-17.0, PeakAt(lines.Last(), 1.0e9), 1);
        }
    }
}
