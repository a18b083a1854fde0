/*
 * Flag set for building a context menu; CMF_NORMAL is zero, so test it by equality, and
 * CMF_RESERVED covers the high 16 bits.
 */
using System;

namespace RallaLix.Model.utils {
    [Flags]
    public enum CMF : uint {
        CMF_NORMAL          = 0x00000000,
        CMF_DEFAULTONLY     = 0x00000001,
        CMF_VERBSONLY       = 0x00000002,
        CMF_EXPLORE         = 0x00000004,
        CMF_NOVERBS         = 0x00000008,
        CMF_CANRENAME       = 0x00000010,
        CMF_NODEFAULT       = 0x00000020,
        CMF_INCLUDESTATIC   = 0x00000040,
        CMF_RESERVED        = 0xffff0000

    }
}
