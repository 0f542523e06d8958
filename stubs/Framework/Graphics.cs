// Stand-in for the instrument framework: Graphics (the host program's part that this plug-in calls).

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers
{
    public class MarkerGraphicsHelp
    {
    }
    public static class GraphicsHelp
    {
    }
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
    public enum LeftPanelAnnotationItem { Avg, Corr, Det, ExtIlc, LogParam, PA, PlaybackExtraInfo, REC_PLAY_REC, RUN_HOLD_SG, SaSweep, SourceOn, t1, t2, t3, t4, Tacc, Title, tlabel, tlabel2, tlabel3, tlabel4, Trg }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public enum ApplicationAnnotationMap { ApplicationA }
    public enum FoxGraph { xUnits }
    public enum MessageRectangle { Primary, Secondary }
    public class OffsetChannelItem
    {
    }
    public enum TraceFormat { SRMON }
    public enum TraceGraphSize { BottomHalf, Channel, FullScreen, TopHalf }
    public enum TraceNumbers { TRACE_A, TRACE_D }
    public enum TraceWindowSizeAndPosition { FULL_SCREEN }
}
