using System;
using System.Windows.Forms;
using Win32;

namespace LanvoTro
{
    /// <summary>
    /// Hooks an existing control's window handle so its scroll messages are adjusted before the
    /// control's own handling runs.
    /// </summary>
    class DisableSmoothScroll : NativeWindow
    {
        // Constructor
        public DisableSmoothScroll(IntPtr hWnd)
        {
            AssignHandle(hWnd);
        }

        // Listen for operating system messages
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Vertical scroll message
                case Win32Constants.WM_VSCROLL:
                    // Low byte 4 is SB_THUMBPOSITION. Only a thumb release is snapped to whole
                    // lines; every other scroll request passes through unchanged.
                    if (((int)m.WParam.ToInt64() & 0xff) == 4)
                    {
                        //have to round size here otherwise scrollbar will not move properly, 
                        //it will always jump some specifc amounts of pixels
                        var lineHeight = (uint)TextRenderer.MeasureText("A", Control.FromHandle(m.HWnd).Font).Height;
                        uint pos = (uint)((int)m.WParam.ToInt64()) >> 16;

                        //this is where we will end up, we have to make sure its alligned with a line
                        pos = pos / lineHeight * lineHeight;

                        //calculate values you would have to send for SB_THUMBPOSITION msg that would result in
                        //top of the thumb being change to point pos
                        pos <<= 16;    //move the position back to the high word
                        pos &= 0xffff0000;    //we need low WORD to be zero (MAKEWPARAM macro)

                        m.WParam = (IntPtr)(pos | ((int)m.WParam.ToInt64() & 0xff));

                        base.WndProc(ref m);
                    }
                    else
                    {
                        base.WndProc(ref m);                        
                    }
                    break;
                // Mouse wheel scroll message
                case Win32Constants.WM_MOUSEWHEEL:
                    // This block converts the delta value to be either +1 or -1.
                    // The wheel delta is in the high word. A 64-bit wParam can be above int's range,
                    // so its low 32 bits are taken.
                    int value = (int)m.WParam.ToInt64() >> 16;
                    // A standard notch of 120 becomes -1 and -120 becomes +1; 240 gives -2.
                    value = -1 * value / 120; // Make the scroll value equal to +1 or -1
                    // The message is not passed to base, so the control's own wheel scrolling
                    // never runs. EM_SCROLL takes the action in wParam: SB_LINEDOWN (1) for a
                    // positive value, SB_LINEUP (0) otherwise.
                    Win32Functions.SendMessage(m.HWnd, Win32Constants.EM_SCROLL, (IntPtr)(value > 0 ? 1 : 0), IntPtr.Zero);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
