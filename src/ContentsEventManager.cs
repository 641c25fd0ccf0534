using System;
using UnityEngine;

/// <summary>
/// The timed contents of the lobby: the one-coin challenge (a dungeon of levels that opens when
/// the player has collected its entrance fee in tokens, and must be cleared without failing) and
/// the player's cohort coin sale.
/// </summary>
public class ContentsEventManager : MonoSingleton<ContentsEventManager>
{
    public const int MaxOCCLevelCount = 5;

    const string TokenKey = "OCCTokenCount";
    const string LevelKey = "OCCCurrentLevel";
    const string DungeonOpenKey = "OCCDungeonOpenTime";
    const string ClearKey = "OCCClear";

    PacketDataOneCoinChallenge occ;
    public PacketDataCohortSale cohortSaleInfo;
    [NonSerialized] public SceneOneCoinChallenge OCCScene;

    public bool IsOpeningPopupRewardMid;
    public int IngameCoupon;

    int occInfoTime;

    public bool isThereMidReward
    {
        get { return occInfo != null && occInfo.middle_reward_count > 0; }
    }

    public int EntranceFee
    {
        get { return occInfo != null ? occInfo.max_token : 0; }
    }

    /// <summary>The player is inside the dungeon: it opened and its time has not run out.</summary>
    public bool EnterDungeon
    {
        get { return IsOpeningOCCDungeon(); }
    }

    bool occInfoRequested;

    /// <summary>
    /// The running challenge as the server describes it; null while none runs. It is asked of the
    /// server (the challenge's start without a level) where it is first needed after the login.
    /// </summary>
    public PacketDataOneCoinChallenge occInfo
    {
        get
        {
            if (occ == null && !occInfoRequested && SceneTitle.IsGameServerLogined)
            {
                occInfoRequested = true;
                NetRequestOneCoinChallengeStart.Request(0, 0, res =>
                {
                    if (res != null && !res.IsError())
                    {
                        occInfo = res.m_GAME_ONECOIN_START;
                    }
                });
            }
            return occ;
        }
        set
        {
            occ = value;
            occInfoTime = Utils.ConvertToTimestamp(DateTime.UtcNow);
        }
    }

    public void SetCohortSaleInfo(PacketDataCohortSale sale)
    {
        cohortSaleInfo = sale;
    }

    public bool IsStartedOneCoinChallengeEvent()
    {
        return occInfo != null && GetOCCRemainTime() > 0;
    }

    /// <summary>Seconds until the challenge ends.</summary>
    public int GetOCCRemainTime()
    {
        return occInfo == null ? 0 : Mathf.Max(0, occInfo.remain_time - (Utils.ConvertToTimestamp(DateTime.UtcNow) - occInfoTime));
    }

    public int GetOCCTokenCount()
    {
        return PlayerPrefs.GetInt(TokenKey, 0);
    }

    public bool CanIEnterDungoen()
    {
        return IsStartedOneCoinChallengeEvent() && GetOCCTokenCount() >= EntranceFee;
    }

    public bool IsOpeningOCCDungeon()
    {
        return GetOCCDungeonRemainTime() > 0;
    }

    /// <summary>Seconds until the open dungeon closes; 0 when it is not open.</summary>
    public int GetOCCDungeonRemainTime()
    {
        int openTime = PlayerPrefs.GetInt(DungeonOpenKey, 0);
        if (openTime == 0 || occInfo == null)
        {
            return 0;
        }
        return Mathf.Max(0, openTime + occInfo.dungeon_period - Utils.ConvertToTimestamp(DateTime.UtcNow));
    }

    /// <summary>Opens the dungeon with the collected tokens, unless it is open already.</summary>
    public void OpenDungeon()
    {
        if (IsOpeningOCCDungeon() || !CanIEnterDungoen())
        {
            return;
        }
        PlayerPrefs.SetInt(TokenKey, GetOCCTokenCount() - EntranceFee);
        PlayerPrefs.SetInt(DungeonOpenKey, Utils.ConvertToTimestamp(DateTime.UtcNow));
        PlayerPrefs.SetInt(LevelKey, 1);
        AppEventManager.m_TempBox.DungeonOpenCount++;
    }

    public int OCCGetCurrentLevel()
    {
        return PlayerPrefs.GetInt(LevelKey, 1);
    }

