using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Implementation of IPP universal link in serial port.
    /// </summary>
    public class SerialIppLink : IIppLink
    {
        /// <summary>
        /// Buffer size for serial port read and write operations.
        /// </summary>
        private const int BUFFER_SIZE = 0x20000;

        /// <summary>
        /// Recommended buffer size for serial port read and write operations.
        /// </summary>
        private const int RECOMMENDED_BUFFER_SIZE = 0x186A0;

        /// <summary>
        /// Class has been disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Serial port used for communication with IPP device.
        /// </summary>
        private SerialPort serialPort;

        /// <summary>
        /// Flag that indicates that serial port should use special settings for bluetooth.
        /// </summary>
        private bool usingBluetooth;

        /// <summary>
        /// Bluetooth lag to prevent data loss.
        /// </summary>
        private int bluetoothLag;

        /// <summary>
        /// Handles sending and receiving required for IPP protocol to serial port.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Event argumets.</param>
        private void OnSerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            this.OnDataReceived(EventArgs.Empty);
        }

        /// <summary>
        /// Disposes of all resources.
        /// </summary>
        /// <param name="disposing">Are managed resources being disposed?</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    this.serialPort.Dispose();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Called when new data has been received from serial port.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnDataReceived(EventArgs e)
        {
            if (DataReceived != null)
            {
                DataReceived(this, e);
            }
        }

        /// <summary>
        /// Disposes class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Opens serial port.
        /// </summary>
        public void Open()
        {
            // Buffers are discarded right after opening, so stale bytes from before the open are
            // never parsed as frames.
            this.serialPort.Open();

            // Cleaning buffers
            this.serialPort.DiscardInBuffer();
            this.serialPort.DiscardOutBuffer();

            if (this.usingBluetooth)
            {
                // Blocks the caller for bluetoothLag milliseconds after opening.
                Thread.Sleep(this.bluetoothLag);
            }
        }

        /// <summary>
        /// Closes serial port.
        /// </summary>
        public void Close()
        {
            this.serialPort.Close();
        }

        /// <summary>
        /// Writes data to serial port.
        /// </summary>
        /// <param name="buffer">Buffer with data.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="count">Number of bytes to write.</param>
        public void Write(byte[] buffer, int offset, int count)
        {
            this.serialPort.Write(buffer, offset, count);
        }

        /// <summary>
        /// Read data from serial port.
        /// </summary>
        /// <param name="buffer">Buffer where to store data.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="count">Number of bytes to read.</param>
        /// <returns>Number of bytes read.</returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            return this.serialPort.Read(buffer, offset, count);
        }

        /// <summary>
        /// Creates serial IPP link object.
        /// </summary>
        /// <param name="portName">Serial port name.</param>
        /// <param name="baudrate">Serial port baudrate.</param>
        /// <param name="usingBluetooth">Flag that indicates that serial port should use special settings for bluetooth.</param>
        /// <param name="bluetoothLag">Bluetooth lag to prevent data loss.</param>
        public SerialIppLink(string portName, int baudrate, bool usingBluetooth, int bluetoothLag)
        {
            this.serialPort = new SerialPort(portName, baudrate, Parity.None, 8, StopBits.One);
            // Both port buffers are the same size as the connection's parser capacity.
            this.serialPort.WriteBufferSize = BUFFER_SIZE;
            this.serialPort.ReadBufferSize = BUFFER_SIZE;
            this.serialPort.Encoding = Encoding.UTF8;
            // The event comes on a thread the serial port manages, so the connection's receive
            // handler runs off the caller's thread.
            this.serialPort.DataReceived += OnSerialPortDataReceived;

            this.usingBluetooth = usingBluetooth;
            this.bluetoothLag = bluetoothLag;
        }

        #region IIppLink Members

        /// <summary>
        /// Occurs when new data has been received.
        /// </summary>
        public event EventHandler DataReceived;

        /// <summary>
        /// Gets how many bytes are current available for reading in read buffer.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return this.serialPort.BytesToRead;
            }
        }

        /// <summary>
        /// Gets recommended read packet size for seria port.
        /// </summary>
        public int RecommendedReadBufferSize
        {
            get
            {
                return RECOMMENDED_BUFFER_SIZE;
            }
        }

        /// <summary>
        /// Gets recommended write packet size for serial port.
        /// </summary>
        public int RecommendedWriteBufferSize
        {
            get
            {
                return RECOMMENDED_BUFFER_SIZE;
            }
        }

        #endregion
    }
}
