using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Forms;

namespace LanvoTro
{
    /// <summary>
    /// Keeps every byte with its type and, while _useLines is true, the buffer index at which each
    /// line starts. With lines on, _lineIndexes always begins with 0; with lines off it is empty.
    /// </summary>
    [Serializable]
    public class InputBuffer : ISerializable
    {
        private List<ByteContainer> _buffer; // Holds all the bytes currently stored in buffer
        private bool _useLines; // Specifies if linebreaks should be registered
        private List<int> _lineIndexes; // Holds the starting indexes of each line
        /// <summary>
        /// Only CheckForNewLine and Clear take this lock.
        /// </summary>
        private Object mutex; // Used to control access to _lineIndexes

        #region Construction:

        /// <summary>
        /// Default constructor, _useLines is set to true by default
        /// </summary>
        public InputBuffer() : this(true) { }

        /// <summary>
        /// Constructs a new InputBuffer with a given flag for _useLines
        /// </summary>
        /// <param name="useLines">Boolean, true = linebreaks will be registered; false = linebreaks will not be registered</param>
        public InputBuffer(bool useLines)
        {
            _useLines = useLines;
            _buffer = new List<ByteContainer>();
            _lineIndexes = new List<int>();
            if (_useLines)
            {
                // The first line starts at 0, so even an empty buffer has one line.
                this._lineIndexes.Add(0);
            }
            mutex = new Object();
        }

        #endregion

        #region Properties:

        /// <summary>
        /// Returns the contents of the Buffer as a List.
        /// </summary>
        public List<ByteContainer> Buffer
        {
            // Returns the stored list itself, so changes made by callers change the buffer.
            get { return _buffer; }
        }

        /// <summary>
        /// Returns the _lineIndexes as a List.
        /// </summary>
        public List<int> LineIndexes
        {
            get { return this._lineIndexes; }
        }

        /// <summary>
        /// Gets or sets flag if new lines should be registered. True by default.
        /// </summary>
        public bool UseLines
        {
            get { return _useLines; }
            set
            {
                if (_useLines != value)
                {
                    if (value)
                    {
                        // Turning lines on restores the leading 0, then rebuilds the line starts
                        // from the bytes already stored.
                        _lineIndexes.Add(0);
                        for (int i = 0; i < _buffer.Count; i++)
                        {
                            CheckForNewLine(i); // check all bytes up to last added for new lines
                        }
                    }
                    else
                    {
                        // Turning lines off discards all line starts; they are recomputed when
                        // lines are turned on again.
                        this._lineIndexes.Clear(); // if you turn the lines off, clear them out
                    }
                        this._useLines = value;
                }
            }
        }

        #endregion

        #region Methods:

        /// <summary>
        /// Adds a new byte to the end of the buffer and checks if if the line if ended
        /// </summary>
        /// <param name="addByte">New byte added to the end of the buffer</param>
        public void AddByte(ByteContainer addByte)
        {
            this._buffer.Add(addByte); // Add a byte to the end of the buffer

            // Check for newline
            if (this._useLines)
            {
                // Only the newest byte is inspected, so line detection depends on every byte
                // entering through AddByte.
                CheckForNewLine(this._buffer.Count - 1);
            }
        }

