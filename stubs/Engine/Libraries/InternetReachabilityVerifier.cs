// Stand-in for the Internet Reachability Verifier asset: a component that checks, every few
// seconds, that a URL answers; its status is NetVerified when it does, NetNotReachable when it
// answers with an error, and Offline when it can't be reached at all.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { Offline, PendingVerification, NetVerified, NetNotReachable }

    public string customMethodURL = "";
    public float checkInterval = 5f;
    public Status status = Status.PendingVerification;

    WWW request;
    float nextCheck;

    void Update()
    {
        if (request == null)
        {
            if (Time.realtimeSinceStartup >= nextCheck && customMethodURL.Length > 0) request = new WWW(customMethodURL);
            return;
        }
        if (!request.isDone) return;
        if (request.error == null) status = Status.NetVerified;
        else status = request.bytes == null ? Status.Offline : Status.NetNotReachable;
        request = null;
        nextCheck = Time.realtimeSinceStartup + checkInterval;
    }
}
