/*
 * Bit flags for a data notification; each value is a distinct power of two, so they combine.
 */
using System;
namespace RallaLix.Model.utils {
	[Flags]
	public enum BSCF {
		FirstDataNotification = 0x00000001,
		IntermediateDataNotification = 0x00000002,
		LastDataNotification = 0x00000004,
		DataFullyAvailable = 0x00000008,
		AvailableDataSizeUnknown = 0x00000010
	}
}
