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
    /// <summary>Set once the level is cleared or lost; it can no longer cost a life by being left.</summary>
    public bool IsLevelEnd;

    /// <summary>A life is lost when a normal level is left unfinished after its first move (MoveCount is the moves left).</summary>
    public bool IsDecreaseLife()
    {
        return MapData.main != null && MapData.main.mapGameType == MapGameType.Normal && !IsLevelEnd && MoveCount < MapData.main.moveCount;
    }

    /// <summary>A lost challenge level ends the challenge's run; any other shows the game over.</summary>
    public PopupType GetGameOverPoupupType()
    {
        return MapData.main != null && MapData.main.mapGameType == MapGameType.OneCoinClear ? PopupType.PopupOneCoinChallengeFail : PopupType.PopupGameOver;
    }
}
