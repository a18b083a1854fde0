namespace RallaLix.Model
{
    /// <summary>
    /// A network member as the other parts see it.
    /// </summary>
    public interface IContactBase
    {
        string UserID { get; }
        string FirstName { get; }
        string LastName { get; }
        string FullName { get; }
        string Email { get; }
        int Status { get; }
        int InviteStatus { get; }
        string IP { get; }
        bool IsConnected { get; }
        IVirtualP2PConn VirtualConn { get; }
    }
}
