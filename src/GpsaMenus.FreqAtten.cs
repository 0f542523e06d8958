/*
 * Builds the GPSA frequency softkey menu and its More and Advanced submenus, and supplies the step
 * and knob (RPG) delegates that those keys call to work out a new value. Freq_SoftkeyMenuDef
 * creates the keys, and each key is recorded in the shared softkeys dictionary under a
 * GpsaSoftKeys id. It then calls MoreFreq_SubMenuDef, which in turn calls
 * DiagAdvanced_FreqSubMenuDef. The submenus read softkeys[RadioChannelStandard] and
 * MyKeys[BackMenuKeyDef], so those entries must already exist. Dictionary.Add throws on a
 * duplicate id, so each builder can run only once against a given dictionary.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.GUI.ActiveEntry;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GpsaMenus : IDisposable
    {
        /// <summary>
        /// Returns the top frequency menu. Slots 0, 1, 2 and 4 hold the "fast" keys, which use the
        /// Gui*ChangeOp operations, and slots 3 and 5 hold Zero/Last Span and More. The plain
        /// Center, Start, Stop and Span keys, the channel keys, Channel Step, Chan Direction and
        /// Unit are created and registered in the dictionary but are not placed on this menu.
        /// </summary>
        private SoftkeyMenuDefinition
        Freq_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition Freq_SoftKeys = new SoftkeyMenuDefinition();

            // Each center, start and stop key pairs SaFreqStep for single steps with
            // SaFreqRpgAccel for knob turns, and closes active entry through
            // Support.ActiveEntryClose.
            DoubleValKeyDefinition fastCFFreqKey = new DoubleValKeyDefinition("Center Freq", Support.SetGroup.CenterFrequency,
                theGuiSessionId, Support.GuiCenterFreqChangeOp, null);
            fastCFFreqKey.StepDelegate = SaFreqStep;
            fastCFFreqKey.RPGAccelerator = SaFreqRpgAccel;
            // SaFreqStep and RadioChannelNumStep cast their userObj to a DataElementGroup holding
            // a GpsaCFStepSizeSnapshot. Support.CFStepSizeGroup is the group they expect to
            // receive.
            fastCFFreqKey.RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            fastCFFreqKey.ActiveEntryClose = () =>
            {
                Support.ActiveEntryClose();
            };

            softkeys.Add(GpsaSoftKeys.CenterFreq_Fast, fastCFFreqKey);

            Freq_SoftKeys.SetKeyDefinition(0, fastCFFreqKey);

            // Same setup as the fast center key, but it uses Support.CenterFreqChangeOp and only
            // gets a dictionary entry.
            DoubleValKeyDefinition centerFreqKey = new DoubleValKeyDefinition("Center Freq", Support.SetGroup.CenterFrequency,
                theGuiSessionId, Support.CenterFreqChangeOp, null);
            centerFreqKey.StepDelegate = SaFreqStep;
            centerFreqKey.RPGAccelerator = SaFreqRpgAccel;
            centerFreqKey.RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            centerFreqKey.ActiveEntryClose = () =>
                {
                    Support.ActiveEntryClose();
                };
            softkeys.Add(GpsaSoftKeys.CenterFreq, centerFreqKey);

            DoubleValKeyDefinition fastStartFreqKey = new DoubleValKeyDefinition("Start Freq", Support.SetGroup.StartFrequency,
                theGuiSessionId, Support.GuiStartFreqChangeOp, null);
            fastStartFreqKey.StepDelegate = SaFreqStep;
            fastStartFreqKey.RPGAccelerator = SaFreqRpgAccel;
            fastStartFreqKey.RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            fastStartFreqKey.ActiveEntryClose = () =>
            {
                Support.ActiveEntryClose();
            };
            softkeys.Add(GpsaSoftKeys.StartFreq_Fast, fastStartFreqKey);

            Freq_SoftKeys.SetKeyDefinition(1, fastStartFreqKey);

            DoubleValKeyDefinition startFreqKey = new DoubleValKeyDefinition("Start Freq",
                Support.SetGroup.StartFrequency, theGuiSessionId, Support.StartFreqChangeOp, null);
            startFreqKey.StepDelegate = SaFreqStep;
            startFreqKey.RPGAccelerator = SaFreqRpgAccel;
            startFreqKey.RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            startFreqKey.ActiveEntryClose = () =>
                {
                    Support.ActiveEntryClose();
                };
            softkeys.Add(GpsaSoftKeys.StartFreq, startFreqKey);

            DoubleValKeyDefinition fastStopFreqKey = new DoubleValKeyDefinition("Stop Freq", Support.SetGroup.StopFrequency,
                theGuiSessionId, Support.GuiStopFreqChangeOp, null);
            fastStopFreqKey.StepDelegate = SaFreqStep;
            fastStopFreqKey.RPGAccelerator = SaFreqRpgAccel;
            fastStopFreqKey.RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            fastStopFreqKey.ActiveEntryClose = () =>
            {
                Support.ActiveEntryClose();
            };
            softkeys.Add(GpsaSoftKeys.StopFreq_Fast, fastStopFreqKey);

            Freq_SoftKeys.SetKeyDefinition(2, fastStopFreqKey);

            DoubleValKeyDefinition stopFreqKey = new DoubleValKeyDefinition("Stop Freq", Support.SetGroup.StopFrequency,
                theGuiSessionId, Support.StopFreqChangeOp, null);
            stopFreqKey.StepDelegate = SaFreqStep;
            stopFreqKey.RPGAccelerator = SaFreqRpgAccel;
            stopFreqKey.RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            stopFreqKey.ActiveEntryClose = () =>
                {
                    Support.ActiveEntryClose();
                };
            softkeys.Add(GpsaSoftKeys.StopFreq, stopFreqKey);

            // A plain callback key: pressing it runs OnZeroLastSpanKeyPress directly, with no data
            // element or change operation behind it.
            SoftkeyDefinition zeroLastSpanKey = new CallbackKeyDefinition("Zero/Last Span", OnZeroLastSpanKeyPress);
            softkeys.Add(GpsaSoftKeys.ZeroSpan_LastSpan, zeroLastSpanKey);

            Freq_SoftKeys.SetKeyDefinition(3, zeroLastSpanKey);

            // The span keys set no StepDelegate; only knob turns have custom handling, and
            // SaSpanFreqRpgAccel scales them by the current span.
            DoubleValKeyDefinition fastSpanFreqKey = new DoubleValKeyDefinition("Freq Span", Support.SetGroup.SpanFrequency,
                theGuiSessionId, Support.GuiSpanFreqChangeOp, null);
            fastSpanFreqKey.RPGAccelerator = SaSpanFreqRpgAccel;
            fastSpanFreqKey.ActiveEntryClose = () =>
                {
                    Support.ActiveEntryClose();
                };
            softkeys.Add(GpsaSoftKeys.SpanFreq_Fast, fastSpanFreqKey);

            Freq_SoftKeys.SetKeyDefinition(4, fastSpanFreqKey);

            DoubleValKeyDefinition spanFreqKey = new DoubleValKeyDefinition("Freq Span", Support.SetGroup.SpanFrequency,
                theGuiSessionId, Support.SpanFreqChangeOp, null);
            spanFreqKey.RPGAccelerator = SaSpanFreqRpgAccel;
            spanFreqKey.ActiveEntryClose = () =>
                {
                    Support.ActiveEntryClose();
                };
            softkeys.Add(GpsaSoftKeys.SpanFreq, spanFreqKey);

            // The More submenu has to be built before the key that opens it is created. It is also
            // stored in MyMenus under GpsaMenuDef.MoreFreq so other code can find it.
            SoftkeyMenuDefinition moreFreqMenu = MoreFreq_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenuDef.MoreFreq, moreFreqMenu);

            SoftkeyDefinition k = new SubMenuKeyDefinition("More", moreFreqMenu);

            softkeys.Add(GpsaSoftKeys.MoreFreqSubMenu, k);

            Freq_SoftKeys.SetKeyDefinition(5, k);

            // The channel keys pass both a change op and a query op, and they bind to
            // Support.ChannelNumberIO rather than SetGroup. Stepping goes through
            // RadioChannelNumStep, which applies the radio standard's channel rules. Knob turns go
            // through RadioChannelNumRpg, which adds raw ticks.
            k = new DoubleValKeyDefinition("Center Channel", Support.ChannelNumberIO, theGuiSessionId,
                Support.CenterChannelChangeOp, Support.CenterChannelQueryOp);
            ((DoubleValKeyDefinition)k).StepDelegate = RadioChannelNumStep;
            ((DoubleValKeyDefinition)k).RPGAccelerator = RadioChannelNumRpg;
            ((DoubleValKeyDefinition)k).RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            softkeys.Add(GpsaSoftKeys.CenterChannelNumber, k);

            k = new DoubleValKeyDefinition("Start Channel", Support.ChannelNumberIO, theGuiSessionId,
                Support.StartChannelChangeOp, Support.StartChannelQueryOp);
            ((DoubleValKeyDefinition)k).StepDelegate = RadioChannelNumStep;
            ((DoubleValKeyDefinition)k).RPGAccelerator = RadioChannelNumRpg;
            ((DoubleValKeyDefinition)k).RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            softkeys.Add(GpsaSoftKeys.StartChannelNumber, k);

            k = new DoubleValKeyDefinition("Stop Channel", Support.ChannelNumberIO, theGuiSessionId,
                Support.StopChannelChangeOp, Support.StopChannelQueryOp);
            ((DoubleValKeyDefinition)k).StepDelegate = RadioChannelNumStep;
            ((DoubleValKeyDefinition)k).RPGAccelerator = RadioChannelNumRpg;
            ((DoubleValKeyDefinition)k).RPGAcceleratorUserVal = Support.CFStepSizeGroup;
            softkeys.Add(GpsaSoftKeys.StopChannelNumber, k);

            // This channel step size is the value RadioChannelNumStep reads as
            // RadioChannelStepSize. ShowValueOnKey displays it on the key label.
            k = new DoubleValKeyDefinition("Channel Step",
                Support.SetGroup.RadioChannelNumberStepSize, theGuiSessionId,
                Support.DummyActionOp);
            ((DoubleValKeyDefinition)k).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.RadioChannelNumberStepSize, k);

            k = new EnumKeyDefinition("Chan Direction", Support.SetGroup.RadioChannelDirection,
                theGuiSessionId,
                Support.RadioChannelDirectionChangeOp);
            softkeys.Add(GpsaSoftKeys.RadioChannelDirection, k);

            k = new EnumKeyDefinition("Unit", Support.SetGroup.RadioCenterTuneEntryUnit,
                theGuiSessionId,
                Support.RadioCenterTuneEntryUnitChangeOp);
            softkeys.Add(GpsaSoftKeys.RadioCenterTuneEntryUnit, k);

            // FreqSoftkeyMenuActivation runs whenever this menu fires its activation event.
            Freq_SoftKeys.SoftkeyMenuActivation += FreqSoftkeyMenuActivation;

            return Freq_SoftKeys;
        }


        /// <summary>
        /// Rounds the current value to a whole channel, then moves it by step times the configured
        /// channel step. Example: currVal 10.4, step -1, stepSize 5 gives oldCh 10 and a proposed
        /// newCh 5. The radio standard then adjusts that proposal before it is returned.
        /// </summary>
        private double RadioChannelNumStep(double currVal, int step, object userObj)
        {
            DataElementGroup group = (DataElementGroup)userObj;
            // The casts throw if userObj is not a DataElementGroup or its data is not a
            // GpsaCFStepSizeSnapshot.
            GpsaCFStepSizeSnapshot snap = (GpsaCFStepSizeSnapshot)group.GetData();

            int stepSize = snap.RadioChannelStepSize;
            RadioStandardParms p =
               Support.CurrentSpec.Derived.RadioParms;
            int oldCh = (int)Math.Round(currVal);
            int newCh = oldCh + (step * stepSize);
	        // StepChannelEntry receives the proposed channel, the previous channel and the channel
	        // direction. Its result is returned unchanged as a double.
	        newCh = p.StepChannelEntry( newCh, oldCh, snap.RadioChannelDirection );
            return (double)newCh;
        }
        /// <summary>
        /// Adds knob ticks one-to-one, ignoring speed and step size. Example: 3 ticks from channel
        /// 100 gives 103.
        /// </summary>
        private double RadioChannelNumRpg(int RPGTicks, double currValue, double TicksPerSecond, object userObj, SessionId session)
        {
            return currValue + RPGTicks;
        }

        /// <summary>
        /// Scales knob movement by a reference width: the span when span is positive, the
        /// resolution bandwidth in zero span, or 100 kHz when no snapshot exists. The change is
        /// width × (RpgTickSpanFraction × ticks + TicksPerSecond / RpgSpeedDivisor). With a 1 MHz
        /// span, the value moves by 1 MHz times that bracket.
        /// </summary>
        private double SaFreqRpgAccel(int RPGTicks, double currentValue, double TicksPerSecond,
            object userObj, SessionId session)
        {
            double freqSpan = 100E3f; // validator will fix to RBW or RBW derate if not in SA mode

            GPSA_Settings snap = Support.CurrentSpec.Snapshot;

            if (snap != null)
            {
                double sa_span = snap.SpanFrequency;
                if (sa_span > 0)
                    freqSpan = sa_span;
                else
                    freqSpan = snap.ResolutionBandwidth;
            }

            double deltaX = freqSpan * (RpgTickSpanFraction * RPGTicks + TicksPerSecond / RpgSpeedDivisor);
            return currentValue + deltaX;
        }
        /// <summary>
        /// Uses the same reference width as SaFreqRpgAccel. Turns under 4 ticks move 1% of the
        /// width per tick, for example span 1 MHz and 2 ticks gives +20 kHz. At 4 or more ticks it
        /// switches to the accelerated formula.
        /// </summary>
        private double ModSaFreqRpgAccel(int RPGTicks, double currentValue, double TicksPerSecond,
            object userObj, SessionId session)
        {
            double freqSpan = 100E3f; // validator will fix to RBW or RBW derate if not in SA mode

            GPSA_Settings snap = Support.CurrentSpec.Snapshot;

            if (snap != null)
            {
                double sa_span = snap.SpanFrequency;
                if (sa_span > 0)
                    freqSpan = sa_span;
                else
                    freqSpan = snap.ResolutionBandwidth;
            }

            double deltaX;

            // More Focused small changes when < 4 ticks (about 1.25 turns/sec), faster for more turns/sec
            if (Math.Abs(RPGTicks) < 4)
                deltaX = freqSpan / 100 * RPGTicks;
            else
                deltaX = freqSpan * (RpgTickSpanFraction * RPGTicks + TicksPerSecond / RpgSpeedDivisor);

            return currentValue + deltaX;
        }

        /// <summary>
        /// Span moves in proportion to its own current value, so each tick changes it by a roughly
        /// constant ratio. Example: at 10 MHz, the change is 10 MHz × (RpgTickSpanFraction × ticks
        /// + TicksPerSecond / RpgSpeedDivisor).
        /// </summary>
        private double SaSpanFreqRpgAccel(int RPGTicks, double currentValue, double TicksPerSecond,
            object userObj, SessionId session)
        {
            double deltaX;
            deltaX = currentValue * (RpgTickSpanFraction * RPGTicks + TicksPerSecond / RpgSpeedDivisor);

            // From zero span, step by a fixed 100 Hz so the knob can leave zero.
            if (currentValue == 0)
                deltaX = 100;

            return currentValue + deltaX;
        }
        private double TnLTuneFreqRpgAccel(int RPGTicks, double currentValue, double TicksPerSecond,
            object userObj, SessionId session)
        {
            double stepSizeFactor = .0001;
            double inertiaWeight = 5;
            // The step factor mixes ticks with speed. Example: 10 ticks at 2 ticks per second
            // gives 0.0001 × (10 + 5×2) = 0.002, which is 2 kHz on a 1 MHz span.
            double effStepSize = stepSizeFactor * (RPGTicks + (inertiaWeight * TicksPerSecond));

            double newNonDiscreteVal;
            double deltaFreq;
            double stepLimitBase = 0;
            double freqSpan = 0;
            double startFreq = 0;

            GPSA_Settings snap = Support.CurrentSpec.Snapshot;

            if (snap != null)
            {
                // Starts from the resolution bandwidth. A positive span replaces it and also
                // defines the snapping grid, and in zero span stepLimitBase stays 0 so no rounding
                // is done later.
                freqSpan = snap.ResolutionBandwidth;

                double sa_span = snap.SpanFrequency;
                if (sa_span > 0)
                {
                    freqSpan = sa_span;
                    // The grid spacing is the span divided by the point intervals. Example: a 1
                    // MHz span with 1001 points gives a 1 kHz grid.
                    stepLimitBase = sa_span / ((double)snap.NumberOfPoints - 1);
                    startFreq = snap.StartFrequency;
                }

                deltaFreq = freqSpan * effStepSize;
                // For 3 or fewer ticks in either direction, the grid is quartered and each tick
                // moves one quarter step. On the 1 kHz grid that is 250 Hz per tick.
                if (Math.Abs(RPGTicks) <= 3)  // Intent: rare slow knob reversal test
                {
                    stepLimitBase /= 4;
                    deltaFreq = stepLimitBase * RPGTicks;

                }
            }
            else
            {
                // With no snapshot there is no grid, so the move is a plain 100 kHz times the step
                // factor.
                deltaFreq = 100E3 * effStepSize;
            }

            newNonDiscreteVal = currentValue + deltaFreq;

            if (stepLimitBase != 0)
            {
                // Rounds to the nearest grid multiple measured from StartFrequency, not from zero.
                // Example: start 1 GHz, grid 1 kHz, raw value 1 GHz + 2.4 kHz becomes 1 GHz + 2
                // kHz.
                double offsetDeltaFreq = newNonDiscreteVal - startFreq;
                offsetDeltaFreq = stepLimitBase * Math.Round(offsetDeltaFreq / stepLimitBase);
                newNonDiscreteVal = startFreq + offsetDeltaFreq;
            }

            return newNonDiscreteVal;
        }

        /// <summary>
        /// Fills slot 0 with the already registered RadioChannelStandard key, slot 3 with CF Step,
        /// slot 4 with Full Span and slot 5 with the shared back key. The Advanced key is created
        /// and registered here but not placed in a slot.
        /// </summary>
        private SoftkeyMenuDefinition MoreFreq_SubMenuDef(
            Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys
            )
        {
            SoftkeyMenuDefinition MoreFreq = new SoftkeyMenuDefinition();
            // row 1:soft key 1 - RF settings
            MoreFreq.SetKeyDefinition(0, softkeys[GpsaSoftKeys.RadioChannelStandard]);

            SoftkeyDefinition k;

            // A single key that edits both the CF step size and its auto flag, each with its own
            // data element and change operation. SaFreqStep reads the resulting step size.
            AutoManualValueKeyDefinition auto_man_key = new AutoManualValueKeyDefinition(
                "CF Step", Support.SetGroup.CentFreqStepSize, theGuiSessionId,
                Support.CFStepSizeChangeOp, null,
                Support.SetGroup.CentFreqStepAuto, Support.CFStepAutoChangeOp, null);

            softkeys.Add(GpsaSoftKeys.CFStep, auto_man_key);

            MoreFreq.SetKeyDefinition(3, auto_man_key);

            // square to full span..
            k = new ActionKeyDefinition("Full Span", theGuiSessionId, Support.FullSpanOp);

            softkeys.Add(GpsaSoftKeys.FullSpan, k);

            MoreFreq.SetKeyDefinition(4, k);

            // MyKeys must already contain BackMenuKeyDef, or the indexer throws
            // KeyNotFoundException.
            MoreFreq.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
            // Building the Advanced submenu here also registers its four diagnostic keys in the
            // dictionary.
            k = new SubMenuKeyDefinition("Advanced", DiagAdvanced_FreqSubMenuDef(softkeys));

            softkeys.Add(GpsaSoftKeys.DiagAdvancedFreqSubMenu, k);



            return MoreFreq;

        }

        /// <summary>
        /// Diagnostic frequency controls: slots 0 to 3 hold the keys, slot 4 stays empty and slot 5
        /// goes back.
        /// </summary>
        private SoftkeyMenuDefinition DiagAdvanced_FreqSubMenuDef(
            Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys
            )
        {
            SoftkeyMenuDefinition DF = new SoftkeyMenuDefinition();

            SoftkeyDefinition k;

            //row1
            k = new BoolKeyDefinition("EnableSpurDodging", BoolKeyDefinition.BoolVals.OnOff,
                Support.SetGroup.DiagControl.EnableSpurDodging, theGuiSessionId, Support.DummyActionOp);
            softkeys.Add(GpsaSoftKeys.EnableSpurDodging, k);
            DF.SetKeyDefinition(0, k);

            // Unlike its neighbours, the VCO mode key runs Support.AbortActionOp when changed
            // rather than DummyActionOp.
            k = new EnumKeyDefinition("VcoRez mode",
                Support.SetGroup.DiagControl.VCOResMode, theGuiSessionId, Support.AbortActionOp);
            softkeys.Add(GpsaSoftKeys.VcoRezMode, k);
            DF.SetKeyDefinition(1, k);

            // IF attenuation is shown in dB, formatted as an integer and displayed on the key.
            k = new DoubleValKeyDefinition("Diag IF Atten",
              Support.SetGroup.DiagControl.IfAttenuation, theGuiSessionId,
              Support.DummyActionOp);
            ((DoubleValKeyDefinition)k).UnitEnumElement = new Agilent.Cdf.Api.UI.EnumDataElement(Agilent.Cdf.Api.UI.DbmUnit.dB);
            ((DoubleValKeyDefinition)k).IntegerStyleFormatting = true;
            ((DoubleValKeyDefinition)k).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.DiagIfAtten, k);
            DF.SetKeyDefinition(2, k);

            k = new DoubleValKeyDefinition("Band Lock",
                Support.SetGroup.DiagControl.BandLock, theGuiSessionId,
                Support.DummyActionOp);
            ((DoubleValKeyDefinition)k).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.BandLock, k);
            DF.SetKeyDefinition(3, k);

            DF.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);

            return DF;
        }

        /// <summary>
        /// Steps by a tenth of the current span, reading settings from Support.SetGroup rather than
        /// userObj. Example: a 10 MHz span with step 2 adds 2 MHz. In zero span the value does not
        /// change.
        /// </summary>
        private double TuneStep(double currVal, int step, object userObj)
        {
            GPSA_Settings snap = (GPSA_Settings)Support.SetGroup.GetData();
            double tuneStepSize = snap.SpanFrequency / 10;
            return currVal + (step * tuneStepSize);
        }
        /// <summary>
        /// Adds step times the CF step size from the snapshot. Example: a 1 MHz step size with step
        /// -3 subtracts 3 MHz.
        /// </summary>
        private double SaFreqStep(double currVal, int step, object userObj)
        {
            DataElementGroup group = (DataElementGroup)userObj;
            GpsaCFStepSizeSnapshot snap = (GpsaCFStepSizeSnapshot)group.GetData();
            double stepSize = snap.CentFreqStepSize;

            return currVal + (step * stepSize);
        }
        /// <summary>
        /// Moves to the next 5 dB boundary, then applies the attenuator limits. Example: 12 down
        /// gives 10, 10 down gives 5, and 12 up gives 15.
        /// </summary>
        private double SaAttenStep(double currValue, int step, object userObj)
        {
            int curr = (int)Math.Round(currValue);

            // Integer division truncates, so big is the multiple of 5 at or below a non-negative
            // current value.
            int big = (curr / 5) * 5;
            int newVal = curr;

            // user wants below RF atten value
            if (step < 0)
            {
                if (curr == big)
                    newVal = big - 5;
                else
                    newVal = big;
            }
            else
            {
                newVal = big + 5;
            }

            newVal = limStepRpgAttenChange(curr, newVal);
            return newVal;
        }

        /// <summary>
        /// Each knob tick is one dB before limiting. The quantising in limStepRpgAttenChange can
        /// pull small moves back to a quantum boundary.
        /// </summary>
        private double SaAttenRpgAccel(int RPGTicks, double currValue, double TicksPerSecond,
            object userObj, SessionId session)
        {
            int curr = (int)Math.Round(currValue);
            return limStepRpgAttenChange(curr, curr + RPGTicks);
        }

        /// <summary>
        /// Quantises the proposed attenuation, caps it at Constants.CurrentMaxRfAtten, and blocks
        /// any decrease that would land below 5. The returned value is the one the step and knob
        /// delegates use.
        /// </summary>
        private int limStepRpgAttenChange(int currVal, int proposedNewValue)
        {
            int max = Constants.MAX_RFATTEN;
            max = Constants.CurrentMaxRfAtten;
            int quantum = Constants.CurrentQuantumRfAtten;

            // The cast to int truncates toward zero, so positive values round down to the quantum.
            // Example: with a quantum of 2, a proposal of 7 becomes 6.
            int newVal = quantum * ((int)((double)proposedNewValue / (double)quantum));

            // limit to the maximum in any case
            if (newVal > max)
                newVal = max;

            // step/rpg tuning doesn't allow crossing in or out of attenuator protection, but knob 
            // tuning does as this will never accidentally happen
            if ((newVal < 5) && (newVal < currVal))
                newVal = currVal;

            return newVal;
        }

    }
}
