// Stand-ins for the device and service SDKs that the scripts call: AppsFlyer (AFInAppEvents and
// the event tracker), Bugsnag, SRDebugger, Stan's Android native utilities, the cross-promotion
// plug-in (CM_main), PoolManager (PathologicalGames) and the NGUI TweenPosition. Each writes what
// it is given to the console, or does the small part of its work that the scripts rely on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>AppsFlyer's predefined event names (the game adds its own in AFInAppEventsCustom).</summary>
public class AFInAppEvents
{
}

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string args = eventValues == null ? "" : string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[AppsFlyer] " + eventName + " {" + args + "}");
    }
}

public static class Bugsnag
{
    public static void LeaveBreadcrumb(string message) { Debug.Log("[Bugsnag] breadcrumb: " + message); }
    public static void SetUser(string id, string email, string name) { Debug.Log("[Bugsnag] user: " + id + " " + name); }
}

public static class SRDebug
{
    public static void Init() { Debug.Log("[SRDebug] initialised"); }
}

public static class AndroidNativeUtils
{
    public static string GetPackageName() { return Application.identifier; }
}

/// <summary>The cross-promotion plug-in: asks for the app info of the other games; there are none here.</summary>
public class CM_main
{
    public static readonly CM_main instance = new CM_main();
    public void callAppInfo(string appCode, string target, string market) { Debug.Log("[CrossPromotion] app info " + appCode + " " + target + " " + market); }
}

/// <summary>NGUI's position tween: the from and to points of a move.</summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
}

namespace PathologicalGames
{
    /// <summary>A pool of effect objects: Spawn makes (or reuses) one by prefab name, Despawn puts it away.</summary>
    public class SpawnPool
    {
        readonly List<Transform> spawned = new List<Transform>();
        readonly Dictionary<string, Stack<Transform>> free = new Dictionary<string, Stack<Transform>>();

        public Transform Spawn(string prefabName)
        {
            Transform t = free.TryGetValue(prefabName, out var stack) && stack.Count > 0 ? stack.Pop() : new GameObject(prefabName).transform;
            t.gameObject.SetActive(true);
            spawned.Add(t);
            return t;
        }

        public bool IsSpawned(Transform t) { return spawned.Contains(t); }

        public void Despawn(Transform t) { Despawn(t, 0f); }

        public void Despawn(Transform t, float seconds)
        {
            if (!spawned.Remove(t)) return;
            t.gameObject.SetActive(false);
            if (!free.TryGetValue(t.name, out var stack)) free[t.name] = stack = new Stack<Transform>();
            stack.Push(t);
        }
    }

    public static class PoolManager
    {
        public static bool IsEnablePoolCharacterEffectGretel = true;
        public static bool IsEnablePoolCharacterEffectWitch = true;
        public static readonly SpawnPool PoolGameCharacterEffectGretel = new SpawnPool();
        public static readonly SpawnPool PoolGameCharacterEffectWitch = new SpawnPool();
    }
}
