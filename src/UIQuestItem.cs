/*
 * Shows one quest icon in a scroller, with a frame for the quest type, a notification mark and a
 * recurring speech bubble. OnSetting stops any running bubble coroutine, hides the bubble and
 * restarts it according to the quest's state. A click opens UIQuest with this quest. The coroutine
 * shares its timer fields with the instance, so a restart continues the elapsed time unless it
 * starts with false. Overlapping a collider tagged "QuestBar" stops and hides the bubble, and
 * leaving it resumes the bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIQuestItemInfo : ElementInfo
{
    private QuestInfo m_questInfo;
    public QuestInfo QuestInfo
    {
        get { return m_questInfo; }
        set { m_questInfo = value; }
    }

    public System.Action<UIQuestItem> OnButtonClick;
}

public class UIQuestItem : MonoBehaviour, IReuseableScrollerElement
{
    public Image m_imgQuestItemIcon;
    public Image m_imgQuestItemIconFrame;
    public Image m_imgNotiIcon;
    public List<Sprite> m_spItemOutlinImage;

    public GameObject m_goSpeachBubble;
    private IEnumerator m_ieShowSpeachBubble;
    public Text m_txtSpeachBubble;

    public uTools.uTweenScale m_tweenScale;

    private UIQuestItemInfo m_uiQuestItemInfo;
    public UIQuestItemInfo UIQuestItemInfo
    {
        get { return m_uiQuestItemInfo; }
        set { m_uiQuestItemInfo = value; }
    }

    public QuestInfo QuestItemInfo
    {
        get
        {
            // Only this getter guards against null. OnSetting and OnButtonClick dereference its
            // result directly.
            if (this.UIQuestItemInfo == null)
                return null;

            return this.UIQuestItemInfo.QuestInfo;
        }
    }
    private float m_fShowSpeechBubbleTime = 0f;
    private float m_fShowSpeechBubbleActiveTime = 0f;

    /// <summary>
    /// This is the wait before a bubble appears, rerolled between 30 and 40 seconds. The bubble
    /// then stays up for 1.5 seconds.
    /// </summary>
    private float m_fshow_speach_bubble_limit_time = 5f;
    private const float SHOW_SPEACH_BUBBLE_ACTIVE_LIMIT_TIME = 1.5f;

    private void OnDisable()
    {
        if (m_ieShowSpeachBubble != null)
        {
            StopCoroutine(m_ieShowSpeachBubble);
            m_ieShowSpeachBubble = null;
        }

        if (m_goSpeachBubble.activeSelf)
        {
            m_goSpeachBubble.SetActive(false);
        }
    }

    //서브 셋팅.
    public void OnSetting(object obj)
    {
        UIQuestItemInfo = (UIQuestItemInfo)obj;
        // The tween target's scale is reset so a reused element does not keep a scale from its
        // previous use.
        m_tweenScale.transform.localScale = Vector3.one;

        // 아이템 아이콘
        int nIconID = int.Parse(QuestItemInfo.CfgQuest.icon);

        m_imgQuestItemIcon.sprite = GameHelper.GetDragonIcon(nIconID);
        // The frame is chosen by type minus one, so type 1 uses entry 0, and the list needs one
        // sprite per type.
        m_imgQuestItemIconFrame.sprite = m_spItemOutlinImage[QuestItemInfo.CfgQuest.type - 1];

        //말풍선 기본 
        m_fshow_speach_bubble_limit_time = Random.Range(30f, 40f);

        if(m_goSpeachBubble.activeSelf)
        {
            m_goSpeachBubble.SetActive(false);
        }

        if(m_ieShowSpeachBubble != null)
        {
            StopCoroutine(m_ieShowSpeachBubble);
            m_ieShowSpeachBubble = null;
        }

        //퀘스트 상태가 모두 끝났다면
        if (QuestItemInfo.complete_state.Value)
        {
            //완료된 퀘스트를 한번이라도 실행했다믄.
            if (!QuestItemInfo.response_new_quest_state)
            {
                // Starting with false shows the bubble on the first frame. The notification mark
                // and sound fire only if the mark is not already active, so repeated settings do
                // not replay the sound.
                m_ieShowSpeachBubble = ShowSpeachBubble(false);
                StartCoroutine(m_ieShowSpeachBubble);

                //퀘스트 아이템 온 상태
                if (!UIHelper.IsActiveInHierarchy(m_imgNotiIcon))
                {
                    UIHelper.SetActive(m_imgNotiIcon, true);
                    SoundManager.Play(ESoundEffect.QUEST_SATISFY);
                }
            }
            else
            {
                // Starting with true keeps the shared timer as it is, so the wait continues from
                // the elapsed time.
                m_ieShowSpeachBubble = ShowSpeachBubble(true);
                StartCoroutine(m_ieShowSpeachBubble);

                UIHelper.SetActive(m_imgNotiIcon, false);
                m_tweenScale.enabled = false;
            }
        }
        else
        {
            // The coroutine starts only when the item is active in the hierarchy, because Unity
            // cannot start a coroutine on an inactive object.
            if(UIHelper.IsActiveInHierarchy(this))
            {
                m_ieShowSpeachBubble = ShowSpeachBubble(true);
                StartCoroutine(m_ieShowSpeachBubble);

                UIHelper.SetActive(m_imgNotiIcon, false);
                m_tweenScale.enabled = false;
            }
        }
    }

    public void OnButtonClick()
    {
        // In edit mode a click does nothing: no callback runs and no popup opens.
        if (SingletoneObject<MapManager>.Instance.IsEditMode)
            return;

        if (this.UIQuestItemInfo != null && this.UIQuestItemInfo.OnButtonClick != null)
        {
            this.UIQuestItemInfo.OnButtonClick(this);
            TouchManager.IsMultiTouchConfirmState = true;
        }

        //한번 눌러보면 이 상태가 사라진다.
        if (!QuestItemInfo.complete_state.Value)
        {
            // Only unfinished quests clear their mark on click. A finished quest keeps its mark.
            if (UIHelper.IsActiveSelf(m_imgNotiIcon))
            {
                UIHelper.SetActive(m_imgNotiIcon, false);
            }
        }

        //퀘스트 창을 띄운다.
        SingletoneObject<UIManager>.Instance.Show<UIQuest>().SetData(QuestItemInfo);
    }

    //말풍선 
    private IEnumerator ShowSpeachBubble(bool _bStartShowBubbleState = true)
    {
        bool bStartShowBubbleState = _bStartShowBubbleState;
        // Being local, this makes a bubble pick its text once per showing rather than every frame.
        bool m_bMentState = false;

        while (true)
        {
            // A false start jumps the timer to the limit, so the first frame shows the bubble at
            // once.
            if (!bStartShowBubbleState)
            {
                bStartShowBubbleState = true;

                //말풍선의 보여지는 상태를 초기화 해놓는다.
                m_fShowSpeechBubbleTime = m_fshow_speach_bubble_limit_time;
            }

            m_fShowSpeechBubbleTime += Time.deltaTime;

            if (m_fShowSpeechBubbleTime >= m_fshow_speach_bubble_limit_time)
            {
                if (!m_goSpeachBubble.activeSelf)
                {
                    m_goSpeachBubble.SetActive(true);
                }

                if (!m_bMentState)
                {
                    if (QuestItemInfo.complete_state.Value)
                    {
                        // The integer Random.Range excludes its upper bound, so the suffix is 1, 2
                        // or 3.
                        m_txtSpeachBubble.text = Localize.GetValue(string.Format("QUEST_COMPLETE_BUBBLE_0{0}", Random.Range(1, 4)));
                    }
                    else
                    {
                        m_txtSpeachBubble.text = Localize.GetValue(string.Format("QUEST_START_BUBBLE_0{0}", Random.Range(1, 4)));
                    }

                    m_bMentState = true;
                }

                // The active time grows only while the bubble is showing. With a limit of 34, the
                // bubble appears at 34 seconds, hides 1.5 seconds later, and both timers reset
                // with a new limit.
                m_fShowSpeechBubbleActiveTime += Time.deltaTime;

                if (m_fShowSpeechBubbleActiveTime >= SHOW_SPEACH_BUBBLE_ACTIVE_LIMIT_TIME)
                {
                    if (m_goSpeachBubble.activeSelf)
                    {
                        m_goSpeachBubble.SetActive(false);
                    }

                    m_fShowSpeechBubbleTime = 0f;
                    m_fShowSpeechBubbleActiveTime = 0f;

                    //보여지는 시간을 다시 셋팅한다.
                    m_fshow_speach_bubble_limit_time = Random.Range(30f, 40f);

                    m_bMentState = false;
                }
            }

            yield return null;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "QuestBar")
        {
            if (m_ieShowSpeachBubble != null)
            {
                StopCoroutine(m_ieShowSpeachBubble);
                m_ieShowSpeachBubble = null;
            }

            if (m_goSpeachBubble.activeSelf)
            {
                m_goSpeachBubble.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This repeats the stop from OnTriggerEnter2D for as long as the overlap lasts.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "QuestBar")
        {
            if (m_ieShowSpeachBubble != null)
            {
                StopCoroutine(m_ieShowSpeachBubble);
                m_ieShowSpeachBubble = null;
            }

            if (m_goSpeachBubble.activeSelf)
            {
                m_goSpeachBubble.SetActive(false);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "QuestBar" && UIHelper.IsActiveInHierarchy(this))
        {
            if (m_ieShowSpeachBubble == null)
            {
                // A fresh enumerator starts with true, so the wait resumes from the shared timer
                // instead of showing the bubble at once.
                m_ieShowSpeachBubble = ShowSpeachBubble();
            }

            StartCoroutine(m_ieShowSpeachBubble);
        }
    }
}
