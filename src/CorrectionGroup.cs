#region Using Directives
using System;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using static Agilent.CYVOTOR.Explorer.Applications.Common.GPSA_CorrectionFactors;
#endregion
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
public class CorrectionGroup : DataElementGroup
{
    /// <summary>
    /// Fixed row capacity; corrections loaded beyond this count are dropped in Repopulate.
    /// </summary>
    public const int MAX_Correction_DATA_POINTS = 90;

    public CorrectionGroup()
    {
        // All rows are created up front so the bound collection keeps a constant size while the
        // visible point count changes.
        this.CorrectionDataCollection = new CorrectionDataGroup[MAX_Correction_DATA_POINTS];
        // The amount of points to display will change.
        // These four lines initialize all the data that would have been seen.
        const double defaultFrequency = 0;
        const double defaultLoss = 0;
        for (var i = 0; i < MAX_Correction_DATA_POINTS; i++)
        {
            this.CorrectionDataCollection[i] = new CorrectionDataGroup();
            this.CorrectionDataCollection[i].Frequency = new FrequencyDataElement(defaultFrequency, AccuracyFactory.Fixed(0));
            // Frequency steps are logarithmic while loss steps are linear in 0.1 increments;
            // Repopulate rebuilds the same steppers.
            this.CorrectionDataCollection[i].Frequency.StepProvider = new LogarithmicSequenceProvider(30, AccuracyFactory.Fixed(10));
            this.CorrectionDataCollection[i].Loss = new DoubleDataElement(defaultLoss, AccuracyFactory.Fixed(3));
            this.CorrectionDataCollection[i].Loss.StepProvider = new LinearSequenceProvider(0.1);
            this.CorrectionDataCollection[i].Repopulate();
        }

        // Initialize all the other default data
        this.Description = new StringDataElement("Example");
        this.Delimiter = new EnumDataElement(DelimiterType.COMMA);
        this.FrequencyUnit = new EnumDataElement(FrequencyUnitType.MHz);
        this.AntennaUnit = new EnumDataElement(AntennaUnitType.uV_m);
        this.FrequencyInterpolation = new EnumDataElement(InterpolationType.LIN);
        this.SelectedCorrectionIndex = new IntDataElement(-1);

        this.Populate(typeof(CorrectionSnapshot), new object[] { 
this.Description,
this.Delimiter,
this.FrequencyUnit,
this.AntennaUnit,
this.FrequencyInterpolation,
this.SelectedCorrectionIndex,
this.CorrectionDataCollection});
    }

///	<summary>
///	Gets the User-supplied description of the correction being loaded.
///	</summary>
    public StringDataElement Description { get; private set; }

///	<summary>
///	Gets the Delimiter of the correction being loaded.
///	</summary>
    public EnumDataElement Delimiter { get; private set; }

///	<summary>
/// Gets the Enum which represents what the Frequency Unit is
///	</summary>
    public EnumDataElement FrequencyUnit { get; private set; }

///	<summary>
///	Gets the Enum which represents what the Antenna Unit is
///	</summary>
    public EnumDataElement AntennaUnit { get; private set; }

///	<summary>
///	Gets the Enum which represents what the Frequency Interpolation is
///	</summary>
    public EnumDataElement FrequencyInterpolation { get; private set; }

///	<summary>
///	Gets the index number of the correction selected. -1 represents None selected.
///	</summary>
    public IntDataElement SelectedCorrectionIndex { get; private set; }

    public CorrectionDataGroup[] CorrectionDataCollection { get; private set; }

    public void Repopulate(Corrections corrections)
    {
        // A null collection or null corrections leaves every element, including the description
        // and units, unchanged.
        if (this.CorrectionDataCollection == null) return;
        if (corrections == null) return;
        var length = corrections.list.Count;

        // Overflow can occur if more corrections are loaded that the supported amount
        if (length > MAX_Correction_DATA_POINTS)
            length = MAX_Correction_DATA_POINTS;

        double freqPoint;
        double lossPoint;
        for (var i = 0; i < length; i++)
        {
            if (this.CorrectionDataCollection[i] == null) continue;
            freqPoint = Convert.ToDouble(corrections.list[i].Frequency);
            // The frequency is given in MHz
            freqPoint *= Constants.MegaHertz; // MHz to Hz
            lossPoint = Convert.ToDouble(corrections.list[i].Loss);
            this.CorrectionDataCollection[i].Frequency = new FrequencyDataElement(freqPoint, AccuracyFactory.Fixed(0));
            this.CorrectionDataCollection[i].Frequency.StepProvider = new LogarithmicSequenceProvider(30, AccuracyFactory.Fixed(10));
            this.CorrectionDataCollection[i].Loss = new DoubleDataElement(lossPoint, AccuracyFactory.Fixed(3));
            this.CorrectionDataCollection[i].Loss.StepProvider = new LinearSequenceProvider(0.1);
            // The row must be repopulated after its elements are replaced, or its binding keeps
            // the old elements.
            this.CorrectionDataCollection[i].Repopulate();
        }

        // Reset all leftover rows in the collection
        const double defaultFrequency = -32767;
        const double defaultLoss = 0;
        for (var i = length; i < MAX_Correction_DATA_POINTS; i++)
        {
            if (this.CorrectionDataCollection[i] == null) continue;
            this.CorrectionDataCollection[i].Frequency = new FrequencyDataElement(defaultFrequency, AccuracyFactory.Fixed(0));
            this.CorrectionDataCollection[i].Frequency.StepProvider = new LogarithmicSequenceProvider(30, AccuracyFactory.Fixed(10));
            this.CorrectionDataCollection[i].Loss = new DoubleDataElement(defaultLoss, AccuracyFactory.Fixed(3));
            this.CorrectionDataCollection[i].Loss.StepProvider = new LinearSequenceProvider(0.1);
            this.CorrectionDataCollection[i].Repopulate();
        }

        // Initialize all the other default data
        this.Description = new StringDataElement(corrections.desc.Comment);
        this.Delimiter = new EnumDataElement(DelimiterType.COMMA);
        this.FrequencyUnit = new EnumDataElement(FrequencyUnitType.MHz);
        // Unrecognized unit strings fall back to uV_m; an empty string and "None" both map to
        // None.
        var antennaUnit = AntennaUnitType.uV_m; // Default
        if (corrections.hdr.AntennaUnit == "dBuV/m")
            antennaUnit = AntennaUnitType.uV_m;
        if (corrections.hdr.AntennaUnit == "dBuA/m")
            antennaUnit = AntennaUnitType.uA_m;
        if (corrections.hdr.AntennaUnit == "dBG")
            antennaUnit = AntennaUnitType.GAUSS;
        if (corrections.hdr.AntennaUnit == "dBpT")
            antennaUnit = AntennaUnitType.PICOTESLA;
        if (corrections.hdr.AntennaUnit == "None")
            antennaUnit = AntennaUnitType.None;
        if (corrections.hdr.AntennaUnit == "")
            antennaUnit = AntennaUnitType.None;
        this.AntennaUnit = new EnumDataElement(antennaUnit);
        this.FrequencyInterpolation = new EnumDataElement(InterpolationType.LIN);
        this.SelectedCorrectionIndex = new IntDataElement(-1);

        // The group is repopulated because every header element was replaced with a new instance
        // above.
        this.Populate(typeof(CorrectionSnapshot), new object[] { 
this.Description,
this.Delimiter,
this.FrequencyUnit,
this.AntennaUnit,
this.FrequencyInterpolation,
this.SelectedCorrectionIndex,
this.CorrectionDataCollection});
    }
}
}
