/*
 * Fills a rank-up banner with two rank numbers and two profile pictures. The player's picture is
 * downloaded from Facebook when logged in, otherwise copied from the UI manager's player texture.
 * The passed user's picture is downloaded when that user was a Facebook login, otherwise taken
 * from the built-in profile textures by numeric id.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueScorePass : MonoBehaviour
{
	public RawImage UserPicInUpRank;

	public RawImage FriendPicInUpRank;

	public Text UserRankText;

	public Text FriendRankText;

	public void SetImage(string passedUserId, int isPassedUserLogin, int beforeRank, int currentRank)
	{
		UserRankText.text = currentRank.ToString();
		FriendRankText.text = beforeRank.ToString();
		if (MonoSingleton<FacebookManager>.Instance.IsLogin)
		{
			MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(MonoSingleton<PlayerDataManager>.Instance.myInfo.uid, MonoSingleton<FacebookManager>.Instance.GetPictureURL(MonoSingleton<PlayerDataManager>.Instance.myInfo.uid, 65, 65, null, true), UserPicInUpRank);
		}
		else
		{
			UserPicInUpRank.texture = MonoSingleton<UIManager>.Instance.profilePlayer.texture;
		}
		if (isPassedUserLogin == 1)
		{
			MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(passedUserId, MonoSingleton<FacebookManager>.Instance.GetPictureURL(passedUserId, 65, 65, null, true), FriendPicInUpRank);
			return;
		}
		// Ids 1 to 9 map to indices 0 to 8, with a bounds check. Larger ids wrap by modulo 9, so
		// id 23 uses index 5. int.Parse throws on a non-numeric id.
		if (int.Parse(passedUserId) <= 9)
		{
			int profileIndex = int.Parse(passedUserId) - 1;
			if (profileIndex >= 0 && profileIndex < MonoSingleton<UIManager>.Instance.profileUser.Length)
			{
				FriendPicInUpRank.texture = MonoSingleton<UIManager>.Instance.profileUser[profileIndex].texture;
			}
			return;
		}
		int wrappedIndex = int.Parse(passedUserId) % 9;
		FriendPicInUpRank.texture = MonoSingleton<UIManager>.Instance.profileUser[wrappedIndex].texture;
	}
}
