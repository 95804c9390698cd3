/*
 * Drives OutputChart against a real Chart built by NewChart. Each test feeds lines through an
 * InputBuffer, calls DisplayNewData and then checks the series, the axes and the cursors. The
 * tests cover how numbers on each line become points, how the axes follow the data, and how
 * pixels, buffer indexes and point indexes map onto one another. Zoom, selection and pan calls act
 * on the axes that the added data has set. PauseBW and ResumeBW bracket buffer changes made while
 * data is being shown.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using LanvoTro;
using Xunit;

namespace Tests
{
    public class ChartTests
    {
        /// <summary>
        /// Finds the first pixel column whose axis value rounds to x. It scans every column across
        /// the chart width and rounds half up. Columns where the conversion throws
        /// ArgumentException are skipped, and -1 comes back if no column matches, for example when
        /// x lies outside the shown range.
        /// </summary>
        private static int PixelOfX(Chart chart, double x)
        {
            for (int pixel = 0; pixel < chart.Width; pixel++)
            {
                try
                {
                    if ((int)(chart.ChartAreas[0].AxisX.PixelPositionToValue(pixel) + 0.5) == x)
                    {
                        return pixel;
                    }
                }
                catch (System.ArgumentException)
                {
                }
            }
            return -1;
        }

        /// <summary>
        /// A chart with the one area and the first series that the main window's chart has.
        /// </summary>
        private static Chart NewChart()
        {
            Chart chart = new Chart { Dock = DockStyle.Fill };
            chart.ChartAreas.Add(new ChartArea());
            chart.Series.Add("Series 0");
            return chart;
        }

        [Fact]
        public void L10_NumericLinesBecomeSeriesAndTheViewFollowsThem()
        {
            Ui.Run(() =>
            {
                Chart chart = NewChart();
                RichTextBox status = new RichTextBox { Dock = DockStyle.Bottom, Text = " " };
                using (Ui.Show(chart, status))
                {
                    InputBuffer buffer = new InputBuffer();
                    OutputChart output = new OutputChart(chart, buffer, status);
                    Axis axisX = chart.ChartAreas[0].AxisX, axisY = chart.ChartAreas[0].AxisY;
                    // A line with two numbers gives two series: the first number goes to series 0
                    // and the second to series 1, each at an x equal to the line's position.
                    buffer.AddString("1 10\r", ByteType.Received);
                    output.DisplayNewData();
                    Ui.WaitFor(() => chart.Series.Count == 2);
                    // With a single point at x 0, the X range is 0 to 1.01.
                    Assert.Equal(new[] { 0, 1.01 }, new[] { axisX.Minimum, axisX.Maximum });
                    // The "text" line has no number, so series 0 gets a 0 and series 1 gets an
                    // empty point at x 2; the line still keeps its place on the X axis.
                    buffer.AddString("2 20\rtext\r4 40\r", ByteType.Received);

                    output.DisplayNewData();

                    Ui.WaitFor(() => chart.Series.Count == 2 && chart.Series[1].Points.Count == 4);
                    Assert.Equal(new[] { 1.0, 2.0, 0.0, 4.0 }, chart.Series[0].Points.Select(p => p.YValues[0]));
                    Assert.Equal(new[] { false, false, true, false }, chart.Series[1].Points.Select(p => p.IsEmpty));
                    Assert.Equal(0, axisX.Minimum);
                    Assert.Equal(3.03, axisX.Maximum, 6);
                    // The Y range pads the data range 1 to 40 by 5% of its spread of 39 on each
                    // side: 1 - 1.95 = -0.95 and 40 + 1.95 = 41.95. The 0 placed for the text line
                    // does not lower the minimum.
                    Assert.Equal(1 - 39 * 0.05, axisY.Minimum, 6);
                    Assert.Equal(40 + 39 * 0.05, axisY.Maximum, 6);

                    // The lines start at buffer indexes 0, 5, 10 and 15, so the pixel for x 2 maps
                    // back to 10, where "text" begins. Index 17 lies inside the line that starts
                    // at 15, the fourth line, so the cursor goes to x 3.
                    int pixel = PixelOfX(chart, 2);
                    Assert.Equal(10, output.PositionToBufferIndex(pixel));
                    output.CursorToPoint(17);
                    Assert.Equal(3, chart.ChartAreas[0].CursorX.Position);

                    // With zoom type X, the wheel zoom halves only the X range, from 3.03 to
                    // 1.515, and keeps the value under the mouse pixel in place; the Y maximum
                    // stays as it was.
                    output.ScrollWheelZoomType = ChartZoomType.X;
                    double mouseValue = axisX.PixelPositionToValue(pixel);
                    output.ZoomScrollWheel(50, pixel, chart.Height / 2);
                    Assert.Equal(3.03 / 2, axisX.Maximum - axisX.Minimum, 6);
                    Assert.Equal(mouseValue, axisX.PixelPositionToValue(pixel), 6);
                    Assert.Equal(40 + 39 * 0.05, axisY.Maximum, 6);
                }
            });
        }

        [Fact]
        public void L10_MaxPointsOnAddSelectionZoomAndPanMoveTheView()
        {
            Ui.Run(() =>
            {
                Chart chart = NewChart();
                using (Ui.Show(chart))
                {
                    InputBuffer buffer = new InputBuffer();
                    OutputChart output = new OutputChart(chart, buffer);
                    // With at most 10 points shown on add, 50 points at x 0 to 49 leave the view
                    // starting at 49 - 10 = 39.
                    output.MaxPointsOnAddX = 10;
                    for (int i = 0; i < 50; i++)
                    {
                        buffer.AddString(i + "\r", ByteType.Received);
                    }

                    output.DisplayNewData();

                    Axis axisX = chart.ChartAreas[0].AxisX, axisY = chart.ChartAreas[0].AxisY;
                    Ui.WaitFor(() => chart.Series[0].Points.Count == 50);
                    Assert.Equal(39, axisX.Minimum);

                    var cursorX = chart.ChartAreas[0].CursorX;
                    var cursorY = chart.ChartAreas[0].CursorY;
                    // The Y selection is given from high to low, and ZoomSelect orders both ends,
                    // so the axes become 41 to 45 and 10 to 30; the X selection is collapsed
                    // afterwards.
                    cursorX.SelectionStart = 41;
                    cursorX.SelectionEnd = 45;
                    cursorY.SelectionStart = 30;
                    cursorY.SelectionEnd = 10;
                    output.ZoomSelect();
                    Assert.Equal(new[] { 41.0, 45, 10, 30 }, new[] { axisX.Minimum, axisX.Maximum, axisY.Minimum, axisY.Maximum });
                    Assert.Equal(cursorX.SelectionStart, cursorX.SelectionEnd);
                    // A reversed X selection inside the zoomed view narrows it again in the same
                    // way, ordering both ends.
                    cursorX.SelectionStart = 44;
                    cursorX.SelectionEnd = 42;
                    cursorY.SelectionStart = 12;
                    cursorY.SelectionEnd = 28;
                    output.ZoomSelect();
                    Assert.Equal(new[] { 42.0, 44, 12, 28 }, new[] { axisX.Minimum, axisX.Maximum, axisY.Minimum, axisY.Maximum });

                    // Dragging 50 pixels to the right moves the view left by the value width of
                    // those pixels. The Y pixel stays at 100, so the Y minimum does not change.
                    double shift = axisX.PixelPositionToValue(150) - axisX.PixelPositionToValue(100);
                    output.PanStart();
                    output.Pan(100, 100);
                    output.Pan(150, 100);
                    output.PanEnd();
                    Assert.Equal(42 - shift, axisX.Minimum, 6);
                    Assert.Equal(12, axisY.Minimum, 6);
                }
            });
        }

        [Fact]
        public void L16_ABufferClearedOrARefreshDuringARunLeavesTheChartInStep()
        {
            Ui.Run(() =>
            {
                Chart chart = NewChart();
                using (Ui.Show(chart))
                {
                    InputBuffer buffer = new InputBuffer();
                    OutputChart output = new OutputChart(chart, buffer);
                    buffer.AddString("1\r2\r3\r", ByteType.Received);
                    // The buffer is cleared while display is paused. After resuming, pausing again
                    // from another thread must finish within five seconds, so a display run over
                    // bytes that are gone does not block it.
                    output.PauseBW();
                    output.DisplayNewData();
                    Thread.Sleep(300);
                    buffer.Clear();
                    output.ResumeBW();
                    Assert.True(Task.Run(() => output.PauseBW()).Wait(5000));
                    output.ResumeBW();

                    // A Refresh in the middle of a run, followed by a further line, must leave
                    // exactly one point per line: x 0 to 3 with values 1 to 4, and no repeated
                    // points.
                    buffer.AddString("1\r2\r3\r", ByteType.Received);
                    output.DisplayNewData();
                    Thread.Sleep(300);
                    output.Refresh();
                    buffer.AddString("4\r", ByteType.Received);
                    output.DisplayNewData();

                    Ui.WaitFor(() => chart.Series[0].Points.Count >= 4);
                    Assert.Equal(new[] { 0.0, 1, 2, 3 }, chart.Series[0].Points.Select(p => p.XValue));
                    Assert.Equal(new[] { 1.0, 2, 3, 4 }, chart.Series[0].Points.Select(p => p.YValues[0]));
                }
            });
        }
    }
}
