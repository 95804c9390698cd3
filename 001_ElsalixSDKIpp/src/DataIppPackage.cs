/*
 * Adds a data body to the base frame: an encoding character ('A' for Utf8, 'H' for Hex, '6' for
 * Base64) followed by the encoded content between '{' and '}'. The AdditionalData getter
 * re-encodes the content each time it is read, which is how Serialize picks it up. The parsing
 * constructor runs after the base one has checked the CRC; it reads the encoding from byte 7, cuts
 * out the bytes between the braces and decodes them. Acknowledgement is demanded for every packet
 * id except NoAck.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace Elsalix.SDK.Ipp
{
  public abstract class DataIppPackage : BaseIppPackage
  {
    private const char DATA_START_VALUE = '{';
    private const char DATA_END_VALUE = '}';
    private const char HEX_INDICATOR_VALUE = '#';
    private IList<byte> content;
    private Encoding encoding;

    #region Encoding
    /// <summary>
    /// Inside this class the enum hides System.Text.Encoding, which is why the encoders spell out
    /// System.Text.Encoding.UTF8.
    /// </summary>
    public enum Encoding
    {
      Utf8,
      Hex,
      Base64
    }

    private char fromEncoding(Encoding value)
    {
      char encodingValue;

      switch (value)
      {
        case Encoding.Utf8: encodingValue = 'A'; break;
        case Encoding.Hex: encodingValue = 'H'; break;
        case Encoding.Base64: encodingValue = '6'; break;
        default: throw new ArgumentException("Unknown encoding!");
      }

      return encodingValue;
    }

    private Encoding toEncoding(char value)
    {
      Encoding encoding;

      switch (value)
      {
        case 'A': encoding = Encoding.Utf8; break;
        case 'H': encoding = Encoding.Hex; break;
        case '6': encoding = Encoding.Base64; break;
        default: throw new ArgumentException("Unknown encoding!");
      }

      return encoding;
    }

    public interface IEncoder
    {
      IList<byte> Encode(IList<byte> value);

      IList<byte> Decode(IList<byte> value);
    }

    public class Utf8Encoder : IEncoder
    {
      /// <summary>
      /// These bytes are escaped as '#' plus two hex digits, so they cannot look like frame start
      /// '~', end '^', CR, the escape '#' itself or the content braces '{' and '}'.
      /// </summary>
      private readonly byte[] specialValues = { 0x7E, 0x5E, 0x0D, 0x23, 0xFF, 0xFE, 0xFD, 0x7B, 0x7D };

      /// <summary>
      /// Copies bytes through unchanged except the listed ones, each of which becomes three bytes;
      /// for example, 0x7E becomes '#', '7', 'E'.
      /// </summary>
      public IList<byte> Encode(IList<byte> values)
      {
        List<byte> encodeValues = new List<byte>(values.Count);

        for (int i = 0; i < values.Count; i++)
        {
          if (specialValues.Contains(values[i]))
          {
            encodeValues.Add((byte)HEX_INDICATOR_VALUE);
            encodeValues.AddRange(System.Text.Encoding.UTF8.GetBytes(values[i].ToString("X2")));
          }
          else
          {
            encodeValues.Add(values[i]);
          }
        }

        return encodeValues;
      }

      /// <summary>
      /// Reverses Encode: a '#' takes the next two bytes as hex digits, so "#7E" yields 0x7E. A '#'
      /// with fewer than two bytes after it throws FormatException, and non-hex digits make
      /// Convert.ToInt32 throw.
      /// </summary>
      public IList<byte> Decode(IList<byte> values)
      {
        List<byte> decodeValues = new List<byte>(values.Count);

        for (int i = 0; i < values.Count; i++)
        {
          if (values[i] == HEX_INDICATOR_VALUE)
          {
            if (i + 2 >= values.Count)
            {
              throw new FormatException("Incomplete hex escape!");
            }
            StringBuilder hexCharacter = new StringBuilder();
            hexCharacter.Append((char)values[++i]);
            hexCharacter.Append((char)values[++i]);
            int decValue = Convert.ToInt32(hexCharacter.ToString(), 16);
            decodeValues.Add(Convert.ToByte(decValue));
          }
          else
          {
            decodeValues.Add(values[i]);
          }
        }

        return decodeValues;
      }
    }

    public class HexEncoder : IEncoder
    {
      /// <summary>
      /// Each byte becomes two upper-case hex characters, for example 0xAB becomes "AB", so the
      /// output is twice the input length and contains only hex digits.
      /// </summary>
      public IList<byte> Encode(IList<byte> values)
      {
        List<byte> encodeValues = new List<byte>(values.Count);

        for (int i = 0; i < values.Count; i++)
        {
          encodeValues.AddRange(System.Text.Encoding.UTF8.GetBytes(values[i].ToString("X2")));
        }

        return encodeValues;
      }

      public IList<byte> Decode(IList<byte> values)
      {
        if ((values.Count % 2) != 0)
        {
          throw new FormatException("Odd number of hex characters!");
        }

        List<byte> decodeValues = new List<byte>(values.Count);

        for (int i = 0; i < values.Count; i += 2)
        {
          int decValue = Convert.ToInt32(new string(new char[] { (char)values[i], (char)values[i + 1] }), 16);
          decodeValues.Add(Convert.ToByte(decValue));
        }

        return decodeValues;
      }
    }

    public class Base64Encoder : IEncoder
    {
      /// <summary>
      /// The buffer size is the input count times 4/3, truncated and then rounded up to a multiple
      /// of four, which matches padded Base64 output. For example, 4 bytes give 5.33, truncated to
      /// 5 and rounded up to 8 characters.
      /// </summary>
      public IList<byte> Encode(IList<byte> values)
      {
        long length = (long)(values.Count * (4.0 / 3.0));
        if ((length % 4) != 0)
        {
          length += (4 - (length % 4));
        }
        char[] encodeValues = new char[length];
        Convert.ToBase64CharArray(values.ToArray(), 0, values.Count, encodeValues, 0);

        return System.Text.Encoding.UTF8.GetBytes(encodeValues);
      }

      public IList<byte> Decode(IList<byte> values)
      {
        return Convert.FromBase64CharArray(System.Text.Encoding.UTF8.GetChars(values.ToArray()), 0, values.Count);
      }
    }
    #endregion

    /// <summary>
    /// Any value outside the three cases falls back to Utf8Encoder; a new encoder is created on
    /// every call.
    /// </summary>
    private IEncoder getEncoder(Encoding encoding)
    {
      switch (encoding)
      {
        case Encoding.Utf8: return new Utf8Encoder();
        case Encoding.Hex: return new HexEncoder();
        case Encoding.Base64: return new Base64Encoder();
        default: return new Utf8Encoder();
      }
    }

    /// <summary>
    /// A null content still produces the braces, so the body can be as short as "A{}".
    /// </summary>
    protected override byte[] AdditionalData
    {
      get
      {
        List<byte> data = new List<byte>();

        data.Add((byte)fromEncoding(encoding));
        data.Add((byte)DATA_START_VALUE);
        IEncoder encoder = getEncoder(encoding);
        if (content != null)
        {
          data.AddRange(encoder.Encode(content));
        }
        data.Add((byte)DATA_END_VALUE);

        return data.ToArray();
      }
    }

    /// <summary>
    /// Adds the encoding character and the two braces to the base size, giving 11; the check
    /// against this value is in this class's parsing constructor.
    /// </summary>
    protected override int MinPackageSize
    {
      get
      {
        return base.MinPackageSize + 3;
      }
    }

    public override bool DemandAcknowledge
    {
      get
      {
        return !(PacketId == PacketTypeId.NoAck);
      }
    }

    public override IList<byte> GetContent()
    {
      return content;
    }

    public DataIppPackage(char fromDevice, char toDevice, char srcPort, char dstPort, IList<byte> content, Encoding encoding)
      : base(fromDevice, toDevice, srcPort, dstPort)
    {
      this.content = content;
      this.encoding = encoding;
    }

    public DataIppPackage(byte[] serializedPackage)
      : base(serializedPackage)
    {
      if (serializedPackage.Length <= MinPackageSize)
      {
        throw new ParseException(serializedPackage);
      }

      // The body is decoded when the CRC is Valid or Missing. An Invalid CRC leaves content null
      // and the encoding Utf8 without reading the body.
      if (CrcStatus != CrcStatusType.Invalid)
      {
        encoding = toEncoding((char)(serializedPackage[7]));

        List<byte> dataList = new List<byte>(serializedPackage.Length);
        bool addToContent = false;
        // Collects the bytes after the first '{' up to the next '}'. Utf8Encoder escapes braces,
        // and hex digits and the Base64 alphabet contain none, so this is the frame's own closing
        // brace; for "H{41}" the list holds '4' and '1', which decode to 0x41.
        for (int i = 0; i < serializedPackage.Length; i++)
        {
          if (serializedPackage[i] == DATA_START_VALUE)
          {
            addToContent = true;
          }
          else if (serializedPackage[i] == DATA_END_VALUE)
          {
            break;
          }
          else if (addToContent)
          {
            dataList.Add(serializedPackage[i]);
          }
        }
        // An empty body decodes to null rather than an empty list, so GetContent returns null both
        // for empty content and for none.
        if (dataList.Count > 0)
        {
          content = getEncoder(encoding).Decode(dataList);
        }
        else
        {
          content = null;
        }
      }
      else
      {
        content = null;
        encoding = Encoding.Utf8;
      }
    }
  }
}
