using System;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Interface that offers universal link for communication between IPP devices.
    /// </summary>
    public interface IIppLink : IDisposable
    {
        /// <summary>
        /// Opens link for sending and receiving.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes link for sending and receiving.
        /// </summary>
        void Close();

        /// <summary>
        /// Writes byte buffer to writable link.
        /// </summary>
        /// <param name="buffer">Byte buffer to write.</param>
        /// <param name="offset">Where in buffer to start writing.</param>
        /// <param name="count">How many bytes to write.</param>
        void Write(byte[] buffer, int offset, int count);

        /// <summary>
        /// Reads byte buffer from readable link.
        /// </summary>
        /// <param name="buffer">Byte buffer where to read.</param>
        /// <param name="offset">Where in buffer to start reading.</param>
        /// <param name="count">How many bytes to read.</param>
        /// <returns>How many bytes have been actually read from link.</returns>
        int Read(byte[] buffer, int offset, int count);

        /// <summary>
        /// How many bytes are available for reading.
        /// </summary>
        int BytesToRead { get; }

        /// <summary>
        /// Gets recommended read buffer size.
        /// </summary>
        int RecommendedReadBufferSize { get; }

        /// <summary>
        /// Gets recommended write buffer size.
        /// </summary>
        int RecommendedWriteBufferSize { get; }

        /// <summary>
        /// Event occurs when data is received.
        /// </summary>
        event EventHandler DataReceived;
    }
}
