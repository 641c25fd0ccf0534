/*
 * Serializable data for one league member: uid, cookie count, and coin and tree rewards.
 */
using UnityEngine;
using System;

[Serializable]
public class PacketDataLeagueMember {
	public string		fb_fname;
	public string		uid;
	public int			cookie;
	public int			rewardCoin;
	public int			rewardTree;
}
