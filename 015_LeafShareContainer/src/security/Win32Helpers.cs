using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using LeafShareContainer.utils;

namespace Leaf.System.Utils
{
	/// <summary>
	/// The local account calls the folder sharing needs: the Guest account (network access to the
	/// shares) through netapi32, and account rights through the LSA (advapi32).
	/// </summary>
	public abstract class Win32Helpers
	{
		private const int UF_ACCOUNTDISABLE = 0x0002;
		private const int POLICY_CREATE_ACCOUNT = 0x0010;
		private const int POLICY_LOOKUP_NAMES = 0x0800;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct USER_MODALS_INFO_2
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			public string usrmod2_domain_name;
			public IntPtr usrmod2_domain_id;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct USER_INFO_1008
		{
			public int usri1008_flags;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct LSA_OBJECT_ATTRIBUTES
		{
			public int Length;
			public IntPtr RootDirectory;
			public IntPtr ObjectName;
			public int Attributes;
			public IntPtr SecurityDescriptor;
			public IntPtr SecurityQualityOfService;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct LSA_UNICODE_STRING
		{
			public ushort Length;
			public ushort MaximumLength;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Buffer;
		}

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetUserModalsGet(string servername, int level, out IntPtr bufptr);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetUserGetInfo(string servername, string username, int level, out IntPtr bufptr);

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		private static extern int NetUserSetInfo(string servername, string username, int level, ref USER_INFO_1008 buf, out int parm_err);

		[DllImport("advapi32.dll")]
		private static extern uint LsaOpenPolicy(IntPtr SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, int DesiredAccess, out IntPtr PolicyHandle);

		[DllImport("advapi32.dll")]
		private static extern uint LsaAddAccountRights(IntPtr PolicyHandle, byte[] AccountSid, LSA_UNICODE_STRING[] UserRights, int CountOfRights);

		[DllImport("advapi32.dll")]
		private static extern uint LsaRemoveAccountRights(IntPtr PolicyHandle, byte[] AccountSid, bool AllRights, LSA_UNICODE_STRING[] UserRights, int CountOfRights);

		[DllImport("advapi32.dll")]
		private static extern uint LsaClose(IntPtr PolicyHandle);

		/// <summary>
		/// The (localized) name of this computer's Guest account: the account of the computer's
		/// domain with the well-known Guest RID. Null when the account database can't be read.
		/// </summary>
		public static string GetGuestAccountName()
		{
			IntPtr buf;
			if (NetUserModalsGet(null, 2, out buf) != 0)
				return null;
			try
			{
				USER_MODALS_INFO_2 info = (USER_MODALS_INFO_2)Marshal.PtrToStructure(buf, typeof(USER_MODALS_INFO_2));
				SecurityIdentifier guest = new SecurityIdentifier(WellKnownSidType.AccountGuestSid, new SecurityIdentifier(info.usrmod2_domain_id));
				string name = guest.Translate(typeof(NTAccount)).Value;
				return name.Substring(name.IndexOf('\\') + 1);
			}
			finally
			{
				NetApi32Helper.NetApiBufferFree(buf);
			}
		}

		/// <summary>
		/// Enables or disables a local account; nothing happens when it can't be read.
		/// </summary>
		public static void EnableAccount(string account, bool enable)
		{
			IntPtr buf;
			if (NetUserGetInfo(null, account, 1008, out buf) != 0)
				return;
			USER_INFO_1008 info = (USER_INFO_1008)Marshal.PtrToStructure(buf, typeof(USER_INFO_1008));
			NetApi32Helper.NetApiBufferFree(buf);

			if (enable)
				info.usri1008_flags &= ~UF_ACCOUNTDISABLE;
			else
				info.usri1008_flags |= UF_ACCOUNTDISABLE;
			int parm_err;
			NetUserSetInfo(null, account, 1008, ref info, out parm_err);
		}

		/// <summary>
		/// Gives (add) or takes away an account right such as "SeNetworkLogonRight"; nothing
		/// happens when the local security policy can't be opened.
		/// </summary>
		public static void SetRemoveRight(string account, string right, bool add)
		{
			LSA_OBJECT_ATTRIBUTES attributes = new LSA_OBJECT_ATTRIBUTES();
			IntPtr policy;
			if (LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_CREATE_ACCOUNT | POLICY_LOOKUP_NAMES, out policy) != 0)
				return;
			try
			{
				SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
				byte[] sidBytes = new byte[sid.BinaryLength];
				sid.GetBinaryForm(sidBytes, 0);

				LSA_UNICODE_STRING[] rights = new LSA_UNICODE_STRING[1];
				rights[0].Buffer = right;
				rights[0].Length = (ushort)(right.Length * 2);
				rights[0].MaximumLength = (ushort)((right.Length + 1) * 2);

				if (add)
					LsaAddAccountRights(policy, sidBytes, rights, 1);
				else
					LsaRemoveAccountRights(policy, sidBytes, false, rights, 1);
			}
			finally
			{
				LsaClose(policy);
			}
		}
	}
}
