/*
 * Bundles diagnostic settings into one cloneable snapshot: IF bandwidth selection, band lock, IF
 * attenuation, VCO resolution mode, spur dodging, four compensation modes, adjustment mode,
 * simulation mode and second IF width. The constructor gives every property a default.
 * GetCustomPropertyHelper exposes all twelve through name-keyed getter and setter delegates, so
 * generic code can read or write them without knowing this type.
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
    public class GpsaDiagnosticControlSnapshot : ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// Every property gets an explicit value here, so a fresh snapshot never depends on its
        /// types' default values. All four compensation settings start in Auto, spur dodging is on
        /// and simulation is off. BandLock 0 and IfAttenuation -1 are stored as given: nothing in
        /// this class checks ranges, either here or in the setters.
        /// </summary>
        public GpsaDiagnosticControlSnapshot()
        {
            IFBWSelection = IFBandwidthSelection.IF_WIDE_BW_160K;
            BandLock = 0;
            IfAttenuation = -1;
            VCOResMode = VCOResolutionMode.Auto;
            EnableSpurDodging = true;
            SaGainCompensation = CompensationControlMode.Auto;
            SaRfCompensation = CompensationControlMode.Auto;
            SaIfCompensation = CompensationControlMode.Auto;
            SaTempCompensation = CompensationControlMode.Auto;
            AdjustmentMode = AdjustmentModeEnum.ADJ_SCPI;
            SimulationMode = DiagSimMode.Off;
            SecondIfWidth = SecondIfWidthMode.Wide_25M;
        }

        /// <summary>
        /// Builds twelve entries in the order the properties are declared below. Each entry's type
        /// argument must match its property's type, because the getter returns and the setter takes
        /// that type directly; for example, IfAttenuation is registered as double and BandLock as
        /// int. A property added to the class is not exposed by name until an entry is added here.
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // The names are string literals, so renaming a property does not rename its entry in
            // this list.
            List<ISnapshotPropertyInfo> propertyList = new List<ISnapshotPropertyInfo>() 
            {     
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, IFBandwidthSelection>
                (
                    "IFBWSelection", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.IFBWSelection;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, IFBandwidthSelection value, object[] index) {snapshot.IFBWSelection = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, int>
                (
                    "BandLock", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.BandLock;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, int value, object[] index) {snapshot.BandLock = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, double>
                (
                    "IfAttenuation",
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.IfAttenuation;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, double value, object[] index) {snapshot.IfAttenuation = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, VCOResolutionMode>
                (
                    "VCOResMode", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.VCOResMode;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, VCOResolutionMode value, object[] index) {snapshot.VCOResMode = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, bool>
                (
                    "EnableSpurDodging", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.EnableSpurDodging;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, bool value, object[] index) {snapshot.EnableSpurDodging = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, CompensationControlMode>
                (
                    "SaGainCompensation", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.SaGainCompensation;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, CompensationControlMode value, object[] index) {snapshot.SaGainCompensation = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, CompensationControlMode>
                (
                    "SaRfCompensation", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.SaRfCompensation;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, CompensationControlMode value, object[] index) {snapshot.SaRfCompensation = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, CompensationControlMode>
                (
                    "SaIfCompensation", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.SaIfCompensation;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, CompensationControlMode value, object[] index) {snapshot.SaIfCompensation = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, CompensationControlMode>
                (
                    "SaTempCompensation", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.SaTempCompensation;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, CompensationControlMode value, object[] index) {snapshot.SaTempCompensation = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, AdjustmentModeEnum>
                (
                    "AdjustmentMode", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.AdjustmentMode;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, AdjustmentModeEnum value, object[] index) {snapshot.AdjustmentMode = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, DiagSimMode>
                (
                    "SimulationMode", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.SimulationMode;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, DiagSimMode value, object[] index) {snapshot.SimulationMode = value;}
                ),
                new CustomPropertyInfo<GpsaDiagnosticControlSnapshot, SecondIfWidthMode>
                (
                    "SecondIfWidth", 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, object[] index) {return snapshot.SecondIfWidth;}, 
                    delegate(GpsaDiagnosticControlSnapshot snapshot, SecondIfWidthMode value, object[] index) {snapshot.SecondIfWidth = value;}
                )
            };
            // A new list, array and helper are built on every call; nothing is cached between
            // calls.
            return new CustomPropertyHelper(propertyList.ToArray());
        }

        #region Properties
        public IFBandwidthSelection IFBWSelection
        {
            get;
            set;
        }

        public int BandLock
        {
            get;
            set;
        }

        /// <summary>
        /// IfAttenuation is a double, unlike the int BandLock. Its -1 starting value is set only in
        /// the constructor and is not enforced afterwards.
        /// </summary>
        public double IfAttenuation
        {
            get;
            set;
        }

        public VCOResolutionMode VCOResMode
        {
            get;
            set;
        }

        public bool EnableSpurDodging
        {
            get;
            set;
        }

        /// <summary>
        /// The four compensation properties share one type but are independent; setting one does
        /// not change the others.
        /// </summary>
        public CompensationControlMode SaGainCompensation
        {
            get;
            set;
        }

        public CompensationControlMode SaRfCompensation
        {
            get;
            set;
        }

        public CompensationControlMode SaIfCompensation
        {
            get;
            set;
        }

        public CompensationControlMode SaTempCompensation
        {
            get;
            set;
        }

        public AdjustmentModeEnum AdjustmentMode
        {
            get;
            set;
        }

        public DiagSimMode SimulationMode
        {
            get;
            set;
        }

        public SecondIfWidthMode SecondIfWidth
        {
            get;
            set;
        }
        #endregion

        #region Cloneable

        /// <summary>
        /// MemberwiseClone copies every property value into a new object. For the value-typed
        /// properties, such as BandLock, IfAttenuation and EnableSpurDodging, the clone is
        /// independent of the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
