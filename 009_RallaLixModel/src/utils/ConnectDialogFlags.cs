/*
 * Combinable option bits for a connect dialog; Persist and NotPersist are separate bits.
 */
using System;

namespace RallaLix.Model.utils {
    [Flags]
    public enum ConnectDialogFlags {
        ReadOnlyPath    = 0x00000001,
        UseMru = 0x00000004,
        HideBox = 0x00000008,
        Persist = 0x00000010,
        NotPersist = 0x00000020
    }
}
