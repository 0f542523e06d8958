using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Agilent.CYVOTOR.Interfaces;

using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;

using FILiteNameSpace;

using Agilent.CYVOTOR.Explorer.GUI;

using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Display;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;

using Agilent.CYVOTOR.Explorer.Gui.LLGraphics;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.Graticule;

using Agilent.CYVOTOR.Explorer.Softkey;

using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// Hosts the GPSA feature. Through IExplorerUIControl the host activates it, forwards hardkeys,
    /// toggles display updates and pulls CSV result text. All drawing goes to m_SAGraph and, when
    /// one exists, m_AuxSAGraph.
    /// </summary>
    public class GPSA_UIControl : FeatureGuiControl, IDisposable, IExplorerUIControl
    {
        /// <summary>
        /// The GPSA_UISupport passed to the constructor. Almost every handler reads the current
        /// spec, the published results and the settings groups through it.
        /// </summary>
        private GPSA_UISupport Support { get; set; }
        /// <summary>
        /// Softkey menus for this feature, created in the constructor with this control as owner
        /// and disposed in OnDisposed.
        /// </summary>
        public GpsaMenus MenusGPSA { get; set; }

        #region Constructors  ***

        public GPSA_UIControl(GPSA_UISupport support, string name)
            : base(support, name)
        {
            // Logger used by PaintTheTraces to report traces that are skipped because their point
            // count does not match the grid.
            DMsg = new DPrintMsg(35, "GPSA_UIC");
            // Pan/zoom distortion is on by default. caldat_GridRefreshEvent can turn it off from a
            // calibration-grid tag.
            m_enablePanZoom = true;
            m_tempSessionFolderPath = "";
            m_tempSessionFullPath = "";
            // -1 means no trace-state code has been recorded yet. Settings_GroupChanged repaints
            // the traces whenever the freshly packed code differs from the stored one.
            m_tracePaintCode = -1;
            // Bar index of the ACP carrier bar. UpdateSettingsGridAnnotation overwrites it with
            // the slot where it writes the center-frequency label.
            // GraphAdjacentChannelPowerResults and DriveAcpBarGraph index bars relative to it.
            m_ACPR_Reference_Channel = 2;
            // Starts at -1 so the first annotation pass treats the spec's UniqueMeasSpecId as new
            // and sets the dirty asterisk.
            m_currAnnotatedMeasSpecId = -1;
            m_DisplayEnabled = true;

            Support = support;
            m_Name = name;

            // Flow-label state. 0 means the normal Run/Hold text is shown. 1 means a single sweep
            // began and "Single" is shown. 2 means waiting for a trigger during that single sweep.
            // 3 means waiting for a trigger outside a single sweep. Only BeginSingleSweep,
            // UpdateResultsDisplay and UpdateFlowAnnotation change it.
            m_SpecialFlowAnnotationCode = 0;

            // error message sound and display infrastructure
            //
            CalGridAccess.Instance.GridRefreshEvent += new EventHandler(caldat_GridRefreshEvent);
            // Each item added to the error queue is forwarded to the host through DisplayError.
            // Removals and other queue changes are ignored.
            GuiErrorQueue.QueueChanged += new EventHandler<QueueChangedEventArgs>(GuiErrorQueue_QueueChanged);

            // soft key menus support
            //
            support.MarkerSupport.MarkerFunctionChangeOperation = support.MarkerFunctionChangeOp;
            support.MarkerSupport.MarkerAllOffOperation = support.AllMarkersOffChangeOp;
            support.MarkerSupport.MarkerStateChangeOperation = support.MarkerStateChangeOp;
            
            // The menus get this control's GUI session and a reference to this control. The
            // delegates set next let menu keys open the limit-line editor and the session list
            // dialogs owned here.
            MenusGPSA = new GpsaMenus(support, this.GuiSessionId, this);
            m_MkrGraphicsHelp = new MarkerGraphicsHelp(support.MarkerSupport);
            // The menus pass 2 to open the frequency-mask-trigger limit-line editor. Any other
            // number opens the general limit-line editor.
            MenusGPSA.LimitLineKeyPressDelegate = LimitLineMenuEntryHandler;
            // The menus pass 1 to pick a session to enable and 2 to manage session folders.
            // SessionListActivityHandler branches on these values.
            MenusGPSA.SessionListActivityDelegate = SessionListActivityHandler;
            // Sets the initial menu state before any settings event arrives. Later menu updates
            // come from Settings_GroupChanged, the cal-grid refresh and diagnostic-state changes.
            MenusGPSA.UpdateMenusPerZerospanState(false, true);
            MenusGPSA.UpdateEnableTriggerMenu(false);
            // m_diagMenuModificationCode still holds its default 0 here. caldat_GridRefreshEvent
            // reloads it from the calibration grid and repeats this call.
            MenusGPSA.UpdateMenusPerDiagnosticState(Support.Host.EasterEggStatus.CurrentEasterEggState, m_diagMenuModificationCode);

            // status strip is not used
            //
            this.StatusStrip.Visible = false;

            #region create graphics controls

            // The main graph initially fills the control. ResizeHandler keeps it sized to the
            // control afterwards.
            m_SAGraph = createGridControl(TraceWindowSizeAndPosition.FULL_SCREEN);
            // No auxiliary graph is created in this class. Every use of m_AuxSAGraph checks it for
            // null, and ResizeHandler splits the height only when it exists.
            m_AuxSAGraph = null;  

            #endregion
                        
            // Initial state
            m_currentMeasSelect = SaDerivedMeasSelect.None;

            //
            // limit lines  
            //

            // create general limit lines GUI
            //
            m_GenLLGui = new LimitLineGUI(support.GeneralLimitLineSupport, null, this.GuiSessionId, null);
            // General limit lines are painted in the graph's dynamic-draw pass, so
            // InvalidateDynamic redraws them without a full static redraw.
            m_SAGraph.DynamicDraw += new FoxGraph.DynamicDrawDelegate(m_GenLLGui.DrawLimitLines);
           
            // create FMT trigger limit lines GUI with line drawing suppressed
            // The FMT trigger will need more thought if using line 3-4
            //
            m_FmtLLGui = new LimitLineGUI(support.FreqMaskTriggerLimitLineSupport, null, this.GuiSessionId, null);
            // The trigger mask shares the graph with the general limit lines. The alternate color
            // keeps the two sets apart on screen.
            m_FmtLLGui.AlternateLineColorOn = true;
            m_SAGraph.DynamicDraw += new FoxGraph.DynamicDrawDelegate(m_FmtLLGui.DrawLimitLines);
            // Only with the interference analyzer option, the mask GUI's top softkey menu is
            // replaced by a GPSA menu that carries Edit, Save and Recall Mask keys built by the
            // mask GUI.
            if (Constants.OptionInterferenceAnalyzer)
            {
                SoftkeyMenuDefinition topMenu = MenusGPSA.DressUpFMTMenu(
                    m_FmtLLGui.EditKeyDefinition("Edit Mask"),
                    m_FmtLLGui.ActiveSaveLimitsKeyDefinition("Save Mask"),
                    m_FmtLLGui.RecallLimitsKeyDefinition("Recall Mask"));
                m_FmtLLGui.TopMenuReplacement = topMenu;
            }

            // replay the presets for initial presentation
            //
            GpsaSpec initialSpec = new GpsaSpec();
            // The spec is filled straight from the settings group and shown at once. This runs
            // before Settings_GroupChanged is subscribed, so the presets appear without waiting
            // for a group change.
            initialSpec.SnapshotUpdate(support.SetGroup);
            UpdateSettingsDisplay(initialSpec);

            #region  subscribe for incoming events  ***

            // Unsubscription and limit-line cleanup are tied to this control's Disposed event.
            this.Disposed += new EventHandler(OnDisposed);

            // BeginSingleEvent switches the flow label to "Single", RestartRequestEvent resets the
            // spectrogram, and idle transitions lock or unlock playback marker keys.
            support.BeginSingleEvent += new GPSA_UISupport.SupportActionDelegate(BeginSingleSweep);
            support.RestartRequestEvent += new GPSA_UISupport.SupportActionDelegate(DoRestartRequest);
            support.WorkerIdleStateTransition += new GPSA_UISupport.SupportBoolActionDelegate(DoWorkerIdleTransition);

            // Settings changes drive UpdateSettingsDisplay. Flow-control changes only rewrite the
            // Run/Hold label and, with the option, the play-position menu.
            support.SetGroup.GroupChanged += new EventHandler(Settings_GroupChanged);
            support.SetGroup.FlowControl.GroupChanged +=new EventHandler(FlowControl_GroupChanged);
            // Whole-collection marker changes recompute all grid markers. The per-marker groups
            // below update single markers through MarkerGroup_GroupChanged2.
            support.MarkerSupport.Group.GroupChanged +=new EventHandler(MarkerGroup_GroupChanged);

            // Allow marker conditional drawing model
            //
            foreach (DataElementGroup dg in support.MarkerSupport.XUpdateGroups)
            {
                dg.GroupChanged += new EventHandler(MarkerGroup_GroupChanged2);
            }

            // Trace-control changes rescale the grid through Support.TraceGroupChanged. Culture
            // changes reload every display string.
            support.SetGroup.TraceControl.GroupChanged +=new EventHandler(TraceControl_GroupChanged);
            Language.CultureChanged += new EventHandler(Language_CultureChanged);
            // Measurement results arrive through this support event rather than through a group
            // change, and end up in Results_GroupChanged.
            support.BackdoorIncrUpdateEvent += new EventHandler(Results_GroupChanged);

            GeneralLimitLines genLimitLines = support.GeneralLimitLineSetGroup;
            // Both limit-line groups route to LimitLines_GroupChanged, tagged 1 for general lines
            // and 2 for the trigger mask.
            genLimitLines.GroupChanged += new EventHandler(GenLimitLines_GroupChanged);
            FreqMaskTrigLimitLines fmtLimitLines = support.FreqMaskTriggerLimitLineSetGroup;
            fmtLimitLines.GroupChanged += new EventHandler(FMTLimitLines_GroupChanged);

            // UpdateSettingsGridAnnotation has already loaded the strings on demand when
            // m_stringsReady was false. This call reloads them unconditionally.
            RefreshStrings();

            // Status bits carry external reference lock and unlock events. Power profile changes
            // toggle the temperature-control indicator, and diagnostic state changes rebuild the
            // menus.
            base.GuiStatusSystem.BitPublished += new EventHandler<BitPublishedEventArgs>(GuiStatusSystem_BitPublished);
            support.Host.PowerStatus.PowerProfileChange += new PowerProfileChangeDelegate(PowerStatus_PowerProfileChange);
            Support.Host.EasterEggStatus.EasterEggStateChange += new EasterEggStateChangeDelegate(EasterEggStatus_EasterEggStateChange);
            #endregion

            // Keeps graph geometry in step with the control's size.
            Resize += ResizeHandler;
        } //  ctor  

        /// <summary>
        /// Without an auxiliary graph, the main graph takes the whole client size. With one, each
        /// graph gets half the height, main on top and auxiliary below. For example, 640x481 gives
        /// each graph 640x240, and the auxiliary graph starts at y=240 because the integer division
        /// drops the odd pixel.
        /// </summary>
        private void ResizeHandler(object sender, EventArgs e)
        {
            Size graphSize = Size;
            if (null != m_AuxSAGraph)
            {
                graphSize = new Size(graphSize.Width, graphSize.Height / 2);
                m_AuxSAGraph.Location = new Point(0, graphSize.Height);
                m_AuxSAGraph.Size = graphSize;
            }
            m_SAGraph.Location = new Point(0, 0);
            m_SAGraph.Size = graphSize;
        }

        /// <summary>
        /// The temperature-control indicator is shown only for the HighAccuracy profile. The
        /// session argument is not used.
        /// </summary>
        void PowerStatus_PowerProfileChange(PowerProfile newProfile, SessionId session)
        {
            m_SAGraph.TempControlModeIndicator = (newProfile == PowerProfile.HighAccuracy);
            if (null != m_AuxSAGraph)
            {
                m_AuxSAGraph.TempControlModeIndicator = (newProfile == PowerProfile.HighAccuracy);
            }
        }

        /// <summary>
        /// Rebuilds the menus for the new diagnostic state, reusing the modification code last read
        /// from the calibration grid.
        /// </summary>
        void EasterEggStatus_EasterEggStateChange(EasterEggSTATE newEggState)
        {
            MenusGPSA.UpdateMenusPerDiagnosticState(newEggState, m_diagMenuModificationCode);
        }

        /// <summary>
        /// Only the two external-reference lock statuses are handled; every other status number
        /// falls through. The status number is converted to int so it can be compared with the enum
        /// cases.
        /// </summary>
        void GuiStatusSystem_BitPublished(object sender, BitPublishedEventArgs e)
        {
            switch (Convert.ToInt32(e.StatusNumber))
            {
                case (int)FILiteSTATUS.FL_STATUS_EXT_REFLOCK_LOCK:     // (5503)
                    GuiExtRefUnLockStatus(false);
                    break;

                case (int)FILiteSTATUS.FL_STATUS_EXT_REFLOCK_UNLOCK:   // (5502)
                    GuiExtRefUnLockStatus(true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the unlocked flag, which UpdateResultsDisplay also consults when no
        /// higher-priority warning applies, then writes or clears the warning text on the main
        /// graph.
        /// </summary>
        private void GuiExtRefUnLockStatus(bool isUnlocked)
        {
            m_ExtRefUnLocked = isUnlocked;
            WriteGeneralWarningGui(m_SAGraph, isUnlocked ? m_strExt_Ref_UNLOCKED : m_strEMPTY, true, false);
        }

        /// <summary>
        /// Marshals to the UI thread with BeginInvoke, so the thread publishing the status bit does
        /// not wait for the graph. The re-entered call then writes the warning directly.
        /// </summary>
        private void WriteGeneralWarningGui(FoxPanel grid, string text, bool forceDynamicDraw, bool soundEnabled)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new WriteWarningDelegate(WriteGeneralWarningGui), new object[] { grid, text, forceDynamicDraw, soundEnabled });
                return;
            }
            grid.WriteGeneralWarning(text, forceDynamicDraw, soundEnabled);
        }
        
        /// <summary>
        /// A synchronous Invoke runs the whole refresh on the UI thread before the culture event
        /// returns. Strings are reloaded, then the graph's own strings, then all settings
        /// annotations are rebuilt.
        /// </summary>
        private void Language_CultureChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(Language_CultureChanged), new object[] { sender, e });
                return;
            }
            RefreshStrings();
            m_SAGraph.RefreshStrings();
            // The snapshot comes fresh from the settings group, combined with the derived settings
            // already held by Support.CurrentSpec.
            GpsaSpec spec = new GpsaSpec((GPSA_Settings)Support.SetGroup.GetData(), Support.CurrentSpec.Derived);
            UpdateSettingsDisplay(spec);
        }

        /// <summary>
        /// Uses the Simple display type by default.
        /// </summary>
        private SAGraph createGridControl(TraceWindowSizeAndPosition screenType)
        {
            return createGridControl(screenType, Agilent.CYVOTOR.Explorer.Gui.LLGraphics.DisplayType.Simple);
        }

        /// <summary>
        /// Creates a graph parented to this control, sizes its grid, puts the reference at position
        /// 0 and forwards its key presses to this control.
        /// </summary>
        private SAGraph createGridControl(TraceWindowSizeAndPosition screenType, DisplayType displayType)
        {
            SAGraph grid = new SAGraph(displayType, screenType, ApplicationAnnotationMap.ApplicationA, null, 6);
            grid.Parent = this;
            grid.DefineGridDimensions();
            grid.ReferencePosition = 0;

            // These are updated with every result, so they are drawn dynamically.
            //
            grid.leftPanelAnnotations.SetDynanmic(LeftPanelAnnotationItem.Tacc, true);
            grid.leftPanelAnnotations.SetDynanmic(LeftPanelAnnotationItem.ExtIlc, true);

            // Unhandled key presses on the graph are forwarded to this control's OnKeyDown, so
            // focus on the graph does not swallow keys.
            grid.KeyDown += new KeyEventHandler(ChildControl_KeyDown);
            return grid;
        }

        /// <summary>
        /// Only additions to the queue are shown. Removals and other change types return early.
        /// </summary>
        void GuiErrorQueue_QueueChanged(object sender, QueueChangedEventArgs e)
        {
            if (e.QueueChangedType != QueueChangedType.Addition)
            {
                return;
            }
            DisplayError(e.QueueItem);
        }

        /// <summary>
        /// Each removal builds a new delegate. Removal succeeds because delegates compare equal
        /// when they share target and method. The limit-line GUIs are detached from DynamicDraw
        /// before being disposed and set to null, so later null checks skip them.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            MenusGPSA.Dispose();

            Support.Host.EasterEggStatus.EasterEggStateChange -= new EasterEggStateChangeDelegate(EasterEggStatus_EasterEggStateChange);
            Support.Host.PowerStatus.PowerProfileChange -= new PowerProfileChangeDelegate(PowerStatus_PowerProfileChange);
            base.GuiStatusSystem.BitPublished -= new EventHandler<BitPublishedEventArgs>(GuiStatusSystem_BitPublished);

            CalGridAccess.Instance.GridRefreshEvent -= new EventHandler(caldat_GridRefreshEvent);
            Support.BeginSingleEvent -= new GPSA_UISupport.SupportActionDelegate(BeginSingleSweep);
            Support.RestartRequestEvent -= new GPSA_UISupport.SupportActionDelegate(DoRestartRequest);
            Support.WorkerIdleStateTransition -= new GPSA_UISupport.SupportBoolActionDelegate(DoWorkerIdleTransition);

            Support.SetGroup.GroupChanged -= new EventHandler(Settings_GroupChanged);
            Support.SetGroup.FlowControl.GroupChanged -= new EventHandler(FlowControl_GroupChanged);
            Support.MarkerSupport.Group.GroupChanged -= new EventHandler(MarkerGroup_GroupChanged);

            // Allow marker conditional drawing model
            //
            foreach (DataElementGroup dg in Support.MarkerSupport.XUpdateGroups)
            {
                dg.GroupChanged -= new EventHandler(MarkerGroup_GroupChanged2);
            }

            Support.SetGroup.TraceControl.GroupChanged -= new EventHandler(TraceControl_GroupChanged);
            GuiErrorQueue.QueueChanged -= new EventHandler<QueueChangedEventArgs>(GuiErrorQueue_QueueChanged);
            Language.CultureChanged -= new EventHandler(Language_CultureChanged);

            Support.GeneralLimitLineSetGroup.GroupChanged -= new EventHandler(GenLimitLines_GroupChanged);
            Support.FreqMaskTriggerLimitLineSetGroup.GroupChanged -= new EventHandler(FMTLimitLines_GroupChanged);

            Support.BackdoorIncrUpdateEvent -= new EventHandler(Results_GroupChanged);

            // Detaching from DynamicDraw first keeps the graph from calling into a disposed
            // limit-line GUI.
            if (null != m_GenLLGui)
            {
                m_SAGraph.DynamicDraw -= new FoxGraph.DynamicDrawDelegate(m_GenLLGui.DrawLimitLines);
                m_GenLLGui.Dispose();
                m_GenLLGui = null;
            }

            if (null != m_FmtLLGui)
            {
                m_SAGraph.DynamicDraw -= new FoxGraph.DynamicDrawDelegate(m_FmtLLGui.DrawLimitLines);
                m_FmtLLGui.Dispose();
                m_FmtLLGui = null;
            }
        }

        #region Limit Lines

        /// <summary>
        /// Builds the shared limit-line table editor lazily, once. It is placed along the bottom
        /// edge of the graph at its target height, added hidden, and showing or hiding it resizes
        /// the graph.
        /// </summary>
        private void CreateLimitLineTableEditor()
        {
            if (m_LLEditor == null)
            {
                m_LLEditor = new LimitLineGrid(null, base.GuiSessionId, GetFrontPanel(), null);
                // For example, with the graph bottom at 480 and TargetGridHeightPix 120, the
                // editor spans y=360 to 480 across the graph's width.
                m_LLEditor.Location = new Point(m_SAGraph.Left, (m_SAGraph.Bottom - m_LLEditor.TargetGridHeightPix));
                m_LLEditor.Size = new Size(m_SAGraph.Width, m_LLEditor.TargetGridHeightPix);
                Controls.Add(m_LLEditor);
                m_LLEditor.Visible = false;
                // m_LLGrid_VisibleChanged shrinks the graph when the editor shows and restores it
                // when the editor hides.
                m_LLEditor.VisibleChanged += new EventHandler(m_LLGrid_VisibleChanged);

                m_LLEditor.KeyDown += new KeyEventHandler(ChildControl_KeyDown);
            }
        }

        /// <summary>
        /// Forwards key presses that the child control left unhandled to this control's OnKeyDown.
        /// </summary>
        private void ChildControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Handled) OnKeyDown(e);
        }

        /// <summary>
        /// Shrinks the graph height by the editor's target height when the editor appears and grows
        /// it back when it hides, then returns focus to this control. Show and hide events must
        /// alternate, or the graph height drifts by one editor height each time.
        /// </summary>
        private void m_LLGrid_VisibleChanged(object sender, EventArgs e)
        {
            LimitLineGrid grid = (LimitLineGrid)sender;
            if (grid.Visible)
            {
                m_SAGraph.Height -= grid.TargetGridHeightPix;
            }
            else
            {
                m_SAGraph.Height += grid.TargetGridHeightPix;
                this.Focus();
            }
        }

        /// <summary>
        /// Tag 1 marks the general limit-line set.
        /// </summary>
        private void GenLimitLines_GroupChanged(object sender, EventArgs e)
        {
            LimitLines_GroupChanged(sender, new IntEventArgs(1));
        }

        /// <summary>
        /// Tag 2 marks the frequency-mask-trigger set.
        /// </summary>
        private void FMTLimitLines_GroupChanged(object sender, EventArgs e)
        {
            LimitLines_GroupChanged(sender, new IntEventArgs(2));
        }

        /// <summary>
        /// Carries the limit-line set tag through Invoke marshaling.
        /// </summary>
        private class IntEventArgs : EventArgs
        {
            public int number;

            public IntEventArgs(int num)
            {
                number = num;
            }
        }

        /// <summary>
        /// Signature used to re-invoke LimitLines_GroupChanged on the UI thread.
        /// </summary>
        private delegate void IntEventDelegate(object sender, IntEventArgs args);

        /// <summary>
        /// A synchronous Invoke brings the change onto the UI thread. Either way the settings group
        /// is forced dirty and the new snapshot is handed to the matching GUI. Only the general set
        /// also decides whether the graph shows the pass/fail warning. The dynamic layer is then
        /// redrawn.
        /// </summary>
        private void LimitLines_GroupChanged(object sender, IntEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new IntEventDelegate(LimitLines_GroupChanged), new object[] { sender, e });
                return;
            }
            int whichLimitLines = e.number;

            // The sender must be a LimitLinesGroup; the casts throw otherwise.
            LimitLinesGroup temp = (LimitLinesGroup)sender;
            LimitLinesSnapshot chg = (LimitLinesSnapshot)temp.GetData();

            if (2 == whichLimitLines)
            {
                // Forcing the settings group dirty is done for both sets.
                Support.ForceDirtySettingsGroup();
                if (m_FmtLLGui != null)
                {
                    m_FmtLLGui.LatestLimitDataSnapshot = chg;
                }
            }
            else
            {
                Support.ForceDirtySettingsGroup();
                if (m_GenLLGui != null)
                {
                    m_GenLLGui.LatestLimitDataSnapshot = chg;
                }
                // Caution - this keys off of settings rather than results.
                //
                GpsaDerived der = Support.CurrentSpec.Derived;
                // Same suppression rule as Settings_GroupChanged: no limit lines in zerospan or
                // adjacent-channel-power mode. The warning shows only when the snapshot asks for
                // WarningOnFail and drawing is not suppressed.
                bool suppressLineDrawing = der.IsZerospanMode || der.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower);
                m_SAGraph.ShowPassFailWarning = (chg.WarningOnFail && (!suppressLineDrawing));
            }
            // The dynamic layer is where both limit-line GUIs draw.
            m_SAGraph.InvalidateDynamic();  // Redraw limit lines
        }

        /// <summary>
        /// Looked up in the capability registrar on every access, not cached.
        /// </summary>
        private SoftkeyMenu2 GlobalSKMenu
        {
            get
            {
                return (SoftkeyMenu2)CapabilityRegistrar.Instance.GetGlobal(typeof(SoftkeyMenu2));
            }
        }

        /// <summary>
        /// Front panel from the capability registrar, passed to the limit-line editor.
        /// </summary>
        private FrontPanel GetFrontPanel()
        {
            return (FrontPanel)CapabilityRegistrar.Instance.GetGlobal(typeof(FrontPanel));
        }



        #endregion Limit Lines

        #endregion Constructors

        #region  Public Properties ***

        /// <summary>
        /// Comes from the support object, not from the name passed to the constructor, which is
        /// kept in m_Name.
        /// </summary>
        public string FeatureName
        {
            get { return Support.Name; }
        }
        #endregion Public Proper

        /// <summary>
        /// Tells the support object about the activation for this GUI session. On activation it
        /// resumes reference monitoring, resyncs the external-reference warning, restores menus and
        /// sets the trigger status icon. On deactivation it clears the icon tray and releases
        /// temporary graph resources.
        /// </summary>
        public void Activate(bool activate, bool afterRestore)
        {
            Support.Activate(GuiSessionId, activate);
            if (activate)
            {
                FILite.Instance.SquelchHwRefMonitoring(false);
                bool nowUnlocked = FILite.Instance.IsFreqRefExtUnlocked();
                // Rewrites the warning only when the hardware state differs from the cached flag.
                if (nowUnlocked != m_ExtRefUnLocked)              // change in GUI only if needed - not essential though
                {
                    GuiExtRefUnLockStatus(nowUnlocked);
                }

                // When activation follows a restore, the frequency menu is not forced.
                if (!afterRestore)
                {
                    MenusGPSA.OnActivateFreqMenu();
                }

                // m_currentMeasSelect is the measurement recorded by the last
                // Settings_GroupChanged. For these six measurement modes, activation also brings
                // up the global preset menu.
                if (SaDerivedMeasSelect.ChannelPower == m_currentMeasSelect ||
                    SaDerivedMeasSelect.OccupiedBW == m_currentMeasSelect ||
                    SaDerivedMeasSelect.Waterfall == m_currentMeasSelect ||
                    SaDerivedMeasSelect.Spectrogram == m_currentMeasSelect ||
                    SaDerivedMeasSelect.TuneAndListen == m_currentMeasSelect ||
                    SaDerivedMeasSelect.AdjacentChannelPower == m_currentMeasSelect)
                {
                    MenusGPSA.OnActivateGlobalPresetMenu();
                }

                if (null != m_SAGraph)
                {
                    // The active-trigger icon reflects whether the Tune and Listen demod phase is
                    // active in the current spec.
                    Support.Host.EnableSystemStatusIcon(
                        SystemStatusIcons.ActiveTrigger, Support.CurrentSpec.TnLDemodPhaseActive());
                }
            }
            else
            {
                // Deactivation undoes the preset menu and status icons, then releases temporary
                // resources on both graphs.
                MenusGPSA.OnDeActivateGlobalPresetMenu();
                Support.Host.ClearSystemStatusIconTray();
                m_SAGraph.ReleaseTempResources();
                if (m_AuxSAGraph != null) m_AuxSAGraph.ReleaseTempResources();
            }
        }

        /// <summary>
        /// Returns to the frequency menu.
        /// </summary>
        public void SetLastMenu()
        {
            MenusGPSA.OnActivateFreqMenu();
        }

        /// <summary>
        /// Reloads diagnostic options from the calibration grid: the menu modification code, the
        /// pan/zoom disable flag, incremental painting and the video-trigger test pen.
        /// </summary>
        private void caldat_GridRefreshEvent(object sender, EventArgs e)
        {
            CalFileGrid calGrid = CalFileGrid.Instance;

            // A negative code stops Settings_GroupChanged from calling
            // UpdateMenusPerSettingsChange.
            m_diagMenuModificationCode = calGrid.getIntValue(GridTag.UiDiagFeatureLevelModification);
            MenusGPSA.UpdateMenusPerDiagnosticState(Support.Host.EasterEggStatus.CurrentEasterEggState, m_diagMenuModificationCode);

            // The grid tag disables pan/zoom, so it is inverted here.
            m_enablePanZoom = !calGrid.getBoolValue(GridTag.DiagAnDisablePanZoom);

            // Manual rounds don't apply to the GPSA and have been removed.

            m_enableIncrPaint = calGrid.getBoolValue(GridTag.DiagAnEnableIncrPntTrace);  // Post processing stuff

            // Setup the test pen if there is one.
            //
            Int32 testIntPen = calGrid.getIntValue(GridTag.DiagAnTestPen);
            // The old pen is not disposed here. It is parked and disposed in
            // UpdateSettingsGridAnnotation after the video-trigger line has been handed the
            // current pen.
            if (m_diagTestPen != null)
            {
                m_diagTestPenNeedingDisposal = m_diagTestPen;  // clean up later
            }
            if (testIntPen != 0)
            {
                // The packed value holds the width in bits 24-27, red in 16-23, green in 8-15 and
                // blue in 0-7. For example, 0x02FF0000 gives a 2-pixel red pen.
                int penWidth = (testIntPen & 0xF000000) >> 24;
                int red = ((testIntPen & 0x00FF0000) >> 16);
                int green = ((testIntPen & 0x0000FF00) >> 8);
                int blue = (testIntPen & 0x000000FF);
                Color color = Color.FromArgb(red, green, blue);
                m_diagTestPen = new Pen(color, (Single)penWidth);
            }
            else
            {
                // A value of 0 means no test pen. VidTrigLevelIndicatorLine then receives null.
                m_diagTestPen =  null;
            }
        }


        /// <summary>
        /// One editor serves both limit-line sets. Binding it to one set detaches it from the other
        /// GUI. Only the general path also switches the global softkey menu to the limit-line top
        /// menu.
        /// </summary>
        private void LimitLineMenuEntryHandler(int which, SessionId id)
        {
            CreateLimitLineTableEditor();
            if (2 == which)
            {
                m_LLEditor.DynamicUISupport = Support.FreqMaskTriggerLimitLineSupport;
                m_GenLLGui.Grid = null;
                m_FmtLLGui.Grid = m_LLEditor;
            }
            else // the General limit line controls
            {
                m_LLEditor.DynamicUISupport = Support.GeneralLimitLineSupport;
                m_FmtLLGui.Grid = null;
                m_GenLLGui.Grid = m_LLEditor;
                GlobalSKMenu.SetKeyMenu(m_GenLLGui.GetLimitLineTopMenu());
            }
        }

        /// <summary>
        /// Shows a modal list of session folders under the record/playback GPSA folder on the
        /// configured storage device. 1 means pick a session to enable and 2 means manage folders.
        /// The m_tempSession* fields are set before the dialog opens because the rename, delete,
        /// sort and copy callbacks run while it is open; the list is cleared afterwards.
        /// </summary>
        private void SessionListActivityHandler(int which, SessionId id)
        {
            bool doEnable = (which == 1);
            bool doManage = (which == 2);

            RecordPlaybackControlSnapshot recplayControl = (RecordPlaybackControlSnapshot)Support.SetGroup.RecPlayControl.GetData();
            // The storage device comes from the record/playback settings snapshot. The callbacks
            // reuse it while the dialog is open.
            m_tempSessionStorageDevice = recplayControl.SessionStorageDevice;

            string sessionName = "Session Name";
            string sessionDate = "Date";

            m_tempSessionFolderPath = @"\RecordPlayback\GPSA";
            // This list is what the sort, rename and delete callbacks work on and hand back to the
            // dialog.
            List<FileListClass> picklist = FileManagementUISupport.GetFolderList(m_tempSessionStorageDevice, m_tempSessionFolderPath, false, true);
            m_tempSessionList = picklist;

            FileListControl fixedControl = new FileListControl((int)FileListControl.FileListType.Session);

            string devicePathName = FileManagementUISupport.DevicePathName(m_tempSessionStorageDevice, null);
            // Full path to the session root on the device. The callbacks join folder names to it
            // with a backslash.
            m_tempSessionFullPath = devicePathName + m_tempSessionFolderPath;
            string headerMajorString = m_tempSessionFullPath;

            if (2 == which)  // Manage
            {
                // Free bytes are converted to whole megabytes by integer division. For example,
                // 3,000,000,000 bytes shows as 2861 MBytes.
                long ram = Support.AvailRecPlayFreeBytes(devicePathName);
                int mb = (int)(ram / 1048576L);
                headerMajorString = m_tempSessionFullPath + "          Avail Memory " + mb.ToString() + " MBytes";
            }

            string headerMinorString = FileManagementUISupport.DeviceName(m_tempSessionStorageDevice);

            fixedControl.ShowFolderIcon = true;
            fixedControl.ShowDeviceIcon = false;
            fixedControl.Dock = DockStyle.Top;

            fixedControl.ListViewRenameFolder += new FileListControl.ListViewRenameFolderDelegate(SessionRenameFolder);
            fixedControl.ListViewRemoveItem += new FileListControl.ListViewRemoveItemDelegate(SessionDeleteFolderName);
            fixedControl.ListViewSortByDate += new FileListControl.ListViewSortDelegate(SessionSortByDate);
            fixedControl.ListViewSortByName += new FileListControl.ListViewSortDelegate(SessionSortByName);
            fixedControl.ListViewSortBySize += new FileListControl.ListViewSortDelegate(SessionSortBySize);
            fixedControl.ListViewCopyItem += new FileListControl.ListViewCopyItemDelegate(SessionCopyOne);
            fixedControl.ListViewCopyAll += new FileListControl.ListViewCopyAllDelegate(SessionCopyAll);

            if (doEnable)
            {
                // A which value other than 1 or 2 shows the dialog without initializing its list.
                fixedControl.InitializeList(picklist, this.Xlate("RecallSessionInstructions"), headerMinorString, headerMajorString,
                    sessionName, sessionDate, FileListControl.ListType.SessionEnable, id);
            }
            else if (doManage)
            {
                fixedControl.InitializeList(picklist, this.Xlate("ManageSessionInstructions"), headerMinorString, headerMajorString,
                    sessionName, sessionDate, FileListControl.ListType.SessionManage, id);
            }

            // Blocks until the dialog closes. The callbacks wired above run during this call.
            fixedControl.ShowDialog();

            // Only enable mode acts on the selection. In manage mode all work happens through the
            // callbacks. The returned record counts are not used.
            if (fixedControl.SelectedString != "")
            {
                if (doEnable)
                {
                    int trcRecordsAvail;
                    int stateRecordsAvail;

                    Support.EnableNamedSession(fixedControl.SelectedString, out trcRecordsAvail, out stateRecordsAvail, id);
                }
            }

            // Clean Up the session file list control

            fixedControl.ListViewRenameFolder -= new FileListControl.ListViewRenameFolderDelegate(SessionRenameFolder);
            // Handlers are detached before the dialog is disposed.
            fixedControl.ListViewRemoveItem -= new FileListControl.ListViewRemoveItemDelegate(SessionDeleteFolderName);
            fixedControl.ListViewSortByDate -= new FileListControl.ListViewSortDelegate(SessionSortByDate);
            fixedControl.ListViewSortByName -= new FileListControl.ListViewSortDelegate(SessionSortByName);
            fixedControl.ListViewSortBySize -= new FileListControl.ListViewSortDelegate(SessionSortBySize);
            fixedControl.ListViewCopyItem -= new FileListControl.ListViewCopyItemDelegate(SessionCopyOne);
            fixedControl.ListViewCopyAll -= new FileListControl.ListViewCopyAllDelegate(SessionCopyAll);
            // Drops the temporary list once the dialog is gone.
            m_tempSessionList = null;
            fixedControl.Dispose();

        }

        /// <summary>
        /// Each sort call increments one shared counter and sorts with true on even counts. The
        /// first sort after startup passes false, the next true. Because name, date and size share
        /// the counter, switching sort keys also flips the direction.
        /// </summary>
        private List<FileListClass> SessionSortByName(String Filename)
        {
            toggleSortCounter++;
            bool sortUpDown = ((toggleSortCounter % 2) == 0);
            return FileManagementUISupport.DoSortByName(m_tempSessionList, sortUpDown);
        }

        /// <summary>
        /// Same shared toggle as the name sort, applied to dates.
        /// </summary>
        private List<FileListClass> SessionSortByDate(String Filename)
        {
            toggleSortCounter++;
            bool sortUpDown = ((toggleSortCounter % 2) == 0);
            return FileManagementUISupport.DoSortByDate(m_tempSessionList, sortUpDown);
        }

        /// <summary>
        /// Same shared toggle, applied to sizes.
        /// </summary>
        private List<FileListClass> SessionSortBySize(String Filename)
        {
            toggleSortCounter++;
            bool sortUpDown = ((toggleSortCounter % 2) == 0);
            return FileManagementUISupport.DoSortBySize(m_tempSessionList, sortUpDown);
        }

        /// <summary>
        /// Used to rename an existing session folder.
        /// Names containing a '.' or an unchanged name are rejected.
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns> Updated folderlist for FileListControl.</returns>
        private List<FileListClass> SessionRenameFolder(String folderName)
        {
            // A null from NewFolderName (cancel or error) leaves the list untouched. A rename
            // moves the directory inside the session root and reloads the list from disk only on
            // success. Rejections and failures are published as information messages.
            SessionId session = GuiSessionId;
            string newName = NewFolderName(folderName, session);
            if (newName != null)
            {
                newName = newName.Trim();
                // Trimmed names containing a dot are rejected before any file operation.
                if (newName.IndexOf('.') >= 0)
                {
                    session.Publish(
                        StatusSeverity.Information,
                        GlobalError.FileManagementError,
                        GlobalError.FileManagementInfo,
                        "Session Name was Unacceptable.");
                }
                else if (newName.Equals(folderName))
                {
                    session.Publish(
                        StatusSeverity.Information,
                        GlobalError.FileManagementError,
                        GlobalError.FileManagementInfo,
                        "Session Name was Unchanged.");
                }
                else
                {
                    // Source and destination stay in the same session root, so MoveTo acts as a
                    // rename.
                    string sourceName = m_tempSessionFullPath + "\\" + folderName;
                    string destName = m_tempSessionFullPath + "\\" + newName;
                    try
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(sourceName);
                        directoryInfo.MoveTo(destName);
                        // The list is rebuilt from disk so the dialog shows the new name.
                        m_tempSessionList = FileManagementUISupport.GetFolderList(m_tempSessionStorageDevice, m_tempSessionFolderPath, false, true);
                    }
                    catch (Exception)
                    {
                        session.Publish(
                            StatusSeverity.Information,
                            GlobalError.FileManagementError,
                            GlobalError.FileManagementInfo,
                            "Session Rename Failed to Complete.");
                    }
                }
            }
            return m_tempSessionList;
        }

        /// <summary>
        /// Opens an alpha edit dialog prefilled with the current name and returns the edited name
        /// on OK or null otherwise. CheckIfFolderExists is wired to the dialog's confirmation key.
        /// An exception publishes FolderRenameFailed and plays the error sound.
        /// </summary>
        private string NewFolderName(string currentName, SessionId session)
        {
            string promptString = "Edit the name.  Press [Done] to rename folder.";

            // We need to avoid sub-files with the same name as folder.
            //
            string fullPath = m_tempSessionFullPath;
            string extensionString = "";
            string noDialogFullPath = @"\" + currentName;
            // The device icon is shown for any storage device other than the internal Device, and
            // the folder icon otherwise.
            bool showDeviceIcon = (FileSystemStorageDevice.Device != m_tempSessionStorageDevice);

            AlphaEditWindowControl alphaControl = null;
            try
            {
                string alphaString = currentName;
                alphaControl = new AlphaEditWindowControl();
                // The dialog calls CheckIfFolderExists on confirmation, with the entered name and
                // extension.
                alphaControl.ConfirmationKey += CheckIfFolderExists;
                alphaControl.ShowDeviceIcon = showDeviceIcon;
                alphaControl.ShowFolderIcon = !showDeviceIcon;
                string vetoFile = "";
                alphaControl.Initialize("Rename", session, promptString, fullPath, noDialogFullPath, extensionString, alphaString, vetoFile, null, null);
                if (DialogResult.OK == alphaControl.ShowDialog())
                {
                    return alphaControl.FileName;
                }
            }
            catch (Exception)
            {
                session.Publish(
                    StatusSeverity.Information,
                    GlobalError.FolderRenameFailed);
                PlaySounds.Message(PlaySounds.SoundCategory.Error);
            }
            finally
            {
                alphaControl.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Reports whether a folder with the entered name already exists under the session root.
        /// The extension argument is not used.
        /// </summary>
        private bool CheckIfFolderExists(string rawFolderName, string extensionName)
        {
            string fullFolderName = m_tempSessionFullPath + @"\" + rawFolderName;
            if (fullFolderName == "")
            {
                return false;
            }
            return System.IO.Directory.Exists(fullFolderName);
        }

        /// <summary>
        /// Delete the folderName from device passed in.
        /// Returns a new List for the FileListControl
        /// 
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns> Updated folderlist for FileListControl.</returns>
        private List<FileListClass> SessionDeleteFolderName(String folderName)
        {
            // An empty name does nothing. Otherwise the folder and all its contents are deleted.
            // The first matching entry is removed from the cached list instead of rereading the
            // disk. A failure plays the error sound and returns the list unchanged.
            if (folderName != "")
            {
                string fullPath = m_tempSessionFullPath;
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(fullPath + @"\" + folderName);
                    // The true argument deletes the folder recursively.
                    directoryInfo.Delete(true);

                    FileListClass projectFolder = null;
                    // Only the first entry whose FileName matches is removed.
                    foreach (FileListClass item in m_tempSessionList)
                    {
                        if (item.FileName == folderName)
                        {
                            projectFolder = item;
                            break;
                        }
                    }
                    if (null != projectFolder)
                    {
                        m_tempSessionList.Remove(projectFolder);
                    }
                }
                catch (Exception)
                {
                    PlaySounds.Message(PlaySounds.SoundCategory.Error);    
                }
            }
            return m_tempSessionList;
        }

        /// <summary>
        /// Creates dest and copies the top-level files of source into it; subfolders are not
        /// copied. An existing dest counts as success, without copying, and increments
        /// skipReplication. Any exception returns false.
        /// </summary>
        private bool DoSessionCopy(string source, string dest)
        {
            bool copyOk = true;
            try
            {
                if (Directory.Exists(dest))
                {
                    skipReplication++;
                }
                else
                {
                    Directory.CreateDirectory(dest);
                    DirectoryInfo directoryInfo = new DirectoryInfo(source);

                    FileInfo[] fileInfo = directoryInfo.GetFiles();

                    foreach (FileInfo f in fileInfo)
                    {
                        // The true argument lets files in the new folder be overwritten.
                        File.Copy(source + @"\" + f.Name, dest + @"\" + f.Name, true);
                    }

                }
            }
            catch (Exception)
            {
                copyOk = false;
            }
            return copyOk;
        }

        /// <summary>
        /// Copies one session to the same folder path on the target device, under a free CopyN_
        /// name. The copy goes ahead only when the session's total file size is strictly less than
        /// the destination's free space; otherwise a message is published and false returned.
        /// </summary>
        private bool SessionCopyOne(string fileName, FileSystemStorageDevice targetDevice)
        {
            string source = m_tempSessionFullPath + @"\" + fileName;
            string destroot = FileManagementUISupport.DevicePathName(targetDevice, null);

            long destAvail = Support.AvailRecPlayFreeBytes(destroot);
            // The destination keeps the same relative session folder path on the target device.
            string dest = destroot + m_tempSessionFolderPath;
           
            long requiredBytes = FileManagementUISupport.FileBytesInDirectory(source);
            bool didCopyFine = false;

            // Equal sizes fail the check: the source must be strictly smaller than the free space.
            if (requiredBytes < destAvail)
            {
                // A limit of 0 means the name search never gives up.
                String destName = FindAvailCopyName(dest, fileName, 0);
                didCopyFine = DoSessionCopy(source, destName);
            }
            else
            {
                GuiSessionId.Publish(
                    StatusSeverity.Information,
                     GlobalError.FileManagementError,
                     GlobalError.FileManagementInfo,
                     "Not enough available memory");

            }
            return didCopyFine;
        }

        /// <summary>
        /// Builds "CopyN_base" with the first unused N. A name that already looks like "CopyN_x"
        /// has its prefix stripped, so copying "Copy12_Run" tries "Copy1_Run", "Copy2_Run", and so
        /// on, instead of "Copy1_Copy12_Run". A positive copyNumLimit makes it return null once
        /// that many attempts all exist.
        /// </summary>
        private string FindAvailCopyName(string path, string existName, int copyNumLimit)
        {
            string baseName = existName;

            if (existName.StartsWith("Copy"))
            {
                int idx = existName.IndexOf("_");
                // An underscore at index 5 to 7 matches a 1- to 3-digit N. "Copy1_X" has it at 5
                // and "Copy123_X" at 7.
                if (idx >= 5 && idx <= 7)  // because numbers can have up to 3 digits...
                {
                    string trmName = existName.Remove(0, idx + 1);
                    // The remainder must be longer than one character. "Copy3_A" keeps its full
                    // name and becomes "Copy1_Copy3_A".
                    if (trmName.Length > 1)
                    {
                        baseName = trmName;
                    }
                }
            }
            int attempt = 0;
            bool found = false;
            string destName = null;
            // Without a limit, this loop runs until an unused name is found.
            while (!found)
            {
                attempt++;
                string backSlash = @"\";
                destName = path + backSlash + "Copy" + attempt.ToString() + "_" + baseName;

                if (!System.IO.Directory.Exists(destName))
                {
                    found = true;
                }
                else if (copyNumLimit > 0 && attempt >= copyNumLimit)
                {
                    destName = null;
                    break;
                }
            }
            return destName;
        }

        /// <summary>
        /// Sums the file sizes of every session folder first and copies nothing unless the total is
        /// strictly less than the destination's free space. Each session then gets at most three
        /// CopyN_ name attempts. Name collisions are counted and reported but not treated as
        /// failures. The first failed copy stops the loop. Any exception returns false.
        /// </summary>
        private bool SessionCopyAll(FileSystemStorageDevice targetDevice)
        {
            bool didCopyFine = true;

            // compute all required bytes, then all of that has to pass before actual copy
            //
            string destroot = FileManagementUISupport.DevicePathName(targetDevice, null);
            long destAvail = Support.AvailRecPlayFreeBytes(destroot);

            string dest = destroot + m_tempSessionFolderPath;
           
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(m_tempSessionFullPath);
                // Only immediate subfolders of the session root are treated as sessions.
                DirectoryInfo[] sessionList = dirInfo.GetDirectories();
                long requiredBytes = 0;
                foreach (DirectoryInfo di in sessionList)
                {
                    requiredBytes += FileManagementUISupport.FileBytesInDirectory(di);
                }

                // Same strict comparison as single copies, applied to the combined size of all
                // sessions.
                if (requiredBytes < destAvail)
                {
                    GuiSessionId.Publish(
                        StatusSeverity.Normal,
                        GlobalError.FileManagementInfo,
                        GlobalError.FileManagementInfo,
                        "Copy All Sessions In Progress..."
                      );

                    int collisionCount = 0;
                    foreach (DirectoryInfo di in sessionList)
                    {
                        string sourcePath = m_tempSessionFullPath + @"\" + di.Name;
                        // A limit of 3 copy numbers per session.
                        string destName = FindAvailCopyName(dest, di.Name, 3);
                        if (null != destName)
                        {
                            if (!DoSessionCopy(sourcePath, destName))
                            {
                                didCopyFine = false;
                                // Sessions already copied stay on the target; no completion
                                // message is published.
                                break;
                            }
                        }
                        else
                        {
                            collisionCount++;
                        }
                    }
                    if (didCopyFine)
                    {
                        string endMsg = null;
                        if (collisionCount > 0)
                        {
                            // For example, two skipped sessions publish "Complete, but 2 sessions
                            // Not copied due to Name Redundancy".
                            endMsg = "Complete, but " + collisionCount.ToString() + " sessions Not copied due to Name Redundancy";
                        }
                        else
                        {
                            endMsg = "Copy All Sessions Complete";
                        }
                        GuiSessionId.Publish(StatusSeverity.Normal,
                            GlobalError.FileManagementInfo,
                            GlobalError.FileManagementInfo,
                            endMsg);
                    }
                }
                else
                {
                    GuiSessionId.Publish(
                        StatusSeverity.Information,
                        GlobalError.FileManagementError,
                        GlobalError.FileManagementInfo,
                        "Not enough available memory"
                    );
                    // Running out of space also returns false, after the message.
                    didCopyFine = false;

                }
            }
            catch (Exception)
            {
                didCopyFine = false;
            }
            return didCopyFine;
        }

        /// <summary>
        /// The menus get the first chance at the hardkey. If none claims it, a NoMenuForHardkey
        /// status is published.
        /// </summary>
        public void OnHardkeyPress(Hardkey key)
        {
            bool assigned = MenusGPSA.OnHardkeyPress(key);

            if (!assigned)
            {
                GuiSessionId.Publish(StatusSeverity.Normal, GlobalError.NoMenuForHardkey);
            }
        }

        /// <summary>
        /// Dims the graticule on both graphs while numeric entry is active and restores it when set
        /// to false.
        /// </summary>
        public bool ActiveEntryMode
        {
            set
            {
                m_SAGraph.DimGraticule(value);
                if (m_AuxSAGraph != null)
                {
                    m_AuxSAGraph.DimGraticule(value);
                }
            }
        }

        /// <summary>
        /// Hands the queue item to the host for display.
        /// </summary>
        public void DisplayError(StatusQueueItem item)
        {
            Support.Host.DisplayErrorQueueItem(item);
        }

        #region  Respond to Calibration Events  ***

        /// <summary>
        /// Respond to changes in the Settings calibration group...
        /// </summary>
        private void Settings_GroupChanged(object sender, EventArgs e)
        {
            // The synchronous Invoke makes the group-change source wait until the display has been
            // updated on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(Settings_GroupChanged), new object[] { sender, e });
                return;
            }
            GpsaSpec spec = Support.CurrentSpec;

            // While SquelchDirtyUpdate is set, the spec is not refreshed from the group. The
            // display then reflects whatever the support object already holds.
            if (!Support.SquelchDirtyUpdate)
            {
                spec.SnapshotUpdate(Support.SetGroup);
            }

            // Caution - this keys off of settings rather than results.
            //

            bool suppressLineDrawing = spec.Derived.IsZerospanMode || spec.Derived.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower);
            // Limit-line drawing and the pass/fail warning follow the same zerospan/ACP
            // suppression as LimitLines_GroupChanged. The warning also depends on the latest
            // general snapshot.
            if (m_GenLLGui != null)
            {
                m_GenLLGui.DisableLimitLineDrawing = suppressLineDrawing;
                m_SAGraph.ShowPassFailWarning = (!suppressLineDrawing) && m_GenLLGui.LatestLimitDataSnapshot.WarningOnFail;
            }

            if (m_FmtLLGui != null)
            {
                // The trigger mask is drawn only while a record/playback session is enabled and
                // drawing is not otherwise suppressed.
                bool noSessionEnabled = !(spec.Snapshot.RecPlayControl.EnableSession);
                m_FmtLLGui.DisableLimitLineDrawing = (suppressLineDrawing || noSessionEnabled);
            }

            // Handle preset choices
            //
            if (m_currentMeasSelect != spec.Derived.MeasSelect)
            {
                // The dual-segment info message is published once, when the measurement changes to
                // DualSegment, not on every settings change.
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.DualSegment))
                {
                    GuiSessionId.Publish(StatusSeverity.Normal, GlobalError.DualSegMeasInfo);
                }
            }

            // A negative diagnostic modification code from the calibration grid stops settings
            // changes from reshaping the menus.
            if (m_diagMenuModificationCode >= 0)
            {
                MenusGPSA.UpdateMenusPerSettingsChange(spec);
            }

            // Update anything in UI with UI-specific concerns
            UpdateSettingsDisplay(spec);

            // Traces are repainted from the last published results only when the packed
            // trace-state code changes. For example, switching trace A from clear-write to
            // max-hold gives a new code, so traces blanked or shown by the change update without
            // waiting for new results.
            int newTracePaintCode = TracePaintCode(spec.Snapshot.TraceControl);
            if (newTracePaintCode != m_tracePaintCode)
            {
                lock (Support.PubResultsLock)
                {
                    PaintTheTraces(Support.PublishedResults, spec, m_SAGraph);
                }
                m_tracePaintCode = newTracePaintCode;
            }
            // Updated only after the DualSegment check and the display update, so both compared
            // against the previous measurement.
            m_currentMeasSelect = spec.Derived.MeasSelect;

            // Advance the current spec generation (after processing) to allow change detection
            //
            Support.ForceDirtySettingsGroup();
        }

        #endregion Respond to Calibration Events

        /// <summary>
        /// Packs the first four trace states into 4-bit fields with trace A highest. For example,
        /// states cast to 2,1,0,0 give 0x2100 = 8448. Only changes in this value trigger the
        /// repaint in Settings_GroupChanged.
        /// </summary>
        private int TracePaintCode(GpsaTraceControlSnapshot tcs)
        {
            int paintCode = (int)(tcs.TheTraceStates[0]) << 12;
            paintCode += (int)(tcs.TheTraceStates[1]) << 8;
            paintCode += (int)(tcs.TheTraceStates[2]) << 4;
            paintCode += (int)(tcs.TheTraceStates[3]);
            return paintCode;
        }

        /// <summary>
        /// Turns spectrogram drawing on and chooses layout, graticule size and graph type from the
        /// interference measurement and spectrogram view. Returns true when drawing was just
        /// enabled or the graticule layout changed, so the caller redefines grid dimensions. Views
        /// not listed fall into the Overlay branch. Only the full-screen view uses the spectrogram
        /// graph type; every other path leaves LineSimple.
        /// </summary>
        private bool SetupSpectrogramDisplay(GPSA_Settings settings, SAGraph theGrid)
        {
            bool needReDefine = false;

            // Some common operations for all spectrogram cases
            if (!theGrid.EnableSpectrogramDraw)
            {
                needReDefine = true;
                theGrid.EnableSpectrogramDraw = true;
            }
            theGrid.GraphType = FoxGraph.XYGraphType.LineSimple;

            // Waterfall always uses a full-screen graticule.
            if (SaInterferenceMeasSelect.Waterfall == settings.InterferenceMeasSelect)
            {
                theGrid.SpectrogramLayout = SAGraph.SpectrogramTopology.Waterfall;
                if (TraceGraphSize.FullScreen != theGrid.GratLayout)
                {
                    theGrid.GratLayout = TraceGraphSize.FullScreen;
                    needReDefine = true; ;
                }
            }
            else if (SaInterferenceMeasSelect.Spectrogram == settings.InterferenceMeasSelect)
            {
                // The top and bottom views use half-height graticules. Overlay and full-screen use
                // the whole screen.
                switch (settings.SpectrogramControl.SpectrogramView)
                {
                    case SaSpectrogramView.Overlay:
                    default:
                        theGrid.SpectrogramLayout = SAGraph.SpectrogramTopology.Overlay;
                        if (TraceGraphSize.FullScreen != theGrid.GratLayout)
                        {
                            theGrid.GratLayout = TraceGraphSize.FullScreen;
                            needReDefine = true; ;
                        }
                        break;

                    case SaSpectrogramView.FullScreen:
                        theGrid.SpectrogramLayout = SAGraph.SpectrogramTopology.FullScreen;
                        theGrid.GraphType = FoxGraph.XYGraphType.SpectrogramFullScreen;
                        if (TraceGraphSize.FullScreen != theGrid.GratLayout)
                        {
                            theGrid.GratLayout = TraceGraphSize.FullScreen;
                            needReDefine = true; ;
                        }
                        break;
                    case SaSpectrogramView.Top:
                        theGrid.SpectrogramLayout = SAGraph.SpectrogramTopology.TopLeft;
                        if (TraceGraphSize.TopHalf != theGrid.GratLayout)
                        {
                            theGrid.GratLayout = TraceGraphSize.TopHalf;
                            needReDefine = true; ;
                        }
                        break;
                    case SaSpectrogramView.Bottom:
                        theGrid.SpectrogramLayout = SAGraph.SpectrogramTopology.BottomLeft;
                        if (TraceGraphSize.BottomHalf != theGrid.GratLayout)
                        {
                            theGrid.GratLayout = TraceGraphSize.BottomHalf;
                            needReDefine = true; ;
                        }
                        break;
                }
            }
            return needReDefine;
        }

        /// <summary>
        /// Spectrogram parameters are copied to the grid on every call. Layout is rebuilt only when
        /// the derived measurement, radio standard or spectrogram view differs from the values
        /// remembered at the end of the last call. In interference mode a change in point count
        /// alone resets the spectrogram. Trace cursor, trigger icon and the remembered values are
        /// updated last.
        /// </summary>
        private void UpdateSettingsGridMechanics(GpsaSpec spec, SAGraph theGrid)
        {
            bool spectroSimToDo = false;
            
            // All the spectrogram items are happening regardless of the grid spectrogram state matching with
            // settings spectrogram state so that we do not miss any setting request.
            //
            if (SaInterferenceMeasSelect.None != spec.Snapshot.InterferenceMeasSelect)
            {
                // Applied whenever an interference measurement is selected, even if the layout
                // does not change, so no spectrogram setting is missed.
                theGrid.SpectrogramWaterfallAngle = spec.Snapshot.SpectrogramControl.WaterfallAngle;
                theGrid.SpectrogramRedPowerLevel = spec.Snapshot.SpectrogramControl.RedPowerLevel;
                theGrid.SpectrogramBluePowerLevel = spec.Snapshot.SpectrogramControl.BluePowerLevel;
                theGrid.SpectrogramTimeMarkerEnabled = (SaTimeMarkerState.Off != spec.Snapshot.SpectrogramControl.TimeMarkerState);
                theGrid.SpectrogramTimeMarkerPosition = spec.Snapshot.SpectrogramControl.TimeMkrValue;
                // Off disables both time markers, Delta enables both, and any other state enables
                // only the main marker.
                theGrid.SpectrogramDeltaTimeMarkerEnabled = (SaTimeMarkerState.Delta == spec.Snapshot.SpectrogramControl.TimeMarkerState);
                theGrid.SpectrogramDeltaTimeMarkerPosition = spec.Snapshot.SpectrogramControl.DeltaTimeMkrValue;
            }

            // Playback only works in simple trace
            //
            theGrid.TracePlaybackActive = (SaRpActionState.Playback == spec.Snapshot.RecPlayControl.State);

            //
            // For most derived measurements we don't really need changes... unless the main
            // Derived measurement was changed... The Signal Track measurements were not enabled from start.
            //
            bool derivedMeasChanged = (m_lastGridDerivedMeasSelect != spec.Derived.MeasSelect);
            // The values compared here are stored at the end of this method, so the next call
            // detects changes against this one.
            if (derivedMeasChanged ||
                m_lastRadioChannelStandard != spec.Snapshot.RadioChannelStandard ||
                m_lastSpectroViewState != spec.Snapshot.SpectrogramControl.SpectrogramView)
            {
                spectroSimToDo = true;
                bool needReDefine = false;

                if (SaInterferenceMeasSelect.None != spec.Snapshot.InterferenceMeasSelect)
                {
                    needReDefine = SetupSpectrogramDisplay(spec.Snapshot, theGrid);
                    // Interference modes hide the power-measurement result panel.
                    theGrid.ShowPowerMeasResults(false, null, null);
                }
                else if (spec.IsSomeChannelMeas())
                {
                    // Channel measurements turn the spectrogram off and use the Channel graticule
                    // layout, which needs a grid redefinition.
                    if (theGrid.EnableSpectrogramDraw ||
                        theGrid.GratLayout != TraceGraphSize.Channel)
                    {
                        theGrid.EnableSpectrogramDraw = false;
                        theGrid.GratLayout = TraceGraphSize.Channel;
                        needReDefine = true;
                    }

                    // The radio standard's display name becomes the subtitle of the result panel.
                    string standardName = EnumHelper.GetGuiNameOfField(spec.Snapshot.RadioChannelStandard);
                    if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower))
                    {
                        theGrid.ShowPowerMeasResults(false, m_strChannelPower, standardName);
                        theGrid.GraphType = FoxGraph.XYGraphType.LineSimple;
                        if (derivedMeasChanged)
                        {
                            // When the measurement has just been selected, "0" placeholders fill
                            // the result fields until GraphChannelPowerResults writes real values.
                            int numText = 0;
                            theGrid.SimplePowerMeasResult1(m_strChannelPower, numText.ToString(), null);
                            theGrid.SimplePowerMeasResult2(m_strPowerSpectralDensity, numText.ToString(), null);
                        }
                    }
                    else if (spec.IsDerivedMeas(SaDerivedMeasSelect.OccupiedBW))
                    {
                        theGrid.ShowPowerMeasResults(false, m_strOccupiedBandwidth, standardName);
                        theGrid.GraphType = FoxGraph.XYGraphType.LineSimple;
                        if (derivedMeasChanged)
                        {
                            // Same placeholders for occupied bandwidth, replaced later by
                            // GraphOccupiedBwResults.
                            int numText = 0;
                            theGrid.SimplePowerMeasResult1(m_strOccupiedBandwidth, numText.ToString(), null);
                            theGrid.SimplePowerMeasResult2(m_strOccupiedPower, numText.ToString(), null);
                        }
                    }
                    else if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower))
                    {
                        theGrid.ShowPowerMeasResults(true, m_strAdjacentChannelPower, standardName);
                        theGrid.GraphType = FoxGraph.XYGraphType.AdjacentChannelPower;
                        if (derivedMeasChanged)
                        {
                            // The bar graph is set up once per switch into ACP: seven bars with a
                            // -120 floor. The offset-item array is allocated for three offsets.
                            double bottomVal = -120.0;
                            // might need an event for when the grid parms are known
                            // A better way to do this is to turn the bargraph into a "Card".
                            theGrid.SetupBarGraph(m_ACPR_channels, bottomVal);
                            // Allocated only once; later calls keep the existing array.
                            SetupAcpOffsetChannels(3);  // spacing icons
                        }
                    }
                    
                }
                else
                {
                    // Plain sweeps return to a full-screen simple line graph with no result panel.
                    if (theGrid.EnableSpectrogramDraw ||
                        theGrid.GratLayout != TraceGraphSize.FullScreen)
                    {
                        needReDefine = true;
                        theGrid.EnableSpectrogramDraw = false;
                        theGrid.GratLayout = TraceGraphSize.FullScreen;
                    }
                    theGrid.GraphType = FoxGraph.XYGraphType.LineSimple;
                    theGrid.ShowPowerMeasResults(false, null, null);
                }
                // Update annotations.
                // Needed for annotation layout rearrangement and clipping for channel, spectrogram and so on
                //
                if (needReDefine)
                {
                    // Redefinition is needed only when graticule layout or spectrogram enabling
                    // changed.
                    theGrid.DefineGridDimensions();
                    theGrid.SetGridScreenType(TraceWindowSizeAndPosition.FULL_SCREEN, true, true);
                }
            }
            else if ((SaInterferenceMeasSelect.None != spec.Snapshot.InterferenceMeasSelect) &&
                     (spec.NumberOfPoints() != theGrid.TracePoints))
            {
                spectroSimToDo = true;
            }
            // Set after the comparison above, so the point-count check sees the previous value.
            theGrid.TracePoints = spec.NumberOfPoints();
            if (spectroSimToDo)
            {
                // Clears spectrogram history whenever layout inputs or point count changed.
                theGrid.ResetSpectrogram();
            }
            // Tune and Listen shows a vertical cursor at the tune frequency. Every other
            // measurement hides it.
            if (spec.Derived.MeasSelect == SaDerivedMeasSelect.TuneAndListen)
            {
                theGrid.TraceCursorEnable = true;
                theGrid.TraceCursorXAxisValue = spec.Snapshot.TnLControl.TuneFrequency;
            }
            else
            {
                theGrid.TraceCursorEnable = false;
            }

            // There can be more than one icon if the option is installed.
            //
            Support.Host.EnableSystemStatusIcon(
                SystemStatusIcons.ActiveTrigger,
                Support.CurrentSpec.TnLDemodPhaseActive());

            #region last settings remembered
            // Remembered only after processing, as the baseline for the next change check.
            m_lastGridDerivedMeasSelect = spec.Derived.MeasSelect;
            m_lastRadioChannelStandard = spec.Snapshot.RadioChannelStandard;
            m_lastSpectroViewState = spec.Snapshot.SpectrogramControl.SpectrogramView;
            #endregion
        }

        /// <summary>
        /// One item per ACP offset, created by SetupAcpOffsetChannels and refilled on each ACP
        /// result. While it is null, UpdateResultsDisplay skips ACP graphing.
        /// </summary>
        private OffsetChannelItem[] m_GraphAcpOffsetItems
        {
            get;
            set;
        }

        /// <summary>
        /// Allocates and fills the array only when none exists. Later calls leave an existing array
        /// as it is, whatever numberOfOffsets says.
        /// </summary>
        public void SetupAcpOffsetChannels(int numberOfOffsets)
        {
            if (m_GraphAcpOffsetItems == null)
            {
                m_GraphAcpOffsetItems = new OffsetChannelItem[numberOfOffsets];
                for (int x = 0; x < numberOfOffsets; x++)
                {
                    if (m_GraphAcpOffsetItems[x] == null)
                    {
                        m_GraphAcpOffsetItems[x] = new OffsetChannelItem(x);
                    }
                }
            }
        }

        private void UpdateSettingsDisplay(GpsaSpec spec)
        {
            // This situation can only arise when the SA changes settings from program level...
            // Reset the tacc to illegal value to always force a display update.
            m_lastTACC = 9898989;

            // Layout mechanics are applied only to the main graph. The auxiliary graph gets
            // annotations only.
            UpdateSettingsGridMechanics(spec, m_SAGraph);
            UpdateSettingsGridAnnotation(spec, m_SAGraph);
            if (null != m_AuxSAGraph)
            {
                UpdateSettingsGridAnnotation(spec, m_AuxSAGraph);
            }

            // The scale is not forced here. TraceControl_GroupChanged forces it.
            SetupDisplayGridScale(spec.Snapshot.TraceControl, false);

            // Update external gain annotation if non-Zero
            string extGainAnn = ""; // Blank if 0 gain
            // A nonzero gain of 10.5, for example, writes "ExtGain 10.5 dB". Zero gain clears the
            // annotation.
            double extGain = spec.Snapshot.ExternalGain_dB;
            if (extGain != 0)
            {
                extGainAnn = m_strExtGain + m_strSPACE1 + extGain.ToString() + m_strSPACE1 + m_strdB;
            }
            m_SAGraph.graticuleAnnotations.WriteAnnotation(GraticuleAnnotationItem.ExtGain, extGainAnn);

            // While settings and the last published traces disagree on frequency range, the x axis
            // of each trace is distorted so the old data sits at the new scale. For example,
            // settings 100-200 MHz against a trace measured at 50-250 MHz give zoom 100/200 = 0.5
            // and offset (100-50)/100 = 0.5.
            if (m_enablePanZoom)
            {
                lock (Support.PubResultsLock)
                {

                    double start = spec.Snapshot.StartFrequency;
                    double stop = spec.Snapshot.StopFrequency;
                    // Disallowed when the results ask to inhibit it or when start equals stop. The
                    // second condition also keeps settingSpan from being zero.
                    bool panZoomAllowed = (!Support.PublishedResults.InhibitPanZoomDistortion) && (start != stop);

                    int numberToConsider = spec.Snapshot.TraceControl.NumActiveTraces;
                    bool needInvalidate = false;
                    for (int i = 0; i < numberToConsider; i++)
                    {
                        double measStart = Support.PublishedResults.TheTraceVecs[i].StartX;
                        double measStop = Support.PublishedResults.TheTraceVecs[i].StopX;
                        // A trace with equal measured start and stop is skipped, which keeps
                        // measSpan from being zero.
                        bool trace_ok = panZoomAllowed && (measStart != measStop);
                        if (trace_ok && (measStart != start || measStop != stop))
                        {
                            double measSpan = measStop - measStart;
                            double settingSpan = stop - start;
                            double newZoom = settingSpan / measSpan;
                            double newOffsetDivs = (start - measStart) / settingSpan;

                            m_SAGraph.DistortXAxis(i, newOffsetDivs, newZoom);
                            needInvalidate = true;
                        }
                        else if (m_SAGraph.IsDistorted(i))
                        {
                            // A trace that now matches, or can no longer be distorted, has any
                            // earlier distortion removed.
                            m_SAGraph.ClearDistortion(i);
                            needInvalidate = true;
                        }
                    }
                    // Only one dynamic redraw is issued, however many traces changed.
                    if (needInvalidate)
                    {
                        m_SAGraph.InvalidateDynamic();
                    }

                } // lock
            } // if (m_enablePanZoom)
            
            // Forces a static redraw of both graphs after the annotation changes.
            m_SAGraph.ReDraw(true);
            if (null != m_AuxSAGraph)
            {
                m_AuxSAGraph.ReDraw(true);
            }

            // Grid marker status can only be obtained in the UI thread.
            MarkerCollectionSnapshot markers = Support.MarkerSupport.CurrentCacheMarkerSnapshot;
            // Markers are recomputed here because start, stop and point count may have changed.
            UpdateGridMarkerData(spec, markers);

            // Channel power puts the special markers at center plus and minus half the integrating
            // bandwidth. For example, 1 GHz with a 2 MHz bandwidth gives 999 MHz and 1001 MHz. For
            // occupied bandwidth they are left alone because GraphOccupiedBwResults places them
            // from results.
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower))
            {
                double halfIntegratingBW = spec.Snapshot.cpIntegratingBW / 2.0;
                double center = spec.Snapshot.CenterFrequency;
                m_SAGraph.markerAnnotations.ActivateSpecialMarkers(center - halfIntegratingBW, center + halfIntegratingBW);
            }
            else if (!spec.IsDerivedMeas(SaDerivedMeasSelect.OccupiedBW))
            {
                m_SAGraph.markerAnnotations.SpecialMarkersOff();
            }
        }

        private void UpdateSettingsGridAnnotation(GpsaSpec spec, SAGraph theGrid)
        {
            // Strings are loaded on demand here if no RefreshStrings call has run yet.
            if (!m_stringsReady)
            {
                RefreshStrings();
            }

            // A new spec id sets the dirty asterisk. UpdateResultsDisplay clears it when a
            // complete result carrying the same id arrives.
            if (m_currAnnotatedMeasSpecId != spec.Snapshot.UniqueMeasSpecId) // new derived settings
            {
                m_currAnnotatedMeasSpecId = spec.Snapshot.UniqueMeasSpecId;
                theGrid.DirtyAsterisk = true; // clear measurement result asterisk 
            }

            // Set the annotation object
            if (spec.Derived.IsZerospanMode)
            {
                // Zerospan labels the x axis in time; every other mode labels it in frequency.
                theGrid.XAxisAnnotationUnit = FoxGraph.xUnits.time;
            }
            else
            {
                theGrid.XAxisAnnotationUnit = FoxGraph.xUnits.freq;
            }

            // Setup the Left Panel units for static and dynamic draws. 
            //
            bool linMode = (spec.Snapshot.TraceControl.OutputAmplitudeScale == AmplitudeScaleType.Linear);
            // The left panel shows Lin for linear output scale and Log otherwise.
            string amplScaleString = linMode ? m_strLin : m_strLog;

            // The Y-axis units and thus the title have to be derived from the settings cache.
            //
            YAxisUnit presentationUnit = spec.Snapshot.TraceControl.PresentationAmplitudeUnit;
            YAxisUnit mechanicalUnit = spec.Snapshot.TraceControl.MechanicalAmplitudeUnit;
            // Both the unit shown to the user and the unit the grid draws in come from the
            // settings snapshot.
            theGrid.SetYAxisUnits(presentationUnit, mechanicalUnit);

            // Video Trigger Level Indicator:  must do on Settings update rather than Results update
            // to avoid applying video trigger level meant for previous settings to a new one which may
            // have yet to come out with results.

            if (spec.TriggersAllowed() && spec.Snapshot.TriggerControl.TriggerType == TriggerTypeEnum.Video)
            {
                // The trigger level is stored in dBm and converted to the grid's mechanical unit,
                // so the line lands on the drawn scale.
                double vidTriggerLevel = UnitsHelper.CheckConvert(spec.Snapshot.TriggerControl.TriggerLevel_dBm, YAxisUnit.DBM, mechanicalUnit);
                theGrid.VidTrigLevelIndicatorLine(true, vidTriggerLevel, m_diagTestPen);
            }
            else
            {
                theGrid.VidTrigLevelIndicatorLine(false, 0.0, m_diagTestPen);
            }
            // Disposes the pen parked by caldat_GridRefreshEvent, now that the indicator line has
            // the current pen.
            if(null != m_diagTestPenNeedingDisposal)
            {
                m_diagTestPenNeedingDisposal.Dispose();
                m_diagTestPenNeedingDisposal = null;
            }

            var grat = theGrid.graticuleAnnotations;
            var left = theGrid.leftPanelAnnotations;

            left.WriteAnnotation(LeftPanelAnnotationItem.Title, m_strSA);
            left.WriteAnnotation(LeftPanelAnnotationItem.LogParam, amplScaleString);

            // Rendering uses the derived average type. The "#" prefix depends on whether the user
            // setting is Auto.
            bool powerAvg = spec.Derived.AverageType == AverageTypeEnum.PowerAvg;
            string averageString = powerAvg ? m_strPAvg : m_strLgAv;
            // A "#" prefix marks a manually chosen setting, here when the average type is not Auto.
            // Auto-selected settings show no prefix.
            string dressedAveString = (AverageTypeEnum.Auto == spec.Snapshot.AverageType) ? averageString : m_strPOUNDSIGN + averageString;
            left.WriteAnnotation(LeftPanelAnnotationItem.Avg, dressedAveString);

            bool fftSweep = (spec.Derived.SweepType == SASweepType.FFT);
            string sTypeStr = fftSweep ? m_strFFT : m_strStep;
            // Same "#" rule for sweep type: FFT or Step from the derived value, with "#" unless
            // the setting is Auto.
            string dressedSTypeStr = (SASweepType.Auto == spec.Snapshot.SaSweepType) ? sTypeStr : m_strPOUNDSIGN + sTypeStr;
            left.WriteAnnotation(LeftPanelAnnotationItem.SaSweep, dressedSTypeStr);

            string recordIconStr = m_strEMPTY;
            string extraRecPlayInfoStr = m_strEMPTY;
            // Record shows REC, paused recording shows REC plus "Paused", and playback shows PLAY
            // plus "Corr", "Src" or "Src,Corr" depending on which of the two flags were on when
            // the data was recorded.
            if (spec.Snapshot.RecPlayControl.State == SaRpActionState.Record)
            {
                recordIconStr = m_strREC;
            }
            else if (spec.Snapshot.RecPlayControl.State == SaRpActionState.RecordPaused)
            {
                recordIconStr = m_strREC;
                extraRecPlayInfoStr = m_strRecPaused;
            }
            else if (spec.Snapshot.RecPlayControl.State == SaRpActionState.Playback)
            {
                recordIconStr = m_strPLAY;
                bool playCorr = spec.Derived.PlaybackCorrectionsWereOn;
                bool playSrc = spec.Derived.PlaybackSourceWasOn;
                if (playCorr && !playSrc)
                {
                    extraRecPlayInfoStr = "Corr";
                }
                if (!playCorr && playSrc)
                {
                    extraRecPlayInfoStr = "Src";
                }
                if (playCorr && playSrc)
                {
                    extraRecPlayInfoStr = "Src,Corr";
                }
            }
            left.WriteAnnotation(LeftPanelAnnotationItem.REC_PLAY_REC, recordIconStr);
            left.WriteAnnotation(LeftPanelAnnotationItem.PlaybackExtraInfo, extraRecPlayInfoStr);

            // Setup the xAxisAnnotationValues for the moment
            theGrid.StartXValue = spec.Snapshot.StartFrequency;
            // Start and stop from settings go to the graph for x-axis value annotation.
            theGrid.StopXValue = spec.Snapshot.StopFrequency;

            // Setup graticule and left panel for annotation that sets the anchor off of either span or stop/start
            string startAnn = m_strEMPTY;
            string stopAnn = m_strEMPTY;
            // ACP labels come in three groups. Bars 0 up to the count of offsets minus one hold
            // negated offsets from outermost to innermost, the next bar holds the center, and bars
            // 6 down to 4 hold positive offsets from outermost to innermost. For example, three
            // enabled offsets of 1, 2 and 3 MHz give -3, -2, -1 MHz, center, +1, +2, +3 MHz.
            // Disabled or zero offsets keep their slot with an empty label.
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                this.m_SAGraph.isACPPwrRefType = (spec.Snapshot.AcpControl.ACPMeasType == ACPMeasureTypeEnum.TotalPower);
                double namePos = 0.0;
                int maxIndex = spec.Snapshot.AcpControl.Offsets.Length;
                int barIndex = 0;
                string name;
                for (int index = (maxIndex - 1); index >= 0; index--)
                {
                    GpsaAcpOffsetSnapshot offState = spec.Snapshot.AcpControl.Offsets[index];
                    name = m_strEMPTY;
                    if (offState.OffsetState && offState.OffsetFrequency != 0)
                    {
                        namePos = -offState.OffsetFrequency;
                        name = FormatXAxisNum(m_strEMPTY, namePos, m_strHz, false, 0);
                    }
                    theGrid.WriteBarGraphLabel(name, barIndex);
                    barIndex++;
                }
                // Frequency Center
                namePos = spec.Snapshot.CenterFrequency;
                name = FormatXAxisNum(m_strEMPTY, namePos, m_strHz, false, 0);
                theGrid.WriteBarGraphLabel(name, barIndex);
                // The center bar's index becomes the ACP reference channel used when graphing
                // results. With three offsets it is 3.
                m_ACPR_Reference_Channel = barIndex;

                // Positive offsets
                barIndex = 6;
                // The positive side always starts at bar 6, which matches the seven-bar graph only
                // when there are three offsets.
                for (int index = (maxIndex - 1); index >= 0; index--)
                {
                    GpsaAcpOffsetSnapshot offState = spec.Snapshot.AcpControl.Offsets[index];
                    name = m_strEMPTY;
                    if (offState.OffsetState && offState.OffsetFrequency != 0)
                    {
                        namePos = offState.OffsetFrequency;
                        name = FormatXAxisNum(m_strEMPTY, namePos, m_strHz, false, 0);
                        name = name.Trim();
                        // Positive labels are trimmed and given an explicit "+".
                        name = "+" + name;
                    }
                    theGrid.WriteBarGraphLabel(name, barIndex);
                    barIndex--;
                }
            }
            // sa, channel, and ACP modes all use start/stop
            else if (spec.Snapshot.IsInStartStopEntryMode)
            {
                // Start/stop annotations use 7 significant digits (4 base plus 3).
                int extraDigits = 3;
                startAnn = FormatXAxisNum(m_strStart, spec.Snapshot.StartFrequency, m_strHz, false, extraDigits);
                stopAnn = FormatXAxisNum(m_strStop, spec.Snapshot.StopFrequency, m_strHz, false, extraDigits);
                // Outside channel measurements, a radio standard adds channel numbers to the start
                // and stop labels when they line up with channels.
                if (spec.IsSomeRadioStandard() && !spec.IsSomeChannelMeas())
                {
                    // RadioParms is a struct so not subject to null reference
                    double channelCenterToleranceHz = 100.0;
                    double nearestChanFreq = 0.0;
                    int chanNumForStart = -1;
                    RadioStandardParms rstdap = spec.Derived.RadioParms;
                    // If there is a channel for the start freq plus 1/2 channel spacing then when and SGL sweep is initiated
                    // it will be obvious to the user which channel is being measured.
                    double halfChanSpacingHz = rstdap.FreqChannelSpacing / 2.0;
                    // For example, 200 kHz spacing and a 935.0 MHz start test 935.1 MHz. If a
                    // channel center lies within 100 Hz of it, "(Ch N Up-)" or "(Ch N Dn-)" is
                    // appended to the start label.
                    double startPlus = spec.Snapshot.StartFrequency + halfChanSpacingHz;
                    chanNumForStart = rstdap.CoupleFindNearestChannelAndDirection(startPlus, out nearestChanFreq, out SaRadioChannelDirection theDirectionStartPlus);
                    if (Math.Abs(nearestChanFreq - startPlus) < channelCenterToleranceHz)
                    {
                        string directionStartPlus = (theDirectionStartPlus == SaRadioChannelDirection.Uplink ? " Up-)" : " Dn-)");
                        startAnn = startAnn + " (Ch " + chanNumForStart + directionStartPlus;
                    }
                    // The stop side mirrors this: stop minus half a spacing, with a "+" direction
                    // suffix.
                    double stopMinus = spec.Snapshot.StopFrequency - halfChanSpacingHz;
                    chanNumForStart = rstdap.CoupleFindNearestChannelAndDirection(stopMinus, out nearestChanFreq, out SaRadioChannelDirection theDirectionStopMinus);
                    if (Math.Abs(nearestChanFreq - stopMinus) < channelCenterToleranceHz)
                    {
                        string directionStopMinus = (theDirectionStopMinus == SaRadioChannelDirection.Uplink ? " Up+)" : " Dn+)");
                        stopAnn = stopAnn + " (Ch " + chanNumForStart + directionStopMinus;
                    }
                }
            }
            else
            {
                // In center/span mode only the center is checked, with the same 100 Hz tolerance,
                // and the channel is appended to the center label.
                int extraDigits = 3;
                startAnn = FormatXAxisNum(m_strCenter, spec.Snapshot.CenterFrequency, m_strHz, false, extraDigits);
                stopAnn = FormatXAxisNum(m_strSpan, spec.Snapshot.SpanFrequency, m_strHz, false, extraDigits);
                if (spec.IsSomeRadioStandard() && !spec.IsSomeChannelMeas())
                {
                    double chanStartTolleranceHz = 100.0;
                    RadioStandardParms rstdap = spec.Derived.RadioParms;
                    double nearestCenterChanFreq = 0.0;
                    double centerFreq = spec.Snapshot.CenterFrequency;
                    int chanForCenter = rstdap.CoupleFindNearestChannelAndDirection(centerFreq, out nearestCenterChanFreq, out SaRadioChannelDirection theDirection);
                    if (Math.Abs(nearestCenterChanFreq - centerFreq) < chanStartTolleranceHz)
                    {
                        string directionPostFix = (theDirection == SaRadioChannelDirection.Uplink ? " Up)" : " Dn)");
                        startAnn = startAnn + " (Ch " + chanForCenter + directionPostFix;
                    }
                }
            }
            grat.WriteAnnotation(GraticuleAnnotationItem.CenterOrStart, startAnn);
            grat.WriteAnnotation(GraticuleAnnotationItem.SpanOrStop, stopAnn);

            string stdAnn = m_strEMPTY;
            string measAnn = m_strEMPTY;
            // The standard's name is shown only for radio standards outside channel measurements.
            if (spec.IsSomeRadioStandard() && !spec.IsSomeChannelMeas())
            {
                stdAnn = m_strstd + EnumHelper.GetGuiNameOfField(spec.Snapshot.RadioChannelStandard);
            }
            // Tune and Listen shows the translated demod type and the tune frequency. Other
            // derived measurements show their translated name.
            if (!spec.IsDerivedMeas(SaDerivedMeasSelect.None))
            {
                if (spec.IsDerivedMeas(SaDerivedMeasSelect.TuneAndListen))
                {
                    string demodTypeStr = Xlate(EnumHelper.GetGuiNameOfField(spec.Snapshot.TnLControl.DemodType)) + " @ ";
                    measAnn = FormatXAxisNum(demodTypeStr, spec.Snapshot.TnLControl.TuneFrequency, m_strHz, false, 0);
                }
                else
                {
                    measAnn = Xlate(EnumHelper.GetGuiNameOfField(spec.Derived.MeasSelect));
                }
            }
            grat.WriteAnnotation(GraticuleAnnotationItem.SpecialMeasLabel, stdAnn);
            grat.WriteAnnotation(GraticuleAnnotationItem.TrigLevOrMeasMethod, measAnn);

            // The "#" prefix appears when resolution bandwidth is manual.
            string rbw = FormatXAxisNum(m_strRes_BW, spec.Snapshot.ResolutionBandwidth, m_strHz, !spec.Snapshot.ResolutionBandwidthAuto, 0);
            grat.WriteAnnotation(GraticuleAnnotationItem.ResBw, rbw);

            string vbw;
            // In channel measurements the VBW slot shows the channel number instead, but only when
            // center-tune entry is by channel and the center lies within 100 Hz of a channel in
            // the set direction. In every other channel case the slot is blank.
            if (spec.IsSomeChannelMeas())
            {
                if (spec.IsSomeRadioStandard() && SaRadioCenterTuneEntryUnit.Channel == spec.Snapshot.RadioCenterTuneEntryUnit)
                {
                    const double centerTuneTol = 100.0;
                    RadioStandardParms rstdap = spec.Derived.RadioParms;
                    double nearestChanFreq = 0.0;
                    double chanOfFreq = spec.Snapshot.CenterFrequency;
                    SaRadioChannelDirection chanDirection = spec.Snapshot.RadioChannelDirection;
                    var chanNum = rstdap.CoupleFindNearestChannel(chanOfFreq, chanDirection, out nearestChanFreq);
                    if (Math.Abs(nearestChanFreq - chanOfFreq) < centerTuneTol)
                    {
                        string directionStr = (chanDirection == SaRadioChannelDirection.Uplink ? m_str_Up : m_str_Dn);
                        vbw = m_strChannel_ + chanNum + directionStr;
                    }
                    else
                    {
                        vbw = m_strEMPTY;
                    }
                }
                else
                {
                    vbw = m_strEMPTY;
                }
            }
            else
            {
                vbw = FormatXAxisNum(m_strVBW, spec.Snapshot.VideoBandwidth, m_strHz, !spec.Snapshot.VideoBandwidthAuto, 0);
            }
            grat.WriteAnnotation(GraticuleAnnotationItem.Vbw, vbw);

            // Detector mode
            string detectorStr = m_strAuto;
            // The derived detector picks the text. Average shows Rms under power averaging and Avg
            // otherwise, and any unmatched detector leaves "Auto". The "#" prefix appears when the
            // user setting is not Auto.
            if (DetectionMode.Normal == spec.Derived.Detector)
            {
                detectorStr = m_strNrm;
            }
            else if (DetectionMode.Positive == spec.Derived.Detector)
            {
                detectorStr = m_strPk;
            }
            else if (DetectionMode.Negative == spec.Derived.Detector)
            {
                detectorStr = m_strNPk;
            }
            else if (DetectionMode.Sample == spec.Derived.Detector)
            {
                detectorStr = m_strSmp;
            }
            else if (DetectionMode.Average == spec.Derived.Detector)
            {
                detectorStr = (spec.Derived.AverageType == AverageTypeEnum.PowerAvg) ? m_strRMS : m_strAvg;
            }
            string dressedDetector = (DetectionMode.Auto != spec.Snapshot.DetectorMode) ? m_strPOUNDSIGN + detectorStr : detectorStr;
            left.WriteAnnotation(LeftPanelAnnotationItem.Det, dressedDetector);

            //
            // Update the 4 trace states in the left panel...
            int numTraces = spec.Snapshot.TraceControl.NumActiveTraces;
            // Trace 1's label and state are always written. Traces 2-4 are written only when the
            // active trace count exceeds their index; otherwise their slots are blanked. The two
            // local strings are reused for each trace.
            dressedDetector = m_str1;
            detectorStr = GetTraceStateChar(spec.Snapshot.TraceControl.TheTraceStates[0]);
            left.WriteAnnotation(LeftPanelAnnotationItem.tlabel, dressedDetector);
            left.WriteAnnotation(LeftPanelAnnotationItem.t1, detectorStr);
            dressedDetector = m_strEMPTY;  detectorStr = m_strEMPTY;
            if (numTraces > 1)
            {
                dressedDetector = m_str2;
                detectorStr = GetTraceStateChar(spec.Snapshot.TraceControl.TheTraceStates[1]);
            }
            left.WriteAnnotation(LeftPanelAnnotationItem.tlabel2, dressedDetector);
            left.WriteAnnotation(LeftPanelAnnotationItem.t2, detectorStr);
            dressedDetector = m_strEMPTY; detectorStr = m_strEMPTY;
            if (numTraces > 2)
            {
                dressedDetector = m_str3;
                detectorStr = GetTraceStateChar(spec.Snapshot.TraceControl.TheTraceStates[2]);
            }
            left.WriteAnnotation(LeftPanelAnnotationItem.tlabel3, dressedDetector);
            left.WriteAnnotation(LeftPanelAnnotationItem.t3, detectorStr);
            dressedDetector = m_strEMPTY; detectorStr = m_strEMPTY;
            if (numTraces > 3)
            {
                dressedDetector = m_str4;
                detectorStr = GetTraceStateChar(spec.Snapshot.TraceControl.TheTraceStates[3]);
            }
            left.WriteAnnotation(LeftPanelAnnotationItem.tlabel4, dressedDetector);
            left.WriteAnnotation(LeftPanelAnnotationItem.t4, detectorStr);

            // Show external trigger but hide video trigger has been the standard approach for the SA and GPSA.
            detectorStr = m_strEMPTY;
            // No trigger text when triggers are not allowed or the trigger is free-running.
            // External shows "Ext T" and anything else "Vid T".
            if (spec.TriggersAllowed() && spec.Snapshot.TriggerControl.TriggerType != TriggerTypeEnum.Freerun)
            {
                detectorStr = (spec.Snapshot.TriggerControl.TriggerType == TriggerTypeEnum.External) ? m_strExtT : m_strVidT;
            }
            left.WriteAnnotation(LeftPanelAnnotationItem.Trg, detectorStr);

            //
            // Range and settings
            //
            // RF range settings
            dressedDetector = !spec.Snapshot.RfAttenuationAuto ? dressedDetector = m_strPOUNDSIGN + m_strAtten : m_strAtten;
            // The "#" prefix appears when attenuation is manual. The value is followed by dB.
            grat.WriteAnnotation(GraticuleAnnotationItem.Att, dressedDetector + m_strSPACE1 +
                spec.Snapshot.RfAttenuation.ToString() + m_strSPACE1 + m_strdB);
            // This is a clarification:  if PreAmpForSA option is installed then the available
            // state... auto driven or manual driven should be shown.  Note that this might need
            // to be revisited to confirm it is desired that manual settings always show 'PA' in
            // the annotations.

            if (Constants.OptionPreAmpForSA)
            {
                // The preamp annotation is written only when the preamp option exists.
                detectorStr = spec.Snapshot.PreampOnState ? m_strPA : m_strEMPTY;
                left.WriteAnnotation(LeftPanelAnnotationItem.PA, detectorStr);
            }

            detectorStr = spec.Snapshot.TraceControl.AmplitudeCorrectionsOn ? m_strCorr : m_strEMPTY;
            left.WriteAnnotation(LeftPanelAnnotationItem.Corr, detectorStr);

            detectorStr = m_strEMPTY;
            // Source normalization takes priority over a plain enabled source. Tracking-sweep mode
            // shows "Srcw".
            if (spec.Snapshot.SourceControl.IndepSourceNormalizeOn)
            {
                detectorStr = "SrcN";
            }
            else if (spec.Snapshot.SourceControl.IndepSourceEnable)
            {
                detectorStr = (spec.Snapshot.SourceControl.IndepSourceMode == IndependentSourceMode.StimRespTrackingSweep) ? "Srcw" : "Src";
            }
            left.WriteAnnotation(LeftPanelAnnotationItem.SourceOn, detectorStr);

            #region single sweep, etc

            // Rewriting the flow label also resets the special flow code to 0, so a settings
            // change drops any Single or Wait text.
            UpdateFlowAnnotation(theGrid, spec.Snapshot.FlowControl, false);

            #endregion single sweep, etc

            #region trace statistics

            // With a session enabled, the base statistics show zero counts against the available
            // trace and state records. The action statistics are cleared only while
            // record/playback is off.
            if (spec.Snapshot.RecPlayControl.EnableSession)
            {
                string sessionPromptStr = spec.Snapshot.RecPlayControl.SessionName + ": ";
                string statStr = "0" + " / " + spec.Derived.NumPlaybackRecordsAvailable.ToString();
                string statStateStr = " (state " + " 0" + " / " + spec.Derived.NumPlaybackStateRecordsAvailable.ToString() + ") ";
                theGrid.BaseTraceStatistics = sessionPromptStr + statStr + statStateStr;
                if (SaRpActionState.Off == spec.Snapshot.RecPlayControl.State)
                {
                    theGrid.SetActionTraceStatistics(null, null, null, null);
                }
            }
            else
            {
                // Without a session, both statistics lines are removed.
                theGrid.BaseTraceStatistics = null;
                theGrid.SetActionTraceStatistics(null, null, null, null);
            }

            #endregion trace statistics
        }

        /// <summary>
        /// Maps a trace state to its one-letter left-panel tag. BLANK and any unlisted state give
        /// an empty string.
        /// </summary>
        private string GetTraceStateChar(Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer.TraceState tstate)
        {
            string retStr = m_strEMPTY;
            if (tstate == TraceState.AVERAGE)
            {
                retStr = m_strA;
            }
            else if (tstate == TraceState.CLEAR_WRITE)
            {
                retStr = m_strW;
            }
            else if (tstate == TraceState.MAX_HOLD)
            {
                retStr = m_strM;
            }
            else if (tstate == TraceState.MIN_HOLD)
            {
                retStr = m_strm;
            }
            else if (tstate == TraceState.VIEW)
            {
                retStr = m_strV;
            }

            return retStr;
        }

        /// <summary>
        ///  Normal path for results.  The results update callback in Support occurs during 
        ///  message processing defined for Application safety and does not respect threading.
        /// </summary>
        private void Results_GroupChanged(object sender, EventArgs ea)
        {
            // The check comes before marshaling, so disabled display drops results without
            // touching the UI thread. Turning DisplayEnabled back on replays the latest results.
            if (!DisplayEnabled)
            {
                return;
            }

            // Marshals synchronously to the UI thread, so the caller waits until the display is
            // updated.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(Results_GroupChanged), new object[] {sender, ea});
                return;
            }
            GpsaSpec spec = Support.CurrentSpec;
            MarkerCollectionSnapshot markers = Support.MarkerSupport.CurrentCacheMarkerSnapshot;
            
            // Main processing:
            // Grid marker status can only be obtained in the UI thread.
            lock (Support.PubResultsLock)
            {
                // The published results are read under the support's lock so they do not change
                // mid-paint.
                UpdateResultsDisplay(Support.PublishedResults, spec);
            } // lock
            // Markers are updated after the lock is released, from the cached marker snapshot.
            UpdateGridMarkerData(spec, markers);

        }

        private void UpdateResultsDisplay(GPSA_ControllerResults results, GpsaSpec spec)
        {
            bool adcOverRange = results.WasAdcOverRange;
            // Once an overload has been seen, the overload warning is held until a measurement
            // completes.
            if (m_lastOvld && !results.MeasComplete)
            {
                adcOverRange = true;  // True for some indeterminate time... to be refined
            }

            bool isUnCal = results.MeasUncal;
            double results_sweepTime = results.ResultSweepTime;
            int results_currentTaccForScreen = results.TraceAverageCurrentCount;
            bool isInExtRef = results.IsInExtRefMode;
            // Header annotations are rewritten only when sweep time, averaging count, overload,
            // external-reference mode or uncal state changed. UpdateSettingsDisplay sets the
            // cached count to an out-of-range value so the first results after a settings change
            // always rewrite them.
            if (results_sweepTime != m_lastRST || results_currentTaccForScreen != m_lastTACC
                || adcOverRange != m_lastOvld || isInExtRef != m_lastIIERM || isUnCal != m_lastMUC)
            {
                var grat = m_SAGraph.graticuleAnnotations;
                var left = m_SAGraph.leftPanelAnnotations;

                //*****  999 range time  *****
                string overRangeOnOff = m_strEMPTY;
                bool soundEnabled = false;

                // Warning priority is uncal, then ADC over range, then unlocked external
                // reference. With none of them, the warning is cleared.
                if( isUnCal )
                {
                    overRangeOnOff = m_strMeas_UNCAL;
                }
                else if (adcOverRange)
                {
                    overRangeOnOff = m_strADC_Over_Range;
                }
                else if (m_ExtRefUnLocked)
                {
                    overRangeOnOff = m_strExt_Ref_UNLOCKED;
                }
                m_SAGraph.WriteGeneralWarning(overRangeOnOff, false, soundEnabled);

                // "Ext R" appears while results were taken in external-reference mode.
                overRangeOnOff = isInExtRef ? m_strExtR : m_strEMPTY;
                left.WriteAnnotation(LeftPanelAnnotationItem.ExtIlc, overRangeOnOff);

                string swp = m_strSwp;
                // The "#" prefix appears when dwell is manual. The text is the sweep time followed
                // by the point count in parentheses.
                string dressedSwp = (spec.Snapshot.AutoDwell) ? swp : m_strPOUNDSIGN + swp;
                dressedSwp = FormatTimeXAxisNum(dressedSwp, results_sweepTime, m_strs);
                string pts = m_strLEFTptsPAREN + spec.NumberOfPoints().ToString() + m_strRIGHTptsPAREN;
                dressedSwp += pts;
                grat.WriteAnnotation(GraticuleAnnotationItem.Swp, dressedSwp);
                // Kept so later results can set the spectrogram scan-line rate in interference
                // modes.
                m_SpectrogramScanTime = results_sweepTime;
                grat.SetDynamic(GraticuleAnnotationItem.Swp, true);

                // A negative averaging count blanks the annotation.
                left.WriteAnnotation(LeftPanelAnnotationItem.Tacc, results_currentTaccForScreen >= 0 ? results_currentTaccForScreen.ToString() : m_strEMPTY);

                m_lastRST = results_sweepTime;
                m_lastTACC = results_currentTaccForScreen;
                m_lastOvld = adcOverRange;
                m_lastMUC = isUnCal;
                m_lastIIERM = isInExtRef ;
            } // end if ***** stuff with changes coming from results

            m_SAGraph.NumberOfTraces = Constants.NumTraces;
            if (m_AuxSAGraph != null)
            {
                m_AuxSAGraph.NumberOfTraces = Constants.NumTraces;
            }

            // Alternating pen segments apply only in zerospan; 0 turns them off.
            m_SAGraph.TraceAlternatingPenSegSize = spec.Derived.IsZerospanMode ? results.AltTracePenSegSize : 0;

            if (SaInterferenceMeasSelect.None != spec.Snapshot.InterferenceMeasSelect)
            {
                m_SAGraph.SpectrogramScanLineUpdateRate = m_SpectrogramScanTime;
            }
            // Recording the paint code here stops Settings_GroupChanged from repainting again for
            // unchanged trace states.
            PaintTheTraces(results, spec, m_SAGraph);
            m_tracePaintCode = TracePaintCode(spec.Snapshot.TraceControl);

            // The auxiliary graph is painted only for results flagged as an alternate measurement.
            if (null != m_AuxSAGraph && results.WasAlternateMeas)
            {
                PaintTheTraces(results, spec, m_AuxSAGraph);
            }

            // Post measurement results to graph for derived measurements
            //
            if (spec.IsDerivedMeas(SaDerivedMeasSelect.ChannelPower) && results.MeasResultData.Length == 2)
            {
                // Derived panels are fed only when the result arrays have the expected sizes: 2
                // values for channel power, 2 values and 2 integers for occupied bandwidth, and 21
                // values plus allocated offset items for ACP.
                GraphChannelPowerResults(results, spec, m_SAGraph);
            } // end if channel power
            else if (spec.IsDerivedMeas(SaDerivedMeasSelect.OccupiedBW) && results.MeasResultData.Length == 2 && results.MeasResultIntData.Length == 2)
            {
                GraphOccupiedBwResults(results, spec, m_SAGraph);
            } // end if occupied bw
            else if (spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower) && 
                        results.MeasResultData.Length == 21 && m_GraphAcpOffsetItems != null)
            {
                GraphAdjacentChannelPowerResults(results, spec, m_SAGraph);
            } // end if ACP

            #region record and playback stuff
            // Label only complete traces
            if (spec.Snapshot.RecPlayControl.EnableSession)
            {
                SaRpActionState recPlayState = results.RecordPlaybackState;
                string sessionPromptStr = spec.Snapshot.RecPlayControl.SessionName + ": ";

                // Statistics are shown only for completed traces while recording or playing. With
                // record/playback off they are cleared. Partial traces leave the last text in
                // place.
                if (recPlayState != SaRpActionState.Off && results.MeasComplete)
                {
                    // The tick count from results becomes the timestamp shown with the statistics.
                    DateTime dt = new DateTime(results.RecPlayTickTime);
                    string statStr = results.RecPlayTraceCount.ToString() + " / " + results.RecPlayTraceTotal.ToString();
                    string statStateStr = " (state " + results.RecPlayStateCount.ToString() + " / " + results.RecPlayStateTotal.ToString() + ") ";
                    string wdiagChgString = "";
                    // A state flag of 1 adds "  #" and anything above 1 adds "  *".
                    if (results.RecPlayStateFlag > 0)
                    {
                        wdiagChgString = (results.RecPlayStateFlag > 1) ? "  *" : "  #";
                    }
                    string actionString = null;
                    string segmentString = null;
                    if (SaRpActionState.Record == recPlayState)
                    {
                        if (spec.Snapshot.RecPlayControl.RecordTimeLimitOn)
                        {
                            // Remaining record time is rounded to whole seconds. For example,
                            // 125.6 s shows as 00:02:06.
                            TimeSpan remainTime = new TimeSpan(results.RecRemainingTickTime);
                            remainTime = new TimeSpan(0, 0, (int)Math.Round(remainTime.TotalSeconds));
                            actionString = m_strRecord_Timer + "  " + remainTime.ToString();
                        }
                        if (spec.Snapshot.RecPlayControl.SegmentRecordingOn)
                        {
                            segmentString = m_strSegment_Counter + "  " + results.RecSegmentCounter.ToString();
                        }
                    }
                    m_SAGraph.SetActionTraceStatistics(sessionPromptStr + statStr + statStateStr + wdiagChgString, 
                        dt.ToString(@"MMM.dd.yyy hh:mm:ss tt"), actionString, segmentString);
                    // During playback the record's date and time are also written on the graph.
                    if (SaRpActionState.Playback == recPlayState)
                    {
                        m_SAGraph.WritePlayBackDateTime(dt);
                    }
                }
                else if (SaRpActionState.Off == recPlayState)
                {
                    m_SAGraph.SetActionTraceStatistics(null, null, null, null);
                }
            }
            #endregion record and playback stuff

            #region single sweep, etc.

            // All measurements complete returns any Single or Wait state to Run/Hold. Waiting for
            // a trigger moves code 0 to 3 and code 1 to 2, showing "Wait". A not-yet-complete,
            // not-waiting result moves 2 back to 1 with "Single" and sends 3 back to Run/Hold.
            if (results.AllMeasComplete)
            {
                if (m_SpecialFlowAnnotationCode > 0)
                {
                    UpdateFlowAnnotation(m_SAGraph, spec.Snapshot.FlowControl, true);
                }
            }
            else if (results.WaitingForTrigger)
            {
                if (m_SpecialFlowAnnotationCode < 2)
                {
                    // For example, waiting during a single sweep (code 1) becomes 2, so the label
                    // can return to "Single" once the trigger arrives.
                    m_SpecialFlowAnnotationCode = (1 == m_SpecialFlowAnnotationCode) ? 2 : 3 ;
                    m_SAGraph.leftPanelAnnotations.WriteAnnotation(LeftPanelAnnotationItem.RUN_HOLD_SG, m_strWait);
                    m_SAGraph.ReDraw(true);
                }
            }
            else  // not complete and not waiting: revert to Single text for code 2, otherwise Run/Hold text.
            {
                if (m_SpecialFlowAnnotationCode > 1)
                {
                    if (2 == m_SpecialFlowAnnotationCode)
                    {
                        m_SpecialFlowAnnotationCode = 1;
                        m_SAGraph.leftPanelAnnotations.WriteAnnotation(LeftPanelAnnotationItem.RUN_HOLD_SG, m_strSingle);
                        m_SAGraph.ReDraw(true);
                    }
                    else
                    {
                        // Code 3 means the wait happened outside a single sweep, so the normal
                        // flow label is restored and the code reset to 0.
                        UpdateFlowAnnotation(m_SAGraph, spec.Snapshot.FlowControl, true);
                    }
                }
            }

            #endregion single sweep, etc.

            // The asterisk is cleared only by a complete result whose spec id matches the settings
            // currently annotated.
            if (results.MeasComplete && (m_currAnnotatedMeasSpecId == results.SettingsDerivedUniqueMeasSpecId))
            {
                m_SAGraph.DirtyAsterisk = false;
            }

            // Do needed color updates - aggregate calc (set color)  If the cond is false we are getting by with
            // whatever legacy color was set in the prior non-dynamic display invalidate.
            //
            m_SAGraph.WriteTracePassFailAggregate(results.AggregateFailData);
            // When the aggregate fails, per-point pass/fail data is written for the analyzed trace
            // across its full data length.
            if (results.AggregateFailData)
            {
                int  analyzedTraceIndex = results.LimitLineAnalyzedTraceIndex;
                int pointOffset  = 0;
                int pointCount = results.TheTraceVecs[analyzedTraceIndex].dataLength();
                bool[] failData = results.LimitPassFailData;
                m_SAGraph.WriteTracePassFailData(analyzedTraceIndex, failData, pointOffset, pointCount);
            }

        }

        /// <summary>
        /// Goes through traces A to D in turn. A trace is blanked when its state is BLANK, when it
        /// lies beyond the active trace count, when the measurement is ACP (unless
        /// b_ACPRtestVerification is set), or when its point count differs from the grid's
        /// TracePoints. In graphics simulation, generated data replaces the published data.
        /// </summary>
        private void PaintTheTraces(GPSA_ControllerResults results, GpsaSpec spec, SAGraph saGraph)
        {
            // Generate the traces...
            //
            bool doGfxOnlySim = (DiagSimMode.Graphics == spec.Snapshot.DiagControl.SimulationMode);
            int tracePoints = saGraph.TracePoints;
            for (int i = (int)TraceNumbers.TRACE_A; i <= (int)TraceNumbers.TRACE_D; i++)
            {
                Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer.TraceVec trace = results.TheTraceVecs[i];

                TraceState stateIforThisPublishedTrace = spec.Snapshot.TraceControl.TheTraceStates[i];

                // Trace raw data is the datafile loaded sim.
                // Graphics sim is the  one where we draw junk on the simulated SA grid.
                //
                double[] traceRawData = trace.Data;

                if (traceRawData == null)
                {
                    // A null trace becomes a one-element array. That fails the size check below
                    // unless the grid has exactly one point, and the trace is then blanked.
                    traceRawData = new double[1];  // Add complication to cover violation.
                }

                bool thisTraceOff = ((TraceState.BLANK == stateIforThisPublishedTrace) ||
                    (i >= spec.Snapshot.TraceControl.NumActiveTraces));

                // b_ACPRtestVerification is false, so ACP mode blanks all four traces and only the
                // bar graph is shown.
                if (!b_ACPRtestVerification && spec.IsDerivedMeas(SaDerivedMeasSelect.AdjacentChannelPower))
                {
                    thisTraceOff = true;
                }

                if (!thisTraceOff)
                {
                    if (doGfxOnlySim)
                    {
                        // The simulation buffer is reused across calls and reallocated only when
                        // the grid's point count changes.
                        if (m_simTraceData == null || (m_simTraceData.Length != tracePoints))
                        {
                            m_simTraceData = new double[tracePoints];
                        }
                        SharedSA.LoadSimSignal(ref m_simTraceData, 0.0);
                        traceRawData = m_simTraceData;
                    }

                    // check if precache model is operative
                    if (traceRawData.Length != tracePoints)
                    {
                        // Trace numbers in the log are 1-based.
                        DMsg.p1("UpdateResults: TraceNum {0} Ignored since size {1} should be {2}",
                            i + 1, traceRawData.Length, tracePoints);
                        thisTraceOff = true;
                    }
                }

                if (thisTraceOff)
                {
                    // Need grid method to blank out the specified trace vector index
                    //
                    saGraph.BlankTheTrace(i);
                }
                else  // show trace
                {
                    // While pan/zoom is on, every trace except a VIEW trace tells the graph how
                    // many buckets hold fresh data. For example, LastBucketProcessed 149 marks 150
                    // buckets.
                    if (m_enablePanZoom && 
                        stateIforThisPublishedTrace != TraceState.VIEW)
                    {
                        int honestBucketLimit = trace.LastBucketProcessed + 1;
                        m_SAGraph.HonestTraceBuckets(i, honestBucketLimit);
                    }

                    int offset = 0;
                    int length = traceRawData.Length;

                    if (m_enableIncrPaint)
                    {
                        int bucketLimit = results.MostRecentPostLastValidBucket;
                        // With incremental painting, only buckets up to the most recent valid one
                        // are written. For example, 401 points and a limit of 199 write 200
                        // points. A limit that is negative or at or past the last index writes the
                        // full trace.
                        if ((bucketLimit >= 0) && (bucketLimit < (traceRawData.Length - 1)))
                        {
                            // Conditionally limit the bucket range based on incoming information...
                            length = bucketLimit + 1;
                        }

                    }

                    // Only mark no drawing for other traces when doing trace A...
                    //
                    bool noDrawThisTrace = (0 == i) &&
                                           (!(trace.LastBucketProcessed < (traceRawData.Length - 1)));
                    // The no-draw flag is true only for trace A once its last processed bucket
                    // reaches the final index, for example bucket 400 of 401 points.
                    saGraph.WriteTraceData(i, traceRawData, offset, length, noDrawThisTrace);
                }

            } // for 
        }

        /// <summary>
        /// Divides by 1e6 from 1 MHz up and by 1e3 from 1 kHz up, and returns the matching unit
        /// text with a leading space. For example, 2,500,000 gives 2.5 " MHz", and 999 stays 999 "
        /// Hz".
        /// </summary>
        private double ScaleHzValueAndString(double hzValue, out string hzStr)
        {
            double valueScaled = hzValue;
            hzStr = " Hz";
            if (hzValue >= 1.0E6)
            {
                valueScaled /= 1.0E6;
                hzStr = " MHz";
            }
            else if (hzValue >= 1.0E3)
            {
                valueScaled /= 1.0E3;
                hzStr = " kHz";
            }
            return valueScaled;
        }


        /// <summary>
        /// Result 0 is channel power and result 1 is power spectral density. Both are converted
        /// from the results' unit to the presentation unit and, for scalable units, given an SI
        /// prefix. The first is shown per the scaled integrating bandwidth, the second per Hz.
        /// </summary>
        private void GraphChannelPowerResults(GPSA_ControllerResults results, GpsaSpec spec, SAGraph saGraph)
        {
            System.Globalization.NumberFormatInfo twoDecimalFormat = new System.Globalization.NumberFormatInfo();
            twoDecimalFormat.NumberDecimalDigits = 2;
            // An empty group separator with two decimals gives, for example, 12345.678 as
            // "12345.68".
            twoDecimalFormat.NumberGroupSeparator = m_strEMPTY;
                 
            // First number is power
            //
            string scaleString;
            double scaledBWvalue = ScaleHzValueAndString(spec.Snapshot.cpIntegratingBW, out scaleString);

            YAxisUnit presentationUnit = spec.Snapshot.TraceControl.PresentationAmplitudeUnit;
            string presentationUnitString = UnitsHelper.getYUnitString(presentationUnit);

            double powerNum = UnitsHelper.CheckConvert(results.MeasResultData[0], results.MeasResultDataYUnit, presentationUnit);
            string scaleString2 = "";
            if (UnitsHelper.ScalableUnit(presentationUnit))
            {
                double scalar;     //    a bit crude - and really needs to be redone as string IO only
                scaleString2 = UnitsHelper.GetPrefixAndScale(powerNum, 1.0, out scalar);
                powerNum *= scalar;
            } 
            // The "n" format with this NumberFormatInfo gives two decimals and no thousands
            // separators.
            string opNum1 = powerNum.ToString(@"n", twoDecimalFormat);
            string suffix1 = " " + scaleString2 + presentationUnitString + " / " + scaledBWvalue.ToString(@"n", twoDecimalFormat) + scaleString;

            // Channel power p1 is the real result
            //
            saGraph.SimplePowerMeasResult1(m_strChannelPower, opNum1, suffix1);
            scaleString2 = "";
            powerNum = UnitsHelper.CheckConvert(results.MeasResultData[1], results.MeasResultDataYUnit, presentationUnit);
            if (UnitsHelper.ScalableUnit(presentationUnit))
            {
                double scalar;     //    a bit crude - and really needs to be redone as string IO only
                scaleString2 = UnitsHelper.GetPrefixAndScale(powerNum, 1.0, out scalar);
                powerNum *= scalar;
            } 

            twoDecimalFormat.NumberDecimalDigits = 2;
            opNum1 = powerNum.ToString(@"n", twoDecimalFormat);
            suffix1 = " " + scaleString2 + presentationUnitString + " / Hz";

            // Channel power p2 is the power density
            saGraph.SimplePowerMeasResult2(m_strPowerSpectralDensity, opNum1, suffix1);

        }  // end GraphChannelPowerResults

        /// <summary>
        /// Result 0 is the occupied bandwidth in Hz, scaled to Hz/kHz/MHz. Result 1 is the occupied
        /// power, converted to the presentation unit. The configured power percentage is shown as
        /// an extra string. The two integer results become the positions of the special markers.
        /// </summary>
        private void GraphOccupiedBwResults(GPSA_ControllerResults results, GpsaSpec spec, SAGraph saGraph)
        {
            System.Globalization.NumberFormatInfo twoDecimalFormat = new System.Globalization.NumberFormatInfo();
            twoDecimalFormat.NumberDecimalDigits = 2;
            twoDecimalFormat.NumberGroupSeparator = m_strEMPTY;

            // First number is accumulated BW
            //
            double accResultHz = results.MeasResultData[0];
            string scaleString;
            double scaledBWvalue = ScaleHzValueAndString(accResultHz, out scaleString);
            string opNum1 = scaledBWvalue.ToString(@"n", twoDecimalFormat);
            string suffix1 = scaleString;
            saGraph.SimplePowerMeasResult1(m_strOccupiedBandwidth, opNum1, suffix1);

            YAxisUnit presentationUnit = spec.Snapshot.TraceControl.PresentationAmplitudeUnit;
            string presentationUnitString = UnitsHelper.getYUnitString(presentationUnit);

            scaledBWvalue = UnitsHelper.CheckConvert(results.MeasResultData[1], results.MeasResultDataYUnit, presentationUnit);
            string scaleString2 = "";
            if (UnitsHelper.ScalableUnit(presentationUnit))
            {
                double scalar;     //    a bit crude - and really needs to be redone as string IO only
                scaleString2 = UnitsHelper.GetPrefixAndScale(scaledBWvalue, 1.0, out scalar);
                scaledBWvalue *= scalar;
            } 
            twoDecimalFormat.NumberDecimalDigits = 2;
            opNum1 = scaledBWvalue.ToString(@"n", twoDecimalFormat);
            suffix1 = " " + scaleString2 + presentationUnitString;  // watch our for null string

            // percentage
            saGraph.SimplePowerMeasResult2(m_strOccupiedPower, opNum1, suffix1);
            // For example, a 99 percent setting shows "( 99.00 % )".
            saGraph.SimplePowerMeasExtraString = @"( " + spec.Snapshot.obwPowerPercentage.ToString(@"n", twoDecimalFormat) + @" % )";

            // Now pass off marker info
            int traceplace1 = results.MeasResultIntData[0];
            int traceplace2 = results.MeasResultIntData[1];
            saGraph.markerAnnotations.ActivateSpecialMarkers(traceplace1, traceplace2);
        } // end GraphOccupiedBwResults

        /// <summary>
        /// Builds ACP results from the 21-value result array. Index 0 or 1 holds the carrier value:
        /// total power uses 0 and the other type uses 1. Each offset k then holds six values
        /// starting at 3+6k. It fills the three offset items, decides per-bar limit failures and
        /// then drives the bar graph.
        /// </summary>
        private void GraphAdjacentChannelPowerResults(GPSA_ControllerResults results, GpsaSpec spec, SAGraph saGraph)
        {
            var acpSetCtrl = spec.Snapshot.AcpControl;
            // The same index picks between the two value columns for every offset below.
            int refArrayIndex = (acpSetCtrl.ACPMeasType == ACPMeasureTypeEnum.TotalPower) ? 0 : 1;

            #region acp carrier power
            YAxisUnit presentationUnits = spec.Snapshot.TraceControl.PresentationAmplitudeUnit;
            double powerNum = UnitsHelper.CheckConvert(
                results.MeasResultData[refArrayIndex], results.MeasResultDataYUnit, presentationUnits);
            saGraph.SetAcpCarrierPowerAnnotation(
                powerNum, presentationUnits,
                (acpSetCtrl.ACPMeasType != ACPMeasureTypeEnum.TotalPower),
                spec.Snapshot.cpIntegratingBW);
            #endregion acp carrier power

            #region build the acp graph bar's offset channel items
            // One failure flag per bar. Bars with no limit test stay false.
            bool[] barLimitFail = new bool[m_ACPR_channels];  // limit failure per bar
            for (int i = 0; i < m_ACPR_channels; i++)
            {
                barLimitFail[i] = false;
            }
            for (int offsetChannelIndex = 0; offsetChannelIndex < 3; offsetChannelIndex++)
            {
                bool lowerLimitFailure = false;
                bool upperLimitFailure = false;
                OffsetChannelItem offsetChannelItem = this.m_GraphAcpOffsetItems[offsetChannelIndex];
                offsetChannelItem.m_powerValuesUnit = results.MeasResultDataYUnit;
                GpsaAcpOffsetSnapshot offsetState = acpSetCtrl.Offsets[offsetChannelIndex];
                // An offset counts as on only when it is enabled and its frequency is nonzero. Off
                // offsets keep their stale values but report no failures.
                bool thisOverThresholdIsOn = offsetState.OffsetState && (offsetState.OffsetFrequency != 0.0);
                offsetChannelItem.m_isOffsetOn = thisOverThresholdIsOn;
                if (thisOverThresholdIsOn)
                {
                    offsetChannelItem.m_OffsetFreqStr = FormatXAxisNum(m_strEMPTY, offsetState.OffsetFrequency, m_strHz, false, 0);
                    offsetChannelItem.m_RefBwStr = FormatXAxisNum(m_strEMPTY, offsetState.RefBandwidth, m_strHz, false, 0);

                    // Note: results format defined by interface.
                    // upper channel refers to to the plus one
                    int resultIndex = 3 + (6 * offsetChannelIndex);
                    // For offset 1 (k=1) with the total-power column, the base is 9: lower value
                    // at 9, lower ratio at 11, upper value at 12, upper ratio at 14.
                    offsetChannelItem.m_LowerACP = results.MeasResultData[resultIndex + refArrayIndex];
                    offsetChannelItem.m_LowerACPR = results.MeasResultData[resultIndex + 2];
                    offsetChannelItem.m_UpperACP = results.MeasResultData[3 + refArrayIndex + resultIndex];
                    offsetChannelItem.m_UpperACPR = results.MeasResultData[3 + 2 + resultIndex];

                    // Limit failures when there is no limit test should always return false
                    if (acpSetCtrl.EnabledOffsetLimitTest)
                    {
                        // Offsets 0, 1 and 2 use their own limit sets. Any other index would fall
                        // back to the first.
                        GpsaAcpOffsetLimitSnapshot limitTest;
                        switch (offsetChannelIndex)
                        {
                            case 0:
                            default:
                                limitTest = acpSetCtrl.Offset1Limit;
                                break;
                            case 1:
                                limitTest = acpSetCtrl.Offset2Limit;
                                break;
                            case 2:
                                limitTest = acpSetCtrl.Offset3Limit;
                                break;
                        }
                        
                        // A ratio strictly above the limit fails. Lower offsets are checked
                        // against the negative limit and upper offsets against the positive limit.
                        lowerLimitFailure = offsetChannelItem.m_LowerACPR > limitTest.NegativeLimit;
                        upperLimitFailure = offsetChannelItem.m_UpperACPR > limitTest.PositiveLimit;
                    }
                }
                offsetChannelItem.m_LowerLimFailure = lowerLimitFailure;
                offsetChannelItem.m_UpperLimFailure = upperLimitFailure;
                // Adjacent channels assume that m_ACPR_Reference_Channel is correct in the case that the alternate offset exists
                barLimitFail[(m_ACPR_Reference_Channel - 1 - offsetChannelIndex)] = lowerLimitFailure;
                // Bars are indexed outward from the reference channel. With reference 3, offset 0
                // marks bars 2 and 4 and offset 2 marks bars 0 and 6.
                barLimitFail[(m_ACPR_Reference_Channel + 1 + offsetChannelIndex)] = upperLimitFailure;

            }
            // The offset items go to the graph for its per-offset text.
            saGraph.SetAcpOffsetInfo(m_GraphAcpOffsetItems);
            #endregion build the acp graph bar's offset channel items

            // Last by not least: drive the bar graph...
            DriveAcpBarGraph(saGraph, results, barLimitFail, spec.Snapshot.TraceControl.MechanicalAmplitudeUnit);

        } // end of GraphAdjacentChannelPowerResults(...

        /// <summary>
        /// Maps each of the seven bars to a result index. The reference bar reads index 0, bars
        /// left of it read 3+6k and bars right of it read 6+6k, where k counts outward from 0. With
        /// reference 3, bar 0 reads 15, bar 2 reads 3, bar 4 reads 6 and bar 6 reads 18.
        /// </summary>
        private void DriveAcpBarGraph(
            SAGraph saGraph, GPSA_ControllerResults results, bool[] barLimitFail, YAxisUnit bgMechUnit)
        {
            double[] dbmArray = new double[m_ACPR_channels];
            bool[] barExists = new bool[m_ACPR_channels];
            int index = 0;
            int set = 0;
            for (int j = 0; j < m_ACPR_channels; j++)
            {
                index = 0;
                if (j == m_ACPR_Reference_Channel)
                {
                    index = 0;
                }
                else if (j < m_ACPR_Reference_Channel)
                {
                    set = ((m_ACPR_Reference_Channel - j) - 1);
                    index = 3 + (6 * set);
                }
                else if (j > m_ACPR_Reference_Channel)
                {
                    set = ((j - m_ACPR_Reference_Channel) - 1);
                    index = 6 + (6 * set);
                }
                // A result of -98765.4321 marks a bar without a result.
                var barValue = results.MeasResultData[index];
                dbmArray[ j ] = barValue;
                // Bars holding the no-result value are flagged as missing, so the graph leaves
                // them out.
                barExists[j] = !(barValue == -98765.4321);
            }
            // Cache measured results for possible manual trigger next time.
            Support.MostRecentACPRBarGraphDbmData = dbmArray;
            // When units already match, the array used for the cached bar data is drawn as is.
            // Otherwise a separate converted array is built, so the cached values keep the
            // results' unit.
            double[] mechArray = dbmArray;
            if(results.MeasResultDataYUnit != bgMechUnit)
            {
                mechArray = new double[m_ACPR_channels];
                for (index = 0; index < m_ACPR_channels; index++)
                {
                    mechArray[index] = UnitsHelper.CheckConvert(dbmArray[index], results.MeasResultDataYUnit, bgMechUnit);
                }
            }
            // Draws all seven bars, from index 0, in the grid's mechanical unit.
            saGraph.WriteBarGraphData(barExists, mechArray, barLimitFail, 0, m_ACPR_channels, bgMechUnit);
        }

        

        // Respond to Flow Control group change, which happens in response to UI sweep control
        //
        private void FlowControl_GroupChanged(object sender, EventArgs e)
        {
            // Synchronous Invoke onto the UI thread.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(FlowControl_GroupChanged), new object[] { sender, e });
                return;
            }

            // special icons are interceding here. They need to be factored out at some point...
            if (Constants.OptionInterferenceAnalyzer)
            {
                // Only with the interference analyzer option, and only during playback, the
                // play-position menu is refreshed.
                GPSA_Settings settings = Support.CurrentSpec.Snapshot;
                if(SaRpActionState.Playback == settings.RecPlayControl.State)
                {
                    MenusGPSA.UpdatePlayPositionMenu(settings);
                }
            }

            // The flow snapshot is read straight from the group rather than from CurrentSpec, and
            // the label is forced to redraw.
            GpsaFlowControlSnapshot fcs = (GpsaFlowControlSnapshot) Support.SetGroup.FlowControl.GetData();
            UpdateFlowAnnotation(m_SAGraph, fcs, true);
        }

        /// <summary>
        /// Marks a single sweep in progress (code 1) and shows "Single". UpdateResultsDisplay later
        /// switches it to Wait or back to Run/Hold.
        /// </summary>
        private void BeginSingleSweep()
        {
            m_SpecialFlowAnnotationCode = 1;
            m_SAGraph.leftPanelAnnotations.WriteAnnotation(LeftPanelAnnotationItem.RUN_HOLD_SG, m_strSingle);
            m_SAGraph.ReDraw(true);
        }

        /// <summary>
        /// Signature used to marshal DoWorkerIdleTransition.
        /// </summary>
        private delegate void DoBoolDelegate(bool value);

        /// <summary>
        /// With the option and during playback, active-marker keys are locked while the worker is
        /// busy and unlocked once it goes idle.
        /// </summary>
        private void DoWorkerIdleTransition(bool nowIdle)
        {
            if (InvokeRequired)
            {
                Invoke(new DoBoolDelegate(DoWorkerIdleTransition), new object[] { nowIdle });
                return;
            }
            if (Constants.OptionInterferenceAnalyzer)
            {
                GPSA_Settings settings = Support.CurrentSpec.Snapshot;
                if (SaRpActionState.Playback == settings.RecPlayControl.State)
                {
                    MenusGPSA.DoRecPlayActiveMarkerKeyLockouts(!nowIdle);
                }
            }
        }

        /// <summary>
        /// A restart request clears the main graph's spectrogram history.
        /// </summary>
        private void DoRestartRequest()
        {
            m_SAGraph.ResetSpectrogram();
        }

        /// <summary>
        /// "Run" appears only while sweeping continuously and not paused; anything else shows
        /// "Hold". The special flow code is reset to 0 either way.
        /// </summary>
        private void UpdateFlowAnnotation(SAGraph grid, GpsaFlowControlSnapshot snap, bool forceStaticRedraw)
        {
            if (snap.ContinuousSweep && !(snap.MeasurementPaused))
            {
                grid.leftPanelAnnotations.WriteAnnotation(LeftPanelAnnotationItem.RUN_HOLD_SG, m_strRun);
            }
            else
            {
                grid.leftPanelAnnotations.WriteAnnotation(LeftPanelAnnotationItem.RUN_HOLD_SG, m_strHold);
            }
            m_SpecialFlowAnnotationCode = 0;
            grid.ReDraw(forceStaticRedraw);
        }

        #region public method FullScreen ------------------------------------------
        /// <summary>
        /// Read from the main graph. Writes go to both graphs.
        /// </summary>
        public bool FullScreen
        {
            get { return m_SAGraph.FullScreen; }
            set
            {
                m_SAGraph.FullScreen = value;
                if (null != m_AuxSAGraph)
                {
                    m_AuxSAGraph.FullScreen = value;
                }
            }
        }
        #endregion public method FullScreen ------------------------------------------

        #region public method ResizeScreen ------------------------------------------
        public void ResizeScreen(int newWidth, int heightChange)
        {
            /* not supported in new look and feel */
        }
        #endregion public method ResizeScreen ------------------------------------------

        #region public method SetFrameSize bendable interface------------------------------------------
        public void SetFrameSize(int newWidth, int newHeight)
        {
            /* not supported in new look and feel */
        }
        #endregion public method SetFrameSizebendable interface ------------------------------------------

        #region public method RestoreDefaultScreenSizebendable interface------------------------------------------
        /// <summary>
        /// Restores default sizing on both graphs.
        /// </summary>
        public void RestoreDefaultScreenSize()
        {
            m_SAGraph.RestoreDefaultScreenSize();
            if (null != m_AuxSAGraph)
            {
                m_AuxSAGraph.RestoreDefaultScreenSize();
            }
        }
        #endregion public method RestoreDefaultScreenSizebendable interface ------------------------------------------

        /// <summary>
        /// Passes straight through to the main graph's layout test.
        /// </summary>
        public void TestScreenLayout(int screenType, int layoutStyle)
        {
           m_SAGraph.TestFoxPanel(screenType, layoutStyle);
        }

        /// <summary>
        /// Routed to the auxiliary graph whenever one exists, otherwise to the main graph, for both
        /// reads and writes.
        /// </summary>
        public string EventMessage
        {
            get { return m_AuxSAGraph != null ? m_AuxSAGraph.EventMessage : m_SAGraph.EventMessage; }
            set
            {
                if (m_AuxSAGraph != null)
                {
                    m_AuxSAGraph.EventMessage = value;
                }
                else
                {
                    m_SAGraph.EventMessage = value;
                }
            }
        }

        #region Faster Post Processing Methods

        /// <summary>
        /// Entry point for results extraction for primary application client.
        /// </summary>
        /// <param name="format">File format - as per the interface</param>
        public string GetResultData(AsciiFileFormat format, SessionId session)
        {
            // Only CSV is produced. Any other format returns the literal "SA: Invalid" rather than
            // throwing.
            switch (format)
            {
                case AsciiFileFormat.CSV:
                    return GetResultDataCSV(session);
                default:
                    return @"SA: Invalid";
            }
        }

        /// <summary>
        /// Surface compatible format offering from application... must match interface offerings
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public bool SupportsResultDataFormat(AsciiFileFormat format)
        {
            // Must agree with GetResultData: CSV is the only format it handles.
            switch (format)
            {
                case AsciiFileFormat.CSV:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// CSV specific code
        /// Documentation could include a script such as
        /// ptsNumber trcA trcB trcC trcD, etc...
        /// </summary>
        /// <returns></returns>
        private string GetResultDataCSV(SessionId session)
        {
            // Trace data for the active traces is copied under the results lock and converted to
            // the presentation unit. Trace states map to CSV measurement kinds, and GPS header
            // lines are appended. The start and stop arrays have two slots, of which only the
            // first is filled.
            GPSA_Settings settingsSnap = (GPSA_Settings)Support.SetGroup.GetData();

            int activeTraceCount = settingsSnap.TraceControl.NumActiveTraces;
            YAxisUnit traceYAxisUnit = settingsSnap.TraceControl.PresentationAmplitudeUnit;
            double[] xValues = null;
            double[][] traceData = new double[activeTraceCount][];
            lock (Support.PubResultsLock)
            {
                for (int i = 0; i < activeTraceCount; i++)
                {
                    var oneTrace = Support.PublishedResults.TheTraceVecs[i];
                    // Conversion happens on a copy, so the published trace data stays unchanged.
                    var converted = new double[oneTrace.Data.Length];
                    oneTrace.Data.CopyTo(converted, 0);
                    if (oneTrace.AmplUnit != traceYAxisUnit)
                    {
                        // In-place conversion of the copy over indices 0 to Length-1.
                        UnitsHelper.CheckConvertArray(
                            oneTrace.AmplUnit, converted, traceYAxisUnit, converted,
                            0, oneTrace.Data.Length - 1);
                    }
                    traceData[i] = converted;
                }
            }

            Measurement[] measures = new Measurement[activeTraceCount];
            double[] start = new double[2];
            double[] stop = new double[2];
            start[0] = settingsSnap.StartFrequency;
            stop[0] = settingsSnap.StopFrequency;
            for (int i = 0; i < activeTraceCount; i++)
            {
                TraceState oneState = settingsSnap.TraceControl.TheTraceStates[i];
                switch (oneState)
                {
                    case TraceState.VIEW:
                        measures[i] = Measurement.VIEW;
                        break;
                    case TraceState.AVERAGE:
                        measures[i] = Measurement.AVERAGE;
                        break;
                    case TraceState.MAX_HOLD:
                        measures[i] = Measurement.MAXHOLD;
                        break;
                    case TraceState.MIN_HOLD:
                        measures[i] = Measurement.MINHOLD;
                        break;
                    case TraceState.BLANK:
                        measures[i] = Measurement.BLANK;
                        break;
                    // CLEAR_WRITE and any state not listed are written as clear-write.
                    default:
                        measures[i] = Measurement.CLRWR;
                        break;
                }
            }
            Units units = Units.POWER;
            TraceFormat traceFormat = TraceFormat.SRMON;
            // The host build version and the GPS lines go into the CSV header.
            return AsciiData.GetResultDataCSV(
                traceData, 1, measures, start, stop, 
                units, traceYAxisUnit, traceFormat, Support.Host.BuildInfo.Version, xValues, String.Empty,
                ExtractGPSData(Support.PublishedResults,session).ToArray()
                );
        }

        /// <summary>
        /// Builds the GPS header lines for the result file and warns when the
        /// GPS data is not current.
        /// </summary>
        /// <param name="results"></param>
        private List<string> ExtractGPSData(GPSA_ControllerResults results, SessionId session)
        {
            string[] gpsDataDescriptors = null;
            // Four header lines: latitude, longitude, timestamp in universal format, and whole
            // seconds since the last GPS read, for example 2500 ms giving "2". The results
            // argument is not read.
            gpsDataDescriptors = new string[] { "GPS Latitude: ", "GPS Longitude: ", "GPS TimeStamp: ", "GPS Seconds Since Last Read: " };

            var gpsData = new List<string>();

            var gps =  (Interfaces.IGPS)CapabilityRegistrar.Instance.GetGlobal(typeof(IGPS));
            var loc = gps.GPSLocation;
            gpsData.Add(gpsDataDescriptors[0] + loc.Latitude);
            gpsData.Add(gpsDataDescriptors[1] + loc.Longitude);
            gpsData.Add(gpsDataDescriptors[2] + loc.DateTime.ToString("u"));
            gpsData.Add(gpsDataDescriptors[3] + (loc.MsSinceLastRead / 1000).ToString());  // seconds 

            // A stale fix only publishes a warning. The lines are still returned with the last
            // known data.
            if (gps.IsStale(ref loc))
            {
                session.Publish(StatusSeverity.Warning, AppError.NoCurrentGpsDataRetrieved);
            }
            return gpsData;
        }

        /// <summary>
        /// Fixed message rectangles: primary at y=200 and secondary at y=350, both 620x30. Any
        /// other value throws.
        /// </summary>
        public System.Drawing.Rectangle GetMessageDisplayRect(MessageRectangle rect)
        {
            switch (rect)
            {
                case MessageRectangle.Primary:
                    return new Rectangle(10, 200, 620, 30);
                case MessageRectangle.Secondary:
                    return new Rectangle(10, 350, 620, 30);
                default:
                    throw new Exception("Unhandled MessageRectangle type.");
            }
        }

        #endregion Faster Post Processing Methods

        /// <summary>
        /// Acts only on real changes. Turning display back on immediately replays the latest
        /// published results, so the screen catches up with results skipped while disabled.
        /// </summary>
        public bool DisplayEnabled
        {
            get { return m_DisplayEnabled; }
            set
            {
                if (m_DisplayEnabled != value)
                {
                    m_DisplayEnabled = value;
                    if (m_DisplayEnabled)
                    {
                        Results_GroupChanged(null, EventArgs.Empty);
                    }
                }
            }
        }

        // 
        // Marker UI code begins here... Not well worked out since it is also present in the SA.
        //

        /// <summary>
        /// Changes in marker data - including UI driven display changes.
        /// </summary>
        private void MarkerGroup_GroupChanged(object sender, EventArgs e)
        {
            // Asynchronous BeginInvoke, so the marker group is not held up by the UI thread. Every
            // grid marker is recomputed and the dynamic layer redrawn.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(MarkerGroup_GroupChanged), new object[] { sender, e });
                return;
            }
            GpsaSpec spec = Support.CurrentSpec;
            MarkerCollectionSnapshot markers = Support.MarkerSupport.CurrentCacheMarkerSnapshot;
            UpdateGridMarkerData(spec, markers);
            m_SAGraph.InvalidateDynamic();
        }

        /// <summary>
        /// Conditional rendering by marker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MarkerGroup_GroupChanged2(object sender, EventArgs e)
        {
            // The sender must be a DataElementGroup holding a SingleMarkerActionSnapshot. Only
            // that marker is updated on the main graph.
            SingleMarkerActionSnapshot sms = (SingleMarkerActionSnapshot)((DataElementGroup)sender).GetData();
            m_MkrGraphicsHelp.UpdateGridMarker(sms, m_SAGraph, 1.0);
        }

        // Direct intended from marker group changes as well 
        // as from results and measurements.
        private void UpdateGridMarkerData(GpsaSpec spec, MarkerCollectionSnapshot markerCollection)
        {
            // The marker x range is start to stop frequency, or 0 to the sweep time in zerospan.
            // Frequency-count annotation is disabled during playback. Gated-step simulation
            // switches markers to bucket annotation.
            double start = spec.Snapshot.StartFrequency;
            double stop = spec.Snapshot.StopFrequency;
            if (spec.Derived.IsZerospanMode)
            {
                start = 0.0;
                stop = spec.Snapshot.ZspanSweepTime;
            }

            m_MkrGraphicsHelp.DisableFreqCountAnnotation = (SaRpActionState.Playback == spec.Snapshot.RecPlayControl.State);

            // Note that there may be deferred issues with regard to the number of points in zero span 
            // mode... the case might not be as obvious as it is here.
            //
            m_MkrGraphicsHelp.UpdateGridMarkers(
                start, stop, spec.NumberOfPoints(), 1.0, markerCollection,
                m_SAGraph, (int)TraceNumbers.TRACE_A);

            bool gatedStep = (DiagSimMode.EnableGatedStep == spec.Snapshot.DiagControl.SimulationMode);
            m_MkrGraphicsHelp.SetGridMarkerBucketAnnotateMode(gatedStep, m_SAGraph);
        }

        /// <summary>
        /// Responds to changes in the trace control group by rescaling the grid.
        /// </summary>
        /// <param name="emptyEventArgs"></param>
        private void TraceControl_GroupChanged(object sender, EventArgs emptyEventArgs)
        {
            // The support object processes the trace-group change and returns the snapshot. The
            // grid is then rescaled with a forced update.
            GpsaTraceControlSnapshot tsnap = Support.TraceGroupChanged();
            SetupDisplayGridScale(tsnap, true);
        }

        private void SetupDisplayGridScale(GpsaTraceControlSnapshot tsnap, bool forceUpdate)
        {
            // The reference level is stored in dBm and converted to the presentation unit. For
            // linear scale in a non-decibel unit, the per-division scale is derived so the
            // reference falls on its division. For example, reference 2.0 at position 2 gives
            // 2.0/(10-2) = 0.25 per division.
            double loc = UnitsHelper.CheckConvert(tsnap.ReferenceLevel_dBm, YAxisUnit.DBM, tsnap.PresentationAmplitudeUnit);
            double scale = tsnap.ScalePerDivision_dB;
            int refpos = tsnap.ReferencePosition;
            bool isLinear = false;
            if (tsnap.OutputAmplitudeScale == AmplitudeScaleType.Linear)
            {
                isLinear = true;
                if (!UnitsHelper.IsaDecibelUnit(tsnap.PresentationAmplitudeUnit))
                {
                    // reference line becomes ten divisions if reference position is zero... and so on...
                    scale = loc / (10 - refpos);
                }
            }
            GraphicsHelp.SpecifyGridDisplayScale(loc, scale, refpos, isLinear, m_SAGraph, 
                                                 (int)TraceNumbers.TRACE_A, forceUpdate);
        }

        /*************
 * Utilities     *
 *************/
        private string FormatXAxisNum(string title, double data, string unit, bool withManualIcon, int extraSigDigs)
        {
            // A "#" prefix marks manual values. The title and a space come before the number,
            // which is formatted with 4 significant digits plus any extra requested.
            string startProtoStr = withManualIcon ? m_strPOUNDSIGN : m_strEMPTY;
            int sigDigs = 4 + extraSigDigs;
            return startProtoStr + title + m_strSPACE1 + SI.FormatNumberSD(
                    data, unit, 0, 9, sigDigs);
        }

        private string FormatTimeXAxisNum(string title, double data, string unit)
        {
            // Time values are formatted with 4 significant digits after the title and a space.
            return title + m_strSPACE1 + SI.FormatNumberSD(
                    data, unit, 
                    -9, 3, 4);
        }


        #region i18n Methods and Members ----------------------------------------

        // For i18n and L10n purposes, the translator function from the Language class should be
        // captured as a local delegate once per function. The localization file
        // generator will be looking for function calls of the form Xlate( ... )

        private string Xlate(string s)
        {
            // A missing translation returns the source text prefixed with the current bang string,
            // so "Span" would come back as "!Span".
            Translate t = Language.GetTranslator();
            string retVal = t(s);
            if (retVal == null)
            {
                return m_strBANGSIGN + s;
            }
            return retVal;
        }

        // This method should reload all xlated strings after a culture change.

        private void RefreshStrings()
        {
            // Reloads every display string. Only some go through Xlate; the rest are fixed
            // abbreviations. Sets m_stringsReady so annotation code stops reloading on demand.
            m_str_Up = " Up";
            m_str_Dn = " Dn";

            m_strChannel_ = Xlate(@"Channel") + " ";
            m_strstd = Xlate(@"std") + ": ";
            m_strChannelPower = Xlate("Channel Power");
            m_strOccupiedBandwidth = Xlate("Occupied Bandwidth");
            m_strPowerSpectralDensity = Xlate("Power Spectral Density");
            m_strOccupiedPower = Xlate("Occupied Power");
            m_strAdjacentChannelPower = Xlate("Adjacent Channel Power");

            // The application title stays untranslated.
            m_strSA = @"SA";  // Do not translate

            m_strLog = "Log";
            m_strLin = "Lin";
            m_strFFT = "FFT";
            m_strExtR = "Ext R";
            m_strExtT = "Ext T";
            m_strVidT = "Vid T";
            m_strStep = "Step";
            m_strPAvg = "PAvg";
            m_strLgAv = "LgAv";
            m_strAvg = "Avg";
            m_strRMS = "Rms";

            m_strM = "M";
            m_strV = "V";
            m_strm = "m";
            m_strA = "A";
            m_strW = "W";
            m_str1 = "1";
            m_str2 = "2";
            m_str3 = "3";
            m_str4 = "4";

            m_strStart = Xlate("Start");
            m_strStop = Xlate("Stop");
            m_strHz = "Hz";
            m_strCenter = Xlate("Center");
            m_strSpan = Xlate("Span");
            m_strRes_BW = Xlate("Res BW");
            m_strVBW = Xlate("VBW");
            m_strAuto = "Auto";
            m_strNrm = "Nrm";
            m_strPk = "Pk";
            m_strNPk = "NPk";
            m_strSmp = "Smp";
            m_strAtten = Xlate("Atten");
            m_strExtGain = Xlate("ExtGain");
            m_strPA = Xlate("PA");
            m_strCorr = Xlate("Corr");
            m_strdB = "dB";
            m_strREC = "REC";
            m_strRecPaused = "Paused";
            m_strPLAY = "PLAY";
            m_strRun = "Run";
            m_strHold = "Hold";
            m_strWait = "Wait";
            m_strRecord_Timer = Xlate("Record Timer");
            m_strSegment_Counter = Xlate("Segment Counter");
            m_strSingle = "Single";
            m_strSwp = Xlate("Swp");
            m_strOff = Xlate("Off");
            m_strs = "s";
            m_strMeas_UNCAL = Xlate("Meas UNCAL");
            m_strADC_Over_Range = Xlate("ADC Over Range");
            m_strExt_Ref_UNLOCKED = Xlate("Ext Ref UNLOCKED");
            m_strExt_Ref_LOCKED = Xlate("Ext Ref LOCKED");

            // Separator and punctuation strings are set after the Xlate calls above.
            m_strPOUNDSIGN = "#";
            m_strBANGSIGN = "!";
            m_strEMPTY = "";
            m_strSPACE1 = " ";
            m_strLEFTptsPAREN = " (";
            m_strRIGHTptsPAREN = " pts)";

            m_stringsReady = true;
        }
        #endregion i18n Methods and Members ----------------------------------------

        #region Class Data Members -----------------------------------------------

        private delegate void WriteWarningDelegate(FoxPanel grid, string text, bool forceDynamicDraw, bool soundEnabled);

        /// <summary>
        /// Seven ACP bars: three lower offsets, the carrier and three upper offsets.
        /// </summary>
        private const int m_ACPR_channels = 7;

        /// <summary>
        /// Main graph. Created in the constructor and never replaced.
        /// </summary>
        private SAGraph m_SAGraph; // grid control
        /// <summary>
        /// Optional lower graph for alternate measurements. Null unless something assigns it.
        /// </summary>
        private SAGraph m_AuxSAGraph;  // For alternative trace displays.

        private Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.MarkerGraphicsHelp m_MkrGraphicsHelp;

        private string m_Name;

        /// <summary>
        /// Given that SettingsDerivedGroup should be part of the TransactionBound structure, this should
        /// not be needed.
        /// </summary>
        private SaDerivedMeasSelect m_currentMeasSelect;
        /// <summary>
        /// Created on first use by CreateLimitLineTableEditor and shared by both limit-line sets.
        /// </summary>
        private LimitLineGrid m_LLEditor;  // The Limit Line Editor   
        private LimitLineGUI m_GenLLGui;    // GUI wrapper for a set of limit lines, not memory
        private LimitLineGUI m_FmtLLGui;    // GUI wrapper for a set of limit lines, not memory
        /// <summary>
        /// Run/Hold/Single/Wait state code. Its transitions are described at the constructor.
        /// </summary>
        private int m_SpecialFlowAnnotationCode;
        private DPrintMsg DMsg;
        /// <summary>
        /// Last external-reference state from status bits or activation. It feeds the warning
        /// priority in UpdateResultsDisplay.
        /// </summary>
        private bool m_ExtRefUnLocked;
        private bool m_enablePanZoom;
        /// <summary>
        /// Set from the calibration grid. When true, PaintTheTraces writes only buckets up to the
        /// most recent valid one.
        /// </summary>
        private bool m_enableIncrPaint;
        /// <summary>
        /// Read from the calibration grid. Negative values stop settings changes from updating the
        /// menus.
        /// </summary>
        private int m_diagMenuModificationCode;
        /// <summary>
        /// Pen for the video-trigger indicator line. Null when the grid tag is 0.
        /// </summary>
        private Pen m_diagTestPen;
        /// <summary>
        /// Previous pen waiting to be disposed by the next annotation pass.
        /// </summary>
        private Pen m_diagTestPenNeedingDisposal;

        /// <summary>
        /// Session dialog state. These fields are meaningful only while SessionListActivityHandler
        /// has its dialog open.
        /// </summary>
        private List<FileListClass> m_tempSessionList;
        private FileSystemStorageDevice m_tempSessionStorageDevice;
        private string m_tempSessionFolderPath;
        private string m_tempSessionFullPath;
        /// <summary>
        /// Shared by all three sort callbacks. Its parity sets the sort direction.
        /// </summary>
        private int toggleSortCounter;
        /// <summary>
        /// Incremented by DoSessionCopy whenever a destination folder already exists.
        /// </summary>
        private int skipReplication;
        /// <summary>
        /// Packed trace-state code last painted. Compared in Settings_GroupChanged.
        /// </summary>
        private int m_tracePaintCode;
        /// <summary>
        /// Bar index of the ACP carrier. Set from the annotation layout.
        /// </summary>
        private int m_ACPR_Reference_Channel;
        /// <summary>
        /// While false, ACP mode blanks all line traces.
        /// </summary>
        private bool b_ACPRtestVerification = false;
        /// <summary>
        /// Spec id whose settings are currently annotated. Matched against results to clear the
        /// asterisk.
        /// </summary>
        private int m_currAnnotatedMeasSpecId;
        /// <summary>
        /// Reusable buffer for graphics-simulation trace data.
        /// </summary>
        private double[] m_simTraceData;


        #region last settings remembered
        /// <summary>
        /// Sweep time from the last results whose header changed. Used as the spectrogram scan-line
        /// rate.
        /// </summary>
        private double m_SpectrogramScanTime;

        /// <summary>
        /// Layout inputs from the last UpdateSettingsGridMechanics call, compared on the next call.
        /// </summary>
        private SaDerivedMeasSelect m_lastGridDerivedMeasSelect;

        private SaRadioChannelStandard m_lastRadioChannelStandard;
        private SaSpectrogramView m_lastSpectroViewState;

        #endregion last settings remembered

        #region last Results remembered

        //
        // Database caching to reduce screen refresh.   Not quite systematic...
        //
        private double m_lastRST;
        /// <summary>
        /// Cached averaging count. UpdateSettingsDisplay sets it to an out-of-range value to force
        /// the next header rewrite.
        /// </summary>
        private int m_lastTACC;
        private bool m_lastOvld;
        private bool m_lastMUC;
        private bool m_lastIIERM;

        #endregion

        /// <summary>
        /// Starts true. While false, Results_GroupChanged returns at once.
        /// </summary>
        private bool m_DisplayEnabled;

        #region strings
        private string m_strSA;
        private string m_strLog;
        private string m_strLin;
        private string m_strStep;
        private string m_strFFT;
        private string m_strExtR;
        private string m_strExtT;
        private string m_strExtGain;
        private string m_strVidT;
        private string m_strPAvg;
        private string m_strLgAv;
        private string m_strAvg;
        private string m_strRMS;
        private string m_strStart;
        private string m_strStop;
        private string m_strHz;
        private string m_strCenter;
        private string m_strSpan;
        private string m_strRes_BW;
        private string m_strVBW;
        private string m_strAuto;
        private string m_strNrm;
        private string m_strPk;
        private string m_strNPk;
        private string m_strSmp;
        private string m_strAtten;
        private string m_strdB;
        private string m_strPA;
        private string m_strCorr;
        private string m_strREC;
        private string m_strRecPaused;
        private string m_strPLAY;
        private string m_strRun;
        private string m_strHold;
        private string m_strWait;
        private string m_strRecord_Timer;
        private string m_strSegment_Counter;
        private string m_strSingle;
        private string m_strSwp;
        private string m_strOff;
        private string m_strs;

        private string m_strMeas_UNCAL;
        private string m_strADC_Over_Range;
        private string m_strExt_Ref_UNLOCKED;
        private string m_strExt_Ref_LOCKED;

        private string m_strPOUNDSIGN;
        private string m_strBANGSIGN;
        private string m_strEMPTY;
        private string m_strSPACE1;
        private string m_strLEFTptsPAREN;
        private string m_strRIGHTptsPAREN;

        private string m_strM;
        private string m_strV;
        private string m_strm;
        private string m_strA;
        private string m_strW;
        private string m_str1;
        private string m_str2;
        private string m_str3;
        private string m_str4;

        private string m_strChannelPower;
        private string m_strOccupiedBandwidth;
        private string m_strOccupiedPower;
        private string m_strPowerSpectralDensity;

        private string m_strAdjacentChannelPower;
        private string m_strstd;
        private string m_strChannel_;
        private string m_str_Up;
        private string m_str_Dn;



        /// <summary>
        /// False until RefreshStrings first runs. UpdateSettingsGridAnnotation checks it before
        /// using any string.
        /// </summary>
        private bool m_stringsReady;
        #endregion strings

        #endregion Class Data Members
    } //  cl GPSA_UIControl
} //  ns Agilent.CYVOTOR.Explorer.Applications.GPSA
