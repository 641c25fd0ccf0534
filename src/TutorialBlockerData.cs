/// <summary>
/// Plain data pairing an index with a tutorial blocker type.
/// </summary>
public class TutorialBlockerData
{
	public int index;
	public TutorialBlockerType type;
}
