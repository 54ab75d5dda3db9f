/*
 * Shows a quest popup in one of two panels: a start panel with a scrolling list of goals and
 * rewards, or a completion panel with rewards and a claim button. SetData picks the panel from
 * complete_state and response_new_quest_state, then clears response_new_quest_state. The start
 * path first resolves the scroller's row prefab, ScrollRect and RectTransform, then sizes the
 * scroll area and rebuilds one row per goal. After that it grows the start panel by 70 units per
 * goal over its first captured size. OnButtonGetReward sends the reward request, removes the quest
 * from the user, hands the rewards to GameHelper, plays a sound and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[UIAttribute(Type = typeof(UIQuest), UniqueID = "QUEST", PrefabPath = "Depth2/UIQuest/UIQuest", IsMovable = true)]
public class UIQuest : UIBehaviour
{
    private QuestInfo m_questInfo;
    public QuestInfo QuestInfo
    {
        get { return m_questInfo; }
        set { m_questInfo = value; }
    }

    [Header("[StartQuest]")]
    public RectTransform m_rtStartMainBG;

    [Header("[StartTitle]")]
    public Text m_txtQuestStartType;

    [Header("[StartDescription]")]
    public Text m_txtQuestStartName;
    public Image m_imgQuestStartDragonIcon;
    public Text m_txtQuestStartContents;

    [Header("[StartReward]")]
    public List<Image> m_imgStartRewardImage;
    public List<Text> m_txtStartRewardCount;

    [Header("[StartScroll]")]
    public ReuseableScroller m_ReuseableScroller;

    private ScrollRect m_ScrollRect;
    private RectTransform ScrollBG;

    [Header("[CompleteQuest]")]
    public RectTransform m_rtCompleteMainBG;

    [Header("[CompleteTitle]")]
    public Text m_txtQuestCompleteType;

    [Header("[CompleteDescription]")]
    public Image m_imgQuestCompleteDragonIcon;
    public Text m_txtQuestCompleteContents;

    [Header("[CompleteReward]")]
    public List<Image> m_imgCompleteRewardImage;
    public List<Text> m_txtCompleteRewardCount;

    private Vector2 m_vecDefaultMainBGSize = Vector2.zero;

    #region BaseUI

    protected override void OnEnable()
    {
        base.OnEnable();

        // Registration here is paired with RemoveObserver in OnDisable, so the message only
        // reaches this object while the popup is enabled.
        MessageManager.AddObserver("UserName", "SetUserName", gameObject);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        MessageManager.RemoveObserver(gameObject);
    }

    public void SetData(QuestInfo questInfo)
    {
        QuestInfo = questInfo;

        // Three cases. An unfinished quest shows the start panel. A finished quest whose
        // response_new_quest_state is still set also shows the start panel. Only a finished quest
        // with that flag cleared shows the completion panel.
        if (QuestInfo.complete_state.Value)
        {
            if (QuestInfo.response_new_quest_state)
            {
                UIHelper.SetActive(m_rtStartMainBG, true);
                UIHelper.SetActive(m_rtCompleteMainBG, false);

                MakeQuestGoalItemInfo();

                // 시작 정보 
                SetQuestStartInfomation();
            }
            else
            {
                UIHelper.SetActive(m_rtStartMainBG, false);
                UIHelper.SetActive(m_rtCompleteMainBG, true);

                // 완료 정보
                SetQuestCompleteInfomation();
            }
        }
        else
        {
            UIHelper.SetActive(m_rtStartMainBG, true);
            UIHelper.SetActive(m_rtCompleteMainBG, false);

            MakeQuestGoalItemInfo();

            // 시작 정보 
            SetQuestStartInfomation();
        }

        // Because the flag is cleared after any display, the next SetData for the same finished
        // quest takes the completion branch.
        QuestInfo.response_new_quest_state = false;
    }

    public override void UpdateUI(object param = null)
    {
        base.UpdateUI(param);
    }
    #endregion

    #region FocusItem
    //릴레이 스크롤 보상 전체를 초기화 시키고 다시 보상 리스트를 만들어 준다.
    public void MakeQuestGoalItemInfo()
    {
        // The row prefab is loaded from resources only on the first call and kept on the scroller
        // after that.
        if (m_ReuseableScroller.itemPreset == null)
        {
            GameObject goScrollItem = SingletoneObject<ResourceManager>.Instance.Load<GameObject>("Base/UI/Depth2/UIQuest/UIQuestGoalItem");
            m_ReuseableScroller.itemPreset = goScrollItem;
        }

        // These lookups must run before CreateItem, because SetScrollSize reads m_ScrollRect and
        // ScrollBG without checking them.
        if (m_ScrollRect == null)
        {
            m_ScrollRect = m_ReuseableScroller.GetComponent<ScrollRect>();
        }

        if (ScrollBG == null)
        {
            ScrollBG = m_ReuseableScroller.GetComponent<RectTransform>();
        }

        CreateItem();
    }

    private void CreateItem()
    {
        // A null goal list returns early, leaving the scroller and its rows untouched.
        if (m_questInfo.goal == null)
        {
            return;
        }

        //몇개 이상일때 스크롤을 만든다.
        SetScrollSize();

        m_ReuseableScroller.FocusIndex(0);
        m_ReuseableScroller.Clear();

        for (int i = 0; i < m_questInfo.goal.Count; i++)
        {
            // Each row carries its goal and SelectQuestGoalItem as its click callback.
            UIQuestGoalItemInfo uiQuestInfo = new UIQuestGoalItemInfo
            {
                QuestGoalInfo = m_questInfo.goal[i],
                OnButtonClick = SelectQuestGoalItem,
            };

            m_ReuseableScroller.Add(uiQuestInfo);
        }

        // The focus is reset to the first row again, but only when at least one row was added.
        if (m_ReuseableScroller.Count > 0)
        {
            m_ReuseableScroller.FocusIndex(0);
        }
    }

    private void SetScrollSize()
    {
        if (m_questInfo.goal == null)
        {
            return;
        }

        // Visible rows are capped at three, 70 units each. With 5 goals the height is 210 and the
        // mask and scrolling turn on. With 2 goals the height is 140 and scrolling stays off. With
        // 0 goals the height is 0.
        int nSize = m_questInfo.goal.Count;

        RectMask2D rtMask = m_ScrollRect.GetComponent<RectMask2D>();
        rtMask.enabled = false;
        m_ScrollRect.enabled = false;

        if (nSize > 3)
        {
            nSize = 3;
            rtMask.enabled = true;
            m_ScrollRect.enabled = true;
        }

        ScrollBG.sizeDelta = new Vector2(ScrollBG.sizeDelta.x, nSize * 70);
    }

    // 아이템 선택
    public void SelectQuestGoalItem(UIQuestGoalItem uiQuestGoalItemInfo)
    { }

    #endregion

    #region Make

    // 퀘스트 타입 체크
    private string CehckQuestType(int type)
    {
        // A type outside 1 to 5 falls through the switch and leaves an empty title.
        string sTypeText = string.Empty;

        switch (type)
        {
            case 1: //튜토리얼
                   sTypeText = Localize.GetValue("QUEST_TYPE_TUTORIAL");
                break;
            case 2: //스토리
                sTypeText = Localize.GetValue("QUEST_TYPE_SCENARIO");
                break;
            case 3: //하루
                sTypeText = Localize.GetValue("QUEST_TYPE_DAY");
                break;
            case 4: //일주일
                    sTypeText = Localize.GetValue("QUEST_TYPE_WEEK");
                break;
            case 5: //한달 시즌
                sTypeText = Localize.GetValue("QUEST_TYPE_SEASON");
                break;
        }

        return sTypeText;

    }
    //시작 퀘스트 정보
    private void SetQuestStartInfomation()
    {
        //기본 사이즈.
        if (m_vecDefaultMainBGSize == Vector2.zero)
        {
            // Vector2.zero marks "not yet captured", so the size seen on the first call becomes
            // the base. It also requires goal to be non-null. For example, a base height of 300
            // with 2 goals gives 440.
            m_vecDefaultMainBGSize = m_rtStartMainBG.sizeDelta;
        }

        // 목표 갯수
        int nSize  = m_questInfo.goal.Count;

        //메시지창 크기
        m_rtStartMainBG.sizeDelta = new Vector2(m_vecDefaultMainBGSize.x, m_vecDefaultMainBGSize.y + nSize * 70);

        // 퀘스트 타입.
        m_txtQuestStartType.text = CehckQuestType(QuestInfo.CfgQuest.type);


        // 퀘스트 이름
        m_txtQuestStartName.text = string.Format("- {0} -", Localize.GetValue(QuestInfo.CfgQuest.text_id_title));

        // 드래곤 아이콘 
        int nIconID = int.Parse(QuestInfo.CfgQuest.icon);
        // int.Parse throws FormatException when the icon string is not an integer.
        m_imgQuestStartDragonIcon.sprite = GameHelper.GetDialogSpeakerSprite(nIconID);

        // 퀘스트 내용설명.
        m_txtQuestStartContents.text = Localize.GetValue(QuestInfo.CfgQuest.text_id_start);

        // 보상
        for (int i = 0; i < this.QuestInfo.reward.Count; ++i)
        {
            // Rewards are matched to the inspector lists by position, so those lists need at least
            // as many entries as there are rewards.
            m_imgStartRewardImage[i].sprite = GameHelper.GetObjectSprite(this.QuestInfo.reward[i].icon_id);
            m_txtStartRewardCount[i].text = CommonHelper.GetThousandCommaText(this.QuestInfo.reward[i].cnt);

            // A reward with a count of zero or less hides both its icon and its count text.
            UIHelper.SetActive(m_imgStartRewardImage[i], this.QuestInfo.reward[i].cnt > 0);
            UIHelper.SetActive(m_txtStartRewardCount[i], this.QuestInfo.reward[i].cnt > 0);
        }
    }

    // 완료 후 퀘스트 정보 
    private void SetQuestCompleteInfomation()
    {
        // 퀘스트 타입.
        m_txtQuestCompleteType.text = CehckQuestType(QuestInfo.CfgQuest.type);

        // 드래곤 아이콘
        int nIconID = int.Parse(QuestInfo.CfgQuest.icon);
        m_imgQuestCompleteDragonIcon.sprite = GameHelper.GetDialogSpeakerSprite(nIconID);

        // The completion panel uses text_id_complete, where the start panel uses text_id_start.
        m_txtQuestCompleteContents.text = Localize.GetValue(QuestInfo.CfgQuest.text_id_complete);

        // 보상
        for (int i = 0; i < this.QuestInfo.reward.Count; ++i)
        {
            m_imgCompleteRewardImage[i].sprite = GameHelper.GetObjectSprite(this.QuestInfo.reward[i].icon_id);
            m_txtCompleteRewardCount[i].text = CommonHelper.GetThousandCommaText(this.QuestInfo.reward[i].cnt);

            UIHelper.SetActive(m_imgCompleteRewardImage[i], this.QuestInfo.reward[i].cnt > 0);
            UIHelper.SetActive(m_txtCompleteRewardCount[i], this.QuestInfo.reward[i].cnt > 0);
        }
    }

    #endregion

    // 보상 받기
    public void OnButtonGetReward()
    {
        // 보상 받기 프로토콜 전송
        Operation.QuestReward(this.QuestInfo.no);

        // 퀘스트 제거
        UserManager.USER.RemoveQuest(this.QuestInfo);

        //보상 지급
        GameHelper.GetAllRewardItem(QuestInfo.reward);

        // 보상 획득 사운드
        SoundManager.Play(ESoundEffect.QUEST_COMPLETE);

        // Hiding comes last, after the request, quest removal, reward grant and sound.
        Hide();
    }
}
