/*
 * Managed mirror of the Win32 BINDINFO structure, laid out sequentially so fields marshal in
 * declared order. Strings go as pointers to wide strings, the storage and security members as
 * embedded structs, and punk as an IUnknown pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace RallaLix.Model.utils {
	[StructLayout(LayoutKind.Sequential)]
	public struct BINDINFO {
		/// <summary>
		/// Win32 expects cbSize to hold the structure's size before the struct is passed.
		/// </summary>
		[MarshalAs(UnmanagedType.U4)]
		public uint cbSize;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szExtraInfo;
		[MarshalAs(UnmanagedType.Struct)]
		public STGMEDIUM stgmedData;
		[MarshalAs(UnmanagedType.U4)]
		public uint grfBindInfoF;
		[MarshalAs(UnmanagedType.U4)]
		public uint dwBindVerb;
		[MarshalAs(UnmanagedType.LPWStr)]
		public string szCustomVerb;
		[MarshalAs(UnmanagedType.U4)]
		public uint cbstgmedData;
		[MarshalAs(UnmanagedType.U4)]
		public uint dwOptions;
		[MarshalAs(UnmanagedType.U4)]
		public uint dwOptionsFlags;
		[MarshalAs(UnmanagedType.U4)]
		public uint dwCodePage;
		[MarshalAs(UnmanagedType.Struct)]
		public SECURITY_ATTRIBUTES securityAttributes;
		public Guid iid;
		[MarshalAs(UnmanagedType.IUnknown)]
		public object punk;
		[MarshalAs(UnmanagedType.U4)]
		public uint dwReserved;
	}
}
