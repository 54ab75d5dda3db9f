/*
 * Drives the friend-management popup. Each tab button sends one social request through Operation,
 * and the matching reply reaches OnWebResponse while the popup is enabled. That reply stores the
 * list in ltFriend, moves the highlight from currTab to newTab and redraws through SetData and
 * RefreshFriend. Replies for gift, accept, reject, unfriend and add edit ltFriend by uNo and
 * redraw. The friends list can be sorted by level, reputation, skinRate, nick or clover, with one
 * remembered direction per kind. An empty search tab runs a countdown to refreshTime and then asks
 * for a new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 친구 관리 팝업
/// </summary>
[UI(Type = typeof(UIFriendManagement), UniqueID = "UIFriendManagement", PrefabPath = "Depth2/UIFriendManagement/UIFriendManagement", IsMovable = true)]
public class UIFriendManagement : UIBehaviour, IWebResponseHandler
{
    /// <summary>
    /// Filled as current/maximum; for example 3 friends out of 50 shows "3/50".
    /// </summary>
    private const string COUNT_FORMAT = "{0}/{1}";

    /// <summary>
    /// currTab is the tab whose list is on screen. newTab is the tab last asked for by OnButtonTab.
    /// currTab takes newTab's value only when a list reply arrives.
    /// </summary>
    private int currTab = 0;
    private int newTab = 0;
    /// <summary>
    /// These four limits are read once from config in Awake and are used for the counters and the
    /// full-friend check.
    /// </summary>
    private int maxFriend = 0;
    private int maxHelp = 0;
    private int maxGift = 0;
    private int maxClover = 0;
    /// <summary>
    /// Set from the "et" field of a list reply and compared against WebManager.ServerTime by the
    /// search-tab countdown.
    /// </summary>
    private int refreshTime = 0;
    private List<FriendInfo> ltFriend = new List<FriendInfo>();

    public UIButton[] btnTabs;
    public RectTransform[] rtTabs;
    public Text txtFriendCount;
    public Text txtHelpCount;
    public Text txtCloverCount;
    public Text txtGiftCount;
    public Text txtSocialPoint;
    public Text txtRefreshTime;
    public Text txtSearchUserName;
    public GameObject goSearchFriend;
    public ScrollRect scrollRect;
    public ReuseableScroller reuseScroller;

    public GameObject goSort;
    public GameObject goSortList;
    public Transform[] SortArrows;
    public Text txtSortBtn;
    public Transform tBtnArrow;

    /// <summary>
    /// Indexed by (int)SelectSortState, so it needs one entry for each sort kind, 0 to 4 as listed
    /// at OnSetSort.
    /// </summary>
    private bool[] SortState = new bool[] { true, true, true, true, true }; // true = desc, false = asc
    /// <summary>
    /// Awake replaces None with Level before any list reply can index SortState with this value.
    /// </summary>
    private EFriendSort SelectSortState = EFriendSort.None;

    /// <summary>
    /// Does nothing if the popup is already open. Otherwise it opens the popup and requests the
    /// list for tabIndex. The tab highlight changes only when that reply comes back.
    /// </summary>
    public static void Show(int tabIndex = 0)
    {
        if (SingletoneObject<UIManager>.Instance.IsOpenUI<UIFriendManagement>())
        {
            return;
        }

        var ui = SingletoneObject<UIManager>.Instance.Show<UIFriendManagement>();
        if (null != ui)
        {
            ui.OnButtonTab(tabIndex);
        }
    }

    private void Awake()
    {
        maxFriend = CfgSettingValue.GetInt32("MaxFriend");
        maxHelp = CfgSettingValue.GetInt32("MaxHelp");
        maxGift = CfgSettingValue.GetInt32("MaxGift");
        maxClover = CfgSettingValue.GetInt32("MaxClover");

        // Each opening starts sorted by level, with every kind set to descending.
        SelectSortState = EFriendSort.Level;
        for (int i = 0; i < SortState.Length; i++)
            SortState[i] = true;
    }

    /// <summary>
    /// The web listener is added here and removed in OnDisable, so replies are handled only while
    /// the popup is enabled.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        MessageManager.AddObserver(Define.MESSAGE.MAP_DRAW_COMPLETE, "CheckDrawComplete", this.gameObject);
        MessageManager.AddObserver(Define.MESSAGE.MAP_DRAW_BUILDING_COMPLETE, "CheckDrawComplete", this.gameObject);
        MessageManager.AddObserver(Define.MESSAGE.MAP_DRAW_DRAGON_COMPLETE, "CheckDrawComplete", this.gameObject);
        MessageManager.AddObserver(Define.MESSAGE.MAP_DRAW_ANIMAL_COMPLETE, "CheckDrawComplete", this.gameObject);
        MessageManager.AddObserver(Define.MESSAGE.MAP_DRAW_NPC_COMPLETE, "CheckDrawComplete", this.gameObject);

        WebManager.AddListenerWebResponse(this);
    }

    /// <summary>
    /// StopAllCoroutines also ends a running search countdown, so it cannot request a new list
    /// after the popup closes.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        reuseScroller.Clear();
        WebManager.RemoveListenerWebResponse(this);
        StopAllCoroutines();
        goSortList.SetActive(false);
    }

    /// <summary>
    /// Counts from the user's own friend data rather than ltFriend, so the result does not depend
    /// on the open tab. Only entries with social 0 and type Friend count. For example, three
    /// entries where one has social 1 and one has another type give 1.
    /// </summary>
    private int GetPureFriendCount()
    {
        int count = 0;
        var ltFriend = UserManager.USER.friends.friends;
        for (int i = 0; i < ltFriend.Count; ++i)
        {
            if (ltFriend[i].social != 0) continue;
            if (ltFriend[i].type != (int)EFriendType.Friend) continue;

            ++count;
        }

        return count;
    }


    /// <summary>
    /// 데이터 갱신
    /// </summary>
    public void SetData()
    {
        // Help and gift show what is left: with maxHelp 5 and hCnt 2 the text is "3/5". Clover
        // shows the user's current amount.
        txtFriendCount.text = string.Format(COUNT_FORMAT, GetPureFriendCount(), maxFriend);
        txtHelpCount.text = string.Format(COUNT_FORMAT, maxHelp - UserManager.USER.friends.hCnt, maxHelp);
        txtGiftCount.text = string.Format(COUNT_FORMAT, maxGift - UserManager.USER.friends.gCnt, maxGift);
        txtCloverCount.text = string.Format(COUNT_FORMAT, UserManager.USER.clover, maxClover);
        // The sort control shows only on the friends tab, and the name search box only on the
        // search tab.
        goSort.SetActive(currTab == (int)EUIFriendManagementTab.FRIENDS);
        goSearchFriend.SetActive(currTab == (int)EUIFriendManagementTab.SEARCH_FRIEND);

        // Hidden here; RefreshFriend shows it again through the countdown when the search list is
        // empty.
        UIHelper.SetActive(txtRefreshTime.transform.parent, false);

        RefreshFriend();

    }

    /// <summary>
    /// Each frame it updates the label with refreshTime minus server time. Once server time reaches
    /// refreshTime, it hides the label and asks for a new search list. That reply goes through
    /// OnWebResponseSocial and can start the countdown again if the list is still empty. If
    /// refreshTime has already passed, the request is sent at once.
    /// </summary>
    private IEnumerator RefreshTime()
    {
        UIHelper.SetActive(txtRefreshTime.transform.parent, true);
        while (refreshTime > WebManager.ServerTime)
        {
            yield return null;
            txtRefreshTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", refreshTime - WebManager.ServerTime);
        }
        UIHelper.SetActive(txtRefreshTime.transform.parent, false);

        Operation.SocialFindFriendList();
    }

    /// <summary>
    /// Rebuilds the scroller rows from ltFriend for the current tab.
    /// </summary>
    private void RefreshFriend()
    {
        reuseScroller.Clear();

        if (currTab == (int)EUIFriendManagementTab.FRIENDS)
        {
            // For users without Facebook, the friends tab gets an extra first row: a FriendInfo
            // with type -1 ahead of the real entries.
            if (!UserManager.USER.IsFacebook)
            {
                FriendInfo friend = new FriendInfo();
                friend.type = -1;
                friend.tab = (int)EUIFriendManagementTab.FRIENDS;
                reuseScroller.Add(friend);
            }
        }
        else if (currTab == (int)EUIFriendManagementTab.SEARCH_FRIEND && ltFriend.Count == 0)
        {
            StartCoroutine(RefreshTime());
            return;
        }

        for (int i = 0; i < ltFriend.Count; ++i)
        {
            var friend = ltFriend[i];
            // Stamps each entry with the tab it is shown under.
            friend.tab = currTab;
            reuseScroller.Add(friend);
        }
        // Scrolls back to the first row after each rebuild.
        reuseScroller.FocusIndex(0);
    }

    /// <summary>
    /// Turns a server request code into a toast key. Code 1 has a message only for searches, so an
    /// accept with code 1 leaves the message empty, as do codes outside 1 to 7.
    /// </summary>
    private void ShowRequestFriendMessage(int request_code, bool isSearch)
    {
        string message = string.Empty;
        switch (request_code)
        {
            case 1:
                if (isSearch) { message = "TXT_FRIEND_REQUEST_SUCCESS"; }
                break;
            case 2:
                message = "TXT_FULL_MYREQUESTFRIEND";
                break;
            case 3:
                message = "TXT_FRIEND_ALREADY_FRIEND";
                break;
            case 4:
                message = "TXT_FRIEND_OVERLAP";
                break;
            case 5:
                message = "TXT_FULL_OTHERFRIEND";
                break;
            case 6:
                message = "TXT_FULL_OTHERUSER_REQUEST";
                break;
            case 7:
                message = "TXT_FRIEND_REQUEST_FAIL";
                break;
        }
        SingletoneObject<UIManager>.Instance.ShowToastMessage(message, false);
    }

    // 버튼/리셋 이벤트
    public void OnButtonTab(int tabIndex)
    {
        // Only sends the request. An index outside the five tabs sends nothing but still sets
        // newTab.
        switch ((EUIFriendManagementTab)tabIndex)
        {
            case EUIFriendManagementTab.FRIENDS:            // 내 친구 목록
                Operation.SocialFriendList();
                break;
            case EUIFriendManagementTab.SEARCH_FRIEND:      // 친구 찾기
                Operation.SocialFindFriendList();
                break;
            case EUIFriendManagementTab.HELP_FRIEND:        // 도우미 친구
                Operation.SocialHelpFriendList();
                break;
            case EUIFriendManagementTab.ACCEPT_FRIEND:      // 받은 신청
                Operation.SocialAcceptFriendList();
                break;
            case EUIFriendManagementTab.REQUEST_FRIEND:     // 보낸 신청
                Operation.SocialRequestFriendList();
                break;
        }

        newTab = tabIndex;
    }

    public void OnButtonSerachFriend()
    {
        // Refused when the pure friend count equals maxFriend, when the name is empty, or when the
        // name is the user's own nick.
        if (GetPureFriendCount() == maxFriend)
        {
            SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FULL_MYFRIEND", false);
        }
        else if (string.IsNullOrEmpty(txtSearchUserName.text) || UserManager.USER.nick == txtSearchUserName.text)
        {
            SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FRIEND_REQUEST_FAIL", false);
        }
        else
        {
            Operation.SocialSearchFriend(txtSearchUserName.text);
        }
    }
    #region IWebResponseHandler
    public void OnWebResponse(long apiKey, WebResponseAPI api)
    {
        EOpCode opCode = api.OpCode;
        // Replies with any other opcode are ignored.
        if (opCode == EOpCode.Social)
        {
            OnWebResponseSocial(api);
        }
    }

    private void OnWebResponseSocial(WebResponseAPI api)
    {
        switch (api.SubKey)
        {
            case Protocol.SUB_KEY_SOCIAL_FRIEND_LIST:
                // The list is stored in user data first, then shown.
                UserManager.USER.SetFriendList(api.Data);
                ltFriend = UserManager.USER.friends.friends;
                // The old tab goes back to clickable at height 50, and the new tab becomes
                // unclickable at height 55. Because the old tab is reset first, asking for the tab
                // already shown still leaves it selected.
                btnTabs[currTab].interactable = true;
                rtTabs[currTab].sizeDelta = new Vector2(rtTabs[currTab].sizeDelta.x, 50.0f);
                btnTabs[newTab].interactable = false;
                rtTabs[newTab].sizeDelta = new Vector2(rtTabs[newTab].sizeDelta.x, 55.0f);
                currTab = newTab;

                // Sorted with the remembered direction of the selected kind before SetData, so
                // rows appear in order. The other list replies below are not sorted.
                FriendSort(SortState[(int)SelectSortState]);
                SetData();
                break;
            case Protocol.SUB_KEY_SOCIAL_HELPFRIEND_LIST:
            case Protocol.SUB_KEY_SOCIAL_REQUEST_LIST:
            case Protocol.SUB_KEY_SOCIAL_ACCEPT_LIST:
            case Protocol.SUB_KEY_SOCIAL_FINDFRIEND_LIST:
                // These lists come from the "friends" field. refreshTime changes only when "et" is
                // present; otherwise the earlier value stays.
                ltFriend = CommonHelper.ObjectToGenericType<List<FriendInfo>>(api.Data["friends"]);
                if (api.Data.ContainsKey("et"))
                {
                    refreshTime = (int)api.Data["et"];
                }
                btnTabs[currTab].interactable = true;
                rtTabs[currTab].sizeDelta = new Vector2(rtTabs[currTab].sizeDelta.x, 50.0f);
                btnTabs[newTab].interactable = false;
                rtTabs[newTab].sizeDelta = new Vector2(rtTabs[newTab].sizeDelta.x, 55.0f);
                currTab = newTab;
                SetData();
                break;
            case Protocol.SUB_KEY_SOCIAL_SEND_GIFT:
                // Finds the receiver by uNo. Request code 0 shows the over-limit toast and sets
                // gift to 2; any other code sets it to 0. No redraw is done here.
                int gift_uNo = (int)api.Data["uNo"];
                FriendInfo giftReceiver = ltFriend.Find(item => item.uNo == gift_uNo);
                if ((int)api.Data["request_code"] == 0)
                {
                    SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_GIFT_OVER", false);
                    giftReceiver.gift = 2;
                }
                else {
                    giftReceiver.gift = 0;
                }
                break;
            case Protocol.SUB_KEY_SOCIAL_ACCEPT:
                // Passes isSearch false, so code 1 shows no toast. The accepted user is then taken
                // off the shown list and the rows are rebuilt.
                ShowRequestFriendMessage((int)api.Data["request_code"], false);
                int befiendUNo = (int)api.Data["uNo"];
                FriendInfo friend = ltFriend.Find(item => item.uNo == befiendUNo);
                ltFriend.Remove(friend);
                RefreshFriend();
                break;
            case Protocol.SUB_KEY_SOCIAL_NOACCEPT:
                int opCode = (int)api.Data["request_code"];
                // Only the other user's full-friend case shows a toast; the entry is removed
                // whatever the code.
                if (opCode == (int)ESocialOpCode.FRIEND_FULL_OTHER)
                {
                    SingletoneObject<UIManager>.Instance.ShowToastMessage("TXT_FULL_OTHERFRIEND", false);
                }

                int noAcceptUNo = (int)api.Data["uNo"];
                FriendInfo reject = ltFriend.Find(item => item.uNo == noAcceptUNo);
                ltFriend.Remove(reject);
                RefreshFriend();
                break;
            case Protocol.SUB_KEY_SOCIAL_UNFRIEND:
                int unfriendUNo = (int)api.Data["uNo"];
                FriendInfo unfriend = ltFriend.Find(item => item.uNo == unfriendUNo);
                ltFriend.Remove(unfriend);
                RefreshFriend();
                break;
            case Protocol.SUB_KEY_SOCIAL_ADD_FRIEND:
                int addfriendUNo = (int)api.Data["uNo"];
                FriendInfo addfriend = ltFriend.Find(item => item.uNo == addfriendUNo);
                // The entry is removed only when it is in the shown list. The toast appears either
                // way, and code 1 gives the success message.
                if (null != addfriend)
                {
                    ltFriend.Remove(addfriend);
                    RefreshFriend();
                }
                 
                ShowRequestFriendMessage((int)api.Data["request_code"], true);
                break;
        }
    }

    /// <summary>
    /// ArrowDir true, meaning descending, gives rotation 0; false gives 180 degrees on the z axis.
    /// This is applied to the button arrow and to the selected kind's arrow only, so other kinds
    /// keep their last rotation.
    /// </summary>
    private void SortButtonSetting(bool ArrowDir)
    {
        switch (SelectSortState)
        {
            case EFriendSort.Level:
                txtSortBtn.text = Localize.GetValue("TXT_LEVEL");
                break;
            case EFriendSort.Honor:
                txtSortBtn.text = Localize.GetValue("TXT_FAME");
                break;
            case EFriendSort.Collection:
                txtSortBtn.text = Localize.GetValue("TXT_DRAGONCOLLECTION");
                break;
            case EFriendSort.Name:
                txtSortBtn.text = Localize.GetValue("TXT_NAME");
                break;
            case EFriendSort.Clover:
                txtSortBtn.text = Localize.GetValue("TXT_CLOVER");
                break;
        }

        var Arrow = SortArrows[(int)SelectSortState];
        Vector3 ArrowAngle = ArrowDir == true ? Vector3.zero : new Vector3(0.0f, 0.0f, 180.0f);
        tBtnArrow.localEulerAngles = ArrowAngle;
        Arrow.localEulerAngles = ArrowAngle;

        // Moving the parent to the last sibling draws the selected kind's entry on top of its
        // siblings.
        SortArrows[(int)SelectSortState].transform.parent.SetAsLastSibling();
    }
    
    public void OnButtonShowSortList(bool View)
    {
        goSortList.SetActive(View);
    }

    /// <summary>
    /// Picking the kind already selected flips its direction. Picking another kind uses that kind's
    /// remembered direction. For example, tapping Level while Level is descending switches it to
    /// ascending. Tapping Name then sorts by Name descending, and tapping Level again keeps it
    /// ascending.
    /// </summary>
    public void OnSetSort(int _SortKind) // 0 Level , 1 Honor(명성) , 2 Collection , 3 Name , 4 Clover
    {
        EFriendSort SortKind = (EFriendSort)_SortKind;

        if (SelectSortState == SortKind)
            SortState[_SortKind] = !SortState[_SortKind];

        bool bDescending = SortState[_SortKind];        
        SelectSortState = SortKind;
        FriendSort(bDescending);
        // Redraws from the already loaded list; no request is sent.
        SetData();
    }

    /// <summary>
    /// Sorts ltFriend in place; SortKind true means descending. Helper friends stay first in both
    /// directions.
    /// </summary>
    void FriendSort(bool SortKind)
    {
        ltFriend.Sort((x, y) => {
            int SortX = 0;
            int SortY = 0;
            switch (SelectSortState)
            {
                case EFriendSort.Level:         // 렙순
                    SortX = x.lv;
                    SortY = y.lv;
                    break;
                case EFriendSort.Honor:         // 명성순
                    SortX = x.reputation;
                    SortY = y.reputation;
                    break;
                case EFriendSort.Collection:    // 용도감순
                    SortX = x.skinRate;
                    SortY = y.skinRate;
                    break;
                case EFriendSort.Name:          // 이름(가나다) 순
                    // The whole nicks are compared by character code, and the sign of the result
                    // becomes the key, so it stays small beside the helper offset.
                    SortX = Math.Sign(string.CompareOrdinal(x.nick, y.nick));
                    // With SortY 0, descending returns the negated sign: "Bo" against "Al" gives
                    // SortX 1 and a result of -1, so "Bo" comes first. A helper's offset on either
                    // side outweighs this ±1.
                    SortY = 0;
                    // Logs on every comparison made during a name sort.
                    Debug.Log( string.Format("{0} : {1}   {2} : {3}", x.nick, SortX, y.nick, SortY ) );
                    break;
                case EFriendSort.Clover:        // 클로버 순
                    SortX = x.clover;
                    SortY = y.clover;
                    break;
            }

            if (SortKind == true)
            {
                // Adds 10000 to a helper's key so helpers sort first. Each side is adjusted on its
                // own, so two helpers compare by their keys. For example, a helper at level 3
                // against a non-helper at level 50 gives 10003 against 50.
                if (x.type == (int)EFriendManagementType.MY_FRIEND_HELPER)  SortX += 10000;     // 도우미는 따로 처리해
                if (y.type == (int)EFriendManagementType.MY_FRIEND_HELPER) SortY += 10000;

                // For example, level 10 against level 30 returns 20, so the level-30 entry comes
                // first.
                return SortY - SortX;
            }

            // Subtracting keeps helpers first when ascending: a level-3 helper gives -9997 against
            // -10047 for a level-50 helper, and -9997 against 50 for a non-helper.
            if (x.type == (int)EFriendManagementType.MY_FRIEND_HELPER) SortX -= 10000;
            if (y.type == (int)EFriendManagementType.MY_FRIEND_HELPER) SortY -= 10000;

            return SortX - SortY;
        });


        // Updates the button label and arrows to match, then closes the sort dropdown.
        SortButtonSetting(SortKind);
        goSortList.SetActive(false);
    }
    #endregion

}
