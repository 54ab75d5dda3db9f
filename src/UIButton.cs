using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using uTools;

/// <summary>
/// Awake reads this component and disables it, so the button cannot work without it.
/// </summary>
[RequireComponent(typeof(uTools.uTweenScale))]
public class UIButton : Button, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{
    private const string INVOKE_UNLOCK_BTN = "InvokeTutorialUnlockBtn";

    [Serializable]
	public class UIButtonEvent : UnityEngine.Events.UnityEvent
	{
		public UIButtonEvent() { }

	} 

	private Graphic[] graphics;

    [SerializeField]
    private Image imgAdditionalArea;                    //  터치 활성화 범위를 키울려고 할 시 사용 할 더미데이터

    private uTools.uTweenScale tweenScale;              //  For Tween Scale
	public UIButtonEvent onButtonDown;
    public UIButtonEvent onButtonUp;
    
    private IEnumerator ieButtonDubbleClick;            //  Deply 시간안에 1회 호출 할 수 있도록 막아주는 반복자

    private float fRepeatedWaitTime = 1.0f;             //  BT_RECURRING 버튼 누른 최초 대기 시간
    private float fRepeatedSpeed = 0.4f;                //  BT_RECURRING 버튼 누른 후 가속도 값
    private float fMinAcceleration = 0.8f;              //  BT_RECURRING 버튼 누른 후 가속도 최소값
    private float fMaxAcceleration = 0.95f;             //  BT_RECURRING 버튼 누른 후 가속도 최대값
    private float fAcceleration;                        //  BT_RECURRING 버튼 누른 후 가속도    
    private bool isPressedButtonState;                  //  버튼(_pointerPressRaycast.gameObject)이 Click을 2번 호출 되는것을 막아줌
    private bool isTutorialUnlock;                      //  튜토리얼때문에 잠겨 있는 버튼을 풀어주는 플래그
    public bool buttonDownRepeatedState = false;        //  BT_RECURRING 버튼 누른 상태 체크

    [SerializeField]
    private string strClickSound = "NONE";              //  버튼 클릭 사운드
    [SerializeField]
    private string strClickDisableSound = "NONE";       //  버튼 클릭 실패 사운드
    [SerializeField]
    private string strDownSound = "TAP_BTN";            //  버튼 다운 사운드
    [SerializeField]
    private string strUpSound = "NONE";                 //  버튼 업 사운드
    
    public bool useScaleAnimation = true;               //  버튼 Scale 애니메이션 사용여부
    public Vector3 DownScaleFrom = Vector3.one * 1f;        //  버튼 다운시 Scale
    public Vector3 DownScaleTo = Vector3.one * 0.9f;        //  버튼 다운시 Scale
    public Vector3 UpScaleFrom = Vector3.one * 0.9f;        //  버튼 업시 Scale
    public Vector3 UpScaleTo = Vector3.one * 1f;            //  버튼 업시 Scale
    
    public float fDefendDoubleClickTime = 0.2f;         //  버튼이 Click을 2번 호출 되는것을 막아줄 딜레이 시간, Click

    public float fAdditionalArea = 1.5f;                //  추가 Touch 범위

    public bool isTutorialLockState = true;             //  TurorialMode 상태에서 자동 Lock (보류)
    public bool bAdditionalArea = false;                //  추가 Tocuh 범위 체크 여부

    public ESoundEffect ClickSound
    {
        get { return CommonHelper.ParseEnumByString(strClickSound, ESoundEffect.TAP_BTN); }
        set { strClickSound = value.ToString(); }
    }
    public ESoundEffect ClickDisableSound
    {
        get { return CommonHelper.ParseEnumByString(strClickDisableSound, ESoundEffect.TAP_BTN); }
        set { strClickDisableSound = value.ToString(); }
    }
    public ESoundEffect DownSound
    {
        get { return CommonHelper.ParseEnumByString(strDownSound, ESoundEffect.TAP_BTN); }
        set { strDownSound = value.ToString(); }
    }
    public ESoundEffect UpSound
    {
        get { return CommonHelper.ParseEnumByString(strUpSound, ESoundEffect.TAP_BTN); }
        set { strUpSound = value.ToString(); }
    }
    
    /// <summary>
    /// Hides Button.interactable, so the tutorial lock is seen only through a UIButton reference.
    /// Code holding it as Selectable or Button reads base.interactable and ignores the lock.
    /// </summary>
    new public bool interactable
    {
        get
        {
            if (TutorialManager.IsPlaying && isTutorialLockState && !isTutorialUnlock) { return false; }

            return base.interactable;
        }
        set
        {
            base.interactable = value;

            // The setter can run before Awake has cached the child graphics, so they are fetched
            // here on first use.
            if (graphics == null)
                graphics = transform.GetComponentsInChildren<Graphic>();

            for (int i = 0; i < graphics.Length; i++)
                if (transition == Transition.ColorTint)
                {
                    var lColor = base.interactable ? colors.normalColor : colors.disabledColor;

                    // Only alpha changes, and only under ColorTint. A graphic at alpha 0 stays at
                    // 0, so hidden parts are not revealed when the button is re-enabled.
                    graphics[i].color = new Color(graphics[i].color.r, graphics[i].color.g, graphics[i].color.b,
                        graphics[i].color.a == 0 ? graphics[i].color.a : lColor.a);
                }
        }
    }

