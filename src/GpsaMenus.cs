/*
 * Builds the analyzer's softkey menus and keys once, in the constructor, and later swaps which
 * menu the global softkey bar shows when a front-panel hardkey is pressed. CreateMenus fills three
 * shared dictionaries: keys by GpsaSoftKeys, menus by GpsaMenuDef, and a hardkey-to-menu map that
 * OnHardkeyPress reads. Other methods rewrite single slots in menus already built, for the global
 * preset menu or the diagnostic state. A key's button is enabled only when both of its enable flag
 * arrays allow it. Dispose releases the keys first, then the menus, leaving the marker menus to
 * their own owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GpsaMenus : IDisposable
    {
        private const int CFKeyIndex = 0;
        private const int colorLimitTop = 0;
        private const int colorLimitBottom = -150;

        /// <summary>
        /// Owns the Marker and MkrFunction menus that are stored in MyMenus, which is why Dispose
        /// disposes it rather than those menu entries.
        /// </summary>
        private MarkerSoftkeys m_markerSoftkeys;

        private GpsaAcpOffsetLimitGroup acpLimit = new GpsaAcpOffsetLimitGroup();

        private EnumDataElement RecordTimeUnit = new EnumDataElement(default(TimeUnit));
        private EnumDataElement RecordIntervalUnit = new EnumDataElement(default(TimeUnit));

        private SaRadioChannelStandard m_currentRadioStandard;
        private SaRadioCenterTuneEntryUnit m_currentRadioCenterTuneEntryUnit;

        /// <summary>
        /// Remembers the code last passed to UpdateMenusPerDiagnosticState.
        /// </summary>
        private int m_diagMenuModificationCode;

        private Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer.ACPMeasureTypeEnum m_currentDisplayedAcpMeasType;
        public GpsaMenus.CallbackKeyPressDelegate LimitLineKeyPressDelegate { get; set; }
        public GpsaMenus.CallbackKeyPressDelegate SessionListActivityDelegate { get; set; }

        private GPSA_UISupport Support { get; set; }
        private GuiSessionId theGuiSessionId;
        private Control m_ParentControl;

        private FoxHwPlatform m_hwModel;

        /// <summary>
        /// Two independent enable masks indexed by the GpsaSoftKeys value; a key's button is
        /// enabled only when its entry in both arrays is true.
        /// </summary>
        private bool[] m_mySoftkeysEnableA;
        private bool[] m_mySoftkeysEnableB;

        private SoftkeyDefinition[] m_TrigEnumKeyDefs;
        private int m_BeginTableIndex;
        private int m_CurrentDataIndex;
        private GpsaMenus.RecPlayMenuSpec m_rpLastMenuSpec;
        private bool m_currRPMkrLockoutState;
        private bool m_currRPLockoutState;
        private bool m_isLinearScale;
        private bool m_isAntennaTransducerOn;
        private bool m_currMenuZspanState;
        private SaDerivedMeasSelect m_currMenuDerivedMeasState;

        private double m_lastSpan = 1e9;
        private bool m_firstRPMkrLockoutCall = true;
        private bool m_firstRPLockoutCall = true;


        public GpsaMenus(GPSA_UISupport UISupport, GuiSessionId session, Control parent)
        {
            // Reads the hardware platform once from the capability registrar's ModelInfo entry.
            m_hwModel = ((ModelInfo)CapabilityRegistrar.Instance.Get(
                default(CapabilityRegistrar.Category), 0, typeof(ModelInfo))).HwPlatform;

            Support = UISupport;
            theGuiSessionId = session;
            m_ParentControl = parent;
            LimitLineKeyPressDelegate = null;
            SessionListActivityDelegate = null;

            // The three dictionaries must exist before CreateMenus runs, since it calls Add on
            // each of them.
            InitSkeyFlags();

            MyMenus = new Dictionary<GpsaMenuDef, SoftkeyMenuDefinition>();
            MyKeys = new Dictionary<GpsaSoftKeys, SoftkeyDefinition>();
            HardkeyMenuDefs = new Dictionary<Interfaces.Hardkey, GpsaMenuDef>();

            CreateMenus();
        }


        public void Dispose()
        {
            // Every key is disposed before the menus that may hold it, and the dictionary is
            // cleared afterwards so no disposed key can be looked up.
            foreach (GpsaSoftKeys key in MyKeys.Keys)
            {
                if (null != MyKeys[key])
                {
                    MyKeys[key].Dispose();
                }
            }
            MyKeys.Clear();

            m_markerSoftkeys.Dispose();
            // Nulling these entries makes the loop below skip them; they came from
            // m_markerSoftkeys, which was disposed just above.
            MyMenus[GpsaMenuDef.Marker] = null;
            MyMenus[GpsaMenuDef.MkrFunction] = null;

            foreach (GpsaMenuDef menuDef in MyMenus.Keys)
            {
                if (null != MyMenus[menuDef])
                {
                    MyMenus[menuDef].Dispose();
                }
            }
            MyMenus.Clear();
        }


        public void OnActivateFreqMenu()
        {
            GlobalSKMenu.SetKeyMenu(MyMenus[GpsaMenuDef.Freq]);
        }
        public void OnActivateGlobalPresetMenu()
        {
            SoftkeyMenuDefinition sysMenuDef =
                (SoftkeyMenuDefinition)Support.Host.GetSystemPresetMenu();
            // Puts the MeasPreset key in slot 5 of the host's system preset menu; the matching
            // deactivate method puts an unused key back in that slot.
            sysMenuDef.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.MeasPreset]);
        }
        public void OnDeActivateGlobalPresetMenu()
        {
            SoftkeyMenuDefinition sysMenuDef =
                (SoftkeyMenuDefinition)Support.Host.GetSystemPresetMenu();
            // A new UnusedKeyDefinition is created on each call instead of reusing one from
            // MyKeys.
            sysMenuDef.SetKeyDefinition(5, new UnusedKeyDefinition());
        }

        private void OnMeasEntryActivateMeasSetupMenu()
        {
            GlobalSKMenu.SetKeyMenu(MyMenus[GpsaMenuDef.MeasSetup]);
        }

        private SoftkeyMenu2 GlobalSKMenu
        {
            // Looked up in the registrar on every access rather than cached, so it always reflects
            // the currently registered global menu.
            get { return (SoftkeyMenu2)CapabilityRegistrar.Instance.GetGlobal(typeof(SoftkeyMenu2)); }
        }

        public void UpdateMenusPerDiagnosticState(Interfaces.EasterEggSTATE easterEggState, int diagMenuModificationCode)
        {
            // show diagnostic softkeys...
            bool showFlag
                = (Interfaces.EasterEggSTATE.EasterEggOn == easterEggState)
                  || (Interfaces.EasterEggSTATE.EasterEggAlwaysOn == easterEggState);

            // With the diagnostic state on, slot 5 of Cal and MoreFreq and slots 3 and 4 of
            // AdvancedMeasAndBw get diagnostic keys; with it off, those slots go back to unused or
            // back keys.
            if (showFlag)
            {
                MyMenus[GpsaMenuDef.Cal].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.DiagAdvancedCalSubMenu]);
                MyMenus[GpsaMenuDef.MoreFreq].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.DiagAdvancedFreqSubMenu]);
                MyMenus[GpsaMenuDef.AdvancedMeasAndBw].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.DiagIfBwMode]);
                MyMenus[GpsaMenuDef.AdvancedMeasAndBw].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.DiagSimulationMode]);
            }
            else
            {
                MyMenus[GpsaMenuDef.Cal].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.UnusedKeyDef5]);
                MyMenus[GpsaMenuDef.MoreFreq].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.BackMenuKeyDef]);
                MyMenus[GpsaMenuDef.AdvancedMeasAndBw].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.UnusedKeyDef3]);
                MyMenus[GpsaMenuDef.AdvancedMeasAndBw].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.UnusedKeyDef4]);
            }

            // these softkeys replaced in some diagnostics versions.
            if (diagMenuModificationCode > 0)
            {
                // Slots 0 to 2 are replaced only when no radio standard is active or center tuning
                // is entered as frequency; otherwise they are left as they are, while slot 4 is
                // always replaced.
                if (SaRadioChannelStandard.None == m_currentRadioStandard
                    || SaRadioCenterTuneEntryUnit.Frequency == m_currentRadioCenterTuneEntryUnit)
                {
                    MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.CenterFreq]);
                    MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.StartFreq]);
                    MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.StopFreq]);
                }
                MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.SpanFreq]);
            }
            else
            {
                if (SaRadioChannelStandard.None == m_currentRadioStandard
                    || SaRadioCenterTuneEntryUnit.Frequency == m_currentRadioCenterTuneEntryUnit)
                {
                    MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.CenterFreq_Fast]);
                    MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.StartFreq_Fast]);
                    MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.StopFreq_Fast]);
                }
                MyMenus[GpsaMenuDef.Freq].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.SpanFreq_Fast]);
            }

            m_diagMenuModificationCode = diagMenuModificationCode;
        }


        public bool OnHardkeyPress(Interfaces.Hardkey key)
        {
            bool bHandled = true;
            // StopHold runs the run/hold operation for this session and always reports the key as
            // handled.
            if (Interfaces.Hardkey.StopHold == key)
            {
                Support.RunHoldOperation.Execute(theGuiSessionId);
            }
            else if (key == Interfaces.Hardkey.Limits)
            {
                // For adjacent channel power the ACP limits menu is shown; otherwise the
                // limit-line delegate is called with 1 if one is set, and with neither the key is
                // reported as unhandled.
                if (m_currMenuDerivedMeasState == SaDerivedMeasSelect.AdjacentChannelPower)
                {
                    GlobalSKMenu.SetKeyMenu(MyMenus[GpsaMenuDef.AcpLimits]);
                }
                else if (null != LimitLineKeyPressDelegate)
                {
                    LimitLineKeyPressDelegate(1, theGuiSessionId);
                }
                else
                {
                    bHandled = false;
                }
            }
            else
            {
                // Other keys are resolved through HardkeyMenuDefs; a key missing from the map
                // gives a null menu and a false return.
                SoftkeyMenuDefinition mnu = null;
                if (HardkeyMenuDefs.ContainsKey(key))
                {
                    GpsaMenuDef menu = HardkeyMenuDefs[key];
                    // A hardkey mapped to NONE is treated like an unmapped key.
                    if (menu != GpsaMenuDef.NONE)
                    {
                        mnu = MyMenus[menu];
                    }
                }

                if (null == mnu)
                {
                    bHandled = false;
                    // Falls back to the blank menu when the hardkey has no menu.
                    GlobalSKMenu.SetKeyMenu(MyMenus[GpsaMenuDef.Blank]);
                }
                
                GlobalSKMenu.SetKeyMenu(mnu, true, true);
            }
            return bHandled;
        }


        private Dictionary<GpsaMenuDef, SoftkeyMenuDefinition> MyMenus { get; set; }
        private Dictionary<Interfaces.Hardkey, GpsaMenuDef> HardkeyMenuDefs { get; set; }

        private Dictionary<GpsaSoftKeys, SoftkeyDefinition> MyKeys { get; set; }

        /// <summary>
        /// Every key starts enabled in both masks, so a button is disabled only after SaKeyEnableA
        /// or SaKeyEnableB sets false for it.
        /// </summary>
        private void InitSkeyFlags()
        {
            // Initialize softkey enable flags.

            int skeyMaxIndex = (int)GpsaSoftKeys.SA_SKEY_QUANTITY;
            // Both arrays are indexed by the GpsaSoftKeys value, so every key passed to
            // SaKeyEnableA or SaKeyEnableB must cast to an int below SA_SKEY_QUANTITY.
            m_mySoftkeysEnableA = new bool[skeyMaxIndex];
            m_mySoftkeysEnableB = new bool[skeyMaxIndex];
            for (int i = 0; i < skeyMaxIndex; i++)
            {
                m_mySoftkeysEnableA[i] = true;
                m_mySoftkeysEnableB[i] = true;
            }
        }
        /// <summary>
        /// Example: SaKeyEnableA(k, false) disables k; a later SaKeyEnableB(k, true) keeps it
        /// disabled, because mask A is still false.
        /// </summary>
        private void SaKeyEnableA(GpsaSoftKeys theKey, bool enableIt)
        {
            m_mySoftkeysEnableA[(int)(theKey)] = enableIt;

            ButtonUnionEnable(theKey);
        }
        private void SaKeyEnableB(GpsaSoftKeys theKey, bool enableIt)
        {
            m_mySoftkeysEnableB[(int)(theKey)] = enableIt;

            ButtonUnionEnable(theKey);
        }
        /// <summary>
        /// Recomputes the button state from both masks, so the order of the A and B calls does not
        /// change the outcome; the key must be in MyKeys.
        /// </summary>
        private void ButtonUnionEnable(GpsaSoftKeys theKey)
        {
            bool enableCondition
                = m_mySoftkeysEnableA[(int)(theKey)] && m_mySoftkeysEnableB[(int)(theKey)];
            MyKeys[theKey].ButtonEnabled = enableCondition;
        }

        private void CreateMenus()
        {
            // The Blank menu is added first because OnHardkeyPress falls back to it for unmapped
            // hardkeys.
            MyMenus.Add(GpsaMenuDef.Blank, new SoftkeyMenuDefinition());
            // Created before the Marker and MkrFunction entries below, which take their menu
            // objects from it.
            m_markerSoftkeys = new MarkerSoftkeys(MarkerSoftkeys.MkrMenuStyle.SpectrumAnalyzer, Support.MarkerSupport, theGuiSessionId);

            // Adds the unused and back keys that UpdateMenusPerDiagnosticState later puts into
            // menu slots.
            createCommonGpsaSoftkeys(MyKeys);

            BuildAmpCorrMenus(MyKeys);

            MyMenus.Add(GpsaMenuDef.Measure, Measure_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.Freq, Freq_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.Amplitude, Amp_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.BW, BW_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.Sweep, Sweep_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.Trace, Trace_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.Cal, Cal_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.MeasSetup, MeasSetup_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.AcpLimits, AcpLimit_SoftkeyMenuDef(MyKeys));
            MyMenus.Add(GpsaMenuDef.Marker, m_markerSoftkeys.MainMarkerMenu);
            MyMenus.Add(GpsaMenuDef.MkrFunction, m_markerSoftkeys.MarkerFunctionMenu);

            // Record Playback menus/keys
            if (Constants.OptionInterferenceAnalyzer)
            {
                BuildRecordPlaybackMenusAndKeys();
                MyMenus[GpsaMenuDef.Trace].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.RecordPlaybackSetupSubMenu]);
                MyMenus[GpsaMenuDef.Trace].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.RecordPlaybackActionSubMenu]);
            }

            // integrate our global program-invoked Menus into the Hardkeys, by hardkey enum values.
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.MeasEntry,
                GpsaMenus.GpsaMenuDef.Measure);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Freq,
                GpsaMenus.GpsaMenuDef.Freq);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Span_X_Scale,
                GpsaMenus.GpsaMenuDef.Amplitude);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.BW_Avg,
                GpsaMenus.GpsaMenuDef.BW);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Sweep,
                GpsaMenus.GpsaMenuDef.Sweep);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Trace_Detector,
                GpsaMenus.GpsaMenuDef.Trace);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Menu,
                GpsaMenus.GpsaMenuDef.Cal);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Setup,
                GpsaMenus.GpsaMenuDef.MeasSetup);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.Marker,
                GpsaMenus.GpsaMenuDef.Marker);
            HardkeyMenuDefs.Add(
                Interfaces.Hardkey.MkrFunc,
                GpsaMenus.GpsaMenuDef.MkrFunction);

        }

        /// <summary>
        /// Each unused slot gets its own UnusedKeyDefinition instance, so each key that Dispose
        /// releases is a separate object.
        /// </summary>
        private void createCommonGpsaSoftkeys(
            Dictionary<GpsaMenus.GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef0,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef1,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef2,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef3,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef4,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.UnusedKeyDef5,
                new UnusedKeyDefinition());
            softkeys.Add(
                GpsaMenus.GpsaSoftKeys.BackMenuKeyDef,
                new BackMenuKeyDefinition());
        }
    }
}
