/*
 * Lobby icon that redraws the challenge countdown every frame while it runs, and opens the
 * challenge popup when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class LobbyIconAmazonChallenge:MonoBehaviour
{
    public Text TextChallengeRemainTimeSec;

    private void Update()
    {
        // After expiry the text keeps its last value.
        if(MonoSingleton<AmazonMissionManager>.Instance.IsChallenging())
        {
            TextChallengeRemainTimeSec.text = Utils.GetTimeFormat(MonoSingleton<AmazonMissionManager>.Instance.remainTime - Utils.ConvertToTimestamp(DateTime.UtcNow));
        }
    }
		
	public void OnPressButtonAmazonChallenge()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);

		MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupAmazonChallenge);
	}

}
