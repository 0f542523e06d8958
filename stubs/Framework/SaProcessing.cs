// Stand-in for the instrument framework: SaProcessing (the host program's part that this plug-in calls).

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer
{
    public enum ACPMeasureTypeEnum { Absolute, TotalPower, TotalPowerRef }
    public enum ACPRefTypeEnum { Integrated }
    public enum TraceState { Active, AVERAGE, Average, BLANK, Blank, BlankSpectrum, CLEAR_WRITE, Live, MAX_HOLD, MaxHold, MIN_HOLD, MinHold, Remember, TRACE_AVERAGE, TRACE_BLANK, UpdateThenView, VIEW, Views, Write, Writing }
    public class TraceVec
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public enum FlexiYUnitEnum { dB, dBm, DBM, LINLOG, RelDB }
    public static class UnitsHelper
    {
    }
    public enum YAxisUnit { ABSOLUTE_DBM, dBG, dBm, DBM, dBpT, dBuA_m, dBuV_m, FieldStrengthInVPerM, NoLogscalePercent, PowerInWatts, Undefined, Volt, Watt }
    public enum FlexiXUnitEnum { MakerFlexiXUnitFreq, MakerFlexiXUnitTime }
    public enum Measurement { AVERAGE, BLANK, CLRWR, MAXHOLD, MINHOLD, VIEW }
    public class SaChannelPowerProcessor
    {
    }
    public class SaChanPowProcResults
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
    public static class SI
    {
    }
    public enum Units { POWER }
}
namespace Agilent.Cdf.Api
{
    public class AcpOffsetDefinition
    {
    }
    public static class SharedSA
    {
    }
}
