// Generated skeleton of the host framework stand-in (filled in by hand per area).
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Display
{
    public class SaveStateSnapshot
    {
    }
    public class StateGroup
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement
{
    public enum AsciiFileFormat { CSV }
    public class FileListClass
    {
    }
    public class FileListControl
    {
        public enum FileListType { Session }
        public enum ListType { GeneralFreeFormFiles, SessionEnable, SessionManage }
        public delegate void ListViewCopyAllDelegate();
        public delegate void ListViewCopyItemDelegate();
        public delegate void ListViewRemoveItemDelegate();
        public delegate void ListViewRenameFolderDelegate();
        public delegate void ListViewSortDelegate();
    }
    public class FileManagementUISupport
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines
{
    public class LimitLinesSnapshot
    {
    }
    public class Scpi
    {
    }
    public class FreqMaskTrigLimitLines
    {
    }
    public class GeneralLimitLines
    {
    }
    public class LimitLineGrid
    {
    }
    public class LimitLineGUI
    {
    }
    public class LimitLines
    {
    }
    public class LimitLinesGroup
    {
    }
    public class LimitLineUISupport
    {
        public delegate void ChangeDelegate();
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers
{
    public class MarkerGraphicsHelp
    {
    }
    public class MarkerSaveGroup
    {
    }
    public class MarkerSaveSnapshot
    {
    }
    public class MarkerUpdateSnapshot
    {
    }
    public class Scpi
    {
    }
    public class MarkerUISupport
    {
        public delegate void GetLinearXAxisTraceInfoDelegate();
        public delegate void GetTraceDelegate();
        public delegate void SetDoubleValueDelegate();
    }
    public static class GraphicsHelp
    {
    }
    public class MarkerCollectionGroup
    {
    }
    public class MarkerCollectionSnapshot
    {
    }
    public class Markers
    {
    }
    public class MarkerSoftkeys
    {
        public enum MkrMenuStyle { SpectrumAnalyzer }
    }
    public enum MarkerUnitType { YAxisUnit }
    public class SingleMarkerActionSnapshot
    {
    }
    public class StateSnapshot
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer
{
    public enum ACPMeasureTypeEnum { Absolute, TotalPower, TotalPowerRef }
    public enum ACPRefTypeEnum { Integrated }
    public enum TraceState { Active, AVERAGE, Average, BLANK, Blank, BlankSpectrum, CLEAR_WRITE, Live, MAX_HOLD, MaxHold, MIN_HOLD, MinHold, Remember, TRACE_AVERAGE, TRACE_BLANK, UpdateThenView, VIEW, Views, Write, Writing }
    public class TraceVec
    {
    }
    public enum AdjustmentModeEnum { ADJ_SCPI, DISABLED, FACTORY, Internal, MISTUNE, Precision, RESPONSE_COARSE, RESPONSE_FINE, TGOUT_FLATNESS, TGOUT_HARMONIC, VCO_PEG }
    public enum IFBandwidthSelection { AUTO, Auto, IF_WIDE_BW_160K, ViaVideoPanel }
}
namespace Agilent.CYVOTOR.Explorer.Applications.Common
{
    public enum AppError { AutoscaleFailed, GpsaMechanicalAdcOverRange, MeasFrozenByRecordPlayback, NoCurrentGpsDataRetrieved, RECPLAY_FATAL_ERROR, SessionMgmtConFlict, ValueOutofRange }
    public enum AppStatus { SessionMgmtClosedInformal, SessionMgmtNewInformal }
}
namespace Agilent.CYVOTOR.Explorer.GUI.ActiveEntry
{
    public delegate void StepKeyDelegate();
    public delegate void RPGAcceleratorDelegate();
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics
{
    public enum DisplayType { Simple }
    public enum QueueChangedType { Addition }
    public class SAGraph : Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel.FoxPanel
    {
        public enum SpectrogramTopology { BottomLeft, FullScreen, Overlay, TopLeft, Waterfall }
    }
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.Graticule
{
    public enum GraticuleAnnotationItem { Att, CenterOrStart, ExtGain, ResBw, SpanOrStop, SpecialMeasLabel, Swp, TrigLevOrMeasMethod, Vbw }
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel
{
    public class FoxPanel : System.Windows.Forms.UserControl
    {
    }
    public class FrontPanel
    {
    }
    public enum LeftPanelAnnotationItem { Avg, Corr, Det, ExtIlc, LogParam, PA, PlaybackExtraInfo, REC_PLAY_REC, RUN_HOLD_SG, SaSweep, SourceOn, t1, t2, t3, t4, Tacc, Title, tlabel, tlabel2, tlabel3, tlabel4, Trg }
}
namespace Agilent.CYVOTOR.Interfaces
{
    public enum EasterEggSTATE { Completed, EasterEggAlwaysOn, EasterEggOn, Start }
    public class ExplorerUISupport
    {
        public virtual string Name { get; set; }
        public virtual void Preset(Agilent.Cdf.Api.SessionId session, Agilent.CYVOTOR.Explorer.Utility.PresetFlavor pflavor) { }
    }
    public enum Hardkey { BW_Avg, Freq, Limits, Marker, MeasEntry, Menu, MkrFunc, PeakSearch, Setup, Span_X_Scale, StopHold, Sweep, Trace_Detector }
    public interface IApplication { }
    public interface IGPS { }
}
namespace Agilent.CYVOTOR.Explorer.Softkey
{
    public class AutoManualValueKeyDefinition : SoftkeyDefinition
    {
    }
    public class CDFActiveEntryKeyDefinition : SoftkeyDefinition
    {
    }
    public class DoubleValKeyDefinition : CDFActiveEntryKeyDefinition
    {
    }
    public class EnumKeyDefinition : SoftkeyDefinition
    {
    }
    public class SoftkeyDefinition
    {
    }
    public class SoftkeyMenuDefinition
    {
    }
    public class SubMenuKeyDefinition : SoftkeyDefinition
    {
    }
    public class ActionKeyDefinition : SoftkeyDefinition
    {
    }
    public class BackMenuKeyDefinition : SoftkeyDefinition
    {
    }
    public class BoolKeyDefinition : SoftkeyDefinition
    {
        public enum BoolVals { OffOn, OnOff, TrueFalse }
    }
    public class CallbackKeyDefinition
    {
    }
    public class CDFElementGroupKeyDefinition : SoftkeyDefinition
    {
    }
    public class DoubleWithEnumOnArrayValKeyDefinition : CDFActiveEntryKeyDefinition
    {
    }
    public class EnumIntKeyDefinition
    {
    }
    public class EnumSubMenuKeyDefinition : SoftkeyDefinition
    {
    }
    public class FixedValueSubMenuKeyDefinition
    {
    }
    public class OneOfNKeyDefinition
    {
    }
    public class PickListKeyDefinition : SoftkeyDefinition
    {
    }
    public class SoftkeyMenu2
    {
    }
    public class UnusedKeyDefinition : SoftkeyDefinition
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public enum FileSystemStorageDevice { Device, instrExternalNand, instrInternalNand, instrLAN, Internal, InternalData, Invalid, LocalFileSystem, PHYSICAL_STORAGE_DEVICE }
    public class FlexiYDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public enum FlexiYUnitEnum { dB, dBm, DBM, LINLOG, RelDB }
    public interface IRecordPlaybackItemSerializer<T> { }
    public class CapabilityRegistrar
    {
        public enum Category { HW_CAPABILITY_INDEX, Model }
    }
    public enum FoxHwPlatform { fox, HB, N9030A_TwoBox }
    public class ModelInfo
    {
    }
    public class RecordPlayback<T>
    {
    }
    public enum RP_Mode { Playback, Record }
    public static class UnitsHelper
    {
    }
    public enum YAxisUnit { ABSOLUTE_DBM, dBG, dBm, DBM, dBpT, dBuA_m, dBuV_m, FieldStrengthInVPerM, NoLogscalePercent, PowerInWatts, Undefined, Volt, Watt }
    public class AlphaEditWindowControl
    {
    }
    public enum AmplitudeScale { Log }
    public enum ApplicationAnnotationMap { ApplicationA }
    public static class AsciiData
    {
    }
    public class BandsSA
    {
    }
    public class BitPublishedEventArgs
    {
    }
    public class Complex
    {
    }
    public class CycleTimer
    {
    }
    public class CYVOTORBackgroundWorker<T1, T2>
    {
    }
    public enum DebugFamily { IDE_GUI_Support }
    public class DiskVolume
    {
    }
    public class DPrintMsg
    {
    }
    public delegate void EasterEggStateChangeDelegate();
    public class EnumParameter
    {
    }
    public class ExplicitSequence
    {
    }
    public class FeatureGuiControl : System.Windows.Forms.UserControl
    {
    }
    public enum FILiteSTATUS { FL_STATUS_EXT_REFLOCK_LOCK, FL_STATUS_EXT_REFLOCK_UNLOCK }
    public enum FlexiXUnitEnum { MakerFlexiXUnitFreq, MakerFlexiXUnitTime }
    public enum FoxGraph { xUnits }
    public enum GlobalError { AppSettingLimitedToMinMaxRange, CorrectionFile_Open_Failure, CorrectiveActionInclude, CorrectiveActionIs, DualSegMeasInfo, FeatureOperationCompleted, FileManagementError, FileManagementInfo, FolderRenameFailed, MeasExtensionOptionNotInstalled, MeasExtensionRestrictedModeModified, NoMenuForHardkey, RDLCodedErrorMessageInUI, RECPLAY_ERROR, RECPLAY_ERROR_HIT_TRACE_RECORD_LIMIT, Successfully_Read_Correction_File }
    public class GPSLocation
    {
    }
    public enum GuiErrorQueue { QueueChanged }
    public interface IArrayEditEntryHandler { }
    public interface IExplorerFeatureHost { }
    public interface IExplorerUIControl { }
    public interface IFeatureController { }
    public interface ILicensingService { }
    public class IncrementalResultsChangedEventArgs
    {
    }
    public static class Language
    {
    }
    public static class LicensingServiceFactory
    {
    }
    public enum Measurement { AVERAGE, BLANK, CLRWR, MAXHOLD, MINHOLD, VIEW }
    public enum MessageRectangle { Primary, Secondary }
    public class NumericConstraint
    {
    }
    public class NumericParameter
    {
    }
    public class OffsetChannelItem
    {
    }
    public static class PlaySounds
    {
        public enum SoundCategory { CommandCompleted, CommandFailed, Completion, Error }
    }
    public enum PowerProfile { HighAccuracy, Low, Normal }
    public delegate void PowerProfileChangeDelegate();
    public enum PresetFlavor { OnUserPauseUserPause, OnUserRespectSweepSetting }
    public class QueueChangedEventArgs
    {
    }
    public enum RfTuneType { VCO }
    public class SaChannelPowerProcessor
    {
    }
    public class SaChanPowProcResults
    {
    }
    public class SaFeatureConSimGen
    {
    }
    public enum SAFI_QMessage { BUSY, CANCEL, ERROR, EXIT, MEAS_COMPLETE }
    public enum SaFiStatusInform { TRIGGERED, WAITING_FOR_TRIGGER }
    public class SaReceiverRfTuning
    {
    }
    public class SaTraceProcControl
    {
    }
    public class SATraceProcessor
    {
    }
    public static class SaTraceXAxis
    {
    }
    public enum ScpiStatusNumber { ExecutionError, INIT_IGNORED, InitIgnored, MassMemoryStorageDeviceNotPresent, MassStorageError, MissingMedia }
    public static class SI
    {
    }
    public enum SourceMode { Tracking }
    public class StatusQueueItem
    {
    }
    public enum SystemStatusIcons { ActiveTrigger }
    public enum TraceFormat { SRMON }
    public enum TraceGraphSize { BottomHalf, Channel, FullScreen, TopHalf }
    public enum TraceNumbers { TRACE_A, TRACE_D }
    public enum TraceWindowSizeAndPosition { FULL_SCREEN }
    public delegate void Translate();
    public enum Units { POWER }
}
namespace Agilent.Cdf.Api
{
    public class SessionId
    {
    }
    public enum StatusSeverity { Error, Failed, Info, Information, Normal, Warning }
    public class AcpOffsetDefinition
    {
    }
    public static class FFTSeqPInvoke
    {
    }
    public class SaFiConnection
    {
    }
    public class SaFiInteraction
    {
    }
    public class SaFiInteractorCargo
    {
    }
    public static class SharedSA
    {
    }
}
namespace Agilent.Cdf.Api.Persistence
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class PersistenceAttribute : System.Attribute
    {
        public string Name { get; set; }
    }
}
namespace Agilent.Cdf.Api.UI
{
    public static class AccuracyFactory
    {
    }
    public class CustomPropertyHelper
    {
    }
    public class CustomPropertyInfo<T1, T2>
    {
    }
    public class DataElementGroup
    {
    }
    public enum DbmUnit { dB, Db, dBm, Dbm }
    public class DoubleDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class EnumDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public interface ICustomPropertyProvider { }
    public class IntDataElement
    {
    }
    public interface ISnapshotPropertyInfo { }
    public delegate void PropertyGetMethod<T1, T2>();
    public delegate void PropertySetMethod<T1, T2>();
    public class BooleanDataElement
    {
    }
    public class DbmDataElement : DoubleDataElement
    {
    }
    public class FixedAccuracy
    {
    }
    public class FrequencyDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class GuiNameAttribute : System.Attribute
    {
        public GuiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }
    public class LinearSequenceProvider
    {
    }
    public class ScpiNameAttribute : System.Attribute
    {
        public ScpiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }
    public class StringDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class CdfListElementGroup
    {
    }
    public class DataElement
    {
    }
    public class DbcDbmDataElement
    {
    }
    public static class EnumHelper
    {
    }
    public class ExplicitSequenceProvider
    {
    }
    public enum ExtendedDbmUnit { dB, dBm, DbmRelative }
    public class ImpedanceDataElement
    {
    }
    public interface INumericStepProvider { }
    public class ListDataElement
    {
    }
    public class LogarithmicSequenceProvider
    {
    }
    public class NumericSuffixDataElement
    {
    }
    public class SessionIdDataElement
    {
    }
    public class TimeDataElement
    {
    }
    public enum TimeUnit { Hour, Min, Sec }
    public static class TraceDataScpiHelper
    {
    }
    public class Accuracy
    {
    }
    public class ApplicationScpiEngine
    {
    }
    public class DecimalNumericParameter : Agilent.Cdf.Api.UI.Scpi.ScpiNumericParameter
    {
    }
    public class ExplorerFeatureScpi
    {
        public virtual void AddFeatureScpiToEngine() { }
        public virtual void AddOneTimeFeatureScpiToChannel() { }
    }
    public class ListParameter
    {
    }
    public class ListValue
    {
    }
    public enum SessionListActivity { GenericManager, RegisterArmMenu }
    public class Snapshot<T1, T2>
    {
    }
    public class StringParameter : Agilent.Cdf.Api.UI.Scpi.ScpiParameter
    {
    }
    public enum TypeButton {  }
}
namespace Agilent.Cdf.Api.UI.Gui
{
    public class GuiSessionId : SessionId
    {
    }
}
namespace Agilent.Cdf.Api.UI.Scpi
{
    public class ScpiCommand
    {
    }
    public class ScpiNode
    {
    }
    public class ScpiNumericParameter : Agilent.Cdf.Api.UI.Scpi.ScpiParameter
    {
    }
    public class ScpiParameter
    {
    }
    public class ScpiQuery
    {
    }
}
namespace Agilent.Cdf.Api.UI.UIAdapters
{
    public class GroupCommandUIAction
    {
    }
    public class GroupQueryUIAction
    {
    }
    public class CommandUIAction
    {
    }
    public class QueryUIAction
    {
    }
    public class SettingsGroupUIAdapter
    {
        public class Group
        {
        }
    }
}
namespace FILiteNameSpace
{
    public class CalFileGrid
    {
    }
    public class CalGridAccess
    {
    }
    public class FILite
    {
    }
    public class FISpec
    {
        public enum AnalyzerCategory { CathySA, SA }
        public enum AverageTypeEnum { LOG_AVG, POWER_AVG }
        public enum DetectorModeEnum { AVERAGE, NEGATIVE, NORMAL, POSITIVE, SAMPLE }
        public enum MeasurementTypeEnum { FFT, SWEEP, TNL, ZERO_SPAN, ZSP }
        public enum SaIndependentSourceModeEnum { FRONT_DECOUPLED, INDEP_TRACK, NORMAL_SWEEP }
        public enum TnLDemodTypeEnum { AM, FM_Narrow, FM_Wide }
        public enum TriggerSlopeEnum { TRIG_NEG_EDGE, TRIG_POS_EDGE }
        public enum TriggerTypeEnum { FREE_RUN, TRIG_EXTERN, VIDEO }
        public enum DifFilterShapeEnum { IF_GAUSS_250_CHANNEL, IF_GAUSS_250K_CHANNEL, IF_GAUSS_25K_CHANNEL, IF_GAUSS_2P5K_CHANNEL }
    }
    public enum GridTag { DiagAnDisablePanZoom, DiagAnEnableIncrPntTrace, DiagAnTestPen, DUMP_RADIO_STANDARD_INFO, HWSUP_SPM_DISTANCETOACTION, Preselector, RFPreselector, SA_AIF_FILE_ID, SA_BW250_FILE_ID, SA_BW250k_FILE_ID, SA_BW25k_FILE_ID, SA_BW2p5k_FILE_ID, SA_DIAG_DATA_READY_COUNT, SA_DIAG_DATA_READY_MIN_MS, SA_DIAG_ENABLE_RF_TUNE_LOG, SA_DIAG_FREEZE_PLAYBACK, SA_DIAG_TNL_HANDSHAKE_PING, SA_USE_MAX_BUCKETING, SA_ZM_SOURCE19, UiDiagFeatureLevelModification }
    public class SaResultsFI
    {
    }
}
