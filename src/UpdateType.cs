/// <summary>How an update notice asks the player to update.</summary>
public enum UpdateType
{
    ThisIsNewVersion,
    RecommendUpdate,
    ForceUpdate,
}
