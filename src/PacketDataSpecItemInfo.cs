/*
 * Item spec row with four integer fields plus name and description strings.
 */
using System;

[Serializable]
public class PacketDataSpecItemInfo
{
	public int iid;
	public string item_desc;
	public int item_group;
	public string item_name;
	public int item_type;
	public int use;
} 