    #region Procedure Method
    protected override void Awake()
    {
        base.Awake();

        //  Sets
        tweenScale = GetComponent<uTools.uTweenScale>();
        // Kept off so the scale tween does not play until a pointer event calls Begin.
        tweenScale.enabled = false;
        graphics = GetComponentsInChildren<Graphic>();

        if (bAdditionalArea) { SetAdditionalTouchArea(fAdditionalArea); }
    }

	protected override void OnEnable()
	{
        base.OnEnable();

        // Resets the press lock on every enable, because OnDisable stops the coroutine that would
        // clear it.
        InitData();    

        //  이니셜라이즈
        if(null == ieButtonDubbleClick)
            ieButtonDubbleClick = DefendButtonDubbleClick();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // A started iterator cannot be rerun from the top, so it is dropped here and OnEnable
        // creates a fresh one.
        if(null != ieButtonDubbleClick)
        {
            StopCoroutine(ieButtonDubbleClick);
            ieButtonDubbleClick = null;
        }
    }
    #endregion //  Procedure Method

    private void InitData ()
    {
        fAcceleration = fMinAcceleration;              //  BT_RECURRING 버튼 누른 후 가속도    
        isPressedButtonState = false;                  //  한번 캡슐화 호출을 위해 falg 변수 사용
    }

    #region Coroutine
    /// <summary>
    /// BT_RECURRING(계속반복) 버튼의 경우 누르고 있는 상태면 시간이 지날수록 가속도를 붙여서 Down 이벤트 발생
    /// </summary>
    private IEnumerator ButtonDownRepeated(PointerEventData eventData)
    {
        // Each repeat waits fRepeatedWaitTime - fAcceleration seconds. Acceleration starts at 0.8
        // and gains deltaTime * 0.4 per repeat, up to 0.95. So the first wait is about 0.2 s and
        // it shrinks to 0.05 s. The clamp's lower bound is the value itself, so only the upper
        // bound applies.
        fAcceleration += Time.deltaTime * fRepeatedSpeed;
        fAcceleration = Mathf.Clamp(fAcceleration, fAcceleration, fMaxAcceleration);

        // Real time, so holding still repeats while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(fRepeatedWaitTime - fAcceleration);

        // Re-entering OnPointerDown schedules the next repeat. The chain runs until OnPointerUp
        // stops all coroutines.
        OnPointerDown(eventData);
    }

    /// <summary>
    /// 지정된 시간안에 버튼이 2회 이상 눌리지 않도록 막아주는 iEnumerator
    /// </summary>
    /// <returns></returns>
    private IEnumerator DefendButtonDubbleClick()
    {
        // The field is cleared at once, so clicks during the wait do not start this running
        // iterator again. When the wait ends, a fresh iterator is stored for the next click.
        ieButtonDubbleClick = null; 
        // Real time, like the repeat above, so the wait also ends while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(fDefendDoubleClickTime);

        isPressedButtonState = false;
        ieButtonDubbleClick = DefendButtonDubbleClick();
    }
    #endregion //  Coroutine

    #region IPointer
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (TutorialManager.IsPlaying && isTutorialLockState && !isTutorialUnlock) { return; }

        // The guard starts before the lock check, so the first click both starts the timer and
        // gets through. Later clicks return until the timer clears the flag.
        if (null != ieButtonDubbleClick) { StartCoroutine(ieButtonDubbleClick); }   //  지정된 시간안에 버튼이 2회 이상 Down이 호출 되지 않도록 하기 위한 Coroutine
        if (isPressedButtonState) { return; }                                       //  버튼이 2번 Click 되지 않도록 막아줌
        isPressedButtonState = true;                                                //  버튼 Lock

        base.OnPointerClick(eventData);

        // A tutorial unlock lasts for one click only.
        isTutorialUnlock = false;

