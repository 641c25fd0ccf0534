/*
 * Reads and updates per-user app event counters on the server and caches them by event name.
 * GetAppEvent returns a cached count, or on a miss fires a "get" request and returns 0, so the
 * first call for a type yields 0 until the callback fills the cache. SendAppEventSet posts a "set"
 * and bumps the cached count at once, without waiting for the reply.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ReqPacketAppEvent : ReqPacketBase
{
    public string event_type;
    public string method_type;
}

[System.Serializable]
public class ResPacketAppEvent : ResPacketBase
{
    public PacketDataAppEvent m_APP_EVENT;

    public bool IsError()
    {
        return m_APP_EVENT.IsError();
    }
}

public class NetRequestAppEvent : NetRequestBase
{
    const string subUrl = "m_json_app_event.php";        

    public static void Request(NetRequestAppEventType event_type, string method_type, WebCommand<ResPacketAppEvent>.NetReqCompleteHandler callback)
    {
        ReqPacketAppEvent cs_req = new ReqPacketAppEvent();
        cs_req.event_type = event_type.ToString();
        cs_req.method_type = method_type;

        var msg = WebCommand<ResPacketAppEvent>.MakeForm(subUrl, cs_req, res => { callback.Invoke(res); });

        NetworkManager.Instance.StartNetwork(msg);
    }    
}

public class NetRequestAppEventManager
{    
    /// <summary>
    /// Keyed by the enum name as a string; entries are added only by the get callback and never
    /// removed.
    /// </summary>
    static Dictionary<string, int> appEventCounts = new Dictionary<string, int>( );

    public static void InitAllAppEvent()
    {
        // Casts the values 0 through 4 to the enum; each type not yet cached triggers one get
        // request.
        for(int i = 0; i <= 4; ++i)
        {            
            GetAppEvent( (NetRequestAppEventType)i );
        }
    }

    public static int GetAppEvent(NetRequestAppEventType appEventType)
    {
        if (appEventCounts.ContainsKey(appEventType.ToString()))
        {
            Debug.Log("GET " + appEventCounts[appEventType.ToString()]);
            return appEventCounts[appEventType.ToString()];
        }
        else
        {
            NetRequestAppEvent.Request(appEventType, "get", WaitNetworkAppEventGet);
        }

        return 0;
        
    }

    static void WaitNetworkAppEventGet(ResPacketAppEvent res)
    {
        Debug.Log("GET " + res.m_APP_EVENT.app_event.count);

        string eventType = res.m_APP_EVENT.app_event.event_type;
        // The first reply for a type wins; a later reply for the same type, or one with a null
        // type, is ignored, so a second get in flight cannot overwrite the count.
        if (eventType != null && !appEventCounts.ContainsKey(eventType))
            appEventCounts.Add(eventType, res.m_APP_EVENT.app_event.count);
    }

    public static void SendAppEventSet(NetRequestAppEventType appEventType)
    {
        NetRequestAppEvent.Request(appEventType, "set", WaitNetworkAppEventSet);

        // If the count was never fetched nothing is cached, so the local increment is skipped and
        // a later get reads the server value.
        if (appEventCounts.ContainsKey(appEventType.ToString()))
        {
            appEventCounts[appEventType.ToString()]++;
        }
    }

    static void WaitNetworkAppEventSet(ResPacketAppEvent res)
    {
        Debug.Log("SET " + res.ToString());
    }
}
