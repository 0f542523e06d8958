// Stand-in for the instrument framework: Host (the host program's part that this plug-in calls).
using System;
using System.Collections.Generic;

namespace Agilent.CYVOTOR.Explorer.Applications.Common
{
    public enum AppError { AutoscaleFailed, GpsaMechanicalAdcOverRange, MeasFrozenByRecordPlayback, NoCurrentGpsDataRetrieved, RECPLAY_FATAL_ERROR, SessionMgmtConFlict, ValueOutofRange }
    public enum AppStatus { SessionMgmtClosedInformal, SessionMgmtNewInformal }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    using Agilent.Cdf.Api;
    using Agilent.CYVOTOR.Interfaces;

    // The host's registry of shared services: global ones by type, indexed ones by category.
    public class CapabilityRegistrar
    {
        public enum Category { HW_CAPABILITY_INDEX, Model }

        public static CapabilityRegistrar Instance { get; } = new CapabilityRegistrar();

        readonly Dictionary<Type, object> m_globals = new Dictionary<Type, object>();
        readonly Dictionary<KeyValuePair<Category, int>, object> m_indexed = new Dictionary<KeyValuePair<Category, int>, object>();

        public void RegisterGlobal(Type type, object capability)
        {
            lock (m_globals) m_globals[type] = capability;
        }

        public object GetGlobal(Type type)
        {
            lock (m_globals) return m_globals.TryGetValue(type, out object o) ? o : null;
        }

        public void Register(Category category, int index, object capability)
        {
            lock (m_indexed) m_indexed[new KeyValuePair<Category, int>(category, index)] = capability;
        }

        public object Get(Category category, int index, Type type)
        {
            lock (m_indexed)
            {
                m_indexed.TryGetValue(new KeyValuePair<Category, int>(category, index), out object o);
                return type.IsInstanceOfType(o) ? o : null;
            }
        }
    }

    public enum FoxHwPlatform { fox, HB, N9030A_TwoBox }

    // The plain handheld platform; no other platform can be chosen.
    public sealed class ModelInfo
    {
        public FoxHwPlatform HwPlatform { get { return FoxHwPlatform.fox; } }
    }

    public class BitPublishedEventArgs : EventArgs
    {
        public BitPublishedEventArgs(int statusNumber) { StatusNumber = statusNumber; }
        public int StatusNumber { get; }
    }

    public class GuiStatusSystem
    {
        public event EventHandler<BitPublishedEventArgs> BitPublished;
    }

    public enum DebugFamily { IDE_GUI_Support }

    // Debug print channel; lines go to the debug listeners, not to the host's output.
    public class DPrintMsg
    {
        readonly string m_prefix;

        public DPrintMsg(int family, string name) { m_prefix = name + "[" + family + "]: "; }
        public DPrintMsg(DebugFamily family, string name) : this((int)family, name) { }

        public void p(string text) { System.Diagnostics.Debug.WriteLine(m_prefix + text); }
        public void p0(string text) { p(text); }
        public void p0(string format, object arg0) { p(string.Format(format, arg0)); }
        public void p1(string text) { p(text); }
        public void p1(string format, object arg0, object arg1, object arg2) { p(string.Format(format, arg0, arg1, arg2)); }
    }

    public delegate void EasterEggStateChangeDelegate(EasterEggSTATE newEggState);

    public class EasterEggStatus
    {
        EasterEggSTATE m_state = EasterEggSTATE.Start;
        public event EasterEggStateChangeDelegate EasterEggStateChange;

        public EasterEggSTATE CurrentEasterEggState
        {
            get { return m_state; }
            set
            {
                if (m_state == value) return;
                m_state = value;
                EasterEggStateChange?.Invoke(value);
            }
        }
    }

    public class PowerStatusMonitor
    {
        public event PowerProfileChangeDelegate PowerProfileChange;
    }

    public class BuildInfo
    {
        public BuildInfo(string version) { Version = version; }
        public string Version { get; }
    }

    // A feature's window as the host embeds it.
    public class FeatureGuiControl : System.Windows.Forms.UserControl
    {
        public FeatureGuiControl(ExplorerUISupport support, string name)
        {
            Name = name;
            GuiSessionId = new Agilent.Cdf.Api.UI.Gui.GuiSessionId();
            GuiStatusSystem = new GuiStatusSystem();
            StatusStrip = new System.Windows.Forms.StatusStrip();
            Controls.Add(StatusStrip);
        }

