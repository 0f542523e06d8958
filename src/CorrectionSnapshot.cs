/*
 * Holds one set of correction settings as a serializable snapshot and fills every setting with a
 * default when built. Each public property is paired with a static getter and setter delegate, and
 * GetCustomPropertyHelper lists those pairs under string names so that code holding a
 * CorrectionSnapshot can read and write each setting by name. The assembly attributes above apply
 * to the whole assembly, not only to this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.Persistence;

[assembly: CLSCompliant(false)]
[assembly: Persistence(Name = "GPSA")]

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// Marked Serializable, so every auto-property's backing field, including the CorrectionData
    /// array, goes with the object when it is serialized.
    /// </summary>
    [Serializable]
    public class CorrectionSnapshot : ICustomPropertyProvider
    {
        #region Constructor

        /// <summary>
        /// Gives a usable snapshot with no further setup: every enum setting has a chosen value,
        /// the index starts outside the array, and the data array has no null slots.
        /// </summary>
        public CorrectionSnapshot()
        {
            Description = "Correction Description";
            Delimiter = DelimiterType.COMMA;
            FrequencyUnit = FrequencyUnitType.MHz;
            AntennaUnit = AntennaUnitType.uV_m;
            FrequencyInterpolation = InterpolationType.LIN;
            // -1 lies below every valid array index, which start at 0, so code reading this value
            // must check it before indexing CorrectionData.
            SelectedCorrectionIndex = -1;

            // With arraySize 1 the loop below runs once, giving CorrectionData a single element at
            // index 0.
            int arraySize = 1;
            CorrectionData = new CorrectionDataSnapshot[arraySize];
            for (int i = 0; i < arraySize; i++)
            {
                // Each slot is filled explicitly because a new reference-type array holds only
                // nulls.
                this.CorrectionData[i] = new CorrectionDataSnapshot();
            }
        }

        #endregion

        #region ICustomPropertyProvider Implementation

        /// <summary>
        /// The delegates are static and receive the snapshot as an argument, so one pair serves
        /// every instance; the index argument is ignored by every delegate in this class.
        /// </summary>
        private static readonly PropertyGetMethod<CorrectionSnapshot, string> getDescriptionPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.Description; };
        private static readonly PropertySetMethod<CorrectionSnapshot, string> setDescriptionPropertyMethod = delegate(CorrectionSnapshot snapshot, string value, object[] index) { snapshot.Description = value; };
        /// <summary>
        /// The setter checks nothing, so null or any string can be stored.
        /// </summary>
        public string Description { get; set; }

        private static readonly PropertyGetMethod<CorrectionSnapshot, DelimiterType> getDelimiterPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.Delimiter; };
        private static readonly PropertySetMethod<CorrectionSnapshot, DelimiterType> setDelimiterPropertyMethod = delegate(CorrectionSnapshot snapshot, DelimiterType value, object[] index) { snapshot.Delimiter = value; };
        public DelimiterType Delimiter { get; set; }

        private static readonly PropertyGetMethod<CorrectionSnapshot, FrequencyUnitType> getFrequencyUnitPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.FrequencyUnit; };
        private static readonly PropertySetMethod<CorrectionSnapshot, FrequencyUnitType> setFrequencyUnitPropertyMethod = delegate(CorrectionSnapshot snapshot, FrequencyUnitType value, object[] index) { snapshot.FrequencyUnit = value; };
        public FrequencyUnitType FrequencyUnit { get; set; }

        private static readonly PropertyGetMethod<CorrectionSnapshot, AntennaUnitType> getAntennaUnitPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.AntennaUnit; };
        private static readonly PropertySetMethod<CorrectionSnapshot, AntennaUnitType> setAntennaUnitPropertyMethod = delegate(CorrectionSnapshot snapshot, AntennaUnitType value, object[] index) { snapshot.AntennaUnit = value; };
        public AntennaUnitType AntennaUnit { get; set; }

        private static readonly PropertyGetMethod<CorrectionSnapshot, InterpolationType> getFrequencyInterpolationPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.FrequencyInterpolation; };
        private static readonly PropertySetMethod<CorrectionSnapshot, InterpolationType> setFrequencyInterpolationPropertyMethod = delegate(CorrectionSnapshot snapshot, InterpolationType value, object[] index) { snapshot.FrequencyInterpolation = value; };
        public InterpolationType FrequencyInterpolation { get; set; }

        private static readonly PropertyGetMethod<CorrectionSnapshot, int> getSelectedCorrectionIndexPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.SelectedCorrectionIndex; };
        private static readonly PropertySetMethod<CorrectionSnapshot, int> setSelectedCorrectionIndexPropertyMethod = delegate(CorrectionSnapshot snapshot, int value, object[] index) { snapshot.SelectedCorrectionIndex = value; };
        /// <summary>
        /// Any int is accepted, including values past the end of CorrectionData; nothing here keeps
        /// the index and the array length in step.
        /// </summary>
        public int SelectedCorrectionIndex { get; set; }

        private static readonly PropertyGetMethod<CorrectionSnapshot, CorrectionDataSnapshot[]> getCorrectionDataPropertyMethod = delegate(CorrectionSnapshot snapshot, object[] index) { return snapshot.CorrectionData; };
        private static readonly PropertySetMethod<CorrectionSnapshot, CorrectionDataSnapshot[]> setCorrectionDataPropertyMethod = delegate(CorrectionSnapshot snapshot, CorrectionDataSnapshot[] value, object[] index) { snapshot.CorrectionData = value; };
        /// <summary>
        /// The setter swaps the whole array, so the one-element default from the constructor can be
        /// replaced by one of any length or by null.
        /// </summary>
        public CorrectionDataSnapshot[] CorrectionData { get; set; }

        //// This method must be used to accurately import the data from the snapshot.
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // The name strings match the property names only by hand; renaming a property does not
            // update its string, so both must be changed together.
            List<ISnapshotPropertyInfo> properties = new List<ISnapshotPropertyInfo>
            {
                new CustomPropertyInfo<CorrectionSnapshot, string>("Description", getDescriptionPropertyMethod, setDescriptionPropertyMethod),
                new CustomPropertyInfo<CorrectionSnapshot, DelimiterType>("Delimiter", getDelimiterPropertyMethod, setDelimiterPropertyMethod),
                new CustomPropertyInfo<CorrectionSnapshot, FrequencyUnitType>("FrequencyUnit", getFrequencyUnitPropertyMethod, setFrequencyUnitPropertyMethod),
                new CustomPropertyInfo<CorrectionSnapshot, AntennaUnitType>("AntennaUnit", getAntennaUnitPropertyMethod, setAntennaUnitPropertyMethod),
                new CustomPropertyInfo<CorrectionSnapshot, InterpolationType>("FrequencyInterpolation", getFrequencyInterpolationPropertyMethod, setFrequencyInterpolationPropertyMethod),
                new CustomPropertyInfo<CorrectionSnapshot, int>("SelectedCorrectionIndex", getSelectedCorrectionIndexPropertyMethod, setSelectedCorrectionIndexPropertyMethod),
                new CustomPropertyInfo<CorrectionSnapshot, CorrectionDataSnapshot[]>("CorrectionData", getCorrectionDataPropertyMethod, setCorrectionDataPropertyMethod),
            };

            // A new helper and array are built on each call, but they wrap the same static
            // delegates every time.
            return new CustomPropertyHelper(properties.ToArray());
        }
        #endregion
    }
}
