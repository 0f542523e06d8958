/*
 * Checks analyzer settings through SCPI: the unlicensed start, start/stop/center coupling and
 * out-of-range clamping, automatic resolution bandwidth and sweep-type limits, amplitude units
 * with attenuation coupling, radio channel tuning, and the handling of malformed commands. Each
 * test runs SaRun.Lines and compares the output lines in order. Every query answer and every
 * published message or error takes one entry, so the indexes follow the script.
 */
using System;
using System.IO;
using System.Linq;
using GpsaHost;
using Xunit;

namespace Gpsa.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void HostStartRefusesWithoutLicenceAndTheSaAnswersBehindTheCheck()
        {
            // Host.Main writes to the console, so output is captured and the original writer
            // restored in finally.
            TextWriter saved = Console.Out;
            var console = new StringWriter();
            int rc;
            // Starting without arguments goes through the licence check.
            try { Console.SetOut(console); rc = Host.Main(new string[0]); }
            finally { Console.SetOut(saved); }
            Assert.NotEqual(0, rc);
            Assert.Contains("SA is not licensed", console.ToString());

            // SaRun sets the licensed state itself, so the same analyzer answers with its default
            // 3 GHz center and 6 GHz span.
            var lines = SaRun.Lines(":FREQ:CENT?", ":FREQ:SPAN?");
            Assert.Equal(new[] { "3000000000", "6000000000" }, lines);
        }

        [Fact]
        public void StartAndStopSetCenterThroughTheCoupling()
        {
            var lines = SaRun.Lines(":FREQ:STAR 1e9", ":FREQ:STOP 2e9", ":FREQ:CENT?", ":FREQ:SPAN?");
            // 1 GHz to 2 GHz gives a center of 1.5 GHz and a span of 1 GHz.
            Assert.Equal(1.5e9, SaRun.Number(lines[lines.Count - 2]));
            Assert.Equal(1.0e9, SaRun.Number(lines[lines.Count - 1]));
        }

        [Fact]
        public void OutOfRangeFrequenciesArePulledBackAndReported()
        {
            // Start above the top: stop goes to the top and start one minimum span below it (no zero span).
            var lines = SaRun.Lines(":FREQ:STAR 7e9", ":FREQ:STAR?", ":FREQ:STOP?");
            // lines[0] is the message, lines[1] is start and lines[2] is stop.
            Assert.Contains("ValueOutofRange", lines[0]);
            Assert.Equal(6.1e9, SaRun.Number(lines[2]));
            Assert.InRange(SaRun.Number(lines[1]), 6.0e9, 6.1e9 - 1);

            lines = SaRun.Lines(":FREQ:SPAN -1", ":FREQ:SPAN?", ":FREQ:SPAN 1", ":FREQ:SPAN?",
                ":FREQ:SPAN 1e12", ":FREQ:SPAN?", ":FREQ:CENT?", ":FREQ:STAR -1e9", ":FREQ:STAR?");
            // A span of -1 becomes 0 with a message, 1 Hz rises to 10 Hz, and 1e12 is cut to 6 GHz
            // around the 3 GHz center.
            Assert.Equal(new[] { "0", "10", "6000000000", "3000000000" }, new[] { lines[1], lines[2], lines[3], lines[4] });
            Assert.Contains("ValueOutofRange", lines[0]);
            Assert.Contains("ValueOutofRange", lines[5]);
            // A start of -1 GHz is pulled up to -100 MHz with a message.
            Assert.Equal(-1e8, SaRun.Number(lines[6]));
        }

        [Fact]
        public void ResolutionBandwidthFollowsSpanUntilSetByHand()
        {
            var lines = SaRun.Lines(":FREQ:SPAN 10e6", ":BAND?", ":FREQ:SPAN 100e6", ":BAND?",
                ":BAND 33e3", ":BAND:AUTO?", ":FREQ:SPAN 10e6", ":BAND?", ":BAND 5e6", ":BAND?",
                ":BAND:AUTO ON", ":FREQ:SPAN 10e6", ":BAND?");
            // Auto RBW is span/100 in both cases: 10 MHz gives 100 kHz and 100 MHz gives 1 MHz. 33
            // kHz set by hand switches auto off and reads back as 30 kHz, which stays when the
            // span changes. Auto on again restores 100 kHz.
            Assert.Equal(new[] { "100000", "1000000", "0", "30000", "2000000", "100000" }, lines);
        }

        [Fact]
        public void SweepTypeLimitsTheResolutionBandwidthAndRrcWeightingMovesTheAcpSpan()
        {
            // Auto sweep type runs FFT for narrow RBW (no Step floor of 300 Hz); forced FFT caps RBW at
            // 200 kHz (to the stand-in's nearest filter) and forced Step floors it at 10 kHz, each with a message.
            var lines = SaRun.Lines(":FREQ:SPAN 10e6", ":BAND 100", ":BAND?", ":SWE:TYPE FFT", ":BAND 1e6", ":BAND?",
                ":SWE:TYPE STEP", ":BAND 100", ":BAND?",
                ":MEAS:CHAN ACPR", ":RAD:STAN WCDMA2100", ":FREQ:SPAN?", ":CME:RRCF OFF", ":FREQ:SPAN?");
            // With the automatic sweep type a 100 Hz RBW is kept.
            Assert.Equal("100", lines[0]);
            Assert.Contains("FFT ResBW limited", lines[1]);
            // 1 MHz under forced FFT reads back as 300 kHz.
            Assert.Equal("300000", lines[2]);
            Assert.Contains("Step ResBW limited", lines[3]);
            Assert.Equal("10000", lines[4]);
            // RRC weighting off: the span no longer widens the bandwidths by 1 + alpha.
            Assert.Equal(new[] { "24684800", "23840000" }, lines.Skip(5));
        }

        [Fact]
        public void AmplitudeUnitAndReferenceLevelCoupleAttenuation()
        {
            var lines = SaRun.Lines(":DISP:WIND:TRAC:Y:RLEV -20dBm", ":AMPL:UNIT W", ":DISP:WIND:TRAC:Y:RLEV?", ":AMPL:UNIT?",
                ":AMPL:UNIT DBM", ":DISP:WIND:TRAC:Y:RLEV 10", ":POW:ATT?", ":POW:ATT 5", ":POW:ATT:AUTO?", ":DISP:WIND:TRAC:Y:RLEV?");
            // -20 dBm is 1e-5 W, compared to 12 decimal places.
            Assert.Equal(1e-5, SaRun.Number(lines[0]), 12);
            // A 10 dBm reference level gives 20 dB attenuation; setting attenuation by hand turns
            // auto off and leaves the reference level at 10.
            Assert.Equal(new[] { "W", "20", "0", "10" }, lines.Skip(1));
        }

        [Fact]
        public void RadioChannelMovesTheCenterOnlyInChannelTuning()
        {
            var lines = SaRun.Lines(":RAD:STAN GSM900", ":FREQ:STAR?", ":FREQ:STOP?", ":RAD:CHAN:CENT 20",
                ":FREQ:CENT?", ":RAD:TEUN CHAN", ":RAD:CHAN:CENT 20", ":FREQ:CENT?", ":RAD:CHAN:CENT?",
                ":RAD:CHAN:DIR UP", ":FREQ:CENT?", ":RAD:CHAN:CENT 5000", ":RAD:CHAN:CENT?");
            // Outside channel tuning the channel command answers -221 and the center stays at 925
            // MHz. In channel tuning channel 20 gives 939 MHz, stepping up gives 894 MHz, and
            // channel 5000 is clamped to 124.
            Assert.Equal(new[] { "890000000", "960000000", "-221,\"Settings conflict\"", "925000000",
                "939000000", "20", "894000000", "124" }, lines);
        }

        [Fact]
        public void BadLinesGiveAnErrorAndLeaveTheSettings()
        {
            var lines = SaRun.Lines(":FREQ:CENT 1e9", ":FREQ:FOO 1", ":FREQ:CENT", ":FREQ:CENT abc",
                ":MEAS:TAL ON", ":FREQ:SPAN 5e6;:FREQ:FOO 2;:FREQ:CENT 2e9", ":FREQ:CENT?", ":FREQ:SPAN?", ":MEAS:TAL?");
            // In the compound line the span before the bad header is applied, but the center after
            // it is not, so the center stays 1 GHz. An invalid value for :MEAS:TAL leaves it at
            // NONE.
            Assert.Equal(new[] { "-113,\"Undefined header\"", "-109,\"Missing parameter\"", "-224,\"Illegal parameter value\"",
                "-224,\"Illegal parameter value\"", "-113,\"Undefined header\"", "1000000000", "5000000", "NONE" }, lines);
        }
    }
}
