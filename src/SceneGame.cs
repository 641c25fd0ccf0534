using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stand-in for the game scene, which SceneType.Game loads. The puzzle board is in none of these
/// scripts and is not written: this scene plays the frame around it. It shows the level of
/// MapData.main, its moves and the boosters in play (GameMain.main, CPanelGameUI), and its
/// handlers stand for what the board reports: OnBoardMove (a move made), OnBoardCleared (the
/// level cleared with its score and stars), OnBoardUseBooster (a booster used),
/// OnBoardTokenFound (a one-coin-challenge token picked up) and OnBoardOutOfMoves (the moves ran
/// out).
/// </summary>
public class SceneGame : SceneClass
{
    /// <summary>The moves of a level, which the board's level data would give.</summary>
    public const int LevelMoveCount = 20;
    /// <summary>The moves that the +3 pre-booster adds.</summary>
    public const int PrePlusMoveCount = 3;
    /// <summary>How long the clear message shows before the lobby comes back.</summary>
    public const float ClearMessageTime = 1.5f;

    public Text TextLevel;
    public Text TextMoves;
    public CPanelGameUI panelGameUI;

    public override void Awake()
    {
        base.Awake();
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        GameMain.main = new GameMain();
        MapData.main.orgMoveCount = LevelMoveCount;
        MapData.main.moveCount = LevelMoveCount;
        for (int i = 0; i < player.markPreBooster.Length; i++)
        {
            Booster.BoosterType type = player.enablePreBoosterIndexes[i];
            if (!player.markPreBooster[i] || player.BoosterCount[(int)type] <= 0)
            {
                continue;
            }
            player.BoosterCount[(int)type] = player.BoosterCount[(int)type] - 1;
            GameMain.main.UsedBoosterCount[(int)type]++;
            GameMain.main.UsedBoosterCountForSync[(int)type]++;
            if (type == Booster.BoosterType.PrePlusMove)
            {
                MapData.main.moveCount += PrePlusMoveCount;
            }
        }
        player.SaveBoosterData();
        GameMain.main.MoveCount = MapData.main.moveCount;
        TextLevel.text = MapData.main.gid.ToString();

        // The scene's booster buttons, one for each booster the board offers, in both layouts.
        CPanelGameUI.BoosterUI[] buttons = new CPanelGameUI.BoosterUI[player.enableBoosterIndexes.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = new GameObject(player.enableBoosterIndexes[i].ToString()).AddComponent<CPanelGameUI.BoosterUI>();
            buttons[i].transform.SetParent(panelGameUI.transform, false);
            buttons[i].boosterType = player.enableBoosterIndexes[i];
        }
        panelGameUI.varPortrait.boosterUI = buttons;
        panelGameUI.varLandscape.boosterUI = buttons;
        panelGameUI.UpdateTextBoosterCount();
    }

    void Update()
    {
        TextMoves.text = GameMain.main.MoveCount.ToString();
    }

    public override void OnSceneHideEnd()
    {
        GameMain.main = null;
        enabled = false;
    }

