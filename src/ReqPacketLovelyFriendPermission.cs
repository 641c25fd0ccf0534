/// <summary>Agrees (1) to the lovely-friend feature, or withdraws (0).</summary>
[System.Serializable]
public class ReqPacketLovelyFriendPermission : ReqPacketBase
{
    public int is_agree_friend;
}
