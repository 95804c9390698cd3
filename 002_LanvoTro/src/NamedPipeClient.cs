using System;
using System.IO.Pipes;
using System.Threading;
using System.Windows.Forms;

namespace LanvoTro
{
    /// <summary>
    /// Exchanges single bytes with a local pipe server. Every call checks isConnectedToServer first
    /// and returns 0 without touching the pipe when it is false.
    /// </summary>
    class NamedPipeClient
    {
        private NamedPipeClientStream pipeClient;
        private Boolean isConnectedToServer;
        public NamedPipeClient()
        {
            // "." is the local machine; the pipe name must match the one the server creates.
            this.pipeClient = new NamedPipeClientStream(
                    ".", "NamedPipeServer_WinPowerPV",
                    PipeDirection.InOut);
            this.isConnectedToServer = false;
            // Connects in the background when the server is there; until then every call
            // returns 0.
            Thread connectThread = new Thread(WaitForConnection);
            connectThread.IsBackground = true;
            connectThread.Start();
        }

        /// <summary>
        /// The stream is closed only when the garbage collector finalizes this object, since the
        /// class has no Dispose.
        /// </summary>
        ~NamedPipeClient()
        {
            this.pipeClient.Close();
        }

        /// <summary>
        /// Checks if client has an active connection with the pipe
        /// </summary>
        /// <returns>True if there is an active connection, false if not</returns>
        public Boolean IsClientConnected()
        {
            return this.isConnectedToServer;
        }

        /// <summary>
        /// Waits until the pipe server is there, connects and marks the client as connected
        /// </summary>
        private void WaitForConnection()
        {
            this.pipeClient.Connect();
            // Byte mode ignores message boundaries, so each Read takes whatever bytes are
            // available. It can only be set on a connected pipe.
            pipeClient.ReadMode = PipeTransmissionMode.Byte;
            this.isConnectedToServer = true;
        }

        /// <summary>
        /// Blocks until a single byte is read from the pipe server
        /// </summary>
        /// <returns>The byte read, or 0 if not connected.</returns>
        public byte IrqCharGet()
        {
            if (this.isConnectedToServer)
            {
                Byte[] buffer = new Byte[1];
                do
                {
                    // Read gives the one byte, or 0 once the server has closed the pipe; the
                    // client then counts as not connected and the loop ends.
                    if (this.pipeClient.Read(buffer, 0, 1) == 1)
                    {
                        return buffer[0];
                    }
                    this.isConnectedToServer = false;
                } while (this.isConnectedToServer);
            }
            // 0 is also a valid byte, so a 0 result alone does not show whether the client was
            // connected.
            return 0;
        }

        /// <summary>
        /// Sends the specified character to the server
        /// </summary>
        /// <param name="character">Byte to send</param>
        /// <returns>The sent byte, or 0 if not connected.</returns>
        public byte CharSend(byte character)
        {
            if (this.isConnectedToServer)
            {
                // Since Write takes a byte array as an argument we need to create one
                Byte[] buffer = new Byte[1];
                buffer[0] = character;
                this.pipeClient.Write(buffer, 0, 1);
                // Echoes the byte that was written.
                return buffer[0];
            }
            return 0;
        }

        /// <summary>
        /// Blocks until a single byte is read from the pipe server
        /// </summary>
        /// <returns>The byte read, or 0 if not connected.</returns>
        public byte CharGet()
        {
            if (this.isConnectedToServer)
            {
                Byte[] buffer = new Byte[1];
                do
                {
                    // Read gives the one byte, or 0 once the server has closed the pipe; the
                    // client then counts as not connected and the loop ends.
                    if (this.pipeClient.Read(buffer, 0, 1) == 1)
                    {
                        return buffer[0];
                    }
                    this.isConnectedToServer = false;
                } while (this.isConnectedToServer);
            }
            return 0;
        }
    }
}
