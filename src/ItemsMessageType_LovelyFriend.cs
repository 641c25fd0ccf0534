/// <summary>The kinds of lovely-friend message in the message center.</summary>
public enum ItemsMessageType_LovelyFriend
{
    Request,
    Accept,
}
