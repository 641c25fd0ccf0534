using UnityEngine.UI;

/// <summary>The one-coin challenge's reward: the mid reward on the way, or the final one.</summary>
public class PopupOneCoinChallengeReward : Popup
{
    public Text TextDesc;

    public void SetData(bool isFinalReward)
    {
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextDesc, isFinalReward ? "Popup_OCC_Reward_Final" : "Popup_OCC_Reward_Mid");
    }
}
