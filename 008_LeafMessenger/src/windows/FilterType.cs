namespace LeafMessenger.windows
{
	/// <summary>
	/// The messages the history dialog lists: none (dialog closed), all, incoming or outgoing.
	/// </summary>
	public enum FilterType
	{
		None,
		All,
		Incoming,
		Outgoing
	}
}
