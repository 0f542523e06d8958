// Stand-in for the instrument framework: Host (the host program's part that this plug-in calls).

namespace Agilent.CYVOTOR.Explorer.Applications.Common
{
    public enum AppError { AutoscaleFailed, GpsaMechanicalAdcOverRange, MeasFrozenByRecordPlayback, NoCurrentGpsDataRetrieved, RECPLAY_FATAL_ERROR, SessionMgmtConFlict, ValueOutofRange }
    public enum AppStatus { SessionMgmtClosedInformal, SessionMgmtNewInformal }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class CapabilityRegistrar
    {
        public enum Category { HW_CAPABILITY_INDEX, Model }
    }
    public enum FoxHwPlatform { fox, HB, N9030A_TwoBox }
    public class ModelInfo
    {
    }
    public class BitPublishedEventArgs
    {
    }
    public enum DebugFamily { IDE_GUI_Support }
    public class DPrintMsg
    {
    }
    public delegate void EasterEggStateChangeDelegate();
    public class FeatureGuiControl : System.Windows.Forms.UserControl
    {
    }
    public enum GlobalError { AppSettingLimitedToMinMaxRange, CorrectionFile_Open_Failure, CorrectiveActionInclude, CorrectiveActionIs, DualSegMeasInfo, FeatureOperationCompleted, FileManagementError, FileManagementInfo, FolderRenameFailed, MeasExtensionOptionNotInstalled, MeasExtensionRestrictedModeModified, NoMenuForHardkey, RDLCodedErrorMessageInUI, RECPLAY_ERROR, RECPLAY_ERROR_HIT_TRACE_RECORD_LIMIT, Successfully_Read_Correction_File }
    public class GPSLocation
    {
    }
    public enum GuiErrorQueue { QueueChanged }
    public interface IExplorerFeatureHost { }
    public interface IExplorerUIControl { }
    public interface ILicensingService { }
    public static class Language
    {
    }
    public static class LicensingServiceFactory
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
    public enum SourceMode { Tracking }
    public class StatusQueueItem
    {
    }
    public enum SystemStatusIcons { ActiveTrigger }
    public delegate void Translate();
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
namespace Agilent.Cdf.Api
{
    public class SessionId
    {
    }
    public enum StatusSeverity { Error, Failed, Info, Information, Normal, Warning }
}
namespace Agilent.Cdf.Api.UI.Gui
{
    public class GuiSessionId : SessionId
    {
    }
}
