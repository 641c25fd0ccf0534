/*
 * Sends the mobile auth request to the server. Each packet takes the advertising ID and push token
 * when it is built. Request then adds the Facebook names, sends the form through the network
 * manager, and passes the parsed ResPacketAuth on to the caller.
 */
using System;
using KeyDefine;
using UnityEngine;

[System.Serializable]
public class ReqPacketAuth : ReqPacketBase
{
	public string ad_id = string.Empty;
	public string mat_id = string.Empty;
	public string push_token = string.Empty;
	// FB FName
	public string fb_fname = string.Empty;
	// FB Full Name
	public string fb_name = string.Empty;

	/// <summary>
	/// The device IDs are read here, so each new packet holds the values current at that moment.
	/// </summary>
	public ReqPacketAuth()
	{
		ad_id = UIManager.AdvertisingID;
		push_token = MonoSingleton<PlayerDataManager>.Instance.RemotePushToken;
	}
}

public class NetRequestAuth : NetRequestBase
{
	private const string subUrl = "m_json_mobile_auth.php";

	public NetRequestAuth()
	{

	}

	public static void Request( WebCommand<ResPacketAuth>.NetReqCompleteHandler callback )
	{
		ReqPacketAuth packet = new ReqPacketAuth();
		// The Facebook names are set after construction, so only packets built through Request
		// carry them.
		packet.fb_fname = FacebookManager.FBName;
		packet.fb_name = FacebookManager.FBFullName;

		MonoSingleton<NetworkManager>.Instance.
			StartNetwork( WebCommand<ResPacketAuth>.MakeForm( subUrl,
			packet,
			( ResPacketAuth res ) =>
			{
				callback( res );
			}, false, false, false
		));
	}
}
