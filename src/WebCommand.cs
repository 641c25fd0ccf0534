using System;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// A request whose reply is read as T. MakeForm posts the request packet, as JSON in the form
/// field "data", to the server's base URL (GlobalSetting) plus the packet's sub-URL.
/// </summary>
public class WebCommand<T> : WebCommandBase where T : ResPacketBase
{
    public delegate void NetReqCompleteHandler(T res);

    public const string DataField = "data";

    NetReqCompleteHandler handler;

    /// <summary>showLoading shows the loading overlay while it is sent; inOrder makes it wait for the requests before it; retryOnFail sends it once more when it fails.</summary>
    public static WebCommand<T> MakeForm(string subUrl, ReqPacketBase packet, NetReqCompleteHandler handler = null, bool showLoading = true, bool inOrder = true, bool retryOnFail = true)
    {
        WebCommand<T> command = new WebCommand<T>();
        command.url = GlobalSetting.ConfigData.ServerUrl + subUrl;
        command.form = new WWWForm();
        command.form.AddField(DataField, JsonWriter.Serialize(packet));
        command.handler = handler;
        command.showLoading = showLoading;
        command.inOrder = inOrder;
        command.retryOnFail = retryOnFail;
        return command;
    }

    /// <summary>The map tool's save requests also name the platform whose maps they are.</summary>
    public static WebCommand<T> MakeFormForMapTool(string subUrl, ReqPacketBase packet, MapPlatformType platformType, NetReqCompleteHandler handler)
    {
        WebCommand<T> command = MakeForm(subUrl, packet, handler);
        command.form.AddField("platform", platformType.ToString());
        return command;
    }

    public override bool Complete(string text)
    {
        T res;
        try
        {
            res = JsonReader.Deserialize<T>(text);
        }
        catch (Exception e)
        {
            Debug.Log("WebCommand: the reply of " + url + " could not be read: " + e.Message);
            return false;
        }
        if (res == null)
        {
            return false;
        }
        res.originalJson = text;
        if (handler != null)
        {
            handler(res);
        }
        return true;
    }

    public override void Fail()
    {
        if (handler != null)
        {
            handler(null);
        }
    }
}
