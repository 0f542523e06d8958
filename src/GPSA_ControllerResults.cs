#region

using System;
using System.Linq;

using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;
#endregion

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
    {
    /// <summary> Partner class to GPSA_FeatureController. used to return results from the controller from a new thread </summary>
    public class GPSA_ControllerResults : ICloneable
        {
        #region Construction

        /// <summary> the only constructor for this class</summary>
        public GPSA_ControllerResults()
            {
            //init all properties, especially the arrays
            MeasComplete = false;
            AllMeasComplete = false;
            WaitingForTrigger = false;
            // Any consumer reading the tag must treat this value as "no update" rather than a real
            // request id.
            FlowRequestIdTag = -237; //a special code to flag no updates.
            WasAdcOverRange = false;
            MeasUncal = false;
            HadFirstStateUpdateThisSweep = false;
            TraceAverageCurrentCount = -1;
            AltTracePenSegSize = 0;
            SettingsDerivedUniqueMeasSpecId = -1;
            AggregateFailData = false;
            ResultSweepTime = 1;
            WasAlternateMeas = false;
            LimitLineAnalyzedTraceIndex = 0;
            IsInExtRefMode = false;
            HzFrequencyCount = 0;
            RecordPlaybackState = SaRpActionState.Off; // indicates off state if NOT recording or playing back a file
            RecPlayTraceCount = 0;              // Records now done, or being done as part of playback.
            RecPlayTickTime = 0;                // the point in time of a single sweep; aka State Boundary
            RecPlayStateCount = 0;              // Playback States or records being played
            RecRemainingTickTime = 0;           // next state boundary (in ticks) during record playback
            RecSegmentCounter = 0;              // for managing local time during record playback
            RecPlaybackFatalError = false;

            // Always exactly four slots; PostTraceResults fills at most this many, whatever
            // numActiveTraces asks for.
            TheTraceVecs = new TraceVec[Constants.NumTraces];
            // Each one-element placeholder is replaced by the Post methods, which resize to the
            // count they need.
            LimitPassFailData = new bool[1]; //generic placeholder.
            MeasResultData = new double[1]; //generic placeholder
            MeasResultDataIsaAbsAmpl = new bool[1];//generic placeholder
            MeasResultDataYUnit = YAxisUnit.dBm;///generic placholder
            MeasResultIntData = new int[1];//generic placeholder
            InhibitPanZoomDistortion = true;

            // Every slot starts holding a one-point array so later code can read Data and
            // dataLength() without null checks.
            for (int tDex = 0; tDex < Constants.NumTraces; tDex++)
                {
                TheTraceVecs[tDex] = new TraceVec(new double[1]);//generic placeholder.
                }

            }

        #endregion

        #region Public methods and Properties

        /// <summary> routine to retrieve traces in a presentation friendly format </summary>
        /// <param name="traceDex">the index number of the desired trace</param>
        /// <param name="presentationUnit">the unit units of the desired trace array</param>
        /// <returns>the desired trace in units that are expressable on the y-axis of the MiniPres hardware</returns>
        public double[] GetPresentationTraceData(int traceDex, YAxisUnit presentationUnit)
        {
            double[] rtnArr;

            // traceDex must be 0 to 3; any other value throws IndexOutOfRangeException.
            TraceVec tv = TheTraceVecs[traceDex];
            if (tv.AmplUnit == presentationUnit)
            {
                // The caller gets the live trace array, so writing into the result changes this
                // object's trace.
                rtnArr = tv.Data; //avoids a copy.
            }
            else
            {
                double[] asIsData = tv.Data;
                rtnArr = new double[asIsData.Length];
                // The whole array is converted, from index 0 to Length - 1, into a fresh array the
                // caller owns.
                UnitsHelper.CheckConvertArray(tv.AmplUnit, asIsData, presentationUnit, rtnArr, 0, asIsData.Length - 1);
            }
            return rtnArr;
        }

        /// <summary> routine to retrieve most recent set of Measurement Results in a presentation friendly format </summary>
        /// <param name="absAmplPresentationUnit">the unit units of the desired results array, when applicable</param>
        /// <returns>the desired measurement result in units that are expressable on the Results TextBox on the MiniPres hardware</returns>
        public double[] GetPresentationMeasData(YAxisUnit absAmplPresentationUnit)
        {
            // When units already match, the internal array itself is returned, not a copy.
            double[] rtnArr = MeasResultData;
            if (MeasResultDataYUnit != absAmplPresentationUnit)
            {
                int len = MeasResultData.Length;
                rtnArr = new double[len];
                for (int ndx = 0; ndx < len; ndx++)
                {
                    // Only entries flagged as absolute amplitude are converted; ratios such as
                    // ACPR and bandwidths pass through unchanged. This needs
                    // MeasResultDataIsaAbsAmpl to be at least as long as MeasResultData.
                    if (MeasResultDataIsaAbsAmpl[ndx])
                    {
                        rtnArr[ndx] = UnitsHelper.CheckConvert( MeasResultData[ndx], MeasResultDataYUnit, absAmplPresentationUnit );
                    }
                    else
                    {
                        rtnArr[ndx] = MeasResultData[ndx];
                    }
                }
            }

            return rtnArr;
        }

        /// <summary> main public routine for filling in just the Sweep Part of this structure.</summary>
        /// <param name="traceProc">the processor containing all the trace data and state to be harvested into the internal results object.</param>
        /// <param name="postUnit">the amplitude unit that all traces are desired to be returned in.</param>
        /// <param name="numActiveTraces">the number of traces in use based on the Preset or user settings.</param>
        /// <param name="firstBucket">the first active bucket that may be painted on screen</param>
        /// <param name="lastBucket">the last active bucket that may be painted on screen</param>
        public void PostTraceResults(SATraceProcessor traceProc, YAxisUnit postUnit, int numActiveTraces, int firstBucket, int lastBucket)
            {
            int trDex;
            TraceVec traceVec;

            // Caps the count at four, so a larger numActiveTraces never indexes past the end.
            int numToFill = Math.Min(numActiveTraces, TheTraceVecs.Length);
            for (trDex = 0; trDex < numToFill; trDex++)
                {
                traceVec = traceProc.GetTraceVec(trDex);
                // A null trace leaves the previous contents of that slot in place.
                if (traceVec != null)
                    {
                    if (traceVec.AmplUnit == postUnit)
                        {
                        // Same unit, so the processor's vector is shared by reference rather than
                        // copied.
                        TheTraceVecs[trDex] = traceVec;
                        }
                    else
                        {
                        //conversion needed if we get here.
                        int tarLen = traceVec.dataLength();//may not be the same as firstBucket/lastBucket
                        int convFirst = firstBucket;
                        int convLast = lastBucket;
                        // A last bucket below the first marks no range, so conversion runs to the
                        // end of the trace. For example first = 10 and last = 5 with 401 points
                        // converts 10 through 400.
                        if (convLast < convFirst)
                            {
                            convLast = tarLen - 1;
                            }
                        //so only convert what is needed for minimal pres painting.

                        bool newArrNeeded = (object.ReferenceEquals(TheTraceVecs[trDex].Data, traceVec.Data) || (TheTraceVecs[trDex].dataLength() != tarLen));
                        if (newArrNeeded)
                            {
                            TheTraceVecs[trDex] = new TraceVec(new double[tarLen], postUnit);
                            // A freshly allocated array has no earlier values, so the whole trace
                            // must be converted, not just the paint range.
                            convFirst = 0;
                            convLast = tarLen - 1;
                            }
                        UnitsHelper.CheckConvertArray(traceVec.AmplUnit, traceVec.Data, postUnit, TheTraceVecs[trDex].Data, convFirst, convLast);
                        TheTraceVecs[trDex].AmplUnit = postUnit;
                        TheTraceVecs[trDex].LastBucketProcessed = traceVec.LastBucketProcessed;
                        TheTraceVecs[trDex].StartX = traceVec.StartX;
                        TheTraceVecs[trDex].StopX = traceVec.StopX;
                        }
                    }
                }
            //post the first/last as "CAN have valid data" buckets
            // this is NOT "MUST have valid data" buckets, since some traces may not
            //start or end with the "typical" markers.
            MostRecentPostFirstValidBucket = firstBucket;
            MostRecentPostLastValidBucket = lastBucket;
            }

        /// <summary>Somewhat temporary routine: Grabs whatever limit line results are available and puts them in the controller results.</summary>
        /// <param name="traceProc">the processor with limit line results if applicable</param>
        public void PostLimitLineResults(SATraceProcessor traceProc)
            {
            bool willFailInAggregate = false;
            bool[] individualBucketFailData = null;
            int analyzedTraceIndex = 0;

            //If not enabled, we need to repost an unvaluable pass information for all "pass/fail" displays.
            bool validData = traceProc.GetLimitLineResults(out willFailInAggregate, out individualBucketFailData, out analyzedTraceIndex);
            AggregateFailData = willFailInAggregate;
            // AggregateFailData is always updated, but the per-bucket flags and trace index change
            // only on valid data; otherwise the previous values stay.
            if (validData)
                {
                LimitPassFailData = individualBucketFailData;
                LimitLineAnalyzedTraceIndex = analyzedTraceIndex;
                }
            }

        /// <summary> fill the required portion of the main GP_S/A Controller Results Structure with channel
        ///  power/psd data .. range of allowable values will already be imposed when this is received.</summary>
        /// <param name="cpResults">the object containing Channel Power/PSD results</param>
        /// <param name="amplPostUnit">the amplitude units that white noise level is being reported in.</param>
        public void PostChannelPowerResults(
            SaChanPowProcResults cpResults, YAxisUnit amplPostUnit)
            {
            // Channel power layout is two slots: [0] channel power, [1] PSD, both in amplPostUnit.
            if (MeasResultData.Length != 2)
                {
                MeasResultData = new double[2];
                }
            if (MeasResultDataIsaAbsAmpl.Length != 2)
                {
                MeasResultDataIsaAbsAmpl = new bool[2];
                }

            YAxisUnit fromUnit = cpResults.InternalPowerUnit;

            MeasResultData[0] = UnitsHelper.CheckConvert(
                cpResults.ChpChannelPower, fromUnit, amplPostUnit);
            MeasResultDataIsaAbsAmpl[0] = true;

            MeasResultData[1] = UnitsHelper.CheckConvert(
                cpResults.ChpChannelPSD, fromUnit, amplPostUnit);
            MeasResultDataIsaAbsAmpl[1] = true;

            MeasResultDataYUnit = amplPostUnit;
            }

        /// <summary> fill the required portion of the main GP_S/A Controller Results Structure with Occupied Bandwidth Data</summary>
        /// <param name="cpResults">the object containing Occupied BW results</param>
        /// <param name="amplPostUnit">the amplitude units that amplitude is being reported in.</param>
        public void PostOccupiedBwResults(
            SaChanPowProcResults cpResults, YAxisUnit amplPostUnit)
            {
            if (MeasResultData.Length != 2)
                {
                MeasResultData = new double[2];
                }
            if (MeasResultDataIsaAbsAmpl.Length != 2)
                {
                MeasResultDataIsaAbsAmpl = new bool[2];
                }
            // Bandwidth layout: [0] occupied BW with min bucket in the int array, [1] occupied
            // power with max bucket.
            if (MeasResultIntData.Length != 2)
                {
                MeasResultIntData = new int[2];
                }

            //the first value needed is simple...
            MeasResultData[0] = cpResults.ObwOccupiedBw;
            // A bandwidth is not an amplitude, so GetPresentationMeasData must not unit-convert
            // it.
            MeasResultDataIsaAbsAmpl[0] = false;
            MeasResultIntData[0] = cpResults.ObwMinOccupiedBucket;


            YAxisUnit fromUnit = cpResults.InternalPowerUnit;
            MeasResultData[1] = UnitsHelper.CheckConvert(
                cpResults.ObwOccupiedPower, fromUnit, amplPostUnit);

            MeasResultDataIsaAbsAmpl[1] = true;
            MeasResultIntData[1] = cpResults.ObwMaxOccupiedBucket;
            MeasResultDataYUnit = amplPostUnit;
            }

        /// <summary> fill the required portion of the main GP_S/A Controller Results Structure with ACP Data</summary>
        /// <param name="cpResults">the object containing Channel Power/PSD results</param>
        /// <param name="amplPostUnit">the amplitude units that amplitude is being reported in.</param>
        public void PostACPResults(
            SaChanPowProcResults cpResults, YAxisUnit amplPostUnit)
            {
            int acpNumChannels = cpResults.AcpTotalNumChannels;
            // On mismatched array lengths the method returns with all earlier results untouched,
            // including MeasResultDataYUnit.
            if (cpResults.AcpChannelPowers.Length != acpNumChannels ||
                cpResults.AcpChannelACPRs.Length != acpNumChannels ||
                cpResults.AcpChannelPSDs.Length != acpNumChannels)
                {
                return;//error condition, populate is not valid
                }

            //We need 3 columns per channel.
            int numCols = 3 * acpNumChannels;
            if (MeasResultData.Length != numCols)
                {
                MeasResultData = new double[numCols];
                }
            if (MeasResultDataIsaAbsAmpl.Length != numCols)
                {
                MeasResultDataIsaAbsAmpl = new bool[numCols];
                }

            //The main channel is fairly straight forward.
            int uiColNdx = 0;
            int mainChannelIndex = cpResults.AcpMainChannelPos;
            YAxisUnit fromUnit = cpResults.InternalPowerUnit;
            MeasResultData[uiColNdx] = UnitsHelper.CheckConvert(cpResults.AcpChannelPowers[mainChannelIndex], fromUnit, amplPostUnit);
            MeasResultDataIsaAbsAmpl[uiColNdx] = true;
            MeasResultData[uiColNdx + 1] = UnitsHelper.CheckConvert(cpResults.AcpChannelPSDs[mainChannelIndex], fromUnit, amplPostUnit);
            MeasResultDataIsaAbsAmpl[uiColNdx + 1] = true;
            MeasResultData[uiColNdx + 2] = cpResults.AcpChannelACPRs[mainChannelIndex];
            MeasResultDataIsaAbsAmpl[uiColNdx + 2] = false;

            //now the offset channels
            for (int offsetCount = 1; offsetCount <= 3; offsetCount++)
                {
                int uiColNdx2 = 3 + (6 * (offsetCount - 1));

                MeasResultData[uiColNdx2] = AcpValCheckConvert(cpResults.AcpChannelPowers[mainChannelIndex - offsetCount], fromUnit, amplPostUnit);
                MeasResultDataIsaAbsAmpl[uiColNdx2++] = true;
                MeasResultData[uiColNdx2] = AcpValCheckConvert(cpResults.AcpChannelPSDs[mainChannelIndex - offsetCount], fromUnit, amplPostUnit);
                MeasResultDataIsaAbsAmpl[uiColNdx2++] = true;
                MeasResultData[uiColNdx2] = cpResults.AcpChannelACPRs[mainChannelIndex - offsetCount];
                MeasResultDataIsaAbsAmpl[uiColNdx2++] = false;
                MeasResultData[uiColNdx2] = AcpValCheckConvert(cpResults.AcpChannelPowers[mainChannelIndex + offsetCount], fromUnit, amplPostUnit);
                MeasResultDataIsaAbsAmpl[uiColNdx2++] = true;
                MeasResultData[uiColNdx2] = AcpValCheckConvert(cpResults.AcpChannelPSDs[mainChannelIndex + offsetCount], fromUnit, amplPostUnit);
                MeasResultDataIsaAbsAmpl[uiColNdx2++] = true;
                MeasResultData[uiColNdx2] = cpResults.AcpChannelACPRs[mainChannelIndex + offsetCount];
                MeasResultDataIsaAbsAmpl[uiColNdx2++] = false;
                }

            MeasResultDataYUnit = amplPostUnit;
            }

        //a simple subroutine needed since ACP has two extra valid states that Ch Pwr and ObwdBW do not have.
        double AcpValCheckConvert(double datVal, YAxisUnit fromUnit, YAxisUnit toUnit)
            {
            bool isValid = (datVal != -98765.4321) && (datVal != -9.393939111e+06);
            if (isValid)
                {
                datVal = UnitsHelper.CheckConvert(datVal, fromUnit, toUnit);
                }
            return datVal;
            }

        #region Public Properties

        /// <summary> property indicating roughly what kind of (If any) measurement just completed. (The var name is historical)</summary>
        public bool MeasComplete { get; set; }

        /// <summary>Indicates that the machine is sufficiently done, up to the point it finishes all available points </summary>
        public bool AllMeasComplete { get; set; }

        /// <summary>Indicates that the internal machine is waiting to be triggered manually (or be unable to trigger due to trigger source) </summary>
        public bool WaitingForTrigger { get; set; }

        /// <summary> property indicating the next number to apply to an outgoing flow request structure</summary>
        public int FlowRequestIdTag { get; set; }

        /// <summary> property indicating how long (in seconds) the last sweep required </summary>
        public double ResultSweepTime { get; set; }

        /// <summary> property indicating which number were up to in averaging this sweep, or -1 if not averaging</summary>
        public int TraceAverageCurrentCount { get; set; }

        /// <summary>property indicating if the ADC was over ranged during the bucket that the adc reportes the largest value for. </summary>
        public bool WasAdcOverRange { get; set; }

        /// <summary>property indicating if the most recent measurement is known to be uncalibrated in any fashion.</summary>
        public bool MeasUncal { get; set; }

        /// <summary>property indicating that the UI should probably be refreshed immediately due to an inter-mesurement state update </summary>
        public bool HadFirstStateUpdateThisSweep { get; set; }

        /// <summary>property indicating if this measurement was done during an alternate period AND it is valid to process in that way </summary>
        public bool WasAlternateMeas { get; set; }

        /// <summary>property indicating if any of the fail flags with any of the limit line results are set to TRUE.</summary>
        public bool AggregateFailData { get; set; }

        /// <summary> the index of the trace analyzed for pass/fail against the limit line indicated by the index AND with returned results. </summary>
        public int LimitLineAnalyzedTraceIndex { get; set; }

        /// <summary>indicates the among a series of alternate penactions, the first phase ends with this segment/point</summary>
        public int AltTracePenSegSize { get; set; }

        /// <summary> a value representative of at least one setting that must be coupled with measurement spec id in order to
        ///  detect if an unique measurement requires a sweep restart AND is among those measurements of type MeasTypes.TimeInterval </summary>
        public int SettingsDerivedUniqueMeasSpecId { get; set; }

        /// <summary>indicates that the reference level used to make this measurement was set externally </summary>
        public bool IsInExtRefMode { get; set; }

        /// <summary> Property indicating inhibiting pan/zoom operations will introduce distortion to the display. If this is false,
        /// panning and zooming can introduce a little distortion when free-running is enabled.  Treat this as if it is const</summary>
        public bool InhibitPanZoomDistortion { get; set; }

        /// <summary>property indicating the "final" bucket that is expected to be painted to the traces</summary>
        public int MostRecentPostLastValidBucket { get; set; }

        /// <summary>property indicating the "first" bucket that is expected to be painted to the traces</summary>
        public int MostRecentPostFirstValidBucket { get; set; }

        /// <summary>Indicates what the most recent data set in the results is expressed in </summary>
        public YAxisUnit MeasResultDataYUnit { get; set; }

        /// <summary>Result of the most recent zoom frequency count, in Hz (0 until a count has run).</summary>
        public double HzFrequencyCount { get; set; }

        #endregion Public Properties

        #endregion Public methods and Properties

        #region ICloneable Members

        /// <summary>
        /// implements necessary routine for performing a "deep-clone" operation from a controllerResults structure.
        /// </summary>
        /// <returns>a cloned results structure with its own copies of the trace vectors. Other arrays are shared with the original.</returns>
        public object Clone()
            {
            // MemberwiseClone shares every array; only the trace array and each TraceVec are then
            // duplicated. LimitPassFailData, MeasResultData and the other arrays stay shared with
            // the original.
            GPSA_ControllerResults clone = (GPSA_ControllerResults)this.MemberwiseClone();
            // The array is cloned first so the per-element replacement below does not change the
            // original's slots.
            clone.TheTraceVecs = (TraceVec[])clone.TheTraceVecs.Clone();
            for (int tDex = 0; tDex < clone.TheTraceVecs.Length; tDex++)
                {
                clone.TheTraceVecs[tDex] = (TraceVec)clone.TheTraceVecs[tDex].Clone();
                }
            return clone;
            }

        #endregion ICloneable Members

        #region data members

        public TraceVec[] TheTraceVecs;
        public bool[] LimitPassFailData;
        public double[] MeasResultData;
        public int[] MeasResultIntData;
        public bool[] MeasResultDataIsaAbsAmpl;
        public SaRpActionState RecordPlaybackState;         // Capture variables for record playback
        public int RecPlayTraceCount;                       // Trace number in record playback
        public int RecPlayTraceTotal;                       // Number of traces in record file
        public int RecPlayStateCount;                       // State number in record playback
        public int RecPlayStateTotal;                       // Number of transitions in record file
        public long RecPlayTickTime;                        // Sweep time in ticks for current transition
        public int RecPlayStateFlag;                        // Sweep/State info ( 1= transition changed )
        public long RecRemainingTickTime;                   // Track ticks in the replay of a record
        public int RecSegmentCounter;                       // Used to track ticks in the replay of a record
        public bool RecPlaybackFatalError;                  // True = Failed (e.g. Couldn't open file), False = NO ERROR.
        public GPSLocation GPSLocation;                     //a GPS location
        #endregion
        }
    }
