using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Utility;
using Win32;

namespace LanvoTro
{
    /// <summary>
    /// Renders InputBuffer bytes into a RichTextBox as coloured RTF. The RTF is built on a
    /// BackgroundWorker and inserted on the UI thread. Only one run exists at a time, and requests
    /// made during a run collapse into a single follow-up.
    /// </summary>
    public class OutputText
    {
        private RichTextBox _rtb; // RichTextBox that this class attaches to
        private RichTextBox _rtbStatus; // RichTextBox that this class attaches to
        private InputBuffer _buffer; // A buffer to keep track of what has been written to the RichTextBox

        private System.ComponentModel.BackgroundWorker _bw; // BackgroundWorked used for time-consuming operations
        /// <summary>
        /// The arguments of a skipped request are dropped. The follow-up recomputes its range
        /// through DisplayNewData.
        /// </summary>
        private Boolean _bwWasBusy; // Used to track if a BW task was skipped
        private Boolean _bwRefreshPending; // Used to track if a Refresh waits for the BW task
        private Boolean _bwIsPaused; // Can be used to pause the BW task at a safe point
        private Boolean _bwIsWorking; // Used to indicate if the BW task is at a safe point for pausing

        /// <summary>
        /// Each inserted chunk starts with this header and its colour table, and bw_DoWork closes
        /// it with "}".
        /// </summary>
        private String _rtfEmpty; // Used to store header information for the RTF document

        private int _lastHighlightedLine; // Index of the last hightlighted line (used to unhighlight the last one before hightlighting a new one)
        private int _lastSelLen; // Length of last selection in the rtb
        private int _lastSelStart; // Start index of the last selection in the rtb
        private Boolean _enabled; // Indicates whether we should dislpay new text in the associated RichTextBox
        private Boolean _scrollOnTextAdd; // Enables/Disables automatic scrolling when new data is added

        #region Construction

        /// <summary>
        /// Default constructor. Enabled = true, InputBuffer = null.
        /// </summary>
        /// <param name="rtb">RichTextBox that will be tied to this object</param>
        public OutputText(RichTextBox rtb) : this(rtb, null, null, true) { }

        /// <summary>
        /// Constructor with a pointer to the InputBuffer. Enabled = true.
        /// </summary>
        /// <param name="rtb">RichTextBox that will be tied to this object</param>
        /// <param name="buffer">InputBuffer that will supply the bytes and the color-information</param>
        public OutputText(RichTextBox rtb, InputBuffer buffer, RichTextBox rtbStatus) : this(rtb, buffer, rtbStatus, true) { }

        private Object _bwMutex = new Object();

        /// <summary>
        /// Full constructor. Initializes all the variabiles and sets enabled to specified value.
        /// </summary>
        /// <param name="rtb">RichTextBox that will be tied to this object</param>
        /// <param name="buffer">InputBuffer that will supply the bytes and the color-information</param>
        /// <param name="enabled">Indicates if new bytes will be displayed when added to the buffer</param>
        public OutputText(RichTextBox rtb, InputBuffer buffer, RichTextBox rtbStatus, Boolean enabled)
        {
            _rtb = rtb;
            _rtbStatus = rtbStatus;
            _buffer = buffer;
            _enabled = enabled;

            _bw = new System.ComponentModel.BackgroundWorker();
            _bw.WorkerSupportsCancellation = false;
            _bw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bw_DoWork);
            _bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);

            _bwWasBusy = false;
            _bwIsPaused = false;
            _bwIsWorking = false;

            // The header is read from the control's current RTF, so this must run before the
            // control's content is used.
            GetRtfHeader();
            if (_rtbStatus != null)
            {
                _rtbStatus.SelectionAlignment = HorizontalAlignment.Right;
            }

            // No line is highlighted yet.
            _lastHighlightedLine = -1;
            _lastSelLen = 0;
            _lastSelStart = 0;

