// Stand-in for the instrument framework: Scpi (the host program's part that this plug-in calls).

namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class EnumParameter
    {
    }
    public class NumericParameter
    {
    }
    public enum ScpiStatusNumber { ExecutionError, INIT_IGNORED, InitIgnored, MassMemoryStorageDeviceNotPresent, MassStorageError, MissingMedia }
}
namespace Agilent.Cdf.Api.UI
{
    public static class TraceDataScpiHelper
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
    public class StringParameter : Agilent.Cdf.Api.UI.Scpi.ScpiParameter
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
