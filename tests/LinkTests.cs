/*
 * Runs IppConnection, EthernetIppLink, SerialIppLink and CommunicationManager against local peers:
 * a Device answering over TCP, a Peer driven byte by byte, plain TcpListeners and pseudo-terminal
 * pairs. The Peer tests see the exact bytes on the wire, which exposes the handshake, the retries
 * and the line splitting. The Device test checks that packages come back with their type and
 * content. Each connection is opened before sending and closed or disposed at the end.
 */
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Elsalix.SDK.Ipp;
using IppDevice;
using LanvoTro;
using Xunit;

namespace Tests
{
    public class LinkTests
    {
        private static string Text(IIppPackage package)
        {
            return IppPackageHelper.ConvertByteListToText(package.GetContent());
        }

        [Fact]
        public void S4_S5_PackagesSentToTheDeviceComeBack()
        {
            Device device = new Device(0);
            device.Start();
            using (EthernetIppLink link = new EthernetIppLink("localhost", device.Port))
            using (IppConnection connection = new IppConnection(link, 2000, 2000, 3))
            {
                connection.Open();
                Assert.True(connection.IsOpen);

                Assert.Equal(IppConnection.SendResult.Ok, connection.SendPackage(IppPackageHelper.CreateStandardPackage("Hello")));

                // After a successful send, the remote address counts as connected, and each
                // package comes back with the same type and content.
                Assert.True(connection.IsConnected(IppPackageHelper.REMOTE_ADDRESS));
                IIppPackage answer;
                Assert.Equal(IppConnection.ReceiveResult.Ok, connection.ReceivePackage(out answer));
                Assert.IsType<StandardIppPackage>(answer);
                Assert.Equal("Hello", Text(answer));

                Assert.Equal(IppConnection.SendResult.Ok, connection.SendPackage(IppPackageHelper.CreateTextualPackage("PING")));
                Assert.Equal(IppConnection.ReceiveResult.Ok, connection.ReceivePackage(out answer));
                Assert.IsType<TextualIppPackage>(answer);
                Assert.Equal("PING", Text(answer));

                connection.Close();
                // After Close, sending returns Connection_Closed rather than throwing.
                Assert.Equal(IppConnection.SendResult.Connection_Closed, connection.SendPackage(IppPackageHelper.CreateTextualPackage("x")));
            }
        }

        [Fact]
        public void S4_WithNothingListeningTheConnectionStaysClosed()
        {
            // The port comes from a listener that is then stopped, so nothing listens on it. Open
            // finds no peer, leaves IsOpen false and does not throw.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (IppConnection connection = new IppConnection(new EthernetIppLink("localhost", port), 500, 500, 3))
            {
                connection.Open();

                Assert.False(connection.IsOpen);
                Assert.Equal(IppConnection.SendResult.Connection_Closed, connection.SendPackage(IppPackageHelper.CreateStandardPackage("x")));
            }
        }

        [Fact]
        public async Task S4_UnacknowledgedPackageIsRetriedWithItsIdThenTimesOut()
        {
            using (Peer peer = new Peer())
            using (IppConnection connection = new IppConnection(new EthernetIppLink("localhost", peer.Port), 300, 300, 2))
            {
                connection.Open();
                Task<IppConnection.SendResult> sending = Task.Run(() => connection.SendPackage(IppPackageHelper.CreateStandardPackage("x")));

                // The peer sees this exchange: the connection sends SYN, the peer answers SYN-ACK,
                // and the connection sends ACK followed by the package. Each handshake frame is 14
                // bytes.
                Assert.Equal("~CPG--NA{SYN}^", peer.Receive(14));
                peer.Send("~CGP--NA{SYN-ACK}^");
                string frame = Encoding.ASCII.GetString(IppPackageHelper.CreateStandardPackage("x").Serialize());

                // The peer never acknowledges, so the same frame, id included, is sent twice, 14 +
                // 2 × frame length bytes in all. SendPackage then returns Timeout and the address
                // counts as not connected.
                Assert.Equal("~CPG--NA{ACK}^" + frame + frame, peer.Receive(14 + 2 * frame.Length));
                Assert.Equal(IppConnection.SendResult.Timeout, await sending);
                Assert.False(connection.IsConnected(IppPackageHelper.REMOTE_ADDRESS));
            }
        }