        /// <summary>
        /// Checks if the last character is carage return and adds an element to _lineIndexes if true
        /// </summary>
        private void CheckForNewLine(int bufferEndIndex)
        {
            lock (mutex)
            {
                // An index past the end is ignored without error.
                if (bufferEndIndex >= _buffer.Count)
                {
                    return;
                }
                try
                {
                    // CR
                    if (this._buffer[bufferEndIndex].Byte == 13)
                    {
                        // A CR starts a new line at the following byte, e.g. "AB\r" at 0..2
                        // records a start of 3.
                        this._lineIndexes.Add(bufferEndIndex + 1);
                    }
                    // CRLF
                    else if (bufferEndIndex >= 1)
                    {
                        if ( this._buffer[bufferEndIndex].Byte == 10 &&
                            this._buffer[bufferEndIndex-1].Byte == 13)
                        {
                            // An LF right after a CR moves the start just recorded one byte
                            // further, so "AB\r\n" ends with a start of 4 and the LF stays on the
                            // previous line. An LF without a preceding CR adds nothing.
                            this._lineIndexes[this._lineIndexes.Count - 1]++;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Errors are shown to the user and not rethrown.
                    MessageBox.Show("InputBuffer.CheckForNewLine():\n" + exc.Message);
                }
            }
        }

        /// <summary>
        /// Adds a list of bytes to the end of the buffer
        /// </summary>
        /// <param name="bytes">List of bytes</param>
        public void AddBytes(List<ByteContainer> bytes)
        {
            foreach (var oneByte in bytes)
            {
                AddByte(oneByte);
            }
        }

        /// <summary>
        /// Adds an array of bytes to the end of the buffer
        /// </summary>
        /// <param name="bytes">Array of bytes</param>
        /// <param name="type">Type of the added bytes</param>
        public void AddBytes(byte[] bytes, ByteType type)
        {
            foreach (var oneByte in bytes)
            {
                AddByte(new ByteContainer(oneByte, type));
            }
        }

        /// <summary>
        /// Adds a string at the end of the buffer
        /// </summary>
        /// <param name="str">String size can be from 0 to any value</param>
        /// <param name="type">Type of the added bytes</param>
        public void AddString(String str, ByteType type)
        {
            // On .NET Framework, Encoding.Default is the system ANSI code page, so characters it
            // cannot represent become substitute bytes.
            foreach (var oneByte in System.Text.Encoding.Default.GetBytes(str))
            {
                AddByte(new ByteContainer(oneByte, type));
            }
        }

        /// <summary>
        /// Clears the buffer
        /// </summary>
        public void Clear()
        {
            lock (mutex)
            {
                this._buffer.Clear();
                this._lineIndexes.Clear();
                if (this._useLines)
                {
                    // Restores the leading 0 so the first-line invariant holds after clearing.
                    this._lineIndexes.Add(0);
                }
            }
        }

        /// <summary>
        /// Saves current buffer contents to a file.
        /// File structure:
        /// 4 bytes -> 0 (file type)
        /// 4 bytes -> 0 (version of file format)
        /// 4 bytes -> 4 (size of remaining header data, in bytes)
        /// 4 bytes -> Amount od bytes in buffer (_buffer.size)
        /// 4 bytes -> Amount of byte types in buffer (_buffer.size)
        /// 4 bytes -> Amount of integers in _lineIndexes (_lineIndexes.size)
        /// 4 bytes -> 1/0 (value of _useLines)
        /// 
        /// (_buffer.size) amount of bytes
        /// (_buffer.size) * 4 bytes
        /// (_lineIndexes.size) * 4 bytes
        /// </summary>
        /// <param name="filename">Filename of the buffer data</param>
        public void SaveFile(String filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);
            Int32 filetype = 0;
            Int32 version = 0;

            bw.Write(filetype);
            bw.Write(version);

            // OpenFile rejects files where this field is below 4.
            Int32 headersize = 4;
            Int32 size = this._buffer.Count;
            Int32 types = this._buffer.Count;
            Int32 lines = this._lineIndexes.Count;
            // The header always carries 1 here. The real flag is the Boolean written after the
            // line starts, and that is the value OpenFile reads.
            Int32 uselines = 1;

            bw.Write(headersize);
            bw.Write(size);
            bw.Write(types);
            bw.Write(lines);
            bw.Write(uselines);

            for (int i = 0; i < size; i++)
            {
                bw.Write(this._buffer[i].Byte);
            }

            for (int i = 0; i < types; i++)
            {
                // The ByteType is stored as a 4-byte int; OpenFile reads it back with
                // BitConverter.
                bw.Write((int)this._buffer[i].Type);
            }

            for (int i = 0; i < lines; i++)
            {
                bw.Write(this._lineIndexes[i]);
            }

            // BinaryWriter writes a bool as one byte. For 3 bytes and 2 line starts the file is 28
            // + 3 + 12 + 8 + 1 = 52 bytes.
            bw.Write(_useLines);
            bw.Close();
            fs.Close();

        }
        /// <summary>
        /// Writes the raw byte values only; types and line starts are not kept.
        /// </summary>
        public void SaveBinFile(String filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Create);
            BinaryWriter bw = new BinaryWriter(fs);

            for (int i = 0; i < this._buffer.Count; i++)
            {
                bw.Write(this._buffer[i].Byte);
            }
            bw.Close();
            fs.Close();

        }

