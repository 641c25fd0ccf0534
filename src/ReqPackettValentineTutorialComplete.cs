/// <summary>
/// Empty request packet sent to mark the Valentine tutorial as complete.
/// </summary>
[System.Serializable]
public class ReqPackettValentineTutorialComplete : ReqPacketBase
{

}
