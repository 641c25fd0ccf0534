/*
 * A message-center row in the lobby that sets itself up for one kind of message, then handles its
 * buttons and the server replies. SetItem reads the action and type strings and picks the setup.
 * Dedicated methods cover help requests, invites, life requests, the viral alien, lucky letters,
 * ad lives and support rewards; anything else becomes a normal gift row that shows sender
 * profiles. Update runs the countdowns for the timed layouts, using the itemMessageType that setup
 * stored. Button handlers send network requests, and the completion callbacks lower
 * PlayerDataManager.MessageCount and destroy the row, most of them returning early when the server
 * reports failure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One message-center entry. The prefab must wire every group, button and text field, and each
/// ObjProfiles entry needs a RawImage child because Awake reads one per slot.
/// </summary>
public class ItemsLobbyMessage : MonoBehaviour
{
    /// <summary>
    /// The layout the row is in. Setup methods store it, and Update and OnPressSendOrReceiveButton
    /// branch on it.
    /// </summary>
    public enum ItemsMessageType
    {
        Normal = 0,
        Help = 1,
        BonusKey = 2,
        InviteFriends = 3,
        RequestLifeToFriends = 4,
        Viral = 5,
        LuckyLetter = 6,
        CSReward = 7,
        AdsLife = 8,
    }

    /// <summary>
    /// Slot cap for friend profiles. ProfileImages is fixed at this size, and ObjProfiles takes its
    /// initial size from it, so the two arrays line up index for index.
    /// </summary>
    static readonly int MaxFriendListCount = 5;

    public UnityEngine.GameObject buttonAccept;
    [Space(10)]
    public UnityEngine.GameObject buttonSend;
    /// <summary>
    /// The texture the first profile slot shows in the prefab, captured in Awake. SetItem uses it
    /// as the placeholder until downloads arrive, and skips the placeholder step when it is null.
    /// </summary>
    private Texture defaultProfile;
    /// <summary>
    /// Alien speech texts for the viral dialog: step 1 while the timer runs, step 2 when it ends,
    /// and one of the three step-3 texts after Yes or No.
    /// </summary>
    string descStep1;
    string descStep2;
    string descStep3_1;
    string descStep3_2;
    string descStep3_3;
    /// <summary>
    /// True while a help-level start request is in flight. While it is set, Update marks an expired
    /// help row as Expired instead of removing it, and only a valid start reply clears it.
    /// </summary>
    private bool doingNetworkHelpLevelStart;
    public UnityEngine.GameObject friendPermissionUI;
    /// <summary>
    /// The _type string of a normal row, which OnPressSendOrReceiveButton uses to pick the request.
    /// </summary>
    private string giftType;
    /// <summary>
    /// The deadline of a help request, converted once in SetItemHelp and compared against
    /// DateTime.Now every frame.
    /// </summary>
    private System.DateTime helpDateTimeLimit;
    private string helpFriendFBID;
    private int helpLevel;
    /// <summary>
    /// Read at fixed slots: 0 life request, 1 life received and help reward, 2 key request, 3 key
    /// received, 4 invite, 5 life request to friends, 6 viral. The array therefore needs at least
    /// seven entries.
    /// </summary>
    public UnityEngine.Sprite[] iconSprites;
    public UnityEngine.UI.RawImage ImageGetHelpFriendProfile;
    [Space(10)]
    public UnityEngine.UI.Image ImageItemIcon;
    public UnityEngine.UI.Image ImageViral;
    /// <summary>
    /// Set by the viral Yes/No buttons and passed to EndNewViral on close; it is true after No.
    /// </summary>
    private bool isEndForever;
    /// <summary>
    /// Set once the player answers the viral prompt. From then on Update shows the Close button
    /// instead of Yes/No.
    /// </summary>
    bool isFinalstep;
    /// <summary>
    /// True when Yes was pressed on the final viral round, so OnPressClose grants one hammer
    /// booster.
    /// </summary>
    private bool isGetState;
    /// <summary>
    /// Latches when the help deadline passes while a start request is pending, which stops Update's
    /// countdown for this row.
    /// </summary>
    private bool isHelpTimeExpired;
    /// <summary>
    /// Placeholder faces for the invite layout; the array's length decides how many profile slots
    /// that layout shows.
    /// </summary>
    public Texture[] imageDummyFriendsProfile = new Texture[3];
    private ItemsLobbyMessage.ItemsMessageType itemMessageType;
    /// <summary>
    /// The action string of a normal row; for key rows it decides whether the claim request uses
    /// rwd or rev.
    /// </summary>
    private string keyActionType;
    /// <summary>
    /// Sender IDs of a normal row, joined with commas into the user list of the request.
    /// </summary>
    private List<string> listUserId;
    public UnityEngine.GameObject ObjButtonLevelHelpPlay;
    public UnityEngine.GameObject ObjButtonViralClose;
    public UnityEngine.GameObject ObjButtonViralNo;
    public UnityEngine.GameObject ObjButtonViralYes;
    public GameObject[] ObjProfiles = new GameObject[MaxFriendListCount];
    public UnityEngine.GameObject ObjGroupGetHelp;
    [Header("Group")]
    public UnityEngine.GameObject ObjGroupNormal;
    public UnityEngine.GameObject ObjGroupViral;
    public UnityEngine.GameObject ObjGroupLuckyLetter;
    public UnityEngine.GameObject ObjGroupCSReward;
    public UnityEngine.GameObject ObjViralTimer;
    /// <summary>
    /// Remaining help time, recomputed each frame in Update.
    /// </summary>
    private TimeSpan t;
    public UnityEngine.UI.Text TextAlienSpeech;
    private string textButtonClose;
    private string textButtonGet;
    [Header("Get Help")]
    public UnityEngine.UI.Text TextHelpTimeLimit;
    public UnityEngine.UI.Text TextTitle;
    public UnityEngine.UI.Text TextDesc;
    [Header("Viral")]
    public UnityEngine.UI.Text TextViralTimeLimit;
    [Header("LuckyLetter")]
    public UnityEngine.UI.Text TextLuckyLetterTimeLimit;
    public UnityEngine.GameObject ObjButtonSendLetter;
    private DateTime viralDateTimeLimit;
    /// <summary>
    /// The RawImage of each ObjProfiles entry, filled in Awake; index i refers to the same slot in
    /// both arrays.
    /// </summary>
    private readonly RawImage[] ProfileImages = new RawImage[MaxFriendListCount];

    public Transform alienTimeBg;
    public GameObject alienStart;
    public GameObject alienLoop;

    /// <summary>
    /// SetAdsOn shows this button and SetAdsOff hides it; the viral timer layout shifts to make
    /// room for it.
    /// </summary>
    public AdRewardButton adViralRewardButton;

    [Header("GroupPref")]
    public GameObject groupMessageAdsLifePref;

    [Header("CS")]
    public Text textRewardCount;

    /// <summary>
    /// Support reward details kept from SetItemCSReward for the claim request and the reward popup.
    /// rewardID is cast to ServerItemIndex when the item is granted.
    /// </summary>
    int rewardID;
    int rewardCount;
    int rewardMID;
    string rewardActionType;
    string rewardSendType;
    string rewardSendUID;

    /// <summary>
    /// Caches each slot's RawImage and reads the first slot's starting texture as the placeholder.
    /// This must run before SetItem, because later setups overwrite slot textures.
    /// </summary>
    private void Awake()
    {
        for (var i = 0; i < ObjProfiles.Length; i++)
        {
            ProfileImages[i] = ObjProfiles[i].GetComponentInChildren<RawImage>();
        }

        defaultProfile = ProfileImages[0].mainTexture;

        // Starts with no help start request outstanding, so an expired help row is removed rather
        // than marked.
        doingNetworkHelpLevelStart = false;
    }

    /// <summary>
    /// Switches to the friend-permission prompt by hiding the title and description. It leaves the
    /// groups and itemMessageType as the earlier setup left them.
    /// </summary>
    public void SetItemFriendPermission()
    {
        friendPermissionUI.SetActive(true);

        TextTitle.gameObject.SetActive(false);
        TextDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the ad-life layout by hiding every built-in group and instantiating
    /// groupMessageAdsLifePref as a child. The prefab must contain DescRoot/DescText and CountText
    /// for the lookups below.
    /// </summary>
    void SetItemAdsLife()
    {
        // Every dedicated setup begins with this guard. Without a Facebook login the row is
        // destroyed at the end of the frame, and the return stops further setup on it.
        if(MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        itemMessageType = ItemsMessageType.AdsLife;

        ObjGroupNormal.SetActive(false);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(false);

        GameObject ads = GameObject.Instantiate(groupMessageAdsLifePref);
        // SetParent keeps the world transform by default, which is why the local position and
        // scale are reset after it.
        ads.transform.SetParent(transform);
        // Places the child at the parent's origin.
        ads.transform.localPosition = Vector3.zero;
        ads.transform.localScale = Vector3.one;

        Text descText = ads.transform.Find("DescRoot").Find("DescText").GetComponent<Text>();
        Text countText = ads.transform.Find("CountText").GetComponent<Text>();

        MonoSingleton<ServerDataTable>.Instance.SetLangValue(descText, "UI_MessageCenter_AdsLifeDesc");
        // Shows the server-configured life count with a leading plus, so 1 becomes +1.
        countText.text = "+" + MonoSingleton<ServerDataTable>.Instance.messageLifeRewardCount;
    }

    /// <summary>
    /// Shows the lucky-letter group; Update handles its countdown and removes the row when the
    /// countdown reaches zero.
    /// </summary>
    void SetItemLuckyLetter()
    {
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        itemMessageType = ItemsMessageType.LuckyLetter;

        ObjGroupNormal.SetActive(false);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(true);
        ObjGroupCSReward.SetActive(false);

        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "UI_MessageCenter_LuckyLetterTitle");
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, "UI_MessageCenter_LuckyLetterDesc", 0);
    }

    /// <summary>
    /// Stores the support reward so OnPressSendOrReceiveButton can claim it and
    /// OnNetworkCompleteRewardItem can grant it. Here _type is always cs, because SetItem calls
    /// this only for that type.
    /// </summary>
    void SetItemCSReward(string send_uid, string _action, string _type, int iid, int value, int mid)
    {
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        itemMessageType = ItemsMessageType.CSReward;

        rewardActionType = _action;
        rewardSendType = _type;
        rewardID = iid;
        rewardCount = value;
        rewardMID = mid;
        rewardSendUID = send_uid;

        // A value of 3 makes the label read x3.
        textRewardCount.text = "x" + value.ToString();

        ObjGroupNormal.SetActive(false);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(true);

        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "UI_MessageCenter_CSRewardTitle");
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, "UI_MessageCenter_CSRewardDesc", 0);
    }

    /// <summary>
    /// Prepares the viral alien dialog. It resets the step flags and loads every step text up
    /// front, so Update and the Yes/No handlers only swap strings. It then picks the ad layout and
    /// starts the appear animation.
    /// </summary>
    void SetItemViral()
    {
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        // With int bounds, Range excludes the maximum, so this yields 0 or 1 and each alien sound
        // plays about half the time.
        int randSound = UnityEngine.Random.Range(0, 2);
        if (randSound == 0)
        {
            SoundSFX.Play(SFXIndex.Alien);
        }
        else
        {
            SoundSFX.Play(SFXIndex.Alien_2);
        }

        // The three flags start cleared so Update shows the Yes/No prompt once the timer ends.
        isFinalstep = false;
        isGetState = false;
        isEndForever = false;

        itemMessageType = ItemsMessageType.Viral;

        ImageViral.sprite = iconSprites[6];

        ObjGroupNormal.SetActive(false);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(true);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(false);

        // The title and description stay blank; in this layout the alien speech text carries the
        // message.
        TextTitle.text = string.Empty;
        TextDesc.text = string.Empty;
        descStep1 = "?nEmALaNdULrYOmULuMpYO !bEgAgOpAnUgGIMpYO";
        // The generic step-2 text survives only when viralCount falls outside 0-4 and is below the
        // final threshold checked next.
        descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2", 0);
        switch (MonoSingleton<PlayerDataManager>.Instance.viralCount)
        {
            case 0:
                descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2_1", 0);
                break;
            case 1:
                descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2_2", 0);
                break;
            case 2:
                descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2_3", 0);
                break;
            case 3:
                descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2_4", 0);
                break;
            case 4:
                descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2_Final", 0);
                break;
        }
        // The server limit overrides the per-count texts. With maxViralCount 3, a viralCount of 2
        // shows the final text even though case 2 chose desc_2_3.
        if (MonoSingleton<PlayerDataManager>.Instance.viralCount >= MonoSingleton<ServerDataTable>.Instance.maxViralCount - 1)
        {
            descStep2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_2_Final", 0);
        }
        descStep3_1 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_3_1", 0);
        descStep3_2 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_3_2", 0);
        descStep3_3 = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_desc_3_3", 0);
        textButtonClose = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_btn_Close", 0);
        textButtonGet = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_Viral_btn_Get", 0);
        
        buttonAccept.GetComponentInChildren<Text>().text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_InviteFriends_btn_Invite");

        // The viral layout shows no friend profiles, so every slot is hidden.
        for (var i = 0; i < ProfileImages.Length; i++)
        {
            ObjProfiles[i].SetActive(false);
        }

        // The ad button is offered only when CheckEnableAds passes. Once the timer ends, Update
        // calls SetAdsOff either way.
        if(CheckEnableAds())
        {
            SetAdsOn();
        }
        else
        {
            SetAdsOff();
        }

        StartCoroutine(processAlienAppearEffect());
    }

    /// <summary>
    /// Moves the time text left and narrows the timer background to leave room for the ad button.
    /// SetAdsOn and SetAdsOff both assign the same three fixed values, so either can be called
    /// repeatedly and in any order.
    /// </summary>
    public void SetAdsOn()
    {
        TextViralTimeLimit.transform.localPosition = new Vector3(134f, 2f, 0f);
        alienTimeBg.transform.localPosition = new Vector3(127.9f, alienTimeBg.transform.localPosition.y, alienTimeBg.transform.localPosition.z);
        alienTimeBg.GetComponent<RectTransform>().sizeDelta = new Vector2(161.5f, 31f);

        adViralRewardButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores the wide timer layout and hides the ad button. Update calls this every frame after
    /// the viral timer expires; each call reassigns the same fixed values.
    /// </summary>
    public void SetAdsOff()
    {
        TextViralTimeLimit.transform.localPosition = new Vector3(226.4f, 2f, 0f);
        alienTimeBg.transform.localPosition = new Vector3(215.2f, alienTimeBg.transform.localPosition.y, alienTimeBg.transform.localPosition.z);
        alienTimeBg.GetComponent<RectTransform>().sizeDelta = new Vector2(284f, 31f);

        adViralRewardButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the alien's entry object for 1.5 seconds, then swaps to the looping object. The
    /// coroutine stops if this row is destroyed first.
    /// </summary>
    IEnumerator processAlienAppearEffect()
    {
        alienStart.SetActive(true);
        alienLoop.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        alienStart.SetActive(false);
        alienLoop.SetActive(true);
    }
    
    /// <summary>
    /// Reuses the normal group with the invite icon and the accept button;
    /// OnPressSendOrReceiveButton routes that button to the invitable-friends list.
    /// </summary>
    void SetItemInviteFriends()
    {
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        itemMessageType = ItemsMessageType.InviteFriends;

        ImageItemIcon.sprite = iconSprites[4];

        ObjGroupNormal.SetActive(true);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(false);

        buttonSend.SetActive(false);
        buttonAccept.SetActive(true);

        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "UI_MessageCenter_InviteFriendsTitle");
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, "UI_MessageCenter_InviteFriendsDesc", 0);

        buttonAccept.GetComponentInChildren<Text>().text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_InviteFriends_btn_Invite");

        // Fills slots with the dummy faces in order. With three dummies and five slots, slots 0-2
        // show and slots 3-4 are hidden.
        for (var i = 0; i < ProfileImages.Length; i++)
        {
            if (i < imageDummyFriendsProfile.Length)
            {
                ObjProfiles[i].SetActive(true);
                ProfileImages[i].texture = imageDummyFriendsProfile[i];
            }
            else
            {
                ObjProfiles[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows up to five random friends from dicFriendsInfo next to the request-life prompt; the
    /// send button then opens the request popup.
    /// </summary>
    void SetItemRequestLifeToFriends()
    {
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        itemMessageType = ItemsMessageType.RequestLifeToFriends;

        ImageItemIcon.sprite = iconSprites[5];

        ObjGroupNormal.SetActive(true);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(false);

        buttonSend.SetActive(true);
        buttonAccept.SetActive(false);

        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "UI_MessageCenter_RequestLifeToFriendsTitle");
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, "UI_MessageCenter_RequestLifeToFriendsDesc", 0);

        // Copies the keys so random indexes can be drawn. With no friends, both loops below leave
        // every slot hidden.
        List<string> friend_keys_list = new List<string>(MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.Keys);
        List<string> profile_list = new List<string>();

        System.Random rand = new System.Random();

        // Draws min(5, friend count) distinct IDs by rejection, redrawing any repeat until it is
        // new. With 3 friends, all 3 are picked in some order.
        for (int i = 0; i < ProfileImages.Length && i < friend_keys_list.Count; ++i)
        {
            string fbid;
            do
            {
                fbid = friend_keys_list[rand.Next(friend_keys_list.Count)];
            }
            while (profile_list.Contains(fbid));

            profile_list.Add(fbid);
        }

        // Walks every slot: slots with a picked ID are shown and the rest are hidden.
        for(int i=0; i<profile_list.Count || i<ProfileImages.Length; ++i)
        {
            if(i < profile_list.Count)
            {
                ObjProfiles[i].SetActive(true);

                // The picture source is tried in order: a friend-info URL, then a lovely-friend
                // entry. That entry uses the Facebook picture URL when login_type is 1 and a
                // built-in avatar otherwise.
                if (MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(profile_list[i]) == true
                    && string.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(profile_list[i])) == false)
                {
                    MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(profile_list[i], MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(profile_list[i]), ProfileImages[i]);
                }
                else if (MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.ContainsKey(profile_list[i]))
                {
                    if (MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[profile_list[i]].login_type == 1)
                    {
                        MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(profile_list[i], MonoSingleton<FacebookManager>.Instance.GetPictureURL(profile_list[i], 46, 46, null, true), ProfileImages[i]);
                    }
                    else
                    {
                        // Built-in avatars are picked by name_no modulo 9, so name_no 20 gives
                        // avatar 2; profileUser needs at least nine entries.
                        var avatarIndex = MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[profile_list[i]].name_no % 9;
                        ProfileImages[i].texture = MonoSingleton<UIManager>.Instance.profileUser[avatarIndex].texture;
                    }
                }
            }
            else
            {
                ObjProfiles[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets up a friend's help request for a level. It stores the friend, level and deadline for
    /// Update and the play and delete buttons, and starts loading the friend's picture into the
    /// help profile image.
    /// </summary>
    private void SetItemHelp(string friend_fbid, int helpLevel, int limitTime)
    {
        if (MonoSingleton<FacebookManager>.Instance.IsLogin == false)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        itemMessageType = ItemsMessageType.Help;

        helpFriendFBID = friend_fbid;
        this.helpLevel = helpLevel;
        // limitTime arrives as a Unix timestamp and is converted once here; Update counts down
        // from the result.
        helpDateTimeLimit = Utils.UnixTimeStampToDateTime(limitTime);

        isHelpTimeExpired = false;

        ObjGroupNormal.SetActive(false);
        ObjGroupGetHelp.SetActive(true);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(false);

        MonoSingleton<ServerDataTable>.Instance.SetLangValue(TextTitle, "UI_MessageCenter_GetHelpRequestTitle");
        MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(TextDesc, "UI_MessageCenter_GetHelpRequestDes1", helpLevel);

        MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(friend_fbid, MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(friend_fbid), ImageGetHelpFriendProfile);
    }

    /// <summary>
    /// Entry point after the row is instantiated. Specific types are checked in a fixed order, each
    /// returning early. A level type reaches SetItemHelp only with action req, so rwd of level
    /// falls through to the normal path. The cs and normal paths read list_uid[0], so list_uid
    /// needs at least one ID.
    /// </summary>
    public void SetItem(List<string> list_uid, string _action, string _type, string friend_fbid = "", int helpLevel = 0, int limitTime = 0, int csRewardIID = -1, int csRewardCount = 0, int csRewardMID = -1)
    {
        if (_type == "level" && _action == "req")
        {
            SetItemHelp(friend_fbid, helpLevel, limitTime);
            return;
        }

        if (_type == "inviteFriends")
        {
            SetItemInviteFriends();
            return;
        }

        if (_type == "requestLifeFriends")
        {
            SetItemRequestLifeToFriends();
            return;
        }

        if (_type == "viral")
        {
            SetItemViral();
            return;
        }

        if (_type == "luckyLetter")
        {
            SetItemLuckyLetter();
            return;
        }

        if (_type == "ads_life")
        {
            SetItemAdsLife();
            return;
        }

        if (_type == "cs")
        {
            // The first listed ID is passed on as the sender of a support reward.
            SetItemCSReward(list_uid[0], _action, _type, csRewardIID, csRewardCount, csRewardMID);
            return;
        }

        // Normal gift rows. The action picks the button (req shows send; send, rwd and rev show
        // accept) and the type picks the icon and texts. An unrecognised type under one of these
        // actions destroys the row.
        itemMessageType = ItemsMessageType.Normal;

        listUserId = list_uid;
        giftType = _type;
        ObjGroupNormal.SetActive(true);
        ObjGroupGetHelp.SetActive(false);
        ObjGroupViral.SetActive(false);
        ObjGroupLuckyLetter.SetActive(false);
        ObjGroupCSReward.SetActive(false);

        keyActionType = _action;

        TextTitle.font = MonoSingleton<UIManager>.Instance.GetLocalizeFont();
        TextDesc.font = MonoSingleton<UIManager>.Instance.GetLocalizeFont();

        // Only the first sender is named; any others are counted in the description.
        var facebookName = MonoSingleton<PlayerDataManager>.Instance.GetTotalFriendName(list_uid[0]);
        if (_action == "req")
        {
            buttonSend.SetActive(true);
            buttonAccept.SetActive(false);
            if (_type == "life")
            {
                ImageItemIcon.sprite = iconSprites[0];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_LifeRequestTitle");
                // One sender uses the single-name key. More senders use the other key with the
                // extra count, so three senders pass 2 alongside the first name.
                if (list_uid.Count <= 1)
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_LifeRequestdes2", 0, 0, 0, 0, 0, 0, facebookName);
                }
                else
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_LifeRequestdes1", 0, 0, 0, list_uid.Count - 1, 0, 0, facebookName);
                }
            }
            else if (_type == "key")
            {
                ImageItemIcon.sprite = iconSprites[2];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_BounsLevelRequestedtitle");
                if (list_uid.Count <= 1)
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelRequestedtitleDes2", 0, 0, 0, 0, 0, 0, facebookName);
                }
                else
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelRequestedtitleDes", 0, 0, 0, list_uid.Count - 1, 0, 0, facebookName);
                }
            }
            else
            {
                GameObject.Destroy(gameObject);
                return;
            }
        }
        else if (_action == "send")
        {
            buttonSend.SetActive(false);
            buttonAccept.SetActive(true);
            if (_type == "life" || _type == "rlife")
            {
                // Flags that a received heart is waiting; OnNetworkCompleteGetGift clears the flag
                // after claiming.
                PlayerDataManager.existRecievingHeart = true;
                ImageItemIcon.sprite = iconSprites[1];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_LifeAcceptTitle");
                if (list_uid.Count <= 1)
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_LifeAcceptTitleDes2", 0, 0, 0, 0, 0, 0, facebookName);
                }
                else
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_LifeAcceptTitleDes1", 0, 0, 0, list_uid.Count - 1, 0, 0, facebookName);
                }
            }
            else if (_type == "key")
            {
                ImageItemIcon.sprite = iconSprites[3];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_BounsLevelSweetKeytitle");
                if (list_uid.Count <= 1)
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelSweetKeytitleDes2", 0, 0, 0, 0, 0, 0, facebookName);
                }
                else
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelSweetKeytitleDes", 0, 0, 0, list_uid.Count - 1, 0, 0, facebookName);
                }
            }
            else
            {
                GameObject.Destroy(gameObject);
                return;
            }
        }
        else if (_action == "rwd")
        {
            buttonSend.SetActive(false);
            buttonAccept.SetActive(true);
            // A rwd_level reply to this row adds one life per sender in OnNetworkCompleteGetGift.
            if (_type == "level")
            {
                ImageItemIcon.sprite = iconSprites[1];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_GetHelpAcceptTitle");
                TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_GetHelpAcceptDes");
            }
            else if (_type == "key")
            {
                ImageItemIcon.sprite = iconSprites[3];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_BounsLevelKeyAccepttitle");
                if (list_uid.Count <= 1)
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelKeyAccepttitleDes", 0, 0, 0, 0, 0, 0, facebookName);
                }
                else
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelKeyAccepttitleDes2", 0, 0, 0, list_uid.Count - 1, 0, 0, facebookName);
                }
            }
            else
            {
                GameObject.Destroy(gameObject);
                return;
            }
        }
        else if (_action == "rev")
        {
            buttonSend.SetActive(false);
            buttonAccept.SetActive(true);

            if (_type == "key")
            {
                ImageItemIcon.sprite = iconSprites[3];
                TextTitle.text = MonoSingleton<ServerDataTable>.Instance.GetLangValue("UI_MessageCenter_BounsLevelKeyAccepttitle");
                if (list_uid.Count <= 1)
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelKeyAccepttitleDes", 0, 0, 0, 0, 0, 0, facebookName);
                }
                else
                {
                    TextDesc.text = MonoSingleton<ServerDataTable>.Instance.GetLangValueParam("UI_MessageCenter_BounsLevelKeyAccepttitleDes2", 0, 0, 0, list_uid.Count - 1, 0, 0, facebookName);
                }
            }
            else
            {
                GameObject.Destroy(gameObject);
                return;
            }
        }

        // 기본 프로필 이미지 삽입
        if (defaultProfile != null)
        {
            // All slots are hidden first, then one reappears per sender, so list_uid must not hold
            // more IDs than there are slots.
            for (var i = 0; i < ObjProfiles.Length; i++)
            {
                ObjProfiles[i].SetActive(false);
            }

            for (var i = 0; i < list_uid.Count; i++)
            {
                ObjProfiles[i].SetActive(true);
                ProfileImages[i].texture = defaultProfile;
            }
        }

        // Each sender's picture source is chosen in turn. The player's own ID uses the Facebook
        // picture URL, then a friend-info URL is tried, then lovely-friend data as in
        // SetItemRequestLifeToFriends. An ID found in none of these keeps its current texture.
        for (int i = 0; i < list_uid.Count; i++)
        {
            if (string.Equals(list_uid[i], MonoSingleton<PlayerDataManager>.Instance.FbID))
            {
                MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(                    
                    list_uid[i], 
                    MonoSingleton<FacebookManager>.Instance.GetPictureURL(list_uid[i], 46, 46, null, true), 
                    ProfileImages[i]);
            }
            else if(MonoSingleton<PlayerDataManager>.Instance.dicFriendsInfo.ContainsKey(list_uid[i]) == true
                && string.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(list_uid[i])) == false)
            {
                MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(
                    list_uid[i],
                    MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(list_uid[i]),
                    ProfileImages[i]);
            }
            else if(MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.ContainsKey(list_uid[i]))
            {
                PacketDataFriend f = MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[list_uid[i]];
                if (f.login_type == 1)
                {
                    MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(list_uid[i], MonoSingleton<FacebookManager>.Instance.GetPictureURL(list_uid[i], 46, 46, null, true), ProfileImages[i]);
                }
                else
                {
                    var avatarIndex = f.name_no % 9;
                    ProfileImages[i].texture = MonoSingleton<UIManager>.Instance.profileUser[avatarIndex].texture;
                }
            }
        }
    }

    /// <summary>
    /// Per-frame countdowns for the viral, lucky-letter and help layouts; the other layouts do
    /// nothing here.
    /// </summary>
    void Update()
    {
        if (itemMessageType == ItemsMessageType.Viral)
        {
            // Remaining viral time is truncated to whole seconds. While it is positive, the timer
            // and the step-1 speech show and the answer buttons are hidden.
            var time = MonoSingleton<PlayerDataManager>.Instance.GetNewViralRemainTimeSec();
            var seconds = (int) time;
            if (seconds > 0)
            {
                ObjButtonViralYes.SetActive(false);
                ObjViralTimer.SetActive(true);
                ObjButtonViralClose.SetActive(false);
                TextViralTimeLimit.text = Utils.GetTimeFormat(seconds);
                TextAlienSpeech.text = descStep1;
            }
            else
            {
                // Once the timer ends, the ad layout is dropped and the dialog shows either the
                // Yes/No prompt or, after an answer, only Close. After an answer this branch
                // leaves the speech text that the answer handlers set.
                SetAdsOff();

                if (!isFinalstep)
                {
                    TextAlienSpeech.text = (descStep2);
                    ObjButtonViralNo.SetActive(true);
                    ObjButtonViralYes.SetActive(true);
                    ObjButtonViralClose.SetActive(false);
                }
                else
                {
                    ObjButtonViralNo.SetActive(false);
                    ObjButtonViralYes.SetActive(false);
                    ObjButtonViralClose.SetActive(true);
                }
                ObjViralTimer.SetActive(false);
            }
        }

        if(itemMessageType == ItemsMessageType.LuckyLetter)
        {
            // At zero or below the lucky letter ends and the row is removed, which also lowers
            // MessageCount.
            int seconds = MonoSingleton<PlayerDataManager>.Instance.GetLuckyLetterRemainTimeSec();
            if (seconds > 0)
            {
                TextLuckyLetterTimeLimit.text = Utils.GetTimeFormat(seconds);
            }
            else
            {
                RemoveMessageBox();
            }
        }

        if (itemMessageType == ItemsMessageType.Help && !isHelpTimeExpired)
        {
            // Deadline minus now. With 90.7 seconds left, the int cast passes 90 to the formatter.
            t = helpDateTimeLimit - DateTime.Now;
            if (t.TotalSeconds > 0)
            {
                TextHelpTimeLimit.text = Utils.GetTimeFormat((int)t.TotalSeconds);
            }
            else
            {
                // With no start request pending, an expired help request is removed and
                // counted down.
                if (doingNetworkHelpLevelStart == false)
                {
                    RemoveMessageBox();
                    return;
                }

                // The row is marked expired instead of removed because a start request is in
                // flight. The latch stops this block, and the play button is hidden.
                TextHelpTimeLimit.text = "Expired";
                isHelpTimeExpired = true;
                ObjButtonLevelHelpPlay.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Removes the row without a server call, ending the lucky letter first when that is the
    /// layout. It is public so PopupLuckyLetter can call it through removeMessageBox. Unlike the
    /// network callbacks, it does not hide the lobby alarm badge.
    /// </summary>
    public void RemoveMessageBox()
    {
        if (itemMessageType == ItemsMessageType.LuckyLetter)
        {
            MonoSingleton<PlayerDataManager>.Instance.EndLuckyLetter();
        }

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;

        if(gameObject != null)
            GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Handler for the row's main button. The request-life, invite, lucky-letter and support-reward
    /// layouts are handled first. Any other layout is a normal gift, whose request depends on which
    /// button is active and on giftType.
    /// </summary>
    public void OnPressSendOrReceiveButton()
    {
        // The static flag on UILobbyPanelMessage is cleared and the row is removed at once,
        // without a server call.
        if(itemMessageType == ItemsMessageType.RequestLifeToFriends)
        {            
            AppEventManager.m_TempBox.askLifeAccessedBy = AppEventManager.LifeAccessedBy.Message_Center;

            {
                var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRequest) as PopupRequest;
                popup.SetPopup(PopupRequest.RequestType.RequestLife);
            }

            UILobbyPanelMessage.showMessageRequestLifeFriends = false;

            MonoSingleton<PlayerDataManager>.Instance.MessageCount--;
            GameObject.Destroy(gameObject);
            
            return;
        }

        if (itemMessageType == ItemsMessageType.InviteFriends)
        {
            MonoSingleton<FacebookManager>.Instance.OpenAPIInvitableFriendsList(AppEventManager.InvitePopupAccessedBy.Message_Center);

            UILobbyPanelMessage.showMessageInviteFriends = false;

            MonoSingleton<PlayerDataManager>.Instance.MessageCount--;
            GameObject.Destroy(gameObject);
            
            return;
        }

        // The lucky-letter row stays until the popup calls back through removeMessageBox.
        if (itemMessageType == ItemsMessageType.LuckyLetter)
        {
            var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupLuckyLetter) as PopupLuckyLetter;
            popup.SetContent();
            popup.removeMessageBox = RemoveMessageBox;

            return;
        }

        // Claims the support reward; OnNetworkCompleteRewardItem destroys the row whatever the
        // reply.
        if (itemMessageType == ItemsMessageType.CSReward)
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();

            var req = new ReqPacketGiftGet();
            req.action_type = rewardActionType;
            req.s_uid = rewardSendUID;
            req.send_type = rewardSendType;
            req.mid = rewardMID;
            NetRequestGiftGet.Request(req, OnNetworkCompleteRewardItem);

            return;
        }

        // Joins the sender IDs with commas, so three IDs become id1,id2,id3.
        var fBIDs = new StringBuilder();
        var appendedCount = 0;
        for (var j = 0; j < listUserId.Count; j++)
        {
            if (appendedCount > 0)
            {
                fBIDs.Append(',');
            }
            fBIDs.Append(listUserId[j]);
            appendedCount++;
        }
        var users = fBIDs.ToString();
        if (users == null)
        {
            return;
        }
        Bugsnag.LeaveBreadcrumb("gift type : " + giftType);
        // The button SetItem activated decides between sending and claiming.
        if (buttonSend && buttonSend.activeSelf)
        {
            if(giftType == "life")
            {                
                MonoSingleton<UIManager>.Instance.ShowLoading();
                NetRequestGiftSend.Request(users, "send", giftType, OnNetworkCompleteSendGift);

                AppEventManager.m_TempBox.sendLifeAccessedBy = AppEventManager.LifeAccessedBy.Message_Center;
                MonoSingleton<AppEventManager>.Instance.SendAppEventLifeSendSent(listUserId.Count, listUserId.Count, -1);
            }
            else if (giftType == "key")
            {
                MonoSingleton<UIManager>.Instance.ShowLoading();
                NetRequestBonusLevelKeyRequest.Request(users, "send", 0, OnNetworkCompleteSendBonusLevelKey);
            }
        }
        else if (buttonAccept && buttonAccept.activeSelf)
        {
            if (giftType == "life")
            {
                MonoSingleton<UIManager>.Instance.ShowLoading();
                NetRequestGiftGet.Request(users, "rev", giftType, OnNetworkCompleteGetGift);
            }
            else if (giftType == "rlife")
            {
                MonoSingleton<UIManager>.Instance.ShowLoading();
                NetRequestGiftGet.Request(users, "rev", giftType, OnNetworkCompleteGetGift);
            }
            else if (giftType == "level")
            {
                MonoSingleton<UIManager>.Instance.ShowLoading();
                NetRequestGiftGet.Request(users, "rwd", giftType, OnNetworkCompleteGetGift);
            }
            else if (giftType == "key")
            {
                MonoSingleton<UIManager>.Instance.ShowLoading();
                // Key rows claim with rwd when the message action was rwd, and with rev otherwise.
                NetRequestBonusLevelKeyGet.Request(users, keyActionType == "rwd" ? "rwd" : "rev", OnNetworkCompleteGetBonusLevelKey);
            }
        }
        // The row slides 450 units right over half a second while the request runs; the success
        // callbacks destroy it.
        transform.DOLocalMoveX(450f, 0.5f);
    }

    /// <summary>
    /// On success, adds one life per comma-separated sender for rev_life, rev_rlife and rwd_level
    /// replies, so s_uid id1,id2 gives two lives. It then lowers the message count and removes the
    /// row.
    /// </summary>
    void OnNetworkCompleteGetGift(ResPacketGiftGet res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        // A fail result leaves the row and the count as they are; the loading overlay has already
        // been hidden.
        if (res.m_GIFT_GET.result == "fail")
        {
            return;
        }

        if (res.m_GIFT_GET.type == "rev_life" || res.m_GIFT_GET.type == "rev_rlife" || res.m_GIFT_GET.type == "rwd_level")
        {
            PlayerDataManager.existRecievingHeart = false;

            var senderUids = res.m_GIFT_GET.s_uid.Split(',');
            for (var j = 0; j < senderUids.Length; j++)
            {
                MonoSingleton<PlayerDataManager>.Instance.IncreaseLife(1, AppEventManager.ItemEarnedBy.Friends_Help, false);
            }
        }

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;

        // The parent of the alarm badge is hidden once no messages remain.
        if (MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0)
        {
            MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Confirms a sent life. On success it lowers the count, hides the badge at zero and removes
    /// the row.
    /// </summary>
    void OnNetworkCompleteSendGift(ResPacketGiftSend res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        if (res.m_GIFT_SEND.result == "fail")
        {
            return;
        }

        if (res.m_GIFT_SEND.type == "rev_life" || res.m_GIFT_SEND.type == "rev_rlife")
        {
            for (var j = 0; j < res.m_GIFT_SEND.s_uid.Count; j++)
            {
            }
        }

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;

        if (MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0)
        {
            MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Checks for null, an error and a fail result in turn before passing bonus_key to
    /// SetBonusLevelKeyInfo.
    /// </summary>
    void OnNetworkCompleteGetBonusLevelKey(ResPacketBonusLevelKeyGet res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (res == null)
            return;

        if(res.IsError() == true)
            return;

        if (res.m_KEY_GET == null || res.m_KEY_GET.result == "fail")
        {
            return;
        }
        MonoSingleton<PlayerDataManager>.Instance.SetBonusLevelKeyInfo(null, res.m_KEY_GET.bonus_key);

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;

        if (MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0)
        {
            MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Same success handling as the gift-send callback, for a key sent to friends.
    /// </summary>
    void OnNetworkCompleteSendBonusLevelKey(ResPacketBonusLevelKeyRequest res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();
        if (res.m_KEY_SEND.result == "fail")
        {
            return;
        }

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;

        if (MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0)
        {
            MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Only a non-error reply with m_GIFT_GET shows the popup, sets coins and grants the stored
    /// item. The count drop and the destroy happen in every case, even for a null reply.
    /// </summary>
    void OnNetworkCompleteRewardItem(ResPacketGiftGet res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if(res != null)
        {
            if(res.IsError() == false)
            {
                if(res.m_GIFT_GET != null)
                {
                    {
                        // The popup names the stored item that the grant below gives.
                        var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
                        if (popup)
                        {
                            popup.SetData(
                                (ServerItemIndex)rewardID,
                                rewardCount);
                        }
                    }

                    // Coins are taken from the server's player info before the item is granted.
                    MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_GIFT_GET.myinfo.coin);

                    MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(
                        (ServerItemIndex)rewardID,
                        rewardCount,
                        AppEventManager.ItemEarnedBy.CS_Reward);
                }
            }
        }

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Asks Facebook for the friends permission; when the player is offline, only the
    /// connection-lost popup opens.
    /// </summary>
    public void OnPressButtonGetFriendPermission()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);

        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.Offline)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);

            return;
        }

        MonoSingleton<UIManager>.Instance.ShowLoading();
        MonoSingleton<FacebookManager>.Instance.GetPermission_UserFriends(AppEventManager.GetPermissionAccessedBy.MessageCenter);
    }

    /// <summary>
    /// Checks run in order. An expired request, a level the player has not reached, or a level
    /// beyond the server limit shows the fail popup; helping on level 40 while at level 35 fails.
    /// Next, no lives without unlimited life opens the life popup. Otherwise the start request is
    /// sent.
    /// </summary>
    public void OnPressButtonHelpLevelPlay()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);

        if (isHelpTimeExpired || MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo < helpLevel || (ServerDataTable.GetLimitLevel() < helpLevel))
        {
            var popupCombination = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGetHelpFail) as PopupCombination;
            MonoSingleton<ServerDataTable>.Instance.SetLangValueParam(popupCombination.TextDesc, "Popup_GetHelpNotPlay_Description", helpLevel, 0, 0, 0, 0, 0, MonoSingleton<PlayerDataManager>.Instance.GetFacebookName(helpFriendFBID));
            // An expired row is removed after the popup; other failures keep it.
            if (isHelpTimeExpired)
                GameObject.Destroy(gameObject);
        }
        else if (MonoSingleton<PlayerDataManager>.Instance.LifeCount <= 0 && MonoSingleton<PlayerDataManager>.Instance.IsUnlimitLife() == false)
        {
            AppEventManager.m_TempBox.askLifeAccessedBy = AppEventManager.LifeAccessedBy.Message_Center;

            MonoSingleton<UIManager>.Instance.OpenLifePopup();
        }
        else
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
            // Set before sending so that Update does not remove the row while the reply is
            // pending.
            doingNetworkHelpLevelStart = true;
            NetRequestHelpGameStart.Request(helpFriendFBID, helpLevel, new WebCommand<ResPacketHelpGameStart>.NetReqCompleteHandler(OnNetworkCompleteHelpLevelStart));
        }
    }

    /// <summary>
    /// On a valid reply, builds the map for the helped level and marks the player as helping this
    /// friend. It then records the previous play stats for the level-start event and loads the game
    /// scene.
    /// </summary>
    private void OnNetworkCompleteHelpLevelStart(ResPacketHelpGameStart res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (res == null || res.m_GAME_HELP_START == null || res.IsError())
            return;

        doingNetworkHelpLevelStart = false;

        MapData.main = new MapData(helpLevel);

        MonoSingleton<PlayerDataManager>.Instance.isDoingFriendHelp = true;
        MonoSingleton<PlayerDataManager>.Instance.helpFriendFBID = helpFriendFBID;
        AppEventManager.m_TempBox.sessionGamePlayCount++;
        // The try count is floored at zero before it is stored.
        AppEventManager.m_TempBox.prevGamePlayCount = Mathf.Max(0, res.m_GAME_HELP_START.og.try_count);
        AppEventManager.m_TempBox.prevGameClearCount = res.m_GAME_HELP_START.og.success_count;
        AppEventManager.m_TempBox.prevGameFailCount = res.m_GAME_HELP_START.og.fail_count;
        AppEventManager.m_TempBox.prevGameStar = res.m_GAME_HELP_START.og.star_point;
        AppEventManager.m_TempBox.prevGameBestScore = res.m_GAME_HELP_START.og.best_score;

        MonoSingleton<AppEventManager>.Instance.SendAppEventLevelStart(
            MapData.main.gid,
            AppEventManager.m_TempBox.prevGamePlayCount,
            AppEventManager.m_TempBox.prevGameClearCount,
            AppEventManager.m_TempBox.prevGameFailCount,
            AppEventManager.m_TempBox.prevGameStar,
            AppEventManager.m_TempBox.prevGameBestScore);

        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Game, SceneChangeEffect.LoadingTip);
    }

    /// <summary>
    /// Deletes the friend's help request on the server; the row is removed only when the reply
    /// carries m_LEVEL_DEL.
    /// </summary>
    public void OnPressButtonDeleteMessage()
    {
        SoundSFX.Play(SFXIndex.ButtonClick);

        MonoSingleton<UIManager>.Instance.ShowLoading();
        NetRequestDeleteReqHelpLevelMessage.Request(helpFriendFBID, helpLevel, new WebCommand<ResPacketDeleteReqHelpLevelMessage>.NetReqCompleteHandler(OnNetworkCompleteDeleteHelpMessage));
    }

    private void OnNetworkCompleteDeleteHelpMessage(ResPacketDeleteReqHelpLevelMessage res)
    {
        MonoSingleton<UIManager>.Instance.HideLoading();

        if (res.IsError())
            return;

        if (res.m_LEVEL_DEL == null)
            return;

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;

        if (MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0)
        {
            MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Accepts the viral prompt; isFinalstep makes Update show only Close from now on.
    /// </summary>
    public void OnPressYes()
    {
        isFinalstep = true;
        isEndForever = false;
        EndStepYes();
    }

    /// <summary>
    /// Declining sets isEndForever, which OnPressClose passes to EndNewViral.
    /// </summary>
    public void OnPressNo()
    {
        isFinalstep = true;
        isEndForever = true;
        EndStepNo();
    }

    /// <summary>
    /// The final round is when viralCount is at least maxViralCount - 1; with maxViralCount 5,
    /// viralCount 4 is final. On that round the close button reads Get and isGetState arms the
    /// hammer reward; earlier rounds show the plain close text.
    /// </summary>
    void EndStepYes()
    {
        ObjButtonViralYes.SetActive(false);
        ObjButtonViralNo.SetActive(false);
        ObjButtonViralClose.SetActive(true);
        if (MonoSingleton<PlayerDataManager>.Instance.viralCount >= MonoSingleton<ServerDataTable>.Instance.maxViralCount - 1)
        {
            TextAlienSpeech.text = (descStep3_3);
            ObjButtonViralClose.GetComponentInChildren<Text>().text = textButtonGet;
            isGetState = true;
        }
        else
        {
            TextAlienSpeech.text = (descStep3_1);
            ObjButtonViralClose.GetComponentInChildren<Text>().text = textButtonClose;
        }
    }

    /// <summary>
    /// No always shows the decline text and arms no reward.
    /// </summary>
    void EndStepNo()
    {
        ObjButtonViralYes.SetActive(false);
        ObjButtonViralNo.SetActive(false);
        ObjButtonViralClose.SetActive(true);
        TextAlienSpeech.text = (descStep3_2);
    }

    /// <summary>
    /// True only when the server has an enabled ViralTime ad option and the static shown flag is
    /// still false. A missing key returns false before the indexer runs.
    /// </summary>
    bool CheckEnableAds()
    {
        if(MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData.ContainsKey(AdRewardType.ViralTime) &&
            MonoSingleton<AdNetworkManager>.Instance.dicServerOptionData[AdRewardType.ViralTime].IsEnableAd() &&
            AdServerOptionData.viralTimeAdsShown == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finishes the viral message. viralCount is read before EndNewViral so the event reports the
    /// round just finished. One hammer is granted if Yes was pressed on the final round, then the
    /// lobby flag is cleared, the count is lowered and the row is removed.
    /// </summary>
    public void OnPressClose()
    {
        var finishedViralCount = MonoSingleton<PlayerDataManager>.Instance.viralCount;
        MonoSingleton<PlayerDataManager>.Instance.EndNewViral(isEndForever);
        MonoSingleton<AppEventManager>.Instance.SendAppEventViralMessageCompleted(finishedViralCount, MonoSingleton<PlayerDataManager>.Instance.LifeCount, !isEndForever);
        if (isGetState)
        {
            MonoSingleton<PlayerDataManager>.Instance.RewardServerItem(
                ServerItemIndex.BoosterHammer,
                1,
                AppEventManager.ItemEarnedBy.Viral_Alien);

            {
                var popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
                if (popup)
                {
                    popup.SetData(
                        ServerItemIndex.BoosterHammer,
                        1);
                }
            }
        }

        UILobbyPanelMessage.showMessageViral = false;

        MonoSingleton<PlayerDataManager>.Instance.MessageCount--;
        if (MonoSingleton<PlayerDataManager>.Instance.MessageCount == 0)
        {
            MonoSingleton<LobbyManager>.Instance.TextMessageAlarmCount.transform.parent.gameObject.SetActive(false);
        }
        GameObject.Destroy(gameObject);
    }
}
