using UnityEngine;
using UnityEngine.UI;
using uTools;
using UnityEngine.Events;

[UIAttribute(Type = typeof(UIPrologue), UniqueID = "UIPrologue", PrefabPath = "Depth2/UIPrologue/UIPrologue", UseDim = true, IsExternalTouch = true, IsMovable = true, HideUIMain = false)]
public class UIPrologue : UIBehaviour
{
    #region Scene Enum
    /// <summary>
    /// The numeric values are used in localisation keys and sprite names, so scenes must stay
    /// numbered 1–9 in order, with NONE at 0 as the state before the first PlayStep.
    /// </summary>
    private enum EPROLOGUE_SCENE : int
    {
        NONE = 0,
        PROLOGUE_SCENE_1,
        PROLOGUE_SCENE_2,
        PROLOGUE_SCENE_3,
        PROLOGUE_SCENE_4,
        PROLOGUE_SCENE_5,
        PROLOGUE_SCENE_6,
        PROLOGUE_SCENE_7,
        PROLOGUE_SCENE_8,
        PROLOGUE_SCENE_9
    }

    /// <summary>
    /// Sub steps count the timed stages inside one scene. Each scene's last handled sub step calls
    /// PlayStep or closes the intro.
    /// </summary>
    private enum ESUB_STEP : int
    {
        NONE = 0,
        SUB_STEP_1,
        SUB_STEP_2,
        SUB_STEP_3,
        SUB_STEP_4,
        SUB_STEP_5,
        SUB_STEP_6,
        SUB_STEP_7,
        SUB_STEP_8,
        SUB_STEP_9
    }
    #endregion

    #region Action Struct Data
    /// <summary>
    /// Value type holding one alpha tween setup. The setter changes the stored field and returns a
    /// copy. Callers pass that copy to SetTweenFade, so later changes to the field do not touch an
    /// already configured tween.
    /// </summary>
    protected struct TweenActionData
    {
        public float _fDelay;
        public float _fDuration;
        public float _fFrom;
        public float _fTo;
        public bool _bEnabled;

        /// <summary>
        /// UIPrologue 내부에서만 사용하는 곳
        /// </summary>
        public TweenActionData(float fDelay = 0f, float fDuration = 0f, float fFrom = 0f, float fTo = 0f, bool bEnabled = false)
        {
            _fDelay = fDelay;
            _fDuration = fDuration;
            _fFrom = fFrom;
            _fTo = fTo;
            _bEnabled = bEnabled;
        }

        public TweenActionData SetTweenActionData(float fDelay = 0f, float fDuration = 0f, float fFrom = 0f, float fTo = 0f, bool bEnabled = false)
        {
            _fDelay = fDelay;
            _fDuration = fDuration;
            _fFrom = fFrom;
            _fTo = fTo;
            _bEnabled = bEnabled;
            return this;
        }
    }

    /// <summary>
    /// Vector counterpart of TweenActionData, used for position, scale and rotation tweens. It has
    /// the same copy behaviour.
    /// </summary>
    protected struct TweenActionVector
    {
        public float _fDelay;
        public float _fDuration;
        public Vector3 _vecFrom;
        public Vector3 _vecTo;
        public bool _bEnabled;

        public TweenActionVector(float fDelay, float fDuration, Vector3 vecFrom, Vector3 vecTo, bool vEnabled = false)
        {
            _fDelay = fDelay;
            _fDuration = fDuration;
            _vecFrom = vecFrom;
            _vecTo = vecTo;
            _bEnabled = vEnabled;
        }

        public TweenActionVector SetTweenActionVector(float fDelay, float fDuration, Vector3 vecFrom, Vector3 vecTo, bool bEnabled = false)
        {
            _fDelay = fDelay;
            _fDuration = fDuration;
            _vecFrom = vecFrom;
            _vecTo = vecTo;
            _bEnabled = bEnabled;
            return this;
        }
    }
    #endregion

