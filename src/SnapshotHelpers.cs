/*
 * Two snapshot classes hold the settings for recording and playback and for sweep flow control as
 * plain auto-properties with no checks. Each class exposes its properties by name through
 * GetCustomPropertyHelper, which pairs each name with a static getter and setter delegate that
 * reads or writes the snapshot instance it is given. The delegates live in static fields, so one
 * set serves every instance, and the helper is rebuilt on each call. Clone uses MemberwiseClone,
 * so the edit-and-assign-back pattern shown below can work on a copy without touching the original
 * until it is assigned back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
#pragma warning disable CS0169, CS1591 // Ignore warnings about unused private fields

    /*
     * These classes manage snapshot properties for the Record/Playback and measurement flow control.
     * 
     * For example, the following will set the RecordTimeLimitSec property, which holds a double:
     * 
     *      RecordPlaybackControlSnapshot snapshot = this.Snapshot;
     *      snapshot.RecordTimeLimitSec = 100;
     *      this.Snapshot = snapshot;
     * 
     */

    [System.Reflection.Obfuscation(Exclude = true)]
    public class RecordPlaybackControlSnapshot : ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// The properties store whatever they are given: a negative limit, a zero segment length or
        /// a NaN interval is kept as is, because nothing in this class checks ranges.
        /// </summary>
        public bool EnableSession { get; set; }
        public FileSystemStorageDevice SessionStorageDevice { get; set; }
        public string SessionName { get; set; }
        /// <summary>
        /// TraceRecordLimit starts at 1000 from the constructor, unlike the other counts, which
        /// would otherwise read 0.
        /// </summary>
        public int TraceRecordLimit { get; set; }
        public SaRpActionState State { get; set; }
        public SaRpRecordingSource WhichTraceToRecord { get; set; }
        /// <summary>
        /// Each numeric setting here has a separate On switch. Setting the number does not turn its
        /// switch on, and turning the switch off does not clear the number, so both must be set to
        /// change behaviour.
        /// </summary>
        public double RecordTimeIntervalSec { get; set; }
        public bool RecordTimeIntervalOn { get; set; }
        /// <summary>
        /// The playback interval is independent of the record interval. Both start at 0.0 and
        /// nothing copies one into the other.
        /// </summary>
        public double PlaybackTimeIntervalSec { get; set; }
        public bool PlaybackTimeIntervalOn { get; set; }
        public double RecordTimeLimitSec { get; set; }
        public bool RecordTimeLimitOn { get; set; }
        /// <summary>
        /// RecordSegmentLength pairs with SegmentRecordingOn in the same way as the time settings
        /// pair with their switches. Its starting value of 1 comes from the constructor.
        /// </summary>
        public int RecordSegmentLength { get; set; }
        public bool SegmentRecordingOn { get; set; }
        public bool EnableFreqMaskTrigger { get; set; }

        #region constructors
        /// <summary>
        /// Defaults that are not left at their type's zero are set here: State starts Off, segment
        /// length is 1, the trace record limit is 1000, and the record time limit is 1.0 seconds.
        /// Every other property keeps its default, so the intervals are 0.0, all switches are
        /// false, SessionName is null and SessionStorageDevice is the enum's zero value.
        /// </summary>
        public RecordPlaybackControlSnapshot()
        {
            // State is set explicitly because an unassigned enum property holds the enum's zero
            // value, and the shown code does not establish that this is Off.
            State = SaRpActionState.Off;            
            RecordSegmentLength = 1;
            TraceRecordLimit = 1000;
            // The record time limit starts at 1.0 seconds, but RecordTimeLimitOn stays false, so
            // the limit is set without being switched on.
            RecordTimeLimitSec = 1.0;

        }
        #endregion

        #region Custom Properties

        /// <summary>
        /// Each property has a pair of static delegates. They take the snapshot to act on as an
        /// argument, so they hold no instance state, and the same pair works for every instance.
        /// The index array is ignored because none of these properties is indexed.
        /// </summary>
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, Boolean> getEnableSession = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.EnableSession; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, Boolean> setEnableSession = (RecordPlaybackControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.EnableSession = value; };
        /// <summary>
        /// The storage device value passes through unchanged in both directions, with no
        /// conversion.
        /// </summary>
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, FileSystemStorageDevice> getSessionStorageDevice = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.SessionStorageDevice; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, FileSystemStorageDevice> setSessionStorageDevice = (RecordPlaybackControlSnapshot snapshot, FileSystemStorageDevice value, object[] index) => { snapshot.SessionStorageDevice = value; };
        /// <summary>
        /// The getter returns null for SessionName until something assigns it, since the
        /// constructor leaves the string unset.
        /// </summary>
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, String> getSessionName = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.SessionName; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, String> setSessionName = (RecordPlaybackControlSnapshot snapshot, String value, object[] index) => { snapshot.SessionName = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, int> getTraceRecordLimit = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.TraceRecordLimit; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, int> setTraceRecordLimit = (RecordPlaybackControlSnapshot snapshot, int value, object[] index) => { snapshot.TraceRecordLimit = value; };
        /// <summary>
        /// The setter writes whatever enum value it receives, including values outside the declared
        /// members, because the delegate does no check.
        /// </summary>
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, SaRpActionState> getState = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.State; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, SaRpActionState> setState = (RecordPlaybackControlSnapshot snapshot, SaRpActionState value, object[] index) => { snapshot.State = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, SaRpRecordingSource> getWhichTraceToRecord = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.WhichTraceToRecord; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, SaRpRecordingSource> setWhichTraceToRecord = (RecordPlaybackControlSnapshot snapshot, SaRpRecordingSource value, object[] index) => { snapshot.WhichTraceToRecord = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, double> getRecordTimeIntervalSec = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.RecordTimeIntervalSec; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, double> setRecordTimeIntervalSec = (RecordPlaybackControlSnapshot snapshot, double value, object[] index) => { snapshot.RecordTimeIntervalSec = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, Boolean> getRecordTimeIntervalOn = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.RecordTimeIntervalOn; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, Boolean> setRecordTimeIntervalOn = (RecordPlaybackControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.RecordTimeIntervalOn = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, double> getPlaybackTimeIntervalSec = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.PlaybackTimeIntervalSec; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, double> setPlaybackTimeIntervalSec = (RecordPlaybackControlSnapshot snapshot, double value, object[] index) => { snapshot.PlaybackTimeIntervalSec = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, Boolean> getPlaybackTimeIntervalOn = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.PlaybackTimeIntervalOn; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, Boolean> setPlaybackTimeIntervalOn = (RecordPlaybackControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.PlaybackTimeIntervalOn = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, double> getRecordTimeLimitSec = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.RecordTimeLimitSec; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, double> setRecordTimeLimitSec = (RecordPlaybackControlSnapshot snapshot, double value, object[] index) => { snapshot.RecordTimeLimitSec = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, Boolean> getRecordTimeLimitOn = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.RecordTimeLimitOn; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, Boolean> setRecordTimeLimitOn = (RecordPlaybackControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.RecordTimeLimitOn = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, int> getRecordSegmentLength = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.RecordSegmentLength; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, int> setRecordSegmentLength = (RecordPlaybackControlSnapshot snapshot, int value, object[] index) => { snapshot.RecordSegmentLength = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, Boolean> getSegmentRecordingOn = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.SegmentRecordingOn; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, Boolean> setSegmentRecordingOn = (RecordPlaybackControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.SegmentRecordingOn = value; };
        private static PropertyGetMethod<RecordPlaybackControlSnapshot, Boolean> getEnableFreqMaskTrigger = (RecordPlaybackControlSnapshot snapshot, object[] index) => { return snapshot.EnableFreqMaskTrigger; };
        private static PropertySetMethod<RecordPlaybackControlSnapshot, Boolean> setEnableFreqMaskTrigger = (RecordPlaybackControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.EnableFreqMaskTrigger = value; };

        /// <summary>
        /// A fresh list and helper are built on every call, so callers get a new helper each time.
        /// It has 15 entries, one per public property, in the same order as the property
        /// declarations.
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // The list is typed to ISnapshotPropertyInfo so that entries with different value
            // types, such as Boolean, int, double, string and the enums, can sit in one
            // collection.
            List<ISnapshotPropertyInfo> properties = new List<ISnapshotPropertyInfo>();
            // The name string matches the C# property the delegates read and write. The second
            // type argument must match the property's type, so that the delegate field types line
            // up at compile time.
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, Boolean>("EnableSession", getEnableSession, setEnableSession));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, FileSystemStorageDevice>("SessionStorageDevice", getSessionStorageDevice, setSessionStorageDevice));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, String>("SessionName", getSessionName, setSessionName));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, int>("TraceRecordLimit", getTraceRecordLimit, setTraceRecordLimit));
            // The State entry exposes the same field the constructor sets to Off. Reading it from
            // a new snapshot through this helper gives Off.
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, SaRpActionState>("State", getState, setState));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, SaRpRecordingSource>("WhichTraceToRecord", getWhichTraceToRecord, setWhichTraceToRecord));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, double>("RecordTimeIntervalSec", getRecordTimeIntervalSec, setRecordTimeIntervalSec));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, Boolean>("RecordTimeIntervalOn", getRecordTimeIntervalOn, setRecordTimeIntervalOn));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, double>("PlaybackTimeIntervalSec", getPlaybackTimeIntervalSec, setPlaybackTimeIntervalSec));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, Boolean>("PlaybackTimeIntervalOn", getPlaybackTimeIntervalOn, setPlaybackTimeIntervalOn));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, double>("RecordTimeLimitSec", getRecordTimeLimitSec, setRecordTimeLimitSec));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, Boolean>("RecordTimeLimitOn", getRecordTimeLimitOn, setRecordTimeLimitOn));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, int>("RecordSegmentLength", getRecordSegmentLength, setRecordSegmentLength));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, Boolean>("SegmentRecordingOn", getSegmentRecordingOn, setSegmentRecordingOn));
            properties.Add(new CustomPropertyInfo<RecordPlaybackControlSnapshot, Boolean>("EnableFreqMaskTrigger", getEnableFreqMaskTrigger, setEnableFreqMaskTrigger));
            
            // ToArray copies the list into a new array for the helper. Adding to the list after
            // this line would not change what the helper holds.
            return new CustomPropertyHelper(properties.ToArray());
        }
        #endregion

        #region clone Snapshot
        /// <summary>
        /// Creates a member clone of this object.  This will make a 'shallow' copy because
        /// it does not clone any reference objects; those will be shared between this object 
        /// and the clone's object space.  No part of this method should have to change when 
        /// adding fields to this class.
        /// </summary>
        /// <returns>An object that is a member clone of this object.</returns>
        public object Clone()
        {
            // All fields are value types or strings, so this copy is independent of the original.
            return this.MemberwiseClone();
        }
        #endregion
    }

    /// <summary>
    /// The flow-control snapshot carries two independent flags. Both start false, so a new instance
    /// describes a sweep that is neither continuous nor paused.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GpsaFlowControlSnapshot : ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// ContinuousSweep and MeasurementPaused are not tied to each other in this class. Both may
        /// be true at once, and nothing here resolves that combination.
        /// </summary>
        public Boolean ContinuousSweep { get; set; }
        public Boolean MeasurementPaused { get; set; }
        
        #region constructors
        /// <summary>
        /// The empty constructor leaves both flags at false. Any other starting state must be set
        /// by the caller after construction.
        /// </summary>
        public GpsaFlowControlSnapshot()
        {
        }
        #endregion

        #region Custom Properties

        /// <summary>
        /// These delegates follow the same pattern as the record/playback ones: they are static,
        /// shared by all instances, act on the snapshot passed in, and ignore the index argument.
        /// </summary>
        private static PropertyGetMethod<GpsaFlowControlSnapshot, Boolean> getContinuousSweep = (GpsaFlowControlSnapshot snapshot, object[] index) => { return snapshot.ContinuousSweep; };
        private static PropertySetMethod<GpsaFlowControlSnapshot, Boolean> setContinuousSweep = (GpsaFlowControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.ContinuousSweep = value; };
        private static PropertyGetMethod<GpsaFlowControlSnapshot, Boolean> getMeasurementPaused = (GpsaFlowControlSnapshot snapshot, object[] index) => { return snapshot.MeasurementPaused; };
        private static PropertySetMethod<GpsaFlowControlSnapshot, Boolean> setMeasurementPaused = (GpsaFlowControlSnapshot snapshot, Boolean value, object[] index) => { snapshot.MeasurementPaused = value; };

        /// <summary>
        /// This method builds a helper with exactly two entries, ContinuousSweep then
        /// MeasurementPaused, and allocates a new list, array and helper on each call.
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            List<ISnapshotPropertyInfo> properties = new List<ISnapshotPropertyInfo>();
            // The string must stay the same as the property name if the two are to keep matching.
            // The shown code does not check this anywhere.
            properties.Add(new CustomPropertyInfo<GpsaFlowControlSnapshot, Boolean>("ContinuousSweep", getContinuousSweep, setContinuousSweep));
            properties.Add(new CustomPropertyInfo<GpsaFlowControlSnapshot, Boolean>("MeasurementPaused", getMeasurementPaused, setMeasurementPaused));

            // The helper receives a new array copied from the two-entry list.
            return new CustomPropertyHelper(properties.ToArray());
        }
        #endregion

        #region clone Snapshot
        /// <summary>
        /// Creates a member clone of this object.  This will make a 'shallow' copy because
        /// it does not clone any reference objects; those will be shared between this object 
        /// and the clone's object space.  No part of this method should have to change when 
        /// adding fields to this class.
        /// </summary>
        /// <returns>An object that is a member clone of this object.</returns>
        public object Clone()
        {
            // Both members are bool values, so the memberwise copy shares nothing with the
            // original. Changing a flag on the clone leaves the source snapshot unchanged.
            return this.MemberwiseClone();
        }
        #endregion
    }

    #pragma warning restore CS0169, CS1591
}
