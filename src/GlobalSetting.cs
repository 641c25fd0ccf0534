using System;
using UnityEngine;

/// <summary>
/// The build's settings: the app version, the store, and the game server's address and protocol
/// key, read from Resources/GlobalSetting.json.
/// </summary>
public class GlobalSetting
{
    [Serializable]
    public class Config
    {
        public string AppVersion = "1.0.0";
        public int AppVersionNumber = 100;
        public StoreMarket StoreMarket = StoreMarket.GooglePlay;
        public string ServerUrl = "http://127.0.0.1:8480/";
        public string ProtocolKey = "";
    }

    public const int FPS = 60;

    static Config config;

    public static Config ConfigData
    {
        get
        {
            if (config == null)
            {
                TextAsset text = Resources.Load<TextAsset>("GlobalSetting");
                config = text != null ? JsonUtility.FromJson<Config>(text.text) : new Config();
            }
            return config;
        }
    }

    public static StoreMarket storeMarket
    {
        get { return ConfigData.StoreMarket; }
    }

    public static SystemLanguage GetSystemLanguage()
    {
        return Application.systemLanguage;
    }
}
