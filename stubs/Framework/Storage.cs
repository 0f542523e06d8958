// Stand-in for the instrument framework: Storage (file management on a folder of this machine, the record/playback store, saved display state).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Display
{
    /// <summary>One reference line of the display: level, position (division from the top) and scale.</summary>
    public class ScaleRef
    {
        public double ReferenceLevel { get; set; }
        public int ReferencePosition { get; set; }
        public double ScalePerDivision { get; set; }
    }

    /// <summary>Saved display state (XmlSerializer-friendly).</summary>
    public class SaveStateSnapshot
    {
        public ScaleRef[] ScaleRefs { get; set; }
        public int SelectedScaleRefIndex { get; set; }
        public FlexiYUnitEnum RefLevActiveEntryUnit { get; set; }

        public SaveStateSnapshot()
        {
            ScaleRefs = new ScaleRef[0];
        }

        /// <summary>The group that reads/writes the display state held in <paramref name="state"/>.</summary>
        public static DataElementGroup GetSaveGroup(StateGroup state, bool includeScaleRefs)
        {
            DataElement refs = includeScaleRefs ? state.ScaleRefs : new DataElement { ObjectValue = new ScaleRef[0] };
            return new DataElementGroup(typeof(SaveStateSnapshot), refs, state.SelectedScaleRefIndex, state.RefLevActiveEntryUnit);
        }
    }

    /// <summary>The host's display state: scale references and the reference-level entry unit.</summary>
    public class StateGroup : DataElementGroup
    {
        public DataElement ScaleRefs { get; private set; }
        public DataElement SelectedScaleRefIndex { get; private set; }
        public DataElement RefLevActiveEntryUnit { get; private set; }

        public StateGroup(bool withDefaultScaleRef)
        {
            ScaleRefs = new DataElement { ObjectValue = withDefaultScaleRef
                ? new[] { new ScaleRef { ReferenceLevel = 0.0, ReferencePosition = 0, ScalePerDivision = 10.0 } }
                : new ScaleRef[0] };
            SelectedScaleRefIndex = new DataElement { ObjectValue = 0 };
            RefLevActiveEntryUnit = new DataElement { ObjectValue = FlexiYUnitEnum.dBm };
            Populate(typeof(SaveStateSnapshot), ScaleRefs, SelectedScaleRefIndex, RefLevActiveEntryUnit);
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers
{
    /// <summary>Reads a saved display state back into its parts.</summary>
    public class StateSnapshot
    {
        public Display.ScaleRef[] ScaleRefs { get; set; }
        public int SelectedScaleRefIndex { get; set; }
        public FlexiYUnitEnum RefLevActiveEntryUnit { get; set; }

        public StateSnapshot()
        {
            ScaleRefs = new Display.ScaleRef[0];
        }

        public Display.ScaleRef SelectedScaleRef
        {
            get { return ScaleRefs[Math.Max(0, Math.Min(SelectedScaleRefIndex, ScaleRefs.Length - 1))]; }
        }

        public void ExtractFromSaveState(Display.SaveStateSnapshot saved)
        {
            ScaleRefs = saved.ScaleRefs ?? new Display.ScaleRef[0];
            SelectedScaleRefIndex = saved.SelectedScaleRefIndex;
            RefLevActiveEntryUnit = saved.RefLevActiveEntryUnit;
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement
{
    public enum AsciiFileFormat { CSV }

    /// <summary>One entry of a file or folder list.</summary>
    public class FileListClass
    {
        public string FileName { get; set; }
        public string FullPathName { get; set; }
        public DateTime Date { get; set; }
        public long Size { get; set; }
        public bool IsFolder { get; set; }

        public FileListClass() { }

        public FileListClass(FileSystemInfo info)
        {
            FileName = info.Name;
            FullPathName = info.FullName;
            Date = info.LastWriteTime;
            IsFolder = info is DirectoryInfo;
            Size = IsFolder ? FileManagementUISupport.FileBytesInDirectory((DirectoryInfo)info) : ((FileInfo)info).Length;
        }
    }

    /// <summary>A modal list of files/folders to pick from (plain WinForms).</summary>
    public class FileListControl : Form
    {
        public enum FileListType { General, Corrections, Session }
        public enum ListType { GeneralFreeFormFiles, SessionEnable, SessionManage }
        public delegate bool ListViewCopyAllDelegate(FileSystemStorageDevice targetDevice);
        public delegate bool ListViewCopyItemDelegate(string fileName, FileSystemStorageDevice targetDevice);
        public delegate List<FileListClass> ListViewRemoveItemDelegate(string fileName);
        public delegate List<FileListClass> ListViewRenameFolderDelegate(string folderName);
        public delegate List<FileListClass> ListViewSortDelegate(string fileName);

        public event ListViewCopyAllDelegate ListViewCopyAll;
        public event ListViewCopyItemDelegate ListViewCopyItem;
        public event ListViewRemoveItemDelegate ListViewRemoveItem;
        public event ListViewRenameFolderDelegate ListViewRenameFolder;
        public event ListViewSortDelegate ListViewSortByDate;
        public event ListViewSortDelegate ListViewSortByName;
        public event ListViewSortDelegate ListViewSortBySize;

        private readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill };
        private readonly Label m_header = new Label { Dock = DockStyle.Top, Height = 40 };
        private List<FileListClass> m_files = new List<FileListClass>();

        public FileListControl(int fileListType)
        {
            SelectedIndex = -1;
            SelectedString = "";
            Controls.Add(m_list);
            Controls.Add(m_header);
            m_list.DoubleClick += (s, e) => Choose();
            m_list.KeyDown += List_KeyDown;
        }

        public ListType Kind { get; private set; }
        public bool ShowDeviceIcon { get; set; }
        public bool ShowFolderIcon { get; set; }
        public int SelectedIndex { get; private set; }
        public string SelectedString { get; private set; }
        public List<FileListClass> GetFileList { get { return m_files; } }

        public void InitializeList(List<FileListClass> files, string instructions, string headerMinor, string headerMajor,
            string nameColumn, string dateColumn, ListType kind, SessionId session)
        {
            Kind = kind;
            Text = headerMajor;
            m_header.Text = headerMinor + "  " + headerMajor + Environment.NewLine + instructions;
            Fill(files);
        }

        private void Fill(List<FileListClass> files)
        {
            m_files = files ?? new List<FileListClass>();
            m_list.Items.Clear();
            foreach (FileListClass f in m_files)
                m_list.Items.Add(f.FileName + "    " + f.Date.ToString("u"));
            if (m_files.Count > 0) m_list.SelectedIndex = 0;
        }

        private string Current { get { return m_list.SelectedIndex >= 0 ? m_files[m_list.SelectedIndex].FileName : ""; } }

        /// <summary>Takes the highlighted entry as the choice and closes.</summary>
        public void Choose()
        {
            SelectedIndex = m_list.SelectedIndex;
            SelectedString = SelectedIndex >= 0 ? m_files[SelectedIndex].FileName : "";
            DialogResult = DialogResult.OK;
            Close();
        }

        // Keys: Enter choose, Delete remove, N/D/S sort by name/date/size, C copy item, A copy all (to the internal data device).
        private void List_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter: Choose(); break;
                case Keys.Escape: Close(); break;
                case Keys.Delete: if (ListViewRemoveItem != null) Fill(ListViewRemoveItem(Current)); break;
                case Keys.N: if (ListViewSortByName != null) Fill(ListViewSortByName(Current)); break;
                case Keys.D: if (ListViewSortByDate != null) Fill(ListViewSortByDate(Current)); break;
                case Keys.S: if (ListViewSortBySize != null) Fill(ListViewSortBySize(Current)); break;
                case Keys.R: if (ListViewRenameFolder != null) Fill(ListViewRenameFolder(Current)); break;
                case Keys.C: if (ListViewCopyItem != null) ListViewCopyItem(Current, FileSystemStorageDevice.InternalData); break;
                case Keys.A: if (ListViewCopyAll != null) ListViewCopyAll(FileSystemStorageDevice.InternalData); break;
            }
        }
    }

    /// <summary>
    /// File management on this machine: every storage device is a sub-folder (named after the device)
    /// of <see cref="StorageRoot"/>, which the host sets to its user storage path.
    /// </summary>
    public class FileManagementUISupport
    {
        private static readonly FileManagementUISupport s_instance = new FileManagementUISupport();
        private static string s_root;

        /// <summary>Root folder of all devices: the registered host's UserStoragePath unless set here.</summary>
        public static string StorageRoot
        {
            get
            {
                if (s_root != null) return s_root;
                var host = CapabilityRegistrar.Instance.GetGlobal(typeof(IExplorerFeatureHost)) as IExplorerFeatureHost;
                return host != null && host.UserStoragePath != null ? host.UserStoragePath : Directory.GetCurrentDirectory();
            }
            set { s_root = value; }
        }

        public static FileManagementUISupport GlobalInstance()
        {
            return s_instance;
        }

        public static string DeviceName(FileSystemStorageDevice device)
        {
            switch (device)
            {
                case FileSystemStorageDevice.instrExternalNand: return "SD Card";
                case FileSystemStorageDevice.instrLAN: return "USB";
                case FileSystemStorageDevice.Invalid: return "Invalid";
                default: return "Internal";
            }
        }

        /// <summary>The device's folder followed by <paramref name="tail"/> as written (null/"" for the device folder itself).</summary>
        public static string DevicePathName(FileSystemStorageDevice device, string tail)
        {
            return Path.Combine(StorageRoot, device.ToString()) + (tail ?? "");
        }

        private static bool IsRemovable(FileSystemStorageDevice device)
        {
            return device == FileSystemStorageDevice.instrExternalNand || device == FileSystemStorageDevice.instrLAN;
        }

        /// <summary>
        /// Internal devices are always present (their folder is made on demand); removable ones
        /// (SD card, USB) are present when their folder exists.
        /// </summary>
        public static bool VerifyMediaExists(FileSystemStorageDevice device, string name)
        {
            if (device == FileSystemStorageDevice.Invalid) return false;
            string dir = StoragePath.Native(DevicePathName(device, null));
            if (IsRemovable(device)) return Directory.Exists(dir);
            Directory.CreateDirectory(dir);
            return true;
        }

        /// <summary>"" is the internal memory (always present); otherwise the accessor path (e.g. "\Storage Card") must exist.</summary>
        public static bool VerifyMediaExists(string fileSystemAccessor)
        {
            return string.IsNullOrEmpty(fileSystemAccessor) || Directory.Exists(StoragePath.Native(fileSystemAccessor));
        }

        public static long FileBytesInDirectory(string path)
        {
            return FileBytesInDirectory(new DirectoryInfo(StoragePath.Native(path)));
        }

        public static long FileBytesInDirectory(DirectoryInfo dir)
        {
            if (!dir.Exists) return 0;
            return dir.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        /// <summary>The files and/or folders in the device's <paramref name="folder"/>, sorted by name.</summary>
        public static List<FileListClass> GetFolderList(FileSystemStorageDevice device, string folder, bool includeFiles, bool includeFolders)
        {
            var list = new List<FileListClass>();
            var dir = new DirectoryInfo(StoragePath.Native(DevicePathName(device, folder)));
            if (!dir.Exists) return list;
            if (includeFolders) list.AddRange(dir.GetDirectories().Select(d => new FileListClass(d)));
            if (includeFiles) list.AddRange(dir.GetFiles().Select(f => new FileListClass(f)));
            return DoSortByName(list, true);
        }

        public static List<FileListClass> DoSortByName(List<FileListClass> list, bool ascending)
        {
            return Sorted(list, ascending, l => l.OrderBy(f => f.FileName, StringComparer.OrdinalIgnoreCase));
        }

        public static List<FileListClass> DoSortByDate(List<FileListClass> list, bool ascending)
        {
            return Sorted(list, ascending, l => l.OrderBy(f => f.Date));
        }

        public static List<FileListClass> DoSortBySize(List<FileListClass> list, bool ascending)
        {
            return Sorted(list, ascending, l => l.OrderBy(f => f.Size));
        }

        private static List<FileListClass> Sorted(List<FileListClass> list, bool ascending,
            Func<IEnumerable<FileListClass>, IEnumerable<FileListClass>> order)
        {
            var sorted = order(list).ToList();
            if (!ascending) sorted.Reverse();
            list.Clear();
            list.AddRange(sorted);
            return list;
        }

        /// <summary>
        /// The file to save a correction table to: <paramref name="subfolder"/> (the full folder, the
        /// device's prefix included, as the caller reads its list from) plus the current name (or
        /// "Untitled") with <paramref name="extension"/>; <paramref name="chosenName"/>
        /// receives the bare file name. The folder is created if needed.
        /// </summary>
        public string GetCableFileToSave(FileSystemStorageDevice device, SessionId session, string extension,
            string currentFile, string subfolder, ref string chosenName)
        {
            string name = string.IsNullOrEmpty(currentFile) ? "Untitled" : Path.GetFileNameWithoutExtension(currentFile);
            Directory.CreateDirectory(StoragePath.Native(subfolder));
            chosenName = name + extension;
            return subfolder + "\\" + chosenName;
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    /// <summary>The SA writes Windows paths; on other systems this store uses them with '/' separators.</summary>
    internal static class StoragePath
    {
        public static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' || path == null ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }

    /// <summary>Storage devices; Internal is the framework's other name of the internal memory (instrInternalNand).</summary>
    public enum FileSystemStorageDevice { Device, instrExternalNand, instrInternalNand, instrLAN, InternalData, Invalid, LocalFileSystem, PHYSICAL_STORAGE_DEVICE, Internal = instrInternalNand }

    /// <summary>Writes/reads one fixed-size record of T.</summary>
    public interface IRecordPlaybackItemSerializer<T>
    {
        void RecordOut(BinaryWriter writer, T data);
        bool RecordIn(BinaryReader reader, ref T data);
        T RecordIn(BinaryReader reader);
        T Copy(T src, ref T dst);
        int ItemRecordSize();
    }

    public enum RP_Mode { Idle, Playback, Record }

    /// <summary>
    /// Record/playback store: items are serialized as fixed-size records into the file
    /// "&lt;path&gt;/&lt;name&gt;/&lt;name&gt;.&lt;extension&gt;". Playback reads them back in order from the play position.
    /// </summary>
    public class RecordPlayback<T> where T : class
    {
        private IRecordPlaybackItemSerializer<T> m_serializer;
        private string m_file;
        private int m_recordSize;

        public RP_Mode Mode { get; private set; }
        public int PlayPosition { get; private set; }
        public int MaxItemsInStorage { get; set; }
        public int TotalItemsInStorage { get; private set; }
        public bool HadFatalError { get; private set; }
        public event EventHandler FatalErrorEvent;

        /// <summary>
        /// blockSize, maxInMemory and ioThreadPriority tune the instrument's disk writer; this store
        /// writes every item straight through. maxStorage is the initial MaxItemsInStorage.
        /// </summary>
        public void Configure(string path, string extension, int blockSize, int maxStorage, int maxInMemory,
            int ioThreadPriority, IRecordPlaybackItemSerializer<T> serializer, string name)
        {
            m_serializer = serializer;
            m_recordSize = serializer.ItemRecordSize();
            string dir = Path.Combine(StoragePath.Native(path), name);
            m_file = Path.Combine(dir, name + "." + extension);
            MaxItemsInStorage = maxStorage;
            Mode = RP_Mode.Idle;
            PlayPosition = 0;
            HadFatalError = false;
            try
            {
                Directory.CreateDirectory(dir);
                TotalItemsInStorage = File.Exists(m_file) ? (int)(new FileInfo(m_file).Length / m_recordSize) : 0;
            }
            catch (IOException) { Fatal(); }
            catch (UnauthorizedAccessException) { Fatal(); }
        }

        private void Fatal()
        {
            HadFatalError = true;
            FatalErrorEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Record(bool on)
        {
            if (on) Mode = RP_Mode.Record;
            else if (Mode == RP_Mode.Record) Mode = RP_Mode.Idle;
        }

        public void Playback(bool on)
        {
            if (on) Mode = RP_Mode.Playback;
            else if (Mode == RP_Mode.Playback) Mode = RP_Mode.Idle;
        }

        /// <summary>Appends an item; a full store (MaxItemsInStorage) or a write failure is a fatal error.</summary>
        public void Add(T item)
        {
            if (TotalItemsInStorage >= MaxItemsInStorage) { Fatal(); return; }
            try
            {
                using (var fs = new FileStream(m_file, FileMode.OpenOrCreate, FileAccess.Write))
                using (var bw = new BinaryWriter(fs))
                {
                    fs.Seek((long)TotalItemsInStorage * m_recordSize, SeekOrigin.Begin);
                    m_serializer.RecordOut(bw, item);
                    long written = fs.Position - (long)TotalItemsInStorage * m_recordSize;
                    for (long pad = written; pad < m_recordSize; pad++) bw.Write((byte)0);
                }
                TotalItemsInStorage++;
            }
            catch (IOException) { Fatal(); }
            catch (UnauthorizedAccessException) { Fatal(); }
        }

        /// <summary>Reads the item at the play position and advances it; reading past the end is a fatal error (a zeroed item is returned).</summary>
        public T Get()
        {
            if (PlayPosition < 0 || PlayPosition >= TotalItemsInStorage)
            {
                Fatal();
                return m_serializer.RecordIn(new BinaryReader(new MemoryStream(new byte[m_recordSize])));
            }
            try
            {
                using (var fs = new FileStream(m_file, FileMode.Open, FileAccess.Read))
                using (var br = new BinaryReader(fs))
                {
                    fs.Seek((long)PlayPosition * m_recordSize, SeekOrigin.Begin);
                    T item = m_serializer.RecordIn(br);
                    PlayPosition++;
                    return item;
                }
            }
            catch (IOException)
            {
                Fatal();
                return m_serializer.RecordIn(new BinaryReader(new MemoryStream(new byte[m_recordSize])));
            }
        }

        /// <summary>Moves the play position; the position is clamped to the stored items and handed back.</summary>
        public void AdvanceToPosition(ref int position)
        {
            position = Math.Max(0, Math.Min(position, TotalItemsInStorage - 1));
            PlayPosition = position;
        }

        public bool IsEndPosition()
        {
            return PlayPosition >= TotalItemsInStorage;
        }

        public void Clear()
        {
            try
            {
                if (m_file != null && File.Exists(m_file)) File.Delete(m_file);
            }
            catch (IOException) { Fatal(); return; }
            TotalItemsInStorage = 0;
            PlayPosition = 0;
            HadFatalError = false;
        }
    }

    /// <summary>Trace result export as CSV text.</summary>
    public static class AsciiData
    {
        /// <summary>
        /// Header lines (version, format, unit, extra header lines), then one row per point:
        /// point number, x value, and one column per trace. The x axis runs linearly from
        /// start[0] to stop[0] unless <paramref name="xValues"/> gives it.
        /// </summary>
        public static string GetResultDataCSV(double[][] traces, int numSegments, Measurement[] measures, double[] start, double[] stop,
            Units units, YAxisUnit yUnit, TraceFormat format, string version, double[] xValues, string title, string[] headerLines)
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            var sb = new StringBuilder();
            sb.AppendLine("Version," + version);
            if (!string.IsNullOrEmpty(title)) sb.AppendLine("Title," + title);
            sb.AppendLine("Format," + format + ",Units," + units + ",YUnit," + yUnit + ",Segments," + numSegments);
            foreach (string h in headerLines ?? new string[0]) sb.AppendLine(h);
            sb.Append("Point,X");
            for (int t = 0; t < traces.Length; t++) sb.Append(",Trace" + (t + 1) + " " + measures[t]);
            sb.AppendLine();
            int n = traces.Length == 0 ? 0 : traces.Max(tr => tr.Length);
            for (int i = 0; i < n; i++)
            {
                double x = xValues != null && i < xValues.Length ? xValues[i]
                    : (n > 1 ? start[0] + i * (stop[0] - start[0]) / (n - 1) : start[0]);
                sb.Append((i + 1).ToString(inv)).Append(',').Append(x.ToString("R", inv));
                foreach (double[] tr in traces) sb.Append(',').Append(i < tr.Length ? tr[i].ToString("R", inv) : "");
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }

    /// <summary>Free space of the volume that holds a path.</summary>
    public class DiskVolume
    {
        private readonly string m_path;

        public DiskVolume(string path)
        {
            m_path = path;
        }

        public ulong FreeBytesAvailable
        {
            get
            {
                string full = Path.GetFullPath(StoragePath.Native(m_path));
                return (ulong)new DriveInfo(Path.GetPathRoot(full)).AvailableFreeSpace;
            }
        }
    }
}
