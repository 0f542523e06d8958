using System;
using System.IO;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{

/// <summary>
/// A data structure to record a SigState when recording SA records.
/// NOTE: This must be kept in synch with IGpsaSpec.Snapshot.
///       Moreover, it must be kept in synch with SigStateDisplay, which
///       must have code to show changes to variables contained in this object.
///       It is also important to keep this in synch with SARPStateDataSerializer,
///       which is the serializer/deserializer for this data in a record file.
///       The CodeVintage variable in SARPStateData captures the "version" of
///       this data structure, and it is then up to a SARPStateDataSerializer
///       object to remember the CodeVintage values so that it knows how to
///       write and read the most recent version and how it may have to
///       work on older versions to still provide backwards compatibility.
/// </summary>
/*
|-------------------------------------------|12/2014: version 1
                                            |
                                            |3/2015: version 2
                                            |  Moved ExternGain_dB from Derived->Snapshot
                                            |
                                            |7/2015: version 3
                                            | Moved snapshot member "PlaybackSourceWasOn"
                                            | and "PlaybackCorrectionsWereOn" from IGpsaSpec.Snapshot,
                                            | which was causing problems, to a new place, IGpsaSpec.Derived.
                                            | Now this MiscStateFlags, which has these two pieces of information,
                                            | is captured in SARPChangeableSigState.
 */
public class SARPChangeableSigState
{
/// <summary>
/// FreqCenter and FreqSpan are passed to the spec as they are by DriveIntoGpsaSpec, so the -1
/// marker reaches the spec unless the caller filters it first.
/// </summary>
public double   FreqCenter;             // value -1 = "not to be set"
public double   FreqSpan;               // value -1 = "not to be set"

/// <summary>
/// ResBw can be negative, in which case its absolute value is the inverse of isResBwAuto,
/// a 0 value means "not to be set."
/// </summary>
public float    ResBw;

/// <summary>
/// VidBw can be negative, in which case its absolute value is the inverse of isVidBwAuto,
/// a 0 value means "not to be set."
/// </summary>
public float    VidBw;

/// <summary>
/// Must stay nonzero by default, because 0 is used elsewhere as the "not to be set" marker.
/// </summary>
public float    ZspanSweepTime;         // Zspan sweep time

/// <summary>
/// SwpAcquisition can be negative, in which case its absolute value is the
/// inverse of isSwpAcquisitionAuto,  a 0 value means "not to be set."
/// </summary>
public int      SwpAcquisition;

public bool     PreampOn;
public int      RfAtten;                // value 0 = "not to be set"

/// <summary>
/// SweepType can be negative, in which case its absolute value is the inverse of isSweepType_Auto,
/// a 0 value means "not to be set."
/// </summary>
public int      SweepType;
/// <summary>
/// Detector can be negative, in which case its absolute value is the inverse of isDetection_Auto,
/// a 0 value means "not to be set."
/// </summary>
public int      Detector;

/// <summary>
/// AverageType can be negative, in which case its absolute value is the inverse of isAverageAuto,
/// a 0 value means "not to be set."
/// </summary>
public int      AverageType;

// Trigger-related state variables
public int      TriggerType;
public int      TriggerSlope;
public float    TriggerDelay;
public float    TriggerLevel_dBm;
public float    AutoTriggerTime;

/// <summary>
/// Files older than version 2 carry no meaningful value here; RecordIn forces it to 0 for them.
/// </summary>
public float    ExternGain_dB;         // Changed from Derived->Snapshot to here version 2;

/// <summary>
/// A group of scalar variables that are not important enough to break out individually,
/// but which have some importance nevertheless. They are compactified.
/// </summary>
public int MiscStateFlags;          // Changed from InitLabeledBoolsInt32 as VirtualSigState needs the change; version 2
/// <summary>
/// The defaults here are what a record read from an older file keeps for any field that file does
/// not define, so changing them changes playback of old files.
/// </summary>
public SARPChangeableSigState()
    {
    // These entries always appear in any SA plot files. However, they may not be set in any given Plot file,
    // so their initial values are important, representing a "don't change it" status.
    FreqCenter =    -1;
    FreqSpan =      -1;
    ResBw =         0;
    VidBw =         0;
    ZspanSweepTime =1e-3f;  // don't make this 0, since 0 is what "not to be set" is

    // These entries may or may not show up in a given Plot file. However, in all cases they are always used,
    // and they have safe end-case initial values.
    SwpAcquisition =    1;  // interpreted as "no trace accumulates"; also note sense of value (not neg or 0"
    PreampOn =          false;
    RfAtten =           0;          // 0 is "not to be set"
    SweepType =         1;          // interpreted as "Measurement mode is normal"; sense of value is positive = not auto
    Detector =          1;          // interpreted as "Measurement mode is +Peak"
    AverageType =       1;          // interpreted as "Measurement mode is linear"
    // Trigger Control State
    TriggerType =       0;          // 0 is "Internal"
    TriggerSlope =      0;          // 0 is "rising edge trigger"
    TriggerDelay =      0;
    TriggerLevel_dBm =  0;
    AutoTriggerTime =   1.0f;
    ExternGain_dB =     0;

    // A group of scalar variables that are not important enough to break out individually,
    // but which have some importance nevertheless. They are compactified.
    // Bit 0 is if indepSourceEnable is true
    // Bit 1 is if AmplitudeCorrectionsOn is true
    MiscStateFlags = 0;
    } // end constructor()

/// <summary>
/// Compares all members explicitly; true if any of them differ.
/// </summary>
public bool AnyDiff(SARPChangeableSigState compare)
    {
    // Every field is checked, with no early exit. A field added to this class must also be added
    // here, or changes to it are never detected.
    bool theCompare = false;
    if (this.FreqCenter        != compare.FreqCenter)       theCompare = true;
    if (this.FreqSpan          != compare.FreqSpan  )       theCompare = true;
    if (this.ResBw             != compare.ResBw)            theCompare = true;
    if (this.VidBw             != compare.VidBw )           theCompare = true;
    if (this.ZspanSweepTime    != compare.ZspanSweepTime  ) theCompare = true;
    if (this.SwpAcquisition    != compare.SwpAcquisition  ) theCompare = true;
    if (this.PreampOn          != compare.PreampOn        ) theCompare = true;
    if (this.RfAtten           != compare.RfAtten         ) theCompare = true;
    if (this.SweepType         != compare.SweepType       ) theCompare = true;
    if (this.Detector          != compare.Detector        ) theCompare = true;
    if (this.AverageType       != compare.AverageType     ) theCompare = true;
    if (this.TriggerType       != compare.TriggerType     ) theCompare = true;
    if (this.TriggerSlope      != compare.TriggerSlope    ) theCompare = true;
    if (this.TriggerDelay      != compare.TriggerDelay    ) theCompare = true;
    if (this.TriggerLevel_dBm  != compare.TriggerLevel_dBm) theCompare = true;
    if (this.AutoTriggerTime   != compare.AutoTriggerTime )theCompare = true;
    if (this.ExternGain_dB     != compare.ExternGain_dB  ) theCompare = true;
    if (this.MiscStateFlags    != compare.MiscStateFlags)  theCompare = true;
    return theCompare;
    } // end function AnyDiff

/// <summary>
/// Copies the other object's data into this object.
/// </summary>
public void CopyIn(SARPChangeableSigState instate)
    {
    // Must list the same fields as AnyDiff and SARPStateDataSerializer.Copy. A field left out here
    // keeps its old value in a reused object.
    this.FreqCenter =           instate.FreqCenter;
    this.FreqSpan =             instate.FreqSpan;
    this.ResBw =                instate.ResBw;
    this.VidBw =                instate.VidBw;
    this.ZspanSweepTime =       instate.ZspanSweepTime;
    this.SwpAcquisition =       instate.SwpAcquisition;
    this.PreampOn =             instate.PreampOn;
    this.RfAtten =              instate.RfAtten;
    this.SweepType =            instate.SweepType;
    this.Detector =             instate.Detector;
    this.AverageType =          instate.AverageType;
    this.TriggerType =          instate.TriggerType;
    this.TriggerSlope =         instate.TriggerSlope;
    this.TriggerDelay =         instate.TriggerDelay;
    this.TriggerLevel_dBm =     instate.TriggerLevel_dBm;
    this.AutoTriggerTime =      instate.AutoTriggerTime;
    this.ExternGain_dB =        instate.ExternGain_dB;
    this.MiscStateFlags =       instate.MiscStateFlags;
    return;
    }// end function CopyIn

/// <summary>
/// Applies this recorded state to the given spec.
/// </summary>
/// <param name="spec"></param>
public void DriveIntoGpsaSpec(GpsaSpec spec)
    {
    spec.Snapshot.CenterFrequency          = FreqCenter;
    spec.Snapshot.SpanFrequency            = FreqSpan;

    // Sign rule: negative means manual, and the magnitude is the value. Zero or positive means
    // auto. For example, -3e6 gives 3 MHz with auto off, and 3e6 gives 3 MHz with auto on. A 0
    // lands in the auto branch with a bandwidth of 0.
    if (ResBw < 0)  // actually, 0 would also be "ok", but the sense of 0 "not to be set" would be defeated, so it's prohibited here.
        {
        spec.Snapshot.ResolutionBandwidth           = -ResBw;
        spec.Snapshot.ResolutionBandwidthAuto       = false;
        }
    else
        {
        spec.Snapshot.ResolutionBandwidth           =  ResBw;
        spec.Snapshot.ResolutionBandwidthAuto       = true;
        }
    if (VidBw < 0)  // actually, 0 would also be "ok" since video bandwidth is never divided by 0, but the sense of 0 "not to be set" would be defeated, so it's prohibited here.
        {
        spec.Snapshot.VideoBandwidth                = -VidBw;
        spec.Snapshot.VideoBandwidthAuto            = false;
        }
    else
        {
        spec.Snapshot.VideoBandwidth                = VidBw;
        spec.Snapshot.VideoBandwidthAuto            = true;
        }

    // Widened from float, so the spec gets the float-rounded value, not the original double.
    spec.Snapshot.ZspanSweepTime  = (double)ZspanSweepTime;

    if (this.SwpAcquisition < 0)  // actually, 0 would also be "ok", but the sense of 0 "not to be set" would be defeated, so it's prohibited here.
        {
        // The same sign rule is applied to the dwell count. Negative means AutoDwell is off.
        spec.Snapshot.MinimumDwellPerBin            = -this.SwpAcquisition;
        spec.Snapshot.AutoDwell                     = false;
        }
    else
        {
        spec.Snapshot.MinimumDwellPerBin            = this.SwpAcquisition;
        spec.Snapshot.AutoDwell                     = true;
        }

    spec.Snapshot.PreampOnState                     = this.PreampOn;

    if (this.RfAtten < 0)  // actually, 0 would also be "ok", but the sense of 0 "not to be set" would be defeated, so it's prohibited here.
        {
        // Attenuation is held as an int, so any fractional dB from the spec was truncated when it
        // was captured.
        spec.Snapshot.RfAttenuation                 = (double)(-this.RfAtten);
        spec.Snapshot.RfAttenuationAuto             = false;
        }
    else
        {
        spec.Snapshot.RfAttenuation                 = (double)(this.RfAtten);
        spec.Snapshot.RfAttenuationAuto             = true;
        }

    // Here the sign chooses what goes into Snapshot. Negative stores the explicit type, for
    // example -2 stores type 2. Positive stores Auto in Snapshot, and Derived alone gets the
    // value. Derived always gets the magnitude.
    if (this.SweepType < 0)  // NOTE: 0 would have no effect, so it's prohibited here.
        {
        spec.Snapshot.SaSweepType                   = (SASweepType)(-this.SweepType);
        spec.Derived.SweepType                      = (SASweepType)(-this.SweepType);
        }
    else
        {
        spec.Snapshot.SaSweepType                   = SASweepType.Auto;
        spec.Derived.SweepType                      = (SASweepType)(this.SweepType);
        }

    if (this.Detector < 0)  // NOTE: 0 would have no effect, so it's prohibited here.
        {
        spec.Snapshot.DetectorMode                  = (DetectionMode)(-this.Detector);
        spec.Derived.Detector                       = (DetectionMode)(-this.Detector);
        }
    else
        {
        spec.Snapshot.DetectorMode                  = DetectionMode.Auto;
        spec.Derived.Detector                       = (DetectionMode)(this.Detector);
        }

    if (this.AverageType < 0)  // NOTE: 0 would have no effect, so it's prohibited here.
        {
        spec.Snapshot.AverageType                   = (AverageTypeEnum)(-this.AverageType);
        spec.Derived.AverageType                    = (AverageTypeEnum)(-this.AverageType);
        }
    else
        {
        spec.Snapshot.AverageType                   = AverageTypeEnum.Auto;
        spec.Derived.AverageType                    = (AverageTypeEnum)(this.AverageType);
        }

    // Trigger Control State
    spec.Snapshot.TriggerControl.TriggerType        = (TriggerTypeEnum)(this.TriggerType);
    spec.Snapshot.TriggerControl.TriggerSlope       = (TriggerSlopeEnum)(this.TriggerSlope);
    // A delay of exactly 0 means the delay is off. SetPerGpsaSpec writes 0 whenever the delay is
    // off, so an enabled delay of 0 s reads back as off.
    spec.Snapshot.TriggerControl.TriggerDelayOn     = (this.TriggerDelay == 0) ? false : true;
    spec.Snapshot.TriggerControl.TriggerDelay       = (double)this.TriggerDelay;
    spec.Snapshot.TriggerControl.TriggerLevel_dBm   = (double)this.TriggerLevel_dBm;
    // Same scheme as the delay. AutoTriggerTime <= 0 means auto trigger is off. The constructor
    // default of 1.0 means on.
    spec.Snapshot.TriggerControl.AutoTriggerOn      = (this.AutoTriggerTime > 0) ? true : false;
    spec.Snapshot.TriggerControl.AutoTriggerTime    = (double)this.AutoTriggerTime;

    spec.Snapshot.ExternalGain_dB                   = (double)this.ExternGain_dB;

    // Bit 0 is the independent source and bit 1 is amplitude corrections. These match the bits set
    // in SetPerGpsaSpec. Records older than version 3 read as 0, so both come back false.
    spec.Derived.PlaybackSourceWasOn                = ((this.MiscStateFlags & 1) == 0) ? false : true;
    spec.Derived.PlaybackCorrectionsWereOn          = ((this.MiscStateFlags & 2) == 0) ? false : true;
    return;
    } // end function DriveIntoGpsaSpec

/// <summary>
/// Captures this state from the given spec.
/// </summary>
/// <param name="spec"></param>
public void SetPerGpsaSpec(GpsaSpec spec)
    {
    FreqCenter          = spec.Snapshot.CenterFrequency;
    FreqSpan            = spec.Snapshot.SpanFrequency;

    // The bandwidths are narrowed to float here, so a round trip through this class can lose
    // precision.
    ResBw               = (float)spec.Snapshot.ResolutionBandwidth;
    if (!spec.Snapshot.ResolutionBandwidthAuto) ResBw = -ResBw;

    VidBw               = (float)spec.Snapshot.VideoBandwidth;
    if (!spec.Snapshot.VideoBandwidthAuto) VidBw = -VidBw;

    ZspanSweepTime      = (float)spec.Snapshot.ZspanSweepTime;

    // Inverse of the sign rule in DriveIntoGpsaSpec. A manual value v is stored as -v. A manual
    // value of 0 stores 0, which reads back as auto.
    SwpAcquisition      = spec.Snapshot.MinimumDwellPerBin;
    if (!spec.Snapshot.AutoDwell) SwpAcquisition = -SwpAcquisition;

    PreampOn            = spec.Snapshot.PreampOnState;

    // Truncating cast. The serializer then stores this as one signed byte, so it must stay within
    // -128..127.
    RfAtten             = (int)spec.Snapshot.RfAttenuation;
    if (!spec.Snapshot.RfAttenuationAuto) RfAtten = -RfAtten;

    // The value comes from Derived, and the sign from whether Snapshot is Auto. Enum values must
    // be nonzero and fit in a signed byte for this to survive the file.
    SweepType           = (int)spec.Derived.SweepType;
    if (spec.Snapshot.SaSweepType != SASweepType.Auto) SweepType = -SweepType;

    Detector            = (int)spec.Derived.Detector;
    if (spec.Snapshot.DetectorMode != DetectionMode.Auto) Detector = -Detector;

    AverageType         = (int)spec.Derived.AverageType;
    if (spec.Snapshot.AverageType != AverageTypeEnum.Auto) AverageType = -AverageType;

    // Trigger Control State
    TriggerType         = (int)spec.Snapshot.TriggerControl.TriggerType;
    TriggerSlope        = (int)spec.Snapshot.TriggerControl.TriggerSlope;
    // Disabled delay or auto trigger is recorded as 0. That keeps them off on playback, because
    // DriveIntoGpsaSpec treats 0 as off.
    TriggerDelay        = (spec.Snapshot.TriggerControl.TriggerDelayOn) ? (float)spec.Snapshot.TriggerControl.TriggerDelay : 0;
    TriggerLevel_dBm    = (float)spec.Snapshot.TriggerControl.TriggerLevel_dBm;
    AutoTriggerTime     = (spec.Snapshot.TriggerControl.AutoTriggerOn) ? (float)spec.Snapshot.TriggerControl.AutoTriggerTime : 0;
    ExternGain_dB       = (float)spec.Snapshot.ExternalGain_dB;

    // Only bits 0 and 1 are used. The field is written as one signed byte, so higher bits would
    // not survive a file.
    int bitFlags        = 0;
    if (spec.Snapshot.SourceControl.IndepSourceEnable)          bitFlags += 1;
    if (spec.Snapshot.TraceControl.AmplitudeCorrectionsOn)      bitFlags += 2;

    MiscStateFlags      = bitFlags;
    return;
    } // end function SetPerGpsaSpec
} // end class SARPChangeableSigState



/// <summary>
/// holding cell for constants used in this container
///     There are no interface members!
/// </summary>
internal class SARPConstants
{
/// <summary>
/// Stored as the first byte of every state record. Raise it whenever the record layout or field
/// meaning changes, and add a matching fix-up for older values in SARPStateDataSerializer.RecordIn.
/// </summary>
public const int CURR_RECPLAY_CODE_VINTAGE = 3;
}   // end class SARPConstants


/// <summary>
/// The per-state description. If a state changes
/// a new one of these will be created and placed in
/// the outgoing record. A new one will also be created
/// if a recordIndex is required for a new trace but no whole-state
/// description is required. This is how recording is faster when
/// traces are decimated. When no new record is created, the
/// client just gets the old state, which is inaccurate, but the least
/// loss of accuracy possible under the traffic conditions.
/// </summary>
public class SARPStateData
{
public int CodeVintage;                             // public System.SByte
public int StateIdCount;                            // 2-byte store; only public as a place to write directly from LDA
public int NumTracePoints;                          // public System.UInt32
public int FirstTraceDataID;                        // 2-byte store in file store; , public as a place to write directly from LDA
public long TimeStamp;                              // public System.Int64
public SARPChangeableSigState SigState;             // public SigState object
/// <summary>
/// Shared by every SARPStateData in the process. CreateOrCopy stamps it into NumTracePoints, so
/// FixTracePoints must run before recording starts, or every state records 0 points.
/// </summary>
private static int sm_FixedNumPoints = 0;
public SARPStateData()
    {
    // -1 marks the IDs as not yet assigned. When written, StateIdCount and FirstTraceDataID become
    // Int16 -1, and NumTracePoints becomes UInt32 0xFFFFFFFF, which reads back as Int32 -1.
    StateIdCount =         -1;
    NumTracePoints =       -1;
    FirstTraceDataID =     -1;
    TimeStamp = System.DateTime.Now.Ticks;
    SigState = new SARPChangeableSigState();
    CodeVintage = SARPConstants.CURR_RECPLAY_CODE_VINTAGE;
    } // end constructor()

//
// "moral" copy constructor
//
public static SARPStateData CreateOrCopy(int thisStateID, int firstTraceID, SARPChangeableSigState sigState, SARPStateData theSARP)
    {
    // Passing an existing object reuses it and overwrites every header field. Passing null
    // allocates a new one.
    if (theSARP == null)
        theSARP = new SARPStateData();

    theSARP.CodeVintage         = SARPConstants.CURR_RECPLAY_CODE_VINTAGE;
    theSARP.FirstTraceDataID    = firstTraceID;
    theSARP.NumTracePoints      = SARPStateData.sm_FixedNumPoints;
    theSARP.StateIdCount        = thisStateID;
    theSARP.TimeStamp           = System.DateTime.Now.Ticks;
    // Copies by value into the record's own SigState, so later edits to sigState do not reach the
    // recorded state.
    theSARP.SigState.CopyIn(sigState);

    return theSARP;
    } // end function CreateOrCopy
public static void FixTracePoints(int fixedNumPoints)
    {
    SARPStateData.sm_FixedNumPoints = fixedNumPoints;
    } // end function FixTracePoints
} // end class SARPStateData






/*
|-------------------------------------------|12/2014: version 1
                                            |
                                            |3/2015: version 2
                                            |  Moved ExternGain_dB from Derived->Snapshot
                                            |
                                            |7/2015: version 3
                                            | Moved snapshot member "PlaybackSourceWasOn"
                                            | and "PlaybackCorrectionsWereOn" from IGpsaSpec.Snapshot,
                                            | which was causing problems, to a new place, IGpsaSpec.Derived.
                                            | Now this MiscStateFlags, which has these two pieces of information,
                                            | is captured in SARPChangeableSigState.
 */
/// <summary>
/// This is the serializer, whose job it is to interpret a BinaryReader or to fill out
/// a BinaryWriter to move serializations to and from binary record files. The key member of
/// this object that is NOT available as an interface member is the knowledge of different
/// "CodeVintage"s.
/// </summary>
public class SARPStateDataSerializer : Agilent.CYVOTOR.Explorer.Utility.IRecordPlaybackItemSerializer<SARPStateData>
{
#region IRecordPlaybackItemSerializer<SARPStateData> Members

public SARPStateDataSerializer()
    {
    } // end constructor

/// <summary>
/// Writes the state record field by field, including the vintage.
/// </summary>
/// <param name="binW"></param>
/// <param name="data"></param>
public void RecordOut(System.IO.BinaryWriter binW, SARPStateData data)
    {
    // The field order below is the file format. It must match RecordIn exactly and total the 104
    // bytes of ItemRecordSize.
    if (data == null)
        throw new System.Exception("RecordOut SARPStateData null");

    int pad0 = 0;
    bool pbf = false;
    double pbd = 0;
    float pbsf = 0;

    // Stored as one signed byte, so the vintage must stay within -128..127.
    binW.Write((System.SByte)data.CodeVintage            );   // True at this point in time
    binW.Write((System.SByte)pad0);
    // The IDs are narrowed to Int16 and wrap silently above 32767, so IDs must stay within that
    // range.
    binW.Write((System.Int16)data.StateIdCount           );   // I2
    binW.Write((System.Int16)data.FirstTraceDataID       );   // I2
    binW.Write((System.Int16)pad0);
    binW.Write((System.UInt32)data.NumTracePoints        );   // I4
    binW.Write((System.UInt32)pad0);
    binW.Write((System.Int64)data.TimeStamp              );    // I64

    binW.Write((System.Double)data.SigState.FreqCenter          );    // dbl
    binW.Write((System.Double)data.SigState.FreqSpan            );    // dbl
    // This slot is kept as a zero double only so that older files keep the same offsets. The real
    // sweep time is the float written below.
    binW.Write((System.Double)pbd                               );    // Zspan time, but it is now sigstate

    binW.Write((System.Single)data.SigState.ResBw               );    // flt
    binW.Write((System.Single)data.SigState.VidBw               );    // flt
    binW.Write((System.Single)data.SigState.ZspanSweepTime      );    // flt
    binW.Write((System.Single)data.SigState.TriggerDelay        );    // flt
    binW.Write((System.Single)data.SigState.TriggerLevel_dBm    );    // flt
    binW.Write((System.Single)data.SigState.AutoTriggerTime     );    // flt
    binW.Write((System.Single)data.SigState.ExternGain_dB     );    // Single
    // Four reserved bytes, followed by 8 more in the two Int32 writes. RecordIn skips them as a
    // Single and two Int32 values.
    binW.Write((System.Single)pbsf);    // reserved
    binW.Write((System.Int32)pad0);
    binW.Write((System.Int32)pad0);

    // The dwell count is narrowed to Int16, and its sign carries the auto flag.
    binW.Write((System.Int16)data.SigState.SwpAcquisition       );    // i16
    binW.Write((System.Int16)pad0);

    binW.Write((System.Boolean)data.SigState.PreampOn           );    // bool
    // This placeholder slot and the next one keep the byte layout fixed. RecordIn reads and
    // discards them.
    binW.Write((System.Boolean)pbf                              );    // ZDX Changeable State, variance_leveling_on, so still there in the output stream
    binW.Write((System.Boolean)pbf);

    // Each of these is one signed byte, so the values and their negatives must stay within
    // -128..127. The padding afterwards brings this group to 9 bytes.
    binW.Write((System.SByte)data.SigState.RfAtten              );    // i8
    binW.Write((System.SByte)data.SigState.SweepType            );    // i8
    binW.Write((System.SByte)data.SigState.Detector             );    // i8
    binW.Write((System.SByte)data.SigState.AverageType          );    // i8 first added version 2
    binW.Write((System.SByte)data.SigState.TriggerType          );    // i8
    binW.Write((System.SByte)data.SigState.TriggerSlope         );    // i8
    binW.Write((System.SByte)data.SigState.MiscStateFlags       );    // i8 version 3
    binW.Write((System.SByte)pad0);
    binW.Write((System.SByte)pad0);

    return;
    } // end function RecordOut

// record in
public bool RecordIn(System.IO.BinaryReader binR, ref SARPStateData data)
    {
    bool readOk =                                       true;
    try
        {
        if (data == null)
            data = new SARPStateData();
        // All fields are read in every vintage because the layout length never changed. Fields
        // that an older vintage did not define are corrected after the whole record is read.
        data.CodeVintage          = binR.ReadSByte()    ;  //s8
        binR.ReadSByte();   // padding

        data.StateIdCount         = binR.ReadInt16()    ;  //s16
        data.FirstTraceDataID     = binR.ReadInt16()    ;  //s16
        binR.ReadInt16();   // padding

        // Read as signed, so a value written as UInt32 0xFFFFFFFF comes back as -1.
        data.NumTracePoints       = binR.ReadInt32()    ;  //s32
        binR.ReadInt32();   // padding

        data.TimeStamp            = binR.ReadInt64()    ;  // s64

        data.SigState.FreqCenter         = binR.ReadDouble()    ;         // f64
        data.SigState.FreqSpan           = binR.ReadDouble()    ;         // f64
        binR.ReadDouble();                                                 // formerly zspan sweep time, now in SigState

        data.SigState.ResBw              = binR.ReadSingle();              // f32
        data.SigState.VidBw              = binR.ReadSingle();              // f32
        data.SigState.ZspanSweepTime     = binR.ReadSingle();              // f32
        data.SigState.TriggerDelay       = binR.ReadSingle();              // f32
        data.SigState.TriggerLevel_dBm   = binR.ReadSingle();              // f32
        data.SigState.AutoTriggerTime    = binR.ReadSingle();              // f32
        data.SigState.ExternGain_dB      = binR.ReadSingle();              // f32 V2
        binR.ReadSingle();                                             // padding
        binR.ReadInt32();                                       // padding
        binR.ReadInt32();                                       // padding

        data.SigState.SwpAcquisition     = binR.ReadInt16();               //i16
        binR.ReadInt16();                                                       //padding

        data.SigState.PreampOn           = binR.ReadBoolean();             // bool
        binR.ReadBoolean();                                         // changeable_state.variance_leveling_on (bool, but there is no matching member)
        binR.ReadBoolean();

        data.SigState.RfAtten        = binR.ReadSByte();   // i8
        data.SigState.SweepType      = binR.ReadSByte();   // i8
        data.SigState.Detector       = binR.ReadSByte();   // i8
        data.SigState.AverageType    = binR.ReadSByte();           // i8 added as of version 2
        data.SigState.TriggerType    = binR.ReadSByte();   // i8
        data.SigState.TriggerSlope   = binR.ReadSByte();   // i8
        data.SigState.MiscStateFlags   = binR.ReadSByte(); // i8 added as of version 3
        binR.ReadSByte();   // padding
        binR.ReadSByte();   // padding

        // Older records hold undefined bytes in these slots. Resetting them gives the defaults a
        // current writer would have meant.
        if (data.CodeVintage < 2)
            {
            data.SigState.ExternGain_dB      =  0.0f;
            }
        if (data.CodeVintage < 3)
            {
            data.SigState.MiscStateFlags        =  0;
            }
        }
    catch (System.Exception)
        {
        // Any read failure, including end of stream, returns false with data partly filled. The
        // stream position is then somewhere inside the record.
        readOk = false;
        };
    return readOk;
    } // end function RecordIn

// must be overloaded because dst can never be null, but it shouldn't ever be an error to have it point at nothing
public SARPStateData RecordIn(System.IO.BinaryReader binR)
    {
    // The bool result is discarded, so a failed read returns a partly filled object with no error.
    SARPStateData retval = new SARPStateData();
    this.RecordIn(binR, ref retval);
    return retval;
    }

// note: copy means: make a deep copy so data isn't shared! All data is copied by value.
public SARPStateData Copy(SARPStateData src, ref SARPStateData dst)
    {
    // src must not be null. The copy is by value field by field, so it must list the same fields
    // as SARPChangeableSigState.CopyIn.
    if (dst == null)
        dst = new SARPStateData();
    dst.CodeVintage = src.CodeVintage;
    dst.StateIdCount = src.StateIdCount;
    dst.FirstTraceDataID = src.FirstTraceDataID;
    dst.NumTracePoints = src.NumTracePoints;
    dst.TimeStamp = src.TimeStamp;
    dst.SigState.FreqCenter = src.SigState.FreqCenter;
    dst.SigState.FreqSpan = src.SigState.FreqSpan;
    dst.SigState.ResBw = src.SigState.ResBw;
    dst.SigState.VidBw = src.SigState.VidBw;
    dst.SigState.ZspanSweepTime = src.SigState.ZspanSweepTime;
    dst.SigState.SwpAcquisition = src.SigState.SwpAcquisition;
    dst.SigState.PreampOn = src.SigState.PreampOn;
    dst.SigState.RfAtten = src.SigState.RfAtten;
    dst.SigState.SweepType = src.SigState.SweepType;
    dst.SigState.Detector = src.SigState.Detector;
    dst.SigState.AverageType = src.SigState.AverageType;
    dst.SigState.TriggerType = src.SigState.TriggerType;
    dst.SigState.TriggerSlope = src.SigState.TriggerSlope;
    dst.SigState.TriggerDelay = src.SigState.TriggerDelay;
    dst.SigState.TriggerLevel_dBm = src.SigState.TriggerLevel_dBm;
    dst.SigState.AutoTriggerTime = src.SigState.AutoTriggerTime;
    dst.SigState.ExternGain_dB = src.SigState.ExternGain_dB;
    dst.SigState.MiscStateFlags = src.SigState.MiscStateFlags;
    return dst;
    }

/// <summary>
/// 2+6+8+8+24+32+8+4+3+9 = 104 bytes. This must equal the bytes written by RecordOut, or fixed-size
/// record indexing drifts.
/// </summary>
public int ItemRecordSize()
    {
    int byteCount = 0;
    byteCount +=  2         ;                   // s8 pad
    byteCount +=  2+2+2                     ;   // s16 s16 pad
    byteCount +=  4+4                       ;   // s32 pad
    byteCount +=  8                         ;   // s64
    byteCount +=  8+8+8                     ;   // f64 f64 pad
    byteCount +=  32                        ;   // flt flt flt flt flt flt ExtGain_dB pad
    byteCount +=  8                         ;   // padding
    byteCount +=  2+2                       ;   // i16 pad
    byteCount +=  3                         ;   // bools
    byteCount +=  9                         ;   // some i8 ints
    return byteCount;
    }
#endregion
}   // end class SARPStateDataSerializer
}   // end namespace
