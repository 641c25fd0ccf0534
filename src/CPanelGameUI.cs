using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's interface over the board: the booster buttons, in a portrait and a landscape
/// layout. Instance is null while no level is played.
/// </summary>
public class CPanelGameUI : MonoBehaviour
{
    /// <summary>A booster button with its count.</summary>
    public class BoosterUI : MonoBehaviour
    {
        public Booster.BoosterType boosterType;
        public Transform CenterPosition;
        public Text TextCount;
        public bool isUsing;

        /// <summary>Selects the booster, or drops it, for the next touch on the board.</summary>
        public void UseBooster(bool isUse)
        {
            isUsing = isUse;
        }

        public void UpdateTextBoosterCount()
        {
            TextCount.text = ((int)MonoSingleton<PlayerDataManager>.Instance.BoosterCount[(int)boosterType]).ToString();
        }
    }

    /// <summary>One layout of the booster buttons.</summary>
    [System.Serializable]
    public class LayoutVariables
    {
        public BoosterUI[] boosterUI;
    }

    public static CPanelGameUI Instance;

    public LayoutVariables varPortrait = new LayoutVariables();
    public LayoutVariables varLandscape = new LayoutVariables();

    void Awake()
    {
        Instance = this;
    }

    public void UpdateTextBoosterCount()
    {
        foreach (LayoutVariables layout in new[] { varPortrait, varLandscape })
        {
            foreach (BoosterUI ui in layout.boosterUI)
            {
                ui.UpdateTextBoosterCount();
            }
        }
    }

    /// <summary>Shows the booster's count as 0, as the tutorial that hands out a free one does.</summary>
    public void UpdateTextBoosterCountZero(Booster.BoosterType boosterType)
    {
        foreach (LayoutVariables layout in new[] { varPortrait, varLandscape })
        {
            foreach (BoosterUI ui in layout.boosterUI)
            {
                if (ui.boosterType == boosterType)
                {
                    ui.TextCount.text = "0";
                }
            }
        }
    }

    /// <summary>Gives the boosters bought during the level, shown flying to their buttons.</summary>
    public void ThrowPurchasedBoosterItemEffect(SpawnStringEffectType effectType, int boosterType, int count, AppEventManager.ItemEarnedBy earnedBy)
    {
        MonoSingleton<PlayerDataManager>.Instance.IncreaseBoosterData((Booster.BoosterType)boosterType, count, earnedBy);
        UpdateTextBoosterCount();
    }
}
