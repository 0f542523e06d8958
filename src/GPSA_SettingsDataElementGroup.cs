/*
 * Builds the full settings tree for the spectrum analyzer application: one data element per
 * setting, each with a default value, numeric limits, display accuracy and a step source, plus
 * nested control groups for flow, trace, trigger, source, diagnostics and other measurement modes.
 * The constructor derives the frequency limits from Constants.LicensedMaxFreqRange and the
 * calibration grid's preselector flag. It applies those limits to start, stop, center, span and
 * step size, and writes them back to static fields on Constants. Nothing is handed to the base
 * group's Populate until Repopulate runs.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
    using System;
    using Agilent.Cdf.Api.UI;
    using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
    using Agilent.CYVOTOR.Explorer.Utility;
    using FILiteNameSpace;



    public class GPSA_SettingsDataElementGroup : DataElementGroup {
        public FrequencyDataElement StartFrequency {
            get;
            private set;
        }
        public FrequencyDataElement StopFrequency {
            get;
            private set;
        }
        public FrequencyDataElement CenterFrequency {
            get;
            private set;
        }
        public FrequencyDataElement SpanFrequency {
            get;
            private set;
        }
        public FrequencyDataElement CentFreqStepSize {
            get;
            private set;
        }
        public FrequencyDataElement ResolutionBandwidth {
            get;
            private set;
        }
        public FrequencyDataElement VideoBandwidth {
            get;
            private set;
        }
        public DbmDataElement RfAttenuation {
            get;
            private set;
        }
        public BooleanDataElement PreampOnState {
            get;
            private set;
        }
        public DbmDataElement ExternalGain_dB {
            get;
            private set;
        }
        public IntDataElement NumberOfPoints {
            get;
            private set;
        }

        public EnumDataElement DetectorMode {
            get;
            private set;
        }
        public IntDataElement MinimumDwellPerBin {
            get;
            private set;
        }

        public TimeDataElement ZspanSweepTime {
            get;
            private set;
        }
        public IntDataElement AvgOrHoldNumber {
            get;
            private set;
        }
        public EnumDataElement AverageType {
            get;
            private set;
        }


        // bluebook support
        public EnumDataElement SaSweepType {
            get;
            private set;
        }
        public IntDataElement UniqueMeasSpecId {          // used with editable error messages and keyword values
            get;
            private set;
        }
        public BooleanDataElement IsInStartStopEntryMode {    // Allows control of popup message content
            get;
            private set;
        }

        public EnumDataElement RfAttenDriveBand {
            get;
            private set;
        }

        /// <summary>
        /// The flow and trace groups call Populate in their own constructors, so they are complete
        /// once built; this class passes each child group to its own Populate as a single entry.
        /// </summary>
        public GpsaFlowControlGroup FlowControl {
            get;
            private set;
        }
        public GpsaTraceControlGroup TraceControl {
            get;
            private set;
        }
        public GpsaTriggerControlGroup TriggerControl {
            get;
            private set;
        }
        public GpsaSourceControlGroup SourceControl {
            get;
            private set;
        }

        /// <summary>
        /// added for Bluebook 1.5 splitting of diagnostic controls so can be cleared separately
        /// </summary>
        public GpsaDiagnosticControlGroup DiagControl {
            get;
            private set;
        }


        // scalar controls
        public BooleanDataElement ResolutionBandwidthAuto {
            get;
            private set;
        }
        public BooleanDataElement VideoBandwidthAuto {
            get;
            private set;
        }
        public BooleanDataElement RfAttenuationAuto {
            get;
            private set;
        }

        // scalar controls
        public BooleanDataElement CentFreqStepAuto {
            get;
            private set;
        }

        public BooleanDataElement AutoDwell {
            get;
            private set;
        }

        /// <summary>
        /// for the UDV grouping measurements
        /// </summary>
        public EnumDataElement ChannelMeasSelect {
            get;
            private set;
        }

        /// <summary>
        /// for the UDV grouping measurements
        /// </summary>
        public EnumDataElement InterferenceMeasSelect {
            get;
            private set;
        }

        /// <summary>
        /// for the UDV grouping measurements
        /// </summary>
        public EnumDataElement TuneAndListenMeasSelect {
            get;
            private set;
        }


        public EnumDataElement RadioChannelStandard {
            get;
            private set;
        }
        public IntDataElement RadioChannelNumberStepSize {
            get;
            private set;
        }
        public EnumDataElement RadioChannelDirection {
            get;
            private set;
        }
        public EnumDataElement RadioCenterTuneEntryUnit {
            get;
            private set;
        }

        public FrequencyDataElement cpIntegratingBW {
            get;
            private set;
        }

        public DoubleDataElement obwPowerPercentage {
            get;
            private set;
        }

        public BooleanDataElement chanmAvgOrHoldNumberEnable {
            get;
            private set;
        }

        public BooleanDataElement chanmRRCFilterOn {
            get;
            private set;
        }

        public DoubleDataElement chanmRRCFilterAlpha {
            get;
            private set;
        }

        public GpsaTnLControlGroup TnLControl {
            get;
            private set;
        }


        public GpsaSpectrogramControlGroup SpectrogramControl {
            get;
            private set;
        }

        public AdjacentChannelPowerControlGroup AcpControl {
            get;
            private set;
        }

        public RecordPlaybackControlGroup RecPlayControl {
            get;
            private set;
        }


        /// <summary>
        /// Child groups are built in the constructor so they exist before Repopulate lists them; the frequency
        /// limits are computed once here and also written to the shared Constants.
        /// </summary>
        public GPSA_SettingsDataElementGroup() {
            FlowControl = new GpsaFlowControlGroup();
            TnLControl = new GpsaTnLControlGroup();
            TraceControl = new GpsaTraceControlGroup();
            TriggerControl = new GpsaTriggerControlGroup();
            SourceControl = new GpsaSourceControlGroup();
            DiagControl = new GpsaDiagnosticControlGroup();

            #region Standard spectrum analyzer features

            // The band always starts at 0 Hz, so the span limit, nominal center and defaults below
            // all reduce to expressions in fmax alone.
            double fmin = 0.0;
            double fmax = Constants.LicensedMaxFreqRange;
            CalFileGrid calGrid = CalFileGrid.Instance;
            // The calibration grid is read once here; the preselector flag only widens the upper
            // edge, and the wider fmax then flows into the stop default, the span limit and the
            // center range.
            if( calGrid.getBoolValue( GridTag.Preselector ) ) {
                // having an MW preselector will allow points to be displayed out into the second
                // range, plus it allows for a small amount of lower f out of band response
                fmax = fmax + 500.0e6;
            }

            double sFreqMax = fmax;
            double sFreqMin = fmin;

            // The default center is the band midpoint; for example, a band from 0 to 3e9 Hz gives
            // 1.5e9 Hz, which agrees with the full-band span default below.
            double fCF = (sFreqMax + sFreqMin) / 2;
            // Start, stop and center may go 100 MHz past either band edge (SA_FREQ_OVERRANGE), so the
            // minimum is negative when the band starts at 0 Hz.
            double fCFMin = sFreqMin - Constants.SA_FREQ_OVERRANGE;          // allow funed CF out past end of band
            double fCFMax = sFreqMax + Constants.SA_FREQ_OVERRANGE;
            double fSpanMax = sFreqMax - sFreqMin; // doesn't allow out of band spans
            double fSpanMin = Constants.SaMinSpan; // allow true zero span entry

            // These static writes are repeated on every construction; SaNominalCF comes out equal
            // to fCF because fmin and sFreqMin are both 0.
            Constants.SaMaxFreq = fCFMax;
            Constants.SaMinFreq = fCFMin;
            Constants.SaMaxSpan = fSpanMax;
            Constants.SaNominalCF = fmin + fSpanMax / 2.0;

            // Start, stop and center share the one range [fCFMin, fCFMax], which is wider than the
            // band on both sides, and all three step linearly by 100e3; start defaults to the band
            // bottom and stop to the band top.
            StartFrequency = new FrequencyDataElement( sFreqMin, AccuracyFactory.Fixed( 0 ),
                (NumericConstraint)fCFMin, (NumericConstraint)fCFMax );
            StartFrequency.StepProvider = new LinearSequenceProvider( 100e3 );

            StopFrequency = new FrequencyDataElement( sFreqMax, AccuracyFactory.Fixed( 0 ),
                (NumericConstraint)fCFMin, (NumericConstraint)fCFMax );
            StopFrequency.StepProvider = new LinearSequenceProvider( 100e3 );

            CenterFrequency = new FrequencyDataElement( fCF, AccuracyFactory.Fixed( 0 ),
                (NumericConstraint)fCFMin, (NumericConstraint)fCFMax );
            CenterFrequency.StepProvider = new LinearSequenceProvider( 100e3 );

            // The step-size floor is 1 Hz and its ceiling reuses the center maximum; the default
            // is a tenth of the band, so a 0 to 3e9 Hz band gives 3e8 Hz.
            double fCfStepMin = 1.0;   // min step size Hz per click
            CentFreqStepSize = new FrequencyDataElement( (sFreqMax - sFreqMin) / 10,
                AccuracyFactory.Fixed( 0 ), (NumericConstraint)fCfStepMin, (NumericConstraint)fCFMax );
            CentFreqStepAuto = new BooleanDataElement( true );

            // Span defaults to the full band and is capped at it, the floor comes from SaMinSpan,
            // and steps follow the explicit SpanStepSeq list.
            SpanFrequency = new FrequencyDataElement( sFreqMax - sFreqMin,
                AccuracyFactory.Fixed( 0 ), (NumericConstraint)fSpanMin, (NumericConstraint)fSpanMax );
            SpanFrequency.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.SpanStepSeq ) );



            // Resolution Bandwidth
            Accuracy rbwAccuracy = AccuracyFactory.Fixed( 1 );
            // Sorting makes the sequence ascending and puts the smallest entry at index 0, which
            // becomes the default for both RBW and VBW; an empty table would throw at index 0.
            double[] SaBwSteps = Constants.SaBwSteps;
            System.Array.Sort( SaBwSteps );
            // These limits apply whatever the step table holds, and rbwAccuracy gives one fixed
            // digit.
            NumericConstraint minRBW = 1;
            NumericConstraint maxRBW = 2e6;
            ResolutionBandwidth = new FrequencyDataElement( SaBwSteps[ 0 ], rbwAccuracy, minRBW, maxRBW );
            ResolutionBandwidth.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( SaBwSteps ) );
            ResolutionBandwidthAuto = new BooleanDataElement( true );

            // Video Bandwidth
            VideoBandwidth = new FrequencyDataElement( SaBwSteps[ 0 ], rbwAccuracy, minRBW, maxRBW );
            VideoBandwidth.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( SaBwSteps ) );
            VideoBandwidthAuto = new BooleanDataElement( true );


            // Number Of Points
            int sweepPts = 401;
            // Sweep points default to 401 within 3 to 10001.
            NumericConstraint minSweepPts = 3;
            NumericConstraint maxSweepPts = 10001;
            NumberOfPoints = new IntDataElement( sweepPts, minSweepPts, maxSweepPts );



            // RF Attenuation
            double rfAtten = 10.0;
            Accuracy rfAttenAccuracy = AccuracyFactory.Fixed( 0 );
            // The integer attenuator constants are converted to double before becoming
            // NumericConstraint values; the default is 10 with no decimals, stepping through
            // AttenStepSeq.
            NumericConstraint rfAttenMin = (NumericConstraint)(double)Constants.MIN_RFATTEN;
            NumericConstraint rfAttenMax = (NumericConstraint)((double)Constants.MAX_RFATTEN);
            ImpedanceDataElement externalImpedanceProvider = null;
            // This one unbounded element, fixed at 0.0, is passed as the amplitude provider to
            // both RfAttenuation and ExternalGain_dB, so the two share the same provider instance;
            // neither gets an impedance provider.
            DbmDataElement externalAmplitudeProvider = new DbmDataElement( 0.0, rfAttenAccuracy, null, null );
            RfAttenuation = new DbmDataElement( rfAtten, rfAttenAccuracy, rfAttenMin, rfAttenMax, externalImpedanceProvider, externalAmplitudeProvider );
            RfAttenuation.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.AttenStepSeq ) );
            RfAttenuationAuto = new BooleanDataElement( true );

            // Preamp State
            PreampOnState = new BooleanDataElement( false );

            // set this to a unique id after load file etc
            UniqueMeasSpecId = new IntDataElement( 0, -999999, 999999 );

            // either in start stop entry mode or not... mainly used to control the popup message
            IsInStartStopEntryMode = new BooleanDataElement( false );

            #endregion

            // The averaging or hold count defaults to 10 within 1 to 10000 and steps by 1.
            AvgOrHoldNumber = new IntDataElement( 10,
                (NumericConstraint)1d,
                (NumericConstraint)10000d );
            AvgOrHoldNumber.StepProvider = new LinearSequenceProvider( 1.0 );

            // Detector, averaging type and sweep type all start at their Auto member, and
            // AutoDwell starts true, like the other auto flags here.
            DetectorMode = new EnumDataElement( DetectionMode.Auto );

            AverageType = new EnumDataElement( AverageTypeEnum.Auto );

            // sweep type
            SaSweepType = new EnumDataElement( SASweepType.Auto );

            AutoDwell = new BooleanDataElement( true );

            // External gain accepts -1000 to 1000 with one decimal and steps by 5.
            Accuracy extGainAccuracy = AccuracyFactory.Fixed( 1 );
            NumericConstraint extGainMin = (NumericConstraint)(double)-1000;
            NumericConstraint extGainMax = (NumericConstraint)((double)1000);
            ImpedanceDataElement extGainImpedanceProvider = null;
            ExternalGain_dB = new DbmDataElement( 0.0, extGainAccuracy, extGainMin, extGainMax, extGainImpedanceProvider, externalAmplitudeProvider );
            ExternalGain_dB.StepProvider = new LinearSequenceProvider( 5.0 );

            RfAttenDriveBand = new EnumDataElement( DriveAttenBandSelect.CommonBandUsage );

            #region diag Controls
            // diagnosticAccuracy is used only by ZspanSweepTime; twoDecimalAccuracy is reused for
            // obwPowerPercentage and chanmRRCFilterAlpha.
            Accuracy diagnosticAccuracy = AccuracyFactory.Fixed( 7 );
            Accuracy twoDecimalAccuracy = AccuracyFactory.Fixed( 2 );

            // Minimum dwell defaults to 1 within 1 to 5000, stepping through DwellStepSeq.
            MinimumDwellPerBin = new IntDataElement( 1,
                (NumericConstraint)(double)1,
                (NumericConstraint)(double)5000 );
            MinimumDwellPerBin.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.DwellStepSeq ) );

            // Zero-span sweep time defaults to 2e-3 within 1e-6 to 100, stepping through
            // ZspanSweepTimeStepSeq.
            ZspanSweepTime = new TimeDataElement(2e-3,
                diagnosticAccuracy,
                (NumericConstraint)1e-6,
                (NumericConstraint)100 );
            ZspanSweepTime.StepProvider = new ExplicitSequenceProvider(
                new ExplicitSequence( Constants.ZspanSweepTimeStepSeq ) );
            #endregion

            // Nothing in this constructor reads these three groups, so building them after the
            // elements changes no values set here.
            SpectrogramControl = new GpsaSpectrogramControlGroup();
            AcpControl = new AdjacentChannelPowerControlGroup();
            RecPlayControl = new RecordPlaybackControlGroup();


            #region meas mode Measurements  control settings
            // All three measurement selectors start at None, as does the radio standard; the
            // channel number step is an integer from 1 to 100 that steps by 1.
            ChannelMeasSelect = new EnumDataElement( SaChannelMeasSelect.None );
            InterferenceMeasSelect = new EnumDataElement( SaInterferenceMeasSelect.None );
            TuneAndListenMeasSelect = new EnumDataElement( SaTuneAndListenMeasSelect.None );

            RadioChannelStandard = new EnumDataElement( SaRadioChannelStandard.None );
            RadioChannelNumberStepSize = new IntDataElement( 1, 1, 100 );
            RadioChannelNumberStepSize.StepProvider = new LinearSequenceProvider( 1.0 );
            RadioChannelDirection = new EnumDataElement( SaRadioChannelDirection.Downlink );
            RadioCenterTuneEntryUnit = new EnumDataElement( SaRadioCenterTuneEntryUnit.Frequency );

            // The integrating bandwidth default and limits all come from Constants, with one fixed
            // digit and steps from IntegrationBwSeq.
            cpIntegratingBW = new FrequencyDataElement( Constants.DefaultChannelPowerIBW, new FixedAccuracy( 1 ), (NumericConstraint)Constants.MinIntegrationBW, (NumericConstraint)Constants.MaxIntegrationBW );
            cpIntegratingBW.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( Constants.IntegrationBwSeq ) );

            // extra controls for CHPW, OBW, RRC, OffsetChPower meas
            obwPowerPercentage = new DoubleDataElement( 99.0, twoDecimalAccuracy, (NumericConstraint)10.0, (NumericConstraint)99.99 );
            obwPowerPercentage.StepProvider = new LinearSequenceProvider( 1.0 );           // just an increment... no list
            chanmAvgOrHoldNumberEnable = new BooleanDataElement( true );
            chanmRRCFilterOn = new BooleanDataElement( false );
            // Filter alpha defaults to 0.22 within 0.0 to 1.0 and steps by 0.01; the filter itself
            // starts off.
            chanmRRCFilterAlpha = new DoubleDataElement( 0.22, twoDecimalAccuracy, (NumericConstraint)0.0, (NumericConstraint)1.0 );
            chanmRRCFilterAlpha.StepProvider = new LinearSequenceProvider( 0.01 );           // just an increment... no list

            #endregion


        }



        /// <summary>
        /// Each of the class's 46 properties appears once in this list, and a new property left out
        /// of it is never passed to Populate.
        /// </summary>
        public void Repopulate() {

            Populate(
                typeof( GPSA_Settings ),
                new object[] {
					FlowControl,
                    TnLControl,
					StartFrequency, 
					StopFrequency, 
					ResolutionBandwidth, 
					ResolutionBandwidthAuto, 
					CenterFrequency,
					CentFreqStepSize, 
					CentFreqStepAuto,
					SpanFrequency, 
					NumberOfPoints, 
					VideoBandwidth, 
					VideoBandwidthAuto, 
					RfAttenuation, 
					RfAttenuationAuto, 
					PreampOnState,
					ExternalGain_dB,
					UniqueMeasSpecId,
					IsInStartStopEntryMode,
					RfAttenDriveBand,
					TraceControl,
					TriggerControl,
					AvgOrHoldNumber,
					DetectorMode,
					AverageType,
					SaSweepType,
					AutoDwell,
					MinimumDwellPerBin,
					ZspanSweepTime,
					DiagControl,
					ChannelMeasSelect,
					InterferenceMeasSelect,
					TuneAndListenMeasSelect,
					RadioChannelStandard,
					RadioChannelNumberStepSize,
					RadioChannelDirection,
					RadioCenterTuneEntryUnit,
                    SpectrogramControl,
					cpIntegratingBW,
					obwPowerPercentage,
					chanmAvgOrHoldNumberEnable,
					chanmRRCFilterOn,
					chanmRRCFilterAlpha,
                    AcpControl,
                    RecPlayControl,
                    SourceControl
                }
            );
        }
    }    
}
