// Stand-in for the instrument framework: Graphics (the host program's part that this plug-in calls).
using System;
using System.Collections.Generic;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers
{
    // Passes the marker state to the graph's marker annotations.
    public class MarkerGraphicsHelp
    {
        public MarkerGraphicsHelp(MarkerUISupport support) { Support = support; }

        public MarkerUISupport Support { get; }
        public bool DisableFreqCountAnnotation { get; set; }

        // May run on a worker thread: only stores the marker; the next paint shows it.
        public void UpdateGridMarker(SingleMarkerActionSnapshot marker, SAGraph graph, double xScale)
        {
            MarkerSnapshot[] all = graph.markerAnnotations.Markers;
            if (marker != null && marker.Marker != null && marker.Index >= 0 && marker.Index < all.Length)
            {
                all[marker.Index] = marker.Marker.Clone();
            }
        }

        public void UpdateGridMarkers(double startX, double stopX, int points, double xScale,
            MarkerCollectionSnapshot markers, SAGraph graph, int traceIndex)
        {
            MarkerAnnotations m = graph.markerAnnotations;
            m.StartX = startX;
            m.StopX = stopX;
            m.Points = points;
            m.Markers = markers == null ? new MarkerSnapshot[0] : markers.Clone().Markers;
            m.ActiveMarker = markers == null ? 0 : markers.ActiveMarker;
            m.TraceIndex = traceIndex;
            graph.InvalidateDynamic();
        }

        public void SetGridMarkerBucketAnnotateMode(bool bucketMode, SAGraph graph)
        {
        }
    }

    public static class GraphicsHelp
    {
        public static void SpecifyGridDisplayScale(double referenceLevel, double scalePerDivision, int referencePosition,
            bool isLinear, SAGraph graph, int traceIndex, bool forceUpdate)
        {
            bool changed = graph.ReferenceLevel != referenceLevel || graph.ScalePerDivision != scalePerDivision
                || graph.ReferencePosition != referencePosition || graph.IsLinearScale != isLinear;
            graph.ReferenceLevel = referenceLevel;
            graph.ScalePerDivision = scalePerDivision;
            graph.ReferencePosition = referencePosition;
            graph.IsLinearScale = isLinear;
            if (changed || forceUpdate)
            {
                graph.ReDraw(true);
            }
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics
{
    public enum DisplayType { Simple }
    public enum QueueChangedType { Addition, Removal }
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations
{
    // Text items of one annotation area, keyed by item.
    public class AnnotationTable<TItem>
    {
        private readonly Dictionary<TItem, string> m_text = new Dictionary<TItem, string>();
        private readonly HashSet<TItem> m_dynamic = new HashSet<TItem>();

        public event EventHandler Changed;

        public void WriteAnnotation(TItem item, string text)
        {
            string old;
            m_text.TryGetValue(item, out old);
            m_text[item] = text ?? "";
            if (old != m_text[item] && Changed != null) Changed(this, EventArgs.Empty);
        }

        public string GetAnnotation(TItem item)
        {
            string s;
            return m_text.TryGetValue(item, out s) ? s : "";
        }

        protected void SetDynamicFlag(TItem item, bool dynamic)
        {
            if (dynamic) m_dynamic.Add(item); else m_dynamic.Remove(item);
        }

        public IEnumerable<KeyValuePair<TItem, string>> Items { get { return m_text; } }
    }

    public class MarkerAnnotations
    {
        public double StartX { get; set; }
        public double StopX { get; set; }
        public int Points { get; set; }
        public int TraceIndex { get; set; }
        public MarkerSnapshot[] Markers { get; set; } = new MarkerSnapshot[0];
        public int ActiveMarker { get; set; }

        // Special markers (channel edges) as x values, or as trace point indices.
        public bool SpecialMarkersOn { get; private set; }
        public bool SpecialMarkersByPoint { get; private set; }
        public double SpecialMarker1 { get; private set; }
        public double SpecialMarker2 { get; private set; }

        public void ActivateSpecialMarkers(double x1, double x2)
        {
            SpecialMarkersOn = true; SpecialMarkersByPoint = false; SpecialMarker1 = x1; SpecialMarker2 = x2;
        }

        public void ActivateSpecialMarkers(int point1, int point2)
        {
            SpecialMarkersOn = true; SpecialMarkersByPoint = true; SpecialMarker1 = point1; SpecialMarker2 = point2;
        }

        public void SpecialMarkersOff() { SpecialMarkersOn = false; }
    }
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.Graticule
{
    public enum GraticuleAnnotationItem { Att, CenterOrStart, ExtGain, ResBw, SpanOrStop, SpecialMeasLabel, Swp, TrigLevOrMeasMethod, Vbw }

    public class GraticuleAnnotations : AnnotationTable<GraticuleAnnotationItem>
    {
        public void SetDynamic(GraticuleAnnotationItem item, bool dynamic) { SetDynamicFlag(item, dynamic); }
    }
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel
{
    // Base panel of the graph controls; holds the one general warning line.
    public class FoxPanel : System.Windows.Forms.UserControl
    {
        public string GeneralWarning { get; private set; } = "";

        public void WriteGeneralWarning(string text, bool forceDynamicDraw, bool soundEnabled)
        {
            GeneralWarning = text ?? "";
            Invalidate();
        }
    }

    public enum LeftPanelAnnotationItem { Title, RUN_HOLD_SG, LogParam, Avg, Det, SaSweep, Trg, PA, Corr, SourceOn, ExtIlc, Tacc, REC_PLAY_REC, PlaybackExtraInfo, tlabel, t1, tlabel2, t2, tlabel3, t3, tlabel4, t4 }

    public class LeftPanelAnnotations : AnnotationTable<LeftPanelAnnotationItem>
    {
        public void SetDynanmic(LeftPanelAnnotationItem item, bool dynamic) { SetDynamicFlag(item, dynamic); }
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public enum ApplicationAnnotationMap { ApplicationA }

    public static class FoxGraph
    {
        public enum XYGraphType { LineSimple, AdjacentChannelPower, SpectrogramFullScreen }
        public enum xUnits { freq, time }
        // Called on every paint after the traces to draw overlays (limit lines); sender is the SAGraph,
        // e.ClipRectangle its graticule area (see SAGraph.GraticuleArea / ValueToPoint).
        public delegate void DynamicDrawDelegate(object sender, System.Windows.Forms.PaintEventArgs e);
    }

    public enum MessageRectangle { Primary, Secondary }

    // One ACP offset pair (lower and upper channel) as shown by the bar graph.
    public class OffsetChannelItem
    {
        public OffsetChannelItem(int index) { }

        public YAxisUnit m_powerValuesUnit;
        public bool m_isOffsetOn;
        public string m_OffsetFreqStr;
        public string m_RefBwStr;
        public double m_LowerACP;
        public double m_LowerACPR;
        public double m_UpperACP;
        public double m_UpperACPR;
        public bool m_LowerLimFailure;
        public bool m_UpperLimFailure;
    }

    public enum TraceFormat { SRMON }
    public enum TraceGraphSize { FullScreen, TopHalf, BottomHalf, Channel }
    public enum TraceNumbers { TRACE_A, TRACE_B, TRACE_C, TRACE_D }
    public enum TraceWindowSizeAndPosition { FULL_SCREEN }
}
