/*
 * Starts socat to join two raw pseudo-terminals with echo off, reached through the links A and B
 * in a new temporary folder. The program can open one end as a serial port while the test uses the
 * other. Dispose kills socat, waits for it to exit and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Two joined pseudo-terminals made by socat, standing in for a serial cable.
    /// </summary>
    sealed class PtyPair : IDisposable
    {
        /// <summary>
        /// A new GUID for each pair keeps the links of different pairs apart.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Process _socat;

        public PtyPair()
        {
            Directory.CreateDirectory(_folder);
            A = Path.Combine(_folder, "A");
            B = Path.Combine(_folder, "B");
            _socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B) { UseShellExecute = false });
            // socat creates the links after it starts, so the constructor polls for them. WaitFor
            // fails the test if they don't appear within ten seconds.
            Ui.WaitFor(() => File.Exists(A) && File.Exists(B));
        }

        public string A { get; private set; }

        public string B { get; private set; }

        public void Dispose()
        {
            _socat.Kill();
            _socat.WaitForExit();
            // The folder is deleted recursively, and only after socat has exited, so the links go
            // with it.
            Directory.Delete(_folder, true);
        }
    }
}
