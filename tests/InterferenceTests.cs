using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics;
using GpsaHost;
using Xunit;
using Xunit.Abstractions;

namespace Gpsa.Tests
{
    public partial class InterferenceTests
    {
        readonly ITestOutputHelper m_out;
        public InterferenceTests(ITestOutputHelper o) { m_out = o; }

        // Feeds SCPI lines to the host; a line "#GRAPH" is not passed on but writes the state of
        // the SA's graph (found in the open window) to the output instead.
        class ProbingReader : TextReader
        {
            readonly Queue<string> m_lines;
            readonly TextWriter m_output;
            public ProbingReader(TextWriter output, string[] lines) { m_output = output; m_lines = new Queue<string>(lines); }
            public override string ReadLine()
            {
                while (m_lines.Count > 0 && m_lines.Peek().StartsWith("#"))
                {
                    string probe = m_lines.Dequeue();
                    if (probe.StartsWith("#WAIT")) { System.Threading.Thread.Sleep(int.Parse(probe.Substring(6))); continue; }
                    if (probe.StartsWith("#-")) { m_output.WriteLine(probe); continue; }
                    Form form = Application.OpenForms[0];
                    form.Invoke((Action)(() => m_output.WriteLine(Describe(FindGraph(form)))));
                }
                return m_lines.Count > 0 ? m_lines.Dequeue() : null;
            }
        }

        static SAGraph FindGraph(Control c)
        {
            if (c is SAGraph g && g.Visible) return g;
            foreach (Control child in c.Controls) { var f = FindGraph(child); if (f != null) return f; }
            return null;
        }

        static string Describe(SAGraph g)
        {
            string s = "GRAPH draw=" + g.EnableSpectrogramDraw + " layout=" + g.SpectrogramLayout + " lines=" + g.SpectrogramLineCount
                + " tm=" + g.SpectrogramTimeMarkerEnabled + "/" + g.SpectrogramTimeMarkerPosition + " dtm=" + g.SpectrogramDeltaTimeMarkerEnabled + "/" + g.SpectrogramDeltaTimeMarkerPosition;
            if (g.SpectrogramLineCount > 0) { var l = g.SpectrogramLine(0); s += " line0 n=" + l.Length + " peak@" + Array.IndexOf(l, l.Max()) + "=" + l.Max(); }
            return s;
        }

        internal static List<string> Run(params string[] scpi)
        {
            Host.RegisterCapabilities();
            var controller = new GPSA_FeatureController();
            Constants.LicensedMaxFreqRange = 6.0e9;
            Constants.OptionPreAmpForSA = true;
            Constants.OptionInterferenceAnalyzer = true;
            var output = new StringWriter();
            var synced = TextWriter.Synchronized(output);
            Assert.Equal(0, Host.Run(controller, new ProbingReader(synced, scpi), synced));
            return output.ToString().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        [Fact]
        public void TryTnl()
        {
            FILiteNameSpace.CalFileGrid.Instance.setIntValue(FILiteNameSpace.GridTag.SA_DIAG_TNL_HANDSHAKE_PING, 1);
            var lines = Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", ":MEAS:TAL AM", ":MEAS:TAL?", ":TAL:TFR 1.0e9", ":TAL:TFR?", ":TAL:DST ON", ":TAL:DST?",
                ":INIT:REST", "*OPC?", ":TRAC4:DATA?", ":TAL:TFR 1.003e9", ":INIT:REST", "*OPC?", ":TRAC4:DATA?", ":TRAC1:DATA?", ":TAL:DST OFF", ":INIT:REST", "*OPC?", ":TRAC4:DATA?");
            FILiteNameSpace.CalFileGrid.Instance.setIntValue(FILiteNameSpace.GridTag.SA_DIAG_TNL_HANDSHAKE_PING, 0);
            foreach (var l in lines) m_out.WriteLine(l.Length > 200 ? "[" + l.Split(',').Length + "] max " + l.Split(',').Select(SaRun.Number).Max() + " min " + l.Split(',').Select(SaRun.Number).Min() : l);
        }

        [Fact]
        public void Try()
        {
            var lines = Run(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", "#GRAPH",
                ":MEAS:INT SPEC", ":MEAS:INT?", "#GRAPH", ":INIT:CONT ON", "#WAIT 300", "#GRAPH", "#WAIT 300", "#GRAPH", ":INIT:CONT OFF", "*OPC?", "#GRAPH",
                ":SPEC:TMAR:STAT TIME", ":SPEC:TMAR:VAL 2", ":SPEC:TMAR:VAL?", "#GRAPH", ":SPEC:TMAR:STAT DELT", ":SPEC:TMAR:DVAL 1", ":SPEC:TMAR:DVAL?", ":SPEC:TMAR:VAL 900", ":SPEC:TMAR:VAL?", "#GRAPH",
                ":SPEC:VIEW FULL", "#GRAPH", ":MEAS:INT WAT", ":INIT:REST", "*OPC?", "#GRAPH", ":MEAS:INT NONE", "#GRAPH",
                ":MEAS:TAL AM", ":TAL:TFR 1.001e9", ":TAL:DTYP?", ":TAL:DST ON", ":TAL:LTIM 2", ":TAL:LTIM?", ":INIT:REST", "*OPC?");
            foreach (var l in lines) m_out.WriteLine(l.Length > 200 ? l.Substring(0, 200) : l);
        }
    }
}
