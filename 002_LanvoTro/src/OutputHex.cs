/*
 * Renders a window of bytes from an InputBuffer into a RichTextBox, one RTF line per byte showing
 * its hex value, decimal value and character form, each coloured from that entry's ToColor().
 * DisplayBytes hands a start index and count to a BackgroundWorker. bw_DoWork builds the RTF
 * string off the UI thread, then bw_RunWorkerCompleted replaces the control's content, re-applies
 * the highlighted line and restores a saved selection. _indexFirstLine holds the buffer index of
 * the top line and is shared by scrolling, highlighting and hit testing; the highlight and saved
 * selection lines are relative to it and shift whenever it moves. PauseBW and ResumeBW use
 * _bwMutex and two flags to hold the worker back.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Win32;
using System.Drawing;
using System.Text.RegularExpressions;

namespace LanvoTro
{
    public class OutputHex
    {
        #region Class variables
        // Delegates
        delegate void InvokeDelegate();

        // Constructors
        public OutputHex(RichTextBox rtb)
        {
            // Leaves _buffer null; DisplayBytes and HighlightByte read _buffer.Buffer.Count, so
            // Buffer must be set before they run while enabled.
            construct(rtb, null, true);
        }
        public OutputHex(RichTextBox rtb, InputBuffer buffer)
        {
            construct(rtb, buffer, true);
        }
        

        // Variables
        private RichTextBox _rtb;
        private InputBuffer _buffer;
        private BackgroundWorker _bw;
        /// <summary>
        /// Lock shared by PauseBW and bw_DoWork so that checking the pause flag and marking the
        /// worker busy happen as one step.
        /// </summary>
        private object _bwMutex = new object();
        private bool _bwIsPaused;
        private bool _bwIsWorking;
        /// <summary>
        /// RTF prefix (header, font table and colour table) with its outer brace left open; every
        /// render appends its lines to it and then the closing brace.
        /// </summary>
        private string _rtfEmpty;
        private bool _enabled;
        /// <summary>
        /// Buffer index shown on the control's first line; line k of the control always shows
        /// buffer index _indexFirstLine + k.
        /// </summary>
        private int _indexFirstLine;
        /// <summary>
        /// Control line to paint as highlighted, relative to the window; -1 means none.
        /// </summary>
        private int _highlightedLine = -1;
        /// <summary>
        /// Saved selection as a line plus a character offset within it, relative to the window, so
        /// it can be re-applied after the text is replaced.
        /// </summary>
        private int _selectionStart_line;
        private int _selectionStart_index;
        private int _selectionEnd_index;
        private int _selectionEnd_line;

        #endregion Class variables

        #region Constructors
        public OutputHex(RichTextBox rtb, InputBuffer buffer, bool enabled)
        {
            construct(rtb, buffer, enabled);
        }
        /// <summary>
        /// _rtb must be assigned before GetRtfHeader reads its RTF and before ConfigureFromSettings
        /// sets Font through it. Cancellation is off, so a render that has started always runs to
        /// completion.
        /// </summary>
        private void construct(RichTextBox rtb, InputBuffer buffer, bool enabled)
        {
            _rtb = rtb;
            _buffer = buffer;
            _enabled = enabled;
            _bw = new BackgroundWorker();
            _bw.WorkerSupportsCancellation = false;
            _bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
            _bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            _bwIsPaused = false;
            _bwIsWorking = false;
            GetRtfHeader();

            // Initialize configuration
            ConfigureFromSettings();
        }

        #endregion Constructors

        #region Properties
        public RichTextBox RichTextBox
        {
            get
            {
                return _rtb;
            }
            set
            {
                _rtb = value;
            }
        }

        public InputBuffer Buffer
        {
            set
            {
                _buffer = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                // Only an actual change does anything: enabling redraws the current window, while
                // disabling leaves the current text in place.
                if (value != _enabled)
                {
                    _enabled = value;
                    if (value)
                    {
                        DisplayNewData();
                    }
                }
            }
        }

        public Font Font
        {
            get
            {
                return _rtb.Font;
            }
            set
            {
                if (_rtb.Font != value)
                {
                    // Applies the font to all text, saves that RTF, changes the control font and
                    // writes the RTF back, so existing colours survive the font change. Painting
                    // is suspended meanwhile, the user's selection is restored, and the font is
                    // stored in settings.
                    int selStart = _rtb.SelectionStart;
                    int selLen = _rtb.SelectionLength;
                    IntPtr eventmask = Win32.Win32Functions.StopRepaint(_rtb.Handle);
                    _rtb.SelectAll();
                    _rtb.SelectionFont = value;                     // change the font for the entire text of the rich edit control
                    string rtfText = _rtb.SelectedRtf;              // save the rtf text
                    _rtb.Font = value;                              // change the font for the entire control
                    _rtb.SelectedRtf = rtfText;                     // restore the rtf text
                    _rtb.Select(selStart, selLen);
                    Win32.Win32Functions.StartRepaint(_rtb.Handle, eventmask);
                    _rtb.Invalidate(); // Causes the control to redraw the invalidated regions within its client area.
                    Properties.Settings.Default.Hex_Font = value;
                }
            }
        }

        /// <summary>
        /// Gets the number of visible lines in the RichTextBox control
        /// </summary>
        public int VisibleLines
        {
            get
            {
                // Uses the height of "A" as the line height. With a 300 px control and 15 px lines
                // this gives 20; integer division drops a partial line, and a control shorter than
                // one line gives 0.
                int hText = TextRenderer.MeasureText("A", _rtb.Font).Height;
                return _rtb.Height / hText;
            }
        }
        #endregion Properties

        // Public methods
        #region Public methods

        private class DoWorkArguments
        {
            public DoWorkArguments()
            {
            }

            public int startIndex
            {
                get;
                set;
            }
            public int length
            {
                get;
                set;
            }
        }
        private class DoWorkResult
        {
            public DoWorkResult()
            {
            }

            public string text
            {
                get;
                set;
            }
        }
        
        public void DisplayBytes(int startIndex, int length)
        {
            // Does nothing while disabled or while the buffer is empty. If the worker is busy, the
            // request is dropped rather than queued. length is not checked here; the worker clamps
            // it.
            if (_enabled && _buffer.Buffer.Count > 0)
            {
                DoWorkArguments doWorkArg = new DoWorkArguments();
                doWorkArg.startIndex = startIndex;
                doWorkArg.length = length;
                if (!_bw.IsBusy)
                {
                    _bw.RunWorkerAsync(doWorkArg);
                }
            }
        }
        /// <summary>
        /// Control bytes 0x00 to 0x1F and 0x7F become their ASCII mnemonics (0x0A gives "LF").
        /// Backslash and both braces are RTF syntax characters, so they are returned escaped. Every
        /// other byte is decoded on its own.
        /// </summary>
        private string ConvertByteToAscii(byte _byte)
        {
            switch (_byte)
            {
                case 0x00:
                    return "NUL";
                case 0x01:
                    return "SOH";
                case 0x02:
                    return "STX";
                case 0x03:
                    return "ETX";
                case 0x04:
                    return "EOT";
                case 0x05:
                    return "ENQ";
                case 0x06:
                    return "ACK";
                case 0x07:
                    return "BEL";
                case 0x08:
                    return "BS";
                case 0x09:
                    return "HT";
                case 0x0A:
                    return "LF";
                case 0x0B:
                    return "VT";
                case 0x0C:
                    return "FF";
                case 0x0D:
                    return "CR";
                case 0x0E:
                    return "SO";
                case 0x0F:
                    return "SI";
                case 0x10:
                    return "DLE";
                case 0x11:
                    return "DC1";
                case 0x12:
                    return "DC2";
                case 0x13:
                    return "DC3";
                case 0x14:
                    return "DC4";
                case 0x15:
                    return "NAK";
                case 0x16:
                    return "SYN";
                case 0x17:
                    return "ETB";
                case 0x18:
                    return "CAN";
                case 0x19:
                    return "EM";
                case 0x1A:
                    return "SUB";
                case 0x1B:
                    return "ESC";
                case 0x1C:
                    return "FS";
                case 0x1D:
                    return "GS";
                case 0x1E:
                    return "RS";
                case 0x1F:
                    return "US";
                case 0x5C:
                    return "\\\\";
                case 0x7B:
                    return "\\{";
                case 0x7D:
                    return "\\}";
                case 0x7F:
                    return "DEL";
                default:
                    // The text shown for bytes above 0x7F depends on what Encoding.Default is on
                    // the running platform.
                    return Encoding.Default.GetString(new byte[] { _byte });
            }

        }
        public void DisplayNewData()
        {
            // Draws the window that starts at _indexFirstLine, one line per byte.
            DisplayBytes(_indexFirstLine, VisibleLines);
        }
        /// <summary>
        /// Lets code on other threads request a redraw by queuing DisplayNewData on the control's
        /// thread and returning the IAsyncResult.
        /// </summary>
        public IAsyncResult BeginInvokeDisplayNewData()
        {
            return _rtb.BeginInvoke(new InvokeDelegate(DisplayNewData));
        }
        public void Refresh()
        {
            // Jumps back to the start of the buffer; the highlight and the saved selection lines
            // are left unchanged.
            _rtb.Clear();
            _indexFirstLine = 0;
            DisplayNewData();
        }
        
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Waits while paused, holding the lock, and then marks itself working. Because PauseBW
            // takes the same lock, it cannot set the pause between that check and _bwIsWorking
            // becoming true.
            lock (_bwMutex)
            {
                while (_bwIsPaused)
                {
                    // wait for unpause
                }
                _bwIsWorking = true;
            }
            DoWorkArguments doArg = e.Argument as DoWorkArguments;
            // Starting from Color.Empty makes the first byte set a colour flag, unless its colour
            // equals Color.Empty.
            Color colorPrevious = Color.Empty;
            Color colorCurrent;
            string colorFlag = String.Empty;
            DoWorkResult result = new DoWorkResult();
            StringBuilder textBuilder = new StringBuilder(_rtfEmpty);

            try
            {
                // Clamps the range to the buffer: start 90, length 20 and count 100 give indexMax
                // 100, so 10 lines. A start past the end produces just the header and "}".
                int indexMax = doArg.startIndex + doArg.length;
                if (indexMax > _buffer.Buffer.Count)
                {
                    indexMax = _buffer.Buffer.Count;
                }
                for (int i = doArg.startIndex; i < indexMax; ++i)
                {
                    colorCurrent = _buffer.Buffer[i].ToColor();
                    // The flag is recomputed only when the colour changes but is written before
                    // every line. Colours other than these four, including values that compare
                    // unequal to the named colours, fall back to \cf1.
                    if (colorCurrent != colorPrevious)
                    {
                        if (colorCurrent == Color.Black)
                        {
                            colorFlag = @"\cf1 ";
                        }
                        else if (colorCurrent == Color.Blue)
                        {
                            colorFlag = @"\cf2 ";
                        }
                        else if (colorCurrent == Color.Green)
                        {
                            colorFlag = @"\cf3 ";
                        }
                        else if (colorCurrent == Color.Red)
                        {
                            colorFlag = @"\cf4 ";
                        }
                        else
                        {
                            colorFlag = @"\cf1 ";
                        }
                        colorPrevious = colorCurrent;
                    }

                    // Each line reads hex, decimal, then character form; byte 0x0A gives "0A 010
                    // LF".
                    textBuilder.Append(
                        colorFlag
                        + (_buffer.Buffer[i]).Byte.ToString("X2")
                        + " " + (_buffer.Buffer[i]).Byte.ToString("D3")
                        + " " + ConvertByteToAscii((_buffer.Buffer[i]).Byte)
                        );
                    // Writing \par only between lines keeps the control's line count equal to the
                    // number of bytes shown, which the line-to-index mapping relies on.
                    if (i < indexMax - 1)
                    {
                        textBuilder.Append(@"\par ");
                    }
                }
                // Closes the document brace left open by _rtfEmpty.
                textBuilder.Append(@"}");
            }
            catch (Exception ex)
            {
                // The error is reported here rather than thrown, so whatever text the builder
                // holds is still returned as the result.
                MessageBox.Show("bw_DoWork() [Hex]:\r\n" + ex.Message, "Error!");
            }

            result.text = textBuilder.ToString();
            e.Result = result;
            // Cleared without the lock; PauseBW polls this flag.
            _bwIsWorking = false;
        }
        /// <summary>
        /// Raised through the synchronization context captured by RunWorkerAsync, which is normally
        /// the UI thread.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show("BackgroundWorker [OutputHex]:\n" + e.Error.Message);
                return;
            }
            DoWorkResult result = e.Result as DoWorkResult;
            IntPtr eventmask = Win32.Win32Functions.StopRepaint(_rtb.Handle);

            // Resets every background to the control's colour before the content is replaced, so
            // an old highlight does not carry over to the new text.
            _rtb.SelectAll();
            _rtb.SelectionBackColor = _rtb.BackColor;
            _rtb.SelectAll();
            _rtb.SelectedRtf = result.text;
            
            // Highlight the selected line
            if (_highlightedLine >= 0 && _highlightedLine < _rtb.Lines.Length)
            {
                _rtb.Select(_rtb.GetFirstCharIndexFromLine(_highlightedLine), _rtb.Lines[_highlightedLine].Length);
                _rtb.SelectionBackColor = Color.PaleVioletRed;
            }

            // Restore selection made in panel
            if (_selectionEnd_line >= 0 && _selectionStart_line < _rtb.Lines.Length)
            {
                int selectionStart;
                if (_selectionStart_line < 0)
                {
                    selectionStart = 0;
                }
                else
                {
                    selectionStart = _rtb.GetFirstCharIndexFromLine(_selectionStart_line) + _selectionStart_index;
                }
                int length;
                if (_selectionEnd_line >= _rtb.Lines.Length)
                {
                    length = _rtb.GetFirstCharIndexFromLine(_rtb.Lines.Length - 1) + _rtb.Lines[_rtb.Lines.Length - 1].Length - selectionStart;
                }
                else
                {
                    length = _rtb.GetFirstCharIndexFromLine(_selectionEnd_line) + _selectionEnd_index - selectionStart;
                }
                _rtb.Select(selectionStart, length);
            }
            else
            {
                _rtb.DeselectAll();
            }

            // Invalidate and Update force an immediate repaint once painting is resumed.
            Win32.Win32Functions.StartRepaint(_rtb.Handle, eventmask);
            _rtb.Invalidate();
            _rtb.Update();
        }
        /// <summary>
        /// Waits, holding the lock, until any running render has finished building its text, then
        /// sets the pause flag. A worker that starts later waits in bw_DoWork until ResumeBW is
        /// called.
        /// </summary>
        public void PauseBW()
        {
            lock (_bwMutex)
            {
                while (_bwIsWorking)
                {
                    // wait for worker to finish
                }
                _bwIsPaused = true;
            }
        }
        public void ResumeBW()
        {
            // Set without the lock; a worker waiting in bw_DoWork sees the change and carries on.
            _bwIsPaused = false;
        }

        public void HighlightByte(int byteIndex)
        {
            HighlightByte(byteIndex, false);
        }
        /// <summary>
        /// With updateSelection, snapshots the current selection before redrawing. If the byte is
        /// already visible, only the highlight moves. If it lies within the last page, the window
        /// is pinned to that page. Otherwise the byte becomes the top line.
        /// </summary>
        public void HighlightByte(int byteIndex, bool updateSelection)
        {
            if (!Enabled)
            {
                return;
            }
            if (byteIndex < 0)
            {
                return;
            }
            if (_buffer.Buffer.Count > 0)
            {
                if (updateSelection)
                {
                    _selectionStart_line = _rtb.GetLineFromCharIndex(_rtb.SelectionStart);
                    _selectionStart_index = _rtb.SelectionStart - _rtb.GetFirstCharIndexFromLine(_selectionStart_line);
                    _selectionEnd_line = _rtb.GetLineFromCharIndex(_rtb.SelectionStart + _rtb.SelectionLength);
                    _selectionEnd_index = _rtb.SelectionStart + _rtb.SelectionLength - _rtb.GetFirstCharIndexFromLine(_selectionEnd_line);
                }
                int visibleLines = VisibleLines;
                if (byteIndex >= _indexFirstLine && byteIndex < _indexFirstLine + visibleLines)
                {
                    _highlightedLine = byteIndex - _indexFirstLine;
                }
                else if (byteIndex >= _buffer.Buffer.Count - visibleLines)
                {
                    // Near the end the window is pinned to the last page, e.g. count 100 and 20
                    // visible lines give first index 80; a buffer shorter than a page starts at 0.
                    // The saved selection lines move as far as the window did.
                    int shift = _indexFirstLine;
                    _indexFirstLine = _buffer.Buffer.Count - visibleLines;
                    if (_indexFirstLine < 0)
                    {
                        _indexFirstLine = 0;
                    }
                    _highlightedLine = byteIndex - _indexFirstLine;
                    shift -= _indexFirstLine;
                    _selectionStart_line += shift;
                    _selectionEnd_line += shift;
                }
                else
                {
                    int shift = _indexFirstLine - byteIndex;
                    _indexFirstLine = byteIndex;
                    _highlightedLine = 0;
                    _selectionStart_line += shift;
                    _selectionEnd_line += shift;
                }
                DisplayBytes(_indexFirstLine, VisibleLines);
            }
        }
        public int PositionToBufferIndex(int X, int Y)
        {
            int charIndex = _rtb.GetCharIndexFromPosition(new Point(X, Y));
            return _rtb.GetLineFromCharIndex(charIndex) + _indexFirstLine;
        }
        public void ScrollWheel(int notches, int lines)
        {
            // Positive notches move the window toward index 0. With the first line at 50, 3
            // notches and 3 lines per notch, it moves to 41.
            int shift = notches * lines;

            // Snap _indexFirstLine in bounds of buffer
            int indexFirstLine = _indexFirstLine - shift;
            // The last-page bound is applied before the zero bound, so a buffer shorter than one
            // page always starts at 0. With count 100, 20 visible lines and the first line at 75,
            // 3 notches down would give 84, which is clamped to 80.
            if (indexFirstLine > _buffer.Buffer.Count - VisibleLines)
            {
                indexFirstLine = _buffer.Buffer.Count - VisibleLines;
            }
            if (indexFirstLine < 0)
            {
                indexFirstLine = 0;
            }

            // Uses the shift that was actually applied after clamping. The highlight and selection
            // lines move opposite to the window so they stay on the same bytes; a highlight that
            // leaves the window is skipped on redraw.
            int clampedShift = indexFirstLine - _indexFirstLine;
            _highlightedLine -= clampedShift;
            _selectionStart_line -= clampedShift;
            _selectionEnd_line -= clampedShift;

            _indexFirstLine = indexFirstLine;
            // Redraws even when clamping left the window where it was.
            DisplayBytes(_indexFirstLine, VisibleLines);
        }
        #endregion Public methods

        #region Private utility methods
        private void GetRtfHeader()
        {
            // Moves the caret to the end with an empty selection; the RTF of that selection is a
            // complete document with header and font table but no text.
            _rtb.SelectionStart = int.MaxValue;
            // The RTF of an empty selection is kept up to the "}}" that closes the font table, so
            // its braces close, then a colour table is appended; \cf1 to \cf4 in the worker index
            // these four entries in order, since index 0 is the automatic colour.
            _rtfEmpty = Regex.Split(_rtb.SelectedRtf, @"}}")[0]
                + @"}}{\colortbl ;\red0\green0\blue0;\red0\green0\blue255;\red0\green128\blue0;\red255\green0\blue0;}";
        }

        public void ConfigureFromSettings()
        {
            // Goes through the Font setter, which does nothing if the font already matches and
            // otherwise reformats the text and writes the font back to settings.
            Font = Properties.Settings.Default.Hex_Font;
        }

        #endregion Private utility methods
    }
}