        	// Goes through the Font setter, which also writes the font back to settings.
        	ConfigureFromSettings();
        }
        #endregion

        #region Property Get/Set
        
        /// <summary>
        /// The RichtTextBox that this class is bound to (what is being displayed)
        /// </summary>
        public RichTextBox RichTextBox { get { return _rtb; } set { _rtb = value; } }
        
        /// <summary>
        /// The buffer that contains all the data
        /// </summary>
        public InputBuffer Buffer { set { _buffer = value; } }
        
        /// <summary>
        /// Specifies wether new data should be displayed when added to the buffer
        /// </summary>
        public Boolean Enabled
        {
            get { return _enabled; }
            set
            {
                // Only change value if is chnaged
                if (value != _enabled)
                {
                    _enabled = value;

                    // Start the new data display if not already
                    if (value)
                    {
                        // Enabling displays everything added to the buffer while display was
                        // disabled.
                        DisplayNewData();
                    }
                }
            }
        }

    	public Font Font
    	{
    		get { return _rtb.Font; }
    		set
    		{
				if(_rtb.Font != value)
				{
					int prevSelStart = _rtb.SelectionStart, prevSelLen = _rtb.SelectionLength;
					IntPtr hPaint = Win32Functions.StopRepaint(_rtb.Handle);
					_rtb.SelectAll();
					_rtb.SelectionFont = value;
					// The RTF is captured before Font is assigned and written back after, so the
					// text keeps the formatting captured here.
					String rtf = _rtb.SelectedRtf;
					_rtb.Font = value;
					_rtb.SelectedRtf = rtf;
					_rtb.Select(prevSelStart, prevSelLen);
					Win32Functions.StartRepaint(_rtb.Handle, hPaint);
					_rtb.Invalidate();

					// Only the in-memory settings value is changed here; nothing is saved to disk.
					LanvoTro.Properties.Settings.Default.Text_Font = value;
				}
    		}
    	}

        public Boolean ScrollOnTextAdd { get { return _scrollOnTextAdd; } set { _scrollOnTextAdd = value; } }

        #endregion

        /// <summary>
        /// Starts BackgroundWorker that adds data from specified location in the buffer to the end of displayed data.
        /// </summary>
        /// <param name="startIndex">Starting index in the buffer</param>
        /// <param name="size">Index in the buffer where the added data ends (exclusive)</param>
        public void DisplayBytes(int startIndex, int size)
        {
            if (_enabled)
            {
                DoWorkArguments arg = new DoWorkArguments();
                arg.startIndex = startIndex;
                arg.size = size;
                if (!_bw.IsBusy)
                {
                    
                    _bw.RunWorkerAsync(arg);
                }
                else
                {
                    // Only a flag is set; bw_RunWorkerCompleted starts one more pass when the
                    // current run ends.
                    _bwWasBusy = true;
                }
            }
        }

        /// <summary>
        /// Dislplays data starting from the end of the currently displayed data and ending at the end of the buffer (all new data)
        /// </summary>
        public void DisplayNewData()
        {
            // Pending UI messages are processed before the displayed length is read.
            Application.DoEvents();
            int size = _buffer.Buffer.Count;
            if (size > 0)
            {
                // Every buffer byte is rendered as exactly one character (LF as a space, CR as a
                // paragraph break). The text length is therefore the index of the first byte not
                // yet shown.
                DisplayBytes(_rtb.Text.Length, size);
            }
        }

        /// <summary>
        /// Starts the process of displaying all new data on the user interface thread. Can be used for threadsafe programming.
        /// </summary>
        /// <returns>Async. operation instance</returns>
        public IAsyncResult BeginInvokeDisplayNewData()
        {
            // Marshals to the thread that owns _rtb, so this can be called from any thread.
            return _rtb.BeginInvoke(new InvokeDelegate(DisplayNewData));
        }

    	public void Refresh()
    	{
    		// A run in progress would still insert its text after the cleared text, so the redraw
    		// waits until that run has completed.
    		if (_bw.IsBusy)
    		{
    			_bwRefreshPending = true;
    			return;
    		}
    		// With the text cleared, DisplayNewData starts at 0 and redraws the whole buffer.
    		_rtb.Clear();
			DisplayNewData();
			UpdateStatus();
    	}
        /// <summary>
        /// The process that is being executed on a separate thread, contains workload
        /// </summary>
        /// <param name="sender">Object that sent the process</param>
        /// <param name="e">Process arguments</param>
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            lock (_bwMutex)
            {
                // Spins while holding _bwMutex until ResumeBW clears the flag. ResumeBW does not
                // take the lock, so it can still end this loop.
                do { } while (_bwIsPaused); // We are at a safe point, wait for bw to be unpaused
                _bwIsWorking = true; // We are not at a safe point and are working
            }

            DoWorkArguments args = e.Argument as DoWorkArguments;
            DoWorkResult result = new DoWorkResult();
            Color prevColor = Color.Empty;
            StringBuilder sb = new StringBuilder(_rtfEmpty);
            Color currentColor;
            String s;

            // A range ending past the buffer, e.g. after the buffer was cleared, yields empty text
            // and nothing is inserted.
            if (args.size > _buffer.Buffer.Count)
            {
                _bwIsWorking = false;
                result.text = "";
                e.Result = result;
                return;
            }
            else
            {
                for (int i = args.startIndex; i < args.size; i++)
                {
                    currentColor = _buffer.Buffer[i].ToColor();
                    if (_buffer.Buffer[i].Byte == 0)
                    {
                        // NUL is shown as '.' to keep one character per byte.
                        s = ".";
                    }
                    else if (_buffer.Buffer[i].Byte == 10)
                    {
                        // LF becomes a space so CRLF gives a single line break while still taking
                        // one character.
                        s = " ";
                    }
                    else if (_buffer.Buffer[i].Byte == 13)
                    {
                        s = "\\par ";
                    }
                    else if (_buffer.Buffer[i].Byte == 92)
                    {
                        // Backslash and braces are RTF control characters and must be escaped to
                        // appear as text.
                        s = "\\\\";
                    }
                    else if (_buffer.Buffer[i].Byte == 123)
                    {
                        s = "\\{";
                    }
                    else if (_buffer.Buffer[i].Byte == 125)
                    {
                        s = "\\}";
                    }
                    else
                    {
                        s = System.Text.Encoding.Default.GetString(new byte[1] {_buffer.Buffer[i].Byte});
                    }

                    // A colour code is written only when the colour changes. \cf1 to \cf4 index
                    // the colour table built in GetRtfHeader, e.g. Received, Received, Sent gives
                    // "\cf2 AB\cf3 C".
                    if (currentColor != prevColor)
                    {
                        if (currentColor == Color.Black)
                        {
                            sb.Append("\\cf1 ");
                        }
                        else if (currentColor == Color.Blue)
                        {
                            sb.Append("\\cf2 ");
                        }
                        else if (currentColor == Color.Green)
                        {
                            sb.Append("\\cf3 ");
                        }
                        else if (currentColor == Color.Red)
                        {
                            sb.Append("\\cf4 ");
                        }
                        else
                        {
                            sb.Append("\\cf1 ");
                        }
                        sb.Append(s);
                        prevColor = currentColor;
                    }
                    else
                    {
                        sb.Append(s);
                    }
                }

                // Closes the group left open by the header.
                sb.Append("}");
                result.text = sb.ToString();
                e.Result = result;
                _bwIsWorking = false;
                return;
            }
        }

        /// <summary>
        /// The process that is invoked when the bw worker is completed
        /// </summary>
        /// <param name="sender">Object that sent the process</param>
        /// <param name="e">Process arguments</param>
        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // A failed run inserts nothing, but a pending request and the status still run.
                _bwIsWorking = false;
                MessageBox.Show("BackgroundWorker [OutputText]:\n" + e.Error.Message);
            }
            // The text of a run that a Refresh waited for is dropped; the Refresh draws it all.
            else if (!_bwRefreshPending)
            {
                DoWorkResult result = e.Result as DoWorkResult;
                // An empty result comes from the out-of-range case and changes nothing on screen.
                if (result.text != "")
                {
                    IntPtr hPaint = Win32Functions.StopRepaint(_rtb.Handle);
                    // Inserting through SelectedRtf moves the selection, so the first visible line
                    // and the selection are saved first.
                    int scroll_pos = _rtb.GetFirstLine();
                    int selStart = _rtb.SelectionStart;
                    int selLen = _rtb.SelectionLength;
                    _rtb.Select(_rtb.Text.Length, 0);
                    _rtb.SelectedRtf = result.text;
                    // Mono keeps a \par that ends the inserted RTF as "\n" in the text but not as a
                    // line break; typing the line end again makes it one.
                    int end = _rtb.Text.Length;
                    if (end > 0 && _rtb.Text[end - 1] == '\n' && _rtb.GetLineFromCharIndex(end) == _rtb.GetLineFromCharIndex(end - 1))
                    {
                        _rtb.Select(end - 1, 1);
                        _rtb.SelectedText = "\n";
                    }

                    // A caret-only selection is not restored; the caret stays at the end of the
                    // text.
                    if (selLen > 0)
                    {
                        _rtb.Select(selStart, selLen);
                    }

                    if (_scrollOnTextAdd)
                    {
                        GoToBottom();
                    }
                    else
                    {
                        // Scrolls back to the line that was on top before the insert.
                        _rtb.EditControlScroll(scroll_pos);
                    }
                    Win32Functions.StartRepaint(_rtb.Handle, hPaint);
                    _rtb.Invalidate();
                }
            }

            // A skipped request triggers one pass over all new data. UpdateStatus then runs when
            // that pass completes.
            if (_bwRefreshPending)
            {
                _bwRefreshPending = false;
                Refresh();
            }
            else if (_bwWasBusy)
            {
                _bwWasBusy = false;
                DisplayNewData();
            }
            else
            {
                UpdateStatus();
            }
            return;
        }

        /// <summary>
        /// Will block the UI thread until bw is at a safe pause point, then puses the execution of bw
        /// </summary>
        public void PauseBW()
        {
            lock (_bwMutex)
            {
                // Blocks the calling thread until the worker is outside its work section. After
                // this, ResumeBW must be called or the next run spins forever.
                do { } while (_bwIsWorking); // Wait until agent is at a safe point
                _bwIsPaused = true; // Puase execution of agent
            }
        }

        /// <summary>
        /// Resumes the exectuion of bw
        /// </summary>
        public void ResumeBW()
        {
            _bwIsPaused = false;
            return;
        }

        /// <summary>
        /// Will highlight a line in the RTB. Input is defined by the byteIndex, byte in a byte in the line that has to be highlighted
        /// </summary>
        /// <param name="byteIndex">Index of any byte in the line that will be hightlighted</param>
        public void HighlightLine(int byteIndex)
        {
            if (!Enabled) return;
            if (_rtb.Text == String.Empty) return;
            if (byteIndex < 0) return;

            int firstLine = _rtb.GetFirstLine();
            int numVisibleLines = _rtb.GetNumberOfVisibleLines();
            int lastSelStart = _rtb.SelectionStart;
            int lastSelLen = _rtb.SelectionLength;

            int line, ci;

            try
            {
                // byteIndex is used directly as a character index, which relies on the
                // one-character-per-byte rendering.
                line = _rtb.GetLineFromCharIndex(byteIndex);
            }
            catch (Exception exc)
            {
                MessageBox.Show("OutputText.HighlightLine():\r\n" + exc.Message);
                return;
            }

            // The same line again returns early, so there is no repaint.
            if (line == _lastHighlightedLine)
            {
                return;
            }

            try
            {
                ci = _rtb.GetFirstCharIndexFromLine(line);
            }
            catch (Exception exc)
            {
                MessageBox.Show("OutputText.HighlightLine():\r\n" + exc.Message);
                return;
            }
            
            IntPtr hPaint = Win32Functions.StopRepaint(_rtb.Handle);
           
            try
            {
                // Clears the old highlight. The bounds check covers text that was cleared or
                // shortened since it was set.
                if (_lastHighlightedLine >= 0 && _lastHighlightedLine < _rtb.Lines.Length)
                {
                    _rtb.Select(_rtb.GetFirstCharIndexFromLine(_lastHighlightedLine), _rtb.Lines[_lastHighlightedLine].Length);
                    _rtb.SelectionBackColor = _rtb.BackColor;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("OutputText.HighlightLine():\r\n" + exc.Message);
            }
            try
            {
                if (line >= 0 && line < _rtb.Lines.Length)
                {
                    _rtb.Select(ci, _rtb.Lines[line].Length);
                    _rtb.SelectionBackColor = Color.PaleVioletRed;
                    // On the last line the end position is reset to the normal back colour so it
                    // does not carry the highlight.
                    if (line == _rtb.Lines.Length - 1)
                    {
                        _rtb.Select(_rtb.Text.Length, 0);
                        _rtb.SelectionBackColor = _rtb.BackColor;
                    }
                    // Scrolls only as far as needed to bring the line into view, e.g. top 10 with
                    // 20 visible lines and target 35 gives top 16.
                    if (line < firstLine)
                    {
                        firstLine = line;
                    }
                    else if (line > (firstLine + numVisibleLines - 1))
                    {
                        firstLine = line - (numVisibleLines - 1);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("OutputText.HighlightLine():\r\n" + exc.Message);
            }
            if (lastSelLen > 0)
            {
                _rtb.Select(lastSelStart, lastSelLen);
            }
            else
            {
                _rtb.DeselectAll();
            }

           _rtb.EditControlScroll(firstLine);
            Win32Functions.StartRepaint(_rtb.Handle, hPaint);
            _rtb.Refresh();

            // Recorded even if highlighting threw, so the next call treats this line as
            // highlighted.
            _lastHighlightedLine = line;
            _lastSelLen = lastSelLen;
            _lastSelStart = lastSelStart;
            UpdateStatus();
        }

        /// <summary>
        /// Will return the buffer index where that position in the text box starts
        /// </summary>
        /// <param name="X">X position in the text box</param>
        /// <param name="Y">Y position in the text box</param>
        /// <returns>Buffer index of the start of the line at that position</returns>
        public int PositionToBufferIndex(int X, int Y)
        {
            int charIndex = _rtb.GetCharIndexFromPosition(new Point(X, Y));
            // Maps to the start of the line containing the character. With lines off the list is
            // empty and FindLast returns 0.
            return this._buffer.LineIndexes.FindLast(x => x <= charIndex);
        }

        private void GetRtfHeader()
        {
            // Moving the caret to the end makes SelectedRtf the RTF of an empty selection. The
            // header is kept up to the "}}" that closes the font table, so its braces close.
            _rtb.SelectionStart = Int32.MaxValue;
            string[] tokens = System.Text.RegularExpressions.Regex.Split(_rtb.SelectedRtf, @"}}");
            // Table entries 1 to 4 are black, blue, green and red, matching the \cf codes in
            // bw_DoWork.
            _rtfEmpty = tokens[0] + "}}{\\colortbl ;\\red0\\green0\\blue0;\\red0\\green0\\blue255;\\red0\\green128\\blue0;\\red255\\green0\\blue0;}";
        }

        public void GoToBottom()
        {
           // The line count is passed as the target so the view goes to the end.
           _rtb.EditControlScroll(_rtb.Lines.Length);
        }

        public void GoToTop()
        {
            _rtb.EditControlScroll(0);
        }

        private void UpdateStatus()
        {
            // The one-argument constructor leaves the object without a status box.
            if (_rtbStatus == null)
            {
                return;
            }

            int last = _rtb.Lines.Length;
            if (last > 0)
            {
                last--;
            }

            // Shown 1-based, e.g. 5 entries in Lines give last 4, and highlighted index 2 shows
            // "3/4". No highlighted line, or one past last, shows as 0.
            int current = _lastHighlightedLine + 1;
            if (current > last)
            {
                current = 0;
            }

            _rtbStatus.SelectAll();
            _rtbStatus.SelectionColor = Color.Black;
            _rtbStatus.SelectedText = current.ToString() + "/" + last;
            _rtbStatus.Refresh();
        }
        private class DoWorkArguments
        {
            public int startIndex { get; set; }
            public int size { get; set; }
        }

        private delegate void InvokeDelegate();

        private class DoWorkResult
        {
            public String text { get; set; }
        }

    	public void ConfigureFromSettings()
    	{
    		Font = LanvoTro.Properties.Settings.Default.Text_Font;
    		ScrollOnTextAdd = LanvoTro.Properties.Settings.Default.Text_ScrollOnTextAdd;
    	}
    }


}
