using UnityEngine;

/// <summary>The start of a level: Play starts the level of MapData.main.</summary>
public class PopupGameStart : Popup
{
    public GameObject buttonPlay;

    public void OnEventButtonGamePlay()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        OnEventClose();
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Game, SceneChangeEffect.LoadingTip);
    }
}
