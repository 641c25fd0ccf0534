/// <summary>
/// Serializable data for one tutorial blocker step, so Unity can store it inside serialized
/// component fields.
/// </summary>
[System.Serializable]
public class TutorialBlockerScript
{
	public bool isShowArrow;
	public Side arrowDirection;
	public int boardX;
	public int boardY;
	public BlockerCameraType cameraType;
	public float delay;
	public Side dragDirection;
	public TutorialBlockerEventType eventType;
	public string nForceTutorialMessageKey;
}
