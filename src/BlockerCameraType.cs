/// <summary>The camera that a tutorial highlight is placed by.</summary>
public enum BlockerCameraType
{
    Lobby,
    Game,
    GameUI,
    Popup,
    CoinCurrency,
    GretelsTree,
    ChristmasTree,
}
