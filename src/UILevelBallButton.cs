using UnityEngine;
using UnityEngine.UI;

/// <summary>A level ball of a map: its level number, the level it starts, and whether it is locked.</summary>
public class UILevelBallButton : MonoBehaviour
{
    public Text TextLevel;
    public GameObject ObjLock;

    public int level;
    public int gid;
    public bool isLock;

    /// <summary>A ball of the one-coin-challenge map.</summary>
    public void SetLevelBallOCC(int level, int gid, bool isLock)
    {
        this.level = level;
        this.gid = gid;
        this.isLock = isLock;
        TextLevel.text = level.ToString();
        ObjLock.SetActive(isLock);
    }

    /// <summary>Starts the ball's level, unless it is locked.</summary>
    public void OnPressButton()
    {
        if (isLock)
        {
            return;
        }
        SoundSFX.Play(SFXIndex.ButtonClick);
        MapData.main = new MapData(gid) { mapGameType = MapGameType.OneCoinClear };
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameStart);
    }
}
