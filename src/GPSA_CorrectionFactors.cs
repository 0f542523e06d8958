using System;
using System.Collections.Generic;

namespace Agilent.CYVOTOR.Explorer.Applications.Common
{
    public class GPSA_CorrectionFactors
    {
        public enum FileCategory { Cable, Antenna }

        public class CableLossFromFile
        {
            public double Frequency { get; set; }
            public double Loss { get; set; }
        }

        public class Corrections
        {
            public string hdr;
            public string desc;
            public List<CableLossFromFile> list;
        }
    }
}
