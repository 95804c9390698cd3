using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the window tests' background workers through the test thread's message loop.
    /// </summary>
    static class Ui
    {
        public static void UseMessageLoop()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        public static Form Show(params Control[] controls)
        {
            UseMessageLoop();
            Form form = new Form();
            form.ClientSize = new System.Drawing.Size(400, 300);
            form.Controls.AddRange(controls);
            form.Show();
            return form;
        }
    }
}
