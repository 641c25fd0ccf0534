/*
 * Sends analytics data. A caller's dictionary is serialized to a JSON string with JsonFx, stored
 * in eventData, and posted to one of two endpoints. No callback is registered, so any reply is not
 * handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReqPacketEventLog : ReqPacketBase
{
	public string eventData;
}

[Serializable]
public class ResPacketEventLog : ResPacketBase
{
}

public class NetRequestEventTimeSpent : NetRequestBase
{
	private const string subUrl = "m_json_event_time_spent.php";

	public static void Request(Dictionary<string, object> parameters)
	{
		ReqPacketEventLog reqPacketEventLog = new ReqPacketEventLog();
		// The whole dictionary becomes one JSON string field, so nested values are serialized by
		// JsonFx as they are.
		reqPacketEventLog.eventData = JsonFx.Json.JsonWriter.Serialize(parameters);
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketEventLog>.MakeForm("m_json_event_time_spent.php", reqPacketEventLog, null, false, false, false));
	}
}

public class NetRequestEventSessionTime : NetRequestBase
{
	private const string subUrl = "m_json_event_session_time.php";

	public static void Request(Dictionary<string, object> parameters)
	{
		ReqPacketEventLog reqPacketEventLog = new ReqPacketEventLog();
		// Same steps as the time-spent request; only the endpoint path differs.
		reqPacketEventLog.eventData = JsonFx.Json.JsonWriter.Serialize(parameters);
		MonoSingleton<NetworkManager>.Instance.StartNetwork(WebCommand<ResPacketEventLog>.MakeForm("m_json_event_session_time.php", reqPacketEventLog, null, false, false, false));
	}
}
