/*
 * Builds the UI command and query actions for markers, channel and ACP measurements,
 * tune-and-listen, interference and spectrogram views, and the recorder, and stores each in a
 * property for the rest of the class. Each Create method wraps a coupling method, plus an optional
 * device action, in a GroupCommandUIAction or GroupQueryUIAction bound to a DataElementGroup. In
 * this file the delegate type always matches the group: marker delegates go with
 * GPSAMarkerChangeGroup, settings delegates with SetGroup, ACP offset delegates with
 * ScpiIoAcpGroup, IO-double delegates with IoDoubleRecorderChangeGroup, playback delegates with
 * SetGroup.RecPlayControl, and position delegates with the position helper groups. SetGroup, the
 * groups and the abort delegate fields are read when each constructor runs, so a later
 * reassignment does not reach ops that are already built.
 */
using System.Windows.Forms;

using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;


using Agilent.CYVOTOR.Interfaces;



using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	public partial class GPSA_UISupport : ExplorerUISupport, IApplication
	{
        /// <summary>
        /// Passed as the device action to most settings ops below. Each op captures the value this
        /// field holds when its Create method runs, so assigning the field afterwards leaves
        /// existing ops holding the earlier value, which may be null.
        /// </summary>
        private GPSA_UISupport.SettingsActionDelegate DoAbortDelegate;
        /// <summary>
        /// Counterpart of DoAbortDelegate for the ops bound to ScpiIoAcpGroup. Its type,
        /// ScpiAcpOffsetActionDelegate, matches the ScpiAcpOffsetCouplingDelegate those ops use, so
        /// it cannot be swapped with the settings abort delegate.
        /// </summary>
        private GPSA_UISupport.ScpiAcpOffsetActionDelegate ScpiAcpDoAbortDelegate;

        // make some UI adapters for recorder specific UI elements
        public Agilent.Cdf.Api.UI.IntDataElement PlaybackStatePositionEntryElement;
        /// <summary>
        /// Kept separate from PlaybackStatePositionEntryElement so the trace and state positions
        /// hold independent values. Both fields stay null until CreateRecorderOps assigns them.
        /// </summary>
        public Agilent.Cdf.Api.UI.IntDataElement PlaybackTracePositionEntryElement;
        /// <summary>
        /// One numeric element shared through IoDoubleRecorderChangeGroup by every Io* recorder
        /// command and query, so all of those ops are bound to the same element. Each call to
        /// CreateRecorderOps replaces it with a new instance.
        /// </summary>
        public Agilent.Cdf.Api.UI.DoubleDataElement RecorderDoubleIO = null;

        /// <summary>
        /// Builds the marker command actions; MarkerSupport must already be set.
        /// </summary>
        private void CreateMarkerOps()
        {
            // Joins the settings group and the marker support group under the special marker
            // snapshot type, so all three marker ops are bound to both. MarkerSupport is
            // dereferenced here, so a null MarkerSupport throws at this line.
            GPSAMarkerChangeGroup = new Agilent.Cdf.Api.UI.DataElementGroup(
                typeof(GPSA_SpecialMarkerUpdateSnapshot),
                new object[] { SetGroup, MarkerSupport.Group });

            // The marker ops pass null as their action argument, unlike most settings ops in this
            // file, which pass DoAbortDelegate.
            MarkerFunctionChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new MkrSettingsCouplingDelegate(MarkerFunctionChange),
                    null, GPSAMarkerChangeGroup);

            AllMarkersOffChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new MkrSettingsCouplingDelegate(AllMarkersOff),
                    null,
                    GPSAMarkerChangeGroup);

            MarkerStateChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new MkrSettingsCouplingDelegate(MarkerStateChange),
                    null, GPSAMarkerChangeGroup);
        }

        /// <summary>
        /// The public setter lets outside code replace the group, but marker ops built earlier keep
        /// the group they were constructed with.
        /// </summary>
        public DataElementGroup GPSAMarkerChangeGroup { get; set; }

        /// <summary>
        /// Null until CreateMarkerOps assigns it. The same holds for the two marker op properties
        /// that follow.
        /// </summary>
        public GroupCommandUIAction MarkerFunctionChangeOp { get; private set; }
        public GroupCommandUIAction AllMarkersOffChangeOp { get; private set; }
        public GroupCommandUIAction MarkerStateChangeOp { get; private set; }

        // build general IO commands
        private void CreateChannelMeasOps()
        {
            // Built first because ScpiIoAcpGroup below takes it as a member. Swapping the two
            // statements would hand the combined group the property's null default, or a stale
            // offset group from an earlier call.
            ScpiAcpOffsetGroup = new GpsaScpiACPOffsetGroup( 3 );

            // Combines the settings group with the ACP offset group under ScpiIoAcpSnapshot, so
            // the Scpi* offset commands and the offset query are bound to both.
            ScpiIoAcpGroup = new DataElementGroup(
                typeof( ScpiIoAcpSnapshot ),
                SetGroup,
                ScpiAcpOffsetGroup );

            // Like the other SettingsCouplingDelegate ops in this method, it pairs its coupling
            // method with DoAbortDelegate as the action and binds to SetGroup.
            ChannelMeasSelectChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(ChannelMeasSelectChange),
                    DoAbortDelegate, SetGroup);

            // build RRC Filter alpha coupling operation
            ChanMeasRRCFilterChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(ChanMeasRRCFilterChange),
                    DoAbortDelegate, SetGroup);

            // build integration bandwidth coupling operation
            ChpIntegrationBwChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(ChpIntegrationBwChange),
                    DoAbortDelegate, SetGroup);

            ObwPowerPercentageChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(ObwPowerPercentageChange),
                DoAbortDelegate, SetGroup);


            // ACP Channels
            ScpiOffsetStatesChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new ScpiAcpOffsetCouplingDelegate(ScpiACPOffsetsEnabledChange),
                    ScpiAcpDoAbortDelegate, ScpiIoAcpGroup );

            // The Scpi* offset ops take ScpiAcpDoAbortDelegate, not DoAbortDelegate, because their
            // coupling delegates are ScpiAcpOffsetCouplingDelegate and the action must match the
            // group they share.
            ScpiOffsetFrequenciesChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new ScpiAcpOffsetCouplingDelegate(ScpiACPOffsetFrequenciesChange),
                    ScpiAcpDoAbortDelegate, ScpiIoAcpGroup );

            ScpiRefBWsChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new ScpiAcpOffsetCouplingDelegate(ScpiACPRefBWsChange),
                    ScpiAcpDoAbortDelegate, ScpiIoAcpGroup );

            ScpiPosLimitsChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new ScpiAcpOffsetCouplingDelegate(ScpiPosLimitsChange),
                    ScpiAcpDoAbortDelegate, ScpiIoAcpGroup );

            ScpiNegLimitsChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new ScpiAcpOffsetCouplingDelegate(ScpiNegLimitsChange),
                    ScpiAcpDoAbortDelegate, ScpiIoAcpGroup );

            // Built as a query action with no device action. It is bound to the same combined
            // group as the Scpi* offset commands.
            ScpiAcpOffsetQueryOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new ScpiAcpOffsetCouplingDelegate(ScpiAcpOffsetQuery), null, ScpiIoAcpGroup );

            // The single-offset ops from here through NegOffsetLimitOp bind to SetGroup alone,
            // unlike the Scpi* ops above, which use ScpiIoAcpGroup.
            OffsetPosChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(OffsetPositionChange),
                    DoAbortDelegate, SetGroup);

            OffsetEnabledOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(OffsetEnabledChange),
                    DoAbortDelegate, SetGroup);

            OffSetFrequencyChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(OffsetFreqChange),
                    DoAbortDelegate, SetGroup);

            RefBwChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                   new SettingsCouplingDelegate(RefBwChange),
                   DoAbortDelegate, SetGroup);

            PosOffsetLimitOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                   new SettingsCouplingDelegate(PosOffsetLimitChange),
                   DoAbortDelegate, SetGroup);

            NegOffsetLimitOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                   new SettingsCouplingDelegate(NegOffsetLimitChange),
                   DoAbortDelegate, SetGroup);

            ACPMeasTypeChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(AcpMeasTypeChange), DoAbortDelegate, SetGroup);

            ACPRefTypeChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    null, DoAbortDelegate, SetGroup);

        }

        /// <summary>
        /// Each call to CreateChannelMeasOps replaces this with a new instance, and the
        /// ScpiIoAcpGroup rebuilt in that call holds the new one.
        /// </summary>
        public GpsaScpiACPOffsetGroup ScpiAcpOffsetGroup
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the combined group built in CreateChannelMeasOps. The Scpi* offset commands and
        /// the offset query are bound to it.
        /// </summary>
        private DataElementGroup ScpiIoAcpGroup
        {
            get;
            set;
        }

        public GroupQueryUIAction ScpiAcpOffsetQueryOp
        {
            get;
            private set;
        }

        public GroupCommandUIAction ChanMeasRRCFilterChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ChpIntegrationBwChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ChannelMeasSelectChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction OffsetPosChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction OffsetEnabledOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction OffSetFrequencyChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction RefBwChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction PosOffsetLimitOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction NegOffsetLimitOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ObwPowerPercentageChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ScpiOffsetFrequenciesChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ScpiOffsetStatesChangeOp
        {
            get;
            private set;
        }

        public GroupCommandUIAction ScpiRefBWsChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ScpiPosLimitsChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction ScpiNegLimitsChangeOp
        {
            get;
            private set;
        }
        /// <summary>
        /// Unlike the other op properties in this file, this one and ACPRefTypeChangeOp have public
        /// setters, so outside code can replace the op. Anything already holding the old op keeps
        /// it.
        /// </summary>
        public GroupCommandUIAction ACPMeasTypeChangeOp
        {
            get;
            set;
        }
        public GroupCommandUIAction ACPRefTypeChangeOp
        {
            get;
            set;
        }

        // build Tune and Listen General IO commands
        private void CreateTuneAndListenMeasOps()
        {

            // Each tune-and-listen op follows the settings pattern: a coupling method,
            // DoAbortDelegate as the action, and SetGroup as the bound group.
            TuneAndListenMeasSelectChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(TuneAndListenMeasSelectChange),
                    DoAbortDelegate, SetGroup);

            TnLVolumeChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(VolumeChangeOp),
                    DoAbortDelegate, SetGroup);

            TnLDemodFrequencyChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(TnlDemodFrequencyChange),
                    DoAbortDelegate, SetGroup);

            TnLDemodListenTimeChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(TnLDemodListenTimeChange),
                    DoAbortDelegate, SetGroup);

            TnLDemodTypeChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(TnLDemodTypeChange),
                    DoAbortDelegate, SetGroup);

            TnLDemodOnChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(TnLDemodOnChange),
                    DoAbortDelegate, SetGroup);

        }
        /// <summary>
        /// Null until CreateTuneAndListenMeasOps assigns it, like the other tune-and-listen op
        /// properties below.
        /// </summary>
        public GroupCommandUIAction TuneAndListenMeasSelectChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction TnLVolumeChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction TnLDemodFrequencyChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction TnLDemodListenTimeChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction TnLDemodTypeChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction TnLDemodOnChangeOp
        {
            get;
            private set;
        }
        private void CreateInterferenceMeasOps()
        {
            // Each interference and spectrogram op passes DoAbortDelegate and SetGroup; only the
            // coupling method differs between them.
            InterferenceMeasSelectChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(InterferenceMeasSelectChange), DoAbortDelegate, SetGroup);

            SpectrogramViewChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(SpectrogramViewChange), DoAbortDelegate, SetGroup);

            SpectrogramColorLimitsChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(RedPowerLevelChangeOp), DoAbortDelegate, SetGroup);

            SpectrogramWaterfallAngleChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(WaterfallAngleChangeOp), DoAbortDelegate, SetGroup);

            SpectrogramTimeMarkerChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(TimeMarkerChangeOp), DoAbortDelegate, SetGroup);

            SpectrogramDeltaTimeMarkerChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(TimeMarkerChangeOp), DoAbortDelegate, SetGroup);

            SpectrogramTimeMarkerStateChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                new SettingsCouplingDelegate(TimeMarkerStateChangeOp), DoAbortDelegate, SetGroup);
        }
        /// <summary>
        /// Null until CreateInterferenceMeasOps assigns it, like the spectrogram op properties that
        /// follow.
        /// </summary>
        public GroupCommandUIAction InterferenceMeasSelectChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction SpectrogramViewChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction SpectrogramColorLimitsChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction SpectrogramWaterfallAngleChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction SpectrogramTimeMarkerChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction SpectrogramDeltaTimeMarkerChangeOp
        {
            get;
            private set;

        }
        public GroupCommandUIAction SpectrogramTimeMarkerStateChangeOp
        {
            get;
            private set;

        }
        // build recorder ops
        private void CreateRecorderOps()
        {
            // The trace and state position entries are two separate elements built with the same
            // arguments, so each position op works on its own value.
            PlaybackTracePositionEntryElement = new IntDataElement(0,
                0.0, 1000000.0);
            // Attaches a LinearSequenceProvider constructed with 1.0 as the step provider. The
            // state element below gets an identical provider.
            PlaybackTracePositionEntryElement.StepProvider =
                new LinearSequenceProvider(1.0);

            PlaybackStatePositionEntryElement = new IntDataElement(0,
                0.0, 1000000.0);
            PlaybackStatePositionEntryElement.StepProvider =
                new LinearSequenceProvider(1.0);

            // Pairs the playback control group with the trace entry element under
            // RecPlayPositionIOSnapshot. SetGroup.RecPlayControl is dereferenced here, so SetGroup
            // must be assigned before CreateRecorderOps runs or this line throws
            // NullReferenceException.
            PlaybackTracePositionHelperGroup = new DataElementGroup(
                typeof(RecPlayPositionIOSnapshot),
                SetGroup.RecPlayControl, PlaybackTracePositionEntryElement);

            // Uses the same snapshot type and control group as the trace helper but the state
            // entry element, so the trace and state position ops never share an entry element.
            PlaybackStatePositionHelperGroup = new DataElementGroup(
                typeof(RecPlayPositionIOSnapshot),
                SetGroup.RecPlayControl, PlaybackStatePositionEntryElement);

            // Created before IoDoubleRecorderChangeGroup because that group takes it as a member.
            // Creating it afterwards would pass null, or the previous instance, into the group.
            RecorderDoubleIO = new DoubleDataElement(0.0,
                AccuracyFactory.Fixed( 2 ),
                0.0, 1000000.0);

            // Every Io* recorder op below binds to this group, so each of them sees
            // RecorderDoubleIO alongside the settings group.
            IoDoubleRecorderChangeGroup = new DataElementGroup( typeof( IoDoublePlusGpsaSnapshot ),
                                                                SetGroup,
                                                                RecorderDoubleIO );

            RecorderEnableSessionOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderEnableSessionCoupling),
                    DoAbortDelegate, SetGroup);

            // Enable-session, new-session and record use DoAbortDelegate as their action, while
            // close, pause/resume, play and stop are given their own action methods.
            RecorderCloseSessionOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderCloseSessionCoupling),
                    new SettingsActionDelegate(RecorderCloseSessionAction), SetGroup);

            RecorderNewSessionOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderNewSessionCoupling), DoAbortDelegate, SetGroup);

            // Passes null as the action, so only a coupling method is supplied for a session
            // device change.
            RecorderSessionDeviceChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderSessionDeviceChangeCoupling), null,
                    SetGroup);

            RecorderPauseResumeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderPauseResumeCoupling),
                    new SettingsActionDelegate(RecorderPauseResumeAction), SetGroup);

            RecorderPlayOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderPlayCoupling),
                    new SettingsActionDelegate(RecorderPlayAction), SetGroup);

            RecorderStopOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderStopCoupling),
                    new SettingsActionDelegate(RecorderStopAction), SetGroup);

            // The settings-level segment length, time limit and time interval ops pass null
            // actions and bind to SetGroup. Their Io* counterparts bind to
            // IoDoubleRecorderChangeGroup instead.
            RecordSegmentLengthChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecordSegmentLengthChange), null, SetGroup);

            IoRecordSegmentLengthChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new IoDoublePlusCouplingDelegate(IoRecordSegmentLengthChange),
                    null, IoDoubleRecorderChangeGroup );

            // Each Io* recorder setting gets a command and a query, built from separate coupling
            // methods over the same group and therefore the same RecorderDoubleIO element.
            IoRecordSegmentLengthQueryOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new IoDoublePlusCouplingDelegate(IoRecordSegmentLengthQuery),
                    null, IoDoubleRecorderChangeGroup );

            RecordTimeLimitChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecordTimeLimitChange), null, SetGroup);

            IoRecordTimeLimitChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new IoDoublePlusCouplingDelegate(IoRecordTimeLimitChange),
                    null, IoDoubleRecorderChangeGroup );

            IoRecordTimeLimitQueryOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new IoDoublePlusCouplingDelegate(IoRecordTimeLimitQuery),
                    null, IoDoubleRecorderChangeGroup );

            RecordTimeIntervalChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecordTimeIntervalSecCoupling),
                    null, SetGroup);

            IoRecordTimeIntervalChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new IoDoublePlusCouplingDelegate(IoRecordTimeIntervalChange),
                    null, IoDoubleRecorderChangeGroup );

            IoRecordTimeIntervalQueryOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new IoDoublePlusCouplingDelegate(IoRecordTimeIntervalQuery),
                    null, IoDoubleRecorderChangeGroup );

            // Both playback interval ops bind to SetGroup.RecPlayControl rather than SetGroup and
            // share PlaybackTimeIntervalAction; only their coupling methods differ.
            PlaybackTimeIntervalChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new RecPlayCouplingDelegate(PlaybackTimeIntervalSecCoupling),
                    new RecPlayActionDelegate(PlaybackTimeIntervalAction), SetGroup.RecPlayControl );

            PlaybackTimeIntervalOnOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new RecPlayCouplingDelegate(PlaybackTimeIntervalCoupling),
                    new RecPlayActionDelegate(PlaybackTimeIntervalAction), SetGroup.RecPlayControl );

            // The only Io* op in this method that carries a device action; every other Io* command
            // and query passes null.
            IoPlaybackTimeIntervalChangeOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new IoDoublePlusCouplingDelegate(IoPlaybackTimeIntervalChange),
                    new IoDoublePlusActionDelegate(IoPlaybackTimeIntervalAction),
                    IoDoubleRecorderChangeGroup);

            IoPlaybackTimeIntervalQueryOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new IoDoublePlusCouplingDelegate(IoPlaybackTimeIntervalQuery),
                    null, IoDoubleRecorderChangeGroup );

            // The trace and state position ops share RecorderPositionAction but have different
            // coupling methods and helper groups, so each one is bound to its own entry element.
            RecorderTracePositionOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new RecPlayPositionCouplingDelegate(RecorderTracePositionCoupling),
                    new RecPlayPositionActionDelegate(RecorderPositionAction),
                    PlaybackTracePositionHelperGroup);
            // Set right after construction, and only on the two position ops in this file. Every
            // other op keeps whatever default the class gives this property.
            RecorderTracePositionOp.RunDeviceActionOnlyIfSomethingChanged = true;

            RecorderStatePositionOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new RecPlayPositionCouplingDelegate(RecorderStatePositionCoupling),
                    new RecPlayPositionActionDelegate(RecorderPositionAction),
                    PlaybackStatePositionHelperGroup);
            RecorderStatePositionOp.RunDeviceActionOnlyIfSomethingChanged = true;

            RecordingGenParmsOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecordingGenParmsBigCoupling), null, SetGroup);

            // Passes DoAbortDelegate as its action, as the enable-session and new-session ops do.
            RecorderRecordOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderRecordCoupling), DoAbortDelegate, SetGroup);

            // Binds to the playback control group rather than SetGroup and has no device action.
            RecorderUserTagOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new RecPlayCouplingDelegate(RecorderUserTagCoupling), null, SetGroup.RecPlayControl );

            // The position queries reuse the helper groups of the position commands, so the trace
            // command and trace query share one entry element, and the state pair shares the
            // other.
            RecorderTracePositionQuery = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new RecPlayPositionCouplingDelegate(PlaybackTracePositionQuery), null,
                    PlaybackTracePositionHelperGroup);

            RecorderStatePositionQuery = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupQueryUIAction(
                    new RecPlayPositionCouplingDelegate(PlaybackStatePositionQuery), null,
                    PlaybackStatePositionHelperGroup);
            // Passes no device action and binds to SetGroup.
            RecorderClearDataOp = new
                Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction(
                    new SettingsCouplingDelegate(RecorderClearDataCoupling), null, SetGroup );
            
            
        }

        /// <summary>
        /// Null until CreateRecorderOps assigns it. It holds the state entry element together with
        /// the playback control group.
        /// </summary>
        private DataElementGroup PlaybackStatePositionHelperGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the trace entry element together with the playback control group. The trace
        /// position command and query are both bound to it.
        /// </summary>
        private DataElementGroup PlaybackTracePositionHelperGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Shared by every Io* recorder op. Each call to CreateRecorderOps rebuilds it around a new
        /// RecorderDoubleIO.
        /// </summary>
        private DataElementGroup IoDoubleRecorderChangeGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Like each recorder op property from here on, it has a private setter and stays null
        /// until CreateRecorderOps assigns it.
        /// </summary>
        public GroupCommandUIAction RecordSegmentLengthChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction IoRecordSegmentLengthChangeOp
        {
            get;
            private set;
        }
        public GroupQueryUIAction IoRecordSegmentLengthQueryOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction RecordTimeLimitChangeOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction IoRecordTimeLimitChangeOp
        {
            get;
            private set;
        }
        public GroupQueryUIAction IoRecordTimeLimitQueryOp
        {
            get;
            private set;
        }
        public GroupCommandUIAction RecordTimeIntervalChangeOp
        {
            get;
            private set;
        }
    }
}
