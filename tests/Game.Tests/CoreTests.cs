/*
 * Checks core managers. Popups open on a stack and close from the top, server options are applied
 * to ServerDataTable and saved for the next start, and entering the lobby settles the flags an
 * abnormal termination left in PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void PopupsStackAndCloseInOrder()
    {
        var popups = MonoSingleton<PopupManager>.Instance;
        bool firstClosed = false;
        var first = popups.Open(PopupType.PopupQuestTip, true, () => firstClosed = true);
        Assert.Equal(PopupType.PopupQuestTip, popups.CurrentPopupType);
        Assert.IsType<PopupQuestTip>(first);

        var second = popups.Open(PopupType.PopupConnectionLost);
        Assert.IsType<PopupCombination>(second);
        Assert.Equal(PopupType.PopupConnectionLost, popups.CurrentPopupType);
        // Popups lists the stack from the bottom up.
        Assert.Equal(new Popup[] { first, second }, popups.Popups);

        second.OnEventClose();
        Assert.Equal(PopupType.PopupQuestTip, popups.CurrentPopupType);
        // Closing the top popup leaves the one below it open, and that popup's close callback has
        // not run yet.
        Assert.False(firstClosed);

        first.OnEventClose();
        Engine.Frame();
        Assert.Equal(PopupType.PopupNone, popups.CurrentPopupType);
        Assert.True(firstClosed);
        // After a frame, the closed popup's object compares equal to null.
        Assert.True(first == null);

        // The popup type and the class names differ here: PopupAdRemove opens a PopupRemoveAd.
        Assert.IsType<PopupRemoveAd>(popups.Open(PopupType.PopupAdRemove));
    }

    [Fact]
    public void ServerOptionsSetTheirFieldsAndAreKeptForTheNextStart()
    {
        var options = new PacketDataGameInfoSubSpec
        {
            tail_option = new[]
            {
                new PacketDataOption { option_id = "QuestStartLevel", option_value = "30" },
                new PacketDataOption { option_id = "EnableDorteriaCrossPromotion", option_value = "1" },
                new PacketDataOption { option_id = "NoSuchOption", option_value = "1" },
            },
        };
        var table = MonoSingleton<ServerDataTable>.Instance;
        // The unknown option id is skipped without stopping the options that come after it.
        table.UpdateRealTimeOptionTable(options, false);
        Assert.Equal(30, table.QuestStartLevel);
        Assert.True(table.EnableDorteriaCrossPromotion);

        Engine.Reset();
        var restarted = MonoSingleton<ServerDataTable>.Instance;
        // A fresh start holds the default of 12 until LoadTableSpecOption reads the saved 30.
        Assert.Equal(12, restarted.QuestStartLevel);
        restarted.LoadTableSpecOption();
        Assert.Equal(30, restarted.QuestStartLevel);
    }

    [Fact]
    public void EnteringTheLobbySettlesAnAbnormalTerminationAndRearmsTheFlags()
    {
        var player = MonoSingleton<PlayerDataManager>.Instance;
        player.LoadDataAfterFBInitialized();
        int lives = player.LifeCount;
        PlayerPrefs.SetInt("AbnormalTermination", 1);
        PlayerPrefs.SetInt("IsDecreasingLife", 1);
        PlayerPrefs.SetInt("LastPlayedGid", 7);

        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        Engine.Run(0.5f);

        Assert.IsType<SceneLobby>(MonoSingleton<SceneControlManager>.Instance.CurrentScene);
        // The abnormal termination costs one life. The flag is set again for the current run,
        // while the last played gid and the life flag are reset to -1 and 0.
        Assert.Equal(lives - 1, player.LifeCount);
        Assert.Equal(1, PlayerPrefs.GetInt("AbnormalTermination", 0));
        Assert.Equal(-1, PlayerPrefs.GetInt("LastPlayedGid", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("IsDecreasingLife", 1));
    }
}
