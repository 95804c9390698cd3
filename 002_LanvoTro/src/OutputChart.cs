/*
 * Plots numbers read from an InputBuffer on a WinForms Chart and keeps its axes, grid spacing and
 * a status RichTextBox in step with user zoom, pan and cursor moves. DisplayNewData hands the
 * range of lines from _X to the last complete line to a BackgroundWorker. The worker turns each
 * line into one X value, with the k-th number on the line going to series k, and advances _X as it
 * goes. The completion handler runs on the UI thread, adds the points, creates series when needed,
 * resets the view and picks Line or FastLine. The flags _bwWasBusy and _bwRefreshPending queue any
 * request made during a run, and PauseBW/ResumeBW hold the worker through _bwMutex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace LanvoTro
{
    /// <summary>
    /// Every axis, cursor and scale-view operation in this class works on the chart's first chart
    /// area, ChartAreas[0].
    /// </summary>
    public class OutputChart
    {
        /// <summary>
        /// ValidateView limits the ratio of the visible data's Y range to the displayed Y range to
        /// this value. For example, a visible range of 2,000,000 shown over 1 unit gives a ratio of
        /// 2,000,000, so the axis maximum becomes minimum + 2 and _isZoomMax is set.
        /// </summary>
        private const double ZOOM_MAX_RATIO = 1000000.0;

        #region Private fields

        /// <summary>
        /// Buffer[j].Byte holds the received bytes. LineIndexes holds the start offset of each
        /// line, so line i spans LineIndexes[i] up to, but not including, LineIndexes[i + 1].
        /// </summary>
        InputBuffer _buffer;

        /// <summary>
        /// Parses buffer lines off the UI thread. Its result is applied in bw_RunWorkerCompleted,
        /// and cancellation is turned off.
        /// </summary>
        private BackgroundWorker _bw;
        /// <summary>
        /// Set when DisplayNewData is called during a run. The completion handler clears it and
        /// starts another run, so lines that arrived meanwhile are not lost.
        /// </summary>
        bool _bwWasBusy;
        /// <summary>
        /// Set by Refresh during a run. The completion handler then drops that run's result and
        /// calls Refresh again.
        /// </summary>
        bool _bwRefreshPending;
        /// <summary>
        /// _bwIsPaused is set by PauseBW, and the worker spins at its start while it is true.
        /// _bwIsWorking is true while DoWork is parsing, and PauseBW spins until it is false.
        /// </summary>
        bool _bwIsPaused, _bwIsWorking;
        /// <summary>
        /// Taken both by the worker's pause check and by PauseBW, so only one of them runs its
        /// check at a time.
        /// </summary>
        object _bwMutex = new object();

        /// <summary>
        /// The decimal separator is '.', which matches bw_DoWork turning every ',' into '.' before
        /// parsing.
        /// </summary>
        private System.Globalization.NumberFormatInfo _numberFormat;

        Chart _chart;
        /// <summary>
        /// Type applied to every series. UpdateChartType switches it between FastLine and Line
        /// according to how many points are visible.
        /// </summary>
        System.Windows.Forms.DataVisualization.Charting.SeriesChartType _chartType;

        /// <summary>
        /// The next chart X value to assign, which equals the index of the next buffer line to
        /// parse. The worker thread increments it and Refresh sets it back to 0.
        /// </summary>
        int _X;

        /// <summary>
        /// Set by ValidateView when the Y axis is at the zoom limit. While it is set, Zoom does not
        /// zoom Y further in.
        /// </summary>
        bool _isZoomMax;

        /// <summary>
        /// Selects the axes that ZoomScrollWheel scales.
        /// </summary>
        ChartZoomType _scrollwheelZoomType;

        /// <summary>
        /// When true, each completed batch also rescales the Y axis to the data.
        /// </summary>
        bool _resetVertZoomOnAdd;

        /// <summary>
        /// Axis units per screen pixel. CalculatePixelToValueCoefficient computes them once in
        /// PanStart, so a whole drag uses the scale that was in force when it started.
        /// </summary>
        double _pixelToValueCoefX, _pixelToValueCoefY;
        /// <summary>
        /// A value of -1 means there is no previous mouse position, so the first Pan call after
        /// PanStart or PanEnd moves by 0.
        /// </summary>
        int _panLastX = -1, _panLastY = -1;
        bool _isPanning;

        RichTextBox _rtbStatus;

        /// <summary>
        /// Index 0 holds the mouse X. Index i + 1 holds series i's Y at that X, or NaN when that
        /// series has no value there.
        /// </summary>
        List<double> _mouseStatus_values = new List<double>();
        /// <summary>
        /// Same layout as _mouseStatus_values, filled for the chart cursor position.
        /// UpdateMusePositionStatus subtracts the two lists to get the deltas.
        /// </summary>
        List<double> _cursorStatus_values = new List<double>();

        bool _enabled;
        /// <summary>
        /// Width of the X window shown after each batch, counted back from the newest X, when
        /// ViewReset is called with useMaxPointsOnAdd_X.
        /// </summary>
        int _maxPointsOnAdd_X;

        #endregion Private fields


        #region Constructor

        public OutputChart(Chart chart, InputBuffer buffer) : this (chart, buffer, null, true)
        {
        }
        public OutputChart(Chart chart, InputBuffer buffer, RichTextBox rtbStatus) : this(chart, buffer, rtbStatus, true)
        {
        }
        /// <summary>
        /// Needs a chart with at least one series and one chart area, because Series[0] and
        /// ChartAreas[0] are used directly.
        /// </summary>
        public OutputChart(Chart chart, InputBuffer buffer, RichTextBox rtbStatus, bool enabled)
        {
            _chart = chart;
            _buffer = buffer;
            _rtbStatus = rtbStatus;
            _enabled = enabled;

            _bw = new BackgroundWorker();
            _bw.WorkerSupportsCancellation = false;
            _bw.DoWork += (x, y) => bw_DoWork(x, y);
            _bw.RunWorkerCompleted += (x, y) => bw_RunWorkerCompleted(x, y);

            _bwWasBusy = false;
            _bwIsPaused = _bwIsWorking = false;

            // The copy is writable, so changing its separators does not touch the current culture.
            _numberFormat = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
            _numberFormat.NumberDecimalSeparator = ".";
            _numberFormat.NumberGroupSeparator = ",";

            _chart.Palette = ChartColorPalette.Bright;

            _chartType = SeriesChartType.FastLine;
            // Styles the first series now. Series created later get the same setup in
            // bw_RunWorkerCompleted.
            SeriesSetup(_chart.Series[0]);

            _X = 0;

            // Lets the user drag a selection and place a cursor; ZoomSelect reads the selection
            // start and end.
            _chart.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
            _chart.ChartAreas[0].CursorX.IsUserEnabled = true;
            _chart.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;

            _chart.ChartAreas[0].AxisX.ScrollBar.BackColor = Color.White;
            _chart.ChartAreas[0].AxisX.ScrollBar.ButtonColor = Color.FromArgb(64, 64, 64);
            _chart.ChartAreas[0].AxisX.ScrollBar.LineColor = Color.FromArgb(244, 244, 244);
            _chart.ChartAreas[0].AxisX.ScrollBar.Enabled = true;
            _chart.ChartAreas[0].AxisX.ScrollBar.IsPositionedInside = false;
            _chart.ChartAreas[0].AxisX.ScrollBar.Size = 14;

            _chart.ChartAreas[0].AxisY.ScrollBar.BackColor = Color.White;
            _chart.ChartAreas[0].AxisY.ScrollBar.ButtonColor = Color.FromArgb(64, 64, 64);
            _chart.ChartAreas[0].AxisY.ScrollBar.LineColor = Color.FromArgb(244, 244, 244);
            _chart.ChartAreas[0].AxisY.ScrollBar.Enabled = true;
            _chart.ChartAreas[0].AxisY.ScrollBar.IsPositionedInside = false;
            _chart.ChartAreas[0].AxisY.ScrollBar.Size = 14;

            _chart.ChartAreas[0].AxisY2.Enabled = AxisEnabled.False;

            _chart.ChartAreas[0].CursorX.Position = 0;

            _chart.CursorPositionChanged += (x, e) => UpdateCursorPositionStatus(x, e);


            // Runs last, after the chart is set up. The ScrollWheelZoomType setter it uses writes
            // the value back into the settings.
            ConfigureFromSettings();
        }

        #endregion Constructor


        #region Properties - public

        /// <summary>
        /// These setters only swap the reference; the constructor's chart, worker and status setup
        /// is not repeated for the new object.
        /// </summary>
        public Chart Chart
        {
            set { _chart = value; }
        }
        public RichTextBox StatusRichTextBox
        {
            set { _rtbStatus = value; }
        }
        public InputBuffer Buffer
        {
            set { _buffer = value; }
        }
        /// <summary>
        /// The setter restyles every existing series. FastLine gets border width 3 and any other
        /// type gets 1.
        /// </summary>
        public SeriesChartType ChartType
        {
            get { return _chartType; }
            set
            {
                _chartType = value;
                foreach (Series s in _chart.Series)
                {
                    s.ChartType = _chartType;
                    if (_chartType == SeriesChartType.FastLine)
                        s.BorderWidth = 3;
                    else
                        s.BorderWidth = 1;
                }
            }
        }
        /// <summary>
        /// Besides changing the field, the setter stores the value in the application settings
        /// object.
        /// </summary>
        public ChartZoomType ScrollWheelZoomType
        {
            get { return _scrollwheelZoomType; }
            set
            {
                _scrollwheelZoomType = value;

                LanvoTro.Properties.Settings.Default.Chart_ScrollWheelZoomType = value;
            }
        }

        /// <summary>
        /// Turning the output back on calls DisplayNewData, which parses every line that arrived
        /// while it was off, starting from _X. Turning it off only stops new runs from starting.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                    if (value)
                    {
                        DisplayNewData();
                    }
                }
            }
        }

        #region Axis - properties

        /// <summary>
        /// Ymin and Ymax write the axis directly and do not update the chart type; RangeYSet does
        /// both.
        /// </summary>
        public double Ymin
        {
            get { return _chart.ChartAreas[0].AxisY.Minimum; }
            set { _chart.ChartAreas[0].AxisY.Minimum = value; }
        }
        public double Ymax
        {
            get { return _chart.ChartAreas[0].AxisY.Maximum; }
            set { _chart.ChartAreas[0].AxisY.Maximum = value; }
        }

        #endregion Axis - properties

        public int MaxPointsOnAddX
        {
            get { return _maxPointsOnAdd_X; }
            set { _maxPointsOnAdd_X = value; }
        }
        public bool ResetVertZoomOnAdd
        {
            get { return _resetVertZoomOnAdd; }
            set { _resetVertZoomOnAdd = value; }
        }
        public bool IsPanning
        {
            get { return _isPanning; }
        }
        public AntiAliasingStyles AntiAliasing
        {
            get
            {
                return _chart.AntiAliasing;
            }
            set
            {
                _chart.AntiAliasing = value;
            }
        }

        #endregion Properties - public


        #region Procedures - Public

        /// <summary>
        /// Used by BeginInvokeDisplayNewData to marshal the call onto the chart's thread.
        /// </summary>
        private delegate void InvokeDelegate();
        /// <summary>
        /// Display new data read by COM
        /// </summary>
        public void DisplayNewData()
        {
            // Processes pending window messages before the worker is started or flagged.
            Application.DoEvents();

            if (_enabled)
            {
                DoWorkArguments dwa = new DoWorkArguments();
                dwa.lineFirst = _X;
                dwa.lineCount = _buffer.LineIndexes.Count - 1;

                if (dwa.lineCount > 0)
                {
                    // Only one run at a time. A request made during a run is remembered in
                    // _bwWasBusy and replayed by the completion handler.
                    if (!_bw.IsBusy)
                        _bw.RunWorkerAsync(dwa);
                    else
                        _bwWasBusy = true;
                }
            }
        }

        /// <summary>
        /// Lets code on another thread request an update; DisplayNewData then runs on the chart's
        /// UI thread.
        /// </summary>
        public IAsyncResult BeginInvokeDisplayNewData()
        {
            return _chart.BeginInvoke(new InvokeDelegate(DisplayNewData));
        }

        /// <summary>
        /// Reset chart and reload data from '_buffer'
        /// </summary>
        public void Refresh()
        {
            // A run in progress still counts _X up and delivers its points, so the reset waits
            // until that run has completed.
            if (_bw.IsBusy)
            {
                _bwRefreshPending = true;
                return;
            }

            // Only the points are cleared. Series created earlier stay, with their colours and
            // styles.
            foreach (Series s in _chart.Series)
                s.Points.Clear();

            _X = 0;
            DisplayNewData();
        }

        #endregion Procedures - Public


        #region Procedures - Private - main

        // Main method for processing COM data
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Wait for excecution while paused
            lock (_bwMutex)
            {
                // The spin holds _bwMutex, so a PauseBW call made meanwhile blocks on the lock
                // until ResumeBW clears the flag.
                while (_bwIsPaused) { }
                // Set inside the lock, so PauseBW sees either the paused worker before this point
                // or the working flag after it.
                _bwIsWorking = true;
            }

            DoWorkArguments dwa = e.Argument as DoWorkArguments;
            DoWorkResult dwr = new DoWorkResult();

            dwr.seriesCollection = new List<List<DataPoint>>();


            // If the buffer now has no more indexes than this run was started for, the run returns
            // an empty result. An empty result adds nothing to the chart.
            if (dwa.lineCount >= _buffer.LineIndexes.Count)
            {
                e.Result = dwr;
                _bwIsWorking = false;
                return;
            }

            // One list per existing chart series, so the empty-point step below can index batch
            // lists and chart series by the same j.
            foreach (Series s in _chart.Series)
            {
                dwr.seriesCollection.Add(new List<DataPoint>());
            }


            // Each pass turns buffer line i into chart X equal to _X, so _X has to stay in step
            // with lineFirst; Refresh sets both back to 0. The loop stops before lineCount,
            // because line i needs the end offset LineIndexes[i + 1].
            for (int i = dwa.lineFirst; i < dwa.lineCount; i++)
            {
                // Generate new string from linebuffer
                byte[] tbyte = new byte[_buffer.LineIndexes[i + 1] - _buffer.LineIndexes[i]];
                // The bytes of line i are copied out one by one from the buffer entries.
                int tbyteIndex = 0;
                for (int j = _buffer.LineIndexes[i]; j < _buffer.LineIndexes[i + 1]; j++)
                {
                    tbyte[tbyteIndex] = _buffer.Buffer[j].Byte;
                    tbyteIndex++;
                }

                // Decoded with the system default encoding.
                string line = System.Text.Encoding.Default.GetString(tbyte);
                int seriesCount = 0;

                // A line containing letters other than e or E, or '=', '/' or '\', gives no
                // values. e and E are allowed so that exponent notation such as 1.5e3 parses. A
                // skipped line still uses up an X value and may get empty points.
                if (!Regex.IsMatch(line, @"[a-df-zA-DF-Z=/\\]+"))
                {
                    // Replace all multiple white characters into single space
                    line = Regex.Replace(line, @"\s+", " ");
                    // A comma becomes a decimal point, so "1,5" parses as 1.5 and cannot act as a
                    // separator between two numbers.
                    line = line.Replace(",", ".");

                    // Split line into numbers
                    string[] lineNumbers = line.Split(' ');

                    // Parse all values
                    foreach (string number in lineNumbers)
                    {
                        double tvalue;
                        // Pieces that do not parse, such as the empty strings left by leading or
                        // trailing spaces, are ignored and do not take a series slot.
                        if (Double.TryParse(number, System.Globalization.NumberStyles.Float, _numberFormat, out tvalue))
                        {
                            // A line with more numbers than there are lists adds a new list. That
                            // list is created together with its first point, so any list beyond
                            // the chart's series always holds points.
                            if (dwr.seriesCollection.Count <= seriesCount)
                                dwr.seriesCollection.Add(new List<DataPoint>());

                            // Every number on the line shares this X, the line's running index.
                            DataPoint tempPoint = new DataPoint(_X, tvalue);

                            dwr.seriesCollection[seriesCount].Add(tempPoint);
                            seriesCount++;
                        }
                    }
                }
                // write empty points to series which do not have new points in this line
                for (int j = seriesCount; j < dwr.seriesCollection.Count; j++)
                {
                    // && binds tighter than ||. A series without a value on this line gets one
                    // empty point only if its most recent point is not empty: the batch's last
                    // point, or the chart's last point when the batch has none yet. A run of
                    // missing values therefore leaves a single gap.
                    if (dwr.seriesCollection[j].Count <= 0 && 
                        _chart.Series[j].Points.Count > 0 &&
                        !_chart.Series[j].Points.Last().IsEmpty ||
                        dwr.seriesCollection[j].Count > 0 &&
                        !dwr.seriesCollection[j].Last().IsEmpty)
                    {    
                        dwr.seriesCollection[j].Add(new DataPoint());
                        dwr.seriesCollection[j].Last().IsEmpty = true;
                    }
                }


                // Advances for every line, including skipped ones, so X always stays equal to the
                // buffer line number.
                _X++;
            }

            e.Result = dwr;

            _bwIsWorking = false;
        }

        // Callback for processing new data
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed run adds nothing, but a pending request still starts.
            if (e.Error != null)
            {
                _bwIsWorking = false;
                // The error text is shown; dwr below is null, so no points are added.
                MessageBox.Show("BackgroundWorker [OutputChart]:\n" + e.Error.Message);
            }

            // A Refresh asked for during the run drops its result and starts again from line 0.
            if (_bwRefreshPending)
            {
                _bwRefreshPending = false;
                Refresh();
                return;
            }

            DoWorkResult dwr = e.Error == null ? e.Result as DoWorkResult : null;

            if (dwr != null && dwr.seriesCollection.Count > 0)
            {
                // Adding points is batched, and the chart redraws once at ResumeUpdates.
                _chart.Series.SuspendUpdates();
                
                for (int i = 0; i < dwr.seriesCollection.Count; i++)
                {
                    if (dwr.seriesCollection[i].Count > 0)
                    {
                        // add series to chart if count > 0 (NOT ALREADY IN CHART)
                        if (_chart.Series.Count <= i)   // series count in chart
                        {
                            // Named by index. Because lists beyond the existing series always hold
                            // points, new series are added in index order and Series[i] matches
                            // list i.
                            _chart.Series.Add("Series " + i);
                            SeriesSetup(_chart.Series[i]);
                        }
                        // add datapoints to series
                        foreach (DataPoint p in dwr.seriesCollection[i])
                        {
                            _chart.Series[i].Points.Add(p);
                        }
                    }
                }

                // Update chart
                ViewReset((!_resetVertZoomOnAdd), true);
                _chart.Series.ResumeUpdates();
            }
            // A request made during the run starts a new run over the lines from _X onward.
            // Otherwise the chart type is updated for the current view.
            if (_bwWasBusy)
            {
                _bwWasBusy = false;
                DisplayNewData();
            }
            else
                UpdateChartType();
        }


        /// <summary>
        /// Pause background process or wait until it is not being processed at the moment
        /// </summary>
        public void PauseBW()
        {
            // Waits until any running DoWork finishes and then sets the flag, so the next run
            // waits at its start. The worker clears _bwIsWorking without taking the lock, which
            // lets this spin end.
            lock (_bwMutex)
            {
                // wait if worker working
                while (_bwIsWorking) { }
                _bwIsPaused = true;
            }
        }
        /// <summary>
        /// Clearing the flag releases a worker spinning at the start of DoWork.
        /// </summary>
        public void ResumeBW()
        {
            _bwIsPaused = false;
        }
        /// <summary>
        /// Redraw chart
        /// </summary>
        public void Update()
        {
            // Forces an immediate redraw of the chart control.
            _chart.Update();
        }

        #endregion Procedures - Private - main


        #region Procedures - Private - Setup

        /// <summary>
        /// Markers take the series colour as it is at this call. Empty points get no marker, so
        /// gaps are drawn without dots.
        /// </summary>
        private void SeriesSetup(Series series)
        {
            series.ChartType = _chartType;

            series.MarkerStyle = MarkerStyle.Circle;
            series.MarkerColor = series.Color;
            series.MarkerBorderWidth = 0;
            series.MarkerSize = 5;
            series.EmptyPointStyle.MarkerStyle = MarkerStyle.None;

            if (series.ChartType == SeriesChartType.Line)
                series.BorderWidth = 1;
            else
                series.BorderWidth = 3;
        }

        #endregion Procedures - Private - Setup


        #region Procedures - Private - Zoom

        /// <summary>
        /// Change chart type between Line and FastLine depending on datapoint count
        /// </summary>
        public void UpdateChartType()
        {
            // Counts the points inside the current X axis range to choose the type.
            UpdateChartType(_chart.ChartAreas[0].AxisY.Minimum, _chart.ChartAreas[0].AxisY.Maximum);
        }
        /// <summary>
        /// Change chart type between Line and FastLine depending on datapoint count
        /// </summary>
        public void UpdateChartType(double minY, double maxY)
        {
            // Counts points with X in (minX, maxX] across all series. An axis bound that is NaN
            // counts nothing for that series.
            double pCount = 0;
            foreach (Series series in _chart.Series)
            {
                if (series.Points.Count > 0)
                {
                    double maxX = _chart.ChartAreas[0].AxisX.Maximum;
                    if (!double.IsNaN(maxX))
                    {
                        double minX = _chart.ChartAreas[0].AxisX.Minimum;
                        if (!double.IsNaN(minX))
                        {
                            pCount += series.Points.Count(x => x.XValue > minX && x.XValue <= maxX);
                        }
                    }
                }
            }
    
            // Example: three series with 150 visible points each give 450, which selects FastLine.
            // With 200 visible points, Line is chosen and markers show. A count of 0 also selects
            // FastLine.
            if (pCount > 400 || pCount == 0)
            {
                ChartType = SeriesChartType.FastLine;
            }
            else
            {
                ChartType = SeriesChartType.Line;
            }            
        }

        /// <summary>
        /// Resets zoom and optionally verticall reset scaling
        /// </summary>
        public void ViewReset()
        {
            // Resets both axes to fit the data, with no X window limit.
            ViewReset(false, false);
        }

        /// <summary>
        /// Resets zoom
        /// </summary>
        /// <param name="keepVertZoom">If true vertical scaling is not reset</param>
        public void ViewReset(bool keepVertZoom)
        {
            ViewReset(keepVertZoom, false);
        }
        /// <summary>
        /// Resets zoom
        /// </summary>
        /// <param name="keepVertZoom">If true vertical scaling is not reset</param>
        /// <param name="useMaxPointsOnAdd_X">If true zoom depending on X value by property '_maxPointOnAdd_X'</param>
        public void ViewReset(bool keepVertZoom, bool useMaxPointsOnAdd_X)
        {
            // Horizontal Zoom (X)
            double minX = double.MaxValue, maxX = double.MinValue;
            // X limits come from Series[0] only. Example: X from 0 to 999 with MaxPointsOnAddX 200
            // gives minX 799, maxX 999 and an axis maximum of 999 + 200 * 0.01 = 1001.
            try
            {
                minX = _chart.Series[0].Points.FindMinByValue("X").XValue;
                maxX = _chart.Series[0].Points.FindMaxByValue("X").XValue;
                if (useMaxPointsOnAdd_X)
                {
                    if (maxX > _maxPointsOnAdd_X)
                    {
                        minX = maxX - _maxPointsOnAdd_X;
                    }
                }
                // A single point would give a zero-width axis, so the view is 1 wide as with no
                // points.
                if (maxX == minX)
                {
                    maxX = minX + 1;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // An ArgumentOutOfRangeException from the lookups gives the 0 to 1 view. Any other
                // exception is shown, and the finally block still writes whatever minX and maxX
                // hold at that point.
                minX = 0;
                maxX = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("OutputChart.ViewReset():\r\n" + ex.Message);
            }
            finally
            {
                _chart.ChartAreas[0].AxisX.Minimum = minX;
                // Adds 1% of the width to the right, so the newest point is not drawn on the edge.
                _chart.ChartAreas[0].AxisX.Maximum = maxX + (maxX - minX) * 0.01;
            }
            
            // Vertical Zoom (Y)
            if (!keepVertZoom)
            {
                // Y limits are the lowest and highest Y over all series.
                double minY = double.MaxValue, maxY = double.MinValue;

                foreach (Series series in _chart.Series)
                {
                    try
                    {
                        if (series.Points.Count > 0)
                        {
                            DataPoint p = series.Points.FindMinByValue();
                            if (p != null)
                                if (minY > p.YValues[0])
                                    minY = p.YValues[0];

                            p = series.Points.FindMaxByValue();
                            if (p != null)
                                if (maxY < p.YValues[0])
                                    maxY = p.YValues[0];
                        }


                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("OutputChart.ViewReset():\r\n" + ex.Message);
                    }
                }
                // Equal limits are widened by 1 each way. When no point was found, the view falls
                // back to 0 to 1.
                if (minY == maxY)
                {
                    maxY += 1;
                    minY -= 1;
                }
                else if (minY == double.MaxValue && maxY == double.MinValue)
                {
                    minY = 0;
                    maxY = 1;
                }

                
                // Adds 5% padding on each side. Example: data from 2 to 12 gives an axis from 1.5
                // to 12.5.
                _chart.ChartAreas[0].AxisY.Minimum = minY - (maxY - minY) * 0.05;
                _chart.ChartAreas[0].AxisY.Maximum = maxY + (maxY - minY) * 0.05;
            }

            // Recomputes grid steps and offsets for the new range.
            IntervalOffsetSet();

            if (!keepVertZoom)
                UpdateChartType();
        }

        /// <summary>
        /// Zoom with coordinates and requested target
        /// </summary>
        private void Zoom(double percent, double X, double Y, ChartZoomType zoomType)
        {
            // A positive percent removes that share of the axis range, zooming in. A negative one
            // is converted so that zooming out by x exactly undoes zooming in by x. Example: -20
            // becomes -25, which widens by 1.25, and 0.8 * 1.25 = 1.
            if (percent < 0)
            {
                // (100 / ((100 - x ) / 100)) -> (100 * percent) / (100 + x)
                percent = (100.0 * percent) / (100.0 - Math.Abs(percent));
            }


            if (zoomType == ChartZoomType.XY || zoomType == ChartZoomType.X)
            {
                // The removed width is split according to where X sits in the view, so the point
                // under the mouse stays put. Example: axis 0..100, X = 25, percent 20 gives a new
                // axis of 5..85, with X still a quarter of the way across.
                double width = (_chart.ChartAreas[0].AxisX.Maximum - _chart.ChartAreas[0].AxisX.Minimum) * percent / 100;
                double left = (X - _chart.ChartAreas[0].AxisX.Minimum) / (_chart.ChartAreas[0].AxisX.Maximum - _chart.ChartAreas[0].AxisX.Minimum);
                double right = width * left;
                double width2 = width - right;

                _chart.ChartAreas[0].AxisX.Minimum += right;
                _chart.ChartAreas[0].AxisX.Maximum -= width2;
            }
            if (zoomType == ChartZoomType.XY || zoomType == ChartZoomType.Y)
            {
                // Zooming Y out is always allowed. Zooming Y in stops once ValidateView has
                // flagged the zoom limit.
                if (percent < 0 || !_isZoomMax)
                {
                    double height = (_chart.ChartAreas[0].AxisY.Maximum - _chart.ChartAreas[0].AxisY.Minimum) * percent / 100;
                    double bottom = (Y - _chart.ChartAreas[0].AxisY.Minimum) / (_chart.ChartAreas[0].AxisY.Maximum - _chart.ChartAreas[0].AxisY.Minimum);
                    double top = height * bottom;
                    double height2 = height - top;

                    _chart.ChartAreas[0].AxisY.Minimum += top;
                    _chart.ChartAreas[0].AxisY.Maximum -= height2;

                    // Clears any scale-view zoom so that the axis Minimum and Maximum just set
                    // decide what is shown.
                    _chart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
                    _chart.ChartAreas[0].AxisY.ScaleView.ZoomReset();
                }
            }

            IntervalOffsetSet();
            UpdateChartType();
        }
        /// <summary>
        /// Takes bounds already ordered by ZoomSelect, with top above bottom. A selection less than
        /// 1 unit wide or tall in either direction is ignored.
        /// </summary>
        private void Zoom(double left, double right, double top, double bottom)
        {
            // Do not zoom to grid-line (small)
            if (right - left < 1)
                return;
            if (top - bottom < 1)
                return;

            // Set zoom
            _chart.ChartAreas[0].AxisX.Minimum = left;
            _chart.ChartAreas[0].AxisX.Maximum = right;
            _chart.ChartAreas[0].AxisY.Minimum = bottom;
            _chart.ChartAreas[0].AxisY.Maximum = top;

            // Reset zoom
            _chart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
            _chart.ChartAreas[0].AxisY.ScaleView.ZoomReset();

            IntervalOffsetSet();
            UpdateChartType();
        }
        /// <summary>
        /// Zoom by selected cursor range
        /// </summary>
        public void ZoomSelect()
        {
            // Reads the drag selection of both cursors.
            double selectedMinX = _chart.ChartAreas[0].CursorX.SelectionStart;
            double selectedMaxX = _chart.ChartAreas[0].CursorX.SelectionEnd;
            double selectedMinY = _chart.ChartAreas[0].CursorY.SelectionStart;
            double selectedMaxY = _chart.ChartAreas[0].CursorY.SelectionEnd;

            // When the X selection has zero width but the Y selection has height, the whole view
            // is reset instead of zooming.
            if (selectedMinX == selectedMaxX && selectedMinY < selectedMaxY)
            {
                ViewReset(false);
            }
            else
            {
                Zoom(Math.Min(selectedMinX, selectedMaxX), Math.Max(selectedMinX, selectedMaxX), Math.Max(selectedMinY, selectedMaxY), Math.Min(selectedMinY, selectedMaxY));
            }

            // Collapses the selection so it is not drawn or reused.
            ClearSelection();
        }

        public void ZoomScrollWheel(double percent, int mouseX, int mouseY)
        {
            try
            {
                // Converts mouse pixels to axis values. An ArgumentException here is treated as
                // the mouse being outside the plot and is ignored.
                double valueX = _chart.ChartAreas[0].AxisX.PixelPositionToValue(mouseX);
                double valueY = _chart.ChartAreas[0].AxisY.PixelPositionToValue(mouseY);

                Zoom(percent, valueX, valueY, _scrollwheelZoomType);
            }
            catch (ArgumentException)
            {
                // point out of series area -> no coordinates to zoom to
            }
            catch (Exception ex)
            {
                MessageBox.Show("OutputChart.ZoomScrollWheel():\r\n" + ex.Message);
            }
        }

        #endregion Procedures - Private - Zoom


        #region Procedures - Private - Pan

        /// <summary>
        /// Fixes the pixel-to-value scale for the whole drag.
        /// </summary>
        public void PanStart()
        {
            _isPanning = true;
            CalculatePixelToValueCoefficient();
        }
        public void PanEnd()
        {
            _isPanning = false;
            
            ClearPanCoordinates();

            UpdateChartType();
        }
        /// <summary>
        /// Moves both axes by the mouse movement since the last call. Example: with 0.5 units per
        /// pixel, a move 10 px to the right lowers both X limits by 5, so the data follows the
        /// mouse. Y is added instead because screen Y grows downward.
        /// </summary>
        public void Pan(int X, int Y)
        {
            double dx = 0;
            double dy = 0;
            if (_panLastX != -1)
            {
                dx = X - _panLastX;
            }
            if (_panLastY != -1)
            {
                dy = Y - _panLastY;
            }

            dx *= _pixelToValueCoefX;
            dy *= _pixelToValueCoefY;

            _chart.ChartAreas[0].AxisX.Minimum -= dx;
            _chart.ChartAreas[0].AxisX.Maximum -= dx;
            _chart.ChartAreas[0].AxisX.ScaleView.Position -= dx;

            _chart.ChartAreas[0].AxisY.Minimum += dy;
            _chart.ChartAreas[0].AxisY.Maximum += dy;
            _chart.ChartAreas[0].AxisY.ScaleView.Position += dy;

            IntervalOffsetSet();

            _panLastX = X;
            _panLastY = Y;
        }
        private void ClearPanCoordinates()
        {
            _panLastX = -1;
            _panLastY = -1;
        }

        private void CalculatePixelToValueCoefficient()
        {
            // The plot width in pixels is chart width × chart area width % × inner plot width %.
            // Example: 800 px × 100% × 90% = 720 px, so an axis from 0 to 360 gives 0.5 units per
            // pixel.
            _pixelToValueCoefX = (_chart.ChartAreas[0].AxisX.Maximum - _chart.ChartAreas[0].AxisX.Minimum) /
                (_chart.Size.Width * _chart.ChartAreas[0].Position.Width / 100 * _chart.ChartAreas[0].InnerPlotPosition.Width / 100);

            _pixelToValueCoefY = (_chart.ChartAreas[0].AxisY.Maximum - _chart.ChartAreas[0].AxisY.Minimum) /
                (_chart.Size.Height * _chart.ChartAreas[0].Position.Height / 100 * _chart.ChartAreas[0].InnerPlotPosition.Height / 100);
        }

        #endregion procedures - Private - Pan


        /// <summary>
        /// Collapses each cursor's selection to its end point.
        /// </summary>
        public void ClearSelection()
        {
            _chart.ChartAreas[0].CursorX.SelectionStart = _chart.ChartAreas[0].CursorX.SelectionEnd;
            _chart.ChartAreas[0].CursorY.SelectionStart = _chart.ChartAreas[0].CursorY.SelectionEnd;
        }

        /// <summary>
        /// Checks the Y zoom against ZOOM_MAX_RATIO, using only non-empty points with X in (minX,
        /// maxX].
        /// </summary>
        public void ValidateView()
        {
            // update maximum zoom status
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            foreach (Series series in _chart.Series)
            {
                if (series.Points.Count > 0)
                {
                    double maxX = _chart.ChartAreas[0].AxisX.Maximum;
                    if (!double.IsNaN(maxX))
                    {
                        double minX = _chart.ChartAreas[0].AxisX.Minimum;
                        if (!double.IsNaN(minX))
                        {
                            foreach (DataPoint point in series.Points.Select(x => (x.XValue > minX && x.XValue <= maxX) ? x : null))
                            {
                                if (point != null && !point.IsEmpty)
                                {
                                    if (point.YValues[0] > maxY)
                                        maxY = point.YValues[0];
                                    if (point.YValues[0] < minY)
                                        minY = point.YValues[0];
                                }
                            }
                        }
                    }
                }
            }

            // With no visible points, rangeY is negative (MinValue minus MaxValue), so the ratio
            // falls below the limit and the flag clears.
            double rangeY = maxY - minY;
            double displayRangeY = _chart.ChartAreas[0].AxisY.Maximum - _chart.ChartAreas[0].AxisY.Minimum;

            double ratio = rangeY / displayRangeY;
            if (ratio > ZOOM_MAX_RATIO)
            {
                // zoom to max
                _chart.ChartAreas[0].AxisY.Maximum = _chart.ChartAreas[0].AxisY.Minimum + rangeY / ZOOM_MAX_RATIO;
                _isZoomMax = true;
            }
            else if (ratio < (ZOOM_MAX_RATIO * 0.98))
            {
                _isZoomMax = false;
            }
        }

        /// <summary> Set values for Y axis
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void RangeYSet(double min, double max)
        {
            Ymin = min;
            Ymax = max;

            UpdateChartType();
        }

        // Set intervals for labels - default spacing hack 
        private void IntervalOffsetSet()
        {
            // The limits are rounded to single precision before the steps are computed.
            double axisX_min = (float)_chart.ChartAreas[0].AxisX.Minimum;
            double axisX_max = (float)_chart.ChartAreas[0].AxisX.Maximum;
            double axisY_min = (float)_chart.ChartAreas[0].AxisY.Minimum;
            double axisY_max = (float)_chart.ChartAreas[0].AxisY.Maximum;

            // Aims at about 20 intervals on X and 10 on Y.
            double stepX = CalcAxisStepSize(axisX_max - axisX_min, 20);
            double stepY = CalcAxisStepSize(axisY_max - axisY_min, 10);

            _chart.ChartAreas[0].AxisX.Interval = stepX;
            _chart.ChartAreas[0].AxisX.LabelStyle.Interval = stepX;

            _chart.ChartAreas[0].AxisY.Interval = stepY;
            _chart.ChartAreas[0].AxisY.LabelStyle.Interval = stepY;


            // C# % keeps the sign of the dividend. For an axis minimum of 7 and a step of 5, the
            // offset is -2.
            _chart.ChartAreas[0].AxisX.IntervalOffset = -axisX_min % stepX;
            _chart.ChartAreas[0].AxisY.IntervalOffset = -axisY_min % stepY;
            _chart.ChartAreas[0].AxisX.IntervalOffsetType = DateTimeIntervalType.Number;
            _chart.ChartAreas[0].AxisY.IntervalOffsetType = DateTimeIntervalType.Number;
        }
        /// <summary>
        /// Rounds range / targetSteps to 1, 2, 5 or 10 times a power of ten. Example: 137 / 20 =
        /// 6.85 gives magnitude 7, which becomes 10, so the step is 10. Another: 3.2 / 10 = 0.32
        /// gives 3 × 0.1, which becomes 0.5.
        /// </summary>
        private double CalcAxisStepSize(double range, double targetSteps)
        {
            double temp = range / targetSteps;
            double d1;
            double dm;

            // Calculate the step size
            d1 = Math.Floor(Math.Log10(temp));
            dm = Math.Pow(10, d1);

            // Adding 0.5 before the cast rounds the leading digit to the nearest whole number.
            double mag = (int)((temp / dm) + 0.5);

            if (mag > 5)
                mag = 10;
            else if (mag > 2)
                mag = 5;
            else if (mag > 1)
                mag = 2;

            return mag * dm;
        }

        // Mouse control - methods
        public int PositionToBufferIndex(int mouseX)
        {
            try
            {
                // Rounds to the nearest X. Example: 12.6 becomes 13, and -0.7 truncates to 0 and
                // is then clamped to the range 0 to LineIndexes.Count - 1.
                int index = (int)(_chart.ChartAreas[0].AxisX.PixelPositionToValue(mouseX) + 0.5);       // X = round number

                // down
                if (index < 0)
                    index = 0;

                // up
                if (index >= _buffer.LineIndexes.Count)
                    index = _buffer.LineIndexes.Count - 1;

                return _buffer.LineIndexes[index];
            }
            catch (InvalidOperationException)
            {
                // cannot calculate when not ready
                return -1;
            }
            catch (ArgumentException)
            {
                // axis point is not defined
                return -1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("OutputChart.PositionToBufferIndex():\r\n" + ex.Message);
                return -1;
            }
        }
        public void CursorToPoint(int byteIndex)
        {
            // The X value is the last line whose start offset is at or before byteIndex. The
            // result is -1 when byteIndex is before every line start.
            int coordinateX = _buffer.LineIndexes.FindLastIndex(x => x <= byteIndex);

            // change position
            _chart.ChartAreas[0].CursorX.SetCursorPosition(coordinateX);

            // scroll chart
            double min = _chart.ChartAreas[0].AxisX.Minimum;
            double max = _chart.ChartAreas[0].AxisX.Maximum;
            double diff = (max - min);

            // A position outside the view shifts the axis by the same width, leaving the point 1
            // unit inside the edge. Example: view 100..200 and a position of 250 give a new view
            // of 151..251.
            if (coordinateX <= min)
            {
                _chart.ChartAreas[0].AxisX.Minimum = coordinateX - 1;
                _chart.ChartAreas[0].AxisX.Maximum = _chart.ChartAreas[0].AxisX.Minimum + diff;  
            }
            else if (coordinateX >= max)
            {
                _chart.ChartAreas[0].AxisX.Maximum = coordinateX + 1;
                _chart.ChartAreas[0].AxisX.Minimum = _chart.ChartAreas[0].AxisX.Maximum - diff;
            }

            // update status
            this.UpdateCursorPositionStatus(_chart, new CursorEventArgs(_chart.ChartAreas[0], _chart.ChartAreas[0].AxisX, coordinateX));
        }

        public void ClearMousePositionStatus()
        {
            UpdateMusePositionStatus(-1);
        }
        public void ClearCursorPositionStatus()
        {
            try
            {
                if (_rtbStatus != null && _rtbStatus.Lines.Length > 1)
                {
                    int tcin = _rtbStatus.GetFirstCharIndexFromLine(1);     // index of first character on text box line
                    int tlen = _rtbStatus.Lines[1].Length;                  // length of text on text box line

                    _rtbStatus.Select(tcin, tlen);
                    _rtbStatus.SelectedText = " ";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("OutputChart.ClearCursorPositionStatus():" + Environment.NewLine + ex.Message);
            }
        }
        public void UpdateMusePositionStatus(int mouseX)
        {
            if (_rtbStatus != null)
            {
                if (mouseX < 0)
                {
                    if (_rtbStatus.Lines.Length >= 1)
                    {
                        _rtbStatus.Select(0, _rtbStatus.Lines[0].Length);
                        _rtbStatus.SelectionColor = Color.Black;
                        _rtbStatus.SelectedText = " ";
                    }
                }
                else
                {
                    // Calculate axis value
                    int xPos;
                    try
                    {
                        // Rounds to the nearest X, which is a line number.
                        xPos = (int)(_chart.ChartAreas[0].AxisX.PixelPositionToValue(mouseX) + 0.5);
                    }
                    catch (InvalidOperationException)
                    {
                        return; // No actual data
                    }
                    catch (ArgumentException)
                    {
                        return; // point not in area
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("OutputChart.UpdateMusePositionStatus():\r\n" + ex.Message);
                        return;
                    }

                    // Values at cooordinate
                    _mouseStatus_values.Clear();
                    _mouseStatus_values.Add(xPos);


                    // Text
                    if (_rtbStatus.Lines.Length < 1)
                        _rtbStatus.AppendText(" ");

                    _rtbStatus.Select(0, _rtbStatus.Lines[0].Length);
                    _rtbStatus.SelectionColor = Color.Black;
                    _rtbStatus.SelectedText = "X: " + xPos.ToString() + " Y:";

                    // Makes sure every series has its palette colour assigned before Color is read
                    // for the text.
                    _chart.ApplyPaletteColors();
                    foreach (Series s in _chart.Series)
                    {
                        // Each series takes one place, NaN until it has a value here, so the
                        // deltas subtract values of the same series.
                        _mouseStatus_values.Add(double.NaN);
                        if (s.Points.Count > 0)
                        {
                            // A series is looked up only when xPos lies within 0 and its largest
                            // X.
                            double maxX = s.Points.FindMaxByValue("X").XValue;

                            if (xPos >= 0 && xPos <= maxX)
                            {
                                // find datapoints
                                var p = s.Points.FindByValue(xPos, "X");
                                if (p != null)
                                    if (!p.IsEmpty)
                                    {
                                        _rtbStatus.Select(_rtbStatus.Lines[0].Length, 0);
                                        _rtbStatus.SelectionColor = s.Color;
                                        _rtbStatus.SelectedText = p.YValues[0].ToString() + " ";

                                        _mouseStatus_values[_mouseStatus_values.Count - 1] = p.YValues[0];
                                    }

                            }
                        }
                    }

                    // diff of series values from cursor pointer and mouse pointer
                    if (_mouseStatus_values.Count > 0 && _cursorStatus_values.Count > 0)
                    {
                        // delta X
                        _rtbStatus.SelectionColor = Color.Black;
                        _rtbStatus.SelectedText = "\t\tΔX: ";
                        // Index 0 of both lists holds an X, so this is the line distance between
                        // the mouse and the cursor.
                        double deltaX = Math.Abs(_mouseStatus_values[0] - _cursorStatus_values[0]);
                        _rtbStatus.SelectionColor = Color.Black;
                        _rtbStatus.SelectedText = deltaX.ToString() + " ";

                        // delta Y
                        _rtbStatus.SelectedText = "ΔY: ";

                        // Series i sits at index i + 1. The loop stops when either list has fewer
                        // entries, for example when series were added after the cursor values were
                        // taken. A NaN delta means one side has no value and is skipped.
                        for (int i = 0; i < _chart.Series.Count; i++)
                        {
                            if (i + 1 >= _cursorStatus_values.Count || 
                                i + 1 >= _mouseStatus_values.Count)
                                break;

                            double deltaY = Math.Abs(_mouseStatus_values[i + 1] - _cursorStatus_values[i + 1]);
                            if (double.IsNaN(deltaY))
                                continue;

                            // text color
                            _rtbStatus.SelectionColor = _chart.Series[i].Color;
                            _rtbStatus.SelectedText = deltaY.ToString() + " ";
                        }
                    }


                    // clear selection
                    _rtbStatus.Refresh();
                }
            }
        }
        void UpdateCursorPositionStatus(object sender, CursorEventArgs e)
        {
            if (_rtbStatus != null)
            {
                if (e.Axis == _chart.ChartAreas[0].AxisX)
                {
                    // Values at cooordinate
                    _cursorStatus_values.Clear();

                    // Text
                    if (_rtbStatus.Lines.Length < 1)
                        _rtbStatus.AppendText(" ");

                    if (_rtbStatus.Lines.Length < 2)
                        _rtbStatus.AppendText("\n ");
                    
                    // Cast toward zero to get the line number shown and looked up.
                    int xPos = (int)e.NewPosition;

                    _cursorStatus_values.Add(xPos);

                    _rtbStatus.Select(_rtbStatus.Lines[0].Length + 1, _rtbStatus.Lines[1].Length);
                    _rtbStatus.SelectionColor = Color.Black;
                    _rtbStatus.SelectedText = "X: " + xPos.ToString() + " Y:";

                    _chart.ApplyPaletteColors();
                    foreach (Series s in _chart.Series)
                    {
                        // One place per series, as for the mouse values.
                        _cursorStatus_values.Add(double.NaN);
                        if (s.Points.Count > 0)
                        {
                            double maxX = s.Points.FindMaxByValue("X").XValue;

                            if (xPos >= 0 && xPos <= maxX)
                            {
                                // find datapoints
                                var p = s.Points.FindByValue(xPos, "X");
                                if (p != null)
                                    if (!p.IsEmpty)
                                    {
                                        _rtbStatus.Select(_rtbStatus.Lines[0].Length + 1 + _rtbStatus.Lines[1].Length, 0);
                                        _rtbStatus.SelectionColor = s.Color;
                                        _rtbStatus.SelectedText = p.YValues[0].ToString() + " ";

                                        _cursorStatus_values[_cursorStatus_values.Count - 1] = p.YValues[0];
                                    }

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shows the values again at the current cursor position, for example after new points have
        /// arrived.
        /// </summary>
        public void UpdateCursorPositionStatus()
        {
            UpdateCursorPositionStatus(_chart, new CursorEventArgs(_chart.ChartAreas[0], _chart.ChartAreas[0].AxisX, _chart.ChartAreas[0].CursorX.Position));
        }


        /// <summary>
        /// Loads the four chart settings through their properties. The scroll-wheel setter stores
        /// its value back into the settings unchanged.
        /// </summary>
        public void ConfigureFromSettings()
        {
            MaxPointsOnAddX = LanvoTro.Properties.Settings.Default.Chart_MaxPointsOnAdd;
            AntiAliasing = LanvoTro.Properties.Settings.Default.Chart_AntiAliasing;
            ScrollWheelZoomType = LanvoTro.Properties.Settings.Default.Chart_ScrollWheelZoomType;
            ResetVertZoomOnAdd = LanvoTro.Properties.Settings.Default.Chart_ResetVertZoomOnAdd;
        }

        /// <summary>
        /// lineFirst is the first line to parse. lineCount is used as an exclusive end index, not a
        /// count.
        /// </summary>
        private class DoWorkArguments
        {
            public int lineFirst { get; set; }
            public int lineCount { get; set; }
        }
        private class DoWorkResult
        {
            /// <summary>
            /// Entry i holds the new points for chart series i, in X order.
            /// </summary>
            public List<List<DataPoint>> seriesCollection { get; set; }
            public DataPointCollection pointCollection { get; set; }
        }

    }
}
