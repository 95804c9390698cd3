/*
 * Computes a table-driven, bit-reflected 16-bit CRC. The constructor builds a 256-entry table once
 * per instance; CalculateCrc16 then starts from 0xFFFF, folds each byte through the table and
 * inverts the result at the end.
 */
using System.Collections.Generic;

namespace Elsalix.SDK.Ipp
{
  public class Crc16
  {
    private ushort[] crc16Table;

    private void GenerateCrc16Table()
    {
      crc16Table = new ushort[256];

      ushort value;
      // 0x8408 is 0x1021 with its 16 bits reversed, the form the right-shifting loop below works
      // with.
      ushort CRC_POLYNOMIAL = 0x8408;
      for (ushort i = 0; i < 256; ++i)
      {
        value = i;
        for (ushort j = 8; j > 0; --j)
        {
          if ((value & 1) == 1)
          {
            value = (ushort)((value >> 1) ^ CRC_POLYNOMIAL);
          }
          else
          {
            value >>= 1;
          }
        }
        crc16Table[i] = value;
      }
    }

    private ushort GetCrc16(ushort oldCrc, byte data)
    {
      // Shifts the old CRC down one byte and XORs in the table entry selected by the low byte of
      // the old CRC XOR the data byte.
      return (ushort)((oldCrc >> 8) ^ crc16Table[(oldCrc ^ data) & 0xFF]);
    }

    public ushort CalculateCrc16(IList<byte> buffer)
    {
      ushort crcValue = 0xFFFF;
      for (int i = 0; i < buffer.Count; i++)
      {
        crcValue = GetCrc16(crcValue, buffer[i]);
      }
      crcValue ^= 0xFFFF;

      return crcValue;
    }

    private void Initialize()
    {
      GenerateCrc16Table();
    }

    public Crc16()
    {
      Initialize();
    }
  }
}
