using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using GpsaHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gpsa.Tests
{
    /// <summary>
    /// Starts the SA through the host's start behind the licence check: the test sets the licensed
    /// state itself after creating the controller, then feeds SCPI lines and reads the output lines.
    /// </summary>
    static class SaRun
    {
        public static List<string> Lines(params string[] scpi)
        {
            return Run(output => new StringReader(string.Join("\n", scpi) + "\n"));
        }

        /// <summary>Runs the SA on the input made for its (synchronized) output writer.</summary>
        public static List<string> Run(Func<TextWriter, TextReader> input, bool preampOption = true)
        {
            Host.RegisterCapabilities();
            var controller = new GPSA_FeatureController();
            Constants.LicensedMaxFreqRange = 6.0e9;
            Constants.OptionPreAmpForSA = preampOption;
            Constants.OptionInterferenceAnalyzer = true;
            var output = new StringWriter();
            var synced = TextWriter.Synchronized(output);
            Assert.Equal(0, Host.Run(controller, input(synced), synced));
            return output.ToString().Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static double Number(string line)
        {
            return double.Parse(line, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
