/*
 * Season event pack icon that shows exactly one of its child objects, picked by pack type. The
 * notice overrides do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyIconSeasonEventPack : LobbyIcon
{
    #region Public Variables

    public GameObject[] iconObjs;

    #endregion Public Variables


    #region Public Methods

    public void Refresh(LobbyIconSeasonEventPackType type)
    {
        for (int i = 0; i < iconObjs.Length; i++)
        {
            iconObjs[i].SetActive(false);
        }

        // The enum's integer value is used as the index, so each type must have a matching slot in
        // iconObjs or this throws.
        iconObjs[(int)type].SetActive(true);
    }

    public virtual void SetOnNoticeAndAnimation()
    {
    }

    public virtual void SetOffNoticeAndAnimation()
    {
    }

    #endregion Public Methods
}
