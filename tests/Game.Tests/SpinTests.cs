using UnityEngine;
using Xunit;

public class SpinTests : GameTest
{
    static PopupManager Popups => MonoSingleton<PopupManager>.Instance;
    static PlayerDataManager Player => MonoSingleton<PlayerDataManager>.Instance;

    [Fact]
    public void AStepSpinGivesTheServersDrawAndStartsTheNextStepsWait()
    {
        LogIn();
        Engine.Run(0.5f);
        MonoSingleton<QuestManager>.Instance.ResetQuest();
        MonoSingleton<LobbyManager>.Instance.iconStepSpin.OnPressButtonStepSpinReward();
        var popup = (PopupStepSpinReward)Popups.CurrentPopup;
        Engine.Frame();
        popup.OnPressSpin();
        RunUntil(() => Popups.CurrentPopupType == PopupType.PopupRewardItems);

        Assert.Equal(2, Player.stepSpinCount);
        Assert.InRange(Player.GetStepSpinRemainTimeSec(), 1180f, 1200f);
        Assert.Equal(1, MonoSingleton<QuestManager>.Instance.m_QuestUserData.Find(q => q.index == 1).progress);

        ResPacketStepSpin again = null;
        NetRequestStepSpin.Request(2, res => again = res);
        RunUntil(() => again != null);
        Assert.True(again.IsError());
    }
}