    /// <summary>A move made on the board; from the first one, leaving the level unfinished costs a life.</summary>
    public void OnBoardMove()
    {
        if (GameMain.main.IsLevelEnd || GameMain.main.MoveCount <= 0)
        {
            return;
        }
        GameMain.main.MoveCount--;
        if (GameMain.main.IsDecreaseLife())
        {
            PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsDecreasingLife), 1);
            PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.LastPlayedGid), MapData.main.gid);
        }
        else if (MapData.main.mapGameType == MapGameType.OneCoinClear && !GameMain.main.IsLevelEnd)
        {
            // A challenge level left unfinished fails the challenge at the next start.
            PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsResetOneCoinChallenge), 1);
            PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.LastPlayedGid), MapData.main.gid);
        }
        if (GameMain.main.MoveCount == 0)
        {
            OnBoardOutOfMoves();
        }
    }

    /// <summary>The board is cleared with a score and its stars (1 to 3): the score is kept, here and on the server, and the lobby comes back.</summary>
    public void OnBoardCleared(int score, int star)
    {
        if (GameMain.main.IsLevelEnd)
        {
            return;
        }
        int gid = MapData.main.gid;
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        if (MapData.main.mapGameType == MapGameType.OneCoinClear)
        {
            NetRequestGameEnd.Request(EndLevel(1, score), star, OnNetworkCompleteGameEnd);
            ContentsEventManager occ = MonoSingleton<ContentsEventManager>.Instance;
            MonoSingleton<AppEventManager>.Instance.SendAppEventOneCoinLevelSucceed(occ.GetOCCLevel(gid), true, GameMain.main.MoveCount);
            if (occ.OCCClearProcess(gid))
            {
                // The challenge is cleared: its final reward shows, then the lobby.
                PopupOneCoinChallengeReward reward = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupOneCoinChallengeReward, true, () => MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby)) as PopupOneCoinChallengeReward;
                reward.SetData(true);
                return;
            }
            StartCoroutine(ShowClearMessage());
            return;
        }
        if (MapData.main.mapGameType == MapGameType.DailyBonus)
        {
            EndDailyBonusLevel(EndLevel(1, score), star);
            return;
        }
        player.IncreaseSequenceWinCountForReducingMove(gid);
        player.UpdateLevelScore(gid, score, star);
        bool online = !MonoSingleton<NetworkManager>.Instance.IsOfflineGameStart;
        NetRequestGameEnd.Request(EndLevel(1, score), star, OnNetworkCompleteGameEnd);
        if (online)
        {
            PacketAddStar.Request(gid, star);
        }
        StartCoroutine(ShowClearMessage());
    }

    /// <summary>The board uses a booster: one the player has, else one bought with coins on the server (refused when the coins are short).</summary>
    public void OnBoardUseBooster(Booster.BoosterType type)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        if (player.BoosterCount[(int)type] > 0)
        {
            player.BoosterCount[(int)type] = player.BoosterCount[(int)type] - 1;
            player.SaveBoosterData();
            CountUsedBooster(type);
            return;
        }
        ReqPacketUseItem req = new ReqPacketUseItem();
        req.gid = MapData.main.gid;
        req.target_id = MonoSingleton<ServerDataTable>.Instance.GetBoosterItemIndex(type);
        NetRequestUseItem.Request(req, res =>
        {
            if (res != null && res.m_USE_ITEM != null && !res.IsError())
            {
                player.SetCoin(res.m_USE_ITEM.myinfo.coin);
                CountUsedBooster(type);
            }
        });
    }

    void CountUsedBooster(Booster.BoosterType type)
    {
        GameMain.main.UsedBoosterCount[(int)type]++;
        GameMain.main.UsedBoosterCountForSync[(int)type]++;
        panelGameUI.UpdateTextBoosterCount();
    }

    /// <summary>The board picks up a one-coin-challenge token.</summary>
    public void OnBoardTokenFound()
    {
        MonoSingleton<ContentsEventManager>.Instance.AddToken();
    }

    /// <summary>The moves ran out: the game over popup offers more moves, a retry or the lobby; a challenge level or the daily bonus level ends.</summary>
    public void OnBoardOutOfMoves()
    {
        if (GameMain.main.IsLevelEnd)
        {
            return;
        }
        GameMain.main.MoveCount = 0;
        if (MapData.main.mapGameType == MapGameType.DailyBonus)
        {
            EndDailyBonusLevel(EndLevel(0, 0), 0);
            return;
        }
        Popup popup = MonoSingleton<PopupManager>.Instance.Open(GameMain.main.GetGameOverPoupupType(), false);
        if (popup is PopupOneCoinChallengeFail)
        {
            // A lost challenge level ends the challenge's run.
            int gid = MapData.main.gid;
            NetRequestGameEnd.Request(EndLevel(0, 0), 0, OnNetworkCompleteGameEnd);
            MonoSingleton<AppEventManager>.Instance.SendAppEventOneCoinLevelSucceed(MonoSingleton<ContentsEventManager>.Instance.GetOCCLevel(gid), false, 0);
            ((PopupOneCoinChallengeFail)popup).SetPopup(true);
            MonoSingleton<ContentsEventManager>.Instance.OCCFailProcess(gid, false);
        }
    }

    /// <summary>The daily bonus level ends: its gifts (the stars, none when lost) are kept in the week's history, and the week shows.</summary>
    void EndDailyBonusLevel(ReqPacketGameEnd req, int gifts)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        NetRequestDailyBonusLevelEnd.Request(req);
        player.SaveDailyBonusLevelPlayDateToToday();
        player.SaveDailyBonusLevelHistory(Mathf.Min(gifts, PopupDailyBonusLevelReward.MaxRewardBox));
        if (gifts > 0 && MonoSingleton<AmazonMissionManager>.Instance.IsChallenging())
        {
            MonoSingleton<AmazonMissionManager>.Instance.SetMissionComplete(MomentType.ClearDailyBonusLevel);
        }
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupDailyBonusLevelEnd, true, () => MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby));
    }

    /// <summary>The level is lost: the server and the win streak hear of it and a life is lost; a retry opens the level's start again, else the lobby comes back.</summary>
    public void FailLevel(bool retry)
    {
        if (GameMain.main.IsLevelEnd)
        {
            return;
        }
        int gid = MapData.main.gid;
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        player.ResetSequenceWinCountForReducingMove(gid);
        NetRequestGameEnd.Request(EndLevel(0, 0), 0, OnNetworkCompleteGameEnd);
        player.DecreaseLife(AppEventManager.PlayerAction.Level_Failed, gid);
        if (retry)
        {
            MapData.main = new MapData(gid) { mapGameType = MapData.main.mapGameType };
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameStart);
        }
        else
        {
            MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        }
    }

    /// <summary>Ends the level (result 1 cleared, 0 lost): leaving it no longer costs a life.</summary>
    ReqPacketGameEnd EndLevel(int result, int score)
    {
        GameMain.main.IsLevelEnd = true;
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsDecreasingLife), 0);
        PlayerPrefs.SetInt(LocalDataString.GetString(StringIndex.IsResetOneCoinChallenge), 0);
        ReqPacketGameEnd req = new ReqPacketGameEnd();
        req.gid = MapData.main.gid;
        req.result = result;
        req.score = score;
        req.move = MapData.main.moveCount - GameMain.main.MoveCount;
        req.is_item = System.Array.Exists(GameMain.main.UsedBoosterCountForSync, count => count > 0) ? 1 : 0;
        return req;
    }

    void OnNetworkCompleteGameEnd(ResPacketGameEnd res)
    {
        if (res != null && res.m_GAME_END != null && !res.IsError())
        {
            MonoSingleton<PlayerDataManager>.Instance.myInfo = res.m_GAME_END.myinfo;
            MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_GAME_END.myinfo.coin);
        }
    }

    /// <summary>The clear message, then the map the level came from: the challenge's or the lobby.</summary>
    IEnumerator ShowClearMessage()
    {
        SceneType back = MapData.main.mapGameType == MapGameType.OneCoinClear ? SceneType.OneCoinChallenge : SceneType.Lobby;
        Popup popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameMessageClear, true, () => MonoSingleton<SceneControlManager>.Instance.LoadScene(back));
        yield return new WaitForSeconds(ClearMessageTime);
        MonoSingleton<PopupManager>.Instance.Close(popup);
    }
}
