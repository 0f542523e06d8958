/*
 * Connects the spectrum-analyzer settings, measurement presets, markers and limit lines to the UI
 * and to the feature controller. The constructor builds the settings group and four measurement
 * swap-out groups, wires marker and limit-line support, and runs a full coupling pass over a
 * preset snapshot. It then writes the coupled preset back into the live groups, so the UI starts
 * from a consistent state. PerformFullCoupling is the central pass: it derives dependent values
 * into CurrentSpec.Derived from a settings snapshot, in a fixed order. Controller events put
 * incremental results into PublishedResults under PubResultsLock, and marker callbacks read trace
 * data back through the controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Interfaces;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GPSA_UISupport : ExplorerUISupport, IApplication
    {
        DPrintMsg DMsg = new DPrintMsg(DebugFamily.IDE_GUI_Support, "GPSA_UISupp");

        /// <summary>
        /// Created on the first GetFeatureScpi call and reused after that.
        /// </summary>
        FeatureScpi m_featureScpi = null;
        GPSA_FeatureController m_controller = null;
        private MarkerSaveGroup MarkerSaveGroup { get; set; }
        private GpsaSuperGroup SuperSettingsGroup { get; set; }        
        public GPSA_RecallSnapshot m_RecallSnap = null;
        
        public GPSA_RecallSnapshot GetRecallSnapshot()
        {
            return m_RecallSnap;
        }
       
        /// <summary>
        /// Creates the UI control labelled "SA"; GetCdfControl and GetExplorerControl return null
        /// until this runs and again after Finalize.
        /// </summary>
        public void Initialize()
        {
            gpsa_UIControl = new GPSA_UIControl(this, "SA");
        }

        public void Finalize()
        {
            gpsa_UIControl = null;
        }
        GPSA_UIControl gpsa_UIControl;

        public FeatureGuiControl GetCdfControl()
        {
            return gpsa_UIControl;
        }

        public IExplorerUIControl GetExplorerControl()
        {
            return gpsa_UIControl;
        }

        public ExplorerUISupport GetUISupport()
        {
            return (this);
        }

        /// <summary>
        /// Builds the SCPI handler on the first call only; later calls return that same instance
        /// and ignore their scpiChannel argument.
        /// </summary>
        public ExplorerFeatureScpi GetFeatureScpi(ApplicationScpiEngine scpiChannel)
        {
            if (m_featureScpi == null)
            {
                m_featureScpi = new FeatureScpi(scpiChannel, this);
            }
            return m_featureScpi;
        }

        public string getName()
        {
            return ("SA");
        }

        /// <summary>
        /// These interface methods forward to the class's own PowerOnInit, SaveState and
        /// RecallState.
        /// </summary>
        public void powerOnInit(SessionId id)
        {
            PowerOnInit(id);
        }

        public List<string> Save(string fileName, bool saveTraces, SessionId session)
        {
            return (SaveState(fileName, saveTraces, session));
        }

        public void Recall(string path, SessionId session)
        {
            RecallState(path, session);
        }

        /// <summary>
        /// Static check that passes when any one of the three spectrum-analyzer feature names is
        /// licensed, so the 4 GHz or 6 GHz license alone is also enough.
        /// </summary>
        public static bool IsLicensed()
        {
            ILicensingService iLicensingService = LicensingServiceFactory.GetFactory().GetLicensingService();
            bool isLicensed = iLicensingService.IsFeatureLicensed("SpectrumAnalyzer")
                              || iLicensingService.IsFeatureLicensed("SpectrumAnalyzer4GHz")
                              || iLicensingService.IsFeatureLicensed("SpectrumAnalyzer6GHz");
            return (isLicensed);
        }

        public GPSA_SettingsDataElementGroup SetGroup { get; private set; }
        public GPSA_ControllerResults PublishedResults { get; private set; }
        /// <summary>
        /// Guards PublishedResults: IncrResultsChangeHandler replaces it under this lock, so
        /// readers should take the same lock to get one complete result object.
        /// </summary>
        public object PubResultsLock = new object();

        public DataElementGroup CFStepSizeGroup { get; private set; }
        public DataElementGroup m_fastCenterFreqGroup { get; private set; }
        public DataElementGroup m_fastSpanFreqGroup { get; private set; }
        public DataElementGroup m_fastStartFreqGroup { get; private set; }
        public DataElementGroup m_fastStopFreqGroup { get; private set; }
        private GpsaMeasSwapoutGroup RawGpsaSwapoutGroup { get; set; }
        private GpsaMeasSwapoutGroup CHPmeasSwapoutGroup { get; set; }
        private GpsaMeasSwapoutGroup OBWmeasSwapoutGroup { get; set; }
        private GpsaMeasSwapoutGroup ACPmeasSwapoutGroup { get; set; }
        /// <summary>
        /// Preset copies of the four swap-out groups, taken in the constructor after the
        /// per-measurement defaults are applied.
        /// </summary>
        GpsaMeasSwapoutSnapshot m_PresetRawSwapout;
        GpsaMeasSwapoutSnapshot m_PresetCHPmeasSwapout;
        GpsaMeasSwapoutSnapshot m_PresetOBWmeasSwapout;
        GpsaMeasSwapoutSnapshot m_PresetACPmeasSwapout;
        LimitLinesSnapshot m_PresetGenLimitLinesSnap;
        LimitLinesSnapshot m_PresetFMTLimitLinesSnap;
        MarkerCollectionSnapshot m_PresetMarkerSnapshot;
        public CorrectionGroup CorrectionGroupSettings { get; set; }

        public GpsaSpec CurrentSpec { get; private set; }
        /// <summary>
        /// Shortcut into CurrentSpec; reading it before CurrentSpec is assigned would throw, which
        /// is why the constructor creates CurrentSpec before any coupling runs.
        /// </summary>
        private GpsaDerived DerivedCoupling { get { return CurrentSpec.Derived; } }
        private GpsaSpec PresetSpec { get; set; }
        private DataElementGroup RecallStateGroup { get; set; }
        private DataElementGroup SaveStateGroup { get; set; }
        IExplorerFeatureHost m_Host;

        private Markers m_Markers;
        private LimitLines m_GeneralLimitLines;
        private LimitLines m_FreqMaskTriggerLimitLines;
        /// <summary>
        /// Set when a general limit line changes.
        /// </summary>
        private bool m_ForceCacheUpdate;
        private List<SessionId> m_SessionsToComplete;
        private List<SessionId> m_PendingOpsList;
        private bool m_UserHasModifiedTnLDemodFreq;


        /// <summary>
        /// Request UI workers to begin work on the next needed SA update.
        /// </summary>
        public event SupportActionDelegate BeginSingleEvent;

        /// <summary>
        /// Request a full restart of the UI update worker sequence.
        /// </summary>
        public event SupportActionDelegate RestartRequestEvent;

        /// <summary>
        /// Announce a change in the UI workers busy/idle state.
        /// </summary>
        public event SupportBoolActionDelegate WorkerIdleStateTransition;

        /// <summary>
        /// Update subscribers about measurement results, for possible limit test and such things managed 
        /// at the UI Support level.
        /// </summary>
        public event EventHandler BackdoorIncrUpdateEvent;

        SettingsActionDelegate DoAbortWithoutRestartDelegate;
        IoDoublePlusActionDelegate IoDoublePlusDoAbortDelegate;

        bool m_pendingStart = false;
        bool m_DeactivationPending = false;

        /// <summary>
        /// Starts true, so the application counts as deactivated until it is activated.
        /// </summary>
        bool m_IsDeactivated = true;
        int m_settingsGroupChangeCount = 0;
        bool m_squelchSpecialMarkerReaction = false;

        bool m_mostRecentEnableSessionCouplingSuccess = false;
        private int m_CurrMaxTraceRecordLimit;
        int m_lastSGCCatRun = -321;
        int dummyTrap;
        bool m_squelchCloseSessionAction = false;

        bool m_pendingPostponedRun = false;
        FeatureConArg.Action m_postponedAction;
        SessionId m_postponedSession = null;
        
        public Agilent.CYVOTOR.Explorer.Utility.FlexiYDataElement FlexiTriggerLevelIO;

        private SARecordPlayback SaRecorder 
        { 
            get; 
            set; 
        }        

        private SARPSession m_saRecPlaySession = null;        
        private System.Threading.Timer m_PlaybackIntervalTimer = null;
        private int m_rpTimerIntervalMs;
       
        int m_saRecPlayNumP = -1;
        bool m_fakeDirty = false;
        FeatureConArg.Action m_latestWorkerActionIntent;
        int m_latestWorkerActionIntentIdTag = -1;

        PowerProfile m_PowerProfile = null;
        Timer m_PowerDelayTimer = null;
        int m_lastCableVintageNoted;
        int m_lastAntenVintageNoted;
        GPSA_CorrectionFactors m_GpsaCorrFactors = null;
        YAxisUnit m_lastNonTransducerUnit;
        YAxisUnit m_lastTransducerUnit;
        FoxHwPlatform m_hwModel;
        bool m_squelchDirtyBump = false;
        bool m_NotBusyBool = true;
        bool m_needRestartNextWorkCycle = true;

        Timer m_DelaySettingsUpdateTimer = null;
        bool m_delayedReactionPending = false;
        double m_mostRecentFreqParmUpdate;

        /// <summary>
        /// Unlike the static IsLicensed, each of these instance checks tests a single feature name.
        /// </summary>
        public bool IsLicensed6GHZ()
        {
            ILicensingService iLicensingService = LicensingServiceFactory.GetFactory().GetLicensingService();
            bool isLicensed = iLicensingService.IsFeatureLicensed("SpectrumAnalyzer6GHz");
            return (isLicensed);            
        }

        public bool IsLicensed4GHZ()
        {
            ILicensingService iLicensingService = LicensingServiceFactory.GetFactory().GetLicensingService();
            bool isLicensed = iLicensingService.IsFeatureLicensed("SpectrumAnalyzer4GHz");
            return (isLicensed);
        }

        /// <summary>
        /// Order matters here: the groups and specs must exist before the coupling pass, and
        /// markers before MarkerSupport is used. The preset snapshots are taken before
        /// DoFullCoupling, and the coupled preset is then written back into the live groups.
        /// </summary>
        public GPSA_UISupport(GPSA_FeatureController controller, IExplorerFeatureHost host)
            : base(controller)
        {                 
            // The hardware platform is read once from capability registry index 0 and kept for the
            // life of the instance.
            m_hwModel = ((ModelInfo)CapabilityRegistrar.Instance.Get(CapabilityRegistrar.Category.HW_CAPABILITY_INDEX, 0, typeof(ModelInfo))).HwPlatform;

            m_controller = controller;
            m_Host = host;
            SquelchDirtyUpdate = false;
            SaRecorder = m_controller.SaRecorder;
            SetGroup = new GPSA_SettingsDataElementGroup();
            PublishedResults = new GPSA_ControllerResults();
            RawGpsaSwapoutGroup = new GpsaMeasSwapoutGroup();
            CHPmeasSwapoutGroup = new GpsaMeasSwapoutGroup();
            OBWmeasSwapoutGroup = new GpsaMeasSwapoutGroup();
            ACPmeasSwapoutGroup = new GpsaMeasSwapoutGroup();
            // Each measurement's swap-out group gets its defaults by reading a snapshot, editing
            // it and writing it back. CHP uses span 3e6, OBW 5e6 and ACP 8e6, all power-averaged
            // over 15 sweeps with average detection; ACP also fixes 1001 points.
            GpsaMeasSwapoutSnapshot s = (GpsaMeasSwapoutSnapshot)CHPmeasSwapoutGroup.GetData();
            s.SpanFrequency = 3e6;  
            s.AverageType = AverageTypeEnum.PowerAvg;
            s.AvgOrHoldNumber = 15;
            s.DetectorMode = DetectionMode.Average;
            s.TraceOneState = TraceState.TRACE_AVERAGE;
            CHPmeasSwapoutGroup.SetData(s);
            s = (GpsaMeasSwapoutSnapshot)OBWmeasSwapoutGroup.GetData();
            s.SpanFrequency = 5e6;
            s.AverageType = AverageTypeEnum.PowerAvg;
            s.AvgOrHoldNumber = 15;
            s.DetectorMode = DetectionMode.Average;
            s.TraceOneState = TraceState.TRACE_AVERAGE;
            OBWmeasSwapoutGroup.SetData(s);
            s = (GpsaMeasSwapoutSnapshot)ACPmeasSwapoutGroup.GetData();
            s.SpanFrequency = 8e6;   
            s.AverageType = AverageTypeEnum.PowerAvg;        
            s.AvgOrHoldNumber = 15;
            s.NumberOfPoints = 1001;
            s.DetectorMode = DetectionMode.Average;
            s.TraceOneState = TraceState.TRACE_AVERAGE;
            ACPmeasSwapoutGroup.SetData(s);
            // The presets are captured after the defaults above, so restoring them brings back
            // those per-measurement spans and averaging settings.
            m_PresetRawSwapout = (GpsaMeasSwapoutSnapshot)RawGpsaSwapoutGroup.GetData();//why on earth didn't I just use an object snapshot?
            m_PresetCHPmeasSwapout = (GpsaMeasSwapoutSnapshot)CHPmeasSwapoutGroup.GetData();
            m_PresetOBWmeasSwapout = (GpsaMeasSwapoutSnapshot)OBWmeasSwapoutGroup.GetData();
            m_PresetACPmeasSwapout = (GpsaMeasSwapoutSnapshot)ACPmeasSwapoutGroup.GetData();
            CurrentSpec = new GpsaSpec();
            PresetSpec = new GpsaSpec();            
            // The step-size group ties the center-frequency step to the radio channel step size
            // and direction.
            CFStepSizeGroup = new DataElementGroup(typeof(GpsaCFStepSizeSnapshot), SetGroup.CentFreqStepSize, SetGroup.RadioChannelNumberStepSize, SetGroup.RadioChannelDirection);
            // Each fast frequency group pairs one frequency element with flow control and trigger
            // type, so a single edit of center, span, start or stop carries those two settings
            // along with it.
            m_fastCenterFreqGroup = new DataElementGroup(typeof(GPSA_FastFreqGroupSnapshot), SetGroup.CenterFrequency, SetGroup.FlowControl, SetGroup.TriggerControl.TriggerType);
            m_fastSpanFreqGroup = new DataElementGroup(typeof(GPSA_FastFreqGroupSnapshot), SetGroup.SpanFrequency, SetGroup.FlowControl, SetGroup.TriggerControl.TriggerType);
            m_fastStartFreqGroup = new DataElementGroup(typeof(GPSA_FastFreqGroupSnapshot), SetGroup.StartFrequency, SetGroup.FlowControl, SetGroup.TriggerControl.TriggerType);
            m_fastStopFreqGroup = new DataElementGroup(typeof(GPSA_FastFreqGroupSnapshot), SetGroup.StopFrequency, SetGroup.FlowControl, SetGroup.TriggerControl.TriggerType);
            double bucketFloorDbm = -90.0;
            double bucketCeilDbm = 6.0;
            // Markers read traces through CallbackGetTrace and linear x-axis info through
            // CallbackGetTraceLinXAxis. The bucket floor of -90 and ceiling of 6, named in dBm,
            // are passed in here.
            MarkerUISupport.GetTraceDelegate mtrd = new MarkerUISupport.GetTraceDelegate(CallbackGetTrace);
            MarkerUISupport.GetLinearXAxisTraceInfoDelegate mlrd = new MarkerUISupport.GetLinearXAxisTraceInfoDelegate(CallbackGetTraceLinXAxis);
            m_Markers = new Markers(mtrd, mlrd, 4, false, MarkerUnitType.YAxisUnit, bucketFloorDbm, bucketCeilDbm);//really don't want multi-instance support here. Just waste of time and effort!
            MarkerSupport.AlwaysCalculateBucket = true;
            // Marker actions that set center, tune frequency, reference level, start or stop are
            // routed back to the Mkr* methods of this class.
            MarkerSupport.SetCenterXFunc = new MarkerUISupport.SetDoubleValueDelegate(MkrSetCenterFreq);
            MarkerSupport.SetTnLTuneFreqFunc = new MarkerUISupport.SetDoubleValueDelegate(MkrSetTnLTuneFrequency);
            MarkerSupport.SetRefLevelFunc = new MarkerUISupport.SetDoubleValueDelegate(MkrSetRefLevel);
            MarkerSupport.SetStopXFunc = new MarkerUISupport.SetDoubleValueDelegate(MkrSetStopFreq);
            MarkerSupport.SetStartXFunc = new MarkerUISupport.SetDoubleValueDelegate(MkrSetStartFreq);  
            // Marker group edits trigger UISupport_MarkerGroupChanged, which may push coupled
            // changes into SetGroup.
            MarkerSupport.Group.GroupChanged += new EventHandler(UISupport_MarkerGroupChanged);
            m_GeneralLimitLines = new LimitLines(10);
            m_FreqMaskTriggerLimitLines = new LimitLines(10, true);
            GeneralLimitLineSupport.LimitLineChange += new LimitLineUISupport.ChangeDelegate(UISupport_GenLimitLineChange);
            FreqMaskTriggerLimitLineSupport.LimitLineChange += new LimitLineUISupport.ChangeDelegate(UISupport_FMTLimitLineChange);
            // The settings group is repopulated and mirrored into CurrentSpec before anything
            // reads DerivedCoupling.
            SetGroup.Repopulate();
            CurrentSpec.SnapshotUpdate(SetGroup);
            m_controller.MarkerSupport = MarkerSupport;
            m_controller.GenLimitLineSupport = GeneralLimitLineSupport;
            m_controller.FMTLimitLineSupport = FreqMaskTriggerLimitLineSupport;            
            // Preset limit-line and marker snapshots are taken from the newly created groups,
            // after the controller has been given the support objects.
            m_PresetGenLimitLinesSnap = (LimitLinesSnapshot)GeneralLimitLineSetGroup.GetData();
            m_PresetFMTLimitLinesSnap = (LimitLinesSnapshot)FreqMaskTriggerLimitLineSetGroup.GetData();            
            m_PresetMarkerSnapshot = (MarkerCollectionSnapshot)MarkerSetGroup.GetData();
            PresetSpec.SnapshotUpdate(SetGroup);
            // Full coupling runs on the preset snapshot, including marker and limit-line flags.
            // The coupled preset is then written to the marker cache, SetGroup and MarkerSetGroup.
            DoFullCoupling(PresetSpec.Snapshot, m_PresetMarkerSnapshot, m_PresetGenLimitLinesSnap, m_PresetFMTLimitLinesSnap, null);
            MarkerSupport.UpdateCacheSnapshot(m_PresetMarkerSnapshot);
            SetGroup.SetData(PresetSpec.Snapshot);
            MarkerSetGroup.SetData(m_PresetMarkerSnapshot);                        
            FILiteNameSpace.CalGridAccess.Instance.GridRefreshEvent += new EventHandler(caldat_GridRefreshEvent);            
            MarkerSaveGroup = new MarkerSaveGroup(MarkerSupport.Group, MarkerSupport.SearchParamsGroup);
            // The super group combines the settings, all four swap-out groups, both limit-line
            // groups and the marker save data. The save and recall groups are built on top of it,
            // so saving and recalling go through these same groups.
            SuperSettingsGroup = new GpsaSuperGroup(SetGroup, RawGpsaSwapoutGroup, CHPmeasSwapoutGroup, OBWmeasSwapoutGroup, ACPmeasSwapoutGroup, m_GeneralLimitLines.UISupport.Settings, m_FreqMaskTriggerLimitLines.UISupport.Settings, MarkerSaveGroup);
            SaveStateGroup = GPSA_SaveStateSnapshot.GetSaveGroup(SuperSettingsGroup);
            RecallStateGroup = new DataElementGroup(typeof(GPSA_RecallSnapshot), SuperSettingsGroup, SaveStateGroup);
            CorrectionGroupSettings = new CorrectionGroup(); // needed for func chck.            
            // Antenna and cable correction data start from empty correction sets.
            UpdateLocalCorrectionData(new GPSA_CorrectionFactors.Corrections(), CorrFileType.ANTENNA, null);
            UpdateLocalCorrectionData(new GPSA_CorrectionFactors.Corrections(), CorrFileType.CABLES, null);            
            // Worker state machine setup subscribes to the controller's result and completion
            // events, so it runs only after all the groups exist.
            CreateUIOperations();
            InitializeWorkerStateMachine();            
            // This subscription and the disposal hook are undone in OnDisposed.
            Host.PowerStatus.PowerProfileChange += PowerStatus_PowerProfileChange;
            Disposed += new EventHandler(OnDisposed);
        }

        /// <summary>
        /// Full pass for whole-state changes such as the preset. It recomputes the derived
        /// measurement selection and the full recorder setup, and updates marker and limit-line
        /// flags when those snapshots are given.
        /// </summary>
        void DoFullCoupling(GPSA_Settings s, MarkerCollectionSnapshot mkrsnap, LimitLinesSnapshot genllsnap, LimitLinesSnapshot fmtllsnap, SessionId session)
        {
            PerformFullCoupling(s, true, true, mkrsnap, genllsnap, fmtllsnap, session);
        }

        /// <summary>
        /// Lighter pass: keeps the current derived measurement selection and, by passing nulls,
        /// leaves marker and limit-line flags unchanged.
        /// </summary>
        void DoFullCoupling_SkipMeasDerivation(GPSA_Settings s, SessionId session) 
        {
            PerformFullCoupling(s, false, false, null, null, null, session);
        }
        
        /// <summary>
        /// Derives values into CurrentSpec.Derived from settings snapshot s, in a fixed order where
        /// later steps read what earlier ones set. Radio parameters and measurement selection come
        /// before trace, unit and frequency coupling. Frequency and zero-span coupling come before
        /// marker x-axis and bandwidth coupling.
        /// </summary>
        void PerformFullCoupling(GPSA_Settings s, bool includeMeasDerivation, bool includeFullSaRecorderSetup, MarkerCollectionSnapshot mkrsnap, LimitLinesSnapshot genllsnap, LimitLinesSnapshot fmtllsnap, SessionId session)
        {   //potentially suboptimal...but actual duplicate coupling done in both synchronous manner for some things and asynch for others... even though, as august 2010, mostly asynchronous..(not by 2012, though, actually)
            checkCoupleRecPlaySessionChange(s, includeFullSaRecorderSetup, session);
            // Radio parameters are rebuilt only when the standard changed; otherwise the existing
            // parameters stay as they are.
            if (DerivedCoupling.RadioParms.Standard != s.RadioChannelStandard)
            {       //this is done in FRAPP usually, except for when other things need the new centq frequency vavlues to be used from the set group
                DerivedCoupling.RadioParms = RadioStandardParms.SpecifyRadioStandard(s.RadioChannelStandard);
            }
            if (includeMeasDerivation)
            {
                coupleDerivedMeasSelect(s);
            }
            coupleMeasDependentTraceControl(s);
            CheckLimitUnitCoupling(s, session);
            flushCoupleAmplUnit(s);            
            coupleMeasDependentFreqControl(s, session);  
            checkCoupleZerospan(s);
            checkCoupleRfAtten(s);
            updateMarkerXAxis(s, mkrsnap, session);
            checkCoupleResBwAndSweepType(s, session);
            checkCoupleVidBw(s);
            // A null marker snapshot leaves the derived marker flags as they were.
            if (mkrsnap != null)
            {
                checkCoupleDerivedMarkerFlags(mkrsnap);
            }
            checkCoupleNumPoints(s);
            coupleDerivedTraceFlags(s);
            checkCoupleDetector(s);
            checkCoupleAverageType(s);
            CoupleMarkerSearchAndNoise(s);
            CoupleMarkerGridBounds(s);
            checkCoupleMinimumDwell(s);
            // A null limit-line snapshot keeps the previous AnyGeneralLimitLineOn or
            // AnyFreqMaskTriggerLimitLineOn value.
            if (genllsnap != null)
            {
                DerivedCoupling.AnyGeneralLimitLineOn = isAnyLimitLineOn(genllsnap);
            }
            if (fmtllsnap != null)
            {
                DerivedCoupling.AnyFreqMaskTriggerLimitLineOn = isAnyLimitLineOn(fmtllsnap);
            }
            SyncSelectedAcpOffset(s.AcpControl);//valuable to maintain a grip on these local variables, which are convenient ways to
                                                //keep track of what is the tagged ACP and what the "central offset" is (nominally zero 
                                                //of course, but in some modes, including SACP, this particular value is the one which
                                                //when transformed into an offset vs. frequency index changes in response to changes in
                                                //span or center frequency. That they are the same value in some modes is a sort of happy
                                                //accident).
            BumpDirtyMeasSpecCount(s);            
        }

        /// <summary>
        /// Stops the playback timer, undoes the constructor's event subscriptions and closes the
        /// controller.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            DisableRPTimer();
            FILiteNameSpace.CalGridAccess.Instance.GridRefreshEvent -= new EventHandler(caldat_GridRefreshEvent);
            Host.PowerStatus.PowerProfileChange -= PowerStatus_PowerProfileChange;
            m_controller.Close();
        }

        /// <summary>
        /// The name is fixed at "SA"; assignments are ignored.
        /// </summary>
        public override string Name
        {
            get { return ("SA"); }
            set { }
        }

        public IExplorerFeatureHost Host
        {
            get { return m_Host; }
        }

        public GPSA_FeatureController FeatureController
        {
            get { return m_controller; }
        }

        /// <summary>
        /// These properties delegate to the marker and limit-line objects created in the
        /// constructor and cannot be used before those exist.
        /// </summary>
        public MarkerUISupport MarkerSupport
        {
            get { return (m_Markers.UISupport); }
        }

        public LimitLineUISupport GeneralLimitLineSupport
        {
            get { return (m_GeneralLimitLines.UISupport); }
        }

        public LimitLinesGroup GeneralLimitLineSetGroup
        {
            get { return (m_GeneralLimitLines.UISupport.Settings); }
        }

        public LimitLineUISupport FreqMaskTriggerLimitLineSupport
        {
            get { return (m_FreqMaskTriggerLimitLines.UISupport); }
        }

        public LimitLinesGroup FreqMaskTriggerLimitLineSetGroup
        {
            get { return (m_FreqMaskTriggerLimitLines.UISupport.Settings); }
        }

        public MarkerCollectionGroup MarkerSetGroup
        {
            get { return (MarkerSupport.Group); }
        }

        /// <summary>
        /// Resets the busy flag and session lists, then hooks the controller events; calling it a
        /// second time would subscribe the handlers twice.
        /// </summary>
        private void InitializeWorkerStateMachine()
        {
            m_NotBusyBool = true;
            m_SessionsToComplete = new List<SessionId>();
            m_PendingOpsList = new List<SessionId>();
            m_controller.IncrementalResultsChangedEvent += new EventHandler<IncrementalResultsChangedEventArgs>(IncrResultsChangeHandler);
            m_controller.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompletedHandler);
        }

        /// <summary>
        /// Updates the derived flag and forces a cache update; a frequency-mask-trigger change
        /// below updates only its own flag.
        /// </summary>
        void UISupport_GenLimitLineChange(LimitLinesSnapshot state, SessionId session)
        {
            DerivedCoupling.AnyGeneralLimitLineOn = isAnyLimitLineOn(state);
            m_ForceCacheUpdate = true;
        }

        void UISupport_FMTLimitLineChange(LimitLinesSnapshot state, SessionId session)
        {
            DerivedCoupling.AnyFreqMaskTriggerLimitLineOn = isAnyLimitLineOn(state);
        }

        /// <summary>
        /// While m_squelchSpecialMarkerReaction is set, marker edits cause no coupling. Otherwise
        /// SetGroup is written only when the derived marker flags changed and the settings check
        /// then reports a change, so most marker edits do not touch the settings group.
        /// </summary>
        void UISupport_MarkerGroupChanged(object sender, EventArgs e)
        {
            if (!m_squelchSpecialMarkerReaction)
            {
                MarkerCollectionSnapshot s = (MarkerCollectionSnapshot)MarkerSetGroup.GetData();
                bool markerFlagsChanged = checkCoupleDerivedMarkerFlags(s);
                if (markerFlagsChanged)
                {
                    GPSA_Settings set = (GPSA_Settings)SetGroup.GetData();
                    if (checkCoupleGpsaPerDerivedMarkerStateChange(set))
                    {
                        SetGroup.SetData(set);
                    }
                }
            }
        }
       
        /// <summary>
        /// Clones the incoming results under PubResultsLock and swaps in the clone, so
        /// PublishedResults does not share the controller's object. Subscribers are then notified
        /// outside the lock, with null event args.
        /// </summary>
        void IncrResultsChangeHandler(object sender, IncrementalResultsChangedEventArgs e)
        {
            GPSA_ControllerResults newResults = (GPSA_ControllerResults)e.IncrementalResults;
            lock (PubResultsLock)
            {
                PublishedResults = (GPSA_ControllerResults)newResults.Clone();
            }
            if (BackdoorIncrUpdateEvent != null)
            {
                BackdoorIncrUpdateEvent(sender, null);
            }            
        }

        /// <summary>
        /// Per-bar ACP values, read by CallbackGetMinMaxTraceData when ACP is the derived
        /// measurement.
        /// </summary>
        public double[] MostRecentACPRBarGraphDbmData
        {
            get;
            set;
        }

        /// <summary>
        /// this differs from checks of DerivedCoupling control switches, which are based on a the snapshot of set group settings, while this is based on snapshots
        /// of the published data from the spectrum analyzer application layer based on actual user workspace setup, and it has the interest of pixel visible portions
        /// for instance
        /// </summary>
        /// <param name="minDat"></param>
        /// <param name="maxDat"></param>
        void CallbackGetMinMaxTraceData(GpsaTraceControlSnapshot tcs, out double minDat, out double maxDat)
        {
            // Outside the ACP case, both values stay 0 when no visible trace has any data.
            double tmpMin = 0.0;
            double tmpMax = 0.0;
            bool firstUse = true;
            // The ACP branch scans bar values instead of traces and skips entries equal to
            // -98765.4321. With an empty array, or only such entries, it returns min 99999 and max
            // -99999, so min ends above max.
            if (CurrentSpec.Derived.MeasSelect == SaDerivedMeasSelect.AdjacentChannelPower && MostRecentACPRBarGraphDbmData != null)
            {
                tmpMin = 99999;
                tmpMax = -99999;
                for (int i = 0; i < MostRecentACPRBarGraphDbmData.Length; ++i)
                {
                    double dbmData = MostRecentACPRBarGraphDbmData[i];
                    if (dbmData != -98765.4321)
                    {
                        if (dbmData > tmpMax)
                        {
                            tmpMax = dbmData;
                        }
                        if (dbmData < tmpMin)
                        {
                            tmpMin = dbmData;
                        }
                    }
                }
            }
            else
            {
                // Other measurements take the overall range of every active, non-blank trace,
                // seeded by the first trace that has data. For example, traces spanning -80..-20
                // and -60..-10 give -80 and -10.
                for (int indx = 0; indx < tcs.NumActiveTraces; ++indx)
                {
                    if (tcs.TheTraceStates[indx] != TraceState.TRACE_BLANK)
                    {
                        double[] tData = m_controller.CurrentTraceData(indx);
                        if (tData != null && tData.Length > 0)
                        {
                            double tLowDat, tHighDat;
                            extractMinAndMax(tData, out tLowDat, out tHighDat);
                            if (firstUse)
                            {
                                tmpMin = tLowDat;
                                tmpMax = tHighDat;
                                firstUse = false;
                            }
                            else
                            {
                                if (tLowDat < tmpMin)
                                {
                                    tmpMin = tLowDat;
                                }
                                if (tHighDat > tmpMax)
                                {
                                    tmpMax = tHighDat;
                                }
                            }
                        }
                    }
                }
            }
            minDat = tmpMin;
            maxDat = tmpMax;
        }

        /// <summary>
        /// Finds min and max in one pass; data must hold at least one element, because data[0] is
        /// read unconditionally. The else-if is enough because a new minimum can never also be a
        /// new maximum. Example: {3, 1, 5} gives min 1 and max 5.
        /// </summary>
        private void extractMinAndMax(double[] data, out double min, out double max)
        {
            min = data[0];
            max = min;
            for (int i = 1; i < data.Length; ++i)
            {
                double tmp = data[i];
                if (tmp < min)
                {
                    min = tmp;
                }
                else if (tmp > max)
                {
                    max = tmp;
                }
            }
        }

        /// <summary>
        /// An index outside 0..NumActiveTraces-1 falls back to trace 0; for example, with 2 active
        /// traces, index 3 reads trace 0. No complex trace is ever returned.
        /// </summary>
        private double[] CallbackGetTrace(int traceDex, int optWindowIndex, out Complex[] optComplexTrace)
        {
            int tempTraceDex = traceDex;
            if (tempTraceDex >= CurrentSpec.Snapshot.TraceControl.NumActiveTraces || tempTraceDex < 0)
            {
                tempTraceDex = 0;//TraceIndexChangeHandler assigns markers to traces zero and one, but later shows that traces are not always shown. not sure what to do with the returned bool(flagging the visibility), though... 
            }
            double[] trcData = m_controller.CurrentTraceData(tempTraceDex);
            optComplexTrace = null;
            return trcData;
        }
    }    
}
