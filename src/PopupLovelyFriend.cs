/*
 * Runs a three-tab friend popup (request, receive, friend) whose entries are shown in a recycling
 * scroll list, with a Valentine event gauge that fills from the user's action count. A tab choice
 * goes through SetData or ToggleValueChanged to ReloadList, which sends one network request at a
 * time. The response lands in WaitNetworkFriendList, RefreshList turns the tab's data into
 * allUsers, and InitItems hands a few item objects to the scroll rect, which rebinds them through
 * GetReplaceObject. The static tab type and loading flags are shared by all these steps, and the
 * tutorial path rebuilds allUsers from local lists without any request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorteria.UnityEngine.UI.Ext;
using UnityEngine;
using UnityEngine.UI;

public class PopupLovelyFriend : Popup, IEventDynamicScrollRect
{
    private const int maxLeagueIndex = 7;

    /// <summary>
    /// The scroll rect, item size and spacing are all passed to DynamicScrollRect.Init in
    /// InitItems.
    /// </summary>
    public DynamicScrollRect dynamicScrollRect;
    public float ItemSize;
    public float ItemSpacing;
    /// <summary>
    /// Created on the first ReloadList and parented to this popup. It is hidden again once a list
    /// is built or a request ends, whether or not the request succeeded.
    /// </summary>
    private GameObject objLoading;

    public GameObject PrefabItem;
    /// <summary>
    /// Replaced by the server list in WaitNetworkFriendList when the Request tab is current.
    /// RefreshList reads it to build allUsers.
    /// </summary>
    public List<PacketDataFriend> listRequest = new List<PacketDataFriend>(); 
    public List<PacketDataFriend> listReceive = new List<PacketDataFriend>();

    public GameObject content;

    public GameObject valentineDecosObj;

    public Toggle requestToggle;
    public Toggle receiveToggle;
    public Toggle friendToggle;
    public Button spinButton;
    public ToggleGroup toggleGroup;
    public Slider gaugeSlider;
    public Text textGaugeDesc;
    public Text textListDesc;
    public GameObject maxFriendsPanel;
    /// <summary>
    /// Holds the running FillGage so that FillGageStart can stop it before starting another.
    /// FillGage sets it back to null when it finishes.
    /// </summary>
    private IEnumerator fillGageCoroutine;
    private int currentValue;
    /// <summary>
    /// The gauge maximum for the user's tier, used as the divisor for the gauge fraction. With a
    /// count of 3 and a maximum of 5, the slider goes to 0.6.
    /// </summary>
    private int totalValue = 5;
    /// <summary>
    /// Static, so it outlives the popup. It decides which list a response fills and which list
    /// RefreshList builds, and its int value is sent as the request type.
    /// </summary>
    public static PopupLovelyFriendType currentToggleType = PopupLovelyFriendType.Request;
    /// <summary>
    /// The backing list for the scroll rect. Every index passed to GetReplaceObject and InitItems
    /// points into it, and each refresh clears and rebuilds it.
    /// </summary>
    private readonly List<LovelyFriendInfo> allUsers = new List<LovelyFriendInfo>();

    /// <summary>
    /// Each tutorial click removes the first entry, and the refresh methods rewrite every entry's
    /// desc.
    /// </summary>
    public List<LovelyFriendInfo> listRequestForTutorial = new List<LovelyFriendInfo>
    {
        new LovelyFriendInfo { uid = "101", status = 1, name = "Muffin", name_no = 1 },
        new LovelyFriendInfo { uid = "102", status = 1, name = "Madeleine", name_no = 2 },
        new LovelyFriendInfo { uid = "103", status = 1, name = "Pretzel", name_no = 3 },
        new LovelyFriendInfo { uid = "104", status = 1, name = "Corea Game", name_no = 4 },
        new LovelyFriendInfo { uid = "105", status = 1, name = "Krillin", name_no = 5 },
        new LovelyFriendInfo { uid = "106", status = 1, name = "Baguette", name_no = 6 },
        new LovelyFriendInfo { uid = "107", status = 1, name = "Eclair", name_no = 7 },
        new LovelyFriendInfo { uid = "108", status = 1, name = "Ciabatta", name_no = 8 },
        new LovelyFriendInfo { uid = "109", status = 1, name = "Sachertorte", name_no = 9 },
        new LovelyFriendInfo { uid = "110", status = 1, name = "Cheese", name_no = 10 },
        new LovelyFriendInfo { uid = "111", status = 1, name = "Dacquoise", name_no = 11 },
        new LovelyFriendInfo { uid = "112", status = 1, name = "Shortcake", name_no = 12 },
        new LovelyFriendInfo { uid = "113", status = 1, name = "Croissant", name_no = 13 },
        new LovelyFriendInfo { uid = "114", status = 1, name = "Tailor", name_no = 14 },
        new LovelyFriendInfo { uid = "115", status = 1, name = "Stollen", name_no = 15 }
    };
    
    public List<LovelyFriendInfo> listReceiveForTutorial = new List<LovelyFriendInfo>
    {
        new LovelyFriendInfo { uid = "221", status = 2, name = "Cheese", name_no = 5 }
    };

    public GameObject valentineGuageObj;
    public GameObject commonObj;
    public Color disabledToggleColor;
    /// <summary>
    /// Set in Start from the event end time; Update counts down to it.
    /// </summary>
    DateTime endDateTime;
    public Text TextRemainTime;
    /// <summary>
    /// Free friend slots, clamped at zero in WaitNetworkFriendList. In the Receive tab each
    /// Receive-type entry uses up one slot, and zero shows maxFriendsPanel.
    /// </summary>
    private int remainCount;
    /// <summary>
    /// Set by SetData. Start calls SetData only when no earlier SetData call has run.
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// Static flag that is true after OnDisable, so WaitNetworkFriendList and InitItems build
    /// nothing when a response arrives after the popup is closed.
    /// </summary>
    private static bool isDisable;

    /// <summary>
    /// While true, ReloadList sends no second request. WaitNetworkFriendList and OnDisable clear
    /// it.
    /// </summary>
    public static bool isLoading = false;
    /// <summary>
    /// While true, a finished FillGage does not open the spin popup. OnDisable clears it.
    /// </summary>
    public static bool isItemLoading = false;

    /// <summary>
    /// Callback from the scroll rect. It rebinds a recycled item object to the entry at index in
    /// allUsers and returns that same object, so index must stay below the count given to Init.
    /// </summary>
    public GameObject GetReplaceObject(GameObject replaceObj, int index)
    {
        var lovelyItem = replaceObj.GetComponent<ItemLovelyFriend>();
        lovelyItem.SetItem(this, allUsers[index]);
        return replaceObj;
    }

    /// <summary>
    /// During the Valentine event, sets the gauge straight to count / maximum with no animation and
    /// scales the popup to 0.9. Otherwise the scale is reset to 1.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        isDisable = false;

        if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == SeasonEventData.ValentineEvent)
        {
            var eventPacket = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
            currentValue = eventPacket.event_info.lovely_friend_action_count;
            // The tier is 1-based, so tier 2 reads spin_price_gauge[1].
            totalValue = eventPacket.event_info.spin_price_gauge[eventPacket.event_info.user_tier - 1].gauge_max;
            gaugeSlider.value = (float)currentValue/totalValue;
            this.transform.localScale = Vector3.one * 0.9f;
        }
        else
            this.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Resets the static flags and re-enables the controls, so a request still pending when the
    /// popup closes does not leave them locked on the next open.
    /// </summary>
    void OnDisable()
    {
        isDisable = true;
        isLoading = false;
        isItemLoading = false;
        requestToggle.interactable = true;
        receiveToggle.interactable = true;
        friendToggle.interactable = true;
        spinButton.interactable = true;
    }

    void DelayForStartTutorialBlocker()
    {
        StartCoroutine(processDelayForStartTutorialBlocker());
    }

    /// <summary>
    /// Waits 0.4 s of real time, which timeScale does not affect, before starting the Valentine
    /// tutorial blocker.
    /// </summary>
    IEnumerator processDelayForStartTutorialBlocker()
    {
        yield return new WaitForSecondsRealtime(0.4f);

        MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.StartBlockerEvent(TutorialBlockerType.ValentineEvent);
    }

    public override void Start()
    {
        base.Start();
        if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == SeasonEventData.ValentineEvent)
        {
            var eventPacket = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
            endDateTime = Utils.UnixTimeStampToDateTime(eventPacket.event_info.end_time);

            // With the tutorial not yet done, Start returns here, so no tab is chosen and no list
            // is requested. The tutorial methods below fill the list instead.
            if (eventPacket.event_info.valentine_user_tutorial_yn == "n") 
            {
                textListDesc.text = string.Empty;
                DelayForStartTutorialBlocker();
                return;
            }
            else
            {
                valentineGuageObj.SetActive(true);
                // Shows the gauge and moves the shared content down 33 units to make room for it.
                commonObj.transform.localPosition = new Vector3(0, -33, 0);
                currentValue = eventPacket.event_info.lovely_friend_action_count;
                totalValue = eventPacket.event_info.spin_price_gauge[eventPacket.event_info.user_tier - 1].gauge_max;
                textGaugeDesc.text = string.Format(MonoSingleton<ServerDataTable>.Instance.GetLangValue("PopupLovelyFriend_Desc"), totalValue);
                // The gauge starts empty, though OnEnable has already set it, so a positive count
                // animates up to its value; at zero it stays empty.
                gaugeSlider.value = 0;
                if (currentValue > 0)
                    FillGageStart((float)currentValue/totalValue);
            }
            valentineDecosObj.SetActive(true);
        }
        else
        {
            valentineGuageObj.SetActive(false);
            commonObj.transform.localPosition = Vector3.zero;

            valentineDecosObj.SetActive(false);
        }

        // Pending accepts pick the Receive tab first, then a non-empty recommended list picks
        // Request, and Friend is the fallback.
        if (MonoSingleton<PlayerDataManager>.Instance.friendAcceptCount > 0)
            currentToggleType = PopupLovelyFriendType.Receive;
        else if (MonoSingleton<PlayerDataManager>.Instance.recommend_lovelyfriend_list != null && MonoSingleton<PlayerDataManager>.Instance.recommend_lovelyfriend_list.Count > 0)
            currentToggleType = PopupLovelyFriendType.Request;
        else
            currentToggleType = PopupLovelyFriendType.Friend;
        
        if(isInitialized == false)
            SetData(currentToggleType);

        NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Request);
        NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Accept);
    }

    /// <summary>
    /// Selects a tab: its toggle goes on, the other icons are dimmed, the selected toggle is
    /// widened and brought in front, the receive toggle is shifted by -10, 0 or 10, and then
    /// ReloadList runs. The tab type is set before isOn, so if ToggleValueChanged runs from that
    /// change it sees the tab already current and does not reload a second time.
    /// </summary>
    public void SetData(PopupLovelyFriendType type)
    {
        isInitialized = true;

        currentToggleType = type;
        RectTransform[] SelectedRectTransforms;
        if (type == PopupLovelyFriendType.Request)
        {
            requestToggle.isOn = true;
            
            SelectedRectTransforms = requestToggle.GetComponentsInChildren<RectTransform>();
            // Only the first Image found on each unselected toggle is dimmed.
            receiveToggle.GetComponentInChildren<Image>().color = disabledToggleColor;
            friendToggle.GetComponentInChildren<Image>().color = disabledToggleColor;
            receiveToggle.transform.localPosition = new Vector3(10f, 0f, 0f);
        }
        else if (type == PopupLovelyFriendType.Receive)
        {
            receiveToggle.isOn = true;
            
            SelectedRectTransforms = receiveToggle.GetComponentsInChildren<RectTransform>();
            requestToggle.GetComponentInChildren<Image>().color = disabledToggleColor;
            friendToggle.GetComponentInChildren<Image>().color = disabledToggleColor;
            receiveToggle.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            friendToggle.isOn = true;
            SelectedRectTransforms = friendToggle.GetComponentsInChildren<RectTransform>();
            receiveToggle.GetComponentInChildren<Image>().color = disabledToggleColor;
            requestToggle.GetComponentInChildren<Image>().color = disabledToggleColor;
            receiveToggle.transform.localPosition = new Vector3(-10f, 0f, 0f);
        }
        
        // The selected tab is brought in front, as ToggleValueChanged does.
        (type == PopupLovelyFriendType.Request ? requestToggle : type == PopupLovelyFriendType.Receive ? receiveToggle : friendToggle).transform.SetAsLastSibling();
        
        // GetComponentsInChildren includes the toggle itself, so the toggle and every child except
        // those named "Icon" are widened to 160. Each "Icon" child is turned white instead.
        for (int j = 0; j < SelectedRectTransforms.Length; j++)
        {
            if (SelectedRectTransforms[j].name == "Icon")
            {
                SelectedRectTransforms[j].GetComponent<Image>().color = Color.white;
                continue;
            }
            SelectedRectTransforms[j]
                .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 160f);
        }
        
        ReloadList();
    }

    /// <summary>
    /// Forces the Request tab and a 0.6 gauge, then builds the list from the local tutorial entries
    /// without any network request.
    /// </summary>
    public void StartFortutorial()
    {
        currentToggleType = PopupLovelyFriendType.Request;
        requestToggle.isOn = true;
        receiveToggle.isOn = false;
        gaugeSlider.value = 0.6f;
        
        RefreshRequestListForTutorial();
    }

    /// <summary>
    /// Each frame the gauge moves deltaTime*2 of the remaining distance, so it slows as it nears
    /// the goal. From 0 toward 0.6 at a deltaTime of 0.016, the first step is 0.6 × 0.032 ≈ 0.019.
    /// The loop stops within 0.002 of the goal and snaps to it.
    /// </summary>
    IEnumerator FillGage(float goalValue)
    {
        while (Mathf.Abs(gaugeSlider.value - goalValue) > 0.002f)
        {
            gaugeSlider.value = Mathf.Lerp(gaugeSlider.value, goalValue, Time.deltaTime*2);
            yield return null;
        }

        gaugeSlider.value = goalValue;
        fillGageCoroutine = null;

        if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying)
            yield break;
        
        if (isItemLoading)
            yield break;

        // The value has just been snapped to the goal, so this holds only when the goal itself is
        // at least 0.998, which means the count has reached the gauge maximum.
        if (gaugeSlider.value >= 0.998f)
        {
            MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupValentineEventSpin);
        }
    }

    /// <summary>
    /// A goal already within tolerance is set directly and no coroutine runs, so this path never
    /// opens the spin popup. Any other goal restarts the animation from the current value.
    /// </summary>
    private void FillGageStart(float goalValue)
    {
        if (Mathf.Abs(gaugeSlider.value - goalValue) <= 0.002f)
        {
            gaugeSlider.value = goalValue;
            return;
        }

        if (fillGageCoroutine != null) StopCoroutine(fillGageCoroutine);
        fillGageCoroutine = FillGage(goalValue);
        StartCoroutine(fillGageCoroutine);
    }

    public void OnClickSpin()
    {
        MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupValentineEventSpin);
    }

    /// <summary>
    /// Called with the new remaining slot count. It animates the gauge to the updated action count
    /// from the event data, then rebuilds the list from data already held, without a request.
    /// </summary>
    public void OnClickItem(int remainCount)
    {
        this.remainCount = remainCount;

        if (MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventDataIndex() == SeasonEventData.ValentineEvent)
        {
            var eventPacket = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
            int newCurrentValue = eventPacket.event_info.lovely_friend_action_count;
            // A zero count leaves the gauge where it is.
            if (newCurrentValue > 0)
                FillGageStart((float)newCurrentValue/totalValue);
        }
		
		RefreshList();
    }

    /// <summary>
    /// Needs at least one tutorial entry, because RemoveAt(0) throws on an empty list. The gauge is
    /// reset to 0.6 and animated to 0.8.
    /// </summary>
    public void OnClickRequestItemForTutorial()
    {
        listRequestForTutorial.RemoveAt(0);
        gaugeSlider.value = 0.6f;
        FillGageStart(0.8f);
        RefreshRequestListForTutorial();    }

    /// <summary>
    /// Animates the gauge to full. FillGage still opens no spin popup while the tutorial plays.
    /// </summary>
    public void OnClickReceiveItemForTutorial()
    {
        listReceiveForTutorial.RemoveAt(0);
        gaugeSlider.value = 0.8f;
        FillGageStart(1f);
        MonoSingleton<ServerDataTable>.Instance.SetLangValue(textListDesc, "Popup_LovelyFriend_No_Acceptable_Friend");
        RefreshReceiveListForTutorial();
    }

    public void OnClickReceiveToggleForTutorial()
    {
        receiveToggle.isOn = true;
        currentToggleType = PopupLovelyFriendType.Receive;
        RefreshReceiveListForTutorial();
    }
    
    /// <summary>
    /// Callback for the friend list request. It clears isLoading and re-enables the controls first,
    /// so a failed request or a closed popup never leaves them locked.
    /// </summary>
    void WaitNetworkFriendList(ResPacketFriendList res)
    {
        isLoading = false;
        requestToggle.interactable = true;
        receiveToggle.interactable = true;
        friendToggle.interactable = true;
        spinButton.interactable = true;

        if (isDisable)
            return;

        if (res != null && !res.IsError() && res.m_META_FRIEND_LIST != null && res.m_META_FRIEND_LIST.myinfo != null)
        {
            // The list is stored according to the tab that is current when the response arrives.
            if (currentToggleType == PopupLovelyFriendType.Request)
            {
                listRequest = res.m_META_FRIEND_LIST.friend_list;
                MonoSingleton<PlayerDataManager>.Instance.recommend_lovelyfriend_list = res.m_META_FRIEND_LIST.friend_list;
            }
            else if (currentToggleType == PopupLovelyFriendType.Receive)
            {
                listReceive = res.m_META_FRIEND_LIST.friend_list;
            }
            else
            {
                // Friend data goes to PlayerDataManager, and RefreshList reads it back from
                // lovelyFriend_list.
                MonoSingleton<PlayerDataManager>.Instance.SetLovelyFriends(res.m_META_FRIEND_LIST.friend_list);
            }

            // With a maximum of 50 and 48 friends, two slots remain; a count above the maximum
            // gives 0.
            remainCount = Mathf.Max(0, res.m_META_FRIEND_LIST.friend_max_count -
                                       res.m_META_FRIEND_LIST.friend_count);
            MonoSingleton<PlayerDataManager>.Instance.friendAcceptCount = res.m_META_FRIEND_LIST.friend_accept_count;
            RefreshList();

            if (objLoading)
            {
                objLoading.SetActive(false);
            }
        }
        else
        {
            // On an error or a missing payload, the list that ReloadList cleared stays empty.
            if (objLoading)
            {
                objLoading.SetActive(false);
            }
        }
    }

    public void RefreshList()
    {
        dynamicScrollRect.RemoveAllListObjects();
        allUsers.Clear();
        textListDesc.text = string.Empty;
        
        if (currentToggleType == PopupLovelyFriendType.Request)
        {
            foreach (var data in listRequest)
            {
                var info = new LovelyFriendInfo(data);
                allUsers.Add(info);
            }

            // With no free slots, the request list is emptied and only maxFriendsPanel is shown.
            if (remainCount == 0)
            {
                allUsers.Clear();
                textListDesc.text = string.Empty;
                if (maxFriendsPanel)
                    maxFriendsPanel.SetActive(true);
            }
            else if(allUsers.Count == 0)
            {
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(textListDesc,
                    "Popup_LovelyFriend_No_Requestable_Friend");
                if (maxFriendsPanel)
                    maxFriendsPanel.SetActive(false);
            }
        }
        else if (currentToggleType == PopupLovelyFriendType.Receive)
        {
            foreach (var data in listReceive)
            {
                // The remaining slots cap how many entries are shown, and only Receive-type
                // entries use one up. With 2 slots and three Receive entries, the first two are
                // shown and remainCount ends at 0.
                if (remainCount <= 0)
                    continue;
                
                var info = new LovelyFriendInfo(data);
                if (info.type == ItemLovelyFriendType.Receive)
                    remainCount--;

                allUsers.Add(info);
            }
            
            // If nothing is shown, the max panel appears when no slots are left; otherwise the
            // no-acceptable-friend text appears.
            if (allUsers.Count == 0)
            {
                if (remainCount <= 0)
                {
                    maxFriendsPanel.SetActive(true);
                    textListDesc.text = string.Empty;
                }
                else
                {
                    maxFriendsPanel.SetActive(false);
                    MonoSingleton<ServerDataTable>.Instance.SetLangValue(textListDesc, "Popup_LovelyFriend_No_Acceptable_Friend");
                }
            }
        }
        else
        {
            // The Friend tab reads the stored friends rather than a list held by this popup.
            foreach (var data in MonoSingleton<PlayerDataManager>.Instance.lovelyFriend_list.Values)
            {
                var info = new LovelyFriendInfo(data);
                allUsers.Add(info);
            }
            
            if (allUsers.Count == 0)
            {
                MonoSingleton<ServerDataTable>.Instance.SetLangValue(textListDesc, "Popup_LovelyFriend_No_Friend");
            }
        }
        
        InitItems();
    }

    /// <summary>
    /// Each refresh gives every tutorial entry a new random description and copies it into a fresh
    /// info object whose type is forced to Request.
    /// </summary>
    public void RefreshRequestListForTutorial()
    {
        dynamicScrollRect.RemoveAllListObjects();
        allUsers.Clear();
        
        foreach (var data in listRequestForTutorial)
        {
            data.desc = GetDescRandomly();
            var info = new LovelyFriendInfo();
            info.uid = data.uid;
            info.type = ItemLovelyFriendType.Request;
            info.name = data.name;
            info.name_no = data.name_no;
            info.desc = data.desc;

            allUsers.Add(info);
        }

        InitItems();
    }

    /// <summary>
    /// Same as the request version, except the type is forced to Receive.
    /// </summary>
    public void RefreshReceiveListForTutorial()
    {
        dynamicScrollRect.RemoveAllListObjects();
        allUsers.Clear();
        
        foreach (var data in listReceiveForTutorial)
        {
            data.desc = GetDescRandomly();
            var info = new LovelyFriendInfo();
            info.uid = data.uid;
            info.type = ItemLovelyFriendType.Receive;
            info.name = data.name;
            info.name_no = data.name_no;
            info.desc = data.desc;
            
            allUsers.Add(info);
        }
        
        InitItems();
    }

    /// <summary>
    /// While the time text is active, it shows the whole seconds left until endDateTime. Once that
    /// time passes, the text keeps its last value.
    /// </summary>
    void Update()
    {
        if (TextRemainTime.gameObject.activeInHierarchy)
        {
            var timeSpan = endDateTime - DateTime.UtcNow;
            if (timeSpan.TotalSeconds > 0)
            {
                TextRemainTime.text = Utils.GetTimeFormat((int)timeSpan.TotalSeconds);
            }
        }
    }
    
    /// <summary>
    /// Returns early if the object is destroyed, the popup is disabled, or there are no entries,
    /// hiding the loading object in each case.
    /// </summary>
    void InitItems()
    {
        if (this == null || isDisable || allUsers == null || allUsers.Count <= 0)
        {
            if (objLoading)
            {
                objLoading.SetActive(false);
            }

            return;
        }

        var baseObjs = new List<GameObject>();
        // Creates item objects for at most the first 12 entries, and the scroll rect reuses them
        // for the rest. With 30 entries, 12 objects are made and Init gets a count of 30.
        for (int i = 0; i < Mathf.Min(12, allUsers.Count); i++)
        {
            var item = Instantiate(PrefabItem);
            
            item.transform.SetParent(dynamicScrollRect.content.transform, false);

            item.GetComponent<ItemLovelyFriend>().SetItem(this, allUsers[i]);
            
            baseObjs.Add(item);
        }

        dynamicScrollRect.Init(this, baseObjs, allUsers.Count, ItemSize, ItemSpacing);
        
        if (objLoading)
        {
            objLoading.SetActive(false);
        }
    }

    /// <summary>
    /// Skipped while a request is pending; otherwise it shows the loading object, creating it at
    /// 0.8 scale on the first call.
    /// </summary>
    void ReloadList()
    {
        if (isLoading)
            return;
        
        if (objLoading == null)
        {
            var prefab = MonoSingleton<UIManager>.Instance.PrefabLoadingAnimation;
            objLoading = Instantiate(prefab);
            objLoading.transform.SetParent(transform, false);
            objLoading.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            objLoading.transform.localPosition = new Vector3(12f, -7f, 0);
        }
        else
            objLoading.SetActive(true);

        // Without a verified connection no request is sent and the controls stay enabled; the
        // loading object is hidden again and the current list is left in place.
        if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            // The tab and spin controls are locked until WaitNetworkFriendList runs, so the tab
            // cannot change while the response is expected.
            requestToggle.interactable = false;
            receiveToggle.interactable = false;
            friendToggle.interactable = false;
            spinButton.interactable = false;
            isLoading = true;
            // The old tab's items, scroll offset, panel and text are cleared before the request,
            // so they are not shown while waiting.
            dynamicScrollRect.RemoveAllListObjects();
            dynamicScrollRect.content.transform.localPosition = Vector3.zero;
            maxFriendsPanel.SetActive(false);
            textListDesc.text = string.Empty;
            NetRequestFriendList.Request((int) currentToggleType, WaitNetworkFriendList);
        }
        else
        {
            objLoading.SetActive(false);
        }
    }

    public void OnPressClose()
    {
        OnEventClose();
    }

    /// <summary>
    /// Handles both the toggle that turned on and the one that turned off. The one that turned off
    /// is narrowed to 120 with its icon dimmed. Toggles are matched by GameObject name, so those
    /// names must stay as they are.
    /// </summary>
    public void ToggleValueChanged(Toggle change)
    {
        var SelectedRectTransforms = change.GetComponentsInChildren<RectTransform>();
        if (change.isOn)
        {
            change.transform.SetAsLastSibling();
            for (int j = 0; j < SelectedRectTransforms.Length; j++)
            {
                if (SelectedRectTransforms[j].name == "Icon")
                {
                    SelectedRectTransforms[j].GetComponent<Image>().color = Color.white;
                    continue;
                }
                SelectedRectTransforms[j]
                    .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 160f);
            }

            if (change.name == "ToggleReceive")
            {
                receiveToggle.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else if (change.name == "ToggleFriend")
            {
                receiveToggle.transform.localPosition = new Vector3(-10f, 0f, 0f);
            }
            else if (change.name == "ToggleRequest")
            {
                receiveToggle.transform.localPosition = new Vector3(10f, 0f, 0f);
            }
        }
        else
        {
            for (int j = 0; j < SelectedRectTransforms.Length; j++)
            {
                if (SelectedRectTransforms[j].name == "Icon")
                {
                    SelectedRectTransforms[j].GetComponent<Image>().color = disabledToggleColor;
                    continue;
                }
                SelectedRectTransforms[j]
                    .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                        120f);
            }
        }

        // During the tutorial only the visuals change, and the tutorial handlers load the lists.
        if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.IsTutorialPlaying)
            return;

        // Reselecting the tab that is already current does not reload it.
        if (change.name == "ToggleRequest" && change.isOn)
        {
            if (currentToggleType == PopupLovelyFriendType.Request)
                return;
            currentToggleType = PopupLovelyFriendType.Request;
            ReloadList();
        }
        else if (change.name == "ToggleReceive" && change.isOn)
        {
            if (currentToggleType == PopupLovelyFriendType.Receive)
                return;
            currentToggleType = PopupLovelyFriendType.Receive;
            ReloadList();
        }
        else if (change.name == "ToggleFriend" && change.isOn)
        {
            if (currentToggleType == PopupLovelyFriendType.Friend)
                return;
            currentToggleType = PopupLovelyFriendType.Friend;
            ReloadList();
        }
    }

    private static string GetDescRandomly()
    {
        // The int overload's upper bound is exclusive, so index ranges from 1 to 20.
        var index = UnityEngine.Random.Range(1, 21);
        return MonoSingleton<ServerDataTable>.Instance.GetLangValue("ItemLovelyFriend_Desc_" + index);
    }
    
    /// <summary>
    /// Passes the value returned by GetAppEvent to AppEventManager, then calls SendAppEventSet for
    /// the same event type.
    /// </summary>
    public void SendAppEventReqeust()
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventValentineFriendsCall(NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Request));
        NetRequestAppEventManager.SendAppEventSet(NetRequestAppEventType.Lovely_Friend_Request);
    }
    public void SendAppEventAccept()
    {
        MonoSingleton<AppEventManager>.Instance.SendAppEventValentineFriendsAccept(NetRequestAppEventManager.GetAppEvent(NetRequestAppEventType.Lovely_Friend_Accept));
        NetRequestAppEventManager.SendAppEventSet(NetRequestAppEventType.Lovely_Friend_Accept);
    }
}

/// <summary>
/// Display data for one list item. It is copied from a server packet or, for the tutorial, filled
/// field by field.
/// </summary>
public class LovelyFriendInfo
{
    public string uid;
    public int gid;
    public ItemLovelyFriendType type;
    public int name_no;
    public int desc_no;
    public string name;
    public string desc;
    public int status;
    public int login_type;
    public int life_req_time;
    public int life_send_time;
    public int rlife_send_time;
    public int star_point;
    
    public LovelyFriendInfo(PacketDataFriend data)
    {
        uid = data.uid;
        // The status number is cast directly to the item type, so the status values must match
        // ItemLovelyFriendType. RefreshList counts Receive entries by this type.
        type = (ItemLovelyFriendType) data.status;
        name_no = data.name_no;
        desc_no = data.desc_no;
        name = data.name;
        desc = data.desc;
        status = data.status;
        login_type = data.login_type;
        gid = data.gid;
        life_req_time = data.life_req_time;
        life_send_time = data.life_send_time;
        rlife_send_time = data.rlife_send_time;
        star_point = data.star_point;
    }

    /// <summary>
    /// Used by the tutorial lists, which set their fields with object initializers.
    /// </summary>
    public LovelyFriendInfo()
    {
    }
}
