using System.Linq;
using Xunit;

namespace Gpsa.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void StartAndStopSetCenterThroughTheCoupling()
        {
            var lines = SaRun.Lines(":FREQ:STAR 1e9", ":FREQ:STOP 2e9", ":FREQ:CENT?", ":FREQ:SPAN?");
            Assert.Equal(1.5e9, SaRun.Number(lines[lines.Count - 2]));
            Assert.Equal(1.0e9, SaRun.Number(lines[lines.Count - 1]));
        }
    }
}
