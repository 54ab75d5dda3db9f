using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mailbox screen: requests the post list each time it is enabled and claims posts one at a time.
/// </summary>
[UI(Type = typeof(UIPost), UniqueID = "Post",
    PrefabPath = "Depth2/UIPost/UIPost", UseDim = true, IsMovable = true)]
public class UIPost : UIBehaviour, IWebResponseHandler
{
    public ReuseableScroller m_ReuseableScroller;
    private List<PostInfo> m_ltPost = new List<PostInfo>();

    public GameObject goMain;
    public GameObject goNoPost;

    private PostInfo m_GetPostInfo;
    private Vector3 m_BtnPos;

    private ScrollRect m_ScrollRect;

    private IEnumerator ieGetItem;

    protected override void OnEnable()
    {
        base.OnEnable();

        // The body stays hidden until the Get response arrives.
        goMain.SetActive(false);
        Operation.Post();

        // The listener is registered only while enabled and removed in OnDisable.
        WebManager.AddListenerWebResponse(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        WebManager.RemoveListenerWebResponse(this);
    }

    /// <summary>
    /// Rebuilds every cell from USER.PostList. m_ltPost refers to that same list object.
    /// </summary>
    void CreateCell()
    {
        m_ReuseableScroller.Clear();
        m_ltPost = UserManager.USER.PostList;

        for (int i = 0; i < m_ltPost.Count; i++)
        {
            PostCellInfo ci = new PostCellInfo();
            ci.index = i;
            ci.postInfo = m_ltPost[i];
            ci.m_UIPost = this;
            m_ReuseableScroller.Add(ci);
        }

        if(m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);
    }

    /// <summary>
    /// Remaining cells are renumbered so each index matches its scroller position again. For
    /// example, removing 1 from [0,1,2] leaves [0,1].
    /// </summary>
    public void RemoveCell(int Index)
    {
        m_ReuseableScroller.RemoveAt(Index);

        for (int i = 0; i < m_ReuseableScroller.Count; i++)
        {
            PostCellInfo ci = (PostCellInfo)m_ReuseableScroller[i];
            ci.index = i;
        }

        m_ReuseableScroller.RefreshAll();
    }

    /// <summary>
    /// Type 1 posts grant their reward locally at once, except item type "G", whose contents arrive
    /// as a box in the GetGift response. m_GetPostInfo keeps a copy for that response's title and
    /// building number. The cell is removed before the server answers.
    /// </summary>
    public void GetPost(int Index, PostInfo _PostInfo, Vector3 BtnPos)
    {
        m_BtnPos = BtnPos;

        if (_PostInfo.type == 1)
        {
            if(_PostInfo.itemType != "G")
                GetItem(_PostInfo, BtnPos);

            m_GetPostInfo = new PostInfo(_PostInfo);
        }

       
        Operation.PostGet(_PostInfo.idx);
        RemoveCell(Index);
    }

    bool GetItem(PostInfo _PostInfo, Vector3? BtnPos = null)
    {
        ItemInfo item = new ItemInfo();
        item.no = _PostInfo.itemNo;
        item.type = _PostInfo.itemType;
        item.cnt = _PostInfo.itemCnt;

        // itemType must be an ERewardType name; Enum.Parse throws on anything else. G, A and D
        // grant nothing here.
        switch ((ERewardType)System.Enum.Parse(typeof(ERewardType), item.type))
        {
            case ERewardType.G:
                break;
            case ERewardType.B:
                SingletoneObject<UserManager>.Instance.AddShop(m_BtnPos, item.no, item.cnt, true);
                break;
            case ERewardType.A:
            case ERewardType.D:
                break;
            case ERewardType.I:
            case ERewardType.P:
                SingletoneObject<UserManager>.Instance.AddItem(item.no, item.cnt, true, BtnPos);
                break;
            case ERewardType.M:
                switch ((EMoneyType)item.no)
                {
                    case EMoneyType.Cash:
                        SingletoneObject<UserManager>.Instance.IncreaseCash(item.cnt, BtnPos);
                        break;
                    case EMoneyType.Coin:
                        SingletoneObject<UserManager>.Instance.IncreaseCoin(item.cnt, BtnPos);
                        break;
                    case EMoneyType.SCoin:
                        UserManager.USER.sCoin += item.cnt;
                        break;
                    case EMoneyType.Ticket:
                        SingletoneObject<UserManager>.Instance.IncreaseTicket(item.cnt, BtnPos);
                        break;
                }
                break;
            case ERewardType.S:
                UserManager.USER.spirit[item.no] += item.cnt;
                break;
        }

        return true;
    }

    public void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        if (api.OpCode != EOpCode.Post)
        {
            UserManager.USER.PostNewState = false;
            SingletoneObject<UserManager>.Instance.RefreshButtons();
            return;
        }
            


        switch (api.SubKey)
        {
            case APISubKeyPost.Get:
                {
                    goMain.SetActive(true);
                    // A response without "post" shows the empty-mailbox message and leaves
                    // PostList and the cells unchanged. This return also skips the new-post flag
                    // reset at the end.
                    if(api.Data.ContainsKey("post") == false)
                    {
                        goNoPost.SetActive(true);
                        return;
                    }
                    UserManager.USER.PostList = CommonHelper.ObjectToGenericType<List<PostInfo>>(api.Data["post"]);

                    if (UserManager.USER.PostList.Count <= 0)
                        goNoPost.SetActive(true);
                    else
                        goNoPost.SetActive(false);

                    CreateCell();
                }
               
                break;
            case APISubKeyPost.GetGift:
                if (api.Data == null)
                    return;

                if (api.Data.ContainsKey("box"))
                {
                    List<GachaItemInfo> glist = CommonHelper.ObjectToGenericType<List<GachaItemInfo>>(api.Data["box"]);

                    // An empty box returns early, skipping the building step and the close check
                    // below.
                    if (glist.Count <= 0)
                        return;

                    // Rewards are added only when the result popup's callback runs, with no button
                    // position.
                    UIGachaResult.Show(m_GetPostInfo.title, glist, delegate
                    {
                        for(int i=0 ; i<glist.Count ; i++)
                        {
                            PostInfo pi = new PostInfo();
                            pi.itemNo = glist[i].no;
                            pi.itemCnt = glist[i].cnt;
                            pi.itemType = glist[i].type;
                            GetItem(pi);
                        }
       
                    });
                }

                if(api.Data.ContainsKey("building"))
                {
                    List<int> llist = CommonHelper.ObjectToGenericType<List<int>>(api.Data["building"]);

                    for(int i=0 ; i<llist.Count ; i++)
                    {
                        BuildingInfo bInfo = new BuildingInfo();
                        bInfo.bIdx = llist[i];
                        // Every building index in the response gets the claimed post's item
                        // number, stored with store = 1.
                        bInfo.bNo = m_GetPostInfo.itemNo;
                        bInfo.store = 1;


                        UserManager.USER.buildings.Add(bInfo);
                    }
                }

                // Once the last cell is gone the mailbox closes and the cached post list is
                // cleared.
                if (m_ReuseableScroller.Count <= 0)
                {
                    OnButtonClose();
                    UserManager.USER.PostList.Clear();

                    SingletoneObject<UserManager>.Instance.RefreshButtons();
                }
                   
                break;
        }

        UserManager.USER.PostNewState = false;
        SingletoneObject<UserManager>.Instance.RefreshButtons();
    }

    /// <summary>
    /// Grants the items one every half second, starting from the touch position.
    /// </summary>
    IEnumerator coGetItem(List<GachaItemInfo> glist)
    {
        for (int i = 0; i < glist.Count; i++)
        {
            PostInfo pi = new PostInfo() { itemNo = glist[i].no, itemCnt = glist[i].cnt, itemType = glist[i].type };
            GetItem(pi, UIHelper.GetTouchMapPosToUIPos());
            yield return new WaitForSeconds(.5f);
        }
    }
}

/// <summary>
/// Cell data. index is the cell's position in the scroller and is rewritten by RemoveCell.
/// </summary>
public class PostCellInfo : ElementInfo
{
    public UIPost m_UIPost;
    public PostInfo postInfo;
}
