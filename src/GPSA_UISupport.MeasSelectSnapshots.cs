/*
 * Holds the measurement-selection coupling for the GPSA application. It has small snapshot types
 * that carry values into coupling handlers, and methods that turn the channel, interference and
 * tune-and-listen selections into one derived measurement held in DerivedCoupling. The
 * selection-change handlers capture the previous derived measurement, update it and clear
 * competing selections, then pass both to coupleSwapMeasChange. That method pushes the current
 * sweep settings into the outgoing swapout group and pops the incoming group's settings back,
 * leaving sweep fields alone during playback. A frequency comparer for correction points and
 * paired action and coupling delegate types for each snapshot kind complete the code.
 */
using System;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Interfaces;
using Agilent.Cdf.Api;
using System.Collections;
using Agilent.Cdf.Api.UI;
using System.Collections.Generic;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    using System.Reflection;
    /// <summary>
    /// Carrier for center-frequency stepping: a plain frequency step, a radio channel step count
    /// and a channel stepping direction.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class GpsaCFStepSizeSnapshot
    {
        public double CentFreqStepSize { get; set; }
        public int RadioChannelStepSize { get; set; }
        public SaRadioChannelDirection RadioChannelDirection { get; set; }
    }

    /// <summary>
    /// Pairs the full GPSA settings with one double, so a single snapshot carries both the value
    /// being set and the settings it couples into; the IoDoublePlus delegates below take this type.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class IoDoublePlusGpsaSnapshot
    {
        public GPSA_Settings gpsaSettings { get; set; }
        public double DoubleParmIO { get; set; }        
    }

    /// <summary>
    /// Same pairing as IoDoublePlusGpsaSnapshot, but over trace control settings only; the
    /// IoDoublePlusTrace delegates take this type.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class IoDoublePlusTraceGpsaSnapshot
    {
        public GpsaTraceControlSnapshot traceSettings { get; set; }
        public double DoubleParmIO { get; set; }        
    }

    /// <summary>
    /// Bundles GPSA settings with an ACP offset snapshot; ScpiNegLimitsChange reads limits from
    /// ScpiAcpOffsetSnap and writes them into gpsaSettings.AcpControl.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class ScpiIoAcpSnapshot
    {
        public GPSA_Settings gpsaSettings { get; set; }
        public GpsaScpiACPOffsetSnapshot ScpiAcpOffsetSnap { get; set; }
    }

    /// <summary>
    /// Record/playback settings plus an integer position, the argument type of the RecPlayPosition
    /// delegates.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class RecPlayPositionIOSnapshot
    {
        public RecordPlaybackControlSnapshot RecPlaySnapshot { get; set; }
        public int PositionIO { get; set; }
    }

    /// <summary>
    /// Settings plus a marker collection in one snapshot, the argument type of
    /// MkrSettingsCouplingDelegate.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class GPSA_SpecialMarkerUpdateSnapshot
    {
        public GPSA_Settings gpsaSettings { get; set; }        
        public MarkerCollectionSnapshot markerSettings { get; set; }        
    }

    /// <summary>
    /// Frequency fast path - grouped properties
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class GPSA_FastFreqGroupSnapshot : ICustomPropertyProvider
    {
        #region ICustomPropertyProvider Members

        /// <summary>
        /// Builds a helper that exposes the three properties below by name, each with a getter and
        /// a setter lambda; the index argument is ignored because none of them is indexed. A
        /// property added to this class is reachable through the helper only once an entry with its
        /// name is added to this list.
        /// </summary>
        public CustomPropertyHelper GetCustomPropertyHelper()
        {
            return new CustomPropertyHelper(new List<ISnapshotPropertyInfo>()
			{
				new CustomPropertyInfo<GPSA_FastFreqGroupSnapshot, double>("theActiveFuncFrequency", (snapshot, index) => snapshot.theActiveFuncFrequency, (snapshot, value, index) => snapshot.theActiveFuncFrequency = value),
				new CustomPropertyInfo<GPSA_FastFreqGroupSnapshot, GpsaFlowControlSnapshot>("FlowControl", (snapshot, index) => snapshot.FlowControl, (snapshot, value, index) => snapshot.FlowControl = value),
				new CustomPropertyInfo<GPSA_FastFreqGroupSnapshot, TriggerTypeEnum>("TriggerType", (snapshot, index) => snapshot.TriggerType, (snapshot, value, index) => snapshot.TriggerType = value)
			}.ToArray());
        }

        #endregion
        public double theActiveFuncFrequency { get; set; }
        public GpsaFlowControlSnapshot FlowControl { get; set; }       
        public TriggerTypeEnum TriggerType { get; set; }
    }

    ///<summary>
    ///Class of stuff for the whole GPSA application
    /// </summary>
    ///             
    public partial class GPSA_UISupport : ExplorerUISupport, IApplication
    {          
        #region ACP scpi-driven changes
        /// <summary>
        /// Copies the three negative ACP offset limits from the SCPI snapshot into Offset1Limit,
        /// Offset2Limit and Offset3Limit, in that order, but only while AdjacentChannelPower is the
        /// derived measurement; otherwise nothing is written and false is returned.
        /// NegativeOffsetLimits needs at least three entries, since indices 0 to 2 are read.
        /// Example: limits {a, b, c} give Offset1 a, Offset2 b, Offset3 c and a result of true.
        /// </summary>
        private bool ScpiNegLimitsChange(ScpiIoAcpSnapshot ios, SessionId session)
        {
            var snapIn = ios.gpsaSettings.AcpControl;
            bool modifiedLimits = false;
            if (DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                for (int thisIndex = 0; thisIndex < 3; thisIndex++)
                {
                    switch (thisIndex)
                    {
                        case 0:
                            snapIn.Offset1Limit.NegativeLimit = ios.ScpiAcpOffsetSnap.NegativeOffsetLimits[thisIndex];
                            break;
                        case 1:
                            snapIn.Offset2Limit.NegativeLimit = ios.ScpiAcpOffsetSnap.NegativeOffsetLimits[thisIndex];
                            break;
                        case 2:
                            snapIn.Offset3Limit.NegativeLimit = ios.ScpiAcpOffsetSnap.NegativeOffsetLimits[thisIndex];
                            break;
                    }
                }
                // True means the limits were written, not that any of them differed from the
                // values already held.
                modifiedLimits = true;
            }
            return modifiedLimits;
        }

        /// <summary>
        /// Signature pair for ACP SCPI handlers: the bool form reports whether a change was made,
        /// as ScpiNegLimitsChange does, and the void form only acts.
        /// </summary>
        private delegate bool ScpiAcpOffsetCouplingDelegate(ScpiIoAcpSnapshot ios, SessionId session);
        private delegate void ScpiAcpOffsetActionDelegate(ScpiIoAcpSnapshot ios, SessionId session);
        #endregion ACP scpi-driven changes

        #region especial coupling
        /// <summary>
        /// Handles a change of the interference selection. previousMeas is read before
        /// DerivedCoupling is touched so coupleSwapMeasChange can tell whether the derived
        /// measurement moved and which swapout groups to exchange.
        /// </summary>
        private bool InterferenceMeasSelectChange(GPSA_Settings s, SessionId session)
        {
            SaDerivedMeasSelect previousMeas = DerivedCoupling.MeasSelect;

            // Choosing an interference measurement makes it the derived one and clears the channel
            // and tune-and-listen selections, keeping the three families mutually exclusive; the
            // spectrogram time markers are zeroed so the new view starts from zero.
            if (SaInterferenceMeasSelect.None != s.InterferenceMeasSelect)
            {
                if (SaInterferenceMeasSelect.Spectrogram == s.InterferenceMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.Spectrogram;
                }

                if (SaInterferenceMeasSelect.Waterfall == s.InterferenceMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.Waterfall;
                }

                //Resetting logic
                s.SpectrogramControl.TimeMkrValue = 0;
                s.SpectrogramControl.DeltaTimeMkrValue = 0;

                s.ChannelMeasSelect = SaChannelMeasSelect.None;
                s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.None;
            }
            else
            {
                // Clearing the interference selection resets the derived measurement only when it
                // was Spectrogram or Waterfall, so a channel or tune-and-listen measurement that
                // is already derived stays in place.
                if (SaDerivedMeasSelect.Spectrogram == previousMeas) 
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;                
                }
                if (SaDerivedMeasSelect.Waterfall == previousMeas) 
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
                }
            }
            bool radioStandardChanged;
            // DoFullCoupling_SkipMeasDerivation runs only when the derived measurement actually
            // changed; the radio-standard flag is not read here.
            if (coupleSwapMeasChange(s, previousMeas, out radioStandardChanged))
            {
                DoFullCoupling_SkipMeasDerivation(s, session);
            }

            // Returns true on every path.
            return true;
        }

        /// <summary>
        /// Tune-and-listen counterpart of InterferenceMeasSelectChange: the same capture of
        /// previousMeas, the same clearing of the other two selection families and the same
        /// conditional full coupling.
        /// </summary>
        private bool TuneAndListenMeasSelectChange(GPSA_Settings s, SessionId session)
        {
            SaDerivedMeasSelect previousMeas = DerivedCoupling.MeasSelect;
            
            if (SaTuneAndListenMeasSelect.None != s.TuneAndListenMeasSelect)
            {
                DerivedCoupling.MeasSelect = SaDerivedMeasSelect.TuneAndListen;

                // Each tune-and-listen selection maps onto the demodulation type of the same name;
                // for example, FM_Narrow sets DemodType to FM_Narrow.
                if (SaTuneAndListenMeasSelect.AM == s.TuneAndListenMeasSelect)
                {
                    s.TnLControl.DemodType = SaTuneAndListenDemodType.AM;
                }
                if (SaTuneAndListenMeasSelect.FM_Narrow == s.TuneAndListenMeasSelect)
                {
                    s.TnLControl.DemodType = SaTuneAndListenDemodType.FM_Narrow;
                }
                if (SaTuneAndListenMeasSelect.FM_Wide == s.TuneAndListenMeasSelect)
                {
                    s.TnLControl.DemodType = SaTuneAndListenDemodType.FM_Wide;
                }

                // only if user has not already modified
                if (!m_UserHasModifiedTnLDemodFreq)
                {
                    s.TnLControl.TuneFrequency = s.CenterFrequency; // reset tune frequency       
                }

                s.ChannelMeasSelect = SaChannelMeasSelect.None;
                s.InterferenceMeasSelect = SaInterferenceMeasSelect.None;
            }
            else
            {
                // Only a derived TuneAndListen is cleared, leaving channel or interference
                // measurements untouched.
                if (SaDerivedMeasSelect.TuneAndListen == previousMeas) 
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;
                }
            }

            bool radioStandardChanged;
            if (coupleSwapMeasChange(s, previousMeas, out radioStandardChanged))
            {
                DoFullCoupling_SkipMeasDerivation(s, session); // force full coupling to apply this one...
            }

            return true;
        }
        
        /// <summary>
        /// Recomputes the derived measurement from scratch out of the three selection families,
        /// starting from None. Channel measurements rank first, then interference, then
        /// tune-and-listen, and the winner clears the lower-ranked selections. Example:
        /// ChannelMeasSelect AdjacentChannelPower with TuneAndListenMeasSelect AM yields
        /// AdjacentChannelPower and resets TuneAndListenMeasSelect to None; with no selection at
        /// all the result stays None.
        /// </summary>
        private void coupleDerivedMeasSelect(GPSA_Settings s)
        {
            DerivedCoupling.MeasSelect = SaDerivedMeasSelect.None;

            if (IsSomeChannelMeas(s))
            {
                if (SaChannelMeasSelect.ChannelPower == s.ChannelMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.ChannelPower;
                }
                if (SaChannelMeasSelect.OccupiedBW == s.ChannelMeasSelect)
                {
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.OccupiedBW;
                }
                if (SaChannelMeasSelect.AdjacentChannelPower == s.ChannelMeasSelect)
                {                    
                    DerivedCoupling.MeasSelect = SaDerivedMeasSelect.AdjacentChannelPower;
                }
                // keep this...
                s.InterferenceMeasSelect = SaInterferenceMeasSelect.None;
                s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.None;
            }
            else
            {
                // Reached only when no channel measurement applies; interference then outranks
                // tune-and-listen, and the channel selection is left as it is.
                if (SaInterferenceMeasSelect.None != s.InterferenceMeasSelect)
                {
                    if (SaInterferenceMeasSelect.Spectrogram == s.InterferenceMeasSelect)
                    {
                        DerivedCoupling.MeasSelect = SaDerivedMeasSelect.Spectrogram;
                    }

                    if (SaInterferenceMeasSelect.Waterfall == s.InterferenceMeasSelect)
                    {
                        DerivedCoupling.MeasSelect = SaDerivedMeasSelect.Waterfall;
                    }                    
                    // keep this...
                    s.TuneAndListenMeasSelect = SaTuneAndListenMeasSelect.None;
                }
                else
                {
                    // Lowest rank: the demod type is set as in TuneAndListenMeasSelectChange, but
                    // the tune frequency is not reset here.
                    if (SaTuneAndListenMeasSelect.None != s.TuneAndListenMeasSelect)
                    {
                        DerivedCoupling.MeasSelect = SaDerivedMeasSelect.TuneAndListen;

                        if (SaTuneAndListenMeasSelect.AM == s.TuneAndListenMeasSelect)
                        {
                            s.TnLControl.DemodType = SaTuneAndListenDemodType.AM;
                        }
                        if (SaTuneAndListenMeasSelect.FM_Narrow == s.TuneAndListenMeasSelect)
                        {
                            s.TnLControl.DemodType = SaTuneAndListenDemodType.FM_Narrow;
                        }
                        if (SaTuneAndListenMeasSelect.FM_Wide == s.TuneAndListenMeasSelect)
                        {
                            s.TnLControl.DemodType = SaTuneAndListenDemodType.FM_Wide;
                        }
                    }                
                }
            }
        }        
        #endregion

        /// <summary>
        /// Coupling that sets layouts depending on what measurement is active
        /// </summary>
        private void coupleMeasDependentTraceControl(GPSA_Settings s)
        {   
            // Reads the derived measurement, so this must run after the derived measurement has
            // been set for the current settings.
            SaDerivedMeasSelect meas = DerivedCoupling.MeasSelect;
                       
            // All four measurement-specific branches force a single active trace and select trace
            // 1.
            if (meas == SaDerivedMeasSelect.ChannelPower)
            {
                s.TraceControl.NumActiveTraces = 1;
                s.TraceControl.SelectedTraceNum = 1;
            }
            else if (meas == SaDerivedMeasSelect.OccupiedBW)
            {              
                s.TraceControl.NumActiveTraces = 1;
                s.TraceControl.SelectedTraceNum = 1;
            }
            else if (meas == SaDerivedMeasSelect.AdjacentChannelPower)
            {
                s.TraceControl.NumActiveTraces = 1;
                s.TraceControl.SelectedTraceNum = 1;                
            }
            else if (meas == SaDerivedMeasSelect.Spectrogram || meas == SaDerivedMeasSelect.Waterfall)
            {
                s.TraceControl.NumActiveTraces = 1; /* Spectrogram only operates on 1 trace */
                s.TraceControl.SelectedTraceNum = 1;
            }
            else
            { // default
                // The default branch restores all Constants.NumTraces traces but keeps
                // SelectedTraceNum as it was.
                s.TraceControl.NumActiveTraces = Constants.NumTraces;
            }     

            // shorthand for active trace -- layout-to-single-trace processes
            int index = s.TraceControl.SelectedTraceNum - 1;
            // SelectedTraceNum is one-based while TheTraceStates is zero-based, so trace 1 maps to
            // index 0. SelectedTraceNum must lie between 1 and the array length, or the indexing
            // throws.
            s.TraceControl.CurrentTraceState = s.TraceControl.TheTraceStates[index];
        }

        /// <summary>
        /// Coupling derived from settings to store/recall fundamental settings under different derived meas selections
        /// </summary>
        private bool coupleSwapMeasChange(GPSA_Settings s, SaDerivedMeasSelect lastDerivedMeas, out bool radioStandardChangeSinceLastUse)
        {
            // Returns true whenever the derived measurement differs from lastDerivedMeas.
            // ChannelPower, OccupiedBW and AdjacentChannelPower each own a swapout group, and
            // every other derived measurement, including None, Spectrogram, Waterfall and
            // TuneAndListen, shares RawGpsaSwapoutGroup. radioStandardChangeSinceLastUse stays
            // false unless a swap happens.
            SaDerivedMeasSelect currDerivedMeas = DerivedCoupling.MeasSelect;            
            radioStandardChangeSinceLastUse = false;
            
            if (currDerivedMeas != lastDerivedMeas)
            {                
                GpsaMeasSwapoutGroup   outGroup = null, inGroup = null;

                if (lastDerivedMeas == SaDerivedMeasSelect.ChannelPower)
                {
                    outGroup = CHPmeasSwapoutGroup;                   
                }
                else if (lastDerivedMeas == SaDerivedMeasSelect.OccupiedBW)
                {
                    outGroup = OBWmeasSwapoutGroup;
                }
                else if (lastDerivedMeas == SaDerivedMeasSelect.AdjacentChannelPower)
                {
                    outGroup = ACPmeasSwapoutGroup;                    
                }
                else if (lastDerivedMeas == SaDerivedMeasSelect.Spectrogram || 
                         lastDerivedMeas == SaDerivedMeasSelect.Waterfall)
                {
                    // no special swapout group needed 
                    outGroup = RawGpsaSwapoutGroup; 
                }
                else
                {
                    outGroup = RawGpsaSwapoutGroup;
                }
                
                if (currDerivedMeas == SaDerivedMeasSelect.ChannelPower)
                {
                    inGroup = CHPmeasSwapoutGroup;
                }
                else if (currDerivedMeas == SaDerivedMeasSelect.OccupiedBW)
                {
                    inGroup = OBWmeasSwapoutGroup;
                }
                else if (currDerivedMeas == SaDerivedMeasSelect.AdjacentChannelPower)
                {
                    inGroup = ACPmeasSwapoutGroup;
                }
                else if (currDerivedMeas == SaDerivedMeasSelect.Spectrogram ||
                         currDerivedMeas == SaDerivedMeasSelect.Waterfall)
                {
                    // no special swapout group needed 
                    inGroup = RawGpsaSwapoutGroup;
                }
                else
                {
                    inGroup = RawGpsaSwapoutGroup;
                }

                // only swap when the stored and recalled groups are different instances
                if ((object)inGroup != (object)outGroup)
                {
                    // Example: going from ChannelPower to OccupiedBW stores the current settings
                    // in CHPmeasSwapoutGroup and recalls from OBWmeasSwapoutGroup. Going from
                    // Spectrogram to Waterfall maps both sides to the raw group, so nothing is
                    // swapped, yet the method still returns true. GetData must hold a
                    // GpsaMeasSwapoutSnapshot, or the cast throws.
                    GpsaMeasSwapoutSnapshot snap2recall = (GpsaMeasSwapoutSnapshot)inGroup.GetData();
                    // The current settings are stored before PopFromMeasSnap overwrites them in s;
                    // reversing these steps would store the recalled values instead of the
                    // outgoing ones.
                    GpsaMeasSwapoutSnapshot snap2store = new GpsaMeasSwapoutSnapshot();
                    //
                    PushToMeasSnap(s, snap2store);
                    outGroup.SetData(snap2store);
                    //
                    PopFromMeasSnap(s, snap2recall, out radioStandardChangeSinceLastUse);
                }
            }
            return !(currDerivedMeas == lastDerivedMeas);
        }

        #region GpsaMeasSwapoutGroup snap helpers

        /// <summary>
        /// Copies the current settings into snapOut. During playback the sweep fields (span,
        /// bandwidths, points, trigger, detector, dwell, average type) keep whatever the new
        /// snapshot held, while the averaging count, trace one state and radio standard are copied
        /// in every case.
        /// </summary>
        private void PushToMeasSnap(GPSA_Settings s, GpsaMeasSwapoutSnapshot snapOut)
        {
            if (NotFrozenForPlayback(s))
            {
                snapOut.SpanFrequency = s.SpanFrequency;
                snapOut.ResolutionBandwidth = s.ResolutionBandwidth;
                snapOut.ResolutionBandwidthAuto = s.ResolutionBandwidthAuto;
                snapOut.VideoBandwidth = s.VideoBandwidth;
                snapOut.VideoBandwidthAuto = s.VideoBandwidthAuto;
                snapOut.NumberOfPoints = s.NumberOfPoints;
                snapOut.TriggerType = s.TriggerControl.TriggerType;
                snapOut.DetectorMode = s.DetectorMode;
                snapOut.MinimumDwellPerBin = s.MinimumDwellPerBin;
                snapOut.AutoDwell = s.AutoDwell;
                snapOut.AverageType = s.AverageType;
            }
            
            snapOut.AvgOrHoldNumber = s.AvgOrHoldNumber;
            snapOut.TraceOneState = s.TraceControl.TheTraceStates[0];
            snapOut.LastUseRadioChannelStandard = s.RadioChannelStandard;
        }


        /// <summary>
        /// Applies a recalled snapshot to s, the reverse of PushToMeasSnap, with the same playback
        /// split between sweep fields and the three fields that are always restored.
        /// </summary>
        private void PopFromMeasSnap(GPSA_Settings s, GpsaMeasSwapoutSnapshot snapIn, out bool radioStandardChangeSinceLastUse)
        {
            if (NotFrozenForPlayback(s))
            {
                // The stored span is re-centred on the current center frequency rather than
                // restoring the old start and stop, and is trimmed to stay inside
                // SaMinFreq..SaMaxFreq. Example: with the center 10 units above SaMinFreq and a
                // stored span of 50, half span 25 is cut to 10, giving span 20, start at SaMinFreq
                // and stop at center plus 10.
                double currCenFreq = s.CenterFrequency;
                double proposedHalfSpan = snapIn.SpanFrequency / 2;
                if (currCenFreq - proposedHalfSpan < Constants.SaMinFreq)
                {
                    // bring down span to cover to minimum frequency
                    proposedHalfSpan = currCenFreq - Constants.SaMinFreq;
                }
                // Checked after the lower limit, so the half span ends as the smallest of the
                // stored value and the two distances to the limits, and the span stays symmetric
                // about the center.
                if (currCenFreq + proposedHalfSpan > Constants.SaMaxFreq)
                {
                    // bring down span to cover to max frequency
                   proposedHalfSpan = Constants.SaMaxFreq - currCenFreq;
                }
                // Span, start and stop are written from the same half span so that span equals
                // stop minus start.
                s.SpanFrequency = 2 * proposedHalfSpan;
                s.StartFrequency = currCenFreq - proposedHalfSpan;
                s.StopFrequency = currCenFreq + proposedHalfSpan;

                s.ResolutionBandwidth = snapIn.ResolutionBandwidth;
                s.ResolutionBandwidthAuto = snapIn.ResolutionBandwidthAuto;
                s.VideoBandwidth = snapIn.VideoBandwidth;
                s.VideoBandwidthAuto = snapIn.VideoBandwidthAuto;
                s.NumberOfPoints = snapIn.NumberOfPoints;
                s.TriggerControl.TriggerType = snapIn.TriggerType;
                s.DetectorMode = snapIn.DetectorMode;
                s.MinimumDwellPerBin = snapIn.MinimumDwellPerBin;
                s.AutoDwell = snapIn.AutoDwell;
                s.AverageType = snapIn.AverageType;                
            }

            // Applied even during playback, like the trace one state below.
            s.AvgOrHoldNumber = snapIn.AvgOrHoldNumber;
            // After this the out flag is set: true when the current radio channel standard differs
            // from the one saved with this snapshot.
            s.TraceControl.TheTraceStates[0] = snapIn.TraceOneState;
            //
            radioStandardChangeSinceLastUse = !(s.RadioChannelStandard == snapIn.LastUseRadioChannelStandard);
        }
        #endregion

        #region Is doing playback frozen check
        /// <summary>
        /// Playback counts as active only when the session is enabled and its state is Playback;
        /// either condition alone gives false.
        /// </summary>
        private bool IsDoingPlayback(RecordPlaybackControlSnapshot rps)
        {
            Boolean frozen = (rps.EnableSession 
                              && SaRpActionState.Playback == rps.State
            );
            return frozen;
        }

        /// <summary>
        /// Same test as IsDoingPlayback, but when frozen it also publishes
        /// MeasFrozenByRecordPlayback as an Info status for the session through PublishSCPIOnly.
        /// </summary>
        private bool FrozenForPlayback(GPSA_Settings s, SessionId session)
        {
            bool frozen = IsDoingPlayback(s.RecPlayControl);
            if (frozen)
            {
                #region SA-Fixed settings
                PublishSCPIOnly(session, StatusSeverity.Info, AppError.MeasFrozenByRecordPlayback);
                #endregion SA-Fixed settings
            }
            return frozen;
        }

        /// <summary>
        /// Negation of IsDoingPlayback that publishes nothing; the swap helpers use this form.
        /// </summary>
        private bool NotFrozenForPlayback(GPSA_Settings s)
        {
            bool frozen = IsDoingPlayback(s.RecPlayControl);
            return !frozen;
        }

        #endregion

        /// <summary>
        /// Zero the time marker when the view changes
        /// </summary>
        /// <param name="s"></param>
        private bool SpectrogramViewChange(GPSA_Settings s, SessionId session)
        {
            // zero the time marker
            s.SpectrogramControl.TimeMkrValue = 0;
            s.SpectrogramControl.DeltaTimeMkrValue = 0;
            // Returns true on every call, matching the coupling delegate signature.
            return true;
        }

        #region FreqComparer Class
        /// <summary>
        /// This is made public since it is required for serialization
        /// </summary>
        public class FreqComparer : IComparer
        {
            #region IComparer Members
            /// <summary>
            /// Orders CorrectionDataSnapshot objects by ascending Frequency for IComparer-based
            /// sorts such as ArrayList.Sort. Any other argument throws ArgumentException, null
            /// included, because the is test fails on null; x is checked before y.
            /// </summary>
            public int Compare(object x, object y)
            {
                CorrectionDataSnapshot xObj;
                if (x is CorrectionDataSnapshot)
                {
                    xObj = x as CorrectionDataSnapshot;
                }
                else
                {
                    throw new System.ArgumentException("Object is not of type CorrectionDataSnapshot.");
                }


                CorrectionDataSnapshot yObj;
                if (y is CorrectionDataSnapshot)
                {
                    yObj = y as CorrectionDataSnapshot;
                }
                else
                {
                    throw new System.ArgumentException("Object is not of type CorrectionDataSnapshot.");
                }

                // Negative, zero or positive as x's frequency is below, equal to or above y's.
                return xObj.Frequency.CompareTo(yObj.Frequency);
            }
            #endregion
        }

        #endregion

        #region FlowControl Setting
        /// <summary>
        /// Delegates here come in pairs per snapshot type: the void form performs an action, and
        /// the bool form is a coupling step whose result, like the handlers above, reports a
        /// change.
        /// </summary>
        private delegate void FlowControlActionDelegate(GpsaFlowControlSnapshot s, SessionId session);
        private delegate bool FlowControlCouplingDelegate(GpsaFlowControlSnapshot s, SessionId session);
        #endregion

        #region Fast frequency group
        /// <summary>
        /// Coupling signature over the grouped frequency, flow control and trigger snapshot defined
        /// above.
        /// </summary>
        private delegate bool GuiFreqSettingsCouplingDelegate(GPSA_FastFreqGroupSnapshot s, SessionId session);
        #endregion

        #region SettingsCoupling
        private delegate void SettingsActionDelegate(GPSA_Settings s, SessionId session);
        private delegate bool SettingsCouplingDelegate(GPSA_Settings s, SessionId session);
        #endregion

        #region Recall (settings, factory presets, etc.)
        private delegate void RecallActionDelegate(GPSA_RecallSnapshot s, SessionId session);
        private delegate bool RecallCouplingDelegate(GPSA_RecallSnapshot s, SessionId session);
        #endregion

        #region Record playback

        private delegate void RecPlayActionDelegate(RecordPlaybackControlSnapshot s, SessionId session);
        private delegate bool RecPlayCouplingDelegate(RecordPlaybackControlSnapshot s, SessionId session);
        #endregion RecordPlayback

        #region Record playback position setting ...
        private delegate void RecPlayPositionActionDelegate(RecPlayPositionIOSnapshot s, SessionId session);
        private delegate bool RecPlayPositionCouplingDelegate(RecPlayPositionIOSnapshot s, SessionId session);
        #endregion Record playback position setting ...
        #region Trace Settings ...
        private delegate void TraceSettingsActionDelegate(GpsaTraceControlSnapshot s, SessionId session);
        private delegate bool TraceSettingsCouplingDelegate(GpsaTraceControlSnapshot s, SessionId session);
        #endregion Trace Settings ...

        #region SupportAction delegates...
        /// <summary>
        /// Public parameterless callback type; the next region adds a variant taking one bool.
        /// </summary>
        public delegate void SupportActionDelegate();
        #endregion

        #region SupportBoolParmAction Delegates
        public delegate void SupportBoolActionDelegate(bool theBool);
        #endregion

        #region IoDoublePlusAction StuffS
        private delegate void IoDoublePlusActionDelegate(IoDoublePlusGpsaSnapshot ios, SessionId session);
        private delegate bool IoDoublePlusCouplingDelegate(IoDoublePlusGpsaSnapshot ios, SessionId session);
        #endregion

        #region IoDoublePlusTraceAction stuff
        private delegate void IoDoublePlusTraceActionDelegate(IoDoublePlusTraceGpsaSnapshot ios, SessionId session);
        private delegate bool IoDoublePlusTraceCouplingDelegate(IoDoublePlusTraceGpsaSnapshot ios, SessionId session);
        #endregion

        #region special markerupdate
        private delegate bool MkrSettingsCouplingDelegate(GPSA_SpecialMarkerUpdateSnapshot s, SessionId session);
        #endregion

        #region Set/recall custom cable listing...

        /// <summary>
        /// selects which file type is being rolled
        /// </summary>
        public enum CorrFileType : int { CABLES, ANTENNA }

        /// <summary>
        /// Action and change-check signatures over a correction table snapshot, the data that
        /// FreqComparer sorts by frequency.
        /// </summary>
        private delegate void CableActionDelegate(CorrectionSnapshot s, SessionId session);
        private delegate bool CableTableChangedDelegate(CorrectionSnapshot s, SessionId session);
        #endregion Set/recall custom cable listing...

        /// <summary>
        /// Indicates which set of freq/span/start/stop parms is in play
        /// </summary>
        private enum WhichFreqParm
        {
            /// <summary>
            /// Center, span, start and stop are linked: span equals stop minus start around the
            /// center, as PopFromMeasSnap computes them.
            /// </summary>
            wfpCENTER,
            wfpSPAN,
            wfpSTART,
            wfpSTOP
        }
    }
}
