using System.Collections;
using UnityEngine;

/// <summary>
/// The behaviour at the root of each scene. SceneControlManager calls OnSceneShow once the scene
/// is loaded and the hide calls while it is replaced; the currency calls set the top menu for it.
/// </summary>
public class SceneClass : MonoBehaviour
{
    public virtual void Awake()
    {
    }

    public virtual void SetCoinCurrencyUI()
    {
    }

    public virtual void SetCouponCurrencyUI()
    {
    }

    public virtual void SetCookieCurrencyUI()
    {
    }

    public virtual IEnumerator OnSceneShow()
    {
        yield break;
    }

    public virtual void OnSceneHideStart()
    {
    }

    public virtual void OnSceneHideEnd()
    {
    }
}
