using UnityEngine;

/// <summary>The level is lost: the player may take five more moves, once for free.</summary>
public class PopupGameOver : Popup
{
    public GameObject ObjFree5Move;
    public float tweenValueInTime = 0.5f;

    public void OnPressGetFree5Move()
    {
        if (GameMain.main != null && MapData.main != null)
        {
            MapData.main.moveCount += 5;
        }
        MonoSingleton<PlayerDataManager>.Instance.CanGetFree5Move = false;
        OnEventClose();
    }
}
