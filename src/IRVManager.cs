using UnityEngine;

/// <summary>
/// Keeps the network status: an InternetReachabilityVerifier checks that the game server
/// answers, and CurrentNetStatus is its last verdict.
/// </summary>
public class IRVManager : MonoSingleton<IRVManager>
{
    InternetReachabilityVerifier verifier;

    public override void Awake()
    {
        base.Awake();
        verifier = gameObject.AddComponent<InternetReachabilityVerifier>();
        verifier.customMethodURL = GlobalSetting.ConfigData.ServerUrl;
    }

    public InternetReachabilityVerifier.Status CurrentNetStatus
    {
        get { return verifier.status; }
    }
}