        /// <summary>
        /// Reads buffer data from a file.
        /// File structure:
        /// 4 bytes -> 0 (file type)
        /// 4 bytes -> 0 (version of file format)
        /// 4 bytes -> 4 (size of remaining header data, in bytes)
        /// 4 bytes -> Amount od bytes in buffer (_buffer.size)
        /// 4 bytes -> Amount of byte types in buffer (_buffer.size)
        /// 4 bytes -> Amount of integers in _lineIndexes (_lineIndexes.size)
        /// 4 bytes -> 1/0 (value of _useLines)
        /// 
        /// (_buffer.size) amount of bytes
        /// (_buffer.size) * 4 bytes
        /// (_lineIndexes.size) * 4 bytes
        /// </summary>
        /// <param name="filename">Filename of the buffer data</param>
        public void OpenFile(String filename)
        {
            // The buffer is cleared first, so a rejected file leaves it empty.
            this.Clear();

            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            Int32 filetype, version;
            Int32 headersize, size, types, lines;

            filetype = br.ReadInt32();
            if (filetype != 0)
            {
                MessageBox.Show("InputBuffer.OpenFile(): Unsupported file type!", "Error!");
                
                br.Close();
                fs.Close();
                return;
            }

            version = br.ReadInt32();
            if (version != 0)
            {
                MessageBox.Show("InputBuffer.OpenFile(): Unsupported version of file type!", "Error!");
                
                br.Close();
                fs.Close();
                return;
            }

            headersize = br.ReadInt32();
            if (headersize < 4)
            {
                MessageBox.Show("InputBuffer.OpenFile(): File is missing some data!", "Error!");
                
                br.Close();
                fs.Close();
                return;
            }

            size = br.ReadInt32();
            types = br.ReadInt32();
            lines = br.ReadInt32();
            // The header's flag is skipped; the trailing Boolean is used instead.
            br.ReadInt32(); // useLines

            var bytes = br.ReadBytes(size);
            var typedata = br.ReadBytes(types * 4);

            for (int i = 0; i < size; i++)
            {
                // If the file is shorter than its header counts, ReadBytes returns fewer bytes and
                // this indexing throws.
                this._buffer.Add(new ByteContainer(bytes[i], (ByteType)BitConverter.ToInt32(typedata, (i*4))));
            }
            typedata = br.ReadBytes(lines*4);
            // The stored line starts already begin with 0, so the one left by Clear goes.
            this._lineIndexes.Clear();
            for (int i = 0; i < lines; i++)
            {
                // Line starts are taken from the file as stored, not recomputed from the bytes.
                this._lineIndexes.Add(BitConverter.ToInt32(typedata, (i*4) ));
            }

            // The loaded line starts already match the stored flag, so it is set without the
            // setter's clearing or scanning.
            _useLines = br.ReadBoolean();

            br.Close();
            fs.Close();
        }

        /// <summary>
        /// Every byte is loaded as Received, and line starts are found again through AddByte.
        /// </summary>
        public void OpenBinFile(String filename)
        {
            this.Clear();
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            Byte[] bytes = br.ReadBytes((int)br.BaseStream.Length);
            foreach (var oneByte in bytes)
            {
                AddByte(new ByteContainer(oneByte, ByteType.Received)); 
            }
            br.Close();
            fs.Close();
        }
        #endregion

        private class DoWorkArguments
        {
            public String filename { get; set; }
        }

        #region ISerializable

        /// <summary>
        /// The keys must match those written in GetObjectData.
        /// </summary>
        public InputBuffer(SerializationInfo info, StreamingContext ctxt)
        {
            this._buffer = (List<ByteContainer>)info.GetValue("Buffer", typeof(List<ByteContainer>));
            this._lineIndexes = (List<int>)info.GetValue("LineIndexes", typeof(List<int>));
            this._useLines = info.GetBoolean("UseLines");
            mutex = new Object();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("Buffer", this._buffer);
            info.AddValue("LineIndexes", this._lineIndexes);
            info.AddValue("UseLines", this._useLines);
        }
        #endregion
    }
}
