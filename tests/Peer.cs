/*
 * Serves one TCP connection on a loopback port the system picks, so a test can point the program
 * at Port and then exchange ASCII text with it. The first Send or Receive blocks until the program
 * connects, and every later call uses that same accepted client. Dispose closes the client, if one
 * connected, and stops the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tests
{
    /// <summary>
    /// A TCP peer on the loopback address for the main window's Ethernet link.
    /// </summary>
    sealed class Peer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which Port reads back after Start.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private TcpClient _client;

        public Peer()
        {
            _listener.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        private NetworkStream Stream
        {
            get
            {
                if (_client == null)
                {
                    // Blocks until the program connects. The accepted client is kept, so later
                    // calls use the same connection.
                    _client = _listener.AcceptTcpClient();
                    // After five seconds with no data, Read throws IOException, and Receive takes
                    // that as the end of the input.
                    _client.ReceiveTimeout = 5000;
                }
                return _client.GetStream();
            }
        }

        public void Send(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            Stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads until the given number of bytes came; a timeout ends it with what came.
        /// </summary>
        public string Receive(int count)
        {
            List<byte> received = new List<byte>();
            byte[] buffer = new byte[count];
            // A timeout arrives as IOException and is swallowed, so the caller gets a short or
            // empty string instead of an error.
            try
            {
                while (received.Count < count)
                {
                    // Asks only for the bytes still missing, so anything past count stays in the
                    // stream for the next call. For example, with count 10 and 4 already received,
                    // it reads at most 6.
                    int read = Stream.Read(buffer, 0, count - received.Count);
                    // Zero bytes means the program closed its end, so what came so far is
                    // returned.
                    if (read == 0)
                    {
                        break;
                    }
                    received.AddRange(new ArraySegment<byte>(buffer, 0, read));
                }
            }
            catch (IOException)
            {
            }
            return Encoding.ASCII.GetString(received.ToArray());
        }

        public void Dispose()
        {
            if (_client != null)
            {
                _client.Close();
            }
            _listener.Stop();
        }
    }
}
