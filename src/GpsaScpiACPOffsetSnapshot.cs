/*
 * Exposes the SCPI ACP offset table as five parallel arrays, three entries each by default,
 * through the ICustomPropertyProvider interface. Each array property is paired with a static
 * getter and a static setter delegate. GetCustomPropertyHelper hands these pairs, under the
 * property names, to a CustomPropertyHelper, so users of the helper read and write the arrays
 * through the delegates.
 */
using System.Collections.Generic;
using System.Linq;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GpsaScpiACPOffsetSnapshot : Cdf.Api.UI.ICustomPropertyProvider
    {
        /// <summary>
        /// The delegates are static and shared by all instances. Each ignores its index argument,
        /// so a get returns the whole array and a set stores the value as given, of any length or
        /// null.
        /// </summary>
        private static Cdf.Api.UI.PropertyGetMethod<GpsaScpiACPOffsetSnapshot, double[]> getOffsetFrequencies = (GpsaScpiACPOffsetSnapshot snapshot, object[] index) =>
        {
            return snapshot.OffsetFrequencies;
        };

        private static Cdf.Api.UI.PropertySetMethod<GpsaScpiACPOffsetSnapshot, double[]> setOffsetFrequencies = (GpsaScpiACPOffsetSnapshot snapshot, double[] value, object[] index) =>
        {
            snapshot.OffsetFrequencies = value;
        };

        private static Cdf.Api.UI.PropertyGetMethod<GpsaScpiACPOffsetSnapshot, bool[]> getOffsetStates = (GpsaScpiACPOffsetSnapshot snapshot, object[] index) =>
        {
            return snapshot.OffsetStates;
        };

        private static Cdf.Api.UI.PropertySetMethod<GpsaScpiACPOffsetSnapshot, bool[]> setOffsetStates = (GpsaScpiACPOffsetSnapshot snapshot, bool[] value, object[] index) =>
        {
            snapshot.OffsetStates = value;
        };

        private static Cdf.Api.UI.PropertyGetMethod<GpsaScpiACPOffsetSnapshot, double[]> getRefBWs = (GpsaScpiACPOffsetSnapshot snapshot, object[] index) =>
        {
            return snapshot.RefBWs;
        };

        private static Cdf.Api.UI.PropertySetMethod<GpsaScpiACPOffsetSnapshot, double[]> setRefBWs = (GpsaScpiACPOffsetSnapshot snapshot, double[] value, object[] index) =>
        {
            snapshot.RefBWs = value;
        };

        private static Cdf.Api.UI.PropertyGetMethod<GpsaScpiACPOffsetSnapshot, double[]> getPositiveOffsetLimits = (GpsaScpiACPOffsetSnapshot snapshot, object[] index) =>
        {
            return snapshot.PositiveOffsetLimits;
        };

        private static Cdf.Api.UI.PropertySetMethod<GpsaScpiACPOffsetSnapshot, double[]> setPositiveOffsetLimits = (GpsaScpiACPOffsetSnapshot snapshot, double[] value, object[] index) =>
        {
            snapshot.PositiveOffsetLimits = value;
        };

        private static Cdf.Api.UI.PropertyGetMethod<GpsaScpiACPOffsetSnapshot, double[]> getNegativeOffsetLimits = (GpsaScpiACPOffsetSnapshot snapshot, object[] index) =>
        {
            return snapshot.NegativeOffsetLimits;
        };

        private static Cdf.Api.UI.PropertySetMethod<GpsaScpiACPOffsetSnapshot, double[]> setNegativeOffsetLimits = (GpsaScpiACPOffsetSnapshot snapshot, double[] value, object[] index) =>
        {
            snapshot.NegativeOffsetLimits = value;
        };

        public double[] OffsetFrequencies { get; set; }
        public bool[] OffsetStates { get; set; }
        public double[] RefBWs { get; set; }
        public double[] PositiveOffsetLimits { get; set; }
        public double[] NegativeOffsetLimits { get; set; }
        public GpsaScpiACPOffsetSnapshot()
        {
            // A new snapshot has three slots in every array. Each RefBWs entry is 100000.0, the
            // offset frequencies and limits are 0.0, and every offset state is false. Changing num
            // here changes the length of all five arrays together.
            int num = 3;
            OffsetFrequencies = new double[num];
            OffsetStates = new bool[num];
            RefBWs = new double[num];
            PositiveOffsetLimits = new double[num];
            NegativeOffsetLimits = new double[num];
            for (int i = 0; i < num; i++)
            {
                RefBWs[i] = 100000.0;
            }
        }

        /// <summary>
        /// Creates a new list and a new helper on every call. Each name string equals the C#
        /// property it wraps, and each type argument matches that property's array type: bool[] for
        /// OffsetStates and double[] for the others.
        /// </summary>
        public Cdf.Api.UI.CustomPropertyHelper GetCustomPropertyHelper()
        {
            var list = new List<Cdf.Api.UI.ISnapshotPropertyInfo>
            {
                new Cdf.Api.UI.CustomPropertyInfo<GpsaScpiACPOffsetSnapshot, double[]>("OffsetFrequencies", getOffsetFrequencies, setOffsetFrequencies),
                new Cdf.Api.UI.CustomPropertyInfo<GpsaScpiACPOffsetSnapshot, bool[]>("OffsetStates", getOffsetStates, setOffsetStates),
                new Cdf.Api.UI.CustomPropertyInfo<GpsaScpiACPOffsetSnapshot, double[]>("RefBWs", getRefBWs, setRefBWs),
                new Cdf.Api.UI.CustomPropertyInfo<GpsaScpiACPOffsetSnapshot, double[]>("PositiveOffsetLimits", getPositiveOffsetLimits, setPositiveOffsetLimits),
                new Cdf.Api.UI.CustomPropertyInfo<GpsaScpiACPOffsetSnapshot, double[]>("NegativeOffsetLimits", getNegativeOffsetLimits, setNegativeOffsetLimits)
            };
            // The helper receives the entries in list order: OffsetFrequencies, OffsetStates,
            // RefBWs, PositiveOffsetLimits, NegativeOffsetLimits.
            return new Cdf.Api.UI.CustomPropertyHelper(list.ToArray());
        }
    }
}
