/*
 * Popup that, after its base setup runs, plays the water reward effect over the UI.
 */
using UnityEngine;
using DG.Tweening;

public class PopupGetWaterByTime : Popup
{
    public override void Start()
    {
        base.Start();
        MonoSingleton<UIOverlayEffectManager>.Instance.ShowGetRewardEffect(ServerItemIndex.Water, null, 0.0f);
    }
} // PopupGetWaterByTime
