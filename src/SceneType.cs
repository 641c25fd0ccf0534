/// <summary>The scenes of the game; SceneControlManager loads the one whose class is "Scene" + this name.</summary>
public enum SceneType
{
    Title,
    Lobby,
    Game,
    GretelsTree,
    ChristmasTree,
    OneCoinChallenge,
}