        if (useScaleAnimation && interactable)                              //  Use Scale Animation
        {
            tweenScale.easeType = EaseType.easeOutExpo;
            tweenScale.Begin(UpScaleFrom, UpScaleTo);
        }
        // When the click sound is set but the button is not interactable, the disable sound plays
        // instead.
        if (enabled && !string.IsNullOrEmpty(strClickSound) && strClickSound != "NONE")     //  Play Click Sound
        {
            if (interactable) { SoundManager.Play(strClickSound); }
            else { SoundManager.Play(strClickDisableSound); }
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (TutorialManager.IsPlaying && isTutorialLockState && !isTutorialUnlock) { return; }

        // Scheduled before the rest, so every repeated down also replays onButtonDown, the scale
        // tween and the down sound.
        if (buttonDownRepeatedState) { StartCoroutine(ButtonDownRepeated(eventData)); }

        base.OnPointerDown(eventData);

        if (onButtonDown != null)
        {
            // The down event uses up the tutorial unlock only when there is no up handler.
            // Otherwise the unlock is left for the later events.
            if (null == onButtonUp) { isTutorialUnlock = false; }
            onButtonDown.Invoke();
        }

        if (useScaleAnimation && interactable)                                  //  Use Scale Animation
        {
            tweenScale.easeType = EaseType.easeInExpo;
            // The down tween runs for 0.1 s. The up tweens use the tween's own duration.
            tweenScale.Begin(DownScaleFrom, DownScaleTo, 0.1f);
        }
        if (enabled && !string.IsNullOrEmpty(strDownSound) && strDownSound != "NONE")
        {
            //  Play Down Sound
            SoundManager.Play(strDownSound);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (TutorialManager.IsPlaying && isTutorialLockState && !isTutorialUnlock) { return; }

        // BT_RECURRING 상태 초기화
        if (buttonDownRepeatedState)
        {
            // InitData resets the acceleration, so the next hold starts again from the slow
            // interval. StopAllCoroutines ends the pending repeat.
            InitData();
            StopAllCoroutines();
        }

        base.OnPointerUp(eventData);

        if (onButtonUp != null)
        {
            // Same rule as on down: the up event uses up the unlock only when there is no click
            // handler.
            if (null == onClick) { isTutorialUnlock = false; }
            onButtonUp.Invoke();
        }
        
        if (useScaleAnimation && interactable)              //  Use Scale Animation
        {
            tweenScale.easeType = EaseType.easeOutExpo;
            tweenScale.Begin(UpScaleFrom, UpScaleTo);
        }

        if (enabled && !string.IsNullOrEmpty(strUpSound) && strUpSound != "NONE")       //   Play Up Sound
        {
            SoundManager.Play(strUpSound);
        }
    }
    #endregion //  IPointer

    #region Event
    public void CloseUI()
    {
        SingletoneObject<UIManager>.Instance.Hide(null);
    }

    /// <summary>
    /// 닫기 버튼을 누르면 UIㄹ르 닫아줌
    /// </summary>
    /// <param name="uniqueID"> UniqueID가 다를 경우 없앨 수 없음 </param>
    public void CloseUI(string uniqueID)
    {
        SingletoneObject<UIManager>.Instance.Hide(uniqueID, null);
    }
    #endregion

    /// <summary>
    /// 터지 활성화 범위를 늘려줌 
    /// </summary>
    /// <param name="fAdditionalArea"></param>
    public void SetAdditionalTouchArea(float fAdditionalArea)
    {
        this.fAdditionalArea = fAdditionalArea;

        if (null == graphics || graphics.Length == 0)
            graphics = GetComponentsInChildren<Graphic>();

        if(null == imgAdditionalArea)
        {            
            var goAdditionalArea = transform.Find("ImgAdditionalArea");

            // A transparent child image is created only when the option is on, no child of that
            // name exists and the button has a graphic to copy.
            if(bAdditionalArea && null == goAdditionalArea && 0 < graphics.Length)
            {
                var go = new GameObject("ImgAdditionalArea");
                UIHelper.SetParent(go, gameObject);
                imgAdditionalArea = go.AddComponent<Image>();
                // Clear color keeps it invisible, while the Image still takes raycasts and widens
                // the touch area.
                imgAdditionalArea.color = Color.clear;
            }
        }

        if (null != imgAdditionalArea && 0 < graphics.Length)
        {
            var imgParentArea = graphics[0].GetComponent<Image>();

            if(null != imgParentArea)
                imgAdditionalArea.sprite = imgParentArea.sprite;

            // Scaled from the first child graphic. For example, 100x60 with a factor of 1.5 gives
            // 150x90.
            imgAdditionalArea.rectTransform.sizeDelta = graphics[0].rectTransform.sizeDelta * fAdditionalArea;
        }
    }

    #region Tutorial
    /// <summary>
    /// 튜토리얼중 버튼을 눌러야하는 경우 Mask로 인해 막혔을때 잠긴 버튼을 풀어줌
    /// </summary>
    public void TutorialUnlock(float fDelayTime = 0.0f)
    {
        // Invoke looks the method up by name, so INVOKE_UNLOCK_BTN must match
        // InvokeTutorialUnlockBtn.
        if (fDelayTime != 0.0f) { base.Invoke(INVOKE_UNLOCK_BTN, fDelayTime); }
        else { isTutorialUnlock = true; }
    }

    private void InvokeTutorialUnlockBtn()
    {
        isTutorialUnlock = true;
    }
    #endregion // Tutorial
}
