/*
 * Declares UIAttribute, which describes a UI class (prefab path, parent UI types, canvas, dim and
 * overlap settings), and UIBehaviour, the base component for UI screens that reads it. Show plays
 * a scale-and-alpha pop-in and calls CompleteShow. Hide hands off to UIManager when it tracks this
 * UI as open, or else plays the reverse tween and ends in CompleteHide, which pools, deactivates
 * and triggers follow-up UI. While enabled, the object is registered with MessageManager for
 * UI-update and tutorial messages.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

/// <summary>
/// UI Attribute
/// </summary>
public class UIAttribute : Attribute
{
    public Type Type;
    public string PrefabPath;
    public bool IsObjectUI;
    public bool IsExternalTouch;
    public bool IsMovable;

    public float OverlapTime = 0.0f;

    public Type[] ParentType;

    public bool IsParentUI
    {
        get
        {
            // A UI with no parent types counts as a root UI.
            if (ParentType == null || ParentType.Length == 0)
                return true;
            return false;
        }
    }

    public string UniqueID = string.Empty;
    public string OverlapID = string.Empty;

    public EUICanvasType CanvasType = EUICanvasType.BACK;
    public bool UseDim = true;
    public bool HideUIMain = true;
    public bool Sound = true;

    public EUIOverlapType OverlapType = EUIOverlapType.UNIQUE_UPDATE;

    public bool IsOpenParent(Type parentType)
    {
        // ParentType.Length is read directly, so ParentType must be non-null here.
        for (int i = 0; i < ParentType.Length; ++i)
        {
            if (ParentType[i] == parentType)
                return true;
        }

        return false;
    }
}

public class UIBehaviour : MonoBehaviour {

    private RectTransform m_RectTransform;
    private UIAttribute m_UIAttribute;
    private CanvasGroup m_canvasGroup;

    /// <summary>
    /// Guards InitDefaultAnimation so Start and Show set up the tween components only once.
    /// </summary>
    private bool bInitDefaultAnimation = false;
    /// <summary>
    /// Limit show and hide sounds to one each per enable cycle; OnDisable resets them.
    /// </summary>
    private bool isPlayedUIShowSound;
    private bool isPlayedUIHideSound;

    protected uTools.uTweenScale m_TweenScale = null;
    protected uTools.uTweenAlpha m_TweenAlpha = null;

    [HideInInspector]
    public bool isEffectShow;

    [HideInInspector]
    public EUICanvasType eCanvasType;

    public bool UseDefaultAnimation = true;

    public bool PlayShowAndHideSound = true;
	public bool AutoResize = true;

    public bool isPlayingDefaultAnimation
    {
        get
        {
            // m_TweenScale stays null until Start or Show sets up the default animation.
            return m_TweenScale.enabled;
        }
    }

    protected virtual ESoundEffect UIShowSound
    {
        get { return ESoundEffect.POPUP_COMMON; }
    }

    protected virtual ESoundEffect UIHideSound
    {
        get { return ESoundEffect.POPUP_CLOSE; }
    }

    protected event UIEventDelegate m_OnButtonCancelEvent;
    protected event UIEventDelegate m_OnButtonCloseEvent;
    protected event UIEventDelegate m_OnButtonOKEvent;

    public RectTransform rectTransform
    {
        get
        {
            if (null == m_RectTransform)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            return m_RectTransform;
        }
    }

    public UIAttribute Attribute
    {
        get
        {
            if (null == m_UIAttribute)
            {
                // Reads only the concrete class's own attribute (inherit = false), so a subclass
                // without its own UIAttribute gets null. A null result is not cached, so the
                // lookup repeats on each call.
                UIAttribute[] attribute = (UIAttribute[])this.GetType().GetCustomAttributes(typeof(UIAttribute), false);
                if (attribute == null || attribute.Length == 0)
                {
                    return null;
                }
                m_UIAttribute = attribute[0];
            }
            return m_UIAttribute;
        }
        set
        {
            m_UIAttribute = value;
        }
    }

    public bool IsParentUI
    {
        get
        {
            // Unlike UIAttribute.IsParentUI, this dereferences Attribute, so the class must carry
            // a UIAttribute.
            if (Attribute.ParentType != null && Attribute.ParentType.Length > 0)
                return false;
            return true;
        }
    }

    public bool BlockRaycasts
    {
        get
        {
            // The CanvasGroup is looked up lazily; without one the getter reports false and the
            // setter does nothing.
            if (null == m_canvasGroup)
            {
                m_canvasGroup = GetComponent<CanvasGroup>();
            }

            if (null == m_canvasGroup)
                return false;

            return m_canvasGroup.blocksRaycasts;
        }
        set
        {
            if (null == m_canvasGroup)
            {
                m_canvasGroup = GetComponent<CanvasGroup>();
            }
            if (null != m_canvasGroup)
            {
                m_canvasGroup.blocksRaycasts = value;
            }
        }
    }

    protected virtual void Start()
    {
        InitAnchor();

        // Skipped when Show already ran first and set up the tweens.
        if (UseDefaultAnimation && bInitDefaultAnimation == false)
        {
            InitDefaultAnimation();
        }
    }

    protected virtual void OnEnable()
    {
        // Registers this object by method name for UI-update and tutorial messages, then runs
        // TutorialSequenceUpdate once right away.
        MessageManager.AddObserver ("UPDATE_UI", "UpdateUI", gameObject);
        MessageManager.AddObserver("TUTORIAL_SEQUENCE_UPDATE", "TutorialSequenceUpdate", gameObject);

        TutorialSequenceUpdate();
    }

    protected virtual void OnDisable()
    {
        isPlayedUIShowSound = false;
        isPlayedUIHideSound = false;

        // Removes this object's observer registrations, pairing with OnEnable.
        MessageManager.RemoveObserver (gameObject);
    }

    private void InitDefaultAnimation()
    {
        m_TweenScale = this.gameObject.GetComponent<uTools.uTweenScale>();
        if (null == m_TweenScale)
        {
            m_TweenScale = this.gameObject.AddComponent<uTools.uTweenScale>();
        }
        // Tweens are left disabled so nothing plays until Show or Hide configures and enables
        // them.
        m_TweenScale.enabled = false;


        m_TweenAlpha = this.gameObject.GetComponent<uTools.uTweenAlpha>();
        if (null == m_TweenAlpha)
        {
            m_TweenAlpha = this.gameObject.AddComponent<uTools.uTweenAlpha>();
        }
        // Alpha is driven through a CanvasGroup that includes child graphics.
        m_TweenAlpha.includeChilds = true;
        m_TweenAlpha.UseCanvasGroup = true;
        m_TweenAlpha.enabled = false;

        bInitDefaultAnimation = true;
    }

    /// <summary>
    /// UPDATE UI RECT
    /// </summary>
    public virtual void InitAnchor()
    {
		if(!AutoResize) return;

        // Only root UIs are stretched to fill their parent, using anchors 0..1 with zero size
        // delta and offset.
        if (Attribute != null && Attribute.IsParentUI == true)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.sizeDelta = Vector2.zero;
        }
    }

    public void ClearButtonEvent()
    {
        m_OnButtonCancelEvent = null;
        m_OnButtonCloseEvent = null;
        m_OnButtonOKEvent = null;
    }

    /// <summary>
    /// INIT UI
    /// </summary>
    public virtual void Init()
    {

    }

    public virtual void Knock()
    {

    }

    /// <summary>
    /// Show UI
    /// </summary>
    /// <param name="bUpdate">When true, the default animation is not played</param>
    public virtual void Show(bool bUpdate = false)
    {
        // Drops any OK, Cancel or Close handlers, so a subclass must subscribe after this call.
        ClearButtonEvent();

        if (bInitDefaultAnimation == false)
        {
            InitDefaultAnimation();
        }

        if (UseDefaultAnimation && bUpdate == false)
        {
            // Pop-in: scale goes from 0.6 to 1 over 0.2 s and alpha from 0.8 to 1 over 0.18 s.
            // CompleteShow fires when the scale tween finishes.
            m_TweenScale.from = Vector3.one * 0.6f;
            m_TweenScale.to = Vector3.one;
            m_TweenScale.duration = .2f;
            m_TweenScale.easeType = uTools.EaseType.spring;
            m_TweenScale.ClearFinishedEvent();
            m_TweenScale.AddFinishedEvent(CompleteShow);
            m_TweenScale.enabled = true;

            m_TweenAlpha.from = 0.8f;
            m_TweenAlpha.to = 1.0f;
            m_TweenAlpha.duration = 0.18f;
            m_TweenAlpha.easeType = uTools.EaseType.spring;
            m_TweenAlpha.ClearFinishedEvent();
            m_TweenAlpha.enabled = true;
        }
        else
        {
            // Without animation, leftover finish callbacks such as a pending CompleteHide are
            // cleared, then the show completes at once.
            if (null != m_TweenScale) m_TweenScale.ClearFinishedEvent();
            if (null != m_TweenAlpha) m_TweenAlpha.ClearFinishedEvent();
            CompleteShow();
        }   

        gameObject.SetActive(true);
        PlayUIShowSound();
    }

    /// <summary>
    /// 완전히 UI가 출력되었을 때.
    /// </summary>
    public virtual void CompleteShow()
    {
    }

    public virtual void CompleteHide()
    {
        //트랜지션 UI가 아니라면
        if (Attribute != null)
            SingletoneObject<UIManager>.Instance.PushUIPool(this);


        // The close handler runs here but is not cleared. OnButtonClose clears it first, so a
        // close through that button fires it only once.
        if (m_OnButtonCloseEvent != null)
            m_OnButtonCloseEvent();

        PlayUIHideSound();

        // Cancels the tween finish callbacks so they cannot fire again, since the object is
        // deactivated right after.
        if (UseDefaultAnimation && gameObject.activeSelf)
        {
            m_TweenScale.ClearFinishedEvent();
            m_TweenAlpha.ClearFinishedEvent();
            m_TweenAlpha.enabled = false;
        }

        this.gameObject.SetActive(false);

        // Outside tutorials, a pending daily reward opens the attendance UI if it is not already
        // open; otherwise new quests are checked.
        if(!TutorialManager.IsPlaying)
        {
            if (UserManager.USER != null && UserManager.USER.IsDailyReward && !SingletoneObject<UIManager>.Instance.IsOpenUI<UIAttendance>())
            {
                SingletoneObject<UIManager>.Instance.Show<UIAttendance>().SetData(null);
            }
            else if (UserManager.USER != null) UserManager.USER.CheckNewQuest();
        }

        SingletoneObject<UserManager>.Instance.RefreshButtons();
    }

    public virtual void Hide(UnityAction callback = null)
    {
        // When UIManager tracks this UI as open, it handles both the hide and the callback.
        if (SingletoneObject<UIManager>.Instance.IsOpenUI(this))
        {
            SingletoneObject<UIManager>.Instance.Hide(this, callback);
        }
        else
        {
            if (UseDefaultAnimation && gameObject.activeSelf)
            {
                // Reverse of the pop-in: scale goes from 1 to 0.6 and alpha from 1 to 0. The
                // callback is registered before CompleteHide on the scale tween's finish.
                m_TweenScale.ClearFinishedEvent();
                if (callback != null)
                    m_TweenScale.AddFinishedEvent(callback);
                m_TweenScale.AddFinishedEvent(CompleteHide);
                m_TweenScale.from = Vector3.one;
                m_TweenScale.to = Vector3.one * 0.6f;
                m_TweenScale.duration = .2f;
                m_TweenScale.easeType = uTools.EaseType.spring;
                m_TweenScale.enabled = true;

                m_TweenAlpha.from = 1f;
                m_TweenAlpha.to = 0.0f;
                m_TweenAlpha.duration = 0.18f;

                m_TweenAlpha.easeType = uTools.EaseType.spring;
                m_TweenAlpha.enabled = true;
                return;
            }
            else
            {
                // Without animation, the callback runs before CompleteHide.
                if(callback != null)
                    callback.Invoke();
                CompleteHide();
            }
        }
    }

    public virtual void PlayUIShowSound()
    {
        if (PlayShowAndHideSound == false || isPlayedUIShowSound == true)
            return;

        // Sounds play only for UIs with a UIAttribute that has UseDim.
        if (Attribute != null && Attribute.UseDim == true)
        {
            SoundManager.Play(UIShowSound);
            isPlayedUIShowSound = true;
        }
    }

    public virtual void PlayUIHideSound()
    {
        if (PlayShowAndHideSound == false || isPlayedUIHideSound == true)
            return;

        if (Attribute != null && Attribute.UseDim == true)
        {
            SoundManager.Play(UIHideSound, 0.1f);
            isPlayedUIHideSound = true;
        }
    }

    /// <summary>
    /// 인게임으로 들어왔을때 UI 업데이트
    /// </summary>
    public virtual void UpdateUI(object param = null)
    {

    }

    /// <summary>
    /// 튜토리얼에 대한 업데이트
    /// </summary>
    public virtual void TutorialSequenceUpdate()
    {
    }

    public virtual void OnButtonEscape()
    {
        // Escape performs a plain Hide without invoking the close handler.
        Hide();
    }

    public virtual void OnButtonCancel()
    {
        if (m_OnButtonCancelEvent != null)
            m_OnButtonCancelEvent();
    }

    public virtual void OnButtonClose()
    {
        if (m_OnButtonCloseEvent != null)
        {
            // Cleared after running, so CompleteHide reached through Hide does not invoke it
            // again.
            m_OnButtonCloseEvent();
            m_OnButtonCloseEvent = null;
        }

        Hide();
    }

    public virtual void OnButtonOK()
    {
        if (m_OnButtonOKEvent != null)
        {
            // The OK handler runs at most once per subscription, and the UI is not hidden here.
            m_OnButtonOKEvent();
            m_OnButtonOKEvent = null;
        }
    }
}
