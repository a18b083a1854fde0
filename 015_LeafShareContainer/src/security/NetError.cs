namespace Leaf.Security
{
	/// <summary>
	/// What NetApi32Helper.AddShareFolder gives back: the netapi32 NetShareAdd result, named for
	/// the message the share editor shows for it.
	/// </summary>
	public enum NetError
	{
		NERR_Success = 0,
		ERROR_ACCESS_DENIED = 5,
		/// <summary>NERR_DuplicateShare: the share name is already in use.</summary>
		ERROR_DUP_NAME = 2118,
		/// <summary>NERR_UnknownDevDir: the device or folder does not exist.</summary>
		ERROR_ALREADY_SHARED = 2116,
		/// <summary>NERR_PasswordTooShort.</summary>
		ERROR_PASSWORD_TOO_SHORT = 2245
	}
}
