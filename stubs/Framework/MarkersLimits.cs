// Stand-in for the instrument framework: MarkersLimits (the shared marker and limit-line components the SA plugs into).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.Cdf.Api.UI.Scpi;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel;
using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines
{
    /// <summary>One corner of a limit line.</summary>
    public class LimitLinePoint
    {
        public double X { get; set; }
        public double Y { get; set; }

        public LimitLinePoint Clone() { return (LimitLinePoint)MemberwiseClone(); }
    }

    /// <summary>One limit line: an upper or lower bound through its points (linear between them).</summary>
    public class LimitLine
    {
        public bool LimitEnabled { get; set; }
        public bool IsUpperLimit { get; set; }
        public bool TestEnabled { get; set; }
        public LimitLinePoint[] Points { get; set; }

        public LimitLine()
        {
            Points = new LimitLinePoint[0];
        }

        public LimitLine Clone()
        {
            var c = (LimitLine)MemberwiseClone();
            c.Points = (Points ?? new LimitLinePoint[0]).Select(p => p.Clone()).ToArray();
            return c;
        }

        /// <summary>The line's value at x, or NaN outside its points.</summary>
        public double ValueAt(double x)
        {
            LimitLinePoint[] p = Points;
            if (p == null || p.Length == 0 || x < p[0].X || x > p[p.Length - 1].X) return double.NaN;
            for (int i = 1; i < p.Length; i++)
            {
                if (x <= p[i].X)
                {
                    double dx = p[i].X - p[i - 1].X;
                    return dx == 0 ? Math.Max(p[i].Y, p[i - 1].Y) : p[i - 1].Y + (x - p[i - 1].X) * (p[i].Y - p[i - 1].Y) / dx;
                }
            }
            return p[p.Length - 1].Y;
        }
    }

    /// <summary>The limit lines of one set (XmlSerializer-friendly).</summary>
    public class LimitLinesSnapshot
    {
        public LimitLine[] LimitLineCollection { get; set; }
        public bool WarningOnFail { get; set; }

        public LimitLinesSnapshot()
        {
            LimitLineCollection = new LimitLine[0];
        }
    }

    /// <summary>A data element holding a LimitLine[] that hands out and takes copies.</summary>
    internal class LimitLineArrayElement : DataElement
    {
        public LimitLineArrayElement(LimitLine[] lines) { m_value = Copy(lines); }
        public override Type ValueType { get { return typeof(LimitLine[]); } }
        public override object ObjectValue
        {
            get { return Copy((LimitLine[])m_value); }
            set { m_value = Copy((LimitLine[])value); OnValueChanged(); }
        }
        static LimitLine[] Copy(LimitLine[] l) { return l == null ? new LimitLine[0] : l.Select(x => x == null ? new LimitLine() : x.Clone()).ToArray(); }
    }

    public interface GeneralLimitLines
    {
        event EventHandler GroupChanged;
    }

    public interface FreqMaskTrigLimitLines
    {
        event EventHandler GroupChanged;
    }

    /// <summary>The settings of one limit-line set, bound to LimitLinesSnapshot.</summary>
    public class LimitLinesGroup : DataElementGroup, GeneralLimitLines, FreqMaskTrigLimitLines
    {
        public DataElement Lines { get; private set; }
        public DataElement WarningOnFail { get; private set; }

        public LimitLinesGroup(int numLines, bool upperFirst)
        {
            var lines = new LimitLine[numLines];
            for (int i = 0; i < numLines; i++)
                lines[i] = new LimitLine { IsUpperLimit = (i % 2 == 0) == upperFirst, TestEnabled = true };
            Lines = new LimitLineArrayElement(lines);
            WarningOnFail = new DataElement { ObjectValue = false };
            Populate(typeof(LimitLinesSnapshot), Lines, WarningOnFail);
        }
    }

    /// <summary>Operations on one limit-line set: change notification, recall, units and the limit test.</summary>
    public class LimitLineUISupport
    {
        public delegate void ChangeDelegate(LimitLinesSnapshot state, SessionId session);

        public event ChangeDelegate LimitLineChange;

        public LimitLineUISupport(LimitLinesGroup settings, int maxPointsPerLine, bool isFreqMaskTrigger)
        {
            Settings = settings;
            MaxPointsPerLine = maxPointsPerLine;
            IsFreqMaskTrigger = isFreqMaskTrigger;
            LineAmplUnit = YAxisUnit.dBm;
            Settings.GroupChanged += (s, e) => LimitLineChange?.Invoke((LimitLinesSnapshot)Settings.GetData(), null);
        }

        public LimitLinesGroup Settings { get; private set; }
        public int MaxPointsPerLine { get; private set; }
        public bool IsFreqMaskTrigger { get; private set; }
        public YAxisUnit LineAmplUnit { get; private set; }

        /// <summary>Results of the last TestTrace (kept until ReleaseTempResources).</summary>
        public bool[] LastBucketFail { get; private set; }

        /// <summary>Called after a recall or preset wrote <paramref name="snap"/>: the SA learns the new state.</summary>
        public void RecallCoupling(LimitLinesSnapshot snap, SessionId session)
        {
            LimitLineChange?.Invoke(snap, session);
        }

        public void ReleaseTempResources()
        {
            LastBucketFail = null;
        }

        public void SetOptYAmplUnits(YAxisUnit lineUnit, YAxisUnit internalUnit, YAxisUnit outputUnit)
        {
            LineAmplUnit = lineUnit;
        }

        /// <summary>Replaces line <paramref name="index"/> (0-based) and writes the set (raises LimitLineChange).</summary>
        public void SetLine(int index, LimitLine line)
        {
            var snap = (LimitLinesSnapshot)Settings.GetData();
            snap.LimitLineCollection[index] = line;
            Settings.SetData(snap);
        }

        /// <summary>
        /// Tests a trace (x from startX to stopX over its points) against every enabled, test-enabled line:
        /// a point fails when it is above an upper or below a lower line. Returns true when any point fails.
        /// </summary>
        public bool TestTrace(double[] trace, double startX, double stopX, out bool[] bucketFail)
        {
            var snap = (LimitLinesSnapshot)Settings.GetData();
            bucketFail = new bool[trace.Length];
            bool any = false;
            for (int i = 0; i < trace.Length; i++)
            {
                double x = trace.Length > 1 ? startX + i * (stopX - startX) / (trace.Length - 1) : startX;
                foreach (LimitLine l in snap.LimitLineCollection)
                {
                    if (!l.LimitEnabled || !l.TestEnabled) continue;
                    double lim = l.ValueAt(x);
                    if (double.IsNaN(lim)) continue;
                    if (l.IsUpperLimit ? trace[i] > lim : trace[i] < lim) bucketFail[i] = true;
                }
                any |= bucketFail[i];
            }
            LastBucketFail = bucketFail;
            return any;
        }

        public bool AnyLimitTestOn
        {
            get { return ((LimitLinesSnapshot)Settings.GetData()).LimitLineCollection.Any(l => l.LimitEnabled && l.TestEnabled); }
        }
    }

    /// <summary>One limit-line set (4 lines: 1 and 3 upper, 2 and 4 lower; the mask-trigger set the same).</summary>
    public class LimitLines
    {
        public LimitLines(int maxPointsPerLine) : this(maxPointsPerLine, false) { }

        public LimitLines(int maxPointsPerLine, bool isFreqMaskTrigger)
        {
            UISupport = new LimitLineUISupport(new LimitLinesGroup(4, true), maxPointsPerLine, isFreqMaskTrigger);
        }

        public LimitLineUISupport UISupport { get; private set; }
    }

    /// <summary>The limit-line table editor (a plain grid of the lines' points).</summary>
    public class LimitLineGrid : UserControl
    {
        private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill };
        private LimitLineUISupport m_support;

        public LimitLineGrid(LimitLineUISupport support, GuiSessionId session, FrontPanel frontPanel, SoftkeyMenuDefinition editMenu)
        {
            Session = session;
            FrontPanel = frontPanel;
            m_grid.Columns.Add("Line", "Line");
            m_grid.Columns.Add("X", "X");
            m_grid.Columns.Add("Y", "Y");
            Controls.Add(m_grid);
            DynamicUISupport = support;
        }

        public GuiSessionId Session { get; private set; }
        public FrontPanel FrontPanel { get; private set; }

        /// <summary>Height the editor wants at the bottom of the graph: header plus 6 rows.</summary>
        public int TargetGridHeightPix { get { return m_grid.ColumnHeadersHeight + 6 * m_grid.RowTemplate.Height; } }

        /// <summary>The limit-line set shown and edited.</summary>
        public LimitLineUISupport DynamicUISupport
        {
            get { return m_support; }
            set
            {
                if (m_support != null) m_support.Settings.GroupChanged -= Settings_GroupChanged;
                m_support = value;
                if (m_support != null) m_support.Settings.GroupChanged += Settings_GroupChanged;
                Fill();
            }
        }

        private void Settings_GroupChanged(object sender, EventArgs e)
        {
            if (InvokeRequired) BeginInvoke(new MethodInvoker(Fill)); else Fill();
        }

        private void Fill()
        {
            m_grid.Rows.Clear();
            if (m_support == null) return;
            var snap = (LimitLinesSnapshot)m_support.Settings.GetData();
            for (int i = 0; i < snap.LimitLineCollection.Length; i++)
                foreach (LimitLinePoint p in snap.LimitLineCollection[i].Points)
                    m_grid.Rows.Add(i + 1, p.X, p.Y);
        }
    }

    /// <summary>The GUI side of one limit-line set: draws its lines on the graph, builds its keys.</summary>
    public class LimitLineGUI : IDisposable
    {
        private readonly LimitLineUISupport m_support;

        public LimitLineGUI(LimitLineUISupport support, LimitLineGrid grid, GuiSessionId session, SoftkeyMenuDefinition topMenuReplacement)
        {
            m_support = support;
            Grid = grid;
            Session = session;
            TopMenuReplacement = topMenuReplacement;
            LatestLimitDataSnapshot = (LimitLinesSnapshot)support.Settings.GetData();
        }

        public GuiSessionId Session { get; private set; }
        public LimitLineGrid Grid { get; set; }
        public SoftkeyMenuDefinition TopMenuReplacement { get; set; }
        public LimitLinesSnapshot LatestLimitDataSnapshot { get; set; }
        public bool AlternateLineColorOn { get; set; }
        public bool DisableLimitLineDrawing { get; set; }

        /// <summary>
        /// Draws the enabled lines of LatestLimitDataSnapshot into the graph's graticule, using its x range
        /// (StartXValue..StopXValue) and y scale (reference level at ReferencePosition divisions from the top, 10 divisions).
        /// </summary>
        public void DrawLimitLines(object sender, PaintEventArgs e)
        {
            var graph = sender as SAGraph;
            Graphics g = e.Graphics;
            LimitLinesSnapshot snap = LatestLimitDataSnapshot;
            if (DisableLimitLineDrawing || graph == null || snap == null || graph.StopXValue == graph.StartXValue || graph.ScalePerDivision == 0) return;
            Rectangle r = graph.GraticuleArea;
            using (var pen = new Pen(AlternateLineColorOn ? Color.Magenta : Color.Red))
            {
                foreach (LimitLine l in snap.LimitLineCollection.Where(x => x.LimitEnabled && x.Points.Length > 1))
                {
                    PointF[] pts = l.Points.Select(p => new PointF(
                        r.Left + (float)((p.X - graph.StartXValue) / (graph.StopXValue - graph.StartXValue) * r.Width),
                        r.Top + (float)((graph.ReferencePosition + (graph.ReferenceLevel - p.Y) / graph.ScalePerDivision) * r.Height / 10.0))).ToArray();
                    g.DrawLines(pen, pts);
                }
            }
        }

        /// <summary>Shows the table editor (Grid) when one is attached.</summary>
        public SoftkeyDefinition EditKeyDefinition(string label)
        {
            return new CallbackKeyDefinition(label, (i, t) => { if (Grid != null) { Grid.DynamicUISupport = m_support; Grid.Visible = true; } });
        }

        /// <summary>File the set is saved to / recalled from: LimitLines\Limits.xml (LimitLines\Mask.xml for the mask-trigger set) on the internal device.</summary>
        public string LimitsFile
        {
            get
            {
                return FileManagement.FileManagementUISupport.DevicePathName(FileSystemStorageDevice.Internal,
                    "\\LimitLines\\" + (m_support.IsFreqMaskTrigger ? "Mask.xml" : "Limits.xml"));
            }
        }

        public void SaveLimits()
        {
            string f = StoragePath.Native(LimitsFile);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(f));
            using (var w = System.IO.File.Create(f))
                new System.Xml.Serialization.XmlSerializer(typeof(LimitLinesSnapshot)).Serialize(w, m_support.Settings.GetData());
        }

        public void RecallLimits()
        {
            string f = StoragePath.Native(LimitsFile);
            if (!System.IO.File.Exists(f)) return;
            LimitLinesSnapshot snap;
            using (var r = System.IO.File.OpenRead(f))
                snap = (LimitLinesSnapshot)new System.Xml.Serialization.XmlSerializer(typeof(LimitLinesSnapshot)).Deserialize(r);
            m_support.Settings.SetData(snap);
            m_support.RecallCoupling(snap, Session);
        }

        public SoftkeyDefinition ActiveSaveLimitsKeyDefinition(string label)
        {
            return new CallbackKeyDefinition(label, (i, t) => SaveLimits());
        }

        public SoftkeyDefinition RecallLimitsKeyDefinition(string label)
        {
            return new CallbackKeyDefinition(label, (i, t) => RecallLimits());
        }

        /// <summary>TopMenuReplacement when set, else: Line 1..4 On/Off, Edit, More (Save, Recall, Back).</summary>
        public SoftkeyMenuDefinition GetLimitLineTopMenu()
        {
            if (TopMenuReplacement != null) return TopMenuReplacement;
            var menu = new SoftkeyMenuDefinition();
            for (int n = 0; n < 4; n++)
            {
                int line = n;
                menu.SetKeyDefinition(n, new CallbackKeyDefinition("Line " + (n + 1) + " On/Off", (i, t) =>
                {
                    var snap = (LimitLinesSnapshot)m_support.Settings.GetData();
                    if (line >= snap.LimitLineCollection.Length) return;
                    LimitLine l = snap.LimitLineCollection[line];
                    l.LimitEnabled = !l.LimitEnabled;
                    m_support.SetLine(line, l);
                }));
            }
            menu.SetKeyDefinition(4, EditKeyDefinition("Edit"));
            var more = new SoftkeyMenuDefinition();
            more.SetKeyDefinition(0, ActiveSaveLimitsKeyDefinition("Save Limits"));
            more.SetKeyDefinition(1, RecallLimitsKeyDefinition("Recall Limits"));
            more.SetKeyDefinition(5, new BackMenuKeyDefinition());
            menu.SetKeyDefinition(5, new SubMenuKeyDefinition("More", more));
            return menu;
        }

        public void Dispose()
        {
            Grid = null;
        }
    }

    /// <summary>
    /// SCPI commands of one limit-line set, under :CALCulate:LLINe{n} (n = line 1..4):
    /// :STATe ON|OFF, :TYPE UPPer|LOWer, :DATA x1,y1,x2,y2,..., :FAIL? (1 when the last test failed),
    /// and :CALCulate:LLINe:WARNing ON|OFF.
    /// </summary>
    public class Scpi
    {
        public enum LineType { UPPer, LOWer }

        private readonly IntDataElement m_line = new IntDataElement(1);
        private readonly BooleanDataElement m_state = new BooleanDataElement(false);
        private readonly DataElement m_type = new DataElement { ObjectValue = LineType.UPPer };
        private readonly ListDataElement m_data = new ListDataElement(new ListValue(new double[0]));
        private readonly BooleanDataElement m_bool = new BooleanDataElement(false);

        public Scpi(ApplicationScpiEngine engine, LimitLineUISupport support)
        {
            Engine = engine;
            Support = support;
        }

        public ApplicationScpiEngine Engine { get; private set; }
        public LimitLineUISupport Support { get; private set; }

        private int LineIndex
        {
            get
            {
                int n = (int)m_line.ObjectValue;
                LimitLine[] lines = ((LimitLinesSnapshot)Support.Settings.GetData()).LimitLineCollection;
                if (n < 1 || n > lines.Length) throw new FormatException("no limit line " + n);
                return n - 1;
            }
        }

        private LimitLine Line { get { return ((LimitLinesSnapshot)Support.Settings.GetData()).LimitLineCollection[LineIndex]; } }

        private void Change(Action<LimitLine> edit)
        {
            LimitLine l = Line;
            edit(l);
            Support.SetLine(LineIndex, l);
        }

        private static ScpiNode Node(ScpiNode parent, string path)
        {
            foreach (string k in path.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries)) parent = parent.AddChild(k, null, null);
            return parent;
        }

        private static void Add(ScpiNode node, DataElement element, Delegate set, Delegate get, params DataElement[] args)
        {
            var p = new[] { element is ListDataElement ? new ListParameter((ListDataElement)element, null)
                : element.ValueType == typeof(bool) || element.ValueType.IsEnum ? new ScpiParameter(element) : new ScpiNumericParameter(element) };
            node.Command = set == null ? null : new ScpiCommand(p, new CommandUIAction(null, set, null, args));
            node.Query = get == null ? null : new ScpiQuery(null, new QueryUIAction(get, element, args), p);
        }

        private ScpiNode LineNode(string root)
        {
            ScpiNode n = Node(Engine.Root, root);
            n.NumericSuffix = new NumericSuffixDataElement(m_line);
            return n;
        }

        public void AddFeatureScpiToEngine()
        {
            ScpiNode line = LineNode("CALCulate:LLINe");
            Add(line.AddChild("STATe", null, null), m_state,
                new Action<bool>(on => Change(l => l.LimitEnabled = on)), new Func<bool>(() => Line.LimitEnabled), m_state);
            Add(line.AddChild("TYPE", null, null), m_type,
                new Action<LineType>(t => Change(l => l.IsUpperLimit = t == LineType.UPPer)),
                new Func<LineType>(() => Line.IsUpperLimit ? LineType.UPPer : LineType.LOWer), m_type);
            AddData(line);
            Add(line.AddChild("FAIL", null, null), m_bool, null,
                new Func<bool>(() => Support.LastBucketFail != null && Support.LastBucketFail.Any(f => f)));
            Add(Node(Engine.Root, "CALCulate:LLINe:WARNing"), m_bool,
                new Action<bool>(on => { var s = (LimitLinesSnapshot)Support.Settings.GetData(); s.WarningOnFail = on; Support.Settings.SetData(s); }),
                new Func<bool>(() => ((LimitLinesSnapshot)Support.Settings.GetData()).WarningOnFail), m_bool);
        }

        private void AddData(ScpiNode line)
        {
            Add(line.AddChild("DATA", null, null), m_data,
                new Action<ListValue>(v =>
                {
                    var xy = (double[])v.ToArray();
                    if (xy.Length % 2 != 0 || xy.Length / 2 > Support.MaxPointsPerLine) throw new FormatException("x,y pairs expected");
                    Change(l => l.Points = Enumerable.Range(0, xy.Length / 2).Select(i => new LimitLinePoint { X = xy[2 * i], Y = xy[2 * i + 1] }).ToArray());
                }),
                new Func<ListValue>(() => new ListValue(Line.Points.SelectMany(p => new[] { p.X, p.Y }).ToArray())), m_data);
        }

        /// <summary>Adds &lt;rootPath&gt;:LLINe{n}:DATA for this set (e.g. the mask-trigger lines under the recorder).</summary>
        public void AddLimitDataCommandQuery(string rootPath)
        {
            AddData(LineNode(rootPath.TrimStart(':') + ":LLINe"));
        }

        public void AddOneTimeFeatureScpiToChannel()
        {
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers
{
    using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;

    public enum MarkerFunction { Off, Noise, BandPower, FrequencyCount }

    /// <summary>The state of one marker.</summary>
    public class MarkerSnapshot
    {
        public bool On { get; set; }
        public bool IsDelta { get; set; }
        public int ReferenceMarker { get; set; }
        public int TraceIndex { get; set; }
        public MarkerFunction Function { get; set; }
        /// <summary>Position on the x axis (Hz, or s in zero span).</summary>
        public double X { get; set; }
        /// <summary>Reading at X (internal amplitude unit; for delta markers relative to the reference marker).</summary>
        public double Y { get; set; }
        public int Bucket { get; set; }

        public MarkerSnapshot Clone() { return (MarkerSnapshot)MemberwiseClone(); }
    }

    /// <summary>All markers (XmlSerializer-friendly).</summary>
    public class MarkerCollectionSnapshot
    {
        public MarkerSnapshot[] Markers { get; set; }
        public int ActiveMarker { get; set; }
        public FlexiXUnitEnum VarXUnitEnum { get; set; }
        public bool AnchoredDeltaRefMarkers { get; set; }

        public MarkerCollectionSnapshot()
        {
            Markers = new MarkerSnapshot[0];
        }

        public MarkerCollectionSnapshot Clone()
        {
            var c = (MarkerCollectionSnapshot)MemberwiseClone();
            c.Markers = (Markers ?? new MarkerSnapshot[0]).Select(m => m == null ? new MarkerSnapshot() : m.Clone()).ToArray();
            return c;
        }
    }

    /// <summary>Peak search settings (XmlSerializer-friendly).</summary>
    public class MarkerSearchParamsSnapshot
    {
        public double PeakThreshold { get; set; }
        public double PeakExcursion { get; set; }
    }

    /// <summary>What a marker save keeps: the markers and the search settings.</summary>
    public class MarkerSaveSnapshot
    {
        public MarkerCollectionSnapshot Markers { get; set; }
        public MarkerSearchParamsSnapshot SearchParams { get; set; }

        public MarkerSaveSnapshot()
        {
            Markers = new MarkerCollectionSnapshot();
            SearchParams = new MarkerSearchParamsSnapshot();
        }
    }

    /// <summary>One marker as its per-marker group reports it.</summary>
    public class SingleMarkerActionSnapshot
    {
        public int Index { get; set; }
        public MarkerSnapshot Marker { get; set; }
    }

    /// <summary>A marker collection change as the marker operations take it.</summary>
    public class MarkerUpdateSnapshot
    {
        public MarkerCollectionSnapshot MarkerCollection { get; set; }
        public double XAxisIO { get; set; }
    }

    public enum MarkerUnitType { YAxisUnit }

    /// <summary>A data element holding a MarkerSnapshot[] that hands out and takes copies.</summary>
    internal class MarkerArrayElement : DataElement
    {
        public MarkerArrayElement(MarkerSnapshot[] m) { m_value = Copy(m); }
        public override Type ValueType { get { return typeof(MarkerSnapshot[]); } }
        public override object ObjectValue
        {
            get { return Copy((MarkerSnapshot[])m_value); }
            set { m_value = Copy((MarkerSnapshot[])value); OnValueChanged(); }
        }
        static MarkerSnapshot[] Copy(MarkerSnapshot[] m) { return m == null ? new MarkerSnapshot[0] : m.Select(x => x == null ? new MarkerSnapshot() : x.Clone()).ToArray(); }
    }

    /// <summary>A data element holding one MarkerSnapshot (copied in and out).</summary>
    internal class MarkerElement : DataElement
    {
        public MarkerElement(MarkerSnapshot m) { m_value = m.Clone(); }
        public override Type ValueType { get { return typeof(MarkerSnapshot); } }
        public override object ObjectValue
        {
            get { return ((MarkerSnapshot)m_value).Clone(); }
            set { m_value = ((MarkerSnapshot)value).Clone(); OnValueChanged(); }
        }
    }

    /// <summary>The marker settings, bound to MarkerCollectionSnapshot.</summary>
    public class MarkerCollectionGroup : DataElementGroup
    {
        public DataElement Markers { get; private set; }
        public DataElement ActiveMarker { get; private set; }
        public DataElement VarXUnitEnum { get; private set; }
        public DataElement AnchoredDeltaRefMarkers { get; private set; }

        public MarkerCollectionGroup(int numMarkers)
        {
            var m = new MarkerSnapshot[numMarkers];
            for (int i = 0; i < numMarkers; i++) m[i] = new MarkerSnapshot { ReferenceMarker = (i + 1) % numMarkers };
            Markers = new MarkerArrayElement(m);
            ActiveMarker = new DataElement { ObjectValue = 0 };
            VarXUnitEnum = new DataElement { ObjectValue = FlexiXUnitEnum.MakerFlexiXUnitFreq };
            AnchoredDeltaRefMarkers = new DataElement { ObjectValue = false };
            Populate(typeof(MarkerCollectionSnapshot), Markers, ActiveMarker, VarXUnitEnum, AnchoredDeltaRefMarkers);
        }
    }

    /// <summary>Markers and search settings for save/recall, bound to MarkerSaveSnapshot.</summary>
    public class MarkerSaveGroup : DataElementGroup
    {
        public MarkerSaveGroup(MarkerCollectionGroup markers, DataElementGroup searchParams)
        {
            Populate(typeof(MarkerSaveSnapshot), markers, searchParams);
        }
    }

    /// <summary>
    /// The marker logic: holds the markers (in Group), reads their values from the SA's traces through
    /// the delegates it was given, searches peaks, and moves the SA's settings to a marker through the
    /// Set...Func delegates the SA registered.
    /// </summary>
    public class MarkerUISupport
    {
        public delegate double[] GetTraceDelegate(int traceIndex, int optWindowIndex, out Complex[] optComplexTrace);
        public delegate void GetLinearXAxisTraceInfoDelegate(int traceIndex, out double startX, out double stopX, out int lengthX);
        public delegate void SetDoubleValueDelegate(double value, SessionId session);

        private readonly GetTraceDelegate m_getTrace;
        private readonly GetLinearXAxisTraceInfoDelegate m_getAxis;
        private readonly DataElementGroup[] m_xUpdateGroups;
        private readonly MarkerElement[] m_singleMarkers;
        private MarkerCollectionSnapshot m_cache;
        private readonly object m_lock = new object();

        public MarkerUISupport(GetTraceDelegate getTrace, GetLinearXAxisTraceInfoDelegate getAxis, int numMarkers,
            MarkerUnitType unitType, double bucketFloor, double bucketCeiling)
        {
            m_getTrace = getTrace;
            m_getAxis = getAxis;
            SearchExcludeBegin = -1;
            SearchExcludeEnd = -1;
            OptInternalAmplUnit = YAxisUnit.dBm;
            OptOutputAmplUnit = YAxisUnit.dBm;
            Group = new MarkerCollectionGroup(numMarkers);
            SearchParamsGroup = new DataElementGroup(typeof(MarkerSearchParamsSnapshot),
                new DataElement { ObjectValue = bucketFloor }, new DataElement { ObjectValue = 6.0 });
            m_cache = (MarkerCollectionSnapshot)Group.GetData();
            m_xUpdateGroups = new DataElementGroup[numMarkers];
            m_singleMarkers = new MarkerElement[numMarkers];
            for (int i = 0; i < numMarkers; i++)
            {
                m_singleMarkers[i] = new MarkerElement(m_cache.Markers[i]);
                m_xUpdateGroups[i] = new DataElementGroup(typeof(SingleMarkerActionSnapshot), new DataElement { ObjectValue = i }, m_singleMarkers[i]);
            }
            Group.GroupChanged += Group_GroupChanged;
        }

        public MarkerCollectionGroup Group { get; private set; }
        public DataElementGroup SearchParamsGroup { get; private set; }
        /// <summary>One group per marker (SingleMarkerActionSnapshot); each raises GroupChanged when its marker changes.</summary>
        public IEnumerable<DataElementGroup> XUpdateGroups { get { return m_xUpdateGroups; } }

        public bool AlwaysCalculateBucket { get; set; }
        public int SearchExcludeBegin { get; set; }
        public int SearchExcludeEnd { get; set; }
        public double NoiseMarkerEquivalentNoiseBW { get; set; }
        public bool NoiseMarkerIsAverageScalePower { get; set; }
        public YAxisUnit OptInternalAmplUnit { get; set; }
        public YAxisUnit OptOutputAmplUnit { get; set; }
        public double MostRecentFreqCountResult { get; set; }

        public SetDoubleValueDelegate SetCenterXFunc { get; set; }
        public SetDoubleValueDelegate SetStartXFunc { get; set; }
        public SetDoubleValueDelegate SetStopXFunc { get; set; }
        public SetDoubleValueDelegate SetRefLevelFunc { get; set; }
        public SetDoubleValueDelegate SetTnLTuneFreqFunc { get; set; }

        /// <summary>The SA's operations that apply a changed marker collection (with its couplings).</summary>
        public GroupCommandUIAction MarkerStateChangeOperation { get; set; }
        public GroupCommandUIAction MarkerFunctionChangeOperation { get; set; }
        public GroupCommandUIAction MarkerAllOffOperation { get; set; }

        private void Group_GroupChanged(object sender, EventArgs e)
        {
            MarkerCollectionSnapshot s = (MarkerCollectionSnapshot)Group.GetData();
            lock (m_lock) m_cache = s;
            for (int i = 0; i < m_singleMarkers.Length && i < s.Markers.Length; i++)
            {
                MarkerSnapshot old = (MarkerSnapshot)m_singleMarkers[i].ObjectValue;
                MarkerSnapshot now = s.Markers[i];
                if (old.On != now.On || old.X != now.X || old.IsDelta != now.IsDelta || old.Function != now.Function || old.TraceIndex != now.TraceIndex)
                    m_xUpdateGroups[i].SetData(new SingleMarkerActionSnapshot { Index = i, Marker = now });
            }
        }

        private MarkerCollectionSnapshot Cache
        {
            get { lock (m_lock) return m_cache.Clone(); }
        }

        /// <summary>The working marker state with every marker's bucket and reading taken from the current traces.</summary>
        public MarkerCollectionSnapshot CurrentCacheMarkerSnapshot
        {
            get
            {
                MarkerCollectionSnapshot s = Cache;
                UpdateReadings(s);
                return s;
            }
        }

        public bool AnyMarkerOn { get { return Cache.Markers.Any(m => m.On); } }
        public bool AnyPowerMarkerFunctionOn { get { return Cache.Markers.Any(m => m.On && (m.Function == MarkerFunction.Noise || m.Function == MarkerFunction.BandPower)); } }
        public bool AnyFreqCountMarkerOn { get { return Cache.Markers.Any(m => m.On && m.Function == MarkerFunction.FrequencyCount); } }

        private double[] Trace(int traceIndex, out double startX, out double stopX)
        {
            int len;
            m_getAxis(traceIndex, out startX, out stopX, out len);
            Complex[] unused;
            return m_getTrace(traceIndex, 0, out unused);
        }

        private static int BucketOf(double x, double startX, double stopX, int len)
        {
            if (len < 2 || stopX == startX) return 0;
            int b = (int)Math.Round((x - startX) / (stopX - startX) * (len - 1));
            return Math.Max(0, Math.Min(len - 1, b));
        }

        private static double XOf(int bucket, double startX, double stopX, int len)
        {
            return len < 2 ? startX : startX + bucket * (stopX - startX) / (len - 1);
        }

        /// <summary>Sets each on marker's bucket from its x and its reading from the trace (noise markers per Hz, delta markers relative).</summary>
        private void UpdateReadings(MarkerCollectionSnapshot s)
        {
            var abs = new double[s.Markers.Length];
            for (int i = 0; i < s.Markers.Length; i++)
            {
                MarkerSnapshot m = s.Markers[i];
                double startX, stopX;
                double[] tr = Trace(m.TraceIndex, out startX, out stopX);
                if (tr == null || tr.Length == 0) continue;
                m.Bucket = BucketOf(m.X, startX, stopX, tr.Length);
                double y = tr[m.Bucket];
                if (m.Function == MarkerFunction.Noise && NoiseMarkerEquivalentNoiseBW > 0)
                    y -= 10.0 * Math.Log10(NoiseMarkerEquivalentNoiseBW);
                abs[i] = y;
                m.Y = y;
            }
            for (int i = 0; i < s.Markers.Length; i++)
            {
                MarkerSnapshot m = s.Markers[i];
                int r = m.ReferenceMarker;
                if (m.IsDelta && r >= 0 && r < abs.Length && r != i) m.Y = abs[i] - abs[r];
            }
        }

        /// <summary>The x of the highest trace point outside the search exclusion; false when there is no trace.</summary>
        public bool FindPeak(int traceIndex, out double peakX, out double peakY)
        {
            double startX, stopX;
            double[] tr = Trace(traceIndex, out startX, out stopX);
            peakX = double.NaN;
            peakY = double.NaN;
            if (tr == null || tr.Length == 0) return false;
            int best = -1;
            for (int i = 0; i < tr.Length; i++)
            {
                if (SearchExcludeBegin >= 0 && i >= SearchExcludeBegin && i < SearchExcludeEnd) continue;
                if (best < 0 || tr[i] > tr[best]) best = i;
            }
            if (best < 0) return false;
            peakX = XOf(best, startX, stopX, tr.Length);
            peakY = tr[best];
            return true;
        }

        /// <summary>Applies a changed marker array through the SA's marker operation (or straight to the group without one).</summary>
        private void Apply(GroupCommandUIAction op, MarkerSnapshot[] markers, SessionId session)
        {
            if (op != null) op.Execute(session, new DataElement[] { Group.Markers }, markers);
            else
            {
                var s = (MarkerCollectionSnapshot)Group.GetData();
                s.Markers = markers;
                Group.SetData(s);
            }
        }

        /// <summary>Turns a marker on or off (a marker turned on starts at the trace peak).</summary>
        public void SetMarkerState(int index, bool on, SessionId session)
        {
            MarkerSnapshot[] m = ((MarkerCollectionSnapshot)Group.GetData()).Markers;
            m[index].On = on;
            if (on)
            {
                double x, y;
                if (FindPeak(m[index].TraceIndex, out x, out y)) m[index].X = x;
                Group.ActiveMarker.ObjectValue = index;
            }
            Apply(MarkerStateChangeOperation, m, session);
        }

        /// <summary>Moves a marker to x (turning it on).</summary>
        public void SetMarkerX(int index, double x, SessionId session)
        {
            MarkerSnapshot[] m = ((MarkerCollectionSnapshot)Group.GetData()).Markers;
            m[index].On = true;
            m[index].X = x;
            Apply(MarkerStateChangeOperation, m, session);
        }

        public void SetMarkerFunction(int index, MarkerFunction f, SessionId session)
        {
            MarkerSnapshot[] m = ((MarkerCollectionSnapshot)Group.GetData()).Markers;
            double x, y;
            if (f != MarkerFunction.Off && !m[index].On && FindPeak(m[index].TraceIndex, out x, out y))
            {
                m[index].On = true;
                m[index].X = x;
            }
            m[index].Function = f;
            Apply(MarkerFunctionChangeOperation, m, session);
        }

        /// <summary>Peak search: puts marker <paramref name="index"/> (0-based) on at the highest point of its trace. False without a trace.</summary>
        public bool PeakSearch(int index, SessionId session)
        {
            MarkerSnapshot[] m = ((MarkerCollectionSnapshot)Group.GetData()).Markers;
            double x, y;
            if (!FindPeak(m[index].TraceIndex, out x, out y)) return false;
            m[index].On = true;
            m[index].X = x;
            Group.ActiveMarker.ObjectValue = index;
            Apply(MarkerStateChangeOperation, m, session);
            return true;
        }

        public void AllMarkersOff(SessionId session)
        {
            MarkerSnapshot[] m = ((MarkerCollectionSnapshot)Group.GetData()).Markers;
            foreach (MarkerSnapshot x in m) { x.On = false; x.Function = MarkerFunction.Off; }
            Apply(MarkerAllOffOperation, m, session);
        }

        private bool MarkerTo(SetDoubleValueDelegate func, int index, bool useY, SessionId session)
        {
            MarkerSnapshot m = CurrentCacheMarkerSnapshot.Markers[index];
            if (func == null || !m.On) return false;
            func(useY ? m.Y : m.X, session);
            return true;
        }

        /// <summary>Marker -> center: calls SetCenterXFunc with the marker's x. False when the marker is off.</summary>
        public bool MarkerToCenter(int index, SessionId session) { return MarkerTo(SetCenterXFunc, index, false, session); }
        public bool MarkerToStart(int index, SessionId session) { return MarkerTo(SetStartXFunc, index, false, session); }
        public bool MarkerToStop(int index, SessionId session) { return MarkerTo(SetStopXFunc, index, false, session); }
        public bool MarkerToRefLevel(int index, SessionId session) { return MarkerTo(SetRefLevelFunc, index, true, session); }
        public bool MarkerToTnLTuneFreq(int index, SessionId session) { return MarkerTo(SetTnLTuneFreqFunc, index, false, session); }

        /// <summary>Coupling for a marker state change: clamps positions into the current axis.</summary>
        public bool MarkerStateChangeOp(MarkerCollectionSnapshot s, SessionId session)
        {
            ClampToAxis(s);
            return true;
        }

        public bool MarkerFunctionChangeOp(MarkerCollectionSnapshot s, SessionId session)
        {
            foreach (MarkerSnapshot m in s.Markers) if (!m.On) m.Function = MarkerFunction.Off;
            return true;
        }

        public bool MarkerAllOffOp(MarkerCollectionSnapshot s, SessionId session)
        {
            foreach (MarkerSnapshot m in s.Markers) { m.On = false; m.Function = MarkerFunction.Off; }
            return true;
        }

        private void ClampToAxis(MarkerCollectionSnapshot s)
        {
            foreach (MarkerSnapshot m in s.Markers)
            {
                double startX, stopX;
                int len;
                m_getAxis(m.TraceIndex, out startX, out stopX, out len);
                double lo = Math.Min(startX, stopX), hi = Math.Max(startX, stopX);
                if (m.X < lo) m.X = lo;
                if (m.X > hi) m.X = hi;
            }
        }

        /// <summary>New sweep axis (xRev): markers keep their x, clamped into the new axis, and take the nearest point.</summary>
        private void MoveOntoAxis(MarkerCollectionSnapshot s, double[] xRev)
        {
            if (xRev == null || xRev.Length == 0) return;
            double lo = Math.Min(xRev[0], xRev[xRev.Length - 1]), hi = Math.Max(xRev[0], xRev[xRev.Length - 1]);
            foreach (MarkerSnapshot m in s.Markers)
            {
                double x = Math.Max(lo, Math.Min(hi, m.X));
                int b = BucketOf(x, xRev[0], xRev[xRev.Length - 1], xRev.Length);
                m.Bucket = b;
                m.X = AlwaysCalculateBucket ? xRev[b] : x;
            }
        }

        public bool UpdateCacheMarkersOnStimChange(double[] xRev, SessionId session)
        {
            MarkerCollectionSnapshot s = Cache;
            MoveOntoAxis(s, xRev);
            lock (m_lock) m_cache = s;
            return true;
        }

        public bool UpdateGroupMarkersOnStimChange(double[] xRev, SessionId session)
        {
            var s = (MarkerCollectionSnapshot)Group.GetData();
            MoveOntoAxis(s, xRev);
            Group.SetData(s);
            lock (m_lock) m_cache = s;
            return true;
        }

        public void UpdateLinearGridBoundsX(double startX, double stopX)
        {
        }

        public void UpdateGroupXUnitEnum(FlexiXUnitEnum unit, SessionId session)
        {
            Group.VarXUnitEnum.ObjectValue = unit;
            lock (m_lock) m_cache.VarXUnitEnum = unit;
        }

        public void UpdateCacheSnapshot(MarkerCollectionSnapshot s)
        {
            lock (m_lock) m_cache = s.Clone();
        }

        public void UpdateSettingsSnapshot()
        {
            lock (m_lock) m_cache = (MarkerCollectionSnapshot)Group.GetData();
        }

        /// <summary>A recalled/preset marker state: sized to this collection and taken as the working state.</summary>
        public void RecallCoupling(MarkerCollectionSnapshot s, SessionId session)
        {
            int n = m_singleMarkers.Length;
            MarkerSnapshot[] m = s.Markers ?? new MarkerSnapshot[0];
            if (m.Length != n)
            {
                var fixedM = new MarkerSnapshot[n];
                for (int i = 0; i < n; i++) fixedM[i] = i < m.Length && m[i] != null ? m[i] : new MarkerSnapshot { ReferenceMarker = (i + 1) % n };
                s.Markers = fixedM;
            }
            UpdateCacheSnapshot(s);
        }
    }

    /// <summary>The marker component: builds the marker logic for a set of traces.</summary>
    public class Markers
    {
        public Markers(MarkerUISupport.GetTraceDelegate getTrace, MarkerUISupport.GetLinearXAxisTraceInfoDelegate getAxis,
            int numMarkers, bool multiInstance, MarkerUnitType unitType, double bucketFloor, double bucketCeiling)
        {
            UISupport = new MarkerUISupport(getTrace, getAxis, numMarkers, unitType, bucketFloor, bucketCeiling);
        }

        public MarkerUISupport UISupport { get; private set; }
    }

    /// <summary>
    /// The Marker and Marker Function menus. Marker: Marker n (selects the next marker), On/Off, Peak Search,
    /// Mkr->Center, Mkr->Ref Lvl, More (Mkr->Start, Mkr->Stop, Mkr->Tune Freq, All Off, Back).
    /// Marker Function: Noise, Band Power, Freq Count, Function Off, Peak Search.
    /// </summary>
    public class MarkerSoftkeys : IDisposable
    {
        public enum MkrMenuStyle { SpectrumAnalyzer }

        private readonly MarkerUISupport m_support;
        private readonly SoftkeyDefinition m_select, m_toCenter, m_toRef, m_toStart, m_toStop, m_toTnL, m_freqCount, m_bandPower;
        private readonly SoftkeyMenuDefinition m_more;
        private bool m_cf = true, m_cf2 = true, m_tnl, m_fc = true, m_locked;

        public MarkerSoftkeys(MkrMenuStyle style, MarkerUISupport support, GuiSessionId session)
        {
            m_support = support;
            Session = session;

            m_select = Key("Marker 1", () => { ActiveMarker = (ActiveMarker + 1) % m_support.CurrentCacheMarkerSnapshot.Markers.Length; });
            m_toCenter = Key("Mkr->Center", () => m_support.MarkerToCenter(ActiveMarker, Session));
            m_toRef = Key("Mkr->Ref Lvl", () => m_support.MarkerToRefLevel(ActiveMarker, Session));
            m_toStart = Key("Mkr->Start", () => m_support.MarkerToStart(ActiveMarker, Session));
            m_toStop = Key("Mkr->Stop", () => m_support.MarkerToStop(ActiveMarker, Session));
            m_toTnL = Key("Mkr->Tune Freq", () => m_support.MarkerToTnLTuneFreq(ActiveMarker, Session));
            m_freqCount = Key("Freq Count", () => m_support.SetMarkerFunction(ActiveMarker, MarkerFunction.FrequencyCount, Session));
            m_bandPower = Key("Band Power", () => m_support.SetMarkerFunction(ActiveMarker, MarkerFunction.BandPower, Session));
            SoftkeyDefinition peak = Key("Peak Search", () => m_support.PeakSearch(ActiveMarker, Session));

            m_more = new SoftkeyMenuDefinition();
            m_more.SetKeyDefinition(0, m_toStart);
            m_more.SetKeyDefinition(1, m_toStop);
            m_more.SetKeyDefinition(2, m_toTnL);
            m_more.SetKeyDefinition(3, Key("All Off", () => m_support.AllMarkersOff(Session)));
            m_more.SetKeyDefinition(5, new BackMenuKeyDefinition());

            MainMarkerMenu = new SoftkeyMenuDefinition();
            MainMarkerMenu.SetKeyDefinition(0, m_select);
            MainMarkerMenu.SetKeyDefinition(1, Key("On/Off", () =>
                m_support.SetMarkerState(ActiveMarker, !m_support.CurrentCacheMarkerSnapshot.Markers[ActiveMarker].On, Session)));
            MainMarkerMenu.SetKeyDefinition(2, peak);
            MainMarkerMenu.SetKeyDefinition(3, m_toCenter);
            MainMarkerMenu.SetKeyDefinition(4, m_toRef);
            MainMarkerMenu.SetKeyDefinition(5, new SubMenuKeyDefinition("More", m_more));

            MarkerFunctionMenu = new SoftkeyMenuDefinition();
            MarkerFunctionMenu.SetKeyDefinition(0, Key("Noise", () => m_support.SetMarkerFunction(ActiveMarker, MarkerFunction.Noise, Session)));
            MarkerFunctionMenu.SetKeyDefinition(1, m_bandPower);
            MarkerFunctionMenu.SetKeyDefinition(2, m_freqCount);
            MarkerFunctionMenu.SetKeyDefinition(3, Key("Function Off", () => m_support.SetMarkerFunction(ActiveMarker, MarkerFunction.Off, Session)));
            MarkerFunctionMenu.SetKeyDefinition(4, peak);
            UpdateEnables();
        }

        private static SoftkeyDefinition Key(string label, Action run)
        {
            return new CallbackKeyDefinition(label, (index, text) => run());
        }

        public GuiSessionId Session { get; private set; }
        public SoftkeyMenuDefinition MainMarkerMenu { get; private set; }
        public SoftkeyMenuDefinition MarkerFunctionMenu { get; private set; }

        /// <summary>The marker (0-based) the keys act on; it follows the group's active marker.</summary>
        public int ActiveMarker
        {
            get { return m_support.CurrentCacheMarkerSnapshot.ActiveMarker; }
            private set
            {
                m_support.Group.ActiveMarker.ObjectValue = value;
                m_support.UpdateSettingsSnapshot();
                m_select.Label = "Marker " + (value + 1);
            }
        }

        public bool EnableMarkerToCfSoftkey { get { return m_cf; } set { m_cf = value; UpdateEnables(); } }
        public bool SecondaryEnableMarkerToCfSoftkey { get { return m_cf2; } set { m_cf2 = value; UpdateEnables(); } }
        public bool EnableMarkerToTnLTuneFreqSoftkey { get { return m_tnl; } set { m_tnl = value; UpdateEnables(); } }
        public bool EnableFreqCountSoftkey { get { return m_fc; } set { m_fc = value; UpdateEnables(); } }

        /// <summary>Locks out the keys that change settings through a marker (while recording/playing back).</summary>
        public void DisableActiveFunctionMarkerKeys(bool disable)
        {
            m_locked = disable;
            UpdateEnables();
        }

        public void SelectBandPowerWidthKeyPerZerospan(bool zeroSpan)
        {
            m_bandPower.Label = zeroSpan ? "Band Power (time)" : "Band Power";
        }

        private void UpdateEnables()
        {
            m_toCenter.ButtonEnabled = m_cf && m_cf2 && !m_locked;
            m_toStart.ButtonEnabled = m_cf && m_cf2 && !m_locked;
            m_toStop.ButtonEnabled = m_cf && m_cf2 && !m_locked;
            m_toRef.ButtonEnabled = !m_locked;
            m_toTnL.ButtonEnabled = m_tnl && !m_locked;
            m_freqCount.ButtonEnabled = m_fc && !m_locked;
        }

        public void Dispose()
        {
            MainMarkerMenu.Dispose();
            MarkerFunctionMenu.Dispose();
            m_more.Dispose();
        }
    }

    /// <summary>
    /// SCPI commands of the markers, under :CALCulate:MARKer{n} (n = 1..4): :STATe ON|OFF, :X &lt;x&gt;, :Y?,
    /// :MAXimum (peak search), :CENTer, :STARt, :STOP, :RLEVel (marker to ...); :CALCulate:MARKer:AOFF.
    /// </summary>
    public class Scpi
    {
        private readonly IntDataElement m_marker = new IntDataElement(1);
        private readonly BooleanDataElement m_state = new BooleanDataElement(false);
        private readonly DataElement m_value = new DataElement { ObjectValue = 0.0 };

        public Scpi(ApplicationScpiEngine engine, MarkerUISupport support, DataElementGroup demodGroup)
        {
            Engine = engine;
            Support = support;
        }

        public ApplicationScpiEngine Engine { get; private set; }
        public MarkerUISupport Support { get; private set; }

        private int Index
        {
            get
            {
                int n = (int)m_marker.ObjectValue;
                if (n < 1 || n > Support.CurrentCacheMarkerSnapshot.Markers.Length) throw new FormatException("no marker " + n);
                return n - 1;
            }
        }

        private MarkerSnapshot Marker { get { return Support.CurrentCacheMarkerSnapshot.Markers[Index]; } }

        private static ScpiNode Node(ScpiNode parent, string path)
        {
            foreach (string k in path.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries)) parent = parent.AddChild(k, null, null);
            return parent;
        }

        private static void Add(ScpiNode node, DataElement element, Delegate set, Delegate get)
        {
            var p = new[] { element.ValueType == typeof(bool) ? new ScpiParameter(element) : new ScpiNumericParameter(element) };
            node.Command = set == null ? null : new ScpiCommand(p, new CommandUIAction(null, set, null, element));
            node.Query = get == null ? null : new ScpiQuery(null, new QueryUIAction(get, element), p);
        }

        private static void AddAction(ScpiNode node, Action<SessionId> run)
        {
            node.Command = new ScpiCommand(new ScpiParameter[0], new CommandUIAction(null, run, null));
        }

        public void AddFeatureScpiToEngine()
        {
            ScpiNode mk = Node(Engine.Root, "CALCulate:MARKer");
            mk.NumericSuffix = new NumericSuffixDataElement(m_marker);
            Add(mk.AddChild("STATe", null, null), m_state,
                new Action<bool, SessionId>((on, s) => Support.SetMarkerState(Index, on, s)), new Func<bool>(() => Marker.On));
            Add(mk.AddChild("X", null, null), m_value,
                new Action<double, SessionId>((x, s) => Support.SetMarkerX(Index, x, s)), new Func<double>(() => Marker.X));
            Add(mk.AddChild("Y", null, null), m_value, null, new Func<double>(() => Marker.Y));
            AddAction(mk.AddChild("MAXimum", null, null), s => Support.PeakSearch(Index, s));
            AddAction(mk.AddChild("CENTer", null, null), s => Support.MarkerToCenter(Index, s));
            AddAction(mk.AddChild("STARt", null, null), s => Support.MarkerToStart(Index, s));
            AddAction(mk.AddChild("STOP", null, null), s => Support.MarkerToStop(Index, s));
            AddAction(mk.AddChild("RLEVel", null, null), s => Support.MarkerToRefLevel(Index, s));
            AddAction(mk.AddChild("AOFF", null, null), s => Support.AllMarkersOff(s));
        }
    }
}