    #region Constant, Variable
    /// <summary>
    /// Method names invoked by string through Invoke, InvokeRepeating and CancelInvoke. Renaming
    /// either method without changing these strings leaves nothing scheduled, and the compiler
    /// gives no error.
    /// </summary>
    private const string INVOKE_ACTION = "TweenFinishAction";
    private const string INVOKE_SLOWDOWN_SOUND = "SlowDownBGMSound";

    [Header("[UIPrologue]")]
    public Text txtTopPrologue;
    public Text txtBottomPrologue;
    public Image imgPrologue;
    public Image imgPrologueCover;

    private Vector3 vecPosTopTxt;
    private Vector3 vecPosBottomTxt;
    private Vector3 vecPosImage;
    private TweenActionData tweenAlphaDataTopTxt;
    private TweenActionData tweenAlphaDataBottomTxt;
    private TweenActionData tweenAlphaDataImage;
    private TweenActionData tweenAlphaDataImageCover;
    private TweenActionVector tweenMoveDataImage;
    private TweenActionVector tweenScaleDataImage;
    private TweenActionVector tweenRotationDataImage;

    private bool bBeforeBGM = false;
    private string strBeforeBGMID = "";
    private float fBeforeBGMVolume = 0f;

    private EPROLOGUE_SCENE PROLOGUE_SCENE = EPROLOGUE_SCENE.NONE;
    private ESUB_STEP SUB_STEP = ESUB_STEP.NONE;

    private UnityAction m_CallBack;
    private string ATLAS = "UI/Depth2/Prologue_{0}";
    #endregion

    #region Unity Override Function
    /// <summary>
    /// Saves the player's music volume and sets the intro's, saves and stops any playing music in
    /// InitData, then starts scene 1.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        fBeforeBGMVolume = SoundManager.BGM_VOLUME;
        // This value is also the starting point for the fade-out in SlowDownBGMSound, which is 0.5
        // divided by 0.05, or ten steps.
        SoundManager.BGM_VOLUME = 0.5f;

        // First..
        InitData();

