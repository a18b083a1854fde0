namespace LeafModel.p2p
{
    /// <summary>
    /// Events about a member's shares and Xbox link that MainPanel.MPUpdate handles.
    /// </summary>
    public enum ClientP2PMessages
    {
        SharingFile = 100,
        XboxConnected,
        ConnectedXbox,
        DisconnectedXbox,
        WasConnectedXbox,
        WasDisconnectedXbox,
        DoInvite
    }

    /// <summary>
    /// Events about networks, members and connections that MainPanel.MPUpdate handles.
    /// </summary>
    public enum LocalP2PMessages
    {
        ChangeAutoConn = 200,
        AddNetOrMember,
        DeleteNetOrMember,
        ChangeStatus,
        ChangeId,
        DoAutoConnect,
        DoConnDriver,
        RejectConnDriver,
        CloseConnDriver,
        CloseRConnDriver,
        RefOffConnDriver,
        RefROffConnDriver,
        RefErrConnDriver,
        DoReallyConn,
        SetIncomRP2PConn,
        SetIncomRP2PDisConn,
        RecMessage,
        RefErrP2PConn,
        ClearNetworkList,
        NC_ConnectionLost,
        NC_ConnectionRestore
    }

    /// <summary>
    /// Why a member was added or left (the MESSAGE_TYPE of AddNetOrMember/DeleteNetOrMember for a member).
    /// </summary>
    public enum P2P_4A_MESSAGE
    {
        SESSION_ADD_MEMBER,
        SESSION_QUIT,
        SESSION_QUIT_INVITEE
    }

    /// <summary>
    /// How a real P2P connection was made (the RESULT of DoReallyConn).
    /// </summary>
    public enum P2P_4B_RESULT
    {
        Result_Proxy,
        Result_NoProxy
    }

    /// <summary>
    /// Why a network went away (the MESSAGE_TYPE of DeleteNetOrMember for a network).
    /// </summary>
    public enum P2P_4D_MESSAGE
    {
        PM_DELETE_NETWORK,
        PM_DELETE_MEMBER_FOR_LOGGEDUSER
    }
}
