/*
 * Builds the softkey menus for bandwidth, independent source, ACP limit, measure, advanced
 * measurement and bandwidth, spectrogram and waterfall settings. Each builder creates a
 * SoftkeyMenuDefinition and binds key definitions to setting groups and change operations through
 * theGuiSessionId. It places the keys in slots 0 to 5, and most builders also record the keys in
 * the caller's softkeys dictionary under GpsaSoftKeys values. Some builders call other builders
 * for nested menus and register those in MyMenus, so building the same menu twice into one
 * dictionary fails on the duplicate Add. Menu activation can be routed to
 * VirtualKeyPressOnMenuActivation, which presses a chosen key when the user opens the menu.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.GUI.ActiveEntry;


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GpsaMenus : IDisposable
    {
        #region From GpsaMenus_Submenus.cs
        /// <summary>
        /// Band Width Submenu
        /// </summary>
        /// <param name="softkeys">Dictionary of UI bound softkeys</param>
        /// <returns>Soft Menu definition</returns>
        private SoftkeyMenuDefinition BW_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Slots run 0 to 5, which matches the six-slot scan in
            // VirtualKeyPressOnMenuActivation; slots left unset stay empty on the menu.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition(); ;
            SoftkeyDefinition keyDef;

            // <ResolutionBandwidth>
            keyDef = new AutoManualValueKeyDefinition("Res BW",
                Support.SetGroup.ResolutionBandwidth,
                theGuiSessionId,
                Support.ResBWChangeOp,
                null,
                Support.SetGroup.ResolutionBandwidthAuto,
                Support.ResBWAutoChangeOp,
                null,
                null);
            // Dictionary.Add throws ArgumentException if ResolutionBw is already present, so this
            // builder can run only once per softkeys dictionary.
            softkeys.Add(GpsaSoftKeys.ResolutionBw, keyDef);
            // Res BW goes in slot 0 and Video BW in slot 2, leaving slot 1 empty.
            menuDef.SetKeyDefinition(0, keyDef);

            // <VideoBandwidth>
            keyDef = new AutoManualValueKeyDefinition("Video BW",
                Support.SetGroup.VideoBandwidth,
                theGuiSessionId,
                Support.VidBWChangeOp,
                null,
                Support.SetGroup.VideoBandwidthAuto,
                Support.VidBWAutoChangeOp,
                null,
                null);
            softkeys.Add(GpsaSoftKeys.VideoBw, keyDef);
            menuDef.SetKeyDefinition(2, keyDef);

            // The advanced submenu is built before its key is made, so its own keys go into
            // softkeys first. It is then registered under AdvancedMeasAndBw so other code can find
            // it there.
            SoftkeyMenuDefinition advMeasBwMenu = AdvancedMeasAndBw_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenuDef.AdvancedMeasAndBw, advMeasBwMenu);
            keyDef = new SubMenuKeyDefinition("Advanced", advMeasBwMenu);
            menuDef.SetKeyDefinition(5, keyDef);
            softkeys.Add(GpsaSoftKeys.AdvancedMeasAndBwSubMenu, keyDef);

            // Opening this menu runs the virtual-press handler with the Res BW key as user object.
            // That handler finds the key in slot 0 and presses it, so Res BW becomes the active
            // entry.
            menuDef.SoftkeyMenuActivation += this.VirtualKeyPressOnMenuActivation; ;
            // This reads back the same object added to softkeys above, so the handler gets the
            // exact instance placed in slot 0.
            menuDef.MenuActivationUserObject = softkeys[GpsaSoftKeys.ResolutionBw]; ;

            return menuDef;
        }

        /// <summary>
        /// Independent Source Setup Submenu
        /// </summary>
        /// <param name="softkeys">Dictionary of UI bound softkeys</param>
        /// <returns>Soft Menu definition</returns>
        private SoftkeyMenuDefinition IndepSourceSetup_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Five setting keys fill slots 0 to 4, and the shared back key fills slot 5.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition(); ;
            SoftkeyDefinition keyDef;

            // Row 1
            keyDef = new BoolKeyDefinition(
                "Source Enable",
                BoolKeyDefinition.BoolVals.TrueFalse,
                Support.SetGroup.SourceControl.IndepSourceEnable,
                theGuiSessionId,
                Support.IndepSourceModeChangeOp,
                null);
            softkeys.Add(GpsaSoftKeys.IndepSourceEnable, keyDef);
            menuDef.SetKeyDefinition(0, keyDef);

            // Row 2
            keyDef = new EnumKeyDefinition(
                "Source Mode",
                 Support.SetGroup.SourceControl.IndepSourceMode,
                theGuiSessionId,
                Support.IndepSourceModeChangeOp,
                null);
            softkeys.Add(GpsaSoftKeys.IndepSourceMode, keyDef);
            menuDef.SetKeyDefinition(1, keyDef);

            // Row 3
            keyDef = new BoolKeyDefinition(
                "Normalize",
                BoolKeyDefinition.BoolVals.TrueFalse,
                Support.SetGroup.SourceControl.IndepSourceNormalizeOn,
                theGuiSessionId,
                Support.IndepSourceNormalizeChangeOp,
                null);
            softkeys.Add(GpsaSoftKeys.IndepSourceNormalize, keyDef);
            // The dictionary holds this same object, so the disabled state is also seen through
            // softkeys[IndepSourceNormalize].
            keyDef.ButtonEnabled = false;
            menuDef.SetKeyDefinition(2, keyDef);

            // Row 4
            if (Support.IsLicensed4GHZ())
            {
                // The two branches differ only in the first numeric argument: 0 when
                // IsLicensed4GHZ() is true and -2 otherwise. The second argument is 10 in both.
                keyDef = new DoubleValKeyDefinition(
                "Source Atten",
                Support.SetGroup.SourceControl.IndepSourceAttenuation,
                0, 10,
                theGuiSessionId,
                Support.DummyActionOp,
                null);
            }
            else
            {
                keyDef = new DoubleValKeyDefinition(
                "Source Atten",
                Support.SetGroup.SourceControl.IndepSourceAttenuation,
                -2, 10,
                theGuiSessionId,
                Support.DummyActionOp,
                null);
            }
            ((DoubleValKeyDefinition)keyDef).UnitEnumElement = new EnumDataElement(DbmUnit.dBm);
            ((DoubleValKeyDefinition)keyDef).IntegerStyleFormatting = true;
            ((DoubleValKeyDefinition)keyDef).ShowValueOnKey = true; // Display value with no activation
            // The dBm unit, integer-style formatting and value display are set before
            // registration, and both cases get them.
            softkeys.Add(GpsaSoftKeys.IndepSourceAtten, keyDef);
            menuDef.SetKeyDefinition(3, keyDef);

            // Row 5
            keyDef = new DoubleValKeyDefinition(
                "Source CW Freq",
                Support.SetGroup.SourceControl.IndepSourceCwFrequency,
                theGuiSessionId,
                Support.DummyActionOp,
                null);

            ((DoubleValKeyDefinition)keyDef).ShowValueOnKey = true; // Display value with no activation
            ((CDFActiveEntryKeyDefinition)keyDef).StepDelegate = SaFreqStep;
            ((CDFActiveEntryKeyDefinition)keyDef).RPGAccelerator = ModSaFreqRpgAccel;
            ((CDFActiveEntryKeyDefinition)keyDef).RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            // The CW frequency key uses SaFreqStep for step keys and ModSaFreqRpgAccel for knob
            // acceleration. CFStepSizeGroup is passed as the accelerator's user value.
            softkeys.Add(GpsaSoftKeys.IndepSourceCwFreq, keyDef);
            menuDef.SetKeyDefinition(4, keyDef);
            // The back key is looked up in MyKeys at build time, so it has to be created before
            // this builder runs.
            menuDef.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);

            return menuDef;
        }
        /// <summary>
        /// The userObj it receives is ignored. Instead it picks the key in slot CFKeyIndex of the
        /// Freq menu, so MyMenus must already hold GpsaMenuDef.Freq when the menu activates.
        /// </summary>
        private void FreqSoftkeyMenuActivation(bool activate, SoftkeyMenuDefinition menu, bool userKeyPress, object userObj)
        {
            SoftkeyDefinition keyDef = MyMenus[GpsaMenuDef.Freq].KeyDefs[CFKeyIndex];
            VirtualKeyPressOnMenuActivation(activate, menu, userKeyPress, keyDef);
        }
        /// <summary>
        /// Menus route activation here with a SoftkeyDefinition as user object. Only a user-driven
        /// activation of an enabled key causes a press. Deactivation and programmatic activation do
        /// nothing.
        /// </summary>
        private void VirtualKeyPressOnMenuActivation(bool activate, SoftkeyMenuDefinition menu, bool userKeyPress, object userObj)
        {
            // A non-SoftkeyDefinition userObj throws InvalidCastException here. A null one passes
            // the cast but throws NullReferenceException at the ButtonEnabled check.
            SoftkeyDefinition keyDef = (SoftkeyDefinition)userObj;
            if (activate)
            {
                if (userKeyPress)
                {
                    // A disabled key, such as one turned off through ButtonEnabled, is not pressed
                    // even when its menu opens.
                    if (keyDef.ButtonEnabled)
                    {
                        // The key is located by scanning the six slots. If it is not in the menu,
                        // keyIdx stays 0 and the press reports slot 0. Example: Res BW in the
                        // bandwidth menu matches at i = 0 and is pressed as slot 0.
                        int keyIdx = 0;
                        for (int i = 0; i < 6; i++)
                        {
                            // Casting both sides to object forces a reference comparison, so only
                            // the same instance matches, whatever == the key types define.
                            if ((object)keyDef == (object)menu.KeyDefs[i])
                            {
                                keyIdx = i;
                                break;
                            }
                        }
                        // The slot index is passed so the key knows which position it was pressed
                        // from.
                        keyDef.KeyPress(keyIdx);
                    }
                }
            }
        }

        /// <summary>
        /// ACP limit sub menu def
        /// </summary>
        /// <param name="softkeys">Softkey dictionary</param>
        /// <returns>menu def</returns>

        private SoftkeyMenuDefinition AcpLimit_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Slots 0 to 2 hold the three limit submenus and slot 4 holds the limit test toggle.
            // Slots 3 and 5 stay empty.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition keyDef;

            // Row 1, 2, 3
            keyDef = new SubMenuKeyDefinition("Set Limits 1", MoreACPLimit_SubMenuDef(softkeys, 1));
            // The three Set Limits submenu keys are placed only in the menu and never stored in
            // softkeys. Each nested menu is built with its set number, 1 to 3, and the same
            // softkeys dictionary.
            menuDef.SetKeyDefinition(0, keyDef);

            keyDef = new SubMenuKeyDefinition("Set Limits 2", MoreACPLimit_SubMenuDef(softkeys, 2));
            menuDef.SetKeyDefinition(1, keyDef);

            keyDef = new SubMenuKeyDefinition("Set Limits 3", MoreACPLimit_SubMenuDef(softkeys, 3));
            menuDef.SetKeyDefinition(2, keyDef);

            // Row 5
            keyDef = new BoolKeyDefinition("Limit Test",
                BoolKeyDefinition.BoolVals.TrueFalse,
                Support.SetGroup.AcpControl.EnabledOffsetLimitTest,
                theGuiSessionId,
                Support.DummyActionOp,
                null);
            // Only the limit test toggle is recorded in softkeys from this menu itself.
            softkeys.Add(GpsaSoftKeys.LimitOffsetEnable, keyDef);
            menuDef.SetKeyDefinition(4, keyDef);
            return menuDef;
        }

        /// <summary>
        /// measure submenu
        /// </summary>
        /// <param name="softkeys">Dictionary of UI bound softkeys</param>
        /// <returns>Soft Menu definition</returns>
        private SoftkeyMenuDefinition Measure_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Slots are filled out of order: 1, 3 (optional), 2, 4, 5 and finally 0.
            SoftkeyMenuDefinition menuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition keyDef;

            // Row 2..4 are submenus (ValMgr driven)

            keyDef = new EnumSubMenuKeyDefinition("ChannelMeasurements_2lineTitle",
                Support.SetGroup.ChannelMeasSelect,
                theGuiSessionId,
                Support.ChannelMeasSelectChangeOp,
                null);
            ((EnumSubMenuKeyDefinition)keyDef).ShowValueOnKey = false;
            // ShowValueOnKey is false, so the key shows only its title and not the selected
            // measurement.
            softkeys.Add(GpsaSoftKeys.ChannelMeasSelect, keyDef);
            menuDef.SetKeyDefinition(1, keyDef);

            keyDef = new EnumSubMenuKeyDefinition("InterferenceAnalysis_2lineTitle",
                    Support.SetGroup.InterferenceMeasSelect,
                    theGuiSessionId,
                    Support.InterferenceMeasSelectChangeOp,
                    null);
            ((EnumSubMenuKeyDefinition)keyDef).ShowValueOnKey = false;
            // The interference key is always registered in softkeys. It appears in slot 3 only
            // when Constants.OptionInterferenceAnalyzer is true, so without that option slot 3 is
            // empty, but the key can still be reached through the dictionary.
            softkeys.Add(GpsaSoftKeys.InterferenceMeasSelect, keyDef);
            if (Constants.OptionInterferenceAnalyzer)
            {
                menuDef.SetKeyDefinition(3, keyDef);
            }

            keyDef = new EnumSubMenuKeyDefinition("Tune & Listen",
                    Support.SetGroup.TuneAndListenMeasSelect,
                    theGuiSessionId,
                    Support.TuneAndListenMeasSelectChangeOp,
                    null);
            ((EnumSubMenuKeyDefinition)keyDef).ShowValueOnKey = false;
            softkeys.Add(GpsaSoftKeys.TuneAndListenMeasSelect, keyDef);
            menuDef.SetKeyDefinition(2, keyDef);


            // Building the independent source menu here adds its keys to softkeys and registers
            // the menu under IndepSourceSetup. So this builder also fails if either is already
            // present.
            SoftkeyMenuDefinition indepSourceMenu = IndepSourceSetup_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenuDef.IndepSourceSetup, indepSourceMenu);
            keyDef = new SubMenuKeyDefinition("Independent Source", indepSourceMenu);

            softkeys.Add(GpsaSoftKeys.IndepSourceSetupSubMenu, keyDef);
            menuDef.SetKeyDefinition(4, keyDef);


            keyDef = new ActionKeyDefinition("All Meas Off",
                theGuiSessionId,
                    Support.AllMeasOffCouplingOp);
            // All Meas Off is recorded and then turned off through SaKeyEnableA, so it starts
            // disabled in slot 5.
            softkeys.Add(GpsaSoftKeys.AllMeasOff, keyDef);
            SaKeyEnableA(GpsaSoftKeys.AllMeasOff, false);
            menuDef.SetKeyDefinition(5, keyDef);

            // The pick list also receives m_ParentControl.
            keyDef = new PickListKeyDefinition(
                "Radio Standard",
                Support.SetGroup.RadioChannelStandard,
                theGuiSessionId,
                m_ParentControl,
                Support.RadioChannelStandardChangeOp,
                null);
            ((PickListKeyDefinition)keyDef).ShowValueOnKey = false;
            softkeys.Add(GpsaSoftKeys.RadioChannelStandard, keyDef);
            // Radio Standard fills slot 0 last. The slot number, not the order of calls, decides
            // position.
            menuDef.SetKeyDefinition(0, keyDef);
            return menuDef;
        }

        /// <summary>
        /// AdvancedMeasAndBw sub menu
        /// </summary>
        /// <param name="softkeys">Dictionary of UI bound softkeys</param>
        /// <returns>Soft Menu definition</returns>
        private SoftkeyMenuDefinition AdvancedMeasAndBw_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            // Sweep Type goes in slot 0 and back goes in slot 5. Slots 1 and 2 are filled only on
            // the two-box model, and slots 3 and 4 stay empty.
            SoftkeyMenuDefinition menuDef = null;
            menuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition keyDef;
            keyDef = new EnumKeyDefinition(
                "Sweep Type",
                Support.SetGroup.SaSweepType,
                theGuiSessionId,
                Support.SaSwpModeChangeOp,
                null);
            softkeys.Add(GpsaSoftKeys.DiagSaSweepType, keyDef);
            menuDef.SetKeyDefinition(0, keyDef);


            // 2nd IF Width and Atten Band Drive exist only when m_hwModel is N9030A_TwoBox. On
            // other models these keys are never added to softkeys, so lookups by those identifiers
            // find nothing.
            if (FoxHwPlatform.N9030A_TwoBox == m_hwModel)
            {
                keyDef = new EnumKeyDefinition(
                    "2nd IF Width",
                    Support.SetGroup.DiagControl.SecondIfWidth,
                    theGuiSessionId,
                    Support.AbortActionOp,
                    null);
                softkeys.Add(GpsaSoftKeys.SecondIfWidth, keyDef);
                menuDef.SetKeyDefinition(1, keyDef);

                keyDef = new EnumSubMenuKeyDefinition(
                    "Atten Band Drive",
                    Support.SetGroup.RfAttenDriveBand,
                    theGuiSessionId,
                    Support.DriveAttenBandUsageChangeOp,
                    null);
                softkeys.Add(GpsaSoftKeys.DriveAttenBandUsage, keyDef);
                menuDef.SetKeyDefinition(2, keyDef);
            }
            keyDef = new EnumKeyDefinition(
                    "IFBW mode",
                    Support.SetGroup.DiagControl.IFBWSelection,
                    theGuiSessionId,
                    Support.IfBwChangeOp,
                    null);
            // IFBW mode, and Diag/Simulate after it, are recorded in softkeys but never placed in
            // a slot of this menu, so they are reachable only through the dictionary.
            softkeys.Add(GpsaSoftKeys.DiagIfBwMode, keyDef);
            keyDef = new EnumKeyDefinition(
                 "Diag/Simulate",
                Support.SetGroup.DiagControl.SimulationMode,
                theGuiSessionId,
                Support.AbortActionOp,
                null);
            softkeys.Add(GpsaSoftKeys.DiagSimulationMode, keyDef);
            // The back key is looked up in MyKeys when the menu is built, so it has to be created
            // before this builder runs.
            menuDef.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
            return menuDef;
        }

        /// <summary>
        /// Spectrogram settings sub menu def
        /// </summary>
        /// <returns>menu def</returns>
        private SoftkeyMenuDefinition SpectrogramSettings_SubMenuDef()
        {
            SoftkeyMenuDefinition menuDef = null;
            List<CdfListElementGroup> spectrogramDataElements = null;
            // One element list is built and shared by both color limit keys.
            spectrogramDataElements = CreateSpectrogramDataElementsList();
            menuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition softkeyDefinition;
            softkeyDefinition = new DoubleValKeyDefinition(
                "Red Limit",
                Support.SetGroup.SpectrogramControl.RedPowerLevel,
                spectrogramDataElements,
                theGuiSessionId,
                Support.SpectrogramColorLimitsChangeOp,
                null, null);
            // KeyDefs[0] is the same object as softkeyDefinition, so the cast on the next line
            // changes this key. None of these keys are stored in softkeys, because this builder
            // has no dictionary parameter.
            menuDef.SetKeyDefinition(0, softkeyDefinition);
            ((DoubleValKeyDefinition)menuDef.KeyDefs[0]).ShowValueOnKey = true;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).StepDelegate = ColorLimitStep;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).RPGAccelerator = ColorRpgAccel;

            // The Blue Limit key mirrors Red Limit: same element list, change operation, step
            // delegate and knob accelerator.
            softkeyDefinition = new DoubleValKeyDefinition(
                "Blue Limit",
                Support.SetGroup.SpectrogramControl.BluePowerLevel,
                spectrogramDataElements,
                theGuiSessionId,
                Support.SpectrogramColorLimitsChangeOp,
                null, null);
            menuDef.SetKeyDefinition(1, softkeyDefinition);
            ((DoubleValKeyDefinition)menuDef.KeyDefs[1]).ShowValueOnKey = true;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).StepDelegate = ColorLimitStep;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).RPGAccelerator = ColorRpgAccel;
            // Spectrogram View goes in slot 3, leaving slots 2 and 4 empty.
            menuDef.SetKeyDefinition(3, new EnumSubMenuKeyDefinition(
                "Spectrogram View",
                Support.SetGroup.SpectrogramControl.SpectrogramView,
                theGuiSessionId,
                Support.SpectrogramViewChangeOp,
                null));
            // The back key is looked up in MyKeys at build time, so it has to exist before this
            // builder runs.
            menuDef.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
            return menuDef;
        }

        /// <summary>
        /// Waterfall settings sub menu def
        /// </summary>
        /// <returns>menu def</returns>
        private SoftkeyMenuDefinition WaterfallSettings_SubMenuDef()
        {
            SoftkeyMenuDefinition menuDef = null;
            List<CdfListElementGroup> spectrogramDataElements = null;
            // This builds its own element list, separate from the spectrogram menu's list, but
            // with the same red and blue limit keys bound to the same setting groups.
            spectrogramDataElements = CreateSpectrogramDataElementsList();
            menuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition softkeyDefinition;
            softkeyDefinition = new DoubleValKeyDefinition(
                "Red Limit",
                Support.SetGroup.SpectrogramControl.RedPowerLevel,
                spectrogramDataElements,
                theGuiSessionId,
                Support.SpectrogramColorLimitsChangeOp,
                null, null);
            menuDef.SetKeyDefinition(0, softkeyDefinition);
            ((DoubleValKeyDefinition)menuDef.KeyDefs[0]).ShowValueOnKey = true;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).StepDelegate = ColorLimitStep;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).RPGAccelerator = ColorRpgAccel;

            softkeyDefinition = new DoubleValKeyDefinition(
                "Blue Limit",
                Support.SetGroup.SpectrogramControl.BluePowerLevel,
                spectrogramDataElements,
                theGuiSessionId,
                Support.SpectrogramColorLimitsChangeOp,
                null, null);
            menuDef.SetKeyDefinition(1, softkeyDefinition);
            ((DoubleValKeyDefinition)menuDef.KeyDefs[1]).ShowValueOnKey = true;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).StepDelegate = ColorLimitStep;
            ((CDFActiveEntryKeyDefinition)softkeyDefinition).RPGAccelerator = ColorRpgAccel;
            // This is the only slot that differs from the spectrogram menu: Waterfall Angle in
            // slot 2 instead of Spectrogram View in slot 3.
            menuDef.SetKeyDefinition(2, new EnumSubMenuKeyDefinition(
                "Waterfall Angle",
                Support.SetGroup.SpectrogramControl.WaterfallAngle,
                theGuiSessionId,
                Support.SpectrogramWaterfallAngleChangeOp,
                null));
            // Slots 3 and 4 stay empty. The back key fills slot 5 and is looked up in MyKeys when
            // this runs.
            menuDef.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
            return menuDef;
        }
        #endregion
    }
}
