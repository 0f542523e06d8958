/*
 * Describes one ACP offset (on/off state, offset frequency, reference bandwidth) as a cloneable
 * snapshot whose properties are exposed by name through a custom property helper.
 * ExtractOffsetDefArray turns an array of these snapshots into AcpOffsetDefinition objects for the
 * spectrum-analyzer layer, element by element and in the same order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    [Obfuscation(Exclude = true)]
    public class GpsaAcpOffsetSnapshot : ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// The defaults are enabled, a 3e6 offset frequency and a 2e6 reference bandwidth. These
        /// match what GpsaScpiACPOffsetGroup gives its first offset, but there every later offset
        /// starts disabled at 0, while every new snapshot here starts enabled.
        /// </summary>
        public GpsaAcpOffsetSnapshot()
        {
            OffsetState = true;
            OffsetFrequency = 3e6;
            RefBandwidth = 2e6;
        }

        /// <summary>
        /// There are three entries, one per property, each with a literal name and a type argument
        /// matching the property. The index argument of each delegate is unused.
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            List<ISnapshotPropertyInfo> propertyList = new List<ISnapshotPropertyInfo>() 
            {     
                new CustomPropertyInfo<GpsaAcpOffsetSnapshot, bool>
                (
                    "OffsetState", 
                    delegate(GpsaAcpOffsetSnapshot snapshot, object[] index) {return snapshot.OffsetState;}, 
                    delegate(GpsaAcpOffsetSnapshot snapshot, bool value, object[] index) {snapshot.OffsetState = value;}
                ),
                new CustomPropertyInfo<GpsaAcpOffsetSnapshot, double>
                (
                    "OffsetFrequency", 
                    delegate(GpsaAcpOffsetSnapshot snapshot, object[] index) {return snapshot.OffsetFrequency;}, 
                    delegate(GpsaAcpOffsetSnapshot snapshot, double value, object[] index) {snapshot.OffsetFrequency = value;}
                ),
                new CustomPropertyInfo<GpsaAcpOffsetSnapshot, double>
                (
                    "RefBandwidth", 
                    delegate(GpsaAcpOffsetSnapshot snapshot, object[] index) {return snapshot.RefBandwidth;}, 
                    delegate(GpsaAcpOffsetSnapshot snapshot, double value, object[] index) {snapshot.RefBandwidth = value;}
                )
            };
            return new CustomPropertyHelper(propertyList.ToArray());
        }
        #region Properties
        public bool OffsetState
        {
            get;
            set;
        }

        public double OffsetFrequency
        {
            get;
            set;
        }

        public double RefBandwidth
        {
            get;
            set;
        }
        #endregion
        #region
        /// <summary>
        /// The result has the same length as snapA, and index i holds the definition for snapA[i].
        /// An empty array gives an empty result, while a null array or a null element throws
        /// NullReferenceException.
        /// </summary>
        public static AcpOffsetDefinition[] ExtractOffsetDefArray(GpsaAcpOffsetSnapshot[] snapA)
        {
            AcpOffsetDefinition[] definitions = new AcpOffsetDefinition[snapA.Length];
            for (int i = 0; i < snapA.Length; i++)
            {
                definitions[i] = snapA[i].ExtractOffsetDef();
            }
            return definitions;
        }

        /// <summary>
        /// Copies the three bool and double values into a new definition, so later edits to this
        /// snapshot do not change the returned object.
        /// </summary>
        private AcpOffsetDefinition ExtractOffsetDef()
        {
            return new AcpOffsetDefinition 
            {
                OffsetFrequency = this.OffsetFrequency,
                OffsetState = this.OffsetState,
                RefBandwidth = this.RefBandwidth
            };
        }
        #endregion
        #region Cloneable

        /// <summary>
        /// All three properties are bool or double, so the shallow copy is independent of the
        /// original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
