using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start of a level: shows the level of MapData.main and its pre-boosters; Play starts the
/// level on the server and loads the game scene. Without a life the heart shop opens instead.
/// Opened over the game scene (a retry), closing it without playing goes back to the lobby.
/// </summary>
public class PopupGameStart : Popup
{
    public GameObject buttonPlay;
    public Text TextLevel;
    public Text TextRank;

    bool isStarting;

    void Awake()
    {
        if (!GetComponent<PreBoosterSetter>())
        {
            gameObject.AddComponent<PreBoosterSetter>();
        }
    }

    public override void Start()
    {
        base.Start();
        TextLevel.text = MapData.main.gid.ToString();
        NetRequestGameRank.Request(MapData.main.gid, OnNetworkCompleteGameRank);
    }

    /// <summary>The best scores of the level among the player and the friends, highest first.</summary>
    void OnNetworkCompleteGameRank(ResPacketGameRank res)
    {
        if (res == null || res.m_GAME_RANK == null || res.m_GAME_RANK.rank == null)
        {
            return;
        }
        List<string> lines = new List<string>();
        foreach (PacketDataRankInfo rank in res.m_GAME_RANK.rank)
        {
            lines.Add(lines.Count + 1 + ". " + rank.uid + " " + rank.score);
        }
        TextRank.text = string.Join("\n", lines.ToArray());
    }

    public void OnEventButtonGamePlay()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        MapGameType gameType = MapData.main.mapGameType;
        if (gameType == MapGameType.Normal && player.LifeCount <= 0 && !player.IsUnlimitLife())
        {
            OnEventClose();
            MonoSingleton<UIManager>.Instance.OpenLifePopup();
            return;
        }
        GetComponent<PreBoosterSetter>().MarkPreBoosters();
        MonoSingleton<UIManager>.Instance.ShowLoading();
        // Each kind of level starts through its own command.
        if (gameType == MapGameType.OneCoinClear)
        {
            NetRequestOneCoinChallengeStart.Request(MapData.main.gid, MonoSingleton<ContentsEventManager>.Instance.occInfo.oid, res => OnNetworkCompleteGameStart(res != null && res.IsError(), null));
        }
        else if (gameType == MapGameType.DailyBonus)
        {
            NetRequestDailyBonusLevelStart.Request(MapData.main.gid, res => OnNetworkCompleteGameStart(res != null && res.IsError(), res == null ? null : res.m_GAME_DAILY_BONUS_START));
        }
        else
        {
            NetRequestGameStart.Request(MapData.main.gid, res => OnNetworkCompleteGameStart(res != null && res.IsError(), res == null ? null : res.m_GAME_START));
        }
    }

    /// <summary>A refused start keeps the popup; without the server the level is played offline.</summary>
    void OnNetworkCompleteGameStart(bool refused, PacketDataGameStart start)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        if (refused)
        {
            return;
        }
        if (start != null)
        {
            MonoSingleton<PlayerDataManager>.Instance.myInfo = start.myinfo;
            MonoSingleton<PlayerDataManager>.Instance.SetCoin(start.myinfo.coin);
            AppEventManager.m_TempBox.prevGamePlayCount = Mathf.Max(0, start.og.try_count);
            AppEventManager.m_TempBox.prevGameClearCount = start.og.success_count;
            AppEventManager.m_TempBox.prevGameFailCount = start.og.fail_count;
            AppEventManager.m_TempBox.prevGameStar = start.og.star_point;
            AppEventManager.m_TempBox.prevGameBestScore = start.og.best_score;
        }
        AppEventManager.m_TempBox.sessionGamePlayCount++;
        MonoSingleton<AppEventManager>.Instance.SendAppEventLevelStart(MapData.main.gid,
            AppEventManager.m_TempBox.prevGamePlayCount,
            AppEventManager.m_TempBox.prevGameClearCount,
            AppEventManager.m_TempBox.prevGameFailCount,
            AppEventManager.m_TempBox.prevGameStar,
            AppEventManager.m_TempBox.prevGameBestScore);
        isStarting = true;
        OnEventClose();
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Game, SceneChangeEffect.LoadingTip);
    }

    public override void OnEventClose()
    {
        base.OnEventClose();
        if (!isStarting && MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game)
        {
            MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
        }
    }
}
