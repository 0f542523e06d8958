/*
 * Builds eight groups of settings, each a DataElementGroup subclass whose constructor creates
 * typed data elements with a default value, a fixed accuracy and, for most numeric ones, lower and
 * upper limits, then hands them to Populate together with a matching snapshot type. Every
 * constructor follows the same order: it prepares accuracies and helper values, creates the
 * elements, attaches any step providers, and calls Populate last with each element it exposed as a
 * property. Properties have private setters, so the elements are fixed once construction ends.
 * Apart from static values in Constants, only the tune-and-listen group reads outside state while
 * it is built: a singleton calibration grid.
 */
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
    /// <summary>
    /// Trigger settings start in free-run with a positive slope, and both the delay and the
    /// auto-trigger switches are off. The two time values share the limits 0 to 65 but differ in
    /// accuracy.
    /// </summary>
    public class GpsaTriggerControlGroup : DataElementGroup {

        public EnumDataElement TriggerType { get; private set; }
        public EnumDataElement TriggerSlope { get; private set; }
        public BooleanDataElement TriggerDelayOn { get; private set; }
        public TimeDataElement TriggerDelay { get; private set; }
        public DoubleDataElement TriggerLevel_dBm { get; private set; }
        public BooleanDataElement AutoTriggerOn { get; private set; }
        public TimeDataElement AutoTriggerTime { get; private set; }

        public GpsaTriggerControlGroup() {

            // The trigger delay gets a finer fixed accuracy (7) than the auto-trigger time (3).
            // Each accuracy object is created once and passed straight into its element.
            Accuracy trigTimeAccuracy = AccuracyFactory.Fixed( 7 );
            Accuracy autoTrigTimeAccuracy = AccuracyFactory.Fixed( 3 );

            TriggerType = new EnumDataElement( TriggerTypeEnum.Freerun );
            TriggerSlope = new EnumDataElement( TriggerSlopeEnum.Positive );
            TriggerDelayOn = new BooleanDataElement( false );
            // Arguments run default, accuracy, lower limit, upper limit. Here the delay starts at
            // 0, which is also its lower bound.
            TriggerDelay = new TimeDataElement( 0, trigTimeAccuracy, 0, 65 );
            // Level defaults to -20 within -150 to 30, with a fixed accuracy of 2.
            TriggerLevel_dBm = new DoubleDataElement( -20, AccuracyFactory.Fixed( 2 ), -150, 30 );
            AutoTriggerOn = new BooleanDataElement( false );
            AutoTriggerTime = new TimeDataElement( 1, autoTrigTimeAccuracy, 0, 65 );

            // Stepping the delay walks the explicit list in Constants rather than adding a
            // constant increment. The auto-trigger time below does the same with its own list.
            TriggerDelay.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.TrigDelayTimeStepSeq ) );

            AutoTriggerTime.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.AutoTrigTimeStepSeq ) );

            // The snapshot type is passed with the elements, listed in the same order as the
            // properties are declared.
            Populate( typeof( GpsaTriggerControlSnapshot ),
                      TriggerType,
                      TriggerSlope,
                      TriggerDelayOn,
                      TriggerDelay,
                      TriggerLevel_dBm,
                      AutoTriggerOn,
                      AutoTriggerTime );
        }
    }
                     
    /// <summary>
    /// Independent source settings start disabled, in CW mode, with a 3 GHz frequency default and
    /// 10 for attenuation.
    /// </summary>
    public class GpsaSourceControlGroup : DataElementGroup {
       
        public BooleanDataElement IndepSourceEnable { get; private set; }
        public EnumDataElement IndepSourceMode { get; private set; }
        public FrequencyDataElement IndepSourceCwFrequency { get; private set; }
        public DbmDataElement IndepSourceAttenuation { get; private set; }
        public BooleanDataElement IndepSourceNormalizeOn { get; private set; }


        public GpsaSourceControlGroup() {

            Accuracy indepFrequencyAccuracy = AccuracyFactory.Fixed( 0 );
            // The upper frequency limit follows the licensed range in Constants, so the 3 GHz
            // default is only valid while that range reaches at least 3e9.
            double minFrequency = 2.0e6;
            double maxFrequency = Constants.LicensedMaxFreqRange;

            IndepSourceEnable = new BooleanDataElement( false );
            IndepSourceMode = new EnumDataElement( IndependentSourceMode.IndepCW );
            IndepSourceCwFrequency = new FrequencyDataElement( 3.0e9, indepFrequencyAccuracy, minFrequency, maxFrequency );
            DbmDataElement attMaxConstraint = new DbmDataElement( 0, indepFrequencyAccuracy ); // no imped or max constraint
            // Attenuation is limited to 0 to 31. The null and attMaxConstraint fill the two
            // trailing parameters, and attMaxConstraint is built only to be passed here, never to
            // Populate. The element reuses the same Fixed(0) accuracy object as the frequency.
            IndepSourceAttenuation = new DbmDataElement( 10, indepFrequencyAccuracy, 0, 
                                                                                     31, 
                                                                                                            null, attMaxConstraint );
            // A linear step of 2.0 means one step from the default 10 reaches 8 or 12.
            IndepSourceAttenuation.StepProvider = new LinearSequenceProvider( 2.0 );
            IndepSourceNormalizeOn = new BooleanDataElement( false );

            Populate( typeof( GpsaSourceControlSnapshot ),
                      IndepSourceEnable,
                      IndepSourceMode,
                      IndepSourceCwFrequency,
                      IndepSourceAttenuation,
                      IndepSourceNormalizeOn );
        }
    }

    /// <summary>
    /// Diagnostic settings default almost everything to automatic. Spur dodging is on, simulation
    /// is off, adjustment is in precision mode and the second IF width is wide.
    /// </summary>
    public class GpsaDiagnosticControlGroup : DataElementGroup {

        public EnumDataElement IFBWSelection { get; private set; }
        public IntDataElement BandLock { get; private set; }
        public DbmDataElement IfAttenuation { get; private set; }
        public EnumDataElement VCOResMode { get; private set; }
        public BooleanDataElement EnableSpurDodging { get; private set; }
        public EnumDataElement SaGainCompensation { get; private set; }
        public EnumDataElement SaRfCompensation { get; private set; }
        public EnumDataElement SaIfCompensation { get; private set; }
        public EnumDataElement SaTempCompensation { get; private set; }
        public EnumDataElement AdjustmentMode { get; private set; }
        public EnumDataElement SimulationMode { get; private set; }
        public EnumDataElement SecondIfWidth { get; private set; }

        public GpsaDiagnosticControlGroup() {

            // One Fixed(0) accuracy object serves both the IF attenuation element and its
            // constraint.
            Accuracy accuracy = AccuracyFactory.Fixed( 0 );

            // no imped or max constraint
            DbmDataElement attMaxConstraint = new DbmDataElement( 0, accuracy );

            IFBWSelection = new EnumDataElement( IFBandwidthSelection.Auto );
            // BandLock gets only a default of 0; no limits are passed to it.
            BandLock = new IntDataElement( 0 );
            // Both the default and the lower limit are -1, so the element starts at its lowest
            // allowed value. The upper limit comes from Constants.MAX_IFATTEN.
            IfAttenuation = new DbmDataElement( -1, accuracy, -1, Constants.MAX_IFATTEN, null, attMaxConstraint );
            // Steps of 1 move from the default -1 to 0, then 1, and so on up to the upper limit.
            IfAttenuation.StepProvider = new LinearSequenceProvider( 1 );
            VCOResMode = new EnumDataElement( VCOResolutionMode.Auto );
            EnableSpurDodging = new BooleanDataElement( true );
            SaGainCompensation = new EnumDataElement( CompensationControlMode.Auto );
            SaRfCompensation = new EnumDataElement( CompensationControlMode.Auto );
            SaIfCompensation = new EnumDataElement( CompensationControlMode.Auto );
            SaTempCompensation = new EnumDataElement( CompensationControlMode.Auto );
            AdjustmentMode = new EnumDataElement( AdjustmentModeEnum.Precision );
            SimulationMode = new EnumDataElement( DiagSimMode.Off );
            SecondIfWidth = new EnumDataElement( SecondIfWidthMode.Wide_25M );

            Populate( typeof( GpsaDiagnosticControlSnapshot ), 
                      IFBWSelection,
                      BandLock,
                      IfAttenuation,
                      VCOResMode,
                      EnableSpurDodging,
                      SaGainCompensation,
                      SaRfCompensation,
                      SaIfCompensation,
                      SaTempCompensation,
                      AdjustmentMode,
                      SimulationMode,
                      SecondIfWidth );
        }
    }

    /// <summary>
    /// Measurement values swapped out as one group. Span starts at 100e6, within the SaMinSpan to
    /// SaMaxSpan limits.
    /// </summary>
    public class GpsaMeasSwapoutGroup : DataElementGroup {

        public FrequencyDataElement SpanFrequency { get; private set; }
        public FrequencyDataElement ResolutionBandwidth { get; private set; }
        public BooleanDataElement ResolutionBandwidthAuto { get; private set; }
        public FrequencyDataElement VideoBandwidth { get; private set; }
        public BooleanDataElement VideoBandwidthAuto { get; private set; }
        public IntDataElement NumberOfPoints { get; private set; }
        public EnumDataElement TriggerType { get; private set; }
        public EnumDataElement DetectorMode { get; private set; }
        public IntDataElement MinimumDwellPerBin { get; private set; }
        public BooleanDataElement AutoDwell { get; private set; }
        public EnumDataElement AverageType { get; private set; }
        public IntDataElement AvgOrHoldNumber { get; private set; }
        public EnumDataElement TraceOneState { get; private set; }
        public EnumDataElement LastUseRadioChannelStandard { get; private set; }

        public GpsaMeasSwapoutGroup() {

            Accuracy spanAccuracy = AccuracyFactory.Fixed( 0 );
            // RBW and VBW share a Fixed(1) accuracy, a default of one Constants.MegaHertz and
            // limits of 1 to twice that value.
            Accuracy rbwVbwAccuracy = AccuracyFactory.Fixed( 1 );

            SpanFrequency = new FrequencyDataElement( 100000000.0, spanAccuracy, Constants.SaMinSpan,     Constants.SaMaxSpan );
            ResolutionBandwidth = new FrequencyDataElement( Constants.MegaHertz, rbwVbwAccuracy, 1, 2 * Constants.MegaHertz );
            ResolutionBandwidthAuto = new BooleanDataElement( true );
            VideoBandwidth = new FrequencyDataElement( Constants.MegaHertz,      rbwVbwAccuracy, 1, 2 * Constants.MegaHertz );
            VideoBandwidthAuto = new BooleanDataElement( true );
            // Points default to 401, with limits of 3 to 10001.
            NumberOfPoints = new IntDataElement( 401, 3, 10001 );
            TriggerType = new EnumDataElement( TriggerTypeEnum.Freerun );
            DetectorMode = new EnumDataElement( DetectionMode.Auto );
            // Dwell per bin starts at its lower limit of 1 and can reach 5000; automatic dwell is
            // on by default.
            MinimumDwellPerBin = new IntDataElement( 1, 1, 5000 );
            AutoDwell = new BooleanDataElement( true );
            AverageType = new EnumDataElement( AverageTypeEnum.Auto );
            // The averaging or hold count defaults to 10, within 1 to 10000.
            AvgOrHoldNumber = new IntDataElement( 10, 1, 10000 );
            TraceOneState = new EnumDataElement( TraceState.Writing );
            LastUseRadioChannelStandard = new EnumDataElement( SaRadioChannelStandard.None );

            Populate( typeof( GpsaMeasSwapoutSnapshot ),
                      SpanFrequency,
                      ResolutionBandwidth,
                      ResolutionBandwidthAuto,
                      VideoBandwidth,
                      VideoBandwidthAuto,
                      NumberOfPoints,
                      TriggerType,
                      DetectorMode,
                      MinimumDwellPerBin,
                      AutoDwell,
                      AverageType,
                      AvgOrHoldNumber,
                      TraceOneState,
                      LastUseRadioChannelStandard );
        }
    }

    /// <summary>
    /// One instance is created per offset number, and that number only affects the defaults of
    /// state and frequency.
    /// </summary>
    public class GpsaAcpOffsetGroup : DataElementGroup {

        public BooleanDataElement OffsetState { get; private set; }
        public FrequencyDataElement OffsetFrequency { get; private set; }
        public FrequencyDataElement RefBandwidth { get; private set; }

        public GpsaAcpOffsetGroup( int offsetNum ) {

            // Offset numbers of 1 or less, including 0 and negatives, start enabled at 3.0e6. For
            // example, offsetNum 1 gives on at 3e6, while offsetNum 2 gives off at 0.
            double offsetFreqDefaultValue = ( offsetNum <= 1 ) ? 3.0e6 : 0.0;
            bool offsetStateDefaultValue = ( offsetNum <= 1 ) ? true : false;

            OffsetState = new BooleanDataElement( offsetStateDefaultValue );
            // Frequency limits and the step list both come from Constants. The off default of 0
            // still has to fall within MinAcpOffsetFreq to MaxAcpOffsetFreq.
            OffsetFrequency = new FrequencyDataElement( offsetFreqDefaultValue, new FixedAccuracy( 1 ), Constants.MinAcpOffsetFreq, Constants.MaxAcpOffsetFreq );
            OffsetFrequency.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.AcpOffsetFreqSeq ) );
            // Reference bandwidth defaults to 2.0e6 for every offset and steps through the
            // integration-bandwidth list.
            RefBandwidth = new FrequencyDataElement( 2.0e6, new FixedAccuracy( 1 ), Constants.MinIntegrationBW, Constants.MaxIntegrationBW );
            RefBandwidth.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.IntegrationBwSeq ) );
            DbmDataElement maxPowerRefConstraint = new DbmDataElement( 0, AccuracyFactory.Fixed(0) );

            Populate( typeof( GpsaAcpOffsetSnapshot ),
                      OffsetState,
                      OffsetFrequency,
                      RefBandwidth
            );
        }
    }

    /// <summary>
    /// The positive and negative limits use identical settings: default 0, limits -1000 to 500,
    /// fixed accuracy 2, and a step of 1.
    /// </summary>
    public class GpsaAcpOffsetLimitGroup : DataElementGroup {

        public DbcDbmDataElement PositiveLimit { get; private set; }
        public DbcDbmDataElement NegativeLimit { get; private set; }

        public GpsaAcpOffsetLimitGroup() {

            // A single constraint instance is passed to both limits, so the two elements share
            // that one object.
            DbcDbmDataElement maxPowerLimitConstraint = new DbcDbmDataElement( 0, AccuracyFactory.Fixed( 2 ) );

            PositiveLimit = new DbcDbmDataElement( 0, AccuracyFactory.Fixed( 2 ), -1000, 500, null, maxPowerLimitConstraint );
            PositiveLimit.StepProvider = new LinearSequenceProvider( 1 );

            NegativeLimit = new DbcDbmDataElement( 0, AccuracyFactory.Fixed( 2 ), -1000, 500, null, maxPowerLimitConstraint );
            NegativeLimit.StepProvider = new LinearSequenceProvider( 1 );

            Populate( typeof( GpsaAcpOffsetLimitSnapshot ),
                      PositiveLimit,
                      NegativeLimit );
        }
    }

    /// <summary>
    /// Tune-and-listen settings start with demodulation on, AM, listen time 2.5, volume 60 of 0 to
    /// 100, and the volume control idle.
    /// </summary>
    public class GpsaTnLControlGroup : DataElementGroup {

        public BooleanDataElement DemodOn { get; private set; }
        public TimeDataElement ListenTime { get; private set; }
        public EnumDataElement DemodType { get; private set; }
        public DoubleDataElement TuneFrequency { get; private set; }
        public DoubleDataElement AudioVolume { get; private set; }
        public EnumDataElement VolumeControlState { get; private set; }

        /// <summary>
        /// Static and shared by every instance. Its 17 entries run from 0.1 to 100, matching the
        /// ListenTime limits, so stepping never leaves the allowed range.
        /// </summary>
        private static double[] ListenTimeStepSeq = new double[] { 0.1, 0.25, 0.5, 0.75, 1, 2.5, 5, 7.5, 10, 15, 20, 25, 30, 40, 50, 75, 100 };

        public GpsaTnLControlGroup() {

            double minFreq = 0;
            double maxFreq = Constants.LicensedMaxFreqRange;
            Accuracy tuneFrequencyAccuracy = AccuracyFactory.Fixed( 0 );

            // The singleton calibration grid is read at construction, so the frequency limits
            // reflect its state at that moment. A later change to the grid does not alter an
            // existing group.
            FILiteNameSpace.CalFileGrid bandOptionGrid = FILiteNameSpace.CalFileGrid.Instance;
            // With the RF preselector present, the upper edge grows by 500 MHz, and the midpoint
            // default below rises by 250 MHz.
            if( bandOptionGrid.getBoolValue( FILiteNameSpace.GridTag.RFPreselector ) )
                maxFreq += 500.0 * Constants.MegaHertz;

            //Set values to be within the range 0 to 'maxFreq' inclusive.
            // Default tune frequency is the midpoint of 0..maxFreq, so it moves with the licensed
            // range and the preselector extension rather than being a fixed number.
            double freqInSpec = ( minFreq + maxFreq ) / 2;

            //Tuning limits extend 100MHz beyond both edges of the range.
            double freqOutSpecLow = minFreq - Constants.SA_FREQ_OVERRANGE;
            // Because minFreq is 0, the lower tuning limit ends up below zero by the overrange
            // amount.
            double freqOutSpecHigh = maxFreq + Constants.SA_FREQ_OVERRANGE;

            DemodOn = new BooleanDataElement( true );
            ListenTime = new TimeDataElement( 2.5, AccuracyFactory.Fixed( 3 ), 0.1, 100 );
            ListenTime.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( ListenTimeStepSeq ) );
            DemodType = new EnumDataElement( SaTuneAndListenDemodType.AM );
            // The property is typed DoubleDataElement but holds a FrequencyDataElement built with
            // the computed midpoint default and extended limits.
            TuneFrequency = new FrequencyDataElement( freqInSpec, tuneFrequencyAccuracy, freqOutSpecLow, freqOutSpecHigh );
            AudioVolume = new DoubleDataElement( 60, AccuracyFactory.Fixed( 0 ), 0, 100 );
            VolumeControlState = new EnumDataElement( VolumeState.Idle );

            Populate( typeof( GpsaTnLControlSnapshot ),
                      DemodOn,
                      ListenTime,
                      DemodType,
                      TuneFrequency,
                      AudioVolume,
                      VolumeControlState );
        }
    }

    /// <summary>
    /// Spectrogram settings start in overlay view with a moderate waterfall angle and the time
    /// markers off.
    /// </summary>
    public class GpsaSpectrogramControlGroup : DataElementGroup {

        public EnumDataElement SpectrogramView { get; private set; }
        public EnumDataElement WaterfallAngle { get; private set; }
        public DoubleDataElement RedPowerLevel { get; private set; }
        public DoubleDataElement BluePowerLevel { get; private set; }
        public EnumDataElement TimeMarkerState { get; private set; }
        public BooleanDataElement DeltaTimeMkrEnabled { get; private set; }
        public DoubleDataElement TimeMkrValue { get; private set; }
        public DoubleDataElement DeltaTimeMkrValue { get; private set; }

        public GpsaSpectrogramControlGroup() {

            SpectrogramView = new EnumDataElement( SaSpectrogramView.Overlay );
            WaterfallAngle = new EnumDataElement( SaWaterfallAngle.Moderate );
            //Note:  Though red and blue arent' dBm types, this number works for either.
            RedPowerLevel = new DbmDataElement( -50.0, AccuracyFactory.Fixed( 2 ), -150.0, 30.0 );
            // Blue defaults 40 below red (-90 against -50), and both share the limits -150 to 30.
            BluePowerLevel = new DbmDataElement( -90.0, AccuracyFactory.Fixed( 2 ), -150.0, 30.0 );
            TimeMarkerState = new EnumDataElement( SaTimeMarkerState.Off );
            DeltaTimeMkrEnabled = new BooleanDataElement( false );

            // Both marker values run from 0 to 1000 in linear steps of 5. They are created delta
            // first, but Populate receives them in declaration order, with TimeMkrValue ahead of
            // DeltaTimeMkrValue.
            DeltaTimeMkrValue = new DoubleDataElement( 0.0, AccuracyFactory.Fixed( 0 ), 0.0, 1000.0 );
            DeltaTimeMkrValue.StepProvider = new LinearSequenceProvider( 5.0 );
            TimeMkrValue = new DoubleDataElement( 0.0, AccuracyFactory.Fixed( 0 ), 0.0, 1000.0 );
            TimeMkrValue.StepProvider = new LinearSequenceProvider( 5.0 );

            Populate( typeof( GpsaSpectrogramControlSnapshot ),
                      SpectrogramView,
                      WaterfallAngle,
                      RedPowerLevel,
                      BluePowerLevel,
                      TimeMarkerState,
                      DeltaTimeMkrEnabled,
                      TimeMkrValue,
                      DeltaTimeMkrValue );
        }
    }
}
