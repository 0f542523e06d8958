using System;
using System.IO;		// for serialization

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
/// <summary>
/// One recorded trace: its ID, the ID of its state record, a time stamp, the sweep status flags and the trace values (TheTrace).
/// </summary>
	public class SARPTraceData
	{
#region "public data"
/// <summary>
/// TraceIdCount and CorrespondingStateID are stored as Int16 in the file and wrap above 32767.
/// </summary>
public int                  TraceIdCount;
public int                  CorrespondingStateID;
public long                 TimeStamp;
/// <summary>
/// This is a struct, so assignment copies it and instances never share it.
/// </summary>
public SARPTraceStatus      TraceStatus;
public float[]              TheTrace;
#endregion
public SARPTraceData(int  len)
	{
	TheTrace                 = new float[len];
	TimeStamp                = System.DateTime.Now.Ticks;
	TraceStatus.WasAdcOverRange  = false;
    TraceStatus.WasMeasUncal = false;
    TraceStatus.ResultSweepTime = 1.0;
	TraceIdCount             = -1;
    CorrespondingStateID     = -1;
	}
		
//
// "moral" copy constructor
// NOTE !!: Copies must have an invalid CorrespondingStateID since other trace data is inserted
//          before the StateData record is actually created.
//
public static SARPTraceData CreateOrCopy(int thisTraceID, int currStateID, double[] recordData, SARPTraceStatus tstatus, SARPTraceData theSARP)
    {
    // A reused theSARP must have a TheTrace at least as long as recordData, or the loop throws. A
    // longer array keeps stale values in its tail. The values are narrowed from double to float.
    if (theSARP == null)
        theSARP = new SARPTraceData(recordData.Length);
    theSARP.TraceIdCount         = thisTraceID;
    // Per the note above, the caller may pass a state ID that does not exist yet, because state
    // records can be created after their traces.
    theSARP.CorrespondingStateID = currStateID;
    theSARP.TimeStamp            = System.DateTime.Now.Ticks;
    theSARP.TraceStatus          = tstatus;          // copy struct by value
    for (int m=0; m<recordData.Length; ++m)
        theSARP.TheTrace[m] = (float)recordData[m];
    return theSARP;
	} // end function CreateOrCopy
    } // end class SARPTraceData



/// <summary>
/// A record file serializer for a SARPTraceData instance. The DataRepository makes one of these
/// during initialization so that serializations work fine in applications where the trace length
/// was specified before the call to the static (aka global) initialization in Program.cs.
/// </summary>
public class SARPTraceDataSerializer : Agilent.CYVOTOR.Explorer.Utility.IRecordPlaybackItemSerializer<SARPTraceData>
    {
    #region "private serialization members"
public int m_TraceLength;
#endregion
#region IRecordPlaybackItemSerializer<SARPTraceData> Members

public SARPTraceDataSerializer(int tracelen)
    {
    this.m_TraceLength = tracelen;
    } // end constructor

public int TracePoints
    {
    get { return this.m_TraceLength; }
    }

public void RecordOut(System.IO.BinaryWriter binW, SARPTraceData data)
    {
    // Every trace record must have exactly the configured length, because ItemRecordSize assumes a
    // fixed size and RecordIn reads a fixed count.
    if (data.TheTrace.Length != this.m_TraceLength)
        throw new System.Exception("Trace length does not match");

    int pad0 = 0;
    binW.Write((System.Int16)data.TraceIdCount              );   // I2
    binW.Write((System.Int16)data.CorrespondingStateID      );   // I2
    binW.Write((System.UInt32)pad0                          );
    binW.Write(data.TimeStamp                               );   // I64
    
    // Two bools and two padding bytes, then four more padding bytes, so ResultSweepTime starts at
    // offset 24.
    binW.Write(data.TraceStatus.WasAdcOverRange );
    binW.Write(data.TraceStatus.WasMeasUncal);
    binW.Write((System.SByte)pad0);
    binW.Write((System.SByte)pad0);
    binW.Write(pad0);
    binW.Write(data.TraceStatus.ResultSweepTime);

    foreach (float value in data.TheTrace)
        {
        binW.Write(value);
        }

	return;
	} // end function RecordOut

public bool RecordIn(System.IO.BinaryReader binR, ref SARPTraceData data)
    {
    bool readOk = true;
    try
        {
        // An empty array is treated like null and replaced. A nonzero length that does not match
        // returns false before anything is read, so the stream does not advance.
        if (data == null || data.TheTrace.Length == 0)
            data = new SARPTraceData(this.m_TraceLength);
        else if (data.TheTrace.Length != this.m_TraceLength)
            return false;

        data.TraceIdCount           = binR.ReadInt16()  ;   // I2
        data.CorrespondingStateID   = binR.ReadInt16()  ;   // I2
        binR.ReadInt32()                                ;   // padding pad0
        data.TimeStamp              = binR.ReadInt64()  ;   // I64
        data.TraceStatus.WasAdcOverRange = binR.ReadBoolean();
        data.TraceStatus.WasMeasUncal    = binR.ReadBoolean();
        binR.ReadSByte();   // padding p0
        binR.ReadSByte();   // padding p0
        binR.ReadInt32();   // padding p0

        data.TraceStatus.ResultSweepTime = binR.ReadDouble();

        // Reads exactly m_TraceLength floats. On failure, the rest of the array keeps its old
        // values.
        for (int ii = 0; ii < this.m_TraceLength; ++ii)
            {
            data.TheTrace[ii] = binR.ReadSingle();
            }

        }
    catch (System.Exception)
        {
        readOk = false;
        };
    return readOk;
    } // end function RecordIn

// must be overloaded because dst can never be null, but it shouldn't ever be an error to have it point at nothing
public SARPTraceData RecordIn(System.IO.BinaryReader binR)
    {
    // As in the state serializer, a read failure is not reported from this overload.
    SARPTraceData retval = new SARPTraceData(this.m_TraceLength);
    this.RecordIn(binR, ref retval);
    return retval;
    }

// note: copy means: make a deep copy so data isn't shared! All data is copied by value.
public SARPTraceData Copy(SARPTraceData src, ref SARPTraceData dst)
    {
    // A dst that already exists must be at least as long as src.TheTrace, or the copy throws. The
    // trace array is copied element by element, so it is never shared.
    if (dst == null)
        dst = new SARPTraceData(this.m_TraceLength);
    dst.TraceIdCount = src.TraceIdCount;
    dst.CorrespondingStateID = src.CorrespondingStateID;
    dst.TimeStamp = src.TimeStamp;
    dst.TraceStatus = src.TraceStatus;

    for (int ii = 0; ii < src.TheTrace.Length; ++ii)
        {
        dst.TheTrace[ii] = src.TheTrace[ii];
        }
    return dst;
    }

/// <summary>
/// Fixed 32-byte header plus 4 bytes per point. For example, 401 points gives 32 + 1604 = 1636
/// bytes.
/// </summary>
public int ItemRecordSize()
    {
    int byteCount = 0;
    byteCount += 2+2        ; // i16 i16
    byteCount += 4          ; // pad s32
    byteCount += 8          ; // i64
    byteCount += 1+1        ; // bool bool
    byteCount += 1+1        ; // i8 i8
    byteCount += 4          ; // s32
    byteCount +=               8      // f64
        ;
    byteCount += (this.m_TraceLength * 4);   // flt
    return byteCount;
    }
#endregion
}   // end class SARPTraceDataSerializer
}   // end namespace
