/// <summary>
/// Users-info request; NetRequestUsersInfo fills in is_subscription_status just before sending it.
/// </summary>
[System.Serializable]
public class ReqPacketUsersInfo : ReqPacketBase
{
    public string app_users;
    public int is_subscription_status;
}
