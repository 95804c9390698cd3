/*
 * Puts a serial port and an IPP ethernet connection behind one set of open, write and close calls,
 * and picks between them by whether PortName equals ETHERNET_NAME. The constructor loads the
 * settings from the application settings, and the properties can change them later. Changes take
 * effect only at the next OpenPort, which either applies them to the serial port or builds a new
 * ethernet link and connection. Received data from either transport becomes a string with a local
 * timestamp and is raised through DataReceivedEvent. OpenPort and ClosePort return an empty string
 * on success and the exception message on failure.
 */
using System;
using Elsalix.SDK.Ipp;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace LanvoTro
{
    public class CommunicationManager
    {
        #region Objects
        #region Private 
        //communication settings
        int _baudRate;
        Parity _parity;
        StopBits _stopBits;
        int _dataBits;
        string _portName;
        bool _rtsEnable;
        bool _dtrEnable;

        //ethernet settings

        string _hostNameOrIPAddress;
        int _ethPortNumber;

        //window to write data
        RichTextBox _displayWindow;

        //communication objects
        SerialPort comPort = new SerialPort();
        /// <summary>
        /// The connection and link stay null until OpenPort runs with the ethernet name, and each
        /// ethernet OpenPort replaces both.
        /// </summary>
        IppConnection ippConnection;
        IIppLink ippLink;

        /// <summary>
        /// Raised from the serial or IPP receive handlers on the thread that fired them, which for
        /// SerialPort.DataReceived is not the UI thread, so subscribers that touch controls must
        /// marshal.
        /// </summary>
        public event CommDataReceivedEventHandler DataReceivedEvent;

        Stopwatch stopwatch = new Stopwatch();
        
        Color[] MessageColor = { Color.Blue, Color.Green, Color.Black, Color.Orange, Color.Red };

        /// <summary>
        /// When PortName equals this value, every method uses the ethernet connection instead of
        /// the serial port; SetPortNameValues offers it as a choice in the port list.
        /// </summary>
        internal const string ETHERNET_NAME = "Ethernet";
        #endregion //private

        #region Public
        #region Encoding Enums
        public enum MessageType
        {
            Incoming,
            Outgoing,
            Normal,
            Warning,
            Error
        }
        public enum TransmissionType
        {
            Text,
            Hex
        }
        #endregion
        public int BaudRate
        {
            set { _baudRate = value; }
            get { return _baudRate; }
        }
        public Parity Parity
        {
            set { _parity = value; }
            get { return _parity; }
        }
        public StopBits StopBits
        {
            set { _stopBits = value; }
            get { return _stopBits; }
        }
        public int DataBits
        {
            set { _dataBits = value; }
            get { return _dataBits; }
        }
        public bool RtsEnable
        {
            set { _rtsEnable = value; }
            get { return _rtsEnable; }
        }
        public bool DtrEnable
        {
            set { _dtrEnable = value; }
            get { return _dtrEnable; }
        }

        public string PortName
        {
            set { _portName = value; }
            get { return _portName; }
        }

        public string HostNameOrIPAddress
        {
            get { return _hostNameOrIPAddress; }
            set { _hostNameOrIPAddress = value; }
        }

        public int EthPortNumber
        {
            get { return _ethPortNumber; }
            set { _ethPortNumber = value; }
        }

        public RichTextBox DisplayWindow
        {
            set { _displayWindow = value; }
            get { return _displayWindow; }
        }

        public bool IsOpen
        {
            get 
            {
                if (_portName == ETHERNET_NAME)
                {
                    // Returns false if no connection has been built yet, so this can be read
                    // before the first OpenPort.
                    if (ippConnection == null) { return false; }
                    return ippConnection.IsOpen;
                }
                else
                {
                    return comPort.IsOpen;
                }
            }
        }
        #endregion //public
        #endregion //objects

        #region Constructors
        /// <summary>
        /// Takes its defaults from the application settings. Encoding.Default sets how the serial
        /// port turns strings to bytes in Write(string) and bytes back to strings in ReadExisting.
        /// </summary>
        public CommunicationManager()
        {
            _baudRate = Properties.Settings.Default.COM_BaudRate;
            _parity = Properties.Settings.Default.COM_Parity;
            _stopBits = Properties.Settings.Default.COM_StopBits;
            _dataBits = Properties.Settings.Default.COM_DataBits;
            _rtsEnable = Properties.Settings.Default.COM_RtsEnable;
            _dtrEnable = Properties.Settings.Default.COM_DtrEnable;
            _portName = Properties.Settings.Default.COM_PortName;
            _hostNameOrIPAddress = Properties.Settings.Default.ETHHostNameOrIP;
            _ethPortNumber = Properties.Settings.Default.ETHPortNumber;
            _displayWindow = null;
            comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
            comPort.Encoding = Encoding.Default;
        }



        #endregion //constructors
        #region Methods
        /// <summary>
        /// Sends text over the open serial port or ethernet connection
        /// </summary>
        /// <param name="msg">Text message</param>
        public void WriteData(string msg)
        {
            // If the ethernet connection is missing or closed, or the serial port is closed, the
            // message is dropped without any error reaching the caller.
            if (_portName == ETHERNET_NAME)
            {
                if (ippConnection != null)
                {
                    if (ippConnection.IsOpen)
                    {
                        ippConnection.SendPackage(IppPackageHelper.CreateTextualPackage(msg, false));
                    }
                }
            }
            else
            {
                if (comPort.IsOpen)
                    comPort.Write(msg);
                
            }
        }
        /// <summary>
        /// Sends bytes over the open serial port or ethernet connection
        /// </summary>
        /// <param name="msg">Bytes to send</param>
        public void WriteData(byte[] msg)
        {
            // Follows the same routing and silent-drop rules as the string overload.
            if (_portName == ETHERNET_NAME)
            {
                if (ippConnection != null)
                {
                    if (ippConnection.IsOpen)
                    {
                        // The bytes go to the link as they are. A textual package would send them
                        // as UTF-8 text, which replaces invalid sequences and changes line ends.
                        ippLink.Write(msg, 0, msg.Length);
                    }
                }
            }
            else
            {
                if (comPort.IsOpen)
                    comPort.Write(msg, 0, msg.Length);
            }
        }

      
        public string OpenPort()
        {
            try
            {
                if (_portName == ETHERNET_NAME)
                {
                    // Close the connection, open or not, before it is replaced below, so its
                    // handler is detached and it is disposed.
                    if (ippConnection != null)
                    {
                        ippConnection.NewIppPackage -= OnIppConnectionNewIppPackage;
                        ippConnection.Dispose();
                        ippConnection = null;

                        ippLink.Dispose();
                        ippLink = null;
                    }

                    // A new link is built from the current host and port settings on every open,
                    // so changes made through the properties are picked up here.
                    ippLink = new EthernetIppLink(_hostNameOrIPAddress, _ethPortNumber);
                    ippConnection = new IppConnection(ippLink, 10000, 10000, 3);
                    // The package handler is attached before Open is called.
                    ippConnection.NewIppPackage += new IppConnection.NewIppPackageEventHandler(OnIppConnectionNewIppPackage);
                    ippConnection.Open();
                }
                else
                {
                    // The port is closed first because SerialPort does not allow PortName to
                    // change while it is open, so a reopen with new settings would otherwise
                    // throw.
                    if (comPort.IsOpen) comPort.Close();
                    comPort.BaudRate = _baudRate;
                    comPort.DataBits = _dataBits;
                    comPort.StopBits = _stopBits;
                    comPort.Parity = _parity;
                    comPort.PortName = _portName;
                    comPort.RtsEnable = _rtsEnable;
                    comPort.DtrEnable = _dtrEnable;
                    comPort.Open();
                }
                // An empty string tells the caller that opening succeeded; anything else is error
                // text to show.
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Failures such as a busy COM port or an unreachable host become message text. In
                // the ethernet branch the new connection stays assigned even if Open throws, so
                // IsOpen then reports that connection's state.
                return ex.Message;
            }
        }

        /// <summary>
        /// obj must be a ComboBox, or the cast throws. Items are appended without clearing, so
        /// calling this twice lists every name twice.
        /// </summary>
        public void SetParityValues(Object obj)
        {
            foreach (string str in Enum.GetNames(typeof(Parity)))
            {
                ((ComboBox)obj).Items.Add(str);
            }
        }

        public void SetStopBitValues(Object obj)
        {
            foreach (string str in Enum.GetNames(typeof(StopBits)))
            {
                ((ComboBox)obj).Items.Add(str);
            }
        }

        public void SetPortNameValues(Object obj)
        {
            // The serial port names come from the operating system at call time, and the ethernet
            // entry always comes last.
            foreach (string str in SerialPort.GetPortNames())
            {
                ((ComboBox)obj).Items.Add(str);
            }

            // add an option for ethernet interface also
            ((ComboBox)obj).Items.Add(ETHERNET_NAME);
        }

        /// <summary>
        /// Reads at most one package per event, and only if the connection reports one available
        /// and ReceivePackage returns Ok. Its content is turned into text and ends with "\r".
        /// </summary>
        void OnIppConnectionNewIppPackage(Object sender, EventArgs e)
        {
            // data stays null when no package is read, and then no event is raised.
            string data = null;
            DateTime now = DateTime.Now;
            try
            {
                IIppPackage package;

                if (ippConnection.ArePackagesAvailable && ippConnection.ReceivePackage(out package) == IppConnection.ReceiveResult.Ok)
                {
                    data += IppPackageHelper.ConvertByteListToText(package.GetContent());
                    data += "\r";

                }
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException is shown in a message box. Any other exception
                // drops the data silently.
                MessageBox.Show(ex.Message);
                return;
            }
            catch
            {
                return;
            }
            // Rise CommDataReceivedEvent event
            if (data != null)
            {
                CommDataReceivedEventArgs args = new CommDataReceivedEventArgs(data, now);
                DataReceivedEvent(this, args);
            }
        }

        /// <summary>
        /// ReadExisting returns whatever is buffered at that moment, so one transmission may be
        /// split over several events or several may arrive in one string; subscribers must
        /// reassemble lines themselves.
        /// </summary>
        void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string data = null;
            DateTime now;
            try
            {
                data = comPort.ReadExisting();
                // The timestamp is taken after the read completes. The compiler accepts the later
                // use of now because both catch blocks return.
                now = DateTime.Now;
            }
            catch (InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            catch
            {
                return;
            }
            // Rise CommDataReceivedEvent event
            if (data != null)
            {
                CommDataReceivedEventArgs args = new CommDataReceivedEventArgs(data, now);
                DataReceivedEvent(this, args);
            }
        }

        public string ClosePort()
        {
            try
            {
                // The ethernet branch returns success whether or not a connection existed, after
                // detaching the handler and disposing the connection and link.
                if (_portName == ETHERNET_NAME)
                {
                    if (ippConnection != null)
                    {
                        ippConnection.NewIppPackage -= OnIppConnectionNewIppPackage;
                        ippConnection.Dispose();
                        ippConnection = null;
                        ippLink.Dispose();
                    }
                    return string.Empty;
                }
                else
                {
                    if (comPort.IsOpen) comPort.Close();
                    // IsOpen is checked again after Close, so a port that stays open is reported
                    // as text instead of being treated as closed.
                    if (!comPort.IsOpen)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return "Issue closing port - port is still opened\n";
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        #endregion //methods
    }
}
