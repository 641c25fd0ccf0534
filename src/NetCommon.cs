/// <summary>
/// Base packet types shared by every call: a request stamps device, device id, app version, signed
/// key, Facebook token and network order when constructed, and a response carries result code,
/// order, crypt flag and the raw JSON.
/// </summary>
public class NetRequestBase
{
}

public class PacketBase
{
}

[System.Serializable]
public class ReqPacketBase : PacketBase
{
    public string device;
    public string device_id;
    public string userversion;
    public string signed_key;
    public string access_token;
    public int order;
    /// <summary>
    /// Defaults to 1 for every request unless a subclass or caller changes it afterwards.
    /// </summary>
    public int zip = 1;

    public ReqPacketBase()
    {
        device = NetCommonData.GetStoreMarket();
        device_id = PlayerDataManager.GetDeviceID();
        userversion = GlobalSetting.ConfigData.AppVersionNumber.ToString();
        signed_key = PlayerDataManager.Instance.UserSignedKeyEncrypt;
        // A null Facebook token becomes an empty string, so access_token is never null when the
        // packet is sent.
        if (FacebookManager.fbAccessToken == null)
        {
            access_token = string.Empty;
        }
        else
        {
            access_token = FacebookManager.fbAccessToken;
        }

        // Copies NetworkManager.NetOrder at construction time, so a packet built early keeps the
        // order value current at that moment.
        order = NetworkManager.NetOrder;
    }
}

[System.Serializable]
public class ResPacketBase : PacketBase
{
    public int network_result;
    public int order;
    public int crypt_fail;
    public string originalJson = string.Empty;
}

[System.Serializable]
public class PacketDataBase
{
    static readonly string ResultSuccess = "success";

    public int error;
    public string result;

    public bool IsError()
    {
        // Only an exact case-sensitive match with "success" counts as success; a null or empty
        // result, or "Success", makes IsError return true.
        if (string.Compare(result, ResultSuccess) == 0)
        {
            return false;
        }

        return true;
    }
}
