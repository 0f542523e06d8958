/*
 * Drives the analyzer host with scripted SCPI input and checks the interference displays:
 * spectrogram and waterfall drawing, spectrogram time markers, and Tune & Listen. Run wraps
 * SaRun.Run with a ProbingReader. That reader handles lines starting with "#" before it hands the
 * next SCPI line to the host. A "#GRAPH" probe switches to the open window's UI thread, finds the
 * visible SAGraph and writes its state as one "GRAPH key=value" line into the same output that
 * carries the host's answers. Tests then split that output into GRAPH lines, which Graph parses
 * into dictionaries, and ordinary answers, so every asserted index depends on the order of queries
 * and probes in the script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics;
using FILiteNameSpace;
using GpsaHost;
using Xunit;

namespace Gpsa.Tests
{
    public class InterferenceTests
    {
        // Feeds SCPI lines to the host. "#WAIT ms" pauses the input; "#GRAPH" writes the state of the
        // SA's graph (found in the open window) as "GRAPH key=value ..." to the output.
        class ProbingReader : TextReader
        {
            /// <summary>
            /// Script lines not yet handed out, consumed front to back.
            /// </summary>
            readonly Queue<string> m_lines;
            /// <summary>
            /// The synchronized writer the host also writes to, so probe lines land in order among
            /// the answers.
            /// </summary>
            readonly TextWriter m_output;
            public ProbingReader(TextWriter output, string[] lines) { m_output = output; m_lines = new Queue<string>(lines); }
            /// <summary>
            /// All leading "#" lines are handled in one call, so consecutive probes run before the
            /// next command is returned. Returning null once the queue is empty ends the host's
            /// input.
            /// </summary>
            public override string ReadLine()
            {
                while (m_lines.Count > 0 && m_lines.Peek().StartsWith("#"))
                {
                    string probe = m_lines.Dequeue();
                    // The digits must follow "#WAIT" and one space; "#WAIT 400" gives Substring(6)
                    // = "400", a 400 ms pause.
                    if (probe.StartsWith("#WAIT")) { Thread.Sleep(int.Parse(probe.Substring(6))); continue; }
                    // Any other "#" line is treated as a graph probe, and it needs the host's
                    // window to be open already.
                    Form form = Application.OpenForms[0];
                    // Invoke runs Describe on the thread that owns the controls and blocks until
                    // the line is written, so the GRAPH line comes before any answer to a later
                    // command.
                    form.Invoke((Action)(() => m_output.WriteLine(Describe(FindGraph(form)))));
                }
                return m_lines.Count > 0 ? m_lines.Dequeue() : null;
            }
        }

        /// <summary>
        /// Depth-first search returning the first visible SAGraph. A hidden SAGraph is not
        /// returned, but its children are still searched.
        /// </summary>
        static SAGraph FindGraph(Control c)
        {
            if (c is SAGraph g && g.Visible) return g;
            foreach (Control child in c.Controls) { var f = FindGraph(child); if (f != null) return f; }
            return null;
        }

        static string Describe(SAGraph g)
        {
            string s = "GRAPH draw=" + g.EnableSpectrogramDraw + " layout=" + g.SpectrogramLayout + " lines=" + g.SpectrogramLineCount
                + " tm=" + g.SpectrogramTimeMarkerEnabled + " tmpos=" + g.SpectrogramTimeMarkerPosition
                + " dtm=" + g.SpectrogramDeltaTimeMarkerEnabled + " dtmpos=" + g.SpectrogramDeltaTimeMarkerPosition;
            if (g.SpectrogramLineCount > 1)
            {
                double[] l0 = g.SpectrogramLine(0);
                // IndexOf gives the first index holding the maximum, and level is that maximum
                // rounded to a whole number.
                s += " points=" + l0.Length + " peak=" + Array.IndexOf(l0, l0.Max()) + " level=" + Math.Round(l0.Max())
                    + " differ=" + !l0.SequenceEqual(g.SpectrogramLine(1));
            }
            return s;
        }

        static Dictionary<string, string> Graph(string line)
        {
            // Skip(1) drops the leading "GRAPH" word. Values must contain no spaces or '=', and
            // keys must be unique for ToDictionary.
            return line.Split(' ').Skip(1).Select(kv => kv.Split('=')).ToDictionary(kv => kv[0], kv => kv[1]);
        }

        // SaRun.Lines with the probing input.
        internal static List<string> Run(params string[] scpi)
        {
            // SaRun hands the factory its synchronized writer, which the ProbingReader reuses for
            // its GRAPH lines.
            return SaRun.Run(output => new ProbingReader(output, scpi));
        }

        [Fact]
        public void SpectrogramAndWaterfallDrawSuccessiveSweeps()
        {
            var lines = Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", "#GRAPH",
                ":MEAS:INT SPEC", ":MEAS:INT?", ":INIT:CONT ON", "#WAIT 400", "#GRAPH", ":INIT:CONT OFF", "*OPC?",
                ":MEAS:INT WAT", ":INIT:CONT ON", "#WAIT 400", "#GRAPH", ":INIT:CONT OFF", "*OPC?", ":MEAS:INT NONE", "#GRAPH");
            var graphs = lines.Where(l => l.StartsWith("GRAPH")).Select(Graph).ToList();
            Assert.Equal("False", graphs[0]["draw"]);
            // lines[0] is the first GRAPH probe, so the :MEAS:INT? answer is lines[1].
            Assert.Equal("SPEC", lines[1]);
            foreach (var g in new[] { graphs[1], graphs[2] })
            {
                Assert.Equal("True", g["draw"]);
                Assert.InRange(int.Parse(g["lines"]), 3, 500);      // one scan line per sweep
                // Both modes show a 401-point scan line peaking at the middle index 200 at -20,
                // and the first two scan lines differ.
                Assert.Equal(new[] { "401", "200", "-20", "True" }, new[] { g["points"], g["peak"], g["level"], g["differ"] });
            }
            Assert.Equal("Overlay", graphs[1]["layout"]);
            Assert.Equal("Waterfall", graphs[2]["layout"]);
            // Switching the interference measurement to NONE stops spectrogram drawing again.
            Assert.Equal("False", graphs[3]["draw"]);
        }

        [Fact]
        public void TimeMarkersClampAndViewChangesResetThem()
        {
            var lines = Run(":INIT:CONT OFF", ":FREQ:SPAN 10e6", ":MEAS:INT SPEC", ":INIT:CONT ON", "#WAIT 300", ":INIT:CONT OFF", "*OPC?",
                ":SPEC:TMAR:STAT TIME", ":SPEC:TMAR:VAL 2", "#GRAPH",
                ":SPEC:TMAR:STAT DELT", ":SPEC:TMAR:VAL 900", ":SPEC:TMAR:DVAL -3", ":SPEC:TMAR:VAL?", ":SPEC:TMAR:DVAL?", "#GRAPH",
                ":SPEC:TMAR:DVAL 7", ":SPEC:VIEW FULL", ":SPEC:TMAR:VAL?", ":SPEC:TMAR:DVAL?", "#GRAPH",
                ":SPEC:VIEW TOP", ":INIT:REST", "*OPC?", "#GRAPH");
            var graphs = lines.Where(l => l.StartsWith("GRAPH")).Select(Graph).ToList();
            // answers[0] is the first *OPC? reply, so the marker queries start at index 1.
            var answers = lines.Where(l => !l.StartsWith("GRAPH")).ToList();
            // In the TIME state only the time marker is on, at the position set.
            Assert.Equal(new[] { "True", "2", "False" }, new[] { graphs[0]["tm"], graphs[0]["tmpos"], graphs[0]["dtm"] });
            // Markers stay within 0..the most scan lines the graph keeps.
            Assert.Equal(new[] { "500", "0" }, answers.Skip(1).Take(2));
            // Setting 900 and -3 gives 500 and 0 in the graph as well as in the query answers.
            Assert.Equal(new[] { "True", "500", "True", "0" }, new[] { graphs[1]["tm"], graphs[1]["tmpos"], graphs[1]["dtm"], graphs[1]["dtmpos"] });
            // A new view zeroes both markers.
            Assert.Equal(new[] { "0", "0" }, answers.Skip(3).Take(2));
            Assert.Equal(new[] { "FullScreen", "0", "0" }, new[] { graphs[2]["layout"], graphs[2]["tmpos"], graphs[2]["dtmpos"] });
            // A restart starts the spectrogram afresh: one sweep, one scan line.
            Assert.Equal(new[] { "TopLeft", "1" }, new[] { graphs[3]["layout"], graphs[3]["lines"] });
        }

        [Fact]
        public void TuneAndListenTunesTheReceiverToItsFrequency()
        {
            // The diagnostic handshake ping shows the Tune & Listen run's raw data in trace 4.
            var saved = FILite.InputTones;
            // A single -20 level tone at 1 GHz. The static list is restored in finally because the
            // tests share it and run one at a time.
            FILite.InputTones = new List<ReceiverTone> { new ReceiverTone(1.0e9, -20) };
            // The grid value is set before the run and set back to 0 in finally, so later tests do
            // not see the extra trace 4 data.
            CalFileGrid.Instance.setIntValue(GridTag.SA_DIAG_TNL_HANDSHAKE_PING, 1);
            try
            {
                var lines = SaRun.Lines(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6",
                    ":MEAS:TAL AM", ":TAL:DTYP?", ":TAL:TFR 1.0e9", ":TAL:DST ON", ":INIT:REST", "*OPC?", ":TRAC4:DATA?",
                    ":TAL:TFR 1.003e9", ":INIT:REST", "*OPC?", ":TRAC4:DATA?", ":TRAC1:DATA?");
                // Output order: lines[0] is the :TAL:DTYP? answer, lines[1] and lines[3] are *OPC?
                // replies, lines[2] and lines[4] are trace 4, and lines[5] is trace 1.
                Assert.Equal("AM", lines[0]);
                double[] onTone = lines[2].Split(',').Select(SaRun.Number).ToArray();
                double[] offTone = lines[4].Split(',').Select(SaRun.Number).ToArray();
                double[] swept = lines[5].Split(',').Select(SaRun.Number).ToArray();
                Assert.All(onTone, v => Assert.InRange(v, -20.5, -19.5));   // listening on the tone
                // 1.003e9 lies 3 MHz away from the only input tone.
                Assert.InRange(offTone.Max(), -100.0, -60.0);               // 3 MHz off: noise only
                Assert.InRange(swept.Max(), -20.5, -19.5);                  // the sweep itself goes on
            }
            finally
            {
                CalFileGrid.Instance.setIntValue(GridTag.SA_DIAG_TNL_HANDSHAKE_PING, 0);
                FILite.InputTones = saved;
            }
        }
    }
}
