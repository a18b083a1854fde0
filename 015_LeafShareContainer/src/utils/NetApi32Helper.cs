using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

using Leaf.Security;
using RallaLix.Model.utils;

namespace LeafShareContainer.utils
{
	/// <summary>
	/// Windows (SMB) folder shares through netapi32: listing and adding them and setting who may
	/// use them, and the shared folder's NTFS permissions through advapi32.
	/// </summary>
	public abstract class NetApi32Helper
	{
		private const int MAX_PREFERRED_LENGTH = -1;
		private const uint STYPE_DISKTREE = 0;
		private const int ACCESS_READ = 0x01;
		private const int ACCESS_ALL = 0x7F;
		private const int SE_FILE_OBJECT = 1;
		private const int DACL_SECURITY_INFORMATION = 4;
		/// <summary>Share permissions: Full Control and Read, for Everyone.</summary>
		private const string SHARE_FULL_SDDL = "D:(A;;0x1f01ff;;;WD)";
		private const string SHARE_READ_SDDL = "D:(A;;0x1200a9;;;WD)";

		[StructLayout(LayoutKind.Sequential)]
		private struct SHARE_INFO_1501
		{
			public int shi1501_reserved;
			public IntPtr shi1501_security_descriptor;
		}

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetShareEnum(string servername, int level, out IntPtr bufptr, int prefmaxlen, out int entriesread, out int totalentries, ref int resume_handle);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetShareAdd(string servername, int level, ref SHARE_INFO_2 buf, out int parm_err);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetShareSetInfo(string servername, string netname, int level, ref SHARE_INFO_1501 buf, out int parm_err);

		[DllImport("netapi32.dll")]
		internal static extern int NetApiBufferFree(IntPtr Buffer);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetNamedSecurityInfo(string pObjectName, int ObjectType, int SecurityInfo, out IntPtr ppsidOwner, out IntPtr ppsidGroup, out IntPtr ppDacl, out IntPtr ppSacl, out IntPtr ppSecurityDescriptor);

		[DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int SetNamedSecurityInfo(string pObjectName, int ObjectType, int SecurityInfo, IntPtr psidOwner, IntPtr psidGroup, byte[] pDacl, IntPtr pSacl);

		[DllImport("advapi32.dll")]
		private static extern int GetSecurityDescriptorLength(IntPtr pSecurityDescriptor);

		/// <param name="host">The computer; null for this one.</param>
		/// <returns>Its shares by share name (SHARE_INFO_2); empty when they can't be listed.</returns>
		public static Hashtable GetShareFolderList(string host)
		{
			Hashtable shares = new Hashtable();
			IntPtr buf;
			int read, total, resume = 0;
			if (NetShareEnum(host, 2, out buf, MAX_PREFERRED_LENGTH, out read, out total, ref resume) != 0)
				return shares;

			IntPtr item = buf;
			for (int i = 0; i < read; i++)
			{
				SHARE_INFO_2 info = (SHARE_INFO_2)Marshal.PtrToStructure(item, typeof(SHARE_INFO_2));
				shares[info.shi2_netname] = info;
				item = new IntPtr(item.ToInt64() + Marshal.SizeOf(typeof(SHARE_INFO_2)));
			}
			NetApiBufferFree(buf);
			return shares;
		}

		/// <summary>
		/// Shares a folder under the given name.
		/// </summary>
		/// <param name="write">Write access where the computer uses share-level security.</param>
		/// <param name="netId">The network the share is made for (Windows keeps no such field).</param>
		public static NetError AddShareFolder(string host, string path, string name, string remark, bool write, string netId)
		{
			SHARE_INFO_2 info = new SHARE_INFO_2();
			info.shi2_netname = name;
			info.shi2_type = STYPE_DISKTREE;
			info.shi2_remark = remark;
			info.shi2_permissions = write ? ACCESS_ALL : ACCESS_READ;
			info.shi2_max_uses = -1;
			info.shi2_path = path;
			int parm_err;
			return (NetError)NetShareAdd(host, 2, ref info, out parm_err);
		}

		/// <summary>
		/// Lets everyone change the folder and what is in it (NTFS), so that the share
		/// permissions alone decide; nothing happens when the folder's security can't be read.
		/// </summary>
		public static void SetSecurityAttr(string path)
		{
			IntPtr owner, group, dacl, sacl, sd;
			if (GetNamedSecurityInfo(path, SE_FILE_OBJECT, DACL_SECURITY_INFORMATION, out owner, out group, out dacl, out sacl, out sd) != 0)
				return;
			byte[] bytes = new byte[GetSecurityDescriptorLength(sd)];
			Marshal.Copy(sd, bytes, 0, bytes.Length);
			Marshal.FreeHGlobal(sd);

			CommonSecurityDescriptor descriptor = new CommonSecurityDescriptor(true, false, bytes, 0);
			descriptor.DiscretionaryAcl.AddAccess(AccessControlType.Allow, new SecurityIdentifier(WellKnownSidType.WorldSid, null),
				(int)FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None);
			byte[] acl = new byte[descriptor.DiscretionaryAcl.BinaryLength];
			descriptor.DiscretionaryAcl.GetBinaryForm(acl, 0);
			SetNamedSecurityInfo(path, SE_FILE_OBJECT, DACL_SECURITY_INFORMATION, IntPtr.Zero, IntPtr.Zero, acl, IntPtr.Zero);
		}

		/// <summary>
		/// Sets the share's permissions: everyone may read, and with write also change.
		/// </summary>
		public static void SetPermissionsAttr(string shareName, bool write)
		{
			RawSecurityDescriptor descriptor = new RawSecurityDescriptor(write ? SHARE_FULL_SDDL : SHARE_READ_SDDL);
			byte[] bytes = new byte[descriptor.BinaryLength];
			descriptor.GetBinaryForm(bytes, 0);

			GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				SHARE_INFO_1501 info = new SHARE_INFO_1501();
				info.shi1501_security_descriptor = pin.AddrOfPinnedObject();
				int parm_err;
				NetShareSetInfo(null, shareName, 1501, ref info, out parm_err);
			}
			finally
			{
				pin.Free();
			}
		}
	}
}
