// Stand-in for System.Windows.Forms.DataVisualization.Charting, used off Windows because Mono's
// own assembly throws NotImplementedException. It is this project's own small code, written from
// what LanvoTro's OutputChart and main window call, not the real library: it keeps the data, the
// axis ranges and the cursors, maps pixels to values, and draws plainly (plot frame, each series
// as a line broken at empty points, the cursor and the selection). Styling properties only keep
// their values.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum ChartColorPalette { None, Bright }

    public enum SeriesChartType { Line, FastLine }

    public enum MarkerStyle { None, Circle }

    public enum AxisEnabled { Auto, True, False }

    public enum DateTimeIntervalType { Auto, Number }

    [Flags]
    public enum AntiAliasingStyles { None = 0, Text = 1, Graphics = 2, All = 3 }

    public class Chart : Control
    {
        /// <summary>
        /// Series without a colour get these fixed colours in order, whatever Palette holds; the
        /// real chart takes them from the palette chosen in Palette.
        /// </summary>
        private static readonly Color[] PaletteColors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Teal, Color.Brown, Color.Magenta };

        internal int UpdatesSuspended;
        private bool _selecting;
        private Point _selectionStartPoint;

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Series = new SeriesCollection(this);
            BackColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public ChartAreaCollection ChartAreas { get; private set; }

        public SeriesCollection Series { get; private set; }

        public ChartColorPalette Palette { get; set; }

        /// <summary>
        /// Only the smoothing switch in OnPaint reads this, and it looks at the Graphics flag
        /// alone; the default here is None, while the real Chart defaults to All.
        /// </summary>
        public AntiAliasingStyles AntiAliasing { get; set; }

        /// <summary>
        /// Raised when a click on the plot moves a user-enabled cursor.
        /// </summary>
        public event EventHandler<CursorEventArgs> CursorPositionChanged;

        /// <summary>
        /// Gives each series that has no colour the palette colour of its index.
        /// </summary>
        public void ApplyPaletteColors()
        {
            for (int i = 0; i < Series.Count; i++)
            {
                if (Series[i].Color.IsEmpty)
                {
                    Series[i].Color = PaletteColors[i % PaletteColors.Length];
                }
            }
        }

        /// <summary>
        /// The plot of an area in pixels: Position is in percent of the chart, InnerPlotPosition in
        /// percent of the area.
        /// </summary>
        internal RectangleF PlotRectangle(ChartArea area)
        {
            float x = Width * area.Position.X / 100, y = Height * area.Position.Y / 100;
            float width = Width * area.Position.Width / 100, height = Height * area.Position.Height / 100;
            return new RectangleF(x + width * area.InnerPlotPosition.X / 100, y + height * area.InnerPlotPosition.Y / 100,
                width * area.InnerPlotPosition.Width / 100, height * area.InnerPlotPosition.Height / 100);
        }

        internal void Changed()
        {
            if (UpdatesSuspended == 0)
            {
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && ChartAreas.Count > 0 && PlotRectangle(ChartAreas[0]).Contains(e.Location))
            {
                _selecting = true;
                _selectionStartPoint = e.Location;
                SetSelection(ChartAreas[0], e.Location);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_selecting)
            {
                SetSelection(ChartAreas[0], e.Location);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_selecting && e.Button == MouseButtons.Left)
            {
                _selecting = false;
                ChartArea area = ChartAreas[0];
                double value;
                // A click without a drag moves the X cursor.
                if (e.Location == _selectionStartPoint && area.CursorX.IsUserEnabled && TryPixelToValue(area.AxisX, e.X, out value))
                {
                    area.CursorX.Position = value;
                    if (CursorPositionChanged != null)
                    {
                        CursorPositionChanged(this, new CursorEventArgs(area, area.AxisX, value));
                    }
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Sets the selection of each selection-enabled cursor from the drag's start to the point,
        /// which is held inside the plot.
        /// </summary>
        private void SetSelection(ChartArea area, Point point)
        {
            // A drag raises no event here, while the real chart raises SelectionRangeChanging and
            // SelectionRangeChanged.
            RectangleF plot = PlotRectangle(area);
            float x = Math.Max(plot.Left, Math.Min(plot.Right, point.X));
            float y = Math.Max(plot.Top, Math.Min(plot.Bottom, point.Y));
            double start, end;
            if (area.CursorX.IsUserSelectionEnabled && TryPixelToValue(area.AxisX, _selectionStartPoint.X, out start) && TryPixelToValue(area.AxisX, x, out end))
            {
                area.CursorX.SelectionStart = start;
                area.CursorX.SelectionEnd = end;
            }
            if (area.CursorY.IsUserSelectionEnabled && TryPixelToValue(area.AxisY, _selectionStartPoint.Y, out start) && TryPixelToValue(area.AxisY, y, out end))
            {
                area.CursorY.SelectionStart = start;
                area.CursorY.SelectionEnd = end;
            }
        }

        private static bool TryPixelToValue(Axis axis, double pixel, out double value)
        {
            try
            {
                value = axis.PixelPositionToValue(pixel);
                return true;
            }
            catch (Exception)
            {
                value = double.NaN;
                return false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Only the first chart area is drawn or reacts to the mouse, and it has no axis
            // labels, grid lines or tick marks; the real chart draws every area with these.
            if (ChartAreas.Count == 0 || UpdatesSuspended > 0)
            {
                return;
            }
            ChartArea area = ChartAreas[0];
            RectangleF plot = PlotRectangle(area);
            Graphics g = e.Graphics;
            g.SmoothingMode = (AntiAliasing & AntiAliasingStyles.Graphics) != 0 ? SmoothingMode.AntiAlias : SmoothingMode.None;
            g.DrawRectangle(Pens.Black, plot.X, plot.Y, plot.Width, plot.Height);
            // Axes get no automatic scale here: until Minimum and Maximum are both set and differ,
            // only the frame is drawn, whereas the real chart scales from the data.
            if (!area.AxisX.HasRange || !area.AxisY.HasRange)
            {
                return;
            }
            g.SetClip(plot);
            ApplyPaletteColors();
            // Every series is drawn as a plain line against AxisX and AxisY, whatever its
            // ChartType, markers or empty-point style; the real Series draws by type and defaults
            // to Column.
            foreach (Series series in Series)
            {
                List<PointF> line = new List<PointF>();
                using (Pen pen = new Pen(series.Color, series.BorderWidth))
                {
                    foreach (DataPoint point in series.Points)
                    {
                        if (point.IsEmpty)
                        {
                            DrawLine(g, pen, line);
                            line.Clear();
                        }
                        else
                        {
                            line.Add(new PointF(area.AxisX.ValueToPixel(point.XValue), area.AxisY.ValueToPixel(point.YValues[0])));
                        }
                    }
                    DrawLine(g, pen, line);
                }
            }
            // Only CursorX is drawn; CursorY keeps its values but shows nothing, unlike the real
            // chart, which draws both cursors.
            Cursor cursor = area.CursorX;
            if (!double.IsNaN(cursor.Position))
            {
                float x = area.AxisX.ValueToPixel(cursor.Position);
                g.DrawLine(Pens.Red, x, plot.Top, x, plot.Bottom);
            }
            // The selection is shaded only while the left button is held, and not after release as
            // in the real chart.
            if (_selecting && cursor.SelectionStart != cursor.SelectionEnd)
            {
                float x1 = area.AxisX.ValueToPixel(Math.Min(cursor.SelectionStart, cursor.SelectionEnd));
                float x2 = area.AxisX.ValueToPixel(Math.Max(cursor.SelectionStart, cursor.SelectionEnd));
                using (Brush brush = new SolidBrush(Color.FromArgb(64, Color.Gray)))
                {
                    g.FillRectangle(brush, x1, plot.Top, x2 - x1, plot.Height);
                }
            }
        }

        private static void DrawLine(Graphics g, Pen pen, List<PointF> line)
        {
            if (line.Count > 1)
            {
                g.DrawLines(pen, line.ToArray());
            }
        }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        private readonly Chart _chart;

        internal ChartAreaCollection(Chart chart)
        {
            _chart = chart;
        }

        protected override void InsertItem(int index, ChartArea item)
        {
            item.Chart = _chart;
            base.InsertItem(index, item);
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart _chart;

        internal SeriesCollection(Chart chart)
        {
            _chart = chart;
        }

        public Series Add(string name)
        {
            Series series = new Series(name);
            Add(series);
            return series;
        }

        protected override void InsertItem(int index, Series item)
        {
            item.Points.Chart = _chart;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Holds drawing back until the matching ResumeUpdates.
        /// </summary>
        public void SuspendUpdates()
        {
            _chart.UpdatesSuspended++;
        }

        public void ResumeUpdates()
        {
            if (_chart.UpdatesSuspended > 0)
            {
                _chart.UpdatesSuspended--;
            }
            _chart.Changed();
        }
    }

    public class ChartArea
    {
        public ChartArea()
        {
            AxisX = new Axis(this, false);
            AxisY = new Axis(this, true);
            AxisY2 = new Axis(this, true);
            CursorX = new Cursor(this);
            CursorY = new Cursor(this);
            // Fixed percentages replace the real chart's automatic layout, which sizes the area
            // and its inner plot from titles, legends and labels.
            Position = new ElementPosition(0, 0, 100, 100);
            InnerPlotPosition = new ElementPosition(4, 4, 92, 92);
        }

        internal Chart Chart { get; set; }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        public Axis AxisY2 { get; private set; }

        public Cursor CursorX { get; private set; }

        public Cursor CursorY { get; private set; }

        public ElementPosition Position { get; private set; }

        public ElementPosition InnerPlotPosition { get; private set; }

        internal void Changed()
        {
            if (Chart != null)
            {
                Chart.Changed();
            }
        }
    }

    /// <summary>
    /// A rectangle in percent of its container.
    /// </summary>
    public class ElementPosition
    {
        public ElementPosition(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }
    }

    public class Axis
    {
        private readonly ChartArea _area;
        private readonly bool _vertical;
        private double _minimum = double.NaN;
        private double _maximum = double.NaN;

        internal Axis(ChartArea area, bool vertical)
        {
            _area = area;
            _vertical = vertical;
            ScrollBar = new AxisScrollBar();
            ScaleView = new AxisScaleView();
            LabelStyle = new LabelStyle();
        }

        /// <summary>
        /// Not-a-number until set.
        /// </summary>
        public double Minimum
        {
            get { return _minimum; }
            set { _minimum = value; _area.Changed(); }
        }

        public double Maximum
        {
            get { return _maximum; }
            set { _maximum = value; _area.Changed(); }
        }

        public AxisEnabled Enabled { get; set; }

        public AxisScrollBar ScrollBar { get; private set; }

        public AxisScaleView ScaleView { get; private set; }

        public LabelStyle LabelStyle { get; private set; }

        public double Interval { get; set; }

        public double IntervalOffset { get; set; }

        public DateTimeIntervalType IntervalOffsetType { get; set; }

        internal bool HasRange
        {
            get { return !double.IsNaN(_minimum) && !double.IsNaN(_maximum) && _maximum != _minimum; }
        }

        /// <summary>
        /// The axis value at a pixel of the plot. Throws InvalidOperationException while the plot has
        /// no size, ArgumentException while the axis has no range and ArgumentOutOfRangeException
        /// for a pixel outside the plot.
        /// </summary>
        public double PixelPositionToValue(double position)
        {
            RectangleF plot = _area.Chart == null ? RectangleF.Empty : _area.Chart.PlotRectangle(_area);
            if (plot.Width <= 0 || plot.Height <= 0)
            {
                throw new InvalidOperationException("The chart area has no size yet.");
            }
            if (!HasRange)
            {
                throw new ArgumentException("The axis has no range.");
            }
            double fraction = _vertical ? (plot.Bottom - position) / plot.Height : (position - plot.Left) / plot.Width;
            if (fraction < 0 || fraction > 1)
            {
                throw new ArgumentOutOfRangeException("position", "The position is outside the plot.");
            }
            return _minimum + fraction * (_maximum - _minimum);
        }

        internal float ValueToPixel(double value)
        {
            RectangleF plot = _area.Chart.PlotRectangle(_area);
            double fraction = (value - _minimum) / (_maximum - _minimum);
            double pixel = _vertical ? plot.Bottom - fraction * plot.Height : plot.Left + fraction * plot.Width;
            // GDI+ fails on coordinates far outside the control; the clip hides them anyway.
            return (float)Math.Max(-100000, Math.Min(100000, pixel));
        }
    }

    public class AxisScrollBar
    {
        public Color BackColor { get; set; }

        public Color ButtonColor { get; set; }

        public Color LineColor { get; set; }

        public bool Enabled { get; set; }

        public bool IsPositionedInside { get; set; }

        public double Size { get; set; }
    }

    public class AxisScaleView
    {
        public AxisScaleView()
        {
            Position = double.NaN;
        }

        public double Position { get; set; }

        public void ZoomReset()
        {
            // Only the position goes back to not-a-number; the stub keeps no zoom history, while
            // the real ZoomReset steps the view back one level.
            Position = double.NaN;
        }
    }

    public class LabelStyle
    {
        public double Interval { get; set; }
    }

    public class Cursor
    {
        private readonly ChartArea _area;
        private double _position = double.NaN;

        internal Cursor(ChartArea area)
        {
            _area = area;
            SelectionStart = double.NaN;
            SelectionEnd = double.NaN;
        }

        /// <summary>
        /// A click on the plot moves the cursor.
        /// </summary>
        public bool IsUserEnabled { get; set; }

        /// <summary>
        /// A drag over the plot sets the selection.
        /// </summary>
        public bool IsUserSelectionEnabled { get; set; }

        public double Position
        {
            get { return _position; }
            set { _position = value; _area.Changed(); }
        }

        public double SelectionStart { get; set; }

        public double SelectionEnd { get; set; }

        public void SetCursorPosition(double newPosition)
        {
            Position = newPosition;
        }
    }

    public class CursorEventArgs : EventArgs
    {
        public CursorEventArgs(ChartArea chartArea, Axis axis, double newPosition)
        {
            ChartArea = chartArea;
            Axis = axis;
            NewPosition = newPosition;
        }

        public ChartArea ChartArea { get; private set; }

        public Axis Axis { get; private set; }

        public double NewPosition { get; private set; }
    }

    public class Series
    {
        /// <summary>
        /// Nothing reads the name, so it is not kept.
        /// </summary>
        public Series(string name)
        {
            Points = new DataPointCollection();
            EmptyPointStyle = new PointStyle();
            BorderWidth = 1;
        }

        public DataPointCollection Points { get; private set; }

        public SeriesChartType ChartType { get; set; }

        public int BorderWidth { get; set; }

        public Color Color { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public Color MarkerColor { get; set; }

        public int MarkerBorderWidth { get; set; }

        public int MarkerSize { get; set; }

        public PointStyle EmptyPointStyle { get; private set; }
    }

    public class PointStyle
    {
        public MarkerStyle MarkerStyle { get; set; }
    }

    public class DataPoint
    {
        public DataPoint() : this(0, 0)
        {
        }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new double[] { yValue };
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        public bool IsEmpty { get; set; }
    }

    /// <summary>
    /// The points of a series. The Find methods skip empty points; valueName "X" means the X value,
    /// any other name the first Y value. Adding or clearing points draws the chart again.
    /// </summary>
    public class DataPointCollection : Collection<DataPoint>
    {
        internal Chart Chart { get; set; }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            if (Chart != null)
            {
                Chart.Changed();
            }
        }

        public DataPoint FindMinByValue()
        {
            return FindMinByValue("Y");
        }

        public DataPoint FindMinByValue(string valueName)
        {
            return FindExtreme(valueName, -1);
        }

        public DataPoint FindMaxByValue()
        {
            return FindMaxByValue("Y");
        }

        public DataPoint FindMaxByValue(string valueName)
        {
            return FindExtreme(valueName, 1);
        }

        /// <summary>
        /// The first point with the value, or null.
        /// </summary>
        public DataPoint FindByValue(double value, string valueName)
        {
            foreach (DataPoint point in this)
            {
                if (!point.IsEmpty && ValueOf(point, valueName) == value)
                {
                    return point;
                }
            }
            return null;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when there is no point to compare.
        /// </summary>
        private DataPoint FindExtreme(string valueName, int sign)
        {
            DataPoint found = null;
            foreach (DataPoint point in this)
            {
                if (!point.IsEmpty && (found == null || sign * ValueOf(point, valueName) > sign * ValueOf(found, valueName)))
                {
                    found = point;
                }
            }
            if (found == null)
            {
                throw new ArgumentOutOfRangeException("valueName", "The series has no points.");
            }
            return found;
        }

        private static double ValueOf(DataPoint point, string valueName)
        {
            // Every name except X reads the first Y value, so Y2 and higher give the same result
            // as Y here; in the real collection they read the later Y values.
            return valueName == "X" ? point.XValue : point.YValues[0];
        }
    }
}