        public Agilent.Cdf.Api.UI.Gui.GuiSessionId GuiSessionId { get; }
        public GuiStatusSystem GuiStatusSystem { get; }
        public System.Windows.Forms.StatusStrip StatusStrip { get; }
    }

    public enum GlobalError { AppSettingLimitedToMinMaxRange, CorrectionFile_Open_Failure, CorrectiveActionInclude, CorrectiveActionIs, DualSegMeasInfo, FeatureOperationCompleted, FileManagementError, FileManagementInfo, FolderRenameFailed, MeasExtensionOptionNotInstalled, MeasExtensionRestrictedModeModified, NoMenuForHardkey, RDLCodedErrorMessageInUI, RECPLAY_ERROR, RECPLAY_ERROR_HIT_TRACE_RECORD_LIMIT, Successfully_Read_Correction_File }

    public class GPSLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime DateTime { get; set; }
        public long MsSinceLastRead { get; set; }
    }

    // The host's one place for published messages: every Publish / PublishEverywhere /
    // PublishSCPIOnly ends up here as an item, announced through QueueChanged.
    public static class GuiErrorQueue
    {
        public static event EventHandler<QueueChangedEventArgs> QueueChanged;

        public static void Add(StatusQueueItem item)
        {
            QueueChanged?.Invoke(null, new QueueChangedEventArgs(Agilent.CYVOTOR.Explorer.Gui.LLGraphics.QueueChangedType.Addition, item));
        }
    }

    public interface IExplorerFeatureHost
    {
        BuildInfo BuildInfo { get; }
        EasterEggStatus EasterEggStatus { get; }
        PowerStatusMonitor PowerStatus { get; }
        string UserStoragePath { get; }
        void ClearSystemStatusIconTray();
        void DisplayErrorQueueItem(StatusQueueItem item);
        void EnableSystemStatusIcon(SystemStatusIcons icon, bool enable);
        Agilent.CYVOTOR.Explorer.Softkey.SoftkeyMenuDefinition GetSystemPresetMenu();
    }

    // What the host calls on a feature's window.
    public interface IExplorerUIControl
    {
        void Activate(bool activate, bool afterRestore);
        void OnHardkeyPress(Hardkey key);
        string GetResultData(Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement.AsciiFileFormat format, SessionId session);
    }

    public interface ILicensingService
    {
        bool IsFeatureLicensed(string feature);
        double GetLicensedMaximumFrequencyRange();
    }

    // The licensing stand-in: refuses every feature and licenses no frequency range, always.
    public sealed class LicensingServiceFactory
    {
        static readonly LicensingServiceFactory s_factory = new LicensingServiceFactory();
        static readonly ILicensingService s_service = new RefusingLicensingService();

        LicensingServiceFactory() { }

        public static LicensingServiceFactory GetFactory() { return s_factory; }

        public ILicensingService GetLicensingService() { return s_service; }

        sealed class RefusingLicensingService : ILicensingService
        {
            public bool IsFeatureLicensed(string feature) { return false; }
            public double GetLicensedMaximumFrequencyRange() { return 0.0; }
        }
    }

    public delegate string Translate(string text);

    // No translation tables: the translator returns each text unchanged.
    public static class Language
    {
        public static event EventHandler CultureChanged;

        public static void FireCultureChanged()
        {
            CultureChanged?.Invoke(null, EventArgs.Empty);
        }

        public static Translate GetTranslator()
        {
            return text => text;
        }
    }

    // No speaker: each sound request goes to the debug listeners.
    public static class PlaySounds
    {
        public enum SoundCategory { CommandCompleted, CommandFailed, Completion, Error }

        public static void Message(SoundCategory category)
        {
            System.Diagnostics.Debug.WriteLine("sound: " + category);
        }
    }

    public sealed class PowerProfile
    {
        public static readonly PowerProfile HighAccuracy = new PowerProfile("HighAccuracy");
        public static readonly PowerProfile Low = new PowerProfile("Low");
        public static readonly PowerProfile Normal = new PowerProfile("Normal");

        readonly string m_name;
        PowerProfile(string name) { m_name = name; }
        public override string ToString() { return m_name; }
    }

    public delegate void PowerProfileChangeDelegate(PowerProfile newProfile, SessionId session);
    public enum PresetFlavor { OnUserPauseUserPause, OnUserRespectSweepSetting }

    public class QueueChangedEventArgs : EventArgs
    {
        public QueueChangedEventArgs(Agilent.CYVOTOR.Explorer.Gui.LLGraphics.QueueChangedType type, StatusQueueItem item)
        {
            QueueChangedType = type;
            QueueItem = item;
        }

        public Agilent.CYVOTOR.Explorer.Gui.LLGraphics.QueueChangedType QueueChangedType { get; }
        public StatusQueueItem QueueItem { get; }
    }

    // One published message: severity, number (the code's value), text; ScpiOnly when the
    // feature published it for the SCPI client only.
    public class StatusQueueItem
    {
        public StatusQueueItem(StatusSeverity severity, int number, string text, bool scpiOnly)
        {
            Severity = severity;
            Number = number;
            Text = text;
            ScpiOnly = scpiOnly;
        }

        public StatusSeverity Severity { get; }
        public int Number { get; }
        public string Text { get; }
        public bool ScpiOnly { get; }

        public override string ToString()
        {
            return Severity + ": " + Number + ",\"" + Text + "\"";
        }
    }

    public enum SystemStatusIcons { ActiveTrigger }
}
namespace Agilent.CYVOTOR.Interfaces
{
    using Agilent.Cdf.Api;
    using Agilent.Cdf.Api.UI;
    using Agilent.CYVOTOR.Explorer.Applications.Common;
    using Agilent.CYVOTOR.Explorer.Utility;

