using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Sends the requests to the game server: in order, one after another (a request out of order
/// goes at once), each reply read into its packet and handed to its handler; a failed request
/// hands null. A level started while the server can't be reached is played offline: its end is
/// kept (listSyncData) to be synced later.
/// </summary>
public class NetworkManager : MonoSingleton<NetworkManager>
{
    const string OfflineSyncDataKey = "OfflineSyncData";
    const string OfflineLevelKey = "OfflineLevel";

    /// <summary>The number of the next request; each answered request moves it on.</summary>
    public static int NetOrder = 1;

    public bool IsOfflineGameStart;
    public int currentOfflineLevel;
    public List<object> listSyncData = new List<object>();

    readonly Queue<WebCommandBase> queue = new Queue<WebCommandBase>();
    bool sending;

    public void StartNetwork(WebCommandBase command)
    {
        if (command.inOrder)
        {
            queue.Enqueue(command);
            if (!sending)
            {
                StartCoroutine(SendQueue());
            }
        }
        else
        {
            StartCoroutine(Send(command));
        }
    }

    IEnumerator SendQueue()
    {
        sending = true;
        while (queue.Count > 0)
        {
            yield return StartCoroutine(Send(queue.Dequeue()));
        }
        sending = false;
    }

    IEnumerator Send(WebCommandBase command)
    {
        if (command.showLoading)
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
        }
        WWW www = new WWW(command.url, command.form);
        yield return www;
        if (www.error != null && command.retryOnFail)
        {
            yield return new WaitForSeconds(1f);
            www = new WWW(command.url, command.form);
            yield return www;
        }
        if (command.showLoading)
        {
            MonoSingleton<UIManager>.Instance.HideLoading();
        }

        if (www.error == null && command.Complete(www.text))
        {
            NetOrder++;
            if (command.IsGameEndPacket)
            {
                IsOfflineGameStart = false;
            }
            yield break;
        }

        Debug.Log("NetworkManager: " + command.url + " failed: " + (www.error ?? "unreadable reply"));
        if (command.IsGameStartPacket)
        {
            IsOfflineGameStart = true;
        }
        command.Fail();
    }

    /// <summary>The levels played offline, as the game sync sends them; empty when there are none.</summary>
    public string GetOfflineSyncData()
    {
        return PlayerPrefs.GetString(OfflineSyncDataKey, string.Empty);
    }

    /// <summary>The server has taken the levels played offline.</summary>
    public void ClearOfflineSyncData()
    {
        PlayerPrefs.SetString(OfflineSyncDataKey, string.Empty);
        PlayerPrefs.SetInt(OfflineLevelKey, 0);
    }

    /// <summary>Keeps the level played offline and what it changed, to be synced when the server answers again.</summary>
    public void SaveOfflineSyncData()
    {
        PlayerPrefs.SetInt(OfflineLevelKey, currentOfflineLevel);
        PlayerPrefs.SetString(OfflineSyncDataKey, JsonWriter.Serialize(listSyncData));
        PlayerPrefs.Save();
    }
}
