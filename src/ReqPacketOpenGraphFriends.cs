/*
 * Request packet that carries only the friend count for the friends call.
 */
using UnityEngine;

[System.Serializable]
public class ReqPacketOpenGraphFriends : ReqPacketBase
{
    public int f_count;
}
