using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using LanvoTro;
using LanvoTro.Properties;
using Xunit;

namespace Tests
{
    public class MainFormTests
    {
        private static string Text(InputBuffer buffer, ByteType type)
        {
            return new string(buffer.Buffer.Where(b => b.Type == type).Select(b => (char)b.Byte).ToArray());
        }

        [Fact]
        public void L1_WindowStartsWithPortsAndSettings()
        {
            MainForm form = Ui.ShowMainForm();
            try
            {
                Assert.Equal("Ethernet", form.comboBox_Port.Items[form.comboBox_Port.Items.Count - 1]);
                Assert.Contains("Even", form.comboBox_Parity.Items.Cast<string>());
                Assert.Contains("Two", form.comboBox_StopBits.Items.Cast<string>());
                Assert.Equal(Settings.Default.COM_BaudRate, (int)form.numericUpDown_BaudRate.Value);
                Assert.Equal(Settings.Default.ETHHostNameOrIP, form.textBox_Host.Text);
                Assert.True(form.zoomXYMenuItem.Checked);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void L2_PortThatDoesNotExistGivesAnErrorLine()
        {
            MainForm form = Ui.ShowMainForm();
            try
            {
                form.comboBox_Port.Text = "/dev/no-such-port";
                form.button_OpenClose.PerformClick();

                Assert.Equal("Open", form.button_OpenClose.Text);
                Assert.NotEmpty(Text(form.Buffer, ByteType.Error));
                Ui.WaitFor(() => form.rtbText.Text.Trim().Length > 0);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void L3_L7_LineFromTheEthernetPeerReachesTheThreeViews()
        {
            MainForm form = Ui.ShowMainForm();
            using (Peer peer = new Peer())
            {
                try
                {
                    Ui.OpenEthernet(form, peer.Port);
                    Assert.Equal("Opened Ethernet\r", Text(form.Buffer, ByteType.Comment));

                    peer.Send("12 34\r");

                    Ui.WaitFor(() => Text(form.Buffer, ByteType.Received) == "12 34\r");
                    Ui.WaitFor(() => form.rtbText.Text.Contains("12 34"));
                    Ui.WaitFor(() => form.rtbHex.Text.Contains("31 049 1"));
                    Ui.WaitFor(() => form.chart.Series.Count == 2 && form.chart.Series[1].Points.Count == 1);
                    Assert.Equal(34, form.chart.Series[1].Points[0].YValues[0]);

                    form.button_OpenClose.PerformClick();
                    Assert.Equal("Open", form.button_OpenClose.Text);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void L11_ClickInTheTextViewHighlightsTheSamePlaceInHexAndChart()
        {
            MainForm form = Ui.ShowMainForm();
            try
            {
                form.Buffer.AddString("1\r2\r3\r4\r", ByteType.Received);
                Ui.Call(form, "DisplayNewData");
                Ui.WaitFor(() => form.rtbText.Text.Length == 8 && form.chart.Series[0].Points.Count == 4);
                Point place = form.rtbText.GetPositionFromCharIndex(4);

                Ui.Call(form, "rtbText_MouseClick", form.rtbText, new MouseEventArgs(MouseButtons.Left, 1, place.X + 1, place.Y + 1, 0));

                Assert.Equal(2, form.chart.ChartAreas[0].CursorX.Position);
                Ui.WaitFor(() => form.rtbTextStatus.Text.StartsWith("3/"));
                Ui.WaitFor(() =>
                {
                    form.rtbHex.Select(form.rtbHex.GetFirstCharIndexFromLine(4), 2);
                    return form.rtbHex.SelectedText == "33" && form.rtbHex.SelectionBackColor == Color.PaleVioletRed;
                });
            }
            finally
            {
                form.Close();
            }
        }
    }
}
