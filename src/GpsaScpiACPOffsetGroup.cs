/*
 * For a given maximum number of offsets, builds five parallel arrays of data elements: offset
 * frequency, on/off state, reference bandwidth, and positive and negative limit, where index i in
 * each array describes offset i. The constructor fills every slot with a constrained, defaulted
 * element. It then passes all five arrays to the base group's Populate, together with the
 * GpsaScpiACPOffsetSnapshot type.
 */
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public class GpsaScpiACPOffsetGroup : DataElementGroup
    {
        #region Properties
        public FrequencyDataElement[] OffsetFrequencies { get; private set; }
        public BooleanDataElement[] OffsetStates { get; private set; }
        public FrequencyDataElement[] RefBWs { get; private set; }
        public DbmDataElement[] PositiveOffsetLimits { get; set; }
        public DbmDataElement[] NegativeOffsetLimits { get; set; }
        #endregion

        /// <summary>
        /// A maxOffsetNum of 0 leaves all five arrays empty, and a negative value throws
        /// OverflowException at the first array allocation.
        /// </summary>
        public GpsaScpiACPOffsetGroup(int maxOffsetNum)
        {
            OffsetFrequencies = new FrequencyDataElement[maxOffsetNum];
            OffsetStates = new BooleanDataElement[maxOffsetNum];
            RefBWs = new FrequencyDataElement[maxOffsetNum];
            PositiveOffsetLimits = new DbmDataElement[maxOffsetNum];
            NegativeOffsetLimits = new DbmDataElement[maxOffsetNum];
            for (int i = 0; i < maxOffsetNum; i++)
            {
                // Only the first offset starts enabled, at 3e6; the rest start disabled at 0. All
                // offset frequencies have fixed accuracy 1 and are constrained to 0 through
                // Constants.MaxAcpOffsetFreq.
                if (i == 0)
                {
                    OffsetFrequencies[i] = new FrequencyDataElement(
                        NumericValue: 3e6,
                        Accuracy: new FixedAccuracy(1),
                        LowerConstraint: 0,
                        UpperConstraint: Constants.MaxAcpOffsetFreq);
                    OffsetStates[i] = new BooleanDataElement(true);
                }
                else
                {
                    OffsetFrequencies[i] = new FrequencyDataElement(
                        NumericValue: 0,
                        Accuracy: new FixedAccuracy(1),
                        LowerConstraint: 0,
                        UpperConstraint: Constants.MaxAcpOffsetFreq);
                    OffsetStates[i] = new BooleanDataElement(false);
                }
                // Every offset gets the same 2e6 reference bandwidth, which lies inside its 100 to
                // 1e8 range.
                RefBWs[i] = new FrequencyDataElement(
                    NumericValue: 2e6,
                    Accuracy: new FixedAccuracy(1),
                    LowerConstraint: 100, 
                    UpperConstraint: 1e8);
                // One record is created per offset and passed as DefaultRecord to both that
                // offset's positive and negative limit, so those two elements share the same
                // instance.
                DbmDataElement record = new DbmDataElement(0, AccuracyFactory.Fixed(0));
                // Both limits start at 0 with fixed accuracy 0, constraints of -1000 to 500 and no
                // reference impedance.
                PositiveOffsetLimits[i] = new DbmDataElement(
                    NumericValue: 0d,
                    Accuracy: AccuracyFactory.Fixed(0),
                    LowerConstraint: -1000d,
                    UpperConstraint: 500d,
                    ReferenceImpedance: null,
                    DefaultRecord: record);
                NegativeOffsetLimits[i] = new DbmDataElement(
                    NumericValue: 0d,
                    Accuracy: AccuracyFactory.Fixed(0),
                    LowerConstraint: -1000d,
                    UpperConstraint: 500d,
                    ReferenceImpedance: null,
                    DefaultRecord: record);
            }

            base.Populate(typeof(GpsaScpiACPOffsetSnapshot), OffsetFrequencies, OffsetStates, RefBWs, PositiveOffsetLimits, NegativeOffsetLimits);
        }
    }
}
