using UnityEngine;
using UnityEngine.UI;

/// <summary>A level ball of a map: its level number, its stars, the level it starts, and whether it is locked.</summary>
public class UILevelBallButton : MonoBehaviour
{
    public Text TextLevel;
    public Text TextStar;
    public GameObject ObjLock;

    public int level;
    public int gid;
    public bool isLock;
    public MapGameType mapGameType = MapGameType.Normal;

    /// <summary>A ball of the lobby map: the level is its gid, with the stars the player has on it.</summary>
    public void SetLevelBall(int gid, int star, bool isLock)
    {
        SetLevelBall(gid, gid, isLock, MapGameType.Normal);
        TextStar.text = star.ToString();
    }

    /// <summary>A ball of the one-coin-challenge map.</summary>
    public void SetLevelBallOCC(int level, int gid, bool isLock)
    {
        SetLevelBall(level, gid, isLock, MapGameType.OneCoinClear);
    }

    void SetLevelBall(int level, int gid, bool isLock, MapGameType type)
    {
        this.level = level;
        this.gid = gid;
        this.isLock = isLock;
        mapGameType = type;
        TextLevel.text = level.ToString();
        ObjLock.SetActive(isLock);
    }

    /// <summary>Opens the start of the ball's level, unless it is locked.</summary>
    public void OnPressButton()
    {
        if (isLock)
        {
            return;
        }
        SoundSFX.Play(SFXIndex.ButtonClick);
        MapData.main = new MapData(gid) { mapGameType = mapGameType };
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameStart);
    }
}
