// Stand-in for the instrument framework: the SA graph renderer (SAGraph), a plain WinForms panel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.Graticule;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics
{
    public class SAGraph : FoxPanel
    {
        public enum SpectrogramTopology { Overlay, FullScreen, TopLeft, BottomLeft, Waterfall }

        // Capacity of the spectrogram history, in scan lines.
        public const int MaximumNumberOfSpectrogramScanLines = 500;
        private const int LeftPanelWidth = 110;
        private const int RowHeight = 2;

        private static readonly Color[] s_defaultTraceColors = { Color.Yellow, Color.Cyan, Color.Magenta, Color.LimeGreen };
        private readonly Color[] m_traceColors;
        private double[][] m_traces;
        private int[] m_traceOffset, m_traceLength, m_honestBuckets;
        private double[] m_zoom, m_offsetDivs;
        private bool[][] m_failData;
        private bool m_aggregateFail;
        private readonly List<double[]> m_scanLines = new List<double[]>();   // newest first
        private Bitmap m_spectrogramImage;
        private bool m_dimmed;
        private bool m_vidTrigOn;
        private double m_vidTrigLevel;
        private Pen m_vidTrigPen;
        private string[] m_barLabels = new string[0];
        private double[] m_barValues = new double[0];
        private bool[] m_barExists = new bool[0], m_barFail = new bool[0];
        private double m_barBottom = -120.0;
        private bool m_showPowerResults, m_powerResultsAcp;
        private string m_powerTitle, m_powerStandard;
        private string m_acpCarrier;
        private OffsetChannelItem[] m_acpOffsets;
        private string[] m_actionStats = new string[4];
        private double m_spectroRed = 0.0, m_spectroBlue = -100.0;

        public SAGraph(DisplayType displayType, TraceWindowSizeAndPosition screenType, ApplicationAnnotationMap annotationMap,
            Color[] traceColors, int numberOfMarkers)
        {
            DisplayType = displayType;
            m_traceColors = traceColors ?? s_defaultTraceColors;
            NumberOfTraces = 4;
            DoubleBuffered = true;
            BackColor = Color.Black;
            graticuleAnnotations.Changed += (s, e) => Invalidate();
            leftPanelAnnotations.Changed += (s, e) => Invalidate();
        }

        public event FoxGraph.DynamicDrawDelegate DynamicDraw;

        public DisplayType DisplayType { get; }
        public GraticuleAnnotations graticuleAnnotations { get; } = new GraticuleAnnotations();
        public LeftPanelAnnotations leftPanelAnnotations { get; } = new LeftPanelAnnotations();
        public MarkerAnnotations markerAnnotations { get; } = new MarkerAnnotations();

        // Scale: set through GraphicsHelp.SpecifyGridDisplayScale. ReferencePosition counts divisions from the top.
        public double ReferenceLevel { get; set; } = 0.0;
        public double ScalePerDivision { get; set; } = 10.0;
        public int ReferencePosition { get; set; }
        public bool IsLinearScale { get; set; }
        public YAxisUnit PresentationUnit { get; private set; } = YAxisUnit.dBm;
        public double StartXValue { get; set; }
        public double StopXValue { get; set; }
        public FoxGraph.xUnits XAxisAnnotationUnit { get; set; }
        public FoxGraph.XYGraphType GraphType { get; set; }
        public TraceGraphSize GratLayout { get; set; }
        public bool FullScreen { get { return m_fullScreen; } set { m_fullScreen = value; Invalidate(); } }
        private bool m_fullScreen;
        public int TracePoints { get; set; }
        public int TraceAlternatingPenSegSize { get; set; }
        public bool TracePlaybackActive { get; set; }
        public bool TraceCursorEnable { get; set; }
        public double TraceCursorXAxisValue { get; set; }
        public bool TempControlModeIndicator { get; set; }
        public bool DirtyAsterisk { get; set; }
        public bool ShowPassFailWarning { get; set; }
        public bool isACPPwrRefType { get; set; }
        public string EventMessage { get { return m_eventMessage; } set { m_eventMessage = value; Invalidate(); } }
        private string m_eventMessage;
        public string BaseTraceStatistics { get; set; }
        public string SimplePowerMeasExtraString { get; set; }
        public string PowerResult1 { get; private set; }
        public string PowerResult2 { get; private set; }

        public int NumberOfTraces
        {
            get { return m_traces.Length; }
            set
            {
                if (m_traces != null && m_traces.Length == value) return;
                m_traces = new double[value][];
                m_traceOffset = new int[value];
                m_traceLength = new int[value];
                m_honestBuckets = Enumerable.Repeat(-1, value).ToArray();
                m_zoom = Enumerable.Repeat(1.0, value).ToArray();
                m_offsetDivs = new double[value];
                m_failData = new bool[value][];
            }
        }

        #region spectrogram settings
        public bool EnableSpectrogramDraw { get; set; }
        public SpectrogramTopology SpectrogramLayout { get; set; }
        public Enum SpectrogramWaterfallAngle { get; set; }
        public double SpectrogramRedPowerLevel { get { return m_spectroRed; } set { if (value != m_spectroRed) { m_spectroRed = value; DropSpectrogramImage(); } } }
        public double SpectrogramBluePowerLevel { get { return m_spectroBlue; } set { if (value != m_spectroBlue) { m_spectroBlue = value; DropSpectrogramImage(); } } }
        public bool SpectrogramTimeMarkerEnabled { get; set; }
        public double SpectrogramTimeMarkerPosition { get; set; }
        public bool SpectrogramDeltaTimeMarkerEnabled { get; set; }
        public double SpectrogramDeltaTimeMarkerPosition { get; set; }
        public double SpectrogramScanLineUpdateRate { get; set; }
        public int SpectrogramLineCount { get { return m_scanLines.Count; } }
        #endregion

        #region traces
        // sweepComplete: trace A holds a whole sweep; then it becomes a spectrogram scan line.
        // New data (not the same values again) is in the current x range, so a pan/zoom distortion of the old data ends.
        public void WriteTraceData(int traceIndex, double[] data, int offset, int length, bool sweepComplete)
        {
            if (m_traces[traceIndex] == null || !m_traces[traceIndex].SequenceEqual(data)) ClearDistortion(traceIndex);
            m_traces[traceIndex] = (double[])data.Clone();
            m_traceOffset[traceIndex] = offset;
            m_traceLength[traceIndex] = length;
            if (EnableSpectrogramDraw && traceIndex == 0 && sweepComplete
                && (m_scanLines.Count == 0 || !m_scanLines[0].SequenceEqual(data)))
            {
                m_scanLines.Insert(0, (double[])data.Clone());
                if (m_scanLines.Count > MaximumNumberOfSpectrogramScanLines) m_scanLines.RemoveAt(m_scanLines.Count - 1);
                DropSpectrogramImage();
            }
            Invalidate();
        }

        // age 0 is the newest scan line.
        public double[] SpectrogramLine(int age) { return (double[])m_scanLines[age].Clone(); }

        public void BlankTheTrace(int traceIndex) { m_traces[traceIndex] = null; Invalidate(); }
        public void HonestTraceBuckets(int traceIndex, int bucketLimit) { m_honestBuckets[traceIndex] = bucketLimit; }

        public void DistortXAxis(int traceIndex, double offsetDivs, double zoom)
        {
            m_offsetDivs[traceIndex] = offsetDivs;
            m_zoom[traceIndex] = zoom;
        }
        public bool IsDistorted(int traceIndex) { return m_zoom[traceIndex] != 1.0 || m_offsetDivs[traceIndex] != 0.0; }
        public void ClearDistortion(int traceIndex) { DistortXAxis(traceIndex, 0.0, 1.0); }

        public void WriteTracePassFailAggregate(bool failed) { m_aggregateFail = failed; Invalidate(); }
        public void WriteTracePassFailData(int traceIndex, bool[] failData, int offset, int count)
        {
            m_failData[traceIndex] = failData == null ? null : failData.Skip(offset).Take(count).ToArray();
        }
        #endregion

        #region annotations and results
        public void SetYAxisUnits(YAxisUnit presentationUnit, YAxisUnit mechanicalUnit)
        {
            PresentationUnit = presentationUnit;
        }

        public void VidTrigLevelIndicatorLine(bool on, double level, Pen pen)
        {
            m_vidTrigOn = on;
            m_vidTrigLevel = level;
            m_vidTrigPen = pen;
        }

        public void DimGraticule(bool dim) { m_dimmed = dim; Invalidate(); }

        public void SetActionTraceStatistics(string statistics, string dateTime, string action, string segment)
        {
            m_actionStats = new[] { statistics, dateTime, action, segment };
            Invalidate();
        }

        public void WritePlayBackDateTime(DateTime dateTime) { Invalidate(); }

        public void ShowPowerMeasResults(bool isAcp, string title, string standardName)
        {
            m_showPowerResults = title != null;
            m_powerResultsAcp = isAcp;
            m_powerTitle = title;
            m_powerStandard = standardName;
            Invalidate();
        }

        public void SimplePowerMeasResult1(string label, string value, string suffix) { PowerResult1 = label + ": " + value + suffix; Invalidate(); }
        public void SimplePowerMeasResult2(string label, string value, string suffix) { PowerResult2 = label + ": " + value + suffix; Invalidate(); }

        public void SetupBarGraph(int barCount, double bottomValue)
        {
            m_barLabels = new string[barCount];
            m_barValues = new double[barCount];
            m_barExists = new bool[barCount];
            m_barFail = new bool[barCount];
            m_barBottom = bottomValue;
        }

        public void WriteBarGraphLabel(string label, int barIndex)
        {
            if (barIndex < m_barLabels.Length) m_barLabels[barIndex] = label;
        }

        public void WriteBarGraphData(bool[] barExists, double[] values, bool[] barFail, int offset, int count, YAxisUnit unit)
        {
            for (int i = 0; i < count && offset + i < m_barValues.Length; i++)
            {
                m_barExists[offset + i] = barExists[i];
                m_barValues[offset + i] = values[i];
                m_barFail[offset + i] = barFail[i];
            }
            Invalidate();
        }

        public void SetAcpCarrierPowerAnnotation(double power, YAxisUnit unit, bool relativeOffsets, double integratingBw)
        {
            m_acpCarrier = string.Format("Carrier {0:0.00} {1} / {2:0.###} MHz{3}", power, unit, integratingBw / 1e6, relativeOffsets ? " (ref)" : "");
        }

        public void SetAcpOffsetInfo(OffsetChannelItem[] offsets) { m_acpOffsets = offsets; Invalidate(); }
        #endregion

        #region redraw and layout
        public void InvalidateDynamic() { Invalidate(); }
        public void ReDraw(bool forceStaticRedraw) { Invalidate(); }
        public void RefreshStrings() { Invalidate(); }
        public void DefineGridDimensions() { Invalidate(); }
        public void SetGridScreenType(TraceWindowSizeAndPosition screenType, bool redefine, bool redraw) { Invalidate(); }
        public void RestoreDefaultScreenSize() { FullScreen = false; }
        public void TestFoxPanel(int screenType, int layoutStyle) { Invalidate(); }
        public void ResetSpectrogram() { m_scanLines.Clear(); DropSpectrogramImage(); }
        public void ReleaseTempResources() { DropSpectrogramImage(); }

        private void DropSpectrogramImage()
        {
            if (m_spectrogramImage != null) m_spectrogramImage.Dispose();
            m_spectrogramImage = null;
            Invalidate();
        }

        // Area of the 10x10 graticule in pixels.
        public Rectangle GraticuleArea
        {
            get
            {
                Rectangle a, s, r;
                ComputeAreas(out a, out s, out r);
                return a;
            }
        }

        private void ComputeAreas(out Rectangle grat, out Rectangle spectro, out Rectangle results)
        {
            int left = FullScreen ? 10 : LeftPanelWidth;
            Rectangle whole = new Rectangle(left, 24, Math.Max(0, Width - left - 10), Math.Max(0, Height - 24 - 44));
            grat = whole;
            spectro = Rectangle.Empty;
            results = Rectangle.Empty;
            int half = whole.Height / 2;
            if (GratLayout == TraceGraphSize.Channel)
            {
                grat.Height = whole.Height * 7 / 10;
                results = new Rectangle(whole.X, grat.Bottom + 4, whole.Width, whole.Height - grat.Height - 4);
            }
            else if (EnableSpectrogramDraw && GratLayout == TraceGraphSize.TopHalf)
            {
                grat.Height = half;
                spectro = new Rectangle(whole.X, whole.Y + half, whole.Width, whole.Height - half);
            }
            else if (EnableSpectrogramDraw && GratLayout == TraceGraphSize.BottomHalf)
            {
                spectro = new Rectangle(whole.X, whole.Y, whole.Width, half);
                grat = new Rectangle(whole.X, whole.Y + half, whole.Width, whole.Height - half);
            }
            else if (EnableSpectrogramDraw && SpectrogramLayout != SpectrogramTopology.Waterfall)
            {
                spectro = whole;
            }
        }

        private float YToPixel(double value, Rectangle grat)
        {
            double scale = ScalePerDivision > 0 ? ScalePerDivision : 10.0;
            return (float)(grat.Top + (ReferencePosition + (ReferenceLevel - value) / scale) * grat.Height / 10.0);
        }

        // Pixel of an x-axis value (StartXValue..StopXValue) and a y value in the graph's scale.
        public PointF ValueToPoint(double x, double y)
        {
            Rectangle grat = GraticuleArea;
            double span = StopXValue - StartXValue;
            double frac = span != 0 ? (x - StartXValue) / span : 0.5;
            return new PointF((float)(grat.Left + frac * grat.Width), YToPixel(y, grat));
        }
        #endregion

        #region painting
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.Black);
            Rectangle grat, spectro, results;
            ComputeAreas(out grat, out spectro, out results);
            if (grat.Width < 10 || grat.Height < 10) return;
            Font font = Font;
            Brush text = Brushes.White;

            if (!FullScreen)
            {
                float y = 4;
                foreach (LeftPanelAnnotationItem item in Enum.GetValues(typeof(LeftPanelAnnotationItem)))
                {
                    string s = leftPanelAnnotations.GetAnnotation(item);
                    if (s.Length == 0) continue;
                    g.DrawString(s, font, text, new RectangleF(4, y, LeftPanelWidth - 8, font.Height));
                    y += font.Height;
                }
                if (TempControlModeIndicator) g.DrawString("HiAcc", font, Brushes.Orange, 4, y);
            }

            // Graticule annotations: top row and two rows below the graticule.
            g.DrawString(string.Format("Ref {0:0.00} {1}   {2:0.00}/div{3}", ReferenceLevel, UnitsHelper.getYUnitString(PresentationUnit), ScalePerDivision, DirtyAsterisk ? "  *" : ""),
                font, text, grat.Left, 4);
            g.DrawString(Join(GraticuleAnnotationItem.Att, GraticuleAnnotationItem.ExtGain, GraticuleAnnotationItem.SpecialMeasLabel,
                GraticuleAnnotationItem.TrigLevOrMeasMethod), font, text, grat.Left + 260, 4);
            int by = Height - 40;
            g.DrawString(graticuleAnnotations.GetAnnotation(GraticuleAnnotationItem.CenterOrStart), font, text, grat.Left, by);
            string stop = graticuleAnnotations.GetAnnotation(GraticuleAnnotationItem.SpanOrStop);
            g.DrawString(stop, font, text, grat.Right - g.MeasureString(stop, font).Width, by);
            g.DrawString(Join(GraticuleAnnotationItem.ResBw, GraticuleAnnotationItem.Vbw, GraticuleAnnotationItem.Swp), font, text, grat.Left, by + font.Height);

            if (spectro.Width > 0 && spectro.Height > 0) DrawSpectrogram(g, spectro);

            bool tracesShown = !(EnableSpectrogramDraw && SpectrogramLayout == SpectrogramTopology.FullScreen && GratLayout == TraceGraphSize.FullScreen);
            if (tracesShown)
            {
                using (Pen gridPen = new Pen(m_dimmed ? Color.FromArgb(40, 40, 40) : Color.FromArgb(90, 90, 90)))
                {
                    for (int i = 0; i <= 10; i++)
                    {
                        int x = grat.Left + i * grat.Width / 10, y = grat.Top + i * grat.Height / 10;
                        g.DrawLine(gridPen, x, grat.Top, x, grat.Bottom);
                        g.DrawLine(gridPen, grat.Left, y, grat.Right, y);
                    }
                }
                g.SetClip(grat);
                if (EnableSpectrogramDraw && SpectrogramLayout == SpectrogramTopology.Waterfall) DrawWaterfall(g, grat);
                if (GraphType == FoxGraph.XYGraphType.AdjacentChannelPower) DrawBars(g, grat);
                for (int t = 0; t < m_traces.Length; t++) DrawTrace(g, grat, t);
                DrawIndicators(g, grat);
                if (DynamicDraw != null) DynamicDraw(this, new PaintEventArgs(g, grat));
                g.ResetClip();
            }

            float wy = grat.Top + 2;
            if (GeneralWarning.Length > 0) { g.DrawString(GeneralWarning, font, Brushes.Red, grat.Left + grat.Width / 3, wy); wy += font.Height; }
            if (!string.IsNullOrEmpty(EventMessage)) { g.DrawString(EventMessage, font, Brushes.Yellow, grat.Left + grat.Width / 3, wy); wy += font.Height; }
            if (ShowPassFailWarning && m_aggregateFail) g.DrawString("FAIL", font, Brushes.Red, grat.Right - 40, grat.Top + 2);

            string stats = BaseTraceStatistics;
            if (m_actionStats[0] != null) stats = string.Join("  ", m_actionStats.Where(s => s != null));
            if (!string.IsNullOrEmpty(stats)) g.DrawString(stats, font, Brushes.LightGray, grat.Left, grat.Bottom - font.Height - 2);

            if (m_showPowerResults && results.Height > 0)
            {
                float y = results.Top;
                foreach (string s in PowerLines())
                {
                    g.DrawString(s, font, text, results.Left, y);
                    y += font.Height;
                }
            }
        }

        private string Join(params GraticuleAnnotationItem[] items)
        {
            return string.Join("   ", items.Select(i => graticuleAnnotations.GetAnnotation(i)).Where(s => s.Length > 0));
        }

        private IEnumerable<string> PowerLines()
        {
            yield return m_powerTitle + (string.IsNullOrEmpty(m_powerStandard) ? "" : "  (" + m_powerStandard + ")");
            if (m_powerResultsAcp)
            {
                if (m_acpCarrier != null) yield return m_acpCarrier;
                if (m_acpOffsets == null) yield break;
                foreach (OffsetChannelItem o in m_acpOffsets.Where(o => o != null && o.m_isOffsetOn))
                    yield return string.Format("{0} / {1}: lower {2:0.00} ({3:0.00} dBc){4}  upper {5:0.00} ({6:0.00} dBc){7}",
                        o.m_OffsetFreqStr, o.m_RefBwStr, o.m_LowerACP, o.m_LowerACPR, o.m_LowerLimFailure ? " FAIL" : "",
                        o.m_UpperACP, o.m_UpperACPR, o.m_UpperLimFailure ? " FAIL" : "");
            }
            else
            {
                if (PowerResult1 != null) yield return PowerResult1;
                if (PowerResult2 != null) yield return PowerResult2 + " " + SimplePowerMeasExtraString;
            }
        }

        private void DrawTrace(Graphics g, Rectangle grat, int t)
        {
            double[] d = m_traces[t];
            if (d == null) return;
            int end = m_traceOffset[t] + m_traceLength[t];
            if (m_honestBuckets[t] >= 0) end = Math.Min(end, m_honestBuckets[t]);
            end = Math.Min(end, d.Length);
            int start = m_traceOffset[t];
            if (end - start < 2) return;
            PointF[] pts = new PointF[end - start];
            for (int j = start; j < end; j++)
            {
                double frac = d.Length > 1 ? j / (d.Length - 1.0) : 0.5;
                frac = frac / m_zoom[t] - m_offsetDivs[t];
                float y = Math.Max(-10000f, Math.Min(10000f, YToPixel(d[j], grat)));
                pts[j - start] = new PointF((float)(grat.Left + frac * grat.Width), y);
            }
            using (Pen p = new Pen(m_traceColors[t % m_traceColors.Length]))
                g.DrawLines(p, pts);
            bool[] fail = m_failData[t];
            if (m_aggregateFail && fail != null)
                for (int j = start; j < end && j < fail.Length; j++)
                    if (fail[j]) g.FillRectangle(Brushes.Red, pts[j - start].X - 1, pts[j - start].Y - 1, 3, 3);
        }

        private void DrawIndicators(Graphics g, Rectangle grat)
        {
            if (m_vidTrigOn)
            {
                float y = YToPixel(m_vidTrigLevel, grat);
                using (Pen p = new Pen(Color.Orange) { DashStyle = DashStyle.Dash })
                    g.DrawLine(m_vidTrigPen ?? p, grat.Left, y, grat.Right, y);
            }
            if (TraceCursorEnable) DrawXLine(g, ValueToPoint(TraceCursorXAxisValue, 0).X, grat, Color.White);
            MarkerAnnotations m = markerAnnotations;
            for (int i = 0; i < m.Markers.Length; i++)
            {
                MarkerSnapshot mk = m.Markers[i];
                if (mk == null || !mk.On) continue;
                double[] d = mk.TraceIndex >= 0 && mk.TraceIndex < m_traces.Length ? m_traces[mk.TraceIndex] : null;
                double span = m.StopX - m.StartX;
                int bucket = d == null || span == 0 ? -1 : (int)Math.Round((mk.X - m.StartX) / span * (d.Length - 1));
                double y = bucket >= 0 && bucket < d.Length ? d[bucket] : mk.Y;
                PointF pt = ValueToPoint(StartXValue + (StopXValue - StartXValue) * (span == 0 ? 0.5 : (mk.X - m.StartX) / span), y);
                g.FillPolygon(Brushes.White, new[] { new PointF(pt.X, pt.Y - 8), new PointF(pt.X - 4, pt.Y - 14), new PointF(pt.X + 4, pt.Y - 14) });
                g.DrawString((i + 1).ToString(), Font, Brushes.White, pt.X - 4, pt.Y - 14 - Font.Height);
                if (i == m.ActiveMarker)
                    g.DrawString(string.Format("{0}{1}  {2:0.######e0}  {3:0.00}", mk.IsDelta ? "D" : "M", i + 1, mk.X, mk.Y),
                        Font, Brushes.White, grat.Right - 220, grat.Top + 2 + Font.Height);
            }
            if (m.SpecialMarkersOn)
            {
                foreach (double v in new[] { m.SpecialMarker1, m.SpecialMarker2 })
                {
                    float x = m.SpecialMarkersByPoint
                        ? grat.Left + (float)(TracePoints > 1 ? v / (TracePoints - 1.0) : 0.5) * grat.Width
                        : ValueToPoint(v, 0).X;
                    DrawXLine(g, x, grat, Color.LightGreen);
                }
            }
        }

        private static void DrawXLine(Graphics g, float x, Rectangle grat, Color c)
        {
            using (Pen p = new Pen(c)) g.DrawLine(p, x, grat.Top, x, grat.Bottom);
        }

        private void DrawBars(Graphics g, Rectangle grat)
        {
            int n = m_barValues.Length;
            if (n == 0) return;
            float w = grat.Width / (float)n, bottom = YToPixel(m_barBottom, grat);
            for (int i = 0; i < n; i++)
            {
                if (m_barExists[i])
                {
                    float top = YToPixel(m_barValues[i], grat);
                    g.FillRectangle(m_barFail[i] ? Brushes.Red : Brushes.SteelBlue, grat.Left + i * w + w / 4, Math.Min(top, bottom), w / 2, Math.Abs(bottom - top));
                }
                if (!string.IsNullOrEmpty(m_barLabels[i])) g.DrawString(m_barLabels[i], Font, Brushes.White, grat.Left + i * w + 2, grat.Bottom - Font.Height);
            }
        }

        // Blue at SpectrogramBluePowerLevel and below, red at SpectrogramRedPowerLevel and above.
        private Color SpectrogramColor(double value)
        {
            double range = m_spectroRed - m_spectroBlue;
            double t = range != 0 ? (value - m_spectroBlue) / range : 0.5;
            t = Math.Max(0.0, Math.Min(1.0, t)) * 4.0;
            int k = (int)Math.Min(3.0, Math.Floor(t));
            int f = (int)((t - k) * 255);
            switch (k)
            {
                case 0: return Color.FromArgb(0, f, 255);        // blue -> cyan
                case 1: return Color.FromArgb(0, 255, 255 - f);  // cyan -> green
                case 2: return Color.FromArgb(f, 255, 0);        // green -> yellow
                default: return Color.FromArgb(255, 255 - f, 0); // yellow -> red
            }
        }

        private void DrawSpectrogram(Graphics g, Rectangle area)
        {
            if (m_scanLines.Count == 0) return;
            if (m_spectrogramImage == null)
            {
                int w = m_scanLines.Max(l => l.Length), h = m_scanLines.Count;
                int[] px = new int[w * h];
                for (int r = 0; r < h; r++)
                    for (int c = 0; c < m_scanLines[r].Length; c++)
                        px[r * w + c] = SpectrogramColor(m_scanLines[r][c]).ToArgb();
                m_spectrogramImage = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                BitmapData bd = m_spectrogramImage.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int r = 0; r < h; r++) Marshal.Copy(px, r * w, bd.Scan0 + r * bd.Stride, w);
                m_spectrogramImage.UnlockBits(bd);
            }
            int rows = Math.Min(m_scanLines.Count, area.Height / RowHeight);
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.DrawImage(m_spectrogramImage, new Rectangle(area.X, area.Y, area.Width, rows * RowHeight),
                new Rectangle(0, 0, m_spectrogramImage.Width, rows), GraphicsUnit.Pixel);
            if (SpectrogramTimeMarkerEnabled) DrawTimeMarker(g, area, SpectrogramTimeMarkerPosition, Color.White);
            if (SpectrogramDeltaTimeMarkerEnabled) DrawTimeMarker(g, area, SpectrogramDeltaTimeMarkerPosition, Color.LightGray);
        }

        private static void DrawTimeMarker(Graphics g, Rectangle area, double scanLine, Color c)
        {
            float y = area.Top + (float)scanLine * RowHeight;
            if (y <= area.Bottom) using (Pen p = new Pen(c)) g.DrawLine(p, area.Left, y, area.Right, y);
        }

        // Older sweeps drawn behind, shifted up and right, each hiding what is behind it; the angle setting sets the slope.
        private void DrawWaterfall(Graphics g, Rectangle grat)
        {
            int steepness = SpectrogramWaterfallAngle != null ? Convert.ToInt32(SpectrogramWaterfallAngle) + 1 : 1;
            int count = Math.Min(m_scanLines.Count, 30);
            Pen[] pens = Enumerable.Range(0, 32).Select(i => new Pen(SpectrogramColor(m_spectroBlue + (m_spectroRed - m_spectroBlue) * i / 31.0))).ToArray();
            for (int k = count - 1; k >= 0; k--)
            {
                double[] line = m_scanLines[k];
                if (line.Length < 2) continue;
                PointF[] pts = new PointF[line.Length + 2];
                for (int j = 0; j < line.Length; j++)
                    pts[j] = new PointF(grat.Left + k * 3 + j * (grat.Width - 90f) / (line.Length - 1), YToPixel(line[j], grat) - k * 2 * steepness);
                pts[line.Length] = new PointF(pts[line.Length - 1].X, grat.Bottom);
                pts[line.Length + 1] = new PointF(pts[0].X, grat.Bottom);
                g.FillPolygon(Brushes.Black, pts);
                for (int j = 1; j < line.Length; j++)
                {
                    double t = (line[j] - m_spectroBlue) / (m_spectroRed - m_spectroBlue);
                    int level = double.IsNaN(t) ? 0 : (int)Math.Round(Math.Max(0.0, Math.Min(1.0, t)) * 31);
                    g.DrawLine(pens[level], pts[j - 1], pts[j]);
                }
            }
            foreach (Pen p in pens) p.Dispose();
        }
        #endregion
    }
}
