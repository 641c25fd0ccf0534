using UnityEngine;
using UnityEngine.UI;

/// <summary>The boosters that can be chosen before a level starts, on the game start popup.</summary>
public class PreBoosterSetter : MonoBehaviour
{
    /// <summary>A pre-booster toggle with its count.</summary>
    public class PreBoosterUI : MonoBehaviour
    {
        public Booster.BoosterType boosterType;
        public Text TextCount;
        public bool isUsing;

        public void UseBooster(bool isUse)
        {
            isUsing = isUse;
        }

        public void UpdatTextBoosterCountZero()
        {
            TextCount.text = "0";
        }

        /// <summary>Selects the booster for the level when the player has one, or drops it.</summary>
        public void OnPressButton()
        {
            UseBooster(!isUsing && MonoSingleton<PlayerDataManager>.Instance.BoosterCount[(int)boosterType] > 0);
        }
    }

    /// <summary>One toggle for each of PlayerDataManager.enablePreBoosterIndexes, in its order.</summary>
    public PreBoosterUI[] preBoosterUI = new PreBoosterUI[3];

    void Awake()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        for (int i = 0; i < preBoosterUI.Length; i++)
        {
            preBoosterUI[i].boosterType = player.enablePreBoosterIndexes[i];
            preBoosterUI[i].TextCount.text = ((int)player.BoosterCount[(int)preBoosterUI[i].boosterType]).ToString();
        }
    }

    /// <summary>Marks the chosen pre-boosters for the level that starts.</summary>
    public void MarkPreBoosters()
    {
        for (int i = 0; i < preBoosterUI.Length; i++)
        {
            MonoSingleton<PlayerDataManager>.Instance.markPreBooster[i] = preBoosterUI[i].isUsing;
        }
    }
}
