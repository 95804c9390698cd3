using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Class that represents communication between two IPP devices. Functionality enables you to abstract physical
    /// meaning of IPP message bytes, when sending or receiving packages.
    /// </summary>
    public class IppConnection : IDisposable
    {
        /// <summary>
        /// Delegate responsible of handling event when new IPP packages have arrived.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="e">Arguments of event.</param>
        public delegate void NewIppPackageEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Result of send packages check operation.
        /// </summary>
        public enum SendResult
        {
            /// <summary>
            /// Package sent successfully.
            /// </summary>
            Ok = 0,

            /// <summary>
            /// Acknowledgement of package was negative.
            /// </summary>
            Not_Ack,

            /// <summary>
            /// Packages sent without acknowledgement, but timeout occured, during waiting for acknowledgement (IPP package)
            /// or waiting to populate transmit buffer.
            /// </summary>
            Timeout,

            /// <summary>
            /// Connection is not open.
            /// </summary>
            Connection_Closed
        }

        /// <summary>
        /// Result of receive packages check operation.
        /// </summary>
        public enum ReceiveResult
        {
            /// <summary>
            /// Package received without any warning or error.
            /// </summary>
            Ok = 0,

            /// <summary>
            /// Packages has been received, but due to timeout receive wait timed out.
            /// </summary>
            Timeout,

            /// <summary>
            /// Connection is not open.
            /// </summary>
            Connection_Closed
        }

        /// <summary>
        /// Package processing class which is responsible of handling package errors by extracting packages from serialized byte buffer.
        /// </summary>
        private class PackageParser
        {
            /// <summary>
            /// Internal states.
            /// </summary>
            private enum TestState
            {
                /// <summary>
                /// Searching idle.
                /// </summary>
                Idle = 0,

                /// <summary>
                /// Start is found.
                /// </summary>
                StartFound,

                /// <summary>
                /// IPP package is detected.
                /// </summary>
                DetectedIpp,

                /// <summary>
                /// Textual package is detected.
                /// </summary>
                DetectedTxt
            }

            /// <summary>
            /// Input test outputs.
            /// </summary>
            private enum TestOutput
            {
                /// <summary>
                /// IPP package.
                /// </summary>
                Ipp = 0,

                /// <summary>
                /// Textual package.
                /// </summary>
                Txt,

                /// <summary>
                /// Nothing detected.
                /// </summary>
                Nothing
            }

            /// <summary>
            /// List of serialized data that is received and not yet parsed.
            /// </summary>
            private List<byte> dataList;

            /// <summary>
            /// Creates IPP package from serialized buffer.
            /// </summary>
            /// <param name="serializedPackage">Serialized buffer.</param>
            /// <returns>IPP package or null, if IPP package could not be created.</returns>
            private IIppPackage CreateIppPackage(byte[] serializedPackage)
            {
                // Expects a frame that starts with '~' at index 0, so index 1 holds the command
                // character; the parser always hands over a slice starting at the start byte.
                IIppPackage result = null;

                char commandByte = (char)serializedPackage[1];

                // Any constructor failure turns into a null package, so one corrupt frame never
                // throws out of the parser; the caller drops it and keeps parsing.
                switch (commandByte)
                {
                    case StandardIppPackage.COMMAND:
                        try
                        {
                            result = new StandardIppPackage(serializedPackage);
                        }
                        catch
                        {
                            result = null;
                        }
                        break;

                    case ControlIppPackage.COMMAND:
                        try
                        {
                            result = new ControlIppPackage(serializedPackage);
                        }
                        catch
                        {
                            result = null;
                        }
                        break;

                    case AcknowledgeIppPackage.COMMAND:
                        try
                        {
                            result = new AcknowledgeIppPackage(serializedPackage);
                        }
                        catch
                        {
                            result = null;
                        }
                        break;

                    // An unknown command character also gives null, so the frame is consumed and
                    // discarded instead of stalling the buffer.
                    default:
                        result = null;
                        break;
                }

                return result;
            }

            /// <summary>
            /// Test input data for IPP package or textual package or error.
            /// </summary>
            /// <returns>Recognition output.</returns>
            private TestOutput TestAndCorrectInputData()
            {
                // These two delimiters must match the ones in ParsePackage; both methods locate
                // the same frame independently.
                const byte PacketStartByte = (byte)BaseIppPackage.PACKAGE_START_VALUE;
                const byte PacketStopByte = (byte)BaseIppPackage.PACKAGE_END_VALUE;

                TestState state = TestState.Idle;
                int StartFoundPos = 0;

                // Scans from the front only until the first complete decision, so one call
                // classifies only the oldest message in the buffer.
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (state == TestState.Idle)
                    {
                        if (dataList[i] == PacketStartByte)
                        {
                            StartFoundPos = i;
                            state = TestState.StartFound;
                        }
                        else
                        {
                            // A line terminator seen before any start byte marks the buffer head
                            // as a text line, even if binary frames follow it.
                            if (TextualIppPackage.PossibleLineTerminators.Any(t => (byte)t == dataList[i]))
                            {
                                state = TestState.DetectedTxt;
                                break;
                            }
                        }
                    }
                    else if (state == TestState.StartFound)
                    {
                        // A repeated start byte restarts the frame there, so bytes after an
                        // earlier, unfinished start are treated as noise and dropped.
                        if (dataList[i] == PacketStartByte)
                        {
                            StartFoundPos = i;
                        }
                        else if (TextualIppPackage.PossibleLineTerminators.Any(t => (byte)t == dataList[i]))
                        {
                            state = TestState.DetectedTxt;
                            break;
                        }
                        else if (dataList[i] == PacketStopByte)
                        {
                            state = TestState.DetectedIpp;
                            break;
                        }
                    }
                }

                if (state == TestState.DetectedIpp)
                {
                    // Drops garbage before the last start byte so that ParsePackage can find the
                    // frame with IndexOf. For example, "xy~S..^" becomes "~S..^".
                    if (StartFoundPos > 0)
                    {
                        dataList.RemoveRange(0, StartFoundPos);
                    }

                    return TestOutput.Ipp;
                }
                if (state == TestState.DetectedTxt)
                {
                    return TestOutput.Txt;
                }

                // Nothing is returned when the buffer holds only a partial frame or partial line;
                // the bytes stay for the next receive event.
                return TestOutput.Nothing;
            }

            /// <summary>
            /// Parses package, by first testing and correcting input data, then creating the string from parsed data.
            /// </summary>
            /// <returns>IPP package or null, if package could not be parsed.</returns>
            private IIppPackage ParsePackage()
            {
                TestOutput output = TestAndCorrectInputData();

                if (output == TestOutput.Txt)
                {
                    // Finds the first terminator and then also swallows every directly following
                    // terminator, so "\r\n" closes a single line. For "OK\r\nX" the cut is at 4.
                    int EndOfLinePos = dataList.FindIndex(b => TextualIppPackage.PossibleLineTerminators.Any(t => (byte)t == b));

                    while (EndOfLinePos < dataList.Count())
                    {
                        if (!TextualIppPackage.PossibleLineTerminators.Any(t => (byte)t == dataList[EndOfLinePos]))
                        {
                            break;
                        }

                        EndOfLinePos++;
                    }

                    // The cut keeps the terminators; the TextualIppPackage constructor strips
                    // them.
                    List<byte> packageData = dataList.GetRange(0, EndOfLinePos);

                    dataList.RemoveRange(0, EndOfLinePos);

                    return new TextualIppPackage(packageData);
                }

                if (output == TestOutput.Ipp)
                {
                    const byte PacketStartByte = (byte)BaseIppPackage.PACKAGE_START_VALUE;
                    const byte PacketStopByte = (byte)BaseIppPackage.PACKAGE_END_VALUE;

                    // These lookups rely on TestAndCorrectInputData having moved the frame to
                    // index 0, so the first '~' and the first '^' bound this frame.
                    int StartIndex = dataList.IndexOf(PacketStartByte);
                    int StopIndex = dataList.IndexOf(PacketStopByte);

                    int Len = StopIndex - StartIndex + 1;

                    byte[] package = dataList.GetRange(StartIndex, Len).ToArray();

                    IIppPackage result = CreateIppPackage(package);

                    // A single '\r' right after the stop byte is consumed along with the frame;
                    // otherwise it would be parsed later as an empty text line.
                    if (dataList.Count > StopIndex + 1 && dataList[StopIndex + 1] == '\r')
                    {
                        Len++;
                    }

                    // The frame is removed even when CreateIppPackage returned null, so a bad
                    // frame cannot be retried forever.
                    dataList.RemoveRange(0, Len);

                    return result;
                }

                return null;
            }

            /// <summary>
            /// Resets the data from parser.
            /// </summary>
            public void Reset()
            {
                dataList.Clear();
            }

            /// <summary>
            /// Adds serialized data to data list.
            /// </summary>
            /// <param name="data">Serialized data buffer.</param>
            /// <param name="count">Number of bytes to append to list.</param>
            public void Add(byte[] data, int count)
            {
                // A null buffer and a count of zero or less are ignored; a count larger than the
                // buffer is clamped to the buffer length.
                if (data != null && count > 0)
                {
                    if (count > data.Length)
                    {
                        count = data.Length;
                    }

                    byte[] dataToAppend;

                    if (count == data.Length)
                    {
                        dataToAppend = data;
                    }
                    else
                    {
                        dataToAppend = new byte[count];
                        Array.Copy(data, 0, dataToAppend, 0, count);
                    }

                    dataList.AddRange(dataToAppend);
                }
            }

            /// <summary>
            /// Tries to parse all data, until wait for complete packet is detected.
            /// </summary>
            /// <returns>NList of valid received IPP packages.</returns>
            public List<IIppPackage> Parse()
            {
                List<IIppPackage> packages = new List<IIppPackage>();

                // Stops at a null that consumed nothing, which means a partial message. A frame
                // that could not be decoded is consumed, and parsing goes on with the data after it.
                while (dataList.Count > 0)
                {
                    int countBefore = dataList.Count;
                    IIppPackage package = ParsePackage();

                    if (package != null)
                    {
                        packages.Add(package);
                    }
                    else if (dataList.Count == countBefore)
                    {
                        break;
                    }
                }

                return packages;
            }

            /// <summary>
            /// Creates parser with given capacity of data buffer.
            /// </summary>
            /// <param name="capacity">Size of data buffer in bytes.</param>
            public PackageParser(int capacity)
            {
                dataList = new List<byte>(capacity);
            }
        }

        /// <summary>
        /// Class used to carry information, about received acknowledge package.
        /// </summary>
        private class AcknowledgeIppPackage : BaseIppPackage
        {
            /// <summary>
            /// Action status from acknowledge package.
            /// </summary>
            public enum AckStatus
            {
                /// <summary>
                /// Ok - both receiver and sender checked CRC and found it OK.
                /// </summary>
                Ok = 0,

                /// <summary>
                /// Ok without CRC - receiver did not check CRC or ack package requires it, but sender was not able to
                /// calculate CRC, to check it.
                /// </summary>
                Ok_NoCrc,

                /// <summary>
                /// Not Ok - Not ack received.
                /// </summary>
                Not_Ok
            }

            /// <summary>
            /// Command of IPP.
            /// </summary>
            public const char COMMAND = 'A';

            /// <summary>
            /// Acknowledge status of actions.
            /// </summary>
            private AckStatus status;

            /// <summary>
            /// Converts enum status to desired character representation.
            /// </summary>
            /// <param name="value">Enum to convert.</param>
            /// <returns>Character representing Ack enum.</returns>
            private char fromAckStatus(AckStatus value)
            {
                switch (value)
                {
                    case AckStatus.Ok:
                        return 'O';

                    case AckStatus.Ok_NoCrc:
                        return 'o';

                    case AckStatus.Not_Ok:
                        return 'N';

                    default:
                        throw new ArgumentException("Unknown ack status value!");
                }
            }

            /// <summary>
            /// Converts character representing Ack enum to enum itself.
            /// </summary>
            /// <param name="value">Character to convert.</param>
            /// <returns>Enum representing Ack status enum.</returns>
            private AckStatus toAckStatus(char value)
            {
                switch (value)
                {
                    case 'O':
                        return AckStatus.Ok;

                    case 'o':
                        return AckStatus.Ok_NoCrc;

                    case 'N':
                        return AckStatus.Not_Ok;

                    default:
                        throw new ArgumentException("Unknown ack status value!");
                }
            }

            /// <summary>
            /// This methods retrieves IPP command.
            /// </summary>
            protected override char Command
            {
                get
                {
                    return COMMAND;
                }
            }

            /// <summary>
            /// Controll package specific additional data (command specific).
            /// </summary>
            protected override byte[] AdditionalData
            {
                get
                {
                    return new byte[] { (byte)fromAckStatus(status) };
                }
            }

            /// <summary>
            /// Minimum package size in bytes.
            /// </summary>
            protected override int MinPackageSize
            {
                get
                {
                    // One byte more than the base frame, for the status character written by
                    // AdditionalData.
                    return base.MinPackageSize + 1;
                }
            }

            /// <summary>
            /// States if source (sender) of package demands acknowledge package for this action.
            /// </summary>
            public override bool DemandAcknowledge
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Returns status of action which was performed on other ipp device.
            /// </summary>
            public AckStatus Status
            {
                get
                {
                    return status;
                }
            }

            /// <summary>
            /// Always returns null since acknowledge does not carry any data.
            /// </summary>
            /// <returns></returns>
            public override IList<byte> GetContent()
            {
                return null;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="fromDevice">Source address.</param>
            /// <param name="toDevice">Destination address.</param>
            /// <param name="srcPort">Source port.</param>
            /// <param name="dstPort">Destination port.</param>
            /// <param name="status">Status ak action on other ipp device.</param>
            public AcknowledgeIppPackage(char fromDevice, char toDevice, char srcPort, char dstPort, AckStatus status) :
                base(fromDevice, toDevice, srcPort, dstPort)
            {
                this.status = status;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="serializedPackage">Serialized package from which this package should deserialize.</param>
            public AcknowledgeIppPackage(byte[] serializedPackage) : base(serializedPackage)
            {
                if (serializedPackage.Length < MinPackageSize)
                {
                    throw new ParseException(serializedPackage);
                }

                // A failed CRC is read as a negative acknowledgement, so the sender retries
                // instead of trusting a damaged status byte.
                if (this.CrcStatus == CrcStatusType.Invalid)
                {
                    this.status = AckStatus.Not_Ok;
                }
                else
                {
                    // The status character is read from fixed offset 7 of the serialized frame; a
                    // character outside 'O', 'o' and 'N' throws, and the parser then drops the
                    // frame.
                    this.status = toAckStatus((char)serializedPackage[7]);
                }
            }
        }

        /// <summary>
        /// Class used to carry information, about received data (chars) package.
        /// </summary>
        private class ControlIppPackage : DataIppPackage
        {
            /// <summary>
            /// Command character.
            /// </summary>
            public const char COMMAND = 'C';

            /// <summary>
            /// This methods retrieves IPP command.
            /// </summary>
            protected override char Command
            {
                get
                {
                    return COMMAND;
                }
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="fromDevice">Source address.</param>
            /// <param name="toDevice">Destination address.</param>
            /// <param name="srcPort">Source port.</param>
            /// <param name="dstPort">Destination port.</param>
            /// <param name="content">Control content.</param>
            /// <param name="encoding">Encoding of package (UTF8 or UNICODE).</param>
            public ControlIppPackage(char fromDevice, char toDevice,
                char srcPort, char dstPort, IList<byte> content,
                DataIppPackage.Encoding encoding) : base(fromDevice, toDevice, srcPort, dstPort, content, encoding)
            {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="serializedPackage">Serialized package from which this package should deserialize.</param>
            public ControlIppPackage(byte[] serializedPackage) : base(serializedPackage)
            {
            }
        }

        /// <summary>
        /// Buffer size for link payload.
        /// </summary>
        private const int BUFFER_SIZE = 0x20000;

        /// <summary>
        /// Locker object.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Object that is disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// IPP universal link.
        /// </summary>
        private IIppLink ippLink;

        /// <summary>
        /// Send timeout in miliseconds.
        /// </summary>
        private int sendTimeout;

        /// <summary>
        /// Receive timeout in miliseconds.
        /// </summary>
        private int receiveTimeout;

        /// <summary>
        /// Retry time when sending package fails.
        /// </summary>
        private int retryCount;

        /// <summary>
        /// Package parser.
        /// </summary>
        private PackageParser packageParser;

        /// <summary>
        /// Received packages.
        /// </summary>
        private ConcurrentQueue<IIppPackage> receivedPackages;

        /// <summary>
        /// Handle that signals package received event.
        /// </summary>
        private AutoResetEvent receivedPackageEvent;

        /// <summary>
        /// Received acknowledge package.
        /// </summary>
        private AcknowledgeIppPackage receivedAcknowledgePackage;

        /// <summary>
        /// Handle that signals acknowledge package event.
        /// </summary>
        private AutoResetEvent receivedAcknowledgePackageEvent;

        /// <summary>
        /// Handle that signals textual package answer event.
        /// </summary>
        private AutoResetEvent receivedTextualPackageAnswerEvent;

        /// <summary>
        /// True when connected.
        /// </summary>
        private bool isOpen;

        /// <summary>
        /// Last sent packet id.
        /// </summary>
        private BaseIppPackage.PacketTypeId lastSentPacketId;

        /// <summary>
        /// Last received packet id.
        /// </summary>
        private BaseIppPackage.PacketTypeId lastReceivedPacketId;

        /// <summary>
        /// Table holding connection status per ipp device.
        /// </summary>
        private Dictionary<char, bool> connectionStatusTable;

        /// <summary>
        /// Handle that signals connection established event.
        /// </summary>
        private AutoResetEvent connectionEstablishedEvent;

        /// <summary>
        /// Set to true when doing handshake.
        /// </summary>
        private bool doingHandshake;

        /// <summary>
        /// True when in receiving.
        /// </summary>
        private bool inReceiving;

        /// <summary>
        /// Thread of the last receive pass.
        /// </summary>
        private Thread receivingThread;

        /// <summary>
        /// Dispose of class.
        /// </summary>
        /// <param name="disposing">State.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Close runs before the events are disposed, because Close waits for the
                    // receive handler, and that handler still signals these events.
                    this.Close();

                    // Dispose begins
                    receivedPackageEvent.Dispose();
                    receivedAcknowledgePackageEvent.Dispose();
                    receivedTextualPackageAnswerEvent.Dispose();
                    connectionEstablishedEvent.Dispose();
                    // End of dispose
                }

                disposed = true;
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
        /// Gets received acknowledge package.
        /// </summary>
        private AcknowledgeIppPackage ReceivedAcknowledgePackage
        {
            get
            {
                AcknowledgeIppPackage result;

                lock (locker)
                {
                    // Hands out a fresh copy by serializing and reading it back. Readers never see
                    // the instance that the receive thread may replace, and a null stored package
                    // would throw here.
                    result = new AcknowledgeIppPackage(receivedAcknowledgePackage.Serialize()); // Serializing and deserializing to avoid shared pointers.
                }

                return result;
            }
            set
            {
                lock (locker)
                {
                    receivedAcknowledgePackage = value;
                }
            }
        }

        /// <summary>
        /// Returns true when doing handshake.
        /// </summary>
        private bool DoingHandshake
        {
            get
            {
                bool result;

                lock (locker)
                {
                    result = doingHandshake;
                }

                return result;
            }
            set
            {
                lock (locker)
                {
                    doingHandshake = value;
                }
            }
        }

        /// <summary>
        /// Gets last received packet id.
        /// </summary>
        private BaseIppPackage.PacketTypeId LastReceivedPacketId
        {
            get
            {
                BaseIppPackage.PacketTypeId result;

                lock (locker)
                {
                    result = lastReceivedPacketId;
                }

                return result;
            }
            set
            {
                lock (locker)
                {
                    lastReceivedPacketId = value;
                }
            }
        }

        /// <summary>
        /// Gets last sent packet id.
        /// </summary>
        private BaseIppPackage.PacketTypeId LastSentPacketId
        {
            get
            {
                BaseIppPackage.PacketTypeId result;

                lock (locker)
                {
                    result = lastSentPacketId;
                }

                return result;
            }
            set
            {
                lock (locker)
                {
                    lastSentPacketId = value;
                }
            }
        }

        /// <summary>
        /// Sets or resets connection state with given device.
        /// </summary>
        /// <param name="toDevice">Device address.</param>
        /// <param name="value">True or false state of connection.</param>
        private void SetIsConnected(char toDevice, bool value)
        {
            lock (locker)
            {
                // Any change of connection state resets both alternating ids, so the next data
                // package starts a fresh sequence and the next received id is never taken for a
                // duplicate.
                lastSentPacketId = BaseIppPackage.PacketTypeId.None;
                lastReceivedPacketId = BaseIppPackage.PacketTypeId.None;

                connectionStatusTable[toDevice] = value;
            }
        }

        /// <summary>
        /// Adds package to receive queue, then signals package received event.
        /// </summary>
        /// <param name="package">IPP package.</param>
        private void AddNewPackage(IIppPackage package)
        {
            // Enqueue comes before the event is set and before subscribers are raised, so a woken
            // reader always finds the package.
            this.receivedPackages.Enqueue(package);
            receivedPackageEvent.Set();

            OnNewIppPackage(EventArgs.Empty);
        }

        /// <summary>
        /// Processes received acknowledge package and stores this acknowledge as last received one.
        /// </summary>
        /// <param name="package">Acknowledge package.</param>
        private void ProcessReceivedAcknowledgePackage(AcknowledgeIppPackage package)
        {
            if (package != null)
            {
                this.ReceivedAcknowledgePackage = package;

                receivedAcknowledgePackageEvent.Set();
            }
        }

        /// <summary>
        /// Processes received control package.
        /// </summary>
        /// <param name="package">IPP package.</param>
        private void ProcessReceivedControlPackage(ControlIppPackage package)
        {
            if (package == null)
            {
                return;
            }

            string text = IppPackageHelper.ConvertByteListToText(package.GetContent());

            // SYN answers with SYN-ACK and marks the peer as not connected until its ACK arrives.
            // SYN-ACK answers with ACK, marks the peer connected and wakes SendHandShake. ACK only
            // marks the peer connected.
            if (text == "SYN")
            {
                ControlIppPackage response = new ControlIppPackage(package.ToDevice, package.FromDevice, package.DstPort,
                    package.SrcPort, IppPackageHelper.ConvertTextToByteList("SYN-ACK"), DataIppPackage.Encoding.Utf8);
                // Handshake messages are NoAck, so send does not wait for an acknowledgement while
                // the handshake itself is still running.
                response.PacketId = BaseIppPackage.PacketTypeId.NoAck;

                this.send(response);

                this.SetIsConnected(package.FromDevice, false);
            }
            else if (text == "SYN-ACK")
            {
                ControlIppPackage response = new ControlIppPackage(package.ToDevice, package.FromDevice, package.DstPort,
                    package.SrcPort, IppPackageHelper.ConvertTextToByteList("ACK"), DataIppPackage.Encoding.Utf8);
                response.PacketId = BaseIppPackage.PacketTypeId.NoAck;

                this.send(response);

                this.SetIsConnected(package.FromDevice, true);
                connectionEstablishedEvent.Set();
            }
            else if (text == "ACK")
            {
                this.SetIsConnected(package.FromDevice, true);
            }
        }

        /// <summary>
        /// Processes received standard package.
        /// </summary>
        /// <param name="package">IPP package.</param>
        private void ProcessReceivedStandardPackage(StandardIppPackage package)
        {
            if (package == null)
            {
                return;
            }

            // The acknowledgement goes out before the CRC check and the duplicate check, so a
            // corrupt or repeated package still gets an answer; the sender otherwise keeps
            // retrying.
            if (package.DemandAcknowledge)
            {
                AcknowledgeIppPackage.AckStatus status;

                if (package.CrcStatus == BaseIppPackage.CrcStatusType.Valid)
                {
                    status = AcknowledgeIppPackage.AckStatus.Ok;
                }
                else if (package.CrcStatus == BaseIppPackage.CrcStatusType.Invalid)
                {
                    status = AcknowledgeIppPackage.AckStatus.Not_Ok;
                }
                else
                {
                    status = AcknowledgeIppPackage.AckStatus.Ok_NoCrc;
                }

                AcknowledgeIppPackage ackPackage = new AcknowledgeIppPackage(package.ToDevice, package.FromDevice, package.DstPort,
                    package.SrcPort, status);
                // The acknowledgement echoes the id of the received package.
                ackPackage.PacketId = package.PacketId;

                send(ackPackage);
            }

            if (package.CrcStatus == BaseIppPackage.CrcStatusType.Invalid)
            {
                return;
            }

            // A retransmitted package arrives with the same alternating id as the last one
            // accepted, so it is acknowledged again but not queued twice. NoAck packages never
            // update the id and are always queued.
            if (package.PacketId != LastReceivedPacketId)
            {
                if (package.PacketId != BaseIppPackage.PacketTypeId.NoAck)
                {
                    LastReceivedPacketId = package.PacketId;
                }

                AddNewPackage(package);
            }
        }

        /// <summary>
        /// Processes received textual package.
        /// </summary>
        /// <param name="package">IPP package.</param>
        private void ProcessReceivedTextualPackage(TextualIppPackage package)
        {
            if (package == null)
            {
                return;
            }

            // Any incoming text line counts as the answer a waiting textual send expects; the line
            // is not matched to the request.
            receivedTextualPackageAnswerEvent.Set();

            AddNewPackage(package);
        }

        /// <summary>
        /// This method handles data receive from universal link.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DataReceiveHandler(object sender, EventArgs e)
        {
            // Close polls this flag so it does not detach the link while a receive pass is still
            // running.
            inReceiving = true;
            receivingThread = Thread.CurrentThread;

            try
            {
                // Drains everything now available before parsing, so frames split across reads are
                // joined in the parser buffer.
                while (ippLink.BytesToRead > 0)
                {
                    byte[] buffer = new byte[ippLink.BytesToRead];

                    int noOfReceivedBytes = ippLink.Read(buffer, 0, buffer.Length);

                    packageParser.Add(buffer, noOfReceivedBytes);
                }

                List<IIppPackage> packages = packageParser.Parse();

                if (packages.Count > 0)
                {
                    foreach (IIppPackage p in packages)
                    {
                        BaseIppPackage baseIppPackage = p as BaseIppPackage;

                        // Traffic from a peer not yet connected starts a handshake back to it,
                        // with the addresses swapped. The DoingHandshake check stops handshake
                        // packets themselves from starting another handshake.
                        if (baseIppPackage != null && !this.IsConnected(baseIppPackage.FromDevice) && this.DoingHandshake == false)
                        {
                            this.SendHandShake(baseIppPackage.ToDevice, baseIppPackage.FromDevice, baseIppPackage.DstPort, baseIppPackage.SrcPort);
                        }

                        if (p is AcknowledgeIppPackage)
                        {
                            ProcessReceivedAcknowledgePackage(p as AcknowledgeIppPackage);
                        }
                        else if (p is ControlIppPackage)
                        {
                            ProcessReceivedControlPackage(p as ControlIppPackage);
                        }
                        else if (p is StandardIppPackage)
                        {
                            ProcessReceivedStandardPackage(p as StandardIppPackage);
                        }
                        else if (p is TextualIppPackage)
                        {
                            ProcessReceivedTextualPackage(p as TextualIppPackage);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                inReceiving = false;
            }
        }

        /// <summary>
        /// Fixes packet id for packages when needed.
        /// </summary>
        /// <param name="package">Package to fix.</param>
        private void SetCorrectPacketId(DataIppPackage package)
        {
            // NoAck packages keep their id and do not advance the sequence.
            if (package.PacketId == BaseIppPackage.PacketTypeId.NoAck)
            {
                return;
            }

            // The id alternates Zero and One. After None, the first package is Zero. For example:
            // None, then Zero, One, Zero.
            if (LastSentPacketId == BaseIppPackage.PacketTypeId.Zero)
            {
                package.PacketId = BaseIppPackage.PacketTypeId.One;
            }
            else if (LastSentPacketId == BaseIppPackage.PacketTypeId.One)
            {
                package.PacketId = BaseIppPackage.PacketTypeId.Zero;
            }
            else
            {
                package.PacketId = BaseIppPackage.PacketTypeId.Zero;
            }

            LastSentPacketId = package.PacketId;
        }

        /// <summary>
        /// Initializes connection between two IPP devices.
        /// </summary>
        /// <param name="fromDevice">Source address.</param>
        /// <param name="toDevice">Destination address.</param>
        /// <param name="srcPort">Source port.</param>
        /// <param name="dstPort">Destination port.</param>
        /// <returns>Result of sending (sync send) or queueing (async send) messages (to transmit buffer).</returns>
        public SendResult SendHandShake(char fromDevice, char toDevice,
            char srcPort, char dstPort)
        {
            this.DoingHandshake = true;

            ControlIppPackage syn = new ControlIppPackage(fromDevice, toDevice, srcPort, dstPort,
                IppPackageHelper.ConvertTextToByteList("SYN"), DataIppPackage.Encoding.Utf8);
            syn.PacketId = BaseIppPackage.PacketTypeId.NoAck;

            // The event is reset before the SYN goes out, so a stale signal cannot be read as this
            // handshake's reply.
            this.connectionEstablishedEvent.Reset();

            SendResult result = this.send(syn);

            if (result != SendResult.Ok)
            {
                this.DoingHandshake = false;

                return result;
            }

            // The wait times out when no SYN-ACK comes within sendTimeout. The reply is processed
            // on the receive thread, which sets the event.
            if (this.connectionEstablishedEvent.WaitOne(sendTimeout) == false)
            {
                this.DoingHandshake = false;

                return SendResult.Timeout;
            }

            this.DoingHandshake = false;

            return SendResult.Ok;
        }

        /// <summary>
        /// Sends ipp package (standard or textual).
        /// </summary>
        /// <param name="package">Package to send.</param>
        /// <returns>Result of sending.</returns>
        private SendResult send(IIppPackage package)
        {
            if (this.IsOpen == false)
            {
                return SendResult.Connection_Closed;
            }

            if (package is DataIppPackage)
            {
                DataIppPackage dataPackage = package as DataIppPackage;

                // The id is assigned once before the retry loop, so every retry carries the same
                // id; that lets the receiver spot duplicates.
                SetCorrectPacketId(dataPackage);
            }

            byte[] data = package.Serialize();
            // With a retry count of zero or less, the loop never runs and the result is Timeout
            // without writing anything.
            int tryCount = this.retryCount;
            TextualIppPackage textualPackage = package as TextualIppPackage;
            Func<bool> DoWaitForTextualAnswer = () =>
            {
                return textualPackage != null ? textualPackage.WaitForAnswer : false;
            };

            while (tryCount > 0)
            {
                // The event is reset before each write, so only a reply to this attempt can
                // release the wait.
                if (package.DemandAcknowledge == true)
                {
                    this.receivedAcknowledgePackageEvent.Reset();
                }
                else if (DoWaitForTextualAnswer())
                {
                    this.receivedTextualPackageAnswerEvent.Reset();
                }

                this.ippLink.Write(data, 0, data.Length);

                if (package.DemandAcknowledge == true)
                {
                    if (this.receivedAcknowledgePackageEvent.WaitOne(sendTimeout) == false)
                    {
                        tryCount--;
                        continue;
                    }

                    // Ok and Ok_NoCrc both count as success; only Not_Ok retries. The
                    // acknowledgement's id is not compared with the id sent.
                    if (this.ReceivedAcknowledgePackage.Status != AcknowledgeIppPackage.AckStatus.Not_Ok)
                    {
                        break;
                    }

                    tryCount--;
                }
                else
                {
                    if (DoWaitForTextualAnswer() && !this.receivedTextualPackageAnswerEvent.WaitOne(this.sendTimeout))
                    {
                        tryCount--;
                        continue;
                    }

                    break;
                }
            }

            // Exhausted retries mark the peer as not connected, so the next SendPackage does a new
            // handshake.
            if (tryCount == 0)
            {
                BaseIppPackage basePackage = package as BaseIppPackage;

                if (basePackage != null)
                {
                    this.SetIsConnected(basePackage.ToDevice, false);
                }

                return SendResult.Timeout;
            }

            return SendResult.Ok;
        }

        /// <summary>
        /// Called when new IPP package is received.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnNewIppPackage(EventArgs e)
        {
            if (NewIppPackage != null)
            {
                NewIppPackage.Invoke(this, e);
            }
        }

        /// <summary>
        /// Is IPP connection open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                bool result;

                lock (locker)
                {
                    result = this.isOpen;
                }

                return result;
            }
        }

        /// <summary>
        /// How many packages are currently available.
        /// </summary>
        public int AvailablePackagesCount
        {
            get
            {
                return this.receivedPackages.Count;
            }
        }

        /// <summary>
        /// Are any IPP packages available.
        /// </summary>
        public bool ArePackagesAvailable
        {
            get
            {
                return this.receivedPackages.Count > 0;
            }
        }

        /// <summary>
        /// Is handshake handled with remote device.
        /// </summary>
        /// <param name="toDevice">Remote device.</param>
        /// <returns>True when connected.</returns>
        public bool IsConnected(char toDevice)
        {
            lock (locker)
            {
                if (connectionStatusTable.ContainsKey(toDevice) == false)
                {
                    return false;
                }

                return connectionStatusTable[toDevice];
            }
        }

        /// <summary>
        /// Gets recommended maximal packet size (in bytes) for communication link.
        /// </summary>
        public int RecommendedMaxReadPacketSizeInBytes
        {
            get
            {
                return ippLink.RecommendedReadBufferSize;
            }
        }
        /// <summary>
        /// Gets recommended maximal write packet size (in bytes) for communication link.
        /// </summary>
        public int RecommendedMaxWritePacketSizeInBytes
        {
            get
            {
                return ippLink.RecommendedWriteBufferSize;
            }
        }

        /// <summary>
        /// Is occurs when new IPP package is detected.
        /// </summary>
        public event NewIppPackageEventHandler NewIppPackage;

        /// <summary>
        /// Sends IPP package to ipp device.
        /// </summary>
        /// <param name="package">Package to send.</param>
        /// <returns>Communication result (send successfull, timeout...).</returns>
        public SendResult SendPackage(IIppPackage package)
        {
            if (this.IsOpen == false)
            {
                return SendResult.Connection_Closed;
            }

            BaseIppPackage basePackage = package as BaseIppPackage;

            if (basePackage != null)
            {
                if (!this.IsConnected(basePackage.ToDevice))
                {
                    SendResult sendResult = this.SendHandShake(basePackage.FromDevice, basePackage.ToDevice,
                        basePackage.SrcPort, basePackage.DstPort);

                    if (sendResult != SendResult.Ok)
                    {
                        return sendResult;
                    }
                }
            }

            return this.send(package);
        }

        /// <summary>
        /// Receives IPP package from remote IPP device.
        /// </summary>
        /// <param name="package">Package that is last retrieved from receive queue (it is possible that there was no
        /// package available so this value will be null).</param>
        /// <returns>Communication result (receiving successfull, timeout...).</returns>
        public ReceiveResult ReceivePackage(out IIppPackage package)
        {
            package = null;

            if (this.IsOpen == false)
            {
                return ReceiveResult.Connection_Closed;
            }

            // The event is reset after a successful dequeue, so the signal for a package already
            // taken does not cut a later wait short. Other packages may still be queued.
            if (this.receivedPackages.TryDequeue(out package))
            {
                receivedPackageEvent.Reset();

                return ReceiveResult.Ok;
            }

            if (receivedPackageEvent.WaitOne(receiveTimeout) == false)
            {
                return ReceiveResult.Timeout;
            }

            // The event may belong to a package that another reader has already taken, so an empty
            // queue after waking still counts as Timeout.
            if (this.receivedPackages.TryDequeue(out package) == false)
            {
                return ReceiveResult.Timeout;
            }

            return ReceiveResult.Ok;
        }

        /// <summary>
        /// Sets IPP connection to open state.
        /// </summary>
        public void Open()
        {
            // If already open.
            if (this.IsOpen)
            {
                return;
            }

            {
                lastSentPacketId = BaseIppPackage.PacketTypeId.None;
                lastReceivedPacketId = BaseIppPackage.PacketTypeId.None;

                connectionStatusTable.Clear();
            }

            receivedPackageEvent.Reset();
            receivedAcknowledgePackageEvent.Reset();
            receivedTextualPackageAnswerEvent.Reset();
            connectionEstablishedEvent.Reset();

            packageParser.Reset();

            // The handler is attached before the link opens, so data arriving right away is not
            // missed. If Open fails, the handler is detached again.
            ippLink.DataReceived += DataReceiveHandler;
            inReceiving = false;

            IIppPackage package = null;

            // Packages left over from an earlier session are discarded.
            while (receivedPackages.Count > 0)
            {
                receivedPackages.TryDequeue(out package);
            }

            try
            {
                ippLink.Open();
            }
            catch (Exception)
            {
                ippLink.DataReceived -= DataReceiveHandler;
                isOpen = false;
                return;
            }

            isOpen = true;
        }

        /// <summary>
        /// Sets IPP connection to close state.
        /// </summary>
        public void Close()
        {
            if (isOpen == false)
            {
                return;
            }

            // Waits for a running receive pass before detaching, so the link is not closed under
            // the handler. The wait has no time limit. A Close called from within the receive pass
            // (a package event subscriber) does not wait for itself.
            while (inReceiving && receivingThread != Thread.CurrentThread)
            {
                Thread.Sleep(10);
            }

            this.ippLink.DataReceived -= DataReceiveHandler;
            this.ippLink.Close();

            // Clear data
            this.connectionStatusTable.Clear();

            this.isOpen = false;
        }

        /// <summary>
        /// Creates IPP connection object.
        /// </summary>
        /// <param name="ippLink">IPP universal link.</param>
        /// <param name="sendTimeoutInMiliseconds">Send timeout.</param>
        /// <param name="receiveTimeoutInMiliseconds">Receive timeout.</param>
        /// <param name="retryCount">How many times for package retries</param>
        public IppConnection(IIppLink ippLink, int sendTimeoutInMiliseconds, int receiveTimeoutInMiliseconds, int retryCount)
        {
            this.ippLink = ippLink;

            this.sendTimeout = sendTimeoutInMiliseconds;
            this.receiveTimeout = receiveTimeoutInMiliseconds;
            this.retryCount = retryCount;

            this.connectionStatusTable = new Dictionary<char, bool>();
            this.receivedPackages = new ConcurrentQueue<IIppPackage>();
            this.receivedPackageEvent = new AutoResetEvent(false);
            this.receivedAcknowledgePackageEvent = new AutoResetEvent(false);
            this.receivedTextualPackageAnswerEvent = new AutoResetEvent(false);
            this.connectionEstablishedEvent = new AutoResetEvent(false);

            this.packageParser = new PackageParser(BUFFER_SIZE);
        }
    }
}