    public bool DoesClearOneCoinChallenge()
    {
        return PlayerPrefs.GetInt(ClearKey, 0) == 1;
    }

    /// <summary>The gid of the challenge's level at the index, from the server's comma list.</summary>
    public int GetOCCGid(int index)
    {
        if (occInfo == null || string.IsNullOrEmpty(occInfo.gids))
        {
            return 0;
        }
        string[] gids = occInfo.gids.Split(',');
        int gid;
        return index < gids.Length && int.TryParse(gids[index], out gid) ? gid : 0;
    }

    /// <summary>The challenge level (from 1) of a gid; 0 when it is not one of the challenge's.</summary>
    public int GetOCCLevel(int gid)
    {
        for (int i = 0; i < MaxOCCLevelCount; i++)
        {
            if (GetOCCGid(i) == gid)
            {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>Only the levels past the current one are locked.</summary>
    public bool IsLockedLevel(int level)
    {
        return level > OCCGetCurrentLevel();
    }

    /// <summary>A token found on a level's board counts toward the entrance fee while the challenge runs and its dungeon is shut.</summary>
    public void AddToken()
    {
        if (!IsStartedOneCoinChallengeEvent() || IsOpeningOCCDungeon() || DoesClearOneCoinChallenge())
        {
            return;
        }
        AppEventManager.m_TempBox.GetTokenCountInLevel++;
        PlayerPrefs.SetInt(TokenKey, GetOCCTokenCount() + 1);
        if (GetOCCTokenCount() == EntranceFee)
        {
            MonoSingleton<AppEventManager>.Instance.SendAppEventOneCoinGetTokenComplete();
        }
    }

    /// <summary>
    /// A cleared challenge level opens the next; the middle level brings the middle reward, the last
    /// the final reward and closes the dungeon. The server grants the coins with the level's end;
    /// true when the challenge is cleared.
    /// </summary>
    public bool OCCClearProcess(int gid)
    {
        int level = GetOCCLevel(gid);
        if (level == 0 || level != OCCGetCurrentLevel())
        {
            return false;
        }
        AppEventManager.m_TempBox.ClearCountPerLevel[level - 1]++;
        PlayerPrefs.SetInt(LevelKey, level + 1);
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        if (level == MonoSingleton<ServerDataTable>.Instance.OCCMidRewardLevel && isThereMidReward)
        {
            IsOpeningPopupRewardMid = true;
            player.RewardServerItem((ServerItemIndex)occInfo.middle_reward_kind, occInfo.middle_reward_count, AppEventManager.ItemEarnedBy.Other_Reward);
        }
        if (GetOCCGid(level) != 0)
        {
            return false;
        }
        PlayerPrefs.SetInt(ClearKey, 1);
        PlayerPrefs.SetInt(DungeonOpenKey, 0);
        int[] kinds = { occInfo.reward_kind_1, occInfo.reward_kind_2, occInfo.reward_kind_3, occInfo.reward_kind_4 };
        int[] counts = { occInfo.reward_count_1, occInfo.reward_count_2, occInfo.reward_count_3, occInfo.reward_count_4 };
        for (int i = 0; i < kinds.Length; i++)
        {
            if (kinds[i] != 0)
            {
                player.RewardServerItem((ServerItemIndex)kinds[i], counts[i], AppEventManager.ItemEarnedBy.Other_Reward);
            }
        }
        MonoSingleton<AppEventManager>.Instance.SendAppEventOneCoinClearDungeon();
        if (MonoSingleton<AmazonMissionManager>.Instance.IsChallenging())
        {
            MonoSingleton<AmazonMissionManager>.Instance.SetMissionComplete(MomentType.ClearOneCoinChallenge);
        }
        return true;
    }

    /// <summary>A failed (or abandoned) challenge level closes the dungeon; the tokens are spent.</summary>
    public void OCCFailProcess(int gid, bool isAbnormalTermination)
    {
        PlayerPrefs.SetInt(DungeonOpenKey, 0);
        PlayerPrefs.SetInt(LevelKey, 1);
        AppEventManager.m_TempBox.DungeonLevelFailCount++;
        int level = GetOCCLevel(gid);
        if (level > 0)
        {
            AppEventManager.m_TempBox.FailCountPerLevel[level - 1]++;
        }
    }
}
