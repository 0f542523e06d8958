/*
 * Holds the spectrogram display settings (view, waterfall angle, red and blue power levels, time
 * marker state and marker values) as plain properties with no tie to a UI object, and exposes them
 * by name through a property helper. Each property has a static getter and setter delegate.
 * GetCustomPropertyHelper pairs each delegate pair with a string name in a property info and hands
 * the array to a CustomPropertyHelper, which reads and writes snapshot values through those
 * delegates. Clone copies the current values into a new snapshot.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api.UI;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// Stores spectrogram control information in a UI-independent manner (the data is not
    /// dependant on being associated with a particular UI object).  This allows for the data
    /// to have versatile uses such as being saved out as part of a save configuration file.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GpsaSpectrogramControlSnapshot : ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// There is no constructor, so every property starts at its type's default value until
        /// something assigns it.
        /// </summary>
        public SaSpectrogramView SpectrogramView { get; set; }

        public SaWaterfallAngle WaterfallAngle { get; set; }

        public double RedPowerLevel { get; set; }

        public double BluePowerLevel { get; set; }

        public SaTimeMarkerState TimeMarkerState { get; set; }

        public bool DeltaTimeMkrEnabled { get; set; }

        public double TimeMkrValue { get; set; }

        public double DeltaTimeMkrValue { get; set; }

        /// <summary>
        /// These accessor delegates come in one getter and setter pair per property. They are
        /// created once for the type and shared by every instance and by every helper built from
        /// GetCustomPropertyHelper. Each one ignores its index argument because every property here
        /// holds a single value.
        /// </summary>
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, SaSpectrogramView> m_spectrogramViewGet = (snapshot, index) => snapshot.SpectrogramView;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, SaSpectrogramView> m_spectrogramViewSet = (snapshot, value, index) => snapshot.SpectrogramView = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, SaWaterfallAngle> m_spectrogramWaterfallAngleGet = (snapshot, index) => snapshot.WaterfallAngle;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, SaWaterfallAngle> m_spectrogramWaterfallAngleSet = (snapshot, value, index) => snapshot.WaterfallAngle = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramRedPowerLevelGet = (snapshot, index) => snapshot.RedPowerLevel;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramRedPowerLevelSet = (snapshot, value, index) => snapshot.RedPowerLevel = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramBluePowerLevelGet = (snapshot, index) => snapshot.BluePowerLevel;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramBluePowerLevelSet = (snapshot, value, index) => snapshot.BluePowerLevel = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, SaTimeMarkerState> m_spectrogramTimeMarkerStateGet = (snapshot, index) => snapshot.TimeMarkerState;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, SaTimeMarkerState> m_spectrogramTimeMarkerStateSet = (snapshot, value, index) => snapshot.TimeMarkerState = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, bool> m_spectrogramDeltaMkrEnabledGet = (snapshot, index) => snapshot.DeltaTimeMkrEnabled;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, bool> m_spectrogramDeltaMkrEnabledSet = (snapshot, value, index) => snapshot.DeltaTimeMkrEnabled = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramMkrValueGet = (snapshot, index) => snapshot.TimeMkrValue;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramMkrValueSet = (snapshot, value, index) => snapshot.TimeMkrValue = value;
        private static PropertyGetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramDeltaMkrValueGet = (snapshot, index) => snapshot.DeltaTimeMkrValue;
        private static PropertySetMethod<GpsaSpectrogramControlSnapshot, double> m_spectrogramDeltaMkrValueSet = (snapshot, value, index) => snapshot.DeltaTimeMkrValue = value;

        /// <summary>
        /// Retrieves a <see cref="CustomPropertyHelper"/> instance containing information about the public custom properties of the
        /// snapshot instance.
        /// </summary>
        /// <returns>A <see cref="CustomPropertyHelper"/> instance containing information about the snapshot's custom properties.</returns>
        public CustomPropertyHelper GetCustomPropertyHelper()
    {
            // A new list and helper are built on each call, so callers never share a helper
            // object, though the delegates inside it are the shared static ones.
            List<ISnapshotPropertyInfo> propertyInfoList = new List<ISnapshotPropertyInfo>();
            
            // The order of these Add calls sets the order of the array handed to the helper.
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, SaSpectrogramView>("SpectrogramView", m_spectrogramViewGet, m_spectrogramViewSet));
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, SaWaterfallAngle>("WaterfallAngle", m_spectrogramWaterfallAngleGet, m_spectrogramWaterfallAngleSet));
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, double>("RedPowerLevel", m_spectrogramRedPowerLevelGet, m_spectrogramRedPowerLevelSet));
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, double>("BluePowerLevel", m_spectrogramBluePowerLevelGet, m_spectrogramBluePowerLevelSet));
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, SaTimeMarkerState>("TimeMarkerState", m_spectrogramTimeMarkerStateGet, m_spectrogramTimeMarkerStateSet));    
            // The names registered for the three marker properties differ from the C# property
            // names, for example SpectrogramDeltaMkrEnabled for DeltaTimeMkrEnabled. The helper
            // sees only the string, so renaming a C# property leaves this name unchanged, while
            // editing the string changes the name the value is exposed under.
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, bool>("SpectrogramDeltaMkrEnabled", m_spectrogramDeltaMkrEnabledGet, m_spectrogramDeltaMkrEnabledSet));
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, double>("SpectrogramMkrValue", m_spectrogramMkrValueGet, m_spectrogramMkrValueSet));
            propertyInfoList.Add(new CustomPropertyInfo<GpsaSpectrogramControlSnapshot, double>("SpectrogramDeltaMkrValue", m_spectrogramDeltaMkrValueGet, m_spectrogramDeltaMkrValueSet));
            
            return new CustomPropertyHelper(propertyInfoList.ToArray());
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: each property value is copied field by field, and
        /// a reference-typed value would point at the same object in both snapshots.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
