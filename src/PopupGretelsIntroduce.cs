/*
 * Popup whose enter button loads the GretelsTree scene using the loading-tip transition effect.
 */
using UnityEngine;

public class PopupGretelsIntroduce : Popup
{
    public PopupGretelsIntroduce()
    {
    }

    public void OnClickEnter()
    {
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.GretelsTree, SceneChangeEffect.LoadingTip, default(Color));
    }
}
