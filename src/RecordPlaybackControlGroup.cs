using System.Windows.Forms;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    using Agilent.Cdf.Api.UI;
    using Agilent.Cdf.Api;
    using Agilent.CYVOTOR.Interfaces;

    // ===================== Record and Playback Control Panel and Config Management ==========================
    public class RecordPlaybackControlGroup : DataElementGroup
    {
        /// <summary>
        ///  Indicates whether the data set is being recorded to, read from, or neither
        /// </summary>
        public BooleanDataElement EnableSession { get; private set; }
        public EnumDataElement SessionStorageDevice { get; private set; }
        public StringDataElement SessionName { get; private set; }
        /// <summary>
        /// During a record session, data is dumped after this many file records have
        /// accumulated.
        /// </summary>
        public IntDataElement TraceRecordLimit { get; private set; }

        /// <summary>
        /// Controls whether any recording or playback operation is in progress, and which
        /// direction it is going if any is going.
        /// Record/Off/Playback
        /// </summary>
        public EnumDataElement State { get; private set; }
        /// <summary>
        /// To be recorded or played back, this one of the SA traces must be specified by
        /// user command. None* is unimplemented purely-nonsweep measurements may be
        /// recordable or provide playback data in the future.
        /// Trace1/Trace2/Trace3/Trace4/None*
        /// </summary>
        public EnumDataElement WhichTraceToRecord { get; private set; }
        /// <summary>
        /// In sweep records modes, this controls, optionally, the actual progression to
        /// record the next trace. If it is not enabled, then records continue to be recorded
        /// as fast as the data comes from the SA and user interface finishes the snapshot
        /// update and playback initialization. If the Time interval limit is on, then data is
        /// skipped, but the clock sets the max record rate instead. The CYVOTOR might be able to
        /// process derived measurement data adequately for high density sampling. But
        /// plots in the record/playback panel or in long term measurements likely would not
        /// respond significantly enough to be saved to a data file or observed.
        /// </summary>
        public TimeDataElement RecordTimeIntervalSec { get; private set; }
        public BooleanDataElement RecordTimeIntervalOn { get; private set; }
        /// <summary>
        /// When playback is enabled, automatic progression to following records in the sequence
        /// is controlled by this. The ApplicationContainer must honor this as a delay between
        /// onReadNextRecord when AutoRecordIncrement is true.
        /// </summary>
        public TimeDataElement PlaybackTimeIntervalSec { get; private set; }
        public BooleanDataElement PlaybackTimeIntervalOn { get; private set; }
        /// <summary>
        /// During a record opearage, SA scans are typically collected very rapidly so that there
        /// is adequate opportunity to detect any event in time. While scans are being
        /// recorded, typically only a small set of the very last ones recorded are visible,
        /// while recording continues at a rate limited by the cpu processing time. This control
        /// allows the recording to be a longer period and appear to show a continuous
        /// evolution of the data.
        /// </summary>
        public TimeDataElement RecordTimeLimitSec { get; private set; }
        public BooleanDataElement RecordTimeLimitOn { get; private set; }
        /// <summary>
        /// In trig segment record mode, this specifies how many triggers get combined into
        /// one record. If each trigger should be a record, then this should be set to one.
        /// Segment lengths of 0 and queries will behave as setting to segment length 1.
        /// </summary>
        public IntDataElement RecordSegmentLength { get; private set; }
        public BooleanDataElement SegmentRecordingOn { get; private set; }
        /// <summary>
        /// Freq Mask Trigger must be enabled to record on a trigger event.
        /// </summary>
        public BooleanDataElement EnableFreqMaskTrigger { get; private set; }

        public RecordPlaybackControlGroup()
        {
            EnableSession = new BooleanDataElement(false);
            SessionStorageDevice = new EnumDataElement(Agilent.CYVOTOR.Explorer.Utility.FileSystemStorageDevice.LocalFileSystem);
            SessionName = new StringDataElement("Num1");
            // Record limit runs from 1 to one million records, with a default of 1000 and steps of
            // 10.
            TraceRecordLimit = new IntDataElement(1000, 1.0, Constants.MAX_ALLOWABLE_RECORDED_TRACES);
            TraceRecordLimit.StepProvider = new LinearSequenceProvider(10.0);

            State = new EnumDataElement(SaRpActionState.Off);
            // The default source is raw measurement data rather than a trace, so
            // DeriveSaTraceProcControl gives a recorder trace index of -1 until a trace is chosen.
            WhichTraceToRecord = new EnumDataElement(SaRpRecordingSource.RawMeasData);
            // Zero is allowed and is the default, so an interval of 0 s is legal and its On flag
            // decides whether it applies; the upper bound of 10000 s matches the last entry of
            // RecTimeIntervalStepSeq.
            RecordTimeIntervalSec = new TimeDataElement(0.0, AccuracyFactory.Fixed(2), 0.0, 10000.0);
            // The knob steps through the 1-2-5 table rather than a linear step, so values between
            // entries are only reached by typing them.
            RecordTimeIntervalSec.StepProvider = new ExplicitSequenceProvider(new ExplicitSequence(Constants.RecTimeIntervalStepSeq));

            RecordTimeIntervalOn = new BooleanDataElement(false);
            // The minimum is 1, so a segment length of 0 is never stored and one trigger per
            // record is the least allowed.
            RecordSegmentLength = new IntDataElement(1, 1.0, 100.0);
            RecordSegmentLength.StepProvider = new LinearSequenceProvider(1.0);

            // The 100 s ceiling matches the last entry of PlayTimeIntervalStepSeq.
            PlaybackTimeIntervalSec = new TimeDataElement(0.0, AccuracyFactory.Fixed(2), 0.0, 100.0);
            PlaybackTimeIntervalSec.StepProvider = new ExplicitSequenceProvider(new ExplicitSequence(Constants.PlayTimeIntervalStepSeq));

            PlaybackTimeIntervalOn = new BooleanDataElement(false);
            // The duration ranges from 1 s to one million seconds, matching the first and last
            // entries of RecTimeDurationStepSeq; the default is 100 s at one decimal.
            RecordTimeLimitSec = new TimeDataElement(100.0, AccuracyFactory.Fixed(1), 1.0, 1.0e+6);
            RecordTimeLimitSec.StepProvider = new ExplicitSequenceProvider(new ExplicitSequence(Constants.RecTimeDurationStepSeq));
            RecordTimeLimitOn = new BooleanDataElement(false);

            SegmentRecordingOn = new BooleanDataElement(false);
            EnableFreqMaskTrigger = new BooleanDataElement(false);

            // The element order has to match the members of RecordPlaybackControlSnapshot.
            Populate(typeof(RecordPlaybackControlSnapshot),
                EnableSession, SessionStorageDevice, SessionName, TraceRecordLimit, State, WhichTraceToRecord,
                RecordTimeIntervalSec, RecordTimeIntervalOn, PlaybackTimeIntervalSec, PlaybackTimeIntervalOn,
                RecordTimeLimitSec, RecordTimeLimitOn, RecordSegmentLength, SegmentRecordingOn,
                EnableFreqMaskTrigger);

        }
    }
}
