/*
 * Auth payload holding a signed key string and an app-event block with a single newmember integer.
 */
using System;

[System.Serializable]
public class PacketDataAuthAppEvent
{
    public int newmember;
}

[Serializable]
public class PacketDataAuth : PacketDataBase
{
    public PacketDataAuthAppEvent app_event;
    public string signed_key;
}
