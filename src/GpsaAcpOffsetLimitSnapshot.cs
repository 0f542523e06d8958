/*
 * Holds one pair of upper and lower limit values as a cloneable snapshot. Its two double
 * properties, both starting at 0, are also exposed by name through a custom property helper built
 * from getter and setter delegates.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    [Obfuscation(Exclude = true)]
    public class GpsaAcpOffsetLimitSnapshot : ICloneable, ICustomPropertyProvider
    {
        public GpsaAcpOffsetLimitSnapshot()
        {
            PositiveLimit = 0;
            NegativeLimit = 0;
        }
        /// <summary>
        /// Each call builds a fresh helper whose two entries read and write this object's
        /// properties by string name. The index argument is ignored, and because the names are
        /// literals, renaming a property does not rename its entry.
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            List<ISnapshotPropertyInfo> propertyList = new List<ISnapshotPropertyInfo>() 
            {     
                new CustomPropertyInfo<GpsaAcpOffsetLimitSnapshot, double>
                (
                    "PositiveLimit", 
                    delegate(GpsaAcpOffsetLimitSnapshot snapshot, object[] index) {return snapshot.PositiveLimit;}, 
                    delegate(GpsaAcpOffsetLimitSnapshot snapshot, double value, object[] index) {snapshot.PositiveLimit = value;}
                ),
                new CustomPropertyInfo<GpsaAcpOffsetLimitSnapshot, double>
                (
                    "NegativeLimit", 
                    delegate(GpsaAcpOffsetLimitSnapshot snapshot, object[] index) {return snapshot.NegativeLimit;}, 
                    delegate(GpsaAcpOffsetLimitSnapshot snapshot, double value, object[] index) {snapshot.NegativeLimit = value;}
                )
            };
            return new CustomPropertyHelper(propertyList.ToArray());
        }
        #region Properties
        public double PositiveLimit
        {
            get;
            set;
        }
        public double NegativeLimit
        {
            get;
            set;
        }
        #endregion
        #region Cloneable

        /// <summary>
        /// MemberwiseClone is enough here because both properties are doubles, so the copy is fully
        /// independent of the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
