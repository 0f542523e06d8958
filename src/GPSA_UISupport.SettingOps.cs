/*
 * Builds the GPSA settings adapters. Each Create method joins a coupling delegate, an optional
 * device action and a settings group into a GroupCommandUIAction or GroupQueryUIAction, then
 * stores it in a property that callers bind to. The ops fall into five areas: bandwidth, gain and
 * corrections, sweep, diagnostics and traces. Every property here can be set only from inside the
 * class, and in this code only the Create methods assign them, so each stays null until its Create
 * method has run. CreateGainOps also builds the data elements and groups that the reference-level
 * ops use, so it creates those first.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using Agilent.Cdf.Api;
    using Agilent.Cdf.Api.UI;
    using Agilent.Cdf.Api.UI.UIAdapters;
    using Agilent.CYVOTOR.Explorer.Utility;
    using Point = System.Drawing.Point;

    public partial class GPSA_UISupport : Interfaces.ExplorerUISupport, Interfaces.IApplication
    {
        #region Bandwidths
        /// <summary>
        /// Wires the resolution, IF and video bandwidth ops, all on SetGroup. Value changes pair
        /// their coupling with DoAbortDelegate as the device action. The two auto toggles pass
        /// null, so their effect comes only from the coupling.
        /// </summary>
        private void CreateBandwidthOps()
        {
            //// UI Adpaters
            /////
            ResBWChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(this.ResBWChange),
                                                     DoAbortDelegate, SetGroup);
            // Sets the RunDeviceActionOnlyIfSomethingChanged flag, which ties the abort device
            // action to whether the resolution bandwidth coupling reported a change. The IF
            // bandwidth op below does not set this flag.
            this.ResBWChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;
            // Has no device action, so toggling auto resolution bandwidth runs only the
            // ResBWAutoChange coupling.
            this.ResBWAutoChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(this.ResBWAutoChange),
                                                              null, SetGroup);
            // IfBwChangeOp uses this.DoAbortDelegate. That is the same delegate the other ops
            // reach without the this qualifier.
            this.IfBwChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(this.IFBWChange),
                                                     this.DoAbortDelegate, SetGroup);
            // Video bandwidth mirrors resolution bandwidth: the value op aborts through
            // DoAbortDelegate, and the flag on the next line gates that abort.
            this.VidBWChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(this.VidBWChange),
                                                          DoAbortDelegate, SetGroup);
            this.VidBWChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            // Like the resolution auto op, the video auto toggle has a null device action and runs
            // only its coupling.
            this.VidBWAutoChangeOp = new GroupCommandUIAction(new SettingsCouplingDelegate(this.VidBWAutoChange),
                                                              null, SetGroup);
        }

        /// <summary>
        /// Holds the auto resolution bandwidth op that CreateBandwidthOps assigns.
        /// </summary>
        public GroupCommandUIAction ResBWAutoChangeOp { get; private set; }

        public GroupCommandUIAction ResBWChangeOp { get; private set; }

        public GroupCommandUIAction VidBWAutoChangeOp { get; private set; }

        /// <summary>
        /// Video bandwidth value op, configured with the change-gated abort.
        /// </summary>
        public GroupCommandUIAction VidBWChangeOp { get; private set; }
        /// <summary>
        /// IF bandwidth op. Unlike the resolution and video value ops, it is not change-gated.
        /// </summary>
        public GroupCommandUIAction IfBwChangeOp { get; private set; }
        #endregion
        #region Corrections

        /// <summary>
        /// Flexi element for Amplitude and Level (GUI)
        /// </summary>
        public FlexiYDataElement GuiFlexiAmplLevelIO { get; private set; }

        /// <summary>
        /// Double element for the Amplitude and Level (SCPI)
        /// </summary>
        public DoubleDataElement ScpiDoubleAmplLevelIO { get; private set; }

        /// <summary>
        /// Gets or sets the GUI IO amplitude and level change group.
        /// </summary>
        /// <value>The GUI IO amplitude and level change group.</value>
        private DataElementGroup GuiIoAmplLevChangeGroup { get; set; }

        /// <summary>
        /// Gets or sets the SCPI IO amplitude and level change group.
        /// </summary>
        /// <value>The SCPI IO amplitude and level change group.</value>
        private DataElementGroup ScpiIoAmplLevChangeGroup { get; set; }

        /// <summary>
        /// Scale type op. Its coupling and device action are both dedicated methods rather than
        /// DoAbortDelegate.
        /// </summary>
        public GroupCommandUIAction AmplitudeScaleTypeChangeOp { get; private set; }

        /// <summary>
        /// Amplitude unit op, which pairs AmplitudeUnitChange with AmplitudeUnitChangeAction.
        /// </summary>
        public GroupCommandUIAction AmplitudeUnitChangeOp { get; private set; }

        /// <summary>
        /// Auto attenuation toggle, whose device action is null.
        /// </summary>
        public GroupCommandUIAction RfAttenAutoChangeOp { get; private set; }
        public GroupCommandUIAction PreampChangeOp { get; private set; }
        public GroupCommandUIAction RfAttenChangeOp { get; private set; }

        public GroupCommandUIAction ExtGainChangeOp { get; private set; }
        public GroupCommandUIAction DriveAttenBandUsageChangeOp { get; private set; }

        /// <summary>
        /// Reference position op. It runs on SetGroup.TraceControl through a
        /// TraceSettingsCouplingDelegate.
        /// </summary>
        public GroupCommandUIAction RefPositionChangeOp { get; private set; }
        public GroupCommandUIAction LogScalePerDivChangeOp { get; private set; }

        /// <summary>
        /// The GUI and SCPI reference-level ops share the same coupling methods but read different
        /// data elements. The GUI side carries a FlexiYDataElement with a unit, and the SCPI side a
        /// plain DoubleDataElement.
        /// </summary>
        public GroupCommandUIAction GuiRefLevelChangeOp { get; private set; }
        public GroupQueryUIAction GuiRefLevelQueryOp { get; private set; }
        public GroupCommandUIAction ScpiRefLevelChangeOp { get; private set; }
        public GroupQueryUIAction ScpiRefLevelQueryOp { get; private set; }

        /// <summary>
        /// The top and bottom scale queries are built only on the SCPI group. The GUI side has no
        /// matching op.
        /// </summary>
        public GroupQueryUIAction ScpiTopScaleQueryOp { get; private set; }
        public GroupQueryUIAction ScpiBottomScaleQueryOp { get; private set; }

        public GroupCommandUIAction DoAutoscaleOp { get; private set; }
        public GroupCommandUIAction AmpcorGeneralStateChangeOp { get; private set; }
        /// <summary>
        /// Table-change op on SetGroup with no device action. Distinct from the per-table ops
        /// further down, which use CorrectionGroupSettings.
        /// </summary>
        public GroupCommandUIAction CorrectionsTableHasChangedOp { get; private set; }
        public GroupCommandUIAction AntennaAmpcorAuxFileDexChangeOp { get; private set; }
        public GroupCommandUIAction CableAmpcorAuxFileDexChangeOp { get; private set; }
        public GroupCommandUIAction CableTableChangedOp { get; private set; }
        public GroupCommandUIAction AntennaTableChangedOp { get; private set; }
        public GroupCommandUIAction ClearCableDataOp { get; private set; }
        public GroupCommandUIAction ClearAntennaDataOp { get; private set; }
        /// <summary>
        /// The save and recall ops for cable and antenna tables use plain settings couplings on
        /// SetGroup with null device actions, not the shared table action.
        /// </summary>
        public GroupCommandUIAction CableSaveOperation { get; private set; }
        public GroupCommandUIAction CableRecallOperation { get; private set; }
        public GroupCommandUIAction AntennaSaveOperation { get; private set; }
        public GroupCommandUIAction AntennaRecallOperation { get; private set; }

        /// <summary>
        /// Builds the amplitude, attenuation, scale and amplitude-correction ops. The order
        /// matters: the two data elements and their groups are created first because the four
        /// reference-level ops and both scale queries take those groups as arguments. If the ops
        /// were built first, they would receive null groups.
        /// </summary>
        private void CreateGainOps()
        {
            //// data elements
            /////
            this.GuiFlexiAmplLevelIO = new FlexiYDataElement(-20, FlexiYUnitEnum.DBM, AccuracyFactory.Fixed(15), -200, 200);
            // Starts at 0.0 with the same Fixed(15) accuracy as the GUI element, but has no unit
            // or extra numeric arguments.
            this.ScpiDoubleAmplLevelIO = new DoubleDataElement(0.0, AccuracyFactory.Fixed(15));
            // Both IO groups share the snapshot type IoDoublePlusTraceGpsaSnapshot and
            // SetGroup.TraceControl. They differ only in the single data element each one wraps,
            // which is what separates GUI traffic from SCPI traffic.
            this.GuiIoAmplLevChangeGroup = new DataElementGroup(typeof(IoDoublePlusTraceGpsaSnapshot),
                                                                SetGroup.TraceControl,
                                                                this.GuiFlexiAmplLevelIO);
            this.ScpiIoAmplLevChangeGroup = new DataElementGroup(typeof(IoDoublePlusTraceGpsaSnapshot),
                                                                 SetGroup.TraceControl, this.ScpiDoubleAmplLevelIO);

            //// UI Adpaters
            /////
            this.AmplitudeScaleTypeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AmplitudeScaleTypeChange),
                new SettingsActionDelegate(this.AmplitudeScaleTypeChangeAction), SetGroup);

            this.AmplitudeUnitChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AmplitudeUnitChange),
                new SettingsActionDelegate(this.AmplitudeUnitChangeAction), SetGroup);

            // RF attenuation value op. The next line gates its abort on a change, as with the
            // bandwidth ops.
            this.RfAttenChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.RfAttenChange),
                              DoAbortDelegate, SetGroup);
            this.RfAttenChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            this.RfAttenAutoChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.RfAttenAutoChange),
                null, SetGroup);

            // Preamp, external gain and drive-attenuation band ops all abort through
            // DoAbortDelegate with no change gating.
            this.PreampChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.PreampChange),
                              DoAbortDelegate, SetGroup);

            this.ExtGainChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.ExtGainChange),
                              DoAbortDelegate, SetGroup);

            this.DriveAttenBandUsageChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.DriveAttenBandUsageChange),
                              DoAbortDelegate, SetGroup);


            // The GUI change and query ops are both bound to GuiIoAmplLevChangeGroup. The value
            // flows through GuiFlexiAmplLevelIO, and neither op has a device action.
            this.GuiRefLevelChangeOp = new GroupCommandUIAction(new IoDoublePlusTraceCouplingDelegate(this.RefLevelChange),
                                                                null,
                                                                this.GuiIoAmplLevChangeGroup);

            this.GuiRefLevelQueryOp = new GroupQueryUIAction(new IoDoublePlusTraceCouplingDelegate(this.RefLevelQuery),
                                                             null,
                                                             this.GuiIoAmplLevChangeGroup);

            // The SCPI pair reuses RefLevelChange and RefLevelQuery but on
            // ScpiIoAmplLevChangeGroup, so a SCPI command reads and writes ScpiDoubleAmplLevelIO
            // instead of the flexi element.
            this.ScpiRefLevelChangeOp = new GroupCommandUIAction(
                new IoDoublePlusTraceCouplingDelegate(this.RefLevelChange),
                null,
                this.ScpiIoAmplLevChangeGroup);

            this.ScpiRefLevelQueryOp = new GroupQueryUIAction(
                new IoDoublePlusTraceCouplingDelegate(this.RefLevelQuery),
                null,
                this.ScpiIoAmplLevChangeGroup);

            // Query only for avail via SCPI
            this.ScpiTopScaleQueryOp = new GroupQueryUIAction(
                new IoDoublePlusTraceCouplingDelegate(this.TopScaleQuery),
                null,
                this.ScpiIoAmplLevChangeGroup);

            // Query only for avail via SCPI
            this.ScpiBottomScaleQueryOp = new GroupQueryUIAction(
                new IoDoublePlusTraceCouplingDelegate(this.BottomScaleQuery),
                null,
                this.ScpiIoAmplLevChangeGroup);

            // Reference position, dB per division and autoscale all act on SetGroup.TraceControl
            // through TraceSettingsCouplingDelegate, with no device action.
            this.RefPositionChangeOp = new GroupCommandUIAction(
                new TraceSettingsCouplingDelegate(this.RefPositionChange),
                              null, SetGroup.TraceControl);

            this.LogScalePerDivChangeOp = new GroupCommandUIAction(
                new TraceSettingsCouplingDelegate(this.LogScalePerDivChange),
                              null, SetGroup.TraceControl);

            this.DoAutoscaleOp = new GroupCommandUIAction(
                new TraceSettingsCouplingDelegate(this.DoAutoscale),
                              null, SetGroup.TraceControl);

            // The general state op and the two auxiliary file ops that follow all use
            // AmpcorGeneralStateChangeAction as their device action. Each reaches it through its
            // own coupling.
            this.AmpcorGeneralStateChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AmpcorGeneralStateChange),
                new SettingsActionDelegate(this.AmpcorGeneralStateChangeAction), SetGroup);

            this.AntennaAmpcorAuxFileDexChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AntennaAmpcorAuxFileDexChange),
                new SettingsActionDelegate(this.AmpcorGeneralStateChangeAction), SetGroup);

            this.CableAmpcorAuxFileDexChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.CableAmpcorAuxFileDexChange),
                new SettingsActionDelegate(this.AmpcorGeneralStateChangeAction), SetGroup);

            // Null device action: only CorrectionsTableHasChanged runs.
            this.CorrectionsTableHasChangedOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.CorrectionsTableHasChanged),
                null, SetGroup);

            // One no-op device action serves every cable and antenna table operation.
            CableActionDelegate tableChangeAction = this.CancelCorrectionChange;

            // The four table ops take a CableTableChangedDelegate coupling, including the antenna
            // ones, and run on CorrectionGroupSettings rather than SetGroup. All four share the
            // delegate held in tableChangeAction.
            this.CableTableChangedOp = new GroupCommandUIAction(
                new CableTableChangedDelegate(this.OnCableTableChanged),
                tableChangeAction, CorrectionGroupSettings);

            this.AntennaTableChangedOp = new GroupCommandUIAction(
                new CableTableChangedDelegate(this.OnAntennaTableChanged),
                tableChangeAction, CorrectionGroupSettings);

            // The clear ops reuse the same delegate type, group and device action as the
            // table-changed ops.
            this.ClearCableDataOp = new GroupCommandUIAction(
                new CableTableChangedDelegate(this.OnClearCableData),
                tableChangeAction, CorrectionGroupSettings);

            this.ClearAntennaDataOp = new GroupCommandUIAction(
                new CableTableChangedDelegate(this.OnClearAntennaData),
                tableChangeAction, CorrectionGroupSettings);

            // Cable save runs OnScpiCableSaveOperation as a settings coupling. It has no device
            // action.
            this.CableSaveOperation = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.OnScpiCableSaveOperation), null, SetGroup);

            this.CableRecallOperation = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.OnScpiCableRecallOperation), null, SetGroup);

            this.AntennaSaveOperation = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.OnScpiAntennaSaveOperation), null, SetGroup);

            // Antenna recall is configured like the other three save and recall ops.
            this.AntennaRecallOperation = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.OnScpiAntennaRecallOperation), null, SetGroup);
        }

        #endregion
        #region Sweep
        public GroupCommandUIAction NumberOfPointsChangeOp { get; private set; }
        public GroupCommandUIAction SweeptimeChangeOp { get; private set; }
        public GroupCommandUIAction DwellFactorChangeOp { get; private set; }
        public GroupCommandUIAction AutoDwellChangeOp { get; private set; }
        /// <summary>
        /// Sweep mode op. It is change-gated after construction.
        /// </summary>
        public GroupCommandUIAction SaSwpModeChangeOp { get; private set; }
        /// <summary>
        /// Single, init-immediate, restart, continuous and run/hold ops run on SetGroup.FlowControl
        /// with flow-control delegates.
        /// </summary>
        public GroupCommandUIAction SingleActionOp { get; private set; }
        public GroupCommandUIAction InitImmActionOp { get; private set; }
        public GroupCommandUIAction RestartActionOp { get; private set; }
        public GroupCommandUIAction ContinuousSweepChangeOp { get; private set; }
        public GroupCommandUIAction RunHoldOperation { get; private set; }
        /// <summary>
        /// Abort-only op, with no coupling.
        /// </summary>
        public GroupCommandUIAction AbortActionOp { get; private set; }

        /// <summary>
        /// Wires the sweep ops. Dwell, sweep mode, point count and sweep time are settings
        /// couplings on SetGroup that abort through DoAbortDelegate. Auto dwell has a null device
        /// action. The run-control ops use flow-control couplings and actions on
        /// SetGroup.FlowControl.
        /// </summary>
        private void CreateSweepOps()
        {
            //// UI Adpaters
            /////
            this.DwellFactorChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.DwellFactorChange),
                 DoAbortDelegate, SetGroup);

            this.AutoDwellChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AutoDwellChange),
                 null, SetGroup);

            this.SaSwpModeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.SaSwpModeChange),
                DoAbortDelegate, SetGroup);
            // Changing the sweep mode to the value it already has does not count as a change, per
            // this flag.
            this.SaSwpModeChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            // Point count and sweep time both abort through DoAbortDelegate and are not
            // change-gated.
            this.NumberOfPointsChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.NumberOfPointsChange), DoAbortDelegate, SetGroup);

            this.SweeptimeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.SweeptimeChange),
                DoAbortDelegate, SetGroup);

            // Each flow-control op pairs a coupling with its own device action, for example
            // SingleSweepCoupling with SingleDeviceAction. No flow-control op uses
            // DoAbortDelegate.
            this.SingleActionOp = new GroupCommandUIAction(
                new FlowControlCouplingDelegate(this.SingleSweepCoupling),
                new FlowControlActionDelegate(this.SingleDeviceAction),
                SetGroup.FlowControl);

            this.InitImmActionOp = new GroupCommandUIAction(
                new FlowControlCouplingDelegate(this.InitImmCoupling),
                new FlowControlActionDelegate(this.InitImmDeviceAction),
                SetGroup.FlowControl);

            this.RestartActionOp = new GroupCommandUIAction(
                new FlowControlCouplingDelegate(this.RestartCoupling),
                new FlowControlActionDelegate(this.RestartDeviceAction),
                SetGroup.FlowControl);

            this.ContinuousSweepChangeOp = new GroupCommandUIAction(
                new FlowControlCouplingDelegate(this.ContinuousSweepCoupling),
                new FlowControlActionDelegate(this.ContinuousSweepChangeAction),
                SetGroup.FlowControl);
            // Only the continuous sweep op among the flow-control ops is change-gated.
            this.ContinuousSweepChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            // Run/hold pairs RunHoldCoupling with RunHoldAction on the flow-control group.
            this.RunHoldOperation = new GroupCommandUIAction(
                new FlowControlCouplingDelegate(this.RunHoldCoupling),
                new FlowControlActionDelegate(this.RunHoldAction),
                SetGroup.FlowControl);

            // Passes a null coupling, so this op consists of the abort device action alone on
            // SetGroup.
            this.AbortActionOp = new GroupCommandUIAction(null, DoAbortDelegate, SetGroup);
        }
        #endregion
        #region Diagnostics
        /// <summary>
        /// Diagnostic adjustment mode op, which aborts through DoAbortDelegate.
        /// </summary>
        public GroupCommandUIAction DiagAdjModeChangeOp { get; private set; }

        public GroupCommandUIAction DiagDumpDspVecInfoOp { get; private set; }

        /// <summary>
        /// Calibration data absorb op: a device action with no coupling.
        /// </summary>
        public GroupCommandUIAction AbsorbCalDataActionOp { get; private set; }

        public GroupCommandUIAction IndepSourceModeChangeOp { get; private set; }
        public GroupCommandUIAction IndepSourceNormalizeChangeOp { get; private set; }

        /// <summary>
        /// Wires the diagnostic and independent-source ops. Two of them pass a null coupling, so
        /// they consist of a device action alone. The rest pair a settings coupling with either
        /// DoAbortDelegate or a dedicated action.
        /// </summary>
        private void CreateDiagOps()
        {
            //// UI Adpaters
            /////
            this.DiagAdjModeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.DiagAdjModeChange),
                 DoAbortDelegate, SetGroup);

            // Has no coupling, so only DiagDumpDspVecInfoAction runs.
            this.DiagDumpDspVecInfoOp = new GroupCommandUIAction(null,
                                                                 new SettingsActionDelegate(this.DiagDumpDspVecInfoAction), SetGroup);

            this.AbsorbCalDataActionOp = new GroupCommandUIAction(
                null,
                new SettingsActionDelegate(this.AbsorbCalDataAction), SetGroup);

            // Fast source OFF on PC (GPSA only)
            this.IndepSourceModeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.OnIndepSourceChange),
                                DoAbortDelegate, SetGroup);

            // Fast source normalize (GPSA only)
            this.IndepSourceNormalizeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.IndepSourceNormalizeChange),
                new SettingsActionDelegate(this.IndepSourceNormalizeChangeAction), SetGroup);
            // Normalize is the only diagnostic op gated on a change. Its dedicated action is tied
            // to whether IndepSourceNormalizeChange reports one.
            this.IndepSourceNormalizeChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;
        }
        #endregion
        #region Traces

        /// <summary>
        /// Resets trace couplings. It has no device action.
        /// </summary>
        public GroupCommandUIAction DefaultAllTracesCouplingOp { get; private set; }
        public GroupCommandUIAction DetectorModeChangeOp { get; private set; }
        public GroupCommandUIAction AverageTypeChangeOp { get; private set; }
        public GroupCommandUIAction AvgOrHoldNumberChangesOp { get; private set; }
        /// <summary>
        /// SCPI and GUI trace state ops use different couplings: ScpiTraceStateChange and
        /// TraceStateChange.
        /// </summary>
        public GroupCommandUIAction ScpiTraceStateChangeOp { get; private set; }
        public GroupQueryUIAction ScpiTraceStateGetOp { get; private set; }
        public GroupCommandUIAction SelectedTraceChangeOp { get; private set; }
        public GroupCommandUIAction GuiTraceStateChangeOp { get; private set; }

        /// <summary>
        /// Wires the trace ops, all on SetGroup. Selection, state and default-coupling ops pass
        /// null device actions. Detector, average type and average/hold count abort through
        /// DoAbortDelegate.
        /// </summary>
        private void CreateTraceOps()
        {
            //// UI Adpaters
            /////
            this.SelectedTraceChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.SelectedTraceChange),
                              null, SetGroup);

            this.GuiTraceStateChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.TraceStateChange),
                              null, SetGroup);
            this.GuiTraceStateChangeOp.RunDeviceActionOnlyIfSomethingChanged = true;

            this.ScpiTraceStateChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.ScpiTraceStateChange),
                              null, SetGroup);

            // Trace state query op with a null device action.
            this.ScpiTraceStateGetOp = new GroupQueryUIAction(
                new SettingsCouplingDelegate(this.SelectedTraceChange),
                              null, SetGroup);

            this.DefaultAllTracesCouplingOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.DefaultAllTracesCoupling),
                                              null, SetGroup);

            // Detector, average type and average/hold count changes each abort through
            // DoAbortDelegate, without change gating.
            this.DetectorModeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.DetectorModeChange),
                              DoAbortDelegate, SetGroup);

            this.AverageTypeChangeOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AverageTypeChange),
                                  DoAbortDelegate, SetGroup);
            
            // Average or hold count op, the last one this method assigns.
            this.AvgOrHoldNumberChangesOp = new GroupCommandUIAction(
                new SettingsCouplingDelegate(this.AvgOrHoldNumberChanges),
                                  DoAbortDelegate, SetGroup);
        }
        #endregion
    }
}
