/*
 * Drives the whole MainForm: start-up settings, opening ports, sending lines, hex and macros, file
 * transfer, buffer files, clearing and the two settings dialogs. Data enters either through a Peer
 * over Ethernet or straight into form.Buffer followed by DisplayNewData. Results are read back
 * from the buffer by byte type and from the text view, hex view and chart. Private members such as
 * DisplayNewData, rtbText_MouseClick and the _outputChart field are reached by name, and dialogs
 * are handled by callbacks set before the menu click that opens them. Several tests change
 * Settings.Default values that the keyboard and file tests read.
 */
using System;
using System.Drawing;
using System.IO;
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
            // Keeps the bytes of one type in buffer order and turns each into the char with the
            // same code, so for ASCII data the result is the text exactly as sent or received.
            return new string(buffer.Buffer.Where(b => b.Type == type).Select(b => (char)b.Byte).ToArray());
        }

        /// <summary>
        /// The tests' saved settings, kept in a folder of the company's named after the test assembly.
        /// </summary>
        private static string[] UserConfigs()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Looks one folder level below local application data for any folder whose name starts
            // with "Tests", then takes every user.config below it at any depth. If the local
            // application data folder does not exist, the result is empty.
            return !Directory.Exists(folder) ? new string[0] : Directory.GetDirectories(folder)
                .SelectMany(company => Directory.GetDirectories(company, "Tests*"))
                .SelectMany(f => Directory.GetFiles(f, "user.config", SearchOption.AllDirectories)).ToArray();
        }

        /// <summary>
        /// Starts as a first start does, with no user.config, and checks that closing saves one.
        /// </summary>
        [Fact]
        public void L1_WindowStartsWithPortsAndSettings()
        {
            Ui.Run(() =>
            {
                // Deleting the saved files and clearing the loaded values makes the settings come
                // from their defaults, as on a first start.
                foreach (string file in UserConfigs())
                {
                    File.Delete(file);
                }
                Settings.Default.PropertyValues.Clear();
                MainForm form = Ui.StartMainForm();
                try
                {
                    // Ethernet is the last choice in the port list.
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
                // Closing the form writes a user.config, so the list is no longer empty.
                Assert.NotEmpty(UserConfigs());
            });
        }


        [Fact]
        public void L2_PortThatDoesNotExistGivesAnErrorLine()
        {
            Ui.RunMainForm(form =>
            {
                // Opening a port that does not exist leaves the button on "Open" and puts error
                // bytes into the buffer, which the text view then shows.
                form.comboBox_Port.Text = "/dev/no-such-port";
                form.button_OpenClose.PerformClick();

                Assert.Equal("Open", form.button_OpenClose.Text);
                Assert.NotEmpty(Text(form.Buffer, ByteType.Error));
                Ui.WaitFor(() => form.rtbText.Text.Trim().Length > 0);
            });
        }

        [Fact]
        public void L3_L7_LineFromTheEthernetPeerReachesTheThreeViews()
        {
            using (Peer peer = new Peer())
            {
                Ui.RunMainForm(form =>
                {
                    Ui.OpenEthernet(form, peer.Port);
                    // Opening logs a comment line in the buffer. The peer's line then appears as
                    // received bytes, in the text and hex views, and as a chart point whose second
                    // number, 34, is the value in series 1.
                    Assert.Equal("Opened Ethernet\r", Text(form.Buffer, ByteType.Comment));

                    peer.Send("12 34\r");

                    Ui.WaitFor(() => Text(form.Buffer, ByteType.Received) == "12 34\r");
                    Ui.WaitFor(() => form.rtbText.Text.Contains("12 34"));
                    Ui.WaitFor(() => form.rtbHex.Text.Contains("31 049 1"));
                    Ui.WaitFor(() => form.chart.Series.Count == 2 && form.chart.Series[1].Points.Count == 1);
                    Assert.Equal(34, form.chart.Series[1].Points[0].YValues[0]);

                    // Clicking the button again closes the port and resets its text to "Open".
                    form.button_OpenClose.PerformClick();
                    Assert.Equal("Open", form.button_OpenClose.Text);
                });
            }
        }

        [Fact]
        public void L11_ClickInTheTextViewHighlightsTheSamePlaceInHexAndChart()
        {
            Ui.RunMainForm(form =>
            {
                form.Buffer.AddString("1\r2\r3\r4\r", ByteType.Received);
                Ui.Call(form, "DisplayNewData");
                // Each CR shows as one newline, so four lines make eight characters, and index 4
                // is the start of the third line, "3".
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
            });
        }

        [Fact]
        public void L4_EnterSendsTheCommandLineAsText()
        {
            using (Peer peer = new Peer())
            {
                Ui.RunMainForm(form =>
                {
                    Ui.OpenEthernet(form, peer.Port);
                    form.rtbCommands.Text = "first\nhello";
                    // The caret sits in the second line, so only "hello" is sent, with a CR added,
                    // and the buffer records it as sent.
                    form.rtbCommands.Select(8, 0);

                    Assert.True(form.ProcessShortcut(Keys.Enter | Settings.Default.LineShortcutModifier));

                    Assert.Equal("hello\r", peer.Receive(6));
                    Assert.Equal("hello\r", Text(form.Buffer, ByteType.Sent));
                });
            }
        }

        [Fact]
        public void L5_HexLineIsSentAsBytesAndOtherTextIsRefused()
        {
            using (Peer peer = new Peer())
            {
                Ui.RunMainForm(form =>
                {
                    Ui.OpenEthernet(form, peer.Port);
                    // A line with a non-hex pair sends nothing at all, not even the valid 41, and
                    // the error text names the bad pair.
                    form.rtbCommands.Text = "41 zz";

                    form.ProcessShortcut(Keys.Enter | Settings.Default.LineShortcutHexModifier);

                    Assert.Equal("", Text(form.Buffer, ByteType.Sent));
                    Assert.Contains("zz", Text(form.Buffer, ByteType.Error));

                    // Each pair becomes one byte, so "41 42 0d" arrives as "AB\r" and is recorded
                    // as sent.
                    form.rtbCommands.Text = "41 42 0d";
                    form.ProcessShortcut(Keys.Enter | Settings.Default.LineShortcutHexModifier);

                    Assert.Equal("AB\r", peer.Receive(3));
                    Assert.Equal("AB\r", Text(form.Buffer, ByteType.Sent));

                    form.rtbCommands.Text = "ff 0d";
                    form.ProcessShortcut(Keys.Enter | Settings.Default.LineShortcutHexModifier);
                    Assert.Equal("?\r", peer.Receive(2));
                });
            }
        }

        [Fact]
        public void L6_MacroKeysSendTextOrHexByTheirFlag()
        {
            using (Peer peer = new Peer())
            {
                Ui.RunMainForm(form =>
                {
                    // Macro_2 is sent by F3 and Macro_3 by F4 with the macro modifier. Only
                    // Macro_3 is flagged as hex, so "m\r" goes out as text and "30 31 0D" goes out
                    // as the bytes "01\r".
                    Settings.Default.Macro_2 = "m\r";
                    Settings.Default.Macro_3 = "30 31 0D";
                    Settings.Default.MacroHexFlags = MacroHexFlags.Macro_3;
                    Ui.OpenEthernet(form, peer.Port);

                    // F3 without the modifier is not a shortcut, so ProcessShortcut returns false
                    // and sends nothing.
                    Assert.False(form.ProcessShortcut(Keys.F3));
                    form.ProcessShortcut(Keys.F3 | Settings.Default.MacroModifier);
                    form.ProcessShortcut(Keys.F4 | Settings.Default.MacroModifier);

                    Assert.Equal("m\r01\r", peer.Receive(5));
                    Assert.Equal("m\r01\r", Text(form.Buffer, ByteType.Sent));
                });
            }
        }

        [Fact]
        public void L15_BinFileIsSentInPackets()
        {
            string file = Path.GetTempFileName();
            using (Peer peer = new Peer())
            {
                Ui.RunMainForm(form =>
                {
                    File.WriteAllText(file, "ABCDE");
                    // With 2-byte packets, the five-byte file needs three packets. They must
                    // arrive whole and in order, and the buffer records all five bytes as sent.
                    Settings.Default.SendBin_packetSize = 2;
                    Settings.Default.SendBin_delay_ms = 20;
                    Ui.OpenEthernet(form, peer.Port);

                    form.SendBinFile(file);

                    Assert.Equal("ABCDE", peer.Receive(5));
                    Assert.Equal("ABCDE", Text(form.Buffer, ByteType.Sent));
                });
            }
            File.Delete(file);
        }

        [Fact]
        public void L14_BufferSavedAndOpenedThroughTheMenuShowsTheSameText()
        {
            string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".buf");
            Ui.RunMainForm(form =>
            {
                form.Buffer.AddString("saved\r", ByteType.Sent);
                Ui.ChooseFile(file);
                form.saveBufferMenuItem.PerformClick();
                form.Buffer.Clear();

                Ui.ChooseFile(file);
                form.openBufferMenuItem.PerformClick();

                // The text view shows the saved CR as a newline, and the bytes come back with
                // their Sent type.
                Ui.WaitFor(() => form.rtbText.Text == "saved\n");
                Assert.Equal("saved\r", Text(form.Buffer, ByteType.Sent));

                // Opening a file of seven four-byte integers makes the menu action throw.
                // Afterwards, new data must still reach the text view, which then shows only that
                // data.
                File.WriteAllBytes(file, new[] { 0, 0, 4, 10, 10, 1, 1 }.SelectMany(BitConverter.GetBytes).ToArray());
                Ui.ChooseFile(file);
                Assert.ThrowsAny<Exception>(() => form.openBufferMenuItem.PerformClick());
                form.Buffer.AddString("more\r", ByteType.Received);
                Ui.Call(form, "DisplayNewData");
                Ui.WaitFor(() => form.rtbText.Text == "more\n");
            });
            File.Delete(file);
        }

        [Fact]
        public void L16_ClearEmptiesTheBufferAndTheViews()
        {
            Ui.RunMainForm(form =>
            {
                form.Buffer.AddString("1\r2\r", ByteType.Received);
                Ui.Call(form, "DisplayNewData");
                // Two lines give four characters of text, four hex lines and two chart points
                // before Clear is used.
                Ui.WaitFor(() => form.rtbText.Text.Length == 4 && form.rtbHex.Lines.Length == 4 && form.chart.Series[0].Points.Count == 2);

                // Clear empties the buffer and all three views at once.
                form.clearMenuItem.PerformClick();

                Assert.Empty(form.Buffer.Buffer);
                Assert.Equal("", form.rtbText.Text);
                Assert.Equal("", form.rtbHex.Text);
                Assert.Empty(form.chart.Series[0].Points);
            });
        }

        [Fact]
        public void L12_PreferencesOkReachesTheViews()
        {
            Ui.RunMainForm(form =>
            {
                // Once the menu click shows the dialog, the callback fills it in and presses OK.
                // The new value must reach both the saved setting and the chart's MaxPointsOnAddX,
                // read through the form's _outputChart field.
                Ui.WhenShown<PreferencesDialog>(dialog =>
                {
                    dialog.Controls.Find("tbMaxPointsOnAdd", true)[0].Text = "77";
                    ((Button)dialog.Controls.Find("btn_OK", true)[0]).PerformClick();
                });

                form.preferencesMenuItem.PerformClick();

                Assert.Equal(77, Settings.Default.Chart_MaxPointsOnAdd);
                Assert.Equal(77, ((OutputChart)Ui.Field(form, "_outputChart")).MaxPointsOnAddX);
            });
        }

        [Fact]
        public void L13_MaxPointsOnAddDialogSetsTheChartAndTheSetting()
        {
            Ui.RunMainForm(form =>
            {
                // The same path runs through the smaller dialog: 55, typed in and confirmed,
                // becomes both the setting and the chart's limit.
                Ui.WhenShown<MaxPointsOnAddDialog>(dialog =>
                {
                    dialog.Controls.Find("textBox1", true)[0].Text = "55";
                    ((Button)dialog.Controls.Find("button_OK", true)[0]).PerformClick();
                });

                form.maxPointsOnAddMenuItem.PerformClick();

                Assert.Equal(55, Settings.Default.Chart_MaxPointsOnAdd);
                Assert.Equal(55, ((OutputChart)Ui.Field(form, "_outputChart")).MaxPointsOnAddX);
            });
        }
    }
}
