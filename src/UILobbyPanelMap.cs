/// <summary>The lobby map; IsInitialize set to false makes it rebuild its level balls and profiles.</summary>
public class UILobbyPanelMap
{
    public static bool IsInitialize;
}
