/*
 * Sends requests to the shared control endpoint: each static method sets a packet's func field to
 * an action name, wraps the packet with WebCommand<T>.MakeForm and hands the result to the
 * NetworkManager singleton. Responses return through a small delegate that forwards them to the
 * caller's callback. Every method passes the same flags false, true, false to MakeForm. Methods
 * that take a request packet overwrite its func, so callers fill in only the other fields.
 */
using UnityEngine;

public class NetRequestControl : NetRequestBase
{
	/// <summary>
	/// Endpoint for every request in this class; each method also passes this same path as a
	/// literal.
	/// </summary>
	private const string subUrl = "m_json_control.php";

	/// <summary>
	/// Builds a ReqPacketControlGetSpecialLevelReward with func "getSpecialLevelReward" and the
	/// level id gid. The reply is parsed as ResPacketControlClaimSpecificLevelBonus.
	/// </summary>
	public static void RequestClaimSpecificLevelBonus(int gid, WebCommand<ResPacketControlClaimSpecificLevelBonus>.NetReqCompleteHandler callback)
	{
		ReqPacketControlGetSpecialLevelReward reqPacketControlGetSpecialLevelReward = new ReqPacketControlGetSpecialLevelReward();
		reqPacketControlGetSpecialLevelReward.func = "getSpecialLevelReward";
		reqPacketControlGetSpecialLevelReward.gid = gid;
		NetworkManager instance = MonoSingleton<NetworkManager>.Instance;
		string subUrl = "m_json_control.php";
		ReqPacketControlGetSpecialLevelReward packet = reqPacketControlGetSpecialLevelReward;
		instance.StartNetwork(WebCommand<ResPacketControlClaimSpecificLevelBonus>.MakeForm(subUrl, packet, new WebCommand<ResPacketControlClaimSpecificLevelBonus>.NetReqCompleteHandler(delegate(ResPacketControlClaimSpecificLevelBonus res)
		{
			callback(res);
		}), false, true, false));
	}

	/// <summary>
	/// Sends exactly what RequestBuyPackage sends, with func "buyPackage", so the two calls differ
	/// only in the fields the caller puts into req. The caller's packet is changed in place.
	/// </summary>
	public static void RequestBuyPackageForRestore(ReqPacketControlBuyPackage req, WebCommand<ResPacketControlBuyPackage>.NetReqCompleteHandler callback)
	{
		req.func = "buyPackage";
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketControlBuyPackage>.MakeForm("m_json_control.php", req, new WebCommand<ResPacketControlBuyPackage>.NetReqCompleteHandler(delegate(ResPacketControlBuyPackage res)
		{
			callback(res);
		}), false, true, false));
	}

	public static void RequestBuySubscription(ReqPacketControlBuySubscription req, WebCommand<ResPacketControlBuySubscription>.NetReqCompleteHandler callback)
	{
		req.func = "buySubscription";
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketControlBuySubscription>.MakeForm("m_json_control.php", req, new WebCommand<ResPacketControlBuySubscription>.NetReqCompleteHandler(delegate(ResPacketControlBuySubscription res)
		{
			callback(res);
		}), false, true, false));
	}

	/// <summary>
	/// Overwrites req.func with "buyPackage" on the caller's own object before sending it.
	/// </summary>
	public static void RequestBuyPackage(ReqPacketControlBuyPackage req, WebCommand<ResPacketControlBuyPackage>.NetReqCompleteHandler callback)
	{
		req.func = "buyPackage";
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketControlBuyPackage>.MakeForm("m_json_control.php", req, new WebCommand<ResPacketControlBuyPackage>.NetReqCompleteHandler(delegate(ResPacketControlBuyPackage res)
		{
			callback(res);
		}), false, true, false));
	}

	public static void RequestBuyCohort(ReqPacketControlBuyCohort req, WebCommand<ResPacketControlBuyCohort>.NetReqCompleteHandler callback)
	{
		req.func = "buyCohort";
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketControlBuyCohort>.MakeForm("m_json_control.php", req, new WebCommand<ResPacketControlBuyCohort>.NetReqCompleteHandler(delegate(ResPacketControlBuyCohort res)
		{
			callback(res);
		}), false, true, false));
	}

	/// <summary>
	/// Unlike the other purchase calls, the reply type is ResPacketControlCohortTime, and the
	/// action name "CohortSaleTime" differs in casing from the other func values.
	/// </summary>
	public static void RequestSetCohortSaleTime(ReqPacketControlSetCohortSaleTime req, WebCommand<ResPacketControlCohortTime>.NetReqCompleteHandler callback)
	{
		req.func = "CohortSaleTime";
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketControlCohortTime>.MakeForm("m_json_control.php", req, new WebCommand<ResPacketControlCohortTime>.NetReqCompleteHandler(delegate(ResPacketControlCohortTime res)
		{
			callback(res);
		}), false, true, false));
	}

	/// <summary>
	/// The only method here that checks callback for null, so passing null is allowed. It is also
	/// the only one that keeps the WebCommandBase in a variable, because IsGameUseItemPacket has to
	/// be set before the command reaches StartNetwork.
	/// </summary>
	public static void RequestBuyCoinTutorial(WebCommand<ResPacketControlBuyCoinTutorial>.NetReqCompleteHandler callback)
	{
		ReqPacketControl reqPacketControl = new ReqPacketControl();
		reqPacketControl.func = "TutorialFreeCoin";
		WebCommandBase web = WebCommand<ResPacketControlBuyCoinTutorial>.MakeForm("m_json_control.php", reqPacketControl, new WebCommand<ResPacketControlBuyCoinTutorial>.NetReqCompleteHandler(delegate(ResPacketControlBuyCoinTutorial res)
		{
			if (callback != null)
			{
				callback(res);
			}
		}), false, true, false);
		web.IsGameUseItemPacket = true;
		MonoSingleton<NetworkManager>.Instance.StartNetwork(web);
	}

	/// <summary>
	/// Sends a bare ReqPacketControl whose only content is func "RateRewardFreeCoin". The callback
	/// is called without a null check.
	/// </summary>
	public static void RequestRatingReward(WebCommand<ResPacketRatingReward>.NetReqCompleteHandler callback)
	{
		ReqPacketControl reqPacketControl = new ReqPacketControl();
		reqPacketControl.func = "RateRewardFreeCoin";
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketRatingReward>.MakeForm("m_json_control.php", reqPacketControl, new WebCommand<ResPacketRatingReward>.NetReqCompleteHandler(delegate(ResPacketRatingReward res)
		{
			callback(res);
		}), false, true, false));
	}
}
