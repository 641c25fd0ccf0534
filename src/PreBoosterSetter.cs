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
    }

    public PreBoosterUI[] preBoosterUI;
}
