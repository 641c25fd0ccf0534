/*
 * Serializable record that ties a growth step to a reward item index and amount; the parameterless
 * constructor leaves all three at zero.
 */
using UnityEngine;

[System.Serializable]
public class TreeFruitReward
{
    public int rewardItemIndex;
    public int rewardValue;
    public int step;

    public TreeFruitReward ()
    {

    }

    public TreeFruitReward (int _step, int _rewardItemIndex, int _rewardValue)
    {
        this.step = _step;
        this.rewardItemIndex = _rewardItemIndex;
        this.rewardValue = _rewardValue;
    }
}
