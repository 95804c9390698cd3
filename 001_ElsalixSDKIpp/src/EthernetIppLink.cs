/*
 * Carries bytes over a TCP connection to the host and port given at construction. Open connects
 * and starts a background thread that reads the socket into a shared byte list and raises
 * DataReceived after each chunk. Callers drain that list with Read, which does not wait for data.
 * Write sends on the same socket and, like the reader, reconnects after a failure. clientLocker
 * guards replacing and closing the TcpClient, receivedDataLocker guards the list, and Close must
 * run before the link can be opened again.
 */
using System.Linq;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System;
using System.IO;

namespace Elsalix.SDK.Ipp
{
  public class EthernetIppLink : IIppLink, IDisposable
  {
    /// <summary>
    /// 1460 * 32 is 46,720 bytes per read; the socket buffers are set to twice this.
    /// </summary>
    private const int READ_BUFFER_SIZE = 1460 * 32;
    private const int WRITE_BUFFER_SIZE = 1460 * 32;

    private bool disposed = false;
    private TcpClient tcpClient;
    private object clientLocker = new object();
    private object receivedDataLocker = new object();

    private string hostNameOrAddress;
    private int portNumber;
    private Thread receivingThread;

    private List<byte> receivedData;

    private object closeLocker = new object();
    private bool isCloseRequest;
    /// <summary>
    /// Read by the reading thread and by Write, and set by Open and Close, so it has its own lock.
    /// </summary>
    private bool IsCloseRequest
    {
      get
      {
        lock (closeLocker)
        {
          return isCloseRequest;
        }
      }

      set
      {
        lock (closeLocker)
        {
          isCloseRequest = value;
        }
      }
    }

    private void SetupTcpClient()
    {
      tcpClient = new TcpClient(hostNameOrAddress, portNumber);
      // NoDelay false leaves Nagle's algorithm on, so small writes may be combined before they are
      // sent.
      tcpClient.NoDelay = false;
      tcpClient.ReceiveBufferSize = 2 * READ_BUFFER_SIZE;
      tcpClient.SendBufferSize = 2 * WRITE_BUFFER_SIZE;      
    }

    /// <summary>
    /// Runs on the thread started by Open. Any read failure, including the peer closing, leads to a
    /// 100 ms pause and then, under clientLocker, either an exit when a close was requested or a
    /// reconnect when the socket is no longer connected.
    /// </summary>
    private void ReceivingData()
    {
      byte[] buffer = new byte[READ_BUFFER_SIZE];

      while (true)
      {
        int received = 0;
        try
        {
          received = tcpClient.GetStream().Read(buffer, 0, buffer.Length);
          // Read returning 0 means the peer closed. The client is closed so that the catch below
          // replaces it.
          if (received == 0)
          {
            tcpClient.Close();
            throw new IOException("Connection closed by the peer");
          }
        }
        catch (System.Exception)
        {
          Thread.Sleep(100);

          lock (clientLocker)
          {
            if (IsCloseRequest || tcpClient == null)
            {
              break;
            }

            // A host that cannot be reached is tried again on the next pass of the loop.
            if (!tcpClient.Connected)
            {
              tcpClient.Close();
              try
              {
                SetupTcpClient();
              }
              catch (SocketException)
              {
              }
            }
          }
        }
        // DataReceived is raised on this thread after receivedDataLocker is released, so a handler
        // can call Read; a slow handler delays the next socket read.
        if (received > 0)
        {
          lock (receivedDataLocker)
          {
            receivedData.AddRange(buffer.Take(received));
          }
          OnDataReceived(EventArgs.Empty);
        }
      }
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          Close();
        }
        disposed = true;
      }
    }

    protected virtual void OnDataReceived(EventArgs e)
    {
      if (DataReceived != null)
      {
        DataReceived(this, e);
      }
    }

    public event EventHandler DataReceived;

    public int BytesToRead
    {
      get 
      {
        lock (receivedDataLocker)
        {
          return receivedData.Count;
        }
      }
    }

    public int RecommendedReadBufferSize
    {
      get
      {
        return READ_BUFFER_SIZE;
      }
    }

    public int RecommendedWriteBufferSize
    {
      get
      {
        return WRITE_BUFFER_SIZE;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// IsCloseRequest is set before the client is closed, so the reader's catch sees it and stops.
    /// Joining outside clientLocker avoids a deadlock with that catch block. A Close called on the
    /// reading thread, from a DataReceived handler, does not join itself.
    /// </summary>
    public void Close()
    {
      lock (clientLocker)
      {
        if (tcpClient == null)
        {
          return;
        }
        IsCloseRequest = true;
        tcpClient.Close();
      }

      if (receivingThread != Thread.CurrentThread)
      {
        receivingThread.Join();
      }

      // Clearing tcpClient after the join lets a later Open create a fresh connection and thread.
      lock (clientLocker)
      {
        tcpClient = null;
      }
    }

    /// <summary>
    /// Does nothing while a client exists. If connecting throws, tcpClient stays null and no thread
    /// starts, so Open can be tried again.
    /// </summary>
    public void Open()
    {
      lock (clientLocker)
      {
        if (tcpClient == null)
        {
          IsCloseRequest = false;

          lock (receivedDataLocker)
          {
            receivedData.Clear();
          }

          SetupTcpClient();

          receivingThread = new Thread(ReceivingData);
          receivingThread.IsBackground = true;
          receivingThread.Start();
        }
      }
    }

    /// <summary>
    /// Takes up to count bytes from the front of the list and returns how many were copied, 0 when
    /// nothing has arrived. For example, with 10 bytes queued and count 4 it returns 4 and leaves
    /// 6.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
      lock (receivedDataLocker)
      {
        int received = System.Math.Min(count, receivedData.Count);

        System.Array.Copy(receivedData.Take(count).ToArray(), 0, buffer, offset, received);

        receivedData.RemoveRange(0, received);

        return received;
      }
    }

    /// <summary>
    /// Tries the send up to three times. After a failure it waits 100 ms and reconnects if the
    /// socket is down; a close in progress, a link never opened or a third failure ends in the
    /// IOException below. A reconnect error from SetupTcpClient is not caught here and leaves Write
    /// directly.
    /// </summary>
    public void Write(byte[] buffer, int offset, int count)
    {
      int maxNumberOfSendTries = 3;
      while (maxNumberOfSendTries-- > 0)
      {
        try
        {
          tcpClient.GetStream().Write(buffer, offset, count);
        }
        catch (System.Exception)
        {
          Thread.Sleep(100);

          lock (clientLocker)
          {
            if (IsCloseRequest || tcpClient == null)
            {
              break;
            }

            if (!tcpClient.Connected)
            {
              tcpClient.Close();
              SetupTcpClient();
            }
          }
          continue;
        }
        return;
      }

      throw new IOException("Could not write to socket");
    }

    /// <summary>
    /// Only stores the target; no connection is made until Open is called.
    /// </summary>
    public EthernetIppLink(string hostNameOrAddress, int portNumber)
    {
      receivedData = new List<byte>(WRITE_BUFFER_SIZE * 5);
      this.hostNameOrAddress = hostNameOrAddress;
      this.portNumber = portNumber;
    }
  }
}
