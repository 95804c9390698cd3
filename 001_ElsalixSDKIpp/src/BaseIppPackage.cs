/*
 * Builds and parses the framed byte layout used by every IPP package: '~', a command byte from the
 * subclass, the from-device, to-device, source-port and destination-port bytes, a packet-id
 * character, the subclass's AdditionalData, an optional '!' plus four hex CRC digits, and '^'.
 * Serialize assembles this layout from the fields. The byte-array constructor reads the header
 * back and records whether the CRC matched, was wrong or was absent. Body parsing is left to
 * subclasses, which also supply Command, AdditionalData, DemandAcknowledge and GetContent.
 */
using System.Linq;
using System.Text;
using System;
using System.Collections.Generic;

namespace Elsalix.SDK.Ipp
{
  public abstract class BaseIppPackage : IIppPackage
  {
    #region Exceptions
    public class ParseException : Exception
    {
      private byte[] serializedPackage;

      public ParseException(byte[] serializedPackage)
        : base("Error parsing ipp package!")
      {
        this.serializedPackage = serializedPackage;
      }
    }

    public class CrcException : Exception
    {
      private byte[] serializedPackage;

      public CrcException(byte[] serializedPackage)
        : base("Error calculating crc!")
      {
        this.serializedPackage = serializedPackage;
      }
    }
    #endregion
    #region Enums
    public enum CrcStatusType
    {
      Valid,
      Invalid,
      Missing
    }

    /// <summary>
    /// On the wire, Zero is '0', One is '1' and NoAck is 'N'. None has no character, and
    /// serializing it throws ArgumentException.
    /// </summary>
    public enum PacketTypeId
    {
      None = 0,
      Zero = 1,
      One = 2,
      NoAck = 3
    }
    #endregion

    /// <summary>
    /// The byte-array constructor rejects frames of this length or shorter, so a parsable frame has
    /// at least nine bytes. The fixed header plus '^' already takes eight of them.
    /// </summary>
    private const int MIN_PACKAGE_SIZE = 8;
    private char fromDevice;
    private char toDevice;
    private char srcPort;
    private char dstPort;
    private PacketTypeId packetId;
    private CrcStatusType crcStatus;
    private const char CRC_SEPARATOR_VALUE = '!';
    public const char PACKAGE_START_VALUE = '~';
    public const char PACKAGE_END_VALUE = '^';

    protected abstract char Command { get; }

    private char fromPacketId(PacketTypeId value)
    {
      if (packetId == PacketTypeId.One)
      {
        return '1';
      }
      else if (packetId == PacketTypeId.Zero)
      {
        return '0';
      }
      else if (packetId == PacketTypeId.NoAck)
      {
        return 'N';
      }
      else
      {
        throw new ArgumentException("Unknown packet id!");
      }
    }

    private PacketTypeId toPacketId(char value)
    {
      if (value == '1')
      {
        return PacketTypeId.One;
      }
      else if (value == '0')
      {
        return PacketTypeId.Zero;
      }
      else if (value == 'N')
      {
        return PacketTypeId.NoAck;
      }
      else
      {
        throw new ArgumentException("Unknown packet id!");
      }
    }

    protected abstract byte[] AdditionalData { get; }

    protected virtual int MinPackageSize
    {
      get
      {
        return MIN_PACKAGE_SIZE;
      }
    }

    public abstract bool DemandAcknowledge { get; }

    /// <summary>
    /// Returns the CRC as four upper-case hex ASCII characters, not raw bytes. For example, a CRC
    /// of 0x1A2B becomes the bytes of "1A2B", and both Serialize and the parsing constructor work
    /// with this text form.
    /// </summary>
    protected byte[] GetCrc16(IList<byte> data)
    {
      Crc16 crc16 = new Crc16();
      uint crcValue = crc16.CalculateCrc16(data);
      return Encoding.UTF8.GetBytes((crcValue & 0xFFFF).ToString("X4"));
    }

    public char FromDevice
    {
      get
      {
        return fromDevice;
      }
    }

