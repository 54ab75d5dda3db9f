/*
 * Drives the dragon-egg hatching screen. It mirrors the user's attached egg onto a UI Spine
 * skeleton and onto the map's summon building, and shows the buttons that fit the egg's state.
 * Here an egg's et field holds that state: -1 when detached, 0 when attached but not incubating,
 * and a positive server-time end stamp once incubation starts. Button handlers send Operation
 * requests behind re-entry flags, and OnWebResponse takes the Hatch replies, updates the user's
 * egg list and eggInfo, then calls SetData to rebuild the view. Update ticks the countdown and
 * cash price while SummonDelay holds, and ShowOpenEgg runs timed coroutines before revealing
 * UIHatchResult, while UIEggList lists the user's eggs and reports a tapped egg back through a
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;

/// <summary>
/// 드래곤 소환소 UI
/// </summary>
[UI(Type = typeof(UIDragonSummon), UniqueID = "UIDragonSummon", PrefabPath = "Depth2/UIDragonSummon/UIDragonSummon", IsObjectUI = true, IsMovable = true)]
public class UIDragonSummon : UIObjectBehaviour, IWebResponseHandler
{
    public GameObject goMain;

    public GameObject[] goStar;
    public Text txtHatchTime;
    public Image DragonEggBg;
    public Spine.Unity.SkeletonGraphic EggSpine;
    public GameObject txtDragEggMsg;
    public UIButton BtnStartIncubation;
    public Button BtnDelEgg;
    public UIButton BtnNowOpen;
    public UIButton BtnOpen;
    public Button BtnDetach;
    public Text txtCashPrice;
    public GameObject goEggdeal;
    public GameObject goEggdealNoti;

    /// <summary>
    /// Handles of running coroutines, kept so each can be stopped before it is restarted and never
    /// runs twice at once.
    /// </summary>
    IEnumerator ieRandomIdleEggSpineAni;
    IEnumerator ieDelayHide;
    IEnumerator ieStartOpenEff;
    IEnumerator ieOpenEggSound;

    public UIEggList mEggList;

    [Header("OLD")]
    public GameObject goEgg; // 기존 알 표시용


    /// <summary>
    /// Incubation end time copied from eggInfo.et in TimeCheck; it is set to -1 after an egg is
    /// opened or deleted so SummonTime stops drawing.
    /// </summary>
    private int nEndTime;
    /// <summary>
    /// Cash cost for an instant open, recomputed each frame by SummonRefreshCash and sent with
    /// OpenEgg.
    /// </summary>
    private int EggOpenCash;

    public EggInfo eggInfo;

    /// <summary>
    /// The egg attached before the latest change; the ATTACH reply uses it to mark that egg's et as
    /// -1 in the user's list.
    /// </summary>
    private EggInfo OldAttachEgg;

    /// <summary>
    /// Set while the open sequence runs and blocks OnButtonClose; SetData clears it.
    /// </summary>
    bool ShowOpenState = false;

    /// <summary>
    /// True while the attached egg's end time lies in the future; Update only ticks the countdown
    /// while it is set.
    /// </summary>
    private bool SummonDelay { get; set; }

    /// <summary>
    /// Re-entry guard for the start request, set on the click and cleared by the START reply.
    /// </summary>
    private bool HatchStartState = false;

    /// <summary>
    /// Re-entry guard for deletion, set once the alert is confirmed and cleared by the DELETE
    /// reply.
    /// </summary>
    private bool DelEgg = false;

    /// <summary>
    /// Re-entry guards for the two open requests, cleared in ShowOpenEgg.
    /// </summary>
    private bool CashOpen = false;

    private bool OpenState = false;

    /// <summary>
    /// Read from BuildingController on every access and may be null, which PlayEggAnimation checks
    /// for.
    /// </summary>
    private MapDragonSummon mapDragonSummon
    {
        get { return (BuildingController.Instance.mapDragonSummon); }
    }

    private CfgEgg m_CfgEgg = new CfgEgg();

    private void Awake()
    {
        // Non-drag mode makes list items report clicks, and those clicks reach RegistEgg.
        mEggList.SetDragMode(false);
        mEggList.SetTouchEvent(RegistEgg);
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        // Multi-touch stays off while the screen is open and is turned back on in OnDisable.
        Input.multiTouchEnabled = false;

        goMain.SetActive(true);
        goEgg.SetActive(true);

        SetData();

        // Server replies are received only while enabled, so OnWebResponse never runs on a hidden
        // screen.
        WebManager.AddListenerWebResponse(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        UIHelper.SetActive(EggSpine, false);

        WebManager.RemoveListenerWebResponse(this);

        Input.multiTouchEnabled = true;
    }
    
    private void Update()
    {
        // 시간이 있으면 표시해줌
        if (!SummonDelay)
            return;

        SummonTime();
    }

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    public void SetData()
    {
        // Order matters: AttachEggCheck reloads eggInfo, TimeCheck derives nEndTime and
        // SummonDelay from it, and SetEggInfo picks the buttons from both.
        AttachEggCheck();

        ShowOpenState = false;

        TimeCheck();

        // 알 정보 표시
        SetEggInfo();

        goEggdeal.SetActive(true);
        goEggdealNoti.SetActive(UserManager.USER.IsDoEggDeal);

        // 알 리스트 갱신
        mEggList.RefreshList();
    }

    private void AttachEggCheck()
    {
        // Remembers the previous egg before reloading the attached one from the user data.
        OldAttachEgg = eggInfo;
        eggInfo = UserManager.USER.AttachEgg;

        UIHelper.SetActive(EggSpine, eggInfo != null);

        if (eggInfo != null)
        {
            m_CfgEgg = CfgEgg.Get(eggInfo.no);

            EggSpine.initialSkinName = GameHelper.GetEggSpineSkinName(m_CfgEgg.egg_rarity);
            EggSpine.Initialize(true);

            // The map building is synced only if it exists; otherwise only the UI skeleton
            // changes.
            if (mapDragonSummon != null)
            {
                SetData(mapDragonSummon);
                mapDragonSummon.SetEggInfo(eggInfo);
                mapDragonSummon.eggSpine.SetSkin(GameHelper.GetEggSpineSkinName(m_CfgEgg.egg_rarity));
            }
        }
    }

    /// <summary>
    /// 알 등록
    /// </summary>
    /// <param name="egginfo"></param>
    private void RegistEgg(EggInfo egginfo)
    {
        if (egginfo == null)
            return;

        // A new egg may replace the current one only while the detach button shows, which
        // SetEggInfo does only for an attached, not incubating egg (et == 0).
        if (!BtnDetach.IsActiveSelf() && eggInfo != null)
            return;

        OldAttachEgg = eggInfo;

        // 알 부화 정보에 등록
        eggInfo = egginfo;
        m_CfgEgg = CfgEgg.Get(eggInfo.no);

        UIHelper.SetActive(EggSpine, true);

        // et 0 marks the egg as attached but not incubating, so SetEggInfo will offer detach and
        // start for it.
        egginfo.et = 0;

        EggSpine.initialSkinName = GameHelper.GetEggSpineSkinName(m_CfgEgg.egg_rarity);
        EggSpine.Initialize(true);

        SoundManager.Play(ESoundEffect.HATCH_EGG_IN);

        mapDragonSummon.SetEggInfo(eggInfo);

        // 튜토리얼
        if ((TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence == 24))
        {
            TutorialManager.Instance.EndSequence();
        }

        // The second argument matches the et value just written locally; the ATTACH reply then
        // marks the old egg detached and refreshes the view.
        Operation.AttachEgg(egginfo.idx, 0);
    }

    #region 드래곤 소환

    private void SummonRefreshCash()
    {
        // Remaining seconds are turned into a price, e.g. an end time 90 seconds after server time
        // prices 90 seconds of waiting; the label is updated only for non-negative results.
        EggOpenCash = GameHelper.CashPerSecond(nEndTime - WebManager.ServerTime);

        if (EggOpenCash >= 0)
        {
            txtCashPrice.text = EggOpenCash.ToString();
        }
    }

    private void TimeCheck()
    {
        if (eggInfo == null)
            return;

        nEndTime = eggInfo.et;
        // For example et 1000 with server time 940 gives 60, so the countdown runs; at or past the
        // end time it stays off.
        SummonDelay = nEndTime - WebManager.ServerTime > 0;

        if (!SummonDelay && eggInfo == null)
        {
            UIHelper.SetActive(BtnStartIncubation, false);
            UIHelper.SetActive(BtnDelEgg, false);
            UIHelper.SetActive(BtnNowOpen, false);
        }
    }

    /// <summary>
    /// 알 정보를 셋팅한다.
    /// </summary>
    void SetEggInfo()
    {
        // Every button, label, star and the idle coroutine are reset first, so only the branch for
        // the current state turns its own parts back on.
        UIHelper.SetActive(BtnStartIncubation, false);
        UIHelper.SetActive(BtnDelEgg, false);
        UIHelper.SetActive(BtnNowOpen, false);
        UIHelper.SetActive(BtnOpen, false);
        DragonEggBg.enabled = false;
        txtDragEggMsg.SetActive(false);
        UIHelper.SetActive(txtHatchTime, false);

        if (ieRandomIdleEggSpineAni != null)
        {
            StopCoroutine(ieRandomIdleEggSpineAni);
            ieRandomIdleEggSpineAni = null;
        }

        UIHelper.SetActive(BtnDetach, false);

        for (int i = 0; i < goStar.Length; i++)
            goStar[i].SetActive(false);

        if (eggInfo == null)
        {
            // 알이 없을때
            txtDragEggMsg.SetActive(true);
            DragonEggBg.enabled = true;
            return;
        }

        // A positive et means incubation started: while still counting the timer, delete and
        // instant-open buttons show, afterwards only the open button.
        if (eggInfo.et > 0)
        {
            // 시간이 있도 있을때
            if (SummonDelay)
            {
                UIHelper.SetActive(txtHatchTime, true);
                UIHelper.SetActive(BtnDelEgg, true);
                UIHelper.SetActive(BtnNowOpen, true);
                PlayEggAnimation("hatch_idle");
            }
            else
            {
                if ((TutorialManager.TutorialNo == 10000 && TutorialManager.TutorialSequence == 31))
                {
                    BtnOpen.TutorialUnlock();
                }

                UIHelper.SetActive(BtnOpen, true);

                PlayEggAnimation("hatch_ready");
            }
        }
        else if (eggInfo.et == 0)
        {
            // 배치해놓고 부화 안시킨 아이
            UIHelper.SetActive(BtnDetach, true);

            // An attached egg that has not started (et == 0) cycles random idle animations and
            // offers detach and start; a negative et matches no branch and leaves everything
            // hidden.
            if (ieRandomIdleEggSpineAni != null)
            {
                StopCoroutine(ieRandomIdleEggSpineAni);
                ieRandomIdleEggSpineAni = null;
            }
            ieRandomIdleEggSpineAni = RandomIdleEggSpineAni();
            StartCoroutine(ieRandomIdleEggSpineAni);

            UIHelper.SetActive(BtnStartIncubation, true);

            for (int i = 0; i < goStar.Length; i++)
            {
                // Stars show the egg's rarity: rarity 3 lights the first three entries of goStar.
                goStar[i].SetActive(i < m_CfgEgg.egg_rarity);
            }
        }
    }

    private void PlayEggAnimation(string ani)
    {
        if (mapDragonSummon == null)
        {
            UnityCustomDebug.HDebug.SLogError("mapDragonSummon 값이 null 이다.");
            return;
        }

        if (mapDragonSummon.eggSpine == null)
        {
            UnityCustomDebug.HDebug.SLogError("mapDragonSummon.EggSpine 값이 null 이다.");
            return;
        }

        // The animation loops on track 0 of the UI skeleton; the map skeleton is only null-checked
        // above and is driven further down.
        TrackEntry entry = EggSpine.AnimationState.SetAnimation(0, ani, true);

        if (entry == null)
            return;

        // A new handler is attached to the entry returned by each call. Event names containing
        // "sound:" play the sound named after the last colon, e.g. "sound:abc" plays "abc"; names
        // containing "vibe" vibrate the device.
        entry.Event += delegate (TrackEntry track, Spine.Event e)
        {
            string eventName = e.Data.name;
            if (eventName.Contains("sound:"))
            {
                if (null != SoundManager.Instance)
                {
                    string name = eventName.Substring(eventName.LastIndexOf(":") + 1);
                    SoundManager.Play(name);
                }
            }
            else if (eventName.Contains("vibe"))
            {
                Handheld.Vibrate();
            }
        };

        // The two named start animations only reset the map egg's skin to "default" and stop the
        // UI loop; every other name, "hatch_start3" included, is also played looping on the map
        // egg.
        if (ani == "hatch_start" || ani == "hatch_start2")
        {
            mapDragonSummon.eggSpine.SetSkin("default");
            EggSpine.startingLoop = false;

        }
        else
        {
            var track = mapDragonSummon.eggSpine.PlayAnimation(ani, true);
            if (track == null)
                return;

            EggSpine.startingLoop = true;
        }
    }

    /// <summary>
    /// 시간을 출력
    /// </summary>
    void SummonTime()
    {
        int lefttime = nEndTime - WebManager.ServerTime;
        // A negative nEndTime means no pending egg after an open or delete, so nothing is drawn.
        if (nEndTime < 0)
            return;

        if (lefttime >= 0)
            txtHatchTime.text = CommonHelper.ConvertTimeToClock("{0}:{1}:{2}", lefttime);

        SummonRefreshCash();

        // Once a positive end time is reached, any lack-of-cash popup is closed and SetData
        // rebuilds the screen, which clears SummonDelay and shows the open button.
        if (nEndTime > 0 && lefttime <= 0)
        {
            if (SingletoneObject<UIManager>.Instance.GetUI<UILackOfCash>() != null)
            {
                SingletoneObject<UIManager>.Instance.Hide<UILackOfCash>();
            }

            SetData();
            return;
        }
    }

    /// <summary>
    /// Run when the hatch result closes: restores the main panels, then either hides this screen
    /// one frame later or rebuilds it.
    /// </summary>
    public void ClickResultEnd(bool hide = false)
    {
        goMain.SetActive(true);
        goEgg.SetActive(true);

        goEggdeal.SetActive(true);

        isEffectShow = false;

        if (hide)
        {
            if (ieDelayHide != null)
            {
                StopCoroutine(ieDelayHide);
                ieDelayHide = null;
            }

            ieDelayHide = DelayHide();
            StartCoroutine(ieDelayHide);
        }
        else
        {
            SetData();
        }
    }

    IEnumerator RandomIdleEggSpineAni()
    {
        // Random.Range with ints excludes the upper bound, so rnd is 0 to 100; values up to 25
        // pick the touch animation, 26 of 101 outcomes, about 25.7 percent.
        int touchProb = 25;
        float touchAniStay = 2.0f;
        float idleAniStay = 3f;

        while (true)
        {
            int rnd = Random.Range(0, 101);
            if (rnd <= touchProb)
            {
                // The animation is restarted only when the skeleton's starting animation differs,
                // so a repeated pick just waits again.
                if (EggSpine.startingAnimation != "egg_toouch")
                {
                    SoundManager.Play(ESoundEffect.HATCH_EFFECT_1);

                    PlayEggAnimation("egg_toouch");
                }
                yield return new WaitForSeconds(touchAniStay);
            }
            else
            {
                if (EggSpine.startingAnimation != "egg_idle")
                {
                    PlayEggAnimation("egg_idle");
                }
                yield return new WaitForSeconds(idleAniStay);
            }

            // One extra frame after each wait before the next pick.
            yield return null;
        }
    }

    IEnumerator DelayHide()
    {
        // Waits one frame before hiding.
        yield return null;

        Hide();
    }

    /// <summary>
    /// Hides the controls at once, waits 2.8 seconds for the start animation, then swaps the egg
    /// for the already prepared UIHatchResult and plays the finish sound chosen by type.
    /// </summary>
    IEnumerator StartOpenEff(int iType, int dNo)
    {
        UIHelper.SetActive(txtHatchTime, false);
        goMain.SetActive(false);

        UIHelper.SetActive(BtnDelEgg, false);
        UIHelper.SetActive(BtnNowOpen, false);
        UIHelper.SetActive(BtnOpen, false);
        UIHelper.SetActive(BtnStartIncubation, false);

        goEggdeal.SetActive(false);

        yield return new WaitForSeconds(2.8f);

        goEgg.SetActive(false);

        SingletoneObject<UIManager>.Instance.GetUI<UIHatchResult>().gameObject.SetActive(true);
        SingletoneObject<UIManager>.Instance.GetUI<UIHatchResult>().CreateObj();

        // Dragon numbers strictly between 6000 and 7000 add StartSREff to the result.
        if (dNo > 6000 && dNo < 7000)
        {
            SingletoneObject<UIManager>.Instance.GetUI<UIHatchResult>().StartSREff();
        }

        SoundManager.Play(iType == 0 ? ESoundEffect.HATCH_EFFECT_4 : ESoundEffect.HATCH_EFFECT_5);

        PlayEggAnimation("hatch_idle");

        yield return null;
    }

    /// <summary>
    /// Plays two hatch sounds two seconds apart.
    /// </summary>
    IEnumerator OpenEggSound()
    {
        SoundManager.Play(ESoundEffect.HATCH_EFFECT_2);

        yield return new WaitForSeconds(2.0f);

        SoundManager.Play(ESoundEffect.HATCH_EFFECT_3);
    }

    /// <summary>
    /// Called with the hatch result: the result UI is created with its data but kept inactive until
    /// StartOpenEff reveals it.
    /// </summary>
    public void ShowOpenEgg(long idx, int no, int skinNo, int type = 1, int cnt = 1, int isFirst = 1)
    {
        ShowOpenState = true;

        UIHatchResult hatchResult = null;

        hatchResult = UIManager.Instance.Show<UIHatchResult>();
        hatchResult.SetInfo(idx, no, skinNo, type, cnt, isFirst);
        hatchResult.gameObject.SetActive(false);

        if (ieOpenEggSound != null)
        {
            StopCoroutine(ieOpenEggSound);
            ieOpenEggSound = null;
        }

        ieOpenEggSound = OpenEggSound();
        StartCoroutine(ieOpenEggSound);

        // Type 0 plays "hatch_start"; type 1 plays "hatch_start3" for numbers above 6000 and
        // "hatch_start2" otherwise; other types play no start animation.
        switch (type)
        {
            case 0:
                PlayEggAnimation("hatch_start");
                break;
            case 1:
                PlayEggAnimation(no > 6000 ? "hatch_start3" : "hatch_start2");
                break;
        }

        if (ieStartOpenEff != null)
        {
            StopCoroutine(ieStartOpenEff);
            ieStartOpenEff = null;
        }

        ieStartOpenEff = StartOpenEff(type, no);
        StartCoroutine(ieStartOpenEff);

        // The open guards reset here, then the egg is removed from the user's list by idx, so
        // eggInfo must still be set on entry.
        OpenState = false;
        CashOpen = false;

        int nFindIndex = UserManager.USER.eggs.FindIndex(d => d.idx == eggInfo.idx);
        if (nFindIndex != -1)
            UserManager.USER.eggs.RemoveAt(nFindIndex);
        
        eggInfo = null;
        OldAttachEgg = null;
        // -1 keeps SummonTime idle until a new egg sets nEndTime.
        nEndTime = -1;
        mapDragonSummon.SetEggInfo(eggInfo);
    }


    #endregion

    #region 버튼 이벤트
    /// <summary>
    /// 알을 배치하겠다고 선택한 알 배치를 취소 할 수 있다.
    /// </summary>
    public void OnButtonDetachEgg()
    {
        if (eggInfo == null)
            return;

        SoundManager.Play(ESoundEffect.HATCH_DROP_EGG);

        // -1 marks the egg detached in the user's data, which lets the list show it again.
        eggInfo.et = -1;

        // 성에 부화 정보를 다시 없앤다.
        UIHelper.SetActive(EggSpine, false);
        EggSpine.initialSkinName = "default";
        EggSpine.Initialize(true);

        mapDragonSummon.eggSpine.initialSkinName = "default";
        mapDragonSummon.eggSpine.Initialize(true);

        // Sends the detach with the same -1 value after both skeletons revert to the "default"
        // skin.
        Operation.AttachEgg(eggInfo.idx, -1);

        // 알 정보를 제거한다.
        eggInfo = null;
    }

    /// <summary>
    /// 부화 시키기
    /// </summary>
    public void OnButtonHatchStart()
    {
        // Blocks repeats until the START reply stores the end time and clears the flag.
        if (HatchStartState)
            return;
        HatchStartState = true;

        // 튜토리얼
        if (TutorialManager.TutorialNo == 10000)
        {
            TutorialManager.Instance.EndSequence();
        }
        
        // Needs an attached egg; the start button is shown only when eggInfo is set with et 0.
        Operation.StartIncubate(eggInfo.idx);
    }

    /// <summary>
    /// 알 삭제
    /// </summary>
    public void OnButtonDelEgg()
    {
        if (DelEgg)
            return;

        // The request goes out only after the alert is confirmed; DelEgg then blocks repeats until
        // the DELETE reply.
        UIAlert.Show("TXT_ALARM", "MSG_EGG_REMOVE", "BTN_EGG_REMOVE", () =>
        {
            DelEgg = true;
            Operation.DeleteEgg(eggInfo.idx);
        }, true);
    }

    /// <summary>
    /// 캐시로 즉시 열기
    /// </summary>
    public void OnButtonCashOpen()
    {
        if (CashOpen)
            return;

        // Spends EggOpenCash as priced this frame; if DecreaseCash reports failure, the
        // lack-of-cash popup shows the same amount.
        if (UserManager.Instance.DecreaseCash(EggOpenCash, false))
        {
            CashOpen = true;

            SoundManager.Play(ESoundEffect.HATCH_EFFECT_1);

            isEffectShow = true;

            // 튜토리얼
            if (TutorialManager.TutorialNo == 10000)
            {
                SingletoneObject<TutorialManager>.Instance.EndSequence();
            }

            Operation.OpenEgg(eggInfo.idx, EggOpenCash);
        }
        else
        {
            UIManager.Instance.Show<UILackOfCash>().SetCash(EggOpenCash);
        }
    }

    /// <summary>
    /// 바로 열 알 열기
    /// </summary>
    public void OnButtonOpen()
    {
        if (OpenState)
            return;
        
        OpenState = true;

        isEffectShow = true;

        // 튜토리얼
        if (TutorialManager.TutorialNo == 10000)
        {
            SingletoneObject<TutorialManager>.Instance.EndSequence();
        }

        // Opens a ready egg with no cash argument.
        Operation.OpenEgg(eggInfo.idx);
    }

    /// <summary>
    /// 알 거래 이동
    /// </summary>
    public void OnButtonGoEggDeal()
    {
        // With no ready egg merchant the screen closes with a toast; otherwise, after hiding, it
        // sends Hatch when any need entry has is_help == 1, passing the friend's uNo when visiting
        // a friend's village, or else opens UIEggDeal.
        if (NpcController.Instance.GetReadyEggMerchantInfo() == null)
        {
            Hide();

            UIManager.Instance.ShowToastMessage("TXT_WORNING_NOTEGGMERCHANT");
        }
        else
        {
            Hide(() =>
            {
                if (NpcController.Instance.GetReadyEggMerchantInfo().need.FindIndex(d => d.is_help == 1) != -1)
                {
                    Operation.Hatch(NpcController.Instance.GetReadyEggMerchantInfo().no, UserManager.IsVisitingFriendVillage ? (int?)UserManager.OTHER_USER.uNo : null);
                }
                else
                {
                    UIManager.Instance.Show<UIEggDeal>().SetData(NpcController.Instance.GetReadyEggMerchantInfo());
                }
            });
        }
    }

    public override void OnButtonClose()
    {
        // Closing is refused while the open sequence runs.
        if (ShowOpenState)
            return;

        base.OnButtonClose();
    }

    #endregion

    #region IWebResponseHandler Impl

    public void OnWebResponse(long _apiKey, WebResponseAPI api)
    {
        // Only Hatch replies matter; OPEN returns before SetData, while the other handled subkeys
        // fall through to the rebuild.
        if (api.OpCode != EOpCode.Hatch)
            return;

        switch (api.SubKey)
        {
            case (int)EHatchType.ATTACH:
                
                // The replaced egg is found in the user's list by idx and marked detached.
                if (OldAttachEgg != null)
                {
                    UserManager.USER.eggs.Find(d => d.idx == OldAttachEgg.idx).et = -1;
                }

                mapDragonSummon.SetEggInfo(eggInfo);
                break;
            case (int)EHatchType.START:
                // Stores the server's end time; SetData below then starts the countdown from it.
                eggInfo.et = (int)api.Data["et"];
                HatchStartState = false;
                break;
            case (int)EHatchType.OPEN:
                return;
            case (int)EHatchType.DELETE:
                // Removes the deleted egg, clears the local egg and end time, and refreshes the
                // map building's resources and icon.
                int nFindIndex = UserManager.USER.eggs.FindIndex(d => d.idx == eggInfo.idx);
                if (nFindIndex != -1)
                    UserManager.USER.eggs.RemoveAt(nFindIndex);

                eggInfo = null;
                OldAttachEgg = null;

                DelEgg = false;

                nEndTime = -1;

                PlayEggAnimation("egg_idle");

                mapDragonSummon.SetEggInfo(eggInfo);
                mapDragonSummon.SetResource();
                mapDragonSummon.CheckIconCondition();

                break;
        }

        SetData();
    }

    #endregion
    #region 튜토리얼 관련
    public override void TutorialSequenceUpdate()
    {
        base.TutorialSequenceUpdate();

        // Steps 23, 27 and 30 of tutorial 10000 each unlock one control and end the step.
        if (TutorialManager.TutorialNo != 10000)
            return;
        switch (TutorialManager.TutorialSequence)
        {
            // 임시 부화중인 알 하이라이트
            case 23:
                // Step 23 unlocks the first list item.
                UIDragonEgg uiSelectedItem = mEggList.GetUIDragonEgg(0);
                if (uiSelectedItem != null)
                {
                    UIButton uIButton = uiSelectedItem.GetComponent<UIButton>();
                    if (uIButton != null)
                    {
                        uIButton.TutorialUnlock();
                    }
                    else
                    {
                        UnityCustomDebug.HDebug.SLogError("uIButton 값이 null이다.");
                    }
                }
                else
                {
                    UnityCustomDebug.HDebug.SLogError("uiSelectedItem 값이 null이다.");
                }

                TutorialManager.Instance.EndSequence();
                break;
            // 부화시작
            case 27:
                if (BtnStartIncubation != null)
                {
                    // Step 27 unlocks the start button with 0.8f passed to TutorialUnlock.
                    BtnStartIncubation.TutorialUnlock(0.8f);
                }
                else
                {
                    UnityCustomDebug.HDebug.SLogError("BtnStartIncubation 값이 null이다.");
                }

                TutorialManager.Instance.EndSequence();
                break;
            // 부화한 알 바로 부화시키기
            case 30:
                if (eggInfo != null)
                {
                    // Step 30 unlocks the open button when the end time has passed, otherwise the
                    // instant-open button.
                    if (eggInfo.et <= WebManager.ServerTime)
                    {
                        if (BtnOpen != null)
                        {
                            BtnOpen.TutorialUnlock();

                        }
                        else
                        {
                            UnityCustomDebug.HDebug.SLogError("BtnOpen 값이 null이다.");
                        }
                    }
                    else
                    {
                        if (BtnOpen != null)
                        {
                            BtnNowOpen.TutorialUnlock();
                        }
                        else
                        {
                            UnityCustomDebug.HDebug.SLogError("BtnNowOpen 값이 null이다.");
                        }
                    }
                }
                else
                {
                    UnityCustomDebug.HDebug.SLogError("AttachEgg 값이 null이다.");
                }
                TutorialManager.Instance.EndSequence();
                break;
        }
    }
    #endregion
}


/// <summary>
/// Pairs a drop target rectangle with the callback meant for an egg dropped on it.
/// </summary>
public class EggAttachInfo
{
    public RectTransform rtAttach;
    public System.Action<EggInfo> dragEndEvent;
}

public class UIEggList : MonoBehaviour
{
    System.Action<EggInfo> touchEvent;
    UIDragonEgg selectEgg;

    public ReuseableScroller m_ReuseableScroller;
    public ScrollRect m_ScrollRect;
    public bool isDragMode;

    List<EggInfo> ltEgg = new List<EggInfo>();
    List<EggAttachInfo> ltDragAttachInfo = new List<EggAttachInfo>();
    /// <summary>
    /// Loaded as the scroller's item preset only if none is assigned already.
    /// </summary>
    protected string prefabPath = "Base/UI/Depth2/UIDragonSummon/UIDragonEgg";

    // 공통 셋팅 함수
    private void Awake()
    {
        InitPrefab();
    }

    void OnEnable()
    {
        Input.multiTouchEnabled = false;
        RefreshList();
    }

    void OnDisable()
    {
        Input.multiTouchEnabled = true;
    }

    protected void InitPrefab()
    {
        if (m_ReuseableScroller.itemPreset == null)
        {
            var prefab = SingletoneObject<ResourceManager>.Instance.Load<GameObject>(prefabPath);
            m_ReuseableScroller.itemPreset = prefab;
        }
    }

    /// <summary>
    /// Changing mode clears the selection and rebuilds the list, since the mode decides which item
    /// callback is set.
    /// </summary>
    public void SetDragMode(bool isDragMode)
    {
        this.isDragMode = isDragMode;
        selectEgg = null;
        
        SetEggList();
    }

    public void SetDragPoint(RectTransform rtAttach, System.Action<EggInfo> dragEndEvent)
    {
        // Drop targets are registered only in drag mode.
        if (!isDragMode)
            return;

        EggAttachInfo attachInfo = new EggAttachInfo();
        attachInfo.rtAttach = rtAttach;
        attachInfo.dragEndEvent = dragEndEvent;
        ltDragAttachInfo.Add(attachInfo);
    }

    public void SetTouchEvent(System.Action<EggInfo> touchEvent)
    {
        this.touchEvent = touchEvent;
    }

    public void RefreshList()
    {
        SetEggList();
    }

    public void SetEggList()
    {
        // The user's list itself is assigned, not copied, so the sort below reorders
        // UserManager.USER.eggs in place.
        ltEgg = UserManager.USER.eggs;

        if (ltEgg.Count > 1)
        {
            ltEgg.Sort(
                        delegate (EggInfo x, EggInfo y)
                        {
                            // Sorts descending by rarity*100 + no: rarity 3 no 12 gives 312 and
                            // rarity 2 no 50 gives 250, so the first egg comes first.
                            int newX = CfgEgg.Get(x.no).egg_rarity * 100;
                            int newY = CfgEgg.Get(y.no).egg_rarity * 100;

                            newX += x.no;
                            newY += y.no;
                            
                            return newY - newX;
                        }

                );
        }
        
        // Scrolling is enabled only above six eggs.
        m_ScrollRect.enabled = ltEgg.Count > 6;

        m_ReuseableScroller.Clear();

        // Builds slots keyed by index, seven by default; an egg with et >= 0 (attached or
        // incubating) is skipped and raises the bound to eight once. E.g. three eggs with index 1
        // attached give slots 0, 2 and 3 to 7, the last five empty.
        int nAdd = 0;
        for (int i = 0; i < 7 + nAdd; i++)
        {
            EggInfo egg = null;
            if (ltEgg.Count > i)
            {
                egg = ltEgg[i];
                if (egg.et >= 0)
                {
                    nAdd = 1;
                    continue;
                }
            }

            UIDragonEggInfo uiEggInfo = new UIDragonEggInfo();
            uiEggInfo.index = i;
            uiEggInfo.info = egg;
            // Drag mode reacts on press, otherwise on click.
            if (isDragMode == true)
                uiEggInfo.OnButtonDown = OnButtonDownEgg;
            else
                uiEggInfo.OnButtonClick = OnButtonClickEgg;
            
            m_ReuseableScroller.Add(i, uiEggInfo);
        }
    }

    public UIDragonEgg GetUIDragonEgg(int index)
    {
        return m_ReuseableScroller.GetObject<UIDragonEgg>(index);
    }

    
    public void OnButtonDownEgg(UIDragonEgg egg)
    {
        selectEgg = egg;

        selectEgg.OnSetting(egg.UIDragonEggInfo);
    }
    public void OnButtonClickEgg(UIDragonEgg egg)
    {
        selectEgg = egg;
        // touchEvent must be set with SetTouchEvent first; an empty slot passes its EggInfo as is,
        // which RegistEgg ignores when null.
        touchEvent(egg.EggInfo);
    }

    //드랍 지점 체크.
    bool CheckDropPos(ref int Index)
    {
        // Returns the first registered target whose rectangle contains the pointer in UI camera
        // space, or -1 when none does.
        for (int i = 0; i < ltDragAttachInfo.Count; i++)
        {
            RectTransform rtAttach = ltDragAttachInfo[i].rtAttach;
            Vector2 attachSize = rtAttach.sizeDelta;
            Vector3 touchPoint = Input.mousePosition;
            if (RectTransformUtility.RectangleContainsScreenPoint(rtAttach, touchPoint
                                                    , UIHelper.UICamera))
            {
                Index = i;
                return true;
            }
        }

        Index = -1;
        return false;
    }

}
