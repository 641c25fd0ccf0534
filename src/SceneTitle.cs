/*
 * Runs the startup chain as one coroutine: each server request stores its result and sets the
 * shared answered flag, and the coroutine waits on that flag before the next step. A failed step
 * opens the connection-lost popup, whose confirm starts the chain over from the version check.
 * Step spin data is loaded and the lobby started only after the player info is accepted.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first scene: checks the version, downloads the server's spec tables, logs in to the game
/// server (the signed key of the session), sends the levels played offline, syncs the player,
/// then loads the lobby. With the server
/// unreachable the connection-lost popup opens, and its OK tries again.
/// </summary>
public class SceneTitle : SceneClass
{
    /// <summary>
    /// Relative to the server url; the same file name is where the download is written and where
    /// ServerDataTable reads it back.
    /// </summary>
    public const string SpecTableUrl = "spec/" + ServerDataTable.SpecTableFileName;

    public static bool IsGameServerLogined;
    public static bool IsNewVersionReleased;

    public Text TextStatus;

    public override IEnumerator OnSceneShow()
    {
        MonoSingleton<FacebookManager>.Instance.CallFBInit();
        yield return StartCoroutine(Login());
    }

    void SetStatus(string status)
    {
        TextStatus.text = status;
        Debug.Log("[Title] " + status);
    }

    IEnumerator Login()
    {
        SetStatus("Checking version");
        ResPacketVersionCheck version = null;
        bool answered = false;
        NetRequestVersionCheck.Request(res => { version = res; answered = true; });
        yield return new WaitUntil(() => answered);
        if (version == null || version.m_VERSION_CHECK == null)
        {
            OpenConnectionLost();
            yield break;
        }
        // Compares with the exact string "Y"; any other value, lower case included, lets the chain
        // continue. A forced update ends the chain with no retry.
        if (version.m_VERSION_CHECK.force_update == "Y")
        {
            PopupUpdateNews popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupUpdateNews) as PopupUpdateNews;
            popup.SetPopup(UpdateType.ForceUpdate);
            yield break;
        }
        // True on any difference from the app's version string, newer or older.
        IsNewVersionReleased = version.m_VERSION_CHECK.version != GlobalSetting.ConfigData.AppVersion;

        SetStatus("Loading tables");
        WWW spec = new WWW(GlobalSetting.ConfigData.ServerUrl + SpecTableUrl);
        yield return spec;
        // On a download error the local copy is left as it was.
        if (spec.error != null)
        {
            OpenConnectionLost();
            yield break;
        }
        // Written to disk first because LoadTableFromLocalFile only reads the file, never the
        // download.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, ServerDataTable.SpecTableFileName), spec.text);
        yield return StartCoroutine(MonoSingleton<ServerDataTable>.Instance.LoadTableFromLocalFile());

        SetStatus("Logging in");
        ResPacketAuth auth = null;
        // answered is shared by every step, so it must be reset before each request or the next
        // wait would pass at once.
        answered = false;
        NetRequestAuth.Request(res => { auth = res; answered = true; });
        yield return new WaitUntil(() => answered);
        if (auth == null || auth.IsError())
        {
            OpenConnectionLost();
            yield break;
        }
        MonoSingleton<PlayerDataManager>.Instance.SetUserSignedKey(auth.m_AUTH.signed_key);

        SetStatus("Syncing");
        string offlineGames = MonoSingleton<NetworkManager>.Instance.GetOfflineSyncData();
        // Offline data is cleared only after the server accepts it; a failed sync keeps it and
        // does not stop the chain.
        if (offlineGames.Length > 0)
        {
            answered = false;
            NetRequestGameSync.Request(new ReqPacketGameSync { game_data = offlineGames }, res =>
            {
                if (res != null && res.m_GAME_ON_SYNC != null && !res.IsError())
                {
                    MonoSingleton<NetworkManager>.Instance.ClearOfflineSyncData();
                }
                answered = true;
            });
            yield return new WaitUntil(() => answered);
        }
        ResPacketUsersInfo info = null;
        answered = false;
        // A failed request leaves info null, which SetUserInfo receives; its false result opens
        // the connection-lost popup.
        NetRequestUsersInfo.Request(new ReqPacketUsersInfo { app_users = string.Empty }, res => { info = res; answered = true; });
        yield return new WaitUntil(() => answered);
        if (!MonoSingleton<PlayerDataManager>.Instance.SetUserInfo(info))
        {
            OpenConnectionLost();
            yield break;
        }

        if (MonoSingleton<PlayerDataManager>.Instance.IsFirstPlayer)
        {
            MonoSingleton<PlayerDataManager>.Instance.SetABTestData();
        }
        // A new session starts the step spin over once the last one is long enough past.
        MonoSingleton<PlayerDataManager>.Instance.LoadStepSpinData();
        MonoSingleton<PlayerDataManager>.Instance.CheckAndInitStepSpin();
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby, SceneChangeEffect.Color);
    }

    void OpenConnectionLost()
    {
        SetStatus("Connection lost");
        // The retry runs Login from the start, so the version check, table download and login all
        // repeat.
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost, true, null, () => StartCoroutine(Login()));
    }
}
