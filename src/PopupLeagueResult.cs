/*
 * Popup that shows a league result: the league name from the language table, the rank, the cookie
 * amount and the matching trophy sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLeagueResult : Popup
{
    public Image leagueTrophyImage;
    public Text cookieText;
    public Text rankText;
    public Text leagueText;

    public override void Start()
    {
        base.Start();

    }

    public void SetPopup(int league, int rank, int cookie)
    {
        leagueText.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("League_Name_" + league);
        rankText.text = "Rank " + rank;
        cookieText.text = Utils.GetCurrencyNumberString(cookie);
        // Leagues count from 1, so league 3 uses trophySprites[2]; a league outside the array
        // leaves the current sprite unchanged.
        int tempIndex = league - 1;
        if (tempIndex >= 0 && tempIndex < MonoSingleton<UIManager>.Instance.trophySprites.Length)
        {
            leagueTrophyImage.sprite = MonoSingleton<UIManager>.Instance.trophySprites[tempIndex];
        }
    }

    public override void OnEventClose()
    {
        base.OnEventClose();
    }
}
