/*
 * Shows a league promotion or demotion popup. A caller stores the result with SetEffectData before
 * the popup is enabled. OnEnable then plays the matching sound and calls SetEffect, which shows
 * the up or down effect, builds the localized message and swaps in the trophy sprites. While the
 * popup is enabled, the popup manager's backdrop is black, and disabling the popup sets it back to
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRewardLeague : Popup
{
	public GameObject upEffect;

	public GameObject downEffect;

	public Animator upAni;

	public Animator downAni;

	public Image upCurImage;

	public Image upNextImage;

	public Image downCurImage;

	public Image downNextImage;

	public Text leagueUpOrDownText;

	/// <summary>
	/// -100 marks "no data yet". OnEnable skips both the sound and the effect while either field
	/// still holds it.
	/// </summary>
	private int isRaising = -100;

	private int curLeague = -100;

	public override void OnEnable()
	{
		base.OnEnable();
		if (this.isRaising != -100 && this.curLeague != -100)
		{
			// An isRaising of 0 or -1 counts as a demotion, and any other value, such as 1 or 5,
			// counts as a promotion; SetEffect applies the same test.
			if (this.isRaising <= 0 && this.isRaising >= -1)
			{
				SoundSFX.Play(SFXIndex.LeagueDown, false, 0f, null);
			}
			else
			{
				SoundSFX.Play(SFXIndex.LeagueUp, false, 0f, null);
			}
			this.SetEffect(this.isRaising, this.curLeague);
		}
		MonoSingleton<PopupManager>.Instance.SetImageBackBlockingBlack();
	}

	private void OnDisable()
	{
		MonoSingleton<PopupManager>.Instance.SetImageBackBlockingWhite();
	}

	public void SetEffectData(int isRaising, int curLeague)
	{
		this.isRaising = isRaising;
		this.curLeague = curLeague;
	}

	public void SetEffect(int isRaising, int curLeague)
	{
		this.SetEffectData(isRaising, curLeague);
		this.upEffect.SetActive(false);
		this.downEffect.SetActive(false);
		// Leagues are numbered from 1 and trophy sprites from 0, so league 3 shows
		// leagueTrophy[2].
		int trophyIndex = curLeague - 1;
		if (isRaising <= 0 && isRaising >= -1)
		{
			int lowerLeague = curLeague - 1;
			// The target league is clamped to at least 1, so a demotion from league 1 still names
			// League_Name_1.
			this.leagueUpOrDownText.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("League_Name_" + ((lowerLeague < 1) ? 1 : lowerLeague)) + " " + MonoSingleton<ServerDataTable>.Instance.GetLangValue("Popup_RewardLeague_LeagueDown");
			MonoSingleton<ServerDataTable>.Instance.SetFont(this.leagueUpOrDownText);
			this.upEffect.SetActive(false);
			this.downEffect.SetActive(true);
			int lowerTrophyIndex = trophyIndex - 1;
			// If an index falls outside the trophy array, the image keeps its previous sprite.
			if (trophyIndex >= 0 && trophyIndex < MonoSingleton<UIManager>.Instance.leagueTrophy.Length)
			{
				this.downCurImage.sprite = MonoSingleton<UIManager>.Instance.leagueTrophy[trophyIndex];
			}
			if (lowerTrophyIndex >= 0 && lowerTrophyIndex < MonoSingleton<UIManager>.Instance.leagueTrophy.Length)
			{
				this.downNextImage.sprite = MonoSingleton<UIManager>.Instance.leagueTrophy[lowerTrophyIndex];
			}
		}
		else
		{
			int upperLeague = curLeague + 1;
			// The target league is capped at 7, so a promotion from league 7 names League_Name_7.
			this.leagueUpOrDownText.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("League_Name_" + ((upperLeague <= 7) ? upperLeague : 7)) + " " + MonoSingleton<ServerDataTable>.Instance.GetLangValue("Popup_RewardLeague_LeagueUp");
			MonoSingleton<ServerDataTable>.Instance.SetFont(this.leagueUpOrDownText);
			this.upEffect.SetActive(true);
			this.downEffect.SetActive(false);
			int upperTrophyIndex = trophyIndex + 1;
			if (trophyIndex >= 0 && trophyIndex < MonoSingleton<UIManager>.Instance.leagueTrophy.Length)
			{
				this.upCurImage.sprite = MonoSingleton<UIManager>.Instance.leagueTrophy[trophyIndex];
			}
			if (upperTrophyIndex >= 0 && upperTrophyIndex < MonoSingleton<UIManager>.Instance.leagueTrophy.Length)
			{
				this.upNextImage.sprite = MonoSingleton<UIManager>.Instance.leagueTrophy[upperTrophyIndex];
			}
		}
	}

	public override void OnEventClose()
	{
		base.OnEventClose();
	}

	public void OnPressClaim()
	{
		this.OnEventClose();
	}
}
