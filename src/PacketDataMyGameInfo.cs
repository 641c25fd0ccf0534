/*
 * Per-player play record in which every field, counts and scores included, arrives as a string.
 */
using System;

[Serializable]
public class PacketDataMyGameInfo
{
	public string best_score;
	public string fail_count;
	public string hid;
	public string star_point;
	public string success_count;
	public string try_count;
	public string uid;
	public string wdate;
}
