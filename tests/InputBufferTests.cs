/*
 * Checks InputBuffer's line starts and its three ways of writing and reading itself: its own file
 * format, a raw byte file and .NET binary serialization. Sample holds eight bytes of three types,
 * with one CR ending, one CRLF ending and an unended last line.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LanvoTro;
using Xunit;

namespace Tests
{
    public class InputBufferTests
    {
        private static InputBuffer Sample()
        {
            InputBuffer buffer = new InputBuffer();
            buffer.AddString("AB\r", ByteType.Received);
            buffer.AddString("CD\r\n", ByteType.Sent);
            buffer.AddString("E", ByteType.Error);
            return buffer;
        }

        [Fact]
        public void LineStartsFollowCrAndCrLf()
        {
            InputBuffer buffer = Sample();

            // "AB\r" fills indexes 0 to 2 and "CD\r\n" fills 3 to 6, so lines start at 0, 3 and 7.
            // The LF after the CR does not start a line of its own.
            Assert.Equal(new[] { 0, 3, 7 }, buffer.LineIndexes);

            // Turning UseLines off empties the line starts, and turning it back on rebuilds them
            // from the bytes.
            buffer.UseLines = false;
            Assert.Empty(buffer.LineIndexes);
            buffer.UseLines = true;
            Assert.Equal(new[] { 0, 3, 7 }, buffer.LineIndexes);
        }

        [Fact]
        public void L14_SaveFileAndOpenFileGiveBackBytesTypesAndLineStarts()
        {
            InputBuffer buffer = Sample();
            string file = Path.GetTempFileName();

            buffer.SaveFile(file);
            // A reader made with UseLines false still gets the same line starts as the writer, so
            // the file brings them back.
            foreach (bool useLines in new[] { true, false })
            {
                InputBuffer read = new InputBuffer(useLines);
                read.OpenFile(file);

                Assert.Equal(28 + 8 * 5 + 3 * 4 + 1, new FileInfo(file).Length);
                Assert.Equal(buffer.Buffer, read.Buffer);
                Assert.Equal(buffer.LineIndexes, read.LineIndexes);
            }
            File.Delete(file);
        }

        [Fact]
        public void L14_SaveBinFileAndOpenBinFileGiveBackBytesAsReceived()
        {
            InputBuffer buffer = Sample();
            string file = Path.GetTempFileName();

            buffer.SaveBinFile(file);
            InputBuffer read = new InputBuffer();
            read.OpenBinFile(file);

            // The raw file holds only the bytes. Types therefore come back as Received, and the
            // line starts are rebuilt from the bytes alone.
            Assert.Equal(buffer.Buffer.Select(b => b.Byte), File.ReadAllBytes(file));
            Assert.Equal(buffer.Buffer.Select(b => b.Byte), read.Buffer.Select(b => b.Byte));
            Assert.All(read.Buffer, b => Assert.Equal(ByteType.Received, b.Type));
            Assert.Equal(buffer.LineIndexes, read.LineIndexes);
            File.Delete(file);
        }

        [Fact]
        public void L18_InputBufferSerializesAndReadsBack()
        {
            InputBuffer buffer = Sample();
            MemoryStream stream = new MemoryStream();

            new BinaryFormatter().Serialize(stream, buffer);
            stream.Position = 0;
            InputBuffer read = (InputBuffer)new BinaryFormatter().Deserialize(stream);

            Assert.Equal(buffer.Buffer, read.Buffer);
            Assert.Equal(buffer.LineIndexes, read.LineIndexes);
            Assert.True(read.UseLines);
        }
    }
}