    public char ToDevice
    {
      get
      {
        return toDevice;
      }
    }

    public char SrcPort
    {
      get
      {
        return srcPort;
      }
    }

    public char DstPort
    {
      get
      {
        return dstPort;
      }
    }

    public PacketTypeId PacketId
    {
      get
      {
        return packetId;
      }
      set
      {
        packetId = value;
      }
    }

    public CrcStatusType CrcStatus
    {
      get 
      {
        return crcStatus;
      }
    }

    /// <summary>
    /// The CRC covers everything already in the list, from '~' through the additional data, and is
    /// computed before the '!' is appended. NoAck packets carry no CRC section, so the data is
    /// followed directly by '^'.
    /// </summary>
    public byte[] Serialize()
    {
      List<byte> package = new List<byte>();

      package.Add((byte)PACKAGE_START_VALUE);
      package.Add((byte)Command);
      package.Add((byte)fromDevice);
      package.Add((byte)toDevice);
      package.Add((byte)srcPort);
      package.Add((byte)dstPort);
      package.Add((byte)fromPacketId(packetId));
      if (AdditionalData != null)
      {
        package.AddRange(AdditionalData);
      }
      if (packetId != PacketTypeId.NoAck)
      {
        byte[] crc16Value = GetCrc16(package);
        package.Add((byte)CRC_SEPARATOR_VALUE);
        package.AddRange(crc16Value);
      }
      package.Add((byte)PACKAGE_END_VALUE);

      return package.ToArray();
    }

    public abstract IList<byte> GetContent();

    /// <summary>
    /// Packets built here start as PacketTypeId.Zero with a Valid CRC status; PacketId can be
    /// changed before Serialize is called.
    /// </summary>
    public BaseIppPackage(char fromDevice, char toDevice, char srcPort, char dstPort)
    {
      this.fromDevice = fromDevice;
      this.toDevice = toDevice;
      this.srcPort = srcPort;
      this.dstPort = dstPort;

      this.packetId = PacketTypeId.Zero;
      this.crcStatus = CrcStatusType.Valid;
    }

    /// <summary>
    /// Reads only the fixed header and the CRC. The body between index 7 and the CRC section is
    /// left to the subclass constructor, which runs after this one.
    /// </summary>
    public BaseIppPackage(byte[] serializedPackage)
    {
      if (serializedPackage.Length <= MIN_PACKAGE_SIZE)
      {
        throw new ParseException(serializedPackage);
      }

      if ((serializedPackage[0] != PACKAGE_START_VALUE) ||
          (serializedPackage[serializedPackage.Length-1] != PACKAGE_END_VALUE))
      {
        //Missing package beginning characters
        throw new ParseException(serializedPackage);
      }

      fromDevice = (char)serializedPackage[2];
      toDevice = (char)serializedPackage[3];
      srcPort = (char)serializedPackage[4];
      dstPort = (char)serializedPackage[5];
      packetId = toPacketId((char)serializedPackage[6]);

      // The separator is expected six bytes from the end, as in "...!1A2B^", and the CRC is
      // recomputed over bytes 0 up to the '!', matching what Serialize hashed. A NoAck packet, or
      // one without '!' at that position, gets Missing rather than Invalid.
      if ((serializedPackage[serializedPackage.Length - 1 - 5] == CRC_SEPARATOR_VALUE) &&
          (packetId != PacketTypeId.NoAck))
      {
        List<byte> listCrc = serializedPackage.ToList().GetRange(serializedPackage.Length - 1 - 4, 4);

        List<byte> listData = serializedPackage.ToList().GetRange(0, serializedPackage.Length - 1 - 5);

        List<byte> listCrcCalc = GetCrc16(listData).ToList();

        if (listCrc.SequenceEqual(listCrcCalc))
        {
          crcStatus = CrcStatusType.Valid;
        }
        else
        {
          crcStatus = CrcStatusType.Invalid;
        }
      }
      else
      {
        crcStatus = CrcStatusType.Missing;
      }
    }
  }
}
