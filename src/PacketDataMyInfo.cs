/*
 * Player record whose four fields are all strings, including the ids.
 */
using System;

[Serializable]
public class PacketDataMyInfo
{
	public string gid;
	public string mid;
	public string star_point;	
	public string uid;
}
