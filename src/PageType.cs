/*
 * A flags enum whose only member, Packed, is the bit 64; zero has no name.
 */
using System;

namespace ScourgeBringer
{
    [Flags]
    internal enum PageType
    {
        Packed = 64
    }
}
