/*
 * Renders one row of a friend list and sends the friend action its type calls for. SetItem fills
 * the row from the info, picks the button text and layout per type, and sets the profile picture.
 * OnClick then either sends a life gift or posts a friend status request. Both replies clear the
 * popup's static loading flag and hide the loading overlay before updating the player's friend
 * data and the popup's lists.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemLovelyFriend : MonoBehaviour {

	public RawImage imageProfile;
	public Text nameText;
	public Text descText;
	public Text buttonText;

    [HideInInspector]
    public string uid;

    public ItemLovelyFriendType type;



    private Texture defaultProfile;

	public GameObject buttonObj;
	public GameObject sendIconObj;
	public GameObject checkImage;

	public PopupLovelyFriend popupLovelyFriend;
    private LovelyFriendInfo friendInfo;

    /// <summary>
    /// The picture assigned in the scene becomes the default, which SetItem shows until a Facebook
    /// download replaces it.
    /// </summary>
    private void Awake() {
        defaultProfile = imageProfile.texture;
    }

	public void SetItem(PopupLovelyFriend popup, LovelyFriendInfo info) {
		this.popupLovelyFriend = popup;
		this.imageProfile.texture = defaultProfile;

        this.friendInfo = info;
        this.uid = info.uid;
		this.type = info.type;
		 
		nameText.text = info.name;
		descText.text = info.desc;
		switch (type) {
		case ItemLovelyFriendType.Request:

			this.buttonObj.SetActive (true);
			MonoSingleton<ServerDataTable>.Instance.SetLangValue (buttonText, "ItemLovelyFriend_Button_Request");
			buttonText.transform.localPosition = new Vector3 (0f, 5f, 0f);
			this.sendIconObj.SetActive (false);
			this.checkImage.SetActive (false);
			break;
		case ItemLovelyFriendType.Receive:

			this.buttonObj.SetActive (true);
			MonoSingleton<ServerDataTable>.Instance.SetLangValue (buttonText, "ItemLovelyFriend_Button_Receive");
			buttonText.transform.localPosition = new Vector3 (0f, 5f, 0f);
			this.sendIconObj.SetActive (false);
			this.checkImage.SetActive (false);
			break;

        case ItemLovelyFriendType.Confirm:

            this.buttonObj.SetActive(true);
            MonoSingleton<ServerDataTable>.Instance.SetLangValue(buttonText, "ItemLovelyFriend_Button_Confirm");
            MonoSingleton<ServerDataTable>.Instance.SetLangValue(descText, "ItemLovelyFriend_Desc_25");
            buttonText.transform.localPosition = new Vector3(0f, 5f, 0f);
            this.sendIconObj.SetActive(false);
            this.checkImage.SetActive(false);
            break;

		// A Complete friend gets the send-life button only while its entry has rlife_send_time at
		// or below 0. With no entry, or a higher send time, the row shows the check mark instead.
		case ItemLovelyFriendType.Complete:
        
			MonoSingleton<ServerDataTable>.Instance.SetLangValue(buttonText, "ItemLovelyFriend_Button_Send_Life");
			if(MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.ContainsKey(uid)
						&& MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[uid].rlife_send_time <= 0)
			{
				this.buttonObj.SetActive (true);
				buttonText.transform.localPosition = new Vector3 (20f, 5f, 0f);
				this.sendIconObj.SetActive (true);
				this.checkImage.SetActive (false);
			}
			else {
				this.buttonObj.SetActive (false);
				this.checkImage.SetActive (true);
			}
            
            break;
		}

        // Any download still queued for this image is cancelled before a new one is reserved, so a
        // queued request for an earlier friend is dropped.
        if (this.imageProfile) {
            MonoSingleton<FacebookManager>.Instance.CancelReserveDownloadProfileImage(this.imageProfile);
        }

        if (info.login_type == 1) {
            MonoSingleton<FacebookManager>.Instance.ReserveDownloadProfileImage(this.uid, MonoSingleton<FacebookManager>.Instance.GetPictureURL(this.uid, 46, 46, null, true), this.imageProfile);
        }
        else {
            // Other login types get one of the built-in profiles by name_no % 9; for example,
            // name_no 20 picks index 2.
            var pandoraCharacterCode = info.name_no % 9;
            this.imageProfile.texture = MonoSingleton<UIManager>.Instance.profileUser[pandoraCharacterCode].texture;
        } 
	}

	public void OnPressSendLifeButton() {
		AppEventManager.m_TempBox.sendLifeAccessedBy = AppEventManager.LifeAccessedBy.Friends_Ranking_UI;
		MonoSingleton<UIManager>.Instance.ShowLoading();
		NetRequestGiftSend.Request(uid, "send", "rlife", OnNetworkCompleteSendLife);
	}


	private void OnNetworkCompleteSendLife(ResPacketGiftSend res)
	{
		PopupLovelyFriend.isItemLoading = false;
		MonoSingleton<UIManager>.Instance.HideLoading();
		// On failure, or with no reply, the loading overlay is already hidden and the button stays
		// available.
		if (res == null || res.m_GIFT_SEND == null || res.m_GIFT_SEND.result == "fail") {
			return;
		}

		this.buttonObj.SetActive (false);
		this.checkImage.SetActive (true);

		if(MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.ContainsKey(uid))
		{
			// Setting 1 makes a later SetItem for this friend show the check mark instead of the
			// button.
			MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list[uid].rlife_send_time = 1;
		}

		MonoSingleton<AppEventManager>.Instance.SendAppEventLifeSendSent (
			1,
			1,
			-1);
	}

	public void OnClick() {
		// Without a verified connection the click does nothing.
		if(MonoSingleton<IRVManager>.Instance.CurrentNetStatus != InternetReachabilityVerifier.Status.NetVerified){

		} else {
			MonoSingleton<UIManager>.Instance.ShowLoading ();
			PopupLovelyFriend.isItemLoading = true;

			// The request sends the type as its int value; Complete rows send a life instead.
			if (this.type == ItemLovelyFriendType.Complete) {
				OnPressSendLifeButton ();
			} else {
				NetRequestFriendStatus.Request ((int)this.type, this.uid, WaitNetworkFriendStatus);
			}
		}
	}

	private void WaitNetworkFriendStatus(ResPacketFriendStatus res)
	{
		PopupLovelyFriend.isItemLoading = false;
		MonoSingleton<UIManager>.Instance.HideLoading ();

		// Nothing is updated unless the reply holds both the status and myinfo.
		if (res != null
			&& res.m_META_FRIEND_STATUS != null
			&& res.m_META_FRIEND_STATUS.myinfo != null) {
			
			if (res.m_META_FRIEND_STATUS.result == "success") {
			
				MonoSingleton<PlayerDataManager>.Instance.friendAcceptCount = res.m_META_FRIEND_STATUS.friend_accept_count;
			
				// The action count is copied into the event's info only when the current season
				// event index is 4.
				if(MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex()
                    == 4)
				{
					PacketDataEvent ed = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
					if (ed != null) {
						ed.event_info.lovely_friend_action_count = res.m_META_FRIEND_STATUS.lovely_friend_action_count;
					}
				}
		
				if (this.type == ItemLovelyFriendType.Request) {
					this.popupLovelyFriend.SendAppEventReqeust ();

					// Only the first matching entry is removed; leaving the loop right after
					// Remove avoids continuing to enumerate a changed collection.
					foreach (var item in this.popupLovelyFriend.listRequest) {
						if (item.uid == this.uid) {
							this.popupLovelyFriend.listRequest.Remove (item);
							break;
						}
					}
				} else {
					if (this.type == ItemLovelyFriendType.Receive) {
						this.popupLovelyFriend.SendAppEventAccept ();
					}

					// Receive and Confirm rows add the friend locally if no entry has this uid.
					// The entry is built from the info given to SetItem, and the lobby map's
					// initialize flag is cleared.
					bool isContains = false;
					foreach (var data in MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.Values) {
						if (data.uid == this.uid) {
							isContains = true;
							break;
						}
					}

					if (!isContains) {
						PacketDataFriend addedFriend = new PacketDataFriend ();
						addedFriend.uid = this.friendInfo.uid;
						addedFriend.gid = this.friendInfo.gid;
						addedFriend.name_no = this.friendInfo.name_no;
						addedFriend.desc_no = this.friendInfo.desc_no;
						addedFriend.name = this.friendInfo.name;
						addedFriend.desc = this.friendInfo.desc;
						addedFriend.status = this.friendInfo.status;
                        addedFriend.login_type = this.friendInfo.login_type;
						MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.Add (addedFriend.uid, addedFriend);
						
						UILobbyPanelMap.IsInitialize = false;
					
						MonoSingleton<LobbyManager>.Instance.AddLovelyFriendProfile (addedFriend);
					}

					foreach (var item in this.popupLovelyFriend.listReceive) {
						if (item.uid == this.uid) {
							this.popupLovelyFriend.listReceive.Remove (item);
							break;
						}
					}
				}	
			}

			// Runs on any complete reply, success or not. Remaining slots are max minus count,
			// floored at 0: 50 and 47 give 3, while 50 and 52 give 0.
			int totalCount = Mathf.Max (0, res.m_META_FRIEND_STATUS.friend_max_count - res.m_META_FRIEND_STATUS.friend_count);
			this.popupLovelyFriend.OnClickItem (totalCount);
		}
	}
}
