/*
 * Holds tune-and-listen settings (demodulation on or off, listen time, demod type, tune frequency,
 * audio volume and volume control state) as UI-independent properties and exposes them by name
 * through a property helper. GetCustomPropertyHelper wraps each property's static getter and
 * setter delegates with a string name into a CustomPropertyHelper, which reads and writes a
 * snapshot through them. Clone makes a shallow copy of the snapshot.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GpsaTnLControlSnapshot : ICloneable, ICustomPropertyProvider
    {

        /// <summary>
        /// A new snapshot starts with ListenTime at 1.0 and demodulation switched on. DemodType,
        /// TuneFrequency, AudioVolume and VolumeControlState keep their type defaults until
        /// assigned.
        /// </summary>
        public GpsaTnLControlSnapshot()
        {
            ListenTime = 1.0;
            DemodOn = true;
        }

        public bool DemodOn { get; set; }

        public double ListenTime { get; set; }

        public SaTuneAndListenDemodType DemodType { get; set; }

        public double TuneFrequency { get; set; }

        public double AudioVolume { get; set; }

        public VolumeState VolumeControlState { get; set; }

        /// <summary>
        /// The delegates are static, so one set serves every instance and every helper. Each one
        /// ignores the index argument because every property is a single value.
        /// </summary>
        private static PropertyGetMethod<GpsaTnLControlSnapshot, bool> m_demodOnGet = (snapshot, index) => snapshot.DemodOn;
        private static PropertySetMethod<GpsaTnLControlSnapshot, bool> m_demodOnSet = (snapshot, value, index) => snapshot.DemodOn = value;
        private static PropertyGetMethod<GpsaTnLControlSnapshot, double> m_listenTimeGet = (snapshot, index) => snapshot.ListenTime;
        private static PropertySetMethod<GpsaTnLControlSnapshot, double> m_listenTimeSet = (snapshot, value, index) => snapshot.ListenTime = value;
        private static PropertyGetMethod<GpsaTnLControlSnapshot, SaTuneAndListenDemodType> m_demodTypeGet = (snapshot, index) => snapshot.DemodType;
        private static PropertySetMethod<GpsaTnLControlSnapshot, SaTuneAndListenDemodType> m_demodTypeSet = (snapshot, value, index) => snapshot.DemodType = value;
        private static PropertyGetMethod<GpsaTnLControlSnapshot, double> m_tuneFreqGet = (snapshot, index) => snapshot.TuneFrequency;
        private static PropertySetMethod<GpsaTnLControlSnapshot, double> m_tuneFreqSet = (snapshot, value, index) => snapshot.TuneFrequency = value;
        private static PropertyGetMethod<GpsaTnLControlSnapshot, double> m_audioVolumeGet = (snapshot, index) => snapshot.AudioVolume;
        private static PropertySetMethod<GpsaTnLControlSnapshot, double> m_audioVolumeSet = (snapshot, value, index) => snapshot.AudioVolume = value;
        private static PropertyGetMethod<GpsaTnLControlSnapshot, VolumeState> m_volumeControlStateGet = (snapshot, index) => snapshot.VolumeControlState;
        private static PropertySetMethod<GpsaTnLControlSnapshot, VolumeState> m_volumeControlStateSet = (snapshot, value, index) => snapshot.VolumeControlState = value;

        /// <summary>
        /// Retrieves a <see cref="CustomPropertyHelper"/> instance containing information about the public custom properties of the
        /// snapshot instance.
        /// </summary>
        /// <returns>A <see cref="CustomPropertyHelper"/> instance containing information about the snapshot's custom properties.</returns>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // A fresh list and helper are built on every call, reusing the static delegates above.
            List<ISnapshotPropertyInfo> propertyInfoList = new List<ISnapshotPropertyInfo>();

            // Here the registered names match the C# property names. The order of the Add calls is
            // the order of the helper's array, and editing a string changes the name under which
            // that value is exposed.
            propertyInfoList.Add(new CustomPropertyInfo<GpsaTnLControlSnapshot, bool>("DemodOn", m_demodOnGet, m_demodOnSet));

            propertyInfoList.Add(new CustomPropertyInfo<GpsaTnLControlSnapshot, double>("ListenTime", m_listenTimeGet, m_listenTimeSet));

            propertyInfoList.Add(new CustomPropertyInfo<GpsaTnLControlSnapshot, SaTuneAndListenDemodType>("DemodType", m_demodTypeGet, m_demodTypeSet));

            propertyInfoList.Add(new CustomPropertyInfo<GpsaTnLControlSnapshot, double>("TuneFrequency", m_tuneFreqGet, m_tuneFreqSet));

            propertyInfoList.Add(new CustomPropertyInfo<GpsaTnLControlSnapshot, double>("AudioVolume", m_audioVolumeGet, m_audioVolumeSet));

            propertyInfoList.Add(new CustomPropertyInfo<GpsaTnLControlSnapshot, VolumeState>("VolumeControlState", m_volumeControlStateGet, m_volumeControlStateSet));

            return new CustomPropertyHelper(propertyInfoList.ToArray());
        }

        /// <summary>
        /// MemberwiseClone copies each property value field by field. A reference-typed value would
        /// be shared between the original and the copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
