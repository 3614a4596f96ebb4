using System;

namespace ScourgeBringer
{
    /// <summary>
    /// Each expedition owns one bit of a uint, Expedition1 at bit 0 through Expedition15 at bit 14.
    /// Combine them with bitwise OR.
    /// </summary>
    [Flags]
    internal enum LogEntry : uint
    {
        None = 0,
        Expedition1 = 0x1,
        Expedition2 = 0x2,
        Expedition3 = 0x4,
        Expedition4 = 0x8,
        Expedition5 = 0x10,
        Expedition6 = 0x20,
        Expedition7 = 0x40,
        Expedition8 = 0x80,
        Expedition9 = 0x100,
        Expedition10 = 0x200,
        Expedition11 = 0x400,
        Expedition12 = 0x800,
        Expedition13 = 0x1000,
        Expedition14 = 0x2000,
        Expedition15 = 0x4000,
        World1Final = 0x8000,
        World2Final = 0x10000,
        World3Final = 0x20000,
        World4Final = 0x40000,
        World5Final = 0x80000,
        World6Final = 0x100000,
        /// <summary>
        /// Count is the next bit, not a tally. Count - 1 = 0x1FFFFF is all fifteen expeditions and
        /// six world finals set together.
        /// </summary>
        Count = 0x200000
    }
}
