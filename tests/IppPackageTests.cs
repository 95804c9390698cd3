/*
 * Checks how IPP packages are written and read back: standard frames with a CRC and escaped
 * content, frames without a CRC, hex and Base64 content, rejected input, CR-ended textual packages
 * and the CRC-16 routine. Each test builds a package through IppPackageHelper, serializes it to
 * bytes and parses those bytes with a package constructor.
 */
using System.Linq;
using System.Text;
using Elsalix.SDK.Ipp;
using Xunit;

namespace Tests
{
    public class IppPackageTests
    {
        private static string Ascii(byte[] bytes)
        {
            return Encoding.ASCII.GetString(bytes);
        }

        [Fact]
        public void S1_StandardPackageReadBackIsValidWithEscapedUtf8Content()
        {
            byte[] frame = IppPackageHelper.CreateStandardPackage("Hi~#{}").Serialize();

            string text = Ascii(frame);
            // The characters ~, #, { and } in the content are written as # followed by their
            // two-digit ASCII hex code, and are decoded back when read. The frame carries a "!"
            // section after the content and ends with ^.
            Assert.StartsWith("~SPG--0A{Hi#7E#23#7B#7D}!", text);
            Assert.EndsWith("^", text);
            StandardIppPackage read = new StandardIppPackage(frame);
            Assert.Equal(BaseIppPackage.CrcStatusType.Valid, read.CrcStatus);
            Assert.Equal("Hi~#{}", IppPackageHelper.ConvertByteListToText(read.GetContent()));
        }

        [Fact]
        public void S1_DamagedByteGivesInvalidCrcAndNoContent()
        {
            byte[] frame = IppPackageHelper.CreateStandardPackage("data").Serialize();
            // Flipping the lowest bit of one byte inside the frame makes the CRC check fail, and
            // GetContent then returns null rather than the damaged content.
            frame[10] ^= 0x01;

            StandardIppPackage read = new StandardIppPackage(frame);

            Assert.Equal(BaseIppPackage.CrcStatusType.Invalid, read.CrcStatus);
            Assert.Null(read.GetContent());
        }

        [Fact]
        public void S1_NoAckFrameHasNoCrcAndReadsAsMissing()
        {
            StandardIppPackage package = IppPackageHelper.CreateStandardPackage("x");
            package.PacketId = BaseIppPackage.PacketTypeId.NoAck;
            byte[] frame = package.Serialize();

            // With NoAck the frame has nothing between } and ^, so the CRC reads as Missing, yet
            // the content is still given back.
            Assert.Equal("~SPG--NA{x}^", Ascii(frame));
            StandardIppPackage read = new StandardIppPackage(frame);
            Assert.Equal(BaseIppPackage.CrcStatusType.Missing, read.CrcStatus);
            Assert.False(read.DemandAcknowledge);
            Assert.Equal("x", IppPackageHelper.ConvertByteListToText(read.GetContent()));
        }

        [Theory]
        [InlineData(DataIppPackage.Encoding.Hex, "H{007DFF0A}")]
        [InlineData(DataIppPackage.Encoding.Base64, "6{AH3/Cg==}")]
        public void S1_HexAndBase64ContentRoundTrip(DataIppPackage.Encoding encoding, string field)
        {
            byte[] content = { 0x00, 0x7D, 0xFF, 0x0A };
            byte[] frame = IppPackageHelper.CreateStandardPackage(content, encoding).Serialize();

            // Raw bytes such as 0xFF and 0x0A are carried as encoded text inside the braces, after
            // a one-letter marker, and decode to the same four bytes.
            Assert.Contains(field, Ascii(frame));
            StandardIppPackage read = new StandardIppPackage(frame);
            Assert.Equal(BaseIppPackage.CrcStatusType.Valid, read.CrcStatus);
            Assert.Equal(content, read.GetContent().ToArray());
        }

        [Fact]
        public void S1_ShortOrUnframedBytesAreRejected()
        {
            // The first frame is too short to hold content braces, and the second does not start
            // with ~; both make the constructor throw ParseException.
            Assert.Throws<BaseIppPackage.ParseException>(() => new StandardIppPackage(Encoding.ASCII.GetBytes("~SPG--0^")));
            Assert.Throws<BaseIppPackage.ParseException>(() => new StandardIppPackage(Encoding.ASCII.GetBytes("xSPG--NA{x}^")));
        }

        [Fact]
        public void S2_TextualPackageEndsWithCrAndStripsLineEnds()
        {
            // A CRLF ending is written as a single CR, and reading "OK\r\n" drops both line-end
            // characters.
            Assert.Equal("AT+X\r", Ascii(IppPackageHelper.CreateTextualPackage("AT+X\r\n").Serialize()));

            TextualIppPackage read = new TextualIppPackage(Encoding.ASCII.GetBytes("OK\r\n"));

            Assert.Equal("OK", IppPackageHelper.ConvertByteListToText(read.GetContent()));
        }

        [Fact]
        public void S3_Crc16CheckValue()
        {
            // 0x906E is the value this CRC-16 gives for the ASCII digits 1 to 9, the usual check
            // input.
            Assert.Equal(0x906E, new Crc16().CalculateCrc16(Encoding.ASCII.GetBytes("123456789")));
        }
    }
}
