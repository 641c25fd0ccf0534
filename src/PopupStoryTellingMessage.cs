/*
 * Shows a fixed four-message story intro in which the speaker's portrait and name alternate
 * between a right and a left panel, typing each message out letter by letter. Start shows the
 * first message. Each close press either finishes the message being typed or, through ShowBlaBla,
 * moves on to the next one. SetText strips a leading bracket tag to pick the portrait and name,
 * then starts TypeWriterMessage, which records the Text and full string that OnEventClose
 * compares. After the fourth message the popup closes and the lobby scrolls and ends its
 * stage-clear effect.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
/**
 *	스토리 시작 메세지 팝업
 */
public class PopupStoryTellingMessage : Popup {

	public Image ImageLeftChar;
	public Image ImageRightChar;
	public GameObject ObjLeft;
	public GameObject ObjRight;
	public Sprite[] SpritesChar;
	public Text TextLeftDesc;
	public Text TextRightDesc;
	public Text TextLeftTitle;
	public Text TextRightTitle;

	/// <summary>
	/// Messages are read from the language keys UI_StoryTelling_0 to UI_StoryTelling_3, built from
	/// textIndex.
	/// </summary>
	readonly int MaxMessageCount = 4;
	readonly float waitKeyTime = 0.5f;

	private string currentTextString;
	private Text currentTextWriterText;
	/// <summary>
	/// A value of 1 sends the next message to the right panel. XOR flips it after each message, so
	/// the messages go right, left, right, left.
	/// </summary>
	private int charDirection = 1;
	private int textIndex = 0;
	private float messageStartDeltaTime = 0;
	/// <summary>
	/// Indexed by the portrait type chosen in SetText; the two gretel tags share one name key.
	/// </summary>
	private readonly string[] strCharNameKey = new string[]
	{
		"Name_Gingermen","Name_Witch","Name_Gretel","Name_Gretel"
	};

	public override void Start()
	{
		base.Start();
		ShowBlaBla();
	}

	private void ShowBlaBla()
	{
		// A press within 0.5 s of the last message start is ignored. The check is skipped while
		// messageStartDeltaTime is still 0, so the first message from Start always shows.
		if( 0 < messageStartDeltaTime && Time.realtimeSinceStartup - messageStartDeltaTime < waitKeyTime )
			return;
		messageStartDeltaTime = Time.realtimeSinceStartup;

		if( textIndex < MaxMessageCount )
		{
			SetText(( charDirection == 1 )? false:true, MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_StoryTelling_" + textIndex));
			textIndex ++;
			charDirection ^= 1;
		}
		else
		{
			base.OnEventClose();
			MonoSingleton<LobbyManager>.Instance.MapScrollToLevelBallPosition( 0.8f, 1 );
			MonoSingleton<LobbyManager>.Instance.EndProcessStageClearEffect(1);
		}
	}

	private void SetText( bool isLeft, string text )
	{
		// Defaults to 2 when the text has no leading tag or an unknown one. For example,
		// "[witch]Hello" gives index 1 and the text "Hello".
		int typeIndex = 2;
		Match ma = Regex.Match(text, @"^[\[](.+?)[\]]");

		// Stops the previous message's typewriter so it no longer writes into a panel.
		StopAllCoroutines();
		if( ma.Success )
		{
			string matchedString = ma.Value;
			if( matchedString == "[gingerman]" )
				typeIndex = 0;
			else if( matchedString == "[witch]" )
				typeIndex = 1;
			else if( matchedString == "[gretel1]" )
				typeIndex = 2;
			else if( matchedString == "[gretel2]" )
				typeIndex = 3;

			// Replace removes every occurrence of the tag, not only the leading one.
			text = text.Replace( matchedString, string.Empty );
		}


		if( isLeft )
		{
			ObjRight.SetActive( false );
			ObjLeft.SetActive( true );
			ImageLeftChar.sprite = SpritesChar[ typeIndex ];
			TextLeftTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue( strCharNameKey[ typeIndex ] );
			StartCoroutine( TypeWriterMessage( TextLeftDesc, text ) );
		}
		else
		{
			ObjRight.SetActive( true );
			ObjLeft.SetActive( false );
			ImageRightChar.sprite = SpritesChar[ typeIndex ];
			TextRightTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue( strCharNameKey[ typeIndex ] );
			StartCoroutine( TypeWriterMessage( TextRightDesc, text ) );
		}
	}

	public override void OnEventClose()
	{
		// While a message is still being typed, a press shows the full text at once instead of
		// advancing. The null check runs first, so currentTextString is never read before a
		// message has started.
		if( currentTextWriterText != null && currentTextWriterText.text.Length < currentTextString.Length )
		{
			StopAllCoroutines();
			currentTextWriterText.text = currentTextString;
			return;
		}
		ShowBlaBla();

		SoundSFX.Play(SFXIndex.ButtonClick);
	}

	IEnumerator TypeWriterMessage( Text textUI, string message)
	{
		currentTextWriterText = textUI;
		currentTextString = message;
		textUI.text = string.Empty;
		// Adds one character every 0.06 s, so a 50-character message takes about 3 s.
		foreach (char letter in message.ToCharArray())
		{
			textUI.text += letter;
			yield return new WaitForSeconds (0.06f);
		}
	}
}
