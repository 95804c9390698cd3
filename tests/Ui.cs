/*
 * Runs the window tests on one long-lived STA thread, fed through a queue, so tests run one at a
 * time and in order. An exception from a test is rethrown on the calling thread. On that thread,
 * helpers install a Windows Forms synchronization context, show controls or the main window, and
 * poll conditions while pumping messages. Other helpers reach non-public members by reflection and
 * answer dialogs from timers that fire inside the dialog's own modal loop. A test calls Run or
 * RunMainForm, then Show or StartMainForm, then WaitFor.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LanvoTro;
using LanvoTro.Properties;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the window tests on one thread of their own, whose message loop also completes the
    /// views' background workers.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// The consumer thread takes one action at a time from this queue, so tests never overlap
        /// on the UI thread.
        /// </summary>
        private static readonly BlockingCollection<Action> Tests = new BlockingCollection<Action>();

        static Ui()
        {
            // Nothing ever completes the collection, so this loop never ends. Marking the thread
            // as background lets the process exit anyway.
            Thread thread = new Thread(() =>
            {
                foreach (Action test in Tests.GetConsumingEnumerable())
                {
                    test();
                }
            });
            thread.IsBackground = true;
            // Windows Forms windows and dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            // Set on the UI thread and read only after done.Wait returns, which orders the write
            // before the read.
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Tests.Add(() =>
                {
                    try
                    {
                        test();
                    }
                    catch (Exception e)
                    {
                        // Capture keeps the original stack trace for the rethrow on the caller's
                        // thread.
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                // Blocks the caller until the queued test has finished, so the event is disposed
                // only after the UI thread has set it.
                done.Wait();
            }
            if (error != null)
            {
                error.Throw();
            }
        }

        public static void UseMessageLoop()
        {
            // Applies only to the calling thread, so it must run on the UI thread. Posted
            // continuations and worker completions then come back through this thread's message
            // pump.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Checks every 10 ms for up to 10 seconds. DoEvents lets posted callbacks and painting
            // run between checks.
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checks once more, so a condition that became true on the last pass still passes, and
            // a timeout shows up as a failed assertion.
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

        /// <summary>
        /// The main window as the program starts it, from the settings as they stand.
        /// </summary>
        public static MainForm StartMainForm()
        {
            UseMessageLoop();
            MainForm form = new MainForm();
            form.Show();
            // Handles the messages that Show queued, so the window has finished loading before the
            // test touches it.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs a test on the main window started from the default settings, and closes the
        /// window after it.
        /// </summary>
        public static void RunMainForm(Action<MainForm> test)
        {
            Run(() =>
            {
                // Puts the saved settings back to their defaults, so one test's choices don't
                // carry over into the next.
                Settings.Default.Reset();
                MainForm form = StartMainForm();
                try
                {
                    test(form);
                }
                finally
                {
                    // Runs in finally, so the window closes even when the test fails.
                    form.Close();
                }
            });
        }

        public static void OpenEthernet(MainForm form, int port)
        {
            form.comboBox_Port.Text = "Ethernet";
            form.textBox_Host.Text = "localhost";
            form.numericUpDown_EthPort.Value = port;
            // The button's text changing to "Close" confirms that the link opened.
            form.button_OpenClose.PerformClick();
            Assert.Equal("Close", form.button_OpenClose.Text);
        }

        public static object Field(object target, string name)
        {
            // GetField returns null for an unknown name, so a wrong name ends in
            // NullReferenceException.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Call(object target, string name, params object[] args)
        {
            // Invoke wraps any exception from the method in TargetInvocationException.
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// Acts on the dialog of the given type once it is shown.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on this thread's message loop, so it keeps firing while
            // a modal dialog blocks the test. It must be started before the dialog is opened.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    // Stopped before act runs, so a tick that arrives during act can't handle the
                    // same dialog a second time.
                    timer.Stop();
                    act(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next file dialog with the given path (Mono's dialog: the second combo box
        /// holds the file name).
        /// </summary>
        public static void ChooseFile(string path)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // Found by the runtime type's name and its visibility, since the dialog's class is
                // not referenced here.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    // ElementAt throws if the dialog has fewer than two combo boxes.
                    dialog.Controls.OfType<ComboBox>().ElementAt(1).Text = path;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                }
            };
            timer.Start();
        }
    }
}
