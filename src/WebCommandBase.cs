using UnityEngine;

/// <summary>
/// One request to the game server, as NetworkManager sends it: a form posted to a URL, and what
/// to do with the reply text or the failure. The flags mark the level-play packets, which
/// NetworkManager treats as the switch to and from offline play.
/// </summary>
public abstract class WebCommandBase
{
    public bool IsGameStartPacket;
    public bool IsGameEndPacket;
    public bool IsGameUseItemPacket;

    public string url;
    public WWWForm form;
    public bool showLoading = true;
    public bool inOrder = true;
    public bool retryOnFail = true;

    /// <summary>Hands the reply text to the handler; false when it could not be read.</summary>
    public abstract bool Complete(string text);

    /// <summary>Hands the failure (null) to the handler.</summary>
    public abstract void Fail();
}
