/*
 * Game-end payload that bundles updated player info, spec and event data, special level bonuses,
 * and data table versions.
 */
using System.Collections.Generic;


[System.Serializable]
public class PacketDataGameEnd : PacketDataBase
{
    public PacketDataGamePlayInfo myinfo;
    public PacketDataGameInfoSubSpec Spec;
    public PacketDataEventInGameEnd Event;
    public List<PacketDataSpecificLevelBonus> special;
    public PacketDataTableVersion[] data_version;
}
