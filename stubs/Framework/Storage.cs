// Stand-in for the instrument framework: Storage (the host program's part that this plug-in calls).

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
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers
{
    public class StateSnapshot
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public enum FileSystemStorageDevice { Device, instrExternalNand, instrInternalNand, instrLAN, Internal, InternalData, Invalid, LocalFileSystem, PHYSICAL_STORAGE_DEVICE }
    public interface IRecordPlaybackItemSerializer<T> { }
    public class RecordPlayback<T>
    {
    }
    public enum RP_Mode { Playback, Record }
    public static class AsciiData
    {
    }
    public class DiskVolume
    {
    }
}
