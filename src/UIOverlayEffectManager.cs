/*
 * Runs each reward effect as a coroutine on this single instance. After the optional delay, it
 * spawns PrefabRewardEffect under this object and gives it the reward's icon from UIManager. It
 * then moves the effect upward over 0.8 s, destroys it, and calls onComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>Plays the effect of a reward flying up to the top menu over every screen.</summary>
public class UIOverlayEffectManager : MonoSingleton<UIOverlayEffectManager>
{
    public GameObject PrefabRewardEffect;

    public void ShowGetRewardEffect(ServerItemIndex itemIndex)
    {
        ShowGetRewardEffect(itemIndex, null, 0f);
    }

    public void ShowGetRewardEffect(ServerItemIndex itemIndex, Action onComplete, float delay)
    {
        StartCoroutine(ProcessRewardEffect(itemIndex, onComplete, delay));
    }

    IEnumerator ProcessRewardEffect(ServerItemIndex itemIndex, Action onComplete, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        GameObject effect = Instantiate(PrefabRewardEffect, transform);
        effect.GetComponentInChildren<Image>().sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(itemIndex);
        // Screen.height / 2 is integer pixels used as a local y under this object; a height of
        // 1920 gives 960. The 0.8 s wait below matches the tween.
        effect.transform.DOLocalMove(new Vector3(0, Screen.height / 2, 0), 0.8f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.8f);
        Destroy(effect);
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
