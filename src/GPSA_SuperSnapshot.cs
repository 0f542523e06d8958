/*
 * Pairs a live group tree with its plain mirror. GpsaSuperGroup collects the GPSA settings group
 * with the four measurement swapout groups, the general and frequency-mask limit-line groups and
 * the marker group, and registers them with its DataElementGroup base for GpsaSuperSnapshot.
 * GpsaSuperSnapshot has one property per group and is the target that GPSA_RecallSnapshot writes a
 * saved state into.
 */
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public class GpsaSuperGroup : Cdf.Api.UI.DataElementGroup
    {
        //Basic GPSA and All Measurements
        public GPSA_SettingsDataElementGroup SettingsGroup { get; set; }
        //Measurement GPSA
        public GpsaMeasSwapoutGroup RawSwapGroup { get; set; }
        public GpsaMeasSwapoutGroup ChpSwapGroup { get; set; }
        public GpsaMeasSwapoutGroup ObwSwapGroup { get; set; }
        public GpsaMeasSwapoutGroup AcpSwapGroup { get; set; }
        public LimitLinesGroup GenLimitLinesGroup { get; set; }
        public LimitLinesGroup FMTLimitLinesGroup { get; set; }
        public ApplicationComponents.Markers.MarkerSaveGroup MarkerSaveGroup { get; set; }

        public GpsaSuperGroup(
            GPSA_SettingsDataElementGroup settings,
            GpsaMeasSwapoutGroup rawSwap, GpsaMeasSwapoutGroup chpSwap, GpsaMeasSwapoutGroup obwSwap, GpsaMeasSwapoutGroup acpSwap,
            LimitLinesGroup genLines, LimitLinesGroup fmtLines,
            ApplicationComponents.Markers.MarkerSaveGroup markersave)
        {
            // The properties are assigned before Populate because Populate is handed these same
            // properties, and moving the assignments after it would pass nulls.
            SettingsGroup = settings;
            RawSwapGroup = rawSwap;
            ChpSwapGroup = chpSwap;
            ObwSwapGroup = obwSwap;
            AcpSwapGroup = acpSwap;
            GenLimitLinesGroup = genLines;
            FMTLimitLinesGroup = fmtLines;
            MarkerSaveGroup = markersave;

            // Groups are passed in the order GpsaSuperSnapshot declares its properties. Populate
            // runs only here, so a group assigned later through a public setter is not passed to
            // it.
            base.Populate(typeof(GpsaSuperSnapshot),
                SettingsGroup,
                RawSwapGroup, ChpSwapGroup, ObwSwapGroup, AcpSwapGroup,
                GenLimitLinesGroup, FMTLimitLinesGroup,
                MarkerSaveGroup
                );
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class GpsaSuperSnapshot
    {
        //Basic GPSA and All Measurements
        public GPSA_Settings Settings { get; set; }

        public GpsaMeasSwapoutSnapshot RawSwap { get; set; }
        public GpsaMeasSwapoutSnapshot ChpSwap { get; set; }
        public GpsaMeasSwapoutSnapshot ObwSwap { get; set; }
        public GpsaMeasSwapoutSnapshot AcpSwap { get; set; }
        public LimitLinesSnapshot GenLimitLines { get; set; } //this is a general purpose limit line for all measurements
        public LimitLinesSnapshot FMTLimitLines { get; set; } //this is always for the frequency mask only
        public ApplicationComponents.Markers.MarkerSaveSnapshot MarkerSaveSnap { get; set; }
        /// <summary>
        /// Every property starts null, and Settings must be set before GPSA_RecallSnapshot maps
        /// into it.
        /// </summary>
        public GpsaSuperSnapshot() { //needed for the ClassData SaveState
        }
    }
}
