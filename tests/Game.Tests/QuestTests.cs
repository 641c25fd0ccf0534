/*
 * Tests the quest flow. DrawQuests raises the player to the server's quest start level, closes the
 * empty quest list to bring up the fortune cookie, and opens the cookie to draw a set. Progress is
 * fed through Process by quest type. Rewards go through the server, so coin checks wait for the
 * reply.
 */
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    static QuestManager Quests => MonoSingleton<QuestManager>.Instance;

    /// <summary>A player at the quest start level closes the empty list; the fortune cookie draws the quests.</summary>
    static void DrawQuests()
    {
        MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo = MonoSingleton<ServerDataTable>.Instance.QuestStartLevel;
        Popups.Open(PopupType.PopupQuestList).OnEventClose();
        ((PopupFortuneCookie)Popups.CurrentPopup).OnPressButtonOpen();
        Engine.Run(0.5f);
    }

    [Fact]
    public void TheFortuneCookieAfterTheListDrawsTheQuests()
    {
        LogIn();
        Popups.Open(PopupType.PopupQuestList).OnEventClose();
        // Below the start level, closing the empty list leaves no popup, so no cookie is offered.
        Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);

        DrawQuests();
        Assert.Equal(QuestManager.QuestCount, Quests.m_QuestUserData.Count);
        var list = (PopupQuestList)Popups.CurrentPopup;
        Assert.Equal("0/3", list.TextQuestAllClearCount.text);
        list.OnEventClose();
        Assert.Equal(PopupType.PopupNone, Popups.CurrentPopupType);
    }

    [Fact]
    public void ACompleteQuestGivesItsCoinsOnTheServerOnceAndTheAllClearRewardOnce()
    {
        LogIn();
        DrawQuests();
        var player = MonoSingleton<PlayerDataManager>.Instance;
        // The quest with index 1 is the roulette quest, and its position in the drawn list is
        // looked up.
        int spinQuest = Quests.m_QuestUserData.FindIndex(q => q.index == 1);
        Quests.Process(QuestType.RunTheRoulette, false);
        Assert.True(Quests.m_QuestUserData[spinQuest].IsComplete());

        var row = new GameObject("row").AddComponent<ItemsQuestProgressList>();
        row.SetItem(spinQuest);
        row.OnPressGetReward();
        // The quest reward brings the coins from 500 to 550.
        RunUntil(() => player.Coin == 550);
        Assert.True(Quests.m_QuestUserData[spinQuest].isRecvReward);
        // A quest whose reward was already taken refuses a second claim.
        Assert.False(Quests.m_QuestUserData[spinQuest].OnPressClaim(false));

        for (int i = 0; i < 3; i++) Quests.Process(QuestType.RunTheRoulette, false);
        Quests.Process(QuestType.GretelsTreeUseWater, false);
        // One water use is not enough; the all-clear needs the second one.
        Assert.False(Quests.IsAllClear());
        Quests.Process(QuestType.GretelsTreeUseWater, false);
        Quests.RecvAllClearReward();
        Quests.RecvAllClearReward();
        RunUntil(() => player.Coin == 650);
        Engine.Run(1f);
        // The reward is claimed twice but paid once: 550 plus 100 gives 650, and the total is
        // still 650 a second later.
        Assert.Equal(650, player.Coin);
    }

    [Fact]
    public void TheResetButtonDrawsANewSetAndStartsTheCoolTime()
    {
        LogIn();
        DrawQuests();
        Quests.Process(QuestType.RunTheRoulette, false);
        // A last reset time of 0 means the cool time has passed, so a reset is allowed.
        Quests.lastResetTimestamp = 0;
        var list = (PopupQuestList)Popups.CurrentPopup;

        list.OnPressButtonReset();
        ((PopupQuestReset)Popups.CurrentPopup).OnPressButtonReset();
        // Confirming the reset returns to the same list popup instance.
        Assert.Same(list, Popups.CurrentPopup);
        Assert.True(Quests.m_QuestUserData.TrueForAll(q => q.progress == 0));
        Engine.Frame();
        Assert.False(list.ButtonReset.interactable);
        Assert.True(list.TextResetCoolTime.gameObject.activeSelf);
    }
}
