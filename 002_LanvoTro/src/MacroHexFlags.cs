using System;

namespace LanvoTro
{
    /// <summary>
    /// One bit per macro slot 0..9 (slot i is 1 &lt;&lt; i); a set bit sends that macro parsed as hex.
    /// </summary>
    [Flags]
    public enum MacroHexFlags
    {
        None = 0,
        Macro_0 = 1 << 0,
        Macro_1 = 1 << 1,
        Macro_2 = 1 << 2,
        Macro_3 = 1 << 3,
        Macro_4 = 1 << 4,
        Macro_5 = 1 << 5,
        Macro_6 = 1 << 6,
        Macro_7 = 1 << 7,
        Macro_8 = 1 << 8,
        Macro_9 = 1 << 9
    }
}
