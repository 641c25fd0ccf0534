/// <summary>The lobby icons that LobbyManager places and shows, in their order on the map.</summary>
public enum LobbyIconType
{
    Quest,
    StepSpin,
    SweetGarden,
    OnecoinChallenge,
    RemoveAd,
    EventSpin,
}
