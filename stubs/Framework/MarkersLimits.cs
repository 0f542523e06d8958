// Stand-in for the instrument framework: MarkersLimits (the host program's part that this plug-in calls).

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
}
