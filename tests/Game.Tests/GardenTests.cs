/*
 * Drives the garden. A player set at the garden's open level, with star candy and water, enters
 * it, plants the first tree from its list, grows the tree with water and opens a ripe fruit's
 * reward through the server. The tests then check the counts, the gauge and the texts. They also
 * check what happens when the server stops or the water runs out, water that came over time, and
 * the plant status button on its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GardenTests : GameTest
{
    /// <summary>A player at the garden's level, with star candy and water, enters the garden.</summary>
    SceneGretelsTree EnterGarden(int water)
    {
        LogIn();
        Engine.Run(0.5f);
        Player.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.GretelsTreeContentsOpenLevel;
        Player.IncreaseStarCandy(10, AppEventManager.ItemEarnedBy.Level_Clear_Reward);
        Player.IncreaseWater(water, AppEventManager.ItemEarnedBy.Other_Reward);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.GretelsTree);
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneGretelsTree);
        Engine.Run(0.5f);
        return (SceneGretelsTree)MonoSingleton<SceneControlManager>.Instance.CurrentScene;
    }

    static void PlantTheFirstTree(SceneGretelsTree garden)
    {
        garden.OnPressButtonTreePlantOrGrow();
        Engine.Frame();
        // Buys the first tree shown in the list that the plant button opened.
        Engine.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).OfType<ItemsTreeList>().First().OnPressBuy();
    }

    [Fact]
    public void TheLobbyShowsTheGardenFromItsLevelAndTheGardensBackButtonReturns()
    {
        LogIn();
        Engine.Run(0.5f);
        Assert.False(MonoSingleton<LobbyManager>.Instance.iconSweetGarden.gameObject.activeSelf);
        Player.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.GretelsTreeContentsOpenLevel;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(SceneGretelsTree.TutorialKey, true);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(0.5f);
        MonoSingleton<LobbyManager>.Instance.iconSweetGarden.OnPressButtonGretelsTree();
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneGretelsTree);
        Engine.Run(1f);
        ((SceneGretelsTree)MonoSingleton<SceneControlManager>.Instance.CurrentScene).OnPressButtonBack();
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneLobby);
    }

    [Fact]
    public void APlantedTreeSpendsStarCandyAndGrowsOnWater()
    {
        var garden = EnterGarden(3);
        PlantTheFirstTree(garden);
        Assert.Equal(1, Player.CurrentTreeDepth);
        // Planting takes 4 of the 10 star candy.
        Assert.Equal(6, Player.StarCandyCount);

        garden.OnPressButtonTreePlantOrGrow();
        Assert.Equal(2, Player.CurrentTreeDepth);
        // Growing takes one water, so 3 leaves 2.
        Assert.Equal(2, Player.WaterCount);
        Engine.Run(3f);
        // After three seconds the gauge shows one sixth, checked to three decimal places.
        Assert.Equal(1f / 6f, garden.treeGage.treeGageSlider.value, 3);
        Assert.Equal("2", garden.TextWaterCount.text);
    }

    /// <summary>Plants and grows the first tree, then opens the candy of its ripe fruit.</summary>
    PopupGretelsRewardCandy OpenTheFirstFruit()
    {
        var garden = EnterGarden(3);
        PlantTheFirstTree(garden);
        garden.OnPressButtonTreePlantOrGrow();
        // Pressing the first fruit opens its candy popup.
        garden.ButtonFruits[0].GetComponent<ButtonFruitReward>().OnPressReward();
        var candy = (PopupGretelsRewardCandy)Popups.CurrentPopup;
        Engine.Frame();
        return candy;
    }

    [Fact]
    public void ARipeFruitOpensThroughTheServerAndItsRewardReachesThePlayer()
    {
        var candy = OpenTheFirstFruit();
        TreeFruitReward fruit = Player.OpenedTreeFruitsRewards.Single();
        candy.OnPressOpen();
        RunUntil(() => Player.OpenedTreeFruitsRewards.Count == 0);
        // The fruit's reward is either coins or water: coins are waited for, while water is
        // checked at once.
        if (fruit.rewardItemIndex == (int)ServerItemIndex.Coin) RunUntil(() => Player.Coin == 480 + fruit.rewardValue);
        else Assert.Equal(2 + fruit.rewardValue, Player.WaterCount);
        // Either way, the coins minus any coin reward come to 480.
        Assert.Equal(480, Player.Coin - (fruit.rewardItemIndex == (int)ServerItemIndex.Coin ? fruit.rewardValue : 0));
    }

    [Fact]
    public void AFruitWhoseOpeningFailsStaysOnTheTree()
    {
        var candy = OpenTheFirstFruit();
        // With the server stopped, the opening fails and connection lost is shown, but the fruit
        // is kept.
        Server.Stop();
        candy.OnPressOpen();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupConnectionLost);
        Assert.Single(Player.OpenedTreeFruitsRewards);
    }

    [Fact]
    public void WithoutWaterThePackOpensAndItsPurchaseFails()
    {
        var garden = EnterGarden(0);
        PlantTheFirstTree(garden);
        garden.OnPressButtonTreePlantOrGrow();
        // With no water, the grow press opens the pack popup.
        var pack = (PopupGretelsPack)Popups.CurrentPopup;
        Engine.Frame();
        pack.OnPressButtonBuy();
        Assert.Equal(PopupType.PopupInAppPurchaseFailed, Popups.CurrentPopupType);
        // The failed purchase leaves the tree at depth 1.
        Assert.Equal(1, Player.CurrentTreeDepth);
    }

    [Fact]
    public void WaterThatCameByTimeIsShownInTheGarden()
    {
        // The last water tick is set 3 × 3600 = 10800 seconds ago, which is enough for one water
        // by the time the garden opens.
        PlayerPrefs.SetInt("WaterTick", Utils.ConvertToTimestamp(System.DateTime.UtcNow) - 3 * 3600);
        var garden = EnterGarden(0);
        Assert.Equal(1, Player.WaterCount);
        Assert.Equal(PopupType.PopupGetWaterByTime, Popups.CurrentPopupType);
    }

    [Fact]
    public void ANewStatusStopsThePendingTransitionOfTheLast()
    {
        var button = new GameObject("button").AddComponent<ButtonPlantStatus>();
        button.SetStatus(3, true, ButtonPlantStatus.Status.Start);
        // Plant is set while Start's transition may still be pending, and after 1.5 seconds the
        // status is still Plant.
        button.SetStatus(3, true, ButtonPlantStatus.Status.Plant);
        Engine.Run(1.5f);
        Assert.Equal(ButtonPlantStatus.Status.Plant, button.CurrentStatus);
    }
}
