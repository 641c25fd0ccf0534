/*
 * Data returned when a game starts: bonus keys, player state, share data, spec, tutorial and event
 * details. Also defines the table version row that PacketDataGameEnd carries as an array.
 */
using System;
using System.Collections.Generic;

using GooglePlusAchievementIDs = GoogleSheetAchieveDefine.GooglePlusAchievementIDs;
using NNotice = ConstDef.NNotice;

[System.Serializable]
public class PacketDataTableVersion
{
    public int seq;
    public string table_name;
    public int table_version;
}

[System.Serializable]
public class PacketDataGameStart : PacketDataBase
{
    public List<PacketDataBonusKeyInfo> bonus_key;
    public PacketDataGamePlayInfo myinfo;
    public PacketDataOpenGraphInGameStart og;
    public PacketDataGameInfoSubSpec Spec;
    public PacketDataUserInfoTutorial tutorial;
    public PacketDataEventGameStart Event;
}

[System.Serializable]
public class PacketDataEventGameStart
{
    public int event_type;
    /// <summary>
    /// drop_percent is a float, so fractional percentages parse without being cut to whole numbers.
    /// </summary>
    public float drop_percent;
}
