using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each test starts from an empty engine and its own preferences folder; Server starts the game server's stand-in on a free loopback port.</summary>
[Collection("engine")]
public abstract class GameTest : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    GameServer server;

    protected GameServer Server => server;
    protected static PopupManager Popups => MonoSingleton<PopupManager>.Instance;
    protected static PlayerDataManager Player => MonoSingleton<PlayerDataManager>.Instance;

    protected GameTest()
    {
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
        Environment.SetEnvironmentVariable("FACEBOOK_TEST_USERS", Path.Combine(dataDir, "facebook_test_users.json"));
        Facebook.Unity.FB.LogOut();
        FacebookManager.fbAccessToken = null;
        UILobbyPanelMessage.showMessageInviteFriends = UILobbyPanelMessage.showMessageRequestLifeFriends = UILobbyPanelMessage.showMessageLuckyLetter = true;
        UILobbyPanelMessage.showMessageViral = PopupStepSpinReward.isAfterSpinAd = AdServerOptionData.viralTimeAdsShown = false;
        Engine.Reset();
        GlobalSetting.ConfigData.ServerUrl = "http://127.0.0.1:" + FreePort() + "/";
    }

    protected static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Starts the server stand-in on the port of the client's server URL; editData changes its data file first.</summary>
    protected void StartServer(Action<JObject> editData = null)
    {
        string dir = AppContext.BaseDirectory, dataFile = Path.Combine(dir, "ServerData.json");
        if (editData != null)
        {
            var data = JObject.Parse(File.ReadAllText(dataFile));
            editData(data);
            dataFile = Path.Combine(dataDir, "ServerData.json");
            File.WriteAllText(dataFile, data.ToString());
        }
        server = new GameServer(new Uri(GlobalSetting.ConfigData.ServerUrl).Port, dataFile, Path.Combine(dir, "GlobalSetting.json"));
        server.Start();
    }

    /// <summary>Whether the player logs in as a new player, whose first lobby starts the first game's tutorial.</summary>
    protected bool firstPlayer;

    /// <summary>Starts the server and runs the title until the lobby is loaded.</summary>
    protected void LogIn(Action<JObject> editData = null)
    {
        if (!firstPlayer) PlayerPrefs.SetInt("FirstPlay", 0);
        StartServer(editData);
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Title);
        RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby);
    }

    /// <summary>Another player of the server on its own device: Send posts a command as its client would.</summary>
    protected sealed class OtherPlayer
    {
        readonly GameServer server;
        readonly string device, key;
        public readonly string uid;

        public OtherPlayer(GameServer server, string device)
        {
            this.server = server;
            this.device = device;
            key = (string)server.Handle("m_json_mobile_auth.php", new JObject { ["device_id"] = device })["m_AUTH"]["signed_key"];
            uid = (string)Send("m_json_gameinfo.php")["m_GAME_INFO"]["User"]["Info"]["uid"];
        }

        public JObject Send(string path, JObject fields = null)
        {
            fields = fields ?? new JObject();
            fields["device_id"] = device;
            fields["signed_key"] = key;
            return server.Handle(path, fields);
        }
    }

    /// <summary>Logs in and signs in with Facebook beside a Facebook friend, who signed in first (test user 2001).</summary>
    protected OtherPlayer SignInWithAFriend(Action<JObject> editData = null)
    {
        LogIn(editData);
        var friend = FacebookFriend();
        MonoSingleton<FacebookManager>.Instance.CallFBLogin(AppEventManager.FacebookLoginFromWhere.Message_Center);
        RunUntil(() => ((JArray)friend.Send("m_json_gameinfo.php", new JObject { ["app_users"] = AccessTokenUser() })["m_GAME_INFO"]["User"]["App_Friends"]).Count == 1);
        return friend;
    }

    /// <summary>Another player, signed in with Facebook as test user 2001 ("Bob Tester").</summary>
    protected OtherPlayer FacebookFriend()
    {
        var friend = new OtherPlayer(Server, "friend-device");
        File.WriteAllText(Environment.GetEnvironmentVariable("FACEBOOK_TEST_USERS"), "{\"2001\": \"Bob Tester\"}");
        friend.Send("m_json_fb_login.php", new JObject { ["access_token"] = "standin-token-2001" });
        return friend;
    }

    static string AccessTokenUser()
    {
        return Facebook.Unity.AccessToken.CurrentAccessToken?.UserId ?? "";
    }

    /// <summary>What the console shows while act runs, until it shows until (when given).</summary>
    protected static string ConsoleDuring(Action act, string until)
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(TextWriter.Synchronized(log));
        try
        {
            act();
            if (until != null) RunUntil(() => log.ToString().Contains(until));
        }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    protected static void RunUntil(Func<bool> condition)
    {
        Assert.True(Engine.RunUntil(condition, 20f), "the condition did not come true in time");
    }

    public void Dispose()
    {
        server?.Stop();
        Engine.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
