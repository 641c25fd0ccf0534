using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garden (Gretel's tree): the player plants a tree with star candy, waters it step by step,
/// and opens the fruits that each step bears. The scene shows the tree's step, its gauge
/// (GretelsTreeGage), the plant-or-grow button's status (ButtonPlantStatus) and the fruits not yet
/// opened on ButtonFruits.
/// </summary>
public class SceneGretelsTree : SceneClass
{
    public const string TutorialKey = "GretelsTreeTutorial";
    const string PlantedTickKey = "GretelsTreePlantedTick";

    public static bool isRainShower;

    public Camera UICamera;
    public CanvasScaler UICanvasScalar;
    public GameObject ButtonTreePlantOrGrow;
    public GameObject[] ButtonFruits;
    public GameObject ObjWaterCurrency;
    public GameObject ObjStarCandyCurrency;
    public Text TextWaterCount;
    public Text TextStarCandyCount;
    public Text TextTreeStep;
    public GameObject ObjTree;
    public GretelsTreeGage treeGage;
    public ButtonPlantStatus buttonPlantStatus;
    public TreeDepth4AnimationState treeDepth4AnimationState;
    public CharacterAnimationGretel gretel;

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
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        // Water that came by time while the player was away is shown as it arrives.
        if (player.IsShowAutoGetWaterEffect)
        {
            player.IsShowAutoGetWaterEffect = false;
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGetWaterByTime);
        }
        Refresh(false);
        yield break;
    }

    void Update()
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        TextWaterCount.text = player.WaterCount.ToString();
        TextStarCandyCount.text = player.StarCandyCount.ToString();
    }

    public void SetWaterCurrencyMenuLayer(bool isOverPopup)
    {
        ObjWaterCurrency.SetActive(true);
    }

    public void SetStarCandyCurrencyMenuLayer(bool isOverPopup)
    {
        ObjStarCandyCurrency.SetActive(true);
    }

    /// <summary>Whether the tree has grown to its last step with data.</summary>
    static bool IsTreeComplete(TreeObjectSpecData tree, int step)
    {
        return step + 1 >= tree.StepDatas.Length || tree.StepDatas[step + 1] == null;
    }

    /// <summary>Shows the tree's step, its gauge, the button's status and the fruits not yet opened.</summary>
    void Refresh(bool isGrown)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        TextTreeStep.text = player.CurrentTreeDepth.ToString();
        ObjTree.SetActive(player.CurrentTreeDepth > 0);
        if (player.CurrentTreeDepth == 0)
        {
            treeGage.gameObject.SetActive(false);
            buttonPlantStatus.SetStatus(TreeObjectSpecData.MinPlantCost, false, ButtonPlantStatus.Status.Plant);
        }
        else
        {
            TreeObjectSpecData tree = player.GetCurrentTreeData();
            int step = MonoSingleton<ServerDataTable>.Instance.GetCurrentGrowingStepZeroBased();
            treeGage.gameObject.SetActive(true);
            treeGage.Setdata(tree, step, isGrown);
            if (IsTreeComplete(tree, step))
            {
                buttonPlantStatus.SetStatus(0, true, ButtonPlantStatus.Status.End);
            }
            else
            {
                buttonPlantStatus.SetStatus(tree.StepDatas[step].GrowWaterCost, true, player.WaterCount >= tree.StepDatas[step].GrowWaterCost ? ButtonPlantStatus.Status.Enabled : ButtonPlantStatus.Status.DisabledAni);
            }
        }
        for (int i = 0; i < ButtonFruits.Length; i++)
        {
            if (!ButtonFruits[i])
            {
                continue;
            }
            if (i < player.OpenedTreeFruitsRewards.Count)
            {
                ButtonFruits[i].GetComponent<ButtonFruitReward>().SetData(player.OpenedTreeFruitsRewards[i], this);
            }
            else
            {
                ButtonFruits[i].SetActive(false);
            }
        }
    }

    public void OnPressButtonBack()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby, SceneChangeEffect.Color, default(Color));
    }

    /// <summary>
    /// With no tree planted the tree list opens; a grown tree whose fruits are all opened is done
    /// and makes room for the next; otherwise the tree is watered one step.
    /// </summary>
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
        if (IsTreeComplete(tree, step))
        {
            if (player.OpenedTreeFruitsRewards.Count == 0)
            {
                float hours = (Utils.ConvertToTimestamp(DateTime.UtcNow) - PlayerPrefs.GetInt(PlantedTickKey, 0)) / 3600f;
                MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeCompleted(hours, tree.TreeCode);
                player.ResetGretelsTree();
                Refresh(false);
            }
            return;
        }
        int cost = tree.StepDatas[step].GrowWaterCost;
        if (player.WaterCount < cost && !isRainShower)
        {
            PopupGretelsPack pack = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack) as PopupGretelsPack;
            pack.SetPopup(1);
            return;
        }
        if (!isRainShower)
        {
            player.DecreaseWater(cost);
        }
        isRainShower = false;
        player.GrowGretelsTree();
        MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeWatered(step + 1, tree.TreeCode, cost);
        gretel.Play(CharacterAnimationGretel.MoveStateKey.Water);
        BearFruit(tree.StepDatas[step + 1]);
        Refresh(true);
        if (IsTreeComplete(tree, step + 1))
        {
            // On the last step the first two fruits move into the tree's last growth animation.
            treeDepth4AnimationState.SetData(ObjTree, FruitButton(0), FruitButton(1), ButtonFruits[0].transform.localPosition, ButtonFruits[1].transform.localPosition);
            treeDepth4AnimationState.ChangePosition();
        }
    }

    ButtonFruitReward FruitButton(int index)
    {
        return ButtonFruits[index] && ButtonFruits[index].activeSelf ? ButtonFruits[index].GetComponent<ButtonFruitReward>() : null;
    }

    /// <summary>The step reached bears a fruit by its reward probability, its reward drawn by the rewards' weights.</summary>
    void BearFruit(TreeObjectSpecSubData step)
    {
        if (UnityEngine.Random.Range(0, 100) >= step.RewardProb || step.TotalRewardWeight <= 0)
        {
            return;
        }
        int pick = UnityEngine.Random.Range(0, step.TotalRewardWeight);
        foreach (TreeObjectSpecSubRewardData reward in step.RewardDatas)
        {
            pick -= reward.RewardProbWeight;
            if (pick < 0)
            {
                PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
                player.OpenedTreeFruitsRewards.Add(new TreeFruitReward(player.CurrentTreeDepth, reward.RewardTypeIndex, reward.RewardCount));
                player.SaveTreeFruitsData();
                return;
            }
        }
    }

    /// <summary>Plants the tree for its star candy: the garden starts at its first step.</summary>
    public void PlantTree(int treeCode)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        int cost = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue;
        player.DecreaseStarCandy(cost);
        player.SetGretelsTreeStatus(treeCode, 1);
        PlayerPrefs.SetInt(PlantedTickKey, Utils.ConvertToTimestamp(DateTime.UtcNow));
        MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreePlanted(cost, treeCode);
        Refresh(false);
    }

    /// <summary>Gives the reward of an opened fruit: coins through the server, the other items here.</summary>
    public void ReceiveCompleteFruitsReward(TreeFruitReward reward)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        player.OpenedTreeFruitsRewards.Remove(reward);
        player.SaveTreeFruitsData();
        QuestManager.GiveReward((ServerItemIndex)reward.rewardItemIndex, reward.rewardValue, AppEventManager.ItemEarnedBy.Other_Reward);
        MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeReward(reward.step, player.CurrentTreeCode, (ServerItemIndex)reward.rewardItemIndex, reward.rewardValue);
        Refresh(false);
    }

    /// <summary>A rain shower waters the tree for free until the next step.</summary>
    public void TurnOnRainShower()
    {
        isRainShower = true;
    }
}
