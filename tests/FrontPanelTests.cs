using System.Linq;
using Xunit;

namespace Gpsa.Tests
{
    // The front panel through the host's line commands (:HOST:KEY, :HOST:SOFT, :HOST:ENTRY, :HOST:MENU?).
    public class FrontPanelTests
    {
        [Fact]
        public void FreqCenterEntryAndAmplitudeAttenSetTheSettings()
        {
            // Sweeping continuously the frequency entry takes the fast coupling; in single sweep the normal op.
            var lines = SaRun.Lines(":HOST:KEY Freq", ":HOST:MENU?", ":HOST:SOFT 1", ":HOST:ENTRY 2.4e9", ":FREQ:CENT?",
                ":INIT:CONT OFF", ":HOST:KEY Freq", ":HOST:ENTRY 1.1 GHz", ":FREQ:CENT?",
                ":HOST:KEY Span_X_Scale", ":HOST:SOFT 5", ":HOST:ENTRY 20", ":POW:ATT?", ":POW:ATT:AUTO?");
            Assert.StartsWith("Center Freq|Start Freq|Stop Freq", lines[0]);
            Assert.Equal(2.4e9, SaRun.Number(lines[1]));
            Assert.Equal(1.1e9, SaRun.Number(lines[2]));
            Assert.Equal(20, SaRun.Number(lines[3]));
            Assert.Equal("0", lines[4]);
            Assert.Equal(5, lines.Count);
        }

        [Fact]
        public void AutoManualAndLastSpanKeysToggle()
        {
            // BW opens with Res BW as the active entry, so each press of it toggles auto;
            // Zero/Last Span goes to zero span and back to the span before.
            var lines = SaRun.Lines(":HOST:KEY BW_Avg", ":BAND:AUTO?", ":HOST:SOFT 1", ":BAND:AUTO?", ":HOST:MENU?",
                ":HOST:SOFT 1", ":BAND:AUTO?", ":HOST:ENTRY 30 kHz", ":BAND?", ":BAND:AUTO?",
                ":FREQ:SPAN 100e6", ":HOST:KEY Freq", ":HOST:SOFT 4", ":FREQ:SPAN?", ":HOST:SOFT 4", ":FREQ:SPAN?");
            Assert.Equal(new[] { "1", "0" }, lines.Take(2));
            Assert.StartsWith("Res BW=Man ", lines[2]);
            Assert.Equal("1", lines[3]);
            // an entered value sets manual
            Assert.Equal(new[] { "30000", "0" }, lines.Skip(4).Take(2));
            Assert.Equal(0, SaRun.Number(lines[6]));
            Assert.Equal(100e6, SaRun.Number(lines[7]));
        }

        [Fact]
        public void TraceTypeAndChannelPowerChoiceKeys()
        {
            // An enum list offers one key per value (aliased names share one), and a choice sets
            // what the SCPI command sets.
            var lines = SaRun.Lines(":HOST:KEY Trace_Detector", ":HOST:SOFT 2", ":HOST:MENU?", ":HOST:SOFT 2", ":TRAC1:TYPE?", ":HOST:MENU?",
                ":HOST:KEY MeasEntry", ":HOST:SOFT 2", ":HOST:MENU?", ":HOST:SOFT 2", ":MEAS:CHAN?");
            string[] types = lines[0].Split('|');
            Assert.Equal(types.Length, types.Distinct().Count());
            Assert.Equal("MAXH", lines[1]);
            Assert.Contains("State=MAX", lines[2]);
            Assert.StartsWith("None|ChannelPower|", lines[3]);
            Assert.Equal("CHP", lines[4]);
        }

        [Fact]
        public void HardkeyWithoutMenuLeavesTheBlankMenuAndReportsIt()
        {
            // In adjacent channel power Marker has no menu and Limits opens the ACP limits.
            var lines = SaRun.Lines(":HOST:KEY Freq", ":MEAS:CHAN ACPR", ":HOST:KEY Marker", ":HOST:MENU?",
                ":HOST:ENTRY 5", ":HOST:KEY Limits", ":HOST:MENU?");
            Assert.Contains(lines, l => l.Contains("NoMenuForHardkey"));
            Assert.Contains("|||||", lines);
            Assert.Contains(lines, l => l.StartsWith("ERROR: :HOST:ENTRY 5"));
            Assert.StartsWith("Set Limits 1|", lines.Last());
        }

