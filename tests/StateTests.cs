/*
 * Tests saving and recalling instrument state through :MMEM:STOR:STAT and :MMEM:LOAD:STAT. Some
 * tests read the saved files directly with XmlSerializer, and one edits them before recall. The
 * folder given to the store command receives the snapshot in "SA" and trace 0 in "SATrace0".
 * FreshStorage points Host.UserStoragePath at a new temporary folder for each test that stores
 * state. Run uses WaitingReader, which pauses 1.5 s at each "WAIT" line and can start the analyzer
 * without the preamp option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using GpsaHost;
using Xunit;

namespace Gpsa.Tests
{
    public class StateTests
    {
        static string FreshStorage()
        {
            // The Guid in "N" format gives each call a folder name of its own.
            string store = Path.Combine(Path.GetTempPath(), "gpsa-state-" + Guid.NewGuid().ToString("N"));
            Host.UserStoragePath = store;
            return store;
        }

        static double[] Trace(string line)
        {
            return line.Split(',').Select(SaRun.Number).ToArray();
        }

        // Runs the SA as SaRun does, with the preamp option given, waiting 1.5 s at each "WAIT" line.
        static List<string> Run(bool preampOption, params string[] scpi)
        {
            // The reader ignores the output writer it is offered and only feeds the script.
            return SaRun.Run(output => new WaitingReader(scpi), preampOption);
        }

        class WaitingReader : TextReader
        {
            readonly Queue<string> m_lines;
            public WaitingReader(IEnumerable<string> lines) { m_lines = new Queue<string>(lines); }
            public override string ReadLine()
            {
                // Consecutive "WAIT" lines each add 1.5 s; null at the end stops the host's input.
                while (m_lines.Count > 0 && m_lines.Peek() == "WAIT") { m_lines.Dequeue(); Thread.Sleep(1500); }
                return m_lines.Count > 0 ? m_lines.Dequeue() : null;
            }
        }

        [Fact]
        public void SaveThenRecallBringsSettingsAndPausedTracesBack()
        {
            string folder = Path.Combine(FreshStorage(), "st1");
            // A single sweep fills the trace; the state is saved while sweeping continuously.
            var lines = Run(true, ":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", ":BAND 30e3", ":TRAC:TYPE MAXH",
                ":INIT:REST", "*OPC?", ":INIT:CONT ON", ":MMEM:STOR:STAT " + folder,
                ":FREQ:CENT 2e9", ":FREQ:SPAN 20e6", ":BAND 100e3", ":TRAC:TYPE WRIT",
                ":MMEM:LOAD:STAT " + folder, ":FREQ:CENT?", ":FREQ:SPAN?", ":BAND?", ":TRAC:TYPE?", ":INIT:CONT?", "WAIT", ":TRAC:DATA?");
            int n = lines.Count;
            // The last six lines are five query answers followed by the trace; "1" shows
            // continuous sweep came back with the recall.
            Assert.Equal(new[] { "1000000000", "10000000", "30000", "MAXH", "1" }, lines.Skip(n - 6).Take(5).ToArray());

            // The state file is the XML snapshot; the trace file holds the trace as it was saved, and
            // the recalled trace stays so: the recalled continuous sweep is paused (not sweeping while waited for).
            GPSA_SaveStateSnapshot saved;
            using (var stream = File.OpenRead(Path.Combine(folder, "SA")))
                saved = (GPSA_SaveStateSnapshot)new XmlSerializer(typeof(GPSA_SaveStateSnapshot)).Deserialize(stream);
            // The 1 GHz center and 10 MHz span are stored as start 995 MHz and stop 1005 MHz.
            Assert.Equal(995e6, saved.StartFrequency);
            Assert.Equal(1005e6, saved.StopFrequency);
            Assert.Equal(3, saved.RevisionID);
            double[] savedTrace;
            using (var stream = File.OpenRead(Path.Combine(folder, "SATrace0")))
                savedTrace = (double[])new XmlSerializer(typeof(double[])).Deserialize(stream);
            double[] recalled = Trace(lines[n - 1]);
            Assert.Equal(savedTrace.Length, recalled.Length);
            // Compared to 6 decimal places: the recalled trace matches the saved one, even after
            // the 1.5 s wait.
            for (int i = 0; i < recalled.Length; i++) Assert.Equal(savedTrace[i], recalled[i], 6);
            Assert.InRange(recalled.Max(), -22.0, -18.0);
        }

        [Fact]
        public void RecallRebuildsCenterFromStartStopAndIgnoresAFolderWithoutState()
        {
            string store = FreshStorage();
            string folder = Path.Combine(store, "st2");
            string empty = Path.Combine(store, "empty");
            Directory.CreateDirectory(empty);
            // Saves the default state so the file can be edited below.
            SaRun.Lines(":INIT:CONT OFF", ":MMEM:STOR:STAT " + folder);
            // Start and stop are the saved truth: center and span are rebuilt from them on recall.
            var serializer = new XmlSerializer(typeof(GPSA_SaveStateSnapshot));
            string file = Path.Combine(folder, "SA");
            GPSA_SaveStateSnapshot saved;
            using (var stream = File.OpenRead(file)) saved = (GPSA_SaveStateSnapshot)serializer.Deserialize(stream);
            // After recall, center = (1.0 + 1.2) / 2 = 1.1 GHz and span = 0.2 GHz.
            saved.StartFrequency = 1.0e9;
            saved.StopFrequency = 1.2e9;
            using (var stream = File.Create(file)) serializer.Serialize(stream, saved);
            var lines = SaRun.Lines(":INIT:CONT OFF", ":FREQ:CENT 3e9", ":FREQ:SPAN 5e6",
                ":MMEM:LOAD:STAT " + empty, ":FREQ:CENT?", ":FREQ:SPAN?",
                ":MMEM:LOAD:STAT " + folder, ":FREQ:CENT?", ":FREQ:SPAN?");
            // Loading the folder without a state file leaves 3 GHz and 5 MHz in place.
            Assert.Equal(new[] { "3000000000", "5000000", "1100000000", "200000000" }, lines.Skip(lines.Count - 4).ToArray());
        }

        [Fact]
        public void DefaultRecallMappingCarriesTheFieldsSavedUnderOtherNames()
        {
            var saved = new GPSA_SaveStateSnapshot { NumberOfAverages = 7, RadioChannelSelect = SaRadioChannelStandard.GSM_900, StartFrequency = 1e9 };
            // The recall starts from a super snapshot holding empty settings.
            var recall = new GPSA_RecallSnapshot(new GpsaSuperSnapshot { Settings = new GPSA_Settings() }, saved);
            recall.PerformDefaultRecallMapping();
            GpsaSuperSnapshot super = recall.Super;
            // NumberOfAverages arrives as AvgOrHoldNumber and RadioChannelSelect as
            // RadioChannelStandard.
            Assert.Equal(7, super.Settings.AvgOrHoldNumber);
            Assert.Equal(SaRadioChannelStandard.GSM_900, super.Settings.RadioChannelStandard);
            Assert.Equal(1e9, super.Settings.StartFrequency);
            // Assert.Same checks that these members are carried over as the same objects.
            Assert.Same(saved.LimitLines, super.GenLimitLines);
            Assert.Same(saved.FreqMaskTriggerLimitLines, super.FMTLimitLines);
            Assert.Same(saved.Markers, super.MarkerSaveSnap);
            Assert.Same(saved.TraceControl, super.Settings.TraceControl);
        }

        [Fact]
        public void RecallWithoutThePreampOptionTurnsThePreampOff()
        {
            string folder = Path.Combine(FreshStorage(), "st3");
            // The last line is the preamp query reply, 1 for on.
            Assert.Equal("1", SaRun.Lines(":INIT:CONT OFF", ":POW:GAIN ON", ":MMEM:STOR:STAT " + folder, ":POW:GAIN?").Last());
            // Without the option there is no preamp command: the state saved again tells the preamp state.
            var lines = Run(false, ":INIT:CONT OFF", ":MMEM:LOAD:STAT " + folder, ":MMEM:STOR:STAT " + folder + "again");
            Assert.Contains(lines, l => l.Contains("unlicensed Preamp On state"));
            using (var stream = File.OpenRead(Path.Combine(folder + "again", "SA")))
                Assert.False(((GPSA_SaveStateSnapshot)new XmlSerializer(typeof(GPSA_SaveStateSnapshot)).Deserialize(stream)).PreampOnState);
        }
    }
}
