/// <summary>
/// Pairs a server item index with an integer amount, set through the two-argument constructor.
/// </summary>
public class RewardItemData
{
	public ServerItemIndex item_index;

	public int value;

	public RewardItemData()
	{
	}

	public RewardItemData(ServerItemIndex _itemIndex, int _value)
	{
		item_index = _itemIndex;
		value = _value;
	}
}
