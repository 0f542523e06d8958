/*
 * Builds the softkey menus for trigger settings, spectrogram time markers and amplitude, and
 * supplies the press-step and knob (RPG) callbacks those keys use to move values. Each menu
 * builder creates a SoftkeyMenuDefinition and fills numbered key slots. The trigger and amplitude
 * builders also add their keys to a caller-supplied dictionary keyed by GpsaSoftKeys; the
 * time-marker builder does not. Keys are bound to elements of Support.SetGroup, to change
 * operations on Support, and to theGuiSessionId. Reference and trigger level callbacks share
 * CommonAbsAmpParmStepDelta, which sizes a step from the current scale and reference settings;
 * color, volume and time-marker callbacks work on rounded integers, either snapping to multiples
 * of 5 or adding the raw tick count.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.GUI.ActiveEntry;
using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.Utility;
using System.Drawing.Drawing2D;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GpsaMenus : System.IDisposable
    {
        #region MenuDefinitions
        /// <summary>
        /// Builds the trigger menu with type, slope, delay, level and auto trigger in slots 0 to 4
        /// and the shared Back key in slot 5. Each new key goes into softkeys through
        /// Dictionary.Add, so a second call with the same dictionary throws ArgumentException at
        /// the first duplicate key.
        /// </summary>
        private Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition TriggerSettings_SubMenuDef(Dictionary<GpsaSoftKeys, Agilent.CYVOTOR.Explorer.Softkey.SoftkeyDefinition> softkeys)
        {
            Agilent.CYVOTOR.Explorer.Softkey.SoftkeyDefinition key;
            Agilent.CYVOTOR.Explorer.Softkey.DoubleValKeyDefinition dkey;
            Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition menu = null;

            menu = new Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition();

            //
            // Trig Type
            //
            key = new EnumSubMenuKeyDefinition("Trig Type",
                                   Support.SetGroup.TriggerControl.TriggerType,
                    theGuiSessionId,
                                   Support.TrigTypeChangeOp,
                                   null);
            // Stores the per-value key definitions of the trigger type submenu in a field, so they
            // outlive this call.
            m_TrigEnumKeyDefs = ((EnumSubMenuKeyDefinition)(key)).GetEnumKeyDefs();
            softkeys.Add(GpsaSoftKeys.TriggerType, key);
            menu.SetKeyDefinition(0, key);


            //
            // Trig Slope
            //

            key = new EnumKeyDefinition("Trig Slope",
                                   Support.SetGroup.TriggerControl.TriggerSlope,
                  theGuiSessionId,
                                   Support.TrigSlopeChangeOp,
                                   null);
            softkeys.Add(GpsaSoftKeys.TriggerPolarity, key);
            menu.SetKeyDefinition(1, key);
            
            //
            // Trigger delay
            //
            key = new Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition(
                "Trig Delay",
                Support.SetGroup.TriggerControl.TriggerDelay,
                theGuiSessionId,
                Support.TriggerDelayValueChangeOp,
                null,
                Support.SetGroup.TriggerControl.TriggerDelayOn,
                Support.TrigDelayStateChangeOp,
                null,
                null);

            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).AnnotAutoString = "Off";
            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).AnnotManualString = "On";
            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).InvertedAutoControl = true;
            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).ShowValueOnKey = true;
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).RPGAccelerator = STimeOrDelayAccel;
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).RPGAcceleratorUserVal = Support.SetGroup;
            // The delay key pairs the delay value with its on/off element. With
            // InvertedAutoControl set, the key's auto state is annotated Off and its manual state
            // On. The knob uses STimeOrDelayAccel, with the settings group as its user value.
            softkeys.Add(GpsaSoftKeys.TriggerDelay, key);
            menu.SetKeyDefinition(2, key);
            
            //
            // Trigger Level
            //
            dkey = new Agilent.CYVOTOR.Explorer.Softkey.DoubleValKeyDefinition("Trig Level",
                                           Support.FlexiTriggerLevelIO,
                    theGuiSessionId,
                                           Support.TrigLevelChangeOp,
                                           Support.TrigLevelQueryOp,
                                           null);
            // The level is read and written through FlexiTriggerLevelIO and its query op, and its
            // unit follows FlexiAmplitudeUnit. A press moves the level one display division
            // through TrigLevStep, and each knob tick moves it a tenth of a division through
            // TrigLevRpgAccel.
            dkey.UnitEnumElement = Support.SetGroup.TraceControl.FlexiAmplitudeUnit;
            dkey.StepDelegate = new Agilent.CYVOTOR.Explorer.GUI.ActiveEntry.StepKeyDelegate(TrigLevStep);
            dkey.RPGAccelerator = TrigLevRpgAccel;
            dkey.RPGAcceleratorUserVal = Support.SetGroup;
            softkeys.Add(GpsaSoftKeys.TriggerLevel, dkey);
            menu.SetKeyDefinition(3, dkey);

            //
            // Auto Trigger
            //
            key = new Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition("Auto Trigger",
                                           Support.SetGroup.TriggerControl.AutoTriggerTime,
                  theGuiSessionId,
                                           Support.AutoTrigTimeValueChangeOp,
                                           null,
                                           Support.SetGroup.TriggerControl.AutoTriggerOn,
                                           Support.AutoTrigStateChangeOp,
                                           null,
                                           null);

            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).AnnotAutoString = "Off";
            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).AnnotManualString = "On";
            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).InvertedAutoControl = true;
            ((Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition)(key)).ShowValueOnKey = true;
            // Unlike the delay key, this key gets a list of time unit names as its RPG user value
            // instead of the settings group, and no RPG accelerator is assigned here.
            string[] timeunits = new string[] { "s", "ms" };
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).RPGAcceleratorUserVal = timeunits;
            softkeys.Add(GpsaSoftKeys.AutoTriggerTime, key);
            menu.SetKeyDefinition(4, key);

            //
            // Back
            //
            menu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);

            return menu;
        }
       


        /// <summary>
        /// Builds the spectrogram time-marker menu: an Off choice in slot 0, and two value keys in
        /// slots 1 and 2 that also select the Time or Delta TimeMarkerState. Back goes in slot 5,
        /// and slots 3 and 4 are left unset. No dictionary is passed in, so none of these keys can
        /// be looked up by GpsaSoftKeys.
        /// </summary>
        private Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition SpectrogramTimeMarkers_SubMenuDef()
        {
            Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition menu = null;

            menu = new Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition();

            //
            // Off
            //
            menu.SetKeyDefinition(0, new OneOfNKeyDefinition(
                                           SaTimeMarkerState.Off,
                                           Support.SetGroup.SpectrogramControl.TimeMarkerState,
                                           theGuiSessionId,
                                           Support.SpectrogramTimeMarkerStateChangeOp,
                                           null));

            //
            // Time Marker
            //
            DoubleDataElement[] array = new DoubleDataElement[]{Support.SetGroup.SpectrogramControl.TimeMkrValue,
                                                  Support.SetGroup.SpectrogramControl.DeltaTimeMkrValue};
            
            // Each user value pairs Support with an index, 0 or 1, matching the two positions of
            // the element array; both marker keys are given this same array.
            object[] tmUserVals = new object[]{ new object[]{Support, 0},
                                                new object[]{Support, 1} };
            
            DoubleWithEnumOnArrayValKeyDefinition dwekd = new DoubleWithEnumOnArrayValKeyDefinition(
                                           SaTimeMarkerState.Time,
                                           Support.SetGroup.SpectrogramControl.TimeMarkerState,
                                           Support.SpectrogramTimeMarkerStateChangeOp,
                                           new IntDataElement(1),
                                           "Time Marker",
                                           array,
                    theGuiSessionId,
                                           Support.SpectrogramTimeMarkerChangeOp,
                                           null,
                                           null,
                                           "Unit");
            // Presses snap the marker through TimeMarkerStep. TimeMarkerAccel applies knob changes
            // itself, through the change op of whichever marker state is active.
            dwekd.RPGAcceleratorUserVals = tmUserVals;
            dwekd.RPGAcceleratorUserVal = Support.SetGroup;
            dwekd.StepDelegate = TimeMarkerStep;
            dwekd.RPGAccelerator = TimeMarkerAccel;
            menu.SetKeyDefinition(1, dwekd);

            //
            // Delta Marker (optional)
            //
            array[0] = Support.SetGroup.SpectrogramControl.DeltaTimeMkrValue;
            // The first array entry was overwritten just before this key is built, so this key
            // receives DeltaTimeMkrValue in both positions. It selects state Delta and applies
            // values through the delta-marker change op.
            dwekd = new DoubleWithEnumOnArrayValKeyDefinition(
                                           SaTimeMarkerState.Delta,
                                           Support.SetGroup.SpectrogramControl.TimeMarkerState,
                                           Support.SpectrogramTimeMarkerStateChangeOp,
                                           new IntDataElement(2),
                                           "Marker Delta",
                                           array,
                    theGuiSessionId,
                                           Support.SpectrogramDeltaTimeMarkerChangeOp,
                                           null,
                                           null,
                                           "Unit");
            dwekd.RPGAcceleratorUserVals = tmUserVals;
            dwekd.RPGAcceleratorUserVal = Support.SetGroup;
            dwekd.StepDelegate = TimeMarkerStep;
            dwekd.RPGAccelerator = TimeMarkerAccel;
            menu.SetKeyDefinition(2, dwekd);

            menu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);

            return menu;
        }


        /// <summary>
        /// Knob handler for the marker keys. It ignores currValue, TicksPerSec and userObj, and
        /// reads the current settings snapshot instead. It adds the signed tick count, one unit per
        /// tick, to the marker chosen by TimeMarkerState, executes that marker's change op on the
        /// given session and returns the new value. Example: in Time state with TimeMkrValue 40, 3
        /// ticks give 43. For Off or any other state, nothing is executed and 0 is returned.
        /// </summary>
        double TimeMarkerAccel(int RPGticks, double currValue, double TicksPerSec, object userObj, SessionId session)
        {
            GPSA_Settings ss = Support.CurrentSpec.Snapshot;
            double newValue;


            switch (ss.SpectrogramControl.TimeMarkerState)
            {
                case SaTimeMarkerState.Delta:
                    newValue = ss.SpectrogramControl.DeltaTimeMkrValue + RPGticks;
                    Support.SpectrogramDeltaTimeMarkerChangeOp.Execute(session, new DataElement[]{Support.SetGroup.SpectrogramControl.DeltaTimeMkrValue},  newValue);
                    break;
                case SaTimeMarkerState.Time:
                    newValue = ss.SpectrogramControl.TimeMkrValue + RPGticks;
                    Support.SpectrogramTimeMarkerChangeOp.Execute(session, new DataElement[]{Support.SetGroup.SpectrogramControl.TimeMkrValue},  newValue);
                    break;
                case SaTimeMarkerState.Off:
                default:
                    // Should not happen, since the menu is disabled when markers are off.
                    newValue = 0;
                    break;
            }

            return newValue;
        }


        /// <summary>
        /// Step handler that snaps to multiples of 5. It rounds currValue, finds near5 and then
        /// moves down to the previous multiple or up to the next one. Example: 12.4 rounds to 12
        /// and near5 is 10, so a down step gives 10 and an up step gives 15; from exactly 10, a
        /// down step gives 5. No range limit is applied.
        /// </summary>
        double TimeMarkerStep(double currValue, int step, object userObj)
        {
            int newval;
            int val = (int)Math.Round(currValue);

            // Integer division truncates toward zero, so for negative values near5 is the multiple
            // of 5 nearer zero. For -7, near5 is -5: a down step returns -5 and an up step returns
            // 0.
            int near5 = 5 * (val / 5);

            if (step < 0)
            {
                if (val == near5)
                {
                    newval = near5 - 5;
                }
                else
                {
                    newval = near5;
                }
            }
            else
            {
                newval = near5 + 5;
            }

            return newval;
        }



        /// <summary>
        /// Returns the two color-limit entries, Red Limit first and Blue Limit second. Each is
        /// bound to its power-level element, the shared color-limits change op, and a
        /// NumericParameter for that element on theGuiSessionId.
        /// </summary>
        List<CdfListElementGroup> CreateSpectrogramDataElementsList()
        {

            List<CdfListElementGroup> elementList = new List<CdfListElementGroup>();

            CdfListElementGroup egroup = new CdfListElementGroup();
            egroup.label = "Red Limit";
            egroup.doubleDataElement = Support.SetGroup.SpectrogramControl.RedPowerLevel;
            egroup.commandUIAction = Support.SpectrogramColorLimitsChangeOp;
            egroup.numericParameter = new NumericParameter(egroup.doubleDataElement, theGuiSessionId);
            elementList.Add(egroup);

            egroup = new CdfListElementGroup();
            egroup.label = "Blue Limit";
            egroup.doubleDataElement = Support.SetGroup.SpectrogramControl.BluePowerLevel;
            egroup.commandUIAction = Support.SpectrogramColorLimitsChangeOp;
            egroup.numericParameter = new NumericParameter(egroup.doubleDataElement, theGuiSessionId);
            elementList.Add(egroup);

            return elementList;
        }


        /// <summary>
        /// Returns the audio entries: a numeric Volume entry and an enum VolumeState entry, both
        /// with a null command action. The second entry fills enumDataElement and enumParameter
        /// instead of the double fields.
        /// </summary>
        List<CdfListElementGroup> CreateVolumeControlDataElmentsList()
        {

            List<CdfListElementGroup> elementList = new List<CdfListElementGroup>();

            CdfListElementGroup egroup = new CdfListElementGroup();
            egroup.label = "Volume";
            egroup.doubleDataElement = Support.SetGroup.TnLControl.AudioVolume;
            egroup.commandUIAction = null;
            egroup.numericParameter = new NumericParameter(egroup.doubleDataElement, theGuiSessionId);
            elementList.Add(egroup);

            egroup = new CdfListElementGroup();
            egroup.label = "VolumeState";
            egroup.enumDataElement = Support.SetGroup.TnLControl.VolumeControlState;
            egroup.commandUIAction = null;
            egroup.enumParameter = new EnumParameter(egroup.enumDataElement, theGuiSessionId);
            elementList.Add(egroup);

            return elementList;
        }

        /// <summary>
        /// Same 5-grid stepping as TimeMarkerStep, but it floors the division so negatives snap
        /// downward, and it clamps the result to colorLimitBottom..colorLimitTop. Example: -37
        /// floors -7.4 to -8, so near5 is -40; a down step gives -40 and an up step -35. From
        /// exactly -40, a down step gives -45 unless the bottom limit is higher.
        /// </summary>
        double ColorLimitStep(double currValue, int step, object userObj)
        {
            int newval;
            int val = (int)Math.Round(currValue);

            int near5 = 5 * (int)Math.Floor(val / 5.0);

            if (step < 0)
            {
                if (val == near5)
                {
                    newval = near5 - 5;
                }
                else
                {
                    newval = near5;
                }
            }
            else
            {
                newval = near5 + 5;
            }

            // Clamping comes after the step, so limits that are not multiples of 5 can leave the
            // result off the 5-grid at either end.
            if (newval < colorLimitBottom)
            {
                newval = colorLimitBottom;
            }

            if (newval > colorLimitTop)
            {
                newval = colorLimitTop;
            }

            return newval;

        }


        /// <summary>
        /// Knob handler for color limits. It rounds the current value, adds one per tick and clamps
        /// to the same limits as ColorLimitStep; TicksPerSecond, userObj and session are ignored.
        /// Example: -40.6 rounds to -41, and 3 ticks give -38.
        /// </summary>
        double ColorRpgAccel(int RPGTicks, double currValue, double TicksPerSecond, object userObj, SessionId session)
        {
            int currentVal = (int)Math.Round(currValue);
            int newval = currentVal + RPGTicks;

            if (newval < colorLimitBottom)
            {
                newval = colorLimitBottom;
            }

            if (newval > colorLimitTop)
            {
                newval = colorLimitTop;
            }

            return newval;

        }


        /// <summary>
        /// Same 5-grid stepping as TimeMarkerStep, then clamped to 0..100. Examples: 47 up gives
        /// 50, and 50 down gives 45. 3 down gives -5, clamped to 0, and 100 up gives 105, clamped
        /// to 100.
        /// </summary>
        double VolumeStep(double currValue, int step, object userObj)
        {
            int newval;
            int val = (int)Math.Round(currValue);

            int near5 = 5 * (val / 5);

            if (step < 0)
            {
                if (val == near5)
                {
                    newval = near5 - 5;
                }
                else
                {
                    newval = near5;
                }
            }
            else
            {
                newval = near5 + 5;
            }

            if (newval < 0)
            {
                newval = 0;
            }

            if (newval > 100)
            {
                newval = 100;
            }

            return newval;
        }


        /// <summary>
        /// Knob handler for volume: the rounded value plus one per tick, clamped to 0..100, so 98
        /// with 5 ticks gives 100.
        /// </summary>
        double VolumeRpgAccel(int RPGTicks, double currValue, double TicksPerSecond, object userObj, SessionId session)
        {
            int currentVal = (int)Math.Round(currValue);
            int newval = currentVal + RPGTicks;

            if (newval < 0)
            {
                newval = 0;
            }

            if (newval > 100)
            {
                newval = 100;
            }

            return newval;
        }


        /// <summary>
        /// Builds the amplitude menu, filling slots out of creation order: Scale Type 0, Scale 1,
        /// Ref Level 2, Ref Pos 3, RF Atten 4 and More 5. Every key made here, including the More
        /// key, is added to softkeys.
        /// </summary>
        private Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition Amp_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, Agilent.CYVOTOR.Explorer.Softkey.SoftkeyDefinition> softkeys)
        {
            Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition menu = null;

            menu = new Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition();

            //
            // Scale per Div
            //
            Agilent.CYVOTOR.Explorer.Softkey.SoftkeyDefinition key;
            key = new Agilent.CYVOTOR.Explorer.Softkey.DoubleValKeyDefinition("Scale",
                                           Support.SetGroup.TraceControl.ScalePerDivision_dB,
                    theGuiSessionId,
                                           Support.LogScalePerDivChangeOp,
                                           null,
                                           null);

            softkeys.Add(GpsaSoftKeys.ScalePerDiv, key);

            menu.SetKeyDefinition(1, key);

            //
            // Ref Level
            //
            Agilent.CYVOTOR.Explorer.Softkey.DoubleValKeyDefinition dkey;
            // Ref Level goes through GuiFlexiAmplLevelIO and its query op. A press moves it one
            // division through RefLevStep, and each knob tick moves it a tenth of a division
            // through RefLevRpgAccel; both cast their userObj to the settings group.
            dkey = new Agilent.CYVOTOR.Explorer.Softkey.DoubleValKeyDefinition("Ref Level",
                                                                           Support.GuiFlexiAmplLevelIO,
                    theGuiSessionId,
                                                                           Support.GuiRefLevelChangeOp,
                                                                           Support.GuiRefLevelQueryOp,
                                                                           null);
            dkey.StepDelegate = RefLevStep;
            dkey.RPGAcceleratorUserVal = Support.SetGroup;
            dkey.RPGAccelerator = RefLevRpgAccel;
            dkey.UnitEnumElement = Support.SetGroup.TraceControl.FlexiAmplitudeUnit;

            softkeys.Add(GpsaSoftKeys.RefLevel, dkey);
            menu.SetKeyDefinition(2, dkey);

            //
            // Ref Pos
            //
            key = new Agilent.CYVOTOR.Explorer.Softkey.DoubleValKeyDefinition("Ref Pos",
                                           Support.SetGroup.TraceControl.ReferencePosition,
                    theGuiSessionId,
                                           Support.RefPositionChangeOp,
                                           null,
                                           null);

            softkeys.Add(GpsaSoftKeys.RefPosition, key);
            menu.SetKeyDefinition(3, key);

            // Hooks menu activation to VirtualKeyPressOnMenuActivation, with the Ref Level key as
            // its user object. This must stay after the Ref Level key is added, because the
            // dictionary indexer throws KeyNotFoundException for a missing key.
            menu.SoftkeyMenuActivation += VirtualKeyPressOnMenuActivation;
            menu.MenuActivationUserObject = softkeys[GpsaSoftKeys.RefLevel];

            //
            // Scale
            //
            key = new Agilent.CYVOTOR.Explorer.Softkey.EnumKeyDefinition("Scale Type",
                                   Support.SetGroup.TraceControl.OutputAmplitudeScale,
                  theGuiSessionId,
                  Support.AmplitudeScaleTypeChangeOp,
                  null);
            softkeys.Add(GpsaSoftKeys.AmplitudeScaleType, key);
            menu.SetKeyDefinition(0, key);

            //
            // RF Atten
            //
            key = new Agilent.CYVOTOR.Explorer.Softkey.AutoManualValueKeyDefinition(
                                "RF Atten",
                                Support.SetGroup.RfAttenuation,
                theGuiSessionId,
                                Support.RfAttenChangeOp,
                                null,
                                Support.SetGroup.RfAttenuationAuto,
                                Support.RfAttenAutoChangeOp,
                                null,
                                null);
            
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).StepDelegate = SaAttenStep;
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).RPGAccelerator = SaAttenRpgAccel;
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).UnitEnumElement = new EnumDataElement(Agilent.Cdf.Api.UI.DbmUnit.dB);
            ((Agilent.CYVOTOR.Explorer.Softkey.CDFActiveEntryKeyDefinition)(key)).IntegerStyleFormatting = true;
            // RF attenuation pairs the value with its auto flag and steps through SaAttenStep and
            // SaAttenRpgAccel. It shows a fixed dB unit and formats the value as an integer.
            softkeys.Add(GpsaSoftKeys.RfAtten, key);
            menu.SetKeyDefinition(4, key);

            //
            // Switch to amplitude/units setup (optional)
            //            
            Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition submenu = MoreAmplSetup_SubMenuDef(softkeys);
            
            // The More submenu is built first, from the same softkeys dictionary, and is
            // registered under GpsaMenuDef.MoreAmplitude before the key that opens it is created.
            MyMenus.Add(GpsaMenuDef.MoreAmplitude, submenu);
            key = new Agilent.CYVOTOR.Explorer.Softkey.SubMenuKeyDefinition("More", submenu);
            softkeys.Add(GpsaSoftKeys.MoreAmplSetupSubMenu, key);
            menu.SetKeyDefinition(5, key);

            return menu;
        }

        #endregion

        /// <summary>
        /// Press handler for Ref Level. It casts userObj to the settings group, so any other type
        /// throws InvalidCastException. It then takes the group's current data and moves the
        /// reference level one display division per step.
        /// </summary>
        private double RefLevStep(double currVal, int step, object userObj)
        {
            GPSA_SettingsDataElementGroup settings = (GPSA_SettingsDataElementGroup)(userObj);
            GPSA_Settings ss = (GPSA_Settings)(settings.GetData());
            return CommonAbsAmpParmStepDelta(currVal, ss.TraceControl.ReferenceLevel_dBm, step, 10, ss);
        }

        /// <summary>
        /// Knob version of RefLevStep: a tenth of a division per tick, with the same userObj
        /// requirement.
        /// </summary>
        private double RefLevRpgAccel(int RPGTicks, double currValue, double TicksPerSecond, object userObj, SessionId session)
        {
            GPSA_SettingsDataElementGroup settings = (GPSA_SettingsDataElementGroup)userObj;
            GPSA_Settings ss = (GPSA_Settings)(settings.GetData());
            return CommonAbsAmpParmStepDelta(currValue, ss.TraceControl.ReferenceLevel_dBm, RPGTicks, 1, ss);
        }

        /// <summary>
        /// The trigger-level handlers read Support.CurrentSpec.Snapshot instead of userObj and pass
        /// the trigger level in dBm as the parameter. A press moves one division and a knob tick
        /// moves a tenth of one.
        /// </summary>
        private double TrigLevStep(double currVal, int step, object userObj)
        {
            GPSA_Settings ss = Support.CurrentSpec.Snapshot;
            return CommonAbsAmpParmStepDelta(currVal, ss.TriggerControl.TriggerLevel_dBm, step, 10, ss);
        }
        private double TrigLevRpgAccel(int RPGTicks, double currVal, double TicksPerSecond, object userObj, SessionId session)
        {
            GPSA_Settings ss = Support.CurrentSpec.Snapshot;
            return CommonAbsAmpParmStepDelta(currVal, ss.TriggerControl.TriggerLevel_dBm, RPGTicks, 1, ss);
        }

        /// <summary>
        /// Returns a stepped value for an absolute amplitude parameter, in the presentation
        /// amplitude unit. Each step is percentPerStep percent of the ten-division display, so 10
        /// equals one division. currVal is used only on a log scale with a decibel unit; every
        /// other case steps from dBmCurrParmValue.
        /// </summary>
        private double CommonAbsAmpParmStepDelta(double currVal, double dBmCurrParmValue,
                                                 int steps, double percentPerStep, GPSA_Settings ss)
        {

            YAxisUnit units = ss.TraceControl.PresentationAmplitudeUnit;
            double newVal = 0;

            if (ss.TraceControl.OutputAmplitudeScale == AmplitudeScaleType.Log)
            {

                // Example: at 10 dB per division, percentPerStep 10 gives 0.1 × 100 = 10 dB per
                // step, and percentPerStep 1 gives 1 dB per tick. Two steps down at 10 percent
                // give -20 dB.
                double valDelta = (percentPerStep / 100) * (10 * ss.TraceControl.ScalePerDivision_dB);   // 10 Divs

                double delta = steps * valDelta;

                if (UnitsHelper.IsaDecibelUnit(units))
                {
                    // In any decibel unit the shown value moves directly by the dB delta, since a
                    // dB offset is the same in dBm or any other dB-based unit.
                    newVal = currVal + delta;
                }
                else
                {
                    // units of volts or watts ...
                    double dBmTemp = dBmCurrParmValue + delta;
                    // The parameter is stepped in dBm and held at -120 dBm or above before it is
                    // converted to volts or watts. Example: -115 dBm with a -10 dB step gives
                    // -125, which is held at -120.
                    if (dBmTemp < -120)
                    {
                        dBmTemp = -120;
                    }

                    newVal = UnitsHelper.CheckConvert(dBmTemp, YAxisUnit.dBm, units);
                }
            }
            else
            {

                // Linear scale: the reference level is converted to volts when volts are shown,
                // and to watts otherwise, then spread over 10 - refPosition divisions. Example: 30
                // dBm is 1 W, so refPosition 0 gives 0.1 W per division. percentPerStep 10 then
                // gives valuePer 0.1 W, and percentPerStep 1 gives 0.01 W.
                int refPosition = ss.TraceControl.ReferencePosition;
                double refLevel = ss.TraceControl.ReferenceLevel_dBm;
                YAxisUnit valunits = (units == YAxisUnit.Volt) ? YAxisUnit.Volt : YAxisUnit.Watt;
                double currValVU = UnitsHelper.CheckConvert(refLevel, YAxisUnit.dBm, valunits);

                // A refPosition of 10 makes this divisor zero, which with doubles yields infinity
                // or NaN rather than an exception.
                double valuePerDiv = currValVU / (10 - refPosition);
                double valuePer = valuePerDiv * (percentPerStep / 10);

                // convert parm to vunits and add increment, then convert back to dbm
                double parmVU = UnitsHelper.CheckConvert(dBmCurrParmValue, YAxisUnit.dBm, valunits);
                parmVU += (steps * valuePer);

                // The stepped value is held at no less than a tenth of one step, which keeps it
                // positive so converting back to a decibel unit stays defined. Example: 0.05 W
                // stepped down by 0.1 W gives -0.05 W, which is raised to 0.01 W.
                if (parmVU < (valuePer / 10))
                {
                    parmVU = valuePer / 10;
                }

                // Converts from the linear working unit straight into the presentation unit, which
                // may be a dB unit, volts or watts.
                newVal = UnitsHelper.CheckConvert(parmVU, valunits, units);
            }

            return newVal;
        }



    }
}
