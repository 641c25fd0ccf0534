using UnityEngine;

/// <summary>
/// The level is lost: the player may take five more moves, once for free, retry the level or give
/// it up and go back to the lobby; retrying and giving up cost the life (SceneGame.FailLevel).
/// </summary>
public class PopupGameOver : Popup
{
    public GameObject ObjFree5Move;
    public float tweenValueInTime = 0.5f;

    public override void Start()
    {
        base.Start();
        ObjFree5Move.SetActive(MonoSingleton<PlayerDataManager>.Instance.CanGetFree5Move);
    }

    public void OnPressGetFree5Move()
    {
        if (GameMain.main != null && MapData.main != null)
        {
            MapData.main.moveCount += 5;
            GameMain.main.MoveCount += 5;
        }
        MonoSingleton<PlayerDataManager>.Instance.CanGetFree5Move = false;
        MonoSingleton<PopupManager>.Instance.Close(this);
    }

    public void OnPressRetry()
    {
        MonoSingleton<PopupManager>.Instance.Close(this);
        EndLevel(true);
    }

    public override void OnEventClose()
    {
        base.OnEventClose();
        EndLevel(false);
    }

    void EndLevel(bool retry)
    {
        SceneGame scene = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGame;
        if (scene)
        {
            scene.FailLevel(retry);
        }
    }
}
