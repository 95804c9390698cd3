/*
 * Connects one InputBuffer to three views (text, hex and chart) and to a CommunicationManager
 * link. Every byte that is received, sent or logged goes into that buffer: received and logged
 * text through AddToBuffer, sent bytes through SendBytes. DisplayNewData then tells each view
 * about the append. Received data arrives on the link's thread and is moved to the window's thread
 * with BeginInvoke. Changes that replace or clear the buffer go through ChangeBuffer, which pauses
 * the views' workers and then refreshes them. A click in any view is turned into a buffer index,
 * and Highlight shows that index in all three views.
 */
using LanvoTro.Properties;
using System;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace LanvoTro
{
    /// <summary>
    /// The terminal's window: one InputBuffer shown by the text, hex and chart views, the link of a
    /// CommunicationManager, the commands box, macros and the menus.
    /// </summary>
    public partial class MainForm : Form
    {
        private CommunicationManager _comm;
        private InputBuffer _buffer;
        private OutputText _outputText;
        private OutputHex _outputHex;
        private OutputChart _outputChart;
        private DisableSmoothScroll _disableSmoothScroll;

        public MainForm()
        {
            InitializeComponent();

            _comm = new CommunicationManager();
            _comm.DataReceivedEvent += new CommDataReceivedEventHandler(comm_DataReceivedEvent);

            // All three views get the same buffer instance, so one append reaches every view once
            // DisplayNewData runs.
            _buffer = new InputBuffer();
            _outputText = new OutputText(rtbText, _buffer, rtbTextStatus);
            _outputHex = new OutputHex(rtbHex, _buffer);
            _outputChart = new OutputChart(chart, _buffer, rtbChartStatus);
            // Reading rtbText.Handle creates the control's window handle if it does not exist yet,
            // so this line must come after InitializeComponent.
            _disableSmoothScroll = new DisableSmoothScroll(rtbText.Handle);
            rtbCommands.Font = Settings.Default.Commands_Font;
            // Mono's settings provider gives a setting that user.config does not hold its value only
            // when it is first read, and Save then throws in Mono's KeysConverter for an unread Keys
            // setting: reading the three here lets a first start save.
            Keys modifiers = Settings.Default.LineShortcutModifier | Settings.Default.LineShortcutHexModifier | Settings.Default.MacroModifier;
            // Mono's rich text box gains a line end when a font is applied to its text; redrawing
            // from the buffer keeps one character per byte.
            _outputText.Refresh();

            // The lists are filled first so that the Text values set below can select a matching
            // entry.
            _comm.SetPortNameValues(comboBox_Port);
            _comm.SetParityValues(comboBox_Parity);
            _comm.SetStopBitValues(comboBox_StopBits);
            comboBox_Port.Text = _comm.PortName;
            // Setting NumericUpDown.Value outside the control's range throws. The designer ranges
            // are baud 1..4000000, data bits 5..8 and TCP port 1..65535, so stored values must
            // stay inside them.
            numericUpDown_BaudRate.Value = _comm.BaudRate;
            numericUpDown_DataBits.Value = _comm.DataBits;
            comboBox_Parity.Text = _comm.Parity.ToString();
            comboBox_StopBits.Text = _comm.StopBits.ToString();
            checkBox_Rts.Checked = _comm.RtsEnable;
            checkBox_Dtr.Checked = _comm.DtrEnable;
            textBox_Host.Text = _comm.HostNameOrIPAddress;
            numericUpDown_EthPort.Value = _comm.EthPortNumber;

            // Puts the check mark on the menu item for the chart's current wheel zoom type.
            UpdateZoomTypeMenu();
        }

        internal InputBuffer Buffer
        {
            get { return _buffer; }
        }

        #region Connection

        /// <summary>
        /// Opens or closes the link depending on its current state. On open, it copies both the
        /// serial and the network fields to the manager, whichever kind of link is then used.
        /// </summary>
        private void button_OpenClose_Click(object sender, EventArgs e)
        {
            string result;
            if (_comm.IsOpen)
            {
                result = _comm.ClosePort();
            }
            else
            {
                _comm.PortName = comboBox_Port.Text;
                _comm.BaudRate = (int)numericUpDown_BaudRate.Value;
                _comm.DataBits = (int)numericUpDown_DataBits.Value;
                // Enum.Parse throws if the combo text is not a member name of Parity or StopBits.
                _comm.Parity = (Parity)Enum.Parse(typeof(Parity), comboBox_Parity.Text);
                _comm.StopBits = (StopBits)Enum.Parse(typeof(StopBits), comboBox_StopBits.Text);
                _comm.RtsEnable = checkBox_Rts.Checked;
                _comm.DtrEnable = checkBox_Dtr.Checked;
                _comm.HostNameOrIPAddress = textBox_Host.Text;
                _comm.EthPortNumber = (int)numericUpDown_EthPort.Value;
                SaveConnectionSettings();

                // An empty result means OpenPort reported no error. With an empty result, IsOpen
                // false gives the connect error and IsOpen true logs, for example, "Opened COM3".
                result = _comm.OpenPort();
                // The network link reports a failed connection only through IsOpen.
                if (result == string.Empty && !_comm.IsOpen)
                {
                    result = "Could not connect to " + _comm.HostNameOrIPAddress + ":" + _comm.EthPortNumber;
                }
                else if (result == string.Empty)
                {
                    AddToBuffer("Opened " + _comm.PortName + "\r", ByteType.Comment);
                }
            }
            if (result != string.Empty)
            {
                // A message such as "Access denied\n" is stored as "Access denied\r", so every log
                // entry ends in one carriage return.
                AddToBuffer(result.TrimEnd('\n') + "\r", ByteType.Error);
            }
            // The caption follows the link's real state, so a failed open leaves the button
            // showing "Open".
            button_OpenClose.Text = _comm.IsOpen ? "Close" : "Open";
        }

        /// <summary>
        /// Writes only to Settings.Default in memory. The values reach the disk when Save runs in
        /// FormClosing or after Preferences.
        /// </summary>
        private void SaveConnectionSettings()
        {
            Settings.Default.COM_PortName = _comm.PortName;
            Settings.Default.COM_BaudRate = _comm.BaudRate;
            Settings.Default.COM_DataBits = _comm.DataBits;
            Settings.Default.COM_Parity = _comm.Parity;
            Settings.Default.COM_StopBits = _comm.StopBits;
            Settings.Default.COM_RtsEnable = _comm.RtsEnable;
            Settings.Default.COM_DtrEnable = _comm.DtrEnable;
            Settings.Default.ETHHostNameOrIP = _comm.HostNameOrIPAddress;
            Settings.Default.ETHPortNumber = _comm.EthPortNumber;
        }

        /// <summary>
        /// Raised on the link's thread; the text is added on the window's thread.
        /// </summary>
        private void comm_DataReceivedEvent(object sender, CommDataReceivedEventArgs e)
        {
            // BeginInvoke queues the call without waiting, so the link's thread is not held up by
            // drawing. Queued calls run in order, so received chunks keep their order.
            BeginInvoke(new Action(() => AddToBuffer(e.String, ByteType.Received)));
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The link is closed before the settings are written.
            _comm.ClosePort();
            Settings.Default.Save();
        }

        #endregion Connection

        #region Views

        private void AddToBuffer(string text, ByteType type)
        {
            _buffer.AddString(text, type);
            DisplayNewData();
        }

        /// <summary>
        /// Each view is told about the new data in turn: text, then hex, then chart.
        /// </summary>
        private void DisplayNewData()
        {
            _outputText.DisplayNewData();
            _outputHex.DisplayNewData();
            _outputChart.DisplayNewData();
        }

        /// <summary>
        /// Changes the buffer while the views' workers are paused, then redraws the views, also
        /// when the change throws.
        /// </summary>
        private void ChangeBuffer(Action change)
        {
            _outputText.PauseBW();
            _outputHex.PauseBW();
            _outputChart.PauseBW();
            try
            {
                change();
            }
            finally
            {
                _outputText.ResumeBW();
                _outputHex.ResumeBW();
                _outputChart.ResumeBW();
                // The views are redrawn with Refresh, not DisplayNewData, because the change may
                // remove or replace bytes instead of appending them.
                _outputText.Refresh();
                _outputHex.Refresh();
                _outputChart.Refresh();
            }
        }

        /// <summary>
        /// Shows the place of a buffer index in all three views.
        /// </summary>
        private void Highlight(int byteIndex)
        {
            // A negative index is ignored, so a click that maps to no byte moves none of the
            // views.
            if (byteIndex < 0)
            {
                return;
            }
            _outputText.HighlightLine(byteIndex);
            _outputHex.HighlightByte(byteIndex);
            _outputChart.CursorToPoint(byteIndex);
        }

        private void rtbText_MouseClick(object sender, MouseEventArgs e)
        {
            Highlight(_outputText.PositionToBufferIndex(e.X, e.Y));
        }

        private void rtbHex_MouseClick(object sender, MouseEventArgs e)
        {
            Highlight(_outputHex.PositionToBufferIndex(e.X, e.Y));
        }

        private void rtbHex_MouseWheel(object sender, MouseEventArgs e)
        {
            // Delta divided by MouseWheelScrollDelta gives notches. For example, 240 / 120 = 2 and
            // -120 / 120 = -1. Integer division makes a smaller delta, such as 40, give 0.
            _outputHex.ScrollWheel(e.Delta / SystemInformation.MouseWheelScrollDelta, SystemInformation.MouseWheelScrollLines);
        }

        private void chart_MouseEnter(object sender, EventArgs e)
        {
            // The wheel goes to the focused control.
            chart.Focus();
        }

        private void chart_MouseLeave(object sender, EventArgs e)
        {
            _outputChart.ClearMousePositionStatus();
        }

        private void chart_MouseWheel(object sender, MouseEventArgs e)
        {
            // The zoom step is always 20 or -20, however large the wheel delta is. ValidateView
            // then runs on the new view.
            _outputChart.ZoomScrollWheel(e.Delta > 0 ? 20 : -20, e.X, e.Y);
            _outputChart.ValidateView();
        }

        private void chart_MouseDown(object sender, MouseEventArgs e)
        {
            // Any button other than left starts a pan. The left button is left to the chart's
            // cursor selection.
            if (e.Button != MouseButtons.Left)
            {
                _outputChart.PanStart();
            }
        }

        private void chart_MouseMove(object sender, MouseEventArgs e)
        {
            if (_outputChart.IsPanning)
            {
                _outputChart.Pan(e.X, e.Y);
            }
            // The mouse position status is updated on every move, during a pan as well.
            _outputChart.UpdateMusePositionStatus(e.X);
        }

        private void chart_MouseUp(object sender, MouseEventArgs e)
        {
            // A pan ends on any button's release, and that release is then neither a zoom nor a
            // click.
            if (_outputChart.IsPanning)
            {
                _outputChart.PanEnd();
            }
            else if (e.Button == MouseButtons.Left)
            {
                var cursorX = chart.ChartAreas[0].CursorX;
                var cursorY = chart.ChartAreas[0].CursorY;
                // A drag leaves a selection to zoom to; a click highlights its line.
                if (cursorX.SelectionStart != cursorX.SelectionEnd || cursorY.SelectionStart != cursorY.SelectionEnd)
                {
                    _outputChart.ZoomSelect();
                }
                else
                {
                    Highlight(_outputChart.PositionToBufferIndex(e.X));
                }
            }
        }

        #endregion Views

        #region Sending

        /// <summary>
        /// Enter with a line modifier sends the commands box's line under the caret; a macro
        /// modifier with F1..F10 sends that macro from anywhere in the window.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is processed only while the commands box has focus, so Enter in the text or
            // hex view does nothing here. Suppressing the key press keeps Enter from adding a new
            // line to the commands box.
            if ((e.KeyCode != Keys.Enter || rtbCommands.Focused) && ProcessShortcut(e.KeyData))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        internal bool ProcessShortcut(Keys keyData)
        {
            // The modifiers must equal the setting exactly, so Ctrl+Shift+Enter does not match a
            // Ctrl setting. The branches are tested in order: if the text and hex line modifiers
            // are the same, the text branch wins.
            Keys key = keyData & Keys.KeyCode;
            Keys modifiers = keyData & Keys.Modifiers;
            if (key == Keys.Enter && modifiers == Settings.Default.LineShortcutModifier)
            {
                SendText(CommandLine() + "\r");
            }
            else if (key == Keys.Enter && modifiers == Settings.Default.LineShortcutHexModifier)
            {
                SendHex(CommandLine());
            }
            else if (key >= Keys.F1 && key <= Keys.F10 && modifiers == Settings.Default.MacroModifier)
            {
                // F1..F10 map to slots 0..9. For example, F3 gives slot 2, reads setting "Macro_2"
                // and tests flag 1 << 2 = 4.
                int slot = key - Keys.F1;
                string macro = (string)Settings.Default["Macro_" + slot];
                MacroHexFlags flag = (MacroHexFlags)(1 << slot);
                if ((Settings.Default.MacroHexFlags & flag) == flag)
                {
                    SendHex(macro);
                }
                else
                {
                    SendText(macro);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        private string CommandLine()
        {
            // The line is taken from the caret. The guard returns an empty string when Lines has
            // no entry at that index, as happens in an empty box, where Lines.Length is 0.
            int line = rtbCommands.GetLineFromCharIndex(rtbCommands.SelectionStart);
            return line < rtbCommands.Lines.Length ? rtbCommands.Lines[line] : string.Empty;
        }

        /// <summary>
        /// Logs an error into the buffer when the link is closed, and returns the link's state.
        /// </summary>
        private bool CheckOpen()
        {
            if (!_comm.IsOpen)
            {
                AddToBuffer("Port is not open\r", ByteType.Error);
            }
            return _comm.IsOpen;
        }

        private void SendText(string text)
        {
            if (CheckOpen())
            {
                _comm.WriteData(text);
                // Sent text is logged only after WriteData returns, and it is marked Sent so the
                // views can tell it from received data.
                AddToBuffer(text, ByteType.Sent);
            }
        }

        private void SendBytes(byte[] bytes)
        {
            if (CheckOpen())
            {
                _comm.WriteData(bytes);
                // Bytes go into the buffer unchanged through AddBytes, without passing through
                // string conversion.
                _buffer.AddBytes(bytes, ByteType.Sent);
                DisplayNewData();
            }
        }

        /// <summary>
        /// Sends hex bytes separated by white space, such as "01 0A ff"; other text is refused.
        /// </summary>
        private void SendHex(string text)
        {
            // Repeated spaces, tabs and line ends give no empty entries. "01 0A ff" becomes the
            // bytes 0x01, 0x0A and 0xFF, and an empty text gives zero bytes.
            string[] values = text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // AllowHexSpecifier does not accept a "0x" prefix, and a value such as "100"
                // overflows a byte. Either one stops the whole send, so no bytes go out.
                if (!byte.TryParse(values[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    AddToBuffer("Not hex: " + values[i] + "\r", ByteType.Error);
                    return;
                }
            }
            SendBytes(bytes);
        }

        private void sendBinFileMenuItem_Click(object sender, EventArgs e)
        {
            WithFile(new OpenFileDialog(), SendBinFile);
        }

        /// <summary>
        /// Sends the file in packets of SendBin_packetSize bytes (0: the whole file at once),
        /// SendBin_delay_ms milliseconds apart.
        /// </summary>
        internal void SendBinFile(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            // For example, a 1000-byte file with packet size 256 is sent as 256, 256, 256 and 232
            // bytes, with the delay before each packet after the first. An empty file sends
            // nothing.
            int packetSize = Settings.Default.SendBin_packetSize > 0 ? Settings.Default.SendBin_packetSize : data.Length;
            for (int i = 0; i < data.Length; i += packetSize)
            {
                if (i > 0 && Settings.Default.SendBin_delay_ms > 0)
                {
                    Thread.Sleep(Settings.Default.SendBin_delay_ms);
                }
                SendBytes(data.Skip(i).Take(packetSize).ToArray());
            }
        }

        #endregion Sending

        #region Menus

        /// <summary>
        /// Runs the action with the file that the dialog chose.
        /// </summary>
        private void WithFile(FileDialog dialog, Action<string> action)
        {
            // The using block disposes the dialog after the action has run, and also when the
            // action throws.
            using (dialog)
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    action(dialog.FileName);
                }
            }
        }

        private void openBufferMenuItem_Click(object sender, EventArgs e)
        {
            WithFile(new OpenFileDialog(), fileName => ChangeBuffer(() => _buffer.OpenFile(fileName)));
        }

        private void saveBufferMenuItem_Click(object sender, EventArgs e)
        {
            // Saving does not change the buffer, so it does not go through ChangeBuffer.
            WithFile(new SaveFileDialog(), _buffer.SaveFile);
        }

        private void openBinMenuItem_Click(object sender, EventArgs e)
        {
            WithFile(new OpenFileDialog(), fileName => ChangeBuffer(() => _buffer.OpenBinFile(fileName)));
        }

        private void saveBinMenuItem_Click(object sender, EventArgs e)
        {
            WithFile(new SaveFileDialog(), _buffer.SaveBinFile);
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void clearMenuItem_Click(object sender, EventArgs e)
        {
            ChangeBuffer(() => _buffer.Clear());
        }

        private void preferencesMenuItem_Click(object sender, EventArgs e)
        {
            using (PreferencesDialog dialog = new PreferencesDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Of the three views, only the text view is refreshed right after
                    // reconfiguring. Save then writes all settings, including the connection
                    // values copied in on the last open.
                    _outputText.ConfigureFromSettings();
                    _outputText.Refresh();
                    _outputHex.ConfigureFromSettings();
                    _outputChart.ConfigureFromSettings();
                    rtbCommands.Font = Settings.Default.Commands_Font;
                    Settings.Default.Save();
                }
            }
        }

        private void viewResetMenuItem_Click(object sender, EventArgs e)
        {
            _outputChart.ViewReset();
        }

        private void zoomXMenuItem_Click(object sender, EventArgs e)
        {
            _outputChart.ScrollWheelZoomType = ChartZoomType.X;
            UpdateZoomTypeMenu();
        }

        private void zoomYMenuItem_Click(object sender, EventArgs e)
        {
            _outputChart.ScrollWheelZoomType = ChartZoomType.Y;
            UpdateZoomTypeMenu();
        }

        private void zoomXYMenuItem_Click(object sender, EventArgs e)
        {
            _outputChart.ScrollWheelZoomType = ChartZoomType.XY;
            UpdateZoomTypeMenu();
        }

        /// <summary>
        /// Keeps exactly one of the three zoom items checked, the one that matches the chart's
        /// current zoom type.
        /// </summary>
        private void UpdateZoomTypeMenu()
        {
            zoomXMenuItem.Checked = _outputChart.ScrollWheelZoomType == ChartZoomType.X;
            zoomYMenuItem.Checked = _outputChart.ScrollWheelZoomType == ChartZoomType.Y;
            zoomXYMenuItem.Checked = _outputChart.ScrollWheelZoomType == ChartZoomType.XY;
        }

        private void maxPointsOnAddMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts from the chart's current value. On OK the new value goes to both
            // the chart and the settings, which are saved later.
            using (MaxPointsOnAddDialog dialog = new MaxPointsOnAddDialog(_outputChart.MaxPointsOnAddX))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _outputChart.MaxPointsOnAddX = dialog.MaxPointsOnAdd;
                    Settings.Default.Chart_MaxPointsOnAdd = dialog.MaxPointsOnAdd;
                }
            }
        }

        #endregion Menus
    }
}
