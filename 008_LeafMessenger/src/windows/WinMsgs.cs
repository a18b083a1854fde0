namespace LeafMessenger.windows
{
	/// <summary>
	/// The window messages and system commands the chat window handles.
	/// </summary>
	public enum WinMsgs
	{
		WM_CLOSE = 0x0010,
		WM_QUERYENDSESSION = 0x0011,
		WM_ENDSESSION = 0x0016,
		WM_SHOWWINDOW = 0x0018,
		WM_SYSCOMMAND = 0x0112,
		WM_VSCROLL = 0x0115,
		SC_RESTORE = 0xF120
	}
}
