  /*
   * Builds the soft-key menus for trace selection and for session recording and playback. Every
   * key it creates is registered in a shared dictionary keyed by GpsaSoftKeys, and the menus
   * needed again later are stored in MyMenus. BuildRecordPlaybackMenusAndKeys is the entry point
   * for recording and playback: it first creates all keys through AddRecordPlaybackSoftkeys, and
   * the submenu builders then look those keys up to place them in numbered slots, so the keys must
   * exist before any builder runs. The setup and action menus link to each other through slot 5.
   * DressUpFMTMenu later fills the frequency mask trigger menu with keys supplied by the caller.
   */
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Agilent.CYVOTOR.Explorer.Softkey;
  using Agilent.Cdf.Api.UI.UIAdapters;
  using Agilent.Cdf.Api.UI.Gui;
  using Agilent.Cdf.Api;
  using Agilent.Cdf.Api.UI;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    public partial class GpsaMenus : IDisposable
    {
        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition Trace_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Fills slots 0 to 3 of a new menu with the trace, state, default-all and detector
            // keys, and registers each key in softkeys. Dictionary.Add throws on a key that is
            // already present, so this can run only once per dictionary.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();

            // trace selection
            // This fills the array with 1 to 4. Trace numbers are one-based, so index i holds
            // trace i + 1.
            int[] traceNumbers = new int[Constants.NumTraces];
            // The array is handed to the Trace key below as its set of values, so the key offers
            // exactly NumTraces numbers.
            for (int i = 0; i < Constants.NumTraces; i++)
                traceNumbers[i] = i + 1;

            // The Trace key binds SelectedTraceNum in the TraceControl group, and changes go
            // through SelectedTraceChangeOp under this GUI session.
            SoftkeyDefinition key = new EnumIntKeyDefinition("Trace", Support.SetGroup.TraceControl.SelectedTraceNum, traceNumbers, theGuiSessionId,
                                                             Support.SelectedTraceChangeOp, null);
            softkeys.Add(GpsaSoftKeys.SelectedTrace, key);
            menuDef.SetKeyDefinition(0, key);
            
            //
            // State submenu
            //
            key = new EnumSubMenuKeyDefinition("State", Support.SetGroup.TraceControl.CurrentTraceState,
                                                theGuiSessionId, Support.GuiTraceStateChangeOp, null);
            softkeys.Add(GpsaSoftKeys.TraceState, key );
            menuDef.SetKeyDefinition(1, key);

            //
            // Default All
            //
            key = new ActionKeyDefinition("Default All", theGuiSessionId, Support.DefaultAllTracesCouplingOp);
            softkeys.Add(GpsaSoftKeys.DefaultAllTraces, key );
            menuDef.SetKeyDefinition(2, key );

            //
            // Detector Mode
            //
            key = new EnumSubMenuKeyDefinition("Detector", Support.SetGroup.DetectorMode,
                                                theGuiSessionId, Support.DetectorModeChangeOp, null);
            // Here the slot is set before the key is registered, unlike the keys above. The order
            // does not change the result unless Add throws, in which case the menu already holds
            // the key.
            menuDef.SetKeyDefinition(3, key );
            softkeys.Add(GpsaSoftKeys.DetectorMode, key );

            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private void BuildRecordPlaybackMenusAndKeys() 
        {
            // Add the primary soft keys (Many of which appear in primary softkey menus).
            AddRecordPlaybackSoftkeys(MyKeys);

            // Record Playback Setup submenu
            SoftkeyMenuDefinition RecordPlaybackSetupSubMenu = RecordPlaybackSetup_SubMenuDef(MyKeys);
            // The setup menu is built first because SubMenuKeyDefinition takes the finished menu
            // object that its key opens.
            SoftkeyDefinition RecordPlaybackSetupSubMenuKey = new SubMenuKeyDefinition("Record Playback Setup",
                RecordPlaybackSetupSubMenu);
            MyKeys.Add(GpsaSoftKeys.RecordPlaybackSetupSubMenu, RecordPlaybackSetupSubMenuKey);
            MyMenus.Add(GpsaMenuDef.RecPlaySetup, RecordPlaybackSetupSubMenu);

            // Record Playback Action submenu
            SoftkeyMenuDefinition RecordPlaybackActionSubMenu = RecordPlaybackAction_SubMenuDef(MyKeys);
            // The action menu key uses a two-line title on a Normal2Line13Char button and is
            // passed to SaKeyEnableA with false right after it is registered.
            SoftkeyDefinition RecordPlaybackActionSubMenuKey = new SubMenuKeyDefinition("RecorderPlayer_2lineTitle",
                RecordPlaybackActionSubMenu, TypeButton.ButtonType.Normal2Line13Char);
            MyKeys.Add(GpsaSoftKeys.RecordPlaybackActionSubMenu, RecordPlaybackActionSubMenuKey);
            SaKeyEnableA(GpsaSoftKeys.RecordPlaybackActionSubMenu, false);
            MyMenus.Add(GpsaMenuDef.RecPlayAction, RecordPlaybackActionSubMenu);

            // Slot 5 is set only here, once both keys exist: the setup menu points to the action
            // menu and the action menu points back. Neither builder fills slot 5 itself, which
            // keeps it free for this link.
            RecordPlaybackSetupSubMenu.SetKeyDefinition(5, RecordPlaybackActionSubMenuKey);
            RecordPlaybackActionSubMenu.SetKeyDefinition(5, RecordPlaybackSetupSubMenuKey);
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition RecordPlaybackSetup_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)  
        {
            // Slots 0 to 3 take session keys created by AddRecordPlaybackSoftkeys. Indexing
            // softkeys throws KeyNotFoundException if that method has not run first.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();

            // defKey advances after each placement, so the four session keys land in slots 0 to 3
            // and the playback configuration key placed below lands in slot 4.
            int defKey = 0;
            menuDef.SetKeyDefinition(defKey++, softkeys[GpsaSoftKeys.RecorderNewSession]);
            menuDef.SetKeyDefinition(defKey++, softkeys[GpsaSoftKeys.RecorderExistingSession]);
            menuDef.SetKeyDefinition(defKey++, softkeys[GpsaSoftKeys.RecorderManageSessions]);
            menuDef.SetKeyDefinition(defKey++, softkeys[GpsaSoftKeys.RecorderSessionStorageDevice]);
            
                // Session Data Submenu
                    SoftkeyMenuDefinition SessionDataSubMenu = SessionData_SubMenuDef(softkeys);
                
                // Freq Mask Trigger Submenu
                    SoftkeyMenuDefinition FmtSubMenu = FreqMaskTrigger_SubMenuDef(softkeys);
                    // Only the FMT menu is kept in MyMenus, under FMTSetup, because DressUpFMTMenu
                    // fetches it from there later.
                    MyMenus.Add(GpsaMenuDef.FMTSetup, FmtSubMenu);

                // Configure Playback Submenu
                    SoftkeyMenuDefinition ConfigurePlaybackSubMenu = ConfigurePlayback_SubMenuDef(softkeys);

              // Configure Recording Submenu
                    SoftkeyMenuDefinition ConfigureRecordingSubMenu = ConfigureRecording_SubMenuDef(softkeys);
            

            // Each submenu gets a parent key. All four keys are registered and passed to
            // SaKeyEnableA with false, but only the playback configuration key is placed in this
            // menu; the others are reachable only through their dictionary entries.
            SoftkeyDefinition sessionDataSubMenuKey = new SubMenuKeyDefinition("Session Data", SessionDataSubMenu);
            SoftkeyDefinition fmtSubMenuKey = new SubMenuKeyDefinition("FreqMaskTrigger Configuration", FmtSubMenu);
            SoftkeyDefinition configurePlaybackSubMenuKey = new SubMenuKeyDefinition("Playback Configuration", ConfigurePlaybackSubMenu);
            SoftkeyDefinition configureRecordingSubMenuKey = new SubMenuKeyDefinition("Recording Configuration", ConfigureRecordingSubMenu);

            softkeys.Add(GpsaSoftKeys.SessionDataSubMenu, sessionDataSubMenuKey);
            softkeys.Add(GpsaSoftKeys.FreqMaskTriggerSubMenu, fmtSubMenuKey);
            softkeys.Add(GpsaSoftKeys.ConfigurePlaybackSubMenu, configurePlaybackSubMenuKey);
            softkeys.Add(GpsaSoftKeys.ConfigureRecordingSubMenu, configureRecordingSubMenuKey);

            SaKeyEnableA(GpsaSoftKeys.SessionDataSubMenu, false);
            SaKeyEnableA(GpsaSoftKeys.FreqMaskTriggerSubMenu, false);
            SaKeyEnableA(GpsaSoftKeys.ConfigurePlaybackSubMenu, false);
            SaKeyEnableA(GpsaSoftKeys.ConfigureRecordingSubMenu, false);

            // This reads MyKeys rather than softkeys, so it finds the key added above only because
            // the caller passes MyKeys as softkeys.
            menuDef.SetKeyDefinition(defKey++, MyKeys[GpsaSoftKeys.ConfigurePlaybackSubMenu]);

            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition ConfigureRecording_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Slots 0 to 5 hold the time limit, record source, interval, segment count, mask
            // trigger enable and back keys. BackMenuKeyDef is not created in
            // AddRecordPlaybackSoftkeys, so it must already be in softkeys before this runs.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();

            // Three of the six keys get SaKeyEnableA with false; the time limit, mask trigger and
            // back keys do not.
            SaKeyEnableA(GpsaSoftKeys.RecordWhichTrace, false);
            SaKeyEnableA(GpsaSoftKeys.RecordTimeInterval, false);
            SaKeyEnableA(GpsaSoftKeys.RecordSegmentLength,false);

            menuDef.SetKeyDefinition(0, softkeys[GpsaSoftKeys.RecordTimeLimit]);
            menuDef.SetKeyDefinition(1, softkeys[GpsaSoftKeys.RecordWhichTrace]);
            menuDef.SetKeyDefinition(2, softkeys[GpsaSoftKeys.RecordTimeInterval]);
            menuDef.SetKeyDefinition(3, softkeys[GpsaSoftKeys.RecordSegmentLength]);
            menuDef.SetKeyDefinition(4, softkeys[GpsaSoftKeys.EnableFreqMaskTrigger]);
            menuDef.SetKeyDefinition(5, softkeys[GpsaSoftKeys.BackMenuKeyDef]);

            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition ConfigurePlayback_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys) 
        {
            // Only slots 2 and 5 are filled; slots 0, 1, 3 and 4 stay unset.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();

            // Disable the "Playback Interval" key; it still sits in slot 2.
            SaKeyEnableA(GpsaSoftKeys.PlaybackTimeInterval, false);

            menuDef.SetKeyDefinition(2, softkeys[GpsaSoftKeys.PlaybackTimeInterval]);
            menuDef.SetKeyDefinition(5, softkeys[GpsaSoftKeys.BackMenuKeyDef]);

            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition SessionData_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // The trace record limit goes to slot 1, clear-all to slot 3 and back to slot 5; slots
            // 0, 2 and 4 stay empty.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();

            menuDef.SetKeyDefinition(1, softkeys[GpsaSoftKeys.RecorderTraceRecordLimit]);

            SaKeyEnableA(GpsaSoftKeys.RecordClearData, false);
            menuDef.SetKeyDefinition(3, softkeys[GpsaSoftKeys.RecordClearData]);
            
            menuDef.SetKeyDefinition(5, softkeys[GpsaSoftKeys.BackMenuKeyDef]);

            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition FreqMaskTrigger_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Only slot 5 is filled here; DressUpFMTMenu later puts caller-supplied keys into
            // slots 0, 2 and 3. The activation handler is attached once, when the menu is created.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();
            menuDef.SetKeyDefinition(5, softkeys[GpsaSoftKeys.BackMenuKeyDef]);
            menuDef.SoftkeyMenuActivation += OnFMTMenuActivation; 
            return menuDef;
        }

        /// <summary>
        /// Acts only when the menu is being activated by a user key press and
        /// LimitLineKeyPressDelegate is set; in that case it calls the delegate with 2 and this GUI
        /// session. Deactivation, and activation not caused by a key press, do nothing.
        /// </summary>
        private void OnFMTMenuActivation(bool activate, SoftkeyMenuDefinition menu, bool userKeyPress, object userObj)
        {
            if (activate)
            {
                // The null check lets the menu open without side effects when no delegate has been
                // assigned.
                if (userKeyPress && LimitLineKeyPressDelegate != null)
                {
                    LimitLineKeyPressDelegate(2, theGuiSessionId);
                }
            }
        }

        /// <summary>
        /// Reuses the single FMT menu stored by RecordPlaybackSetup_SubMenuDef, so
        /// BuildRecordPlaybackMenusAndKeys must have run first. Each call overwrites slots 0, 2 and
        /// 3 and returns the same menu object, so a later call replaces keys set by an earlier one.
        /// </summary>
        public SoftkeyMenuDefinition DressUpFMTMenu(SoftkeyDefinition editKey, SoftkeyDefinition saveKey, SoftkeyDefinition recallKey)
        {
            SoftkeyMenuDefinition menuDef = MyMenus[GpsaMenuDef.FMTSetup];
            menuDef.SetKeyDefinition(0, editKey);
            menuDef.SetKeyDefinition(2, saveKey);
            menuDef.SetKeyDefinition(3, recallKey);
            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private SoftkeyMenuDefinition RecordPlaybackAction_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Slots 0 to 4 get pause/resume, play, stop, record and playback trace position. Slot
            // 5 is set afterwards by BuildRecordPlaybackMenusAndKeys to the setup key.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();

            SaKeyEnableA(GpsaSoftKeys.RecordActionPauseResume, false);
            SaKeyEnableA(GpsaSoftKeys.RecordActionPlay, false);
            SaKeyEnableA(GpsaSoftKeys.RecordActionStop, false);
            SaKeyEnableA(GpsaSoftKeys.RecordActionRecord, false);
            // PlaybackStatePosition and RecordUserTag are passed to SaKeyEnableA with false here
            // but are not placed in this menu.
            SaKeyEnableA(GpsaSoftKeys.PlaybackTracePosition, false);
            SaKeyEnableA(GpsaSoftKeys.PlaybackStatePosition, false);
            SaKeyEnableA(GpsaSoftKeys.RecordUserTag, false);

            menuDef.SetKeyDefinition(0, softkeys[GpsaSoftKeys.RecordActionPauseResume]);
            menuDef.SetKeyDefinition(1, softkeys[GpsaSoftKeys.RecordActionPlay]);
            menuDef.SetKeyDefinition(2, softkeys[GpsaSoftKeys.RecordActionStop]);
            menuDef.SetKeyDefinition(3, softkeys[GpsaSoftKeys.RecordActionRecord]);
            menuDef.SetKeyDefinition(4, softkeys[GpsaSoftKeys.PlaybackTracePosition]);

            return menuDef;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        private void AddRecordPlaybackSoftkeys(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)  
        {
            // Creates and registers every recording and playback key that the builders look up.
            // Each Add throws on a key already present, so this runs once per dictionary and
            // before any builder. Because the local is typed as SoftkeyDefinition, subtype
            // properties are set through casts right after each construction.
            SoftkeyDefinition key;

            // Close Session is registered but is placed in none of the menus built here.
            key = new ActionKeyDefinition("Close Session", theGuiSessionId, Support.RecorderCloseSessionOp);
            softkeys.Add(GpsaSoftKeys.RecorderCloseSession, key);

            key = new ActionKeyDefinition("New Session", theGuiSessionId, Support.RecorderNewSessionOp);
            softkeys.Add(GpsaSoftKeys.RecorderNewSession, key);

            // Recall Session and Manage Sessions run local callbacks instead of a change operation
            // under the GUI session.
            key = new CallbackKeyDefinition("Recall Session", delegate { OnRecallSession(); });
            softkeys.Add(GpsaSoftKeys.RecorderExistingSession, key);

            key = new CallbackKeyDefinition("Manage Sessions", delegate { OnManageSessions(); });
            softkeys.Add(GpsaSoftKeys.RecorderManageSessions, key);

            key = new EnumSubMenuKeyDefinition("Storage Device", Support.SetGroup.RecPlayControl.SessionStorageDevice,
                                                theGuiSessionId, Support.RecorderSessionDeviceChangeOp, null);
            softkeys.Add(GpsaSoftKeys.RecorderSessionStorageDevice, key);

            // Record Source binds WhichTraceToRecord with DummyActionOp as its change operation.
            key = new EnumSubMenuKeyDefinition("Record Source", Support.SetGroup.RecPlayControl.WhichTraceToRecord,
                                                theGuiSessionId, Support.DummyActionOp, null);
            softkeys.Add(GpsaSoftKeys.RecordWhichTrace, key);

            key = new DoubleValKeyDefinition("TraceRecordLimit", Support.SetGroup.RecPlayControl.TraceRecordLimit,
                                                          theGuiSessionId, Support.RecordingGenParmsOp, null, null);
            ((DoubleValKeyDefinition)key).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.RecorderTraceRecordLimit, key);

            // Record Interval pairs a numeric value, RecordTimeIntervalSec with its change
            // operation, with an on/off flag, RecordTimeIntervalOn, which is written through
            // RecordingGenParmsOp. InvertedAutoControl is set, and RPGAcceleratorUserVal lists
            // unit suffixes from largest to smallest: min, s and ms.
            key = new AutoManualValueKeyDefinition("Record Interval",
                                           Support.SetGroup.RecPlayControl.RecordTimeIntervalSec,
                                           theGuiSessionId,
                                           Support.RecordTimeIntervalChangeOp,    //Inject with appropriate change operations.
                                           null,
                                           Support.SetGroup.RecPlayControl.RecordTimeIntervalOn,
                                           Support.RecordingGenParmsOp,
                                           null,
                                           null);

            ((AutoManualValueKeyDefinition)key).AnnotAutoString = "MIN_abbrevMinimum";
            ((AutoManualValueKeyDefinition)key).AnnotManualString = "On";
            ((AutoManualValueKeyDefinition)key).InvertedAutoControl = true;
            ((AutoManualValueKeyDefinition)key).UnitEnumElement = RecordIntervalUnit;
            ((AutoManualValueKeyDefinition)key).ShowValueOnKey = true;
            ((AutoManualValueKeyDefinition)key).JustInTimeUnitEnumUpdater = BigTimeUnitUpdater;
            ((AutoManualValueKeyDefinition)key).RPGAcceleratorUserVal = new string[] { "min", "s", "ms" };
            softkeys.Add(GpsaSoftKeys.RecordTimeInterval, key);

            // Playback Interval differs from Record Interval in three ways: its flag change goes
            // to PlaybackTimeIntervalOnOp, it sets no UnitEnumElement or
            // JustInTimeUnitEnumUpdater, and its accelerators are only s and ms.
            key = new AutoManualValueKeyDefinition("Playback Interval",
                                          Support.SetGroup.RecPlayControl.PlaybackTimeIntervalSec,
                                          theGuiSessionId,
                                          Support.PlaybackTimeIntervalChangeOp,    //Inject with appropriate change operations.
                                          null,
                                          Support.SetGroup.RecPlayControl.PlaybackTimeIntervalOn,
                                          Support.PlaybackTimeIntervalOnOp,
                                          null,
                                          null);

            ((AutoManualValueKeyDefinition)key).AnnotAutoString = "MIN_abbrevMinimum";
            ((AutoManualValueKeyDefinition)key).AnnotManualString = "On";
            ((AutoManualValueKeyDefinition)key).InvertedAutoControl = true;
            ((AutoManualValueKeyDefinition)key).ShowValueOnKey = true;
            ((AutoManualValueKeyDefinition)key).RPGAcceleratorUserVal = new string[] { "s", "ms" };
            softkeys.Add(GpsaSoftKeys.PlaybackTimeInterval, key);

            // Clear All Records and User Tag set EnableTimedHighlight; the transport keys below do
            // not.
            key = new ActionKeyDefinition("Clear All Records", theGuiSessionId, Support.RecorderClearDataOp);
            ((ActionKeyDefinition)key).EnableTimedHighlight = true;
            softkeys.Add(GpsaSoftKeys.RecordClearData, key);

            // Each transport key passes its own button type. Pause/resume uses a two-line title on
            // a Normal2Line40Char button.
            key = new ActionKeyDefinition("PauseResume_2lineTitle", theGuiSessionId, Support.RecorderPauseResumeOp,
                TypeButton.ButtonType.Normal2Line40Char);
            softkeys.Add(GpsaSoftKeys.RecordActionPauseResume, key);

            key = new ActionKeyDefinition("Play", theGuiSessionId, Support.RecorderPlayOp, TypeButton.ButtonType.RecorderPlay);
            softkeys.Add(GpsaSoftKeys.RecordActionPlay, key);

            key = new ActionKeyDefinition("Stop", theGuiSessionId, Support.RecorderStopOp, TypeButton.ButtonType.RecorderStop);
            softkeys.Add(GpsaSoftKeys.RecordActionStop, key);

            key = new ActionKeyDefinition("Record", theGuiSessionId, Support.RecorderRecordOp, TypeButton.ButtonType.RecorderRecord);
            softkeys.Add(GpsaSoftKeys.RecordActionRecord, key);

            key = new ActionKeyDefinition("User Tag", theGuiSessionId, Support.RecorderUserTagOp);
            ((ActionKeyDefinition)key).EnableTimedHighlight = true;
            softkeys.Add(GpsaSoftKeys.RecordUserTag, key);

           // Both playback position keys pass a query as well as a change operation, and they bind
           // entry elements taken directly from Support rather than from the RecPlayControl set
           // group.
           key = new DoubleValKeyDefinition("Playback State/Tag", Support.PlaybackStatePositionEntryElement,
                                            theGuiSessionId, Support.RecorderStatePositionOp, Support.RecorderStatePositionQuery, null);

            softkeys.Add(GpsaSoftKeys.PlaybackStatePosition, key);

            key = new DoubleValKeyDefinition("Playback Trace", Support.PlaybackTracePositionEntryElement,
                                             theGuiSessionId, Support.RecorderTracePositionOp, Support.RecorderTracePositionQuery, null);

            softkeys.Add(GpsaSoftKeys.PlaybackTracePosition, key);


            // Runs on every press of the pause/resume key. It reads fresh recorder and flow
            // control snapshots and acts only when the recorder state is Playback and the
            // measurement is paused; it then sends KeyPress(4) to the playback trace position key.
            // In any other state, including recording, the handler does nothing.
            EventHandler Playback_PAUSEResume_Pressed = delegate(Object x, EventArgs args)
            {
                RecordPlaybackControlSnapshot snap = (RecordPlaybackControlSnapshot)Support.SetGroup.RecPlayControl.GetData();
                GpsaFlowControlSnapshot fcSnap = (GpsaFlowControlSnapshot)Support.SetGroup.FlowControl.GetData();

                if (SaRpActionState.Playback == snap.State)
                {
                    if (fcSnap.MeasurementPaused)
                    {
                        // The key is looked up in MyKeys at press time rather than captured, so it
                        // must still be registered there when the press happens.
                        MyKeys[GpsaSoftKeys.PlaybackTracePosition].KeyPress(4);
                    }
                }
            };
            // The handler is attached through the dictionary entry added above, after the
            // PlaybackTracePosition key it drives has already been registered.
            softkeys[GpsaSoftKeys.RecordActionPauseResume].KeyPressEvent += Playback_PAUSEResume_Pressed;

            // Record Time uses a different auto annotation string from the interval keys and
            // stores its unit in RecordTimeUnit. It shares BigTimeUnitUpdater with Record Interval
            // and adds h ahead of min, s and ms in its accelerators.
            key = new AutoManualValueKeyDefinition("Record Time",
                                           Support.SetGroup.RecPlayControl.RecordTimeLimitSec,
                                           theGuiSessionId,
                                           Support.RecordTimeLimitChangeOp,    //Inject with appropriate change operations.
                                           null,
                                           Support.SetGroup.RecPlayControl.RecordTimeLimitOn,
                                           Support.RecordingGenParmsOp,
                                           null,
                                           null);

            ((AutoManualValueKeyDefinition)key).AnnotAutoString = "MAX_abbrevMaximum";
            ((AutoManualValueKeyDefinition)key).AnnotManualString = "On";
            ((AutoManualValueKeyDefinition)key).InvertedAutoControl = true;
            ((AutoManualValueKeyDefinition)key).UnitEnumElement = RecordTimeUnit;
            ((AutoManualValueKeyDefinition)key).ShowValueOnKey = true;
            ((AutoManualValueKeyDefinition)key).JustInTimeUnitEnumUpdater = BigTimeUnitUpdater;
            ((AutoManualValueKeyDefinition)key).RPGAcceleratorUserVal = new string[] { "h", "min", "s", "ms" };
            softkeys.Add(GpsaSoftKeys.RecordTimeLimit, key);


            // Segment Count binds RecordSegmentLength to the SegmentRecordingOn flag and sets
            // IntegerStyleFormatting. Its auto annotation is the plain Off string rather than a
            // minimum or maximum label.
            key = new AutoManualValueKeyDefinition("Segment Count", Support.SetGroup.RecPlayControl.RecordSegmentLength,
                                           theGuiSessionId,
                                           Support.RecordSegmentLengthChangeOp,    //Inject with appropriate change operations.
                                           null,
                                           Support.SetGroup.RecPlayControl.SegmentRecordingOn,
                                           Support.RecordingGenParmsOp,
                                           null,
                                           null);

            ((AutoManualValueKeyDefinition)key).AnnotAutoString = "Off";
            ((AutoManualValueKeyDefinition)key).AnnotManualString = "On";
            ((AutoManualValueKeyDefinition)key).InvertedAutoControl = true;
            ((AutoManualValueKeyDefinition)key).IntegerStyleFormatting = true;
            ((AutoManualValueKeyDefinition)key).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.RecordSegmentLength, key);

            // The mask trigger enable is a plain off/on key that writes EnableFreqMaskTrigger
            // through RecordingGenParmsOp, the same operation used by the record flags above.
            key = new BoolKeyDefinition("FreqMaskTrigger", BoolKeyDefinition.BoolVals.OffOn,
                                     Support.SetGroup.RecPlayControl.EnableFreqMaskTrigger,
                                     theGuiSessionId, Support.RecordingGenParmsOp, null);
            softkeys.Add(GpsaSoftKeys.EnableFreqMaskTrigger, key);
        }
    }
}
