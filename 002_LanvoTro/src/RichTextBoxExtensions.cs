using System;
using System.Windows.Forms;
using Win32;

namespace Utility
{
    public static class RichTextBoxExtensions
    {
        /// <summary>
        /// Index of the first visible line.
        /// </summary>
        public static int GetFirstLine(this RichTextBox rtb)
        {
            return (int)Win32Functions.SendMessage(rtb.Handle, Win32Constants.EM_GETFIRSTVISIBLELINE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Number of whole lines that fit in the control.
        /// </summary>
        public static int GetNumberOfVisibleLines(this RichTextBox rtb)
        {
            return rtb.ClientSize.Height / TextRenderer.MeasureText("A", rtb.Font).Height;
        }

        /// <summary>
        /// Scrolls so that the given line is the first visible one.
        /// </summary>
        public static void EditControlScroll(this RichTextBox rtb, int line)
        {
            Win32Functions.SendMessage(rtb.Handle, Win32Constants.EM_LINESCROLL, IntPtr.Zero, (IntPtr)(line - rtb.GetFirstLine()));
        }
    }
}
