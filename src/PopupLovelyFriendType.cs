/// <summary>The tabs of the lovely-friend popup.</summary>
public enum PopupLovelyFriendType
{
    Request,
    Receive,
    Friend,
}