        [Fact]
        public void MenusFollowTheMeasurementAndShowTheirSettings()
        {
            // Mkr Func opens the marker functions and is locked out in ACP; the ACP reference key matches
            // Meas Type TotalPowerRef after leaving and re-entering ACP; the record time shows in seconds.
            var lines = SaRun.Lines(":HOST:KEY MkrFunc", ":HOST:MENU?",
                ":MEAS:CHAN ACPR", ":HOST:KEY Setup", ":HOST:SOFT 6", ":HOST:SOFT 1", ":HOST:SOFT 3",
                ":MEAS:CHAN CHP", ":MEAS:CHAN ACPR", ":HOST:KEY Setup", ":HOST:SOFT 6", ":HOST:MENU?", ":HOST:KEY MkrFunc",
                ":RECP:SESS:NEW", ":RECP:CONF:RTLS 1", ":HOST:KEY Trace_Detector", ":HOST:SOFT 5", ":HOST:SOFT 3", ":HOST:MENU?");
            Assert.StartsWith("Noise|Band Power|Freq Count|", lines[0]);
            Assert.StartsWith("Meas Type=TotalPowerRef|PSD Ref=", lines[1]);
            Assert.Contains("NoMenuForHardkey", lines[2]);
            Assert.Contains(lines, l => l.StartsWith("Record Time=On 1 s|"));
        }

        [Fact]
        public void MarkerOnTheToneMovesCenterAndReferenceLevel()
        {
            // Tone at 1 GHz, -20 dBm (receiver_tones.txt). Full span: the peak lands on the nearest bucket.
            var lines = SaRun.Lines(":INIT:CONT OFF", ":INIT:REST", "*OPC?", ":HOST:KEY Marker", ":HOST:SOFT 3", ":CALC:MARK1:X?",
                ":HOST:SOFT 4", ":FREQ:CENT?",
                ":FREQ:SPAN 10e6", ":INIT:REST", "*OPC?", ":CALC:MARK1:MAX", ":CALC:MARK1:CENT", ":FREQ:CENT?",
                ":HOST:SOFT 5", ":DISP:WIND:TRAC:Y:RLEV?");
            double x = SaRun.Number(lines[1]);
            Assert.InRange(x, 0.99e9, 1.01e9);
            Assert.Equal(x, SaRun.Number(lines[2]));
            Assert.Equal(1e9, SaRun.Number(lines[4]), 0);
            Assert.Equal(-20, SaRun.Number(lines[5]), 1);
        }

        [Fact]
        public void MarkerToTuneFrequencyOnlyInTuneAndListen()
        {
            var lines = SaRun.Lines(":FREQ:CENT 1e9", ":FREQ:SPAN 20e6", ":INIT:CONT OFF", ":INIT:REST", "*OPC?",
                ":CALC:MARK1:STAT ON", ":CALC:MARK1:X 1.005e9", ":HOST:KEY Marker", ":HOST:SOFT 6", ":HOST:SOFT 3",
                ":MEAS:TAL AM", ":HOST:KEY Marker", ":HOST:SOFT 6", ":HOST:SOFT 3", ":TAL:TFR?");
            Assert.StartsWith("ERROR: :HOST:SOFT 3", lines[1]);
            Assert.Equal(1.005e9, SaRun.Number(lines.Last()));
        }

        [Fact]
        public void LimitTestFollowsTheLineAndItsKey()
        {
            // The 1 GHz -20 dBm tone breaks an upper line at -30 dBm, not one at -10 dBm; Line 1 On/Off turns the test off.
            var lines = SaRun.Lines(":FREQ:CENT 1e9", ":FREQ:SPAN 20e6", ":INIT:CONT OFF",
                ":CALC:LLIN1:DATA 0,-30,6e9,-30", ":CALC:LLIN1:STAT ON", ":INIT:REST", "*OPC?", ":CALC:LLIN1:FAIL?",
                ":CALC:LLIN1:DATA 0,-10,6e9,-10", ":INIT:REST", "*OPC?", ":CALC:LLIN1:FAIL?",
                ":CALC:LLIN1:DATA 0,-30,6e9,-30", ":HOST:KEY Limits", ":HOST:SOFT 1", ":CALC:LLIN1:STAT?", ":INIT:REST", "*OPC?", ":CALC:LLIN1:FAIL?");
            Assert.Equal(new[] { "1", "1", "1", "0", "0", "1", "0" }, lines);
        }
    }
}
