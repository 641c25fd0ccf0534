using UnityEngine;

/// <summary>An icon on the lobby map; each kind shows its own notice mark and attention animation.</summary>
public class LobbyIcon : MonoBehaviour
{
    public virtual void SetOnNoticeAndAnimation()
    {
    }

    public virtual void SetOffNoticeAndAnimation()
    {
    }
}