    public enum EasterEggSTATE { Completed, EasterEggAlwaysOn, EasterEggOn, Start }

    // Base of a feature's UI support: the host presets it, powers it on and disposes it.
    public class ExplorerUISupport : IDisposable
    {
        public ExplorerUISupport(IFeatureController controller) { }

        public virtual string Name { get; set; }

        public event EventHandler Disposed;

        public virtual void Preset(SessionId session, PresetFlavor pflavor) { }

        public virtual void PowerOnInit(SessionId session)
        {
            Preset(session, PresetFlavor.OnUserRespectSweepSetting);
        }

        public void PublishSCPIOnly(SessionId session, StatusSeverity severity, AppError error)
        {
            GuiErrorQueue.Add(new StatusQueueItem(severity, (int)error, error.ToString(), true));
        }

        public void Dispose()
        {
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum Hardkey { BW_Avg, Freq, Limits, Marker, MeasEntry, Menu, MkrFunc, PeakSearch, Setup, Span_X_Scale, StopHold, Sweep, Trace_Detector }

    // What the host calls on a loaded application.
    public interface IApplication
    {
        void Initialize();
        void Finalize();
        FeatureGuiControl GetCdfControl();
        IExplorerUIControl GetExplorerControl();
        ExplorerUISupport GetUISupport();
        ExplorerFeatureScpi GetFeatureScpi(ApplicationScpiEngine scpiChannel);
        string getName();
        void powerOnInit(SessionId id);
        List<string> Save(string fileName, bool saveTraces, SessionId session);
        void Recall(string path, SessionId session);
    }

    public interface IGPS
    {
        GPSLocation GPSLocation { get; }
        bool IsStale(ref GPSLocation location);
    }
}
namespace Agilent.Cdf.Api
{
    using Agilent.CYVOTOR.Explorer.Utility;

    // A client session (GUI or SCPI). Publishing puts the message into the host's GuiErrorQueue.
    public class SessionId
    {
        int m_pending;

        public void Publish(StatusSeverity severity, Enum status)
        {
            GuiErrorQueue.Add(new StatusQueueItem(severity, Convert.ToInt32(status), status.ToString(), false));
        }

        public void Publish(StatusSeverity severity, GlobalError status, GlobalError detail, string text)
        {
            string head = status == detail ? status.ToString() : status + "; " + detail;
            GuiErrorQueue.Add(new StatusQueueItem(severity, (int)status, head + "; " + text, false));
        }

        public static void PublishEverywhere(StatusSeverity severity, Enum status)
        {
            GuiErrorQueue.Add(new StatusQueueItem(severity, Convert.ToInt32(status), status.ToString(), false));
        }

        public void OverlappedOperationStarted() { System.Threading.Interlocked.Increment(ref m_pending); }
        public void OverlappedOperationCompleted() { System.Threading.Interlocked.Decrement(ref m_pending); }

        // Overlapped operations started on this session and not yet completed.
        public int PendingOperations { get { return System.Threading.Volatile.Read(ref m_pending); } }
    }
    public enum StatusSeverity { Error, Failed, Info, Information, Normal, Warning }
}
namespace Agilent.Cdf.Api.UI.Gui
{
    public class GuiSessionId : SessionId
    {
    }
}
