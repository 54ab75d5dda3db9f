/*
 * Builds one goal row of the quest popup's scroller. UIQuestGoalItemInfo carries a goal plus
 * callbacks, and UIQuestGoalItem fills the icon, name, current count and target count from it when
 * OnSetting runs. A completed goal shows a check icon and hides the shortcut button. An open goal
 * shows its count in red and shows the shortcut button only when the shortcut is usable. A click
 * runs the callback and then tries the shortcut.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestGoalItemInfo : ElementInfo
{
    private QuestGoalInfo m_questGoalInfo;
    public QuestGoalInfo QuestGoalInfo
    {
        get { return m_questGoalInfo; }
        set { m_questGoalInfo = value; }
    }

    public bool isManaged;
    public bool isNew;

    public System.Action<UIQuestGoalItem> OnButtonClick;
    public System.Action<UIQuestGoalItem> OnButtonDown;
}

public class UIQuestGoalItem : MonoBehaviour, IReuseableScrollerElement
{
    [Header("[GoalListBG]")]
    public Image m_imgGaolImage;
    public Text m_txtGoalName;
    public Text m_txtGoalCount;
    public Text m_txtGoalMaxCount;
    public Image m_imgCompleteIcon;
    public UIButton m_btnShortcut;

    private UIQuestGoalItemInfo m_uiQuestGoalItemInfo;
    public UIQuestGoalItemInfo UIQuestGoalItemInfo
    {
        get { return m_uiQuestGoalItemInfo; }
        set { m_uiQuestGoalItemInfo = value; }
    }
    public QuestGoalInfo QuestGoalInfo
    {
        // This dereferences the info without a check, so it needs OnSetting to have stored a
        // non-null value first.
        get { return m_uiQuestGoalItemInfo.QuestGoalInfo; }
    }

    //서브 셋팅.
    public void OnSetting(object obj)
    {
        // A null obj casts to null and skips setup. An object of another type throws
        // InvalidCastException.
        UIQuestGoalItemInfo = (UIQuestGoalItemInfo)obj;

        if (UIQuestGoalItemInfo != null)
        {
            // 아이콘이미지
            m_imgGaolImage.sprite = GameHelper.GetObjectSprite(this.QuestGoalInfo.icon_id);

            // 보상 이름
            m_txtGoalName.text = string.Format(Localize.GetValue(QuestGoalInfo.text_id), this.QuestGoalInfo.goal_cnt);

            // 보상 받은 갯수
            m_txtGoalCount.text = string.Format("{0}", this.QuestGoalInfo.cnt);

            // 보상 전체 갯수
            m_txtGoalMaxCount.text = string.Format("{0}",this.QuestGoalInfo.goal_cnt);

            if(QuestGoalInfo.goal_complete_state.Value)
            {
                // Copying the target count's color makes both numbers look alike once the goal is
                // done.
                m_txtGoalCount.color = m_txtGoalMaxCount.color;

                UIHelper.SetActive(m_imgCompleteIcon, true);
                UIHelper.SetActive(m_btnShortcut, false);
            }
            else
            {
                m_txtGoalCount.color = Color.red;

                UIHelper.SetActive(m_imgCompleteIcon, false);

                UIHelper.SetActive(m_btnShortcut, true);
                // This second call decides the final state, so the button stays visible only when
                // CheckShortcutState allows it.
                UIHelper.SetActive(m_btnShortcut, GameHelper.CheckShortcutState(QuestGoalInfo.shortcut_idx));
            }
        }
    }

    public void OnButtonClick()
    {
        if (this.UIQuestGoalItemInfo != null && this.UIQuestGoalItemInfo.OnButtonClick != null)
        {
            this.UIQuestGoalItemInfo.OnButtonClick(this);
            TouchManager.IsMultiTouchConfirmState = true;
        }

        // The shortcut is attempted even when no callback is set.
        OnButtonShortcut();
    }

    public void OnButtonShortcut()
    {
        if (!GameHelper.UseShortcut<UIQuest>(this.QuestGoalInfo.shortcut_idx))
        {
            // A toast appears whenever UseShortcut reports false.
            SingletoneObject<UIManager>.Instance.ShowToastMessage("MSG_QUEST_CAN_NOT_SHORTCUT", false, ESoundEffect.ACTION_CANNOT_SEARCH);
        }
    }
}
