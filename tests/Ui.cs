using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LanvoTro;
using LanvoTro.Properties;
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

        /// <summary>
        /// The main window as the program starts it, from the default settings.
        /// </summary>
        public static MainForm ShowMainForm()
        {
            UseMessageLoop();
            Settings.Default.Reset();
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static void OpenEthernet(MainForm form, int port)
        {
            form.comboBox_Port.Text = "Ethernet";
            form.textBox_Host.Text = "localhost";
            form.numericUpDown_EthPort.Value = port;
            form.button_OpenClose.PerformClick();
            Assert.Equal("Close", form.button_OpenClose.Text);
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// Acts on the dialog of the given type once it is shown.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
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
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                if (dialog != null)
                {
                    timer.Stop();
                    dialog.Controls.OfType<ComboBox>().ElementAt(1).Text = path;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                }
            };
            timer.Start();
        }
    }
}
