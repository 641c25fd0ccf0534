using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward list popup: shows the items just granted, each with its icon and count, and closes
/// on Claim. The items are already the player's when it opens; it only shows them.
/// </summary>
public class PopupRewardItems : Popup
{
    public GameObject claimButton;
    public Text TextTitle;
    public Text TextDesc;
    public GameObject[] ObjRewardItems;
    public Image[] ImageRewardIcons;
    public Text[] TextRewardCounts;

    public void SetData(RewardItemData[] items)
    {
        for (int i = 0; i < ObjRewardItems.Length; i++)
        {
            bool shown = items != null && i < items.Length && items[i] != null;
            ObjRewardItems[i].SetActive(shown);
            if (shown)
            {
                ImageRewardIcons[i].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite(items[i].item_index);
                TextRewardCounts[i].text = PlayerDataManager.GetRewardCountValue(items[i].item_index, items[i].value);
            }
        }
    }

    public void SetData(ServerItemIndex itemIndex, int count)
    {
        SetData(new RewardItemData[] { new RewardItemData(itemIndex, count) });
    }

    /// <summary>A reward given by its server item index; a timed item's count is its seconds.</summary>
    public void SetData(int itemIndex, int count, int buffTime)
    {
        SetData((ServerItemIndex)itemIndex, buffTime > 0 ? buffTime : count);
    }

    /// <summary>The coin spin: the wheel's coins go to the next step spin, so only the coin icon shows.</summary>
    public void SetDataForCoinSpin()
    {
        SetData(ServerItemIndex.Coin, 0);
        TextRewardCounts[0].text = "Coin Spin";
    }

    public void SetDataForCoupon(int amount, ServerSeasonEventType eventType, int couponGrade)
    {
        SetData(ServerItemIndex.Coupon, amount);
        if (eventType == ServerSeasonEventType.BlackFriday)
        {
            ImageRewardIcons[0].sprite = MonoSingleton<UIManager>.Instance.GetServerRewardBlackFridayCouponSprite(couponGrade);
        }
    }

    /// <summary>The league rewards, with the league, rank and cookies they were earned with.</summary>
    public void SetDataForLeagueOnly(RewardItemData[] items, int league, int rank, int cookie)
    {
        SetData(items);
        TextDesc.text = "League " + league + " - Rank " + rank + " - " + cookie + " Cookies";
    }

    public void OnPressClaim()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        OnEventClose();
    }
}
