/*
 * Tests the hex and text views, which render an InputBuffer into a RichTextBox, and a
 * NamedPipeClient talking to a pipe server the test creates. The view tests run on the UI thread
 * through Ui.Run and use WaitFor, because the views fill the box only once the message loop has
 * run. The pipe test runs on the test runner's own thread.
 */
using System;
using System.Drawing;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanvoTro;
using Xunit;

namespace Tests
{
    public class ViewTests
    {
        [Fact]
        public void L9_HexViewShowsTheBufferAfterRefresh()
        {
            Ui.Run(() =>
            {
                RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill };
                using (Ui.Show(rtb))
                {
                    InputBuffer buffer = new InputBuffer();
                    buffer.AddString("A\r", ByteType.Received);
                    OutputHex hex = new OutputHex(rtb, buffer);

                    hex.Refresh();

                    Ui.WaitFor(() => rtb.Lines.Length == 2);
                    // Each line holds the hex value, the decimal value and a readable form: 'A' is
                    // 41 and 065, and carriage return is 0D and 013, shown as CR.
                    Assert.Equal("41 065 A", rtb.Lines[0].Trim());
                    Assert.Equal("0D 013 CR", rtb.Lines[1].Trim());
                }
            });
        }

        [Fact]
        public void L9_HexWindowFollowsHighlightAndWheelWithinTheBuffer()
        {
            Ui.Run(() =>
            {
                RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill };
                using (Ui.Show(rtb))
                {
                    InputBuffer buffer = new InputBuffer();
                    for (int i = 0; i < 100; i++)
                    {
                        buffer.AddByte(new ByteContainer((byte)i, ByteType.Received));
                    }
                    OutputHex hex = new OutputHex(rtb, buffer);
                    // Read from the view, so the expectations follow the size of the box.
                    int lines = hex.VisibleLines;

                    hex.HighlightByte(95);
                    // Highlighting byte 95 of 100 puts the last full window on screen. With 20
                    // visible lines, for example, the first line shows byte 80, written as "50".
                    Ui.WaitFor(() => rtb.Lines.Length == lines && rtb.Lines[0].StartsWith((100 - lines).ToString("X2")));
                    Assert.Equal(95, hex.PositionToBufferIndex(1, rtb.GetPositionFromCharIndex(rtb.GetFirstCharIndexFromLine(95 - (100 - lines))).Y + 1));

                    // Per the check below, a delta of 1 with 3 lines per step moves the top three
                    // bytes toward the start, from 80 to 77.
                    hex.ScrollWheel(1, 3);
                    Ui.WaitFor(() => rtb.Lines[0].StartsWith((97 - lines).ToString("X2")));
                    // Scrolling thirty lines toward the end stops at the last full window.
                    hex.ScrollWheel(-10, 3);
                    Ui.WaitFor(() => rtb.Lines[0].StartsWith((100 - lines).ToString("X2")));
                }
            });
        }

        [Fact]
        public void L7_TextViewShowsEachByteTypeInItsColour()
        {
            Ui.Run(() =>
            {
                RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill };
                RichTextBox status = new RichTextBox { Dock = DockStyle.Bottom, Text = " " };
                using (Ui.Show(rtb, status))
                {
                    InputBuffer buffer = new InputBuffer();
                    OutputText text = new OutputText(rtb, buffer, status);
                    text.Refresh();
                    // The "\r" is shown as a line break, so "in\r" appears as "in\n".
                    buffer.AddString("in\r", ByteType.Received);
                    text.DisplayNewData();
                    Ui.WaitFor(() => rtb.Text == "in\n");
                    buffer.AddString("out", ByteType.Sent);

                    text.DisplayNewData();

                    Ui.WaitFor(() => rtb.Text.Contains("out"));
                    Assert.Equal(new[] { "in", "out" }, rtb.Lines);
                    rtb.Select(0, 2);
                    // Received bytes are blue and sent bytes green. Select(3, 3) covers "out",
                    // which follows "in\n".
                    Assert.Equal(Color.Blue.ToArgb(), rtb.SelectionColor.ToArgb());
                    rtb.Select(3, 3);
                    Assert.Equal(Color.Green.ToArgb(), rtb.SelectionColor.ToArgb());

                    // A second view on the same box, with no status box and its buffer set through
                    // the property.
                    OutputText noStatus = new OutputText(rtb);
                    noStatus.Buffer = buffer;
                    noStatus.Refresh();
                    Ui.WaitFor(() => rtb.Text == "in\nout");

                    // After data is shown by DisplayNewData and then redrawn in full by Refresh,
                    // each byte must still appear once, with "new" on its own line after the "\r".
                    buffer.AddString("\rnew", ByteType.Received);
                    noStatus.DisplayNewData();
                    Thread.Sleep(300);
                    noStatus.Refresh();
                    Ui.WaitFor(() => rtb.Text == "in\nout\nnew");
                }
            });
        }

        [Fact]
        public void L17_NamedPipeClientExchangesBytesWithThePipeServer()
        {
            NamedPipeClient client = new NamedPipeClient();
            // With no server there, the send returns 0.
            Assert.Equal(0, client.CharSend(5));

            // The name must match the pipe the client connects to.
            using (NamedPipeServerStream server = new NamedPipeServerStream("NamedPipeServer_WinPowerPV", PipeDirection.InOut))
            {
                server.WaitForConnection();
                // The client connects by itself, so the test waits until it reports being
                // connected.
                Ui.WaitFor(client.IsClientConnected);

                // Once connected, CharSend returns the byte it sent.
                Assert.Equal(7, client.CharSend(7));
                Assert.Equal(7, server.ReadByte());
                server.WriteByte(9);
                server.WriteByte(10);
                // CharGet and IrqCharGet read the server's bytes in the order they were written.
                Assert.Equal(9, client.CharGet());
                Assert.Equal(10, client.IrqCharGet());
            }

            // For each read method, a server that accepts the client and then goes away must make
            // the read return 0 within five seconds and leave the client reporting itself
            // disconnected.
            foreach (Func<NamedPipeClient, byte> get in new Func<NamedPipeClient, byte>[] { c => c.CharGet(), c => c.IrqCharGet() })
            {
                NamedPipeClient closed = new NamedPipeClient();
                using (NamedPipeServerStream server = new NamedPipeServerStream("NamedPipeServer_WinPowerPV", PipeDirection.InOut))
                {
                    server.WaitForConnection();
                    Ui.WaitFor(closed.IsClientConnected);
                }
                // Run as a task, so a read that hangs fails the five-second Wait instead of
                // blocking the test.
                Task<byte> reading = Task.Run(() => get(closed));
                Assert.True(reading.Wait(5000));
                Assert.Equal(0, reading.Result);
                Assert.False(closed.IsClientConnected());
            }
        }
    }
}
