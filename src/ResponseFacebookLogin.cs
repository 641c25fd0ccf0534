/*
 * Facebook login payload that extends the base packet with an app-event block of five integer
 * fields.
 */
using System;

using NNotice = ConstDef.NNotice;
using NItem = ConstDef.NItem;

[Serializable]
public class PacketDataFacebookLoginAppEvent
{
    public int fb_login_reward;
    public int fb_play;
    public int pay;
    public int player;
    public int type;
}

[Serializable]
public class PacketDataFacebookLogin : PacketDataBase
{
    public PacketDataFacebookLoginAppEvent app_event;
}
