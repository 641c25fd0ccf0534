/// <summary>
/// Request and response packets for the help request; the response reports an error whenever its
/// m_LEVEL_SEND payload does.
/// </summary>
[System.Serializable]
public class ReqPacketReqHelpLevel : ReqPacketBase
{    
    public string s_uid;
	public string action_type;
    public string send_type;
	public int gid;
    public int i_uid_cnt;
}

[System.Serializable]
public class ResPacketReqHelpLevel : ResPacketBase, IPacketBaseError 
{		
    public PacketDataSendMessageInfo m_LEVEL_SEND;
	
    public bool IsError()
    {
	    return m_LEVEL_SEND.IsError();
    }
}
