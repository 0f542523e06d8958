using System;
using System.Diagnostics;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public class GpsaSpec : System.ICloneable
    {
        /// <summary>
        /// The serializable configuration of the GPSA instance. Or all but a few
        /// small members, these are business as usual class members.
        /// </summary>
        public GPSA_Settings Snapshot { get; set; }

        /// <summary>
        /// These are reconnstructed after a stored configuration is loaded.
        /// The methods that do that, should be isolated from unplanned 
        /// changes to the Snapshot structure.
        /// </summary>
        public GpsaDerived Derived { get; set; }

        public GpsaSpec()
        {
            Snapshot = new GPSA_Settings();
            Derived = new GpsaDerived();
        }

        public GpsaSpec(GPSA_Settings s, GpsaDerived d)
        {
            this.Snapshot = s;
            this.Derived = d;
        }

        public GpsaSpec(GPSA_SettingsDataElementGroup g, GpsaDerived d)
        {
            // Snapshot comes from the panel group's current data; Derived is taken as given and
            // not rebuilt from it.
            this.Snapshot = (GPSA_Settings)g.GetData();
            this.Derived = d;
        }

        public void SnapshotUpdate(GPSA_SettingsDataElementGroup group)
        {
            // Only the snapshot is refreshed here; Derived stays as it was until something
            // recomputes it.
            this.Snapshot = (GPSA_Settings)group.GetData();
        }

        /// <summary>
        /// In the spirit of CDF OOP behavior, this 'GpsaSpec' object should
        /// also be able to be cloned.
        /// MemberwiseClone returns a shallow copy - the Snapshot and Derived
        /// members would refer to the same (NOT cloned!) objects, so those are cloned as well.
        /// </summary>

        public object Clone()
        {
            // Both halves are cloned so that changes to the copy's Snapshot or Derived do not
            // reach the original.
            GpsaSpec result = (GpsaSpec)this.MemberwiseClone();
            result.Snapshot = (GPSA_Settings)this.Snapshot.Clone();
            result.Derived = (GpsaDerived)this.Derived.Clone();
            return result;
        }

        /// <summary>
        /// This number of sweep points is the current configuration.
        /// During record playback, it could be different.
        /// </summary>
        /// <returns></returns>
        public int NumberOfPoints()
        {
            return Derived.NumberOfPoints;
        }

        public bool IsDerivedMeas(SaDerivedMeasSelect meas)
        {
            return Derived.MeasSelect == meas;
        }

        /// <summary>
        /// Configured radio standard name query.
        /// </summary>
        /// <param name="standard"></param>
        /// <returns></returns>
        public bool IsRadioStandard(SaRadioChannelStandard standard)
        {
            return Snapshot.RadioChannelStandard == standard;
        }

        public bool IsNoRadioStandard()
        {
            return Snapshot.RadioChannelStandard == SaRadioChannelStandard.None;
        }

        public bool IsSomeRadioStandard()
        {
            return Snapshot.RadioChannelStandard != SaRadioChannelStandard.None;
        }

        public bool IsSomeChannelMeas()
        {
            return Snapshot.ChannelMeasSelect != SaChannelMeasSelect.None;
        }

        public bool TriggersAllowed()
        {
            // Triggers are allowed in zero span, in FFT sweeps, or in the gated-step simulation
            // mode.
            return Derived.IsZerospanMode ||
                Derived.SweepType == SASweepType.FFT ||
                Snapshot.DiagControl.SimulationMode == DiagSimMode.EnableGatedStep;
        }

        public bool WantDiagnosticTimingOutput()
        {
            DiagSimMode d = Snapshot.DiagControl.SimulationMode;
            // Timing output is wanted for every simulation mode except disabled and gated-step.
            return d != DiagSimMode.Off && d != DiagSimMode.EnableGatedStep;
        }

        public bool TnLDemodPhaseActive()
        {
            // Demodulation only runs when it is not playing back; with the session off, the State
            // value does not matter.
            return (IsDerivedMeas(SaDerivedMeasSelect.TuneAndListen) &&
                Snapshot.TnLControl.DemodOn &&
                ((Snapshot.RecPlayControl.EnableSession == false) ||
                (Snapshot.RecPlayControl.State != SaRpActionState.Playback)));
        }

        public bool ZoomFreqCountPhaseActive()
        {
            return Derived.AnyFreqCountMarker &&
                ((Snapshot.RecPlayControl.EnableSession == false) ||
                (Snapshot.RecPlayControl.State != SaRpActionState.Playback));
        }
        /// <summary>
        /// Source information that would be is needed to make the model provide
        /// good spectrum data buffers.
        /// In an aggregate version of IndependentGpsa, this is the
        /// model version which assumes other parts would take care of
        /// responding to influences from model change events.
        /// Thus this object is used at model construction, _swap_in 
        /// (but not _swapout, admittedly) and Initialize, all times
        /// when the underlying SaTraceProcControl is allocated.
        ///  
        /// It is expected that SA_DerivedMeasurements will
        /// also need this, and a similar mechanism will be used for derived info
        /// such as AverageLength, which depends on resolution BW and trace mode.
        /// </summary>
        /// <returns></returns>
        public SaTraceProcControl DeriveSaTraceProcControl()
        {

            // The point count comes from Derived, not the snapshot, so Derived.NumberOfPoints must
            // be current before this is called.
            SaTraceProcControl sa = new SaTraceProcControl(this.Snapshot.TraceControl.NumActiveTraces, this.NumberOfPoints());
            // Copies only the active trace states; the states array in the snapshot must hold at
            // least NumActiveTraces entries.
            for (int i = 0; i < sa.NumActiveTraces; ++i)
            {
                sa.TheTraceStates[i] = Snapshot.TraceControl.TheTraceStates[i];
            }

            sa.AmplCorrectionsOn = Snapshot.TraceControl.AmplitudeCorrectionsOn;
            sa.AntennaAmpcorEnable = Snapshot.TraceControl.AntennaAmpcorLoadEnable;
            sa.CableAmpcorEnable = Snapshot.TraceControl.CableAmpcorLoadEnable;
            // An index of -1 means no auxiliary correction file when that load is disabled.
            sa.AntennaAuxAmpcorFileDex = Snapshot.TraceControl.AntennaAmpcorLoadEnable ?
                Snapshot.TraceControl.AntennaAmpcorAuxFileDex : -1;
            sa.CableAuxAmpcorFileDex = Snapshot.TraceControl.CableAmpcorLoadEnable ?
                Snapshot.TraceControl.CableAmpcorAuxFileDex : -1;

            sa.IsZerospanMode = Derived.IsZerospanMode;

            sa.StartFrequency = Snapshot.StartFrequency;
            sa.StopFrequency = Snapshot.StopFrequency;
            sa.ZspanSweepTime = Snapshot.ZspanSweepTime;

            // Trace Math Control: limit lines and averaging
            sa.AnyLimitLineOn = Derived.AnyGeneralLimitLineOn;
            sa.IsPowerAverageType = (AverageTypeEnum.PowerAvg == Derived.AverageType);
            sa.AvgOrHoldTerminalCount = Derived.AvgOrHoldTerminalCount;
            sa.AnyTraceAverage = Derived.AnyTraceAverage;

            // Source adjustment is accessed via GPSA but depends on the current tr1 contents,
            // so it can't be obtained in simple GPSA behavior. It needs to be set by aggregate GPSA version.
            sa.NormalizeWithThisTraceDex = Snapshot.SourceControl.IndepSourceNormalizeOn ? 
                Derived.IndepSourceNormalizeWithThisTraceDex : -1;
            sa.NormalizationCountID = Derived.IndepSourceNormalizationCountID;

            // Recorder has to know derived limit info to do trigger.
            int recSourceTraceDex = -1;
            int numTrace = sa.NumActiveTraces;
            SaRpRecordingSource source = Snapshot.RecPlayControl.WhichTraceToRecord;
            // The chosen trace only counts if that many traces are active; for example, Trace3
            // with two active traces leaves the index at -1.
            if ((numTrace >= 4) && (source == SaRpRecordingSource.Trace4))
            {
                recSourceTraceDex = 3;
            }
            else if ((numTrace >= 3) && (source == SaRpRecordingSource.Trace3))
            {
                recSourceTraceDex = 2;
            }
            else if ((numTrace >= 2) && (source == SaRpRecordingSource.Trace2))
            {
                recSourceTraceDex = 1;
            }
            else if (numTrace >= 1 && (source == SaRpRecordingSource.Trace1))
            {
                recSourceTraceDex = 0;
            }
            sa.RecorderSourceTraceDex = recSourceTraceDex;

            return sa;
        }


    }

}
