/// <summary>How the screen changes over while a scene loads: a colour fade, or the loading screen with a tip.</summary>
public enum SceneChangeEffect
{
    Color,
    LoadingTip,
}
