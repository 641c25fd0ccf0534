/// <summary>What a row of the lovely-friend list offers.</summary>
public enum ItemLovelyFriendType
{
    Request,
    Receive,
    Confirm,
    Complete,
}