        [Fact]
        public void S4_TextLinesAreReceivedOnceEachWhateverTheirLineEnds()
        {
            using (Peer peer = new Peer())
            using (IppConnection connection = new IppConnection(new EthernetIppLink("localhost", peer.Port), 300, 300, 2))
            {
                connection.Open();
                // "OK\r\n" and "NEXT\r" give exactly two packages. The LF after the CR does not
                // make an empty third one, so the third receive times out.
                peer.Send("OK\r\nNEXT\r");

                IIppPackage answer;
                Assert.Equal(IppConnection.ReceiveResult.Ok, connection.ReceivePackage(out answer));
                Assert.Equal("OK", Text(answer));
                Assert.Equal(IppConnection.ReceiveResult.Ok, connection.ReceivePackage(out answer));
                Assert.Equal("NEXT", Text(answer));
                Assert.Equal(IppConnection.ReceiveResult.Timeout, connection.ReceivePackage(out answer));
            }
        }

        [Fact]
        public void S4_APackageEventSubscriberCanCloseTheConnection()
        {
            using (Peer peer = new Peer())
            {
                IppConnection connection = new IppConnection(new EthernetIppLink("localhost", peer.Port), 300, 300, 2);
                ManualResetEvent closed = new ManualResetEvent(false);
                // Close is called from inside the NewIppPackage handler. The five-second wait
                // proves the handler gets past Close, and the connection ends up closed.
                connection.NewIppPackage += (sender, e) => { connection.Close(); closed.Set(); };
                connection.Open();
                peer.Send("OK\r");

                Assert.True(closed.WaitOne(5000));
                Assert.False(connection.IsOpen);
                connection.Dispose();
            }
        }

        [Fact]
        public void S5_AfterThePeerClosesTheLinkConnectsAgainOnceTheHostListens()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            using (EthernetIppLink link = new EthernetIppLink("localhost", port))
            {
                link.Open();
                TcpClient first = listener.AcceptTcpClient();
                // The listener is stopped and the accepted socket closed, so the link loses its
                // peer. ReuseAddress lets a new listener bind the same port again.
                listener.Stop();
                first.Close();
                Thread.Sleep(500);

                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
                Task<TcpClient> second = listener.AcceptTcpClientAsync();
                // The link is never told to reopen, yet a connection arrives within five seconds,
                // so it reconnects on its own once the host listens again.
                Assert.True(second.Wait(5000));
                second.Result.Close();
                link.Close();
            }
            listener.Stop();
        }

        [Fact]
        public void S6_SerialLinkWritesAndReadsOnAPseudoTerminal()
        {
            using (PtyPair pair = new PtyPair())
            using (SerialPort other = new SerialPort(pair.B, 9600))
            using (SerialIppLink link = new SerialIppLink(pair.A, 9600, false, 0))
            {
                other.Open();
                link.Open();

                // Four bytes written on end A are read on end B, and four bytes written on B are
                // read through the link.
                link.Write(Encoding.ASCII.GetBytes("ping"), 0, 4);
                Ui.WaitFor(() => other.BytesToRead == 4);
                Assert.Equal("ping", other.ReadExisting());

                other.Write("pong");
                Ui.WaitFor(() => link.BytesToRead == 4);
                byte[] buffer = new byte[4];
                Assert.Equal(4, link.Read(buffer, 0, 4));
                Assert.Equal("pong", Encoding.ASCII.GetString(buffer));
                link.Close();
            }
        }

        [Fact]
        public void L2_L4_CommunicationManagerOpensASerialPortAndWritesToIt()
        {
            using (PtyPair pair = new PtyPair())
            using (SerialPort other = new SerialPort(pair.B, 9600))
            {
                other.Open();
                CommunicationManager comm = new CommunicationManager();
                comm.PortName = pair.A;

                // OpenPort and ClosePort return an empty string when they succeed, and WriteData
                // sends the text as given, CR included.
                Assert.Equal("", comm.OpenPort());
                Assert.True(comm.IsOpen);
                comm.WriteData("hello\r");

                Ui.WaitFor(() => other.BytesToRead == 6);
                Assert.Equal("hello\r", other.ReadExisting());
                Assert.Equal("", comm.ClosePort());
                Assert.False(comm.IsOpen);
            }
        }
    }
}
