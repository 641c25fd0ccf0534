/*
 * Other code reaches this single instance through MonoSingleton<UIManager>.Instance. Each frame
 * Update copies the balances from PlayerDataManager into the top menu texts, so changes show
 * without events; the coupon text is the exception while isWaitingToUpdateForCouponEffect is set.
 * The menu layer methods switch a menu on and make it the last child of its parent, which draws it
 * above its siblings. Popups open through PopupManager, some a frame late through a coroutine, and
 * the coin effect also plays as a coroutine on this object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The interface that stays over every scene: the currency menus at the top (coins, lives,
/// coupons, cookies) kept up to date with the player's data, the loading overlay, the coin effect,
/// the shared sprites and fonts, and the openers of the shop popups.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// The order matters, because SetCouponCurrencyMenuLayer casts the value to an index into
    /// couponPositions. With the default array, Position1 picks (-300, 0, 0) and Position3 picks
    /// (300, 0, 0).
    /// </summary>
    public enum CouponPositionType
    {
        Position1,
        Position2,
        Position3,
    }

    public static string AdvertisingID = string.Empty;

    public Camera CoinCurrencyCamera;
    public GameObject ObjCoinCurrency;
    public GameObject ObjCouponCurrency;
    public GameObject ObjCookieCurrency;
    public GameObject ObjCoinShopTag;
    public GameObject ObjLoading;
    public Text TextCoin;
    public Text TextLife;
    public Text TextLifeRemainTime;
    public Text TextCoupon;
    public Text TextCookie;
    public Button ButtonAddCookie;
    /// <summary>
    /// This array can be edited in the Inspector; with fewer than three entries, Position3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Vector3[] couponPositions = { new Vector3(-300, 0, 0), new Vector3(0, 0, 0), new Vector3(300, 0, 0) };

    public Font FontKorean;
    public Font FontSimpledChinese;
    public Font FontDefault;

    public GameObject PrefabLoadingAnimation;
    public GameObject PrefabGetCoinEffect;
    public RawImage profilePlayer;
    public RawImage[] profileUser;

    public Sprite SpriteRewardCoins;
    public Sprite SpriteRewardCoupons;
    public Sprite SpriteRewardStar;
    public Sprite SpriteRewardWater;
    public Sprite SpriteRewardLife;
    public Sprite SpriteRewardItem;
    public Sprite[] leagueTrophy;
    public Sprite[] trophySprites;
    public Sprite[] spriteSeasonEventCharacters;
    public Sprite[] sprRewardCommonSeasonEventCouponSet;
    public Sprite[] sprRewardCommonSeasonEventCouponHighPixel;
    public Sprite[] sprRewardBlackFridayCoupons;
    public Sprite sprRewardChristmasCouponSetForSeasonEvent;
    public Sprite sprRewardCoinSetForSeasonEvent;
    public Sprite sprStepSpinBgCoin;
    public Sprite sprStepSpinBgNormal;
    public Sprite sprStepSpinWheelCoin;
    public Sprite sprStepSpinWheelNormal;

    public TutorialBlockerEvent tutorialBlockerEvent;

    /// <summary>
    /// While this is true, Update leaves TextCoupon alone, so an effect can show its own number.
    /// The flag must be cleared again, or the text stops following the balance.
    /// </summary>
    public bool isWaitingToUpdateForCouponEffect;

    /// <summary>Raised when the device turns to another orientation.</summary>
    public event Action<ScreenOrientation> eventOrientation;

    /// <summary>
    /// The float cast avoids integer division. A 2436x1125 screen gives about 2.17 and counts as
    /// notched, while 1920x1080 gives about 1.78 and does not. In landscape the ratio is below 1,
    /// so the result is always false.
    /// </summary>
    public static bool IsNotchScreen()
    {
        return (float)Screen.height / Screen.width > 2f;
    }

    /// <summary>Logs the coins spent on an item to the attribution log.</summary>
    public static void TuneLogUsedCoin(int coin)
    {
        // Only writes one line to the Unity console, such as "[Tune] used_coin 50" for 50 coins.
        Debug.Log("[Tune] used_coin " + coin);
    }

    void Update()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        TextCoin.text = Utils.GetCurrencyNumberString(player.Coin);
        // Unlimited life changes only this count to "∞". The timer below still compares LifeCount
        // with MaxLifeCount and shows "Full" when LifeCount is at or above the maximum.
        TextLife.text = player.IsUnlimitLife() ? "∞" : player.LifeCount.ToString();
        TextLifeRemainTime.text = player.LifeCount >= player.MaxLifeCount ? "Full" : Utils.GetTimeFormat(player.GetLifeRemainTimeSec());
        if (!isWaitingToUpdateForCouponEffect)
        {
            TextCoupon.text = Utils.GetCurrencyNumberString(player.Coupon);
        }
        TextCookie.text = Utils.GetCurrencyNumberString(player.Cookie);
    }

    public void ShowLoading()
    {
        ObjLoading.SetActive(true);
    }

    public void HideLoading()
    {
        ObjLoading.SetActive(false);
    }

    public void DisableEventSystem()
    {
        EventSystem current = EventSystem.current;
        // The Unity bool test is false for a missing or destroyed EventSystem, so the call then
        // does nothing. While the EventSystem is disabled, no pointer or button input reaches the
        // UI.
        if (current)
        {
            current.enabled = false;
        }
    }

    public void EnableEventSystem()
    {
        EventSystem current = EventSystem.current;
        if (current)
        {
            current.enabled = true;
        }
    }

    /// <summary>Shows the coin menu; over a popup it comes forward so that the popup does not hide it.</summary>
    public void SetCoinCurrencyMenuLayer(bool isOverPopup)
    {
        ObjCoinCurrency.SetActive(true);
        ObjCoinCurrency.transform.SetAsLastSibling();
    }

    public void SetCookieCurrencyMenuLayer(bool isOverPopup)
    {
        ObjCookieCurrency.SetActive(true);
        ObjCookieCurrency.transform.SetAsLastSibling();
    }

    public void SetCouponCurrencyMenuLayer(bool isOverPopup, CouponPositionType position)
    {
        ObjCouponCurrency.SetActive(true);
        ObjCouponCurrency.transform.localPosition = couponPositions[(int)position];
        ObjCouponCurrency.transform.SetAsLastSibling();
    }

    public void HideCoinCurrentMenuLayer()
    {
        ObjCoinCurrency.SetActive(false);
    }

    public void HideCookieCurrentMenuLayer()
    {
        ObjCookieCurrency.SetActive(false);
    }

    public void HideCouponCurrentMenuLayer()
    {
        ObjCouponCurrency.SetActive(false);
    }

    public void SetButtonAddCookieInteractable(bool interactable)
    {
        ButtonAddCookie.interactable = interactable;
    }

    /// <summary>The sale tag on the coin button shows while the player's cohort coin sale runs.</summary>
    public void UpdateCoinShopTag()
    {
        PacketDataCohortSale sale = MonoSingleton<ContentsEventManager>.Instance.cohortSaleInfo;
        // A null sale, or a remain_time of zero or less, hides the tag. Unlike the texts, this is
        // checked only when the method is called, not every frame.
        ObjCoinShopTag.SetActive(sale != null && sale.remain_time > 0);
    }

    public bool IsEnableSubscription()
    {
        return MonoSingleton<ServerDataTable>.Instance.GetSubscriptionData(MonoSingleton<PlayerDataManager>.Instance.subscriptionBuyIdx) != null;
    }

    public Font GetLocalizeFont()
    {
        switch (GlobalSetting.GetSystemLanguage())
        {
            case SystemLanguage.Korean:
                return FontKorean;
            case SystemLanguage.ChineseSimplified:
                return FontSimpledChinese;
            default:
                return FontDefault;
        }
    }

    /// <summary>
    /// isHighPixel changes only the coupon case. Life and UnlimitLifeTime share one sprite, and
    /// every other index gets SpriteRewardItem.
    /// </summary>
    public Sprite GetServerRewardItemTypeSprite(ServerItemIndex itemIndex, bool isHighPixel = false)
    {
        switch (itemIndex)
        {
            case ServerItemIndex.Coin:
                return SpriteRewardCoins;
            case ServerItemIndex.Coupon:
                return isHighPixel ? GetCommonCouponHighPixelSpr() : SpriteRewardCoupons;
            case ServerItemIndex.StarCandy:
                return SpriteRewardStar;
            case ServerItemIndex.Water:
                return SpriteRewardWater;
            case ServerItemIndex.Life:
            case ServerItemIndex.UnlimitLifeTime:
                return SpriteRewardLife;
            default:
                return SpriteRewardItem;
        }
    }

    /// <summary>
    /// r_idx is cast without a range check, so an unknown number falls to the default item sprite.
    /// </summary>
    public Sprite GetServerRewardItemTypeSprite(PacketDataSepcPackageItemList item)
    {
        return GetServerRewardItemTypeSprite((ServerItemIndex)item.r_idx);
    }

    public Sprite GetServerRewardItemTypeSprite(PacketDataSpecSubscriptionItemList item)
    {
        return GetServerRewardItemTypeSprite((ServerItemIndex)item.r_idx);
    }

    /// <summary>The coupon of the running season event, drawn large; the first one when the index is out of range.</summary>
    public Sprite GetCommonCouponHighPixelSpr()
    {
        int index = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex();
        // A negative index, or one at or past Length, falls back to element 0; with 3 sprites,
        // index 5 shows the first one. An empty array throws.
        return index >= 0 && index < sprRewardCommonSeasonEventCouponHighPixel.Length
            ? sprRewardCommonSeasonEventCouponHighPixel[index]
            : sprRewardCommonSeasonEventCouponHighPixel[0];
    }

    public Sprite GetServerRewardBlackFridayCouponSprite(int grade)
    {
        // Clamp keeps grade in range: with 4 sprites, grade -2 gives element 0 and grade 9 gives
        // element 3. An empty array throws.
        return sprRewardBlackFridayCoupons[Mathf.Clamp(grade, 0, sprRewardBlackFridayCoupons.Length - 1)];
    }

    public void OnPopupShopCoin(Button addButton)
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        MonoSingleton<PopupManager>.Instance.OpenPopupShopCoin();
    }

    public void OnPopupShopLife()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        OpenLifePopup();
    }

    public void OpenLifePopup()
    {
        // The as cast gives null when Open returns nothing or another popup type, and the check
        // then skips SetPopup.
        PopupShopLife popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupShopLife) as PopupShopLife;
        if (popup)
        {
            popup.SetPopup();
        }
    }

    /// <summary>Opens the life popup a frame later, once the popup that asked for it has closed.</summary>
    public void DelayOpenLifePopup()
    {
        // The coroutine belongs to this object, so the popup never opens if this GameObject is
        // deactivated or destroyed before the next frame.
        StartCoroutine(OpenNextFrame(OpenLifePopup));
    }

    public void DelayOpenSeasonEventPack()
    {
        StartCoroutine(OpenNextFrame(() =>
        {
            PopupSeasonEventPack popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
            if (popup)
            {
                popup.SetPopup();
            }
        }));
    }

    IEnumerator OpenNextFrame(Action open)
    {
        yield return null;
        open();
    }

    public void OpenInviteAddressBookInviteFriends()
    {
        MonoSingleton<FacebookManager>.Instance.OpenAPIInvitableFriendsList(AppEventManager.InvitePopupAccessedBy.Message_Center);
    }

    /// <summary>Flies a coin effect from the transform to the coin menu, then shows the new balance and calls back.</summary>
    public void ShowGetCoinEffect(Transform from, Vector2 offset, Action onEnd, int coin)
    {
        StartCoroutine(ProcessGetCoinEffect(from, offset, onEnd, coin));
    }

    IEnumerator ProcessGetCoinEffect(Transform from, Vector2 offset, Action onEnd, int coin)
    {
        // The effect is a child of this object and starts at the source's world position plus the
        // offset.
        GameObject effect = Instantiate(PrefabGetCoinEffect, transform);
        effect.transform.position = from.position + (Vector3)offset;
        effect.transform.DOLocalMove(ObjCoinCurrency.transform.localPosition, 1f).SetEase(Ease.InCubic);
        SoundSFX.Play(SFXIndex.GetCoin);
        // The wait matches the 1 s move, so the effect is destroyed as it arrives. The coin text
        // update and onEnd follow about one second after the call.
        yield return new WaitForSeconds(1f);
        Destroy(effect);
        TextCoin.text = Utils.GetCurrencyNumberString(MonoSingleton<PlayerDataManager>.Instance.Coin);
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
