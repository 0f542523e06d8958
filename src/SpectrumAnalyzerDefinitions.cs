/*
 * Holds two kinds of saved control state: trigger settings and independent source settings. Each
 * class keeps its values in plain auto-properties and sets startup values in its constructor.
 * GetCustomPropertyHelper exposes each property by a string name, as a pair of getter and setter
 * delegates that read or write the instance passed to them. Clone copies the current values into a
 * new object of the same type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Agilent.Cdf.Api.UI;



namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    #region classes used for snapshots
    /// <summary>
    /// Defines the state of the trigger controls that can be saved in a snapshot
    /// </summary>
	[System.Reflection.Obfuscation(Exclude= true)]
    public class GpsaTriggerControlSnapshot : System.ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// Only four of the seven properties are set here. TriggerDelay and TriggerLevel_dBm start
        /// at 0.0, and TriggerSlope starts at the default value of its type. A fresh snapshot
        /// therefore describes free-run triggering, with auto trigger on and the delay off.
        /// </summary>
        public GpsaTriggerControlSnapshot()
        {
            // Freerun is the trigger type that a new snapshot reports until something assigns
            // another value.
            TriggerType = TriggerTypeEnum.Freerun;
            // The auto trigger time starts at 1.0. It is not tied to AutoTriggerOn, so it keeps
            // its value while auto trigger is switched off.
            AutoTriggerTime = 1.0;
            AutoTriggerOn = true;
            // Setting this to false repeats the bool default. TriggerDelay keeps its own value
            // whichever state this flag is in.
            TriggerDelayOn = false;
        }

        /// <summary>
        /// Gets or sets the trigger type
        /// </summary>
        public TriggerTypeEnum TriggerType { get; set; }

        /// <summary>
        /// Gets or sets the trigger slope
        /// </summary>
        public TriggerSlopeEnum TriggerSlope { get; set; }

        /// <summary>
        /// Gets or sets the state of the trigger delay
        /// </summary>
        public bool TriggerDelayOn { get; set; }

        /// <summary>
        /// Gets or sets the trigger delay
        /// </summary>
        public double TriggerDelay { get; set; }

        /// <summary>
        /// Gets or sets the trigger level in dBm
        /// </summary>
        public double TriggerLevel_dBm { get; set; }

        /// <summary>
        /// Gets or sets the state of the auto trigger
        /// </summary>
        public bool AutoTriggerOn { get; set; }

        /// <summary>
        /// Gets or sets the auto trigger time
        /// </summary>
        public double AutoTriggerTime { get; set; }

        /// <summary>
        /// Gets the custom properties
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // A new helper, list and array are built on every call, with one entry for each of the
            // seven properties. Each entry pairs a name string with a getter and a setter that act
            // on the snapshot passed to them. Every delegate ignores its index argument, so all of
            // these are single-valued properties. Each name string matches the property it
            // reaches, but nothing enforces that. A property added to the class is exposed by name
            // only if an entry is added to this list.
            return new CustomPropertyHelper(new List<ISnapshotPropertyInfo>()
            {
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, TriggerTypeEnum>("TriggerType",
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, TriggerTypeEnum>(
                        (snapshot, index) => { return snapshot.TriggerType; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, TriggerTypeEnum>(
                        (snapshot, value, index) => { snapshot.TriggerType = value; })
                ),
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, TriggerSlopeEnum>("TriggerSlope", 
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, TriggerSlopeEnum>(
                        (snapshot, index) => { return snapshot.TriggerSlope; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, TriggerSlopeEnum>(
                        (snapshot, value, index) => { snapshot.TriggerSlope = value; })
                ),
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, bool>("TriggerDelayOn", 
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, bool>(
                        (snapshot, index) => { return snapshot.TriggerDelayOn; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, bool>(
                        (snapshot, value, index) => { snapshot.TriggerDelayOn = value; })
                ),
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, double>("TriggerDelay", 
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, double>(
                        (snapshot, index) => { return snapshot.TriggerDelay; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, double>(
                        (snapshot, value, index) => { snapshot.TriggerDelay = value; })
                ),
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, double>("TriggerLevel_dBm", 
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, double>(
                        (snapshot, index) => { return snapshot.TriggerLevel_dBm; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, double>(
                        (snapshot, value, index) => { snapshot.TriggerLevel_dBm = value; })
                ),
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, bool>("AutoTriggerOn", 
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, bool>(
                        (snapshot, index) => { return snapshot.AutoTriggerOn; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, bool>(
                        (snapshot, value, index) => { snapshot.AutoTriggerOn = value; })
                ),
                new CustomPropertyInfo<GpsaTriggerControlSnapshot, double>("AutoTriggerTime", 
                    new PropertyGetMethod<GpsaTriggerControlSnapshot, double>(
                        (snapshot, index) => { return snapshot.AutoTriggerTime; }),
                    new PropertySetMethod<GpsaTriggerControlSnapshot, double>(
                        (snapshot, value, index) => { snapshot.AutoTriggerTime = value; })
                )
            }.ToArray());
        }

        /// <summary>
        /// Clones this instance
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy of every field behind the properties. For the
            // bool and double values the copy is independent of the original, so changing the
            // clone leaves the saved snapshot unchanged. The result is typed as object, so callers
            // must cast it back to GpsaTriggerControlSnapshot.
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Defines the snapshot containing the state of the common source controls
    /// </summary>
	[System.Reflection.Obfuscation(Exclude= true)]
    public class GpsaSourceControlSnapshot : System.ICloneable, ICustomPropertyProvider
    {
        /// <summary>
        /// All five properties are set here, so a new snapshot has an explicit value for every
        /// field. It describes a source that is disabled and in CW mode, with a preset frequency
        /// and attenuation and normalize off.
        /// </summary>
        public GpsaSourceControlSnapshot()
        {
            IndepSourceEnable = false;
            // IndepCW is the starting mode. It pairs with IndepSourceCwFrequency, which is set on
            // the next line.
            IndepSourceMode = IndependentSourceMode.IndepCW;
            // 3e9 is 3,000,000,000 in the unit IndepSourceCwFrequency uses. The value is stored
            // even though IndepSourceEnable starts false.
            IndepSourceCwFrequency = 3e9;
            // The attenuation starts at 10.0 rather than the double default of 0.0.
            IndepSourceAttenuation = 10.0;
            // Assigning false matches the bool default. It keeps the full starting state visible
            // in one place.
            IndepSourceNormalizeOn = false;
        }

        /// <summary>
        /// Gets or sets the indep source state
        /// </summary>
        public bool IndepSourceEnable { get; set; }

        /// <summary>
        /// Gets or sets the indep source mode
        /// </summary>
        public IndependentSourceMode IndepSourceMode { get; set; }

        /// <summary>
        /// Gets or sets the indep source CW frequency
        /// </summary>
        public double IndepSourceCwFrequency { get; set; }

        /// <summary>
        /// Gets or sets the indep source attenuation
        /// </summary>
        public double IndepSourceAttenuation { get; set; }

        /// <summary>
        /// Gets or sets the indep source normalize state setting
        /// </summary>
        public bool IndepSourceNormalizeOn { get; set; }

        /// <summary>
        /// Gets the custom properties defined for this snapshot
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            // This works the same way as the trigger snapshot's helper, with five named entries,
            // one per property. Each getter and setter takes the snapshot instance as an argument
            // rather than capturing this. That lets one helper read or write any
            // GpsaSourceControlSnapshot it is given. The index argument is never used.
            return new CustomPropertyHelper(new List<ISnapshotPropertyInfo>()
            {
                new CustomPropertyInfo<GpsaSourceControlSnapshot, bool>("IndepSourceEnable", 
                    new PropertyGetMethod<GpsaSourceControlSnapshot, bool>(
                        (snapshot, index) => { return snapshot.IndepSourceEnable; }),
                    new PropertySetMethod<GpsaSourceControlSnapshot, bool>(
                        (snapshot, value, index) => { snapshot.IndepSourceEnable = value; })
                ),
                new CustomPropertyInfo<GpsaSourceControlSnapshot, IndependentSourceMode>("IndepSourceMode", 
                    new PropertyGetMethod<GpsaSourceControlSnapshot, IndependentSourceMode>(
                        (snapshot, index) => { return snapshot.IndepSourceMode; }),
                    new PropertySetMethod<GpsaSourceControlSnapshot, IndependentSourceMode>(
                        (snapshot, value, index) => { snapshot.IndepSourceMode = value; })
                ),
                new CustomPropertyInfo<GpsaSourceControlSnapshot, double>("IndepSourceCwFrequency", 
                    new PropertyGetMethod<GpsaSourceControlSnapshot, double>(
                        (snapshot, index) => { return snapshot.IndepSourceCwFrequency; }),
                    new PropertySetMethod<GpsaSourceControlSnapshot, double>(
                        (snapshot, value, index) => { snapshot.IndepSourceCwFrequency = value; })
                ),
                new CustomPropertyInfo<GpsaSourceControlSnapshot, double>("IndepSourceAttenuation", 
                    new PropertyGetMethod<GpsaSourceControlSnapshot, double>(
                        (snapshot, index) => { return snapshot.IndepSourceAttenuation; }),
                    new PropertySetMethod<GpsaSourceControlSnapshot, double>(
                        (snapshot, value, index) => { snapshot.IndepSourceAttenuation = value; })
                ),
                new CustomPropertyInfo<GpsaSourceControlSnapshot, bool>("IndepSourceNormalizeOn", 
                    new PropertyGetMethod<GpsaSourceControlSnapshot, bool>(
                        (snapshot, index) => { return snapshot.IndepSourceNormalizeOn; }),
                    new PropertySetMethod<GpsaSourceControlSnapshot, bool>(
                        (snapshot, value, index) => { snapshot.IndepSourceNormalizeOn = value; })
                )
            }.ToArray());
        }

        /// <summary>
        /// Clones this instance
        /// </summary>
        public object Clone()
        {
            // This is a shallow memberwise copy. Every property here is a bool, a double or an
            // IndependentSourceMode value, and each of those is copied straight into the new
            // object. The caller casts the returned object to GpsaSourceControlSnapshot.
            return this.MemberwiseClone();
        }
    }
    #endregion
}
