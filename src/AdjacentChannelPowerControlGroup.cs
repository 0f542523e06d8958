using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    // =================== ACP Control Panel and Config Management ==========================
    public class AdjacentChannelPowerControlGroup : DataElementGroup
    {
        // This control panel currently must have three offsets and instantiate three copies of everything in them
        public GpsaAcpOffsetGroup[] Offsets { get; private set; }

        // The currently selected one is kept where panel manipulation code has easy access.
        public GpsaAcpOffsetGroup CurrentOffset { get; private set; }

        // Controls for current selection behavior
        public Agilent.Cdf.Api.UI.IntDataElement SelectedOffset { get; private set; }
        public BooleanDataElement EnabledOffsetLimitTest { get; private set; }

        // Controls for reference value configuration
        public EnumDataElement ACPMeasType { get; private set; }
        public EnumDataElement ACPRefMeasType { get; private set; }
        public DbmDataElement ACPRefValue { get; private set; }

        // Offset frequency and amplitude limits need one of these group collections
        public GpsaAcpOffsetLimitGroup Offset1Limit { get; private set; }
        public GpsaAcpOffsetLimitGroup Offset2Limit { get; private set; }
        public GpsaAcpOffsetLimitGroup Offset3Limit { get; private set; }

        // Common unit selection for relative power configuration and display
        public EnumDataElement AcpRelativeUnit { get; private set; }

        // ===========================
        public AdjacentChannelPowerControlGroup()
        {
            // These lace tight semantic constraints on I/O and displays, and relationships between values.
            Accuracy acc = AccuracyFactory.Fixed(0);
            // Reference element handed to ACPRefValue as its relative base: 0 dBm with no decimals
            // and no impedance.
            DbmDataElement refBaseDbm = new DbmDataElement(0.0, acc, (ImpedanceDataElement)null, (DbmDataElement)null);

            // ===================== ACP Offset Group Controls
            Offsets = new GpsaAcpOffsetGroup[3];
            // Three groups are numbered 1 to 3 here, matching the SelectedOffset range below;
            // changing the array length means changing that range too.
            for (int i = 0; i < Offsets.Length; i++)
            {
                Offsets[i] = new GpsaAcpOffsetGroup(i + 1);
            }

            // The currently selected one is kept where panel manipulation code has easy access.
            CurrentOffset = new GpsaAcpOffsetGroup(0);
            // Default 1 within the range 1 to 3, stepped by one, so it always names one of the
            // three numbered offsets.
            SelectedOffset = new Agilent.Cdf.Api.UI.IntDataElement(1, 1.0, 3.0);
            SelectedOffset.StepProvider = new LinearSequenceProvider(1.0);
            EnabledOffsetLimitTest = new BooleanDataElement(false);

            ACPMeasType = new EnumDataElement(ACPMeasureTypeEnum.Absolute);
            ACPRefMeasType = new EnumDataElement(ACPRefTypeEnum.Integrated);
            // Reference level held to two decimals and clamped to -100 through 100, stepping 0.5
            // per key press.
            ACPRefValue = new DbmDataElement(0, AccuracyFactory.Fixed(2), -100.0, 100.0, (ImpedanceDataElement)null, refBaseDbm);
            ACPRefValue.StepProvider = new LinearSequenceProvider(0.5);

            // Offset frequency and amplitude limits need one of these group collections
            Offset1Limit = new GpsaAcpOffsetLimitGroup();
            Offset2Limit = new GpsaAcpOffsetLimitGroup();
            Offset3Limit = new GpsaAcpOffsetLimitGroup();

            // Common unit selection for relative power configuration and display
            AcpRelativeUnit = new EnumDataElement(ExtendedDbmUnit.DbmRelative);

            // ========================
            Populate(typeof(AdjacentChannelPowerControlSnapshot),
                Offsets, CurrentOffset,
                SelectedOffset, EnabledOffsetLimitTest,
                ACPMeasType, ACPRefMeasType, ACPRefValue,
                Offset1Limit, Offset2Limit, Offset3Limit, AcpRelativeUnit);

        }
    }
}
