// Stand-in for an IPP device on TCP, for trying and testing the SDK and LanvoTro without one.
// It listens on the loopback address at the given port and answers each client:
// - a text line (ended by '\r' or '\n') with the same line, ended by '\r';
// - a control SYN with a control SYN-ACK (NoAck);
// - a standard package with an acknowledgement echoing its packet id ('O', or 'N' for a bad CRC),
//   then with the same content as a standard package of its own.
// Acknowledgements and other control packages it receives need no answer.
//   mono IppDevice.exe <port>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Elsalix.SDK.Ipp;

namespace IppDevice
{
    public class Device
    {
        private readonly TcpListener _listener;

        public Device(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            Device device = new Device(int.Parse(args[0]));
            device.Start();
            Console.WriteLine("IPP device stand-in listening on port " + device.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening; each client is served on a thread of its own.
        /// </summary>
        public void Start()
        {
            _listener.Start();
            Thread accepting = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    Thread serving = new Thread(() => Serve(client));
                    serving.IsBackground = true;
                    serving.Start();
                }
            });
            accepting.IsBackground = true;
            accepting.Start();
        }

        private static void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            List<byte> received = new List<byte>();
            byte[] buffer = new byte[4096];
            BaseIppPackage.PacketTypeId nextId = BaseIppPackage.PacketTypeId.Zero;
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                received.AddRange(buffer.Take(count));
                byte[] message;
                while ((message = TakeMessage(received)) != null)
                {
                    foreach (byte[] answer in Answer(message, ref nextId))
                    {
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            client.Close();
        }

        /// <summary>
        /// Takes the first whole frame ('~' to '^') or line (to '\r' or '\n') off the bytes, or
        /// null while it is not complete. Line ends between messages are dropped.
        /// </summary>
        private static byte[] TakeMessage(List<byte> received)
        {
            while (received.Count > 0 && (received[0] == '\r' || received[0] == '\n'))
            {
                received.RemoveAt(0);
            }
            int end = received.Count > 0 && received[0] == BaseIppPackage.PACKAGE_START_VALUE
                ? received.IndexOf((byte)BaseIppPackage.PACKAGE_END_VALUE)
                : received.FindIndex(b => b == '\r' || b == '\n');
            if (end < 0)
            {
                return null;
            }
            byte[] message = received.Take(end + 1).ToArray();
            received.RemoveRange(0, end + 1);
            return message;
        }

        private static IEnumerable<byte[]> Answer(byte[] message, ref BaseIppPackage.PacketTypeId nextId)
        {
            List<byte[]> answers = new List<byte[]>();
            if (message[0] != BaseIppPackage.PACKAGE_START_VALUE)
            {
                answers.Add(message.Take(message.Length - 1).Concat(new byte[] { (byte)'\r' }).ToArray());
            }
            else if (message.Length > 6 && message[1] == 'C' && Encoding.ASCII.GetString(message).Contains("{SYN}"))
            {
                answers.Add(Frame('C', message, 'N', "A{SYN-ACK}", false));
            }
            else if (message.Length > 6 && message[1] == StandardIppPackage.COMMAND)
            {
                StandardIppPackage package = new StandardIppPackage(message);
                bool valid = package.CrcStatus != BaseIppPackage.CrcStatusType.Invalid;
                if (package.DemandAcknowledge)
                {
                    answers.Add(Frame('A', message, (char)message[6], valid ? "O" : "N", true));
                }
                if (valid)
                {
                    StandardIppPackage echo = IppPackageHelper.CreateStandardPackage(package.GetContent() ?? new List<byte>(),
                        DataIppPackage.Encoding.Utf8, package.ToDevice, package.FromDevice);
                    echo.PacketId = nextId;
                    nextId = nextId == BaseIppPackage.PacketTypeId.Zero ? BaseIppPackage.PacketTypeId.One : BaseIppPackage.PacketTypeId.Zero;
                    answers.Add(echo.Serialize());
                }
            }
            return answers;
        }

        /// <summary>
        /// A frame back to the sender of the given one: '~', command, its addresses and ports
        /// swapped, the packet id and the data, then '!' and the CRC when asked, and '^'.
        /// </summary>
        private static byte[] Frame(char command, byte[] to, char packetId, string data, bool withCrc)
        {
            List<byte> frame = new List<byte> { (byte)BaseIppPackage.PACKAGE_START_VALUE, (byte)command, to[3], to[2], to[5], to[4], (byte)packetId };
            frame.AddRange(Encoding.ASCII.GetBytes(data));
            if (withCrc)
            {
                string crc = new Crc16().CalculateCrc16(frame).ToString("X4");
                frame.Add((byte)'!');
                frame.AddRange(Encoding.ASCII.GetBytes(crc));
            }
            frame.Add((byte)BaseIppPackage.PACKAGE_END_VALUE);
            return frame.ToArray();
        }
    }
}
