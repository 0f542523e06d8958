/*
 * Tests record and playback of sweeps through SCPI sessions, and in one case through
 * SARecordPlayback called directly. Each test instance points Host.UserStoragePath at a new
 * temporary folder in its constructor, then restores the path and deletes the folder in Dispose.
 * Because of that, auto-named sessions such as AutoSession01 are numbered from the start in every
 * test. Answers strips published Error and Information messages so indexes count only SCPI
 * replies; tests that look for messages search the raw lines. The session open query answers a
 * "trace records,state records" pair, and "-1,-1" when it is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using FILiteNameSpace;
using Xunit;

namespace Gpsa.Tests
{
    public class RecordPlaybackTests : IDisposable
    {
        /// <summary>
        /// Reopens the first auto-named session in the current storage and answers its record
        /// counts.
        /// </summary>
        const string Session1 = ":RECP:SESS:OPEN? \"AutoSession01\"";
        /// <summary>
        /// Read when the instance is built, before the constructor overwrites it, so Dispose can
        /// put it back.
        /// </summary>
        readonly string m_savedStorage = GpsaHost.Host.UserStoragePath;
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets its own folder
        /// name.
        /// </summary>
        readonly string m_storage = Path.Combine(Path.GetTempPath(), "gpsa-rp-" + Guid.NewGuid().ToString("N"));

        // Each test keeps its sessions in a fresh storage folder of its own.
        public RecordPlaybackTests()
        {
            Directory.CreateDirectory(m_storage);
            GpsaHost.Host.UserStoragePath = m_storage;
        }

        public void Dispose()
        {
            GpsaHost.Host.UserStoragePath = m_savedStorage;
            // Deletes recursively. An IOException during cleanup is ignored so it cannot fail the
            // test.
            try { Directory.Delete(m_storage, true); } catch (IOException) { }
        }

        // SCPI answers only: published messages ("Error: ...", "Information: ...") dropped.
        static List<string> Answers(List<string> lines)
        {
            return lines.Where(l => !l.StartsWith("Error: ") && !l.StartsWith("Information: ")).ToList();
        }

        /// <summary>
        /// Parses a comma-separated trace reply with the invariant culture.
        /// </summary>
        static double[] Trace(string line) { return line.Split(',').Select(SaRun.Number).ToArray(); }
        /// <summary>
        /// First index of the highest point; with a 401-point trace over 10 MHz each point is 25
        /// kHz.
        /// </summary>
        static int Peak(double[] t) { return Array.IndexOf(t, t.Max()); }

        /// <summary>
        /// Swaps in one -20 level tone at the given frequency for the run, and restores the
        /// previous tones even if the run throws.
        /// </summary>
        static List<string> WithTone(double hz, Func<List<string>> run)
        {
            var saved = FILite.InputTones;
            FILite.InputTones = new List<ReceiverTone> { new ReceiverTone(hz, -20) };
            try { return run(); }
            finally { FILite.InputTones = saved; }
        }

        [Fact]
        public void RecordedSweepsPlayBackFromStorageWhereTheyWereRecorded()
        {
            // Tone at 1 GHz; four sweeps recorded at three centers (three state records).
            var rec = Answers(WithTone(1.0e9, () => SaRun.Lines(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6",
                ":RECP:SESS:NEW", ":RECP:ACT:REC", ":INIT:REST", "*OPC?",
                ":FREQ:CENT 1.002e9", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":TRAC:DATA?",
                ":FREQ:CENT 1.004e9", ":INIT:REST", "*OPC?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS")));
            // rec[0..2] are *OPC? replies, so rec[3] is the trace of the third sweep, the second
            // one at 1.002 GHz.
            double[] recorded3 = Trace(rec[3]);

            // A new SA run, the tone and the center moved: playback shows the recording, not the input.
            // PLAY and a position each play one record by themselves (not waited for by *OPC?).
            var play = Answers(WithTone(1.003e9, () => InterferenceTests.Run(":INIT:CONT OFF", ":FREQ:CENT 1.001e9", ":FREQ:SPAN 10e6",
                Session1, "#WAIT 300", ":RECP:ACT:PLAY", "#WAIT 300", ":RECP:ACT:TPOS?", ":FREQ:CENT?", ":TRAC:DATA?",
                ":RECP:ACT:TPOS 3", "#WAIT 300", ":RECP:ACT:TPOS?", ":RECP:ACT:SPOS?", ":FREQ:CENT?", ":TRAC:DATA?",
                ":RECP:ACT:SPOS 3", "#WAIT 300", ":RECP:ACT:TPOS?", ":FREQ:CENT?", ":TRAC:DATA?",
                ":RECP:ACT:STOP", ":INIT:REST", "*OPC?", ":TRAC:DATA?", ":RECP:SESS:CLOS")));
            // Four traces were recorded across three state records.
            Assert.Equal("4,3", play[0]);
            // Playback starts at trace 1 and applies that record's 1 GHz center, not the 1.001 GHz
            // set before.
            Assert.Equal(new[] { "1", "1000000000" }, play.Skip(1).Take(2));
            Assert.Equal(200, Peak(Trace(play[3])));                // 1 GHz at 1 GHz center
            // Trace position 3 belongs to state record 2, which carries the 1.002 GHz center.
            Assert.Equal(new[] { "3", "2", "1002000000" }, play.Skip(4).Take(3));
            double[] played3 = Trace(play[7]);
            Assert.Equal(recorded3.Length, played3.Length);
            // A tolerance of 1e-3 allows for the float storage; the lengths are equal, so each
            // point is compared.
            for (int i = 0; i < played3.Length; i++) Assert.InRange(played3[i] - recorded3[i], -1e-3, 1e-3);  // stored as float
            // The tone is 2 MHz below center, which is 80 points at 25 kHz: 200 - 80 = 120.
            Assert.Equal(120, Peak(played3));                       // 1 GHz at 1.002 GHz center
            // State position 3 moves playback to its first trace, trace 4, at 1.004 GHz.
            Assert.Equal(new[] { "4", "1004000000" }, play.Skip(8).Take(2));
            // The tone is 4 MHz below center: 200 - 160 = 40.
            Assert.Equal(40, Peak(Trace(play[10])));                // 1 GHz at 1.004 GHz center
            // Stopped: the input again (1.003 GHz at the 1.004 GHz center).
            Assert.Equal(160, Peak(Trace(play[12])));
        }

        [Fact]
        public void ContinuousPlaybackLoopsAndPauseHoldsThePosition()
        {
            // answers[0..2] are *OPC? replies, answers[3] is the interval, answers[4..10] are
            // seven positions taken while running, and answers[11..13] come around the two pauses.
            var lines = Answers(InterferenceTests.Run(":INIT:CONT OFF", ":FREQ:SPAN 10e6", ":RECP:SESS:NEW", ":RECP:ACT:REC",
                ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":RECP:ACT:STOP",
                ":RECP:ACT:PLAY", ":RECP:CONF:PTIN 0.2", ":RECP:CONF:PTIN?", ":INIT:CONT ON",
                "#WAIT 100", ":RECP:ACT:TPOS?", "#WAIT 100", ":RECP:ACT:TPOS?", "#WAIT 100", ":RECP:ACT:TPOS?", "#WAIT 100", ":RECP:ACT:TPOS?",
                "#WAIT 100", ":RECP:ACT:TPOS?", "#WAIT 100", ":RECP:ACT:TPOS?", "#WAIT 100", ":RECP:ACT:TPOS?",
                ":RECP:ACT:PAUS", "#WAIT 300", ":RECP:ACT:TPOS?", "#WAIT 700", ":RECP:ACT:TPOS?",
                ":RECP:ACT:PAUS", "#WAIT 100", ":RECP:ACT:TPOS?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS"));
            // One record per 0.2 s interval, sampled every 0.1 s: all three records come by, looping.
            Assert.Equal("0.2", lines[3]);
            // Seven samples spread over about 0.7 s cover more than one loop of the three records.
            var running = lines.Skip(4).Take(7).Select(int.Parse).ToList();
            Assert.All(running, p => Assert.InRange(p, 1, 3));
            Assert.Equal(3, running.Distinct().Count());
            Assert.Equal(lines[11], lines[12]);                      // paused: the position holds over 3 intervals
            Assert.NotEqual(lines[12], lines[13]);                   // resumed: the next record at once
        }

        [Fact]
        public void PauseWithASessionOpenHoldsAndResumesTheSweep()
        {
            // Not recording, pause is run/hold: the trace holds, then sweeps again.
            var lines = Answers(InterferenceTests.Run(":INIT:CONT ON", ":RECP:SESS:NEW", ":RECP:ACT:PAUS", "#WAIT 300",
                ":TRAC:DATA?", "#WAIT 300", ":TRAC:DATA?", ":RECP:ACT:PAUS", "#WAIT 300", ":TRAC:DATA?", ":RECP:SESS:CLOS"));
            // lines[0] and lines[1] are read 300 ms apart while held; lines[2] comes after the
            // second pause toggle.
            Assert.Equal(lines[0], lines[1]);
            Assert.NotEqual(lines[1], lines[2]);
        }

        [Fact]
        public void TraceRecordLimitStopsRecordingAndRefusesMore()
        {
            // Four sweeps are asked for under a limit of 2. A further record request is refused,
            // and after clearing the records one sweep is recorded again.
            var lines = SaRun.Lines(":INIT:CONT OFF", ":RECP:SESS:NEW", ":RECP:SESS:TRL 0", ":RECP:SESS:TRL?",
                ":RECP:SESS:TRL 2", ":RECP:SESS:TRL?", ":RECP:ACT:REC",
                ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?",
                ":RECP:ACT:REC", ":RECP:ACT:STOP", ":RECP:SESS:CLOS", Session1,
                ":RECP:SESS:CAR", ":RECP:ACT:REC", ":INIT:REST", "*OPC?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS", Session1);
            var answers = Answers(lines);
            // A limit of 0 reads back as 1.
            Assert.Equal(new[] { "1", "2" }, answers.Take(2));       // at least one record
            Assert.Contains(lines, l => l.Contains("Recording Stopped, hit Trace Record Limit"));
            Assert.Contains(lines, l => l.Contains("Cannot Record, at Trace Record Limit"));
            Assert.Contains("-221,\"Settings conflict\"", answers);
            // The tail of the answers is the reopened session's "2,1", the *OPC? reply "1" and the
            // final "1,1".
            Assert.Equal("2,1", answers[answers.Count - 3]);
            Assert.Equal("1,1", answers.Last());                    // cleared, then one new record
        }

        [Fact]
        public void SegmentLengthAndTimeLimitPauseRecording()
        {
            // answers[0] is the segment length, answers[1..6] are six *OPC? replies, answers[7] is
            // the length after -1, and answers[8] is the first session's counts. The second
            // session follows the same pattern from answers[9].
            var answers = Answers(InterferenceTests.Run(":INIT:CONT OFF", ":RECP:SESS:NEW",
                ":RECP:CONF:RSCL 2.4", ":RECP:CONF:RSCL?", ":RECP:ACT:REC",
                ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?",
                ":RECP:ACT:PAUS", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?",
                ":RECP:CONF:RSCL -1", ":RECP:CONF:RSCL?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS", Session1, ":RECP:SESS:CLOS",
                ":RECP:SESS:NEW", ":RECP:CONF:RTLS 0.3", ":RECP:CONF:RTLS?", ":RECP:ACT:REC",
                ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", "#WAIT 1300",
                ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?",
                ":RECP:CONF:RTLS 0", ":RECP:CONF:RTLS?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS", ":RECP:SESS:OPEN? \"AutoSession02\""));
            // Segment of 2 (rounded): two sweeps recorded, pause resumes for another two.
            Assert.Equal("2", answers[0]);
            // Six *OPC? replies sit between answers[0] and answers[7].
            Assert.Equal("0", answers[7]);                           // -1 switches segments off
            Assert.Equal("4,1", answers[8]);
            // Time limit: at least 1 s; sweeps well after it are not recorded (the one that finds it expired is).
            Assert.Equal("1", answers[9]);
            Assert.Equal("0", answers[15]);
            // The two sweeps before the 1.3 s wait are recorded, plus the first one after it.
            Assert.Equal("3,1", answers[16]);
        }

        [Fact]
        public void MaskTriggerWithoutSegmentRecordsOneTracePerEvent()
        {
            // Drives the object directly: a session in the test's own storage, then recording
            // parameters, then the Record state, in that order.
            var rp = new SARecordPlayback();
            rp.ConfigNextSessionChange(SARecordPlayback.CreateSession(m_storage, "Fmt", 1, 3), 0, 0, false);
            rp.ConfigNextRecordingParms(true, 0.0, 0, 0.0, 0, false);
            rp.ConfigNextState(SaRpActionState.Record, true);
            Assert.False(rp.NeedARecordingNow());                    // armed, waiting for an event
            rp.SignalEventFMT();
            Assert.True(rp.NeedARecordingNow());
            rp.RecordData(new double[3], new SARPTraceStatus());
            Assert.False(rp.NeedARecordingNow());
            Assert.True(rp.IsFMTRecordingArmed());                   // the next event records the next trace
            // Hands over no session, so the one configured above is not left in place.
            rp.ConfigNextSessionChange(null, 0, 0, true);
        }

        [Fact]
        public void OpeningWhileASessionIsOpenIsRefusedAndChangesNothing()
        {
            // AutoSession01 gets one record. A second session is then opened and, while it is
            // open, opening AutoSession01 is asked for and refused. Two sweeps go into the second
            // session before both are reopened one after the other.
            var lines = SaRun.Lines(":INIT:CONT OFF", ":RECP:SESS:NEW", ":RECP:ACT:REC", ":INIT:REST", "*OPC?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS",
                ":RECP:SESS:NEW", ":RECP:SESS:OPEN? \"AutoSession01\"",
                ":RECP:ACT:REC", ":INIT:REST", "*OPC?", ":INIT:REST", "*OPC?", ":RECP:ACT:STOP", ":RECP:SESS:CLOS",
                Session1, ":RECP:SESS:CLOS", ":RECP:SESS:OPEN? \"AutoSession02\"", ":RECP:SESS:CLOS");
            Assert.Contains(lines, l => l.Contains("SessionMgmtConFlict"));
            // *OPC? replies contain no comma, so this keeps only the count pairs from the open
            // queries.
            var counts = Answers(lines).Where(l => l.Contains(",")).ToList();
            // The refused open answers "-1,-1", and AutoSession01 still holds its single record.
            Assert.Equal(new[] { "-1,-1", "1,1", "2,1" }, counts);
        }
    }
}
