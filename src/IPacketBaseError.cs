/// <summary>A reply that can tell whether the server reported an error.</summary>
public interface IPacketBaseError
{
    bool IsError();
}
