using System.Linq;
using Xunit;

namespace Gpsa.Tests
{
    public class SweepTests
    {
        [Fact]
        public void SingleSweepShowsTheToneAtItsFrequency()
        {
            var lines = SaRun.Lines(":INIT:CONT OFF", ":FREQ:CENT 1e9", ":FREQ:SPAN 10e6", ":INIT:REST", "*OPC?", ":TRAC:DATA?");
            var trace = lines.Last().Split(',').Select(SaRun.Number).ToArray();
            int peak = System.Array.IndexOf(trace, trace.Max());
            Assert.InRange(peak, trace.Length / 2 - 2, trace.Length / 2 + 2);
            Assert.InRange(trace.Max(), -22.0, -18.0);
        }
    }
}
