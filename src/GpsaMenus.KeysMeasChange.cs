using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Diagnostics;
using System.Windows.Forms;

using Agilent.CYVOTOR.Interfaces;
#if ALE_NET
using Agilent.Uxd.Automation;
#endif
using Agilent.Cdf.Api;


using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GpsaMenus : IDisposable
    {
        private enum GpsaMenuDef
        {
            NONE, // used when this menu level does not exist for a given block
            Blank,
            MoreFreq,
            MoreMeasSetup,
            AcpOffsetSetup,
            AcpLimits,
            Cal,
            Trace,
            Sweep,
            BW,
            Measure,
            MeasSetup,
            Freq,
            Amplitude,
            MoreAmplitude,
            AmplCorrections,
            MoreAmplCorrections,
            EditSaveRecallAntenna,
            EditSaveRecallCable,
            Marker,
            MkrFunction,
            FMTSetup,
            RecPlayAction,
            RecPlaySetup,
            IndepSourceSetup,
            AdvancedMeasAndBw,
        }

        private enum GpsaSoftKeys
        {
            UnusedKeyDef,
            UnusedKeyDef0,
            UnusedKeyDef1,
            UnusedKeyDef2,
            UnusedKeyDef3,
            UnusedKeyDef4,
            UnusedKeyDef5,
            BackMenuKeyDef,
            CenterFreq,
            StartFreq,
            StopFreq,
            SpanFreq,
            CenterFreq_Fast,
            StartFreq_Fast,
            StopFreq_Fast,
            SpanFreq_Fast,
            ZeroSpan_LastSpan,
            MoreFreqSubMenu,
            CFStep,
            FullSpan,
            ResolutionBw,
            VideoBw,
            AmplitudeScaleType,
            AmplitudeUnit,
            AmplitudeUnitTransducer,
            ScalePerDiv,
            RefLevel,
            RefPosition,
            Autoscale,
            RfAtten,
            Preamp,
            ExtGain,
            MoreAmplSetupSubMenu,
            ApplyAmplCorrections,
            AmplCorrectionsSubMenu,
            AnotherAmplCorrSubMenu,
            AntennaEditSubMenu,
            CableEditSubMenu,
            SwpSingle,
            SwpContinuous,
            SwpRestart,
            SwpResolution,
            SwpAcquisition,
            SwpZSpanSweepTime,
            DriveAttenBandUsage,
            RecordPlaybackSetupSubMenu,
            ConfigureRecordingSubMenu,
            FreqMaskTriggerSubMenu,
            ConfigurePlaybackSubMenu,
            SessionDataSubMenu,
            RecordPlaybackActionSubMenu,
            RecorderCloseSession,
            RecorderNewSession,
            RecorderExistingSession,
            RecorderTraceRecordLimit,
            RecorderManageSessions,
            RecorderSessionStorageDevice,
            RecordActionPauseResume,
            RecordActionPlay,
            RecordActionStop,
            PlaybackTracePosition,
            PlaybackStatePosition,
            RecordActionRecord,
            RecordUserTag,
            RecordWhichTrace,
            RecordTimeLimit,
            RecordTimeInterval,
            RecordSegmentLength,
            PlaybackTimeInterval,
            RecordClearData,
            EnableFreqMaskTrigger,
            AntennaAmpcorEnable,
            CableAmpcorEnable,
            SelectedTrace,
            TraceState,
            DefaultAllTraces,
            AverageType,
            AverageCount,
            ChanMeasAvgOrHoldNumberEnable,
            ChanMeasRRCFilterOn,
            ChanMeasRRCFilterAlpha,
            DetectorMode,
            ChannelMeasSelect,
            InterferenceMeasSelect,
            TuneAndListenMeasSelect,
            AllMeasOff,
            RadioChannelStandard,
            CenterChannelNumber,
            StartChannelNumber,
            StopChannelNumber,
            RadioChannelNumberStepSize,
            RadioChannelDirection,
            RadioCenterTuneEntryUnit,
            MoreMeasSetupSubMenu,
            ACPMeasType,
            TotalPwrRefType,
            PSDRefType,
            ACPRefValue,
            OffsetSetupSubMenu,
            LimitOffsetEnable,
            MeasPreset,
            SpectrogramView,
            SpectrogramSettings,
            WaterfallSettings,
            SpectrogramTimeMarkers,
            TriggerSettingsSubMenu,
            TriggerType,
            TriggerPolarity,
            TriggerDelay,
            TriggerLevel,
            AutoTriggerTime,
            TnLDemodFrequency,
            TnLDemodVolume,
            TnLListenTime,
            TnLDemodType,
            TnLDemodOn,
            DiagGainComp,
            DiagTempComp,
            DiagRfComp,
            DiagIfComp,
            DiagAdjMode,
            DiagAbsorbCalData,
            DiagAdvancedCalSubMenu,
            AdvancedMeasAndBwSubMenu,
            DiagSaSweepType,
            DiagIfBwMode,
            DiagSimulationMode,
            DiagAdvancedFreqSubMenu,
            ChpIntegBW,
            ObwPowerPercent,
            EnableSpurDodging,
            IndepSourceSetupSubMenu,
            IndepSourceEnable,
            IndepSourceMode,
            IndepSourceNormalize,
            IndepSourceCwFreq,
            IndepSourceAtten,
            VcoRezMode,
            SecondIfWidth,
            DiagIfAtten,
            BandLock,
            // NECESSARY BEYOND THIS POINT - DO NOT MOVE!
            SA_SKEY_QUANTITY
        }

        #region CallbackKeyPressDelegate
        public delegate void CallbackKeyPressDelegate(int which, SessionId id);

        private struct RecPlayMenuSpec
        {
            private bool enableSession;
            private SaRpActionState actionState;
            private bool measPaused;
            private bool continuousMode;
            private int playbackRecordsAvailable;
            private int uniqueBogusTag;

            public RecPlayMenuSpec(bool enable, SaRpActionState action,
                bool paused, bool contMode, int recordsAvailable)
            {
                uniqueBogusTag = -9573;
                enableSession = enable;
                actionState = action;
                measPaused = paused;
                continuousMode = contMode;
                playbackRecordsAvailable = recordsAvailable;
            }
        }
        #endregion CallbackKeyPressDelegate

        private void UpdateMenusPerMeasChange(SaDerivedMeasSelect lastMeas, 
                                  SaDerivedMeasSelect newMeas,
                                  int numActiveTraces)
        {
            SaKeyEnableA(GpsaSoftKeys.AllMeasOff, newMeas != SaDerivedMeasSelect.None );

            if (numActiveTraces > 1)
            {
                MyMenus[GpsaMenuDef.Trace].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.SelectedTrace]);
            }
            else
            {
                MyMenus[GpsaMenuDef.Trace].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.UnusedKeyDef]);
            }

            bool isMeasThatUsesIntegrationBW = (newMeas == SaDerivedMeasSelect.ChannelPower) ||
                                               (newMeas == SaDerivedMeasSelect.OccupiedBW)     ||
                                               (newMeas == SaDerivedMeasSelect.AdjacentChannelPower);

            SaKeyEnableA(GpsaSoftKeys.ZeroSpan_LastSpan, !isMeasThatUsesIntegrationBW);
            SaKeyEnableA(GpsaSoftKeys.StartChannelNumber, !isMeasThatUsesIntegrationBW);
            SaKeyEnableA(GpsaSoftKeys.StopChannelNumber, !isMeasThatUsesIntegrationBW);

            m_markerSoftkeys.EnableMarkerToTnLTuneFreqSoftkey = 
                                (m_currMenuZspanState == false) && 
                                (newMeas == SaDerivedMeasSelect.TuneAndListen);

            bool secondPageAvail = false;
            bool measHasPreset = true;

            if (newMeas == SaDerivedMeasSelect.ChannelPower)
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.ChanMeasAvgOrHoldNumberEnable]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.ChpIntegBW]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.UnusedKeyDef3]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.ChanMeasRRCFilterOn]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.MoreMeasSetupSubMenu]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.UnusedKeyDef0]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.UnusedKeyDef1]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.UnusedKeyDef2]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.ChanMeasRRCFilterAlpha]);
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.Marker;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.MkrFunction;
            }
            else if (newMeas == SaDerivedMeasSelect.OccupiedBW)
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.ChanMeasAvgOrHoldNumberEnable]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.ObwPowerPercent]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.UnusedKeyDef3]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.UnusedKeyDef4]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.UnusedKeyDef5]);
                secondPageAvail = true;
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.Marker;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.MkrFunction;
            }
            else if (newMeas == SaDerivedMeasSelect.Waterfall)
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.AverageType]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.WaterfallSettings]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.SpectrogramTimeMarkers]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.UnusedKeyDef4]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.UnusedKeyDef5]);
                secondPageAvail = true;
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.Marker;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.MkrFunction;
            }
            else if (newMeas == SaDerivedMeasSelect.Spectrogram)
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.AverageType]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.SpectrogramSettings]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.SpectrogramTimeMarkers]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.UnusedKeyDef4]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.UnusedKeyDef5]);
                secondPageAvail = true;
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.Marker;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.MkrFunction;
            }
            else if (newMeas == SaDerivedMeasSelect.TuneAndListen)
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.TnLDemodFrequency]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.TnLListenTime]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.TnLDemodVolume]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.TnLDemodType]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.TnLDemodOn]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.MoreMeasSetupSubMenu]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.AverageType]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.UnusedKeyDef2]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.UnusedKeyDef3]);
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.Marker;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.MkrFunction;
            }
            else if (newMeas == SaDerivedMeasSelect.AdjacentChannelPower)
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.ChanMeasAvgOrHoldNumberEnable]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.ChpIntegBW]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.OffsetSetupSubMenu]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.ChanMeasRRCFilterOn]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.MoreMeasSetupSubMenu]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.ACPMeasType]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.TotalPwrRefType]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.ACPRefValue]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.ChanMeasRRCFilterAlpha]);
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.NONE;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.NONE;
                // restore input default 
                m_currentDisplayedAcpMeasType = ACPMeasureTypeEnum.TotalPower;
            }
            else
            {
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(0, MyKeys[GpsaSoftKeys.AverageType]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(1, MyKeys[GpsaSoftKeys.AverageCount]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(2, MyKeys[GpsaSoftKeys.UnusedKeyDef2]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(3, MyKeys[GpsaSoftKeys.UnusedKeyDef3]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(4, MyKeys[GpsaSoftKeys.UnusedKeyDef4]);
                MyMenus[GpsaMenuDef.MeasSetup].SetKeyDefinition(5, MyKeys[GpsaSoftKeys.UnusedKeyDef5]);
                secondPageAvail = true;
                HardkeyMenuDefs[Hardkey.Marker] = GpsaMenuDef.Marker;
                HardkeyMenuDefs[Hardkey.MkrFunc] = GpsaMenuDef.MkrFunction;
                measHasPreset = false;
            }

            if (secondPageAvail)
            {
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(
                    0, MyKeys[GpsaSoftKeys.UnusedKeyDef0]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(
                    1, MyKeys[GpsaSoftKeys.UnusedKeyDef1]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(
                    2, MyKeys[GpsaSoftKeys.UnusedKeyDef2]);
                MyMenus[GpsaMenuDef.MoreMeasSetup].SetKeyDefinition(
                    3, MyKeys[GpsaSoftKeys.UnusedKeyDef3]);
            }

            SoftkeyMenuDefinition systemMenu = (SoftkeyMenuDefinition)Support.Host.GetSystemPresetMenu();
            if (measHasPreset)
            {
                systemMenu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.MeasPreset]);
            }
            else
            {
                systemMenu.SetKeyDefinition(5, MyKeys[GpsaSoftKeys.UnusedKeyDef]);
            }
        }

        private static double RpgTickSpanFraction = 0.02e-3;
        private static double RpgSpeedDivisor = 100;

        private static double TimeRpgTickFraction = 0.02e-3;
        private static double TimeRpgSpeedDivisor = 100;
    }
}
