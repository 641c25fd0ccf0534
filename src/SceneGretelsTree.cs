using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garden (Gretel's tree): the player plants a tree with star candy, waters it step by step,
/// and opens the fruits that each step bears.
/// </summary>
public class SceneGretelsTree : SceneClass
{
    public const string TutorialKey = "GretelsTreeTutorial";

    public static bool isRainShower;

    public Camera UICamera;
    public CanvasScaler UICanvasScalar;
    public GameObject ButtonTreePlantOrGrow;
    public GameObject[] ButtonFruits;
    public GameObject ObjWaterCurrency;
    public GameObject ObjStarCandyCurrency;

    /// <summary>The garden opens at its level.</summary>
    public static bool IsEnableContents()
    {
        return MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.GretelsTreeContentsOpenLevel;
    }

    /// <summary>The player can act in the garden: plant, or water with the water it has.</summary>
    public static bool IsEnableUserAction()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        return IsEnableContents() && (player.CurrentTreeDepth == 0 || player.WaterCount > 0);
    }

    /// <summary>Marks the garden's first tutorial to be played on the next visit.</summary>
    public static void SetTutorial()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(TutorialKey, false);
    }

    public override IEnumerator OnSceneShow()
    {
        AppEventManager.Instance.SendAppEventGretelsTreeEntered();
        yield break;
    }

    public void SetWaterCurrencyMenuLayer(bool isOverPopup)
    {
        ObjWaterCurrency.SetActive(true);
    }

    public void SetStarCandyCurrencyMenuLayer(bool isOverPopup)
    {
        ObjStarCandyCurrency.SetActive(true);
    }

    /// <summary>With no tree planted the tree list opens; otherwise the tree is watered one step.</summary>
    public void OnPressButtonTreePlantOrGrow()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        if (player.CurrentTreeDepth == 0)
        {
            PopupTreeList popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupTreeList) as PopupTreeList;
            if (popup)
            {
                popup.Init(false);
            }
            return;
        }
        TreeObjectSpecData tree = player.GetCurrentTreeData();
        int step = MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased();
        if (step >= tree.StepDatas.Length - 1)
        {
            return;
        }
        int cost = tree.StepDatas[step].GrowWaterCost;
        if (player.WaterCount < cost)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack);
            return;
        }
        player.DecreaseWater(cost);
        player.GrowGretelsTree();
    }

    /// <summary>Plants the tree: the garden starts at its first step.</summary>
    public void PlantTree(int treeCode)
    {
        MonoSingleton<PlayerDataManager>.Instance.SetGretelsTreeStatus(treeCode, 1);
    }

    /// <summary>Gives the reward of an opened fruit.</summary>
    public void ReceiveCompleteFruitsReward(TreeFruitReward reward)
    {
        MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)reward.rewardItemIndex, reward.rewardValue, AppEventManager.ItemEarnedBy.Other_Reward);
    }

    /// <summary>A rain shower waters the tree for free until the next step.</summary>
    public void TurnOnRainShower()
    {
        isRainShower = true;
    }
}
