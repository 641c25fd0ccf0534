using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level in play. The puzzle board is not part of these scripts, so only what the lobby,
/// shops and network code read of a level is kept here; main is null while no level is played.
/// </summary>
public class GameMain
{
    public static GameMain main;

    public Camera UIGameCamera;
    public int MoveCount;
    public int[] UsedBoosterCount = new int[14];
    public int[] UsedBoosterCountForSync = new int[14];
    public int BoosterCountNotUsed;
    public List<PacketDataSyncUseItem> ListLocalSyncData = new List<PacketDataSyncUseItem>();

    /// <summary>A life is lost when the level is left after its first move.</summary>
    public bool IsDecreaseLife()
    {
        return MapData.main != null && MoveCount < MapData.main.moveCount;
    }

    public PopupType GetGameOverPoupupType()
    {
        return PopupType.PopupGameOver;
    }
}