        // Play!
        PlayStep();
    }

    /// <summary>
    /// Undoes what OnEnable changed: it stops the intro music, replays the music that was playing
    /// before, if any, and sets the saved volume back.
    /// </summary>
    protected override void OnDisable()
    {
        SoundManager.StopBGMSound();

        if (bBeforeBGM)
        {
            SoundManager.PlayBGM(strBeforeBGMID, true);
        }

        SoundManager.BGM_VOLUME = fBeforeBGMVolume;

        base.OnDisable();
    }

    private void InitData()
    {
        // 스토리에는 BGM 재생하지 않지만 UI 열릴때는 켜져있으면 꺼주는 예외처리
        bBeforeBGM = SoundManager.IsPlayBGMSound();
        // No music is saved when none was playing, so OnDisable only replays when this flag was
        // true.
        if (bBeforeBGM)
        {
            strBeforeBGMID = SoundManager.BGM_ID;
            SoundManager.StopBGMSound();
        }
        
        PROLOGUE_SCENE = EPROLOGUE_SCENE.NONE;
        vecPosTopTxt = new Vector3(0f, -261f, 0f);
        vecPosBottomTxt = new Vector3(0f, -315f, 0f);
        vecPosImage = Vector3.zero;
        tweenAlphaDataTopTxt = new TweenActionData();
        tweenAlphaDataBottomTxt = new TweenActionData();
        tweenAlphaDataImage = new TweenActionData();
        tweenAlphaDataImageCover = new TweenActionData();
        tweenMoveDataImage = new TweenActionVector();
        tweenScaleDataImage = new TweenActionVector();
        tweenRotationDataImage = new TweenActionVector();

        // Everything starts transparent, so the first fade-ins in PlayStep run from 0 with no
        // visible pop.
        var color = new Color(1f, 1f, 1f, 0f);
        imgPrologue.color = color;
        txtTopPrologue.color = color;
        txtBottomPrologue.color = color;

        imgPrologue.transform.localScale = new Vector3(1f, 1f, 1f);
        imgPrologueCover.color = new Color(1f, 1f, 1f, 1f);
        // The cover is only used by scene 9.
        UIHelper.SetActive(imgPrologueCover, false);
    }
    #endregion

    #region Main Logic
    /// <summary>
    /// The callback is passed to Hide when the intro closes, whether that happens at the normal
    /// end, by skip or by escape.
    /// </summary>
    public void SetData(UnityAction actionCallBack)
    {
        m_CallBack = actionCallBack;
    }

    private void PlayStep()
    {
        // Advances to the next scene. OnEnable resets the scene to NONE (0) in InitData first, so
        // the first call always lands on scene 1, and every later call comes from the last sub
        // step of the current scene.
        PROLOGUE_SCENE = (EPROLOGUE_SCENE)PROLOGUE_SCENE + 1;
        SUB_STEP = ESUB_STEP.SUB_STEP_1;

        // Applied before the new sprite is assigned, with the tween disabled and from set to 0.
        // The image fade is configured again after the switch.
        SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 0f, 0f, 1f));

        // Keys are built from the scene number, e.g. scene 3 reads PROLOGUE_SCENE3_TEXT1 and
        // PROLOGUE_SCENE3_TEXT2.
        txtTopPrologue.text = Localize.GetValue(string.Format("PROLOGUE_SCENE{0}_TEXT1", (int)PROLOGUE_SCENE));
        txtBottomPrologue.text = Localize.GetValue(string.Format("PROLOGUE_SCENE{0}_TEXT2", (int)PROLOGUE_SCENE));

        // Sheet index for the atlas: scenes 1–8 share two per sheet via ceil(n/2)-1, so 1,2→0,
        // 3,4→1, 5,6→2, 7,8→3. Scene 9 uses truncate instead, giving truncate(4.5)-1 = 3, so it
        // shares sheet 3 with scenes 7 and 8 rather than opening a sheet 4.
        var nSheetNum = (int)(PROLOGUE_SCENE != EPROLOGUE_SCENE.PROLOGUE_SCENE_9 ? System.Math.Ceiling((int)PROLOGUE_SCENE / 2f) : System.Math.Truncate((int)PROLOGUE_SCENE / 2f)) - 1;
        // The sprite name uses the scene number, e.g. Prologue_5 on sheet 2.
        imgPrologue.sprite = SingletoneObject<ResourceManager>.Instance.LoadSpriteInAtlas(string.Format(ATLAS, nSheetNum), string.Format("Prologue_{0}", (int)PROLOGUE_SCENE));

        UIHelper.SetOutlineColor(txtTopPrologue, EColorTable.Color110);
        txtTopPrologue.transform.localPosition = vecPosTopTxt;

        UIHelper.SetOutlineColor(txtBottomPrologue, EColorTable.Color110);
        txtBottomPrologue.transform.localPosition = vecPosBottomTxt;

        // These calls change the struct fields in place, and the values are only pushed to the
        // tweens after the switch. That lets a scene case below override them, for example by
        // switching a fade off or shortening it.
        tweenAlphaDataTopTxt.SetTweenActionData(0f, 3.9f, 0f, 1f, true);
        tweenAlphaDataBottomTxt.SetTweenActionData(0f, 3.9f, 0f, 1f, true);
        tweenAlphaDataImage.SetTweenActionData(0f, 3.9f, 0f, 1f, true);

        imgPrologue.transform.localPosition = Vector3.zero;
        imgPrologue.transform.localRotation = new Quaternion();

        // Resets the size to the new sprite's own size, because scenes use sprites from different
        // sheets.
        imgPrologue.SetNativeSize();

        switch (PROLOGUE_SCENE)
        {
            case EPROLOGUE_SCENE.PROLOGUE_SCENE_1:
                {
                    // The intro music starts only on scene 1 and then runs across all later
                    // scenes.
                    SoundManager.PlayBGM("PROLOGUE_4", true);

                    SetTweenScale(imgPrologue.GetComponentInChildren<uTweenScale>(), tweenScaleDataImage.SetTweenActionVector(0f, 11.5f, new Vector3(1.1f, 1.1f, 1.1f), new Vector3(1f, 1f, 1f), true));
                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_2:
                {
                    SetTweenScale(imgPrologue.GetComponentInChildren<uTweenScale>(), tweenScaleDataImage.SetTweenActionVector(0f, 6.5f, new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), true));
                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_3:
                {
                    SetTweenScale(imgPrologue.GetComponentInChildren<uTweenScale>(), tweenScaleDataImage.SetTweenActionVector(0f, 11.5f, new Vector3(1.15f, 1.15f, 1.15f), new Vector3(1f, 1f, 1f), true));
                    SetTweenRotation(imgPrologue.GetComponentInChildren<uTweenRotation>(), tweenRotationDataImage.SetTweenActionVector(0f, 11.5f, new Vector3(0f, 0f, -5f), new Vector3(0f, 0f, 0f), true));
                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_4:
                {
                    // The move tween starts after a 0.2s delay, so the image is placed at the
                    // start position directly below. Without that, it would sit at zero for the
                    // delay and then jump.
                    vecPosImage.Set(245f, 0f, 0f);
                    SetTweenMove(imgPrologue.GetComponentInChildren<uTweenPosition>(), tweenMoveDataImage.SetTweenActionVector(0.2f, 11.5f, vecPosImage, new Vector3(-245f, 0f, 0f), true));
                    imgPrologue.transform.localPosition = vecPosImage;

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_5:
                {
                    vecPosImage.Set(-220f, 0f, 0f);
                    SetTweenMove(imgPrologue.GetComponentInChildren<uTweenPosition>(), tweenMoveDataImage.SetTweenActionVector(0.2f, 11.5f, vecPosImage, new Vector3(220f, 0f, 0f), true));
                    imgPrologue.transform.localPosition = vecPosImage;

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_6:
                {
                    SetTweenScale(imgPrologue.GetComponentInChildren<uTweenScale>(), tweenScaleDataImage.SetTweenActionVector(0f, 12f, new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), true));
                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_7:
                {
                    // The top line sits near the midpoint of the two default text rows (-261 and
                    // -315), since this scene shows a single line.
                    txtTopPrologue.transform.localPosition = new Vector3(0f, -289f, 0f);
                    // Default arguments give a zero, disabled fade, so the bottom line is not
                    // faded in for this scene. Only the top line is used, moved to the middle
                    // slot.
                    tweenAlphaDataBottomTxt.SetTweenActionData();
                    SetTweenScale(imgPrologue.GetComponentInChildren<uTweenScale>(), tweenScaleDataImage.SetTweenActionVector(0f, 12f, new Vector3(1f, 1f, 1f), new Vector3(1.2f, 1.2f, 1.2f), true));
                    SetTweenRotation(imgPrologue.GetComponentInChildren<uTweenRotation>(), tweenRotationDataImage.SetTweenActionVector(0f, 10f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 5f), true));
                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_8:
                {
                    // Lowers the music every 0.5s by 0.05 and stops itself at zero. Starting from
                    // the 0.5 set in OnEnable, that takes about ten ticks, so the music is gone
                    // around the end of scene 8.
                    InvokeRepeating(INVOKE_SLOWDOWN_SOUND, 0f, 0.5f);

                    // Scene 8 places its two lines near the centre, with the bottom line 54 units
                    // under the top one.
                    txtTopPrologue.transform.localPosition = Vector3.zero;
                    txtBottomPrologue.transform.localPosition = new Vector3(0f, -54f, 0f);
                    // Text-only scene: the image fade is switched off, so the picture is not faded
                    // back in after scene 7 faded it out.
                    tweenAlphaDataImage.SetTweenActionData();
                    tweenAlphaDataBottomTxt.SetTweenActionData();
                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_9:
                {
                    // The cover was kept inactive since InitData. It now starts opaque and fades
                    // out over 2s, revealing the last picture.
                    UIHelper.SetActive(imgPrologueCover, true);
                    SetTweenFade(imgPrologueCover.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImageCover.SetTweenActionData(0f, 2f, 1f, 0f, true));

                    SetTweenScale(imgPrologue.GetComponentInChildren<uTweenScale>(), tweenScaleDataImage.SetTweenActionVector(0f, 9f, new Vector3(1.1f, 1.1f, 1.1f), new Vector3(1f, 1f, 1f), true));
                    txtTopPrologue.transform.localPosition = new Vector3(0f, -289f, 0f);
                    tweenAlphaDataBottomTxt.SetTweenActionData();
                    // Overrides the default 3.9s image fade-in with 0.1s, because the cover fade
                    // handles the visible transition.
                    tweenAlphaDataImage.SetTweenActionData(0f, 0.1f, 0f, 1f, true);

                    UIHelper.SetOutlineColor(txtTopPrologue, EColorTable.Color114);
                    break;
                }
        }

        // Applies the text and image fades after the switch so any per-scene override above takes
        // effect. Moving these before the switch would ignore those overrides.
        SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt);
        SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt);
        SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage);

        // Fires 0.1s after the 3.9s fade-ins end. The follow-up steps keep the same pattern of
        // tween duration plus 0.1s, with 1.9→2 and 2.9→3.
        Invoke(INVOKE_ACTION, 4f);
    }

    private void SetTweenFade(uTweenAlpha objTween, TweenActionData tweenAlpha)
    {
        objTween.delay = tweenAlpha._fDelay;
        objTween.duration = tweenAlpha._fDuration;
        objTween.from = tweenAlpha._fFrom;
        objTween.to = tweenAlpha._fTo;
        objTween.enabled = tweenAlpha._bEnabled;
    }

    private void SetTweenMove(uTweenPosition objTween, TweenActionVector tweenVec)
    {
        objTween.delay = tweenVec._fDelay;
        objTween.duration = tweenVec._fDuration;
        objTween.from = tweenVec._vecFrom;
        objTween.to = tweenVec._vecTo;
        objTween.enabled = tweenVec._bEnabled;
    }

    private void SetTweenScale(uTweenScale objTween, TweenActionVector tweenVec)
    {
        objTween.delay = tweenVec._fDelay;
        objTween.duration = tweenVec._fDuration;
        objTween.from = tweenVec._vecFrom;
        objTween.to = tweenVec._vecTo;
        objTween.enabled = tweenVec._bEnabled;
    }

    private void SetTweenRotation(uTweenRotation objTween, TweenActionVector tweenVec)
    {
        objTween.delay = tweenVec._fDelay;
        objTween.duration = tweenVec._fDuration;
        objTween.from = tweenVec._vecFrom;
        objTween.to = tweenVec._vecTo;
        objTween.enabled = tweenVec._bEnabled;
    }

    private void SlowDownBGMSound()
    {
        // The volume is checked after the decrement, so the tick that reaches zero or below also
        // cancels the repeat.
        SoundManager.BGM_VOLUME -= 0.05f;

        if (SoundManager.BGM_VOLUME <= 0f)
        {
            CancelInvoke(INVOKE_SLOWDOWN_SOUND);
        }
    }

    /// <summary>
    /// Driven only by Invoke(INVOKE_ACTION). Each handled sub step advances SUB_STEP before
    /// scheduling the next call, so a step never runs twice. A sub step with no case simply ends
    /// the chain.
    /// </summary>
    public void TweenFinishAction()
    {
        switch (PROLOGUE_SCENE)
        {
            case EPROLOGUE_SCENE.PROLOGUE_SCENE_1:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                // Incremented before scheduling, so the next invoke enters the
                                // following case.
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 2f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                txtTopPrologue.text = Localize.GetValue("PROLOGUE_SCENE1_TEXT3");
                                txtBottomPrologue.text = Localize.GetValue("PROLOGUE_SCENE1_TEXT4");

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_4:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_2:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_3:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 2f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                txtTopPrologue.text = Localize.GetValue("PROLOGUE_SCENE3_TEXT3");
                                txtBottomPrologue.text = Localize.GetValue("PROLOGUE_SCENE3_TEXT4");

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_4:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_4:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 2f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                // The second caption of this scene is a single top line, so it
                                // moves to the middle row. The next scene's PlayStep puts it back.
                                txtTopPrologue.transform.localPosition = new Vector3(0f, -289f, 0f);
                                txtTopPrologue.text = Localize.GetValue("PROLOGUE_SCENE4_TEXT3");

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_4:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_5:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 2f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                txtTopPrologue.transform.localPosition = new Vector3(0f, -289f, 0f);
                                txtTopPrologue.text = Localize.GetValue("PROLOGUE_SCENE5_TEXT3");

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_4:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_6:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 2f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                txtTopPrologue.text = Localize.GetValue("PROLOGUE_SCENE6_TEXT3");
                                txtBottomPrologue.text = Localize.GetValue("PROLOGUE_SCENE6_TEXT4");

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_4:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_7:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 1.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 2f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                // Restores the default text rows that were moved for the first
                                // line of scene 7.
                                txtTopPrologue.transform.localPosition = vecPosTopTxt;
                                txtBottomPrologue.transform.localPosition = vecPosBottomTxt;
                                txtTopPrologue.text = Localize.GetValue("PROLOGUE_SCENE7_TEXT2");
                                txtBottomPrologue.text = Localize.GetValue("PROLOGUE_SCENE7_TEXT3");

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(imgPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataImage.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_4:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_8:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                // The scene 8 bottom line was left disabled in PlayStep. Its text
                                // is set here and then faded in as the second caption.
                                txtBottomPrologue.text = Localize.GetValue("PROLOGUE_SCENE8_TEXT2");

                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 0f, 1f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                SUB_STEP += 1;

                                SetTweenFade(txtTopPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataTopTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));
                                SetTweenFade(txtBottomPrologue.GetComponentInChildren<uTweenAlpha>(), tweenAlphaDataBottomTxt.SetTweenActionData(0f, 2.9f, 1f, 0f, true));

                                Invoke(INVOKE_ACTION, 3f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_3:
                            {
                                PlayStep();

                                break;
                            }
                    }

                    break;
                }

            case EPROLOGUE_SCENE.PROLOGUE_SCENE_9:
                {
                    switch (SUB_STEP)
                    {
                        case ESUB_STEP.SUB_STEP_1:
                            {
                                SUB_STEP += 1;

                                // Holds the final picture for 3.5s after the 4s opening, then
                                // closes.
                                Invoke(INVOKE_ACTION, 3.5f);
                                break;
                            }

                        case ESUB_STEP.SUB_STEP_2:
                            {
                                ClosePrologue();

                                break;
                            }
                    }

                    break;
                }
        }
    }
    #endregion

    public override void CompleteHide()
    {
        // DON'T CALL BASE FUNTION!
        // The intro stays active, so OnDisable doesn't run when it closes: the player's music
        // volume is set back here.
        SoundManager.BGM_VOLUME = fBeforeBGMVolume;
    }

    /// <summary>
    /// Cancels any pending step first, so no scene logic runs after the intro starts hiding.
    /// </summary>
    private void ClosePrologue()
    {
        CancelInvoke(INVOKE_ACTION);

        Hide(m_CallBack);
    }

    public void OnButtonSkip()
    {
        ClosePrologue();
    }

    public override void OnButtonEscape()
    {
        ClosePrologue();
    }
}
