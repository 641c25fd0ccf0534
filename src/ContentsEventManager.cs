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

    /// <summary>The running challenge as the server describes it; null while none runs.</summary>
    public PacketDataOneCoinChallenge occInfo
    {
        get { return occ; }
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
