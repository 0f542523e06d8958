/*
 * Holds trace and display settings: per-trace states, the selected and active trace counts,
 * amplitude units and scale, reference level and position, and amplitude-correction file choices.
 * The constructor sizes the trace-state array from Constants.NumTraces, sets every default and
 * limit, and registers all elements with Populate against GpsaTraceControlSnapshot in one call. A
 * static helper picks the next coarser scale per division from a finer table than the one used for
 * manual stepping.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
	using Agilent.Cdf.Api.UI;
	using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
	using Agilent.CYVOTOR.Explorer.Utility;

	public class GpsaTraceControlGroup: DataElementGroup {
		//-------Measurement Related Controls-------//
		
		public EnumDataElement CurrentTraceState {
			get;
			private set;
		}

		public IntDataElement SelectedTraceNum {
			get;
			private set;
		}

		public IntDataElement NumActiveTraces {
			get;
			private set;
		}

		/// <summary>
		/// There is one element per trace, indexed from 0, while SelectedTraceNum counts from 1;
		/// the whole array goes to Populate as one entry.
		/// </summary>
		public EnumDataElement[] TheTraceStates {
			get;
			private set;
		}

		//-------End Of Measurement Related Controls-------//

//-------View Related Controls-------//



        public EnumDataElement OutputAmplitudeScale {
			get;
			private set;
		}

        public EnumDataElement PresentationAmplitudeUnit {
			get;
			private set;
		}

		public EnumDataElement MechanicalAmplitudeUnit {
			get;
			private set;
		}

		public EnumDataElement FlexiAmplitudeUnit {
			get;
			private set;
		}

		public DoubleDataElement ReferenceLevel_dBm {
			get;
			private set;
		}

		public FlexiYDataElement ScalePerDivision_dB {
			get;
			private set;
		}
		
		/// <summary>
		/// Scans the ascending auto table and returns the first entry strictly greater than scale,
		/// so 0.6 gives 0.7 and 0.7 gives 1.0; at or above 100.0 no entry qualifies and the input
		/// comes back unchanged.
		/// </summary>
		public static double getNextLargerAutoScalePerDivTableEntry( double scale ) {
			double nextScale = scale;
			int i = 0;
			for( i = 0; i < AutoScalePerDivSteps.Length; i++ ) {
				double log_scaletablevalue = AutoScalePerDivSteps[ i ];
				if( scale < log_scaletablevalue ) {
					nextScale = log_scaletablevalue;
					break;
				}
			}
			
			return nextScale;
		}	
		
		/// <summary>
		/// Both tables span 0.01 to 100, matching the limits on ScalePerDivision_dB; the 25-entry
		/// auto table adds the 1.5, 3 and 7 steps per decade that the 13-entry manual table lacks.
		/// </summary>
		private static double[] AutoScalePerDivSteps = { 0.01, 0.015, 0.02, 0.03, 0.05, 0.07, 0.1, 0.15, 0.2, 0.3, 0.5, 0.7, 1.0, 1.5, 2.0, 3.0, 5.0, 7.0, 10.0, 15.0, 20.0, 30.0, 50.0, 70.0, 100.0 }; 
        private static double[] ScalePerDivSteps = { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0 }; 
				
		public IntDataElement ReferencePosition {
			get;
			private set;
		}
		
		public BooleanDataElement AmplitudeCorrectionsOn {
			get;
			private set;
		}

		public BooleanDataElement AntennaAmpcorLoadEnable {
			get;
			private set;
		}

		public BooleanDataElement CableAmpcorLoadEnable {
			get;
			private set;
		}

		public IntDataElement AntennaAmpcorAuxFileDex {
			get;
			private set;
		}

		public IntDataElement CableAmpcorAuxFileDex {
			get;
			private set;
		}

		
		/// <summary>
		/// These two setters are public, but Populate receives the element objects present at
		/// construction, so assigning a new element afterward leaves the registered one in place.
		/// </summary>
		public EnumDataElement CorrectionFileStorageDevice {
			get;
			set;
		}
		
		public EnumDataElement AntennaTransducerUnit {
			get;
			set;
		}
		
		public StringDataElement CableCorrectionsFileName {
			get;
			private set;
		}

		public StringDataElement AntennaCorrectionsFileName {
			get;
			private set;
		}

		//-------End Of View Related Controls-------//

		public GpsaTraceControlGroup() {
			int numTraces = Constants.NumTraces;			
			TheTraceStates = new EnumDataElement[ numTraces ];
			// Index 0 starts in Write and all others Blank; with a NumTraces of 4 that gives
			// Write, Blank, Blank, Blank, with NumActiveTraces defaulting to 4 and
			// SelectedTraceNum to 1.
			for ( int _traceIndex = 0; _traceIndex < numTraces; _traceIndex++ ) {
				TraceState _state = (_traceIndex == 0) ? TraceState.Write : TraceState.Blank;
				TheTraceStates[ _traceIndex ] 
					= new EnumDataElement( _state );
			}		

			CurrentTraceState = new EnumDataElement( TraceState.Write );
			SelectedTraceNum = new IntDataElement( 1, 1d, (double)numTraces );
			NumActiveTraces = new IntDataElement( numTraces, 1d, (double)numTraces );
			
			OutputAmplitudeScale = new EnumDataElement( AmplitudeScaleType.Log );
			PresentationAmplitudeUnit = new EnumDataElement( YAxisUnit.DBM );
			MechanicalAmplitudeUnit = new EnumDataElement( YAxisUnit.DBM );
			FlexiAmplitudeUnit = new EnumDataElement(FlexiYUnitEnum.dB);

			// The reference level runs from -200 to 100 with 15 fixed digits and steps by 1.
			ReferenceLevel_dBm = new DoubleDataElement(0.0, 
				AccuracyFactory.Fixed(15),
                (NumericConstraint)( -200.0 ),
                (NumericConstraint)( 100.0 ));
			ReferenceLevel_dBm.StepProvider = new LinearSequenceProvider( 1.0 );
			
		    // Scale per division defaults to 10 in RelDB within 0.01 to 100, stepping through the
		    // manual table above.
		    ScalePerDivision_dB = new FlexiYDataElement(10.0, 
			 	FlexiYUnitEnum.RelDB, 
				AccuracyFactory.Fixed(4), // '4' digits precision
                (NumericConstraint)0.01,
                (NumericConstraint)100.0); 
			ScalePerDivision_dB.StepProvider = new ExplicitSequenceProvider( new ExplicitSequence( ScalePerDivSteps ) );


			// The reference position is an integer from 0 to 10 that defaults to 0 and steps by 1.
			ReferencePosition = new IntDataElement(0, 0, 10.0);
		    ReferencePosition.StepProvider = new LinearSequenceProvider( 1.0 );

			// Corrections start off with neither file load enabled; the aux file indexes run from
			// 1 to 9, and the file names default to fixed strings.
			AmplitudeCorrectionsOn = new BooleanDataElement( false );
			AntennaAmpcorLoadEnable = new BooleanDataElement( false );
			CableAmpcorLoadEnable = new BooleanDataElement( false );
			AntennaAmpcorAuxFileDex = new IntDataElement( 1, 1.0, 9.0 );
			CableAmpcorAuxFileDex = new IntDataElement( 1, 1.0, 9.0 );
			CorrectionFileStorageDevice = new EnumDataElement( FileSystemStorageDevice.Internal );
			// default(YAxisUnit) is the enum's zero-valued member.
			AntennaTransducerUnit = new EnumDataElement( default( YAxisUnit ) );
			CableCorrectionsFileName = new StringDataElement( "MyCable");			
			AntennaCorrectionsFileName = new StringDataElement( "MyAntenna");
			
			Populate(
				typeof( GpsaTraceControlSnapshot ),
				new object[] {
			            			CurrentTraceState, 
			            			SelectedTraceNum, 
			            			NumActiveTraces,
									TheTraceStates,
									OutputAmplitudeScale,
									PresentationAmplitudeUnit,
									MechanicalAmplitudeUnit,
									FlexiAmplitudeUnit,
									ReferenceLevel_dBm, 
									ScalePerDivision_dB, 
									ReferencePosition,
									AmplitudeCorrectionsOn,
									AntennaAmpcorLoadEnable,
									CableAmpcorLoadEnable,
									AntennaAmpcorAuxFileDex,
									CableAmpcorAuxFileDex,
									CorrectionFileStorageDevice,
									AntennaTransducerUnit,
									CableCorrectionsFileName,
									AntennaCorrectionsFileName
									}
			);
		}
    }
}
